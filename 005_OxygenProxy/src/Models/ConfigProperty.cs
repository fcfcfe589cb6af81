/*
 * Command and value pair that round-trips through JSON, with static helpers that unwrap values
 * nested inside GenericData envelopes.
 */
using Newtonsoft.Json;
using OxygenProxy.Common;
using System;
using System.Collections.Generic;

namespace OxygenProxy.Models
{
	public class ConfigProperty : IData
	{
		public string Command { get; set; }
		public object Value { get; set; }

		public ConfigProperty()
		{
			Command = string.Empty;
			Value = null;
		}

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}

		public IData Parse(string reply)
		{
			return JsonConvert.DeserializeObject<ConfigProperty>(reply);
		}

		/// <summary>
		/// Null gives an empty pair with Command empty and Value null; otherwise the object's text
		/// must be ConfigProperty JSON.
		/// </summary>
		public static ConfigProperty Parse(object reply)
		{
			ConfigProperty ret = new ConfigProperty();
			if (reply == null) return ret;
			return (ConfigProperty)ret.Parse(reply.ToString());
		}

		/// <summary>
		/// Reads two layers: obj holds ConfigProperty JSON, and its Value must itself be
		/// GenericData JSON, whose Value is then converted to T with Convert.ChangeType.
		/// </summary>
		public static T Parse<T>(object obj)
		{
			if (obj == null) return default(T);
			return GenericData.Parse<T>(ConfigProperty.Parse(obj).Value);
		}

		public static IEnumerable<ConfigProperty> ParseList(string reply)
		{
			return JsonConvert.DeserializeObject<IEnumerable<ConfigProperty>>(reply);
		}

		/// <summary>
		/// obj is GenericData JSON whose Value is a JSON array of pairs, so
		/// [{"Command":"a","Value":1}] gives a List&lt;int&gt; holding 1; null entries are skipped,
		/// and a missing layer returns null instead of an empty list.
		/// </summary>
		public static List<T> ParseList<T>(object obj)
		{
			if (obj == null) return null;
			var gd = GenericData.Parse(obj);
			if (gd == null || gd.Value == null) return null;
			var props = ConfigProperty.ParseList(gd.Value.ToString());
			if (props == null) return null;
			List<T> r = new List<T>();
			foreach (var p in props)
				if (p != null)
					r.Add((T)Convert.ChangeType(p.Value, typeof(T)));

			return r;
		}
	}
}
