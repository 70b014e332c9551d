/*
 * Carries the arguments of a ShapeRemoved event: one cell range, a visibility flag and the edit
 * kind. The setters are private, so the values cannot change after construction.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ItemChangedArgs : EventArgs
    {
        private CellRange4 item;
        private bool isVisible;
        private EditKind kind;

        public ItemChangedArgs(CellRange4 item, bool isVisible, EditKind kind)
        {
            this.Item = item;
            this.IsVisible = isVisible;
            this.Kind = kind;
        }
        public CellRange4 Item
        {
            get { return this.item; }
            private set { this.item = value; }
        }
        public bool IsVisible
        {
            get { return this.isVisible; }
            private set { this.isVisible = value; }
        }
        public EditKind Kind
        {
            get { return this.kind; }
            private set { this.kind = value; }
        }
    }
}
