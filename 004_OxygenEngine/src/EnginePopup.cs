/*
 * Raises a static request to show a labelled gain and preamp popup; listeners subscribe to
 * ShowPopupWidgetRequest, and nothing happens when none are attached.
 */
using OxygenEngine.Model;

namespace OxygenEngine
{
    public class EnginePopup
    {
        public delegate void ShowPopupWidgetEngineLogDelegate(string label, RangeValue gain, RangeValue preamp, int timeoutMsec);
        public static event ShowPopupWidgetEngineLogDelegate ShowPopupWidgetRequest;

        /// <summary>
        /// Uses a 3000 ms timeout.
        /// </summary>
        public static void ShowPopupWidget(string label, RangeValue value, RangeValue preamp)
        {
            ShowPopupWidget(label, value, preamp, 3000);
        }
        public static void ShowPopupWidget(string label, RangeValue value, RangeValue preamp, int timeout)
        {
            if (ShowPopupWidgetRequest != null)
                ShowPopupWidgetRequest(label, value, preamp, timeout);
        }
    }
}
