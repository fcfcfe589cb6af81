/*
 * Kinds of message box, numbered from info = 0 to twoKnobs = 6, followed by alias names that reuse
 * those numbers.
 */
namespace GalvoRo
{
    public enum MessageBoxType
    {
        info,
        error,
        warning,
        wait,
        knob,
        wheel,
        twoKnobs,

        #region Aliases (other spellings used by the callers)

        /// <summary>
        /// NONE is -1, outside the 0 to 6 range of the main kinds.
        /// </summary>
        NONE = -1,
        Info = info,
        i = info,
        information = info,
        Information = info,
        INFORMATION = info,
        Informational = info,
        Advice = info,
        OK = info,
        Error = error,
        danger = error,
        Warn = warning,
        WARNING = warning,
        trades = wait,
        Knob = knob,
        MultiKnob = twoKnobs

        #endregion
    }
}
