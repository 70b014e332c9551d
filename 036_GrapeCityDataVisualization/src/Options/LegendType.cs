/*
 * Legend kinds. Some names are aliases: Background equals BackgroundColor, LightnessLegend equals
 * Lightness, and color, size and sizeLegend equal Color and Size.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum LegendType
    {
        Color,
        Size,
        Shape,
        Overlay,
        BackgroundColor,
        Lightness,
        Bubble,
        ColorScale,
        ColorStep,
        Custom,
        /// <summary>
        /// DISCRETE and Discrete are separate members with distinct values, as are Custom and
        /// custom, Itemized and itemized, and Range and range; unlike color and Color, they do not
        /// compare equal.
        /// </summary>
        DISCRETE,
        Discrete,
        DiscreteColor,
        Index,
        Itemized,
        Line,
        Numberic,
        PieSlicesByPoints,
        Point,
        Points,
        Range,
        RangeIndex,
        Series,
        SeriesIndex,
        ShapeScale,
        Slice,
        Stroke,
        annotationOverlay,
        contour,
        custom,
        itemized,
        itemizedPoint,
        itemizedRange,
        legend,
        linear,
        overlayReferenceLine,
        range,
        text,
        url,
        value,
        Background = BackgroundColor,
        LightnessLegend = Lightness,
        color = Color,
        size = Size,
        sizeLegend = Size
    }
}
