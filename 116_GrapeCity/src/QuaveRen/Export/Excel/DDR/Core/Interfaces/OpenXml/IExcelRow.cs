namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    /// <summary>
    /// OpenXml based Excel row interface.
    /// </summary>
    internal interface IExcelRow : ICollapsibleItem
    {
        /// <summary>
        /// The height of the row.
        /// </summary>
        float Height { get; set; }

        /// <summary>
        /// Returns StyledCell interface object for supplied column index.
        /// </summary>
        /// <param name="colIndex">Column index.</param>
        /// <returns>StyledCell object.</returns>
        IStyledCell this[int colIndex] { get; }

        /// <summary>
        /// Returns StyledCell interface object for supplied column index.
        /// </summary>
        /// <param name="colIndex">Column index.</param>
        /// <returns>StyledCell object.</returns>
        IStyledCell GetOrCreateStyledCell(int colIndex);

        /// <summary>
        /// Returns ExcelCell interface object for supplied column index.
        /// </summary>
        /// <param name="colIndex">Column index.</param>
        /// <returns>ExcelCell object.</returns>
        IExcelCell GetOrCreateCell(int colIndex);

        /// <summary>
        /// Splits the range by moving the source range to the right to occupy supplied column index.
        /// </summary>
        /// <param name="colIndex">Column index.</param>
        void SplitColumn(int colIndex);

        /// <summary>
        /// Deletes the supplied range by shifting data in the columns to the right.
        /// </summary>
        /// <param name="colIndex">Column index.</param>
        void DeleteColumn(int colIndex);

        /// <summary>
        /// Clears the contents of the supplied range by moving its column range to right.
        /// </summary>
        /// <param name="colIndex">Column index.</param>
        void ClearColumn(int colIndex);

        /// <summary>
        /// Clears the current row data.
        /// </summary>
        void Clear();

    }
}
