/*
 * Models one table-style element: a type, a size, and an index into the style collection's
 * NumberFormatTable. GetFormat and SetFormat resolve that index through one of three lookups,
 * chosen by useDifferential and by whether the type is one of the eight item types. CloneForSheet
 * rebinds the element to another collection and maps its index into that collection's table.
 */
namespace GrapeCity.Documents.Excel
{
    internal class TableStyleElement2
    {
        private TableStyleElementType elementType;
        /// <summary>
        /// DxfIndex starts at -1; SetFormat replaces it when it adds a style.
        /// </summary>
        private uint size = 1;
        private int dxfIndex = -1;
        /// <summary>
        /// Supplies the NumberFormatTable that every lookup reads; CloneForSheet swaps it.
        /// </summary>
        private IStyleCollection2 styles;
        private bool enabled;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Enabled defaults to true and is only stored; nothing here reads it.
        /// </summary>
        public TableStyleElement2(IStyleCollection2 styles, bool enabled = true)
        {
            this.styles = styles;
            Enabled = enabled;
        }

        public TableStyleElementType ElementType
        {
            get { return elementType; }
            set { elementType = value; }
        }

        public uint Size
        {
            get { return size; }
            set { size = value; }
        }

        public int DxfIndex
        {
            get { return dxfIndex; }
            set { dxfIndex = value; }
        }

        /// <summary>
        /// With useDifferential, the column-style table is read whatever the type; otherwise item
        /// elements read row styles and all others read cell styles.
        /// </summary>
        public CellFormat3 GetFormat(bool useDifferential = true)
        {
            if (useDifferential) { return styles.NumberFormatTable.GetColumnStyle(this.DxfIndex); }
            if (IsItemElement())
            {
                return styles.NumberFormatTable.GetRowStyle(this.DxfIndex);
            }
            return styles.NumberFormatTable.GetCellStyle(this.DxfIndex);
        }

        /// <summary>
        /// True for the eight selected, unselected and hovered item types, with or without data.
        /// </summary>
        public bool IsItemElement()
        {
            return ElementType == TableStyleElementType.SelectedItemWithData ||
                ElementType == TableStyleElementType.SelectedItemWithNoData ||
                ElementType == TableStyleElementType.UnselectedItemWithData ||
                ElementType == TableStyleElementType.UnselectedItemWithNoData ||
                ElementType == TableStyleElementType.HoveredSelectedItemWithData ||
                ElementType == TableStyleElementType.HoveredSelectedItemWithNoData ||
                ElementType == TableStyleElementType.HoveredUnselectedItemWithData ||
                ElementType == TableStyleElementType.HoveredUnselectedItemWithNoData;
        }

        /// <summary>
        /// With no existing format, the given one is stored and its new index kept; otherwise every
        /// applied part among Fill, Border, Font, FormatCode and Alignment is copied.
        /// </summary>
        public void SetFormat(CellFormat3 format, bool useDifferential)
        {
            // Read through the same useDifferential choice as GetFormat.
            CellFormat3 existing = this.GetFormat(useDifferential);
            if (existing == null)
            {
                // The table written here depends only on the element type, not on useDifferential:
                // row styles for item elements, column styles for others.
                if (this.IsItemElement())
                {
                    this.DxfIndex = styles.NumberFormatTable.AddRowStyle(format, false);
                }
                else
                {
                    this.DxfIndex = styles.NumberFormatTable.AddColumnStyle(format);
                }
                return;
            }
            // Each applied part is copied, so several flags may be honoured in one call.
            if ((format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill)
            {
                existing.Fill = format.Fill;
            }
            if ((format.AppliedFlags & StyleParts.Border) == StyleParts.Border)
            {
                existing.Border = format.Border;
            }
            if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font)
            {
                existing.Font = format.Font;
            }
            if ((format.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                existing.FormatCode = format.FormatCode;
            }
            if ((format.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment)
            {
                existing.Alignment = format.Alignment;
            }
        }

        /// <summary>
        /// The clone keeps its type, size and Enabled; DxfIndex is mapped from this element's table
        /// into target's, by row-style mapping for item elements and column-style mapping
        /// otherwise.
        /// </summary>
        public TableStyleElement2 CloneForSheet(IStyleCollection2 target)
        {
            TableStyleElement2 clone = (TableStyleElement2)MemberwiseClone();
            clone.styles = target;
            if (this.IsItemElement())
            {
                // Mapping goes through this.styles, the source collection, because clone.styles
                // already points at target.
                clone.DxfIndex = styles.NumberFormatTable.MapRowStyleIndex(DxfIndex, target.NumberFormatTable);
            }
            else
            {
                clone.DxfIndex = styles.NumberFormatTable.MapColumnStyleIndex(DxfIndex, target.NumberFormatTable);
            }
            return clone;
        }
    }
}
