/*
 * Attribute without members or logic, so only its presence on an element counts.
 */
using System;

namespace GalvoRo.resourceManager.attributes
{
    public class SerializeIgnoreAttribute : System.Attribute
    {
        public SerializeIgnoreAttribute()
        {
        }
    }
}
