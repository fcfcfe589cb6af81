/*
 * Extends IEasyCommand with a list of keys, per-key value formatting that reports success as a
 * bool and returns the pair through an out parameter, and Get and Set calls that work against a
 * SurfaceObserver.
 */
using GalvoRo.Protocols.Easy;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Communication
{
    public interface IEasyMixerCommand : IEasyCommand
    {
        List<string> Keys { get; }
        bool TryFormatValue(string name, object value, out KeyValuePair<string, string> result);
        bool Get(SurfaceObserver s, out Dictionary<string, string> result);
        bool Set(SurfaceObserver s);
    }
}
