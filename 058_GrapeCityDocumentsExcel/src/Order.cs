/*
 * Page print order: down then over, or over then down.
 */
namespace GrapeCity.Documents.Excel
{
    public enum Order
    {
        DownThenOver,
        OverThenDown
    }
}
