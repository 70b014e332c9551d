/*
 * Series view for bar plots whose layout adds nothing beyond the base cartesian series view.
 */
using System.Drawing;
using DataVisualization.core;
using DataVisualization.models;

namespace DataVisualization {
internal class _BarSeriesView : _CartesianSeriesView {

  public _BarSeriesView(_BarPlotView plotView, _CartesianSeries model) : base(plotView, model)
        {
  }

  public override void _layout(IRender engine, RectangleF rectangle)
        {
      base._layout(engine, rectangle);
  }}

}
