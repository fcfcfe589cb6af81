using System.ComponentModel;

namespace OxygenProxy.Models
{
    /// <summary>
    /// How the web surfaces get their data.
    /// </summary>
    public enum WebSurfaceMode
    {
        [Description("NORMAL")]
        Normal,
        [Description("SINGLE DEVICE")]
        SingleDevice
    }
}
