/*
 * Groups a bus selection, an input entity, a cut flag with its level, a mute flag and an integer
 * volume, as plain properties.
 */
namespace OxygenEngine.Plugins.Surface
{
	internal class SurfaceMonitoringStatus
	{
		public Model.BusSingleSelection Bus { get; set; }
		public Model.IBusInputEntity InputEntity { get; set; }
		public bool Cut { get; set; }
		public Model.CutAttLevel CutLevel { get; set; }
		public bool Mute { get; set; }
		public int Volume { get; set; }
	}
}
