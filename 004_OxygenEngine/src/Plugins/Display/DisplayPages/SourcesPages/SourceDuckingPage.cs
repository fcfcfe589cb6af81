/*
 * Shows the ducking settings of a source: a wheel in slot 2 picks the slave mode, and knob 1 opens
 * the master page given to the constructor. SetSlaveMode keeps the master option consistent,
 * disabling the selection label and image and forcing the master mode off whenever the master page
 * is not reachable. LeavePage re-enables those two elements.
 */
#region References

using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;

#endregion

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SourceDuckingPage : AbstractGraphSourcePage
    {
        /// <summary>
        /// Without a master page, knob 1 has nothing to open.
        /// </summary>
        public SourceDuckingPage()
            : this(null)
        {

        }
        public SourceDuckingPage(IDisplayPage masterPage)
        {
            this.masterPage = masterPage;
            ImagePath = EnumHelper.GetDescription(MainMenuImage.ducking);
            PageName = "DUCKING";
        }
        IDisplayPage masterPage;
        public override void Refresh()
        {
            // SetSlaveMode reads DuckingSettings without checks, and it is only reached through
            // this Refresh and the wheel built here.
            if (Source == null)
                return;
            if (Source.DuckingSettings == null)
                return;
            var slaveController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
            {
                SetSlaveMode((DuckingSlaveModeValue)v);
            }, Source.DuckingSettings.SlaveMode, "wheel");
            slaveController.Description = "SLAVE MODE";
            slaveController.UpdateValueInternally = true;
            ctrlSlot2 = slaveController;
            // using Knob1 for setting master page
            PageKnob1 = masterPage;
            base.Refresh();
            controllers.Clear();
            controllers.Add(2, slaveController);
            slaveController.Initialize();
            // Applying the current mode once after initialization sets the enabled state and
            // PageKnob1 before the wheel is touched.
            SetSlaveMode(Source.DuckingSettings.SlaveMode);
        }

        SourceMicMono SrcMicMono
        {
            get
            {
                return Source as SourceMicMono;
            }
        }
        /// <summary>
        /// The master option stays enabled only for a SourceMicMono whose slave mode is off. Any
        /// other source, or a mic with any other slave mode, gets disabled elements, MasterMode off
        /// and no knob 1 page. Example: a SourceMicMono with slave mode off gives off = true, so
        /// the elements are enabled and PageKnob1 goes back to masterPage.
        /// </summary>
        void SetSlaveMode(DuckingSlaveModeValue slaveMode)
        {
            bool off = false;
            Source.DuckingSettings.SlaveMode = slaveMode;
            if (SrcMicMono != null)
                off = SrcMicMono.DuckingSettings.SlaveMode == DuckingSlaveModeValue.off;
            if (DisplayObserver != null)
            {
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSelection1", "enabled", off));
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imgSelection1", "enabled", off));
            }
            if (!off)
            {
                // Set page to off
                Source.DuckingSettings.MasterMode = DuckingMasterModeValue.off;
                PageKnob1 = null;

            }
            else
                PageKnob1 = masterPage;
        }
        /// <summary>
        /// Restores both elements to enabled after base.LeavePage, undoing any disable from
        /// SetSlaveMode.
        /// </summary>
        public override void LeavePage()
        {
            base.LeavePage();
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSelection1", "enabled", true));
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imgSelection1", "enabled", true));
        }
    }
}
