/*
 * Placement of a button caption relative to its icon; CaptionOnly is value 0 and the default.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
    public enum CaptionImageRelation
    {
        CaptionOnly,
        ImageOnly,
        CaptionBelowIcon,
        CaptionAboveIcon,
        CaptionAtRight,
        CaptionAtLeft,
        CaptionOverlaid,
    }
}
