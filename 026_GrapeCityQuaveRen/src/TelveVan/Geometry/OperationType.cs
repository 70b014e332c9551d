/*
 * Lists the four boolean operations used in geometry: intersection, union, difference and xor.
 */
namespace TelveVan.Geometry
{
    internal enum OperationType
    {
        INTERSECTION,
        UNION,
        DIFFERENCE,
        XOR
    }
}
