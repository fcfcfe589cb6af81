using System;

namespace OxygenProxy.Attributes
{
    /// <summary>
    /// A change of the tagged property asks the web API to update its menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class WebMenuUpdateAttribute : Attribute
    {
    }
}
