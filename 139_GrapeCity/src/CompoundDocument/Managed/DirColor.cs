/*
 * Byte colour values: Black is 1 and Red is 0, whatever the declaration order.
 */
namespace GrapeCity.CompoundDocument.Managed
{
    internal enum DirColor : byte
    {
        Black = 1,
        Red = 0
    }
}
