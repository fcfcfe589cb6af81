/*
 * A WinForms panel that shows a mixer's GPIO state as a fixed grid of LEDs under column labels for
 * Mic2, Mic3, GPIO, OUT-3, OUT-4 and TELCO. Assigning GPIO recomputes every LED at once: the
 * general, OUT and TELCO LEDs come from bits of the GPIStatus and GPOStatus masks, and the mic
 * LEDs come from per-mic flags keyed 2 and 3. InitializeComponent builds the layout,
 * OnControlAdded keeps BorderColor equal to AlternativeColor, and OnPaint draws a one-pixel border
 * in that color.
 */
using OxygenControlsLibrary.Controls;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Label = OxygenControlsLibrary.Controls.Label;

namespace OxygenRemoter.Controls.GPIOPanels
{
    public class O1KGPIOPanel : OxygenControlsLibrary.Controls.Panel, IGPIOPanel
    {
        private OxygenProxy.Models.MixerGPIO gpio = null;

        public OxygenProxy.Models.MixerGPIO GPIO
        {
            get { return gpio; }
            set
            {
                // Every LED expression starts with gpio != null, so assigning null turns all LEDs
                // off rather than throwing.
                gpio = value;

                // (int)Math.Pow(2, n) is the mask for bit n. For example, GPIStatus 10 (binary
                // 1010) has bit 1 (value 2) set, so TELCO is on, and bit 3 (value 8) set, so gpi1
                // is on.
                gpiTelco.LedOn = gpio != null && (gpio.GPIStatus & (int)System.Math.Pow(2, 1)) > 0;

                gpi1.LedOn = gpio != null && (gpio.GPIStatus & (int)System.Math.Pow(2, 3)) > 0;
                gpi2.LedOn = gpio != null && (gpio.GPIStatus & (int)System.Math.Pow(2, 4)) > 0;

                // The bits do not run in LED order: gpi3 reads bit 2 and gpi4 reads bit 6, between
                // and beyond gpi1's bit 3 and gpi2's bit 4.
                gpi3.LedOn = gpio != null && (gpio.GPIStatus & (int)System.Math.Pow(2, 2)) > 0;
                gpi4.LedOn = gpio != null && (gpio.GPIStatus & (int)System.Math.Pow(2, 6)) > 0;

                gpoTelco.LedOn = gpio != null && (gpio.GPOStatus & (int)System.Math.Pow(2, 1)) > 0;

                gpo1.LedOn = gpio != null && (gpio.GPOStatus & (int)System.Math.Pow(2, 3)) > 0;
                gpo2.LedOn = gpio != null && (gpio.GPOStatus & (int)System.Math.Pow(2, 4)) > 0;
                gpo3.LedOn = gpio != null && (gpio.GPOStatus & (int)System.Math.Pow(2, 5)) > 0;
                gpo4.LedOn = gpio != null && (gpio.GPOStatus & (int)System.Math.Pow(2, 6)) > 0;

                // The OUT bits are swapped: OUT-3 reads bit 8 (256) and OUT-4 reads bit 7 (128).
                gpoOut3.LedOn = gpio != null && (gpio.GPOStatus & (int)System.Math.Pow(2, 8)) > 0;
                gpoOut4.LedOn = gpio != null && (gpio.GPOStatus & (int)System.Math.Pow(2, 7)) > 0;

                // If SourcesMics is missing or has no key 2, the ContainsKey check leaves the LED
                // off instead of letting the indexer throw.
                gpi1Mic2.LedOn = gpio != null && gpio.SourcesMics != null && gpio.SourcesMics.ContainsKey(2) && gpio.SourcesMics[2].GPI1;
                gpi2Mic2.LedOn = gpio != null && gpio.SourcesMics != null && gpio.SourcesMics.ContainsKey(2) && gpio.SourcesMics[2].GPI2;
                gpoMic2.LedOn = gpio != null && gpio.SourcesMics != null && gpio.SourcesMics.ContainsKey(2) && gpio.SourcesMics[2].GPO1;

                gpi1Mic3.LedOn = gpio != null && gpio.SourcesMics != null && gpio.SourcesMics.ContainsKey(3) && gpio.SourcesMics[3].GPI1;
                gpi2Mic3.LedOn = gpio != null && gpio.SourcesMics != null && gpio.SourcesMics.ContainsKey(3) && gpio.SourcesMics[3].GPI2;
                gpoMic3.LedOn = gpio != null && gpio.SourcesMics != null && gpio.SourcesMics.ContainsKey(3) && gpio.SourcesMics[3].GPO1;
            }
        }

        public Color BorderColor { get; set; }

        public O1KGPIOPanel()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e == null || e.Control == null) return;

            // InitializeComponent sets AlternativeColor before its Controls.Add calls. Each added
            // child therefore resets BorderColor to AlternativeColor, overwriting any value set
            // directly earlier.
            BorderColor = AlternativeColor;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            try
            {
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                using (Pen p = new Pen(BorderColor))
                {
                    // The rectangle is Width - 1 by Height - 1, so the right and bottom edges of
                    // the one-pixel pen stay inside the client area.
                    e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
                }
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private IContainer components = null;

        private void InitializeComponent()
        {
            lblGPI = new Label();
            lblGPO = new Label();
            lblOut4 = new MixerStyleLabel();
            lblOut3 = new MixerStyleLabel();
            gpoOut4 = new GPIOLed();
            gpoOut3 = new GPIOLed();
            lblGPIO = new MixerStyleLabel();
            lblTelco = new MixerStyleLabel();
            lblMic3 = new MixerStyleLabel();
            lblMic2 = new MixerStyleLabel();
            gpo4 = new GPIOLed();
            gpo3 = new GPIOLed();
            gpo2 = new GPIOLed();
            gpo1 = new GPIOLed();
            gpoTelco = new GPIOLed();
            gpoMic3 = new GPIOLed();
            gpoMic2 = new GPIOLed();
            gpi4 = new GPIOLed();
            gpi3 = new GPIOLed();
            gpi2 = new GPIOLed();
            gpi1 = new GPIOLed();
            gpiTelco = new GPIOLed();
            gpi2Mic3 = new GPIOLed();
            gpi1Mic3 = new GPIOLed();
            gpi2Mic2 = new GPIOLed();
            gpi1Mic2 = new GPIOLed();
            SuspendLayout();
            // 
            // lblGPI
            // 
            lblGPI.AutoSize = true;
            lblGPI.BackColor = Color.FromArgb(16, 16, 16);
            lblGPI.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            lblGPI.ForeColor = Color.White;
            lblGPI.Location = new Point(1, 25);
            lblGPI.Name = "lblGPI";
            lblGPI.Size = new Size(24, 13);
            lblGPI.TabIndex = 172;
            lblGPI.Text = "GPI";
            // 
            // lblGPO
            // 
            lblGPO.AutoSize = true;
            lblGPO.BackColor = Color.FromArgb(16, 16, 16);
            lblGPO.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            lblGPO.ForeColor = Color.White;
            lblGPO.Location = new Point(1, 44);
            lblGPO.Name = "lblGPO";
            lblGPO.Size = new Size(30, 13);
            lblGPO.TabIndex = 173;
            lblGPO.Text = "GPO";
            // 
            // lblOut4
            // 
            lblOut4.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            lblOut4.BackColor = Color.FromArgb(16, 16, 16);
            lblOut4.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            lblOut4.ForeColor = Color.White;
            lblOut4.Location = new Point(196, 0);
            lblOut4.Name = "lblOut4";
            lblOut4.Padding = new Padding(0, 3, 0, 3);
            lblOut4.Size = new Size(42, 60);
            lblOut4.StyleColor = Color.FromArgb(64, 64, 64);
            lblOut4.StyleType = MixerStyle.Border;
            lblOut4.TabIndex = 190;
            lblOut4.Text = "OUT-4";
            // 
            // lblOut3
            // 
            lblOut3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            lblOut3.BackColor = Color.FromArgb(16, 16, 16);
            lblOut3.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            lblOut3.ForeColor = Color.White;
            lblOut3.Location = new Point(155, 0);
            lblOut3.Name = "lblOut3";
            lblOut3.Padding = new Padding(0, 3, 0, 3);
            lblOut3.Size = new Size(42, 60);
            lblOut3.StyleColor = Color.FromArgb(64, 64, 64);
            lblOut3.StyleType = MixerStyle.Border;
            lblOut3.TabIndex = 189;
            lblOut3.Text = "OUT-3";
            // 
            // gpoOut4
            // 
            gpoOut4.BackColor = Color.FromArgb(16, 16, 16);
            gpoOut4.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpoOut4.LedOffColor = Color.FromArgb(128, 128, 128);
            gpoOut4.LedOn = false;
            gpoOut4.LedOnColor = Color.White;
            gpoOut4.Location = new Point(197, 42);
            gpoOut4.Name = "gpoOut4";
            gpoOut4.Size = new Size(16, 16);
            gpoOut4.TabIndex = 188;
            // 
            // gpoOut3
            // 
            gpoOut3.BackColor = Color.FromArgb(16, 16, 16);
            gpoOut3.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpoOut3.LedOffColor = Color.FromArgb(128, 128, 128);
            gpoOut3.LedOn = false;
            gpoOut3.LedOnColor = Color.White;
            gpoOut3.Location = new Point(156, 42);
            gpoOut3.Name = "gpoOut3";
            gpoOut3.Size = new Size(16, 16);
            gpoOut3.TabIndex = 187;
            // 
            // lblGPIO
            // 
            lblGPIO.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            lblGPIO.BackColor = Color.FromArgb(16, 16, 16);
            lblGPIO.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            lblGPIO.ForeColor = Color.White;
            lblGPIO.Location = new Point(94, 0);
            lblGPIO.Name = "lblGPIO";
            lblGPIO.Padding = new Padding(0, 3, 0, 3);
            lblGPIO.Size = new Size(62, 60);
            lblGPIO.StyleColor = Color.FromArgb(64, 64, 64);
            lblGPIO.StyleType = MixerStyle.Border;
            lblGPIO.TabIndex = 186;
            lblGPIO.Text = "GPIO";
            lblGPIO.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblTelco
            // 
            lblTelco.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblTelco.BackColor = Color.FromArgb(16, 16, 16);
            lblTelco.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            lblTelco.ForeColor = Color.White;
            lblTelco.Location = new Point(237, 0);
            lblTelco.Name = "lblTelco";
            lblTelco.Padding = new Padding(0, 3, 0, 3);
            lblTelco.Size = new Size(53, 60);
            lblTelco.StyleColor = Color.FromArgb(64, 64, 64);
            lblTelco.StyleType = MixerStyle.Border;
            lblTelco.TabIndex = 184;
            lblTelco.Text = "TELCO";
            // 
            // lblMic3
            // 
            lblMic3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            lblMic3.BackColor = Color.FromArgb(16, 16, 16);
            lblMic3.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            lblMic3.ForeColor = Color.White;
            lblMic3.Location = new Point(62, 0);
            lblMic3.Name = "lblMic3";
            lblMic3.Padding = new Padding(0, 3, 0, 3);
            lblMic3.Size = new Size(33, 60);
            lblMic3.StyleColor = Color.FromArgb(64, 64, 64);
            lblMic3.StyleType = MixerStyle.Border;
            lblMic3.TabIndex = 183;
            lblMic3.Text = "Mic3";
            // 
            // lblMic2
            // 
            lblMic2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            lblMic2.BackColor = Color.FromArgb(16, 16, 16);
            lblMic2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            lblMic2.ForeColor = Color.White;
            lblMic2.Location = new Point(30, 0);
            lblMic2.Name = "lblMic2";
            lblMic2.Padding = new Padding(0, 3, 0, 3);
            lblMic2.Size = new Size(33, 60);
            lblMic2.StyleColor = Color.FromArgb(64, 64, 64);
            lblMic2.StyleType = MixerStyle.Border;
            lblMic2.TabIndex = 182;
            lblMic2.Text = "Mic2";
            // 
            // gpo4
            // 
            gpo4.BackColor = Color.FromArgb(16, 16, 16);
            gpo4.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpo4.LedOffColor = Color.FromArgb(128, 128, 128);
            gpo4.LedOn = false;
            gpo4.LedOnColor = Color.White;
            gpo4.Location = new Point(138, 42);
            gpo4.Name = "gpo4";
            gpo4.Size = new Size(16, 16);
            gpo4.TabIndex = 181;
            // 
            // gpo3
            // 
            gpo3.BackColor = Color.FromArgb(16, 16, 16);
            gpo3.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpo3.LedOffColor = Color.FromArgb(128, 128, 128);
            gpo3.LedOn = false;
            gpo3.LedOnColor = Color.White;
            gpo3.Location = new Point(124, 42);
            gpo3.Name = "gpo3";
            gpo3.Size = new Size(16, 16);
            gpo3.TabIndex = 180;
            // 
            // gpo2
            // 
            gpo2.BackColor = Color.FromArgb(16, 16, 16);
            gpo2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpo2.LedOffColor = Color.FromArgb(128, 128, 128);
            gpo2.LedOn = false;
            gpo2.LedOnColor = Color.White;
            gpo2.Location = new Point(110, 42);
            gpo2.Name = "gpo2";
            gpo2.Size = new Size(16, 16);
            gpo2.TabIndex = 179;
            // 
            // gpo1
            // 
            gpo1.BackColor = Color.FromArgb(16, 16, 16);
            gpo1.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpo1.LedOffColor = Color.FromArgb(128, 128, 128);
            gpo1.LedOn = false;
            gpo1.LedOnColor = Color.White;
            gpo1.Location = new Point(96, 42);
            gpo1.Name = "gpo1";
            gpo1.Size = new Size(16, 16);
            gpo1.TabIndex = 178;
            // 
            // gpoTelco
            // 
            gpoTelco.BackColor = Color.FromArgb(16, 16, 16);
            gpoTelco.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpoTelco.LedOffColor = Color.FromArgb(128, 128, 128);
            gpoTelco.LedOn = false;
            gpoTelco.LedOnColor = Color.White;
            gpoTelco.Location = new Point(238, 42);
            gpoTelco.Name = "gpoTelco";
            gpoTelco.Size = new Size(16, 16);
            gpoTelco.TabIndex = 176;
            // 
            // gpoMic3
            // 
            gpoMic3.BackColor = Color.FromArgb(16, 16, 16);
            gpoMic3.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpoMic3.LedOffColor = Color.FromArgb(128, 128, 128);
            gpoMic3.LedOn = false;
            gpoMic3.LedOnColor = Color.White;
            gpoMic3.Location = new Point(63, 42);
            gpoMic3.Name = "gpoMic3";
            gpoMic3.Size = new Size(16, 16);
            gpoMic3.TabIndex = 175;
            // 
            // gpoMic2
            // 
            gpoMic2.BackColor = Color.FromArgb(16, 16, 16);
            gpoMic2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpoMic2.LedOffColor = Color.FromArgb(128, 128, 128);
            gpoMic2.LedOn = false;
            gpoMic2.LedOnColor = Color.White;
            gpoMic2.Location = new Point(31, 42);
            gpoMic2.Name = "gpoMic2";
            gpoMic2.Size = new Size(16, 16);
            gpoMic2.TabIndex = 174;
            // 
            // gpi4
            // 
            gpi4.BackColor = Color.FromArgb(16, 16, 16);
            gpi4.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpi4.LedOffColor = Color.FromArgb(128, 128, 128);
            gpi4.LedOn = false;
            gpi4.LedOnColor = Color.White;
            gpi4.Location = new Point(138, 23);
            gpi4.Name = "gpi4";
            gpi4.Size = new Size(16, 16);
            gpi4.TabIndex = 11;
            // 
            // gpi3
            // 
            gpi3.BackColor = Color.FromArgb(16, 16, 16);
            gpi3.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpi3.LedOffColor = Color.FromArgb(128, 128, 128);
            gpi3.LedOn = false;
            gpi3.LedOnColor = Color.White;
            gpi3.Location = new Point(124, 23);
            gpi3.Name = "gpi3";
            gpi3.Size = new Size(16, 16);
            gpi3.TabIndex = 10;
            // 
            // gpi2
            // 
            gpi2.BackColor = Color.FromArgb(16, 16, 16);
            gpi2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpi2.LedOffColor = Color.FromArgb(128, 128, 128);
            gpi2.LedOn = false;
            gpi2.LedOnColor = Color.White;
            gpi2.Location = new Point(110, 23);
            gpi2.Name = "gpi2";
            gpi2.Size = new Size(16, 16);
            gpi2.TabIndex = 9;
            // 
            // gpi1
            // 
            gpi1.BackColor = Color.FromArgb(16, 16, 16);
            gpi1.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpi1.LedOffColor = Color.FromArgb(128, 128, 128);
            gpi1.LedOn = false;
            gpi1.LedOnColor = Color.White;
            gpi1.Location = new Point(96, 23);
            gpi1.Name = "gpi1";
            gpi1.Size = new Size(16, 16);
            gpi1.TabIndex = 8;
            // 
            // gpiTelco
            // 
            gpiTelco.BackColor = Color.FromArgb(16, 16, 16);
            gpiTelco.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpiTelco.LedOffColor = Color.FromArgb(128, 128, 128);
            gpiTelco.LedOn = false;
            gpiTelco.LedOnColor = Color.White;
            gpiTelco.Location = new Point(238, 23);
            gpiTelco.Name = "gpiTelco";
            gpiTelco.Size = new Size(16, 16);
            gpiTelco.TabIndex = 4;
            // 
            // gpi2Mic3
            // 
            gpi2Mic3.BackColor = Color.FromArgb(16, 16, 16);
            gpi2Mic3.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpi2Mic3.LedOffColor = Color.FromArgb(128, 128, 128);
            gpi2Mic3.LedOn = false;
            gpi2Mic3.LedOnColor = Color.White;
            gpi2Mic3.Location = new Point(77, 23);
            gpi2Mic3.Name = "gpi2Mic3";
            gpi2Mic3.Size = new Size(16, 16);
            gpi2Mic3.TabIndex = 3;
            // 
            // gpi1Mic3
            // 
            gpi1Mic3.BackColor = Color.FromArgb(16, 16, 16);
            gpi1Mic3.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpi1Mic3.LedOffColor = Color.FromArgb(128, 128, 128);
            gpi1Mic3.LedOn = false;
            gpi1Mic3.LedOnColor = Color.White;
            gpi1Mic3.Location = new Point(63, 23);
            gpi1Mic3.Name = "gpi1Mic3";
            gpi1Mic3.Size = new Size(16, 16);
            gpi1Mic3.TabIndex = 2;
            // 
            // gpi2Mic2
            // 
            gpi2Mic2.BackColor = Color.FromArgb(16, 16, 16);
            gpi2Mic2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpi2Mic2.LedOffColor = Color.FromArgb(128, 128, 128);
            gpi2Mic2.LedOn = false;
            gpi2Mic2.LedOnColor = Color.White;
            gpi2Mic2.Location = new Point(45, 23);
            gpi2Mic2.Name = "gpi2Mic2";
            gpi2Mic2.Size = new Size(16, 16);
            gpi2Mic2.TabIndex = 1;
            // 
            // gpi1Mic2
            // 
            gpi1Mic2.BackColor = Color.FromArgb(16, 16, 16);
            gpi1Mic2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            gpi1Mic2.LedOffColor = Color.FromArgb(128, 128, 128);
            gpi1Mic2.LedOn = false;
            gpi1Mic2.LedOnColor = Color.White;
            gpi1Mic2.Location = new Point(31, 23);
            gpi1Mic2.Name = "gpi1Mic2";
            gpi1Mic2.Size = new Size(16, 16);
            gpi1Mic2.TabIndex = 0;
            // 
            // O1KGPIOPanel
            //
            AlternativeColor = Color.FromArgb(64, 64, 64);
            BackColor = Color.FromArgb(16, 16, 16);
            Controls.Add(gpoOut4);
            Controls.Add(gpoOut3);
            Controls.Add(gpo4);
            Controls.Add(gpo3);
            Controls.Add(gpo2);
            Controls.Add(gpo1);
            Controls.Add(gpoTelco);
            Controls.Add(gpoMic3);
            Controls.Add(gpoMic2);
            Controls.Add(gpi4);
            Controls.Add(gpi3);
            Controls.Add(gpi2);
            Controls.Add(gpi1);
            Controls.Add(gpiTelco);
            Controls.Add(gpi2Mic3);
            Controls.Add(gpi1Mic3);
            Controls.Add(gpi2Mic2);
            Controls.Add(gpi1Mic2);
            Controls.Add(lblOut4);
            Controls.Add(lblOut3);
            Controls.Add(lblGPIO);
            Controls.Add(lblTelco);
            Controls.Add(lblMic3);
            Controls.Add(lblMic2);
            Controls.Add(lblGPO);
            Controls.Add(lblGPI);
            Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            ForeColor = Color.FromArgb(64, 64, 64);
            Name = "O1KGPIOPanel";
            Size = new Size(290, 60);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private GPIOLed gpi1Mic2;
        private GPIOLed gpi2Mic2;
        private GPIOLed gpi2Mic3;
        private GPIOLed gpi1Mic3;
        private GPIOLed gpiTelco;
        private GPIOLed gpi2;
        private GPIOLed gpi1;
        private GPIOLed gpi4;
        private GPIOLed gpi3;
        private Label lblGPI;
        private Label lblGPO;
        private GPIOLed gpoTelco;
        private GPIOLed gpoMic3;
        private GPIOLed gpoMic2;
        private GPIOLed gpo4;
        private GPIOLed gpo3;
        private GPIOLed gpo2;
        private GPIOLed gpo1;
        private MixerStyleLabel lblMic2;
        private MixerStyleLabel lblMic3;
        private MixerStyleLabel lblTelco;
        private MixerStyleLabel lblGPIO;
        private GPIOLed gpoOut4;
        private GPIOLed gpoOut3;
        private MixerStyleLabel lblOut4;
        private MixerStyleLabel lblOut3;
    }
}
