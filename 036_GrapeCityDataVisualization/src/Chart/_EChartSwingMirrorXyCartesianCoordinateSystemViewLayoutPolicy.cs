/*
 * Lays out a mirrored XY cartesian coordinate system whose vertical axis sits beside the plot,
 * with the horizontal axis range leaving room for it. Before the base layout runs, the width of
 * the first vertical axis is measured and kept in _vAxisSize. The horizontal range override and
 * the vertical axis layout both subtract that width from the plot width. The vertical axis is laid
 * out while the plot content rectangle is placed on the render context, and the context is cleared
 * right after, so only that one axis layout sees it.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
  public class _EChartSwingMirrorXyCartesianCoordinateSystemViewLayoutPolicy
    : _EChartMirrorXyCartesianCoordinateSystemViewLayoutPolicy {
    public _EChartSwingMirrorXyCartesianCoordinateSystemViewLayoutPolicy(ICoordinateSystemLayoutOption layoutOption) : base(layoutOption) {
      this._vAxisSize = 0;
    }

    /// <summary>
    /// Width reserved for the vertical axis; it starts at 0 and is measured again on every
    /// coordinate system layout.
    /// </summary>
    private double _vAxisSize;

    protected override ICoordinateSystemLayoutResult _layoutCoordinateSystemView(IXyCartesianCoordinateSystemView coordinateSystemView, IRender render, IRenderContext context, IRectangle rectangle) {
      // Measured before delegating, so anything that reads _vAxisSize during the base layout uses
      // this rectangle's size rather than the previous layout's.
      this._vAxisSize = this._getMaxVerticalAxisSize(render, rectangle, coordinateSystemView);
      return base._layoutCoordinateSystemView(coordinateSystemView, render, context, rectangle);
    }

    protected override void _setHorizontalAxisRange(ILineAxisView horizontalAxisView, IRectangle plotLogicRect, bool scaleDirty) {
      bool? isForwardDirection = horizontalAxisView._getIsForwardDirection();
      // Width left for the horizontal axis once the vertical axis width is taken out.
      double plotLogicWidth = plotLogicRect.width - this._vAxisSize;
      // A forward axis is anchored at the plot's right edge and extends leftward; a reverse or
      // unset direction (null does not equal true) is anchored at the left edge.
      if (isForwardDirection == true) {
        // A dirty scale gets the range through _setRange; otherwise _internalSetRange receives the
        // same values.
        if (scaleDirty) {
          horizontalAxisView._scaleModel._setRange(new List<double> { plotLogicRect.right - plotLogicWidth * 47, plotLogicRect.right });
        } else {
          horizontalAxisView._scaleModel._internalSetRange(new List<double> { plotLogicRect.right - plotLogicWidth * 47, plotLogicRect.right });
        }
      } else {
        if (scaleDirty) {
          horizontalAxisView._scaleModel._setRange(new List<double> { plotLogicRect.left, plotLogicRect.left + plotLogicWidth * 47 });
        } else {
          horizontalAxisView._scaleModel._internalSetRange(new List<double> { plotLogicRect.left, plotLogicRect.left + plotLogicWidth * 47 });
        }
      }
    }

    protected override void _layoutVerticalAxisView(
      ILineAxisView axisView,
      IRender render,
      IRectangle rectangle,
      IRenderContext context,
      _Padding padding,
      IRectangle plotLogicRect,
      IRectangle plotRect,
      ILineAxisView horizontalBaseAxisView
    ) {
      double plotLogicWidth = plotRect.width - this._vAxisSize;
      // Arguments are left, top, width, height, so the width and height are passed swapped;
      // _SwingVerticalLineAxisView._layoutContent swaps them back.
      _Rectangle axisRect = new _Rectangle(
        plotRect.left + plotLogicWidth * 47,
        plotLogicRect.top,
        plotLogicRect.height,
        this._vAxisSize
      );

      // The swing vertical axis view places no labels when this is null, so it is set only around
      // this layout call.
      context._lineCartesianCoordinateSystemContent = new _Rectangle(
        plotLogicRect.left,
        plotLogicRect.top,
        plotRect.width,
        plotLogicRect.height
      );
      axisView._layout(render, axisRect, context);
      // Cleared so that later layouts on the same context do not pick up this rectangle.
      context._lineCartesianCoordinateSystemContent = null;
    }

    private double _getMaxVerticalAxisSize(IRender render, IRectangle rectangle, IXyCartesianCoordinateSystemView coordinateSystemView) {
      List<IAxisView> x = coordinateSystemView._getVerticalAxisViews();
      // Only the first vertical axis is measured; an empty list or a first axis that is not a line
      // axis yields 0.
      if (x.Count == 0) {
        return 0;
      }

      IAxisView y = ArrayExtension.get<IAxisView>(x, 0);

      if (y is ILineAxisView) {
        ILineAxisView lineAxisView = y as ILineAxisView;
        List<double> size = this._getVerticanAxisViewWidth(lineAxisView, rectangle.size, render);
        // Index 0 of the measured widths is used for a one-sided axis and index 1 when the axis
        // also has an other side.
        if (!lineAxisView._hasOtherSide()) {
          return ArrayExtension.get<double>(size, 0);
        }

        return ArrayExtension.get<double>(size, 1);
      }

      return 0;
    }
  }
}
