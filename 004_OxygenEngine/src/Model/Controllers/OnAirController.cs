/*
 * Tracks whether a control room is on air and measures how long the current or the last on-air
 * period lasted, using a monotonic clock.
 */
using System;
using GalvoRo;
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Model.Controllers
{
    public class OnAirController
    {
        bool onAirState = false;

        DateTime onAirStartDate = DateTime.MinValue;
        DateTime onAirStopDate = DateTime.MinValue;

        #region Constructor
        public OnAirController(StudioControlRoomValue studioControlRoomValue)
        {
            StudioControlRoomValue = studioControlRoomValue;
        }
        #endregion

        #region Properties
        public StudioControlRoomValue StudioControlRoomValue { get; private set; }

        [Newtonsoft.Json.JsonIgnore]
        public bool OnAirState
        {
            get { return onAirState; }
            // Only real transitions stamp a time, so setting true twice keeps the first start
            // time.
            set
            {
                if (onAirState == value)
                    return;

                onAirState = value;

                if (onAirState)
                    onAirStartDate = MonotonicClock.UtcNow;
                else
                    onAirStopDate = MonotonicClock.UtcNow;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public TimeSpan OnAirDuration
        {
            // While on air, this is the time since start. After a stop, it is the length of the
            // last period. Before any completed period, it is zero, because the stop stamp must be
            // later than the start stamp.
            get
            {
                if (OnAirState)
                    return MonotonicClock.UtcNow - onAirStartDate;
                else if (onAirStopDate > onAirStartDate)
                    return onAirStopDate - onAirStartDate;
                else
                    return new TimeSpan();
            }
        }
        #endregion
    }
}
