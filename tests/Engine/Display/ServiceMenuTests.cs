/*
 * Tests of the SERVICE menu, run against one engine fixture started for the whole class.
 * ServiceMenuEngine places the usb and sd folders under the engine's root. Each test reaches a
 * service page with Open, which returns to the main menu and presses a sequence of knobs. Results
 * are checked on the file system, in the mixer model, or in display messages captured by the
 * fixture's peer. SystemHelper.LoadDelayMultiplier is zeroed for each test and restored
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GalvoRo.Updater;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using Oxygen.Tests.Engine.Start;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Display.DisplayPages;
using Xunit;

namespace Oxygen.Tests.Engine.Display
{
    /// <summary>
    /// A 3000D engine started as Program.Main starts it, its usb and sd folders under its root
    /// </summary>
    public class ServiceMenuEngine : StartedEngine
    {
        /// <summary>
        /// The settings callback puts usb and sd beside the settings folder, in its parent. The Usb
        /// and Sd properties rebuild the same paths from Root.
        /// </summary>
        public ServiceMenuEngine() : base("3000D", NewRoot(), s =>
        {
            string root = Path.GetDirectoryName(s.SettingsFolder);
            s.UsbFolder = Path.Combine(root, "usb");
            s.SdFolder = Path.Combine(root, "sd");
        })
        {
        }

        public string Usb => Path.Combine(this.Root, "usb");

        public string Sd => Path.Combine(this.Root, "sd");
    }

    /// <summary>
    /// The SERVICE menu's actions, through the menu of the started engine (MAIN > SERVICE is knob 4)
    /// </summary>
    [Collection("Engine")]
    public class ServiceMenuTests : IClassFixture<ServiceMenuEngine>, IDisposable
    {
        /// <summary>
        /// Shared by all tests of the class through IClassFixture, so each test resets the state it
        /// relies on, such as channel 1 or the peer's messages.
        /// </summary>
        private readonly ServiceMenuEngine e;
        /// <summary>
        /// Read when the instance is built, before the constructor sets the multiplier to 0, and
        /// written back in Dispose.
        /// </summary>
        private readonly double loadDelay = SystemHelper.LoadDelayMultiplier;

        public ServiceMenuTests(ServiceMenuEngine engine)
        {
            this.e = engine;
            SystemHelper.LoadDelayMultiplier = 0;
        }

        public void Dispose()
        {
            SystemHelper.LoadDelayMultiplier = this.loadDelay;
        }

        private void Open(params int[] knobs)
        {
            // Home is pressed at most three times, stopping as soon as the main menu root shows;
            // the assert fails if it never does.
            for (int i = 0; i < 3 && !(this.e.Program.DisplayManager.Menu.CurrentPage is MainMenuRootPage); i++)
                this.e.Observer.ButtonMenuHomePress();
            Assert.IsType<MainMenuRootPage>(this.e.Program.DisplayManager.Menu.CurrentPage);
            foreach (int knob in knobs)
                this.e.Observer.KnobPress(knob);
        }

        [Fact]
        public void ConfigurationSavedToUsd_RestoreBringsTheSavedGainBack()
        {
            Directory.CreateDirectory(this.e.Sd);
            // Channel 1 is reset before saving, so the saved configuration holds a known gain.
            FaderChannel fc = this.e.ResetChannel1();

            this.Open(4, 1, 2, 2, 3);
            // The save path writes exactly one JSON file into the sd folder.
            Assert.Single(Directory.GetFiles(this.e.Sd, "*.json"));
            this.e.Observer.FaderLevelChange(1, -30);

            this.Open(4, 1, 3, 2);
            // Restore brings the gain back to -10, although the fader was moved to -30 after
            // saving.
            Assert.Equal(-10, fc.Gain);
        }

        [Fact]
        public void ConfigurationSave_EmptyNameOrMissingFolder_IsRefusedWithAMessage()
        {
            // The usb folder is removed so that the second save finds no target.
            if (Directory.Exists(this.e.Usb))
                Directory.Delete(this.e.Usb, true);
            this.e.Peer.Clear();

            this.Open(4, 1, 2, 2, 2, 3);
            Assert.NotNull(this.e.Peer.WaitForDisplay(m => m.Contains("please set a name")));

            this.Open(4, 1, 2, 1, 3);
            Assert.NotNull(this.e.Peer.WaitForDisplay(m => m.Contains("Configuration save: " + this.e.Usb + " not found")));
            // The failed save does not create the folder.
            Assert.False(Directory.Exists(this.e.Usb));
        }

        [Fact]
        public void FactoryReset_EmptiesTheChannelsSources()
        {
            this.e.ResetChannel1();

            this.Open(4, 1, 1, 4);
            Assert.All(this.e.Mixer.FaderChannels.Values, fc => Assert.IsType<SourceEmpty>(fc.SelectedSourceA));
        }

        [Fact]
        public void LogsSaveToUsb_CopiesTheLogFiles()
        {
            Directory.CreateDirectory(this.e.Usb);
            // A log file in the root's logs folder, for the save action to copy to usb.
            File.WriteAllText(Path.Combine(this.e.Root, "logs", "test.log"), "log line");

            this.Open(4, 3, 1);
            Assert.Equal("log line", File.ReadAllText(Path.Combine(this.e.Usb, "test.log")));
        }

        [Fact]
        public void VersionPage_ShowsTheVersionFileBesideTheProgram()
        {
            // The version.json beside the test binaries is the file whose values the page must
            // show.
            JObject file = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "version.json")));
            this.e.Peer.Clear();

            this.Open(4, 2, 2);
            // The closing quote requires each line to end right after its values, with SOFTWARE
            // followed by version_number and version_type separated by single spaces.
            Assert.NotNull(this.e.Peer.WaitForDisplay(m => m.Contains("SOFTWARE " + file["version_number"] + " " + file["version_type"] + "\"")));
            Assert.NotNull(this.e.Peer.WaitForDisplay(m => m.Contains("INTERFACE " + file["MixerInterfaceVersion"] + "\"")));
        }

        [Fact]
        public void UpgradeReadUsb_ReachesReadyToInstall_InstallRunsThePackageScript()
        {
            Directory.CreateDirectory(this.e.Usb);
            string marker = Path.Combine(this.e.Root, "installed");
            // A package with a single install.sh entry. The script writes to the marker path, so
            // the marker file appearing shows the script ran.
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(this.e.Usb, "OxygenEngineUpdate.zip"))))
            {
                zip.PutNextEntry(new ZipEntry("install.sh"));
                byte[] script = Encoding.ASCII.GetBytes("#!/bin/sh\necho ok > '" + marker + "'\n");
                zip.Write(script, 0, script.Length);
            }

            this.Open(4, 2, 1);
            // the update server is not there: the check ends in error before the USB is read
            Assert.NotNull(StartPeer.WaitUntil(() => this.e.Mixer.SystemState.RemoteMixerVersion.Error ? "checked" : null, 10000));
            // Knob 4 is pressed and released to read the package from usb, after which the update
            // phase must reach ready_to_install.
            this.e.Observer.KnobPress(4);
            this.e.Observer.KnobRelease(4);
            Assert.NotNull(StartPeer.WaitUntil(() => this.e.Mixer.SystemState.UpdateState.Phase == UpdatePhase.ready_to_install ? "ready" : null, 10000));

            // Knob 2 then starts the installation; the assert fails if the marker does not appear
            // within 10000 ms.
            this.e.Observer.KnobPress(2);
            this.e.Observer.KnobRelease(2);
            Assert.NotNull(StartPeer.WaitUntil(() => File.Exists(marker) ? "installed" : null, 10000));
        }
    }
}
