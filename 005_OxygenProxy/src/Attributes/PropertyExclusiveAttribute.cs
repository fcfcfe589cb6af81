using System;

namespace OxygenProxy.Attributes
{
    /// <summary>
    /// The tagged enum member is offered only to the named properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyExclusiveAttribute : Attribute
    {
        public PropertyExclusiveAttribute(params string[] propertyNames)
        {
            this.PropertyNames = propertyNames ?? new string[0];
        }

        public string[] PropertyNames { get; private set; }
    }
}
