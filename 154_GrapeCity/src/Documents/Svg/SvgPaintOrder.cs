/*
 * Paint order choices, with Normal at zero before the named orderings.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgPaintOrder
    {
        Normal = 0,
        FillMarkers = 1,
        Stroke = 2,
        StrokeMarkers = 3,
        Markers = 4,
        MarkersStroke = 5,
    }
}
