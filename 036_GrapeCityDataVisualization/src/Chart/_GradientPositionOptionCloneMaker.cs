/*
 * Produces a separate gradient position with the same underlying option, keyword and offset as the
 * source; keyword and offset are assigned after _setOption, so those two assignments are the last
 * writes to the copy.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _GradientPositionOptionCloneMaker : ICloneMaker<IGradientPositionOption>
    {
        public IGradientPositionOption _cloneOf(IGradientPositionOption a)
        {
            var copy = new _GradientPositionOption() as IGradientPositionOption;
            ((_GradientPositionOption)copy)._setOption(a.option());
            copy.keyword = a.keyword;
            copy.offset = a.offset;
            return copy;
        }
        public static readonly _GradientPositionOptionCloneMaker _gradientPositionOptionCloneMaker = new _GradientPositionOptionCloneMaker();
    }
}
