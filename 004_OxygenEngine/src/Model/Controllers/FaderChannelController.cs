/*
 * Detects rapid back-and-forth movement of fader channels from their gain-change events, and logs
 * when it starts, escalates and stops. Each fader ID keeps a FaderValue with its last gain,
 * direction and timing. Fc_FaderGainChanged updates that state on each event. It then calls
 * FastMovementStopCheck, and on a direction reversal it calls FaderMovement. Both helpers read and
 * reset the same FaderValue fields.
 */
using GalvoRo;
using OxygenProxy;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Model.Controllers
{
    public class FaderChannelController
    {
        
        /// <summary>
        /// Entries are created on the first event for an ID and then changed in place, never
        /// removed.
        /// </summary>
        Dictionary<int, FaderValue> faderValues = new Dictionary<int, FaderValue>();
        public FaderChannelController()
        {
            
        }

        public void Fc_FaderGainChanged(FaderChannel sender, double faderGain, bool on)
        {
            if (sender == null) return;
            try
            {
                
                // The first event only records the gain, so the first direction is taken from the
                // second event.
                if (!faderValues.ContainsKey(sender.ID))
                {
                    faderValues.Add(sender.ID, new FaderValue() { Value = faderGain } );
                    return;
                }

                FaderValue fv = faderValues[sender.ID];
                bool lastIncreasing = fv.Increasing ;
                double lastValue = fv.Value;
                // An unchanged gain returns here, so neither direction nor any timestamp is
                // touched.
                if (fv.Value < faderGain)
                    fv.Increasing = true;
                else if (fv.Value > faderGain)
                    fv.Increasing = false;
                else return;
                
                fv.Value = faderGain;
                // MinValue marks the first move after creation; it starts the reversal clock
                // without counting a reversal.
                if (fv.LastDirectionChangeDate == DateTime.MinValue)
                {
                    fv.LastDirectionChangeDate = MonotonicClock.UtcNow;
                    return;
                }
                // Runs on every move, not only reversals, so steady travel for over 300 ms in one
                // direction also ends a burst.
                if (FastMovementStopCheck(sender, fv)) return;
                
                if (fv.Increasing == lastIncreasing) return;

               
                FaderMovement(sender, fv);

                
                // Stamped after FaderMovement, so the next 300 ms gap is measured from this
                // reversal.
                fv.LastDirectionChangeDate = MonotonicClock.UtcNow;
            }
            catch (Exception ex)
            {

            }
        }

        private bool FastMovementStopCheck(FaderChannel sender, FaderValue fv)
        {
            bool ret = false;
            if ((MonotonicClock.UtcNow - fv.LastDirectionChangeDate).TotalMilliseconds > 300)
            {
                if (fv.FastMovementCounter > 0)
                {
                    OxygenProxy.Logger.EngineLogger.AddLog(ENUM_LogType.Info, "Fast STOP");
                    ret = true;
                }
                fv.FastMovementStartDate = DateTime.MinValue;
                fv.FastMovementCounter = 0;
            }
            return ret;
        }
        /// <summary>
        /// With reversals under 300 ms apart from t=0, the first sets the start. One after 2 s logs
        /// "Fast 1" (counter 1), and one after 4 s logs "Fast 2" (counter 2).
        /// </summary>
        private void FaderMovement(FaderChannel sender ,  FaderValue fv)
        {
            
            TimeSpan fmt = TimeSpan.Zero;

            if (fv.FastMovementStartDate > DateTime.MinValue)
                fmt = MonotonicClock.UtcNow - fv.FastMovementStartDate;

            if (fv.FastMovementStartDate == DateTime.MinValue)
            {
                fv.FastMovementStartDate = MonotonicClock.UtcNow;
            }
            else if (fmt.TotalSeconds > 4 && fv.FastMovementCounter == 1)
            {
                OxygenProxy.Logger.EngineLogger.AddLog(ENUM_LogType.Info, "Fast 2");
                fv.FastMovementCounter++;
            }else if (fmt.TotalSeconds > 2 && fv.FastMovementCounter == 0)
            {
                OxygenProxy.Logger.EngineLogger.AddLog(ENUM_LogType.Info, "Fast 1");
                fv.FastMovementCounter++;
            }
            


        }
    }
    class FaderValue
    {
        public FaderValue()
        {
            LastDirectionChangeDate = DateTime.MinValue;
            FastMovementStartDate = DateTime.MinValue;
        }
        public double Value { get; set; }
        public DateTime LastDirectionChangeDate {get; set; }
        public bool Increasing { get; set; }

        public DateTime FastMovementStartDate { get; set; }
        public int FastMovementCounter { get; set; }

        

        
    }
}
