/*
 * Update channel as a long (release 0, beta 1, nightly 2), with display texts in Description.
 */
using System.ComponentModel;

namespace GalvoRo.Updater
{
    public enum UpdateReleaseType : long
    {
        [Description("RELEASE")]
        release = 0,
        [Description("BETA")]
        beta = 1,
        [Description("NIGTHLY")]
        nightly = 2
    }
}
