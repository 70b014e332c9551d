using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>A push button showing the value's text.</summary>
    public class ButtonCellType : BaseCellType
    {
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            Rectangle button = Rectangle.Inflate(r, -1, -1);
            if (button.Width <= 0 || button.Height <= 0)
                return;
            ControlPaint.DrawButton(g, button, ButtonState.Normal);
            TextRenderer.DrawText(g, GetDisplayText(value), appearance?.Font ?? Control.DefaultFont, button, appearance?.ForeColor ?? SystemColors.ControlText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }
    }

    /// <summary>An image value, drawn whole in the cell (its proportions kept, centred); other values as text.</summary>
    public class ImageCellType : BaseCellType
    {
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            if (!(value is Image image))
            {
                base.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
                return;
            }
            if (image.Width <= 0 || image.Height <= 0 || r.Width <= 0 || r.Height <= 0)
                return;
            float scale = Math.Min((float)r.Width / image.Width, (float)r.Height / image.Height);
            int w = (int)(image.Width * scale), h = (int)(image.Height * scale);
            g.DrawImage(image, r.X + (r.Width - w) / 2, r.Y + (r.Height - h) / 2, w, h);
        }
    }

    /// <summary>A colour value, drawn as a swatch filling the cell; other values as text.</summary>
    public class ColorPickerCellType : BaseCellType
    {
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            if (!(value is Color color))
            {
                base.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
                return;
            }
            Rectangle swatch = Rectangle.Inflate(r, -2, -2);
            if (swatch.Width <= 0 || swatch.Height <= 0)
                return;
            using (var brush = new SolidBrush(color))
                g.FillRectangle(brush, swatch);
            g.DrawRectangle(SystemPens.ControlDark, swatch);
        }
    }

    /// <summary>A number from 0 to 100 drawn as a bar filled that far; other values as text.</summary>
    public class ProgressCellType : BaseCellType
    {
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            double? percent = Percent(value);
            if (percent == null)
            {
                base.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
                return;
            }
            Rectangle bar = Rectangle.Inflate(r, -2, -2);
            if (bar.Width <= 0 || bar.Height <= 0)
                return;
            g.FillRectangle(SystemBrushes.Highlight, bar.X, bar.Y, (int)(bar.Width * percent.Value / 100), bar.Height);
            g.DrawRectangle(SystemPens.ControlDark, bar);
        }

        /// <summary>The value as 0..100 (clamped), or null when it is no number.</summary>
        internal static double? Percent(object value)
        {
            TypeCode code = value == null ? TypeCode.Empty : Type.GetTypeCode(value.GetType());
            if (code < TypeCode.SByte || code > TypeCode.Decimal)
                return null;
            return Math.Max(0, Math.Min(100, Convert.ToDouble(value, CultureInfo.CurrentCulture)));
        }
    }

    /// <summary>A number from 0 to 100 drawn as a slider's track with its thumb there; other values as text.</summary>
    public class SliderCellType : BaseCellType
    {
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            double? percent = ProgressCellType.Percent(value);
            if (percent == null)
            {
                base.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
                return;
            }
            const int thumb = 6;
            Rectangle track = Rectangle.Inflate(r, -thumb, 0);
            if (track.Width <= 0 || r.Height <= 4)
                return;
            int y = r.Y + r.Height / 2;
            g.DrawLine(SystemPens.ControlDark, track.Left, y, track.Right, y);
            int x = track.Left + (int)(track.Width * percent.Value / 100);
            var knob = new Rectangle(x - thumb / 2, r.Y + 2, thumb, r.Height - 4);
            g.FillRectangle(SystemBrushes.Control, knob);
            g.DrawRectangle(SystemPens.ControlDarkDark, knob);
        }
    }

    /// <summary>The value's text drawn as a link (underlined, in the link colour).</summary>
    public class HyperLinkCellType : BaseCellType
    {
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            string text = GetDisplayText(value);
            if (string.IsNullOrEmpty(text))
                return;
            Font font = appearance?.Font ?? Control.DefaultFont;
            using (var link = new Font(font, font.Style | FontStyle.Underline))
                TextRenderer.DrawText(g, text, link, Rectangle.Inflate(r, -2, -1), SystemColors.HotTrack,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }
    }
}
