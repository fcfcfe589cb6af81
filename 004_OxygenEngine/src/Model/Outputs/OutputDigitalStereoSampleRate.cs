/*
 * Stereo digital output with a selectable sample rate, applied through the engine.
 */
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using System.ComponentModel;

namespace OxygenEngine.Model.Outputs
{
    public class OutputDigitalStereoSampleRate : OutputDigitalStereo
    {
        public OutputDigitalStereoSampleRate(string name) : base(name)
        {
        }

        /// <summary>
        /// Starts at the enum's default value until settings or the UI assign one.
        /// </summary>
        private OxygenProtocolHardwareDigitalOutRate sampleRate;

        [DisplayName("Sample rate")]
        [TypeConverter(typeof(EnumDescConverter))]
        public OxygenProtocolHardwareDigitalOutRate SampleRate
        {
            get { return this.sampleRate; }
            set
            {
                // Before the state is loaded, an unchanged rate is still sent, so loading pushes
                // the stored rate. Only an IOxygen3500Engine applies it.
                if (this.sampleRate == value && AbstractEngine.InstanceStateLoaded)
                    return;

                this.sampleRate = value;
                IOxygen3500Engine engine = AbstractEngine.Instance as IOxygen3500Engine;
                if (engine != null)
                    engine.SetDigitalSampleRate(this, value);
            }
        }

        /// <summary>
        /// The rate is copied only from another sample-rate output, and it goes through the setter
        /// so the engine is updated.
        /// </summary>
        public override void CopyFrom(Output settingsOutput)
        {
            base.CopyFrom(settingsOutput);

            OutputDigitalStereoSampleRate other = settingsOutput as OutputDigitalStereoSampleRate;
            if (other != null)
                this.SampleRate = other.SampleRate;
        }
    }
}
