/*
 * Marks any code element as ignored for some products; AllowMultiple lets one element list several
 * products, each checked through IsIgnorable.
 */
using System;

namespace OxygenProxy
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OxygenIgnoreAttribute : Attribute
    {
        public OxygenIgnoreAttribute(OxygenUpdater.Product product)
        {
            IgnoreProduct = product;
        }
        public OxygenUpdater.Product IgnoreProduct { get; set; }

        /// <summary>
        /// True only when the two values share a flag bit and IgnoreProduct is not numerically
        /// smaller; e.g. with underlying values 6 and 2, 6&amp;2 is 2 and 6 is not below 2, so
        /// true, while 6 and 8 share no bit, so false.
        /// </summary>
        public bool IsIgnorable(OxygenUpdater.Product mixerVersion)
        {
            if ((IgnoreProduct & mixerVersion) == 0)
            {
                return false;
            }
            else if (IgnoreProduct < mixerVersion)
            {
                return false;
            }


            return true;
        }
    }
}
