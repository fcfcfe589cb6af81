using System.ComponentModel;

namespace OxygenProxy.Common
{
    /// <summary>
    /// Describes a component to a property grid together with the object it belongs to; type converters
    /// find both through their context's Instance.
    /// </summary>
    public class DynamicTypeDescriptor : CustomTypeDescriptor
    {
        public DynamicTypeDescriptor(object component, object parentObject)
            : base(component == null ? null : TypeDescriptor.GetProvider(component).GetTypeDescriptor(component))
        {
            this.Component = component;
            this.ParentObject = parentObject;
        }

        public object Component { get; private set; }

        public object ParentObject { get; private set; }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this.Component;
        }
    }
}
