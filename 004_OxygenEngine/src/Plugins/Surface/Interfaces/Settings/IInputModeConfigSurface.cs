using OxygenEngine.Model.Settings;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Settings
{
    public interface IInputModeConfigSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetInputModeMic5(InputModeMic_Telco value);
        void SetInputModeLine1(InputModeStereo_2Mono value);
        void SetInputModeLine2(InputModeStereo_2Mono value);
        void SetInputModeLine3(InputModeStereo_2Mono value);
        void SetInputModeLine4(InputModeStereo_2Telco value);
        void SetInputModeLine5(InputModeStereo_2Telco value);
        void SetInputModeDante(bool value);
    }
}
