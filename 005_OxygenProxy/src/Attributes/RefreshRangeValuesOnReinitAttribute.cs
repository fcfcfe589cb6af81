using System;

namespace OxygenProxy.Attributes
{
    /// <summary>
    /// The range values of the tagged property are refreshed when the web API menu is built anew.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RefreshRangeValuesOnReinitAttribute : Attribute
    {
    }
}
