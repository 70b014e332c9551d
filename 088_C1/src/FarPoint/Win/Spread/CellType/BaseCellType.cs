using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// How a cell shows, reads and paints its value. The base type shows a value with the current
    /// culture and reads text back as a number or date where it is one, else as text.
    /// </summary>
    [Serializable]
    public abstract class BaseCellType : ICellType, ISerializable, IFormatter, ISerializeSupport
    {
        protected BaseCellType()
        {
        }

        protected BaseCellType(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>Writes the cell type's settings for binary serialization; the base has none.</summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>Writes the cell type's settings to the grid's XML; the base has none.</summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            return true;
        }

        public virtual bool Deserialize(XmlNodeReader r)
        {
            return true;
        }

        private string _excelExportFormat;

        /// <summary>The number format an Excel export gives the cell; empty is General.</summary>
        public virtual string ExcelExportFormat
        {
            get { return _excelExportFormat ?? string.Empty; }
            set { _excelExportFormat = value; }
        }

        /// <summary>Whether a long text may spill into the empty cells beside it.</summary>
        public virtual bool CanOverflow()
        {
            return true;
        }

        /// <summary>The control that edits the cell, or null when the grid's own text box edits it.</summary>
        public virtual Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            return null;
        }

        /// <summary>Gives an editor control the cell's appearance.</summary>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            if (control == null || appearance == null)
                return;
            control.BackColor = appearance.BackColor;
            control.ForeColor = appearance.ForeColor;
            if (appearance.Font != null)
                control.Font = appearance.Font;
        }

        /// <summary>Whether an editor control made for another cell can edit this one.</summary>
        public virtual bool IsReusable(Control control)
        {
            return false;
        }

        /// <summary>The value in the editor control.</summary>
        public virtual object GetEditorValue()
        {
            return null;
        }

        public virtual void SetEditorValue(object value)
        {
        }

        /// <summary>Starts editing; selectAll selects the editor's text, autoClipboard lets it use the clipboard.</summary>
        public virtual void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
        }

        /// <summary>Ends editing; false keeps the editor open (the value is refused).</summary>
        public virtual bool StopEditing()
        {
            return true;
        }

        public virtual void CancelEditing()
        {
        }

        /// <summary>Opens the editor's drop-down, if it has one.</summary>
        public virtual void ShowSubEditor()
        {
        }

        /// <summary>The size an editor control wants.</summary>
        public virtual Size GetPreferredSize(Control editor)
        {
            return editor == null ? Size.Empty : editor.GetPreferredSize(Size.Empty);
        }

        /// <summary>The size the cell needs to show the value in full.</summary>
        public virtual Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            string text = GetDisplayText(value) ?? string.Empty;
            Font font = appearance?.Font ?? Control.DefaultFont;
            Size measured = TextRenderer.MeasureText(g, text, font, size, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            return new Size((int)Math.Ceiling(measured.Width * zoomFactor), (int)Math.Ceiling(measured.Height * zoomFactor));
        }

        /// <summary>How text too long for its cell is cut (an ellipsis at its end).</summary>
        protected virtual TextFormatFlags TrimFlags => TextFormatFlags.EndEllipsis;

        /// <summary>Paints the value with the appearance the grid gives the cell.</summary>
        public virtual void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            string text = GetDisplayText(value);
            if (string.IsNullOrEmpty(text) || appearance == null)
                return;
            TextFormatFlags flags = TextFormatFlags.SingleLine | TrimFlags | TextFormatFlags.NoPrefix;
            CellHorizontalAlignment h = appearance.HorizontalAlignment;
            if (h == CellHorizontalAlignment.General)
                h = value is string || value is bool ? CellHorizontalAlignment.Left : CellHorizontalAlignment.Right;
            flags |= h == CellHorizontalAlignment.Right ? TextFormatFlags.Right : h == CellHorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
            CellVerticalAlignment v = appearance.VerticalAlignment;
            flags |= v == CellVerticalAlignment.Top ? TextFormatFlags.Top : v == CellVerticalAlignment.Center ? TextFormatFlags.VerticalCenter : TextFormatFlags.Bottom;
            TextRenderer.DrawText(g, text, appearance.Font, Rectangle.Inflate(r, -2, -1), appearance.ForeColor, flags);
        }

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
            PaintCell(g, r, Appearance.FromCell(cell), value, false, false, 1f);
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>Shows its value as plain text and keeps what is typed as text.</summary>
    public class TextCellType : EditBaseCellType
    {
        public override object Parse(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }
    }
}
