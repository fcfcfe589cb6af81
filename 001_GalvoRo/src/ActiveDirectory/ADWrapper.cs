/*
 * Queries Active Directory through System.DirectoryServices. It can list the short names of the
 * domains in the current forest, read the user accounts of one domain as ADUser objects sorted by
 * Username, and check a username and password by binding to the directory. Each method creates its
 * own directory objects and disposes them before returning, so the class holds no state and the
 * methods can be called in any order. GetUsers and IsAuthenticated catch failures and return an
 * empty list or false. GetDomains has no try block, so an exception from the forest lookup reaches
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
namespace GalvoRo.ActiveDirectory
{
    public class ADWrapper
    {
        public ADWrapper() { }

        /// <summary>
        /// Keeps the first dot-separated label of each domain's DNS name, so a domain named a.b.c
        /// adds a. Domains with a null or empty name are skipped, and if the forest reports no
        /// domains the list is empty.
        /// </summary>
        public List<string> GetDomains()
        {
            List<string> sDomains = new List<string>();
            using (Forest forest = Forest.GetCurrentForest())
            {
                var domains = forest.Domains;
                if (domains == null || domains.Count == 0) return sDomains;
                foreach (Domain domain in domains)
                {
                    if (domain == null) continue;
                    string sName = domain.Name;
                    if (string.IsNullOrEmpty(sName)) continue;
                    var sNameSplitted = sName.Split(".".ToCharArray());
                    if (sNameSplitted == null || sNameSplitted.Length == 0) continue;
                    sDomains.Add(sNameSplitted[0]);
                    sNameSplitted = null;
                }
                // The Domain objects are disposable; they are released in a second pass, after all
                // their names have been read.
                foreach (Domain domain in domains)
                    if (domain != null) domain.Dispose();
                domains = null;
            }
            return sDomains;
        }

        /// <summary>
        /// Searches the domain for objects that are both persons and users. A null or empty domain
        /// returns an empty list without contacting the directory.
        /// </summary>
        public List<ADUser> GetUsers(string sDomain)
        {
            List<ADUser> users = new List<ADUser>();
            if (string.IsNullOrEmpty(sDomain)) return users;
            try
            {
                using (DirectoryEntry entry = new DirectoryEntry("LDAP://" + sDomain))
                {
                    entry.AuthenticationType = AuthenticationTypes.Secure;
                    using (DirectorySearcher ds = new DirectorySearcher(entry))
                    {
                        ds.Filter = "(&(objectCategory=person)(objectClass=user))";
                        // Setting a page size makes the searcher fetch results in pages of 1000. A
                        // domain whose user count exceeds the server's single-response limit is
                        // therefore still read in full.
                        ds.PageSize = 1000;
                        using (SearchResultCollection results = ds.FindAll())
                        {
                            foreach (SearchResult result in results)
                            {
                                // A failure on one result is swallowed so that the remaining users
                                // are still read.
                                try
                                {
                                    if (result == null) continue;
                                    // This entry is disposed as soon as the ADUser constructor
                                    // returns. Users whose IsNull() is true are left out.
                                    using (DirectoryEntry de = result.GetDirectoryEntry())
                                    {
                                        ADUser user = new ADUser(de);
                                        if (user != null)
                                            if (!user.IsNull()) users.Add(user);
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
            catch { }
            // The users found before any outer failure are still sorted and returned.
            if (users != null && users.Count > 0)
                users = users.OrderBy(u => u.Username).ToList();
            return users;
        }


        public bool IsAuthenticated(string domain, string username, string pwd)
        {
            bool bResult = false;
            if (string.IsNullOrEmpty(domain)) return bResult;
            if (string.IsNullOrEmpty(username)) return bResult;
            if (string.IsNullOrEmpty(pwd)) return bResult;
            return IsAuthenticated(domain + "\\" + username, pwd);
        }

        public bool IsAuthenticated(string username, string pwd)
        {
            bool bResult = false;
            if (string.IsNullOrEmpty(username)) return bResult;
            if (string.IsNullOrEmpty(pwd)) return bResult;
            try
            {
                using (DirectoryEntry entry = new DirectoryEntry(string.Empty, username, pwd))
                {
                    // Creating the DirectoryEntry does not contact the server. Reading
                    // NativeObject forces the bind with the given credentials, so a wrong password
                    // shows up here as an exception and the catch returns false.
                    object oNative = entry.NativeObject;
                    if (oNative == null) return bResult;
                    oNative = null;
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                bResult = false;
            }
            return bResult;
        }


    }
}//Eof Namespace
