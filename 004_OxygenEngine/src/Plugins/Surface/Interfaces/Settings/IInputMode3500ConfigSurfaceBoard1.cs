using OxygenEngine.Model.Settings;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Settings
{
    public interface IInputMode3500ConfigSurfaceBoard1 : ISurface, IDisposable, IGainChangerSurface
    {
        void SetInputModeLine1(InputMode3500Line1 value);
        void SetInputModeLine2(InputMode3500Line2 value);
        void SetInputModeLine3(InputMode3500Line3 value);
        void SetInputModeLine4(InputMode3500Line4 value);
        void SetInputModeUsb1(InputMode3500Usb1 value);
        void SetInputModeTel1(InputMode3500Tel1 value);
    }
}
