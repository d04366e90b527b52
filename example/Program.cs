/*
 * Loads the resource texts and a settings file (the first argument, or setupwizard.xml beside the
 * program), runs the setup helper, prints the settings and the helper's results, then opens a main
 * screen styled from the same settings. Main calls Init, then ReadXml, then SetupHelper.Init, in
 * that order, before any WizardData property or FindItem lookup is read. MainScreen builds the
 * form from WizardData's colours, fonts and main-screen text, and hands it to WizardData.MainForm
 * before Application.Run shows it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Velneto.DocumentImaging.Wizard;

namespace Velneto.DocumentImaging.Wizard.Example
{
    /// <summary>
    /// Reads a settings file and the helper's results, prints what the wizard would use, and
    /// shows a main screen in the wizard's colours and font.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded apartment, and Application.Run
        /// below runs on this thread.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            WizardData.Init(Properties.Resources.ResourceManager);
            WizardData.ReadXml(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setupwizard.xml"));

            // A helper failure is only printed, and the run still goes on to the printout and the
            // form.
            WizardData.WizardError error = SetupHelper.Init();
            if (error != null)
                Console.WriteLine("Error: " + error.Text);

            Console.WriteLine("Title: " + WizardData.Title);
            Console.WriteLine("Connections: usb {0}, pairing id {1}, wifi {2}, ether {3}, default {4}",
                WizardData.Usb, WizardData.PairingId, WizardData.Wifi, WizardData.Ether, WizardData.SettingConnection);
            // Each model becomes the current SettingModelNumber in turn because the three website
            // properties are read for the current model; the tests show S100E filling %model% as
            // S100.
            for (int i = 0; i < WizardData.ModelCount(); i++)
            {
                WizardData.SettingModelNumber = WizardData.ModelNumberByIndex(i);
                Console.WriteLine("Model {0} ({1}): software {2}, application {3}, troubleshooting {4}",
                    WizardData.SettingModelNumber, WizardData.ModelNameByIndex(i), WizardData.SoftwareWebsite,
                    WizardData.ApplicationWebsite, WizardData.TroubleshootingWebsite);
            }
            // Clears the current model so that later reads see no model chosen.
            WizardData.SettingModelNumber = "";
            Console.WriteLine("Server install: " + WizardData.IsServer());
            // Names are matched against the helper's lowercased file names without extension; the
            // tests find Guide.pdf by "GUIDE".
            Console.WriteLine("Documentation: " + SetupHelper.FindItem(SetupHelper.Section.Documentation, "guide"));
            Console.WriteLine("Driver: " + SetupHelper.FindItem(SetupHelper.Section.Drivers, "scanner"));
            Console.WriteLine("Driver application: " + SetupHelper.FindItem(SetupHelper.Section.DriverApps, "scantool"));
            Console.WriteLine("Application: " + SetupHelper.FindItem(SetupHelper.Section.Applications, "scanapp"));
            Console.WriteLine("Language: " + SetupHelper.FindItem(SetupHelper.Section.Language, "language1"));
            // The tests show the lookup trying the language folder under the data folder first,
            // then common, then the data folder itself.
            Console.WriteLine("Image: " + SetupHelper.FindImage("welcome.png"));

            // Blocks until the form is closed.
            Application.Run(MainScreen());
        }

        private static Form MainScreen()
        {
            Form form = new Form { Text = WizardData.Title, ClientSize = new Size(480, 320), BackColor = WizardData.GetBackColor(WizardData.ControlItem.Default) };
            WizardDrawText main = WizardData.MainScreenText;
            form.Controls.Add(new PictureBox { Image = WizardData.GetBitmapWizard("Logo"), Location = new Point(28, 20), Size = new Size(120, 40) });
            // The label is disabled, so its text is drawn by the Paint handler below in the
            // wizard's disabled colour rather than in the system's grey.
            Label choice = new Label { Text = "&Install the software", Enabled = false, Location = new Point(28, 80), AutoSize = true };
            WizardData.SetFont(choice, WizardData.ControlItem.Choice);
            choice.Paint += (sender, e) =>
            {
                // The Paint event comes after the label has drawn its own disabled text, so
                // clearing first leaves only the text drawn next.
                e.Graphics.Clear(form.BackColor);
                WizardData.DrawDisabledText(choice, e, WizardData.GetForeColorDisabled(WizardData.ControlItem.Choice));
            };
            form.Controls.Add(choice);
            // With the test settings' offsets (left 28, top 5, bottom 11), the label spans from
            // (28, 5) down to y 309 of the 320-high client area.
            form.Controls.Add(new Label
            {
                Text = main.Text,
                Font = WizardData.GetFont(main.FontSize),
                ForeColor = main.ForeColor,
                BackColor = main.BackColor,
                TextAlign = main.Alignment,
                Bounds = Rectangle.FromLTRB(main.OffsetLeft, main.OffsetTop, form.ClientSize.Width - main.OffsetRight, form.ClientSize.Height - main.OffsetBottom),
            });
            // Set only after all controls are added: the tests show that assigning MainForm under
            // a right-to-left culture mirrors the controls already on the form.
            WizardData.MainForm = form;
            return form;
        }
    }
}
