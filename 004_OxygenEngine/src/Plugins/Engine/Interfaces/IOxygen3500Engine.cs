/*
 * Extends IEngine with input mode setters for telco, Bluetooth and digital inputs, a digital
 * output sample rate setter and an enable switch for each entity. SetTelcoMode and
 * SetEntityEnabled accept any IMixerEntity, while the Bluetooth and digital setters take a Source.
 */
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenProxy.Models.Interfaces;
using System;

namespace OxygenEngine.Plugins.Engine.Interfaces
{
    public interface IOxygen3500Engine : IEngine, IDisposable
    {
        void SetTelcoMode(IMixerEntity sender, InputModeTelelphone_Telco mode);

        void SetBluetoothMode(Source sender, InputModeBluetooth_Stereo mode);

        void SetDigitalMode(Source sender, InputModeDigital_USB mode);

        void SetDigitalSampleRate(OutputDigitalStereoSampleRate sender, OxygenProtocolHardwareDigitalOutRate rate);

        void SetEntityEnabled(IMixerEntity entity, bool enable);
    }
}
