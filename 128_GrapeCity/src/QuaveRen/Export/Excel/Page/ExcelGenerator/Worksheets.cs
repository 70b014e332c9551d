using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator
{
    internal class Worksheets
    {
        private readonly global::GrapeCity.SharpCells.Worksheets _worksheets;

        internal Worksheets(global::GrapeCity.SharpCells.Worksheets worksheets)
        {
            _worksheets = worksheets;
        }

        /// <summary>
        /// Callers pass a 0-based index, which is converted to the 1-based index of the engine.
        /// </summary>
        internal Worksheet this[int index]
        {
            get
            {
                // Note: This is inconsistent indexing for the consumer of Workbook.Worksheets
                // as it starts with the first sheet as 0, while this starts with 1.
                return new Worksheet(_worksheets[index+1]);
            }
        }
    }
}
