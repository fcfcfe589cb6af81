using OxygenEngine.Model.Settings;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Settings
{
    public interface IInputMode3500ConfigSurfaceBoard2 : ISurface, IDisposable, IGainChangerSurface
    {
        void SetInputModeLine5(InputMode3500Line5 value);
        void SetInputModeLine6(InputMode3500Line6 value);
        void SetInputModeLine7(InputMode3500Line7 value);
        void SetInputModeLine8(InputMode3500Line8 value);
        void SetInputModeUsb2(InputMode3500Usb3 value);
        void SetInputModeTel2(InputMode3500Tel2 value);
    }
}
