/*
 * Keeps the list of login entries and treats the username as the key on add, edit and delete.
 * CopyFrom rebuilds the list from another manager and seeds a root admin and a guest user when the
 * result is empty. It also carries a previous root password over to a root that has none.
 * CompareTo and RootUser match usernames exactly and case-sensitively.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OxygenEngine.Model.Settings.Authentication
{
    public class AuthenticationManager
    {
        private List<AuthenticationEntry> authEntries;

        public AuthenticationManager()
        {
            authEntries = new List<AuthenticationEntry>();
        }

        /// <summary>
        /// Throws when the entry is null or its username is already taken; the given object itself
        /// is stored, not a copy.
        /// </summary>
        public void AddUser(AuthenticationEntry newUserEntry)
        {
            if (newUserEntry == null)
                throw new Exception("User cannot be null");
            if (authEntries.Where(u => u.Username.Equals(newUserEntry.Username)).Any())
                throw new Exception("User " + newUserEntry.Username + " already exist");
            authEntries.Add(newUserEntry);
        }

        /// <summary>
        /// Finds the stored entry by username and overwrites its fields in place, so a user cannot
        /// be renamed through this call.
        /// </summary>
        public void EditUser(AuthenticationEntry editUser)
        {
            if (editUser == null)
                throw new Exception("User cannot be null");
            var user = authEntries.Where(u => u.Username.Equals(editUser.Username)).FirstOrDefault();
            if (user == null)
                throw new Exception("User " + editUser.Username + " does not exist");
            user.CopyFrom(editUser);
        }

        public void DeleteUser(AuthenticationEntry delUserEntry)
        {
            if (delUserEntry == null)
                throw new Exception("User cannot be null");
            var user = authEntries.Where(u => u.Username.Equals(delUserEntry.Username)).FirstOrDefault();
            if (user == null)
                throw new Exception("User " + delUserEntry.Username + " does not exist");
            authEntries.Remove(user);
        }

        /// <summary>
        /// The loop adds the other manager's entry objects themselves, so afterwards both managers
        /// share them and an EditUser on one changes the other.
        /// </summary>
        public void CopyFrom(AuthenticationManager settings, string oldRootPassword)
        {
            authEntries.Clear();     
            if (settings != null)
            {
                foreach (var entry in settings.Entries)
                    authEntries.Add(entry);
            }

            // Example: a null or empty source yields root (admin, empty password) and guest (user,
            // empty password); with oldRootPassword "abc", root's password then becomes "abc".
            if (authEntries.Count == 0)
            {
                authEntries.Add(new AuthenticationEntry() { Level = UserLevel.admin, Username = "root" });
                authEntries.Add(new AuthenticationEntry() { Level = UserLevel.user, Username = "guest", Password = string.Empty });
            }

            var root = RootUser;
            // Only an empty root password is replaced, so a root that arrives with its own
            // password keeps it.
            if (root != null && !string.IsNullOrEmpty(oldRootPassword) && string.IsNullOrEmpty(root.Password))
                root.Password = oldRootPassword;
        }

        /// <summary>
        /// Order does not matter: counts must match, and every own entry needs a field-equal entry
        /// with the same username in the other manager.
        /// </summary>
        public virtual bool CompareTo(AuthenticationManager settings)
        {
            if (settings == null)
                return false;
            if (authEntries.Count != settings.Entries.Count())
                return false;
            foreach (var entry in authEntries)
            {
                var revamEntry = settings.Entries.Where(e => e.Username.Equals(entry.Username)).FirstOrDefault();
                if (revamEntry == null)
                    return false;
                if (!entry.CompareTo(revamEntry))
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Hidden from property grids and JSON; returns the first entry named exactly "root", or
        /// null.
        /// </summary>
        [Browsable(false)]
        [JsonIgnore]
        public AuthenticationEntry RootUser
        {
            get
            {
                if (authEntries == null)
                    return null;
                return authEntries.Where(a => a.Username.Equals("root")).FirstOrDefault();
            }
        }
        public IEnumerable<AuthenticationEntry> Entries
        {
            get { return authEntries; }
        }
    }
}
