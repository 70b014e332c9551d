/*
 * Draws the data label of one bar in an x-y Cartesian chart only when it should be visible. It
 * first lays the label out, then hides range-point labels whose value falls outside the y axis
 * scale. It also skips labels whose rotated rectangle has no corner inside the data label clip
 * rectangle.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /**
     * @hidden
     */
    public class _BarXyCartesianPointDataLabelView : _XyCartesianPointDataLabelView<IBarXyCartesianPointView>
    {
        /**
         * @hidden
         */
        public _BarXyCartesianPointDataLabelView(IBarXyCartesianPointView pointView, IDataLabelContent content, IPlotConfigTextOption option) : base(pointView, content, option)
        {
        }

        /**
         * @hidden
         */
        protected override void _drawView(IRender render, IRenderContext context)
        {
            // Laying out first, with a null rectangle and a fresh context, makes the rotated
            // rectangle used below match the current layout.
            this._layout(render, null, new _RenderContext());

            bool showDataLabel = true;

            IAxisView axisView;


            // 只渲染在 数据范围 之内的 label
            if (this._pointView._isRangePointView())
            {
                axisView = this._pointView._getCartesianSeriesView()._getCartesianGroupView()._yAxisView();

                var displayValue = this._pointView._getDisplayValue();
                if (displayValue != null)
                {
                    var value = displayValue.value;
                    var maximum = axisView._scaleModel._maximum;
                    var minimum = axisView._scaleModel._minimum;
                    var v = value.HasValue ? value.Value : 0;
                    // A missing value, maximum or minimum counts as 0. Example: with minimum unset
                    // and maximum 100, a value of 120 or -5 hides the label and 50 shows it.
                    if ((v > (maximum.HasValue ? maximum.Value : 0)) || (v < (minimum.HasValue ?  minimum.Value : 0)))
                    {
                        showDataLabel = false;
                    }
                }

            }

            var dataLabelClipRectangle = context._dataLabelClipRectangle;
            var rect = this._rotatedRectangle();
            // The label is drawn when the value is in range and either there is no clip rectangle
            // or any corner of the rotated label is inside the clip area.
            if (showDataLabel && (dataLabelClipRectangle == null || dataLabelClipRectangle.contains(rect.leftTop) || dataLabelClipRectangle.contains(rect.leftBottom) || dataLabelClipRectangle.contains(rect.rightTop) || dataLabelClipRectangle.contains(rect.rightBottom)))
            {
                base._drawView(render, context);
            }

        }
    }
}
