/*
 * Builds a borderless, centred splash window whose size follows the picture and whose labels and
 * bar are laid out relative to that size. Start-up code calls AsyncShow once, then
 * AsyncShowProgress at each step, then AsyncClose. The window shares the calling thread, so each
 * call repaints and pumps pending messages itself for the window to stay drawn.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TaltavioFormsCore.Forms
{
    /// <summary>
    /// Start-up splash: the given picture with the product name and description of the assembly,
    /// the version and a progress line with a bar. It is shown without blocking the start-up code
    /// and repainted at each progress step.
    /// </summary>
    public class SplashForm : Form
    {
        #region Fields

        private readonly Label lblCaption = new Label();
        private readonly Label lblSubCaption = new Label();
        private readonly Label lblVersion = new Label();
        private readonly ProgressBar progress = new ProgressBar();

        #endregion Fields

        #region Properties

        public Color CaptionColor
        {
            get { return lblCaption.ForeColor; }
            // The version label shares the caption colour, so one setting styles both lines.
            set { lblCaption.ForeColor = value; lblVersion.ForeColor = value; }
        }

        public Color SubCaptionColor
        {
            get { return lblSubCaption.ForeColor; }
            set { lblSubCaption.ForeColor = value; }
        }

        public string VersionCaption
        {
            get { return lblVersion.Text; }
            set { lblVersion.Text = value; }
        }

        #endregion Properties

        #region Constructors

        public SplashForm(Bitmap picture, Assembly assembly)
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.BackColor = Color.FromArgb(32, 32, 32);
            // Without a picture the window falls back to 480 by 280.
            this.ClientSize = picture != null ? picture.Size : new Size(480, 280);
            this.BackgroundImage = picture;
            this.BackgroundImageLayout = ImageLayout.Stretch;

            AssemblyProductAttribute product = assembly?.GetCustomAttribute<AssemblyProductAttribute>();
            // The product attribute is preferred and the assembly's simple name is the fallback;
            // with a null assembly the caption is null.
            lblCaption.Text = product != null ? product.Product : assembly?.GetName().Name;
            lblCaption.Font = new Font("Segoe UI", 18F, FontStyle.Bold);
            lblCaption.SetBounds(16, 16, ClientSize.Width - 32, 40);

            lblVersion.Font = new Font("Segoe UI", 9F);
            lblVersion.SetBounds(16, 58, ClientSize.Width - 32, 20);

            lblSubCaption.Font = new Font("Segoe UI", 9F);
            // Placed from the bottom edge so that the progress text and bar stay 52 and 28 pixels
            // above it at any picture height.
            lblSubCaption.SetBounds(16, ClientSize.Height - 52, ClientSize.Width - 32, 20);

            progress.SetBounds(16, ClientSize.Height - 28, ClientSize.Width - 32, 12);

            // Transparent backgrounds let the picture show behind the text.
            foreach (Label l in new[] { lblCaption, lblVersion, lblSubCaption })
                l.BackColor = Color.Transparent;

            this.Controls.AddRange(new Control[] { lblCaption, lblVersion, lblSubCaption, progress });
        }

        #endregion Constructors

        #region Methods

        public void AsyncShow()
        {
            this.Show();
            // Refresh paints at once and DoEvents handles queued messages, since the start-up code
            // keeps the thread busy and no message loop runs yet.
            this.Refresh();
            Application.DoEvents();
        }

        public void AsyncShowProgress(string text, int percent)
        {
            // Calls after close are ignored rather than touching disposed controls.
            if (this.IsDisposed) return;
            lblSubCaption.Text = text;
            // Clamped because ProgressBar.Value throws when out of range: with the default 0 to
            // 100, 150 becomes 100 and -5 becomes 0.
            progress.Value = Math.Max(progress.Minimum, Math.Min(progress.Maximum, percent));
            this.Refresh();
            Application.DoEvents();
        }

        public void AsyncClose()
        {
            if (this.IsDisposed) return;
            this.Close();
        }

        #endregion Methods
    }
}
