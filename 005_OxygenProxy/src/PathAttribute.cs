/*
 * Holds a path as segments, joined with a slash by ToString and with a backslash by FullPath; Root
 * is a constant segment name.
 */
using System;

namespace OxygenProxy
{
    public class PathAttribute : Attribute
    {
        public const string Root = "MAIN";
        public PathAttribute(params string[] path)
        {
            Path = path;
        }

        /// <summary>
        /// For segments MAIN and Gain this gives MAIN/Gain while FullPath gives MAIN\Gain; a null
        /// path gives an empty string.
        /// </summary>
        public  override string ToString()
        {
            if (Path == null)
                return string.Empty;

            return string.Join("/" , Path);
        }
        public string[] Path { get; set; }


        public string FullPath
        {
            get
            {
                if (Path == null)
                    return string.Empty;

                return string.Join("\\", Path);
            }
        }
    }
}
