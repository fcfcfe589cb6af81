/*
 * Input-mode choices for sources. Each enum's numeric value picks how an input is used, and its
 * Description gives the label, which usually names the channels or pair involved. All are backed
 * by long, and most start at stereo = 0, so a zero or default value means the stereo mode. The
 * 3500 set gives one enum per input. The same member name can carry a different number in
 * different enums, so values must be matched by name when moving between them, not cast by number.
 */
using System.ComponentModel;
using OxygenProxy;
using OxygenUpdater;

namespace OxygenEngine.Model.Settings
{
    public enum InputModeDante_2Telco : long
    {
        [Description("DANTE ST 1-2")]
        stereo = 0,
        [Description("TELCO 4-5")]
        twoTelco = 1
    }
    public enum InputModeStereo3_2Mono : long
    {
        [Description("STEREO 3")]
        stereo = 0,
        [Description("MONO 5-6")]
        twoMono = 1
    }
    public enum InputModeStereo2_2Mono : long
    {
        [Description("STEREO 2")]
        stereo = 0,
        [Description("MONO 3-4")]
        twoMono = 1
    }
    public enum InputModeStereo_2Mono : long
    {
        [Description("STEREO")]
        stereo = 0,
        [Description("2 MONO")]
        twoMono = 1
    }
    public enum InputModeStereo_2Telco : long
    {
        [Description("STEREO")]
        stereo = 0,
        [Description("2 TELCO")]
        twoTelco = 1
    }
    /// <summary>
    /// twoMic is 2 here, but 3 in InputModeStereo1_2Mono_2Telco_2Mic, because that enum puts
    /// twoTelco at 2.
    /// </summary>
    public enum InputModeStereo_2Mono_2Mic : long
    {
        [Description("STEREO")]
        stereo = 0,
        [Description("2 MONO")]
        twoMono = 1,
        [Description("2 MIC")]
        twoMic = 2
    }
    public enum InputModeStereo_2Mono_2Telco : long
    {
        [Description("STEREO")]
        stereo = 0,
        [Description("2 MONO")]
        twoMono = 1,
        [Description("2 TELCO")]
        twoTelco = 2
    }
    /// <summary>
    /// Four modes in this order: stereo 0, twoMono 1, twoTelco 2, twoMic 3. The default value is
    /// stereo.
    /// </summary>
    public enum InputModeStereo1_2Mono_2Telco_2Mic : long
    {
        [Description("STEREO 1")]
        stereo = 0,
        [Description("MONO 3-4")]
        twoMono = 1,
        [Description("TELCO 2-3")]
        twoTelco = 2,
        [Description("MIC 4-5")]
        twoMic = 3
    }
    public enum InputModeStereo1_2Mono_2Telco : long
    {
        [Description("STEREO 1")]
        stereo = 0,
        [Description("MONO 1-2")]
        twoMono = 1,
        [Description("TELCO 2-3")]
        twoTelco = 2
    }
    /// <summary>
    /// Order is reversed from most enums in this file: bluetooth is 0 and so the default, and
    /// stereo is 1.
    /// </summary>
    public enum InputModeBluetooth_Stereo : long
    {
        [Description("BT")]
        bluetooth = 0,

        [Description("STEREO")]
        stereo = 1
    }
    /// <summary>
    /// mic is 0 and the default, and telco is 1.
    /// </summary>
    public enum InputModeMic_Telco : long
    {
        [Description("MIC")]
        mic = 0,
        [Description("TELCO")]
        telco = 1
    }
    /// <summary>
    /// telco is 0 and telephone 1 here, the reverse of InputMode3500Tel1 and InputMode3500Tel2.
    /// Casting a number between these enums therefore swaps the mode.
    /// </summary>
    public enum InputModeTelelphone_Telco : long
    {
        [Description("TELCO")]
        telco = 0,
        [Description("TELEPHONE")]
        telephone = 1
    }
    /// <summary>
    /// digital is 0 and usb 1, the reverse of InputMode3500Usb1 and InputMode3500Usb3, so a numeric
    /// cast between them swaps the mode.
    /// </summary>
    public enum InputModeDigital_USB : long
    {
        [Description("DIGITAL")]
        digital = 0,
        [Description("USB")]
        usb = 1
    }

    //3500 only
    public enum InputMode3500Line1 : long
    {
        [Description("STEREO 1")]
        stereo = 0,
        [Description("MONO 1-2")]
        twoMono = 1,
        [Description("MIC 4-5")]
        twoMic = 2,
    }
    public enum InputMode3500Line2 : long
    {
        [Description("STEREO 2")]
        stereo = 0,
        [Description("MONO 3-4")]
        twoMono = 1,
        [Description("TELCO 3-4")]
        twoTelco = 2,
    }
    public enum InputMode3500Line3 : long
    {
        [Description("STEREO 3")]
        stereo = 0,
        [Description("MONO 5-6")]
        twoMono = 1,
        [Description("TELCO 5-6")]
        twoTelco = 2,
    }
    public enum InputMode3500Line4 : long
    {
        [Description("STEREO 4")]
        stereo = 0,
        [Description("BT 1")]
        bt = 1,
    }
    public enum InputMode3500Line5 : long
    {
        [Description("STEREO 5")]
        stereo = 0,
        [Description("MONO 7-8")]
        twoMono = 1,
        [Description("MIC 9-10")]
        twoMic = 2,
    }
    public enum InputMode3500Line6 : long
    {
        [Description("STEREO 6")]
        stereo = 0,
        [Description("MONO 9-10")]
        twoMono = 1,
        [Description("TELCO 7-8")]
        twoTelco = 2,
    }
    public enum InputMode3500Line7 : long
    {
        [Description("STEREO 7")]
        stereo = 0,
        [Description("MONO 11-12")]
        twoMono = 1,
        [Description("TELCO 9-10")]
        twoTelco = 2,
    }
    public enum InputMode3500Line8 : long
    {
        [Description("STEREO 8")]
        stereo = 0,
        [Description("BT 2")]
        bt = 1,
    }
    public enum InputMode3500Tel1 : long
    {
        /// <summary>
        /// On both telephone inputs telephone is 0, the default value, and telco is 1.
        /// </summary>
        [Description("TELEPHONE 1")]
        telephone = 0,
        [Description("TELCO 1")]
        telco = 1
    }
    public enum InputMode3500Tel2 : long
    {
        [Description("TELEPHONE 2")]
        telephone = 0,
        [Description("TELCO 2")]
        telco = 1
    }

    public enum InputMode3500Usb1 : long
    {
        /// <summary>
        /// Usb1 and Usb3 both put usb at 0 and digital at 1. Their labels name DIGITAL 1 and
        /// DIGITAL 2 respectively.
        /// </summary>
        [Description("USB 1")]
        usb = 0,
        [Description("DIGITAL 1")]
        digital = 1
    }
    public enum InputMode3500Usb3 : long
    {
        [Description("USB 3")]
        usb = 0,
        [Description("DIGITAL 2")]
        digital = 1
    }

    /// <summary>
    /// Every Dante pair enum uses stereo 0, mono 1 and telco 2, and only the pair numbers in the
    /// labels differ. A value cast from one pair's enum to another keeps its mode.
    /// </summary>
    public enum InputMode3500Dante1_2 : long
    {
        [Description("DANTE ST 1/2")]
        stereo = 0,
        [Description("DANTE MONO 1-2")]
        mono = 1,
        [Description("DANTE TELCO 1-2")]
        telco = 2
    }
    public enum InputMode3500Dante3_4 : long
    {
        [Description("DANTE ST 3/4")]
        stereo = 0,
        [Description("DANTE MONO 3-4")]
        mono = 1,
        [Description("DANTE TELCO 3-4")]
        telco = 2
    }
    public enum InputMode3500Dante5_6 : long
    {
        [Description("DANTE ST 5/6")]
        stereo = 0,
        [Description("DANTE MONO 5-6")]
        mono = 1,
        [Description("DANTE TELCO 5-6")]
        telco = 2
    }
    public enum InputMode3500Dante7_8 : long
    {
        [Description("DANTE ST 7/8")]
        stereo = 0,
        [Description("DANTE MONO 7-8")]
        mono = 1,
        [Description("DANTE TELCO 7-8")]
        telco = 2
    }
    public enum InputMode3500Dante9_10 : long
    {
        [Description("DANTE ST 9/10")]
        stereo = 0,
        [Description("DANTE MONO 9-10")]
        mono = 1,
        [Description("DANTE TELCO 9-10")]
        telco = 2
    }
    public enum InputMode3500Dante11_12 : long
    {
        [Description("DANTE ST 11/12")]
        stereo = 0,
        [Description("DANTE MONO 11-12")]
        mono = 1,
        [Description("DANTE TELCO 11-12")]
        telco = 2
    }
    public enum InputMode3500Dante13_14 : long
    {
        [Description("DANTE ST 13/14")]
        stereo = 0,
        [Description("DANTE MONO 13-14")]
        mono = 1,
        [Description("DANTE TELCO 13-14")]
        telco = 2
    }
    public enum InputMode3500Dante15_16 : long
    {
        [Description("DANTE ST 15/16")]
        stereo = 0,
        [Description("DANTE MONO 15-16")]
        mono = 1,
        [Description("DANTE TELCO 15-16")]
        telco = 2
    }
}
