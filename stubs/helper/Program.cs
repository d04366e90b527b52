// Stand-in for the setup helper program (helper.exe): lists what is under the wizard's root
// folder and the current languages, and writes them to the results file it is given.
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Velneto.DocumentImaging.Helper
{
    public static class Program
    {
        private static readonly String[] _sections = { "documentation", "drivers", "driverapps", "applications" };

        /// <summary>
        /// Usage: helper -t NAME, where NAME is the input file in the system temp folder.
        /// </summary>
        public static Int32 Main(String[] args)
        {
            Int32 pos = Array.IndexOf(args, "-t");
            if (pos < 0 || pos + 1 >= args.Length)
            {
                Console.Error.WriteLine("usage: helper -t NAME");
                return 1;
            }
            XElement input = XElement.Load(Path.Combine(Path.GetTempPath(), args[pos + 1]));
            String rootDir = (String)input.Element("rootdir");

            XElement results = new XElement("setupresults");
            foreach (String section in _sections)
            {
                XElement items = new XElement(section);
                String folder = Path.Combine(rootDir, section);
                if (Directory.Exists(folder))
                {
                    foreach (String entry in Directory.GetFileSystemEntries(folder))
                    {
                        items.Add(new XElement(Path.GetFileNameWithoutExtension(entry).ToLowerInvariant(),
                            new XAttribute("install", Directory.Exists(entry) ? "1" : "0"), Path.GetFullPath(entry)));
                    }
                }
                results.Add(items);
            }
            CultureInfo culture = CultureInfo.CurrentUICulture;
            results.Add(new XElement("languages",
                new XElement("language1", culture.Name),
                new XElement("language2", culture.Parent.Name)));
            results.Save((String)input.Element("resultsfile"));
            return 0;
        }
    }
}
