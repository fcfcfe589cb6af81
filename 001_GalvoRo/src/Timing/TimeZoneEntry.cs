/*
 * One time zone as the settings show it, with its Linux (IANA) and Windows ids.
 */
namespace GalvoRo.Timing
{
    public class TimeZoneEntry
    {
        public string DisplayName { get; set; }

        public string LinuxId { get; set; }

        public string WindowsId { get; set; }

        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
