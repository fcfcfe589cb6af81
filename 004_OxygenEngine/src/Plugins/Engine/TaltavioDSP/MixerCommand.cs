/*
 * Data holders for mixer commands and microphone source references. A MixerCommand holds either a
 * list of function and subfunction index pairs, optionally with an override protocol category, or
 * a gain matrix evaluator. A SourceMicData pairs a short index with a protocol category, which
 * defaults to hardware.
 */
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using OxygenProxy.Models.Interfaces;
using System;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public class MixerCommand
    {
        public MixerFunction[] Functions { get; private set; }
        public OxygenProtocolCategory OverrideCategory { get; set; } = OxygenProtocolCategory.None;
        /// <summary>
        /// Null unless set after construction, since no constructor assigns it.
        /// </summary>
        public MixerFunction[] GainZeroFunctions { get; set; } = null;
        public GainMatrixEvaluator GainEvaluator { get; private set; } = null;
        /// <summary>
        /// The params array is stored as given. Calling with no arguments yields an empty array,
        /// not null.
        /// </summary>
        public MixerCommand(params MixerFunction[] functions)
        {
            Functions = functions;
        }

        public MixerCommand(OxygenProtocolCategory overrideCategory, params MixerFunction[] functions)
        {
            OverrideCategory = overrideCategory;
            Functions = functions;
        }

        /// <summary>
        /// With this constructor, Functions stays null and OverrideCategory stays None.
        /// </summary>
        public MixerCommand(GainMatrixEvaluator gainEvaluator)
        {
            GainEvaluator = gainEvaluator;
        }
    }

    public class MixerFunction
    {
        public MixerFunction(int function, int subFunction)
        {
            FunctionIndex = function;
            SubfunctionIndex = subFunction;
        }
        public int FunctionIndex { get; set; }
        public int SubfunctionIndex { get; set; }
    }

    public class SourceMicData
    {
        /// <summary>
        /// Chains to the two-argument constructor with the hardware category.
        /// </summary>
        public SourceMicData(short index) : this(index, OxygenProtocolCategory.hardware)
        {
        }

        public SourceMicData(short index, OxygenProtocolCategory category)
        {
            Index = index;
            Category = category;
        }

        public short Index { get; set; }
        public OxygenProtocolCategory Category { get; set; } = OxygenProtocolCategory.hardware;
    }
}
