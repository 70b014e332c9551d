/*
 * Reads sheet layout from OpenXML spreadsheet parts. RowsHeights expands sparse row records into a
 * dense height sequence. GetAreas turns workbook defined names into zero-based rectangular areas
 * via ParseRange. GetColIndex turns column letters into zero-based indices for both ranges and
 * cells.
 */
namespace GrapeCity.QuaveRen.Imports.Excel.Deflate
{
    using System;
    using System.Text.RegularExpressions;
    using System.Collections.Generic;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Spreadsheet;
    using System.Linq;

    internal static class Extensions
    {
        /// <summary>
        /// Matches an optional sheet name with optional quotes and "!", then a cell such as $B$2,
        /// then an optional ":" and second cell. Every part is optional, so a match always occurs
        /// and may be empty.
        /// </summary>
        private static readonly Regex SheetRangeRegex = new Regex("(?:(?:'?(?<sheet>.*[^'])'?!)?(\\$?(?<col1>[A-Z]+)\\$?(?<row1>[1-9]\\d*)))?(?::\\$?(?<col2>[A-Z]+)\\$?(?<row2>[1-9]\\d*))?", RegexOptions.Compiled);

        /// <summary>
        /// Emits one height per row position from row 1 on: the default for missing rows, the row's
        /// own height or the default, then one trailing default. Rows 2 (height 20) and 4 (no
        /// height) with default 15 give 15, 20, 15, 15, 15.
        /// </summary>
        public static IEnumerable<DoubleValue> RowsHeights(IEnumerable<Row> rows, DoubleValue defaultRowHeightPt)
        {
            uint row = 0;
            double height = defaultRowHeightPt.Value;
            foreach (Row xlrow in rows.OrderBy(r => r.RowIndex.Value))
            {
                for (uint count = row + 1; count < xlrow.RowIndex.Value; count++)
                {
                    yield return height;
                }
                row = xlrow.RowIndex.Value;
                yield return (xlrow.Height != null) ? xlrow.Height.Value : height;
            }
            yield return height;
        }

        public static IEnumerable<NamedArea> GetAreas(this WorkbookPart workbookPart)
        {
            // Workbooks without defined names yield nothing, and names whose text does not parse
            // as a range are skipped.
            if (workbookPart.Workbook.DefinedNames != null)
            {
                foreach (DefinedName name in workbookPart.Workbook.DefinedNames.Elements<DefinedName>())
                {
                    Extensions.Range range = ParseRange(name.Text);
                    if (range != null)
                    {
                        yield return new NamedArea
                        {
                            Name = (string)name.Name,
                            Sheet = range.Sheet,
                            StartCol = range.StartCol,
                            ColCount = range.ColCount,
                            RowCount = range.RowCount,
                            StartRow = range.StartRow
                        };
                    }
                }
            }
        }

        public static Range ParseRange(string range)
        {
            Match match = SheetRangeRegex.Match(range);
            if (match.Groups.Count == 0) return null;
            // Text with no first cell, including an empty match, gives null.
            if (match.Groups["row1"].Captures.Count == 0 || match.Groups["col1"].Captures.Count == 0) return null;
            uint row = uint.Parse(match.Groups["row1"].Value);
            uint col = GetColIndex(match.Groups["col1"].Value);
            // Start row and column become zero-based, and counts include both ends.
            // "Sheet1!$B$2:$D$5" gives sheet Sheet1, StartCol 1, StartRow 1, ColCount 3, RowCount
            // 4, while a single cell has both counts 1.
            return new Range(
                match.Groups["sheet"].Value,
                col,
                row - 1, 
                match.Groups["col2"].Success ? GetColIndex(match.Groups["col2"].Value) - col + 1 : 1, 
                match.Groups["row2"].Success ? uint.Parse(match.Groups["row2"].Value) - row + 1 : 1);
        }

        private static uint GetColIndex(string colName)
        {
            // Digits and $ are stripped, and the letters are read as base-26 with A=1, then
            // reduced by 1. "A" gives 0, "C7" gives 2, and "AA" gives 26.
            return Regex.Replace(colName, "[0-9$]+", string.Empty).ToUpper().Aggregate(0u, (t, n) => (t * 26) + (uint)(n - 'A' + 1)) - 1;
        }

        public static uint GetColumnIndex(this Cell cell)
        {
            return GetColIndex(cell.CellReference.Value);
        }

        public class Range
        {
            public string Sheet { get; private set; }
            public uint StartCol { get; private set; }
            public uint StartRow { get; private set; }
            public uint ColCount { get; private set; }
            public uint RowCount { get; private set; }

            public Range(string sheet, uint startCol, uint startRow, uint colCount, uint rowCount)
            {
                this.Sheet = sheet;
                this.StartCol = startCol;
                this.StartRow = startRow;
                this.ColCount = colCount;
                this.RowCount = rowCount;
            }
        }

        public struct NamedArea
        {
            public string Name;
            public string Sheet;
            public uint StartCol;
            public uint StartRow;
            public uint ColCount;
            public uint RowCount;
        }
    }
}
