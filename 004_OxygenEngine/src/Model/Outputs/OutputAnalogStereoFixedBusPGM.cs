/*
 * Stereo analog output wired to the PGM bus; its source cannot be changed.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace OxygenEngine.Model.Outputs
{
    public class OutputAnalogStereoFixedBusPGM : OutputAnalogStereo, IOutputFixedBus
    {
        public OutputAnalogStereoFixedBusPGM(string name) : base(name)
        {
        }

        [JsonIgnore]
        [Browsable(false)]
        public OutputAnalogSourcePGM SelectedSource
        {
            get { return OutputAnalogSourcePGM.pgm; }
        }
    }
}
