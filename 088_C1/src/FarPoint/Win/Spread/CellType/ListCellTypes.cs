using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>A check box: the value is true or false; "true"/"1" read as checked.</summary>
    public class CheckBoxCellType : BaseCellType
    {
        public override object Parse(string s)
        {
            string text = (s ?? string.Empty).Trim();
            return text == "1" || string.Equals(text, bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        public override string GetDisplayText(object value)
        {
            return IsChecked(value) ? bool.TrueString : bool.FalseString;
        }

        public override void PaintCell(Graphics g, Rectangle r, Cell cell, object value)
        {
            int size = Math.Min(13, Math.Min(r.Width, r.Height) - 2);
            if (size <= 0)
                return;
            var box = new Rectangle(r.X + (r.Width - size) / 2, r.Y + (r.Height - size) / 2, size, size);
            ControlPaint.DrawCheckBox(g, box, (IsChecked(value) ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
        }

        private static bool IsChecked(object value)
        {
            return value is bool b ? b : value is string s ? s == "1" || string.Equals(s, bool.TrueString, StringComparison.OrdinalIgnoreCase) : value != null && value != DBNull.Value && Convert.ToDouble(value) != 0;
        }
    }

    /// <summary>What a combo box cell keeps as its value: the item's position, its text or its data.</summary>
    public enum EditorValue { Index, String, ItemData }

    /// <summary>
    /// A list of items (Items, the text shown) and their data (ItemData); the value is kept as
    /// EditorValue says and shown as the item's text.
    /// </summary>
    public class ComboBoxCellType : BaseCellType
    {
        public string[] Items { get; set; } = new string[0];
        public string[] ItemData { get; set; } = new string[0];
        public EditorValue EditorValue { get; set; }
        public AutoCompleteMode AutoCompleteMode { get; set; }

        private int IndexOf(object value)
        {
            string text = Convert.ToString(value);
            switch (EditorValue)
            {
                case EditorValue.Index: return value == null ? -1 : Convert.ToInt32(value);
                case EditorValue.ItemData: return Array.IndexOf(ItemData, text);
                default: return Array.IndexOf(Items, text);
            }
        }

        public override string GetDisplayText(object value)
        {
            int index = IndexOf(value);
            return index >= 0 && index < Items.Length ? Items[index] : base.GetDisplayText(value);
        }

        /// <summary>An item's text gives its value; other text is not in the list.</summary>
        public override object Parse(string s)
        {
            int index = Array.IndexOf(Items, s);
            if (index < 0)
                return string.IsNullOrEmpty(s) ? null : s;
            return EditorValue == EditorValue.Index ? index : EditorValue == EditorValue.ItemData && index < ItemData.Length ? ItemData[index] : (object)Items[index];
        }

        public override bool IsValid(object value)
        {
            return value == null || IndexOf(value) >= 0;
        }
    }

    /// <summary>Option buttons, one an item: the value is kept and shown as ComboBoxCellType keeps it.</summary>
    public class MultiOptionCellType : ComboBoxCellType
    {
    }

    /// <summary>A list box of the items: the value is kept and shown as ComboBoxCellType keeps it.</summary>
    public class ListBoxCellType : ComboBoxCellType
    {
    }

    /// <summary>A combo box whose list shows columns: the value is kept and shown as ComboBoxCellType keeps it.</summary>
    public class MultiColumnComboBoxCellType : ComboBoxCellType
    {
    }
}
