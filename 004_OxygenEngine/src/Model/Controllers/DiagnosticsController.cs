/*
 * Runs the mixer's diagnostic stress tests and its daily report from a periodic background task.
 * Setting TestState restarts the test timer and resets the engine's counters, and each stress-mode
 * change makes the next pass resend at once. ExecuteDoWork times out the surface test and logs a
 * report at 23:59:59 local time when no test runs. While a test runs, it resends the stress modes
 * every 30 seconds until the duration in minutes expires, then writes a report file and switches
 * the test off. Engine calls happen only when the active engine is the type checked by Engine.
 */
using GalvoRo;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using OxygenProxy.Logger;
using System;
using System.Diagnostics;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading;
using System.ComponentModel;

namespace OxygenEngine.Model.Controllers
{
    public class DiagnosticsController : TaskManager, IDisposable
    {
        /// <summary>
        /// Backing fields for the properties. The three stress modes reach the engine only through
        /// the periodic pass.
        /// </summary>
        DiagnosticTestDuration testState;
        SystemStressMode systemStressTest;
        StressMode internalMicroStressTest;
        BusinessStressMode externalBLStressTest;
        bool surfaceTest;

        public delegate void DiagnosticTestRunningDelegate(bool running);
        public event DiagnosticTestRunningDelegate DiagnosticTestRunningChange = null;

        /// <summary>
        /// Timestamps for the test start, the last 30-second resend and the previous pass's local
        /// time; MinValue means never.
        /// </summary>
        DateTime testStart = DateTime.MinValue;
        DateTime lastAutomaticUpdate = DateTime.MinValue;
        DateTime lastCheckedTimeLtc = DateTime.MinValue;

        // Surface test
        DateTime surfaceTestStartDate = DateTime.MinValue;
        DateTime surfaceTestLastUpdateMessage = DateTime.MinValue;
        /// <summary>
        /// Surface test auto-stop period. Under a debugger it becomes TimeSpan.MaxValue, which no
        /// elapsed time can exceed, so the test stops only when switched off.
        /// </summary>
        TimeSpan surfaceTestTimeout = TimeSpan.FromSeconds(120);

        public DiagnosticsController()
        {
            // Sets the base task's Interval before Initialize starts it.
            Interval = 750;
            if (Debugger.IsAttached) surfaceTestTimeout = TimeSpan.MaxValue;
        }

        public void Initialize()
        {
            Start(null);
        }

        /// <summary>
        /// Resets the engine's counters and stamps the report's reset date. It keeps the current
        /// stress modes while a test runs and sends all none otherwise, and does nothing without a
        /// matching engine.
        /// </summary>
        public void ResetLogs()
        {
            if (Engine == null) return;
            if (TestState == DiagnosticTestDuration.off)
                SetDiagnosticTest(true, SystemStressMode.none, StressMode.none, BusinessStressMode.none);
            else
                SetDiagnosticTest(true, SystemStressTest, InternalMicroStressTest, ExternalBLStressTest);
        }

        [JsonIgnore]
        [Category("SURFACE")]
        [DisplayName("Surface test")]
        public bool SurfaceTest
        {
            get { return surfaceTest; }
            // Turning the test on records the start time that ExecuteDoWork measures the timeout
            // against. The surface is told the new test mode on either transition.
            set
            {
                if (surfaceTest == value) return;
                surfaceTest = value;
                if (surfaceTest) surfaceTestStartDate = MonotonicClock.UtcNow;
                else surfaceTestStartDate = DateTime.MinValue;
                EngineLogger.ShowMessageAndAddLog(GalvoRo.MessageBoxType.Information, $"Surface test mode {(surfaceTest ? "started" : "stopped")}", surfaceTest ? -1 : 4000);
                SurfaceManager.Instance.InvokeMethod("SetTestMode", surfaceTest);
            }
        }

        [JsonIgnore]
        [Category("SURFACE")]
        [DisplayName("Surface restore")]
        public bool SurfaceRestore
        {
            get { return false; }
            // Write-only trigger: reading always returns false, assigning true asks the surface to
            // restore its channel boards, and assigning false does nothing.
            set
            {
                if (value) SurfaceManager.Instance.InvokeMethod("RestoreChannelBoards");
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Test status")]
        public DiagnosticTestDuration TestState
        {
            get { return testState; }
            // Any change restarts the timer and resets the engine with every mode set to none. The
            // chosen stress modes reach the engine on the next periodic pass, which
            // UpdateRunningTest makes immediate. The event reports running when the state's
            // numeric value is non-zero.
            set
            {
                if (testState == value) return;
                testState = value;

                testStart = MonotonicClock.UtcNow;
                MixerInterfaceDiagnosticReport.Instance.TestStartDate = DateTime.Now;
                MixerInterfaceDiagnosticReport.Instance.TestState = testState;
                if (testState == DiagnosticTestDuration.off)
                    EngineLogger.ShowMessageAndAddLog(GalvoRo.MessageBoxType.Information, $"Stress test stop", 5000, true);
                else
                    EngineLogger.ShowMessageAndAddLog(GalvoRo.MessageBoxType.Information, $"Stress test start for {(testState).GetDescription()}", 5000, true);
                SetDiagnosticTest(true, SystemStressMode.none, StressMode.none, BusinessStressMode.none);
                UpdateRunningTest();
                if (DiagnosticTestRunningChange != null) DiagnosticTestRunningChange((long)testState!=0);
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("System stress")]
        public SystemStressMode SystemStressTest
        {
            get { return systemStressTest; }
            set
            {
                // A mode change takes effect on the next pass; UpdateRunningTest forces that pass
                // to resend.
                if (systemStressTest == value) return;
                systemStressTest = value;
                UpdateRunningTest();
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Internal stress")]
        public StressMode InternalMicroStressTest
        {
            get { return internalMicroStressTest; }
            set
            {
                if (internalMicroStressTest == value) return;
                internalMicroStressTest = value;
                UpdateRunningTest();
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("External business logic stress")]
        public BusinessStressMode ExternalBLStressTest
        {
            get { return externalBLStressTest; }
            set
            {
                if (externalBLStressTest == value) return;
                externalBLStressTest = value;
                UpdateRunningTest();
            }
        }

        AbstractTaltavioDSPEngine Engine
        {
            get
            {
                // Returns null unless the active engine is this DSP engine type, so every engine
                // call in the class depends on this check.
                if (!(AbstractEngine.Instance is AbstractTaltavioDSPEngine)) return null;
                return AbstractEngine.Instance as AbstractTaltavioDSPEngine;
            }
        }

        /// <summary>
        /// Clearing lastAutomaticUpdate makes the next pass's 30-second check succeed at once, so
        /// new modes are sent right away. It then blocks the caller while the task is busy, polling
        /// every 100 ms and giving up with a warning after 2 seconds. It returns early with no
        /// engine or no running test.
        /// </summary>
        void UpdateRunningTest()
        {
            if (Engine == null) return;
            if (TestState == DiagnosticTestDuration.off) return;

            Stopwatch sw = new Stopwatch();
            lastAutomaticUpdate = DateTime.MinValue;
            sw.Start();
            while (IsBusy)
            {
                if (sw.ElapsedMilliseconds > 2000)
                {
                    EngineLogger.AddLog(ENUM_LogType.Warning, "Cannot set diagnostic test: thread busy");
                    return;
                }
                Thread.Sleep(100);
            }
        }

        protected override void ExecuteDoWork(object o)
        {            
            if(SurfaceTest)
            {
                // Remaining time example: 45.3 s after the start gives (int)(120 - 45.3) = 74
                // seconds. The message repeats at most once a second.
                if (MonotonicClock.UtcNow.Subtract(surfaceTestStartDate) > surfaceTestTimeout) SurfaceTest = false;
                else if (MonotonicClock.UtcNow.Subtract(surfaceTestLastUpdateMessage).TotalSeconds > 1)
                {
                    surfaceTestLastUpdateMessage = MonotonicClock.UtcNow;
                    int remain = (int)(surfaceTestTimeout.TotalSeconds - MonotonicClock.UtcNow.Subtract(surfaceTestStartDate).TotalSeconds);
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.Information, string.Format("Surface test in progress {0} secs remaining", remain));
                }
            }

            // The first pass only records the time. Afterwards, the changed-second comparison
            // fires the report once even if two passes land in the same second.
            if (lastCheckedTimeLtc != DateTime.MinValue)
            {
                DateTime currentTime = DateTime.Now;
                if (lastCheckedTimeLtc.Second != currentTime.Second && currentTime.Hour == 23 && currentTime.Minute == 59 && currentTime.Second == 59)
                {
                    // The daily report is skipped while a stress test runs; after logging,
                    // ResetLogs clears the engine's counters.
                    if (MixerInterfaceDiagnosticReport.Instance.TestState == DiagnosticTestDuration.off)
                    {
                        string report = "Diagnostic report: " + Environment.NewLine + 
                            MixerInterfaceDiagnosticReport.Instance.ToString() + GetMixerDevicesVersion();
                        EngineLogger.AddLog(ENUM_LogType.EventDiagnostics, report, true);
                        ResetLogs();
                    }
                }
            }            
            lastCheckedTimeLtc = DateTime.Now;

            if (TestState == DiagnosticTestDuration.off) return;
            // The enum's numeric value is the test duration in minutes. Setting TestState to off
            // inside this pass runs the setter's reset, message and event.
            if (MonotonicClock.UtcNow.Subtract(testStart).TotalMinutes >= (int)TestState)
            {
                string path;
                EngineLogger.AddExtraLogOnSingleFile("diagnostics", MixerInterfaceDiagnosticReport.Instance.ToString() + Environment.NewLine + new string('-', 90) + Environment.NewLine, out path);
                EngineLogger.AddLog(ENUM_LogType.Information, $"Stress test finished, write report file {path}", true);
                TestState = DiagnosticTestDuration.off;
            }
            else
            {                
                // Resends the current modes every 30 seconds, without a reset.
                if (MonotonicClock.UtcNow.Subtract(lastAutomaticUpdate).TotalSeconds < 30) return;                
                if (Engine != null) SetDiagnosticTest(false, SystemStressTest, InternalMicroStressTest, ExternalBLStressTest);
                lastAutomaticUpdate = MonotonicClock.UtcNow;
            }
        }

        void SetDiagnosticTest(bool reset, SystemStressMode stressMode, StressMode internalMicro, BusinessStressMode externalBusinessLogic)
        {
            if (Engine != null) Engine.SetDiagnosticTest(reset, stressMode, internalMicro, externalBusinessLogic);
            // The reset date is stamped even when no engine is present.
            if (reset) MixerInterfaceDiagnosticReport.Instance.LastResetDate = DateTime.Now;
        }

        /// <summary>
        /// Builds the version block for the daily report. The product name is always included. When
        /// the engine implements IOxygenEngine it adds bridge and master versions and bridge state,
        /// then a full DSP/MCU list on Z8-compatible products (optional entries only when IsSet) or
        /// a single DSP line otherwise. It ends with one line per installed channel board, up to
        /// five.
        /// </summary>
        string GetMixerDevicesVersion()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Empty);
            sb.AppendLine("Product Name : " + SystemHelper.MixerVersion.Product.GetDescription());
            var engine = AbstractEngine.Instance as OxygenEngine.Plugins.Engine.Interfaces.IOxygenEngine;
            if (engine != null)
            {
                sb.AppendLine("Bridge Version : " + engine.DSPVersion.BridgeVersion.ToShortString());
                sb.AppendLine("Master Version : " + engine.DSPVersion.Master.ToStringNAIfZero());
                sb.AppendLine(string.Format("Bridge Status : {0}", engine.DSPVersion.BridgeVersion.BridgeState));

                bool isZ8Product = SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.Z8);
                if (isZ8Product) {
                    sb.AppendLine("FPGA Version : " + engine.DSPVersion.FPGA.ToStringNAIfZero());
                    sb.AppendLine("AUDIO1 DSP: " + engine.DSPVersion.DSP1.ToStringNAIfZero());
                    if (engine.DSPVersion.uDSP1.IsSet) sb.AppendLine("AUDIO1 MCU: " + engine.DSPVersion.uDSP1.ToStringNAIfZero());
                    if (engine.DSPVersion.DSP2.IsSet) sb.AppendLine("AUDIO2 DSP: " + engine.DSPVersion.DSP2.ToStringNAIfZero());
                    if (engine.DSPVersion.uDSP2.IsSet) sb.AppendLine("AUDIO2 MCU: " + engine.DSPVersion.uDSP2.ToStringNAIfZero());
                    if (engine.DSPVersion.MatrixuDSP.IsSet) sb.AppendLine("Matrix DSP: " + engine.DSPVersion.MatrixuDSP.ToStringNAIfZero());
                    if (engine.DSPVersion.DanteDSP1.IsSet) sb.AppendLine("Dante1 DSP: " + engine.DSPVersion.DanteDSP1.ToStringNAIfZero());
                    if (engine.DSPVersion.DanteDSP2.IsSet) sb.AppendLine("Dante2 DSP: " + engine.DSPVersion.DanteDSP2.ToStringNAIfZero());
                    if (engine.DSPVersion.DanteDSP3.IsSet) sb.AppendLine("Dante3 DSP: " + engine.DSPVersion.DanteDSP3.ToStringNAIfZero());
                }
                else
                {
                    sb.AppendLine("DSP Version : " + engine.DSPVersion.DSP1.ToStringNAIfZero());
                }

                // Only shows the installed channel boards ...
                if (engine.DSPVersion.BridgeVersion.ChannelBoardsCount > 0) sb.AppendLine("Channel 1 MCU: " + engine.DSPVersion.ChannelBoard_1.ToStringNAIfZero());
                if (engine.DSPVersion.BridgeVersion.ChannelBoardsCount > 1) sb.AppendLine("Channel 2 MCU: " + engine.DSPVersion.ChannelBoard_2.ToStringNAIfZero());
                if (engine.DSPVersion.BridgeVersion.ChannelBoardsCount > 2) sb.AppendLine("Channel 3 MCU: " + engine.DSPVersion.ChannelBoard_3.ToStringNAIfZero());
                if (engine.DSPVersion.BridgeVersion.ChannelBoardsCount > 3) sb.AppendLine("Channel 4 MCU: " + engine.DSPVersion.ChannelBoard_4.ToStringNAIfZero());
                if (engine.DSPVersion.BridgeVersion.ChannelBoardsCount > 4) sb.AppendLine("Channel 5 MCU: " + engine.DSPVersion.ChannelBoard_5.ToStringNAIfZero());
            }
            return sb.ToString();
        }
    }
}
