/*
 * Actions of the Easy protocol; each action's symbol is stored in its Description. SUBSCRIBE is an
 * alias with Subscribe's value, 2.
 */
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
        Unsubscribe,

        #region Aliases (other spellings used by the callers)

        SUBSCRIBE = Subscribe

        #endregion
    }
}
