/*
 * File operations of the resource store: copy and move with the target folder created first,
 * and delete of a file that may be missing.
 */
using System.IO;

namespace GalvoRo.IO.FileManagement
{
    public static class FileHelper
    {
        public static bool CopyFile(string source, string target)
        {
            if (!File.Exists(source))
                return false;

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
            File.Copy(source, target, true);
            return true;
        }

        public static bool MoveFile(string source, string target)
        {
            if (!File.Exists(source))
                return false;

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
            if (File.Exists(target))
                File.Delete(target);
            File.Move(source, target);
            return true;
        }

        public static bool DeleteFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;

            File.Delete(path);
            return true;
        }
    }
}
