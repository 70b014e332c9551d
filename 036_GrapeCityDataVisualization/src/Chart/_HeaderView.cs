/*
 * Draws a chart header as a bordered rectangle whose content is one text view showing the option's
 * title. Style, overflow and alignment come from the header option first and the chart-wide config
 * option second. The text view and its text style are each built once and cached, so option
 * changes after first use are not picked up. _measure sizes the box from the width, height and
 * maxHeight options. Rendering clips to the header's own rectangle and records the text's
 * rectangle in the context's _headerLabels, and hit testing reports the header when the point
 * falls on that text.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HeaderView : _BorderedRectangleView<IDvView>, IHeaderView, IViewModel
    {
        private ITextView _cachedTextView;
        private IStyle _textStyle;
        protected readonly IHeaderOption _option;
        public _HeaderView(IDvView ownerView, IHeaderOption option)
            : base(ownerView)
        {
            _option = option;
        }

        protected IConfigOption _getDvConfigOption()
        {
            return _ownerView._getDefinition()._dvConfigOption;
        }

        public IShape _shape()
        {
            return new _RectangleShape(_getRectangle().center.x, _getRectangle().center.y, _getRectangle().width, _getRectangle().height, 0);
        }

        private string _getText()
        {
            return _option.title;
        }

        protected override string _getClassName()
        {
            return _headerClasses._header;
        }

        /// <summary>
        /// The header option's overflow wins, then the config option's; if neither sets it, the
        /// result is visible.
        /// </summary>
        public TextOverflow _textOverflow()
        {
            TextOverflow? textOverflow = _option.textStyle.overflow;
            if (!textOverflow.HasValue)
            {
                textOverflow = _getDvConfigOption().textStyle.overflow;
            }
            return textOverflow._toNonNullEnum<TextOverflow>(TextOverflow.visible);
        }

        /// <summary>
        /// Same precedence as _textOverflow, but the result stays null when neither option sets an
        /// alignment.
        /// </summary>
        private HAlign? _getTextAlign()
        {
            HAlign? align = _option.textStyle.alignment;
            if (!align.HasValue)
            {
                align = _getDvConfigOption().textStyle.alignment;
            }
            return align;
        }

        /// <summary>
        /// Starts from an empty style, applies the config text style and then the header's, so any
        /// property the header sets overrides the config value.
        /// </summary>
        private IStyle _getTextStyle()
        {
            if (_textStyle == null)
            {
                double? fontSize = null;
                double? fontSize2 = null;
                double? fontSize3 = null;
                bool? isBold = null;
                IStyle textStyle = _StyleUtility._buildStyle(fontSize, null, fontSize2, null, fontSize3, null, isBold);
                _OptionUtility._applyTextStyleOption(textStyle, _getDvConfigOption().textStyle);
                _OptionUtility._applyTextStyleOption(textStyle, _option.textStyle);
                _textStyle = textStyle;
            }
            return _textStyle;
        }

        /// <summary>
        /// Title, overflow, padding, alignment and style are captured when the view is first
        /// created.
        /// </summary>
        protected ITextView _textView()
        {
            if (_cachedTextView == null)
            {
                _cachedTextView = new _TextView(this, _getText(), _textOverflow(), _option.padding, _option.hAlign, _option.vAlign, _getTextStyle(), null, _getTextAlign(), null);
            }
            return _cachedTextView;
        }

        /// <summary>
        /// The config style is applied before the header style so the header's line settings take
        /// precedence; the fill below uses the same order.
        /// </summary>
        protected override void _applyBorderStyle(IRender render)
        {
            base._applyBorderStyle(render);
            _OptionUtility._applyLineStyleFromStyleOption(render, _getDvConfigOption().style);
            _OptionUtility._applyLineStyleFromStyleOption(render, _option.style);
        }

        protected override void _applyBackgroundStyle(IRender render)
        {
            base._applyBackgroundStyle(render);
            _OptionUtility._applyFillStyleFromStyleOption(render, _getDvConfigOption().style);
            _OptionUtility._applyFillStyleFromStyleOption(render, _option.style);
        }

        /// <summary>
        /// Width starts at the suggested width and is replaced by the value when the width option
        /// is a number. A percentage whose value marks equal-parent sets width to MaxValue so the
        /// base measure decides it, and that measured width is kept.
        /// </summary>
        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            double width = suggestedSize.width;
            bool isEqualParent = false;
            double maxHeight = double.MaxValue;
            IValueOption height = _option.height;
            IValueOption maxHeightOption = _option.maxHeight;
            if (_option.width != null)
            {
                if (_option.width.type == ValueOptionType.Percentage)
                {
                    if (_NativeExtension._equalWithEnum<HeaderFooterWidthOptionType>(_option.width.value, HeaderFooterWidthOptionType._equalParent))
                    {
                        width = double.MaxValue;
                        isEqualParent = true;
                    }
                }
                else if (_option.width.type == ValueOptionType.Number)
                {
                    width = (double)_option.width.value;
                }
                else if (_option.width.type == ValueOptionType.Percentage)
                {
                    width = (double)_option.width.value * suggestedSize.width;
                }
            }

            double height2 = suggestedSize.height;
            bool isNoSetOption = true;

            // The height option is used only when no maxHeight is set. A percentage value is a
            // fraction, so 0.1 of a suggested height of 400 gives 40.
            if (maxHeightOption == null && height != null)
            {
                if (height.type == ValueOptionType.Percentage)
                {
                    height2 = (double)height.value * suggestedSize.height;
                    isNoSetOption = false;
                }
                else if (height.type == ValueOptionType.Number)
                {
                    height2 = (double)height.value;
                    isNoSetOption = false;
                }
            }
            else if (maxHeightOption != null)
            {
                // With maxHeight present, the height option is ignored and the value becomes both
                // the suggested height and the cap; for example, 0.2 of 500 gives 100.
                if (maxHeightOption.type == ValueOptionType.Percentage)
                {
                    height2 = maxHeight = (double)maxHeightOption.value * suggestedSize.height;
                }
                else if (maxHeightOption.type == ValueOptionType.Number)
                {
                    height2 = maxHeight = (double)maxHeightOption.value;
                }
            }

            IRectangleViewMetricsResult size = base._measure(render, new _Size(width, height2));
            // Unless equal-parent is set, the header reports exactly the requested width, whatever
            // its content measured.
            if (!isEqualParent)
            {
                size._size.width = width;
            }

            // A measured height above the cap is clipped: with a cap of 100, 130 becomes 100 while
            // 80 stays 80. When an explicit height was given, the cap stays MaxValue, so the
            // height is forced to it, for example 40 even if the text needs 30 or 50.
            if (size._size.height > maxHeight)
            {
                size._size.height = maxHeight;
            }
            else if (!isNoSetOption)
            {
                size._size.height = height2;
            }
            return size;
        }

        protected override IRectangleViewMetricsResult _measureInnerContent(IRender render, ISize suggestedSize)
        {
            return _textView()._measure(render, suggestedSize);
        }

        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            _textView()._layout(render, rectangle, context);
        }

        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // A clone is used so building the clip does not touch the view's own rectangle; text
            // outside the header's box is clipped.
            IRectangle localRectnagle = _getRectangle().clone();
            IRegion clip = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(localRectnagle.left, localRectnagle.top, localRectnagle.width, localRectnagle.height);
            render.drawGroup(null, clip, null, (IRender anonymousArg0) =>
            {
                _textView()._render(anonymousArg0, context);
                // The text rectangle is recorded only after it has been rendered, adding one entry
                // to the context's list per header render.
                List<IRectangle> list = context._headerLabels;
                list.push(new[] { _textView()._getRectangle() });
            });
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Views on other z-levels never match.
            if (_zLevel != currentZLevel)
            {
                return null;
            }

            if (_textView()._getRectangle() != null)
            {
                if (_textView()._getRectangle().contains(point))
                {
                    HitTestResult result = new HitTestResult(point, this, this, ElementType.headerFooter, null);
                    // When a prediction rejects the hit, null is returned without falling back to
                    // the base test.
                    if (prediction != null)
                    {
                        if (prediction == null || !prediction.predicate(result))
                        {
                            return null;
                        }
                    }
                    return result;
                }
            }

            // Points outside the text, or a text view with no rectangle yet, go to the
            // bordered-rectangle hit test.
            return base._hitTest(point, currentZLevel, prediction);
        }

        #region IHeaderView
        public string title
        {
            get
            {
                return _getText();
            }
        }
        #endregion

        #region IHeaderFooterModel
        /// <summary>
        /// A new one-element list is built on each read from the current rectangle.
        /// </summary>
        public List<IShape> shapes
        {
            get
            {
                return new List<IShape> { _shape() };
            }
        }
        #endregion

        #region IShapeModel
        public ElementType type
        {
            get { return ElementType.headerFooter; }
        }
        #endregion

        #region IViewModel
        public IViewModel parent
        {
            get { return _ownerView; }
        }
        #endregion

        #region IQueryInterface
        public override IQueryInterface queryInterface(string name)
        {
            // Both names resolve to this header; other names go to the base lookup.
            if ((name == "header") || (name == "text")) { return this; }
            return base.queryInterface(name);
        }
        #endregion

    }
}
