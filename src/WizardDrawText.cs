using System.Drawing;

namespace Velneto.DocumentImaging.Wizard
{
    /// <summary>
    /// A text drawn on a wizard screen, with its font size, colours, offsets and alignment.
    /// </summary>
    public class WizardDrawText
    {
        public string Text { get; set; } = "";
        public float FontSize { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public int OffsetLeft { get; set; }
        public int OffsetRight { get; set; }
        public int OffsetTop { get; set; }
        public int OffsetBottom { get; set; }
        public ContentAlignment Alignment { get; set; }
    }
}
