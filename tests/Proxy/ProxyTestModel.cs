using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using OxygenProxy;
using OxygenProxy.Common;
using OxygenProxy.Models.Interfaces;
using OxygenUpdater;

namespace Oxygen.Tests.Proxy
{
    /// <summary>
    /// A small mixer model tagged as the engine's model is, and the property table the engine builds from it.
    /// </summary>
    public class TestChannel
    {
        public string DisplayName { get; set; }

        [TypeConverter(typeof(TestGainConverter))]
        public double Gain { get; set; }

        public TestMixer Owner { get; set; }
    }

    public class TestMixer
    {
        [Path(new string[] { "MAIN", "AUDIO", "CHANNELS" })]
        public SortedDictionary<int, TestChannel> FaderChannels { get; } = new SortedDictionary<int, TestChannel>
        {
            { 1, new TestChannel { DisplayName = "CH 1" } },
            { 2, new TestChannel { DisplayName = "CH 2" } }
        };

        public TestMixer()
        {
            foreach (TestChannel channel in this.FaderChannels.Values)
                channel.Owner = this;
        }

        /// <summary>
        /// The same channels again, as the engine lists its microphones apart from its sources.
        /// </summary>
        public List<TestChannel> FirstChannels
        {
            get { return new List<TestChannel> { this.FaderChannels[1] }; }
        }

        /// <summary>
        /// A channel again as a plain property, as the engine's GPIO settings hang under Mixer and under a source.
        /// </summary>
        public TestChannel Selected
        {
            get { return this.FaderChannels[2]; }
        }

        [OxygenIgnore(Product.o1k)]
        public int NotOn1000 { get; set; }

        [WcfIgnore]
        public TestChannel Hidden { get; set; } = new TestChannel();
    }

    public class TestGainConverter : StringConverter, IRangeValueConverter
    {
        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValue.GetHashCode(pi, ((TestChannel)component).DisplayName);
            values.Range.Add(new PropertyRangeValue { DisplayName = "Min", Value = -90.0 });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Mixer", Value = parent is TestMixer });
            return true;
        }
    }

    public class TestPropertyInstance : IMixerPropertyInstance
    {
        private readonly Dictionary<string, MixerPropertyInfo> props;

        public TestPropertyInstance(object mixer, Product product)
        {
            this.props = ReflectionHelper.GetProperties(product, mixer);
        }

        public bool ContainsKey(string key)
        {
            return this.props.ContainsKey(key);
        }

        public MixerPropertyInfo Get(string key)
        {
            return this.props[key];
        }
    }
}
