/*
 * Positions of a rect on a contour; Undefined is value 0 and the default.
 */
namespace GrapeCity.Documents.Layout
{
    internal enum ContourPosition
    {
        Undefined,
        FirstInOutside,
        NextOutOutside,
        LastOutOutside,
        FirstInInside,
        NextOutInside,
    }
}
