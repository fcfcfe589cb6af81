/*
 * Holds one login record of username, password and UserLevel, with field-by-field copy and
 * equality helpers; a new entry starts as a plain user with an empty username and password.
 */
namespace OxygenEngine.Model.Settings.Authentication
{
    public class AuthenticationEntry
    {
        public AuthenticationEntry()
        {
            Level = UserLevel.user;
            Username = string.Empty;
            Password = string.Empty;
        }

        /// <summary>
        /// A null source leaves this entry unchanged.
        /// </summary>
        public void CopyFrom(AuthenticationEntry entry)
        {
            if (entry == null)
                return;
            Username = entry.Username;
            Password = entry.Password;
            Level = entry.Level;
        }

        /// <summary>
        /// True only when all three fields match; strings are compared ordinally and
        /// case-sensitively, so "Root" differs from "root".
        /// </summary>
        public virtual bool CompareTo(AuthenticationEntry entry)
        {
            if (entry == null)
                return false;
            if (Username != entry.Username)
                return false;
            if (Password != entry.Password)
                return false;
            if (Level != entry.Level)
                return false;
            return true;
        }

        public UserLevel Level { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
