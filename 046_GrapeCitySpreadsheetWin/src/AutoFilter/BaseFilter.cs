/*
 * A filter whose Apply does nothing, which reports it cannot be exported to Excel, writes no Excel
 * output and returns itself when cloned.
 */
using System.Xml;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    internal abstract class BaseFilter : Filter
    {
        protected BaseFilter()
        {
        }

        protected internal override void Apply(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
        }

        internal override bool CanExportToExcel(GrapeCity.Spreadsheet.AutoFilter autoFilter)
        {
            return false;
        }

        internal override void ExportExcel(XmlWriter writer, IO.OpenXml.ExportContext context)
        {
        }

        public override Filter Clone()
        {
            // No copy is made, so every holder of a "clone" shares this one instance.
            return this;
        }

        internal override void Dispose()
        {
            base.Dispose();
        }
    }
}
