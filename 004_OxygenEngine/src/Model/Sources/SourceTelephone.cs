/*
 * Models a telephone-line source whose hook, ring and related flags are set from outside and
 * turned into surface LED states, F-button states and an online or offline connection state. A 200
 * ms timer turns Ring edges into a Ringing flag that stays true while the last counted ring is
 * under 4 seconds old, and each Ringing or Hook change re-runs the state evaluation. A Hook change
 * also stamps a time that stops Ring edges in the following second from counting. Pressing an F
 * button in mode 2 toggles hook and telset through the engine.
 */
using System;
using Timer = System.Timers.Timer;
using GalvoRo;
using OxygenEngine.Plugins;
using OxygenProxy.Logger;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy;
using OxygenEngine.Model.Settings;


namespace OxygenEngine.Model.Sources
{
    #region NETWORK TELEPHONE SOURCE

    public class SourceTelephone : SourceTelBt, IDisposable
    {
        /// <summary>
        /// Off-hook state: when true the source is online and the hook LED is steadily on.
        /// </summary>
        private bool hook = false;
        private bool ring = false;
        private bool ringing = false;
        /// <summary>
        /// Line presence, telset and forced line presence are only stored and logged in this class.
        /// </summary>
        private bool linePresence = false;
        private bool telset = false;
        private bool forceLinePresence = false;
        private Timer timerRingCheck;
        /// <summary>
        /// MinValue start keeps Ringing false until a ring edge has been counted.
        /// </summary>
        private DateTime lastRing = DateTime.MinValue;
        /// <summary>
        /// MinValue start means the first ring edge after construction always counts, since the gap
        /// is far above one second.
        /// </summary>
        private DateTime lastHook = DateTime.MinValue;
        
        /// <summary>
        /// Makes the timer handler skip a tick while the previous tick is still running.
        /// </summary>
        private bool timerRunnning = false;

        public SourceTelephone(string name) : base(name)
        {
            SubCategory = "TELEPHONE";
            // Mode 2 is the value that FButtonPress and RefreshFButtonStatus treat as the hook
            // toggle.
            f1ModeBase = 2;
            f2ModeBase = 2;
            ConnectionState = SourceConnectionState.offline;
            IsMono = true;

            GainTX.SavedValue = -6;

            // Polls every 200 ms for the life of the object, until Dispose stops it.
            timerRingCheck = new Timer(200);
            timerRingCheck.Elapsed += TimerRingCheck_Elapsed;
            timerRingCheck.Start();
        }

        public override void RefreshSourceData(ISurface surface)
        {
            base.RefreshSourceData(surface);
            // Re-applies LED, F-button and connection state after the base refresh.
            EvaluateState();
        }

        public override void CopyFrom(Source source)
        {
            base.CopyFrom(source);

            // Base settings are copied from any source, but the F1 and F2 modes only from another
            // telephone source.
            if (!(source is SourceTelephone)) return;

            F1Mode = ((SourceTelephone)source).F1Mode;
            F2Mode = ((SourceTelephone)source).F2Mode;
        }

        public override bool CompareTo(Source source)
        {
            if (!base.CompareTo(source)) return false;

            if (!(source is SourceTelephone)) return false;

            if (F1Mode != ((SourceTelephone)source).F1Mode) return false;
            if (F2Mode != ((SourceTelephone)source).F2Mode) return false;

            return true;
        }

        /// <summary>
        /// Declared with new, so it runs only when called through a SourceTelephone reference; it
        /// stops and detaches the timer and clears it, so repeated calls do nothing.
        /// </summary>
        public new void Dispose()
        {
            if (timerRingCheck != null)
            {
                timerRingCheck.Stop();
                timerRingCheck.Elapsed -= TimerRingCheck_Elapsed;
                timerRingCheck.Dispose();
                timerRingCheck = null;
            }
        }

        public override double GainValue
        {
            get => base.GainValue;
            set => base.GainValue = value;
        }
        #region EXTERNAL CONTROLS
        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        public bool Hook
        {
            get { return hook; }
            set
            {
                if (hook == value) return;
                hook = value;
                // Recorded so that Ring edges within the next second do not update lastRing.
                lastHook = MonotonicClock.UtcNow;
                EvaluateState();
                PrintDebugLog();
            }
        }

        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        public bool Ring
        {
            get { return ring; }
            set
            {
                if (ring == value) return;
                ring = value;
                // Both on and off edges count, but only when more than 1000 ms have passed since
                // the last hook change; for example, an edge 300 ms after going off-hook leaves
                // lastRing unchanged.
                if ((MonotonicClock.UtcNow - lastHook).TotalMilliseconds > 1000) lastRing = MonotonicClock.UtcNow;

                PrintDebugLog();
            }
        }

        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        public bool Ringing
        {
            get { return ringing; }
            set
            {
                if (ringing == value) return;
                // The timer rewrites this every 200 ms from lastRing, so a value set from outside
                // lasts at most one tick.
                ringing = value;

                PrintDebugLog();

                EvaluateState();
            }
        }

        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        public bool Line_presence
        {
            get { return linePresence; }
            set
            {
                if (linePresence == value) return;
                linePresence = value;

                PrintDebugLog();
            }
        }

        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        public bool Telset
        {
            get { return telset; }
            set
            {
                if (telset == value) return;
                telset = value;

                PrintDebugLog();
            }
        }

        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        public bool ForceLinePresence
        {
            get { return forceLinePresence; }
            set
            {
                if (forceLinePresence == value) return;
                forceLinePresence = value;

                PrintDebugLog();
            }
        }
        #endregion

        #region SOURCE SPECIFIC SETTINGS

        [System.ComponentModel.TypeConverter(typeof(EnumDescConverter))]
        [System.ComponentModel.DisplayName("F1 mode")]
        [System.ComponentModel.Category("ADV. SETTINGS")]
        public F1ModesTel F1Mode
        {
            get { return f1Mode; }
            set
            {
                if (f1Mode == value) return;
                f1Mode = value;
                f1ModeBase = (int)f1Mode;
                // Also stores the mode as an integer in the base field and refreshes this button's
                // LED.
                RefreshFButtonStatus(1, f1ModeBase);
            }
        }
        private F1ModesTel f1Mode = F1ModesTel.tel;

        [System.ComponentModel.TypeConverter(typeof(EnumDescConverter))]
        [System.ComponentModel.DisplayName("F2 mode")]
        [System.ComponentModel.Category("ADV. SETTINGS")]
        public F1ModesTel F2Mode
        {
            get { return f2Mode; }
            set
            {
                if (f2Mode == value) return;
                f2Mode = value;
                f2ModeBase = (int)f2Mode;
                RefreshFButtonStatus(2, f2ModeBase);
            }
        }
        private F1ModesTel f2Mode = F1ModesTel.tel;
        #endregion

        protected override void SetEngineEnable(bool enable)
        {
            base.SetEngineEnable(enable);
            IOxygen3500Engine eng = null;
            if (enable) eng = AbstractEngine.Instance as IOxygen3500Engine;
            // Only when enabling, and only for an IOxygen3500Engine, the input is put into
            // telephone mode; disabling just calls the base.
            if (eng != null) eng.SetTelcoMode(this, InputModeTelelphone_Telco.telephone);
        }

        protected override void FButtonPress(int fMode)
        {
            if (fMode == 2)
            {
                if (AbstractEngine.Instance == null) return;

                // Mutes the source before switching hook and telset, then reapplies the current
                // gain at the end.
                AbstractEngine.Instance.SetSourceGain(this, EngineHelper.MutedBLevel, false);

                // On-hook switches hook and telset on in the engine; off-hook switches both off.
                if (!hook)
                {
                    AbstractEngine.Instance.SetTelephone(TelephoneCommand.hook, this, true);
                    AbstractEngine.Instance.SetTelephone(TelephoneCommand.telset, this, true);
                }
                else
                {
                    AbstractEngine.Instance.SetTelephone(TelephoneCommand.hook, this, false);
                    AbstractEngine.Instance.SetTelephone(TelephoneCommand.telset, this, false);
                }
                SetEngineGain(GainValue);
            }
            else
            {
                base.FButtonPress(fMode);
            }
        }

        protected override void RefreshFButtonStatus(int buttonIndex, int fMode)
        {
            if (fMode == 2)
            {
                ButtonLedState ledState = ButtonLedState.off;
                if (ringing) ledState = ButtonLedState.blink;
                // Hook takes priority over ringing: ringing while on-hook blinks, off-hook is
                // steadily on, otherwise off.
                if (hook) ledState = ButtonLedState.on;
                FireFButtonStatusChange(buttonIndex, ledState, FModesButton.hook);
            }
            else
            {
                base.RefreshFButtonStatus(buttonIndex, fMode);
            }
        }

        private void EvaluateState()
        {
            ButtonLedState ledState = ButtonLedState.off;
            if (ringing) ledState = ButtonLedState.blink;
            if (hook) ledState = ButtonLedState.on;

            // Pushes the same LED state to the surface by method name before refreshing the F
            // buttons.
            SurfaceManager.Instance.InvokeMethod("SetTelephoneLedState", ledState);

            RefreshFButtonsStatus();

            if (hook) ConnectionState = SourceConnectionState.online;
            else ConnectionState = SourceConnectionState.offline;
        }

        private void TimerRingCheck_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (timerRunnning) return;
            timerRunnning = true;

            // For example, a last counted ring 3.5 s ago keeps Ringing true and one 4.2 s ago sets
            // it false; with lastRing still at MinValue Ringing stays false.
            if ((MonotonicClock.UtcNow - lastRing).TotalMilliseconds < 4000)
                Ringing = true;
            else
                Ringing = false;

            timerRunnning = false;
        }

        private void PrintDebugLog()
        {
            // Logs ring, ringing, hook, telset and forced line presence on every flag change; line
            // presence itself is not included.
            EngineLogger.AddLog(ENUM_LogType.CIM, "Telephone state: Ring " + (Ring ? "ON" : "OFF"));
            EngineLogger.AddLog(ENUM_LogType.CIM, "Telephone state: Ringing " + (ringing ? "ON" : "OFF"));
            EngineLogger.AddLog(ENUM_LogType.CIM, "Telephone state: Hook " + (Hook ? "ON" : "OFF"));
            EngineLogger.AddLog(ENUM_LogType.CIM, "Telephone state: Telset " + (Telset ? "ON" : "OFF"));
            EngineLogger.AddLog(ENUM_LogType.CIM, "Telephone state: ForceLinePresence " + (ForceLinePresence ? "ON" : "OFF"));
        }
    }
    #endregion
}
