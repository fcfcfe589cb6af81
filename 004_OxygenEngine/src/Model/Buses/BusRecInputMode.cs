/*
 * Enumerations for BusRec sources and monitoring options, with each member's label in Description.
 * The numbers matter more than the names. The two monitoring source enums share every value, and
 * their values 0 to 6 match BusRecInputMode. This is what lets the bus classes cast one into
 * another.
 */
using OxygenProxy;
using System.ComponentModel;

namespace OxygenEngine.Model.Buses
{
    /// <summary>
    /// Members are listed out of numeric order (7 to 10 before 4 to 6); casts go by number, not by
    /// position.
    /// </summary>
    public enum BusRec2MonitoringInputMode : long
    {
        [Description("PGM")]
        pgm = 0,
        [Description("SUB")]
        sub = 1,
        [Description("AUX-1")]
        aux1 = 2,
        [Description("AUX-2")]
        aux2 = 3,
        [Description("SPK-CR")]
        spk_cr = 7,
        [Description("HDP-CR")]
        hdp_cr = 8,
        [Description("SPK-ST")]
        spk_st = 9,
        [Description("HDP-ST")]
        hdp_st = 10,
        [Description("N-1 T4/T5")]
        nMinusOne = 4,
        [Description("N-1 T4+T5")]
        nMinusTwo = 5,
        [Description("TONE GEN.")]
        tone = 6
    }

    /// <summary>
    /// Holds only 0 to 6, so monitoring values 7 to 10 cast into this type give unnamed values.
    /// </summary>
    public enum BusRecInputMode : long
    {
        [Description("PGM")]
        pgm = 0,
        [Description("SUB")]
        sub = 1,
        [Description("AUX-1")]
        aux1 = 2,
        [Description("AUX-2")]
        aux2 = 3,
        [Description("N-1 M1/M2")]
        nMinusOne = 4,
        [Description("N-1 M1+M2")]
        nMinusTwo = 5,
        [Description("TONE GEN.")]
        tone = 6
    }

    /// <summary>
    /// Same numbers as BusRec2MonitoringInputMode; only the labels of 4 and 5 differ.
    /// </summary>
    public enum BusRecMonitoringInputMode : long
    {
        [Description("PGM")]
        pgm = 0,
        [Description("SUB")]
        sub = 1,
        [Description("AUX-1")]
        aux1 = 2,
        [Description("AUX-2")]
        aux2 = 3,
        [Description("SPK-CR")]
        spk_cr = 7,
        [Description("HDP-CR")]
        hdp_cr = 8,
        [Description("SPK-ST")]
        spk_st = 9,
        [Description("HDP-ST")]
        hdp_st = 10,
        [Description("N-1 T2/T3")]
        nMinusOne = 4,
        [Description("N-1 T2+T3")]
        nMinusTwo = 5,
        [Description("TONE GEN.")]
        tone = 6
    }

    /// <summary>
    /// Starts at 1, so the default value 0 has no member.
    /// </summary>
    public enum SpeakerCrMonitoringMode : long
    {
        [Description("2SEL+PFL")]
        two_sel_pfl = 1,
        [Description("2SEL")]
        two_sel = 2,
        [Description("1SEL+PFL")]
        one_sel_pfl = 3,
        [Description("1SEL")]
        one_sel = 4
    }

    public enum CrTalkBackMode : long
    {
        [Description("OFF")]
        off = 0,
        [Description("ON")]
        on = 1
    }

    public enum StHdpLinkedMode : long
    {
        [Description("NOT LINKED")]
        not_linked = 0,
        [Description("LINKED TO CRM")]
        linked_to_crm = 1
    }

    /// <summary>
    /// Numbered differently from the source enums above: pgm is 1 here, not 0, so a cast between
    /// them does not keep the name.
    /// </summary>
    public enum StGuestSource : long
    {
        [Description("HDP-ST")]
        hdp_st = 0,
        [Description("PGM")]
        pgm = 1,
        [Description("SUB")]
        sub = 2,
        [Description("AUX1")]
        aux1 = 3,
        [Description("AUX2")]
        aux2 = 4,
        [Description("EXT")]
        ext = 5
    }
}
