/*
 * Internal hook that applies expander settings for one Source.
 */
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Engine.Interfaces
{
    internal interface IExpanderEngine
    {
        void ApplyExpander(Source s);
    }
}
