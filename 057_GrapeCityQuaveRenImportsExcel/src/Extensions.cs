/*
 * Turns spreadsheet layout data from Open XML parts into plain positions: a per-row height
 * sequence that fills the gaps in the sparse row list with the default height, and named areas
 * built by parsing each defined name's reference text with one regex. ParseRange converts column
 * letters and row numbers into zero-based start positions plus counts, and GetColumnIndex does the
 * letter arithmetic for both range text and cell references.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Imports.Excel
{
    static class Extensions
    {
        /// <summary>
        /// Yields one height per row position starting at row 1, because rows that keep default
        /// formatting are absent from the sheet data. With rows 2 and 5 present it yields the
        /// default, row 2's height, the default twice, row 5's height, and then the default
        /// forever, so the caller must bound the sequence.
        /// </summary>
        public static IEnumerable<DoubleValue> RowsHeights(IEnumerable<Row> rows, DoubleValue defaultRowHeightPt)
        {
            double defaultRowHeight = defaultRowHeightPt;
            uint prevRowIndex = 0;
            foreach (Row row in rows.OrderBy(x => x.RowIndex.Value))
            {
                uint skippedIndex = prevRowIndex + 1;

                while (skippedIndex < row.RowIndex)
                {
                    yield return defaultRowHeight;
                    skippedIndex++;
                }
                
                prevRowIndex = row.RowIndex;
                yield return row.Height != null ? row.Height.Value : defaultRowHeight;
            }

            while (true)
                yield return defaultRowHeight;
        }

        public static IEnumerable<NamedArea> GetAreas(this WorkbookPart workbookPart)
        {
            var workbook = workbookPart.Workbook;

            if (workbook.DefinedNames == null)
                yield break;

            foreach (DefinedName n in workbook.DefinedNames.Elements<DefinedName>())
            {
                // Names whose text is not a plain cell or range reference parse to null and are
                // left out.
                var range = ParseRange(n.Text);
                if (range != null)
                    yield return new NamedArea()
                    {
                        Name = n.Name,
                        Sheet = range.Sheet,
                        StartCol = range.StartCol,
                        ColCount = range.ColCount,
                        RowCount = range.RowCount,
                        StartRow = range.StartRow
                    };
            }
        }

        public class Range
        {
            public Range(string sheet, uint startCol, uint startRow, uint colCount, uint rowCount)
            {
                this.Sheet = sheet;
                this.StartCol = startCol;
                this.StartRow = startRow;
                this.ColCount = colCount;
                this.RowCount = rowCount;
            }

            public string Sheet { get; private set; }
            public uint StartCol { get; private set; }
            public uint StartRow { get; private set; }
            public uint ColCount { get; private set; }
            public uint RowCount { get; private set; }
        }

        /// <summary>
        /// Matches either a sheet-qualified absolute reference such as Sheet1!$B$3:$D$7, where
        /// Sheet is everything before the last '!' with any quotes kept, or a bare relative one
        /// such as B3:D7, which leaves Sheet empty; the end part is optional in both.
        /// </summary>
        static readonly Regex SheetRangeRegex = new Regex("^(?<Sheet>.*)!\\$(?<StartColumn>[a-zA-Z]+)\\$(?<StartRow>[0-9]+)(:\\$(?<EndColumn>[a-zA-Z]+)\\$(?<EndRow>[0-9]+))?|^(?<StartColumn>[a-zA-Z]+)(?<StartRow>[0-9]+)(:(?<EndColumn>[a-zA-Z]+)(?<EndRow>[0-9]+))?$", RegexOptions.Compiled);

        public struct NamedArea
        {
            public string Name;
            public string Sheet;
            public uint StartCol;
            public uint StartRow;
            public uint ColCount;
            public uint RowCount;
        }

        public static Range ParseRange(string range)
        {
            var match = SheetRangeRegex.Match(range);

            if (match.Groups.Count == 0)
                return null;

            // A failed match leaves these groups without captures, which is how text that is not a
            // reference gets rejected.
            if (match.Groups["StartColumn"].Captures.Count == 0 || match.Groups["StartRow"].Captures.Count == 0)
                return null;

            var startRow = uint.Parse(match.Groups["StartRow"].Value);

            var startCol = GetColumnIndex(match.Groups["StartColumn"].Value); 

            // For Sheet1!$B$3:$D$7, startCol is 1, the stored start row is 2, ColCount is 3-1+1 =
            // 3 and RowCount is 7-3+1 = 5; a single cell gives counts of 1.
            return new Range(
                     match.Groups["Sheet"].Value
                   , startCol
                   , startRow-1
                   , (match.Groups["EndColumn"].Success ? GetColumnIndex(match.Groups["EndColumn"].Value) - startCol + 1 : 1)
                   , (match.Groups["EndRow"].Success ? uint.Parse(match.Groups["EndRow"].Value) - startRow + 1 : 1)
                   );
        }

        private static uint GetColumnIndex(string reference)
        {
            // Drops digits so that a full cell reference like AB12 can be passed, then reads the
            // letters as base 26 with A=1: AB is 1*26+2 = 28, and subtracting 1 gives the
            // zero-based index 27.
            return Regex.Replace(reference, "[\\d]", string.Empty).ToUpper().Aggregate((uint)0, (current, c) => current*26 + (c - 64u)) - 1;
        }

        public static uint GetColumnIndex(this Cell cell)
        {
            return GetColumnIndex(cell.CellReference.Value);
        }
    }
}
