/*
 * Holds a gain as left, right and mono values, all equal when built from one number and set to
 * EngineHelper.MutedBLevel by the parameterless constructor.
 */
using OxygenEngine.Model;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    /// <summary> Stereo gain value
    /// </summary>
    public class StereoGainValue
    {
        public StereoGainValue()
            : this(EngineHelper.MutedBLevel)
        {

        }

        public StereoGainValue(double monoValue)
        {
            ValueL = monoValue;
            ValueR = monoValue;
            MonoValue = monoValue;
        }

        public double ValueL { get; set; }

        public double ValueR { get; set; }

        public double MonoValue { get; set; }

        /// <summary>
        /// Mute depends only on MonoValue, so changing ValueL or ValueR alone never mutes or
        /// unmutes.
        /// </summary>
        public bool IsMute => MonoValue <= EngineHelper.MutedBLevel;

        public static StereoGainValue operator +(StereoGainValue val1, StereoGainValue val2)
        {
            // Adds channel by channel: (mono 0, L -4, R -8) plus (mono -3, L -3, R -3) gives mono
            // -3, L -7, R -11.
            var strValue = new StereoGainValue(val1.MonoValue + val2.MonoValue);
            strValue.ValueL = val1.ValueL + val2.ValueL;
            strValue.ValueR = val1.ValueR + val2.ValueR;
            return strValue;
        }

        public override string ToString()
        {
            return $"{MonoValue}";
        }
    }
}
