/*
 * Shows the output modes of analog outputs 5-8 as four selection wheels and keeps them in step
 * with Mixer.AudioSettings.InputMode. For page index 1, Refresh builds one controller per output,
 * reading each output's current mode and routing new choices through a private SetLine helper.
 * Refresh then fills slots 1-4, rebuilds the controllers map, initializes the controllers and
 * passes the page to the model's Refresh. The public Set methods go the other way, pushing model
 * values into the matching wheel.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class OutputModePage3500AudioBoard2 : AbstractChannelsStatusPage, IOutputMode3500ConfigSurfaceBoard2
    {
        /// <summary>
        /// Set by the constructor and never changed. Only the value 1 produces controllers;
        /// anything else leaves the page empty.
        /// </summary>
        private int pageIdx;
        /// <summary>
        /// Built only by Refresh on page 1, so these stay null before the first Refresh and on any
        /// other page.
        /// </summary>
        private WheelWidgetController analog5Controller;
        private WheelWidgetController analog6Controller;
        private WheelWidgetController analog7Controller;
        private WheelWidgetController analog8Controller;
        private WheelWidgetController digital2Controller;

        public OutputModePage3500AudioBoard2(int pageIdx)
        {
            this.pageIdx = pageIdx;
        }

        public override void Refresh()
        {
            // Nulled first so a rebuild never carries a controller from an earlier call into the
            // map.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            if (pageIdx == 1)
            {
                // The lambda calls SetLine5 each time the wheel changes. The mode property is read
                // just once, here, as Refresh runs.
                analog5Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { SetLine5(v); },
                  Mixer.AudioSettings.InputMode.OutAnalog5Mode_3500,
                  "wheel1"
                );
                analog6Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { SetLine6(v); },
                  Mixer.AudioSettings.InputMode.OutAnalog6Mode_3500,
                  "wheel1"
                );
                analog7Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { SetLine7(v); },
                  Mixer.AudioSettings.InputMode.OutAnalog7Mode_3500,
                  "wheel1"
                );
                analog8Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { SetLine8(v); },
                  Mixer.AudioSettings.InputMode.OutAnalog8Mode_3500,
                  "wheel1"
                );
                // Slots 1 to 4 hold outputs 5 to 8, so slot n carries output n+4, and the map keys
                // below match the slots.
                ctrlSlot1 = analog5Controller;
                ctrlSlot2 = analog6Controller;
                ctrlSlot3 = analog7Controller;
                ctrlSlot4 = analog8Controller;

                analog5Controller.Description = "ANALOG 5";
                analog6Controller.Description = "ANALOG 6";
                analog7Controller.Description = "ANALOG 7";
                analog8Controller.Description = "ANALOG 8";
            }
            base.Refresh();
            controllers.Clear();
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);
            foreach (IWidgetController o in controllers.Values) o.Initialize();
            // Comes after Initialize so that a Set call made during the model's Refresh reaches
            // controllers that are already set up.
            Mixer.AudioSettings.InputMode.Refresh(this);
        }

        /// <summary>
        /// Casts the int without a range check. For example, choosing 2 on slot 3 calls
        /// SetLine7(2), which stores (OutputMode3500OutAnalog)2 in OutAnalog7Mode_3500.
        /// </summary>
        private void SetLine5(int v)
        {
            Mixer.AudioSettings.InputMode.OutAnalog5Mode_3500 = (OutputMode3500OutAnalog)v;
        }

        private void SetLine6(int v)
        {
            Mixer.AudioSettings.InputMode.OutAnalog6Mode_3500 = (OutputMode3500OutAnalog)v;
        }

        private void SetLine7(int v)
        {
            Mixer.AudioSettings.InputMode.OutAnalog7Mode_3500 = (OutputMode3500OutAnalog)v;
        }

        private void SetLine8(int v)
        {
            Mixer.AudioSettings.InputMode.OutAnalog8Mode_3500 = (OutputMode3500OutAnalog)v;
        }

        /// <summary>
        /// Casts the line-specific enum to int and updates the wheel. It is ignored until Refresh
        /// on page 1 has built the controller.
        /// </summary>
        public void SetOutputModeAnalog5(OutputMode3500OutAnalog5 value)
        {
            if (analog5Controller == null) return;
            analog5Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetOutputModeAnalog6(OutputMode3500OutAnalog6 value)
        {
            if (analog6Controller == null) return;
            analog6Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetOutputModeAnalog7(OutputMode3500OutAnalog7 value)
        {
            if (analog7Controller == null) return;
            analog7Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetOutputModeAnalog8(OutputMode3500OutAnalog8 value)
        {
            if (analog8Controller == null) return;
            analog8Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetOutputModeDigital2(OutputMode3500OutDigital2 value)
        {
            if (digital2Controller == null) return;
            digital2Controller.UpdateEnumValue(false, (int)value);
        }
    }
}
