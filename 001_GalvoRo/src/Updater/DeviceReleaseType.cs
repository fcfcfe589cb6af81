/*
 * Release channel of a device, stored as a long, with its display text in Description.
 */
using System.ComponentModel;

namespace GalvoRo.Updater
{
    public enum DeviceReleaseType : long
    {
        [Description("RELEASE")]
        release = 0,
        [Description("BETA")]
        beta = 1
    }
}
