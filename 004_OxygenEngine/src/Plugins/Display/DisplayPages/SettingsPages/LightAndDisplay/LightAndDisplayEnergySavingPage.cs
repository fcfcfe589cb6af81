/*
 * Energy-saving settings page in two variants chosen by the constructor index. Index 1 fills all
 * four slots with an energy-saving mode wheel and button, fader and channel-display dimmers. Index
 * 2 puts the menu display dimmer in slot 1 and turns knob 2 into a test trigger sent to the
 * surface. Each knob writes its value to the energy-saving settings and echoes it back to its own
 * widget.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenProxy.Logger;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay
{
	public class LightAndDisplayEnergySavingPage : AbstractChannelsStatusPage
	{
		/// <summary>
		/// Any value other than 1 or 2 leaves every slot empty.
		/// </summary>
		int pageIdx = 0;

		public LightAndDisplayEnergySavingPage(int pageIdx)
		{
			this.pageIdx = pageIdx;

			// image default
			ImagePath = EnumHelper.GetDescription(MainMenuImage.foglia);
		}

		public override void KnobPress(int index)
		{
			if (pageIdx == 2 && index == 2)
				SurfaceManager.Instance.InvokeMethod("EnergySavingTest");
			else
				base.KnobPress(index);
		}

		public override void Refresh()
		{
			// Cleared first so controllers from an earlier refresh never carry over into the map
			// built below.
			ctrlSlot1 = null;
			ctrlSlot2 = null;
			ctrlSlot3 = null;
			ctrlSlot4 = null;

			if (pageIdx == 1)
			{
				ctrlSlot1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => { Mixer.EnergySavingSettings.DisplayEnergySaving = (EnergySavingValue)v; }, Mixer.EnergySavingSettings.DisplayEnergySaving, "wheel2")
				{ UpdateValueInternally = true, Description = "ENERGY SAVING" };
				// The callback reads ctrlSlot2 when it fires, so it echoes the value to whichever
				// knob is stored there at that moment.
				ctrlSlot2 = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Mixer.EnergySavingSettings.EnergySavingButtonDimmingPerc, (v) => { Mixer.EnergySavingSettings.EnergySavingButtonDimmingPercValue = v; (ctrlSlot2 as KnobWidgetController).UpdateValue(false, v); }, "knobDimmer") { Units = "%", Description = "BUTTON DIMMER" };
				ctrlSlot3 = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Mixer.EnergySavingSettings.EnergySavingFaderDimmingPerc, (v) => { Mixer.EnergySavingSettings.EnergySavingFaderDimmingPercValue = v; (ctrlSlot3 as KnobWidgetController).UpdateValue(false, v); }, "knobDimmer") { Units = "%", Description = "FADER DIMMER" };
				ctrlSlot4 = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Mixer.EnergySavingSettings.EnergySavingTFTDimmingPerc, (v) => { Mixer.EnergySavingSettings.EnergySavingTFTDimmingPercValue = v; (ctrlSlot4 as KnobWidgetController).UpdateValue(false, v); }, "knobDimmer") { Units = "%", Description = "CHANNEL DISPLAY DIMMER" };
			}
			else if(pageIdx == 2)
			{
				ctrlSlot1 = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Mixer.EnergySavingSettings.EnergySavingDisplayDimmingPerc, (v) => { Mixer.EnergySavingSettings.EnergySavingDisplayDimmingPercValue = v; (ctrlSlot1 as KnobWidgetController).UpdateValue(false, v); }, "knobDimmer") { Units = "%", Description = "MENU DISPLAY DIMMER" };

				// Slot 2 gets only an image and a label, with no controller, so knob 2 acts
				// through KnobPress as the test button.
				ImageSlot2 = EnumHelper.GetDescription(MainMenuImage.matitone);
				LabelSlot2 = "TEST";
			}

			base.Refresh();

			// Rebuilt from the non-null slots, keyed by slot number, and then each controller is
			// initialised.
			controllers.Clear();

			if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
			if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
			if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
			if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

			foreach (IWidgetController controller in controllers.Values)
				controller.Initialize();
		}
	}
}
