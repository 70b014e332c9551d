/*
 * Direction existing cells shift when cells are inserted: Auto, Right or Down.
 */
namespace GrapeCity.Documents.Excel
{
    public enum InsertShiftDirection
    {
        Auto,
        Right,
        Down
    }
}
