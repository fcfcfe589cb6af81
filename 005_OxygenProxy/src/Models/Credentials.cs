/*
 * Login data carried as JSON: user name, password, token and a numeric timestamp, with parsing
 * that tolerates null.
 */
using Newtonsoft.Json;
using OxygenProxy.Common;

namespace OxygenProxy.Models
{
	public class Credentials : IData
	{
		public string Username { get; set; }
		public string Password { get; set; }
		public string Token { get; set; }
		public double TimeStamp { get; set; }
		public bool IsBackdoor
		{
			get
			{
				// True only when Password equals UserHelper.BackdoorPassword exactly, using
				// ordinal string equality.
				return Password == UserHelper.BackdoorPassword;
			}
		}

		public Credentials()
		{
			Username = string.Empty;
			Password = string.Empty;
			Token = string.Empty;
			TimeStamp = 0;
		}

		public IData Parse(string reply)
		{
			return JsonConvert.DeserializeObject<Credentials>(reply);
		}

		/// <summary>
		/// A null reply yields credentials with empty strings and a zero timestamp rather than
		/// null.
		/// </summary>
		public static Credentials Parse(object reply)
		{
			Credentials ret = new Credentials();
			if (reply == null) return ret;
			return (Credentials)ret.Parse(reply.ToString());
		}
	}
}
