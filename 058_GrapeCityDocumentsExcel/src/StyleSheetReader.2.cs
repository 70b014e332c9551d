/*
 * Parses a worksheet styles part from a stream and installs its format table as the workbook's
 * StyleTable.
 */
using System.IO;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;

namespace GrapeCity.Documents.Excel
{
    internal class StyleSheetReader : JsonPartReader
    {
        public override void WriteTo(Stream stream)
        {
            WorksheetStylesPart part = new WorksheetStylesPart();
            part.Write(stream);
            StyleSheetHolder holder = part.Styles;
            // A missing holder or a missing Styles leaves StyleTable null.
            this.Workbook.StyleTable = ((holder != null) ? holder.Styles : null)?.Format;
        }
    }
}
