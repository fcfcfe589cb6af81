/*
 * Declares status and duration enums with lowercase display labels. The two status sets are
 * numbered from 0, and the diagnostic test duration counts minutes, from 0 for OFF up to 14400 for
 * ten days.
 */
using System;

namespace OxygenEngine.Model.Controllers
{
    /// <summary>
    /// Status of a recovery create command; idle is 0, so an unset value reads as idle.
    /// </summary>
    public enum RecoveryCreateCommandStatus
    {
        [System.ComponentModel.Description("idle")]
        idle = 0,
        [System.ComponentModel.Description("running")]
        running = 1,
        [System.ComponentModel.Description("error")]
        error = 2,
        [System.ComponentModel.Description("success")]
        success = 3,
    }

    /// <summary>
    /// Status of the recovery SD command; no_info is 0 and is also the default value.
    /// </summary>
    public enum RecoverySdCommandStatus
    {
        [System.ComponentModel.Description("no info")]
        no_info = 0,
        [System.ComponentModel.Description("no sd")]
        no_sd = 1,
        [System.ComponentModel.Description("format ok")]
        format_ok = 2,
        /// <summary>
        /// Lookups by member name must use foramt_failure, while the Description attribute holds
        /// "format failure".
        /// </summary>
        [System.ComponentModel.Description("format failure")]
        foramt_failure = 3,
    }

    /// <summary>
    /// Diagnostic healthy Test taking place for:
    /// </summary>
    public enum DiagnosticTestDuration : Int64
    {
        /// <summary>
        /// Each value is the duration in minutes; off is 0, which is also the default value of the
        /// type.
        /// </summary>
        [System.ComponentModel.Description("OFF")]
        off = 0,

        /// <summary>
        /// The single minutes 1 to 9 use their own count as their value.
        /// </summary>
        [System.ComponentModel.Description("1 min")]
        _1m = 1,
        [System.ComponentModel.Description("2 min")]
        _2m = 2,
        [System.ComponentModel.Description("3 min")]
        _3m = 3,
        [System.ComponentModel.Description("4 min")]
        _4m = 4,
        [System.ComponentModel.Description("5 min")]
        _5m = 5,
        [System.ComponentModel.Description("6 min")]
        _6m = 6,
        [System.ComponentModel.Description("7 min")]
        _7m = 7,
        [System.ComponentModel.Description("8 min")]
        _8m = 8,
        [System.ComponentModel.Description("9 min")]
        _9m = 9,

        /// <summary>
        /// The tens step by 10 up to 50; the next value, 60, belongs to _1h.
        /// </summary>
        [System.ComponentModel.Description("10 min")]
        _10m = 10,
        [System.ComponentModel.Description("20 min")]
        _20m = 20,
        [System.ComponentModel.Description("30 min")]
        _30m = 30,
        [System.ComponentModel.Description("40 min")]
        _40m = 40,
        [System.ComponentModel.Description("50 min")]
        _50m = 50,

        /// <summary>
        /// Hours are written as n * 60, so _1h is 60 and _10h is 600. Values between the named
        /// steps, such as 15 or 90, match no member, although a cast still accepts them.
        /// </summary>
        [System.ComponentModel.Description("1 hr")]
        _1h = 1 * 60,
        [System.ComponentModel.Description("2 hr")]
        _2h = 2 * 60,
        [System.ComponentModel.Description("3 hr")]
        _3h = 3 * 60,
        [System.ComponentModel.Description("4 hr")]
        _4h = 4 * 60,
        [System.ComponentModel.Description("5 hr")]
        _5h = 5 * 60,
        [System.ComponentModel.Description("6 hr")]
        _6h = 6 * 60,
        [System.ComponentModel.Description("7 hr")]
        _7h = 7 * 60,
        [System.ComponentModel.Description("8 hr")]
        _8h = 8 * 60,
        [System.ComponentModel.Description("9 hr")]
        _9h = 9 * 60,
        [System.ComponentModel.Description("10 hr")]
        _10h = 10 * 60,

        [System.ComponentModel.Description("11 hr")]
        _11h = 11 * 60,
        [System.ComponentModel.Description("12 hr")]
        _12h = 12 * 60,
        [System.ComponentModel.Description("13 hr")]
        _13h = 13 * 60,
        [System.ComponentModel.Description("14 hr")]
        _14h = 14 * 60,
        [System.ComponentModel.Description("15 hr")]
        _15h = 15 * 60,
        [System.ComponentModel.Description("16 hr")]
        _16h = 16 * 60,
        [System.ComponentModel.Description("17 hr")]
        _17h = 17 * 60,
        [System.ComponentModel.Description("18 hr")]
        _18h = 18 * 60,
        [System.ComponentModel.Description("19 hr")]
        _19h = 19 * 60,
        [System.ComponentModel.Description("20 hr")]
        _20h = 20 * 60,
        [System.ComponentModel.Description("21 hr")]
        _21h = 21 * 60,
        [System.ComponentModel.Description("22 hr")]
        _22h = 22 * 60,
        [System.ComponentModel.Description("23 hr")]
        _23h = 23 * 60,

        /// <summary>
        /// Days are written as n * 24 * 60. _1d is 1440, the slot a 24-hour member would take, and
        /// _10d is 14400, the largest value.
        /// </summary>
        [System.ComponentModel.Description("1 day")]
        _1d = 24 * 60,
        [System.ComponentModel.Description("2 days")]
        _2d = 2 * 24 * 60,
        [System.ComponentModel.Description("3 days")]
        _3d = 3 * 24 * 60,
        [System.ComponentModel.Description("4 days")]
        _4d = 4 * 24 * 60,
        [System.ComponentModel.Description("5 days")]
        _5d = 5 * 24 * 60,
        [System.ComponentModel.Description("6 days")]
        _6d = 6 * 24 * 60,
        [System.ComponentModel.Description("7 days")]
        _7d = 7 * 24 * 60,
        [System.ComponentModel.Description("8 days")]
        _8d = 8 * 24 * 60,
        [System.ComponentModel.Description("9 days")]
        _9d = 9 * 24 * 60,
        [System.ComponentModel.Description("10 days")]
        _10d = 10 * 24 * 60,
        /// <summary>
        /// none is an alias with value 0, so none == off holds and parsing "none" yields the same
        /// value as off.
        /// </summary>
        none = off
    }
}
