/*
 * Light and display settings page. For constructor index 1 it shows an HDMI layout wheel filled
 * with the configured home page names and, on products not compatible with the Velvet model, an
 * LED meter dimmer knob. A knob press opens the page assigned to that knob when one is set;
 * otherwise it goes to the base page.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenProxy.Logger;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay
{
	public class LightAndDisplayPage : AbstractChannelsStatusPage
	{
		int pageIdx = 0;

		public LightAndDisplayPage(int pageIdx)
		{
			this.pageIdx = pageIdx;
		}
		public override void KnobPress(int index)
		{
			if (index == 1 && PageKnob1 != null)
				DisplayObserver.PageChangeRequest(PageKnob1);
			else if (index == 2 && PageKnob2 != null)
				DisplayObserver.PageChangeRequest(PageKnob2);
			else if (index == 3 && PageKnob3 != null)
				DisplayObserver.PageChangeRequest(PageKnob3);
			else if (index == 4 && PageKnob4 != null)
				DisplayObserver.PageChangeRequest(PageKnob4);
			else
				base.KnobPress(index);
		}
		public override void Refresh()
		{
			// A local typed as the wheel so WheelValues and UpdateValue can be reached; it is
			// copied to the field once set up.
			WheelWidgetController ctrlSlot3 = null;
			ctrlSlot1 = null;
			// Slot 2 is not reset here and is never added to the map below.
			ctrlSlot4 = null;

			if (pageIdx == 1)
			{
				ctrlSlot3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelHdmiLayout")
				{ SetIntValueDelegate = (v) => { Mixer.DisplaySettings.HdmiHomePageIndex = v; }, UpdateValueInternally = true, WheelValues = new List<string>(), Description = "HDMI LAYOUT" };
				
				foreach (var layout in Mixer.DisplaySettings.HdmiHomePages)
					ctrlSlot3.WheelValues.Add(layout.PageName);

				int tmpIndex = Mixer.DisplaySettings.HdmiHomePageIndex;

				// Index 0 leaves the wheel at its own starting position; for example, index 2
				// selects the third name added above.
				if (tmpIndex > 0)
					ctrlSlot3.UpdateValue(false, (double)tmpIndex);


				// The dimmer knob is skipped on Velvet-compatible products, so slot 4 stays null
				// there and drops out of the map.
				if(!SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.MX_Velvet))
				{
					ctrlSlot4 = new KnobWidgetController(DisplayObserver, KnobWidgetMode.confirmedValue, Mixer.ColorSettings.VuMeterDimmer, (v) => { Mixer.ColorSettings.VuMeterDimmerValue = v; (ctrlSlot4 as KnobWidgetController).UpdateValue(false, v); }, "knobDimmer")
					{ Units = string.Empty, Description = "LED METER DIMMER" };
				}
			}

			// Assigned even when null, so a wheel from an earlier refresh does not stay in slot 3.
			this.ctrlSlot3 = ctrlSlot3;

			base.Refresh();

			controllers.Clear();

			if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
			if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
			if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

			foreach (IWidgetController controller in controllers.Values)
				controller.Initialize();
		}
	}
}
