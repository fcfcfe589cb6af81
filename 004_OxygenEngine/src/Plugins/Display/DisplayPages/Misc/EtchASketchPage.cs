using OxygenEngine.Api.Devices.Gui;
using OxygenEngine.Model.Device;
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
	public partial class EtchASketchPage : AbstractDisplayPage, IMenuKnobActionDisplayPage
	{
		private ToneGeneratorPlayer player;
		private ToneGeneratorMelody playerDraw;
		private ToneGeneratorMelody playerErase;
	}
}
