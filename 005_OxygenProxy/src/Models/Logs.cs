/*
 * Holds a year, month and day for a log request, each zero until parsed from JSON.
 */
using Newtonsoft.Json;
using OxygenProxy.Common;

namespace OxygenProxy.Models
{
	public class Logs : IData
	{
		public int Year { get; set; }
		public int Month { get; set; }
		public int Day { get; set; }
		public Logs()
		{
			Year = 0;
			Month = 0;
			Day = 0;
		}

		public IData Parse(string reply)
		{
			return JsonConvert.DeserializeObject<Logs>(reply);
		}

		/// <summary>
		/// A null reply gives the all-zero object instead of null.
		/// </summary>
		public static Logs Parse(object reply)
		{
			Logs ret = new Logs();
			if (reply == null) return ret;
			return (Logs)ret.Parse(reply.ToString());
		}
	}
}
