using System.ComponentModel;

namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// Defines the output from a SVE/HVE
    /// </summary>
    public enum OutputAnalogSourcePGM
    {
        /// <summary>
        /// Program Bus
        /// </summary>
        [Description("PGM")]
        pgm = 0,
    }

    /// <summary>
    /// Defines the output from a SVE/HVE
    /// </summary>
    public enum OutputAnalogSourceSUB
    {
        /// <summary>
        /// Sub Bus
        /// </summary>
        [Description("SUB")]
        sub = 0,
    }
}
