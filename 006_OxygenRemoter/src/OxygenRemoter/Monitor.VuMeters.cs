/*
 * Groups the left and right VU meter controls of one monitor channel under a key, so both can be
 * set or cleared together. Either meter may be null and is then skipped.
 */
using System.Windows.Forms;
using TaltavioFormsCore.Graphics;
using OxygenControlsLibrary.Controls;
using OxygenControlsLibrary.Helpers;

namespace OxygenRemoter
{
    public partial class Monitor : OxygenControlsLibrary.Controls.Panel
    {
        #region [VuMeters] Inner Class

        private class VuMeters
        {
            #region Constructors

            public VuMeters(string k, VuMeter l, VuMeter r)
            {
                Key = k;
                L = l;
                R = r;
            }

            #endregion /Constructors

            public string Key { get; set; }

            public VuMeter L { get; set; }

            public VuMeter R { get; set; }

            public void Values(int left, int right)
            {
                if (L != null)
                {
                    L.Value = left;
                }

                if (R != null)
                {
                    R.Value = right;
                }
            }

            /// <summary>
            /// Each meter is set to its own Minimum rather than zero, so a meter whose range starts
            /// below zero drops to its floor.
            /// </summary>
            public void Reset()
            {
                if (L != null)
                {
                    L.Value = L.Minimum;
                }

                if (R != null)
                {
                    R.Value = R.Minimum;
                }
            }
        }

        #endregion [VuMeters] Inner Class
    }
}
