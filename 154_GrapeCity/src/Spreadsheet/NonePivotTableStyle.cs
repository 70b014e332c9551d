/*
 * Supplies one shared pivot table style for the "none" built-in style that still draws thin grey
 * borders around parts of a pivot table. The constructor fills the element slots and tags each
 * with its type. When a cell is painted, ComposeTabularElementType asks GetNonePivotTableStyle for
 * a fresh border format for that element type. It then merges only the border sides still being
 * painted into the caller's result and records which element supplied them.
 * HasTabularStyleElementType reports the same set of element types that receive borders.
 */
using System.Drawing;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet
{
    internal class NonePivotTableStyle : TableStyle
    {
        internal static readonly NonePivotTableStyle Instance;
        static NonePivotTableStyle()
        {
            Instance = new NonePivotTableStyle();
        }

        private NonePivotTableStyle() 
            : base(null, "", TableStyleKind.Pivot, BuiltInTableStyles.None)
        {
            EnsureCapacity(10);
            // Tags each element slot with the type equal to its position, so slot i reports
            // TabularStyleElementType i.
            for (var i = 0; i < _tableStyleElements.Length; i++)
            {
                _tableStyleElements[i]._type = (TabularStyleElementType)i;
            }
        }

        internal StyleFormat GetNonePivotTableStyle(TabularStyleElementType tabularStyleElementType)
        {
            // A new line is built on each call, thin and grey with red, green and blue all 171.
            BorderLine borderLine = new BorderLine(BorderLineStyle.Thin, Color.FromArgb(171, 171, 171));
            // Starts from the empty format, so any type the switch does not match returns an empty
            // format, which ComposeTabularElementType then skips.
            StyleFormat nonePivotTableStyle = StyleFormat.EmptyInternal;
            // Starts with no sides set, so each case below draws only the sides it assigns.
            Border border = Border.Empty;
            switch (tabularStyleElementType)
            {
                case TabularStyleElementType.WholeTable:
                        border._top = border._bottom = border._left = border._right = borderLine;
                        nonePivotTableStyle.Border = border;
                    break;
                case TabularStyleElementType.HeaderRow:
                        // Header and total rows get top, bottom and the inner horizontal lines
                        // between their cells.
                        border._top = border._bottom = border._horizontal = borderLine;
                        nonePivotTableStyle.Border = border;
                    break;
                case TabularStyleElementType.TotalRow:
                        border._top = border._bottom = border._horizontal = borderLine;
                        nonePivotTableStyle.Border = border;
                    break;
                case TabularStyleElementType.FirstColumn:
                        border._left = border._right = borderLine;
                        nonePivotTableStyle.Border = border;
                    break;
                case TabularStyleElementType.LastColumn:
                        border._left = border._top = borderLine;
                        nonePivotTableStyle.Border = border;
                    break;
                case TabularStyleElementType.FirstHeaderCell:
                        border._horizontal = borderLine;
                        nonePivotTableStyle.Border = border;
                    break;
                default:
                    break;
            }
            return nonePivotTableStyle;
        }

        /// <summary>
        /// Merges the border of the given element type into result and records the applying element
        /// in tableStyleElementTypes for the sides it filled.
        /// </summary>
        internal override void ComposeTabularElementType(TabularStyleElementType type, BorderSides paintingBorderSides, ref TabularStyleElementType[] tableStyleElementTypes, TabularStyleElementType currentTableStyleElementType, ref StyleFormat result)
        {
            StyleFormat styleFormat = GetNonePivotTableStyle(type);
            if (!styleFormat.IsEmpty())
            {
                result._attributes ^= 1 << 31;
                Border border = styleFormat.Border;
                // Compositing happens only when some sides are still unpainted and the element
                // actually has a border; with all sides painted, result's border is left
                // unchanged.
                if (paintingBorderSides != BorderSides.All && !border.IsEmpty())
                {
                    BorderSides appliedBorderSides;
                    // appliedBorderSides comes back holding the sides that this border supplied,
                    // which the next calls use.
                    result._border.Composite(ref border, paintingBorderSides, out appliedBorderSides);
                    result._attributes |= 8;
                    GetApplyBorderTableStyleElementType(appliedBorderSides, ref tableStyleElementTypes, currentTableStyleElementType);
                }
            }
        }

        /// <summary>
        /// Lists exactly the six types that GetNonePivotTableStyle gives a border, so the two lists
        /// must be changed together.
        /// </summary>
        internal override bool HasTabularStyleElementType(TabularStyleElementType type)
        {
            if (type == TabularStyleElementType.WholeTable ||
                type == TabularStyleElementType.HeaderRow ||
                type == TabularStyleElementType.TotalRow ||
                type == TabularStyleElementType.FirstColumn ||
                type == TabularStyleElementType.LastColumn ||
                type == TabularStyleElementType.FirstHeaderCell
                )
            {
                return true;
            }
            return false;
        }
    }
}
