using System.Collections.Generic;

namespace OxygenProxy.Common
{
    /// <summary>
    /// The range of one property of one entity; it is empty while it has no hash code.
    /// </summary>
    public class PropertyRangeValues
    {
        public string HashCode { get; set; } = string.Empty;

        public bool RefreshRangeOnApiReinit { get; set; }

        public List<PropertyRangeValue> Range { get; private set; } = new List<PropertyRangeValue>();

        public static PropertyRangeValues Empty
        {
            get { return new PropertyRangeValues(); }
        }

        public bool IsNullOrEmpty()
        {
            return string.IsNullOrEmpty(this.HashCode);
        }
    }
}
