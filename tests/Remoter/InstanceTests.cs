/*
 * Launches the Remoter executable as a separate process and watches it only from outside, through
 * log files written since the launch and the window titles that xwininfo lists. One test asks for
 * instance 5 and expects a refusal in the log and no main window. The other claims instance 1 in
 * the test process first, then expects the launched copy to show a box titled with the program
 * name and keep running. A finally block kills each launched process so that a failed assertion
 * does not leave it behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Oxygen.Tests.Remoter
{
    /// <summary>
    /// Starts the Remoter itself (under the tests' X display) and checks the instance rules of
    /// Program.Main.
    /// </summary>
    public class InstanceTests
    {
        /// <summary>
        /// Adds nothing; it lets the test create an ApplicationInfo and read LogFolder after
        /// Initialize.
        /// </summary>
        private class Info : global::GalvoRo.ApplicationInfo
        {
        }

        /// <summary>
        /// Under Mono the exe is handed to the mono launcher with its path quoted, so a space in
        /// the base directory stays one argument. The instance number is the only further argument.
        /// </summary>
        private static Process StartRemoter(string instance)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OxygenRemoter.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo psi = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : string.Empty) + instance)
            {
                UseShellExecute = false,
                RedirectStandardOutput = false,
                RedirectStandardError = false
            };
            return Process.Start(psi);
        }

        /// <summary>
        /// xwininfo -root -tree prints every window under the X root with its title in double
        /// quotes, and the tests search that text for a quoted title. Output is read to the end
        /// before WaitForExit so that a full pipe cannot stall the child.
        /// </summary>
        private static string WindowNames()
        {
            ProcessStartInfo psi = new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return text;
            }
        }

        /// <summary>
        /// Polls every 200 ms and makes one last check once msec has run out, so a condition that
        /// turns true during the final sleep still counts. With 20000 that is about 100 tries plus
        /// the final one.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int msec)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < msec)
            {
                if (condition()) return true;
                Thread.Sleep(200);
            }
            return condition();
        }

        private static void Kill(Process p)
        {
            try { if (!p.HasExited) p.Kill(); }
            catch { }
            p.Dispose();
        }

        [Fact]
        public void InstanceFiveIsRefusedAndLogged()
        {
            Info info = new Info();
            info.Initialize("Oxygen Remoter", 5, string.Empty, "Oxygen Remoter5.xml");
            // One second back, so a log written right as the process starts still passes the >=
            // start filter with coarse file timestamps.
            DateTime start = DateTime.Now.AddSeconds(-1);

            Process p = StartRemoter("5");
            try
            {
                // Only files written since start are read, so a refusal logged by an earlier run
                // does not count.
                bool logged = WaitFor(() => Directory.GetFiles(info.LogFolder)
                    .Where(f => File.GetLastWriteTime(f) >= start)
                    .Any(f => ReadShared(f).Contains("Instance #5 is not a valid value")), 20000);
                Assert.True(logged);
                Assert.DoesNotContain("\"Oxygen Remoter 5\"", WindowNames());
            }
            finally
            {
                Kill(p);
            }
        }

        [Fact]
        public void ASecondCopyOfInstanceOneIsRefused()
        {
            // This process holds instance 1, as a running Remoter would.
            Assert.False(TaltavioFormsCore.Forms._Windows.IsSecondInstance("Oxygen Remoter|1"));

            Process p = StartRemoter("1");
            try
            {
                // The refusal is a message box titled with the program's name; the main window,
                // titled with the instance, never opens.
                Assert.True(WaitFor(() => WindowNames().Contains("\"Oxygen Remoter\""), 20000));
                // Gives a main window time to appear if it were going to; without the pause the
                // check below could pass only because the window was still opening.
                Thread.Sleep(1000);
                Assert.DoesNotContain("\"Oxygen Remoter 1\"", WindowNames());
                Assert.False(p.HasExited);
            }
            finally
            {
                Kill(p);
            }
        }

        /// <summary>
        /// FileShare.ReadWrite | FileShare.Delete lets the test read a log that the Remoter still
        /// holds open for writing.
        /// </summary>
        private static string ReadShared(string file)
        {
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (StreamReader r = new StreamReader(fs))
                return r.ReadToEnd();
        }
    }
}
