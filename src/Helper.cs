using System;

namespace Velneto.DocumentImaging.Wizard
{
    /// <summary>
    /// The wizard's folders: the root that holds helper.exe and the data folder with the images.
    /// </summary>
    public static class Helper
    {
        public static string RootDirectory { get; set; } = AppDomain.CurrentDomain.BaseDirectory;
        public static string DataDirectory { get; set; } = AppDomain.CurrentDomain.BaseDirectory;
    }
}
