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
        reading_usb
    }
}
