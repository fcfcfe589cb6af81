/*
 * The pageIdx given at construction sets the image, the slot labels and the knob actions. Refresh
 * reads the stored snapshot ids, sorts them and builds the slot 1 wheel from them. KnobPress maps
 * the wheel position back to an id through the same sorted list, and presses with no action here
 * go to the base page.
 */
using System.Collections.Generic;
using System.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    /// <summary>
    /// Channel snapshots of the mixer: the wheel of slot 1 picks a snapshot; page 1 recalls (slot 2) or saves (slot 3) it,
    /// page 2 deletes it (slot 2) and leads to the snapshot settings.
    /// </summary>
    public class ChannelSnapshotPage : AbstractChannelsStatusPage
    {
        private readonly int pageIdx;
        private WheelWidgetController snapshotController;
        /// <summary>
        /// Wheel position i stands for snapshotIds[i]. For example, keys 5 and 2 give [2, 5], shown
        /// as "2 name" and "5 name", so position 1 is snapshot 5.
        /// </summary>
        private List<int> snapshotIds = new List<int>();

        public ChannelSnapshotPage(int pageIdx)
        {
            this.pageIdx = pageIdx;
            this.ImagePath = EnumHelper.GetDescription(this.pageIdx == 1 ? MainMenuImage.recall_snapshot : MainMenuImage.save_snapshot);
        }

        public override void KnobPress(int index)
        {
            int id = this.SelectedSnapshotId();

            // Only ids above zero act, so a press with no snapshot selected falls through to the
            // base page.
            if (index == 2 && this.pageIdx == 1 && id > 0)
                this.Mixer.FaderChannelSnapshotLoad = id;
            else if (index == 3 && this.pageIdx == 1 && id > 0)
                this.Mixer.FaderChannelSnapshotSave = id;
            else if (index == 2 && this.pageIdx == 2 && id > 0)
            {
                this.Mixer.DeleteSnapshotFaderChannels(id);
                // Rebuilds the id list and the wheel so the deleted snapshot no longer shows.
                this.Refresh();
            }
            else
                base.KnobPress(index);
        }

        public override void Refresh()
        {
            this.snapshotIds = this.Mixer.Snapshots.FaderChannelSnapShots.Keys.OrderBy(k => k).ToList();
            this.snapshotController = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, "wheel1")
            {
                UpdateValueInternally = true,
                RestoreSaveValueOnDispose = false,
                Description = "SNAPSHOT",
                WheelValues = this.snapshotIds.Select(k => k + " " + this.Mixer.Snapshots.FaderChannelSnapShots[k].Name).ToList()
            };

            this.ctrlSlot1 = this.snapshotController;
            this.LabelSlot2 = this.pageIdx == 1 ? "RECALL" : "DELETE";
            if (this.pageIdx == 1)
                this.LabelSlot3 = "SAVE";

            base.Refresh();

            this.controllers.Clear();
            this.controllers.Add(1, this.snapshotController);
            this.snapshotController.Initialize();
        }

        private int SelectedSnapshotId()
        {
            // Returns 0 when there is no wheel yet or the position lies past the list, for example
            // when no snapshots are stored.
            if (this.snapshotController == null || this.snapshotController.InstantValue >= this.snapshotIds.Count)
                return 0;

            return this.snapshotIds[this.snapshotController.InstantValue];
        }
    }
}
