using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;
using System;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class InputModePage3500AudioBoard1 : AbstractChannelsStatusPage, IInputMode3500ConfigSurfaceBoard1
    {
        /// <summary>
        /// Decides which group Refresh builds; values other than 1 and 2 build none.
        /// </summary>
        int pageIdx;

        WheelWidgetController line1Controller;
        WheelWidgetController line2Controller;
        WheelWidgetController line3Controller;
        WheelWidgetController line4Controller;

        /// <summary>
        /// Built only on page 2. On page 1 these stay null and their SetInputMode methods return at
        /// once, just as the line controllers do on page 2.
        /// </summary>
        WheelWidgetController usb1Controller;
        WheelWidgetController telco1Controller;


        public InputModePage3500AudioBoard1(int pageIdx)
        {
            this.pageIdx = pageIdx;
        }

        public override void Refresh()
        {
            // Resetting all four slots matters on page 2, which fills only slots 1 and 2; slots 3
            // and 4 stay null and are left out of the registered set.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            if (pageIdx == 1)
            {
                // The wheel reports the chosen entry as a number and SetLine1 casts it to
                // InputMode3500Line1; the other wheels follow the same pattern with their own
                // enums.
                line1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine1((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Line1Mode_3500, "wheel1");

                line2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine2((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Line2Mode_3500, "wheel1");

                line3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine3((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Line3Mode_3500, "wheel1");


                line4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine4((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Line4Mode_3500, "wheel1");

                ctrlSlot1 = line1Controller;
                ctrlSlot2 = line2Controller;
                ctrlSlot3 = line3Controller;
                ctrlSlot4 = line4Controller;

                line1Controller.Description = "LINE 1";
                line2Controller.Description = "LINE 2";
                line3Controller.Description = "LINE 3";
                line4Controller.Description = "LINE 4 / BT 1";
            }

            if (pageIdx == 2)
            {
                usb1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetUsb1((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Usb1Mode_3500, "wheel1");

                telco1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetTel1((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Tel1Mode_3500, "wheel1");

                ctrlSlot1 = usb1Controller;
                ctrlSlot2 = telco1Controller;

                usb1Controller.Description = "USB 1 / DIGITAL 1";
                telco1Controller.Description = "TEL 1 / TELCO 1";
            }

            base.Refresh();

            controllers.Clear();

            // Registration is by slot number, so page 2 ends with two controllers keyed 1 and 2.
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

            foreach (IWidgetController controller in controllers.Values)
            {
                controller.Initialize();
            }

            // Runs last, so any call back into the interface methods reaches controllers that are
            // already initialised.
            Mixer.AudioSettings.InputMode.Refresh(this);
        }

        void SetLine1(int v)
        {
            Mixer.AudioSettings.InputMode.Line1Mode_3500 = (InputMode3500Line1)v;
        }

        void SetLine2(int v)
        {
            Mixer.AudioSettings.InputMode.Line2Mode_3500 = (InputMode3500Line2)v;
        }

        void SetLine3(int v)
        {
            Mixer.AudioSettings.InputMode.Line3Mode_3500 = (InputMode3500Line3)v;
        }

        void SetLine4(int v)
        {
            Mixer.AudioSettings.InputMode.Line4Mode_3500 = (InputMode3500Line4)v;
        }

        void SetUsb1(int v)
        {
            Mixer.AudioSettings.InputMode.Usb1Mode_3500 = (InputMode3500Usb1)v;
        }
        void SetTel1(int v)
        {
            Mixer.AudioSettings.InputMode.Tel1Mode_3500 = (InputMode3500Tel1)v;
        }


        public void SetInputModeLine1(InputMode3500Line1 value)
        {
            if (line1Controller == null) return;

            line1Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine2(InputMode3500Line2 value)
        {
            if (line2Controller == null) return;

            line2Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine3(InputMode3500Line3 value)
        {
            if (line3Controller == null) return;

            line3Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine4(InputMode3500Line4 value)
        {
            if (line4Controller == null) return;

            line4Controller.UpdateEnumValue(false, (int)value);
        }

        /// <summary>
        /// Moves the USB 1 wheel to the given mode; returns without effect on page 1.
        /// </summary>
        public void SetInputModeUsb1(InputMode3500Usb1 value)
        {
            if (usb1Controller == null) return;

            usb1Controller.UpdateEnumValue(false, (int)value);
        }

        /// <summary>
        /// Moves the TEL 1 wheel to the given mode; returns without effect on page 1.
        /// </summary>
        public void SetInputModeTel1(InputMode3500Tel1 value)
        {
            if (telco1Controller == null) return;

            telco1Controller.UpdateEnumValue(false, (int)value);
        }
    }
}
