/*
 * Copies a text decoration option into a new _TextDecorationOption, carrying over the raw option
 * and the overline, line-through and underline settings by direct assignment.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextDecorationOptionCloneMarker : ICloneMaker<ITextDecorationOption>
    {
        public static readonly _TextDecorationOptionCloneMarker _textDecorationOptionCloneMarker = new _TextDecorationOptionCloneMarker();

        public ITextDecorationOption _cloneOf(ITextDecorationOption other)
        {
            var res = new _TextDecorationOption();
            res._setOption(other.option());
            res.overline = other.overline;
            res.lineThrough = other.lineThrough;
            res.underline = other.underline;
            return res;
        }
    }
}
