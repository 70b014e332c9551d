namespace GrapeCity.Documents.Excel
{
    internal partial class StyleOverride
    {
        /// <summary>
        /// The text indent the override adds to a cell (CellRenderer hands it to TextElement.Indent,
        /// which the PDF renderer turns into a margin). Written from that caller: the cell's own
        /// indent is the alignment's IndentLevel, which CellRenderer already applies to the text
        /// bounds, and none of the override's values is an indent, so it adds none (0).
        /// </summary>
        public int s
        {
            get { return 0; }
        }
    }
}
