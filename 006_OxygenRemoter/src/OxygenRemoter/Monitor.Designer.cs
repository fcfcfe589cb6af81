using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OxygenRemoter.Common.MixersModel;
using OxygenRemoter.Controls;
using Button = OxygenControlsLibrary.Controls.Button;

namespace OxygenRemoter
{
    /// <summary>
    /// Master and monitoring panel: creation and layout of the controls that Monitor.cs declares,
    /// the led colours they held before a brightness change, and the events their clicks raise.
    /// </summary>
    public partial class Monitor
    {
        #region Fields

        /// <summary>
        /// Colour of a led that is off, as the mixer sends it.
        /// </summary>
        private static readonly Color noColor = Color.FromArgb(0, 0, 0);

        private bool selfProperty = false;
        private bool useFullBrightness = false;

        private Color oStudioSpeakerSelPressedColor, oControlRoomSpeakerSelPressedColor, oStudioSPKPressedColor, oControlRoomSPKPressedColor;
        private Color oStudioPGMPressedColor, oControlRoomPGMPressedColor, oStudioSUBPressedColor, oControlRoomSUBPressedColor;
        private Color oStudioAUX1PressedColor, oControlRoomAUX1PressedColor, oStudioAUX2PressedColor, oControlRoomAUX2PressedColor;
        private Color oStudioEXT1PressedColor, oControlRoomEXT1PressedColor, oStudioEXT2PressedColor, oControlRoomEXT2PressedColor;
        private Color oTB1PressedColor, oTB2PressedColor, oTB3PressedColor, oTB4PressedColor;
        private Color oS1PressedColor, oS2PressedColor, oS3PressedColor, oS4PressedColor;
        private Color oK1PressedColor, oK2PressedColor, oK3PressedColor, oK4PressedColor;
        private Color oK5PressedColor, oK6PressedColor, oK7PressedColor, oK8PressedColor;
        private Color oBluetoothPressedColor, oTelephonePressedColor;

        private BlinkButton ledStudioSPK;
        private BlinkButton ledStudioPGM;
        private List<VuMeters> vuMeters;
        private System.ComponentModel.IContainer components = null;

        #endregion Fields

        #region Constructors

        public Monitor()
        {
            InitializeComponent();
            ledStudioSPK = new BlinkButton(StudioSPK);
            ledStudioPGM = new BlinkButton(StudioPGM);
            vuMeters = new List<VuMeters>
            {
                new VuMeters("PGM", levelPGMLeft, levelPGMRight),
                new VuMeters("SUB", levelSubLeft, levelSubRight),
                new VuMeters("AUX1", levelAux1Left, levelAux1Right),
                new VuMeters("AUX2", levelAux2Left, levelAux2Right),
                new VuMeters("PFL", levelPflLeft, levelPflRight)
            };
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Shows the levels (dB) of the bus whose meter key is given (PGM, SUB, AUX1, AUX2, PFL).
        /// </summary>
        public void SetVuMeter(string key, double left, double right)
        {
            foreach (VuMeters vu in vuMeters)
            {
                if (!string.Equals(vu.Key, key, StringComparison.OrdinalIgnoreCase)) continue;
                vu.Values((int)left, (int)right);
            }
        }

        /// <summary>
        /// Clears the meters, counters and leds, when the mixer is gone.
        /// </summary>
        public void Reset()
        {
            foreach (VuMeters vu in vuMeters) vu.Reset();
            StudioCounterRunning = false;
            ControlRoomCounterRunning = false;
            StudioCounterTime = TimeSpan.Zero;
            ControlRoomCounterTime = TimeSpan.Zero;
            foreach (Control c in this.Controls)
            {
                Button b = c as Button;
                if (b != null) b.PressedColor = b.BackColor;
            }
        }

        /// <summary>
        /// Called by the main window's timer: blinks the leds and moves the counters on.
        /// </summary>
        public void Timer(DateTime utc)
        {
            ledStudioSPK.Blink(utc);
            ledStudioPGM.Blink(utc);
            if (StudioCounter != null) StudioCounter.Timer(utc);
            if (ControlRoomCounter != null) ControlRoomCounter.Timer(utc);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// With full brightness a led colour is raised until its strongest component is full.
        /// </summary>
        private Color FillBrightness(Color c)
        {
            if (!useFullBrightness) return c;
            int max = Math.Max(c.R, Math.Max(c.G, c.B));
            if (max <= 0) return c;
            double k = 255.0 / max;
            return Color.FromArgb(c.A, (int)Math.Min(255, c.R * k), (int)Math.Min(255, c.G * k), (int)Math.Min(255, c.B * k));
        }

        private void Gain_ValueChanged(object sender, OxygenControlsLibrary.Controls.KnobEventArgs e)
        {
            if (selfProperty) return;
            MixerType source = sender == StudioSpeaker ? MixerType.StudioSpeaker : sender == StudioHeadphones ? MixerType.StudioHeadphones :
                sender == ControlRoomSpeaker ? MixerType.ControlRoomSpeaker : MixerType.ControlRoomHeadphones;
            OnMonitoringGainChange?.Invoke(e.NewValue, source);
        }

        private void Source_Click(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            bool studio = Array.IndexOf(new[] { StudioPGM, StudioSUB, StudioAUX1, StudioAUX2, StudioEXT1, StudioEXT2 }, b) >= 0;
            Button[] row = studio ? new[] { StudioPGM, StudioSUB, StudioAUX1, StudioAUX2, StudioEXT1, StudioEXT2 }
                : new[] { ControlRoomPGM, ControlRoomSUB, ControlRoomAUX1, ControlRoomAUX2, ControlRoomEXT1, ControlRoomEXT2 };
            OnMonitoringButtonClick?.Invoke(Array.IndexOf(row, b), b.PressedColor != b.BackColor, b.Text, studio ? MixerType.Studio : MixerType.ControlRoom);
        }

        private void Speaker_Click(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            OnMonitoringMuteClick?.Invoke(b.PressedColor != b.BackColor, b == StudioSPK ? MixerType.Studio : MixerType.ControlRoom);
        }

        private void SpeakerSel_Click(object sender, EventArgs e)
        {
            MixerType source = sender == StudioSpeakerSel ? MixerType.Studio : MixerType.ControlRoom;
            OnMonitoringSelectionClick?.Invoke(new MixerType[0], new[] { source });
        }

        private void TalkBack_MouseDown(object sender, MouseEventArgs e) => RaisePressChange(OnMonitoringTalkBackChange, sender, true);

        private void TalkBack_MouseUp(object sender, MouseEventArgs e) => RaisePressChange(OnMonitoringTalkBackChange, sender, false);

        private void Snapshot_MouseDown(object sender, MouseEventArgs e) => RaisePressChange(OnSnapshotChange, sender, true);

        private void Snapshot_MouseUp(object sender, MouseEventArgs e) => RaisePressChange(OnSnapshotChange, sender, false);

        private void RaisePressChange(OnMonitoringChangeCallback handler, object sender, bool value)
        {
            Button b = (Button)sender;
            MixerType source = (MixerType)((int)(b.Name.StartsWith("TB") ? MixerType.TalkBack1 : MixerType.Snapshot1) + b.Name[b.Name.Length - 1] - '1');
            handler?.Invoke(source, b.PressedColor, b.BackColor, value);
        }

        private void SmartKey_Click(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            OnMacroClick?.Invoke(b.Name[1] - '0');
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion Private Methods

        #region Component Designer generated code

        private Button NewButton(string name, string text, int x, int y, int w, int h)
        {
            Button b = new Button();
            b.Name = name;
            b.Text = text;
            b.Location = new Point(x, y);
            b.Size = new Size(w, h);
            b.BackColor = Color.FromArgb(48, 48, 48);
            b.ForeColor = Color.White;
            b.PressedColor = b.BackColor;
            b.PressedMode = OxygenControlsLibrary.Controls.PressedMode.Back;
            b.ParentColor = Color.FromArgb(16, 16, 16);
            b.Border = 2;
            b.Thickness = 5;
            b.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            this.Controls.Add(b);
            return b;
        }

        private T NewLabel<T>(T l, string text, int x, int y, int w, int h) where T : System.Windows.Forms.Label
        {
            l.Text = text;
            l.Location = new Point(x, y);
            l.Size = new Size(w, h);
            l.ForeColor = Color.White;
            l.BackColor = Color.FromArgb(16, 16, 16);
            l.Font = new Font("Segoe UI", 8.25F);
            l.TextAlign = ContentAlignment.MiddleCenter;
            MixerStyleLabel m = l as MixerStyleLabel;
            if (m != null) m.StyleType = MixerStyle.Underline;
            this.Controls.Add(l);
            return l;
        }

        private KnobEx NewKnob(LabelExtension ext, int x, int y)
        {
            KnobEx k = new KnobEx();
            k.Location = new Point(x, y);
            k.Size = new Size(64, 80);
            k.Minimum = -60;
            k.Maximum = 10;
            k.LabelEx = ext;
            k.ForeColor = Color.White;
            k.BackColor = Color.FromArgb(16, 16, 16);
            k.ValueChanged += Gain_ValueChanged;
            this.Controls.Add(k);
            return k;
        }

        private OxygenControlsLibrary.Controls.VuMeter NewVu(int x)
        {
            OxygenControlsLibrary.Controls.VuMeter v = new OxygenControlsLibrary.Controls.VuMeter();
            v.Direction = OxygenControlsLibrary.Controls.SliderOrientation.Vertical;
            v.Minimum = -60;
            v.Maximum = 20;
            v.Value = -60;
            v.Location = new Point(x, 426);
            v.Size = new Size(14, 150);
            v.Click += (s, e) => OnMultiMeterButtonClick?.Invoke();
            this.Controls.Add(v);
            return v;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new ToolTip(this.components);
            this.SuspendLayout();

            this.lblStudio = NewLabel(new OxygenControlsLibrary.Controls.Label(), "STUDIO", 8, 4, 200, 18);
            this.lblControlRoom = NewLabel(new OxygenControlsLibrary.Controls.Label(), "CONTROL ROOM", 224, 4, 200, 18);

            this.StudioSpeaker = NewKnob(LabelExtension.SPEAKER, 8, 24);
            this.StudioHeadphones = NewKnob(LabelExtension.HEADPHONES, 76, 24);
            this.ControlRoomSpeaker = NewKnob(LabelExtension.SPEAKER, 224, 24);
            this.ControlRoomHeadphones = NewKnob(LabelExtension.HEADPHONES, 292, 24);

            this.StudioSPK = NewButton("StudioSPK", "SPK", 148, 28, 56, 28);
            this.StudioSpeakerSel = NewButton("StudioSpeakerSel", "SEL", 148, 64, 56, 28);
            this.ControlRoomSPK = NewButton("ControlRoomSPK", "SPK", 364, 28, 56, 28);
            this.ControlRoomSpeakerSel = NewButton("ControlRoomSpeakerSel", "SEL", 364, 64, 56, 28);
            foreach (Button b in new[] { StudioSPK, ControlRoomSPK }) b.Click += Speaker_Click;
            foreach (Button b in new[] { StudioSpeakerSel, ControlRoomSpeakerSel }) b.Click += SpeakerSel_Click;

            this.StudioPGM = NewButton("StudioPGM", "PGM", 8, 108, 64, 28);
            this.StudioSUB = NewButton("StudioSUB", "SUB", 76, 108, 64, 28);
            this.StudioAUX1 = NewButton("StudioAUX1", "AUX1", 144, 108, 64, 28);
            this.StudioAUX2 = NewButton("StudioAUX2", "AUX2", 8, 140, 64, 28);
            this.StudioEXT1 = NewButton("StudioEXT1", "EXT1", 76, 140, 64, 28);
            this.StudioEXT2 = NewButton("StudioEXT2", "EXT2", 144, 140, 64, 28);
            this.ControlRoomPGM = NewButton("ControlRoomPGM", "PGM", 224, 108, 64, 28);
            this.ControlRoomSUB = NewButton("ControlRoomSUB", "SUB", 292, 108, 64, 28);
            this.ControlRoomAUX1 = NewButton("ControlRoomAUX1", "AUX1", 360, 108, 64, 28);
            this.ControlRoomAUX2 = NewButton("ControlRoomAUX2", "AUX2", 224, 140, 64, 28);
            this.ControlRoomEXT1 = NewButton("ControlRoomEXT1", "EXT1", 292, 140, 64, 28);
            this.ControlRoomEXT2 = NewButton("ControlRoomEXT2", "EXT2", 360, 140, 64, 28);
            foreach (Button b in new[] { StudioPGM, StudioSUB, StudioAUX1, StudioAUX2, StudioEXT1, StudioEXT2,
                ControlRoomPGM, ControlRoomSUB, ControlRoomAUX1, ControlRoomAUX2, ControlRoomEXT1, ControlRoomEXT2 })
                b.Click += Source_Click;

            this.StudioCounter = new CounterClock();
            this.StudioCounter.SetBounds(8, 174, 200, 36);
            this.ControlRoomCounter = new CounterClock();
            this.ControlRoomCounter.SetBounds(224, 174, 200, 36);
            this.Controls.Add(this.StudioCounter);
            this.Controls.Add(this.ControlRoomCounter);

            this.lblTalkBack = NewLabel(new MixerStyleLabel(), "TALKBACK", 8, 216, 200, 18);
            this.TB1 = NewButton("TB1", "TB1", 8, 238, 46, 28);
            this.TB2 = NewButton("TB2", "TB2", 58, 238, 46, 28);
            this.TB3 = NewButton("TB3", "TB3", 108, 238, 46, 28);
            this.TB4 = NewButton("TB4", "TB4", 158, 238, 46, 28);
            foreach (Button b in new[] { TB1, TB2, TB3, TB4 })
            {
                b.MouseDown += TalkBack_MouseDown;
                b.MouseUp += TalkBack_MouseUp;
            }

            this.lblSnapshot = NewLabel(new MixerStyleLabel(), "SNAPSHOT", 224, 216, 200, 18);
            this.S1 = NewButton("S1", "S1", 224, 238, 46, 28);
            this.S2 = NewButton("S2", "S2", 274, 238, 46, 28);
            this.S3 = NewButton("S3", "S3", 324, 238, 46, 28);
            this.S4 = NewButton("S4", "S4", 374, 238, 46, 28);
            foreach (Button b in new[] { S1, S2, S3, S4 })
            {
                b.MouseDown += Snapshot_MouseDown;
                b.MouseUp += Snapshot_MouseUp;
            }
            this.lblLastLoadedSnapshot = NewLabel(new MixerStyleLabel(), string.Empty, 224, 270, 200, 18);

            this.lblSmartKeys = NewLabel(new MixerStyleLabel(), "SMART KEYS", 8, 294, 416, 18);
            this.K1 = NewButton("K1", "K1", 8, 316, 48, 28);
            this.K2 = NewButton("K2", "K2", 60, 316, 48, 28);
            this.K3 = NewButton("K3", "K3", 112, 316, 48, 28);
            this.K4 = NewButton("K4", "K4", 164, 316, 48, 28);
            this.K5 = NewButton("K5", "K5", 216, 316, 48, 28);
            this.K6 = NewButton("K6", "K6", 268, 316, 48, 28);
            this.K7 = NewButton("K7", "K7", 320, 316, 48, 28);
            this.K8 = NewButton("K8", "K8", 372, 316, 48, 28);
            foreach (Button b in new[] { K1, K2, K3, K4, K5, K6, K7, K8 }) b.Click += SmartKey_Click;

            this.Bluetooth = NewButton("Bluetooth", "BT", 8, 352, 64, 28);
            this.Bluetooth.Click += (s, e) => OnBluetoothButtonClick?.Invoke();
            this.Telephone = NewButton("Telephone", "TEL", 76, 352, 64, 28);
            this.Telephone.Click += (s, e) => OnTelephoneButtonClick?.Invoke();

            this.clock = new TimeZoneClock();
            this.clock.SetBounds(148, 350, 140, 48);
            this.Controls.Add(this.clock);

            this.mixerLogo = new MixerPictureBox();
            this.mixerLogo.SetBounds(296, 350, 128, 48);
            this.mixerLogo.Click += (s, e) => OnChangeMixerLogo?.Invoke(this, EventArgs.Empty);
            this.toolTip.SetToolTip(this.mixerLogo, "Change the mixer logo");
            this.Controls.Add(this.mixerLogo);

            this.scale = new OxygenControlsLibrary.Controls.LinearScale();
            this.scale.SetBounds(8, 426, 28, 150);
            this.Controls.Add(this.scale);
            this.lblPGM = NewLabel(new OxygenControlsLibrary.Controls.Label(), "PGM", 40, 404, 40, 18);
            this.lblSUB = NewLabel(new OxygenControlsLibrary.Controls.Label(), "SUB", 116, 404, 40, 18);
            this.lblAUX1 = NewLabel(new OxygenControlsLibrary.Controls.Label(), "AUX1", 192, 404, 40, 18);
            this.lblAUX2 = NewLabel(new OxygenControlsLibrary.Controls.Label(), "AUX2", 268, 404, 40, 18);
            this.lblPFL = NewLabel(new OxygenControlsLibrary.Controls.Label(), "PFL", 344, 404, 40, 18);
            this.levelPGMLeft = NewVu(44);
            this.levelPGMRight = NewVu(62);
            this.levelSubLeft = NewVu(120);
            this.levelSubRight = NewVu(138);
            this.levelAux1Left = NewVu(196);
            this.levelAux1Right = NewVu(214);
            this.levelAux2Left = NewVu(272);
            this.levelAux2Right = NewVu(290);
            this.levelPflLeft = NewVu(348);
            this.levelPflRight = NewVu(366);

            this.BackColor = Color.FromArgb(16, 16, 16);
            this.Name = "Monitor";
            this.Size = new Size(432, 584);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
