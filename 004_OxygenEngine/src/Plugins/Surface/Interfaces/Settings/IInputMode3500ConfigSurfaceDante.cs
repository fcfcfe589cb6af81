/*
 * Dante input mode settings for In and Out groups, one method per channel pair named after the
 * pair's first channel: In1 takes InputMode3500Dante1_2, In3 takes 3_4, up to In15 with 15_16. In
 * and Out methods with the same number take the same enum type, so a value read for In5 can be
 * passed straight to Out5.
 */
using OxygenEngine.Model.Settings;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Settings
{
    public interface IInputMode3500ConfigSurfaceDante : ISurface, IDisposable, IGainChangerSurface
    {
        void SetInputModeDanteIn1(InputMode3500Dante1_2 value);
        void SetInputModeDanteIn3(InputMode3500Dante3_4 value);
        void SetInputModeDanteIn5(InputMode3500Dante5_6 value);
        void SetInputModeDanteIn7(InputMode3500Dante7_8 value);
        void SetInputModeDanteIn9(InputMode3500Dante9_10 value);
        void SetInputModeDanteIn11(InputMode3500Dante11_12 value);
        void SetInputModeDanteIn13(InputMode3500Dante13_14 value);
        void SetInputModeDanteIn15(InputMode3500Dante15_16 value);
        void SetInputModeDanteOut1(InputMode3500Dante1_2 value);
        void SetInputModeDanteOut3(InputMode3500Dante3_4 value);
        void SetInputModeDanteOut5(InputMode3500Dante5_6 value);
        void SetInputModeDanteOut7(InputMode3500Dante7_8 value);
        void SetInputModeDanteOut9(InputMode3500Dante9_10 value);
        void SetInputModeDanteOut11(InputMode3500Dante11_12 value);
        void SetInputModeDanteOut13(InputMode3500Dante13_14 value);
        void SetInputModeDanteOut15(InputMode3500Dante15_16 value);
    }
}
