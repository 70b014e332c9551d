/*
 * Places a label anchor on a bar's rectangle for plots with swapped axes. The filter decides from
 * the plot's axis mode whether the agent applies, and pointAttachmentInfo turns the stored
 * horizontal and vertical alignments into a point on the rectangle.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
  public class _BELROVANSwappedBarAlignmentPointAttachmentAgent : _PointAttachmentAgent
  {
    private readonly _BarXyCartesianPointView pointView;

    SwapBarHAlign hAlign { get; }
    VAlign vAlign { get; }

    protected _BarXyCartesianPointView _pointView()
    {
      return pointView;
    }

    public override bool _filter(IQueryInterface obj)
    {
      var plotDefinition = _pointView()._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView();
      var mode = plotDefinition._getCartesianPlotDefinition()._getAxisMode();
      // With two axes the agent applies only when the plot's axes are swapped; in x-axis mode it
      // never applies, and in any other mode it always applies.
      if (mode == AxisMode.twoAxes)
        return plotDefinition._isSwapedAxes();
      else if (mode==AxisMode.xAxis)
        return false;
      else
        return true;

    }

    public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
    {
      return _getPointInfo(_pointView(), hAlign, vAlign);
    }

    public _BELROVANSwappedBarAlignmentPointAttachmentAgent(_BarXyCartesianPointView pointView, SwapBarHAlign hAlign, VAlign vAlign)
    {
      this.pointView = pointView;
      this.vAlign = vAlign;
      this.hAlign = hAlign;
    }

    protected PointAttachInfo _getPointInfo(_BarXyCartesianPointView pointView, SwapBarHAlign hAlign, VAlign vAlign)
    {

      var rect = pointView._getRectangle();

      IPoint position = new _Point(0, 0);

      if (hAlign == SwapBarHAlign.automatic)
      {
        bool isPositive = pointView._isPositive();
        bool reversed = pointView._getCartesianSeriesView()._getCartesianGroupView()._yAxisView()._scaleModel._getReversed();
        // Automatic alignment picks the bar's outer end: a positive value on a non-reversed y axis
        // goes right, and so does a negative value on a reversed one; for example, a negative
        // value on a non-reversed axis resolves to left.
        hAlign = (isPositive && !reversed || (!isPositive && reversed) ? SwapBarHAlign.right : SwapBarHAlign.left);
      }

      if (hAlign == SwapBarHAlign.center)
      {
        position.x = rect.center.x;
      }
      else if (hAlign == SwapBarHAlign.left)
      {
        position.x = rect.left;
      }
      else
      {
        position.x = rect.right;
      }

      if (vAlign == VAlign.middle)
      {
        position.y = rect.center.y;
      }
      else if (vAlign == VAlign.bottom)
      {
        position.y = rect.bottom;
      }
      else
      {
        position.y = rect.top;
      }

      return new PointAttachInfo(position, Vector.horizon(), Vector.vertical(),
        Vector.horizon(), Vector.vertical().reverse());
    }
  }
}
