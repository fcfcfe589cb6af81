/*
 * Clock and time-zone settings model; Newtonsoft builds it with the parameterless constructor, so
 * these defaults survive for any field the parsed JSON leaves out.
 */
using System;
using Newtonsoft.Json;

namespace OxygenProxy.Models
{
    public class DateTimeInfo : IData
    {
        public string TimeZone { get; set; }
        public DateTime CurrentTime { get; set; }
        public string TimeFormat { get; set; }
        public string DateFormat { get; set; }
        public bool NTPEnable { get; set; }

        public DateTimeInfo()
        {
            TimeZone = string.Empty;
            TimeFormat = "HH:mm:ss";
            DateFormat = "MM/dd/yyyy";
            NTPEnable = false;
            // Set in UTC at construction, so an object parsed from JSON without CurrentTime
            // reports the moment it was parsed.
            CurrentTime = DateTime.UtcNow;
        }
        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<DateTimeInfo>(reply);
        }

        /// <summary>
        /// A null reply still gives a usable object: empty zone, 24-hour time, month-first date and
        /// NTP off.
        /// </summary>
        public static DateTimeInfo Parse(object reply)
        {
            DateTimeInfo ret = new DateTimeInfo();
            if (reply == null) return ret;
            return (DateTimeInfo)ret.Parse(reply.ToString());
        }
    }
}
