/*
 * Converts a minimum-size option into concrete sizes bounded by an inner rectangle, for layout
 * policies of xy parallel coordinate system views. Height and width are resolved separately, each
 * as a fraction of the rectangle or as a pixel count. A dimension that cannot be resolved stays at
 * 0.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseXyParallelCoordinateSystemViewLayoutPolicy : _BaseCoordinateSystemViewLayoutPolicy<IXyParallelCoordinateSystemView>
    {
        protected ISize _calculateMinSizeValue(IRectangle innerRectangle, ISizeOption minSizeOption)
        {
            // A missing option yields null, not a zero size.
            if (minSizeOption == null)
            {
                return null;
            }

            ISize _size = new _Size(0, 0);

            IValueOption _pHeightValueOption = minSizeOption.height;

            if (_pHeightValueOption != null)
            {
                // Zero or negative values, and types other than Number and Pixel, leave the height
                // at 0.
                if (_pHeightValueOption.value > 0)
                {
                    if (_pHeightValueOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Number)
                    {
                        // Number is a fraction capped at 1: with an inner height of 400, 0.5 gives
                        // 200 and 3 gives 400.
                        double _height = _pHeightValueOption.value > 1 ? 1 : _pHeightValueOption.value;
                        _size.height = _height * innerRectangle.height;
                    }
                    else if (_pHeightValueOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel)
                    {
                        // Pixel values are capped at the inner height, so 600 pixels in a
                        // rectangle 400 high gives 400.
                        _size.height = Math.min(innerRectangle.height, _pHeightValueOption.value);
                    }
                }
            }

            IValueOption _pWidthValueOption = minSizeOption.width;

            if (_pWidthValueOption != null)
            {
                // Width follows the same rules as height, with the positive check folded into each
                // branch.
                if (_pWidthValueOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Number && _pWidthValueOption.value > 0)
                {
                    double _width = _pWidthValueOption.value > 1 ? 1 : _pWidthValueOption.value;

                    _size.width = _width * innerRectangle.width;
                }
                else if (_pWidthValueOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel && _pWidthValueOption.value > 0)
                {
                    _size.width = Math.min(innerRectangle.width, _pWidthValueOption.value);
                }
            }

            return _size;
        }
    }
}
