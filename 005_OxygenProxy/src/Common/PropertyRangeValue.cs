using OxygenProxy.Attributes;
using System.Reflection;

namespace OxygenProxy.Common
{
    /// <summary>
    /// One choice or limit of a property's range (for example "Min", or a source with its guid).
    /// </summary>
    public class PropertyRangeValue
    {
        public string DisplayName { get; set; }

        public object Value { get; set; }

        public string ValueName { get; set; }

        public string DisplayExtraText { get; set; }

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// A new, empty range for the property of the entity with this guid, known by a hash code made of both.
        /// </summary>
        public static PropertyRangeValues GetHashCode(PropertyInfo pi, string guid = "")
        {
            if (pi == null)
                return null;

            string hashCode = pi.DeclaringType.Name + "." + pi.Name;
            if (!string.IsNullOrEmpty(guid))
                hashCode += "." + guid;

            return new PropertyRangeValues()
            {
                HashCode = hashCode,
                RefreshRangeOnApiReinit = pi.IsDefined(typeof(RefreshRangeValuesOnReinitAttribute), true)
            };
        }
    }
}
