/*
 * An HDMI menu display where Home always asks to exit the HDMI menu, and Back exits once the page
 * stack is empty and otherwise navigates back normally. It drives the surface's menu button LEDs
 * by method name through SurfaceManager.
 */
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenProxy.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Timers;
using OxygenEngine;

namespace OxygenEngine.Plugins.Display
{
    public class MenuDisplayHDMI : MenuDisplay
    {
        public MenuDisplayHDMI(string ip, int port, string templatesPath, DisplayOutput output, bool onScreen) : base(ip, port, templatesPath, output, onScreen)
        {
        }
        public MenuDisplayHDMI(string ip, int port, string templatesPath, DisplayOutput output, bool onScreen, string mirrorIp, int mirrorPort) : base(ip, port, templatesPath, output, onScreen, mirrorIp, mirrorPort)
        {
        }

        public override void NavigateHome()
        {
            FireMenuOnHdmiExitRequest();
        }

        public override void NavigateBack()
        {
            if (pageStack.Count == 0)
                FireMenuOnHdmiExitRequest();
            else
                base.NavigateBack();
        }

        /// <summary>
        /// Left and right LEDs light only when the current page is an INavigablePage with a
        /// neighbour in that direction. Esc and Home are lit unconditionally.
        /// </summary>
        protected override void MenuButtonsUpdate()
        {
            //Navigable page
            SurfaceManager.Instance.InvokeMethod("SetLeftLed", currentPage is INavigablePage && (currentPage as INavigablePage).PageLeft != null);
            SurfaceManager.Instance.InvokeMethod("SetRightLed", currentPage is INavigablePage && (currentPage as INavigablePage).PageRight != null);
            //Esc M'
            SurfaceManager.Instance.InvokeMethod("SetEscLed", true);
            SurfaceManager.Instance.InvokeMethod("SetHomeLed", true);
            SurfaceManager.Instance.InvokeMethod("SetOutputLed", OutputPageShowing());
        }



    }
}
