using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Controls
{
    /// <summary>
    /// The context menu strip of the spreadsheet controls (the ribbon's style menus, the chart menu): a ContextMenuStrip that
    /// adds its items with AddTallMenuItem.
    /// </summary>
    public class ContextMenuStripEx : ContextMenuStrip
    {
        /// <summary>
        /// Adds a menu item with the given text, image, click handler, name and drop-down items (each may be null) and returns
        /// it. The item is made one text line taller than its text (half a line above and below it).
        /// </summary>
        public ToolStripMenuItem AddTallMenuItem(string text, Image image, EventHandler onClick, string name = null, ToolStripItem[] dropDownItems = null)
        {
            var item = new ToolStripMenuItem(text, image, onClick);
            if (name != null)
                item.Name = name;
            if (dropDownItems != null)
                item.DropDownItems.AddRange(dropDownItems);
            int half = (Font.Height + 1) / 2;
            item.Padding = new Padding(item.Padding.Left, item.Padding.Top + half, item.Padding.Right, item.Padding.Bottom + half);
            Items.Add(item);
            return item;
        }
    }
}
