/*
 * Error codes of the Easy protocol, numbered 400 to 407, with each code's text in its Description
 * attribute. The numbers are assigned explicitly, so reordering the members does not change them.
 */
using System.ComponentModel;

namespace GalvoRo.Protocols.Easy
{
    public enum EasyCodes
    {
        [Description("GET ERROR")]
        GetError = 400,
        [Description("SET ERROR")]
        SetError = 401,
        [Description("SUBSCRIBE ERROR")]
        SubscribeError = 402,
        [Description("UNSUBSCRIBE ERROR")]
        UnsubscribeError = 403,
        [Description("UNKNOWN COMMAND/S ERROR")]
        UnknownCommandError = 404,
        [Description("INVALID ARGUMENT/S ERROR")]
        InvalidArgumentError = 405,
        [Description("PROCESS COMMAND/S ERROR")]
        ProcessCommandError = 406,
        [Description("SUBSCRIBE ALREADY EXISTS ERROR")]
        SubscribeAlreadyExistsError = 407
    }
}
