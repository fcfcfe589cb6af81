/*
 * Two access levels, each with a display label. Zero, the default value, is user.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings.Authentication
{
    public enum UserLevel
    {
        [Description("USER")]
        user = 0,
        [Description("ADMINISTRATOR")]
        admin = 1
    }
}
