/*
 * What test mode changes in the configuration: none, compressor or eq, numbered 0, 1 and 2
 * implicitly, each with a display description.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Surface
{
    public enum TestModeConfigurationChange
    {
        [Description("none")]
        none,
        [Description("dynamic compressor")]
        compressor,
        [Description("equalizer")]
        eq
    }
}
