/*
 * Envelope that carries one untyped Value through JSON, with helpers to read it back as a scalar
 * or a list.
 */
using Newtonsoft.Json;
using OxygenProxy.Common;
using System;
using System.Collections.Generic;

namespace OxygenProxy.Models
{
    public class GenericData : IData
	{
        /// <summary>
        /// Serialized alongside Value, and defaults to false.
        /// </summary>
        public object RefreshPathSettings { get; set; } = false;

		public object Value { get; set; }

		public GenericData():this(null)
		{
		}

		public GenericData(object obj)
		{
			Value = obj;
		}

		public IData Parse(string reply)
		{
			return JsonConvert.DeserializeObject<GenericData>(reply);
		}

		/// <summary>
		/// Value's text must be a JSON array; a null Value gives null, not an empty list.
		/// </summary>
		public List<T> ToList<T>()
		{
			List<T> ret = null;
			if (Value == null) return ret;
			ret = JsonConvert.DeserializeObject<List<T>>(Value.ToString());
			return ret;
		}

		/// <summary>
		/// Uses Convert.ChangeType, so T must be reachable through IConvertible; a null Value gives
		/// default(T), for example 0 for int.
		/// </summary>
		public T Parse<T>()
		{
			if (Value == null) return default(T);
			return (T)Convert.ChangeType(Value, typeof(T));
		}

		public static T Parse<T>(object obj)
        {
			return Parse(obj).Parse<T>();
		}

		/// <summary>
		/// Reads the object's text as GenericData JSON; null returns an envelope whose Value is
		/// null.
		/// </summary>
		public static GenericData Parse(object reply)
		{
			GenericData ret = new GenericData();
			if (reply == null) return ret;
			return (GenericData)ret.Parse(reply.ToString());
		}
	}
}
