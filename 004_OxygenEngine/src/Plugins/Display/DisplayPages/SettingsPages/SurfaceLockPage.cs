/*
 * Locks the control surface from knob 1 and unlocks it only when all four knobs are held in long
 * press at the same time. Locking and unlocking both call the surface manager's
 * SetInputDisabledAndFaderRefresh method. The per-knob long-press flags are reset on each Refresh,
 * and a release clears that knob's flag, so the four holds must overlap.
 */
using GalvoRo;
using OxygenProxy.Logger;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class SurfaceLockPage : AbstractChannelsStatusPage
    {
        private bool locked;
        /// <summary>
        /// One flag per knob 1 to 4, true while that knob is held in long press during a lock.
        /// </summary>
        private Dictionary<int, bool> longPressedKnobs = new Dictionary<int, bool>();

        public SurfaceLockPage()
        {
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.lock_surface);
            this.ImageSlot1 = EnumHelper.GetDescription(MainMenuImage.lock_surface);
            this.LabelSlot1 = "LOCK SURFACE";
        }


        public override void Refresh()
        {
            base.Refresh();
            // Clears the page's own lock flag and re-seeds the knob flags; it does not re-enable
            // surface input.
            this.locked = false;
            longPressedKnobs.Clear();
            longPressedKnobs.Add(1, false);
            longPressedKnobs.Add(2, false);
            longPressedKnobs.Add(3, false);
            longPressedKnobs.Add(4, false);
        }


        public override void KnobPress(int index)
        {
            if(!this.locked)
            {
                // Only knob 1 locks, and presses while locked are ignored.
                if(index == 1)
                {
                    this.locked = true;
                    SurfaceManager.Instance.InvokeMethod("SetInputDisabledAndFaderRefresh", new object[] { true });
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "Surface locked, to unlock keep all four knob pressed", -1);
                }
            }
        }

        public override void KnobLongPress(int index)
        {
            if (!this.locked)
                return;

            // Indexes outside 1 to 4 are ignored, so they cannot add entries to the flag map.
            if (!longPressedKnobs.ContainsKey(index))
                return;

            longPressedKnobs[index] = true;

            // Any knob not yet held ends the check, so input is re-enabled only when all four
            // flags are true.
            foreach (var v in longPressedKnobs.Values)
            {
                if (!v)
                    return;
            }
            this.locked = false;
            SurfaceManager.Instance.InvokeMethod("SetInputDisabledAndFaderRefresh", new object[] { false });
            EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "Surface unlocked");
        }

        public override void KnobRelease(int index)
        {
            if (!this.locked)
                return;

            if (!longPressedKnobs.ContainsKey(index))
                return;
            // Releasing a knob resets its flag, so the long press on that knob must be made again.
            longPressedKnobs[index] = false;
        }

    }
}
