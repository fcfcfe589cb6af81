/*
 * Two labeled channel modes. mono is 0, so it is the default.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum StreamingStereoMonoValue : long
    {
        [Description("MONO")]
        mono=0,
        [Description("STEREO")]
        stereo=1
    }
}
