using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// What a workbook keeps of the xlsx file it was opened from: the file's stream and, per
    /// worksheet part (by its URI), the name of the sheet read from it.
    /// </summary>
    internal class DocumentCaching
    {
        internal Stream openingXlsxFile;

        internal Dictionary<Uri, string> openWorkSheetParts;
    }
}
