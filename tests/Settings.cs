/*
 * Provides the settings XML for the tests, writes it to temp files, reads the wizard log, and runs
 * test bodies in a fresh AppDomain. Main loads Full into the current AppDomain at most once.
 * Isolated passes a file path to a new domain through its "file" data slot and runs the body there
 * inside a serializable Guard. Guard stores any exception as text under "failure", which Isolated
 * reads back, throws as a test failure, and then unloads the domain.
 */
using System;
using System.IO;
using Velneto.DocumentImaging.OS;
using Velneto.DocumentImaging.Wizard;
using Xunit.Sdk;

/// <summary>
/// Settings files for the tests, and a run in a new AppDomain for each file other than Main,
/// because ReadXml reads its file only once per process.
/// </summary>
static class Settings
{
    /// <summary>
    /// Covers each element ReadXml reads; S100E is a bare alias through map, while S300 has a name
    /// and a map.
    /// </summary>
    public const string Full = @"<setupwizard>
  <info title='Scan Setup' titlevrs='Scan Setup 2.1' mfgdir='Velneto' modeldir='Scanners' hardwarewait='45' simmodel='S9' defaultmodel='S200' type='1'/>
  <hardware usb='1' pairingid='1' wifi='1' ether='0' default='PairingId' connectionmix='1'/>
  <website software='https://example.com/sw?model=%model%' application='https://example.com/app/%swkey%' troubleshooting='https://example.com/help/%model%'/>
  <genapp><prgname>ScanApp</prgname><prgfile>scan.exe</prgfile><other>x</other></genapp>
  <models>
    <model number='S100' name='S100 Scanner' link='s100link' swkey='KEY100' usb='0' pairingid='1'/>
    <model number='S200' name='S200 Scanner'/>
    <model number='S100E' map='S100'/>
    <model number='S300' name='S300 Scanner' map='S200'/>
  </models>
  <data version='2.1' year='2026'/>
  <mainscreentext fontsize='12' forecolor='Navy' offsettop='5' alignment='topright'/>
</setupwizard>";

    /// <summary>
    /// Static fields are per AppDomain, so each Isolated domain starts with this false and
    /// WizardData unread.
    /// </summary>
    private static bool _read;

    /// <summary>
    /// The file every test in the main AppDomain reads.
    /// </summary>
    public static void Main()
    {
        if (_read)
            return;
        _read = true;
        WizardData.ReadXml(Write(Full));
    }

    public static string Write(string xml)
    {
        // A GUID name keeps each file separate; the files are left in the temp folder.
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(file, xml);
        return file;
    }

    public static string Log()
    {
        // False so that reading the log never creates the log folder.
        string file = OsCfg.GetLogFile("wizard.log", false);
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    /// <summary>
    /// The file a body run by Isolated is given.
    /// </summary>
    public static string Given => (string)AppDomain.CurrentDomain.GetData("file");

    public static void Isolated(string file, CrossAppDomainDelegate body)
    {
        // Reuses the current setup so the new domain loads the same test assemblies.
        AppDomain domain = AppDomain.CreateDomain("settings", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.SetData("file", file);
            // Guard is serializable and is copied into the new domain, so the bodies read their
            // file through Given instead of capturing a local.
            domain.DoCallBack(new Guard { Body = body }.Run);
            // The body's exception comes back only as this text.
            string failure = (string)domain.GetData("failure");
            if (failure != null)
                throw new XunitException(failure);
        }
        finally
        {
            // Unloading in finally discards the domain's WizardData state even when the body
            // fails.
            AppDomain.Unload(domain);
        }
    }

    [Serializable]
    private class Guard
    {
        public CrossAppDomainDelegate Body;

        public void Run()
        {
            try
            {
                Body();
            }
            catch (Exception ex)
            {
                AppDomain.CurrentDomain.SetData("failure", ex.ToString());
            }
        }
    }
}
