/*
 * Stages of an update, numbered idle = 0 to reading_usb = 8. The alias names reuse these numbers;
 * for example, Restart equals installing.
 */
namespace GalvoRo.Updater
{
    public enum UpdatePhase
    {
        idle,
        downloading,
        unzipping,
        ready_to_install,
        installing,
        cancelled,
        error,
        checking,
        reading_usb,

        #region Aliases (other spellings used by the callers)

        extractingFile = unzipping,
        readingUSB = reading_usb,
        preparingToExecute = ready_to_install,
        Ready = ready_to_install,
        Restart = installing

        #endregion
    }
}
