using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// How a cell shows, reads and paints its value. The base type shows a value with the current
    /// culture and reads text back as a number or date where it is one, else as text.
    /// </summary>
    public abstract class BaseCellType : ICloneable
    {
        public virtual string Format(object obj)
        {
            return obj == null ? string.Empty : Convert.ToString(obj, CultureInfo.CurrentCulture);
        }

        public virtual object Parse(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out double number))
                return number;
            if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime date))
                return date;
            return s;
        }

        public virtual bool IsValid(object value)
        {
            return true;
        }

        public virtual string GetDisplayText(object value)
        {
            return Format(value);
        }

        /// <summary>Paints the value's text in the cell's rectangle with the cell's colours, font and alignment.</summary>
        public virtual void PaintCell(Graphics g, Rectangle r, Cell cell, object value)
        {
            string text = GetDisplayText(value);
            if (string.IsNullOrEmpty(text))
                return;
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            CellHorizontalAlignment h = cell.HorizontalAlignment;
            if (h == CellHorizontalAlignment.General)
                h = value is string || value is bool ? CellHorizontalAlignment.Left : CellHorizontalAlignment.Right;
            flags |= h == CellHorizontalAlignment.Right ? TextFormatFlags.Right : h == CellHorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
            CellVerticalAlignment v = cell.VerticalAlignment;
            flags |= v == CellVerticalAlignment.Top ? TextFormatFlags.Top : v == CellVerticalAlignment.Center ? TextFormatFlags.VerticalCenter : TextFormatFlags.Bottom;
            TextRenderer.DrawText(g, text, cell.Font, Rectangle.Inflate(r, -2, -1), cell.ForeColor, flags);
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>Shows its value as plain text and keeps what is typed as text.</summary>
    public class TextCellType : BaseCellType
    {
        public override object Parse(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }
    }
}
