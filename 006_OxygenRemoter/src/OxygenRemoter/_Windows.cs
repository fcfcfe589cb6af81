using System;
using System.IO;
using System.Text;

namespace TaltavioFormsCore.Forms
{
    /// <summary>
    /// Single-instance guard: the first process that asks for a name locks a file named after it
    /// in the temp folder and holds the lock until it exits; any later process that asks for the
    /// same name is a second instance.
    /// </summary>
    public static class _Windows
    {
        #region Fields

        private static FileStream instanceLock = null;

        #endregion Fields

        #region Methods

        public static bool IsSecondInstance(string name)
        {
            if (instanceLock != null) return false;

            StringBuilder fileName = new StringBuilder();
            foreach (char c in name ?? string.Empty)
                fileName.Append(Array.IndexOf(Path.GetInvalidFileNameChars(), c) >= 0 || c == ' ' ? '_' : c);

            string path = Path.Combine(Path.GetTempPath(), fileName.ToString() + ".lock");
            FileStream fs = null;
            try
            {
                fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                fs.Lock(0, 1);
                instanceLock = fs;
                return false;
            }
            catch (IOException)
            {
                if (fs != null) fs.Dispose();
                return true;
            }
        }

        #endregion Methods
    }
}
