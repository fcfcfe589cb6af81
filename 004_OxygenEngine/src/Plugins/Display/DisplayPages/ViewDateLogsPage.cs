/*
 * Shows the tail of one log file from the folder of Mixer.TextLogPath. When MainLogPage is set the
 * choice is among files whose names start with the main log's base name, otherwise among all other
 * files, sorted newest write time first. fileIndex walks that list, with knob 1 going older and
 * knob 4 newer. Refresh clamps fileIndex, reads up to the last 500 lines and sends the text, the
 * date and the arrow visibility to the display.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
    /// <summary>
    /// Log viewer by date: the text log of the mixer (MainLogPage) or the other logs of its folder, one file a date,
    /// newest first; a press on knob 1 shows the older file, on knob 4 the newer one.
    /// </summary>
    public class ViewDateLogsPage : ViewLogsPage
    {
        private const int MaxLines = 500;
        private int fileIndex;

        public bool MainLogPage { get; set; }

        public override void KnobPress(int index)
        {
            // fileIndex may pass the end of the list here; Refresh clamps it back to the last
            // file.
            if (index == 1)
                this.fileIndex++;
            else if (index == 4 && this.fileIndex > 0)
                this.fileIndex--;
            else
                return;

            this.Refresh();
        }

        public override void Refresh()
        {
            FileInfo[] files = this.GetLogFiles();
            // Clamps into 0..Length-1. With no files, Min gives -1 and Max lifts it to 0, but file
            // is still null below.
            this.fileIndex = Math.Max(0, Math.Min(this.fileIndex, files.Length - 1));
            FileInfo file = files.Length > 0 ? files[this.fileIndex] : null;
            this.logContent = file == null ? "No logs" : ReadLastLines(file.FullName);

            JArray update = new JArray();
            update.Add(DisplayHelper.GetPropertyUpdate("lblLogs", "textPrimary", this.PageName ?? string.Empty));
            update.Add(DisplayHelper.GetPropertyUpdate("axeltextview", "plainText", this.logContent));
            update.Add(DisplayHelper.GetPropertyUpdate("lblLogsDate", "visible", file != null));
            // The left arrow shows when an older file exists and the right arrow when a newer one
            // does; with 3 files and index 1 both show.
            update.Add(DisplayHelper.GetPropertyUpdate("lblLogsDateLeft", "visible", this.fileIndex < files.Length - 1));
            update.Add(DisplayHelper.GetPropertyUpdate("lblLogsDateRight", "visible", this.fileIndex > 0));
            if (file != null)
                update.Add(DisplayHelper.GetPropertyUpdate("lblLogsDate", "textPrimary", file.LastWriteTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            if (this.DisplayObserver != null)
                this.DisplayObserver.PageUpdateRequest(update);
        }

        private FileInfo[] GetLogFiles()
        {
            string logPath = this.Mixer == null ? null : this.Mixer.TextLogPath;
            if (string.IsNullOrEmpty(logPath))
                return new FileInfo[0];

            var mainLog = new FileInfo(logPath);
            if (mainLog.Directory == null || !mainLog.Directory.Exists)
                return new FileInfo[0];

            string mainName = Path.GetFileNameWithoutExtension(mainLog.Name);
            return mainLog.Directory.GetFiles()
                .Where(f => f.Name.StartsWith(mainName, StringComparison.OrdinalIgnoreCase) == this.MainLogPage)
                .OrderByDescending(f => f.LastWriteTime)
                .ToArray();
        }

        private static string ReadLastLines(string path)
        {
            try
            {
                // FileShare.ReadWrite allows the open while the log is still held open for writing
                // elsewhere.
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream))
                {
                    string[] lines = reader.ReadToEnd().Split('\n');
                    // Keeps only the last MaxLines pieces: 1200 pieces give Skip(700), and fewer
                    // than 500 give Skip(0).
                    return string.Join("\n", lines.Skip(Math.Max(0, lines.Length - MaxLines)));
                }
            }
            catch (IOException ex)
            {
                // Read errors become the displayed text instead of propagating.
                return ex.Message;
            }
        }
    }
}
