/*
 * SourceMonoGPI is the GPI microphone with its own subcategory label. SourceMonoGPI1k hides
 * phantom power, preamp and the automatic preamp options, overriding them with plain
 * auto-properties marked not serialized and not browsable. Assigning them therefore stores the
 * value only and sends nothing to the engine or the surfaces.
 */
using OxygenProxy;
using System.ComponentModel;
using Newtonsoft.Json;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Engine.Interfaces;

namespace OxygenEngine.Model.Sources
{
    public class SourceMonoGPI : SourceMicGPI
    {
        public SourceMonoGPI(string name) : base(name)
        {
            this.SubCategory = "MICROPHONE - MONO";
        }
    }

    public class SourceMonoGPI1k : SourceMonoGPI
    {
        [JsonIgnore]
        [WcfIgnore]
        [Browsable(false)]
        public override bool AutoPreWithGain { get; set; } = false;

        [JsonIgnore]
        [WcfIgnore]
        [Browsable(false)]
        public override bool AutoPre { get; set; } = false;

        public SourceMonoGPI1k(string name) : base(name)
        {
        }

        //Source mono gpi 1k.1 ***
        //Phantom disabled
        //Pregain diabled

        public override double GainValue
        {
            get => base.GainValue;
            set
            {
                // Only forwards to the base, with no added behaviour.
                base.GainValue = value;
            }
        }

        [JsonIgnore]
        [WcfIgnore]
        [Browsable(false)]
        public override bool Plus48Enable { get; set; } = false;

        [JsonIgnore]
        [WcfIgnore]
        [Browsable(false)]
        public override RangeValue Preamp { get; set; } = null;
        
        [JsonIgnore]
        [WcfIgnore]
        [Browsable(false)]
        public override double PreampValue { get; set; } = 0;
    }
}
