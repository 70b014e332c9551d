namespace GrapeCity.DataVisualization.Chart
{
#if Defs
    //LightnessLegendAxisView
    public class _LightnessLegendAxisView : _BaseLegendAxisView
    {
        //LightnessLegendAxisView::字段
        private readonly double _minLightness;
        private readonly double _maxLightness;
        private double _lineWidth;
        private double _colorLength;
        private IRectangle _colorRect;

        //LightnessLegendAxisView::构造函数
        public _LightnessLegendAxisView(ILegendView ownerView, double minLightness, double maxLightness) : base(ownerView)
        {
            this._minLightness = minLightness;
            this._maxLightness = maxLightness;
        }

        //LightnessLegendAxisView::私有函数
        private IColor _buildFillColor(IColor @base)
        {
            if (@base is ICssColor)
                return _ColorUtility._buildLinearGradientColorByLightnessRange(@base as ICssColor, _minLightness, _maxLightness, _getLegendView()._orientation());
            return @base;
        }

        //LightnessLegendAxisView::实现基类的方法
        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            render.beginTransform();
            double height = render.measureSingleLineString(Constants.MaxText).height;
            _StyleUtility._applyAllStyle(render, _getTextStyle());
            Orientation orientation = _getLegendView()._orientation();
            this._lineWidth = height * Constants.LegendLineWidthRatio;
            this._colorLength = height * Constants.LegendColorHeightRatio;
            if (orientation == Orientation.Vertical)
            {
                render.restoreTransform();
                return new _RectangleViewMetricsResult(new _Size(this._lineWidth, this._colorLength));
            }
            else
            {
                render.restoreTransform();
                return new _RectangleViewMetricsResult(new _Size(this._colorLength, this._lineWidth));
            }
        }

        //LightnessLegendAxisView::实现基类的方法
        public override void _layout(IRectangle rectangle)
        {
            IPoint center = rectangle.center;
            if (_getLegendView()._orientation() == Orientation.Vertical)
            {
                this._colorRect = new _Rectangle(center.x - this._lineWidth / Constants.TwoNumberTimes, center.y - this._colorLength / Constants.TwoNumberTimes, this._lineWidth, this._colorLength);
            }
            else
            {
                this._colorRect = new _Rectangle(center.x - this._colorLength / Constants.TwoNumberTimes, center.y - this._lineWidth / Constants.TwoNumberTimes, this._colorLength, this._lineWidth);
            }
        }

        //LightnessLegendAxisView::实现基类的方法
        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (this._colorRect != null)
            {
                render.beginTransform();
                var style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                IColor color = _getColor();
                style.stroke = color;
                style.fill = _buildFillColor(color);
                _StyleUtility._applyStyle(render, style);
                render.drawRect(this._colorRect.left, this._colorRect.top, this._colorRect.width, this._colorRect.height, null, null);
                render.restoreTransform();
            }
        }
    }

    //LightnessLegendView
    public class _LightnessLegendView : _LegendView<_LightnessLegendDataModel>
    {
        //LightnessLegendView::构造函数
        public _LightnessLegendView(IPlotAreaView plotAreaView, _LightnessLegendDataModel data) : base(plotAreaView, data)
        {
        }

        //LightnessLegendView::实现基类的方法
        protected override ILegendContentView _createContentView()
        {
            return new _LinearLegendContentView(this, new _LightnessLegendAxisView(this, _data._minLightness, _data._maxLightness));
        }

        //LightnessLegendView::实现基类的方法
        protected override void _renderLegendContent(IRender render, IRenderContext context)
        {
            this._contentView()._render(render, context);
        }
    }
#endif
}
