/*
 * Unsigned sector markers occupying the four highest 32-bit values.
 */
namespace GrapeCity.CompoundDocument.Managed
{
    internal enum Sector : uint
    {
        Last = 0xFFFFFFFE,
        Empty = 0xFFFFFFFF,
        Fat = 0xFFFFFFFD,
        Difat = 0xFFFFFFFC
    }
}
