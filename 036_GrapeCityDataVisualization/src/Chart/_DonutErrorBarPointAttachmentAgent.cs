/*
 * Places a point's error bar on a radial (donut) Cartesian plot. The attach info starts at an
 * anchor on the point's shape, the symbol center or the middle of a bar's outer edge. It is then
 * turned into a radius and an angle around the axis center. When the calculator replaces the join,
 * the anchor moves to the scaled join value. The radius and angle are then pushed into the plus
 * and minus bar prototypes, and the directions are flipped for a reversed value axis.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
  public class _DonutErrorBarPointAttachmentAgent : _PointAttachmentAgent
  {
    private readonly ICartesianPointView _pointView;

    private readonly IErrorBarRadialCartesianOverlayItemView _overlayItem;

    public _DonutErrorBarPointAttachmentAgent(ICartesianPointView pointView, IErrorBarRadialCartesianOverlayItemView overlayItem)
    {
      _pointView = pointView;

      _overlayItem = overlayItem;
    }

    /// <summary>
    /// Accepts only plots whose axes are not swapped and whose axis mode is Linear or Radial; the
    /// object passed in is not inspected.
    /// </summary>
    public override bool _filter(IQueryInterface obj)
    {
      var plot = _pointView._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView();

      var axisType = plot._getCartesianPlotDefinition()._getAxisMode();

      if (!plot._isSwapedAxes() && (axisType == AxisMode.Linear || axisType == AxisMode.Radial))
      {
        return true;
      }

      return false;
    }

    public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
    {
      // Directions start as horizontal and vertical unit vectors; _compute may replace the point
      // and reverse the directions.
      var result = new PointAttachInfo(_positionOnPoint(), Vector.horizon(), Vector.vertical(), Vector.horizon(), Vector.vertical());

      _compute(result);

      return result;
    }

    private void _compute(PointAttachInfo attachInfo)
    {
      var plus = _overlayItem._plus();

      var minus = _overlayItem._minus();

      // The horizontal axis view supplies the center (_cx, _cy) that all polar math here is
      // relative to.
      var vertValueAxis = _overlayItem._getCartesianGroupView()._horizontalAxisView() as IRadialAxisView;

      // r is the anchor's distance from the center, for example an anchor at (cx + 3, cy + 4)
      // gives r = 5.
      var r = Math.sqrt(new double?((attachInfo.point.x - vertValueAxis._cx) * (attachInfo.point.x - vertValueAxis._cx) + (attachInfo.point.y - vertValueAxis._cy) * (attachInfo.point.y - vertValueAxis._cy)));

      // theeta is the angle between the center-to-anchor vector and the horizontal vector.
      var theeta = Vector.angle(new Vector(attachInfo.point.x - vertValueAxis._cx, attachInfo.point.y - vertValueAxis._cy), Vector.horizon());

      // With a replaced join, a Y-related overlay keeps the radius and takes its angle from the
      // join value on the Y axis. Otherwise it keeps the angle and takes its radius from the join
      // value on the value axis.
      if (_overlayItem._errorBarOverlayView()._calculator()._replaceJoin())
      {
        if (_overlayItem._errorBarOverlayView()._isYRelated())
        {
          var angleAxis = _overlayItem._getCartesianGroupView()._yAxisView() as IRadialAxisView;

          theeta = angleAxis._scaleModel._value(_overlayItem._varibility().join).Value;

          attachInfo.point = new _Point(Math.cos(theeta) * r + angleAxis._cx, Math.sin(theeta) * r + angleAxis._cy);
        }
        else
        {
          var valuePoint = vertValueAxis._scaleModel._value(_overlayItem._varibility().join).Value;

          attachInfo.point = new _Point(Math.cos(theeta) * valuePoint + vertValueAxis._cx, Math.sin(theeta) * valuePoint + vertValueAxis._cy);
        }
      }

      // Arc prototypes get the radius and start angle, while line prototypes get the angle. If
      // both bars exist but one is an arc and the other a line, no branch matches and neither is
      // configured.
      if (minus == null)
      {
        if (plus is IRadErrorBarPrototype)
        {
          (plus as IRadErrorBarPrototype)._setRadius(r);

          (plus as IRadErrorBarPrototype)._setStart(theeta);
        }
        else if (plus is IRadialLineErrorBarPrototype)
        {
          var tempLine1 = plus as IRadialLineErrorBarPrototype;

          if (vertValueAxis._scaleModel._getReversed())
          {
            attachInfo.xDir = attachInfo.xDir.reverse();

            attachInfo.yDir = attachInfo.yDir.reverse();
          }

          tempLine1._setAngle(theeta);
        }
      }
      else if (plus == null)
      {
        if (minus is IRadErrorBarPrototype)
        {
          (minus as IRadErrorBarPrototype)._setRadius(r);

          (minus as IRadErrorBarPrototype)._setStart(theeta);
        }
        else if (minus is IRadialLineErrorBarPrototype)
        {
          var tempLine1 = minus as IRadialLineErrorBarPrototype;

          if (vertValueAxis._scaleModel._getReversed())
          {
            attachInfo.xDir = attachInfo.xDir.reverse();

            attachInfo.yDir = attachInfo.yDir.reverse();
          }

          tempLine1._setAngle(theeta);
        }
      }
      else if (plus is IRadErrorBarPrototype && minus is IRadErrorBarPrototype)
      {
        // Both arcs receive the same radius and start angle, so the two arcs begin together at the
        // anchor.
        var tempMinus1 = plus as IRadErrorBarPrototype;

        var tempPlus1 = minus as IRadErrorBarPrototype;

        tempMinus1._setRadius(r);

        tempMinus1._setStart(theeta);

        tempPlus1._setStart(theeta);

        tempPlus1._setRadius(r);
      }
      else if (plus is IRadialLineErrorBarPrototype && minus is IRadialLineErrorBarPrototype)
      {
        var tempLine1 = plus as IRadialLineErrorBarPrototype;

        var tempLine2 = minus as IRadialLineErrorBarPrototype;

        // A reversed value scale flips both directions once, before the angles are set.
        if (vertValueAxis._scaleModel._getReversed())
        {
          attachInfo.xDir = attachInfo.xDir.reverse();

          attachInfo.yDir = attachInfo.yDir.reverse();
        }

        tempLine1._setAngle(theeta);

        tempLine2._setAngle(theeta);
      }
    }

    /// <summary>
    /// Symbol points anchor at their rectangle center, and any other view is treated as a bar.
    /// </summary>
    private IPoint _positionOnPoint()
    {
      if (_pointView is ISymbolCartesianPointView)
      {
        return _positionOnSymbol(_pointView as ISymbolCartesianPointView);
      }

      return _positionOnBar(_pointView);
    }

    private IPoint _positionOnSymbol(ISymbolCartesianPointView pointView)
    {
      return pointView._getRectangle().center;
    }

    /// <summary>
    /// Only radial bar views yield an anchor, and every other view returns null.
    /// </summary>
    private IPoint _positionOnBar(ICartesianPointView pointView)
    {

      if (pointView is IBarRadialCartesianPointView)
      {
        var barPoint = pointView as IBarRadialCartesianPointView;

        var sweep = barPoint._getStartAngle() + barPoint._getSweep();

        // The start angle is used when exactly one of "value scale reversed" or "bar negative"
        // holds, otherwise start plus sweep. A positive bar on a non-reversed scale therefore
        // anchors at its sweep end.
        if ((_overlayItem._getCartesianGroupView()._verticalAxisView() as IRadialAxisView)._scaleModel._getReversed() != !barPoint._isPositive())
        {
          sweep = barPoint._getStartAngle();
        }

        // The anchor sits midway across the ring; with inner radius 40 and radius 60 it is at 50.
        return barPoint._getPointCoordOnDonutShape(sweep, ((barPoint._getInnerRadius() + barPoint._getRadius()) / 2));
      }

      return null;
    }

    public override void _onAttached(IOverlayItemView overlayItemView)
    {
      // Records the attached overlay item on the point view so the point knows its overlays.
      ArrayExtension.push(_pointView._overlayItemViews(), overlayItemView);
    }
  }
}
