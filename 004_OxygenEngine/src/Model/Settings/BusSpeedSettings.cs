/*
 * Holds the bus polling mode and a delay restricted to a range, and pushes both to the engine
 * through SetBusSpeed whenever either changes. Each setter and CopyFrom calls SendPollingCommand.
 * That method does nothing when there is no engine instance, during deserialization, or when the
 * engine is not an IOxygen3000Engine. Delay itself is not serialized; DelayValue carries its
 * SavedValue, and DelayConverter exposes the range to the editor.
 */
using System.Text.Json.Serialization;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy;
using OxygenProxy.Attributes;
using OxygenProxy.Common;
using OxygenUpdater;
using System.ComponentModel;
using static OxygenUpdater.Product;

namespace OxygenEngine.Model.Settings
{
    public class BusSpeedSettings : AbstractMixerEntity
    {
        BusSpeedPollingMode pollingMode = BusSpeedPollingMode.@locked;
        public BusSpeedSettings()
        {
            // Delay runs from 50 to 500 in steps of 50, which gives ten settings, and it starts at
            // 50.
            Delay = new RangeValue()
            {
                MinValue = 50,
                MaxValue = 500,
                SavedValue = 50,              
                Step = 50,
            };
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Polling mode")]
        [OxygenIgnore(BR32)]
        [OxygenIgnore(BRX32)]
        [OxygenIgnore(MINI32)]
        public BusSpeedPollingMode PollingMode { 
            get { return this.pollingMode; }
            set
            {                                          
                // Until InstanceStateLoaded is true, even an unchanged value still reaches
                // SendPollingCommand; after that, repeated equal values are ignored.
                if (value == this.pollingMode && AbstractEngine.InstanceStateLoaded)
                    return;
                this.pollingMode = value;
                SendPollingCommand();
            }
        }

        [JsonIgnore]
        [WcfIgnore]
        public RangeValue Delay { get; set; }

        [TypeConverter(typeof(DelayConverter))]
        [DisplayName("Delay")]
        [OxygenIgnore(BR32)]
        [OxygenIgnore(BRX32)]
        [OxygenIgnore(MINI32)]
        public double DelayValue
        {
            get { return this.Delay.SavedValue; }
            set
            {
                // The same rule as PollingMode applies: equal values are skipped only once
                // InstanceStateLoaded is true.
                if (value == this.Delay.SavedValue && AbstractEngine.InstanceStateLoaded)
                    return;
                this.Delay.SavedValue = value;
                SendPollingCommand();
            }
        }

        public void CopyFrom(BusSpeedSettings settings)
        {
            if (settings == null) return;
            // Writes the field and SavedValue directly, bypassing the setters, so the engine
            // receives one command with both new values instead of one per setter.
            this.pollingMode = settings.PollingMode;
            this.Delay.SavedValue = settings.DelayValue;
            SendPollingCommand();
        }

        public virtual bool CompareTo(BusSpeedSettings settings)
        {
            // Compares only the mode and the saved delay; the range limits and step are ignored.
            if (settings == null) return false;
            else if (this.pollingMode != settings.PollingMode) return false;
            else if (this.Delay.SavedValue != settings.DelayValue) return false;
            else return true;
        }

        void SendPollingCommand()
        {
            if (AbstractEngine.Instance == null) return;
            if (AbstractEngine.Deserializing) return;
            var oxyEng = AbstractEngine.Instance as IOxygen3000Engine;
            if (oxyEng == null) return;
            // Sends the current mode and saved delay together, so every call restates both
            // settings.
            oxyEng.SetBusSpeed(this.pollingMode, DelayValue);
        }
    }
}
