/*
 * Overlays a public text style onto an internal one through its _set methods, copying only the
 * fields the source sets: nullable values with HasValue and non-null references. Unset fields
 * leave the destination's current values alone. A null source or destination makes the call do
 * nothing.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _TextStyleOptionExtension
    {
        static public void _mergeToInternalTextStyleOption(this IInternalTextStyleOption des, ITextStyleOption src)
        {
            if (ReferenceEquals(null, des)
                || ReferenceEquals(null, src))
            {
                return;
            }

            if (src.opacity.HasValue)
            {
                des._setOpacity(src.opacity);
            }
            if (null != src.color)
            {
                des._setColor(src.color);
            }
            if (null != src.fontFamily)
            {
                des._setFontFamily(src.fontFamily);
            }
            if (null != src.fontSize)
            {
                des._setFontSize(src.fontSize);
            }
            if (null != src.fontWeight)
            {
                des._setFontWeight(src.fontWeight);
            }
            if (src.fontStyle.HasValue)
            {
                des._setFontStyle(src.fontStyle);
            }
            if (null != src.textDecoration)
            {
                // A decoration object with none of its three flags set is skipped, so it cannot
                // replace the destination's decoration.
                if (src.textDecoration.lineThrough.HasValue
                    || src.textDecoration.overline.HasValue
                    || src.textDecoration.underline.HasValue)
                {
                    // A clone is stored so the destination does not share the source's decoration
                    // object.
                    des._setTextDecoration(_TextDecorationOptionCloneMarker._textDecorationOptionCloneMarker._cloneOf(src.textDecoration));
                }
            }
            if (src.overflow.HasValue)
            {
                des._setOverflow(src.overflow);
            }
            if (src.writingMode.HasValue)
            {
                des._setWritingMode(src.writingMode);
            }
            if (src.alignment.HasValue)
            {
                des._setAlignment(src.alignment);
            }
        }
    }
}
