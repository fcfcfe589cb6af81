/*
 * Contract for a display surface. Initialize receives the Mixer. Properties expose the output, the
 * active, on-screen and pending-refresh flags, and the current page. Methods show timed messages
 * or a labelled knob with gain and pre-gain values, report a failed layout, set the refresh
 * interval, grab the screen and refresh the page.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display;
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IDisplay : ISurface, IGainChangerSurface
    {
        void Initialize(Mixer mixer);

        DisplayOutput Output { get; set; }
        bool Active { get; set; }
        bool OnScreen { get; set; }
        bool RefreshPending { get; set; }
        IDisplayPage CurrentPage { get; }

        void ShowMessage(MessageBoxType messageType, string message, int timeoutMsec);
        void ShowKnob(string label, RangeValue gain, RangeValue preGain, int timeout);
        void LayoutFailed(string layoutName);
        void SetRefreshInterval(RefreshInterval interval);
        void ScreenGrab();
        void PageRefresh();
    }
}
