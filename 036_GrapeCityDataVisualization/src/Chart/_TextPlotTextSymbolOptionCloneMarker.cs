/*
 * Makes an independent copy of a text symbol option by copying its raw option data, shape, height
 * and width, and deep-cloning its style through the style clone maker, while a null style stays
 * null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextPlotTextSymbolOptionCloneMarker : ICloneMaker<ITextPlotTextSymbolOption>
    {
        public static readonly _TextPlotTextSymbolOptionCloneMarker _textPlotTextSymbolOptionCloneMarker = new _TextPlotTextSymbolOptionCloneMarker();
        public ITextPlotTextSymbolOption _cloneOf(ITextPlotTextSymbolOption other)
        {
            var clone = new _TextPlotTextSymbolOption();
            clone._setOption(other.option());
            clone.shape = other.shape;
            clone.height = other.height;
            clone.width = other.width;
            clone.style = other.style != null ? _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf(other.style) : null;
            return clone;
        }
    }
}
