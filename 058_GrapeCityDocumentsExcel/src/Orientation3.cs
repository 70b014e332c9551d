/*
 * Direction choice in which Column is 0 and Row is 1.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum Orientation3
    {
        Column,
        Row,
    }
}
