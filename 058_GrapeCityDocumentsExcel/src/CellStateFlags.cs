/*
 * Cell state bits; each member is a distinct power of two, so several states combine with bitwise
 * OR.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum CellStateFlags
    {
        Hover = 0x0001, // Read only
        Invalid = 0x0002, // Read only
        Edit = 0x0008,
        Active = 0x0010,
        Selected = 0x0020,
        Dirty = 0x0040,
        Inserted = 0x0080,
    }
}
