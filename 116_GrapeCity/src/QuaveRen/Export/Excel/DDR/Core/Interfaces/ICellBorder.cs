using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces
{
    /// <summary>
    /// Cell Border Edit Interface.
    /// Defines properties, which can be used to customize cell borders.
    /// </summary>
    internal interface ICellBorder
    {
        /// <summary>
        /// Gets the border color of the current cell border.
        /// </summary>
        System.Drawing.Color Color { get; }

        /// <summary>
        /// Gets the border style of the current cell border.
        /// </summary>
        GrapeCity.SharpCells.BorderLineStyle LineStyle { get; }
    }
}
