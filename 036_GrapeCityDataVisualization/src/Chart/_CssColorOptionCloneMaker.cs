/*
 * Copies a CSS color option into a fresh instance by carrying over the underlying option with
 * _setOption and then assigning the color string.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _CssColorOptionCloneMaker : ICloneMaker<ICssColorOption>
    {
        public ICssColorOption _cloneOf(ICssColorOption a)
        {
            var copy = new _CssColorOption() as ICssColorOption;
            ((_CssColorOption)copy)._setOption(a.option());
            copy.color = a.color;
            return copy;
        }
        public static readonly _CssColorOptionCloneMaker _cssColorOptionCloneMaker = new _CssColorOptionCloneMaker();
    }
}
