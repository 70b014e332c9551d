/*
 * Draws one data label for a radial bar point. A label shape, built from the content text and the
 * option's shape, does the sizing, bounds and drawing, while this view adds a layered style and an
 * optional connecting line. Callers fill linePoints with the line's vertices before drawing, and
 * the list starts empty. _drawView draws the line first, only when there is text and a
 * connecting-line style, then always draws the label shape. The style is built by layering text,
 * fill and line options from the chart-wide config down to the point's own options.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanEChartsDataLabelView : _BaseDataLabelView<IBarRadialCartesianPointView, IBelrovanRadialPlotSmartDataLabelOption>, IPointDataLabelView, IDataLabelView, IOverlapLabelView, ILabelView, IView, IQueryInterface, IViewModel, IModel, IEChartsDataLabelView
    {
        #region ctors

        /// <summary>
        /// Vertices of the connecting line in drawing order; their x and y values are split into
        /// two parallel lists when drawn.
        /// </summary>
        private System.Collections.Generic.List<IPoint> m_linePoints;
        private readonly _EChartsLabelShape _label;

        public System.Collections.Generic.List<IPoint> linePoints
        {
            get
            {
                return this.m_linePoints;
            }
            set
            {
                this.m_linePoints = value;
            }
        }

        public _BelrovanEChartsDataLabelView(IBarRadialCartesianPointView pointView, IDataLabelContent content, IBelrovanRadialPlotSmartDataLabelOption option) : base(pointView, content, option)
        {
            linePoints = new System.Collections.Generic.List<IPoint>();
            // option.shape is asserted non-null, so an option without a shape is not expected
            // here.
            this._label = _EChartsLabelShape._from(this, content.text, option.shape!);
        }

        #endregion

        #region Override Functions

        public IPointView _getPointView()
        {
            return _ownerView;
        }

        public IBarRadialCartesianPointView _radialBarPointView()
        {
            return _ownerView;
        }

        /// <summary>
        /// Refresh, size and rectangle all come from the label shape, so they reflect its text and
        /// shape option and leave out the connecting line.
        /// </summary>
        public void _refresh(IRender render)
        {
            this._label._refresh(render);
        }


        public ISize _getSize()
        {
            return this._label._getShapeSize();
        }

        public IRectangle _getRectangle()
        {
            return this._label._getRectangle();
        }

        protected override TextOverflow _textOverflow()
        {
            return TextOverflow.Hidden;
        }

        protected override HAlign? _textAlignment()
        {
            return null;
        }

        protected override IStyle _createStyle()
        {
            IStyle style = _StyleUtility._buildStyle();

            // Built-in defaults, set before any option so that the options applied below can
            // replace them.
            style.fontSize = ("12px");
            style.textFill = ("#333333");

            _OptionUtility._applyTextStyleOption(style, _ownerView._getPlotView()._getDefinition()._dvConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(style, _ownerView._getPlotView()._getDefinition()._plotAreaOption.textStyle);
            _OptionUtility._applyTextStyleOption(style, _ownerView._getPlotView()._getDefinition()._plotConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(style, _ownerView._getTextOption().textStyle);

            // Fill is reset to none before the fill options, so a label has no background unless
            // the config, plot area or text option style sets one; the plot config option is not
            // part of this chain.
            _StyleUtility._applyFill(style, _CssColor._none());

            _OptionUtility._applyFillStyleFromStyleOption(style, _ownerView._getPlotView()._getDefinition()._dvConfigOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(style, _ownerView._getPlotView()._getDefinition()._plotAreaOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(style, _ownerView._getTextOption().style);

            _StyleUtility._applyStyle(style, _ViewUtility._defaultBorderStyle());
            // Stroke starts as the point's color; the line styles from config, plot area and this
            // label option's own style are applied after it.
            _StyleUtility._applyStroke(style, _defaultStrokeColor());

            _OptionUtility._applyLineStyleFromStyleOption(style, _ownerView._getPlotView()._getDefinition()._dvConfigOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(style, _ownerView._getPlotView()._getDefinition()._plotAreaOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(style, __option.style);
            return style;
        }

        protected override IColor _defaultStrokeColor()
        {
            return _ownerView._getPointColor();
        }
        #endregion

        protected void _renderConnectingLine(IRender render, IRenderContext context)
        {
            // With no connecting-line style nothing is drawn, even if linePoints holds vertices.
            if (this.__option.connectingLineStyle == null)
                return;
            render.beginTransform();

            this._applyConnectingLineStyle(render);

            // An empty linePoints gives two empty coordinate lists.
            render.drawLines(
                this.linePoints.map(a => a.x), this.linePoints.map(a => a.y)
            );

            render.restoreTransform();
        }

        protected void _applyConnectingLineStyle(IRender render)
        {
            if (this.__option.connectingLineStyle != null)
            {
                IStyle style = _StyleUtility._buildStyle();
                {
                    var option = this.__option.connectingLineStyle;
                    _OptionUtility._applyLineStyleFromStyleOption(style, option);

                    // If the option leaves stroke unset, the line takes the point's color, the
                    // same default the label border uses.
                    if (style.stroke == null)
                    {
                        style.stroke = (this._defaultStrokeColor());
                    }

                    _StyleUtility._applyStyle(render, style);
                }
            }
        }

        #region override functions

        protected override void _drawView(IRender render, IRenderContext context)
        {
            // The line is drawn before the label so the label shape sits on top of it.
            if (this.__text != null)
            {
                this._renderConnectingLine(render, context);
            }
            this._label._draw(render);
        }

        #endregion
    }
}
