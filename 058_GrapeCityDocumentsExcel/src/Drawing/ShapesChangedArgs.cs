using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Carries the list of whole-row or whole-column ranges built by SelectShape, together with the
    /// edit kind. Both values are set once in the constructor.
    /// </summary>
    internal class ShapesChangedArgs : EventArgs
    {
        public ShapesChangedArgs(List<CellRange4> items, EditKind kind)
        {
            this.Items = items;
            this.Kind = kind;
        }
        public List<CellRange4> Items
        {
            get => this.items;
            private set => this.items = value;
        }

        private List<CellRange4> items;
        public EditKind Kind
        {
            get => this.kind;
            private set => this.kind = value;
        }

        private EditKind kind;
    }
}
