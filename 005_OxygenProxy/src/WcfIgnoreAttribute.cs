/*
 * Marker attribute with no data; only its presence on an element counts.
 */
using System;

namespace OxygenProxy
{
    public class WcfIgnoreAttribute : Attribute
    {
        public WcfIgnoreAttribute()
        {
        }
    }
}
