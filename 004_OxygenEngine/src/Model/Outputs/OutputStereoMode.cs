/*
 * An output with a stereo mode setting that defaults to stereo and is copied, compared and cloned
 * along with the base output's settings. Changing the mode re-applies the output's current gain
 * through the engine.
 */
using GalvoRo;
using OxygenEngine.Plugins;
using OxygenProxy.Logger;
using System;
using System.ComponentModel;

namespace OxygenEngine.Model.Outputs
{
    public class OutputStereoMode : Output
    {
        private OutStereoModeValue mode;

        public OutputStereoMode(string name) : base(name)
        {
            mode = OutStereoModeValue.stereo;
        }

        public override void CopyFrom(Output settingsOutput)
        {
            if (settingsOutput == null)
                return;

            base.CopyFrom(settingsOutput);

            OutputStereoMode _settingsOutput = settingsOutput as OutputStereoMode;
            if (_settingsOutput == null)
                return;

            this.Mode = _settingsOutput.Mode;
        }

        public override bool CompareTo(Output output)
        {
            if (output == null)
                return false;

            if (!base.CompareTo(output))
                return false;

            OutputStereoMode _output = output as OutputStereoMode;
            if (_output == null || this.Mode != _output.Mode)
                return false;

            return true;
        }

        /// <summary>
        /// Identity and bus selection are copied field by field before CopyFrom, which fills in the
        /// rest, including Mode.
        /// </summary>
        public override Output Clone()
        {
            OutputStereoMode clone = new OutputStereoMode(this.name);
            clone.id = this.id;
            clone.handle = this.handle;
            clone.selectedBus_guid = this.selectedBus_guid;
            clone.CopyFrom(this);

            return clone;
        }


        [TypeConverter(typeof(EnumDescConverter))]
        public OutStereoModeValue Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                if (this.mode == value)
                    return;

                this.mode = value;
                // The gain value itself is unchanged; it is sent again so the engine applies it
                // under the new mode. This is skipped when no engine instance exists.
                if (AbstractEngine.Instance != null)
                    AbstractEngine.Instance.SetOutputGain(this, this.GainValue, true);
            }
        }
    }
}
