/*
 * Draws one funnel segment as a polygon from coordinate lists supplied by its caller. It hands the
 * same polygon to the model as its shape, renders it with colors and styles layered in a fixed
 * order, and answers hit tests by point-in-polygon. When hit, it reports the polygon vertices as
 * the selection points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.options;
using DataVisualization.core;
using DataVisualization.models;
using System.Linq;

namespace DataVisualization {

internal class _FunnelPointView : _CartesianPointView {

  /// <summary>
  /// The lists are kept as given rather than copied, and the model's shape is set at construction
  /// from them.
  /// </summary>
  public _FunnelPointView(_CartesianPoint model, List<double> xs, List<double> ys, _PlotView plotview) : base(model, plotview)
        {
___xs = xs;

                ___ys = ys;

        if (model != null) {
      model.Shape = this.Shape;
      }
    }

  /// <summary>
  /// A new polygon is built on every access from the current ___xs and ___ys.
  /// </summary>
  public override IShape Shape {
    get {
      return new PolygonShape(___xs.ToArray(), ___ys.ToArray());
    }
  }

  /// <summary>
  /// Unlike the bar view, colors set only the fill, and the series style is not applied wholesale.
  /// If no usable fill remains, the series style fill is tried before the color provider's first
  /// color, and opacity is never applied.
  /// </summary>
  protected override void _renderContent(_RenderContext context)
        {
    IRender render = context._render();
            render.beginTransform();
            if (Data()._series().color != null)
            {
                render.fill = Data()._series().color;
            }
            if (Data().color != null)
            {
                render.fill = Data().color;
            }
            _applyStyle(render, Data()._style());
            if (render.fill == null || render.fill.ToString() == "none")
            {
                if(Data()._series().style.fill!= null)
                {
                    Utils._applyStyle(render, new _DataPointStyleOption()
                    {
                        fill = Data()._series().style.fill
                    });
                }
                else
                {
                    Utils._applyStyle(render, new _DataPointStyleOption()
                    {
                        fill = Data()._series()._plot()._plotView()._plotAreaView()._dvView()._colorProvider().getColor(0)
                    });
                }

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
            render.drawPolygon(___xs, ___ys, "", null, "");
            render.restoreTransform();
        }

        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            Utils._applyStyle(engine, style);
        }

        public override void refresh()
        {
            base.refresh();
        }

        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            // The pointer position is narrowed to float before the polygon test.
            if (_Util.IsPointInPolygon2(new PointF((float)mEvent.x, (float)mEvent.y), _xs(), _ys()))
            {
                _selection.points = _createPoints();
                return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), Data(), null, this, new List<ElementType>() { ElementType.Shape }, _selection);
            }
            return null;
        }

        /// <summary>
        /// Vertices are paired by index up to the shorter of the two lists.
        /// </summary>
        internal override List<PointF> _createPoints()
        {
            var ret = new List<PointF>();
            var xs = _xs();
            var ys = _ys();
            var count = Math.Min(xs.Count, ys.Count);
            for (int i = 0; i < count; i++)
            {
                var point = new PointF((float)xs[i], (float)ys[i]);
                ret.FirstOrDefault(item => item.X == point.X && item.Y == point.Y);

                ret.Add(point);
            }
            return ret;
        }
    }
}
