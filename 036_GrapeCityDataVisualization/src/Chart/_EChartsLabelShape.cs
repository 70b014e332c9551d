/*
 * Builds, measures and draws a label for a radial bar data label: text in a stroked box,
 * optionally over a scaled image. _from reads the shape option, resolving image content through
 * the plot definition's image provider and copying labelCenter and shapeScale into two-element
 * lists that default to {0, 0} and {1, 1}. _refresh measures the text under a layered style and
 * stores both the text size and a padded outer size. _draw then uses those sizes with the
 * rectangle given to _setRectangle. Until _setRectangle is called, that rectangle is a zero
 * rectangle at the origin.
 */
using System.Collections.Generic;
using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _EChartsLabelShape : _LabelShape
    {
        private readonly _BelrovanEChartsDataLabelView g;
        private readonly List<double> h;
        private readonly List<double> i;
        private readonly IImageInfo j;
        private IRectangle k;

        /// <summary>
        /// Only the first two entries of labelCenter and shapeScale are read, so each option needs
        /// at least two values when it is present.
        /// </summary>
        public static _EChartsLabelShape _from(_BelrovanEChartsDataLabelView dataLabel, string text, IBelrovanRadialPlotLabelShapeOption shapeOption)
        {
            var shapeLocation = new List<double> {0, 0};
            var shapeScale = new List<double> {1, 1};
            IImageInfo image = null;

            if (shapeOption.content != null)
            {
                var imageProvider = dataLabel._radialBarPointView()._getPlotView()._getDefinition()._imageProvider;
                image = imageProvider.getImageInfo(shapeOption.content);
            }

            if (shapeOption.labelCenter != null)
            {
                shapeLocation.set(0, shapeOption.labelCenter.get(0));
                shapeLocation.set(1, shapeOption.labelCenter.get(1));
            }

            if (shapeOption.shapeScale != null)
            {
                shapeScale.set(0, shapeOption.shapeScale.get(0));
                shapeScale.set(1, shapeOption.shapeScale.get(1));
            }

            return new _EChartsLabelShape(dataLabel, text, shapeLocation, shapeScale, image);
        }

        public _EChartsLabelShape(_BelrovanEChartsDataLabelView dataLabel, string text,
            List<double> shapeLocation, List<double> shapeScale, IImageInfo image) : base(text)
        {
            g = dataLabel;
            h = shapeLocation;
            i = shapeScale;
            j = image;
            k = new _Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Returns the scaled image size when an image is present, otherwise the padded label size
        /// from the last _refresh.
        /// </summary>
        public ISize _getShapeSize()
        {
            var imageSize = _imageSize();
            return imageSize ?? _size;
        }

        /// <summary>
        /// A missing image width or height counts as 0 and is multiplied by the matching scale
        /// factor, for example a 50x20 image with scale {2, 1} gives 100x20.
        /// </summary>
        private ISize _imageSize()
        {
            if (j == null)
            {
                return null;
            }

            var width = _NativeExtension._toNonNullNumber(j.width, 0) * i.get(0);
            var height = _NativeExtension._toNonNullNumber(j.height, 0) * i.get(1);
            return new _Size(width, height);
        }

        /// <summary>
        /// Offsets the box and text from the rectangle corner by a fraction of the scaled image
        /// size, less a sixteenth of the label size. For example, image 100x40, labelCenter {0.5,
        /// 0.5} and label 64x32 give x = 50 - 4 = 46 and y = 20 - 2 = 18. With no image the offset
        /// is {0, 0}.
        /// </summary>
        private List<double> _shapeLocation()
        {
            var imageSize = _imageSize();
            if (imageSize == null)
            {
                return new List<double> {0, 0};
            }

            var x = imageSize.width * h.get(0) - _size.width / 16;
            var y = imageSize.height * h.get(1) - _size.height / 16;
            return new List<double>
            {
                x,
                y,
            };
        }

        public IRectangle _getRectangle()
        {
            return k;
        }

        public void _setRectangle(IRectangle rectangle)
        {
            k = rectangle;
        }

        /// <summary>
        /// Text style is layered from the data visualization config, then the plot area, plot
        /// config and the point's text option, so later layers can replace earlier values. Fill is
        /// reset to none first, so the box is unfilled unless an option supplies a fill.
        /// </summary>
        protected IStyle _getStyle()
        {
            IStyle labelSvgStyle = _StyleUtility._buildStyle();
            var radialPoint = g._radialBarPointView();
            _OptionUtility._applyTextStyleOption(labelSvgStyle,
                radialPoint._getPlotView()._getDefinition()._dvConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(labelSvgStyle,
                radialPoint._getPlotView()._getDefinition()._plotAreaOption.textStyle);
            _OptionUtility._applyTextStyleOption(labelSvgStyle,
                radialPoint._getPlotView()._getDefinition()._plotConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(labelSvgStyle, radialPoint._getTextOption().textStyle);

            _StyleUtility._applyFill(labelSvgStyle, _CssColor._none());
            _OptionUtility._applyFillStyleFromStyleOption(labelSvgStyle,
                radialPoint._getPlotView()._getDefinition()._dvConfigOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(labelSvgStyle,
                radialPoint._getPlotView()._getDefinition()._plotAreaOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(labelSvgStyle, radialPoint._getTextOption().style);

            // The stroke starts from the default border and the point's color before the style
            // options are applied.
            _StyleUtility._applyStyle(labelSvgStyle, _ViewUtility._defaultBorderStyle());
            _StyleUtility._applyStroke(labelSvgStyle, radialPoint._getPointColor());
            _OptionUtility._applyLineStyleFromStyleOption(labelSvgStyle,
                radialPoint._getPlotView()._getDefinition()._dvConfigOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(labelSvgStyle,
                radialPoint._getPlotView()._getDefinition()._plotAreaOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(labelSvgStyle, radialPoint.text.style);

            return labelSvgStyle;
        }

        /// <summary>
        /// Must run before _draw, because DrawGroup sizes the box and text area from _size and
        /// _textSize.
        /// </summary>
        public override void _refresh(IRender render)
        {
            // Empty text gives zero sizes and skips measuring.
            if (_text.Length <= 0)
            {
                _textSize = new _Size(0, 0);
                _size = new _Size(0, 0);
                return;
            }

            render.beginTransform();

            var labelStyle = _getStyle();
            _StyleUtility._applyAllStyle(render, labelStyle);
            var measureResult = _measureMultiLineString(render, _text, 22, TextOverflow.Clip);

            var padding = 0.0;
            var strokeWidthOption = labelStyle.strokeWidth;
            if (strokeWidthOption != null)
            {
                padding = strokeWidthOption.Value;
            }

            // Copies are taken so that growing _size leaves _textSize at the measured text size.
            _textSize = measureResult.size.clone();
            _size = measureResult.size.clone();
            // The box grows by 16 times the stroke width in each direction, so a stroke width of 2
            // adds 32 to both width and height.
            _size.height += padding * 16;
            _size.width += padding * 16;

            _isDirty = false;

            render.restoreTransform();
        }

        public override void _draw(IRender render)
        {
            if (_text == "")
            {
                return;
            }

            // All drawing happens inside a group through the delegate, bracketed by its own
            // transform.
            render.drawGroup(null, null, null, delegate(IRender renderTemp) { DrawGroup(renderTemp); });
        }

        private void DrawGroup(IRender render)
        {
            render.beginTransform();
            var rect = _getRectangle();
            _StyleUtility._applyAllStyle(render, _getStyle());
            var location = _shapeLocation();


            var strokeWidth = _NativeExtension._toNonNullNumber(render.strokeWidth, 0);
            // The image is drawn at the rectangle corner without the shape-location offset, while
            // the box and text below are shifted by it.
            if (j != null)
            {
                var x = _NativeExtension._toNonNullNumber(j.width, 0) * i.get(0);
                var y = _NativeExtension._toNonNullNumber(j.height, 0) * i.get(1);
                render.drawImage(j, rect.left, rect.top, x, y);
            }


            // The box is narrowed by the stroke width so the stroke stays inside the padded size,
            // and the text starts one stroke width further in.
            render.drawRect(rect.left + location.get(0) + strokeWidth / 16,
                rect.top + location.get(1) + strokeWidth / 16, _size.width - strokeWidth, _size.height - strokeWidth);
            render.drawMultiLineString(_text,
                new _Rectangle(rect.left + location.get(0) + strokeWidth, rect.top + location.get(1) + strokeWidth, _textSize.width, _textSize.height), TextOverflow.Clip, HAlign.Left);

            render.restoreTransform();
        }
    }
}
