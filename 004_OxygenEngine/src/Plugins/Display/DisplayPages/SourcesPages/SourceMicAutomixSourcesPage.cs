/*
 * Builds the display pages that switch single inputs in or out of the mic automix: mics 1 to 10
 * and Dante mono channels 1 to 6, four to a page, picked by the page index given at construction.
 * Each Refresh creates OFF/ON wheel controllers. Their delegates write a bool enable flag on the
 * SourceMicAutoMix source and echo the stored flag back as 0 or 1. Mics 6 to 10 and every Dante
 * channel are built only when the mixer passes the product compatibility check. After filling the
 * inherited slots, Refresh rebuilds the controllers map, initializes each entry and calls
 * Source.Refresh with the page.
 */
using System.Collections.Generic;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenUpdater;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    /// <summary>
    /// Follows the same slot and map cycle as the automix settings page; only the controller kind
    /// and the channel layout differ.
    /// </summary>
    public class SourceMicAutomixSourcesPage : AbstractGraphSourcePage
    {
        /// <summary>
        /// Fields rather than locals let each SetIntValueDelegate reach its controller through this
        /// when it echoes the value. A field is assigned only when Refresh builds its page, so the
        /// field for a channel that fails the product check stays null.
        /// </summary>
        private WheelWidgetController mic1OnController;
        private WheelWidgetController mic2OnController;
        private WheelWidgetController mic3OnController;
        private WheelWidgetController mic4OnController;

        private WheelWidgetController mic5OnController;
        private WheelWidgetController mic6OnController;
        private WheelWidgetController mic7OnController;
        private WheelWidgetController mic8OnController;

        private WheelWidgetController mic9OnController;
        private WheelWidgetController mic10OnController;
        private WheelWidgetController danteMono1OnController;
        private WheelWidgetController danteMono2OnController;

        private WheelWidgetController danteMono3OnController;
        private WheelWidgetController danteMono4OnController;
        private WheelWidgetController danteMono5OnController;
        private WheelWidgetController danteMono6OnController;

        /// <summary>
        /// Page layout: 1 is mics 1 to 4, 2 is mics 5 to 8, 3 is mics 9 and 10 with Dante mono 1
        /// and 2, and 4 is Dante mono 3 to 6. Any other value leaves all four slots null.
        /// </summary>
        private int pageIndex = 0;

        public SourceMicAutomixSourcesPage(int pageIndex)
        {
            this.pageIndex = pageIndex;
            TemplateName = "menu-inputs-main";
            ImagePath = MainMenuImage.mic.GetDescription();
            PageName = "MIC SOURCES";
        }

        public override void Refresh()
        {
            // Clearing the slots means a page that builds nothing produces an empty map rather
            // than reusing slots from an earlier refresh.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            // The cast yields null for other source types, and every branch below reads
            // srcAutomix, so pages 1 to 4 depend on Source being a SourceMicAutoMix.
            SourceMicAutoMix srcAutomix = Source as SourceMicAutoMix;

            if (this.pageIndex == 1)
            {
                // The wheel is created with the "wheel3" template and no setter. Its delegate is
                // assigned afterwards through SetIntValueDelegate.
                mic1OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                mic1OnController.Description = "MIC 1 ENABLE";
                // The wheel index maps to the flag: 1 means ON, and any other value, 0 included,
                // means OFF. For example, selecting "ON" passes v = 1, sets Mic1Enable to true and
                // redraws the wheel at index 1 from the model's flag.
                mic1OnController.SetIntValueDelegate = v =>
                {
                    srcAutomix.Mic1Enable = (v == 1);
                    this.mic1OnController.UpdateValue(false, srcAutomix.Mic1Enable ? 1 : 0);
                };
                // The order of this list fixes the mapping used by the delegate: index 0 is "OFF"
                // and index 1 is "ON".
                mic1OnController.WheelValues = new List<string> { "OFF", "ON" };
                // Seeds the wheel from the current flag before the controller is slotted: true
                // becomes 1 and false becomes 0.
                mic1OnController.UpdateValue(false, srcAutomix.Mic1Enable ? 1 : 0);

                mic2OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                mic2OnController.Description = "MIC 2 ENABLE";
                mic2OnController.SetIntValueDelegate = v =>
                {
                    srcAutomix.Mic2Enable = (v == 1);
                    this.mic2OnController.UpdateValue(false, srcAutomix.Mic2Enable ? 1 : 0);
                };
                mic2OnController.WheelValues = new List<string> { "OFF", "ON" };
                mic2OnController.UpdateValue(false, srcAutomix.Mic2Enable ? 1 : 0);

                mic3OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                mic3OnController.Description = "MIC 3 ENABLE";
                mic3OnController.SetIntValueDelegate = v =>
                {
                    srcAutomix.Mic3Enable = (v == 1);
                    this.mic3OnController.UpdateValue(false, srcAutomix.Mic3Enable ? 1 : 0);
                };
                mic3OnController.WheelValues = new List<string> { "OFF", "ON" };
                mic3OnController.UpdateValue(false, srcAutomix.Mic3Enable ? 1 : 0);

                mic4OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                mic4OnController.Description = "MIC 4 ENABLE";
                mic4OnController.SetIntValueDelegate = v =>
                {
                    srcAutomix.Mic4Enable = (v == 1);
                    this.mic4OnController.UpdateValue(false, srcAutomix.Mic4Enable ? 1 : 0);
                };
                mic4OnController.WheelValues = new List<string> { "OFF", "ON" };
                mic4OnController.UpdateValue(false, srcAutomix.Mic4Enable ? 1 : 0);

                ctrlSlot1 = mic1OnController;
                ctrlSlot2 = mic2OnController;
                ctrlSlot3 = mic3OnController;
                ctrlSlot4 = mic4OnController;
            }
            else if(this.pageIndex == 2)
            {
                mic5OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                mic5OnController.Description = "MIC 5 ENABLE";
                mic5OnController.SetIntValueDelegate = v =>
                {
                    srcAutomix.Mic5Enable = (v == 1);
                    this.mic5OnController.UpdateValue(false, srcAutomix.Mic5Enable ? 1 : 0);
                };
                mic5OnController.WheelValues = new List<string> { "OFF", "ON" };
                mic5OnController.UpdateValue(false, srcAutomix.Mic5Enable ? 1 : 0);

                // Mics 6 to 8 are built only when the mixer version passes the product check. On
                // other mixers only mic 5 is built on this page.
                if (SystemHelper.MixerVersion.IsProductCompatible(Product.NOVAM3232_mk_II))
                {
                    mic6OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    mic6OnController.Description = "MIC 6 ENABLE";
                    mic6OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.Mic6Enable = (v == 1);
                        this.mic6OnController.UpdateValue(false, srcAutomix.Mic6Enable ? 1 : 0);
                    };
                    mic6OnController.WheelValues = new List<string> { "OFF", "ON" };
                    mic6OnController.UpdateValue(false, srcAutomix.Mic6Enable ? 1 : 0);

                    mic7OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    mic7OnController.Description = "MIC 7 ENABLE";
                    mic7OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.Mic7Enable = (v == 1);
                        this.mic7OnController.UpdateValue(false, srcAutomix.Mic7Enable ? 1 : 0);
                    };
                    mic7OnController.WheelValues = new List<string> { "OFF", "ON" };
                    mic7OnController.UpdateValue(false, srcAutomix.Mic7Enable ? 1 : 0);

                    mic8OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    mic8OnController.Description = "MIC 8 ENABLE";
                    mic8OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.Mic8Enable = (v == 1);
                        this.mic8OnController.UpdateValue(false, srcAutomix.Mic8Enable ? 1 : 0);
                    };
                    mic8OnController.WheelValues = new List<string> { "OFF", "ON" };
                    mic8OnController.UpdateValue(false, srcAutomix.Mic8Enable ? 1 : 0);
                }

                // On a mixer that fails the check, the three later fields were never assigned, so
                // these slots are null and the map gets only key 1.
                ctrlSlot1 = mic5OnController;
                ctrlSlot2 = mic6OnController;
                ctrlSlot3 = mic7OnController;
                ctrlSlot4 = mic8OnController;
            }
            else if(this.pageIndex == 3)
            {
                // The whole page depends on the product check. When the check fails nothing is
                // built, all four slots take unassigned null fields, and the page ends with no
                // controllers.
                if (SystemHelper.MixerVersion.IsProductCompatible(Product.NOVAM3232_mk_II))
                {
                    mic9OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    mic9OnController.Description = "MIC 9 ENABLE";
                    mic9OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.Mic9Enable = (v == 1);
                        this.mic9OnController.UpdateValue(false, srcAutomix.Mic9Enable ? 1 : 0);
                    };
                    mic9OnController.WheelValues = new List<string> { "OFF", "ON" };
                    mic9OnController.UpdateValue(false, srcAutomix.Mic9Enable ? 1 : 0);

                    mic10OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    mic10OnController.Description = "MIC 10 ENABLE";
                    mic10OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.Mic10Enable = (v == 1);
                        this.mic10OnController.UpdateValue(false, srcAutomix.Mic10Enable ? 1 : 0);
                    };
                    mic10OnController.WheelValues = new List<string> { "OFF", "ON" };
                    mic10OnController.UpdateValue(false, srcAutomix.Mic10Enable ? 1 : 0);

                    // The Dante mono channels use the same OFF/ON wheel and the same index-to-flag
                    // mapping as the mics, writing the matching DanteMono enable flag.
                    danteMono1OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    danteMono1OnController.Description = "DANTE MONO 1 ENABLE";
                    danteMono1OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.DanteMono1Enable = (v == 1);
                        this.danteMono1OnController.UpdateValue(false, srcAutomix.DanteMono1Enable ? 1 : 0);
                    };
                    danteMono1OnController.WheelValues = new List<string> { "OFF", "ON" };
                    danteMono1OnController.UpdateValue(false, srcAutomix.DanteMono1Enable ? 1 : 0);

                    danteMono2OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    danteMono2OnController.Description = "DANTE MONO 2 ENABLE";
                    danteMono2OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.DanteMono2Enable = (v == 1);
                        this.danteMono2OnController.UpdateValue(false, srcAutomix.DanteMono2Enable ? 1 : 0);
                    };
                    danteMono2OnController.WheelValues = new List<string> { "OFF", "ON" };
                    danteMono2OnController.UpdateValue(false, srcAutomix.DanteMono2Enable ? 1 : 0);
                }

                ctrlSlot1 = mic9OnController;
                ctrlSlot2 = mic10OnController;
                ctrlSlot3 = danteMono1OnController;
                ctrlSlot4 = danteMono2OnController;
            }
            else if(this.pageIndex == 4)
            {
                // Uses the same gating as page 3, so the Dante mono 3 to 6 controllers are built
                // together or not at all.
                if (SystemHelper.MixerVersion.IsProductCompatible(Product.NOVAM3232_mk_II))
                {
                    danteMono3OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    danteMono3OnController.Description = "DANTE MONO 3 ENABLE";
                    danteMono3OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.DanteMono3Enable = (v == 1);
                        this.danteMono3OnController.UpdateValue(false, srcAutomix.DanteMono3Enable ? 1 : 0);
                    };
                    danteMono3OnController.WheelValues = new List<string> { "OFF", "ON" };
                    danteMono3OnController.UpdateValue(false, srcAutomix.DanteMono3Enable ? 1 : 0);

                    danteMono4OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    danteMono4OnController.Description = "DANTE MONO 4 ENABLE";
                    danteMono4OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.DanteMono4Enable = (v == 1);
                        this.danteMono4OnController.UpdateValue(false, srcAutomix.DanteMono4Enable ? 1 : 0);
                    };
                    danteMono4OnController.WheelValues = new List<string> { "OFF", "ON" };
                    danteMono4OnController.UpdateValue(false, srcAutomix.DanteMono4Enable ? 1 : 0);

                    danteMono5OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    danteMono5OnController.Description = "DANTE MONO 5 ENABLE";
                    danteMono5OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.DanteMono5Enable = (v == 1);
                        this.danteMono5OnController.UpdateValue(false, srcAutomix.DanteMono5Enable ? 1 : 0);
                    };
                    danteMono5OnController.WheelValues = new List<string> { "OFF", "ON" };
                    danteMono5OnController.UpdateValue(false, srcAutomix.DanteMono5Enable ? 1 : 0);

                    danteMono6OnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                    danteMono6OnController.Description = "DANTE MONO 6 ENABLE";
                    danteMono6OnController.SetIntValueDelegate = v =>
                    {
                        srcAutomix.DanteMono6Enable = (v == 1);
                        this.danteMono6OnController.UpdateValue(false, srcAutomix.DanteMono6Enable ? 1 : 0);
                    };
                    danteMono6OnController.WheelValues = new List<string> { "OFF", "ON" };
                    danteMono6OnController.UpdateValue(false, srcAutomix.DanteMono6Enable ? 1 : 0);
                }

                ctrlSlot1 = danteMono3OnController;
                ctrlSlot2 = danteMono4OnController;
                ctrlSlot3 = danteMono5OnController;
                ctrlSlot4 = danteMono6OnController;
            }

            // base.Refresh runs between filling the slots and rebuilding the map, while
            // controllers still holds the previous set.
            base.Refresh();

            // Emptying the map first means each key from 1 to 4 is added at most once per refresh.
            // Keys follow slot numbers, so a page 2 refresh on a mixer that fails the check yields
            // key 1 only.
            this.controllers.Clear();

            if (ctrlSlot1 != null)
                this.controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null)
                this.controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null)
                this.controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null)
                this.controllers.Add(4, ctrlSlot4);

            // Only controllers present in the map are initialized, so channels that were skipped
            // get no Initialize call.
            foreach (IWidgetController item in this.controllers.Values)
            {
                item.Initialize();
            }

            // Called last, once all slotted controllers are initialized, passing this page to the
            // source.
            this.Source.Refresh(this);
        }

    }
}
