/*
 * Declares settings enums whose long values are mostly the quantity shown in the label: decibels
 * for fader level, hours for energy saving and minutes for the access code timeout. Several enums
 * start at 1, so their default value of 0 names no member.
 */
using OxygenProxy;
using System.ComponentModel;

using OxygenUpdater;

namespace OxygenEngine.Model.Settings
{
    /// <summary>
    /// Device firmware release type
    /// </summary>
    public enum DeviceReleaseTypeOxygen : long
    {
        /// <summary>
        /// Release
        /// </summary>
        [Description("RELEASE")]
        release = 0,
        /// <summary>
        /// Beta
        /// </summary>
        [Description("BETA")]
        beta = 1,
    }

    /// <summary>
    /// Fader max level
    /// </summary>
    public enum FaderMaxLevel : long
    {
        [Description("0dB")]
        zero = 0,
        /// <summary>
        /// The value equals the maximum level in dB: 0 or 10.
        /// </summary>
        [Description("+10dB")]
        plus_10 = 10, 
    }

    /// <summary>
    /// Energy saving
    /// </summary>
    public enum EnergySavingValue : long
    {
        /// <summary>
        /// never is 0; the other values are hour counts, 1 to 4.
        /// </summary>
        [Description("NEVER")]
        never = 0,
        [Description("1h")]
        _1h = 1,
        [Description("2h")]
        _2h = 2,
        [Description("3h")]
        _3h = 3,
        [Description("4h")]
        _4h = 4,
    }

    /// <summary>
    /// Ducking Master mode
    /// </summary>
    public enum DuckingMasterModeValue : long
    {
        /// <summary>
        /// The numbers run off 1, on 2 and on_f1 3, with on_f1 carrying the UNLOCKED label. This
        /// order differs from CompMode and EqMode, where unlocked is 0.
        /// </summary>
        [Description("UNLOCKED")]
        on_f1 = 3,
        [Description("LOCKED OFF")]
        off = 1,
        [Description("LOCKED ON")]
        on = 2,
    }

    /// <summary>
    /// Ducking Slave mode
    /// </summary>
    public enum DuckingSlaveModeValue : long
    {
        [Description("OFF")]
        off = 1,
        [Description("ON")]
        on = 2,
    }

    /// <summary>
    /// Access code timeout
    /// </summary>
    public enum AccessCodeTimeout : long
    {
        /// <summary>
        /// The values are minutes: 1, 10, 30 and 60.
        /// </summary>
        [Description("1 min")]
        min1 = 1,
        [Description("10 min")]
        min10 = 10,
        [Description("30 min")]
        min30 = 30,
        [Description("60 min")]
        min60 = 60,
    }

    /// <summary>
    /// Bus Speed polling mode enums
    /// </summary>
    public enum BusSpeedPollingMode : long
    {
        [Description("LOCKED")]
        locked = 0,
        [Description("UNCONDITIONED")]
        unconditioned = 1,
    }

    /// <summary>
    /// NTP Server Selector
    /// </summary>
    public enum DateTimeSettingsNTPServer : long
    {
        /// <summary>
        /// Values 0 to 5 carry a host name as their label; ip_ntp_server (6) carries a descriptive
        /// label instead of a host name.
        /// </summary>
        [Description("ntp1.inrim.it")]
        ntp1_inrim_it = 0,
        [Description("oceania.pool.ntp.org")]
        oceania_pool_ntp_org = 1,
        [Description("south-america.pool.ntp.org")]
        south_america_pool_ntp_org = 2,
        [Description("asia.pool.ntp.org")]
        asia_pool_ntp_org = 3,
        [Description("north-america.pool.ntp.org")]
        north_america_pool_ntp_org = 4,
        [Description("africa.pool.ntp.org")]
        africa_pool_ntp_org = 5,
        [Description("IP NTP Server")]
        ip_ntp_server = 6,
    }

    /// <summary>
    /// Date formats
    /// </summary>
    public enum DateFormat : long
    {
        /// <summary>
        /// The labels give the order of the day, month and year fields in the date text.
        /// </summary>
        [Description("DD/MM/YYYY")]
        dd_mm_yyyy = 0,
        [Description("MM/DD/YYYY")]
        mm_dd_yyyy = 1,
    }

    /// <summary>
    /// Ducking Status
    /// </summary>
    public enum DuckingStatus
    {
        /// <summary>
        /// idle is 1, and the rest follow implicitly as 2, 3 and 4.
        /// </summary>
        idle = 1,
        ducking_master_enable,
        ducking_master_active,
        ducking_slave_active
    }

    /// <summary>
    /// Implicit int values run from none = 0 through vumeter = 3.
    /// </summary>
    public enum DimmerType
    {
        none = 0,
        button,
        fader,
        vumeter,
    }

}
