/*
 * Holds a two-valued permission; allowed is 0, so an unset value reads as allowed.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    public enum GenericPermissionEnum : long
    {
        [Description("ALLOWED")]
        allowed = 0,
        [Description("NOT ALLOWED")]
        not_allowed = 1,
    }
}
