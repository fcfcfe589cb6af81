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
        twoKnobs
    }
}
