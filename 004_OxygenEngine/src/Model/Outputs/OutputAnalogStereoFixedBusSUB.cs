/*
 * Stereo analog output wired to the SUB bus; its source cannot be changed.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace OxygenEngine.Model.Outputs
{
    public class OutputAnalogStereoFixedBusSUB : OutputAnalogStereo, IOutputFixedBus
    {
        public OutputAnalogStereoFixedBusSUB(string name) : base(name)
        {
        }

        [JsonIgnore]
        [Browsable(false)]
        public OutputAnalogSourceSUB SelectedSource
        {
            get { return OutputAnalogSourceSUB.sub; }
        }
    }
}
