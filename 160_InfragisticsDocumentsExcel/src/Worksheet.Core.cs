using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Infragistics.Documents.Excel
{
    // The members of Worksheet that the workbook jobs run on while Worksheet.cs to Worksheet.6.cs
    // are still listed in NotYetBuilt.props. Those files hold the fuller constructor, Rows and
    // GetCell: drop these copies when they come into the build.
    public partial class Worksheet : Sheet
    {
        private static readonly Regex CellAddressPattern = new Regex(@"^\$?([A-Za-z]{1,3})\$?([0-9]{1,7})$");

        private readonly WorksheetRowCollection rows;

        internal Worksheet(string name, Workbook workbook, ushort sheetId)
            : base(name, workbook, sheetId)
        {
            this.rows = new WorksheetRowCollection(this);
        }

        public WorksheetRowCollection Rows { get { return this.rows; } }

        /// <summary>Returns the cell at an A1 address such as "B3" or "$B$3".</summary>
        public WorksheetCell GetCell(string address)
        {
            int rowIndex;
            short columnIndex;
            if (!TryParseCellAddress(address, out rowIndex, out columnIndex))
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidCellAddress"), "address");

            return this.rows[rowIndex].Cells[columnIndex];
        }

        internal static bool TryParseCellAddress(string address, out int rowIndex, out short columnIndex)
        {
            rowIndex = -1;
            columnIndex = -1;
            Match match = CellAddressPattern.Match(address ?? string.Empty);
            if (!match.Success)
                return false;

            int column = 0;
            foreach (char letter in match.Groups[1].Value.ToUpperInvariant())
                column = column * 26 + (letter - 'A' + 1);

            int row = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
            if (row < 1 || row > Workbook.MaxExcel2007RowCount || column > Workbook.MaxExcel2007ColumnCount)
                return false;

            rowIndex = row - 1;
            columnIndex = (short)(column - 1);
            return true;
        }

        /// <summary>Writes a column index as letters: 0 is "A", 26 is "AA".</summary>
        internal static string GetColumnString(int columnIndex)
        {
            string letters = string.Empty;
            for (int column = columnIndex + 1; column > 0; column = (column - 1) / 26)
                letters = (char)('A' + (column - 1) % 26) + letters;
            return letters;
        }
    }
}
