/*
 * Tests SetupHelper against a temporary wizard root that holds item folders, image folders and a
 * copy of helper.exe from the test output. The constructor sets LC_ALL, points Helper's folders at
 * the root and runs Init, so every test starts from helper results that were already collected.
 * Dispose clears LC_ALL and deletes the root.
 */
using System;
using System.IO;
using Velneto.DocumentImaging.Wizard;
using Xunit;
using static Velneto.DocumentImaging.Wizard.SetupHelper;

/// <summary>
/// A wizard root with helper.exe, one entry in each item folder and a data folder, run under
/// the French culture that the helper reports.
/// </summary>
public class SetupHelperTests : IDisposable
{
    /// <summary>
    /// xUnit makes an instance per test, so each test gets its own root.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), "wizardroot-" + Guid.NewGuid().ToString("N"));

    public SetupHelperTests()
    {
        // Scanner and ScanApp are folders, which the helper marks install="1"; Guide.pdf and
        // tool.exe are files, marked "0".
        foreach (string folder in new[] { "documentation", "drivers/Scanner", "driverapps", "applications/ScanApp", "data/fr", "data/common" })
            Directory.CreateDirectory(Path.Combine(_root, folder));
        foreach (string file in new[] { "documentation/Guide.pdf", "driverapps/tool.exe", "data/fr/logo.png", "data/common/logo.png", "data/common/back.png", "data/top.png" })
            File.WriteAllText(Path.Combine(_root, file), "");
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "helper.exe"), Path.Combine(_root, "helper.exe"));
        // Set before Init so that the helper runs under a French culture; the tests expect
        // language2 to be fr.
        Environment.SetEnvironmentVariable("LC_ALL", "fr_FR.UTF-8");
        // RootDirectory ends in a separator and DataDirectory does not; both forms are used.
        Helper.RootDirectory = _root + Path.DirectorySeparatorChar;
        Helper.DataDirectory = Path.Combine(_root, "data");
        WizardData.Init(Velneto.DocumentImaging.Wizard.Properties.Resources.ResourceManager);
        // Null means the helper ran and its results were read.
        Assert.Null(Init());
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("LC_ALL", null);
        Directory.Delete(_root, true);
    }

    [Fact]
    public void InitWithoutHelperIsAMissingFileError()
    {
        // Without helper.exe, Init reports MissingFile and names the file.
        File.Delete(Path.Combine(_root, "helper.exe"));
        WizardData.WizardError error = Init();
        Assert.Equal(WizardData.WizardError.Codes.MissingFile, error.Code);
        Assert.Contains("helper.exe", error.Text);
    }

    [Fact]
    public void FindItemInEachSection()
    {
        bool install = false;
        // "GUIDE" matches the lowercased guide entry; the result is the full path, with install
        // telling a folder from a file.
        Assert.Equal(Path.Combine(_root, "documentation", "Guide.pdf"), FindItem(Section.Documentation, "GUIDE", ref install));
        Assert.False(install);
        Assert.Equal(Path.Combine(_root, "drivers", "Scanner"), FindItem(Section.Drivers, "scanner", ref install));
        Assert.True(install);
        Assert.Equal(Path.Combine(_root, "driverapps", "tool.exe"), FindItem(Section.DriverApps, "tool", ref install));
        Assert.False(install);
        Assert.Equal(Path.Combine(_root, "applications", "ScanApp"), FindItem(Section.Applications, "ScanApp", ref install));
        Assert.True(install);
        Assert.Equal("fr", FindItem(Section.Language, "language2"));
        // Lookups stay within their section: tool exists only under driverapps.
        Assert.Null(FindItem(Section.Drivers, "tool"));
    }

    [Fact]
    public void FindImageByLanguageThenCommonThenRoot()
    {
        string data = Helper.DataDirectory;
        // logo.png is in both fr and common, and the fr copy wins; back.png is only in common, and
        // top.png is only in the data folder.
        Assert.Equal(Path.Combine(data, "fr", "logo.png"), FindImage("logo.png"));
        Assert.Equal(Path.Combine(data, "common", "back.png"), FindImage("back.png"));
        Assert.Equal(Path.Combine(data, "top.png"), FindImage("top.png"));
        string quiet = Guid.NewGuid() + ".png", missing = Guid.NewGuid() + ".png";
        // True suppresses the log entry; GUID names keep the log checks apart from those of
        // earlier runs.
        Assert.Null(FindImage(quiet, true));
        Assert.DoesNotContain("Error: " + quiet, Settings.Log());
        Assert.Null(FindImage(missing));
        Assert.Contains("Error: " + missing, Settings.Log());
    }
}
