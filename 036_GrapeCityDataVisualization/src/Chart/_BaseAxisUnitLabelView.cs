/*
 * Draws an axis unit label as a bordered text box, with text, style, overflow and alignment taken
 * from the unit label option and then, where unset, from the axis, plot area and top-level config
 * options. Measuring converts both the offered size and the measured text size into the bounding
 * box of the rotated text, using the option's label angle shifted by -90 degrees on vertical axes.
 * Layout then puts the text centre at the top-left (vertical axis) or top-right (otherwise) of its
 * rectangle and stores that point and the angle. Rendering turns the stored point and angle into a
 * rotation matrix, and hit testing uses the same rotated rectangle. The style and text view are
 * built on first use and cached, so later option changes do not reach them.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _BaseAxisUnitLabelView : _BorderedRectangleView<IAxisView>, IAxisUnitLabelView, ILabelView, IViewModel
    {
        public ElementType type => ElementType._labelView;

        public IViewModel parent => _axisView();

        private readonly IUnitLabelOption _unitLabelOption;
        private ITextView _textItem;
        private double? _angle;
        private IPoint _location;
        private IStyle _style;

        public _BaseAxisUnitLabelView(IAxisView axisView, IUnitLabelOption option) : base(axisView)
        {
            _unitLabelOption = option;
            // A null or empty text hides the label from construction on; nothing in this class
            // sets it visible again.
            if ((option.text == null) || (option.text == ""))
            {
                _visible = false;
            }
        }


        public IUnitLabelOption _getOption()
        {
            return _unitLabelOption;
        }

        protected override IPaddingOption _paddings()
        {
            return _getOption().textStyle.padding;
        }

        protected HAlign _hAlign()
        {
            return HAlign.left_inside;
        }
        protected VAlign _vAlign()
        {
            return VAlign.up_inside;
        }

        /// <summary>
        /// Built once and cached. Text style options are applied from the broadest (config) to the
        /// narrowest (unit label option), so the unit label's settings are applied last. Default
        /// border style goes in before any style option, so style options are applied after it.
        /// </summary>
        private IStyle _buildStyle()
        {
            if (_style == null)
            {
                IStyle style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                IAxisDefinition axisOption = _axisView()._getDefinition();
                ICoordinateSystemDefinition coordinate = _axisView()._getCoordinateSystemView()._getDefinition();
                _OptionUtility._applyTextStyleOption(style, coordinate._dvConfigOption.textStyle);
                _OptionUtility._applyTextStyleOption(style, coordinate._plotAreaOption.textStyle);
                _OptionUtility._applyTextStyleOption(style, axisOption._option.textStyle);
                _OptionUtility._applyTextStyleOption(style, _getOption().textStyle);
                _StyleUtility._applyStyle(style, _ViewUtility._defaultBorderStyle());
                _OptionUtility._applyStyleOption(style, coordinate._dvConfigOption.style);
                _OptionUtility._applyStyleOption(style, coordinate._plotAreaOption.style);
                _OptionUtility._applyStyleOption(style, axisOption._option.style);
                _OptionUtility._applyStyleOption(style, _getOption().style);
                _style = style;
            }
            return _style;
        }

        /// <summary>
        /// Falls back from the unit label to the axis, plot area and config text styles in turn; if
        /// all four are null, ellipsis is used.
        /// </summary>
        private TextOverflow _getOverflow()
        {
            var result = this._getOption().textStyle.overflow;
            if (result == null)
            {
                result = this._axisView()._getDefinition()._option.textStyle.overflow;
            }
            if(result == null)
            {
                result = this._axisView()._getCoordinateSystemView()._getDefinition()._plotAreaOption.textStyle.overflow;
            }
            if (result == null)
            {
                result = this._axisView()._getCoordinateSystemView()._getDefinition()._dvConfigOption.textStyle.overflow;
            }
            return _NativeExtension._toNonNullEnum(result, TextOverflow.ellipsis);
        }
        /// <summary>
        /// Same fallback chain as the overflow, but with no default, so the result may stay null.
        /// </summary>
        private HAlign? _getAlignment()
        {
            var result = this._getOption().textStyle.alignment;
            if (result == null)
            {
                result = this._axisView()._getDefinition()._option.textStyle.alignment;
            }
            if (result == null)
            {
                result = this._axisView()._getCoordinateSystemView()._getDefinition()._plotAreaOption.textStyle.alignment;                
            }
            if (result == null)
            {
                result = this._axisView()._getCoordinateSystemView()._getDefinition()._dvConfigOption.textStyle.alignment;
            }
            return result;
        }
        public ITextView _textView()
        {
            if(_textItem == null)
            {
                _textItem = new _TextView
                    (this,
                    _unitLabelOption.text,
                    this._getOverflow(),
                    null,
                    this._hAlign(),
                    this._vAlign(),
                    this._buildStyle(),
                    null,
                    this._getAlignment(),
                    null);
            }
            return _textItem;
        }
        public double? _getTextAngle()
        {
            return _angle;
        }

        public void _setTextAngle(double? value)
        {
            _angle = value;
        }

        public IPoint _getTextLocation()
        {
            return _location;
        }

        public void _setTextLocation(IPoint value)
        {
            _location = value;
        }
        protected override string _getClassName()
        {
            return null;
        }

        protected IAxisView _axisView()
        {
            return _ownerView;
        }
        /// <summary>
        /// Vertical axes subtract 90 degrees: labelAngle 30 gives -60 and no labelAngle gives -90;
        /// on other axes 30 stays 30 and none gives 0.
        /// </summary>
        private double _getLabelAngle()
        {
            var labelAngle = _getOption().labelAngle;
            if ((int)_axisView()._getDefinition()._orientation == (int)global::GrapeCity.DataVisualization.Chart.Orientation.Vertical)
                return labelAngle.HasValue ? labelAngle.Value - 90 : -90;
            return labelAngle.HasValue ? labelAngle.Value : 0;
        }

        /// <summary>
        /// Returns the axis-aligned box around the rectangle rotated by rotateAngle degrees. A
        /// 40x10 rectangle at 90 degrees gives width 40*0+10*1 = 10 and height 40*1+10*0 = 40. An
        /// angle of 0 returns the given object itself.
        /// </summary>
        private ISize _boundingRectSize(ISize rectSize, double rotateAngle)
        {
            if (rotateAngle == 0)
                return rectSize;
            var radian = _Utility._degreeToRadian(rotateAngle);
            double wh = rectSize.width * Math.abs(Math.sin(radian)) + rectSize.height * Math.abs(Math.cos(radian));
            return new _Size(rectSize.width * Math.abs(Math.cos(radian)) + rectSize.height * Math.abs(Math.sin(radian)), wh);
        }

        protected override IRectangleViewMetricsResult _measureInnerContent(IRender render, ISize suggestedSize)
        {
            // The offered size is run through the same bounding-box transform before the text
            // measures against it. The measured text size is transformed again, so with the
            // default -90 on a vertical axis a 40x10 text reports 10x40.
            double angle = _getLabelAngle();
            if (suggestedSize != null)
            {
                suggestedSize = _boundingRectSize(suggestedSize, angle);
            }
            ISize measureSize = _textView()._measure(render, suggestedSize)._size;               
            measureSize = _boundingRectSize(measureSize, angle);
            return new _RectangleViewMetricsResult(measureSize);
        }

        /// <summary>
        /// Any of three cases hides the label and skips layout: an empty rectangle, an axis
        /// positioned at none, or axis labels set to none.
        /// </summary>
        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            if (rectangle.height <= 0 || rectangle.width <= 0)
            {
                this._visible = false;
                return;
            }
            if (_axisView().position == AxisPosition.none)
            {
                this._visible = false;
                return;
            }
            if (this._axisView()._getDefinition()._option.labels == AxisPosition.none)
            {
                this._visible = false;
                return;
            }
            bool isVerticalText = this._axisView()._getDefinition()._orientation == global::GrapeCity.DataVisualization.Chart.Orientation.Vertical;
            
            // Reads back the text view's measure info instead of measuring again.
            ISize contentSize = this._textView()._getMeasureInfo()._size;

            ISize contentBoundingRectSize = contentSize.clone();
            // This bounding box uses only the option's labelAngle, without the vertical -90
            // offset. So on a vertical axis the width and height are swapped below.
            if (_getOption().labelAngle != null)
            {
                var angleRadian = (double)_getOption().labelAngle * Math.PI / 180.0;
                var wh = contentSize.width * Math.abs(Math.sin(angleRadian)) + contentSize.height * Math.abs(Math.cos(angleRadian));
                contentBoundingRectSize = new _Size(contentSize.width * Math.abs(Math.cos(angleRadian)) + contentSize.height * Math.abs(Math.sin(angleRadian)), wh);
            }
            if (isVerticalText)
            {
                // Vertical axis, no labelAngle, 40x10 text: the box stays 40x10, so the centre
                // lands at left+5, top+20. That is the middle of the 10x40 area the text covers
                // once turned by -90.
                double left = rectangle.left + contentBoundingRectSize.height * 0.5;
                double top = rectangle.top + contentBoundingRectSize.width * 0.5;

                this._setTextAngle(_getLabelAngle());
                this._setTextLocation(new _Point(left, top));
                // The text view gets its unrotated box centred on the stored location; the
                // rotation is only applied when rendering.
                this._textView()._layout(render, new _Rectangle(left - contentSize.width * 0.5, top - contentSize.height * 0.5, contentSize.width, contentSize.height), context);
                return;
            }
            else
            {
                // Right-aligned at the top. With a 40x10 text, right 200 and top 0, the centre is
                // (180, 5) and the text box starts at (160, 0).
                double left = rectangle.right - contentBoundingRectSize.width * 0.5;
                double top = rectangle.top + contentBoundingRectSize.height * 0.5;
                this._setTextAngle(_getLabelAngle());
                this._setTextLocation(new _Point(left, top));
                this._textView()._layout(render, new _Rectangle(left - contentSize.width * 0.5, top - contentSize.height * 0.5, contentSize.width, contentSize.height), context);
                return;
            }                 
        }

        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            double? angle = _getTextAngle();
            IPoint location = _getTextLocation();
            // With no angle, an angle of 0 or no location, the transform is cleared, so a rotation
            // from an earlier render does not carry over.
            if (angle == null || angle == 0 || location == null)
            {
                this._textView()._transform = null;
            }
            else
            {
                // Rotates about the centre point stored by layout, with the stored degrees
                // converted to radians.
                IMatrix matrix = _MatrixUtility._buildRotateMatrix(_Utility._degreeToRadian((double)angle), location);
                this._textView()._transform = matrix;
            }
            this._textView()._render(render, context);
        }


        public void _translate(double dx, double dy)
        {
            // Shifts the text view's rectangle by dx and dy; the stored rotation centre is not
            // changed here.
            var rect = this._textView()._getRectangle();
            rect.left += dx;
            rect.top += dy;
        }

        public IShape _shape()
        {
            return this._getRotatedRectangle();
        }
        public _RectangleShape _getRotatedRectangle()
        {
            var rectangle = _textView()._getRectangle();
            var centerX = rectangle.center.x;
            var centerY = rectangle.center.y;
            var width = rectangle.width;
            var height = rectangle.height;

            // A null stored angle counts as no rotation; otherwise degrees are converted to
            // radians for the shape.
            var rotAngle = this._getTextAngle() == null ? 0 : _Utility._degreeToRadian(this._getTextAngle().Value);

            return new _RectangleShape(centerX, centerY, width, height, rotAngle);
        }
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Only answers at its own z level; other levels return null without consulting the
            // base class.
            if (_zLevel != currentZLevel)
                return null;

            var shape = this._getRotatedRectangle();
            // When the point is inside the rotated text rectangle, the result names this label
            // unless a given prediction rejects it. A rejection returns null rather than falling
            // back to the base hit test, which is only used when the point is outside.
            if (shape != null && _ShapeUtil._shapeContainsPoint(shape, point))
            {
                HitTestResult testResult = new HitTestResult(point, this, this, ElementType._labelView, null);
                if (prediction == null || (prediction?.predicate(testResult) ?? false))
                {
                    return testResult;
                }
                return null;
            }
            return base._hitTest(point, currentZLevel, prediction);
        }
    }
}
