/*
 * Placement choices for slanted text, pairing above, below or center with inside and outside.
 */
namespace GrapeCity.Documents.Drawing
{
    public enum SlantedTextAlignment
    {
        BelowRotatedInside,
        BelowRotatedOutside,
        AboveRotatedInside,
        AboveRotatedOutside,
        CenterInsideOutside,
        CenterOutsideInside
    }
}
