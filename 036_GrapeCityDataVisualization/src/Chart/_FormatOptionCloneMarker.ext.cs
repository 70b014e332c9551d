/*
 * Builds a new _FormatOption from an existing format option by copying its raw option, type and
 * value, without changing the source.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _FormatOptionCloneMarker : ICloneMaker<IFormatOption>
    {
        public static readonly _FormatOptionCloneMarker _formatOptionCloneMarker = new _FormatOptionCloneMarker();

        public IFormatOption _cloneOf(IFormatOption other)
        {
            var res = new _FormatOption();
            res._setOption(other.option());
            res.type = other.type;
            res.value = other.value;
            return res;
        }
    }
}
