/*
 * Copies a styled path option, cloning its style through the style clone maker so the copy gets
 * its own style object, while the content value is assigned across directly.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _PathWithStyleOptionCloneMaker : ICloneMaker<IPathWithStyleOption>
    {
        public IPathWithStyleOption _cloneOf(IPathWithStyleOption a)
        {
            var copy = new _PathWithStyleOption() as IPathWithStyleOption;
            ((_PathWithStyleOption)copy)._setOption(a.option());
            // A missing style stays null and is not cloned.
            copy.style = a.style != null ? _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf(a.style) : null;
            copy.content = a.content;
            return copy;
        }
        public static readonly _PathWithStyleOptionCloneMaker _pathWithStyleOptionCloneMaker = new _PathWithStyleOptionCloneMaker();
    }
}
