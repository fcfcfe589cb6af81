using System.Collections.Generic;
using System.Linq;

namespace OxygenProxy.Common
{
    /// <summary>
    /// The commands of the API menu.
    /// </summary>
    public class PropertyCommands : List<PropertyCommand>
    {
        /// <summary>
        /// The ranges of all commands that have one.
        /// </summary>
        public IEnumerable<PropertyRangeValues> RangeValues
        {
            get { return this.Where(c => c.Range != null && !c.Range.IsNullOrEmpty()).Select(c => c.Range).ToList(); }
        }

        public void Add(PropertyCommands commands)
        {
            if (commands != null)
                this.AddRange(commands);
        }

        /// <summary>
        /// Removes the commands that have the keys of the given ones.
        /// </summary>
        public void Remove(PropertyCommands commands)
        {
            if (commands == null)
                return;

            HashSet<string> keys = new HashSet<string>(commands.Select(c => c.Command));
            this.RemoveAll(c => keys.Contains(c.Command));
        }

        /// <summary>
        /// The command with this key, or all below it (key ".FaderChannels.1" finds ".FaderChannels.1.Gain").
        /// </summary>
        public List<PropertyCommand> Find(string key, bool refresh)
        {
            List<PropertyCommand> found = this.Where(c => c.Command == key || (c.Command != null && !string.IsNullOrEmpty(key) && c.Command.StartsWith(key + ReflectionHelper.PathSeparator))).ToList();

            if (refresh)
                found.ForEach(c => c.Refresh());

            return found;
        }

        public void Refresh()
        {
            this.ForEach(c => c.Refresh());
        }
    }
}
