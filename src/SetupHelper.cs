/*
 * Runs an external helper.exe to learn what is installed, then keeps its results in five static
 * lists and answers lookups from them. Init finds the helper and writes a UTF-8 input file naming
 * the root directory and a results file. It starts the helper, waits for it to exit, and reads
 * five sections of the results file into the lists. FindItem and FindImage only read those lists,
 * so before Init they see empty lists. CleanUpLanguages appends a "common" language and drops
 * languages whose data folder is absent. Failures come back as WizardError objects, and null means
 * success.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Velneto.DocumentImaging.OS;
using Velneto.DocumentImaging.OS.Logging;

namespace Velneto.DocumentImaging.Wizard
{
    /// <summary>
    /// Provides function available to the UI for providing installation
    /// information.
    /// </summary>
    [ComVisible(true)]
    public static class SetupHelper
    {
        //
        // public enums
        //
        /// <summary>
        /// Currently available sections in the XML file.
        /// </summary>
        public enum Section
        {
            /// <summary>
            /// FindItem maps each value to one list, so a new value also needs a case there or
            /// FindItem throws InvalidEnumArgumentException.
            /// </summary>
            Documentation = 0,
            Drivers,
            DriverApps,
            Applications,
            Language,
        }

        //
        // public methods
        //
        /// <summary>
        /// Makes a call to the helper app for current install information.
        /// </summary>
        /// <returns></returns>
        public static WizardData.WizardError Init()
        {
            OsLog.WriteDebugMessage("SetupHelperInit");

            // make sure the helper app is there
            String helperPath = OsFile.PathBase(Helper.RootDirectory, true);
            // The first place tried is the base of the root directory, as OsFile.PathBase gives
            // it; the root directory itself is the fallback.
            helperPath = OsFile.PathAppend(helperPath, "helper.exe");
            if (!File.Exists(helperPath))
            {
                // for testing
                helperPath = OsFile.PathSet(Helper.RootDirectory);
                helperPath = OsFile.PathAppend(helperPath, "helper.exe");
                if (!File.Exists(helperPath))
                {
                    OsLog.WriteMessage("   missing helper.exe");
                    // Only the second lookup failing ends Init, with the file name as the error
                    // detail.
                    return new WizardData.WizardError(
                        WizardData.WizardError.Codes.MissingFile,
                        WizardData.GetStringApp("Error_InstallFile"),
                        "helper.exe");
                }
            }

            // prepare the command file
            String outFile;
            String inFileCopy;
            String inFile = null;
            try
            {
                // The results file lives beside the logs, and its path is handed to the helper
                // inside the input file.
                outFile = OsCfg.GetLogFile("helperresults.xml", true);
                OsLog.WriteDebugMessage("   results file: " + outFile);

                // The working input goes in the temp folder, and a copy of it goes to the log
                // location.
                inFile = Path.GetTempPath();
                inFile = OsFile.PathAppend(inFile, "helperinput.xml");
                inFileCopy = OsCfg.GetLogFile("helperinput.xml", true);
                using (StreamWriter xml = new StreamWriter(File.Open(inFile,
                    FileMode.Create), Encoding.UTF8))
                {
                    xml.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                    xml.WriteLine("<setuphelper>");
                    xml.WriteLine("\t<format>UTF8</format>");
                    // The helper learns both the root directory and where to write results only
                    // from these two elements.
                    xml.WriteLine("\t<rootdir>" + OsFile.PathBase(
                        Helper.RootDirectory, true) + "</rootdir>");
                    xml.WriteLine("\t<resultsfile>" + outFile + "</resultsfile>");
                    xml.WriteLine("</setuphelper>");
                    xml.Close();
                }

                // The copy is tried up to five times, 100 ms apart. If every try fails, the loop
                // simply ends and Init carries on.
                for (int i = 0; (i < 5) && (!OsFile.Copy(inFile, inFileCopy, false)); i++)
                    Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                OsLog.WriteMessage("   " + ex.Message);
                // Any exception while building or copying the input ends Init with ".xml" as the
                // detail. Because this returns, outFile is always set on the paths below.
                return new WizardData.WizardError(
                    WizardData.WizardError.Codes.MissingFile,
                    WizardData.GetStringApp("Error_InstallFile"),
                    ".xml");
            }

            // kick off the process
            Process proc = new Process();
            proc.StartInfo = new ProcessStartInfo(
                helperPath, @"-t ""helperinput.xml""");
            try
            {
                // A false return and a thrown exception end the same way: the process object is
                // disposed, the temp input is removed, and a MissingFile error with "results" is
                // returned.
                if (!proc.Start())
                {
                    OsLog.WriteMessage("   could not start helper");
                    proc.Dispose();
                    try
                    {
                        File.Delete(inFile);
                    }
                    catch (Exception e)
                    {
                        OsLog.WriteMessage("   exception removing the input "
                            + "file " + e.Message);
                    }
                    return new WizardData.WizardError(
                        WizardData.WizardError.Codes.MissingFile,
                        WizardData.GetStringApp("Error_InstallFile"),
                        "results");
                }
            }
            catch (Exception ex)
            {
                OsLog.WriteMessage("   exception starting helper " + ex.Message);
                proc.Dispose();
                try
                {
                    File.Delete(inFile);
                }
                catch (Exception e)
                {
                    OsLog.WriteMessage("   exception removing the input file " +
                        e.Message);
                }
                return new WizardData.WizardError(
                    WizardData.WizardError.Codes.MissingFile,
                    WizardData.GetStringApp("Error_InstallFile"),
                    "results");
            }

            // read the file when it returns
            proc.WaitForExit();
            // WaitForExit above has no time limit, so Init blocks until the helper ends. The exit
            // code is never read, so success is judged only by what the sections below yield.
            proc.Dispose();

            // remove the input file
            try
            {
                // The input is removed only after exit, because the helper reads it while running.
                // A failed delete is logged but does not fail Init.
                File.Delete(inFile);
            }
            catch (Exception ex)
            {
                OsLog.WriteMessage("   exception removing the input file "
                    + ex.Message);
            }

            // Each section is read from the "setupresults" root as PathAndInstall rows, which
            // FindItem treats as name, path, install flag. Every call replaces all five lists, so
            // running Init again discards earlier results.
            _xmlItemsDocs = WizardXml.ReadSection(outFile,
                "documentation", WizardXml.WizardXmlType.PathAndInstall,
                false, "setupresults");
            _xmlItemsDrvs = WizardXml.ReadSection(outFile,
                "drivers", WizardXml.WizardXmlType.PathAndInstall,
                false, "setupresults");
            _xmlItemsDrAp = WizardXml.ReadSection(outFile,
                "driverapps", WizardXml.WizardXmlType.PathAndInstall,
                false, "setupresults");
            _xmlItemsApps = WizardXml.ReadSection(outFile,
                "applications", WizardXml.WizardXmlType.PathAndInstall,
                false, "setupresults");
            _xmlItemsLang = WizardXml.ReadSection(outFile,
                "languages", WizardXml.WizardXmlType.PathAndInstall,
                false, "setupresults");

            // clean up the languages
            CleanUpLanguages();

            // Null tells the caller that setup information was loaded.
            return null;
        }

        // overload w/o install
        /// <summary>
        /// Overload that does not use install.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static String FindItem(Section section, String item)
        {
            Boolean install = false;
            // The install flag is thrown away, so callers of this overload see only the path.
            return FindItem(section, item, ref install);
        }

        /// <summary>
        /// Finds an instance of an item in the specified list.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static String FindItem(Section section, String item,
            ref Boolean install)
        {
            //
            // All sections return the 3rd element as the install value.
            //

            //
            // determine the list to work on.
            //
            List<List<String>> xml;
            switch (section)
            {
                case Section.Documentation:
                    xml = _xmlItemsDocs;
                    break;

                case Section.Drivers:
                    xml = _xmlItemsDrvs;
                    break;

                case Section.DriverApps:
                    xml = _xmlItemsDrAp;
                    break;

                case Section.Applications:
                    xml = _xmlItemsApps;
                    break;

                case Section.Language:
                    xml = _xmlItemsLang;
                    break;

                default:
                    throw new InvalidEnumArgumentException("SetupHelper.cs: "
                        + "SetupHelperFindItem() missing case statement");
            }

            // Matching uses ordinal ==, so only lower-case stored names can match. For example,
            // "Drivers" becomes "drivers". A null item throws here.
            item = item.ToLowerInvariant();
            foreach (List<String> list in xml)
            {
                if (list[0] == item)
                {
                    // The first row with the name decides the result. If its path is empty, the
                    // search stops and returns null even when a later row matches, and install is
                    // left unchanged.
                    if (String.IsNullOrEmpty(list[1]))
                        break;
                    // The flag is true only for the exact string "1", and it is written only when
                    // a path is returned.
                    install = (list[2] == "1");
                    return list[1];
                }
            }
            return null;
        }

        /// <summary>
        /// Find an image file based on the active languages.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static String FindImage(String file, Boolean skipError = false)
        {
            // Languages are tried in list order and the first existing file wins, which makes the
            // appended "common" entry the last language tried. For example,
            // DataDirectory/en/logo.png is checked before DataDirectory/common/logo.png.
            foreach (List<String> list in _xmlItemsLang)
            {
                String filePath = Helper.DataDirectory;
                filePath = OsFile.PathAppend(filePath, list[1]);
                filePath = OsFile.PathAppend(filePath, file);
                if (File.Exists(filePath))
                    return filePath;
            }

            // not found, hmmmm, try the root data directory
            String rootPath = OsFile.PathAppend(Helper.DataDirectory, file);
            // The data root is the last place looked.
            if (File.Exists(rootPath))
                return rootPath;

            // should always find one
            if (skipError)
                OsLog.WriteDebugMessage("   Image file not found: " + file);
            else
            {
                // Without skipError the miss is logged and recorded through WizardXml.AddError.
                // With it, only a debug message is written. Both return null.
                OsLog.WriteMessage("   Image file not found: " + file);
                WizardXml.AddError(file);
            }
            return null;
        }

        //
        // private methods
        //
        /// <summary>
        /// Does additional clean up against the list.
        /// </summary>
        private static void CleanUpLanguages()
        {
            // add the common language
            List<String> list = new List<String>();
            // The row holds just two elements: a name and the folder under DataDirectory that
            // FindImage uses.
            list.Add("LanguageC");
            list.Add("common");
            _xmlItemsLang.Add(list);

            // found be tested for dir existence
            for (int i = 0; i < _xmlItemsLang.Count; i++)
            {
                // A row is removed when DataDirectory/<row[1]> is not a directory, and this
                // includes the "common" row just added. The i-- re-checks the element that shifts
                // into the freed index. For example, with [en, xx, common] and xx missing, i=1
                // removes xx, i goes back to 0 and then to 1, so common is still checked.
                String folder = OsFile.PathAppend(Helper.DataDirectory,
                    _xmlItemsLang[i][1]);
                if (!Directory.Exists(folder))
                {
                    _xmlItemsLang.RemoveAt(i);
                    i--;
                }
            }
        }

        // return from the DLL
        static private List<List<String>> _xmlItemsDocs =
            new List<List<String>>();
        /// <summary>
        /// All five start empty, so FindItem returns null and FindImage checks only the data root
        /// until Init has filled them.
        /// </summary>
        static private List<List<String>> _xmlItemsDrvs =
            new List<List<String>>();
        static private List<List<String>> _xmlItemsDrAp =
            new List<List<String>>();
        static private List<List<String>> _xmlItemsApps =
            new List<List<String>>();
        /// <summary>
        /// Besides Init's replacement, this list is also changed in place by CleanUpLanguages.
        /// </summary>
        static private List<List<String>> _xmlItemsLang =
            new List<List<String>>();
    }
}
