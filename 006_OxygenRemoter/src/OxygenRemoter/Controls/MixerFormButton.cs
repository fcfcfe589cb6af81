using System.Drawing;
using System.Windows.Forms;

namespace OxygenRemoter.Controls
{
    /// <summary>
    /// Flat image button of the Remoter's forms (search, window buttons).
    /// </summary>
    public class MixerFormButton : System.Windows.Forms.Button
    {
        public MixerFormButton()
        {
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
            this.BackColor = Color.Transparent;
            this.ImageAlign = ContentAlignment.MiddleCenter;
            this.UseVisualStyleBackColor = false;
        }
    }
}
