/*
 * Models a Telco source built on the Tel/BT source and marked mono. It owns a
 * TelcoDeviceController created over its TelcoDeviceSettings and subscribes to the controller's
 * ring and hook events. F1Mode and F2Mode hold F1ModesTelco values and copy them into the
 * inherited integer modes. RefreshFButtonStatus handles modes 2 and 3 itself, from the GPI state
 * and the device hook/ring state, and FButtonPress sends mode 3 presses to the device. GPI, ring
 * and hook changes all end in RefreshFButtonsStatus. TelcoDeviceSettings raises EnableChange when
 * any of its three fields changes and on every CopyFrom.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy;
using OxygenProxy.Common;
using OxygenProxy.Models.Interfaces;
using System;
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public class SourceTelco : SourceTelBt
    {
        /// <summary>
        /// Created once in the constructor over DeviceSettings; CopyFrom updates that same settings
        /// object instead of assigning a new one.
        /// </summary>
        private TelcoDeviceController device;

        /// <summary>
        /// Typed backing fields; the setters copy each value into the inherited f1ModeBase or
        /// f2ModeBase integer.
        /// </summary>
        private F1ModesTelco f1Mode = F1ModesTelco.none;
        private F1ModesTelco f2Mode = F1ModesTelco.none;

        public SourceTelco(string name)
            : base(name)
        {
            SubCategory = "TELCO";
            IsMono = true;
            DeviceSettings = new TelcoDeviceSettings();
            device = new TelcoDeviceController(DeviceSettings);
            // Ring and hook events both lead to a full F-button refresh.
            device.TelcoDeviceRingRequest += new TelcoDeviceController.TelcoDeviceStatusDelegate(Device_TelcoDeviceRingRequest);
            device.TelcoDeviceHookRequest += new TelcoDeviceController.TelcoDeviceStatusDelegate(Device_TelcoDeviceHookRequest);
        }

        public override void CopyFrom(Source source)
        {
            base.CopyFrom(source);
            var src = source as SourceTelco;
            if (src == null) return;
            F1Mode = src.F1Mode;
            F2Mode = src.F2Mode;
            // Copying the device settings raises their EnableChange event even when nothing
            // differs.
            DeviceSettings.CopyFrom(src.DeviceSettings);
        }

        public override bool CompareTo(Source source)
        {
            if (!base.CompareTo(source)) return false;
            var src = source as SourceTelco;
            if (src == null) return false;
            if (F1Mode != src.F1Mode) return false;
            if (F2Mode != src.F2Mode) return false;
            if (!DeviceSettings.CompareTo(src.DeviceSettings)) return false;
            return true;
        }

        public override double GainValue
        {
            get => base.GainValue;
            set => base.GainValue = value;
        }

        [DisplayName("F1 mode")]
        [Category("ADV. SETTINGS")]
        [TypeConverter(typeof(EnumDescConverter))]
        public F1ModesTelco F1Mode
        {
            get { return f1Mode; }
            set
            {
                if (f1Mode == value) return;
                f1Mode = value;
                // Keeps the inherited integer in step so that the base button logic and
                // RefreshFButtonStatus see the same mode.
                f1ModeBase = (int)f1Mode;
                RefreshFButtonStatus(1, f1ModeBase);
            }
        }

        [DisplayName("F2 mode")]
        [Category("ADV. SETTINGS")]
        [TypeConverter(typeof(EnumDescConverter))]
        public F1ModesTelco F2Mode
        {
            get { return f2Mode; }
            set
            {
                if (f2Mode == value) return;
                f2Mode = value;
                f2ModeBase = (int)f2Mode;
                RefreshFButtonStatus(2, f2ModeBase);
            }
        }

        [PathAttribute(new string[] { "DEVICE" })]
        public TelcoDeviceSettings DeviceSettings { get; set; }

        /// <summary>
        /// A GPI change refreshes both buttons, because the mode 2 LED depends on GPIInstantStatus.
        /// </summary>
        protected override void GPIStatusChange(bool status)
        {
            RefreshFButtonsStatus();
        }

        void Device_TelcoDeviceRingRequest(bool ringValue)
        {
            RefreshFButtonsStatus();
        }

        void Device_TelcoDeviceHookRequest(bool ringValue)
        {
            RefreshFButtonsStatus();
        }

        protected override void RefreshFButtonStatus(int buttonIndex, int fMode)
        {
            // Mode 2 LED: onstart while the GPI instant status is true, otherwise offstart.
            if (fMode == 2)
                FireFButtonStatusChange(buttonIndex, GPIInstantStatus ? ButtonLedState.onstart : ButtonLedState.offstart, FModesButton.hook);
            else if (fMode == 3 && device != null)
            {
                // Hook takes priority over ring: hooked gives on, ringing but not hooked gives
                // blink, neither gives off.
                if (device.HookInstantValue)
                    FireFButtonStatusChange(buttonIndex, ButtonLedState.on, FModesButton.hook);
                else if (device.RingInstantValue)
                    FireFButtonStatusChange(buttonIndex, ButtonLedState.blink, FModesButton.hook);
                else
                    FireFButtonStatusChange(buttonIndex, ButtonLedState.off, FModesButton.hook);
            }
            else
                base.RefreshFButtonStatus(buttonIndex, fMode);
        }

        protected override void SetEngineEnable(bool enable)
        {
            base.SetEngineEnable(enable);
            IOxygen3500Engine engine;
            // Only when enabling, and only if the engine implements IOxygen3500Engine, is the
            // input switched to telco mode.
            if (enable && (engine = AbstractEngine.Instance as IOxygen3500Engine) != null)
                engine.SetTelcoMode(this, OxygenEngine.Model.Settings.InputModeTelelphone_Telco.telco);
        }

        protected override void FButtonPress(int fMode)
        {
            // A mode 3 press goes to device.Hook, and the base press handling is not called.
            if (fMode == 3)
            {
                if (device != null)
                    device.Hook();
            }
            else
            {
                // A press in gpio mode does nothing here.
                if (fMode == (int)F1ModesTelco.gpio)
                    return;
                base.FButtonPress(fMode);
            }
        }
    }

    /// <summary>
    /// Device settings whose setters raise EnableChange only when a value actually changes.
    /// </summary>
    public class TelcoDeviceSettings
    {
        public delegate void TelcoDeviceEnableDelegate();
        public event TelcoDeviceEnableDelegate EnableChange;

        private bool enable;
        private string deviceIp;
        private TelcoDeviceType deviceType;

        public TelcoDeviceSettings()
        {
            // Default address; DeviceType starts at its enum default and Enable starts false.
            deviceIp = "0.0.0.0";
        }

        public void CopyFrom(TelcoDeviceSettings settings)
        {
            if (settings == null) return;
            enable = settings.Enable;
            deviceIp = settings.DeviceIp;
            deviceType = settings.DeviceType;
            // Raised after copying all three fields, whether or not any of them differed.
            if (EnableChange != null) EnableChange();
        }

        public bool CompareTo(TelcoDeviceSettings settings)
        {
            if (settings == null) return false;
            if (enable != settings.Enable) return false;
            // Addresses are compared as strings, so an address written differently counts as a
            // difference.
            if (deviceIp != settings.DeviceIp) return false;
            if (deviceType != settings.DeviceType) return false;
            return true;
        }

        [DisplayName("Remote control")]
        public bool Enable
        {
            get { return enable; }
            set
            {
                if (enable == value) return;
                enable = value;
                if (EnableChange != null) EnableChange();
            }
        }

        [DisplayName("Device ip")]
        public string DeviceIp
        {
            get { return deviceIp; }
            set
            {
                if (deviceIp == value) return;
                deviceIp = value;
                if (EnableChange != null) EnableChange();
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Device")]
        public TelcoDeviceType DeviceType
        {
            get { return deviceType; }
            set
            {
                if (deviceType == value) return;
                deviceType = value;
                if (EnableChange != null) EnableChange();
            }
        }
    }
}
