/*
 * Builds one mixer channel strip from a FaderConfig and keeps it in step both ways. The mixer side
 * pushes state in through SetLed, SetFaderColor, SetFaderLevel, SetGain, SetVu and Blink. User
 * presses and moves leave through ButtonChange, FaderMoved and GainMoved, and the fader is first
 * converted from its 0..1000 position to dB by ToDb. SetFaderLevel, SetGain and the value handlers
 * share the selfProperty flag, so values pushed in from the mixer are not echoed back as user
 * moves. Renaming and collapsing change the FaderConfig and raise ConfigChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OxygenControlsLibrary.Controls;
using Button = OxygenControlsLibrary.Controls.Button;

namespace OxygenRemoter.Controls
{
    /// <summary>
    /// One channel strip of the main window: name (a click collapses or expands it, a double click
    /// renames it, both kept in its FaderConfig), gain knob, the EQ, CHB, F1, AUX1, AUX2, SUB, PGM
    /// and PFL buttons, the fader with its meters and the ON button. The buttons show the led
    /// colour that the mixer sends; the strip reports presses and moves through its events.
    /// </summary>
    public class ChannelStrip : OxygenControlsLibrary.Controls.Panel
    {
        #region Delegates

        /// <summary>
        /// button is one of the ButtonNames or "ON"; pressed is true on mouse down and false on
        /// mouse up.
        /// </summary>
        public delegate void StripButtonHandler(ChannelStrip strip, string button, bool pressed);

        /// <summary>
        /// value is in dB: the gain knob value as it stands, or the fader position converted by
        /// ToDb.
        /// </summary>
        public delegate void StripValueHandler(ChannelStrip strip, double value);

        #endregion Delegates

        #region Events

        public event StripButtonHandler ButtonChange;

        public event StripValueHandler FaderMoved;

        public event StripValueHandler GainMoved;

        /// <summary>
        /// Raised after the strip itself changes Config.Collapsed or Config.Name, once the layout
        /// already shows the change.
        /// </summary>
        public event EventHandler ConfigChanged;

        #endregion Events

        #region Constants

        /// <summary>
        /// Pixel widths of an expanded and a collapsed strip; ApplyConfig picks one of them.
        /// </summary>
        public const int StripWidth = 76;
        public const int CollapsedWidth = 22;
        /// <summary>
        /// Full-scale fader position; ToPosition and ToDb map 0..FaderRange to and from dB.
        /// </summary>
        private const int FaderRange = 1000;
        /// <summary>
        /// Top-to-bottom order of the buttons above the fader; ON is added on its own below the
        /// fader.
        /// </summary>
        private static readonly string[] ButtonNames = { "EQ", "CHB", "F1", "AUX1", "AUX2", "SUB", "PGM", "PFL" };

        #endregion Constants

        #region Fields

        private readonly OxygenControlsLibrary.Controls.Label lblName = new OxygenControlsLibrary.Controls.Label();
        /// <summary>
        /// Rename box laid over lblName at the same bounds, and shown only while a rename is in
        /// progress.
        /// </summary>
        private readonly TextBox txtName = new TextBox();
        private readonly Knob gain = new Knob();
        private readonly Fader fader = new Fader();
        private readonly VuMeter vuLeft = new VuMeter();
        private readonly VuMeter vuRight = new VuMeter();
        /// <summary>
        /// Button leds by name: the eight of ButtonNames plus ON. SetLed and Blink reach the
        /// buttons only through this map.
        /// </summary>
        private readonly Dictionary<string, BlinkButton> leds = new Dictionary<string, BlinkButton>();
        /// <summary>
        /// True while SetFaderLevel or SetGain write a control, so the ValueChanged handlers do not
        /// report that write through FaderMoved or GainMoved.
        /// </summary>
        private bool selfProperty = false;

        #endregion Fields

        #region Properties

        public int Index { get { return Config.Index; } }

        /// <summary>
        /// Set only by the constructor; the strip itself changes its Collapsed and Name values.
        /// </summary>
        public FaderConfig Config { get; private set; }

        #endregion Properties

        #region Constructors

        public ChannelStrip(FaderConfig config)
        {
            Config = config;
            this.BackColor = Color.FromArgb(16, 16, 16);
            this.Margin = new Padding(1, 0, 1, 0);

            lblName.SetBounds(2, 2, StripWidth - 4, 20);
            lblName.TextAlign = ContentAlignment.MiddleCenter;
            lblName.ForeColor = Color.White;
            lblName.BackColor = Color.FromArgb(48, 48, 48);
            lblName.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            lblName.Click += (s, e) => { Config.Collapsed = !Config.Collapsed; ApplyConfig(); ConfigChanged?.Invoke(this, EventArgs.Empty); };
            // Opens the rename box filled with the current name; Rename runs when the box loses
            // focus.
            lblName.DoubleClick += (s, e) => { txtName.Text = Config.Name; txtName.Visible = true; txtName.Focus(); };

            txtName.SetBounds(2, 2, StripWidth - 4, 20);
            txtName.Visible = false;
            // Enter moves focus to the strip, so txtName raises Leave and the name is committed
            // through Rename.
            txtName.KeyUp += (s, e) => { if (e.KeyData == Keys.Enter) this.Focus(); };
            txtName.Leave += (s, e) => Rename();

            gain.SetBounds(10, 24, 56, 56);
            // The knob range is -20..+20 dB, and its value goes out unconverted, unlike the
            // fader's.
            gain.Minimum = -20;
            gain.Maximum = 20;
            gain.ValueChanged += (s, e) => { if (!selfProperty) GainMoved?.Invoke(this, e.NewValue); };

            // txtName is added before lblName, so it sits above the label in the z-order and
            // covers it while visible.
            this.Controls.Add(txtName);
            this.Controls.Add(lblName);
            this.Controls.Add(gain);

            // Buttons start under the knob and step 28 pixels (24 high plus a 4-pixel gap). With
            // eight buttons, y ends at 84 + 8 × 28 = 308, the top of the fader area.
            int y = 84;
            foreach (string name in ButtonNames)
            {
                leds[name] = new BlinkButton(NewButton(name, y));
                y += 28;
            }

            // With eight buttons the fader spans y + 2 to y + 238, that is 310 to 546.
            fader.SetBounds(4, y + 2, 48, 236);
            fader.Direction = SliderOrientation.Vertical;
            fader.Minimum = 0;
            fader.Maximum = FaderRange;
            fader.ValueChanged += (s, e) => { if (!selfProperty) FaderMoved?.Invoke(this, ToDb(e.NewValue)); };
            this.Controls.Add(fader);

            foreach (VuMeter vu in new[] { vuLeft, vuRight })
            {
                vu.Direction = SliderOrientation.Vertical;
                // The meters show -60..+20 dB and start at the bottom of the scale with no peak.
                vu.Minimum = -60;
                vu.Maximum = 20;
                vu.Value = -60;
                vu.Peak = -60;
                vu.Threshold = 0;
                vu.Brightness = 40;
                this.Controls.Add(vu);
            }
            // The two meters sit side by side to the right of the fader, the left one at x 54 and
            // the right one at x 64.
            vuLeft.SetBounds(54, y + 10, 8, 220);
            vuRight.SetBounds(64, y + 10, 8, 220);

            // ON sits below the fader at y + 242 = 550, and the strip ends 272 below y, at a
            // height of 580 pixels.
            leds["ON"] = new BlinkButton(NewButton("ON", y + 242));
            this.Height = y + 272;
            // Runs after every control is added, so a collapsed config hides all of them from the
            // start.
            ApplyConfig();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Shows a button led as the mixer sends it; a colour with no light means off.
        /// </summary>
        public void SetLed(string button, Color color, ButtonLedState state)
        {
            BlinkButton led;
            // Names with no button are ignored.
            if (!leds.TryGetValue(button, out led)) return;
            // R + G + B of zero (black, whatever its alpha) gives the back colour, so the lit
            // button looks unlit. Any non-zero channel is shown as it is.
            led.Button.PressedColor = color.R + color.G + color.B == 0 ? led.Button.BackColor : color;
            led.LedState = ButtonLedState.On;
            led.LedState = state;
        }

        public void SetFaderColor(Color color)
        {
            // Black restores the default grey of the name bar; any other colour replaces it.
            lblName.BackColor = color.R + color.G + color.B == 0 ? Color.FromArgb(48, 48, 48) : color;
        }

        public void SetFaderLevel(double db)
        {
            // The flag brackets the write, so the fader handler does not raise FaderMoved for a
            // level that came from the mixer.
            selfProperty = true;
            fader.Value = ToPosition(db);
            selfProperty = false;
        }

        public void SetGain(double db)
        {
            selfProperty = true;
            gain.Value = db;
            selfProperty = false;
        }

        public void SetVu(double left, double right)
        {
            // Levels are truncated toward zero to whole dB; for example, -12.7 becomes -12.
            vuLeft.Value = (int)left;
            vuRight.Value = (int)right;
        }

        public void Blink(DateTime utc)
        {
            // Hands the same time to every led, ON included.
            foreach (BlinkButton led in leds.Values) led.Blink(utc);
        }

        /// <summary>
        /// Fader position (0..1000) for a level in dB, on the scale the fader draws.
        /// </summary>
        public static int ToPosition(double db)
        {
            // Levels at or below the mute level map to 0. A level of 0 dB maps to 10^0 × 1000 =
            // 1000, and Math.Min clamps anything above 0 dB to 1000.
            if (db <= Fader.MutedB) return 0;
            return (int)Math.Round(Math.Min(1.0, Math.Pow(10, db / (Fader.MutedB * -1) * 44 / 20)) * FaderRange);
        }

        /// <summary>
        /// Level in dB of a fader position (0..1000).
        /// </summary>
        public static double ToDb(double position)
        {
            if (position <= 0) return Fader.MutedB;
            // Inverse of ToPosition for positions 1..1000, apart from rounding: 1000 gives
            // log10(1) = 0 dB, and Math.Max keeps the result at or above the mute level.
            return Math.Max(Fader.MutedB, Math.Log10(position / FaderRange) * 20 / 44 * (Fader.MutedB * -1));
        }

        #endregion Public Methods

        #region Private Methods

        private Button NewButton(string name, int y)
        {
            Button b = new Button();
            b.Name = name;
            b.Text = name;
            b.SetBounds(6, y, StripWidth - 12, 24);
            b.BackColor = Color.FromArgb(48, 48, 48);
            b.ForeColor = Color.White;
            b.PressedColor = b.BackColor;
            b.PressedMode = PressedMode.Back;
            b.ParentColor = this.BackColor;
            b.Border = 2;
            b.Thickness = 5;
            b.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            // Reports both edges of a press with the button's name: true on mouse down, false on
            // mouse up.
            b.MouseDown += (s, e) => ButtonChange?.Invoke(this, name, true);
            b.MouseUp += (s, e) => ButtonChange?.Invoke(this, name, false);
            this.Controls.Add(b);
            return b;
        }

        private void Rename()
        {
            txtName.Visible = false;
            // A whitespace or unchanged name is dropped, with no change to Config and no
            // ConfigChanged.
            if (string.IsNullOrWhiteSpace(txtName.Text) || txtName.Text == Config.Name) return;
            Config.Name = txtName.Text;
            ApplyConfig();
            ConfigChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ApplyConfig()
        {
            lblName.Text = Config.Name;
            // Collapsed, the strip is 22 pixels wide with an 18-pixel name bar; expanded, it is 76
            // wide with a 72-pixel bar.
            this.Width = Config.Collapsed ? CollapsedWidth : StripWidth;
            lblName.Width = this.Width - 4;
            // Hides or shows every child except the two name controls, so a collapsed strip shows
            // only its name; txtName keeps its own visibility.
            foreach (Control c in this.Controls)
                if (c != lblName && c != txtName) c.Visible = !Config.Collapsed;
        }

        #endregion Private Methods
    }
}
