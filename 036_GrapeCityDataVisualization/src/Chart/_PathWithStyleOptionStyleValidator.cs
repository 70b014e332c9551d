/*
 * Checks a styled path's style and fills its gaps: a pattern fill or stroke is reported as a type
 * error, and a missing fill, stroke width or stroke gets a default. The same style object is
 * changed and returned, and a null style comes back as null.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _PathWithStyleOptionStyleValidator : _BaseValidator<IStyleOption>
    {
        public _PathWithStyleOptionStyleValidator(bool strictMode = true) : base(strictMode)
        {
        }

        public override IStyleOption validate(IStyleOption style, string propName, object instance)
        {
            if (style == null)
            {
                return null;
            }

            if (style.fill != null)
            {
                if (style.fill is IPatternOption)
                {
                    _processError(style.fill, propName, instance, ErrorCode.Type);
                }
            }
            if (style.stroke != null)
            {
                if (style.stroke is IPatternOption)
                {
                    _processError(style.stroke, propName, instance, ErrorCode.Type);
                }
            }
            // Defaults go only to null members and come after the pattern checks, so a reported
            // pattern stays in place; fill defaults to "#FFFFFF", stroke to "#FFF" and strokeWidth
            // to 4.
            if (style.fill == null)
            {
                style.fill = _ColorOptionFactory._buildCssColorOptionFromCss("#FFFFFF");
            }
            if (style.strokeWidth == null)
            {
                style.strokeWidth = 4;
            }
            if (style.stroke == null)
            {
                style.stroke = _ColorOptionFactory._buildCssColorOptionFromCss("#FFF");
            }
            return style;
        }
    }
}
