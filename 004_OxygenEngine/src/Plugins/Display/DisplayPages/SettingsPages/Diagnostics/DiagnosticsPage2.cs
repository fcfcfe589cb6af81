/*
 * Diagnostics page where knob 2 toggles the surface test flag, and each refresh sets the slot 2
 * label from that flag.
 */
using GalvoRo;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy.Logger;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.Diagnostics
{
	public class DiagnosticsPage2 : AbstractChannelsStatusPage, ITestModeSurface, IGainChangerSurface
	{
		public DiagnosticsPage2()
		{
			ImagePath = EnumHelper.GetDescription(MainMenuImage.software);
			PageName = "DIAGNOSTICS";
			ImageSlot2 = EnumHelper.GetDescription(MainMenuImage.start_surface_test);
		}

		public override void KnobPress(int index)
		{
			// Only the flag changes here; the label shows the new state after the next Refresh.
			if (index == 2)
				Mixer.SystemState.DiagnosticsController.SurfaceTest = !Mixer.SystemState.DiagnosticsController.SurfaceTest;
			else
				base.KnobPress(index);
		}

		public override void Refresh()
		{
			if (Mixer.SystemState.DiagnosticsController.SurfaceTest)
				LabelSlot2 = "STOP SURFACE TEST";
			else
				LabelSlot2 = "START SURFACE TEST";

			base.Refresh();
		}

		/// <summary>
		/// The argument is ignored; Refresh reads the flag from the diagnostics controller instead.
		/// </summary>
		public void SetTestMode(bool value)
		{
			Refresh();
		}
	}
}
