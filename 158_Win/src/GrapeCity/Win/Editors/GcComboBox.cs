using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.Win.Editors
{
    /// <summary>Keys to commands of a form's controls; the designer places one on each dialog.</summary>
    public class GcShortcut : Component
    {
        public GcShortcut(IContainer container)
        {
            container?.Add(this);
        }
    }

    /// <summary>How list items look; the templates take turns, row by row.</summary>
    public class ItemTemplate
    {
        public Color BackColor { get; set; } = SystemColors.Window;
        public Font Font { get; set; }
    }

    public class ListHeader
    {
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>A column of the drop-down list: the data field it shows.</summary>
    public class ListColumn
    {
        public ListColumn(DataDisplayType displayType)
        {
            DisplayType = displayType;
        }

        public DataDisplayType DisplayType { get; }
        public string DataPropertyName { get; set; } = string.Empty;
        public bool AutoWidth { get; set; }
        public ListHeader Header { get; set; } = new ListHeader();
    }

    /// <summary>
    /// A combo box whose list shows several columns of its data source side by side; typing
    /// filters the list (AutoFilter) where the box is editable.
    /// </summary>
    public class GcComboBox : ComboBox
    {
        public GcComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        public class AutoFilterSettings
        {
            public bool Enabled { get; set; }
            public int Interval { get; set; }
            public AutoCompleteMatchingMode MatchingMode { get; set; } = AutoCompleteMatchingMode.StartsWith;
        }

        public class DropDownSettings
        {
            public bool AutoWidth { get; set; }
        }

        public class HeaderPane
        {
            public bool Visible { get; set; }
        }

        public AutoFilterSettings AutoFilter { get; } = new AutoFilterSettings();
        public DropDownSettings DropDown { get; } = new DropDownSettings();
        public HeaderPane ListHeaderPane { get; } = new HeaderPane();
        public List<ItemTemplate> ListItemTemplates { get; } = new List<ItemTemplate>();
        public List<ListColumn> ListColumns { get; } = new List<ListColumn>();
        public BorderStyle BorderStyle { get; set; } = BorderStyle.Fixed3D;
        public Color SingleBorderColor { get; set; } = SystemColors.WindowFrame;

        /// <summary>The first item that starts with the typed text is selected as one types.</summary>
        public bool AutoSelect { get; set; }

        /// <summary>The item's text: its list columns' values, or the item itself.</summary>
        public string GetItemText(int index)
        {
            object item = Items[index];
            if (item is DataRowView row && ListColumns.Count > 0)
                return string.Join("  ", ListColumns.Select(c => Convert.ToString(row[c.DataPropertyName])));
            return base.GetItemText(item);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            ItemTemplate template = ListItemTemplates.Count == 0 ? null : ListItemTemplates[e.Index % ListItemTemplates.Count];
            bool selected = (e.State & DrawItemState.Selected) != 0;
            using (var back = new SolidBrush(selected ? SystemColors.Highlight : template?.BackColor ?? BackColor))
                e.Graphics.FillRectangle(back, e.Bounds);
            TextRenderer.DrawText(e.Graphics, GetItemText(e.Index), template?.Font ?? Font, e.Bounds, selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        protected override void OnDropDown(EventArgs e)
        {
            if (DropDown.AutoWidth && Items.Count > 0)
                DropDownWidth = Math.Max(Width, Enumerable.Range(0, Items.Count).Max(i => TextRenderer.MeasureText(GetItemText(i), Font).Width) + SystemInformation.VerticalScrollBarWidth + 8);
            base.OnDropDown(e);
        }

        protected override void OnTextUpdate(EventArgs e)
        {
            base.OnTextUpdate(e);
            if (!AutoFilter.Enabled && !AutoSelect)
                return;
            string text = Text;
            for (int i = 0; i < Items.Count; i++)
            {
                string item = GetItemText(i);
                bool match = (AutoFilter.MatchingMode & AutoCompleteMatchingMode.StartsWith) != 0 && item.StartsWith(text, StringComparison.CurrentCultureIgnoreCase)
                    || (AutoFilter.MatchingMode & AutoCompleteMatchingMode.Contains) != 0 && item.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
                if (match)
                {
                    SelectedIndex = i;
                    Text = text;
                    SelectionStart = text.Length;
                    return;
                }
            }
        }
    }
}
