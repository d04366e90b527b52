using System.Globalization;
using System.Windows.Forms;

namespace Velneto.DocumentImaging.Wizard
{
    /// <summary>
    /// Right-to-left layout for the wizard's forms.
    /// </summary>
    public static class RtlHelper
    {
        public static bool IsRtl()
        {
            return CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
        }

        /// <summary>
        /// Mirrors each control's left edge within its parent, and its children's when recursive.
        /// </summary>
        public static void FlipControls(Control.ControlCollection controls, bool recursive)
        {
            foreach (Control control in controls)
            {
                control.Left = control.Parent.ClientSize.Width - control.Right;
                if (recursive)
                    FlipControls(control.Controls, true);
            }
        }
    }
}
