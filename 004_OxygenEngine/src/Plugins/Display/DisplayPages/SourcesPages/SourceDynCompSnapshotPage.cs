/*
 * Shows the source's compressor presets on a wheel sorted by id and turns knob presses into
 * commands on the source. On page 1, slot 2 recalls the selected id and slot 3 saves to it; on
 * page 2, slot 2 deletes it and slot 3 loads the defaults. After any such command the page
 * refreshes and rebuilds the wheel from the current preset list. Other presses go to the base
 * page.
 */
using System.Collections.Generic;
using System.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    /// <summary>
    /// Dynamics (compressor) presets of the source: the wheel of slot 1 picks a preset; page 1 recalls (slot 2) or saves (slot 3) it,
    /// page 2 deletes it (slot 2) or loads the compressor defaults (slot 3).
    /// </summary>
    public class SourceDynCompSnapshotPage : AbstractGraphSourcePage
    {
        private readonly int pageIdx;
        private WheelWidgetController snapshotController;
        /// <summary>
        /// Preset ids in wheel order: wheel position n stands for snapshotIds[n].
        /// </summary>
        private List<int> snapshotIds = new List<int>();

        public SourceDynCompSnapshotPage(int pageIdx)
        {
            this.pageIdx = pageIdx;
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.dyn_comp_snapshot);
        }

        public override void KnobPress(int index)
        {
            // 0 means no selection. The three id-based commands need id > 0, while the defaults
            // command does not.
            int id = this.SelectedSnapshotId();

            if (index == 2 && this.pageIdx == 1 && id > 0)
                this.Source.CompressorSnapshotLoad = id;
            else if (index == 3 && this.pageIdx == 1 && id > 0)
                this.Source.CompressorSnapshotSave = id;
            else if (index == 2 && this.pageIdx == 2 && id > 0)
                this.Source.CompressorSnapshotDelete = id;
            else if (index == 3 && this.pageIdx == 2)
                this.Source.CompressorSnapshotReset = true;
            else
            {
                base.KnobPress(index);
                return;
            }

            // Refreshing rereads CompressorSnapShots, so a saved or deleted preset shows up on the
            // wheel.
            this.Refresh();
        }

        public override void Refresh()
        {
            if (this.Source == null || this.Source.SnapShots == null)
                return;

            var snapshots = this.Source.SnapShots.CompressorSnapShots;
            // Sorting fixes the wheel order (keys {7, 2, 5} show as 2, 5, 7). SelectedSnapshotId
            // uses the same list to map positions back to ids.
            this.snapshotIds = snapshots.Keys.OrderBy(k => k).ToList();
            this.snapshotController = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, "wheel1")
            {
                UpdateValueInternally = true,
                RestoreSaveValueOnDispose = false,
                Description = "PRESET",
                WheelValues = this.snapshotIds.Select(k => k + " " + snapshots[k].Name).ToList()
            };

            this.ctrlSlot1 = this.snapshotController;
            this.LabelSlot2 = this.pageIdx == 1 ? "RECALL" : "DELETE";
            this.LabelSlot3 = this.pageIdx == 1 ? "SAVE" : "DEFAULTS";

            base.Refresh();

            this.controllers.Clear();
            this.controllers.Add(1, this.snapshotController);
            this.snapshotController.Initialize();
        }

        private int SelectedSnapshotId()
        {
            // With no presets, Count is 0, so any wheel position returns 0 instead of indexing an
            // empty list.
            if (this.snapshotController == null || this.snapshotController.InstantValue >= this.snapshotIds.Count)
                return 0;

            return this.snapshotIds[this.snapshotController.InstantValue];
        }
    }
}
