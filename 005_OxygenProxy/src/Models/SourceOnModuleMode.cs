using System.ComponentModel;

namespace OxygenProxy.Models
{
    /// <summary>
    /// What switches a source's module on: its level, its fader, or a GPI toggle.
    /// </summary>
    public enum SourceOnModuleMode
    {
        [Description("LEVEL")]
        level,
        [Description("LINKED TO FADER")]
        linked_to_fader,
        [Description("GPI TOGGLE")]
        gpiToggle
    }
}
