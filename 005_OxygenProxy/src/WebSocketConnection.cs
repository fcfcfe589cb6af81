/*
 * Record of one web socket client, holding its index, IP address and last packet time, written as
 * colon-separated text by ToString and read back by Create.
 */
using System;
using System.Globalization;
using System.Linq;


namespace OxygenProxy
{
	public class WebSocketConnection
	{
		public static readonly string WebSocketSeparator = ":";
		public static readonly int MaxConnections = 256;
		
		public WebSocketConnection()
		{
			this.Index = -1;
			this.LastReceivedPacketDate = 0;
			this.IpAddress = string.Empty;
		}

		public double LastReceivedPacketDate { get; set; }
		public int Index { get; set; }
		public string IpAddress { get; set; }
		public override string ToString()
		{
			// Invariant culture keeps the decimal separator a '.', so the text parses back the
			// same under any locale.
			return this.Index.ToString() + WebSocketSeparator + this.IpAddress + WebSocketSeparator + this.LastReceivedPacketDate.ToString(CultureInfo.InvariantCulture);
		}

		public static WebSocketConnection Create(string webConnection)
		{
			WebSocketConnection r = null;
			if (string.IsNullOrEmpty(webConnection)) return r;
			// Splits at the first and last colon only, so the address may contain colons:
			// "4:::1:45000.5" gives index 4, ip "::1" and date 45000.5.
			int first = webConnection.IndexOf(WebSocketSeparator, StringComparison.Ordinal);
			int last = webConnection.LastIndexOf(WebSocketSeparator, StringComparison.Ordinal);
			// Fewer than two colons returns null, and so do a non-integer index or an unparsable
			// date below.
			if (first < 0 || last <= first) return r;
			var split = new string[] { webConnection.Substring(0, first), webConnection.Substring(first + WebSocketSeparator.Length, last - first - WebSocketSeparator.Length), webConnection.Substring(last + WebSocketSeparator.Length) };
			if (split == null || split.Length != 3) return r;
			int index = -1;
			if (!int.TryParse(split[0].Trim(), out index)) return r;
			string ip = split[1].Trim();
			double date = 0;
			if (!double.TryParse(split[2].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out date)) return r;
			r = new WebSocketConnection()
			{
				Index = index,
				IpAddress = ip,
				LastReceivedPacketDate = date
			};

			return r;
		}
	}
}
