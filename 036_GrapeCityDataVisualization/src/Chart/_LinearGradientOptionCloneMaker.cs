/*
 * Deep-copies a linear gradient: the underlying option and angle are carried over, and the
 * colorStops list is rebuilt with each stop cloned through the color stop clone maker.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _LinearGradientOptionCloneMaker : ICloneMaker<ILinearGradientOption>
    {
        public ILinearGradientOption _cloneOf(ILinearGradientOption a)
        {
            var copy = new _LinearGradientOption() as ILinearGradientOption;
            ((_LinearGradientOption)copy)._setOption(a.option());
            copy.angle = a.angle;

            // A null source list stays null rather than becoming empty, and null entries in it
            // stay null at the same position, so the copy keeps the source's length and order.
            List<IColorStopOption> colorStops = null;
            if (a.colorStops != null)
            {
                colorStops = new List<IColorStopOption>();
                foreach (var cs in a.colorStops)
                {
                    colorStops.push(cs != null ? _ColorStopOptionCloneMaker._colorStopOptionCloneMaker._cloneOf(cs) : null);
                }
            }

            copy.colorStops = colorStops;

            return copy;
        }
        public static readonly _LinearGradientOptionCloneMaker _linearGradientOptionCloneMaker = new _LinearGradientOptionCloneMaker();
    }
}
