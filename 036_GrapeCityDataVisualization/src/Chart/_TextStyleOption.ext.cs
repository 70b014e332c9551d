/*
 * Clones a text style option field by field through the setters of a new _TextStyleOption. The
 * nested text decoration is cloned through its own clone maker, and every other field is passed on
 * directly.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextStyleOptionCloneMarker : ICloneMaker<ITextStyleOption>
    {
        public static readonly _TextStyleOptionCloneMarker _textStyleOptionCloneMarker = new _TextStyleOptionCloneMarker();

        public ITextStyleOption _cloneOf(ITextStyleOption other)
        {
            var res = new _TextStyleOption();
            res._setOption(other.option());

            // Color is set only when present, so a source without one leaves the new instance's
            // initial color in place.
            if (other.color != null)
            {
                res._setColor(other.color);
            }
            res._setOpacity(other.opacity);
            res._setFontSize(other.fontSize);
            res._setFontStyle(other.fontStyle);
            res._setFontFamily(other.fontFamily);
            res._setFontWeight(other.fontWeight);
            res._setTextDecoration(other.textDecoration == null ? null : _TextDecorationOptionCloneMarker._textDecorationOptionCloneMarker._cloneOf(other.textDecoration));
            res._setAlignment(other.alignment);
            res._setOverflow(other.overflow);
            res._setWritingMode(other.writingMode);
            return res;
        }
    }
}
