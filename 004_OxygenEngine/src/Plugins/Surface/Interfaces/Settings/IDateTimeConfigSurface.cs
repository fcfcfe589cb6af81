/*
 * Date and time settings surface: NTP on or off, NTP sync with separate visibility and value
 * flags, and date and time formats.
 */
using OxygenEngine.Model.Settings;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Settings
{
    public interface IDateTimeConfigSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetDateTimeNTP(bool value);
        void SetDateTimeNTPsync(bool visible, bool value);
        void SetDateTimeDateFormat(DateFormat value);
        void SetDateTimeTimeFormat(TimeFormat value);
    }
}
