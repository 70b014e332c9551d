/*
 * Copies a stroke width option into a new _StrokeWidthOption, carrying over the raw option and the
 * left, top, right and bottom values by direct assignment.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StrokeWidthOptionCloneMarker : ICloneMaker<IStrokeWidthOption>
    {
        public static readonly _StrokeWidthOptionCloneMarker _strokeWidthOptionCloneMarker = new _StrokeWidthOptionCloneMarker();

        public IStrokeWidthOption _cloneOf(IStrokeWidthOption other)
        {
            var res = new _StrokeWidthOption();
            res._setOption(other.option());
            res.left = other.left;
            res.top = other.top;
            res.right = other.right;
            res.bottom = other.bottom;
            return res;
        }
    }
}
