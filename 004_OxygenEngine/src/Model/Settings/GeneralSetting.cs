/*
 * Choices for engine settings, each an enum whose Description attribute holds the text shown for a
 * member and whose explicit number fixes its value, whatever the declaration order. Every enum
 * here is backed by long except TimeSyncMode, which keeps the default int and has no labels. Some
 * members carry OxygenIgnore attributes naming a Product, which tag them for whatever code reads
 * that attribute. Zero is the default value of each enum.
 */
using System.ComponentModel;
using OxygenProxy;
using OxygenUpdater;

namespace OxygenEngine.Model.Settings
{
    /// <summary>
    /// Zero, the default for a new field, selects the SINGLE PFL label.
    /// </summary>
    public enum PflModeEnum : long
    {
        [Description("SINGLE PFL")]
        single_cut = 0,
        [Description("SUM PFL")]
        sum_cut = 1
    }
    /// <summary>
    /// Each value equals its interval in milliseconds, so a cast gives the period directly:
    /// (long)RefreshInterval._75 is 75. Zero is shown as OFF. A number that is not listed still
    /// casts to this type but has no member and no Description.
    /// </summary>
    public enum RefreshInterval : long
    {
        [Description("OFF")]
        _0 = 0,
        [Description("25 ms")]
        _25 = 25,
        [Description("50 ms")]
        _50 = 50,
        [Description("60 ms")]
        _60 = 60,
        [Description("70 ms")]
        _70 = 70,
        [Description("75 ms")]
        _75 = 75,
        [Description("80 ms")]
        _80 = 80,
        [Description("90 ms")]
        _90 = 90,
        [Description("100 ms")]
        _100 = 100,
        [Description("110 ms")]
        _110 = 110,
        [Description("120 ms")]
        _120 = 120,
        [Description("130 ms")]
        _130 = 130,
        [Description("140 ms")]
        _140 = 140,
        [Description("150 ms")]
        _150 = 150,
        [Description("160 ms")]
        _160 = 160,
        [Description("170 ms")]
        _170 = 170,
        [Description("180 ms")]
        _180 = 180,
        [Description("190 ms")]
        _190 = 190,
        [Description("200 ms")]
        _200 = 200,
        [Description("300 ms")]
        _300 = 300,
        [Description("400 ms")]
        _400 = 400,
        [Description("500 ms")]
        _500 = 500,
        [Description("750 ms")]
        _750 = 750,
        [Description("1000 ms")]
        _1000 = 1000,
        [Description("1500 ms")]
        _1500 = 1500,
        [Description("2000 ms")]
        _2000 = 2000
    }

    /// <summary>
    /// h24 is 0, so the 24h format is the default value.
    /// </summary>
    public enum TimeFormat : long
    {
        [Description("24h")]
        h24 = 0,
        [Description("AM/PM")]
        h12 = 1
    }
    /// <summary>
    /// Modalità selezione sorgenti.
    /// 
    /// if (a_b) PgmSrc viene disabilitato;
    /// 
    /// else if (direct_sel) le sorganti vengono gestite singolarmente;
    /// </summary>
    public enum SourceSelectorEnum : long
    {
        /// <summary>
        /// a_b is tagged for Unit_MLX_2 and Unit_PC, and direct_sel for Acanto_5. On each of those
        /// products only the other member is left untagged.
        /// </summary>
        [Description("A/B SWITCH")]
        [OxygenIgnore(Product.Unit_MLX_2)]
        [OxygenIgnore(Product.Unit_PC)]
        a_b = 0,

        [Description("DIRECT SEL.")]
        [OxygenIgnore(Product.Acanto_5)]
        direct_sel = 1
    }

    /// <summary>
    /// Labels run from ALWAYS at 0 to NOT ALLOWED at 2, with ONLY CH. OFF between them at 1.
    /// </summary>
    public enum SourceSelectionPermissionEnum : long
    {
        [Description("ALWAYS")]
        always = 0,
        [Description("ONLY CH. OFF")]
        only_ch_off = 1,
        [Description("NOT ALLOWED")]
        not_allowed = 2
    }

    /// <summary>
    /// Every 3500 output-mode enum uses the same numbers, stereo 0 and twoMono 1, and differs only
    /// in its labels. A value cast from one of them to another keeps its mode:
    /// (OutputMode3500OutAnalog2)OutputMode3500OutAnalog1.twoMono is twoMono.
    /// </summary>
    public enum OutputMode3500OutAnalog : long
    {
        [Description("STEREO")]
        stereo = 0,
        [Description("DUAL MONO")]
        twoMono = 1
    }
    public enum OutputMode3500OutAnalog1 : long
    {
        [Description("ANALOG 1")]
        stereo = 0,
        [Description("ANALOG 1 LEFT/RIGHT")]
        twoMono = 1
    }
    public enum OutputMode3500OutAnalog2 : long
    {
        [Description("ANALOG 2")]
        stereo = 0,
        [Description("ANALOG 2 LEFT/RIGHT")]
        twoMono = 1
    }
    public enum OutputMode3500OutAnalog3 : long
    {
        [Description("ANALOG 3")]
        stereo = 0,
        [Description("ANALOG 3 LEFT/RIGHT")]
        twoMono = 1
    }
    public enum OutputMode3500OutAnalog4 : long
    {
        [Description("ANALOG 4")]
        stereo = 0,
        [Description("ANALOG 4 LEFT/RIGHT")]
        twoMono = 1
    }
    public enum OutputMode3500OutAnalog5 : long
    {
        [Description("ANALOG 5")]
        stereo = 0,
        [Description("ANALOG 5 LEFT/RIGHT")]
        twoMono = 1
    }
    public enum OutputMode3500OutAnalog6 : long
    {
        [Description("ANALOG 6")]
        stereo = 0,
        [Description("ANALOG 6 LEFT/RIGHT")]
        twoMono = 1
    }
    public enum OutputMode3500OutAnalog7 : long
    {
        [Description("ANALOG 7")]
        stereo = 0,
        [Description("ANALOG 7 LEFT/RIGHT")]
        twoMono = 1
    }
    public enum OutputMode3500OutAnalog8 : long
    {
        [Description("ANALOG 8")]
        stereo = 0,
        [Description("ANALOG 8 LEFT/RIGHT")]
        twoMono = 1
    }
    /// <summary>
    /// The two digital outputs follow the same 0/1 scheme as the analog ones, so the same casts
    /// work across all eleven output enums.
    /// </summary>
    public enum OutputMode3500OutDigital1 : long
    {
        [Description("DIGITAL 1")]
        stereo = 0,
        [Description("DIGITAL 1 LEFT/RIGHT")]
        twoMono = 1
    }
    public enum OutputMode3500OutDigital2 : long
    {
        [Description("DIGITAL 2")]
        stereo = 0,
        [Description("DIGITAL 2 LEFT/RIGHT")]
        twoMono = 1
    }
    /// <summary>
    /// linked (0) is labeled DIRECT LINK and is the default, and not_linked (1) is labeled PASS
    /// OVER LINK.
    /// </summary>
    public enum RemoteFaderModeEnum : long
    {
        [Description("DIRECT LINK")]
        linked = 0,
        [Description("PASS OVER LINK")]
        not_linked = 1
    }
    /// <summary>
    /// Int-backed and unlabeled, unlike the enums above. off is 0 and is the default, rtc is 1 and
    /// ntp is 2.
    /// </summary>
    public enum TimeSyncMode
    {
        off = 0,
        rtc = 1,
        ntp = 2,
    }
}
