/*
 * Marker attribute with no data; only its presence on an element counts.
 */
using System;

namespace OxygenProxy
{
    public class PathIgnoreAttribute : Attribute
    {
        public PathIgnoreAttribute()
        {
        }
    }
}
