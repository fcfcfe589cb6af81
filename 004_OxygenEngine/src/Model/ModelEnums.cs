/*
 * Enumerations for mixer settings, with Description giving each member's label. Several enums run
 * parallel by number rather than by name, such as the three stereo modes, the two EQ frequency
 * lists and the two colour lists. A numeric cast between them keeps its meaning only where the
 * numbers line up. TrackState sits in the OxygenEngine namespace instead of OxygenEngine.Model.
 */
using System.ComponentModel;

namespace OxygenEngine.Model
{
    /// <summary>
    /// Post_fader is 0, the value an unset field of this type holds.
    /// </summary>
    public enum OutputMode : long
    {
        [Description("POST FADER")]
        Post_fader = 0,
        [Description("PRE FADER")]
        Pre_fader = 1,
        [Description("PRE FADER ALWAYS ON")]
        Pre_fader_always_on = 2
    }

    /// <summary>
    /// Values 0 to 3 match SourceStereoModeValue and, apart from mono, ToneStereoModeValue.
    /// </summary>
    public enum OutStereoModeValue : long
    {
        [Description("STEREO")]
        stereo = 0,
        [Description("MONO")]
        mono = 1,
        [Description("ONLY L")]
        only_l = 2,
        [Description("ONLY R")]
        only_r = 3,
    }

    public enum SourceStereoModeValue : long
    {
        [Description("STEREO")]
        stereo = 0,
        [Description("MONO")]
        mono = 1,
        [Description("ONLY L")]
        only_l = 2,
        [Description("ONLY R")]
        only_r = 3,
        [Description("INV. L")]
        inv_l = 4,
        [Description("INV. R")]
        inv_r = 5,
        [Description("INV. L&R")]
        inv_lr = 6,
        /// <summary>
        /// default_mode is an alias of stereo (0); with two names for one value, Enum.ToString may
        /// return either.
        /// </summary>
        default_mode = stereo
    }

    /// <summary>
    /// There is no member 1 (mono); 2 and 3 keep the same numbers as in the other stereo enums.
    /// </summary>
    public enum ToneStereoModeValue : long
    {
        [Description("STEREO")]
        stereo = 0,
        [Description("ONLY L")]
        only_l = 2,
        [Description("ONLY R")]
        only_r = 3,
    }

    /// <summary>
    /// Each attenuation's number equals its level, e.g. att_20 is -20; cut is 0, so numerically cut
    /// sorts above every attenuation.
    /// </summary>
    public enum CutAttLevel : long
    {
        [Description("CUT")]
        cut = 0,
        [Description("ATT -10")]
        att_10 = -10,
        [Description("ATT -20")]
        att_20 = -20,
        [Description("ATT -30")]
        att_30 = -30,
        [Description("ATT -40")]
        att_40 = -40,
        /// <summary>
        /// Cut and M_inf are aliases of cut (0).
        /// </summary>
        Cut = cut,
        M_inf = cut
    }

    /// <summary>
    /// There is no member 0; the modes start at 1.
    /// </summary>
    public enum BusMonitoringMode : long
    {
        [Description("SEL")]
        sel = 1,
        [Description("SEL+PFL")]
        sel_pfl = 2
    }

    /// <summary>
    /// off is 0, so an unset value reads as off.
    /// </summary>
    public enum EqCutEnableMode : long
    {
        [Description("OFF")]
        off = 0,
        [Description("ALWAYS ON")]
        always_on = 1,
        [Description("ON - EQ ON")]
        on_eq_on = 2
    }

    public enum EqBiquadMode : long
    {
        [Description("SHELVING")]
        shelving = 0,
        [Description("PEAK")]
        peak = 1,
    }

    /// <summary>
    /// Each value is the frequency in Hz times 10, e.g. 31.5 Hz is 315 and 20 kHz is 200000, so the
    /// decimal steps fit whole numbers.
    /// </summary>
    public enum EqFreqValue : long
    {
        [Description("31.5 Hz")]
        hz31_5 = 315,
        [Description("40 Hz")]
        hz40 = 400,
        [Description("50 Hz")]
        hz50 = 500,
        [Description("63 Hz")]
        hz63 = 630,
        [Description("80 Hz")]
        hz80 = 800,
        [Description("100 Hz")]
        hz100 = 1000,
        [Description("125 Hz")]
        hz125 = 1250,
        [Description("160 Hz")]
        hz160 = 1600,
        [Description("180 Hz")]
        hz180 = 1800,
        [Description("200 Hz")]
        hz200 = 2000,
        [Description("224 Hz")]
        hz224 = 2240,
        [Description("250 Hz")]
        hz250 = 2500,
        [Description("280 Hz")]
        hz280 = 2800,
        [Description("315 Hz")]
        hz315 = 3150,
        [Description("355 Hz")]
        hz355 = 3550,
        [Description("400 Hz")]
        hz400 = 4000,
        [Description("450 Hz")]
        hz450 = 4500,
        [Description("500 Hz")]
        hz500 = 5000,
        [Description("560 Hz")]
        hz560 = 5600,
        [Description("630 Hz")]
        hz630 = 6300,
        [Description("710 Hz")]
        hz710 = 7100,
        [Description("800 Hz")]
        hz800 = 8000,
        [Description("900 Hz")]
        hz900 = 9000,
        [Description("1 kHz")]
        khz1 = 10000,
        [Description("1.12 kHz")]
        khz1_12 = 11200,
        [Description("1.25 kHz")]
        khz1_25 = 12500,
        [Description("1.4 kHz")]
        khz1_4 = 14000,
        [Description("1.6 kHz")]
        khz1_6 = 16000,
        [Description("1.8 kHz")]
        khz1_8 = 18000,
        [Description("2 kHz")]
        khz2 = 20000,
        [Description("2.24 kHz")]
        khz2_24 = 22400,
        [Description("2.5 kHz")]
        khz2_5 = 25000,
        [Description("2.8 kHz")]
        khz2_8 = 28000,
        [Description("3.15 kHz")]
        khz3_15 = 31500,
        [Description("3.55 kHz")]
        khz3_55 = 35500,
        [Description("4 kHz")]
        khz4 = 40000,
        [Description("4.5 kHz")]
        khz4_5 = 45000,
        [Description("5 kHz")]
        khz5 = 50000,
        [Description("5.6 kHz")]
        khz5_6 = 56000,
        [Description("6.3 kHz")]
        khz6_3 = 63000,
        [Description("7.1 kHz")]
        khz7_1 = 71000,
        [Description("8 kHz")]
        khz8 = 80000,
        [Description("9 kHz")]
        khz9 = 90000,
        [Description("10 kHz")]
        khz10 = 100000,
        [Description("11.2 kHz")]
        khz11_2 = 112000,
        [Description("12.5 kHz")]
        khz12_5 = 125000,
        [Description("14 kHz")]
        khz14 = 140000,
        [Description("16 kHz")]
        khz16 = 160000,
        [Description("18 kHz")]
        khz18 = 180000,
        [Description("20 kHz")]
        khz20 = 200000
    }

    /// <summary>
    /// Same scale and same numbers as EqFreqValue from 200 Hz (2000) upward, so those values cast
    /// across by number; values below 2000 have no member here.
    /// </summary>
    public enum EqBandPassFreqValue : long
    {
        [Description("200 Hz")]
        hz200 = 2000,
        [Description("224 Hz")]
        hz224 = 2240,
        [Description("250 Hz")]
        hz250 = 2500,
        [Description("280 Hz")]
        hz280 = 2800,
        [Description("315 Hz")]
        hz315 = 3150,
        [Description("355 Hz")]
        hz355 = 3550,
        [Description("400 Hz")]
        hz400 = 4000,
        [Description("450 Hz")]
        hz450 = 4500,
        [Description("500 Hz")]
        hz500 = 5000,
        [Description("560 Hz")]
        hz560 = 5600,
        [Description("630 Hz")]
        hz630 = 6300,
        [Description("710 Hz")]
        hz710 = 7100,
        [Description("800 Hz")]
        hz800 = 8000,
        [Description("900 Hz")]
        hz900 = 9000,
        [Description("1 kHz")]
        khz1 = 10000,
        [Description("1.12 kHz")]
        khz1_12 = 11200,
        [Description("1.25 kHz")]
        khz1_25 = 12500,
        [Description("1.4 kHz")]
        khz1_4 = 14000,
        [Description("1.6 kHz")]
        khz1_6 = 16000,
        [Description("1.8 kHz")]
        khz1_8 = 18000,
        [Description("2 kHz")]
        khz2 = 20000,
        [Description("2.24 kHz")]
        khz2_24 = 22400,
        [Description("2.5 kHz")]
        khz2_5 = 25000,
        [Description("2.8 kHz")]
        khz2_8 = 28000,
        [Description("3.15 kHz")]
        khz3_15 = 31500,
        [Description("3.55 kHz")]
        khz3_55 = 35500,
        [Description("4 kHz")]
        khz4 = 40000,
        [Description("4.5 kHz")]
        khz4_5 = 45000,
        [Description("5 kHz")]
        khz5 = 50000,
        [Description("5.6 kHz")]
        khz5_6 = 56000,
        [Description("6.3 kHz")]
        khz6_3 = 63000,
        [Description("7.1 kHz")]
        khz7_1 = 71000,
        [Description("8 kHz")]
        khz8 = 80000,
        [Description("9 kHz")]
        khz9 = 90000,
        [Description("10 kHz")]
        khz10 = 100000,
        [Description("11.2 kHz")]
        khz11_2 = 112000,
        [Description("12.5 kHz")]
        khz12_5 = 125000,
        [Description("14 kHz")]
        khz14 = 140000,
        [Description("16 kHz")]
        khz16 = 160000,
        [Description("18 kHz")]
        khz18 = 180000,
        [Description("20 kHz")]
        khz20 = 200000
    }

    /// <summary>
    /// These members have no Description attributes, unlike the enums around it.
    /// </summary>
    public enum EqBandPassMode : long
    {
        none = 0,
        highPass = 1,
        lowPass = 2
    }

    /// <summary>
    /// Numbered implicitly from red = 0, so white is 6, color_4 is 10 and off is 11; inserting a
    /// member renumbers every one that follows.
    /// </summary>
    public enum MixerColor : long
    {
        [Description("RED")]
        red = 0,
        [Description("BLUE")]
        blue,
        [Description("GREEN")]
        green,
        [Description("YELLOW")]
        yellow,
        [Description("CYAN")]
        cyan,
        [Description("MAGENTA")]
        magenta,
        [Description("WHITE")]
        white,
        [Description("COLOR-1")]
        color_1,
        [Description("COLOR-2")]
        color_2,
        [Description("COLOR-3")]
        color_3,
        [Description("COLOR-4")]
        color_4,
        [Description("OFF")]
        off,
    }

    /// <summary>
    /// Matches MixerColor for 0 to 10. From 11 on the meaning differs: 11 is off there but
    /// same_color_30 here, and the list runs up to same_color_90 at 15.
    /// </summary>
    public enum MixerColorMute : long
    {
        [Description("RED")]
        red = 0,
        [Description("BLUE")]
        blue,
        [Description("GREEN")]
        green,
        [Description("YELLOW")]
        yellow,
        [Description("CYAN")]
        cyan,
        [Description("MAGENTA")]
        magenta,
        [Description("WHITE")]
        white,
        [Description("COLOR-1")]
        color_1,
        [Description("COLOR-2")]
        color_2,
        [Description("COLOR-3")]
        color_3,
        [Description("COLOR-4")]
        color_4,
        [Description("SAME COLOR -30%")]
        same_color_30,
        [Description("SAME COLOR -50%")]
        same_color_50,
        [Description("SAME COLOR -70%")]
        same_color_70,
        [Description("SAME COLOR -80%")]
        same_color_80,
        [Description("SAME COLOR -90%")]
        same_color_90
    }

    /// <summary>
    /// Plain int enum. Each distinct value is a single bit from 128 up to 32768, and no member is
    /// 0, so an unset value has no name.
    /// </summary>
    public enum ButtonLedState
    {
        off = 128,
        on = 256,
        on_dim = 512,
        blink = 1024,
        blink_fast = 2048,
        blink_fast_3sec_off = 4096,
        blink_fast_3sec_on = 8192,
        blink_dim = 16384,
        on_fake = 32768,
        /// <summary>
        /// OFF, ON, onstart, offstart and selected are aliases that share the values of the members
        /// they name.
        /// </summary>
        OFF = off,
        ON = on,
        onstart = on,
        offstart = off,
        selected = on_dim
    }

    /// <summary>
    /// The number equals the button shown, with none as 0.
    /// </summary>
    public enum SnapShotButton : long
    {
        [Description("NONE")]
        none = 0,
        [Description("1")]
        _1 = 1,
        [Description("2")]
        _2 = 2,
        [Description("3")]
        _3 = 3,
        [Description("4")]
        _4 = 4,
    }

    /// <summary>
    /// tone is 1 here but 6 in the BusRec source enums, so a cast between the two does not keep the
    /// name.
    /// </summary>
    public enum BusInputMode : long
    {
        [Description("BUS")]
        bus = 0,
        [Description("TONE GEN.")]
        tone = 1,
    }
}

namespace OxygenEngine
{
    /// <summary>
    /// Track states passed to IPlayerMixerEntity.SetTrackState; no_media is 0, so a default
    /// TrackState reads as no_media.
    /// </summary>
    public enum TrackState
    {
        no_media = 0,
        ready = 1,
        playing = 2,
        error = 3
    }
}
