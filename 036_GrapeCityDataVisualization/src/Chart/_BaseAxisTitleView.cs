/*
 * Represents an axis title as a single lazily built text view that can be turned by an optional
 * angle in degrees, and measures, lays out, draws and hit-tests it in that rotated frame. Text
 * style, overflow and alignment come from four option layers: the axis title style, the axis text
 * style, the plot area text style and the chart configuration text style. _measure maps the
 * suggested size and the measured size through the rotated bounding box. _drawView rotates the
 * text around the stored text location, and _rectangle and _rotatedRectangle derive bounds from
 * the text view's laid-out rectangle. The text view and its style are cached on first use, while
 * the padding is set in the constructor.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _BaseAxisTitleView : _BaseView<IAxisView>, IAxisTitleView, IView, IQueryInterface, ILabelView, IHoverView, IViewModel, IModel, IAxisTitleModel, IShapeModel
    {
        /// <summary>
        /// Only stored and read back through the hover property; nothing else in this class reacts
        /// to it.
        /// </summary>
        private bool _hover = false;
        private IPaddingOption _textPadding;
        /// <summary>
        /// Created on the first _textView call; every measure, layout, draw and hit test works
        /// through this one instance.
        /// </summary>
        private ITextView _cachedTextView;
        /// <summary>
        /// A null angle is treated as 0 degrees by every caller in this class.
        /// </summary>
        private double? _textAngle;
        /// <summary>
        /// Rotation pivot used by _drawView; without it the text is drawn unrotated even if an
        /// angle is set.
        /// </summary>
        private IPoint _textLocation;
        IStyle _textStyle;
        /// <summary>
        /// Overwritten on every _measure call with the rotated size.
        /// </summary>
        protected IRectangleViewMetricsResult _cachedMetricsResultWithSuggestedSize = null;

        public _BaseAxisTitleView(IAxisView axisView)
            : base(axisView)
        {
            // Runs before any text view exists, because _textView reads _getTextPadding when it
            // first builds the view. Being virtual, a derived override runs before the derived
            // constructor body.
            _initTextPadding();
        }

        #region common

        //for _IHoverView start
        public bool hover { get => _isHover(); set => _updateHover(value); }

        //for _IHoverView end

        #endregion common

        protected virtual HAlign _hAlign()
        {
            return HAlign.center;
        }

        protected virtual VAlign _vAlign()
        {
            return VAlign.center;
        }

        IStyle _getTextStyle()
        {
            if (_textStyle == null)
            {
                // Starts from an empty style and applies the four option layers in this fixed
                // order; the result is cached, so the options are read only on the first call.
                IStyle s = _StyleUtility._buildStyle(null, null, null, null, null, null, null);

                _OptionUtility._applyTextStyleOption(s, _axisView()._getDefinition()._option.textStyle);
                _OptionUtility._applyTextStyleOption(s, _axisView()._getDefinition()._option.titleStyle);
                _OptionUtility._applyTextStyleOption(s, _axisView()._getCoordinateSystemView()._getDefinition()._plotAreaOption.textStyle);
                _OptionUtility._applyTextStyleOption(s, _axisView()._getCoordinateSystemView()._getDefinition()._dvConfigOption.textStyle);

                _textStyle = s;
            }

            return _textStyle;
        }

        TextOverflow _getTextOverflow()
        {
            // Takes the first non-null overflow, checking the title style first; if all four are
            // null, the virtual default applies, which is hidden here.
            var textOverflow = _axisView()._getDefinition()._option.titleStyle.overflow ??
                _axisView()._getDefinition()._option.textStyle.overflow ??
                _axisView()._getCoordinateSystemView()._getDefinition()._plotAreaOption.textStyle.overflow ??
                _axisView()._getCoordinateSystemView()._getDefinition()._dvConfigOption.textStyle.overflow;

            return _NativeExtension._toNonNullEnum(textOverflow, _getDefaultTextOverflow());
        }
        protected virtual TextOverflow _getDefaultTextOverflow()
        {
            return TextOverflow.hidden;
        }

        HAlign? _getTextAlignment()
        {
            // Same precedence chain as overflow, but with no default, so null can reach the text
            // view.
            HAlign? alignment = _axisView()._getDefinition()._option.titleStyle.alignment ??
                _axisView()._getDefinition()._option.textStyle.alignment ??
                _axisView()._getCoordinateSystemView()._getDefinition()._plotAreaOption.textStyle.alignment ??
                _axisView()._getCoordinateSystemView()._getDefinition()._dvConfigOption.textStyle.alignment;

            return alignment;
        }

        public ITextView _textView()
        {
            if (_cachedTextView == null)
            {
                // Built once, so overflow, padding, alignment and style are fixed at creation; the
                // angle is not part of it and is applied only at draw time.
                _cachedTextView = new _TextView(this, _axisView()._title(), _getTextOverflow(), _getTextPadding(), _hAlign(), _vAlign(), _getTextStyle(), null, _getTextAlignment(), null);
            }
            return _cachedTextView;
        }

        #region _IAxisTitleModel
        //for _IAxisTitleModel start

        //angle ---> degree
        public double? _getTextAngle()
        {
            return _textAngle;
        }

        //angle ---> degree
        public void _setTextAngle(double? value)
        {
            _textAngle = value;
        }

        public IPoint _getTextLocation()
        {
            return _textLocation;
        }
        public void _setTextLocation(IPoint value)
        {
            _textLocation = value;
        }

        //for _IAxisTitleModel end
        #endregion _IAxisTitleModel

        #region _IBaseAxisTitleView

        //for _IBaseAxisTitleView start

        public virtual IRectangle _rectangle()
        {
            var shape = _rotatedRectangle();

            // Axis-aligned bounding box of the four rotated corners; a 100 by 20 rectangle turned
            // 90 degrees about its center gives a 20 by 100 box.
            var x = Math.min(shape.leftTop.x, shape.rightTop.x, shape.rightBottom.x, shape.leftBottom.x);
            var y = Math.min(shape.leftTop.y, shape.rightTop.y, shape.rightBottom.y, shape.leftBottom.y);
            var right = Math.max(shape.leftTop.x, shape.rightTop.x, shape.rightBottom.x, shape.leftBottom.x);
            var bottom = Math.max(shape.leftTop.y, shape.rightTop.y, shape.rightBottom.y, shape.leftBottom.y);

            return new _Rectangle(x, y, right - x, bottom - y);
        }

        public _RectangleShape _rotatedRectangle()
        {
            var rect = _textView()._getRectangle();

            var angle = (this._getTextAngle() == null) ? 0 : this._getTextAngle().Value;

            // Centered on the text view's rectangle, keeping its unrotated width and height, with
            // the angle converted to radians.
            return new _RectangleShape(rect.center.x, rect.center.y, rect.width, rect.height, _Utility._degreeToRadian(angle));
        }

        protected IPaddingOption _getTextPadding()
        {
            return _textPadding;
        }

        protected void _setTextPadding(IPaddingOption value)
        {
            _textPadding = value;
        }

        protected virtual void _initTextPadding()
        {
            // Without a configured padding, left and right are 0 and top and bottom use the
            // definition's default title padding.
            if (_axisView()._getDefinition()._option.titleStyle.padding == null)
            {
                _setTextPadding(new _PaddingOption()
                {
                    left = new _ValueOption() { type = ValueOptionType.value, value = 0 },
                    right = new _ValueOption() { type = ValueOptionType.value, value = 0 },
                    top = new _ValueOption() { type = ValueOptionType.value, value = _axisView()._getDefinition()._getDefaultTitlePadding() },
                    bottom = new _ValueOption() { type = ValueOptionType.value, value = _axisView()._getDefinition()._getDefaultTitlePadding() }
                });
            }
            else
            {
                _setTextPadding(_axisView()._getDefinition()._option.titleStyle.padding);
            }
        }
        //for _IBaseAxisTitleView end

        protected IAxisView _axisView()
        {
            return _ownerView;
        }

        #endregion _IBaseAxisTitleView

        #region _IAxisTitleView

        //for _IAxisTitleView start

        private ISize _buildRotatedSize(ISize size, double? angleInDegrees)
        {
            // Both null and 0 return the same size instance unchanged.
            if (angleInDegrees == null || angleInDegrees == 0)
            {
                return size;
            }

            var angleInRadians = _Utility._degreeToRadian(angleInDegrees.Value);
            // sizeWidth holds the rotated height and is passed as the second argument. For 100 by
            // 20 at 30 degrees: width 100·0.866 + 20·0.5 = 96.6 and height 100·0.5 + 20·0.866 =
            // 67.3. At 90 degrees the two simply swap.
            var sizeWidth = size.width * Math.abs(Math.sin(angleInRadians)) + size.height * Math.abs(Math.cos(angleInRadians));
            return new _Size(size.width * Math.abs(Math.cos(angleInRadians)) + size.height * Math.abs(Math.sin(angleInRadians)), sizeWidth);
        }

        public override bool _isVisible()
        {
            // A None axis position hides the title regardless of the base visibility.
            if (_ownerView.position == AxisPosition.None)
                return false;

            return base._isVisible();
        }

        public IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            var angle = _getTextAngle();

            // Maps the available space into the text's own direction; at 90 degrees a tall, narrow
            // slot becomes a wide, short one. A null suggested size is passed on as null.
            if (suggestedSize != null)
            {
                suggestedSize = _buildRotatedSize(suggestedSize, angle);
            }

            var textViewSize = _textView()._measure(render, suggestedSize)._size;
            // Maps the measured text size back to the bounding box it occupies once rotated.
            textViewSize = _buildRotatedSize(textViewSize, angle);
            _cachedMetricsResultWithSuggestedSize = new _RectangleViewMetricsResult(textViewSize);
            return _cachedMetricsResultWithSuggestedSize;
        }

        public virtual void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The rectangle given here becomes the text view's rectangle, from which
            // _rotatedRectangle and _rectangle later compute bounds.
            _textView()._layout(render, rectangle, context);
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            var angle = _getTextAngle();
            var location = _getTextLocation();
            // Rotates only when there is a nonzero angle and a pivot; otherwise the transform is
            // cleared so an earlier rotation does not linger.
            if (angle != null && angle != 0 && location != null)
            {
                var m = _MatrixUtility._buildRotateMatrix(_Utility._degreeToRadian(angle.Value), location);
                _textView()._transform = m;
            }
            else
            {
                _textView()._transform = null;
            }

            _textView()._render(render, context);
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Answers only for its own z level, so other levels fall through to other views.
            if (_zLevel != currentZLevel)
            {
                return null;
            }

            if (this._rotatedRectangle() != null)
            {
                // Tests against the turned shape, so corners of the axis-aligned box outside the
                // rotated text do not count as hits.
                var shape1 = _ShapeUtil._shapeContainsPoint(this._rotatedRectangle(), point);
                if (shape1)
                {
                    var r = new HitTestResult(point, this, this, ElementType.axisTitle, null);

                    if (prediction != null)
                    {
                        // A hit rejected by the predicate returns null and does not fall back to
                        // the base hit test.
                        if (prediction.predicate(r))
                        {
                            return r;
                        }
                        return null;
                    }

                    return r;
                }
            }

            return base._hitTest(point, currentZLevel, prediction);
        }

        public void _translate(double dx, double dy)
        {
            // Adds the offsets to the left and top of the rectangle returned by the text view;
            // width and height stay the same.
            var r = _textView()._getRectangle();
            r.left = r.left + dx;
            r.top = r.top + dy;
        }

        //for _IAxisTitleView end

        #endregion _IAxisTitleView

        #region _IShapeModel
        //for _IShapeModel start

        public IShape _shape()
        {
            return _rotatedRectangle();
        }

        //for _IShapeModel end
        #endregion _IShapeModel

        #region _IHoverView
        //for _IHoverView start

        public bool _isHover()
        {
            return _hover;
        }

        public void _updateHover(bool value)
        {
            // Only the flag changes; no redraw or other action is started here.
            if (_hover != value)
            {
                _hover = value;
            }
        }

        //for _IHoverView end
        #endregion _IHoverView

        #region _IModel
        //for _IModel start

        public ElementType type => ElementType.axisTitle;

        public IViewModel parent => _axisView();

        /// <summary>
        /// Builds a new one-element list on each access.
        /// </summary>
        public List<IShape> shapes => new List<IShape>() { _shape() };

        public override IQueryInterface queryInterface(string name)
        {
            // Answers for the two interface names with this object and defers any other name to
            // the base class.
            if (name == _primaryInterfaceName || name == _secondaryInterfaceName)
            {
                return this;
            }
            return base.queryInterface(name);
        }

        //for _IModel end
        #endregion _IModel
    }
}
