using System.ComponentModel;

namespace OxygenProxy.Models.SmartKeys
{
    /// <summary>
    /// How a smart key runs its macros (the name is spelled as its users spell it).
    /// </summary>
    public enum SmarKeyMode
    {
        [Description("PUSH BUTTON")]
        pushbutton,
        [Description("PUSH MACRO")]
        pushmacro,
        [Description("SWITCH MACRO")]
        switchmacro,
        [Description("WAVE")]
        Wave
    }
}
