/*
 * Checks what ReadXml takes from Settings.Full and the values derived from it: info and
 * generic-app fields, main-screen text, connection flags, model mappings, website templates, the
 * server check, InstallWriteData, and bad or missing files. Tests that need another file run it
 * through Settings.Isolated, because ReadXml reads once per domain. Parallel runs are turned off
 * for the assembly because the tests share WizardData's static state, the culture and the log
 * file.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Velneto.DocumentImaging.Wizard;
using Xunit;
using static Velneto.DocumentImaging.Wizard.WizardData;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SettingsTests
{
    public SettingsTests()
    {
        Settings.Main();
    }

    [Fact]
    public void ReadXmlGivesInfoGenericAppAndMainScreenText()
    {
        Assert.Equal("Scan Setup", Title);
        Assert.Equal("Scan Setup 2.1", TitleVrs);
        Assert.Equal(45, HardwareTimeout);
        Assert.Equal("S9", SimModel);
        Assert.Equal(InstallType.GenericApp, Type);
        Assert.Equal("ScanApp", AppPrgName);
        Assert.Equal("scan.exe", AppPrgFile);
        // Empty even though genapp has an <other> element.
        Assert.Equal("", AppPrgData);
        // Full gives no text attribute, so the text is built from the data element's version and
        // year and the brand.
        Assert.Equal("v2.1\n© 2026 Velneto Zalmelio Inc.\nTM/MC/MR Licensed from Nordanix Velneto Company: Velneto", MainScreenText.Text);
        Assert.Equal(12f, MainScreenText.FontSize);
        Assert.Equal(Color.Navy, MainScreenText.ForeColor);
        // Full sets only offsettop, so 28 and 11 are the defaults.
        Assert.Equal(new[] { 28, 5, 11 }, new[] { MainScreenText.OffsetLeft, MainScreenText.OffsetTop, MainScreenText.OffsetBottom });
        Assert.Equal(ContentAlignment.TopRight, MainScreenText.Alignment);
    }

    [Fact]
    public void HardwareGivesConnectionFlags()
    {
        // usb='1' and pairingid='1' set the current flags and leave the Old ones false; ether='0'
        // clears Ether; three connections set make Multiple true.
        Assert.Equal(new[] { false, true, true, false, true, false, true, true, true },
            new[] { UsbOld, Usb, PairingId, PairingIdOld, Wifi, Ether, Any, Multiple, ConnectionMix });
        Assert.Equal(ConnectionType.PairingId, SettingConnection);
    }

    [Fact]
    public void ModelLookupsFollowMappings()
    {
        // Four model elements but three models: map-only S100E is not counted, while named S300
        // is; index 3 is out of range and gives "".
        Assert.Equal(3, ModelCount());
        Assert.Equal("S300 Scanner", ModelNameByIndex(2));
        Assert.Equal("S100", ModelNumberByIndex(0));
        Assert.Equal("", ModelNameByIndex(3));
        // S100E takes S100's usb='0' and pairingid='1'; S200 and unknown numbers give the default
        // true for USB.
        Assert.Equal("S100", ModelGetActualNumber("S100E"));
        Assert.False(ModelGetUsb("S100E"));
        Assert.True(ModelGetPairingId("S100E"));
        Assert.True(ModelGetUsb("S300"));
        Assert.True(ModelGetUsb("unknown"));
        Assert.Equal("s100link", ModelLinkFromNumber("S100E"));
        Assert.Equal("KEY100", ModelSwKeyFromNumber("S100"));
        // Without link or swkey, the link falls back to the name and the key to the number.
        Assert.Equal("S200 Scanner", ModelLinkFromNumber("S200"));
        Assert.Equal("S200", ModelSwKeyFromNumber("S200"));
        Assert.Equal("", ModelLinkFromNumber("unknown"));
    }

    [Fact]
    public void WebsitesFillInTheModel()
    {
        // With no model set, defaultmodel S200 is used, and the application URL gains ?m= followed
        // by the link.
        Assert.Equal("https://example.com/sw?model=S200", SoftwareWebsite);
        Assert.Equal("https://example.com/app/S200?m=S200 Scanner", ApplicationWebsite);
        try
        {
            // S100E resolves to S100, so %swkey% is KEY100, m is s100link, and the serial adds
            // &sn=123.
            SettingModelNumber = "S100E";
            SettingSerialNumber = "123";
            Assert.Equal("https://example.com/sw?model=S100", SoftwareWebsite);
            Assert.Equal("https://example.com/app/KEY100?m=s100link&sn=123", ApplicationWebsite);
            Assert.Equal("https://example.com/help/S100", TroubleshootingWebsite);
        }
        finally
        {
            // Static state is shared by every test, so it is reset here.
            SettingModelNumber = "";
            SettingSerialNumber = "";
        }
    }

    [Fact]
    public void IsServerFollowsForceFlagsThenSkipServer()
    {
        // False on a machine that is not a server install; ForceServerInstall wins over
        // ForceNoServerInstall, and skipserver='1' wins over both.
        Assert.False(IsServer());
        try
        {
            ForceNoServerInstall = true;
            Assert.False(IsServer());
            ForceServerInstall = true;
            Assert.True(IsServer());
        }
        finally
        {
            ForceServerInstall = false;
            ForceNoServerInstall = false;
        }
        Settings.Isolated(Settings.Write("<setupwizard><supported skipserver='1'/></setupwizard>"), () =>
        {
            ReadXml(Settings.Given);
            ForceServerInstall = true;
            Assert.False(IsServer());
        });
    }

    [Fact]
    public void InstallWriteDataMarksAnInstalledCopy()
    {
        // Two writes to the same file: the second replaces the removed sections of the first, and
        // a missing file returns false.
        string file = Settings.Write("<setupwizard><data version='3.0' year='2027'/></setupwizard>");
        List<WizardSection> removed = RemovedSections;
        try
        {
            RemovedSections = new List<WizardSection> { WizardSection.Software };
            Assert.True(InstallWriteData(file));
            RemovedSections = new List<WizardSection> { WizardSection.Hardware, WizardSection.TestScan };
            Assert.True(InstallWriteData(file));
            Assert.False(InstallWriteData(file + ".missing"));
        }
        finally
        {
            RemovedSections = removed;
        }
        Settings.Isolated(file, () =>
        {
            // Reading the written file in a new domain shows the last removed sections and the
            // data year that was kept.
            ReadXml(Settings.Given);
            Assert.Equal("Hardware,TestScan", string.Join(",", RemovedSections));
            Assert.StartsWith("© 2027 Velneto", MainScreenText.Text);
            Assert.False(IsServer());
        });
    }

    [Fact]
    public void BadValuesKeepDefaultsAndAnUnknownTypeIsAnError()
    {
        // Each value here is unreadable or out of range: hardwarewait 'soon', type 7, pairingid 2,
        // an unknown colour, a non-number offset and an unknown alignment.
        string file = Settings.Write(@"<setupwizard><info hardwarewait='soon' type='7'/><hardware usb='1' pairingid='2' default='wifi'/>
            <mainscreentext text='' fontsize='big' forecolor='NoSuchColour' offsetleft='x' alignment='Middle' version=''/></setupwizard>");
        Settings.Isolated(file, () =>
        {
            ReadXml(Settings.Given);
            // The bad values fall back to defaults: 30 seconds, the Driver type with the path
            // logged as an error, size 10, colour ARGB 0, offset 28 and BottomLeft; the empty text
            // stays empty.
            Assert.Equal(30, HardwareTimeout);
            Assert.Equal(InstallType.Driver, Type);
            Assert.Contains("Error: " + Settings.Given, Settings.Log());
            Assert.False(PairingIdOld);
            Assert.Equal(ConnectionType.Usb, SettingConnection);
            Assert.Equal("", MainScreenText.Text);
            Assert.Equal(10f, MainScreenText.FontSize);
            Assert.Equal(0, MainScreenText.ForeColor.ToArgb());
            Assert.Equal(28, MainScreenText.OffsetLeft);
            Assert.Equal(ContentAlignment.BottomLeft, MainScreenText.Alignment);
        });
    }

    [Fact]
    public void MissingFileKeepsDefaultsAndIsAnErrorUnlessAllowed()
    {
        // A GUID name that is never written, so the path does not exist.
        string missing = Path.Combine(Path.GetTempPath(), "missing-" + System.Guid.NewGuid() + ".xml");
        Settings.Isolated(missing, () =>
        {
            ReadXml(Settings.Given, true);
            // Reading with the second argument true logs nothing, but WizardXml.SectionExist on
            // the same path logs the error.
            Assert.DoesNotContain(Settings.Given, Settings.Log());
            Assert.Equal(new[] { true, true, false }, new[] { UsbOld, Any, ConnectionMix });
            Assert.Equal(ConnectionType.UsbOld, SettingConnection);
            Assert.Equal(30, HardwareTimeout);
            // With no data element the year is empty, which leaves two spaces after ©.
            Assert.StartsWith("©  Velneto", MainScreenText.Text);
            Assert.False(WizardXml.SectionExist(Settings.Given, "install", false));
            Assert.Contains("Error: " + Settings.Given, Settings.Log());
        });
    }
}
