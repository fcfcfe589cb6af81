/*
 * Unlabeled categories numbered 0 to 5 by position. none is the default.
 */
namespace OxygenEngine.Model.Sources
{
    public enum SourceCategory
    {
        none,
        microphone,
        mono,
        stereo,
        digital,
        tel_telco_bt
    }
}
