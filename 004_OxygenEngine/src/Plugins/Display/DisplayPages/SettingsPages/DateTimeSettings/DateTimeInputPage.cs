/*
 * Edits either the date or the time of day on four wheels. Wheel 1 picks the display format, and
 * wheels 2 to 4 pick year, month and day or hours, minutes and seconds. The value wheels write
 * into a private copy, editTime, not into the clock. Only when a press leaves all three value
 * wheels committed does KnobPress send editTime to the synchronizer. RefreshTime keeps the wheels
 * following the live clock, but it holds off while a wheel has an uncommitted value and for one
 * second after a press, so the display does not snap back during an edit.
 */
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.DateTimeSettings
{
    public class DateTimeInputPage : AbstractDateTimePage
    {
        /// <summary>
        /// Fixed at construction; it chooses both the labels and the wheel bindings in Refresh.
        /// </summary>
        DateTimeInputMode mode;

        /// <summary>
        /// Option lists are built once. A wheel position maps to a value by an offset: year is 2000
        /// + i, month and day are i + 1, and hour, minute and second are i.
        /// </summary>
        List<string> yearValues;
        List<string> monthValues;
        List<string> dayValues;
        List<string> hourValues;
        List<string> minuteValues;
        List<string> secondValues;

        /// <summary>
        /// editTime holds the pending value. editTimeLastSet is the monotonic instant of the last
        /// settled press, and settingTime is true while some value wheel is still uncommitted.
        /// </summary>
        DateTime editTime = DateTime.MinValue;
        DateTime editTimeLastSet = DateTime.MinValue;
        bool settingTime = false;

        public DateTimeInputPage(DateTimeInputMode mode)
        {
            TemplateName = "menu-global-config-datetime";
            yearValues = new List<string>();
            monthValues = new List<string>();
            dayValues = new List<string>();
            hourValues = new List<string>();
            minuteValues = new List<string>();
            secondValues = new List<string>();

            this.mode = mode;

            // 100 entries, so index 0 is 2000 and index 99 is 2099.
            for (int i = 2000; i <= 2099; i++) yearValues.Add(i.ToString());
            for (int i = 1; i <= 12; i++) monthValues.Add(i.ToString("00"));
            for (int i = 1; i <= 31; i++) dayValues.Add(i.ToString("00"));
            for (int i = 0; i <= 23; i++) hourValues.Add(i.ToString("00"));
            for (int i = 0; i <= 59; i++) minuteValues.Add(i.ToString("00"));
            for (int i = 0; i <= 59; i++) secondValues.Add(i.ToString("00"));
        }
        public override void KnobPress(int index)
        {
            // Cleared before the base press handling, then recomputed from the wheel states below.
            settingTime = false;
            base.KnobPress(index);

            // Only the value wheels can push a time; a press on knob 1 just changes the format.
            if (index >= 2 && index <= 4)
            {
                for (int i = 2; i <= 4; i++)
                {
                    // A wheel whose SavedValue differs from its InstantValue counts as still being
                    // edited. The press then only marks settingTime and leaves the clock alone.
                    if ((controllers[i] as WheelWidgetController).SavedValue != (controllers[i] as WheelWidgetController).InstantValue)
                    {
                        settingTime = true;
                        return;
                    }
                }

                // Without a synchronizer the edited time is simply not applied.
                if(Mixer.DateTimeSettings.Synchronizer != null) Mixer.DateTimeSettings.Synchronizer.SetTime(editTime);
            }

            // Stamps the press time so RefreshTime waits one second before overwriting the wheels
            // from the clock.
            if (!settingTime) editTimeLastSet = MonotonicClock.UtcNow;
        }

        public override void Refresh()
        {
            // Every Refresh restarts editing from the current clock, discarding unsent edits.
            editTime = Mixer.DateTimeSettings.CurrentTime;
            JArray arr = new JArray();
            if (mode == DateTimeInputMode.date)
            {
                arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection1", "textPrimary", "DD-MM-YY/MM-DD-YY"));
                arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection2", "textPrimary", "YEAR"));
                arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection3", "textPrimary", "MONTH"));
                arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection4", "textPrimary", "DAY"));
            }
            else if (mode == DateTimeInputMode.time)
            {
                arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection1", "textPrimary", "24h/AM-PM"));
                arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection2", "textPrimary", "HOURS"));
                arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection3", "textPrimary", "MINUTES"));
                arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection4", "textPrimary", "SECONDS"));
            }


            if (DisplayObserver != null) DisplayObserver.PageUpdateRequest(arr);


            WheelWidgetController wheelController = null;
            WheelWidgetController wheelYearCtrl = null;
            WheelWidgetController wheelController2 = null;
            WheelWidgetController wheelController3 = null;

                // The three value wheels are created the same way in both modes; only their lists
                // and callbacks differ below.
                wheelYearCtrl = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel2");
                wheelYearCtrl.UpdateValueInternally = true;
                wheelController2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                wheelController2.UpdateValueInternally = true;
                wheelController3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel4");
                wheelController3.UpdateValueInternally = true;

            if (mode == DateTimeInputMode.date)
            {
                wheelController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
                {
                    Mixer.DateTimeSettings.DateFormat = (OxygenEngine.Model.Settings.DateFormat)v;
                }, (Enum)Mixer.DateTimeSettings.DateFormat, "wheel1");
                wheelController.UpdateValueInternally = true;

                wheelYearCtrl.WheelValues = yearValues;
                wheelYearCtrl.SetIntValueDelegate = (int v) =>
                {
                    // Position v means year 2000 + v, so adding that minus the current year lands
                    // on it. AddYears moves 29 February to 28 February in a non-leap target year.
                    editTime = editTime.AddYears(v + 2000 - editTime.Year);
                };
                wheelController2.WheelValues = monthValues;
                wheelController2.SetIntValueDelegate = (int v) =>
                {
                    // AddMonths clamps the day to the target month's last day, so 31 January moved
                    // to a 30-day month becomes the 30th.
                    editTime = editTime.AddMonths(v + 1 - editTime.Month);
                };
                wheelController3.WheelValues = dayValues;
                wheelController3.SetIntValueDelegate = (int v) =>
                {
                    // The day is capped at the month's length. Picking 31 (v = 30) in a 30-day
                    // month gives min(31, 30) = 30, so the date moves to the 30th instead of into
                    // the next month.
                    editTime = editTime.AddDays(Math.Min(v + 1, DateTime.DaysInMonth(editTime.Year, editTime.Month)) - editTime.Day);
                };


            }
            else if (mode == DateTimeInputMode.time)
            {
                wheelController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
                {
                    Mixer.DateTimeSettings.TimeFormat = (OxygenEngine.Model.Settings.TimeFormat)v;
                }, (Enum)Mixer.DateTimeSettings.TimeFormat, "wheel1");
                wheelController.UpdateValueInternally = true;
                wheelYearCtrl.WheelValues = hourValues;
                wheelYearCtrl.SetIntValueDelegate = (int v) =>
                {
                    // Adding the difference from the current hour keeps the date unchanged,
                    // because both hours lie within 0 to 23. The same holds for minutes and
                    // seconds.
                    editTime = editTime.AddHours(v - editTime.Hour);
                };
                wheelController2.WheelValues = minuteValues;
                wheelController2.SetIntValueDelegate = (int v) =>
                {
                    editTime = editTime.AddMinutes(v - editTime.Minute);
                };
                wheelController3.WheelValues = secondValues;
                wheelController3.SetIntValueDelegate = (int v) =>
                {
                    editTime = editTime.AddSeconds(v - editTime.Second);
                };
            }

            // The map is rebuilt after base.Refresh with keys 1 to 4. KnobPress and RefreshTime
            // index keys 2 to 4 directly and cast them to WheelWidgetController.
            base.Refresh();

            controllers.Clear();
            controllers.Add(1, wheelController);
            controllers.Add(2, wheelYearCtrl);
            controllers.Add(3, wheelController2);
            controllers.Add(4, wheelController3);

            foreach (IWidgetController ctrl in controllers.Values) ctrl.Initialize();

            // Brings the new wheels to the current clock, subject to the hold-offs in RefreshTime.
            RefreshTime();
        }

        public override void RefreshTime()
        {
            // While an edit is pending, or within one second of the last settled press, the wheels
            // keep the user's values.
            if (settingTime) return;
            if (MonotonicClock.UtcNow - editTimeLastSet < TimeSpan.FromSeconds(1)) return;
            base.RefreshTime();

            //se uno dei tre controller è differente allora non aggiorna
            for (int i = 2; i <= 4; i++)
            {
                if ((controllers[i] as WheelWidgetController).SavedValue != (controllers[i] as WheelWidgetController).InstantValue) return;
            }
            // editTime is resynced so the next edit starts from the live clock.
            editTime = Mixer.DateTimeSettings.CurrentTime;

            // Wheel positions are the value minus the list offset: day 1 and month 1 go to index
            // 0, and year 2000 goes to index 0.
            if (mode == DateTimeInputMode.date)
            {
                (controllers[4] as WheelWidgetController).UpdateValue(false, Mixer.DateTimeSettings.CurrentTime.Day - 1);
                (controllers[3] as WheelWidgetController).UpdateValue(false, Mixer.DateTimeSettings.CurrentTime.Month - 1);
                (controllers[2] as WheelWidgetController).UpdateValue(false, Mixer.DateTimeSettings.CurrentTime.Year - 2000);
            }
            else if (mode == DateTimeInputMode.time)
            {
                (controllers[2] as WheelWidgetController).UpdateValue(false, Mixer.DateTimeSettings.CurrentTime.Hour);
                (controllers[3] as WheelWidgetController).UpdateValue(false, Mixer.DateTimeSettings.CurrentTime.Minute);
                (controllers[4] as WheelWidgetController).UpdateValue(false, Mixer.DateTimeSettings.CurrentTime.Second);
            }
        }
    }
}
