/*
 * Shows Dante channel-pair mode settings as four selection wheels per page and keeps them in step
 * with Mixer.AudioSettings.InputMode. The page index given to the constructor picks one of four
 * groups: inputs 1-8, inputs 9-16, outputs 1-8 or outputs 9-16, with one wheel per channel pair.
 * Refresh builds that group's controllers, places them in slots 1-4, rebuilds the controllers map,
 * initializes every controller and then hands the page to the model's Refresh. Turning a wheel
 * writes the chosen value into the model through a lambda, while the public Set methods carry
 * model values back into the matching wheel.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class InputModePage3500Dante : AbstractChannelsStatusPage, IInputMode3500ConfigSurfaceDante
    {
        /// <summary>
        /// Fixed at construction. Values 1 to 4 choose the group of wheels Refresh builds; any
        /// other value leaves every slot null, so the page gets no controllers.
        /// </summary>
        private int pageIdx;
        /// <summary>
        /// One controller per input channel pair, named after the pair's first channel. Only the
        /// four that belong to this page's group are ever assigned, and the rest stay null.
        /// </summary>
        private WheelWidgetController danteIn1Controller;
        private WheelWidgetController danteIn3Controller;
        private WheelWidgetController danteIn5Controller;
        private WheelWidgetController danteIn7Controller;
        private WheelWidgetController danteIn9Controller;
        private WheelWidgetController danteIn11Controller;
        private WheelWidgetController danteIn13Controller;
        private WheelWidgetController danteIn15Controller;
        /// <summary>
        /// Output counterparts of the input controllers, used by pages 3 and 4 and built with the
        /// same per-pair enum types as the inputs.
        /// </summary>
        private WheelWidgetController danteOut1Controller;
        private WheelWidgetController danteOut3Controller;
        private WheelWidgetController danteOut5Controller;
        private WheelWidgetController danteOut7Controller;
        private WheelWidgetController danteOut9Controller;
        private WheelWidgetController danteOut11Controller;
        private WheelWidgetController danteOut13Controller;
        private WheelWidgetController danteOut15Controller;

        /// <summary>
        /// Only stores the index; no controller exists until Refresh runs.
        /// </summary>
        public InputModePage3500Dante(int pageIdx)
        {
            this.pageIdx = pageIdx;
        }

        /// <summary>
        /// Rebuilds the page from scratch on each call. New controller instances replace those in
        /// the fields, and the map is cleared and refilled, so calling it again also drops the
        /// previous controllers from the map.
        /// </summary>
        public override void Refresh()
        {
            // Cleared first so that an index matching no branch below reaches the map with no
            // controllers left over from before.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            // Page 1 covers Dante inputs 1-8. Wheels wheel1 to wheel4 hold pairs 1-2, 3-4, 5-6 and
            // 7-8 and sit in slots 1 to 4 in the same order.
            if (pageIdx == 1)
            {
                // The lambda reads Mixer.AudioSettings.InputMode each time it runs and casts the
                // wheel's int to the pair's enum. An int cast to an enum is not range checked, so
                // a value outside the enum's members is stored as it is. The property passed after
                // the lambda is read once, when Refresh runs.
                danteIn1Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteIn1_2Mode_3500 = (InputMode3500Dante1_2)v; },
                  Mixer.AudioSettings.InputMode.DanteIn1_2Mode_3500,
                  "wheel1"
                );
                danteIn3Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteIn3_4Mode_3500 = (InputMode3500Dante3_4)v; },
                  Mixer.AudioSettings.InputMode.DanteIn3_4Mode_3500,
                  "wheel2"
                );
                danteIn5Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteIn5_6Mode_3500 = (InputMode3500Dante5_6)v; },
                  Mixer.AudioSettings.InputMode.DanteIn5_6Mode_3500,
                  "wheel3"
                );
                danteIn7Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteIn7_8Mode_3500 = (InputMode3500Dante7_8)v; },
                  Mixer.AudioSettings.InputMode.DanteIn7_8Mode_3500,
                  "wheel4"
                );
                // Slot number and wheel name match (slot 1 with "wheel1" and so on), and the map
                // built after base.Refresh uses the same numbers as keys.
                ctrlSlot1 = danteIn1Controller;
                ctrlSlot2 = danteIn3Controller;
                ctrlSlot3 = danteIn5Controller;
                ctrlSlot4 = danteIn7Controller;

                // Labels shown with each wheel. They are set after the controllers are created and
                // before Initialize is called on them further down.
                danteIn1Controller.Description = "DANTE 1-2 MODE";
                danteIn3Controller.Description = "DANTE 3-4 MODE";
                danteIn5Controller.Description = "DANTE 5-6 MODE";
                danteIn7Controller.Description = "DANTE 7-8 MODE";
            }

            else if (pageIdx == 2)
            {
                // Page 2 repeats the page 1 layout for inputs 9-16. For example, slot 2 and
                // "wheel2" hold pair 11-12, and a choice made there is cast to
                // InputMode3500Dante11_12 and stored in DanteIn11_12Mode_3500.
                danteIn9Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteIn9_10Mode_3500 = (InputMode3500Dante9_10)v; },
                  Mixer.AudioSettings.InputMode.DanteIn9_10Mode_3500,
                  "wheel1"
                );
                danteIn11Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteIn11_12Mode_3500 = (InputMode3500Dante11_12)v; },
                  Mixer.AudioSettings.InputMode.DanteIn11_12Mode_3500,
                  "wheel2"
                );
                danteIn13Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteIn13_14Mode_3500 = (InputMode3500Dante13_14)v; },
                  Mixer.AudioSettings.InputMode.DanteIn13_14Mode_3500,
                  "wheel3"
                );
                danteIn15Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteIn15_16Mode_3500 = (InputMode3500Dante15_16)v; },
                  Mixer.AudioSettings.InputMode.DanteIn15_16Mode_3500,
                  "wheel4"
                );
                ctrlSlot1 = danteIn9Controller;
                ctrlSlot2 = danteIn11Controller;
                ctrlSlot3 = danteIn13Controller;
                ctrlSlot4 = danteIn15Controller;

                danteIn9Controller.Description = "DANTE 9-10 MODE";
                danteIn11Controller.Description = "DANTE 11-12 MODE";
                danteIn13Controller.Description = "DANTE 13-14 MODE";
                danteIn15Controller.Description = "DANTE 15-16 MODE";
            }

            else if (pageIdx == 3)
            {
                // Page 3 covers Dante outputs 1-8 with the same enum types and labels as page 1,
                // but its lambdas write the DanteOut properties.
                danteOut1Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteOut1_2Mode_3500 = (InputMode3500Dante1_2)v; },
                  Mixer.AudioSettings.InputMode.DanteOut1_2Mode_3500,
                  "wheel1"
                );
                danteOut3Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteOut3_4Mode_3500 = (InputMode3500Dante3_4)v; },
                  Mixer.AudioSettings.InputMode.DanteOut3_4Mode_3500,
                  "wheel2"
                );
                danteOut5Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteOut5_6Mode_3500 = (InputMode3500Dante5_6)v; },
                  Mixer.AudioSettings.InputMode.DanteOut5_6Mode_3500,
                  "wheel3"
                );
                danteOut7Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteOut7_8Mode_3500 = (InputMode3500Dante7_8)v; },
                  Mixer.AudioSettings.InputMode.DanteOut7_8Mode_3500,
                  "wheel4"
                );
                ctrlSlot1 = danteOut1Controller;
                ctrlSlot2 = danteOut3Controller;
                ctrlSlot3 = danteOut5Controller;
                ctrlSlot4 = danteOut7Controller;

                danteOut1Controller.Description = "DANTE 1-2 MODE";
                danteOut3Controller.Description = "DANTE 3-4 MODE";
                danteOut5Controller.Description = "DANTE 5-6 MODE";
                danteOut7Controller.Description = "DANTE 7-8 MODE";
            }

            else if (pageIdx == 4)
            {
                // Page 4 covers outputs 9-16 and mirrors page 2 with the DanteOut properties.
                danteOut9Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteOut9_10Mode_3500 = (InputMode3500Dante9_10)v; },
                  Mixer.AudioSettings.InputMode.DanteOut9_10Mode_3500,
                  "wheel1"
                );
                danteOut11Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteOut11_12Mode_3500 = (InputMode3500Dante11_12)v; },
                  Mixer.AudioSettings.InputMode.DanteOut11_12Mode_3500,
                  "wheel2"
                );
                danteOut13Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteOut13_14Mode_3500 = (InputMode3500Dante13_14)v; },
                  Mixer.AudioSettings.InputMode.DanteOut13_14Mode_3500,
                  "wheel3"
                );
                danteOut15Controller = new WheelWidgetController(DisplayObserver,
                  WheelWidgetMode.singleSelection,
                  v => { Mixer.AudioSettings.InputMode.DanteOut15_16Mode_3500 = (InputMode3500Dante15_16)v; },
                  Mixer.AudioSettings.InputMode.DanteOut15_16Mode_3500,
                  "wheel4"
                );
                ctrlSlot1 = danteOut9Controller;
                ctrlSlot2 = danteOut11Controller;
                ctrlSlot3 = danteOut13Controller;
                ctrlSlot4 = danteOut15Controller;

                danteOut9Controller.Description = "DANTE 9-10 MODE";
                danteOut11Controller.Description = "DANTE 11-12 MODE";
                danteOut13Controller.Description = "DANTE 13-14 MODE";
                danteOut15Controller.Description = "DANTE 15-16 MODE";
            }
            base.Refresh();
            // Cleared before refilling so each call leaves only the slots set by this call in the
            // map. Null slots are skipped, so an unknown index yields an empty map.
            controllers.Clear();
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);
            // Initialization runs only after the map holds every controller of this page.
            foreach (IWidgetController o in controllers.Values) o.Initialize();
            // Runs last and passes the page itself, as the Dante surface interface, to the model.
            // Any Set call that arrives from there finds the controllers already built and
            // initialized.
            Mixer.AudioSettings.InputMode.Refresh(this);
        }
        /// <summary>
        /// Model-to-display path for pair 1-2: the enum is cast to its int and handed to the wheel
        /// with UpdateEnumValue. The null check makes the call do nothing before the first Refresh
        /// and on pages that never build this controller, such as pages 2 to 4.
        /// </summary>
        public void SetInputModeDanteIn1(InputMode3500Dante1_2 value)
        {
            if (danteIn1Controller == null) return;
            danteIn1Controller.UpdateEnumValue(false, (int)value);
        }
        /// <summary>
        /// Same pattern as SetInputModeDanteIn1. Each Set method touches only its own controller,
        /// so a call aimed at another page's pair returns at the null check.
        /// </summary>
        public void SetInputModeDanteIn3(InputMode3500Dante3_4 value)
        {
            if (danteIn3Controller == null) return;
            danteIn3Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteIn5(InputMode3500Dante5_6 value)
        {
            if (danteIn5Controller == null) return;
            danteIn5Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteIn7(InputMode3500Dante7_8 value)
        {
            if (danteIn7Controller == null) return;
            danteIn7Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteIn9(InputMode3500Dante9_10 value)
        {
            if (danteIn9Controller == null) return;
            danteIn9Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteIn11(InputMode3500Dante11_12 value)
        {
            if (danteIn11Controller == null) return;
            danteIn11Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteIn13(InputMode3500Dante13_14 value)
        {
            if (danteIn13Controller == null) return;
            danteIn13Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteIn15(InputMode3500Dante15_16 value)
        {
            if (danteIn15Controller == null) return;
            danteIn15Controller.UpdateEnumValue(false, (int)value);
        }
        /// <summary>
        /// Output side of the same pattern. These controllers exist only on pages 3 and 4, so on
        /// input pages these calls return without effect.
        /// </summary>
        public void SetInputModeDanteOut1(InputMode3500Dante1_2 value)
        {
            if (danteOut1Controller == null) return;
            danteOut1Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteOut3(InputMode3500Dante3_4 value)
        {
            if (danteOut3Controller == null) return;
            danteOut3Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteOut5(InputMode3500Dante5_6 value)
        {
            if (danteOut5Controller == null) return;
            danteOut5Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteOut7(InputMode3500Dante7_8 value)
        {
            if (danteOut7Controller == null) return;
            danteOut7Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteOut9(InputMode3500Dante9_10 value)
        {
            if (danteOut9Controller == null) return;
            danteOut9Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteOut11(InputMode3500Dante11_12 value)
        {
            if (danteOut11Controller == null) return;
            danteOut11Controller.UpdateEnumValue(false, (int)value);
        }
        public void SetInputModeDanteOut13(InputMode3500Dante13_14 value)
        {
            if (danteOut13Controller == null) return;
            danteOut13Controller.UpdateEnumValue(false, (int)value);
        }
        /// <summary>
        /// Last output pair, built only on page 4; before that page's Refresh it returns at the
        /// null check.
        /// </summary>
        public void SetInputModeDanteOut15(InputMode3500Dante15_16 value)
        {
            if (danteOut15Controller == null) return;
            danteOut15Controller.UpdateEnumValue(false, (int)value);
        }
    }
}
