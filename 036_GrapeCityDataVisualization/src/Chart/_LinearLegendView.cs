namespace GrapeCity.DataVisualization.Chart
{
    public class _LinearLegendView : _LegendView<ILinearLegendDataModel>
    {
        public _LinearLegendView(IPlotAreaView plotAreaView, ILinearLegendDataModel data)
            : base(plotAreaView, data)
        {

        }

        public bool _hasTittle()
        {
            if (this.title != null)
            {
                return this.title.Length > 0;
            }
            return false;
        }

        protected override ILegendContentView _createContentView()
        {
            LayoutDirection index = this._orientation() == LayoutDirection.Horizontal ? (LayoutDirection.TopToBottom) : (LayoutDirection.LeftToRight);

            var colorAxisView = new _ColorLegendAxisView(this, this._data._linearColor(index), this._data._ticks(), this._data._format());

            return new _LinearLegendContentView(this, colorAxisView);
        }

        protected override void _renderLegendContent(IRender render, IRenderContext context)
        {
            this._contentView()._render(render, context);
        }
    }
}
