/*
 * Diagnostics menu page where knob 2 clears the diagnostic logs, knob 3 sends a channel-board
 * restore to the surface, and other knobs go to the base page. On products compatible with the
 * dual model, Refresh also puts a PSU supervisor wheel in slot 4. After the base refresh it
 * rebuilds the slot-to-controller map and initialises each controller.
 */
using GalvoRo;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenProxy.Logger;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.Diagnostics
{
	public class DiagnosticsPage1 : AbstractChannelsStatusPage
	{
		public DiagnosticsPage1()
		{
			ImagePath = EnumHelper.GetDescription(MainMenuImage.software);
			PageName = "DIAGNOSTICS";
			ImageSlot2 = EnumHelper.GetDescription(MainMenuImage.reset_logs);
			LabelSlot2 = "RESET LOGS";

			ImageSlot3 = EnumHelper.GetDescription(MainMenuImage.restart_surface);
			LabelSlot3 = "RESET SURFACE";
		}

		public override void KnobPress(int index)
		{
			if (index == 2)
			{
				Mixer.SystemState.DiagnosticsController.ResetLogs();
				EngineLogger.ShowMessageAndAddLog(default(MessageBoxType), "Diagnostic logs reset");
			}
			else if(index == 3)
			{
				RestoreSurface();
			}
			else
				base.KnobPress(index);
		}

		public override void Refresh()
		{
			// The wheel writes the chosen index back as the PSU alarm mode; it is built on every
			// refresh but placed only when the product check passes.
			var dimensionConfig = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => { Mixer.VoltageStatus.PsuMode = (Model.Status.PsuAlarmMode)v; }, Mixer.VoltageStatus.PsuMode, "wheel4") { UpdateValueInternally = true, Description = "PSU SUPERVISOR" };
			if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.MX_VelvetDual))
				ctrlSlot4 = dimensionConfig;

			base.Refresh();

			// Refilled from the non-null slots only, keyed by slot number 1 to 4.
			controllers.Clear();

			if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
			if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
			if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
			if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

			foreach (IWidgetController controller in controllers.Values)
				controller.Initialize();
		}

		void RestoreSurface()
        {
			// The restore is requested by method name on the surface manager, and the message is
			// logged right after the request is sent.
			SurfaceManager.Instance.InvokeMethod("RestoreChannelBoards");
			EngineLogger.ShowMessageAndAddLog(default(MessageBoxType), "Sent channels restore command");
		}
	}
}
