/*
 * Command name and value pair whose equality and hash code depend on Value alone.
 */
using System;
using Newtonsoft.Json;

namespace OxygenProxy
{
	public class ProxyBody
	{
		public string Command { get; set; }
		public object Value { get; set; }

		public ProxyBody(string k, object v)
		{
			this.Command = k;
			this.Value = v;
		}

		/// <summary>
		/// Compares the argument with Value, so body.Equals(5) is true when Value is 5; for two
		/// bodies, a.Equals(b) calls b.Equals(a.Value), which compares a.Value with b.Value, and
		/// Command is ignored.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null && this.Value != null) return false;
			if (obj != null && this.Value == null) return false;
			if (obj == null && this.Value == null) return true;
			return obj.Equals(this.Value);
		}

		public override int GetHashCode()
		{
			return this.Value == null ? 0 : this.Value.GetHashCode();
		}
	}
}
