// Stand-in for the maker's OS library: log folder, operating system checks and the brand.
using System;
using System.IO;
using Microsoft.Win32;

namespace Velneto.DocumentImaging.OS
{
    public static class OsCfg
    {
        public class OsBrand
        {
            public String CompanyNameShort { get; set; } = "Velneto";
        }

        public static OsBrand Brand { get; set; } = new OsBrand();

        /// <summary>
        /// The named file in the log folder under the system temp folder; the folder is created when asked.
        /// </summary>
        public static String GetLogFile(String name, Boolean create)
        {
            String folder = Path.Combine(Path.GetTempPath(), Brand.CompanyNameShort + "Logs");
            if (create)
                Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        public static Boolean IsWindows()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT;
        }

        public static Boolean IsWindowsXp()
        {
            Version version = Environment.OSVersion.Version;
            return IsWindows() && version.Major == 5 && version.Minor >= 1;
        }

        /// <summary>
        /// True on a Windows server installation; false elsewhere.
        /// </summary>
        public static Boolean PcIsServerSystem()
        {
            if (!IsWindows())
                return false;
            Object type = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "InstallationType", "");
            return String.Equals(type as String, "Server", StringComparison.OrdinalIgnoreCase);
        }
    }
}
