/*
 * Describes a named table style as a list of elements plus stripe, pivot and visibility flags.
 * Lookups by element type return the first matching element's format or size. CloneForSheet copies
 * the definition with each element rebound to another style collection.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal class TableStyleDefinition
    {
        private List<TableStyleElement2> elements = new List<TableStyleElement2>();
        /// <summary>
        /// Row stripes, pivot and visibility start true; column stripes start false.
        /// </summary>
        private bool showRowStripes = true;
        private string name;
        private bool isPivot = true;
        private bool showColumnStripes;
        private bool isVisible = true;

        public List<TableStyleElement2> Elements
        {
            get { return elements; }
            set { elements = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool IsPivot
        {
            get { return isPivot; }
            set { isPivot = value; }
        }

        public bool ShowRowStripes
        {
            get { return showRowStripes; }
            set { showRowStripes = value; }
        }

        public bool ShowColumnStripes
        {
            get { return showColumnStripes; }
            set { showColumnStripes = value; }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        /// <summary>
        /// The first element of that type wins; IsVisible is passed as its useDifferential flag,
        /// which picks the table read. Returns null when no element matches.
        /// </summary>
        public CellFormat3 GetFormat(TableStyleElementType elementType)
        {
            foreach (TableStyleElement2 item in Elements)
            {
                if (item.ElementType == elementType)
                {
                    return item.GetFormat(IsVisible);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns 1 when no element matches, the same as an element's default Size.
        /// </summary>
        public int GetSize(TableStyleElementType elementType)
        {
            foreach (TableStyleElement2 item in Elements)
            {
                if (item.ElementType == elementType)
                {
                    return (int)item.Size;
                }
            }
            return 1;
        }

        public TableStyleDefinition CloneForSheet(IStyleCollection2 styles)
        {
            // MemberwiseClone copies the name and flags; the element list is then replaced, so the
            // clone doesn't share the original list.
            TableStyleDefinition clone = (TableStyleDefinition)MemberwiseClone();
            clone.Elements = new List<TableStyleElement2>();
            foreach (TableStyleElement2 item in Elements)
            {
                clone.Elements.Add(item.CloneForSheet(styles));
            }
            return clone;
        }
    }
}
