/*
 * Tracks power-supply readings and the chosen supervision mode, and turns them into at most one
 * alarm text. That text is sent to the surfaces and to the engine's persistent message area.
 * UpdateVoltage copies a full set of readings and marks the data valid. EvaluateErrors then calls
 * GetCurrentError and publishes only when the text has changed, unless a forced path (a mode
 * change or Refresh) asks it to resend. Nothing is published before the first UpdateVoltage call,
 * because dataValid stays false until then.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using System;
using System.ComponentModel;

namespace OxygenEngine.Model.Status
{
    public class VoltageStatus
    {
        /// <summary>
        /// Holds the last published text, which is compared against the new one so that an unforced
        /// update with an unchanged alarm is not re-sent; empty means no alarm.
        /// </summary>
        private string lastPsuError = string.Empty;
        private bool dataValid = false;

        private PsuAlarmMode psuMode;

        public VoltageStatus()
        {
            psuMode = PsuAlarmMode.psu1;
        }

        /// <summary>
        /// Copies only the mode, and does so through the property so that the alarm is re-evaluated
        /// and re-sent if readings are already present.
        /// </summary>
        public void CopyFrom(VoltageStatus newStatus)
        {
            if (newStatus == null)
                return;

            PsuMode = newStatus.PsuMode;
        }

        /// <summary>
        /// Only the mode is compared; the readings are excluded from serialization and browsing, so
        /// they are not treated as settings.
        /// </summary>
        public virtual bool CompareTo(VoltageStatus newStatus)
        {
            if (newStatus == null)
                return false;

            if (PsuMode != newStatus.PsuMode)
                return false;

            return true;
        }

        public void UpdateVoltage(VoltageStatus newVoltages)
        {
            Psu_1_24V = newVoltages.Psu_1_24V;
            Psu_2_24V = newVoltages.Psu_2_24V;
            Psu_3V3 = newVoltages.Psu_3V3;
            Psu_5V = newVoltages.Psu_5V;
            Psu_5VSurf = newVoltages.Psu_5VSurf;
            Psu_12VPos = newVoltages.Psu_12VPos;
            Psu_12VNeg = newVoltages.Psu_12VNeg;
            Psu_48V = newVoltages.Psu_48V;

            // Set before evaluating so that this first set of readings can publish; nothing here
            // sets it back to false.
            dataValid = true;

            // Unforced, so a new reading that leaves the alarm text unchanged sends no messages.
            EvaluateErrors(null, false);
        }

        /// <summary>
        /// Forces a re-send addressed to one surface, so that surface receives the current text
        /// even when nothing changed.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            EvaluateErrors(surface, true);
        }

        [DisplayName("PSU supervisor")]
        [System.ComponentModel.Category("PSU")]
        [TypeConverter(typeof(EnumDescConverter))]
        public PsuAlarmMode PsuMode
        {
            get { return psuMode; }
            set
            {
                // Before AbstractEngine.InstanceStateLoaded is true, assigning the same mode still
                // re-evaluates and republishes; afterwards only a real change does.
                if(psuMode == value && AbstractEngine.InstanceStateLoaded)
                    return;

                psuMode = value;
                EvaluateErrors(null, true);
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public double Psu_1_24V { get; set; }
        [Browsable(false)]
        [JsonIgnore]
        public double Psu_2_24V { get; set; }
        [Browsable(false)]
        [JsonIgnore]
        public double Psu_3V3 { get; set; }
        [Browsable(false)]
        [JsonIgnore]
        public double Psu_5V { get; set; }
        [Browsable(false)]
        [JsonIgnore]
        public double Psu_5VSurf { get; set; }
        [Browsable(false)]
        [JsonIgnore]
        public double Psu_12VPos { get; set; }
        [Browsable(false)]
        [JsonIgnore]
        public double Psu_12VNeg { get; set; }
        [Browsable(false)]
        [JsonIgnore]
        public double Psu_48V { get; set; }
        
        private void EvaluateErrors(ISurface surface, bool force)
        {
            if (!dataValid)
                return;

            string currentPsuError = GetCurrentError();

            if (!force && currentPsuError.Equals(lastPsuError))
                return;

            lastPsuError = currentPsuError;

            // With no surface, the message goes through the overload that names no target; Refresh
            // supplies a surface so that only that one is addressed.
            if (surface == null)
                SurfaceManager.Instance.InvokeMethod("SetVoltageErrorMessage", currentPsuError);
            else
                SurfaceManager.Instance.InvokeMethod(surface, "SetVoltageErrorMessage", currentPsuError);

            if (string.IsNullOrEmpty(currentPsuError))
                OxygenProxy.Logger.EngineLogger.HideMessage();
            else
                OxygenProxy.Logger.EngineLogger.ShowPersistentMessage(GalvoRo.MessageBoxType.Error, currentPsuError);
        }

        private string GetCurrentError()
        {
            string currentPsuError = string.Empty;

            // For any mode other than psu1 and psu1_and_2 the result stays empty, which hides the
            // message. The checks form an else-if chain, so only the first failing rail is
            // reported: with Psu_12VPos 9.5 and Psu_5V 4.0 the text is the +12 one.
            if (psuMode == PsuAlarmMode.psu1 || PsuMode == PsuAlarmMode.psu1_and_2)
            {
                if (Psu_12VPos < 10.0)
                    currentPsuError = "+12 Supply is on failure";
                else if (Psu_12VNeg > -10.0)
                    currentPsuError = "-12 Supply is on failure";
                else if (Psu_5V < 4.5)
                    currentPsuError = "+5 Supply is on failure";
                else if (Psu_5VSurf < 4.5)
                    currentPsuError = "+5 surf. supply is on failure";
                else if (Psu_3V3 < 3.0)
                    currentPsuError = "+3.3 supply is on failure";
                else if (Psu_48V < 44.0)
                    currentPsuError = "+48 surf supply is on failure";

                // These checks run after the chain and overwrite its result: in psu1_and_2 mode
                // with Psu_12VPos 9.5 and Psu_1_24V 19.0, the returned text is "PSU-1 is on
                // failure".
                if (psuMode == PsuAlarmMode.psu1_and_2)
                {
                    if (Psu_1_24V < 20.0)
                        currentPsuError = "PSU-1 is on failure";
                    else if (Psu_2_24V < 20.0)
                        currentPsuError = "PSU-2 is on failure";
                }
            }

            return currentPsuError;
        }
    }
}
