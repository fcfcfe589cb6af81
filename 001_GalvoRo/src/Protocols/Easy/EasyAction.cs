using System.ComponentModel;

namespace GalvoRo.Protocols.Easy
{
    public enum EasyAction
    {
        [Description("?")]
        Get,
        [Description("=")]
        Set,
        [Description("+")]
        Subscribe,
        [Description("-")]
        Unsubscribe
    }
}
