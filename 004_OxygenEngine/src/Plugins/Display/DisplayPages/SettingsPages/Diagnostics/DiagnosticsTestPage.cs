/*
 * Service page with four wheels in slots 1 to 4, for test duration, CPU/memory stress, micro
 * stress and B/L stress, each writing its selection into the diagnostics controller. Refresh hides
 * the channel and counter panels after the base refresh. LeavePage shows them again and sets a
 * flag that stops the wheel callbacks from writing once the page is being left.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenProxy.Logger;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.Diagnostics
{
	public class DiagnosticsTestPage : AbstractChannelsStatusPage
	{
		public DiagnosticsTestPage()
		{
			ImagePath = EnumHelper.GetDescription(MainMenuImage.service);
		}

		/// <summary>
		/// True from LeavePage until the next Refresh; while set, wheel callbacks drop their value
		/// instead of changing test settings.
		/// </summary>
		bool leavingPage;

		public override void Refresh()
		{
			// Reset first so the wheels built below can write again after the page is re-entered.
			leavingPage = false;

			// Each wheel starts at the controller's current value and casts the chosen index back
			// to the matching enum.
			ctrlSlot1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => { if (!leavingPage) Mixer.SystemState.DiagnosticsController.TestState = (DiagnosticTestDuration)v; }, Mixer.SystemState.DiagnosticsController.TestState, "wheel1") { UpdateValueInternally = true, Description = "DURATION" };
			ctrlSlot2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => { if (!leavingPage) Mixer.SystemState.DiagnosticsController.SystemStressTest = (SystemStressMode)v; }, Mixer.SystemState.DiagnosticsController.SystemStressTest, "wheel2") { UpdateValueInternally = true, Description = "CPU/MEM TEST" };
			ctrlSlot3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => { if (!leavingPage) Mixer.SystemState.DiagnosticsController.InternalMicroStressTest = (StressMode)v; }, Mixer.SystemState.DiagnosticsController.InternalMicroStressTest, "wheel3") { UpdateValueInternally = true, Description = "MICRO TEST" };
			ctrlSlot4 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => { if (!leavingPage) Mixer.SystemState.DiagnosticsController.ExternalBLStressTest = (BusinessStressMode)v; }, Mixer.SystemState.DiagnosticsController.ExternalBLStressTest, "wheel4") { UpdateValueInternally = true, Description = "B/L TEST" };

			base.Refresh();

			controllers.Clear();

			if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
			if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
			if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
			if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

			foreach (IWidgetController controller in controllers.Values)
				controller.Initialize();

			// Sent after base.Refresh, so these visibility changes follow whatever it sends.
			Newtonsoft.Json.Linq.JArray jUpdate = new Newtonsoft.Json.Linq.JArray();
			jUpdate.Add(DisplayHelper.GetPropertyUpdate("panelChannels", "visible", false));
			jUpdate.Add(DisplayHelper.GetPropertyUpdate("panelCounterVerMonitoring", "visible", false));
			
			if (DisplayObserver != null)
				DisplayObserver.PageUpdateRequest(jUpdate);
		}

		public override void LeavePage()
		{
			Newtonsoft.Json.Linq.JArray jUpdate = new Newtonsoft.Json.Linq.JArray();
			jUpdate.Add(DisplayHelper.GetPropertyUpdate("panelChannels", "visible", true));
			jUpdate.Add(DisplayHelper.GetPropertyUpdate("panelCounterVerMonitoring", "visible", true));

			if (DisplayObserver != null)
				DisplayObserver.PageUpdateRequest(jUpdate);

			// Set after the panels are restored and before the base leave logic, so any wheel
			// callback raised from then on is ignored.
			leavingPage = true;

			base.LeavePage();
		}
	}
}
