/*
 * Internal automix hooks: switch a source's automix input on or off, and apply the final
 * compressor, autogain or expander for a SourceMicAutoMix.
 */
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Engine.Interfaces
{
    internal interface IAutomixEngine
    {
        void SetAutomixSource(ISourceAutoMixInput s, bool on);

        void SetAutomixFinalCompressor(SourceMicAutoMix s);

        void SetAutomixAutogain(SourceMicAutoMix s);

        void SetAutomixExpander(SourceMicAutoMix s, ISourceAutoMixInput inputModified);
    }
}
