/*
 * Read-only record of one CSV cell's row, column and text; it can only be created inside this
 * assembly.
 */
namespace GrapeCity.Documents.Excel
{
    public class CsvParseContext
    {
        public int Row { get; private set; }
        public int Column { get; private set; }
        public string Text { get; private set; }
        internal CsvParseContext(int row, int column, string text)
        {
            Row = row;
            Column = column;
            Text = text;
        }
    }
}
