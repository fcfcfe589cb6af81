using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OxygenControlsLibrary.Controls;

namespace OxygenRemoter.Controls
{
    /// <summary>
    /// What a monitoring level knob drives, shown as an icon beside the level.
    /// </summary>
    public enum LabelExtension
    {
        NONE,
        SPEAKER,
        HEADPHONES
    }

    /// <summary>
    /// A Knob that shows its level in dB under the dial and, left of it, the icon of what it
    /// drives (loudspeaker or headphones).
    /// </summary>
    public class KnobEx : Knob
    {
        #region Fields

        private LabelExtension labelEx = LabelExtension.NONE;

        #endregion Fields

        #region Properties

        [Category("Knob")]
        [Description("Gets or sets the icon shown beside the level.")]
        public LabelExtension LabelEx
        {
            get { return labelEx; }
            set
            {
                if (labelEx == value) return;
                labelEx = value;
                this.Invalidate();
            }
        }

        #endregion Properties

        #region Constructors

        public KnobEx()
        {
            this.ValueChanged += (s, e) => this.Invalidate();
        }

        #endregion Constructors

        #region Methods

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Image icon = labelEx == LabelExtension.SPEAKER ? OxygenRemoterCore.Properties.Resources.loudspeaker :
                labelEx == LabelExtension.HEADPHONES ? OxygenRemoterCore.Properties.Resources.headphones : null;
            if (icon != null) e.Graphics.DrawImage(icon, 0, this.Height - 16, 16, 16);

            TextRenderer.DrawText(e.Graphics, this.Value <= this.Minimum ? "-∞" : this.Value.ToString("0.0"), this.Font,
                new Rectangle(0, this.Height - 16, this.Width, 16), this.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.Bottom);
        }

        #endregion Methods
    }
}
