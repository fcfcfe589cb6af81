/*
 * Checks Settings persistence with files in the temp folder: a full save and load of mixer records
 * and their fader strips, replacement of records keyed by IP address, and loading of hand-written
 * XML that holds bad stored passwords or comments. GetMixer() with no argument returns the record
 * whose address equals MixerIpAddress. Each test deletes its file in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OxygenRemoter;
using Xunit;

namespace Oxygen.Tests.Remoter
{
    public class SettingsTests
    {
        /// <summary>
        /// A GUID in the name keeps the files of separate tests from colliding.
        /// </summary>
        private static string NewFile()
        {
            return Path.Combine(Path.GetTempPath(), "remoter-settings-" + Guid.NewGuid().ToString("N") + ".xml");
        }

        [Fact]
        public void SavedMixersComeBackWithTheirLoginAndStripsAndThePasswordIsNotStoredInClear()
        {
            Settings saved = new Settings() { MixerIpAddress = "127.0.0.1", LocalIpAddress = "127.0.0.1", ConnectAtStartup = true };
            MixerConfig mixer = new MixerConfig() { IpAddress = "127.0.0.1", Alias = "Studio A", Password = "s3cret-pw", UseFullBrightness = true };
            mixer.Faders.Add(new FaderConfig(3, "Mic 3") { Collapsed = true });
            saved.SetMixer(mixer);
            // A second record, so the load must keep both and find each one by its address.
            saved.SetMixer(new MixerConfig() { IpAddress = "127.0.0.2", Password = "other" });
            string file = NewFile();

            try
            {
                Assert.True(saved.Save(file));
                // The password must not appear verbatim in the saved text, yet Load returns it
                // intact below, so it is stored in a reversible form.
                Assert.DoesNotContain("s3cret-pw", File.ReadAllText(file));

                Settings loaded = new Settings();
                Assert.True(loaded.Load(file));

                Assert.True(loaded.ConnectAtStartup);
                Assert.Equal(2, loaded.MixerConfigs.Count);
                MixerConfig m = loaded.GetMixer();
                Assert.Equal("Studio A", m.Alias);
                Assert.Equal("s3cret-pw", m.Password);
                Assert.True(m.UseFullBrightness);
                Assert.Equal("Mic 3", Assert.Single(m.Faders).Name);
                Assert.True(m.Faders[0].Collapsed);
                Assert.Equal(3, m.Faders[0].Index);
                Assert.Equal("other", loaded.GetMixer("127.0.0.2").Password);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SetMixerReplacesTheRecordOfTheSameAddressAndAnUnknownAddressHasNone()
        {
            Settings s = new Settings();
            s.SetMixer(new MixerConfig() { IpAddress = "10.0.0.1", Password = "a" });
            // The same address replaces the first record, which leaves one record with password
            // "b".
            s.SetMixer(new MixerConfig() { IpAddress = "10.0.0.1", Password = "b" });

            Assert.Equal("b", Assert.Single(s.MixerConfigs).Password);
            Assert.Null(s.GetMixer("10.0.0.9"));
            // With no MixerIpAddress set, GetMixer() finds nothing even though a record exists.
            Assert.Null(s.GetMixer());
        }

        [Fact]
        public void AStoredPasswordThatIsNotAValidCipherLoadsEmptyAndAMissingFileLoadsNothing()
        {
            string file = NewFile();
            // "ABC" is not a valid stored cipher. Load still succeeds and gives an empty password
            // rather than failing the whole file.
            File.WriteAllText(file, "<Settings><MixerIpAddress>1.2.3.4</MixerIpAddress><MixerConfigs><MixerConfig>" +
                "<IpAddress>1.2.3.4</IpAddress><Password>ABC</Password></MixerConfig></MixerConfigs></Settings>");
            try
            {
                Settings s = new Settings();
                Assert.True(s.Load(file));
                Assert.Equal(string.Empty, s.GetMixer().Password);
                // A missing file makes Load return false.
                Assert.False(new Settings().Load(file + ".missing"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CommentsInTheListsAndAStoredPasswordThatIsNotHexLoadTheRestOfTheSettings()
        {
            string file = NewFile();
            // "ZZ" is not hex, and XML comments sit inside the FaderConfigs and MidiSurfaces
            // lists. The loader has to step over the comments and still read the one strip, Mic 2.
            File.WriteAllText(file, "<Settings><MixerIpAddress>1.2.3.4</MixerIpAddress><MixerConfigs><MixerConfig>" +
                "<IpAddress>1.2.3.4</IpAddress><Password>ZZ</Password><FaderConfigs><!-- strips -->" +
                "<FaderConfig><Index>2</Index><Name>Mic 2</Name></FaderConfig></FaderConfigs></MixerConfig></MixerConfigs>" +
                "<SurfaceConfig><MidiSurfaces><!-- none yet --></MidiSurfaces></SurfaceConfig></Settings>");
            try
            {
                Settings s = new Settings();
                Assert.True(s.Load(file));
                Assert.Equal(string.Empty, s.GetMixer().Password);
                Assert.Equal("Mic 2", Assert.Single(s.GetMixer().Faders).Name);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
