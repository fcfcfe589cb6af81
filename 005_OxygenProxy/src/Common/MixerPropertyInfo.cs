using System.Reflection;

namespace OxygenProxy.Common
{
    /// <summary>
    /// One property that the API reaches: the object that holds it and the property itself.
    /// </summary>
    public class MixerPropertyInfo
    {
        public MixerPropertyInfo(object instance, PropertyInfo property)
        {
            this.Instance = instance;
            this.Property = property;
        }

        public object Instance { get; private set; }

        public PropertyInfo Property { get; private set; }

        public bool IsNullOrEmpty()
        {
            return this.Instance == null || this.Property == null;
        }
    }
}
