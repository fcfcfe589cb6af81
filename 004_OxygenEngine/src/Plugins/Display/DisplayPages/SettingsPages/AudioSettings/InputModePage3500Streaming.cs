/*
 * Refresh resets the four controller slots and calls the base Refresh. It then rebuilds the
 * numbered controller map from whichever slots are non-null, initializes those controllers and
 * finally passes the page to Mixer.AudioSettings.Refresh.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class InputModePage3500Streaming : AbstractChannelsStatusPage
    {
        /// <summary>
        /// Stored once by the constructor and compared with 1 in Refresh.
        /// </summary>
        private int pageIdx;

        public InputModePage3500Streaming(int pageIdx)
        {
            this.pageIdx = pageIdx;
        }

        public override void Refresh()
        {
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            if (pageIdx == 1)
            {
            }

            base.Refresh();
            // Clearing first keeps controllers from an earlier Refresh out of the map.
            controllers.Clear();
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);
            foreach (IWidgetController o in controllers.Values) o.Initialize();
            Mixer.AudioSettings.Refresh(this);
        }
    }
}
