/*
 * Draws one bar as a rectangle and exposes it as a RectangleShape. On refresh it rebuilds its
 * outline coordinate lists from the current rectangle.
 */
using DataVisualization.options;
using DataVisualization.core;
using DataVisualization.models;

namespace DataVisualization {
internal class _BarPointView : _CartesianPointView {

  public _BarPointView(_CartesianPoint model, _PlotView plotview) : base(model, plotview)
        {
  }

  public override void refresh()
        {
    base.refresh();
            
    // ___xs and ___ys are regenerated from the rectangle, so they follow every layout change made
    // before refresh.
    var pts = _Util.createPtsFromRect(_rectangle(), 200);
              
    ___xs = pts.xs;
    ___ys = pts.ys;
        }

  public override IShape Shape
        {
    get {
    return new RectangleShape(_rectangle());
    }
  }

  /// <summary>
  /// Later steps override earlier ones: series color, point color, series style, point style. If no
  /// fill remains, or the fill is "none", the color provider's first color is used. Selected or
  /// unselected style applies only while something in the plot area is selected, then hover style,
  /// then opacity unless it is NaN.
  /// </summary>
  protected override void _renderContent(_RenderContext context)
        {
    IRender render = context._render();
            render.beginTransform();
            if (Data()._series().color != null) {
                render.fill = Data()._series().color;
                render.stroke = Data()._series().color;
            }
            if (Data().color != null) {
                render.fill = Data().color;
                render.stroke = Data().color;
            }
            _applyStyle(render, Data()._series().style);
            _applyStyle(render, Data()._style());
            if (render.fill == null || render.fill.ToString() == "none") {
                Utils._applyStyle(render, new _DataPointStyleOption()
                {
                    fill = Data()._series()._plot()._plotView()._plotAreaView()._dvView()._colorProvider().getColor(0)
                });
            }
            if (context._hasSelectionInPlotArea())
            {
                if (Data()._selected())
                {
                    _applyStyle(render, (Data()._series()._plot()._plotView()._plotAreaView()._dvView()._option() as _ConfigOption).selectedStyle);
                }
                else
                {
                    _applyStyle(render, (Data()._series()._plot()._plotView()._plotAreaView()._dvView()._option() as _ConfigOption).unselectedStyle);
                }
            }
            if (_hover())
            {
                _applyStyle(render, Data()._series()._plot()._option().config.hoverStyle);
            }
            if (!double.IsNaN(opacity))
            {
            render.opacity = opacity;
            }
            render.drawRect((_rectangle()).Left,(_rectangle()).Top,(_rectangle()).Width,(_rectangle()).Height,"",null,"");
            render.restoreTransform();
        }

        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            Utils._applyStyle(engine,style);
        }
    }
}
