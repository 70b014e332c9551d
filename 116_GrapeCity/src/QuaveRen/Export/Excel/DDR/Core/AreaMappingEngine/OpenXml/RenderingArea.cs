/*
 * Describes the block of worksheet cells a report item renders into. It wraps the start row, row
 * count, start column and column count in an OpenXml ExcelRange on the given worksheet, records
 * whether the content overflowed vertically or horizontally, and forwards shape hyperlinks to that
 * worksheet.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine.OpenXml
{
    internal sealed class RenderingArea : IRenderingArea
    {
        private readonly IExcelWorksheet _worksheet;

        public RenderingArea(int startRowNumber, int rowCount, int startColumnNumber, int columnCount,
            IExcelWorksheet worksheet, bool hasOverflowVertical = false, bool hasOverflowHorizontal = false)
        {
            _worksheet = worksheet;
            HasOverflowVertical = hasOverflowVertical;
            HasOverflowHorizontal = hasOverflowHorizontal;

            Range = new ExcelWrappers.OpenXml.ExcelRange(startRowNumber, rowCount, startColumnNumber,
                columnCount, worksheet);

        }

        public IExcelRange Range { get; }
        public bool HasOverflowVertical { get; }
        public bool HasOverflowHorizontal { get; }
        /// <summary>
        /// True when content overflowed in either direction.
        /// </summary>
        public bool HasOverflow => HasOverflowVertical || HasOverflowHorizontal;

        public void AddShapeHyperlink(string address, object shape)
        {
            // The shape is converted with "as", so an object that is not an IImageShape reaches
            // the worksheet as null.
            _worksheet.AddShapeHyperlink(address, shape as IImageShape);
        }
    }
}
