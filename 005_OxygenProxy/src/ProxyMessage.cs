/*
 * Command message with an id, a numeric UTC timestamp and a list of bodies; Property and Parent
 * exist only in memory and are skipped by JSON.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reflection;

namespace OxygenProxy
{
	public class ProxyMessage
	{
		public string Id { get; set; }
		public ProxyCommand Command { get; set; }
		public double TimeStamp { get; set; }
		public List<ProxyBody> Body { get; set; }
		
		[JsonIgnore]
		public PropertyInfo Property { get; set; }
		
		[JsonIgnore]
		public object Parent { get; set; }

		public ProxyMessage(string id, ProxyCommand cmd)
		{
			this.Id = id;
			this.Command = cmd;
			// Stored as an OLE Automation date, a double whose whole part counts days and whose
			// fraction is the time of day.
			this.TimeStamp = DateTime.UtcNow.ToOADate();
			this.Body = new List<ProxyBody>();
		}
	}
}
