using System;

namespace OxygenProxy.Attributes
{
    /// <summary>
    /// A change of the tagged property asks the web API to build its menu anew.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class WebMenuReinitAttribute : Attribute
    {
    }
}
