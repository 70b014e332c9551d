/*
 * Names the axis edit passed to Worksheet4.ApplyAxisChange: resize, hide, unhide, insert, delete,
 * copy or cut.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Excel
{
    internal enum EditKind
    {
        Resize,
        Hidden,
        UnHidden,
        Insert,
        Delete,
        Copy,
        Cut
    }
}
