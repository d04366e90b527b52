// Stand-in for the maker's OS library: path and copy helpers over System.IO.
using System;
using System.IO;

namespace Velneto.DocumentImaging.OS
{
    public static class OsFile
    {
        /// <summary>
        /// The folder that holds the path; a folder path that ends in a separator gives itself.
        /// </summary>
        public static String PathBase(String path, Boolean separator)
        {
            String folder = Path.GetDirectoryName(path) ?? path;
            return separator ? PathSet(folder) : folder;
        }

        /// <summary>
        /// The path as a folder, ending in a separator.
        /// </summary>
        public static String PathSet(String path)
        {
            if (path.EndsWith(Path.DirectorySeparatorChar.ToString()) || path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                return path;
            return path + Path.DirectorySeparatorChar;
        }

        public static String PathAppend(String path, String name)
        {
            return Path.Combine(path, name);
        }

        /// <summary>
        /// Copies a file; false on any error, also when failIfExists is set and the target exists.
        /// </summary>
        public static Boolean Copy(String from, String to, Boolean failIfExists)
        {
            try
            {
                File.Copy(from, to, !failIfExists);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
