using OxygenEngine.Plugins;
using System.ComponentModel;

namespace OxygenEngine.Model.Compressor
{
    /// <summary>
    /// Compressor mode
    /// </summary>
    public enum CompMode : long
    {
        /// <summary>
        /// Unlocked
        /// </summary>
        [Description("UNLOCKED")]
        unlocked = 0,
        /// <summary>
        /// Locked On
        /// </summary>
        [Description("LOCKED ON")]
        locked_on = 1,
        /// <summary>
        /// Locked Off
        /// </summary>
        [Description("LOCKED OFF")]
        locked_off = 2,
    }

    public interface ICompressorSettings
    {
        bool Enable { get; set; }

        /// <summary>
        /// Copy the settings from another compressor object
        /// </summary>
        /// <param name="compressor">Data source</param>
        void CopyFrom(ICompressorSettings compressor);

        /// <summary>
        /// Check if the settings of this object is equal to the settings of the specified object
        /// </summary>
        /// <param name="compressor"></param>
        /// <returns>Result</returns>
        bool CompareTo(ICompressorSettings compressor);

        /// <summary>
        /// Refresh this object from surface
        /// </summary>
        /// <param name="surface"></param>
        void Refresh(ISurface surface);

        void ReinitComp();

        bool CompareTo(ICompressorSettings compressor, bool checkEnable);
    }
}
