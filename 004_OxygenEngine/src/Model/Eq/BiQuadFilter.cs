/*
 * Holds the biquad filter kinds, the EQ lock mode and the settings contract that an EQ biquad
 * object implements.
 */
namespace OxygenEngine.Model.Eq
{
    /// <summary>
    /// Members take implicit int values from lp = 0 in order, so bp_0db is 9; inserting a member
    /// shifts every later value.
    /// </summary>
    public enum BiQuadFilterType
    {
        lp = 0,
        hp,
        lowshelf,
        highshelf,
        peak,
        allpass1,
        allpass2,
        notch,
        bp_peak,
        bp_0db,
    }

    /// <summary>
    /// The numbering matches CompMode: unlocked is 0, locked_on is 1 and locked_off is 2.
    /// </summary>
    public enum EqMode : long
    {
        /// <summary>
        /// Unlocked
        /// </summary>
        [System.ComponentModel.Description("UNLOCKED")]
        unlocked = 0,
        /// <summary>
        /// Locked On
        /// </summary>
        [System.ComponentModel.Description("LOCKED ON")]
        locked_on = 1,
        /// <summary>
        /// Locked Off
        /// </summary>
        [System.ComponentModel.Description("LOCKED OFF")]
        locked_off = 2,
    }

    /// <summary>
    /// Besides IMixerEntity, implementers copy biquad settings, refresh them from an ISurface and
    /// compare them.
    /// </summary>
    public interface IEqBiQuadSettings : OxygenProxy.Models.Interfaces.IMixerEntity
    {
        void CopyFrom(IEqBiQuadSettings settings);
        void Refresh(Plugins.ISurface surface);
        bool CompareTo(IEqBiQuadSettings settings);
    }
}
