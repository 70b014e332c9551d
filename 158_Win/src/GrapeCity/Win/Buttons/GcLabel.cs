using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Common;

namespace GrapeCity.Win.Buttons
{
    /// <summary>A label with separate horizontal and vertical text alignment that can shrink its font to fit.</summary>
    public class GcLabel : Label
    {
        private TextHAlign textHAlign;
        private TextVAlign textVAlign = TextVAlign.Middle;

        public TextHAlign TextHAlign
        {
            get { return textHAlign; }
            set { textHAlign = value; TextAlign = Common.TextAlign.ToContentAlignment(textHAlign, textVAlign); }
        }

        public TextVAlign TextVAlign
        {
            get { return textVAlign; }
            set { textVAlign = value; TextAlign = Common.TextAlign.ToContentAlignment(textHAlign, textVAlign); }
        }

        /// <summary>Text wider than the label is drawn in a smaller font until it fits.</summary>
        public bool AutoShrink { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!AutoShrink || AutoSize || string.IsNullOrEmpty(Text))
            {
                base.OnPaint(e);
                return;
            }
            float size = Font.Size;
            while (size > 6 && TextRenderer.MeasureText(Text, new Font(Font.FontFamily, size, Font.Style)).Width > ClientSize.Width)
                size -= 0.5f;
            using (var font = new Font(Font.FontFamily, size, Font.Style))
                TextRenderer.DrawText(e.Graphics, Text, font, ClientRectangle, ForeColor, Flags());
        }

        private TextFormatFlags Flags()
        {
            TextFormatFlags flags = TextFormatFlags.SingleLine;
            flags |= textHAlign == TextHAlign.Center ? TextFormatFlags.HorizontalCenter : textHAlign == TextHAlign.Right ? TextFormatFlags.Right : TextFormatFlags.Left;
            flags |= textVAlign == TextVAlign.Middle ? TextFormatFlags.VerticalCenter : textVAlign == TextVAlign.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.Top;
            return flags;
        }
    }

    public class GcButton : Button
    {
    }

    public class GcCheckBox : CheckBox
    {
    }
}
