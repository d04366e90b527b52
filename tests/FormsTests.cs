/*
 * Checks WizardData's error texts, colours, gaps, fonts, painting of disabled text, right-to-left
 * mirroring of the main form, and bitmaps from the resources. Every test shares the settings file
 * that Settings.Main loads. The error test runs in its own AppDomain so that Init and SetError
 * leave the state seen by the other tests unchanged.
 */
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Velneto.DocumentImaging.Wizard;
using Xunit;
using static Velneto.DocumentImaging.Wizard.WizardData;

public class FormsTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, but Settings.Main reads the file only once per
    /// AppDomain.
    /// </summary>
    public FormsTests()
    {
        Settings.Main();
    }

    [Fact]
    public void ErrorTextsCodesAndStringsBeforeAndAfterInit()
    {
        // A fresh AppDomain with no file, so GetStringApp can be seen before Init, when it returns
        // the key itself.
        Settings.Isolated(null, () =>
        {
            Assert.Equal("ButtonRetry", GetStringApp("ButtonRetry"));
            Init(Velneto.DocumentImaging.Wizard.Properties.Resources.ResourceManager);
            Assert.Equal("&Retry", GetStringApp("ButtonRetry"));
            // Per the assertions, {0} takes "a", a null {1} becomes empty, and {3} to {6} get the
            // Abort, Retry, Ignore and Cancel captions; IniMsg puts a space where the line break
            // was.
            WizardError error = new WizardError(WizardError.Codes.ScanFeed, "{0} {1}: {3} {4} {5} {6}\r\nend", "a", null);
            Assert.Equal("a : Abort Retry Ignore Cancel\r\nend", error.Text);
            Assert.Equal("a : Abort Retry Ignore Cancel end", error.IniMsg);
            Assert.True(error.IsAbortRetryIgnore);
            Assert.False(error.IsRetryCancel);
            Assert.True(new WizardError(WizardError.Codes.MissingFile, "").IsRetryCancel);
            // The first error is kept: the later Canceled does not replace ScannerBusy.
            SetError(new WizardError(WizardError.Codes.ScannerBusy, ""));
            SetError(new WizardError(WizardError.Codes.Canceled, ""));
            Assert.Equal(WizardError.Codes.ScannerBusy, ErrorCode);
        });
    }

    [Fact]
    public void ColorsAndGaps()
    {
        Assert.Equal(Color.White, GetBackColor(ControlItem.Default));
        Assert.Equal(Color.FromArgb(215, 215, 215), GetBackColor(ControlItem.Divider));
        Assert.Equal(Color.FromArgb(63, 176, 178), GetBackColor(ControlItem.Sections));
        Assert.Equal(Color.FromArgb(85, 85, 85), GetForeColor(ControlItem.Choice));
        Assert.Equal(Color.FromArgb(97, 214, 200), GetForeColorDisabled(ControlItem.Sections));
        Assert.Equal(Color.FromArgb(63, 176, 178), GetLinkColor(ControlItem.Default));
        Assert.Equal(new[] { 18, 24, 4 }, new[] { GetChoiceGap(ControlItem.Choice), GetChoiceGap(ControlItem.Sections), GetGraphicGap(ControlItem.Default) });
    }

    [Fact]
    public void FontsUseTheEmbeddedFace()
    {
        Assert.Equal("Open Sans", GetFont(ControlItem.Choice).FontFamily.Name);
        Assert.Equal(9f, GetFont(ControlItem.Button).Size);
        // 12 comes from the main-screen text, and 13 gives null, so only some sizes have a font.
        Assert.Equal(12f, GetFont(MainScreenText.FontSize).Size);
        Assert.Null(GetFont(13f));
        Label label = new Label();
        SetFont(label, ControlItem.Prompt);
        Assert.Equal("Open Sans", label.Font.FontFamily.Name);
    }

    [Fact]
    public void DisabledTextIsPaintedWithoutTheMnemonic()
    {
        // With the mnemonic on, "&&Scan" draws "&Scan", the same as "&Scan" with UseMnemonic off;
        // comparing the whole pixel strings proves both draw the same text.
        string label = Paint(new Label { Text = "&&Scan" });
        Assert.Contains("ffff0000", label);
        Assert.Equal(Paint(new Label { Text = "&Scan", UseMnemonic = false }), label);
        // A button is painted through the same call as a label.
        Assert.Contains("ffff0000", Paint(new Button { Text = "&Scan" }));
    }

    private static string Paint(Control control)
    {
        // Matches the bitmap so that ClientRectangle covers every pixel that is read back.
        control.Size = new Size(60, 24);
        using (Bitmap bitmap = new Bitmap(60, 24))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            DrawDisabledText(control, new PaintEventArgs(graphics, control.ClientRectangle), Color.Red);
            // Color.Name of a pixel is its ARGB in hex, so red shows as ffff0000.
            string pixels = "";
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    pixels += bitmap.GetPixel(x, y).Name + " ";
            return pixels;
        }
    }

    [Fact]
    public void MainFormIsMirroredUnderARightToLeftCulture()
    {
        // The culture and MainForm are restored in finally so that later tests do not run
        // mirrored.
        CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
        try
        {
            // The button sits at x 10 with width 50 in a 200-wide client; mirrored, it moves to
            // 200 - 60 = 140.
            Assert.Equal(10, Mirror("en-US", out Form form));
            Assert.Equal(RightToLeft.No, form.RightToLeft);
            Assert.Equal(140, Mirror("he-IL", out form));
            Assert.True(form.RightToLeftLayout);
            Assert.Equal(RightToLeft.Yes, form.RightToLeft);
        }
        finally
        {
            Thread.CurrentThread.CurrentUICulture = culture;
            MainForm = null;
        }
    }

    /// <summary>
    /// The culture must be set before MainForm is assigned, because the mirroring happens on
    /// assignment.
    /// </summary>
    private static int Mirror(string culture, out Form form)
    {
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
        form = new Form { ClientSize = new Size(200, 100) };
        Button button = new Button { Left = 10, Width = 50 };
        form.Controls.Add(button);
        MainForm = form;
        return button.Left;
    }

    [Fact]
    public void BitmapFromTheResources()
    {
        Assert.Equal(new Size(120, 40), GetBitmapWizard("Logo").Size);
    }
}
