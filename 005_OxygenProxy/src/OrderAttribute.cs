/*
 * Marks a property with an integer order, read through Order; it defaults to zero and is not
 * inherited.
 */
using System;

namespace OxygenProxy
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class OrderAttribute : Attribute
    {
        int o;
        public int Order { get { return o; } }

        public OrderAttribute(int order = 0)
        {
            o = order;
        }
    }


}
