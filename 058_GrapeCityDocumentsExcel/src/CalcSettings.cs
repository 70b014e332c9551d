/*
 * Indexed lookup that returns either an object value or text at a position.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface CalcSettings
    {
        object GetValueAt(int index);
        string GetTextAt(int index);
    }
}
