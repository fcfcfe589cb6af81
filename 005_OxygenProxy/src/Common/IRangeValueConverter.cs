using System.Reflection;

namespace OxygenProxy.Common
{
    /// <summary>
    /// A type converter that also tells the range or the choices of the property it converts.
    /// </summary>
    public interface IRangeValueConverter
    {
        /// <summary>
        /// parent is the mixer, component the object that holds the property.
        /// </summary>
        bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values);
    }
}
