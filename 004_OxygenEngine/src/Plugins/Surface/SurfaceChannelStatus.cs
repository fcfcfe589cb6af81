/*
 * Holds two settable flags, ChB and Edit, with no logic of its own.
 */
namespace OxygenEngine.Plugins.Surface
{
	internal class SurfaceChannelStatus
	{
		public bool ChB { get; set; }
		public bool Edit { get; set; }
	}
}
