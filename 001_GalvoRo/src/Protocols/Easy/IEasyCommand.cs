/*
 * A parsed Easy command with a name, an action and a value. Clone takes string parameters for the
 * copy it returns.
 */
using System;

namespace GalvoRo.Protocols.Easy
{
    public interface IEasyCommand
    {
        string Name { get; }
        EasyAction Action { get; set; }
        string Value { get; set; }
        string Command { get; set; }
        bool IsInvalid { get; }
        IEasyCommand Clone(params string[] parms);
    }
}
