/*
 * Tests the updater's local update path against a throwaway temp folder. A subclass points the
 * updater's version file and its download and unzip folders into that folder. A helper writes a
 * password-protected zip into the folder's usb subfolder, and CopyAndUnzip runs the asynchronous
 * copy and waits for the phase event. One test reads the version file and unpacks a valid archive;
 * the other checks that an entry climbing out of the unzip folder ends in the error phase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using GalvoRo.Updater;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Oxygen.Tests.GalvoRo
{
    public class DeviceUpdaterTests
    {
        private class LocalUpdater : DeviceUpdater
        {
            public LocalUpdater(string folder)
            {
                // Only the zip's file name is set here; its folder is the source passed to
                // StartCopyAndUnzipAsync. The password must match the one WriteZip uses.
                this.versionFileName = Path.Combine(folder, "version.json");
                this.updateFileName = "update.zip";
                this.updateFilePassword = "secret";
                this.updateDestinationPath = Path.Combine(folder, "download");
                this.updateTempPath = Path.Combine(folder, "unzip");
                Directory.CreateDirectory(this.updateDestinationPath);
            }
        }

        private static string NewFolder()
        {
            // A GUID name keeps runs and tests from sharing files, and the usb subfolder plays the
            // source medium.
            string folder = Path.Combine(Path.GetTempPath(), "galvoro-upd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "usb"));
            return folder;
        }

        private static void WriteZip(string path, string entryName, string text)
        {
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
            {
                zip.Password = "secret";
                zip.PutNextEntry(new ZipEntry(entryName));
                byte[] data = Encoding.UTF8.GetBytes(text);
                zip.Write(data, 0, data.Length);
                zip.CloseEntry();
            }
        }

        private static UpdateStatus CopyAndUnzip(LocalUpdater updater, string source)
        {
            // The handler keeps the latest status and releases the wait on either final phase,
            // ready_to_install or error. If neither arrives within 10 s the assertion fails
            // instead of the test hanging.
            UpdateStatus last = null;
            ManualResetEvent done = new ManualResetEvent(false);
            updater.UpdatePhaseProgressChange += s =>
            {
                last = s;
                if (s.Phase == UpdatePhase.ready_to_install || s.Phase == UpdatePhase.error)
                    done.Set();
            };
            updater.StartCopyAndUnzipAsync(source);
            Assert.True(done.WaitOne(10000));
            return last;
        }

        [Fact]
        public void ReadsVersionFileAndUnpacksZipFromLocalFolder()
        {
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "version.json"), "{ \"version_number\": \"1.2.30\", \"version_type\": \"beta\" }");
            WriteZip(Path.Combine(folder, "usb", "update.zip"), "bin/install.sh", "echo installed");
            LocalUpdater updater = new LocalUpdater(folder);

            UpdateVersionInfo version = updater.ParseReleaseVersionFile();
            Assert.Equal("1.2.30", version.Version);
            Assert.Equal(UpdateReleaseType.beta, version.ReleaseType);

            UpdateStatus status = CopyAndUnzip(updater, Path.Combine(folder, "usb"));
            Assert.Equal(UpdatePhase.ready_to_install, status.Phase);
            // The entry bin/install.sh lands under the unzip folder with its relative path kept.
            Assert.Equal("echo installed", File.ReadAllText(Path.Combine(folder, "unzip", "bin", "install.sh")));
        }

        [Fact]
        public void EntryOutsideTheTargetFolderIsRefused()
        {
            string folder = NewFolder();
            // Relative to folder/unzip, ../escaped.sh resolves to folder/escaped.sh, which is the
            // file asserted absent below.
            WriteZip(Path.Combine(folder, "usb", "update.zip"), "../escaped.sh", "rm -rf");
            LocalUpdater updater = new LocalUpdater(folder);

            UpdateStatus status = CopyAndUnzip(updater, Path.Combine(folder, "usb"));
            Assert.Equal(UpdatePhase.error, status.Phase);
            Assert.False(File.Exists(Path.Combine(folder, "escaped.sh")));
        }
    }
}
