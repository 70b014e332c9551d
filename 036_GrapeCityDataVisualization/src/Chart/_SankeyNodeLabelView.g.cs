using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _SankeyNodeLabelView<TNodeView> : _BaseView<TNodeView>, ISankeyNodeLabelView where TNodeView : ISankeyNodeView
    {
        private IPoint _textLocation;
        private double? _textAngle;
        private ITextView _textView;
        private bool _overlap;

        protected readonly IPlotConfigTextOption _textOption;

        public _SankeyNodeLabelView(
            TNodeView nodeView,
            string text,
            IPlotConfigTextOption option)
            : base(nodeView)
        {
            _text = text;
            _textOption = option;
            _textView = null;
            _textLocation = null;
            _textAngle = null;
        }

        private string __text;
        public string _text
        {
            get
            {
                return __text;
            }
            private set
            {
                __text = value;
            }
        }

        public abstract void _layout(IRender render, IRenderContext context);

        /// <summary>
        /// judge whether the label is overlap.
        /// </summary>
        public bool _getOverlap()
        {
            return _overlap;
        }

        /// <summary>
        /// set whether the label is overlap.
        /// </summary>
        public void _setOverlap(bool value)
        {
            _overlap = value;
        }

        public void _translate(double dx, double dy)
        {
            var rectangle = _getTextView()._getRectangle();
            rectangle.left += dx;
            rectangle.top += dy;
        }

        public IShape _shape()
        {
            var rect = _getTextView()._getRectangle();
            var x = rect.center.x;
            var y = rect.center.y;
            var width = rect.width;
            var height = rect.height;
            var angle = _getTextAngle() == null ? 0 : _getTextAngle().Value;

            return new _RectangleShape(x, y, width, height, angle);
        }

        protected ITextView _getTextView()
        {
            if (_textView == null)
            {
                _textView = new _TextView(
                    this,
                    _text,
                    _buildTextOverflow(_getNodeView(), _textOption),
                    _buildTextPadding(),
                    _buildHorizationalAlign(),
                    _buildVerticalAlign(),
                    _buildTextStyle(_getNodeView(), _textOption),
                    null,
                    _buildTextAlignment(_getNodeView(), _textOption),
                    null
                );
            }

            return _textView;
        }

        protected abstract TNodeView _getNodeView();

        private IStyle _buildTextStyle(TNodeView nodeView, IPlotConfigTextOption label)
        {
            var textStyle = _StyleUtility._buildStyle(null, null);

            var plotView = nodeView._getSankeyPlotView();

            _OptionUtility._applyTextStyleOption(textStyle, plotView._getDefinition()._dvConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(textStyle, plotView._getDefinition()._plotAreaOption.textStyle);
            _OptionUtility._applyTextStyleOption(textStyle, plotView._getDefinition()._plotConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(textStyle, label.textStyle);

            _StyleUtility._applyFill(textStyle, _CssColor._none());
            _OptionUtility._applyFillStyleFromStyleOption(textStyle, plotView._getDefinition()._dvConfigOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(textStyle, plotView._getDefinition()._plotAreaOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(textStyle, label.style);

            _StyleUtility._applyStyle(textStyle, _ViewUtility._defaultBorderStyle());
            _StyleUtility._applyStroke(textStyle, _defaultStrokeColor(nodeView));
            _OptionUtility._applyLineStyleFromStyleOption(textStyle, plotView._getDefinition()._dvConfigOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(textStyle, plotView._getDefinition()._plotAreaOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(textStyle, label.style);

            return textStyle;
        }

        protected IColor _defaultStrokeColor(TNodeView nodeView)
        {
            return nodeView._paletteColor;
        }

        /// <summary>
        /// Gets measurement result of label.
        /// </summary>
        protected IRectangleViewMetricsResult _measureLabelSize(IRender render, ISize suggestedSize)
        {
            return _getTextView()._measure(render, suggestedSize);
        }

        private TextOverflow _buildTextOverflow(TNodeView nodeView, IPlotConfigTextOption label)
        {
            var plotView = nodeView._getSankeyPlotView();

            var textOverflow = label.textStyle.overflow;
            if (textOverflow == null)
            {
                textOverflow = plotView._getDefinition()._plotConfigOption.textStyle.overflow;
            }

            if (textOverflow == null)
            {
                textOverflow = plotView._getDefinition()._plotAreaOption.textStyle.overflow;
            }

            if (textOverflow == null)
            {
                textOverflow = plotView._getDefinition()._dvConfigOption.textStyle.overflow;
            }

            return textOverflow._toNonNullEnum(TextOverflow.Visible);
        }

        private IPaddingOption _buildTextPadding()
        {
            var paddingNumber = 16d;//plot config label padding is 16d.
            return _PaddingUtility._buildPadding(paddingNumber, paddingNumber, paddingNumber, paddingNumber);
        }

        private HAlign _buildHorizationalAlign()
        {
            return HAlign.Middle;
        }

        private VAlign _buildVerticalAlign()
        {
            return VAlign.Middle;
        }

        private HAlign? _buildTextAlignment(TNodeView nodeView, IPlotConfigTextOption label)
        {
            var plotView = nodeView._getSankeyPlotView();

            var hAlign = label.textStyle.alignment;
            if (hAlign == null)
            {
                hAlign = plotView._getDefinition()._plotConfigOption.textStyle.alignment;
            }

            if (hAlign == null)
            {
                hAlign = plotView._getDefinition()._plotAreaOption.textStyle.alignment;
            }

            if (hAlign == null)
            {
                hAlign = plotView._getDefinition()._dvConfigOption.textStyle.alignment;
            }

            return hAlign;
        }

        protected double _getMaxWidth(IPlotConfigTextOption textOption)
        {
            var maxWidth = textOption.maxWidth;
            if (maxWidth == null)
            {
                return 38d;
            }

            return maxWidth.Value;
        }

        protected TextPosition _getTextPosition(IPlotConfigTextOption textOption)
        {
            TextPosition? textPosition = null;
            if (textOption != null)
            {
                if (textOption.position != TextPosition.Middle)
                {
                    textPosition = textOption.position;
                }
                else
                {
                    textPosition = TextPosition.MiddleInside;
                }
            }

            return textPosition._toNonNullEnum(TextPosition.MiddleInside);
        }

        protected Position _getPosition(Placement placement)
        {
            var position = Position.Left;

            switch (placement)
            {
                case Placement.Auto:
                case Placement.Top:
                    position = Position.Top;
                    break;
                case Placement.Left:
                    position = Position.Left;
                    break;
                case Placement.Right:
                    position = Position.Right;
                    break;
                case Placement.Bottom:
                    position = Position.Bottom;
                    break;
            }

            return position;
        }

        protected IPoint _getTextLocation()
        {
            return _textLocation;
        }

        protected void _setTextLocation(IPoint value)
        {
            _textLocation = value;
        }

        protected double? _getTextAngle()
        {
            return _textAngle;
        }

        protected void _setTextAngle(double? value)
        {
            _textAngle = value;
        }

        protected double? _getTextAngleFromOption(IPlotConfigTextOption textOption)
        {
            if (textOption != null && textOption.angle != null)
            {
                return _Utility._degreeToRadian(textOption.angle.Value);
            }

            return null;
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            IMatrix transform = null;
            var location = _getTextLocation();
            var angle = _getTextAngle();

            if (location != null && angle != null)
            {
                if (angle.Value != 0)
                {
                    transform = _MatrixUtility._buildRotateMatrix(_getTextAngle().Value, _getTextLocation());
                }
            }

            _getTextView()._transform = transform;
            _getTextView()._render(render, context);
        }
    }
}
