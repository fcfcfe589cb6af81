/*
 * Exposes a monitoring panel's state as properties that forward to its child controls, and
 * publishes that panel's actions as events. Gains, knob labels, counters, clock settings and LED
 * states are read from and written to the child controls directly. Each of these wrappers returns
 * a default when its control is null and skips writes that would change nothing. Button colors are
 * kept twice: the value as set goes into an o-prefixed field, and the button shows that value
 * passed through FillBrightness. This lets the FullBrightness setter rebuild every shown color
 * from the stored ones. The gain setters raise the shared selfProperty flag only while they assign
 * a knob value.
 */
using OxygenControlsLibrary.Controls;
using OxygenRemoter.Controls;
using OxygenEngine.Model;
using System;
using System.ComponentModel;
using System.Drawing;

namespace OxygenRemoter
{

    public partial class Monitor : OxygenControlsLibrary.Controls.Panel
    {

        #region Events
        /// <summary>
        /// Gain callback: the new value travels with the MixerType it belongs to, so one handler
        /// attached to OnMonitoringGainChange can tell which source moved.
        /// </summary>
        public delegate void OnMonitoringGainChangeCallback(double value, OxygenRemoter.Common.MixersModel.MixerType source);
        public event OnMonitoringGainChangeCallback? OnMonitoringGainChange;
        /// <summary>
        /// Button callback carries the button's index, its pressed state after the click, a name
        /// string and the source MixerType, so the listener does not need a reference to the button
        /// itself.
        /// </summary>
        public delegate void OnMonitoringButtonClickCallback(int index, bool pressed, string name, OxygenRemoter.Common.MixersModel.MixerType source);
        public event OnMonitoringButtonClickCallback? OnMonitoringButtonClick;
        /// <summary>
        /// Mute callback carries only the pressed state and the source; unlike the button callback
        /// it has no index or name.
        /// </summary>
        public delegate void OnMonitoringMuteClickCallback(bool pressed, OxygenRemoter.Common.MixersModel.MixerType source);
        public event OnMonitoringMuteClickCallback? OnMonitoringMuteClick;
        /// <summary>
        /// Selection callback hands over both the previous and the new MixerType arrays, so a
        /// listener can work out which sources were added or dropped without keeping its own copy
        /// of the old selection.
        /// </summary>
        public delegate void OnMonitoringSelectionCallback(OxygenRemoter.Common.MixersModel.MixerType[] oldTypes, OxygenRemoter.Common.MixersModel.MixerType[] newTypes);
        public event OnMonitoringSelectionCallback? OnMonitoringSelectionClick;
        /// <summary>
        /// Shared change callback: a source, two colors and a boolean. OnMonitoringTalkBackChange
        /// and OnSnapshotChange both use it, so a handler written for one fits the other.
        /// </summary>
        public delegate void OnMonitoringChangeCallback(OxygenRemoter.Common.MixersModel.MixerType source, System.Drawing.Color sourceColor, System.Drawing.Color destinationColor, bool value);
        public event OnMonitoringChangeCallback? OnMonitoringTalkBackChange;
        public event OnMonitoringChangeCallback? OnSnapshotChange;
        /// <summary>
        /// Macro callback passes just an integer index, with no pressed state or source.
        /// </summary>
        public delegate void OnMacroClickCallback(int index);
        public event OnMacroClickCallback? OnMacroClick;

        /// <summary>
        /// Parameterless callback reused by the multimeter, Bluetooth, telephone and output-setup
        /// events. Listeners learn only that the click happened and must query any state they need
        /// through the properties below.
        /// </summary>
        public delegate void OnEmptyButtonCallback();
        public event OnEmptyButtonCallback OnMultiMeterButtonClick;
        public event OnEmptyButtonCallback? OnBluetoothButtonClick;
        public event OnEmptyButtonCallback? OnTelephoneButtonClick;
        public event OnEmptyButtonCallback? OnOutputSetupClick;
        /// <summary>
        /// The logo event uses the standard EventHandler signature (sender, EventArgs), unlike
        /// every other event here.
        /// </summary>
        public event EventHandler? OnChangeMixerLogo;
        #endregion

        #region Private properties
        /// <summary>
        /// Child controls of the panel. Every wrapper property further down except FullBrightness
        /// checks its control for null first, so a read before the control exists gives a default
        /// instead of throwing.
        /// </summary>
        private OxygenRemoter.Controls.MixerStyleLabel lblSmartKeys;
        private OxygenRemoter.Controls.KnobEx StudioSpeaker;
        private OxygenRemoter.Controls.KnobEx ControlRoomSpeaker;
        private OxygenRemoter.Controls.KnobEx ControlRoomHeadphones;
        private OxygenRemoter.Controls.KnobEx StudioHeadphones;
        private OxygenControlsLibrary.Controls.Button StudioSPK;
        private OxygenControlsLibrary.Controls.Button ControlRoomSPK;
        private OxygenControlsLibrary.Controls.Button ControlRoomPGM;
        private OxygenControlsLibrary.Controls.Button ControlRoomSUB;
        private OxygenControlsLibrary.Controls.Button ControlRoomAUX2;
        private OxygenControlsLibrary.Controls.Button ControlRoomAUX1;
        private OxygenControlsLibrary.Controls.Button StudioEXT2;
        private OxygenControlsLibrary.Controls.Button StudioPGM;
        private OxygenControlsLibrary.Controls.Button ControlRoomEXT2;
        private OxygenControlsLibrary.Controls.Button TB1;
        private OxygenControlsLibrary.Controls.Button TB2;
        private OxygenControlsLibrary.Controls.Button K1;
        private OxygenControlsLibrary.Controls.Button K5;
        private OxygenControlsLibrary.Controls.Button K3;
        private OxygenControlsLibrary.Controls.Button K7;
        private OxygenControlsLibrary.Controls.Button K6;
        private OxygenControlsLibrary.Controls.Button K2;
        private OxygenControlsLibrary.Controls.Button K4;
        private OxygenControlsLibrary.Controls.Button K8;
        private System.Windows.Forms.ToolTip toolTip;
        private OxygenRemoter.Controls.MixerStyleLabel lblSnapshot;
        private OxygenRemoter.Controls.MixerStyleLabel lblLastLoadedSnapshot;
        private OxygenRemoter.Controls.MixerPictureBox mixerLogo;
        private OxygenControlsLibrary.Controls.Button Telephone;
        private OxygenControlsLibrary.Controls.Button Bluetooth;
        private OxygenControlsLibrary.Controls.Button StudioSpeakerSel;
        private OxygenControlsLibrary.Controls.Button ControlRoomSpeakerSel;
        private OxygenControlsLibrary.Controls.Button ControlRoomEXT1;
        private OxygenControlsLibrary.Controls.Button StudioEXT1;
        private OxygenControlsLibrary.Controls.Button StudioAUX2;
        private OxygenControlsLibrary.Controls.Button StudioAUX1;
        private OxygenControlsLibrary.Controls.Button StudioSUB;
        private OxygenControlsLibrary.Controls.Label lblStudio;
        private OxygenControlsLibrary.Controls.Label lblControlRoom;
        /// <summary>
        /// Meters come in Left/Right pairs, one pair for each of the PGM, SUB, AUX1, AUX2 and PFL
        /// labels declared after them.
        /// </summary>
        private OxygenControlsLibrary.Controls.VuMeter levelSubLeft;
        private OxygenControlsLibrary.Controls.VuMeter levelSubRight;
        private OxygenControlsLibrary.Controls.VuMeter levelPGMLeft;
        private OxygenControlsLibrary.Controls.VuMeter levelPGMRight;
        /// <summary>
        /// A single LinearScale alongside the ten meters.
        /// </summary>
        private OxygenControlsLibrary.Controls.LinearScale scale;
        private OxygenControlsLibrary.Controls.VuMeter levelAux1Left;
        private OxygenControlsLibrary.Controls.VuMeter levelAux1Right;
        private OxygenControlsLibrary.Controls.VuMeter levelAux2Left;
        private OxygenControlsLibrary.Controls.VuMeter levelAux2Right;
        private OxygenControlsLibrary.Controls.VuMeter levelPflLeft;
        private OxygenControlsLibrary.Controls.VuMeter levelPflRight;
        private OxygenControlsLibrary.Controls.Label lblPGM;
        private OxygenControlsLibrary.Controls.Label lblSUB;
        private OxygenControlsLibrary.Controls.Label lblAUX1;
        private OxygenControlsLibrary.Controls.Label lblAUX2;
        private OxygenControlsLibrary.Controls.Label lblPFL;
        private OxygenRemoter.Controls.MixerStyleLabel lblTalkBack;
        private OxygenControlsLibrary.Controls.Button S1;
        private OxygenControlsLibrary.Controls.Button S4;
        private OxygenControlsLibrary.Controls.Button S2;
        private OxygenControlsLibrary.Controls.Button S3;
        private OxygenControlsLibrary.Controls.Button TB4;
        private OxygenControlsLibrary.Controls.Button TB3;
        #endregion

        #region Locals
        /// <summary>
        /// The getter returns the stored flag. The setter reapplies the pressed color of every
        /// button that has a stored color.
        /// </summary>
        public bool FullBrightness
        {
            get => useFullBrightness;
            set
            {
                // Returning on an unchanged value skips the thirty-four recolor lines below when a
                // caller writes the same mode again.
                if (useFullBrightness == value) return;
                // The flag is stored before any FillBrightness call below runs.
                useFullBrightness = value;
                // Each line feeds FillBrightness the stored color rather than the button's current
                // PressedColor, which has already been through FillBrightness once. A stored color
                // that is still Color.Empty (never assigned) or equal to noColor is skipped, so
                // such buttons keep whatever PressedColor they already have.
                if (!oStudioSpeakerSelPressedColor.IsEmpty && oStudioSpeakerSelPressedColor != noColor) StudioSpeakerSel.PressedColor = FillBrightness(oStudioSpeakerSelPressedColor);
                if (!oControlRoomSpeakerSelPressedColor.IsEmpty && oControlRoomSpeakerSelPressedColor != noColor) ControlRoomSpeakerSel.PressedColor = FillBrightness(oControlRoomSpeakerSelPressedColor);
                // The speaker, PGM, SUB, AUX and EXT buttons follow, alternating Studio and
                // ControlRoom. Each pairs with its own stored field and its own color property.
                if (!oStudioSPKPressedColor.IsEmpty && oStudioSPKPressedColor != noColor) StudioSPK.PressedColor = FillBrightness(oStudioSPKPressedColor);
                if (!oControlRoomSPKPressedColor.IsEmpty && oControlRoomSPKPressedColor != noColor) ControlRoomSPK.PressedColor = FillBrightness(oControlRoomSPKPressedColor);
                if (!oStudioPGMPressedColor.IsEmpty && oStudioPGMPressedColor != noColor) StudioPGM.PressedColor = FillBrightness(oStudioPGMPressedColor);
                if (!oControlRoomPGMPressedColor.IsEmpty && oControlRoomPGMPressedColor != noColor) ControlRoomPGM.PressedColor = FillBrightness(oControlRoomPGMPressedColor);
                if (!oControlRoomSUBPressedColor.IsEmpty && oControlRoomSUBPressedColor != noColor) ControlRoomSUB.PressedColor = FillBrightness(oControlRoomSUBPressedColor);
                if (!oStudioSUBPressedColor.IsEmpty && oStudioSUBPressedColor != noColor) StudioSUB.PressedColor = FillBrightness(oStudioSUBPressedColor);
                if (!oControlRoomAUX1PressedColor.IsEmpty && oControlRoomAUX1PressedColor != noColor) ControlRoomAUX1.PressedColor = FillBrightness(oControlRoomAUX1PressedColor);
                if (!oStudioAUX1PressedColor.IsEmpty && oStudioAUX1PressedColor != noColor) StudioAUX1.PressedColor = FillBrightness(oStudioAUX1PressedColor);
                if (!oControlRoomAUX2PressedColor.IsEmpty && oControlRoomAUX2PressedColor != noColor) ControlRoomAUX2.PressedColor = FillBrightness(oControlRoomAUX2PressedColor);
                if (!oStudioAUX2PressedColor.IsEmpty && oStudioAUX2PressedColor != noColor) StudioAUX2.PressedColor = FillBrightness(oStudioAUX2PressedColor);
                if (!oStudioEXT1PressedColor.IsEmpty && oStudioEXT1PressedColor != noColor) StudioEXT1.PressedColor = FillBrightness(oStudioEXT1PressedColor);
                if (!oControlRoomEXT1PressedColor.IsEmpty && oControlRoomEXT1PressedColor != noColor) ControlRoomEXT1.PressedColor = FillBrightness(oControlRoomEXT1PressedColor);
                if (!oStudioEXT2PressedColor.IsEmpty && oStudioEXT2PressedColor != noColor) StudioEXT2.PressedColor = FillBrightness(oStudioEXT2PressedColor);
                if (!oControlRoomEXT2PressedColor.IsEmpty && oControlRoomEXT2PressedColor != noColor) ControlRoomEXT2.PressedColor = FillBrightness(oControlRoomEXT2PressedColor);
                // The four TB buttons and then the four S buttons use the same skip rule, fed from
                // oTB1–oTB4 and oS1–oS4.
                if (!oTB1PressedColor.IsEmpty && oTB1PressedColor != noColor) TB1.PressedColor = FillBrightness(oTB1PressedColor);
                if (!oTB2PressedColor.IsEmpty && oTB2PressedColor != noColor) TB2.PressedColor = FillBrightness(oTB2PressedColor);
                if (!oTB3PressedColor.IsEmpty && oTB3PressedColor != noColor) TB3.PressedColor = FillBrightness(oTB3PressedColor);
                if (!oTB4PressedColor.IsEmpty && oTB4PressedColor != noColor) TB4.PressedColor = FillBrightness(oTB4PressedColor);
                if (!oS1PressedColor.IsEmpty && oS1PressedColor != noColor) S1.PressedColor = FillBrightness(oS1PressedColor);
                if (!oS2PressedColor.IsEmpty && oS2PressedColor != noColor) S2.PressedColor = FillBrightness(oS2PressedColor);
                if (!oS3PressedColor.IsEmpty && oS3PressedColor != noColor) S3.PressedColor = FillBrightness(oS3PressedColor);
                if (!oS4PressedColor.IsEmpty && oS4PressedColor != noColor) S4.PressedColor = FillBrightness(oS4PressedColor);
                // Bluetooth and Telephone are recolored the same way from their stored fields.
                if (!oBluetoothPressedColor.IsEmpty && oBluetoothPressedColor != noColor) Bluetooth.PressedColor = FillBrightness(oBluetoothPressedColor);
                if (!oTelephonePressedColor.IsEmpty && oTelephonePressedColor != noColor) Telephone.PressedColor = FillBrightness(oTelephonePressedColor);
                // K1 to K8 are handled last, in numeric order, each from its own oK-prefixed
                // stored color.
                if (!oK1PressedColor.IsEmpty && oK1PressedColor != noColor) K1.PressedColor = FillBrightness(oK1PressedColor);
                if (!oK2PressedColor.IsEmpty && oK2PressedColor != noColor) K2.PressedColor = FillBrightness(oK2PressedColor);
                if (!oK3PressedColor.IsEmpty && oK3PressedColor != noColor) K3.PressedColor = FillBrightness(oK3PressedColor);
                if (!oK4PressedColor.IsEmpty && oK4PressedColor != noColor) K4.PressedColor = FillBrightness(oK4PressedColor);
                if (!oK5PressedColor.IsEmpty && oK5PressedColor != noColor) K5.PressedColor = FillBrightness(oK5PressedColor);
                if (!oK6PressedColor.IsEmpty && oK6PressedColor != noColor) K6.PressedColor = FillBrightness(oK6PressedColor);
                if (!oK7PressedColor.IsEmpty && oK7PressedColor != noColor) K7.PressedColor = FillBrightness(oK7PressedColor);
                if (!oK8PressedColor.IsEmpty && oK8PressedColor != noColor) K8.PressedColor = FillBrightness(oK8PressedColor);
            }
        }

        /// <summary>
        /// Counters are nullable. While either is null, its time and running properties below
        /// report TimeSpan.Zero or false and ignore writes.
        /// </summary>
        private CounterClock? StudioCounter;
        private CounterClock? ControlRoomCounter;
        /// <summary>
        /// Example: with StudioCounter null, reading gives TimeSpan.Zero. Setting it to 00:05:00
        /// returns early, so the next read is still TimeSpan.Zero; the value is not kept anywhere
        /// for later.
        /// </summary>
        public TimeSpan StudioCounterTime
        {
            get { if (StudioCounter == null) return TimeSpan.Zero; else return StudioCounter.MixerTime; }
            set
            {
                if (StudioCounter == null) return;
                // Only a real change reaches the counter's MixerTime setter; an identical value is
                // never reassigned.
                if (StudioCounter.MixerTime == value) return;
                StudioCounter.MixerTime = value;
            }
        }
        /// <summary>
        /// Same forwarding and defaults as StudioCounterTime, against ControlRoomCounter.
        /// </summary>
        public TimeSpan ControlRoomCounterTime
        {
            get { if (ControlRoomCounter == null) return TimeSpan.Zero; else return ControlRoomCounter.MixerTime; }
            set
            {
                if (ControlRoomCounter == null) return;
                if (ControlRoomCounter.MixerTime == value) return;
                ControlRoomCounter.MixerTime = value;
            }
        }
        /// <summary>
        /// Forwards to the counter's Running flag. A missing counter reads as stopped, and
        /// start/stop writes are dropped.
        /// </summary>
        public bool StudioCounterRunning
        {
            get { if (StudioCounter == null) return false; else return StudioCounter.Running; }
            set
            {
                if (StudioCounter == null) return;
                if (StudioCounter.Running == value) return;
                StudioCounter.Running = value;
            }
        }
        /// <summary>
        /// ControlRoom twin of StudioCounterRunning, with the same null and equality guards.
        /// </summary>
        public bool ControlRoomCounterRunning
        {
            get { if (ControlRoomCounter == null) return false; else return ControlRoomCounter.Running; }
            set
            {
                if (ControlRoomCounter == null) return;
                if (ControlRoomCounter.Running == value) return;
                ControlRoomCounter.Running = value;
            }
        }
        /// <summary>
        /// Every clock property below reads through this field and falls back to a fixed default
        /// while it is null.
        /// </summary>
        private TimeZoneClock? clock;
        /// <summary>
        /// A missing clock reports string.Empty as its time zone. Writing a zone then has no
        /// effect.
        /// </summary>
        public string ClockTimeZone
        {
            get { if (clock == null) return string.Empty; else return clock.TimeZone; }
            set
            {
                if (clock == null) return;
                if (clock.TimeZone == value) return;
                clock.TimeZone = value;
            }
        }
        /// <summary>
        /// Reads as false without a clock, so NTP appears disabled until the clock exists.
        /// </summary>
        public bool ClockNTPEnable
        {
            get { if (clock == null) return false; else return clock.NTPEnable; }
            set
            {
                if (clock == null) return;
                if (clock.NTPEnable == value) return;
                clock.NTPEnable = value;
            }
        }
        /// <summary>
        /// Maps onto the clock's LongTimePattern. Without a clock the getter reports "HH:mm:ss", a
        /// .NET custom format of 24-hour hours, minutes and seconds. Setting the property in that
        /// state is discarded, so the reported default is not a stored value.
        /// </summary>
        public string ClockTimeFormat
        {
            get { if (clock == null) return "HH:mm:ss"; else return clock.LongTimePattern; }
            set
            {
                if (clock == null) return;
                if (clock.LongTimePattern == value) return;
                clock.LongTimePattern = value;
            }
        }
        /// <summary>
        /// Maps onto ShortDatePattern, defaulting to "MM/dd/yyyy" (two-digit month, two-digit day,
        /// four-digit year). Like the time format, a write without a clock is lost.
        /// </summary>
        public string ClockDateFormat
        {
            get { if (clock == null) return "MM/dd/yyyy"; else return clock.ShortDatePattern; }
            set
            {
                if (clock == null) return;
                if (clock.ShortDatePattern == value) return;
                clock.ShortDatePattern = value;
            }
        }
        /// <summary>
        /// Browsable(false) keeps this property out of the designer's property grid.
        /// </summary>
        [Browsable(false)]
        public DateTime ClockDateTime
        {
            // Without a clock the getter returns DateTime.UtcNow, so two reads in a row give
            // different values, and the Kind is Utc whatever the clock itself would use.
            get { if (clock == null) return DateTime.UtcNow; else return clock.MixerDateTime; }
            set
            {
                if (clock == null) return;
                // Assigning an equal DateTime is skipped, so MixerDateTime's setter runs only on
                // an actual change.
                if (clock.MixerDateTime == value) return;
                clock.MixerDateTime = value;
            }
        }
        /// <summary>
        /// When the knob is null, the getter returns int.MinValue widened to double
        /// (-2147483648.0), a value callers can test for. Writes are dropped.
        /// </summary>
        public double ControlRoomSpeakerGainValue
        {
            get { if (ControlRoomSpeaker == null) return int.MinValue; else return ControlRoomSpeaker.Value; }
            set
            {
                if (ControlRoomSpeaker == null) return;
                // The unchanged-value return comes before the flag is raised, so a no-op write
                // never toggles selfProperty.
                if (ControlRoomSpeaker.Value == value) return;
                // selfProperty is true only for the duration of the knob assignment. Anything
                // reached synchronously from setting Value sees it set, and anything running after
                // the setter returns sees it cleared.
                selfProperty = true;
                ControlRoomSpeaker.Value = value;
                selfProperty = false;
            }
        }
        /// <summary>
        /// Same guard, sentinel and selfProperty bracket as ControlRoomSpeakerGainValue, for the
        /// ControlRoom headphones knob.
        /// </summary>
        public double ControlRoomHeadphonesGainValue
        {
            get { if (ControlRoomHeadphones == null) return int.MinValue; else return ControlRoomHeadphones.Value; }
            set
            {
                if (ControlRoomHeadphones == null) return;
                if (ControlRoomHeadphones.Value == value) return;
                selfProperty = true;
                ControlRoomHeadphones.Value = value;
                selfProperty = false;
            }
        }
        /// <summary>
        /// Studio speaker gain: identical pattern. Each of the four gain properties uses the one
        /// shared flag, not a flag of its own.
        /// </summary>
        public double StudioSpeakerGainValue
        {
            get { if (StudioSpeaker == null) return int.MinValue; else return StudioSpeaker.Value; }
            set
            {
                if (StudioSpeaker == null) return;
                if (StudioSpeaker.Value == value) return;
                selfProperty = true;
                StudioSpeaker.Value = value;
                selfProperty = false;
            }
        }
        /// <summary>
        /// Studio headphones gain, following the same sequence: null check, equality check, flag
        /// up, assign, flag down.
        /// </summary>
        public double StudioHeadphonesGainValue
        {
            get { if (StudioHeadphones == null) return int.MinValue; else return StudioHeadphones.Value; }
            set
            {
                if (StudioHeadphones == null) return;
                if (StudioHeadphones.Value == value) return;
                selfProperty = true;
                StudioHeadphones.Value = value;
                selfProperty = false;
            }
        }
        /// <summary>
        /// Forwards the knob's LabelEx. LabelExtension.NONE is returned when the knob is missing,
        /// and writes then do nothing.
        /// </summary>
        public LabelExtension ControlRoomSpeakerLabel
        {
            get { if (ControlRoomSpeaker == null) return LabelExtension.NONE; else return ControlRoomSpeaker.LabelEx; }
            set
            {
                if (ControlRoomSpeaker == null) return;
                if (ControlRoomSpeaker.LabelEx == value) return;
                ControlRoomSpeaker.LabelEx = value;
            }
        }
        /// <summary>
        /// LabelEx wrapper for the ControlRoom headphones knob, with the same NONE default.
        /// </summary>
        public LabelExtension ControlRoomHeadphonesLabel
        {
            get { if (ControlRoomHeadphones == null) return LabelExtension.NONE; else return ControlRoomHeadphones.LabelEx; }
            set
            {
                if (ControlRoomHeadphones == null) return;
                if (ControlRoomHeadphones.LabelEx == value) return;
                ControlRoomHeadphones.LabelEx = value;
            }
        }
        /// <summary>
        /// LabelEx wrapper for the Studio speaker knob; unchanged values are not reassigned.
        /// </summary>
        public LabelExtension StudioSpeakerLabel
        {
            get { if (StudioSpeaker == null) return LabelExtension.NONE; else return StudioSpeaker.LabelEx; }
            set
            {
                if (StudioSpeaker == null) return;
                if (StudioSpeaker.LabelEx == value) return;
                StudioSpeaker.LabelEx = value;
            }
        }
        /// <summary>
        /// LabelEx wrapper for the Studio headphones knob, the last of the four.
        /// </summary>
        public LabelExtension StudioHeadphonesLabel
        {
            get { if (StudioHeadphones == null) return LabelExtension.NONE; else return StudioHeadphones.LabelEx; }
            set
            {
                if (StudioHeadphones == null) return;
                if (StudioHeadphones.LabelEx == value) return;
                StudioHeadphones.LabelEx = value;
            }
        }
        /// <summary>
        /// Pattern shared by every color property below: store the color as given, then show either
        /// BackColor or a FillBrightness version of it on the button.
        /// </summary>
        public Color StudioSelColor
        {
            // The getter returns the color the button shows, not the one last assigned. After
            // FillBrightness or the noColor substitution, the two need not be equal.
            get { if (StudioSpeakerSel == null) return Color.Empty; else return StudioSpeakerSel.PressedColor; }
            set
            {
                if (StudioSpeakerSel == null) return;
                // The incoming value is compared with the shown PressedColor, not with the stored
                // field.
                if (StudioSpeakerSel.PressedColor == value) return;
                // The raw value is stored first. This field is what the FullBrightness setter
                // later passes back through FillBrightness.
                oStudioSpeakerSelPressedColor = value;
                // For noColor the pressed color becomes the button's current BackColor, so
                // pressing shows no color change. FullBrightness skips noColor fields, so the
                // BackColor copy survives later mode toggles.
                if (value == noColor) StudioSpeakerSel.PressedColor = StudioSpeakerSel.BackColor;
                else StudioSpeakerSel.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// The ControlRoom counterpart of StudioSelColor, storing into
        /// oControlRoomSpeakerSelPressedColor.
        /// </summary>
        public Color ControlRoomSelColor
        {
            get { if (ControlRoomSpeakerSel == null) return Color.Empty; else return ControlRoomSpeakerSel.PressedColor; }
            set
            {
                if (ControlRoomSpeakerSel == null) return;
                if (ControlRoomSpeakerSel.PressedColor == value) return;
                oControlRoomSpeakerSelPressedColor = value;
                if (value == noColor) ControlRoomSpeakerSel.PressedColor = ControlRoomSpeakerSel.BackColor;
                else ControlRoomSpeakerSel.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// SPK button color. The stored field oStudioSPKPressedColor is the one the FullBrightness
        /// setter reads for StudioSPK.
        /// </summary>
        public Color StudioSPKColor
        {
            get { if (StudioSPK == null) return Color.Empty; else return StudioSPK.PressedColor; }
            set
            {
                if (StudioSPK == null) return;
                if (StudioSPK.PressedColor == value) return;
                oStudioSPKPressedColor = value;
                if (value == noColor) StudioSPK.PressedColor = StudioSPK.BackColor;
                else StudioSPK.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// The ControlRoom SPK button follows the same store-then-display steps.
        /// </summary>
        public Color ControlRoomSPKColor
        {
            get { if (ControlRoomSPK == null) return Color.Empty; else return ControlRoomSPK.PressedColor; }
            set
            {
                if (ControlRoomSPK == null) return;
                if (ControlRoomSPK.PressedColor == value) return;
                oControlRoomSPKPressedColor = value;
                if (value == noColor) ControlRoomSPK.PressedColor = ControlRoomSPK.BackColor;
                else ControlRoomSPK.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// PGM colors for Studio and ControlRoom. Each property touches only its own button and
        /// field.
        /// </summary>
        public Color StudioPGMColor
        {
            get { if (StudioPGM == null) return Color.Empty; else return StudioPGM.PressedColor; }
            set
            {
                if (StudioPGM == null) return;
                if (StudioPGM.PressedColor == value) return;
                oStudioPGMPressedColor = value;
                if (value == noColor) StudioPGM.PressedColor = StudioPGM.BackColor;
                else StudioPGM.PressedColor = FillBrightness(value);
            }
        }
        public Color ControlRoomPGMColor
        {
            get { if (ControlRoomPGM == null) return Color.Empty; else return ControlRoomPGM.PressedColor; }
            set
            {
                if (ControlRoomPGM == null) return;
                if (ControlRoomPGM.PressedColor == value) return;
                oControlRoomPGMPressedColor = value;
                if (value == noColor) ControlRoomPGM.PressedColor = ControlRoomPGM.BackColor;
                else ControlRoomPGM.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// SUB colors. ControlRoomSUB precedes StudioSUB here, matching the order used in the
        /// FullBrightness setter.
        /// </summary>
        public Color ControlRoomSUBColor
        {
            get { if (ControlRoomSUB == null) return Color.Empty; else return ControlRoomSUB.PressedColor; }
            set
            {
                if (ControlRoomSUB == null) return;
                if (ControlRoomSUB.PressedColor == value) return;
                oControlRoomSUBPressedColor = value;
                if (value == noColor) ControlRoomSUB.PressedColor = ControlRoomSUB.BackColor;
                else ControlRoomSUB.PressedColor = FillBrightness(value);
            }
        }
        public Color StudioSUBColor
        {
            get { if (StudioSUB == null) return Color.Empty; else return StudioSUB.PressedColor; }
            set
            {
                if (StudioSUB == null) return;
                if (StudioSUB.PressedColor == value) return;
                oStudioSUBPressedColor = value;
                if (value == noColor) StudioSUB.PressedColor = StudioSUB.BackColor;
                else StudioSUB.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// AUX1 colors. A value other than noColor is shown through FillBrightness under the mode
        /// current at the time of the write.
        /// </summary>
        public Color ControlRoomAUX1Color
        {
            get { if (ControlRoomAUX1 == null) return Color.Empty; else return ControlRoomAUX1.PressedColor; }
            set
            {
                if (ControlRoomAUX1 == null) return;
                if (ControlRoomAUX1.PressedColor == value) return;
                oControlRoomAUX1PressedColor = value;
                if (value == noColor) ControlRoomAUX1.PressedColor = ControlRoomAUX1.BackColor;
                else ControlRoomAUX1.PressedColor = FillBrightness(value);
            }
        }
        public Color StudioAUX1Color
        {
            get { if (StudioAUX1 == null) return Color.Empty; else return StudioAUX1.PressedColor; }
            set
            {
                if (StudioAUX1 == null) return;
                if (StudioAUX1.PressedColor == value) return;
                oStudioAUX1PressedColor = value;
                if (value == noColor) StudioAUX1.PressedColor = StudioAUX1.BackColor;
                else StudioAUX1.PressedColor = FillBrightness(value);
            }
        }

        /// <summary>
        /// AUX2 colors follow the same rules as AUX1.
        /// </summary>
        public Color ControlRoomAUX2Color
        {
            get { if (ControlRoomAUX2 == null) return Color.Empty; else return ControlRoomAUX2.PressedColor; }
            set
            {
                if (ControlRoomAUX2 == null) return;
                if (ControlRoomAUX2.PressedColor == value) return;
                oControlRoomAUX2PressedColor = value;
                if (value == noColor) ControlRoomAUX2.PressedColor = ControlRoomAUX2.BackColor;
                else ControlRoomAUX2.PressedColor = FillBrightness(value);
            }
        }
        public Color StudioAUX2Color
        {
            get { if (StudioAUX2 == null) return Color.Empty; else return StudioAUX2.PressedColor; }
            set
            {
                if (StudioAUX2 == null) return;
                if (StudioAUX2.PressedColor == value) return;
                oStudioAUX2PressedColor = value;
                if (value == noColor) StudioAUX2.PressedColor = StudioAUX2.BackColor;
                else StudioAUX2.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// EXT1 colors. Setting Color.Empty stores Empty, which the FullBrightness setter then
        /// skips just as it does noColor.
        /// </summary>
        public Color StudioEXT1Color
        {
            get { if (StudioEXT1 == null) return Color.Empty; else return StudioEXT1.PressedColor; }
            set
            {
                if (StudioEXT1 == null) return;
                if (StudioEXT1.PressedColor == value) return;
                oStudioEXT1PressedColor = value;
                if (value == noColor) StudioEXT1.PressedColor = StudioEXT1.BackColor;
                else StudioEXT1.PressedColor = FillBrightness(value);
            }
        }
        public Color ControlRoomEXT1Color
        {
            get { if (ControlRoomEXT1 == null) return Color.Empty; else return ControlRoomEXT1.PressedColor; }
            set
            {
                if (ControlRoomEXT1 == null) return;
                if (ControlRoomEXT1.PressedColor == value) return;
                oControlRoomEXT1PressedColor = value;
                if (value == noColor) ControlRoomEXT1.PressedColor = ControlRoomEXT1.BackColor;
                else ControlRoomEXT1.PressedColor = FillBrightness(value);
            }
        }

        /// <summary>
        /// EXT2 colors, the last of the paired Studio/ControlRoom buttons.
        /// </summary>
        public Color StudioEXT2Color
        {
            get { if (StudioEXT2 == null) return Color.Empty; else return StudioEXT2.PressedColor; }
            set
            {
                if (StudioEXT2 == null) return;
                if (StudioEXT2.PressedColor == value) return;
                oStudioEXT2PressedColor = value;
                if (value == noColor) StudioEXT2.PressedColor = StudioEXT2.BackColor;
                else StudioEXT2.PressedColor = FillBrightness(value);
            }
        }
        public Color ControlRoomEXT2Color
        {
            get { if (ControlRoomEXT2 == null) return Color.Empty; else return ControlRoomEXT2.PressedColor; }
            set
            {
                if (ControlRoomEXT2 == null) return;
                if (ControlRoomEXT2.PressedColor == value) return;
                oControlRoomEXT2PressedColor = value;
                if (value == noColor) ControlRoomEXT2.PressedColor = ControlRoomEXT2.BackColor;
                else ControlRoomEXT2.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// Example: setting TalkBack1Color to noColor stores noColor in oTB1PressedColor and copies
        /// TB1.BackColor into TB1.PressedColor. Toggling FullBrightness afterwards leaves TB1
        /// untouched, and reading TalkBack1Color returns that BackColor, not noColor.
        /// </summary>
        public Color TalkBack1Color
        {
            get { if (TB1 == null) return Color.Empty; else return TB1.PressedColor; }
            set
            {
                if (TB1 == null) return;
                if (TB1.PressedColor == value) return;
                oTB1PressedColor = value;
                if (value == noColor) TB1.PressedColor = TB1.BackColor;
                else TB1.PressedColor = FillBrightness(value);
            }
        }

        /// <summary>
        /// Color for TB2, stored in oTB2PressedColor.
        /// </summary>
        public Color TalkBack2Color
        {
            get { if (TB2 == null) return Color.Empty; else return TB2.PressedColor; }
            set
            {
                if (TB2 == null) return;
                if (TB2.PressedColor == value) return;
                oTB2PressedColor = value;
                if (value == noColor) TB2.PressedColor = TB2.BackColor;
                else TB2.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// Color for TB3, same pattern.
        /// </summary>
        public Color TalkBack3Color
        {
            get { if (TB3 == null) return Color.Empty; else return TB3.PressedColor; }
            set
            {
                if (TB3 == null) return;
                if (TB3.PressedColor == value) return;
                oTB3PressedColor = value;
                if (value == noColor) TB3.PressedColor = TB3.BackColor;
                else TB3.PressedColor = FillBrightness(value);
            }
        }

        /// <summary>
        /// Color for TB4, the last of the four TB properties.
        /// </summary>
        public Color TalkBack4Color
        {
            get { if (TB4 == null) return Color.Empty; else return TB4.PressedColor; }
            set
            {
                if (TB4 == null) return;
                if (TB4.PressedColor == value) return;
                oTB4PressedColor = value;
                if (value == noColor) TB4.PressedColor = TB4.BackColor;
                else TB4.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// Color for S1. Reading it back after a write can differ from the written value because
        /// the getter reports the displayed color.
        /// </summary>
        public Color Snapshot1Color
        {
            get { if (S1 == null) return Color.Empty; else return S1.PressedColor; }
            set
            {
                if (S1 == null) return;
                if (S1.PressedColor == value) return;
                oS1PressedColor = value;
                if (value == noColor) S1.PressedColor = S1.BackColor;
                else S1.PressedColor = FillBrightness(value);
            }
        }

        /// <summary>
        /// Color for S2, stored in oS2PressedColor.
        /// </summary>
        public Color Snapshot2Color
        {
            get { if (S2 == null) return Color.Empty; else return S2.PressedColor; }
            set
            {
                if (S2 == null) return;
                if (S2.PressedColor == value) return;
                oS2PressedColor = value;
                if (value == noColor) S2.PressedColor = S2.BackColor;
                else S2.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// Color for S3, same pattern.
        /// </summary>
        public Color Snapshot3Color
        {
            get { if (S3 == null) return Color.Empty; else return S3.PressedColor; }
            set
            {
                if (S3 == null) return;
                if (S3.PressedColor == value) return;
                oS3PressedColor = value;
                if (value == noColor) S3.PressedColor = S3.BackColor;
                else S3.PressedColor = FillBrightness(value);
            }
        }

        /// <summary>
        /// Color for S4, completing the four S properties.
        /// </summary>
        public Color Snapshot4Color
        {
            get { if (S4 == null) return Color.Empty; else return S4.PressedColor; }
            set
            {
                if (S4 == null) return;
                if (S4.PressedColor == value) return;
                oS4PressedColor = value;
                if (value == noColor) S4.PressedColor = S4.BackColor;
                else S4.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// Bluetooth button color. Its stored field feeds the Bluetooth line of the FullBrightness
        /// setter.
        /// </summary>
        public Color BluetoothColor
        {
            get { if (Bluetooth == null) return Color.Empty; else return Bluetooth.PressedColor; }
            set
            {
                if (Bluetooth == null) return;
                if (Bluetooth.PressedColor == value) return;
                oBluetoothPressedColor = value;
                if (value == noColor) Bluetooth.PressedColor = Bluetooth.BackColor;
                else Bluetooth.PressedColor = FillBrightness(value);
            }
        }
        /// <summary>
        /// Telephone button color, following the same steps as Bluetooth.
        /// </summary>
        public Color TelephoneColor
        {
            get { if (Telephone == null) return Color.Empty; else return Telephone.PressedColor; }
            set
            {
                if (Telephone == null) return;
                if (Telephone.PressedColor == value) return;
                oTelephonePressedColor = value;
                if (value == noColor) Telephone.PressedColor = Telephone.BackColor;
                else Telephone.PressedColor = FillBrightness(value);
            }
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Forwards the LED state. Without an LED control the getter reports GREEN_BLINK and writes
        /// are ignored, so that value does not prove an LED is actually blinking.
        /// </summary>
        public ButtonLedState StudioSPKLedState
        {
            get { if (ledStudioSPK == null) return ButtonLedState.GREEN_BLINK; else return ledStudioSPK.LedState; }
            set
            {
                if (ledStudioSPK == null) return;
                if (ledStudioSPK.LedState == value) return;
                ledStudioSPK.LedState = value;
            }
        }
        /// <summary>
        /// PGM LED wrapper with the same GREEN_BLINK fallback and equality skip as
        /// StudioSPKLedState.
        /// </summary>
        public ButtonLedState StudioPGMLedState
        {
            get { if (ledStudioPGM == null) return ButtonLedState.GREEN_BLINK; else return ledStudioPGM.LedState; }
            set
            {
                if (ledStudioPGM == null) return;
                if (ledStudioPGM.LedState == value) return;
                ledStudioPGM.LedState = value;
            }
        }
        #endregion

    }
}
