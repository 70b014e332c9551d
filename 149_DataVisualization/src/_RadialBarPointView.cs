/*
 * Draws one radial bar as a ring segment defined by a center, outer and inner radii, a start angle
 * and a sweep, with angles in radians. Each geometry value has a combined getter and setter
 * method, and the radii are clamped to be non-negative there and in the constructor. Refresh
 * samples an outline from the geometry, hit testing checks the ring and then the angle, and
 * _createPoints builds a coarser vertex list for selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.options;
using DataVisualization.core;
using DataVisualization.models;
using System.Linq;

namespace DataVisualization {

internal class _RadialBarPointView : _CartesianPointView {

  PointF ___center;
        double ___radius;
        double ___innerRadius;
        double ___startAngle;
        double ___sweep;

  public _RadialBarPointView(_CartesianPoint model, PointF center, double radius, double innerRadius, double startAngle, double sweep, _PlotView plotview) : base(model, plotview)
        {
___center = center;
            // Negative radii are clamped to 0 here and in the setters.
            ___radius = Math.Max(radius, 0);
            ___innerRadius = Math.Max(innerRadius, 0);
            ___startAngle = startAngle;
            ___sweep = sweep;
        if (model != null) {
      model.Shape = this.Shape;
      }
    }

  public override IShape Shape {
    get {
      return new DonutShape(___center.X, ___center.Y, ___radius, ___innerRadius, ___startAngle, ___sweep);
    }
  }

  /// <summary>
  /// A null argument only reads; a value writes the field and returns it. The same pattern holds
  /// for every geometry accessor below.
  /// </summary>
  public PointF _center(PointF? value = null)
        {
    if (value != null) {
      ___center = value.Value;
      return ___center;
    }
    return ___center;
      }

  public double _radius(double? value = null)
        {
    if (value != null) {
      ___radius = Math.Max(value.Value, 0);
      return ___radius;
    }
    return ___radius;
      }

  public double _innerRadius(double? innerRadius = null)
        {
    if (innerRadius != null) {
      ___innerRadius = Math.Max(innerRadius.Value, 0);
      return ___innerRadius;
    }
    return ___innerRadius;
      }

  public double _startAngle(double? value = null)
        {
    if (value != null) {
      ___startAngle = value.Value;
      return ___startAngle;
    }
    return ___startAngle;
      }

  public double _sweep(double? value = null)
        {
    if (value != null) {
      ___sweep = value.Value;
      return ___sweep;
    }
    return ___sweep;
      }

  protected override void _renderContent(_RenderContext context)
        {
    IRender render = context._render();
            render.beginTransform();
            if (Data()._series().color != null)
            {
                render.fill = Data()._series().color;
                render.stroke = Data()._series().color;
            }
            if (Data().color != null)
            {
                render.fill = Data().color;
                render.stroke = Data().color;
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
            if (!double.IsNaN(opacity))
            {
                render.opacity = opacity;
            }
            // _scale grows the outer radius and shrinks the inner one by half of (_scale − 1). For
            // example, _scale 1.2 draws the outer radius at ×1.1 and the inner radius at ×0.9.
            render.drawDonutSegment(_center().X, _center().Y, _radius() * ((_scale - 1) / 2 + 1), _innerRadius() * (1 - (_scale - 1) / 2), _startAngle(), _sweep(), "", null, "");
            render.restoreTransform();
        }

        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            Utils._applyStyle(engine, style);
        }

        public override void refresh()
        {
            base.refresh();

            // The outline runs from the start angle to start + sweep and uses the unscaled radii.
            var pts = _Util.createPtsFromRadialBar(___startAngle, ___sweep+___startAngle, ___radius, ___innerRadius, ___center, 200);

            ___xs = pts.xs;
			___ys = pts.ys;
        }

        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            var clientX = mEvent.x - _center().X;
            var clientY = mEvent.y - _center().Y;
            // Squared distances avoid a square root; the ring test includes both edges.
            double h2 = clientX * clientX + clientY * clientY;
            double innerR2 = _innerRadius() * _innerRadius();
            double r2 = _radius() * _radius();
            if (innerR2 <= h2 && h2 <= r2)
            {
                // Sweep in radians × 90/π is half the sweep in degrees. The segment's middle angle
                // is start plus that half.
                double halfSweep = _sweep() * 90 / Math.PI;
                double end = _Math.clampAngle(_startAngle() * 180 / Math.PI + halfSweep);
                double clientAngle = Math.Atan2(clientY, clientX) * 180 / Math.PI;
                // The pointer's angle is wrapped by _Math.clampAngle before it is compared with
                // the middle angle. Example: start 0 and sweep π/2 give a half sweep of 45 and a
                // middle of 45, so a pointer at 80° (35 away) hits.
                if (Math.Abs(_Math.clampAngle(end - clientAngle)) <= halfSweep)
                {
                    _selection.points = _createPoints();
                    return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), Data(), null, this, new List<ElementType>() { ElementType.Shape }, _selection);
                }
            }
            return null;
        }

        internal override List<PointF> _createPoints()
        {
            var ret = new List<PointF>();
            var start = _startAngle();
            var sweep = _sweep();
            // A zero sweep is replaced by 1 so the samples spread out. Sweeps above 2 use two
            // segments and above 4 use three; for example, sweep 3 samples start, start+1.5 and
            // start+3.
            if (sweep == 0) sweep = 1;
			int sampleCount = 1;
            if( sweep>4 ){
				sampleCount = 3;
            }else if(sweep>2){
				sampleCount = 2;
            }
            var center = _center();
            var r = _radius();
            for (int i = 0; i <= sampleCount; i++)
            {
                double angle = start + (double)i / sampleCount * sweep;
                ret.Add(new PointF((float)(center.X + (double)Math.Cos(angle)*r), (float)(center.Y + Math.Sin(angle) * r)));
            }
            r = _innerRadius();
            // With no inner radius, the center closes the shape; otherwise the inner arc is
            // sampled in the same direction as the outer arc.
            if (r == 0)
            {
                ret.Add(center);
            }
            else
            {
                for (int i = 0; i <= sampleCount; i++)
                {
                    double angle = start + (double)i / sampleCount * sweep;
                    ret.Add(new PointF((float)(center.X + Math.Cos(angle) * r), (float)(center.Y + Math.Sin(angle) * r)));
                }
            }
            return ret;
        }
    }
}
