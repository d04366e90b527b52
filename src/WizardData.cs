/*
 * Holds, as static shared state, everything the setup wizard reads from its XML description file,
 * along with the user's choices, the current error state and the look of its controls. ReadXml is
 * the single loading entry point. It fills info, server support, connection, website and
 * generic-app values, then calls ReadColors, ReadModels and ReadInstall, builds the main screen
 * text and finally calls ReadFonts. Each step is guarded so only its first run has effect, and the
 * order matters: ReadModels reads the Usb and PairingId flags set earlier, and the main screen
 * text depends on _installedCopy, which ReadInstall sets. Other code then queries models, builds
 * URLs, picks colors and fonts per ControlItem, and records failures through WizardError and
 * SetError. Init must be called before app strings are looked up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using Velneto.DocumentImaging.OS;
using Velneto.DocumentImaging.OS.Logging;
using Velneto.DocumentImaging.OS.Xml;

namespace Velneto.DocumentImaging.Wizard
{
    /// <summary>
    /// All members share one process-wide state. The private init flags are only ever set to true
    /// in this class, so ReadXml and the readers it calls load at most once per process.
    /// </summary>
    [ComVisible(true)]
    public static class WizardData
    {
        #region resources

        /// <summary>
        /// Set by Init. While it is null, GetStringApp returns the key it was given.
        /// </summary>
        private static ResourceManager _resourceManager = null;

        #endregion

        #region main form handle

        private static Form _mainForm = null;

        #endregion

        #region XMLFILE

        /// <summary>
        /// Lets ReadXml run its body only on the first call.
        /// </summary>
        private static bool _initializedXml = false;
        private static string _websiteSoftware = null;
        private static string _websiteApplication = null;
        private static string _websiteTroubleshooting = null;
        /// <summary>
        /// Cleared only when the supported element has skipserver set to "1". When it is false,
        /// IsServer returns false before any other check.
        /// </summary>
        private static bool _serverSupported = true;
        /// <summary>
        /// True when the file has an install section (set in ReadInstall). It blocks server
        /// installs in IsServer and suppresses the version line on the main screen.
        /// </summary>
        private static bool _installedCopy = false;

        #endregion

        #region SOFTWAREINSTALLED

        private static bool _initializedInstall = false;
        /// <summary>
        /// Element names shared by InstallWriteData, which writes them, and ReadInstall, which
        /// reads them back.
        /// </summary>
        private static readonly string _installSection = "install";
        private static readonly string _removeSection = "removesection";

        #endregion

        #region MODELS

        private static bool _initializedModels = false;
        /// <summary>
        /// Parallel lists: entry i of _modelNumbers, _modelNames, _modelLinks, _modelSwKeys,
        /// _modelUsbs and _modelPairingIds describes one model, so ReadModels always adds to all
        /// six together.
        /// </summary>
        private static List<string> _modelNumbers = new List<string>();
        private static List<string> _modelNames = new List<string>();
        private static List<string> _modelLinks = new List<string>();
        private static List<string> _modelSwKeys = new List<string>();
        private static List<bool> _modelUsbs = new List<bool>();
        private static List<bool> _modelPairingIds = new List<bool>();
        /// <summary>
        /// Alias table: _modelMapNumbers[i] is a number that ModelGetActualNumber turns into
        /// _modelMapNumbersReal[i].
        /// </summary>
        private static List<string> _modelMapNumbers = new List<string>();
        private static List<string> _modelMapNumbersReal = new List<string>();

        #endregion

        #region COLORSWIZARD

        private static bool _initializedColors = false;

        #endregion

        #region FONTS

        private static bool _initializedFonts = false;
        /// <summary>
        /// Every per-item size starts at 9, so AddFontSize keeps a single entry for all of them.
        /// GetFont(ControlItem) picks among these fields.
        /// </summary>
        private static float _sizeDefault = 9;
        private static float _sizeChoice = 9;
        private static float _sizeDescription = 9;
        private static float _sizeInstructions = 9;
        private static float _sizePrompt = 9;
        private static float _sizeSections = 9;
        private static float _sizeButton = 9;
        private static float _sizeTestScan = 9;
        /// <summary>
        /// Stays referenced for the life of the process, because the fonts built from its families
        /// draw on its memory.
        /// </summary>
        private static PrivateFontCollection _pfc = null;
        /// <summary>
        /// _fonts[i] is the font for _fontSizes[i]. The loaders fill _fonts in the order of
        /// _fontSizes.
        /// </summary>
        private static List<Font> _fonts = new List<Font>();
        private static List<float> _fontSizes = new List<float>();

        #endregion

        #region DLLIMPORTS

        /// <summary>
        /// GDI call that makes font data held in memory usable by GDI text drawing in this process.
        /// pcFonts receives the number of fonts installed.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern IntPtr AddFontMemResourceEx(IntPtr pbFont,
            uint cbFont, IntPtr pdv, [In] ref uint pcFonts);

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Sets the user settings to empty or false, the source to CD, and clears the error state,
        /// the removed-sections list and both server forces. The XML-derived values stay unset
        /// until ReadXml runs.
        /// </summary>
        static WizardData()
        {
            _resourceManager = null;

            SettingPairingId = "";
            SettingSerialNumber = "";
            SettingModelNumber = "";
            IsCd = true;
            Silent = false;
            HideScreen = false;
            WizardDataError();
            RemovedSections = new List<WizardSection>();
            ForceServerInstall = false;
            ForceNoServerInstall = false;
        }

        #endregion

        #region PUBLIC
        /// <summary>
        /// Supplies the resource manager for app strings, used by GetStringApp and, through it, by
        /// the WizardError constructor.
        /// </summary>
        public static void Init(ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
        }

        /// <summary>
        /// Assigning a non-null form applies right-to-left layout and mirrors its controls when
        /// RtlHelper reports a right-to-left language. Assigning null just clears the reference.
        /// </summary>
        public static Form MainForm
        {
            get { return _mainForm; }
            set
            {
                _mainForm = value;
                if (_mainForm != null)
                {
                    if (RtlHelper.IsRtl())
                    {
                        _mainForm.RightToLeftLayout = true;
                        _mainForm.RightToLeft = RightToLeft.Yes;
                        RtlHelper.FlipControls(_mainForm.Controls, true);
                    }
                }
            }
        }

        /// <summary>
        /// Reads from the project's own embedded resources, not from the manager passed to Init. A
        /// missing name gives null.
        /// </summary>
        public static Bitmap GetBitmapWizard(string name)
        {
            return (Bitmap)Properties.Resources.ResourceManager.GetObject(name);
        }

        /// <summary>
        /// Without Init the key is returned unchanged, so screens show the key instead of failing.
        /// With a manager, a key absent from the resources gives null from GetString.
        /// </summary>
        public static string GetStringApp(string name)
        {
            if (_resourceManager == null)
            {
                OsLog.WriteMessage("***ResourceManager IS NOT SET***");
                return name;
            }

            return _resourceManager.GetString(name);
        }

        /// <summary>
        /// Decides server mode by fixed precedence: unsupported first, then the command-line force
        /// on, then force off, then an installed copy, then whether the machine is a server. For
        /// example, with skipserver="1" even ForceServerInstall yields false.
        /// </summary>
        public static bool IsServer()
        {
            if (!_serverSupported)
            {
                OsLog.WriteDebugMessage("server install is not even supported");
                return false;
            }
            if (ForceServerInstall)
            {
                OsLog.WriteDebugMessage("server install because of commandline");
                return true;
            }
            if (ForceNoServerInstall)
            {
                OsLog.WriteDebugMessage("not server install because of commandline");
                return false;
            }
            if (_installedCopy)
            {
                OsLog.WriteDebugMessage("not server install because it is an installed copy");
                return false;
            }
            if (OsCfg.PcIsServerSystem())
            {
                OsLog.WriteDebugMessage("server install because computer is a server");
                return true;
            }

            OsLog.WriteDebugMessage("not server install");
            return false;
        }

        /// <summary>
        /// Loads the wizard file once; later calls return at once, even with another path. Each
        /// group starts from defaults and takes file values only when ReadAttributes returns
        /// exactly one value per tag, so a missing element leaves the defaults. noFileOk is passed
        /// to every reader.
        /// </summary>
        public static void ReadXml(string setupWizardXml, bool noFileOk = false)
        {
            List<string> values;
            string usb = "";
            string wifi = "";
            string ether = "";
            string pairingid = "";
            string defConn = "";
            // Font sizes beyond the built-in ones, handed to ReadFonts at the end.
            List<float> sizes = new List<float>();

            if (_initializedXml)
                return;
            // Set before any reading, so a call that fails part-way still counts as loaded.
            _initializedXml = true;

            Title = "";
            TitleVrs = "";
            MfgDir = "";
            ModelDir = "";
            // Default kept when hardwarewait is absent or not a number.
            HardwareTimeout = 30;
            SimModel = "";
            DefaultModel = "";
            Type = InstallType.Driver;

            #region INFO
            // The order of the tags fixes the index of each value used below.
            string[] tags = { "title", "titlevrs", "mfgdir", "modeldir", "hardwarewait", "simmodel", "defaultmodel", "type" };

            values = WizardXml.ReadAttributes(setupWizardXml, "info", tags, noFileOk);
            if (values != null && values.Count == tags.Length)
            {
                Title = values[0];
                TitleVrs = values[1];
                MfgDir = values[2];
                ModelDir = values[3];

                // A non-numeric hardwarewait is ignored and the default of 30 stays.
                try
                {
                    if (!string.IsNullOrEmpty(values[4]))
                        HardwareTimeout = Convert.ToInt32(values[4]);
                }
                catch
                {
                }

                if (!string.IsNullOrEmpty(values[5]))
                    SimModel = values[5];

                if (!string.IsNullOrEmpty(values[6]))
                    DefaultModel = values[6];

                // "1" selects GenericApp; null, empty or "0" selects Driver. Any other value logs,
                // records an error against the file through WizardXml.AddError and leaves Type as
                // Driver.
                switch (values[7])
                {
                    case null:
                    case "":
                    case "0":
                        Type = InstallType.Driver;
                        break;
                    case "1":
                        Type = InstallType.GenericApp;
                        break;
                    default:
                        OsLog.WriteDebugMessage("Unsupported type");
                        WizardXml.AddError(setupWizardXml);
                        break;
                }
            }
            #endregion INFO

            #region SERVERSUPPORT
            // Only skipserver="1" turns server installs off; any other value, or no element, keeps
            // them on.
            _serverSupported = true;

            tags = new string[] { "skipserver" };

            values = WizardXml.ReadAttributes(setupWizardXml, "supported", tags, noFileOk);
            if (values != null && values.Count == tags.Length)
            {
                if (!string.IsNullOrEmpty(values[0]))
                {
                    if (values[0] == "1")
                        _serverSupported = false;
                }
            }
            #endregion

            #region CONNECTION
            // Defaults for a file without a hardware element: only the old USB connection. This
            // later makes Any true and forces ConnectionMix off.
            UsbOld = true;
            Usb = false;
            PairingId = false;
            PairingIdOld = false;
            PairingIdHomeButton = false;
            Wifi = false;
            Ether = false;
            SettingConnection = ConnectionType.UsbOld;
            ConnectionMix = false;

            tags = new string[] { "usb", "pairingid", "wifi", "ether", "default", "connectionmix" };

            values = WizardXml.ReadAttributes(setupWizardXml, "hardware", tags, noFileOk);
            if (values != null && values.Count == tags.Length)
            {
                // A hardware element switches from the old USB connection to the new flags, which
                // are computed after the website group from these raw strings.
                UsbOld = false;
                usb = values[0];
                pairingid = values[1];
                wifi = values[2];
                ether = values[3];
                defConn = values[4];
                if (values[5] == "1")
                    ConnectionMix = true;

                // On XP, Wi-Fi is always dropped, and Ethernet is dropped unless its value is "2".
                if (OsCfg.IsWindowsXp())
                {
                    OsLog.WriteDebugMessage("Is XP, so turn off Wifi");
                    wifi = "0";
                    if (ether != "2")
                    {
                        OsLog.WriteDebugMessage("Is XP, so turn off Ether");
                        ether = "0";
                    }
                }
                // Any non-empty value other than "0" and "1" counts as on. For example, on XP
                // ether="2" survives the step above and becomes "1", so Ether ends true.
                if (!string.IsNullOrEmpty(ether))
                    if (ether != "0" && ether != "1")
                        ether = "1";

            }
            #endregion

            #region WEBSITE

            // Raw URL templates. The website properties expand them through WebsiteGetUrl on every
            // read.
            _websiteSoftware = "";
            _websiteApplication = "";
            _websiteTroubleshooting = "";
            tags = new string[] { "software", "application", "troubleshooting" };

            values = WizardXml.ReadAttributes(setupWizardXml, "website", tags, noFileOk);
            if (values != null && values.Count == tags.Length)
            {
                _websiteSoftware = values[0];
                _websiteApplication = values[1];
                _websiteTroubleshooting = values[2];
            }

            #endregion WEBSITE

            // Turns the raw strings into flags; both pairing modes also need Wi-Fi or Ethernet.
            // Example: pairingid="3" with wifi="1" gives PairingId and PairingIdHomeButton true,
            // while pairingid="2" with no network gives PairingIdOld false.
            if (!UsbOld)
            {
                Usb = (usb == "1");
                Wifi = (wifi == "1");
                Ether = (ether == "1");
                PairingId = ((pairingid == "1" || pairingid == "3") && (Wifi || Ether));
                PairingIdOld = ((pairingid == "2") && (Wifi || Ether));
                PairingIdHomeButton = (pairingid == "3");
                // The default connection is honoured only if that type is enabled. Otherwise
                // defConn becomes null and the fallback below decides.
                if (!string.IsNullOrEmpty(defConn))
                {
                    // Example: default="USB" lowers to "usb" and selects Usb only if usb was "1".
                    defConn = defConn.ToLowerInvariant();
                    switch (defConn)
                    {
                        case "usb":
                            if (Usb)
                                SettingConnection = ConnectionType.Usb;
                            else
                                defConn = null;
                            break;
                        case "pairingid":
                            if (PairingId || PairingIdOld)
                                SettingConnection = ConnectionType.PairingId;
                            else
                                defConn = null;
                            break;
                        default:
                            defConn = null;
                            break;
                    }
                }
                // The fallback prefers PairingId when either pairing flag is set, and otherwise
                // selects Usb even if Usb itself is false.
                if (string.IsNullOrEmpty(defConn))
                {
                    if (PairingId || PairingIdOld)
                        SettingConnection = ConnectionType.PairingId;
                    else
                        SettingConnection = ConnectionType.Usb;
                }
            }
            // True when at least one connection is usable, counting UsbOld.
            Any = (UsbOld || Usb || PairingId || PairingIdOld);
            // ConnectionMix is kept only when neither old connection type is in use.
            if (UsbOld || PairingIdOld)
            {
                OsLog.WriteDebugMessageAlways("old connections supported, so mix is not selected");
                ConnectionMix = false;
            }
            // Must run after every connection flag is final, because HaveMultipleConnections reads
            // them.
            Multiple = HaveMultipleConnections();

            #region GENERICAPP
            AppPrgName = "";
            AppPrgFile = "";
            AppPrgData = "";
            AppPrgGrp = "";
            AppPrgLnk = "";
            AppPrgLnkTo = "";
            AppUninstall = "";
            AppUninstallFlags = "";

            // Only GenericApp files read genapp. Each item is a name/value pair; unknown names are
            // skipped, and a repeated name keeps its last value.
            if (Type == InstallType.GenericApp)
            {
                List<List<string>> sectionValues = WizardXml.ReadSection(setupWizardXml, "genapp", WizardXml.WizardXmlType.Normal, noFileOk);
                foreach (List<string> item in sectionValues)
                {
                    switch (item[0])
                    {
                        case "prgname":
                            AppPrgName = item[1];
                            break;
                        case "prgfile":
                            AppPrgFile = item[1];
                            break;
                        case "prgdata":
                            AppPrgData = item[1];
                            break;
                        case "prggrp":
                            AppPrgGrp = item[1];
                            break;
                        case "prglnk":
                            AppPrgLnk = item[1];
                            break;
                        case "prglnkto":
                            AppPrgLnkTo = item[1];
                            break;
                        case "uninstall":
                            AppUninstall = item[1];
                            break;
                        case "uninstallflags":
                            AppUninstallFlags = item[1];
                            break;
                        default:
                            break;
                    }
                }
            }
            #endregion

            // Order matters: ReadModels uses the Usb and PairingId flags set above, and
            // ReadInstall sets _installedCopy, which the main screen text below reads.
            ReadColors();
            ReadModels(setupWizardXml, noFileOk);
            ReadInstall(setupWizardXml, noFileOk);

            #region MAINSCREEN

            string version = "";
            string year = "";

            tags = new string[] { "version", "year" };

            values = WizardXml.ReadAttributes(setupWizardXml, "data", tags, noFileOk);
            if (values != null && values.Count == tags.Length)
            {
                // Values starting with "__" are unfilled placeholders and are treated as missing.
                if (values[0] != null && !values[0].StartsWith("__"))
                    version = values[0];

                if (values[tags.Length - 1] != null && !values[tags.Length - 1].StartsWith("__"))
                    year = values[tags.Length - 1];
            }

            // Version line template, used only when a version was found. The version attribute of
            // mainscreentext can replace it below.
            string text = (version == "" ? "" : "v__VERSION__");

            MainScreenText = new WizardDrawText();

            // The default text depends on the brand's short name, compared in lower case. Any
            // other brand leaves Text as WizardDrawText set it.
            switch (OsCfg.Brand.CompanyNameShort.ToLowerInvariant())
            {
                case "velneto":
                    MainScreenText.Text = "© __YEAR__ Velneto Zalmelio Inc.\n" +
                                          "TM/MC/MR Licensed from Nordanix Velneto Company: Velneto";
                    break;

                case "galrevio":
                    MainScreenText.Text = "";
                    break;
            }
            // Default placement is bottom-left, with offsets of 28 on the left and 11 at the
            // bottom and font size 10. Each may be overridden from the file below.
            MainScreenText.OffsetLeft = 28;
            MainScreenText.OffsetBottom = 11;
            MainScreenText.FontSize = 10;
            MainScreenText.Alignment = ContentAlignment.BottomLeft;

            tags = new string[] { "text", "fontsize", "forecolor", "backcolor", "offsetleft", "offsetright", "offsettop", "offsetbottom", "alignment", "version" };

            // Each attribute is parsed on its own, so one bad value is skipped and the default
            // above stays for it alone.
            values = WizardXml.ReadAttributes(setupWizardXml, "mainscreentext", tags, noFileOk);
            if (values != null && values.Count == tags.Length)
            {
                // A present but empty text attribute blanks the default text.
                if (values[0] != null)
                    MainScreenText.Text = values[0];

                try
                {
                    if (!string.IsNullOrEmpty(values[1]))
                        MainScreenText.FontSize = float.Parse(values[1]);
                }
                catch
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(values[2]))
                        MainScreenText.ForeColor = Color.FromName(values[2]);
                }
                catch
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(values[3]))
                        MainScreenText.BackColor = Color.FromName(values[3]);
                }
                catch
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(values[4]))
                        MainScreenText.OffsetLeft = int.Parse(values[4]);
                }
                catch
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(values[5]))
                        MainScreenText.OffsetRight = int.Parse(values[5]);
                }
                catch
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(values[6]))
                        MainScreenText.OffsetTop = int.Parse(values[6]);
                }
                catch
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(values[7]))
                        MainScreenText.OffsetBottom = int.Parse(values[7]);
                }
                catch
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(values[8]))
                        MainScreenText.Alignment = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), values[8], true);
                }
                catch
                {
                }
                // A non-null version attribute replaces the version line template; an empty one
                // removes the line.
                if (values[9] != null)
                    text = values[9];
            }

            // Records the final main screen size so that a font of that size exists after
            // ReadFonts.
            sizes.Add(MainScreenText.FontSize);
            // Puts the version line above the text, except for an installed copy. Example: version
            // "2.1" with the default template gives "v2.1" as the first line.
            if (!_installedCopy && !string.IsNullOrEmpty(text))
                MainScreenText.Text = text + "\n" + MainScreenText.Text;

            // Placeholders are filled last, so they also work in text taken from the file. With no
            // year found, __YEAR__ becomes empty.
            MainScreenText.Text = MainScreenText.Text.Replace("__YEAR__", year).Replace("__VERSION__", version);

            #endregion

            // Last step: loads fonts for the built-in sizes plus the main screen size.
            ReadFonts(sizes);
        }

        /// <summary>
        /// Expands a URL template. It first picks a model: the user's choice, else the only model,
        /// else DefaultModel, else empty. It replaces %model% with that model's mapped real number
        /// and %swkey% with its software key, then may append m and sn query parameters. An empty
        /// template is returned unchanged.
        /// </summary>
        public static string WebsiteGetUrl(string address, bool appendModel = false, bool appendSerialNumber = false)
        {
            string url = address;
            string modelNumber = "";

            if (string.IsNullOrEmpty(url))
                return url;

            if (!string.IsNullOrEmpty(SettingModelNumber))
                modelNumber = SettingModelNumber;
            else
                if (WizardData.ModelCount() == 1)
                    modelNumber = WizardData._modelNumbers[0];
                else
                    if (!string.IsNullOrEmpty(DefaultModel))
                        modelNumber = DefaultModel;

            // Aliases are resolved first. An unknown model is kept as written, and its software
            // key becomes empty.
            url = url.Replace("%model%", WizardData.ModelGetActualNumber(modelNumber));
            url = url.Replace("%swkey%", WizardData.ModelSwKeyFromNumber(modelNumber));
            if (appendModel)
            {
                // The m parameter is skipped when the model has no link, for example an unknown
                // model.
                string urlModel = WizardData.ModelLinkFromNumber(modelNumber);
                if (!string.IsNullOrEmpty(urlModel))
                    url = WizardData.UrlAddParameter(url, "m", urlModel);
            }
            if (appendSerialNumber)
            {
                // UrlAddParameter adds nothing when no serial number has been set.
                url = WizardData.UrlAddParameter(url, "sn", WizardData.SettingSerialNumber);
            }
            return url;
        }

        #region PROPERTIES

        public static string Title { get; set; }
        public static string TitleVrs { get; set; }
        public static string MfgDir { get; set; }
        public static string ModelDir { get; set; }
        public static int HardwareTimeout { get; set; }
        public static string SimModel { get; set; }
        public static string DefaultModel { get; set; }
        public static InstallType Type { get; set;}
        /// <summary>
        /// Any and Multiple are derived by ReadXml from the connection flags below.
        /// </summary>
        public static bool Any { get; set; }
        public static bool Multiple { get; set; }
        /// <summary>
        /// UsbOld is true only when the file has no hardware element. Usb, PairingId, PairingIdOld,
        /// Wifi and Ether come from that element.
        /// </summary>
        public static bool UsbOld { get; set; }
        public static bool Usb { get; set; }
        public static bool PairingId { get; set; }
        public static bool PairingIdOld { get; set; }
        public static bool Wifi { get; set; }
        public static bool Ether { get; set; }
        /// <summary>
        /// True whenever pairingid="3", whether or not a network is enabled.
        /// </summary>
        public static bool PairingIdHomeButton { get; set; }
        public static bool ConnectionMix { get; set; }

        public static string AppPrgName { get; set; }
        public static string AppPrgData { get; set; }
        public static string AppPrgFile { get; set; }
        public static string AppPrgGrp { get; set; }
        public static string AppPrgLnk { get; set; }
        public static string AppPrgLnkTo { get; set; }
        public static string AppUninstall { get; set; }
        public static string AppUninstallFlags { get; set; }

        public static WizardDrawText MainScreenText { get; set; }

        /// <summary>
        /// Recomputed on every read, so it follows later changes to SettingModelNumber.
        /// </summary>
        public static string SoftwareWebsite
        {
            get { return WebsiteGetUrl(_websiteSoftware); }
        }

        /// <summary>
        /// Also appends the model link and the serial number as query parameters.
        /// </summary>
        public static string ApplicationWebsite
        {
            get { return WebsiteGetUrl(_websiteApplication, true, true); }
        }

        public static string TroubleshootingWebsite
        {
            get { return WebsiteGetUrl(_websiteTroubleshooting); }
        }

        /// <summary>
        /// User and command-line settings, given defaults by the static constructor.
        /// </summary>
        public static bool IsCd { get; set; }
        public static bool Silent { get; set; }
        public static bool HideScreen { get; set; }

        public static ConnectionType SettingConnection { get; set; }
        public static string SettingPairingId { get; set; }
        public static string SettingSerialNumber { get; set; }
        public static string SettingModelNumber { get; set; }
        /// <summary>
        /// Sections to skip. ReadInstall adds those listed in the file, and InstallWriteData writes
        /// the list back.
        /// </summary>
        public static List<WizardSection> RemovedSections { get; set; }
        public static bool ForceServerInstall { get; set; }
        public static bool ForceNoServerInstall { get; set; }
        #endregion

        #region WizardError
        /// <summary>
        /// An error code paired with a formatted message. The message is filled with up to three
        /// arguments and the button captions.
        /// </summary>
        public class WizardError
        {
            #region CODES
            public enum Codes
            {
                NoError = 0,
                Canceled = -1,
                Reboot = 78,
                SoftwareGeneral = 79,

                MissingFile = 100,
                Unsupported = 101,

                ScannerBusy = 200,
                ScannerNotFound = 201,
                ScannerNotOwner = 202,

                ScanFailed = 300,
                ScanFeed = 301,
                ScanNoMedia = 302
            }
            #endregion CODES

            #region CONSTRUCTOR
            /// <summary>
            /// Null arguments become empty strings, so neither the format nor the IniError
            /// properties see null. Captions come from GetStringApp, so without Init they are the
            /// resource keys themselves.
            /// </summary>
            public WizardError(Codes code, string format, string arg0 = "", string arg1 = "", string arg2 = "")
            {
                IniError1 = arg0;
                if (IniError1 == null) IniError1 = "";

                IniError2 = arg1;
                if (IniError2 == null) IniError2 = "";

                IniError3 = arg2;
                if (IniError3 == null) IniError3 = "";

                // The format may use {0} to {2} for the arguments and {3} to {6} for the Abort,
                // Retry, Ignore and Cancel button captions with every "&" removed.
                Text = string.Format(format, IniError1, IniError2, IniError3,
                                            GetStringApp("ButtonAbort").Replace("&", ""),
                                            GetStringApp("ButtonRetry").Replace("&", ""),
                                            GetStringApp("ButtonIgnore").Replace("&", ""),
                                            GetStringApp("ButtonCancel").Replace("&", ""));
                Code = code;
            }
            #endregion CONSTRUCTOR

            #region PROPERTIES
            public Codes Code { get; set; }
            public string Text { get; set; }
            public string IniError1 { get; set; }
            public string IniError2 { get; set; }
            public string IniError3 { get; set; }

            /// <summary>
            /// The message on one line, with each line break turned into one space. "\r\n" is
            /// replaced first, so "a\r\nb" gives "a b" rather than two spaces.
            /// </summary>
            public string IniMsg
            {
                get
                {
                    string text = Text;
                    text = text.Replace("\r\n", " ");
                    text = text.Replace("\n\r", " ");
                    text = text.Replace("\n", " ");
                    text = text.Replace("\r", " ");
                    return text;
                }
            }
            /// <summary>
            /// True for codes shown with Retry and Cancel. Every other code, including NoError,
            /// Canceled and the scan failures, gives false.
            /// </summary>
            public bool IsRetryCancel
            {
                get
                {
                    switch (Code)
                    {
                        case Codes.ScannerBusy:
                        case Codes.Reboot:
                        case Codes.SoftwareGeneral:
                        case Codes.ScannerNotOwner:
                        case Codes.ScannerNotFound:
                        case Codes.MissingFile:
                        case Codes.Unsupported:
                            return true;
                    }
                    return false;
                }
            }
            /// <summary>
            /// Only ScanFeed is shown with Abort, Retry and Ignore.
            /// </summary>
            public bool IsAbortRetryIgnore
            {
                get
                {
                    switch (Code)
                    {
                        case Codes.ScanFeed:
                            return true;
                    }
                    return false;
                }
            }
            #endregion PROPERTIES
        }
        #endregion WizardError

        #region ENUMS
        public enum InstallType
        {
            Unknown = -1,
            Driver = 0,
            GenericApp = 1,
        }
        /// <summary>
        /// Member names are written to and parsed from the install section, so renaming one breaks
        /// lists already written to a file.
        /// </summary>
        public enum WizardSection
        {
            Initial = 0,
            MediaType = 1,
            InstallType = 2,
            SoftwareEula = 3,
            Software = 4,
            Hardware = 5,
            TestScan = 6,
            Applications = 7,
            Completed = 8,
            Documentation = 9,
            Confirmation = 10,
        }

        public enum ConnectionType
        {
            Unknown = -1,
            UsbOld = 0,
            Usb = 1,
            PairingId = 6,
        }
        #endregion

        #endregion

        #region PRIVATE

        /// <summary>
        /// Returns the first argument with the given name, or null when nothing matches or the list
        /// is null.
        /// </summary>
        private static OsXmlTask.Argument FindTag(string tag, List<OsXmlTask.Argument> arguments)
        {
            if (arguments != null)
            {
                foreach (OsXmlTask.Argument argument in arguments)
                {
                    if (argument.Name == tag)
                    {
                        return argument;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true as soon as either pairing flag is set. Otherwise it counts the USB types
        /// and reports true only when the count is above one.
        /// </summary>
        private static bool HaveMultipleConnections()
        {
            int total = 0;

            OsLog.WriteDebugMessage("HardwareConnectionTypeNeeded");

            if (PairingId || PairingIdOld)
            {
                OsLog.WriteDebugMessage("   have at least one network connection, so is needed");
                return true;
            }
            if (Usb || UsbOld)
                total++;

            if (total > 1)
            {
                OsLog.WriteDebugMessage("   have more than one 'main' type, so is needed");
                return true;
            }
            OsLog.WriteDebugMessage("   no network and only one other type, so NOT needed");
            return false;
        }

        /// <summary>
        /// Accepts only a member name, since Enum.IsDefined with a string checks names: "Usb"
        /// passes and "1" does not. The type must also be enabled by the current flags; anything
        /// else returns current.
        /// </summary>
        private static ConnectionType ValidateConnectionType(OsXmlTask.Argument argument, ConnectionType current)
        {
            if (argument == null || string.IsNullOrEmpty(argument.Value) || !Enum.IsDefined(typeof(ConnectionType), argument.Value))
            {
                OsLog.WriteDebugMessage("value is not valid");
                return current;
            }
            switch ((ConnectionType)Enum.Parse(typeof(ConnectionType), argument.Value))
            {
                case ConnectionType.UsbOld:
                    if (UsbOld)
                        return ConnectionType.UsbOld;
                    break;
                case ConnectionType.Usb:
                    if (Usb)
                        return ConnectionType.Usb;
                    break;
                case ConnectionType.PairingId:
                    if (PairingId || PairingIdOld)
                        return ConnectionType.PairingId;
                    break;
                default:
                    OsLog.WriteMessage("enum not supported");
                    break;
            }
            return current;
        }

        /// <summary>
        /// A missing value keeps current. Otherwise only "true" after trimming gives true, so
        /// "True" or "1" give false.
        /// </summary>
        private static bool ValidateBool(OsXmlTask.Argument argument, bool current)
        {
            if (argument == null || string.IsNullOrEmpty(argument.Value))
            {
                OsLog.WriteDebugMessage("value is not valid");
                return current;
            }
            return (argument.Value.Trim() == "true");
        }

        /// <summary>
        /// Missing or non-numeric values keep current.
        /// </summary>
        private static int ValidateInt(OsXmlTask.Argument argument, int current)
        {
            if (argument == null || string.IsNullOrEmpty(argument.Value))
            {
                OsLog.WriteDebugMessage("value is not valid");
                return current;
            }
            try
            {
                return Convert.ToInt32(argument.Value);
            }
            catch
            {
                OsLog.WriteDebugMessage("value is not valid");
            }
            return current;
        }

        /// <summary>
        /// Appends variable=value after "?", or after "&amp;" when the address already contains
        /// "?". Example: "a/b" plus m=X gives "a/b?m=X", and then sn=Y gives "a/b?m=X&amp;sn=Y". An
        /// empty name or value leaves the address unchanged.
        /// </summary>
        private static string UrlAddParameter(string address, string variable, string value)
        {
            string url = address;
            if (string.IsNullOrEmpty(variable) || string.IsNullOrEmpty(value))
            {
                OsLog.WriteDebugMessage("url variable or value are missing");
                return url;
            }
            url += url.Contains("?") ? "&" : "?";
            url += variable + "=" + value;
            return url;
        }

        /// <summary>
        /// A missing value keeps current; otherwise the trimmed text is returned.
        /// </summary>
        private static string ValidateString(OsXmlTask.Argument argument, string current)
        {
            if (argument == null || string.IsNullOrEmpty(argument.Value))
            {
                OsLog.WriteDebugMessage("value is not valid");
                return current;
            }
            return (argument.Value.Trim());
        }

        #endregion

        /// <summary>
        /// Stores the code of an error. A Canceled error does not overwrite one already stored, so
        /// ScannerBusy followed by a cancel still reports ScannerBusy. Any other code replaces the
        /// stored one.
        /// </summary>
        public static void SetError(WizardError error)
        {
            if (error.Code == WizardError.Codes.Canceled && ErrorCode != WizardError.Codes.NoError)
                return;
            ErrorCode = error.Code;
        }

        #region PROPERTIES

        public static WizardError.Codes ErrorCode { get; set; }
        public static string Error1 { get; set; }
        public static string Error2 { get; set; }

        /// <summary>
        /// Resets the shared error state; the static constructor calls it.
        /// </summary>
        private static void WizardDataError()
        {
            ErrorCode = WizardError.Codes.NoError;
            Error1 = "";
            Error2 = "";
        }

        #endregion PROPERTIES

        #region INSTALLTYPE

        /// <summary>
        /// Builds the install section text by hand and passes it to WizardXml.WriteSection. Returns
        /// false without writing when the path is empty or the file is missing. Example: removing
        /// Hardware and TestScan gives an install element holding a removesection with two id
        /// elements. With nothing removed, the install element is written empty.
        /// </summary>
        public static bool InstallWriteData(string setupWizardXml)
        {
            if (string.IsNullOrEmpty(setupWizardXml) || !File.Exists(setupWizardXml))
            {
                OsLog.WriteMessage("wizard file is missing: " + setupWizardXml);
                return false;
            }

            string xml;

            xml = "\t<" + _installSection + ">\r\n";
            if (RemovedSections.Count > 0)
            {
                xml += "\t\t<" + _removeSection + ">\r\n";
                foreach (WizardSection section in RemovedSections)
                {
                    xml += "\t\t\t<id>" + section.ToString() + "</id>\r\n";
                }
                xml += "\t\t</" + _removeSection + ">\r\n";
            }
            xml += "\t</" + _installSection + ">\r\n";

            return WizardXml.WriteSection(setupWizardXml, _installSection, xml);
        }

        /// <summary>
        /// Loads the removed sections once. Names are parsed ignoring case, unknown names are
        /// logged and skipped, and duplicates are added only once. Whether the install section
        /// exists at all decides _installedCopy.
        /// </summary>
        private static void ReadInstall(string setupWizardXml, bool noFileOk = false)
        {
            if (_initializedInstall)
                return;
            _initializedInstall = true;

            List<string> values;

            values = WizardXml.ReadValues(setupWizardXml, _removeSection, _installSection, noFileOk);
            foreach (string section in values)
            {
                try
                {
                    WizardSection sectionEnum = (WizardSection)Enum.Parse(typeof(WizardSection), section, true);
                    if (!RemovedSections.Contains(sectionEnum))
                        RemovedSections.Add(sectionEnum);
                }
                catch (Exception ex)
                {
                    OsLog.WriteMessage("Bad section name '" + section + "': " + ex.Message);
                }
            }
            _installedCopy = WizardXml.SectionExist(setupWizardXml, _installSection, noFileOk);
        }
        #endregion

        #region MODELS

        /// <summary>
        /// Counts the listed models, including aliases that carry a name but not bare aliases.
        /// </summary>
        public static int ModelCount()
        {
            return _modelNumbers.Count;
        }

        /// <summary>
        /// Resolves one level of aliasing using the first matching entry. A number with no alias
        /// comes back unchanged.
        /// </summary>
        public static string ModelGetActualNumber(string modelNumber)
        {
            for (int i = 0; i < _modelMapNumbers.Count; i++)
            {
                if (_modelMapNumbers[i] == modelNumber)
                    return _modelMapNumbersReal[i];
            }
            return modelNumber;
        }

        /// <summary>
        /// Looks the model up after resolving aliases. An unknown model falls back to the global
        /// PairingId flag.
        /// </summary>
        public static bool ModelGetPairingId(string modelNumber)
        {
            modelNumber = ModelGetActualNumber(modelNumber);
            for (int i = 0; i < _modelNumbers.Count; i++)
            {
                if (_modelNumbers[i] == modelNumber)
                    return _modelPairingIds[i];
            }
            return PairingId;
        }

        /// <summary>
        /// Same lookup for USB; an unknown model falls back to the global Usb flag.
        /// </summary>
        public static bool ModelGetUsb(string modelNumber)
        {
            modelNumber = ModelGetActualNumber(modelNumber);
            for (int i = 0; i < _modelNumbers.Count; i++)
            {
                if (_modelNumbers[i] == modelNumber)
                    return _modelUsbs[i];
            }
            return Usb;
        }

        /// <summary>
        /// Unknown models give an empty link, which makes WebsiteGetUrl skip the m parameter.
        /// </summary>
        public static string ModelLinkFromNumber(string modelNumber)
        {
            modelNumber = ModelGetActualNumber(modelNumber);
            for (int i = 0; i < _modelNumbers.Count; i++)
            {
                if (_modelNumbers[i] == modelNumber)
                    return _modelLinks[i];
            }
            return "";
        }
        /// <summary>
        /// Unknown models give an empty key, so %swkey% is replaced with nothing.
        /// </summary>
        public static string ModelSwKeyFromNumber(string modelNumber)
        {
            modelNumber = ModelGetActualNumber(modelNumber);
            for (int i = 0; i < _modelNumbers.Count; i++)
            {
                if (_modelNumbers[i] == modelNumber)
                    return _modelSwKeys[i];
            }
            return "";
        }

        /// <summary>
        /// An out-of-range index gives an empty string rather than throwing. With ModelCount, this
        /// lets callers walk the models by index.
        /// </summary>
        public static string ModelNameByIndex(int index)
        {
            if (index < 0 || index >= _modelNames.Count)
                return "";
            return _modelNames[index];
        }

        public static string ModelNumberByIndex(int index)
        {
            if (index < 0 || index >= _modelNumbers.Count)
                return "";
            return _modelNumbers[index];
        }

        /// <summary>
        /// Reads model entries once. Each entry needs at least seven fields: number, name, link,
        /// software key, real number, usb and pairing. Entries with no number, or with neither a
        /// name nor a real number, are dropped.
        /// </summary>
        private static void ReadModels(string setupWizardXml, bool noFileOk = false)
        {
            List<List<string>> sections;

            if (_initializedModels == true)
                return;
            _initializedModels = true;

            sections = WizardXml.ReadSection(setupWizardXml, "models", WizardXml.WizardXmlType.Model, noFileOk);
            foreach (List<string> section in sections)
            {
                if (section.Count >= 7)
                {
                    if (!string.IsNullOrEmpty(section[0]))
                    {
                        if (!string.IsNullOrEmpty(section[1]) || !string.IsNullOrEmpty(section[4]))
                        {
                            // A mapping...
                            if (!string.IsNullOrEmpty(section[4]))
                            {
                                // An entry with a real number is an alias. If it also has a name,
                                // it is listed with an empty link and key and both flags false,
                                // which keeps the parallel lists aligned. Lookups by number still
                                // resolve it to the real model first.
                                _modelMapNumbers.Add(section[0]);
                                _modelMapNumbersReal.Add(section[4]);
                                if (!string.IsNullOrEmpty(section[1]))
                                {
                                    _modelNumbers.Add(section[0]);
                                    _modelNames.Add(section[1]);
                                    _modelLinks.Add("");
                                    _modelSwKeys.Add("");
                                    _modelUsbs.Add(false);
                                    _modelPairingIds.Add(false);
                                }
                            }
                            else
                            {
                                // Plain model: a missing link falls back to the name, and a
                                // missing key falls back to the number.
                                _modelNumbers.Add(section[0]);
                                _modelNames.Add(section[1]);
                                if (!string.IsNullOrEmpty(section[2]))
                                {
                                    _modelLinks.Add(section[2]);
                                }
                                else
                                {
                                    _modelLinks.Add(section[1]);
                                }
                                if (!string.IsNullOrEmpty(section[3]))
                                {
                                    _modelSwKeys.Add(section[3]);
                                }
                                else
                                {
                                    _modelSwKeys.Add(section[0]);
                                }

                                // A per-model flag can only turn off a globally enabled type. With
                                // Usb true, "0" disables it and any other value keeps it. With Usb
                                // false, the model stays false even for "1".
                                bool usb = Usb;
                                if (usb == true)
                                {
                                    if (section[5] == "1")
                                        usb = true;
                                    else
                                        if (section[5] == "0")
                                            usb = false;
                                }
                                _modelUsbs.Add(usb);

                                // Same rule for pairing, based only on the global PairingId and
                                // not on PairingIdOld.
                                bool pid = PairingId;
                                if (pid == true)
                                {
                                    if (section[6] == "1")
                                        pid = true;
                                    else
                                        if (section[6] == "0")
                                            pid = false;
                                }
                                _modelPairingIds.Add(pid);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region WIZARDCOLORS

        #region METHODS

        /// <summary>
        /// Kinds of wizard controls, used to choose colors, gaps and font sizes.
        /// </summary>
        public enum ControlItem
        {
            Default,
            Prompt,
            Choice,
            Description,
            Instructions,
            Sections,
            Divider,
            Progress,
            Button,
            TestScan,
        }

        /// <summary>
        /// Divider, Progress and Sections have their own backgrounds; every other item uses
        /// ColorBackground.
        /// </summary>
        public static Color GetBackColor(ControlItem item)
        {
            switch (item)
            {
                case ControlItem.Divider:
                    return ColorDividerBackground;
                case ControlItem.Progress:
                    return ColorProgressBackground;
                case ControlItem.Sections:
                    return ColorSectionsBackground;
                default:
                    return ColorBackground;
            }
        }

        /// <summary>
        /// Only Sections has its own text color.
        /// </summary>
        public static Color GetForeColor(ControlItem item)
        {
            switch (item)
            {
                case ControlItem.Sections:
                    return ColorSectionsText;
                default:
                    return ColorText;
            }
        }

        public static Color GetForeColorDisabled(ControlItem item)
        {
            switch (item)
            {
                case ControlItem.Sections:
                    return ColorSectionsTextDisabled;
                default:
                    return ColorTextDisabled;
            }
        }

        /// <summary>
        /// The item is ignored; every link uses ColorTextLink.
        /// </summary>
        public static Color GetLinkColor(ControlItem item)
        {
            return ColorTextLink;
        }

        /// <summary>
        /// Sections use their own gap; the values come from ReadColors.
        /// </summary>
        public static int GetChoiceGap(ControlItem item)
        {
            switch (item)
            {
                case ControlItem.Sections:
                    return SizeSectionsChoiceGap;
                default:
                    return SizeChoiceGap;
            }
        }
        public static int GetGraphicGap(ControlItem item)
        {
            switch (item)
            {
                case ControlItem.Sections:
                    return SizeSectionsGraphicGap;
                default:
                    return SizeGraphicGap;
            }
        }

        /// <summary>
        /// Draws a control's text in the given color, for use in a paint handler. Labels and
        /// buttons keep their mnemonic and alignment settings. Other controls draw top-left with no
        /// mnemonic handling.
        /// </summary>
        public static void DrawDisabledText(Control control, PaintEventArgs e, Color color)
        {
            bool useMnemonic = false;
            ContentAlignment textAlign = ContentAlignment.TopLeft;

            if (control is Label)
            {
                useMnemonic = (control as Label).UseMnemonic;
                textAlign = (control as Label).TextAlign;
            }
            else if (control is Button)
            {
                useMnemonic = (control as Button).UseMnemonic;
                textAlign = (control as Button).TextAlign;
            }

            string text = control.Text;
            // Only the first "&" is removed, so "&Next" draws as "Next".
            if (useMnemonic)
            {
                int pos = text.IndexOf('&');
                if (pos >= 0)
                    text = text.Remove(pos, 1);
            }

            // In order to get a proper alignment, we need our own flags so that
            // TextRenderer functions like the Graphics class... see here:
            // http://msdn.microsoft.com/en-us/library/system.windows.forms.textrenderer(VS.80).aspx
            TextFormatFlags flags = TextFormatFlags.NoClipping | ContentAlignmentToTextFormat(textAlign);

            // The client area is made one pixel shorter, so bottom-aligned text sits one pixel
            // higher.
            Rectangle r = control.ClientRectangle;
            r.Height--;

            TextRenderer.DrawText(e.Graphics, text, control.Font, r, color, flags);
        }

        #endregion METHODS

        #region COLORS

        public static Color ColorBackground { get; set; }
        public static Color ColorText { get; set; }
        public static Color ColorTextDisabled { get; set; }
        public static Color ColorTextLink { get; set; }
        public static int SizeChoiceGap { get; set; }
        public static int SizeGraphicGap { get; set; }

        public static Color ColorSectionsBackground { get; set; }
        public static Color ColorSectionsText { get; set; }
        public static Color ColorSectionsTextDisabled { get; set; }
        public static int SizeSectionsChoiceGap { get; set; }
        public static int SizeSectionsGraphicGap { get; set; }

        public static Color ColorDividerBackground { get; set; }
        public static Color ColorProgressBackground { get; set; }

        public static Color ColorButtonText { get; set; }
        public static Color ColorButtonBack { get; set; }
        public static Color ColorButtonBorder { get; set; }
        public static int SizeButtonBorder { get; set; }
        public static int SizeButtonBorderFocus { get; set; }
        public static Color ColorButtonTextOver { get; set; }
        public static Color ColorButtonBackOver { get; set; }
        public static Color ColorButtonBorderOver { get; set; }
        public static int SizeButtonBorderOver { get; set; }
        public static int SizeButtonBorderOverFocus { get; set; }
        public static Color ColorButtonTextDown { get; set; }
        public static Color ColorButtonBackDown { get; set; }
        public static Color ColorButtonBorderDown { get; set; }
        public static int SizeButtonBorderDown { get; set; }
        public static int SizeButtonBorderDownFocus { get; set; }
        public static Color ColorButtonTextDisabled { get; set; }
        public static Color ColorButtonBackDisabled { get; set; }
        public static Color ColorButtonBorderDisabled { get; set; }
        public static int SizeButtonBorderDisabled { get; set; }
        public static int SizeButtonBorderDisabledFocus { get; set; }

        /// <summary>
        /// Assigns the built-in palette and gaps once. No file is read, and the public setters can
        /// change any value afterwards.
        /// </summary>
        private static void ReadColors()
        {
            if (_initializedColors == true)
                return;
            _initializedColors = true;

            ColorBackground = Color.White;
            ColorText = Color.FromArgb(85, 85, 85);
            ColorTextDisabled = Color.FromArgb(200, 200, 200);
            ColorTextLink = Color.FromArgb(63, 176, 178);
            SizeChoiceGap = 18;
            SizeGraphicGap = 4;

            ColorSectionsBackground = Color.FromArgb(63, 176, 178);
            ColorSectionsText = Color.FromArgb(255, 255, 255);
            ColorSectionsTextDisabled = Color.FromArgb(97, 214, 200);
            SizeSectionsChoiceGap = 24;
            SizeSectionsGraphicGap = 4;

            ColorDividerBackground = Color.FromArgb(215, 215, 215);
            ColorProgressBackground = Color.FromArgb(63, 176, 178);

            ColorButtonText = Color.FromArgb(63, 176, 178);
            ColorButtonBack = Color.FromArgb(255, 255, 255);
            ColorButtonBorder = Color.FromArgb(63, 176, 178);
            SizeButtonBorder = 1;
            SizeButtonBorderFocus = 1;
            ColorButtonTextOver = Color.FromArgb(255, 255, 255);
            ColorButtonBackOver = Color.FromArgb(63, 176, 178);
            ColorButtonBorderOver = Color.FromArgb(63, 176, 178);
            SizeButtonBorderOver = 1;
            SizeButtonBorderOverFocus = 1;
            ColorButtonTextDown = Color.FromArgb(255, 255, 255);
            ColorButtonBackDown = Color.FromArgb(50, 138, 132);
            ColorButtonBorderDown = Color.FromArgb(50, 138, 132);
            SizeButtonBorderDown = 1;
            SizeButtonBorderDownFocus = 1;
            ColorButtonTextDisabled = Color.FromArgb(220, 220, 220);
            ColorButtonBackDisabled = Color.FromArgb(200, 200, 200);
            ColorButtonBorderDisabled = Color.FromArgb(200, 200, 200);
            SizeButtonBorderDisabled = 0;
            SizeButtonBorderDisabledFocus = 0;
        }

        /// <summary>
        /// Maps a ContentAlignment to TextRenderer flags. TopLeft and any unmatched value give
        /// Default, which draws top-left.
        /// </summary>
        private static TextFormatFlags ContentAlignmentToTextFormat(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                default:
                    return TextFormatFlags.Default;

                case ContentAlignment.TopCenter:
                    return TextFormatFlags.HorizontalCenter;

                case ContentAlignment.TopRight:
                    return TextFormatFlags.Right;

                case ContentAlignment.MiddleLeft:
                    return TextFormatFlags.VerticalCenter;

                case ContentAlignment.MiddleCenter:
                    return TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;

                case ContentAlignment.MiddleRight:
                    return TextFormatFlags.Right | TextFormatFlags.VerticalCenter;

                case ContentAlignment.BottomLeft:
                    return TextFormatFlags.Bottom;

                case ContentAlignment.BottomCenter:
                    return TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;

                case ContentAlignment.BottomRight:
                    return TextFormatFlags.Bottom | TextFormatFlags.Right;
            }
        }

        #endregion COLORS

        #endregion WIZARDCOLORS

        #region WIZARDFONTS

        #region METHODS

        /// <summary>
        /// Picks the size for the item and returns the loaded font of that size. Default, Divider
        /// and Progress use _sizeDefault.
        /// </summary>
        public static Font GetFont(ControlItem type)
        {
            float size;
            switch (type)
            {
                case ControlItem.Choice:
                    size = _sizeChoice;
                    break;
                case ControlItem.Description:
                    size = _sizeDescription;
                    break;
                case ControlItem.Instructions:
                    size = _sizeInstructions;
                    break;
                case ControlItem.Prompt:
                    size = _sizePrompt;
                    break;
                case ControlItem.Sections:
                    size = _sizeSections;
                    break;
                case ControlItem.Button:
                    size = _sizeButton;
                    break;
                case ControlItem.TestScan:
                    size = _sizeTestScan;
                    break;
                default:
                    size = _sizeDefault;
                    break;

            }
            return GetFont(size);
        }

        /// <summary>
        /// Matches the size exactly among the loaded fonts. A size that was not in the list when
        /// fonts were loaded gives null; for example, GetFont(11) gives null when only 9 and 10
        /// were loaded.
        /// </summary>
        public static Font GetFont(float size)
        {
            for (int i = 0; i < _fontSizes.Count; i++)
            {
                if (_fontSizes[i] == size)
                    return _fonts[i];
            }

            return null;
        }

        /// <summary>
        /// Leaves the control's font unchanged when no font of that size exists.
        /// </summary>
        public static void SetFont(Control control, ControlItem type)
        {
            Font font = GetFont(type);
            if (font != null)
                control.Font = font;
        }

        /// <summary>
        /// Collects the distinct sizes, then loads one font per size. On the first call, with every
        /// built-in size at 9 and the main screen default of 10, _fontSizes ends as [9, 10].
        /// </summary>
        private static void ReadFonts(List<float> sizes = null, string resourcesNameSpace = "Velneto.DocumentImaging.Wizard", string font = "OpenSans-Regular")
        {
            // Internal sizes...
            AddFontSize(_sizeDefault);
            AddFontSize(_sizeChoice);
            AddFontSize(_sizeDescription);
            AddFontSize(_sizeInstructions);
            AddFontSize(_sizePrompt);
            AddFontSize(_sizeSections);
            AddFontSize(_sizeButton);
            AddFontSize(_sizeTestScan);

            // And sizes from other stuff...
            if (sizes != null)
            {
                foreach (float size in sizes)
                {
                    AddFontSize(size);
                }
            }

            // LoadFonts runs only once, so sizes added by any later call get no font.
            LoadFonts(font, resourcesNameSpace);
        }

        /// <summary>
        /// Skips a size that is already listed, keeping _fontSizes free of duplicates and matched
        /// one-to-one with _fonts.
        /// </summary>
        private static void AddFontSize(float size)
        {
            for (int i = 0; i < _fontSizes.Count; i++)
            {
                if (_fontSizes[i] == size)
                    return;
            }

            _fontSizes.Add(size);
        }

        /// <summary>
        /// Tries the embedded font first. If that fails, or no name is given, it builds every size
        /// from the system default font's name.
        /// </summary>
        private static void LoadFonts(string name, string resourcesNameSpace)
        {
            if (_initializedFonts)
                return;
            _initializedFonts = true;

            if (!string.IsNullOrEmpty(name))
            {
                if (LoadCustomFont(name, resourcesNameSpace))
                    return;
            }

            name = SystemFonts.DefaultFont.Name;
            for (int i = 0; i < _fontSizes.Count; i++)
            {
                _fonts.Add(new Font(name, _fontSizes[i], FontStyle.Regular));
            }
        }

        /// <summary>
        /// Loads the font from the assembly's manifest resources into _pfc and builds one font per
        /// size. Returns false when the resource is missing or any exception is thrown.
        /// </summary>
        private static bool LoadCustomFont(string name, string resourcesNameSpace)
        {
            IntPtr ptrData = IntPtr.Zero;
            byte[] fontdata = null;
            try
            {
                Assembly a = Assembly.GetExecutingAssembly();

                // The manifest name is built as namespace + ".Resources." + name + ".ttf". With
                // the defaults that is
                // "Velneto.DocumentImaging.Wizard.Resources.OpenSans-Regular.ttf". If the
                // resource is missing, the stream is null and the system font is used instead.
                string fontName = resourcesNameSpace + ".Resources." + name + ".ttf";
                using (Stream stream = a.GetManifestResourceStream(fontName))
                {
                    if (stream == null)
                        return false;
                    // The buffer is sized to the whole stream and filled by a single Read call
                    // below.
                    fontdata = new byte[stream.Length];
                    if (fontdata == null)
                        return false;

                    _pfc = new PrivateFontCollection();
                    if (_pfc == null)
                    {
                        fontdata = null;
                        return false;
                    }

                    int dataLength = fontdata.Length;
                    ptrData = Marshal.AllocHGlobal(dataLength);
                    if (ptrData == IntPtr.Zero)
                    {
                        fontdata = null;
                        _pfc = null;
                        return false;
                    }

                    stream.Read(fontdata, 0, dataLength);
                    Marshal.Copy(fontdata, 0, ptrData, dataLength);

                    // Registration with GDI happens only where OsCfg reports Windows.
                    if (OsCfg.IsWindows())
                    {
                        uint cFonts = 0;
                        AddFontMemResourceEx(ptrData, (uint)dataLength, IntPtr.Zero, ref cFonts);
                    }

                    // The private collection gets the same memory block as the GDI call above, so
                    // Font objects built from _pfc.Families[0] use the embedded face instead of a
                    // system font. The collection reads the block for as long as it lives, so the
                    // block is kept and never freed.
                    _pfc.AddMemoryFont(ptrData, dataLength);

                    // Clearing ptrData keeps the catch block from freeing memory the collection
                    // now uses.
                    fontdata = null;
                    ptrData = IntPtr.Zero;

                    for (int i = 0; i < _fontSizes.Count; i++)
                    {
                        // The first family in the collection is used for every size.
                        _fonts.Add(new Font(_pfc.Families[0], _fontSizes[i], FontStyle.Regular));
                    }
                }
            }
            catch
            {
                // Any failure frees the unmanaged block not yet given to the collection and drops
                // the collection, and the caller then falls back to the system default font for
                // every size.
                if (ptrData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrData);
                    ptrData = IntPtr.Zero;
                }
                fontdata = null;
                _pfc = null;
                return false;
            }
            return true;
        }

        #endregion METHODS

        #endregion WIZARDFONTS
    }
}
