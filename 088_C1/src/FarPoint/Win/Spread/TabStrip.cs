using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>When the tab strip shows its scroll buttons (the settings dialog lists them in this order).</summary>
    public enum TabStripButtonPolicy { AsNeeded, Always, Never }

    /// <summary>The look of a sheet tab.</summary>
    public class SheetTab
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public int Size { get; set; }
    }

    /// <summary>The grid's sheet tabs: one tab a sheet, the active tab's and the others' looks.</summary>
    public class TabStrip
    {
        private readonly RalraNo owner;

        internal TabStrip(RalraNo owner)
        {
            this.owner = owner;
        }

        /// <summary>The number of tabs, one a sheet.</summary>
        public int Count => owner.Sheets.Count;

        /// <summary>The strip's colour; empty is the grid's default.</summary>
        public Color BackColor { get; set; }

        /// <summary>Whether a tab's sheet name may be edited on the tab.</summary>
        public bool Editable { get; set; }

        public TabStripButtonPolicy ButtonPolicy { get; set; }

        public SheetTab DefaultSheetTab { get; } = new SheetTab();

        public SheetTab ActiveSheetTab { get; } = new SheetTab();
    }
}
