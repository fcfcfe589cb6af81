/*
 * Keeps the status reported for a DSP bridge and turns buffer counters into error log entries as
 * they are assigned. The plain auto-properties only store values. Each counter property stores its
 * value and then calls one of three helpers that write to EngineLogger. The overall overflow
 * totals log only when the value changes and is above zero. The last-10-seconds values log on
 * every assignment that crosses their threshold, even when the value is unchanged.
 */
using GalvoRo;
using OxygenProxy.Logger;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public class BridgeState
    {
        /// <summary>
        /// Backing fields for the counter properties below; writing a field directly skips the
        /// logging done by the setters.
        /// </summary>
        private int overallChannelGlobalOverflowBufferErrors;
        private int last10SecondsChannelBufferPeakInPercent;
        private int overallMasterGlobalOverflowBufferErrors;
        private int last10SecondsMasterBufferPeakInPercent;
        private int overallDspGlobalOverflowBufferErrors;
        private int last10SecondsDspBufferPeakInPercent;
        private int last10SecondsChannelsErrors;
        private int last10SecondsMasterErrors;
        private int last10SecondsDspErrors;
        private int last10SecondsDanteErrors;

        /// <summary>
        /// Plain status values with no logging or validation; only the counter properties below
        /// report to the log.
        /// </summary>
        public TaltavioDSPBridgeTargetID TargetID { get; set; }
        public int TargetVer { get; set; }
        public TaltavioDSPBridgeTargetConfigO1k TargetConfig { get; set; }
        public int ChannelBoardsCount { get; set; }
        public BridgeWorkingStatus WorkStatus { get; set; }
        public bool VersionReady { get; set; }
        public int Warnings { get; set; }
        public int Errors { get; set; }

        public int OverallChannelGlobalOverflowBufferErrors
        {
            get => overallChannelGlobalOverflowBufferErrors;
            set
            {
                // Change guard: assigning 3 twice logs once, then assigning 4 logs again; dropping
                // to 0 is stored but not logged because the helper ignores non-positive totals.
                if (overallChannelGlobalOverflowBufferErrors == value)
                    return;

                overallChannelGlobalOverflowBufferErrors = value;
                ManageOverflowBufferErrorCount("ChannelGlobal", overallChannelGlobalOverflowBufferErrors);
            }
        }
        public int Last10SecondsChannelBufferPeakInPercent
        {
            get => last10SecondsChannelBufferPeakInPercent;
            set
            {
                // There is no change guard here, so a value of 75 assigned on each update logs an
                // error each time.
                last10SecondsChannelBufferPeakInPercent = value;
                ManageBufferPercentValueLast10Sec("Channel", last10SecondsChannelBufferPeakInPercent);
            }
        }
        public int OverallMasterGlobalOverflowBufferErrors
        {
            get => overallMasterGlobalOverflowBufferErrors;
            set
            {
                if (overallMasterGlobalOverflowBufferErrors == value)
                    return;

                overallMasterGlobalOverflowBufferErrors = value;
                ManageOverflowBufferErrorCount("MasterGlobal", overallMasterGlobalOverflowBufferErrors);
            }
        }
        public int Last10SecondsMasterBufferPeakInPercent
        {
            get => last10SecondsMasterBufferPeakInPercent;
            set
            {
                last10SecondsMasterBufferPeakInPercent = value;
                ManageBufferPercentValueLast10Sec("Master", last10SecondsMasterBufferPeakInPercent);
            }
        }
        public int OverallDspGlobalOverflowBufferErrors
        {
            get => overallDspGlobalOverflowBufferErrors;
            set
            {
                if (overallDspGlobalOverflowBufferErrors == value)
                    return;

                overallDspGlobalOverflowBufferErrors = value;
                ManageOverflowBufferErrorCount("DspGlobal", overallDspGlobalOverflowBufferErrors);

            }
        }
        public int Last10SecondsDspBufferPeakInPercent
        {
            get => last10SecondsDspBufferPeakInPercent;
            set
            {
                last10SecondsDspBufferPeakInPercent = value;
                ManageBufferPercentValueLast10Sec("Dsp", last10SecondsDspBufferPeakInPercent);

            }
        }
        public int Last10SecondsChannelsErrors
        {
            get => last10SecondsChannelsErrors;
            set
            {
                // Logged on every assignment with a positive count, even if the value is the same
                // as before.
                last10SecondsChannelsErrors = value;
                ManageBufferErrorLast10Sec("Channels", last10SecondsChannelsErrors);
            }
        }
        public int Last10SecondsMasterErrors
        {
            get => last10SecondsMasterErrors;
            set
            {
                last10SecondsMasterErrors = value;
                ManageBufferErrorLast10Sec("Master", last10SecondsMasterErrors);
            }
        }
        public int Last10SecondsDspErrors
        {
            get => last10SecondsDspErrors;
            set
            {
                last10SecondsDspErrors = value;
                ManageBufferErrorLast10Sec("Dsp", last10SecondsDspErrors);
            }
        }
        public int Last10SecondsDanteErrors
        {
            get => last10SecondsDanteErrors;
            set
            {
                last10SecondsDanteErrors = value;
                ManageBufferErrorLast10Sec("Dante", last10SecondsDanteErrors);
            }
        }

        /// <summary>
        /// Shared by the three overall overflow setters; zero or negative totals are stored without
        /// a log entry.
        /// </summary>
        private void ManageOverflowBufferErrorCount(string bufferDesc, int errorCount)
        {
            if (errorCount > 0)
                EngineLogger.AddLog(ENUM_LogType.Error, $"mixer_interface buffer {bufferDesc} overflow! total count: {errorCount}");
        }

        private void ManageBufferPercentValueLast10Sec(string bufferDesc, int fillPercent)
        {
            // Strict threshold: 70 stays silent, 71 logs.
            if (fillPercent > 70)
                EngineLogger.AddLog(ENUM_LogType.Error, $"mixer_interface buffer {bufferDesc} is {fillPercent}% full");
        }

        private void ManageBufferErrorLast10Sec(string bufferDesc, int errorCount)
        {
            // Used by the four last-10-seconds error setters; only counts above zero reach the
            // log, with the buffer name taken from the caller's label.
            if (errorCount > 0)
                EngineLogger.AddLog(ENUM_LogType.Error, $"mixer_interface buffer {bufferDesc} error in the last 10 sec! total count: {errorCount}");
        }
    }
}
