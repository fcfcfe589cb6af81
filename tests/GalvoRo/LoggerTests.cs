/*
 * Checks the file loggers in two ways. First, a month logger registered with the shared
 * LoggerEngine should write an info line into a file named for the first day of the current month.
 * Second, each logger kind should turn a date into a file name by its own period: one name per
 * month, one per day, or a single dateless name.
 */
using System;
using System.IO;
using GalvoRo;
using GalvoRo.Logger;
using GalvoRo.Logger.implementations.FileLoggers;
using Xunit;

namespace Oxygen.Tests.GalvoRo
{
    public class LoggerTests
    {
        [Fact]
        public void LogLineReachesTheMonthFile()
        {
            // A fresh folder named with a Guid keeps files from earlier runs from meeting the
            // File.Exists check.
            string folder = Path.Combine(Path.GetTempPath(), "galvoro-log-" + Guid.NewGuid().ToString("N"));
            YearMonthLoggerLE logger = new YearMonthLoggerLE();
            logger.Application = "Tests";
            logger.FileExtension = "txt";
            logger.FileRootName = "%y%m%d_Tests";
            logger.RootFolder = folder;
            // The line is written through the process-wide LoggerEngine singleton, not through the
            // logger itself, so this also covers the engine passing entries on to its appenders.
            LoggerEngine.Instance.AddAppender(logger);

            LoggerEngine.Instance.AppendLog("line for the month file", ENUM_LogType.Info);

            DateTime now = DateTime.Now;
            // The month file takes the %y%m%d date of the month's first day, so in December 2026
            // it is 261201_Tests.txt.
            string file = Path.Combine(folder, now.ToString("yyMM") + "01_Tests.txt");
            Assert.True(File.Exists(file), "missing " + file);
            string text = File.ReadAllText(file);
            // The level is expected in capitals, then the application and the message, all
            // tab-separated; whatever comes before the first tab is not checked.
            Assert.Contains("\tINFO\tTests\tline for the month file", text);
        }

        [Fact]
        public void FilesRollWithTheirPeriod()
        {
            YearMonthLoggerLE month = new YearMonthLoggerLE { RootFolder = "logs", FileRootName = "%Y%m%d_app" };
            // The 3rd and the last minute of 31 December 2026 give the same name, so one file
            // covers the whole month.
            Assert.Equal(month.GetFileName(new DateTime(2026, 12, 3)), month.GetFileName(new DateTime(2026, 12, 31, 23, 59, 0)));
            // The name moves to the 1st of the new month, with %Y as a four-digit year;
            // FileExtension is unset here, so the txt extension is expected to be the default.
            Assert.Equal(Path.Combine("logs", "20270101_app.txt"), month.GetFileName(new DateTime(2027, 1, 2)));

            YearMonthDayLoggerLE day = new YearMonthDayLoggerLE { RootFolder = "logs", FileRootName = "%y%m%d_app" };
            // The day logger is expected to give each date its own name.
            Assert.NotEqual(day.GetFileName(new DateTime(2026, 12, 3)), day.GetFileName(new DateTime(2026, 12, 4)));

            SingleFileLoggerLE single = new SingleFileLoggerLE { RootFolder = "logs", FileRootName = "%y%m%d_app" };
            // The single-file logger drops the date tokens and keeps only the rest of the root
            // name.
            Assert.Equal(Path.Combine("logs", "_app.txt"), single.GetFileName(new DateTime(2026, 12, 3)));
        }
    }
}
