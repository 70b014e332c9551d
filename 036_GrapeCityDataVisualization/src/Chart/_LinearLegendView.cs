/*
 * Legend view for linear colour legends: it builds its content as a colour axis view wrapped in
 * _LinearLegendContentView, and draws by rendering that content view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _LinearLegendView : _LegendView<ILinearLegendDataModel>
    {
        public _LinearLegendView(IPlotAreaView plotAreaView, ILinearLegendDataModel data)
            : base(plotAreaView, data)
        {

        }

        /// <summary>
        /// True only for a non-null, non-empty title.
        /// </summary>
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
            // index is the opposite of the legend's orientation: a horizontal legend gets
            // Vertical, which passes 90 to _linearColor below; any other orientation passes 0.
            var index = this._orientation() == global::GrapeCity.DataVisualization.Chart.Orientation.Horizontal ? (global::GrapeCity.DataVisualization.Chart.Orientation.Vertical) : (global::GrapeCity.DataVisualization.Chart.Orientation.Horizontal);

            var colorAxisView = new _ColorLegendAxisView(this, this._data._linearColor(index == global::GrapeCity.DataVisualization.Chart.Orientation.Vertical ? 90 : 0), this._data._ticks(), this._data._format());

            return new _LinearLegendContentView(this, colorAxisView);
        }

        protected override void _renderLegendContent(IRender render, IRenderContext context)
        {
            // Only the content view draws the legend content.
            this._contentView()._render(render, context);
        }
    }
}
