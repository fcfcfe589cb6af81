/*
 * Builds a user record from a directory entry by copying its sAMAccountName as the logon name, and
 * its mail value only when the entry lists a mail property; IsNull then reports whether a logon
 * name was set.
 */
using System.DirectoryServices;

namespace GalvoRo.ActiveDirectory
{
    public class ADUser
    {
        private string _username = string.Empty;
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        
        private string _email = string.Empty;
        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }


        public ADUser(DirectoryEntry de)
        {
            _username = string.Empty;
            _email = string.Empty;

            // A null entry leaves both fields empty, so IsNull returns true.
            if (de == null)
                return;

            bool hasMail = false;
            foreach (string sAttr in de.Properties.PropertyNames)
            {
                // Case-sensitive match, so a property listed as "Mail" is not counted.
                if (string.Compare(sAttr, "mail") == 0)
                {
                    hasMail = true;
                    break;
                }
            }

            _username = de.Properties["sAMAccountName"].Value.ToString();

            if (hasMail)
                _email = de.Properties["mail"].Value.ToString();


        }

        public bool IsNull()
        {
            return string.IsNullOrEmpty(_username);
        }

    }
}
