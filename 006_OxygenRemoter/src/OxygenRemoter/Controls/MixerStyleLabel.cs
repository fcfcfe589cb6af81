using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OxygenRemoter.Controls
{
    /// <summary>
    /// How a MixerStyleLabel marks itself with its StyleColor: not at all, with a frame, or with a
    /// line under the text.
    /// </summary>
    public enum MixerStyle
    {
        None,
        Border,
        Underline
    }

    /// <summary>
    /// Section caption of the mixer panels: a label framed or underlined in StyleColor.
    /// </summary>
    public class MixerStyleLabel : OxygenControlsLibrary.Controls.Label
    {
        #region Fields

        private Color styleColor = Color.FromArgb(64, 64, 64);
        private MixerStyle styleType = MixerStyle.None;

        #endregion Fields

        #region Properties

        [Category("Appearance")]
        public Color StyleColor
        {
            get { return styleColor; }
            set { styleColor = value; this.Invalidate(); }
        }

        [Category("Appearance")]
        public MixerStyle StyleType
        {
            get { return styleType; }
            set { styleType = value; this.Invalidate(); }
        }

        #endregion Properties

        #region Methods

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (Pen p = new Pen(styleColor))
            {
                if (styleType == MixerStyle.Border)
                    e.Graphics.DrawRectangle(p, 0, 0, this.Width - 1, this.Height - 1);
                else if (styleType == MixerStyle.Underline)
                    e.Graphics.DrawLine(p, 0, this.Height - 1, this.Width, this.Height - 1);
            }
        }

        #endregion Methods
    }
}
