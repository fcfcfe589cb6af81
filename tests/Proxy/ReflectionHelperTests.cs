/*
 * Checks ReflectionHelper on the TestMixer model. From Path attributes it builds a node tree and a
 * list of property commands, each with its path and range. It builds the API key table for each
 * product, following the ignore attributes. It splits separator-joined lists, and it checks
 * OxygenIgnoreAttribute product masks.
 */
using System.Collections.Generic;
using System.Linq;
using OxygenProxy;
using OxygenProxy.Common;
using OxygenUpdater;
using Xunit;

namespace Oxygen.Tests.Proxy
{
    public class ReflectionHelperTests
    {
        [Fact]
        public void TaggedPropertyGetsItsPathAndIsFoundBack()
        {
            TestMixer mixer = new TestMixer();
            Node root;
            PropertyCommands commands;
            // One call builds both the node tree and the command list and returns true on success.
            Assert.True(ReflectionHelper.TryGetPropertyCommands(mixer, Product.o3kplusXLR, out root, out commands));

            // Last() takes the last PathAttribute declared on the property itself, since
            // inheritance is off.
            PathAttribute path = (PathAttribute)typeof(TestMixer).GetProperty("FaderChannels").GetCustomAttributes(typeof(PathAttribute), false).Last();
            Node channels = ReflectionHelper.FindNodeFromFullPath(root, path.FullPath);
            Assert.NotNull(channels);
            // The nodes under CHANNELS are named by each channel's DisplayName, in the sorted
            // dictionary's key order.
            Assert.Equal(new[] { "CH 1", "CH 2" }, channels.Nodes.Select(n => n.Name));

            // The lookup is by the owning object; Same shows it finds the node inside the channels
            // tree.
            Node ch2 = ReflectionHelper.FindFirstNodeByParent(root, mixer.FaderChannels[2]);
            Assert.Same(channels.Nodes[1], ch2);

            // With false, Find matches by prefix and yields both properties of channel 2; with
            // true below, only the exact command.
            Assert.Equal(new[] { ".FaderChannels.2.DisplayName", ".FaderChannels.2.Gain" }, commands.Find(".FaderChannels.2", false).Select(c => c.Command).OrderBy(c => c));
            PropertyCommand gain = Assert.Single(commands.Find(".FaderChannels.2.Gain", true));
            // The path is the attribute's parts plus the channel node's name, joined with
            // backslashes.
            Assert.Equal(@"MAIN\AUDIO\CHANNELS\CH 2", gain.Path);
            // These values come from TestGainConverter: -90.0, then true because the parent passed
            // in is the mixer.
            Assert.Equal(new object[] { -90.0, true }, gain.Range.Range.Select(r => r.Value));
            // One range entry for each channel's Gain.
            Assert.Equal(2, commands.RangeValues.Count());
        }

        [Fact]
        public void ApiKeysLeaveOutWhatTheProductIgnores()
        {
            TestMixer mixer = new TestMixer();

            // Keys are dotted paths from the mixer, built from dictionary keys, list indexes and
            // property names.
            Dictionary<string, MixerPropertyInfo> big = ReflectionHelper.GetProperties(Product.o3kplusXLR, mixer);
            MixerPropertyInfo gain = big[".FaderChannels.1.Gain"];
            Assert.Same(mixer.FaderChannels[1], gain.Instance);
            // FirstChannels index 0 and Selected are expected to point at the same channel
            // instances as FaderChannels.
            Assert.Same(mixer.FaderChannels[1], big[".FirstChannels.0.Gain"].Instance);
            Assert.Same(mixer.FaderChannels[2], big[".Selected.Gain"].Instance);
            // The Owner back-reference is not followed, so the walk does not loop back into the
            // mixer.
            Assert.DoesNotContain(big.Keys, k => k.Contains(".Owner."));
            Assert.True(big.ContainsKey(".NotOn1000"));
            // WcfIgnore drops Hidden and everything below it.
            Assert.DoesNotContain(big.Keys, k => k.StartsWith(".Hidden"));

            Dictionary<string, MixerPropertyInfo> small = ReflectionHelper.GetProperties(Product.Bridge_AES3_USB8x8, mixer);
            // Bridge_AES3_USB8x8 is expected to fall under the o1k ignore mask, while untagged
            // properties stay.
            Assert.False(small.ContainsKey(".NotOn1000"));
            Assert.True(small.ContainsKey(".FaderChannels.2.Gain"));
        }

        [Fact]
        public void ListsWrittenWithTrailingSeparatorSplitBackWithTheirEmptyItems()
        {
            string names = "A" + ReflectionHelper.Separator + ReflectionHelper.Separator + "C" + ReflectionHelper.Separator;

            // The trailing separator adds no item, but the empty item between two separators is
            // kept.
            Assert.Equal(new[] { "A", "", "C" }, ReflectionHelper.Split(names));
            Assert.Equal(new[] { "A", "C" }, ReflectionHelper.Split(names, System.StringSplitOptions.RemoveEmptyEntries));
            // Concat and Split are expected to round-trip a list.
            Assert.Equal(new[] { "g1", "g2" }, ReflectionHelper.Split(ReflectionHelper.Concat(new List<string> { "g1", "g2" }), System.StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void IgnoreMaskOfAllButOneProductSparesOnlyThatProduct()
        {
            // A mask of every product except the two E66 V2 flags should spare only those.
            OxygenIgnoreAttribute ignore = new OxygenIgnoreAttribute(Product.All & ~(Product.E66_CoreV2 | Product.E66_EmbeddedV2));

            Assert.False(ignore.IsIgnorable(Product.E66_CoreV2));
            Assert.True(ignore.IsIgnorable(Product._5000));
            Assert.True(ignore.IsIgnorable(Product.CALC));
        }
    }
}
