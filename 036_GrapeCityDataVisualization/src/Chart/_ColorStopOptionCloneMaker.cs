/*
 * Builds a new color stop from an existing one, copying the underlying option through _setOption
 * and then the color and stop values, so the copy is a separate object from the source.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _ColorStopOptionCloneMaker : ICloneMaker<IColorStopOption>
    {
        public IColorStopOption _cloneOf(IColorStopOption a)
        {
            var copy = new _ColorStopOption() as IColorStopOption;
            ((_ColorStopOption)copy)._setOption(a.option());
            copy.color = a.color;
            copy.stop = a.stop;
            return copy;
        }
        public static readonly _ColorStopOptionCloneMaker _colorStopOptionCloneMaker = new _ColorStopOptionCloneMaker();
    }
}
