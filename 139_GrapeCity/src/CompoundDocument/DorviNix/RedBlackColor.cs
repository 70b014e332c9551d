/*
 * Byte-sized node colours, with Red as zero and Black as one.
 */
namespace GrapeCity.CompoundDocument.DorviNix
{
    internal enum RedBlackColor : byte
    {
        Red = 0,
        Black = 1
    }
}
