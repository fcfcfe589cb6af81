/*
 * Bridge target configuration with usb as 0 and dante as 1, each with a description.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{

    public enum TaltavioDSPBridgeTargetConfigO1k
    {
        [Description("USB")]
        usb = 0,
        [Description("DANTE")]
        dante = 1
    }
}
