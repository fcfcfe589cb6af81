/*
 * Audio source state model, created with defaults by its constructor or read back from JSON
 * through Parse.
 */
using Newtonsoft.Json;
using OxygenProxy.Common;
using System;

namespace OxygenProxy.Models
{
	public class AudioSource : IData
	{
		public bool OnAir { get; set; }
		public bool OverThreshold { get; set; }
		public double AudioPeakLevel { get; set; }
		public string ID { get; set; }
		public int Index { get; set; }
		public int Category { get; set; }
		public string SubCategory { get; set; }
		public int VjProId { get; set; }
		public bool Talkback { get; set; }
		public SourceOnModuleMode OnModuleMode { get; set; }

		public AudioSource(int vjProid)
		{
			OnAir = false;
			OverThreshold = false;
			AudioPeakLevel = -144;
			ID = string.Empty;
			// Until Parse or a caller sets them, Index stays -1 and ID and SubCategory stay empty.
			Index = -1;
			SubCategory = string.Empty;
			Category = 0;
			VjProId = vjProid;
			Talkback = false;
		}

		/// <summary>
		/// Ignores this instance and returns a new object; Newtonsoft passes the JSON field
		/// matching vjProid into the constructor, so any field the JSON leaves out keeps the
		/// defaults above.
		/// </summary>
		public IData Parse(string reply)
		{
			return JsonConvert.DeserializeObject<AudioSource>(reply);
		}
	}
}
