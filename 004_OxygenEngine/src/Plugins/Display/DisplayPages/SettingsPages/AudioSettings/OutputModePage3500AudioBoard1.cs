/*
 * Shows the output modes of analog outputs 1-4 as four selection wheels and keeps them in step
 * with Mixer.AudioSettings.InputMode. For page index 1, Refresh builds one controller per output;
 * each reads the output's current mode and writes a new choice back through a private SetLine
 * helper. Refresh then fills slots 1-4, rebuilds the controllers map, initializes each controller
 * and hands the page to the model's Refresh. The public Set methods carry model values back into
 * the matching wheel.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class OutputModePage3500AudioBoard1 : AbstractChannelsStatusPage, IOutputMode3500ConfigSurfaceBoard1
    {
        /// <summary>
        /// Fixed at construction. Only 1 builds controllers; any other value gives an empty page.
        /// </summary>
        private int pageIdx;
        /// <summary>
        /// Assigned only by Refresh on page 1, and null until then.
        /// </summary>
        private WheelWidgetController analog1Controller;
        private WheelWidgetController analog2Controller;
        private WheelWidgetController analog3Controller;
        private WheelWidgetController analog4Controller;
        private WheelWidgetController digital1Controller;

        public OutputModePage3500AudioBoard1(int pageIdx)
        {
            this.pageIdx = pageIdx;
        }

        public override void Refresh()
        {
            // Reset first so a page index other than 1 leaves no earlier controllers in the map.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            if (pageIdx == 1)
            {
                // Each lambda forwards the wheel's int to its SetLine helper at the time of the
                // change. The mode property is read once, when Refresh runs.
                analog1Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { SetLine1(v); },
                  Mixer.AudioSettings.InputMode.OutAnalog1Mode_3500,
                  "wheel1"
                );
                analog2Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { SetLine2(v); },
                  Mixer.AudioSettings.InputMode.OutAnalog2Mode_3500,
                  "wheel1"
                );
                analog3Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { SetLine3(v); },
                  Mixer.AudioSettings.InputMode.OutAnalog3Mode_3500,
                  "wheel1"
                );
                analog4Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { SetLine4(v); },
                  Mixer.AudioSettings.InputMode.OutAnalog4Mode_3500,
                  "wheel1"
                );
                // Slot n holds analog output n, and the map below uses the same numbers as keys.
                ctrlSlot1 = analog1Controller;
                ctrlSlot2 = analog2Controller;
                ctrlSlot3 = analog3Controller;
                ctrlSlot4 = analog4Controller;

                analog1Controller.Description = "ANALOG 1";
                analog2Controller.Description = "ANALOG 2";
                analog3Controller.Description = "ANALOG 3";
                analog4Controller.Description = "ANALOG 4";
            }
            base.Refresh();
            controllers.Clear();
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);
            foreach (IWidgetController o in controllers.Values) o.Initialize();
            // Runs after every controller is initialized and passes the page, as the board 1
            // output interface, to the model. A Set call made from there finds the controllers in
            // place.
            Mixer.AudioSettings.InputMode.Refresh(this);
        }

        /// <summary>
        /// Casts the wheel's int to OutputMode3500OutAnalog without a range check. For example, a
        /// choice of 2 on slot 1 stores (OutputMode3500OutAnalog)2 in OutAnalog1Mode_3500.
        /// </summary>
        private void SetLine1(int v)
        {
            Mixer.AudioSettings.InputMode.OutAnalog1Mode_3500 = (OutputMode3500OutAnalog)v;
        }

        private void SetLine2(int v)
        {
            Mixer.AudioSettings.InputMode.OutAnalog2Mode_3500 = (OutputMode3500OutAnalog)v;
        }

        private void SetLine3(int v)
        {
            Mixer.AudioSettings.InputMode.OutAnalog3Mode_3500 = (OutputMode3500OutAnalog)v;
        }

        private void SetLine4(int v)
        {
            Mixer.AudioSettings.InputMode.OutAnalog4Mode_3500 = (OutputMode3500OutAnalog)v;
        }

        /// <summary>
        /// Takes the line-specific enum, casts it to int and updates the wheel. It returns early
        /// until Refresh has built the controller.
        /// </summary>
        public void SetOutputModeAnalog1(OutputMode3500OutAnalog1 value)
        {
            if (analog1Controller == null) return;
            analog1Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetOutputModeAnalog2(OutputMode3500OutAnalog2 value)
        {
            if (analog2Controller == null) return;
            analog2Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetOutputModeAnalog3(OutputMode3500OutAnalog3 value)
        {
            if (analog3Controller == null) return;
            analog3Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetOutputModeAnalog4(OutputMode3500OutAnalog4 value)
        {
            if (analog4Controller == null) return;
            analog4Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetOutputModeDigital1(OutputMode3500OutDigital1 value)
        {
            if (digital1Controller == null) return;
            digital1Controller.UpdateEnumValue(false, (int)value);
        }
    }
}
