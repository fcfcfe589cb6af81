using System;

namespace OxygenProxy.Common
{
    /// <summary>
    /// The user names of the web API. The backdoor stays closed: BackdoorPassword is a new random value on
    /// every read, never null, so no password (and no missing one) ever equals it.
    /// </summary>
    public static class UserHelper
    {
        public const string Admin = "admin";

        public const string SuperAdmin = "superadmin";

        public static string BackdoorPassword
        {
            get { return "\0" + Guid.NewGuid().ToString("N"); }
        }
    }
}
