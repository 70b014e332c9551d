/*
 * Plain holder tying a target string to a cell's row and column.
 */
namespace GrapeCity.SpreadBuilder
{
    internal sealed class Hyperlink
    {
        internal int RowIndex;
        internal int ColumnIndex;
        internal string Target;
    }
}
