/*
 * Shows the SET page for one fader channel. Two wheels pick the channel's A and B sources from
 * AvailableSources, and knobs 3 and 4 jump to the configuration page of the chosen source. Refresh
 * needs FaderChannel, AvailableSources and DisplayObserver already set, because it builds both
 * wheels from the source list and then hands the page to FaderChannel.Refresh. Wheel turns pass a
 * validation delegate before they write SelectedSourceA or SelectedSourceB, and the SetChannel
 * methods push channel state back into the wheels and status labels. The leavingPage flag is
 * raised by LeavePage and cleared by Refresh, and while it is raised the USB advice is not shown.
 */
#region References

using System;
using System.Collections.Generic;
using System.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenProxy.Logger;
using OxygenProxy.Models.Interfaces;

#endregion

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SetPage : AbstractLevelsGraphSourcePage, IDynamicDataPage, IFaderChannelPage, ISourceSelectSurface
    {
        public SetPage()
        {
            TemplateName = "set-main";
            PageName = "SET";
            ImageSlot3 = EnumHelper.GetDescription(MainMenuImage.audio);
            ImageSlot4 = EnumHelper.GetDescription(MainMenuImage.audio);
        }

        public FaderChannel FaderChannel { get; set; }
        public List<Source> AvailableSources { get; set; }

        public DisplayPageManager PageManager { get; set; }

        #region Controllers

        private WheelWidgetController sourceAController;
        private WheelWidgetController sourceBController;

        #endregion

        /// <summary>
        /// Knob 3 opens the page of source A and knob 4 the page of source B, and any other index
        /// goes to the base handling. Each guard just ends the press, so nothing happens when there
        /// is no channel, no selected source, an empty source or no matching page.
        /// </summary>
        public override void KnobPress(int index)
        {
            if (index == 3)
            {
                if (FaderChannel == null)
                    return;
                if (FaderChannel.SelectedSourceA == null)
                    return;
                if (FaderChannel.SelectedSourceA is SourceEmpty)
                    return;
                if (PageManager == null)
                    return;
                if (PageManager.AllPages == null)
                    return;
                var page = PageManager.GetMixerEntityPage(FaderChannel.SelectedSourceA);
                if (page == null)
                    return;
                // The page change request carries the selected source along with the target page.
                if (DisplayObserver != null)
                    DisplayObserver.PageChangeRequest(page, FaderChannel.SelectedSourceA);

            }
            else if (index == 4)
            {
                if (FaderChannel == null)
                    return;
                if (FaderChannel.SelectedSourceB == null)
                    return;
                if (FaderChannel.SelectedSourceB is SourceEmpty)
                    return;
                if (PageManager == null)
                    return;
                if (PageManager.AllPages == null)
                    return;
                var page = PageManager.GetMixerEntityPage(FaderChannel.SelectedSourceB);
                if (page == null)
                    return;
                if (DisplayObserver != null)
                    DisplayObserver.PageChangeRequest(page, FaderChannel.SelectedSourceB);
            }
            else
                base.KnobPress(index);
        }

        /// <summary>
        /// Set by LeavePage and reset at the start of each Refresh; while it is true,
        /// CheckAssignedSource shows no USB advice.
        /// </summary>
        private bool leavingPage;

        public override void Refresh()
        {
            leavingPage = false;
            // Both wheels are rebuilt on every Refresh: wheel1 drives source A and wheel2 drives
            // source B.
            sourceAController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel1");
            sourceAController.SetIntValueDelegate = (v) => { SetActiveSourceA(v); };
            // The validator ignores the wheel value and only asks whether that side may change,
            // passing false for A and true for B.
            sourceAController.IntValueValidate = (v) => { return SetActiveSourceValidate(false); };
            sourceBController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel2");
            sourceBController.SetIntValueDelegate = (v) => { SetActiveSourceB(v); };
            sourceBController.IntValueValidate = (v) => { return SetActiveSourceValidate(true); };

            // Both wheels share one name list and one disabled-index list, built in
            // AvailableSources order, so a wheel position is also a list index. Example: sources
            // Mic (enabled), Usb (disabled) and Line (enabled) give the names [Mic, Usb, Line] and
            // the disabled indices [1].
            var wheelValues = new List<string>();
            var disabledValues = new List<int>();
            foreach (var s in AvailableSources)
            {
                wheelValues.Add(s.DisplayName);
                if (!s.Enabled)
                {
                    disabledValues.Add(wheelValues.Count - 1); // current last
                }
            }

            sourceAController.WheelValues = wheelValues;
            sourceAController.DisabledValues = disabledValues;
            sourceBController.WheelValues = wheelValues;
            sourceBController.DisabledValues = disabledValues;
            LabelSlot1 = "A-SOURCE";
            LabelSlot2 = "B-SOURCE";
            LabelSlot3 = "A-CONFIG";
            LabelSlot4 = "B-CONFIG";
            // The slots are assigned before base.Refresh runs. The controllers map is cleared only
            // after it, then refilled with keys 1 and 2 to match the two wheels.
            ctrlSlot1 = sourceAController;
            ctrlSlot2 = sourceBController;
            base.Refresh();
            controllers.Clear();
            controllers.Add(1, sourceAController);
            controllers.Add(2, sourceBController);
            foreach (IWidgetController ctrl in controllers.Values)
                ctrl.Initialize();
            FaderChannel.Refresh(this);
        }


        /// <summary>
        /// Ignores calls for other channels. It marks which side is live: lblSrcAon gets status
        /// true when ChB is false, and lblSrcBon gets true when ChB is true, so exactly one of the
        /// two labels is set.
        /// </summary>
        public void SetChannelActiveSource(int channelID, Source source)
        {
            if (FaderChannel == null)
                return;
            if (FaderChannel.ID != channelID)
                return;
            Source = source;
            var white = !FaderChannel.ChB;
            var orange = FaderChannel.ChB;
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcAon", "status", white));
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcBon", "status", orange));
        }

        /// <summary>
        /// Shows an outside change of source A on wheel1, using the source's position in
        /// AvailableSources, and ignores sources that are not in the list. It passes false as the
        /// first argument, like the confirmed setters of the source pages, whose instant variants
        /// pass true.
        /// </summary>
        public void SetChannelSourceA(int channelID, Source source)
        {
            if (FaderChannel.ID != channelID)
                return;
            if (!AvailableSources.Contains(source))
                return;
            sourceAController.UpdateValue(false, AvailableSources.IndexOf(source));
        }

        /// <summary>
        /// Same as SetChannelSourceA, but for source B on wheel2.
        /// </summary>
        public void SetChannelSourceB(int channelID, Source source)
        {
            if (FaderChannel.ID != channelID)
                return;
            if (!AvailableSources.Contains(source))
                return;
            sourceBController.UpdateValue(false, AvailableSources.IndexOf(source));
        }

        public void UpdateSourcesList(List<Source> inputs)
        {

        }

        /// <summary>
        /// Indices past the end of the list are dropped. Otherwise the source gets the USB check
        /// and is then stored as the channel's A source.
        /// </summary>
        private void SetActiveSourceA(int sourceIndex)
        {
            if (sourceIndex >= AvailableSources.Count)
                return;
            var src = AvailableSources[sourceIndex];
            CheckAssignedSource(src);
            FaderChannel.SelectedSourceA = src;
        }

        private void SetActiveSourceB(int sourceIndex)
        {
            if (sourceIndex >= AvailableSources.Count)
                return;
            var src = AvailableSources[sourceIndex];
            CheckAssignedSource(src);
            FaderChannel.SelectedSourceB = src;
        }
        /// <summary>
        /// A wheel for the side the channel is not using may change freely. Changing the live side
        /// needs FaderChannel.CheckSourceAssignPermission. Example: with ChB true, turning wheel2
        /// passes chB true, which equals ChB, so the permission check decides.
        /// </summary>
        bool SetActiveSourceValidate(bool chB)
        {
            if (chB != FaderChannel.ChB)
                return true;
            return FaderChannel.CheckSourceAssignPermission();
        }

        /// <summary>
        /// Only a USB source triggers the advice message, and it never does so while the page is
        /// leaving.
        /// </summary>
        void CheckAssignedSource(Source s)
        {
            if (leavingPage)
                return;
            if (s is SourceUsb)
                EngineLogger.ShowMessageAndAddLog(GalvoRo.MessageBoxType.Advice, "USB source selected: please verify that a device is connected", 10000);
        }

        /// <summary>
        /// The flag is raised before base.LeavePage runs, so source assignments from then on skip
        /// the USB advice.
        /// </summary>
        public override void LeavePage()
        {
            leavingPage = true;
            base.LeavePage();
        }
    }
}
