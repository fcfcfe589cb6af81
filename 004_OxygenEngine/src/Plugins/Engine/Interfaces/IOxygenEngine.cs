/*
 * Full engine contract built on IMonitoringEngine. It adds two recording buses, a tone generator,
 * mic data keyed by SourceMicMono, and settable serial number, MAC address and DSP version. Its
 * methods cover GPIO setup, telephone and Bluetooth source setup from a Mixer, and VU meter
 * sampling and mode. They also cover GPO outputs, tone frequency, date/time and NTP, diagnostic
 * stress tests, hardware status reports and an output enable switch.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Engine.Interfaces
{

    public interface IOxygenEngine : IMonitoringEngine
    {
        BusRec BusRec1 { get; }

        BusRec BusRec2 { get; }

        SourceToneGenerator ToneGenerator { get; }

        Dictionary<SourceMicMono, SourceMicData> SourceMicIndexes { get; }

        string SerialNumber { get; set; }

        string MacAddress { get; set; }

        TaltavioDSPVersion DSPVersion { get; set; }

        void InitGPIOController(GPIOController GPIOController);

        void InitTelBtSources(Mixer mixer);

        void UpdateVuMeterSignalsSamplingAndMode();

        void SetMicrophoneGPO(SourceMicGPI mic, bool value);

        void SetToneGeneratorFrequency(ToneGeneratorFrequency frequency);

        void SetGPO(GPOGate index, int subIndex, bool value);

        /// <summary>
        /// Takes no arguments, while DSPVersion can also be assigned directly through its setter.
        /// </summary>
        void UpdateDSPVersion();

        void SetDateTimeValue(DateTime time);

        void SetDateTimeNTP(bool ntpOn);

        void SetDiagnosticTest(bool reset, SystemStressMode stressMode, StressMode internalMicro, BusinessStressMode externalBusinessLogic);

        void ManageHardwareStatus(int status, string boardName);

        void SetOutputEnabled(bool enable);
    }
}
