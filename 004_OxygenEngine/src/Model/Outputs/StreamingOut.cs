/*
 * Maps streaming output choices to long values with display labels. The bitrate enums store list
 * positions from 0, not rates. Each codec has its own list, so the same rate has a different
 * number per codec: 128 kbps is 5 for AAC, 8 for MP3/MP2 and 16 for Opus.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// Streaming Out Bitrate Values
    /// </summary>
    public enum StreamingOutBitrateAac : long
    {
        /// <summary>
        /// There are nine AAC steps, 0 to 8; the rate appears only in the member name and label.
        /// </summary>
        [Description("32 kbps")]
        _32k = 0,
        [Description("40 kbps")]
        _40k = 1,
        [Description("48 kbps")]
        _48k = 2,
        [Description("64 kbps")]
        _64k = 3,
        [Description("96 kbps")]
        _96k = 4,
        [Description("128 kbps")]
        _128k = 5,
        [Description("160 kbps")]
        _160k = 6,
        [Description("192 kbps")]
        _192k = 7,
        [Description("256 kbps")]
        _256k = 8,
    }

    /// <summary>
    /// Streaming Out Bitrate Values
    /// </summary>
    public enum StreamingOutBitrateMp3Mp2 : long
    {
        /// <summary>
        /// There are fifteen steps, 0 to 14, shared by MP3 and MP2. Unlike AAC, this list includes
        /// 56, 80, 112, 140, 224 and 320 kbps, so indexes from 3 upward differ from the AAC enum.
        /// </summary>
        [Description("32 kbps")]
        _32k = 0,
        [Description("40 kbps")]
        _40k = 1,
        [Description("48 kbps")]
        _48k = 2,
        [Description("56 kbps")]
        _56k = 3,
        [Description("64 kbps")]
        _64k = 4,
        [Description("80 kbps")]
        _80k = 5,
        [Description("96 kbps")]
        _96k = 6,
        [Description("112 kbps")]
        _112k = 7,
        [Description("128 kbps")]
        _128k = 8,
        [Description("140 kbps")]
        _140k = 9,
        [Description("160 kbps")]
        _160k = 10,
        [Description("192 kbps")]
        _192k = 11,
        [Description("224 kbps")]
        _224k = 12,
        [Description("256 kbps")]
        _256k = 13,
        [Description("320 kbps")]
        _320k = 14,
    }

    /// <summary>
    /// Streaming Out Bitrate Values
    /// </summary>
    public enum StreamingOutBitrateOpus : long
    {
        /// <summary>
        /// There are twenty-three steps, 0 to 22, starting lower at 6 kbps. From 32 kbps (8) upward
        /// the rates repeat the MP3/MP2 list shifted by 8, so 320 kbps is 14 there and 22 here.
        /// </summary>
        [Description("6 kbps")]
        _6k = 0,
        [Description("8 kbps")]
        _8k = 1,
        [Description("10 kbps")]
        _10k = 2,
        [Description("12 kbps")]
        _12k = 3,
        [Description("16 kbps")]
        _16k = 4,
        [Description("20 kbps")]
        _20k = 5,
        [Description("24 kbps")]
        _24k = 6,
        [Description("28 kbps")]
        _28k = 7,
        [Description("32 kbps")]
        _32k = 8,
        [Description("40 kbps")]
        _40k = 9,
        [Description("48 kbps")]
        _48k = 10,
        [Description("56 kbps")]
        _56k = 11,
        [Description("64 kbps")]
        _64k = 12,
        [Description("80 kbps")]
        _80k = 13,
        [Description("96 kbps")]
        _96k = 14,
        [Description("112 kbps")]
        _112k = 15,
        [Description("128 kbps")]
        _128k = 16,
        [Description("140 kbps")]
        _140k = 17,
        [Description("160 kbps")]
        _160k = 18,
        [Description("192 kbps")]
        _192k = 19,
        [Description("224 kbps")]
        _224k = 20,
        [Description("256 kbps")]
        _256k = 21,
        [Description("320 kbps")]
        _320k = 22,
    }

    /// <summary>
    /// Streaming Out Bandwidth
    /// </summary>
    public enum StreamingOutOpusBandwidth : long
    {
        /// <summary>
        /// Bandwidth steps 0 to 4 widen in order; auto is 5, after full, so a numeric comparison
        /// places it above full.
        /// </summary>
        [Description("Narrow")]
        narrow = 0,
        [Description("Medium")]
        medium = 1,
        [Description("Wide")]
        wide = 2,
        [Description("Ultrawide")]
        ultrawide = 3,
        [Description("Full")]
        full = 4,
        [Description("Auto")]
        auto = 5,
    }

    /// <summary>
    /// SVE output type
    /// </summary>
    public enum OutSimpleModeValue : long
    {
        /// <summary>
        /// stereo is the only member and is 0, which is also the default value.
        /// </summary>
        [Description("STEREO")]
        stereo = 0,
    }
}
