/*
 * Value type holding a border's color and SharpCells line style, built from a report Border and
 * compared by value.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.SharpCells;
using System;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    // Inside the namespace, so it wins over the engine's own GrapeCity.QuaveRen.BorderLineStyle.
    using BorderLineStyle = GrapeCity.SharpCells.BorderLineStyle;

    /// <summary>
    ///     Wrapper for the <see cref="Border" />.
    ///     Represents abstract structure <see cref="ICellBorder" />, which allows wrapping different implementations of the border structure.
    /// </summary>
    internal readonly struct CellBorder : ICellBorder
    {
        #region Constructors

        /// <summary>
        /// Gives a transparent border of weight 0. default(CellBorder) and array elements skip this
        /// constructor and keep zeroed fields.
        /// </summary>
        public CellBorder()
            : this(new Border(Color.Transparent, Common.LineStyle.Transparent, 0))
        {
        }

        public CellBorder(Border border)
        {
            Color = border.Color;
            // Line style and weight are combined into one SharpCells style by ExcelStyleConverter.
            LineStyle = ExcelStyleConverter.GetSharpCellsLineStyle(border.LineStyle, border.LineWeight);
        }

        #endregion

        #region ICellBorder Members

        public Color Color { get; }
        public BorderLineStyle LineStyle { get; }

        #endregion

        #region Equality

        public override bool Equals(object obj)
        {
            if (obj is CellBorder other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <summary>
        /// Color.Equals also compares the color name, so Color.Red and an ARGB red count as
        /// different borders here.
        /// </summary>
        bool Equals(ICellBorder other) =>
            Color.Equals(other.Color) &&
            LineStyle == other.LineStyle;

        public override int GetHashCode()
        {
            unchecked
            {
                // The unchecked block lets the multiplication wrap instead of throwing in checked
                // builds.
                return (Color.GetHashCode() * 397) ^ (int) LineStyle;
            }
        }

        #endregion
    }
}
