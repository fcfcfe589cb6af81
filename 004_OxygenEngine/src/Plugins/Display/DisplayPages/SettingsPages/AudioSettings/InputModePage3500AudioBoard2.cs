using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;
using System;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class InputModePage3500AudioBoard2 : AbstractChannelsStatusPage, IInputMode3500ConfigSurfaceBoard2
    {
        /// <summary>
        /// Fixed per instance; only 1 and 2 build controllers, so any other value leaves the page
        /// with no registered controls.
        /// </summary>
        int pageIdx;

        WheelWidgetController line5Controller;
        WheelWidgetController line6Controller;
        WheelWidgetController line7Controller;
        WheelWidgetController line8Controller;

        /// <summary>
        /// Set only when the page index is 2; otherwise they remain null and their SetInputMode
        /// methods return without doing anything.
        /// </summary>
        WheelWidgetController usb3Controller;
        WheelWidgetController telco2Controller;


        public InputModePage3500AudioBoard2(int pageIdx)
        {
            this.pageIdx = pageIdx;
        }

        public override void Refresh()
        {
            // Slots 3 and 4 are never filled on page 2, so clearing them here keeps them out of
            // the registration below.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;
            
            if (pageIdx == 1)
            {
                line5Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine5((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Line5Mode_3500, "wheel1");

                line6Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine6((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Line6Mode_3500, "wheel1");

                line7Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine7((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Line7Mode_3500, "wheel1");

                line8Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine8((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Line8Mode_3500, "wheel1");

                ctrlSlot1 = line5Controller;
                ctrlSlot2 = line6Controller;
                ctrlSlot3 = line7Controller;
                ctrlSlot4 = line8Controller;

                line5Controller.Description = "LINE 5";
                line6Controller.Description = "LINE 6";
                line7Controller.Description = "LINE 7";
                line8Controller.Description = "LINE 8 / BT 2";
            }

            if (pageIdx == 2)
            {
                // The USB wheel is seeded from Usb3Mode_3500 and writes through SetUsb2, which
                // stores into that same Usb3Mode_3500 setting.
                usb3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetUsb2((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Usb3Mode_3500, "wheel1");

                telco2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetTel2((int)v);
                }, (Enum)Mixer.AudioSettings.InputMode.Tel2Mode_3500, "wheel1");

                ctrlSlot1 = usb3Controller;
                ctrlSlot2 = telco2Controller;

                usb3Controller.Description = "USB 3 / DIGITAL 2";
                telco2Controller.Description = "TEL 2 / TELCO 2";
            }

            base.Refresh();

            controllers.Clear();

            // Each non-null slot is added under its number: page 1 gives keys 1 to 4, page 2 gives
            // keys 1 and 2.
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

            foreach (IWidgetController controller in controllers.Values)
            {
                controller.Initialize();
            }

            // Called after Initialize, so any call back into the interface methods finds the
            // controllers ready.
            Mixer.AudioSettings.InputMode.Refresh(this);
        }

        void SetLine5(int v)
        {
            Mixer.AudioSettings.InputMode.Line5Mode_3500 = (InputMode3500Line5)v;
        }

        void SetLine6(int v)
        {
            Mixer.AudioSettings.InputMode.Line6Mode_3500 = (InputMode3500Line6)v;
        }
        void SetLine7(int v)
        {
            Mixer.AudioSettings.InputMode.Line7Mode_3500 = (InputMode3500Line7)v;
        }

        void SetLine8(int v)
        {
            Mixer.AudioSettings.InputMode.Line8Mode_3500 = (InputMode3500Line8)v;
        }

        /// <summary>
        /// Casts the wheel index to InputMode3500Usb3 and stores it in Usb3Mode_3500.
        /// </summary>
        void SetUsb2(int v)
        {
            Mixer.AudioSettings.InputMode.Usb3Mode_3500 = (InputMode3500Usb3)v;
        }
        void SetTel2(int v)
        {
            Mixer.AudioSettings.InputMode.Tel2Mode_3500 = (InputMode3500Tel2)v;
        }

        public void SetInputModeLine5(InputMode3500Line5 value)
        {
            if (line5Controller == null) return;

            line5Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine6(InputMode3500Line6 value)
        {
            if (line6Controller == null) return;

            line6Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine7(InputMode3500Line7 value)
        {
            if (line7Controller == null) return;

            line7Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine8(InputMode3500Line8 value)
        {
            if (line8Controller == null) return;

            line8Controller.UpdateEnumValue(false, (int)value);
        }

        /// <summary>
        /// Moves the USB 3 wheel to the given mode; has no effect on page 1.
        /// </summary>
        public void SetInputModeUsb2(InputMode3500Usb3 value)
        {
            if (usb3Controller == null) return;

            usb3Controller.UpdateEnumValue(false, (int)value);
        }

        /// <summary>
        /// Moves the TEL 2 wheel to the given mode; has no effect on page 1.
        /// </summary>
        public void SetInputModeTel2(InputMode3500Tel2 value)
        {
            if (telco2Controller == null) return;

            telco2Controller.UpdateEnumValue(false, (int)value);
        }
    }
}
