/*
 * A mixer output: it plays the bus (or bus-like entity) selected for it, unless a talkback override
 * input is set, which then wins. Its gain is applied  through the engine and shown by the output pages, or
 * through the bus entity named as its GainEntity when it has one. Settings are copied, compared and cloned by value; the
 * selected bus is kept by guid so saved settings can be resolved against the running mixer.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Display;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy;
using OxygenProxy.Models.Interfaces;
using System;
using System.ComponentModel;
using System.Linq;

namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// Only the guids of the selected bus and minus source are stored. The live references,
    /// GainEntity and engine flags are JsonIgnore and must be resolved against the running mixer.
    /// </summary>
    [JsonConverter(typeof(JsonDeserializerHelper))]
    public class Output : AbstractMixerEntity, ICustomNameEntity
    {
        #region members

        /// <summary>
        /// Copied as-is by Clone. CompareTo does not look at them.
        /// </summary>
        protected int id;
        protected int handle;
        /// <summary>
        /// Only a non-null SelectedBus overwrites this, so clearing the bus leaves the previous
        /// guid in place.
        /// </summary>
        protected string selectedBus_guid = string.Empty;

        /// <summary>
        /// ApplyInput sends overrideInput when it is set, and selectedBus otherwise.
        /// </summary>
        private IBusInputEntity selectedBus;
        private IBusInputEntity overrideInput;
        private string customName = string.Empty;
        /// <summary>
        /// Resolved from selectedSourceMinus_guid against the engine's available sources; null when
        /// not found.
        /// </summary>
        private Source sourceMinus;
        private string selectedSourceMinus_guid = string.Empty;

        #endregion

        #region constructors

        public Output(string name)
        {
            this.name = name;
            this.guid = name;
            // Gain in dB from -80 to +19 in steps of 1. It holds a saved value and an instant
            // value that are set separately.
            this.Gain = new RangeValue() { MinValue = -80, MaxValue = 19, Step = 1 };
        }

        #endregion

        #region properties

        [Browsable(false)]
        public int ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        [Browsable(false)]
        public int Handle
        {
            get { return this.handle; }
            set { this.handle = value; }
        }

        [Browsable(false)]
        public string SubCategory { get; set; } = string.Empty;

        [Browsable(false)]
        [JsonIgnore]
        public MainMenuImage PreferredIcon { get; set; }

        [Browsable(false)]
        [JsonIgnore]
        public bool DigitalOutput { get; set; }

        [Browsable(false)]
        [JsonIgnore]
        public bool UsbOutput { get; set; }

        /// <summary>
        /// Enabled by the input/output modes; the 3000+ engine connects or removes the output
        /// </summary>
        [Browsable(false)]
        [JsonIgnore]
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // An unchanged value is ignored, so the engine is not told twice. Only an
                // IOxygen3500Engine is told; with other engines just the flag changes.
                if (this.enabled == value)
                    return;

                base.Enabled = value;

                IOxygen3500Engine engine = AbstractEngine.Instance as IOxygen3500Engine;
                if (engine != null)
                    engine.SetEntityEnabled(this, value);
            }
        }

        [DisplayName("Custom name")]
        public string CustomName
        {
            get { return this.customName; }
            set
            {
                // Null is stored as an empty string, so DisplayName falls back to Name. A change
                // re-notifies DisplayName and pushes the name to every surface.
                if (this.customName == value)
                    return;

                this.customName = value ?? string.Empty;
                NotifyPropertyChanged("DisplayName");
                SurfaceManager.Instance.InvokeMethod("SetCustomName", this);
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(this.customName) ? this.Name : this.customName; }
        }

        /// <summary>
        /// Bus feeding this output
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public IBusInputEntity SelectedBus
        {
            get { return this.selectedBus; }
            set
            {
                // The same bus is skipped only once the engine state is loaded. While loading,
                // reassigning the same bus still calls ApplyInput so the engine gets the routing.
                if (this.selectedBus == value && AbstractEngine.InstanceStateLoaded)
                    return;

                this.selectedBus = value;
                if (value != null)
                    this.selectedBus_guid = value.Guid;

                this.ApplyInput();
            }
        }

        [Browsable(false)]
        public virtual string SelectedBus_guid
        {
            get { return this.selectedBus_guid; }
            set { this.selectedBus_guid = value ?? string.Empty; }
        }

        /// <summary>
        /// Direct out bus, when the output is fed by one
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public BusSingleSelectionDirectOut BusDirectOut
        {
            // Null unless the selected bus is a direct-out bus.
            get { return this.selectedBus as BusSingleSelectionDirectOut; }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string SelectedSourceDirectOut_guid
        {
            // Forwards to the direct-out bus. Without one, the getter gives an empty string and
            // the setter drops the value.
            get { return this.BusDirectOut != null ? this.BusDirectOut.SelectedSource_guid : string.Empty; }
            set
            {
                if (this.BusDirectOut != null)
                    this.BusDirectOut.SelectedSource_guid = value;
            }
        }

        /// <summary>
        /// Source left out of the mix sent to this output
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public Source SourceMinus
        {
            get { return this.sourceMinus; }
        }

        [Browsable(false)]
        public string SelectedSourceMinus_guid
        {
            get { return this.selectedSourceMinus_guid; }
            set
            {
                // The guid is kept even when no source matches, for example before an engine
                // exists. Only a change of the resolved source re-sends the current input through
                // ApplyInput. An unknown guid therefore leaves sourceMinus null and stays saved.
                this.selectedSourceMinus_guid = value ?? string.Empty;
                Source s = null;
                if (AbstractEngine.Instance != null && !string.IsNullOrEmpty(value))
                    s = AbstractEngine.Instance.AvailableSources.FirstOrDefault(x => x.Guid == value);
                if (s == this.sourceMinus)
                    return;

                this.sourceMinus = s;
                this.ApplyInput();
            }
        }

        [Browsable(false)]
        public StTalkBackMode TbMode { get; set; }

        [Browsable(false)]
        public OutputTBModeValue TbSignal { get; set; }

        /// <summary>
        /// Bus whose gain drives this output, if any
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public IBusInputEntity GainEntity { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public System.Collections.Generic.List<Output> AvailableOutputs { get; set; }

        [Browsable(false)]
        public RangeValue Gain { get; set; }

        [JsonIgnore]
        [DisplayName("Gain (dB)")]
        public virtual double GainValue
        {
            get
            {
                // With a GainEntity, reads and writes go to that bus and Gain.SavedValue is left
                // untouched.
                if (this.GainEntity != null)
                    return this.GainEntity.GainValue;
                return this.Gain != null ? this.Gain.SavedValue : 0;
            }
            set
            {
                if (this.GainEntity != null)
                {
                    this.GainEntity.GainValue = value;
                    return;
                }

                // An equal value is dropped only after the state is loaded and while
                // Gain.InstantSet is false. During loading, or while InstantSet is true, the same
                // level is still sent to the engine.
                if (this.Gain == null || (!this.Gain.InstantSet && this.Gain.SavedValue == value && AbstractEngine.InstanceStateLoaded))
                    return;

                this.Gain.SavedValue = value;
                // The saved value goes to the engine and then to the surfaces as a confirmed gain.
                if (AbstractEngine.Instance != null)
                    AbstractEngine.Instance.SetOutputGain(this, value, false);
                SurfaceManager.Instance.InvokeMethod("SetOutputConfigGainConfirmed", this, value);
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public virtual double GainInstantValue
        {
            get { return this.Gain != null ? this.Gain.InstantValue : 0; }
            set
            {
                // Unlike GainValue, this bypasses GainEntity and always works on Gain. The value
                // is skipped only when InstantSet is true and it equals the stored instant value.
                if (this.Gain == null || (this.Gain.InstantSet && this.Gain.InstantValue == value))
                    return;

                this.Gain.InstantValue = value;
                if (AbstractEngine.Instance != null)
                    AbstractEngine.Instance.SetOutputGain(this, value, false);
                SurfaceManager.Instance.InvokeMethod("SetOutputConfigGainInstant", this, value);
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Play the given input instead of the selected bus (null restores the selected bus)
        /// </summary>
        public void SetOverrideInput(IBusInputEntity input)
        {
            // Repeating the current override does nothing. Passing null falls back to the selected
            // bus in ApplyInput.
            if (this.overrideInput == input)
                return;

            this.overrideInput = input;
            this.ApplyInput();
        }

        private void ApplyInput()
        {
            // Nothing is sent when both inputs are null or no engine is running, so clearing them
            // does not remove the engine routing.
            IBusInputEntity input = this.overrideInput ?? this.selectedBus;
            if (input != null && AbstractEngine.Instance != null)
                AbstractEngine.Instance.SetBusOutput(input, this);
        }

        /// <summary>
        /// Lets the UI re-read Name and SubCategory after they change elsewhere, since neither
        /// raises its own notification here.
        /// </summary>
        public void ForceNameAndSubCategoryNotifyPropertyChanged()
        {
            NotifyPropertyChanged("Name");
            NotifyPropertyChanged("SubCategory");
        }

        /// <summary>
        /// Pushes only the custom name, and only to the given surface.
        /// </summary>
        public virtual void Refresh(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetCustomName", this);
        }

        /// <summary>
        /// Values go through the setters, so surfaces and the engine are updated. The gain is taken
        /// only when no GainEntity is set. An empty minus guid keeps the current one. The selected
        /// bus guid is not copied here.
        /// </summary>
        public virtual void CopyFrom(Output settingsOutput)
        {
            if (settingsOutput == null)
                return;

            this.CustomName = settingsOutput.CustomName;
            this.TbMode = settingsOutput.TbMode;
            this.TbSignal = settingsOutput.TbSignal;
            if (this.GainEntity == null && settingsOutput.Gain != null)
                this.GainValue = settingsOutput.Gain.SavedValue;
            if (!string.IsNullOrEmpty(settingsOutput.SelectedSourceMinus_guid))
                this.SelectedSourceMinus_guid = settingsOutput.SelectedSourceMinus_guid;
        }

        /// <summary>
        /// ID, Handle, SubCategory, GainEntity and the override input are not compared. Gains count
        /// only when both sides have a Gain object.
        /// </summary>
        public virtual bool CompareTo(Output output)
        {
            if (output == null)
                return false;
            if (this.Name != output.Name || this.Guid != output.Guid)
                return false;
            if (this.CustomName != output.CustomName)
                return false;
            if (this.SelectedBus_guid != output.SelectedBus_guid)
                return false;
            if (this.TbMode != output.TbMode || this.TbSignal != output.TbSignal)
                return false;
            if (this.SelectedSourceMinus_guid != output.SelectedSourceMinus_guid)
                return false;
            if (this.Gain != null && output.Gain != null && this.Gain.SavedValue != output.Gain.SavedValue)
                return false;
            return true;
        }

        /// <summary>
        /// Needs a constructor taking just the name, which every subclass shown has. Identity and
        /// selected bus guid are set directly. Gain is cloned before CopyFrom, so its gain setter
        /// sees the same saved value. GainEntity, the live bus and the override input are not
        /// carried over.
        /// </summary>
        public virtual Output Clone()
        {
            Output clone = (Output)Activator.CreateInstance(this.GetType(), this.name);
            clone.guid = this.guid;
            clone.id = this.id;
            clone.handle = this.handle;
            clone.selectedBus_guid = this.selectedBus_guid;
            clone.SubCategory = this.SubCategory;
            if (this.Gain != null)
                clone.Gain = this.Gain.Clone();
            clone.CopyFrom(this);

            return clone;
        }

        #endregion
    }
}
