using Newtonsoft.Json;
using System.Reflection;

namespace OxygenProxy.Common
{
    /// <summary>
    /// One property of the API menu: its key, where it stands in the menu, its type and its range.
    /// </summary>
    public class PropertyCommand
    {
        public PropertyCommand(string command, string path, PropertyInfo property, object instance, object root)
        {
            this.Command = command;
            this.Path = path;
            this.Name = property.Name;
            this.Type = property.PropertyType.Name;
            this.ReadOnly = !property.CanWrite;
            this.Property = property;
            this.Instance = instance;
            this.Root = root;
            this.Range = PropertyRangeValues.Empty;
        }

        public string Command { get; private set; }

        public string Path { get; private set; }

        public string Name { get; private set; }

        public string Type { get; private set; }

        public bool ReadOnly { get; private set; }

        public PropertyRangeValues Range { get; private set; }

        [JsonIgnore]
        public PropertyInfo Property { get; private set; }

        [JsonIgnore]
        public object Instance { get; private set; }

        [JsonIgnore]
        public object Root { get; private set; }

        /// <summary>
        /// Asks the property's range converter for the range anew.
        /// </summary>
        public void Refresh()
        {
            this.Range = ReflectionHelper.GetRangeValues(this.Property, this.Root, this.Instance);
        }
    }
}
