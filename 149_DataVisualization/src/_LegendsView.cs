/*
 * Arranges one or more legends along one side of the plot area. Layout measures each legend and
 * overrides its cross-axis size with any configured width or height. It sizes its own rectangle to
 * the largest legend, then centres the row or column of legends with a fixed gap between them.
 * While wrapping is off, each render adds or updates a scrollbar whose content size spans from the
 * first to the last legend; otherwise the scrollbar is removed. Hit testing walks the legends from
 * last to first.
 */
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataVisualization {
  internal class _LegendsView : _ScrollableView {
    /// <summary>
    /// Gap placed between consecutive legends during layout.
    /// </summary>
    private readonly static int   ___LEGEND_SPACE = 20;

    private          List<_LegendView> ___legendViews = new List<_LegendView>();
    private readonly Position          ___position;
    private readonly _PlotAreaView     ___plotAreaView;
    private          _DvScrollbar      ___scrollbar;

    public _LegendsView(_PlotAreaView plotAreaView, List<_LegendView> legendViews, Position position) {
      this.___plotAreaView  = plotAreaView;
      // ToList gives this view its own list, so later changes to the caller's list do not affect
      // it.
      this.___legendViews   = legendViews.ToList();
      this.___position      = position;
    }

    public _PlotAreaView _plotAreaView() {
      return this.___plotAreaView;
    }

    public List<_LegendView> _legendViews() {
      return this.___legendViews;
    }

    protected override string _className() {
      return Utils.___Constant_Core_Legends_ClassName;
    }

    protected double _legendSpace() {
      return ___LEGEND_SPACE;
    }

    protected Position _position() {
      return this.___position;
    }

    /// <summary>
    /// Read only from the plot-area option, with no top-level fallback.
    /// </summary>
    protected bool _wrapping() {
      var wrapping = this._plotAreaView()._option().legend.wrapping;
      return wrapping;
    }

    /// <summary>
    /// Uses the plot-area legend width, then the top-level one. When neither is a number, it
    /// returns a MultiType holding null, which layout then ignores.
    /// </summary>
    protected MultiType _legendsWidth() {
      var width = this._plotAreaView()._option().legend.width;
      if (!double.IsNaN(width)) {
        return new MultiType(width);
      }

      width = this._plotAreaView()._dvView()._option().legend.width;
      if (!double.IsNaN(width)) {
        return new MultiType(width);
      }
      return new MultiType(null);
    }

    /// <summary>
    /// Same fallback as the width, returning NaN when neither level sets a height.
    /// </summary>
    protected double _legendsHeight() {
      var height = this._plotAreaView()._option().legend.height;
      if (!double.IsNaN(height)) {
        return height;
      }

      height = this._plotAreaView()._dvView()._option().legend.height;
      if (!double.IsNaN(height)) {
        return height;
      }
      return double.NaN;
    }

    /// <summary>
    /// Scrolling, and with it the scrollbar, is active only while wrapping is off.
    /// </summary>
    protected override bool enable() {
      return !this._wrapping();
    }

    public void dispose() {
      this._destoryScrollbar();
    }

    /// <summary>
    /// The scrollbar is created, updated or removed before the base render runs, on every frame.
    /// </summary>
    public override void _render(_RenderContext context) {
      if (this.enable()) {
        this._addScrollbar(context);
      } else {
        this._destoryScrollbar();
      }

      base._render(context);
    }

    /// <summary>
    /// A configured size of 1 or less is a fraction of the plot area and above 1 is pixels.
    /// Example: width 0.25 with a plot area 800 wide gives 200, and 150 gives 150. Left/Right
    /// override child widths, and Top/Bottom override child heights.
    /// </summary>
    protected override void _layoutInnerContent(IRender engine, RectangleF rectangle) {
      var childrenViews = this.___legendViews;
      var position      = this._position();
      var legendSpace   = this._legendSpace();

      var maxSizeOfChild      = new SizeF(0, 0);
      var offsetRects         = new List<RectangleF>();
      var totalSizeOfChildren = new SizeF(0, 0);
      for (var i = 0; i < childrenViews.Count; i++) {
        var childSize = childrenViews[i]._measure(engine, new SizeF(rectangle.Width, rectangle.Height));
        if (position == Position.Left || position == Position.Right) {
          var width = this._legendsWidth();
          if (width.IsType<double>() && !double.IsNaN(width.GetValue<double>())) {
            var temp = width.GetValue<double>();
            if (temp <= 1) {
              childSize.Width = (float)(temp * this._plotAreaView()._rectangle().Width);
            } else {
              childSize.Width = (float)(temp);
            }
          } else if (width.IsType<string>()) {
            childSize.Width = (float)(_Parser._parseCssPixel(width.GetValue<string>()));
          }
        } else {
          var height = this._legendsHeight();
          if (!double.IsNaN(height)) {
            if (height <= 1) {
              childSize.Height = (float)(height * this._plotAreaView()._rectangle().Height);
            } else {
              childSize.Height = (float)(height);
            }
          }
        }
        if (maxSizeOfChild.Width < childSize.Width) {
          maxSizeOfChild.Width = childSize.Width;
        }
        if (maxSizeOfChild.Height < childSize.Height) {
          maxSizeOfChild.Height = childSize.Height;
        }
        switch (position) {
          case Position.Left:
          case Position.Right:
            totalSizeOfChildren.Height += childSize.Height;
            break;
          case Position.Top:
          case Position.Bottom:
            totalSizeOfChildren.Width += childSize.Width;
            break;
        }
        // Each child starts at the container's top-left. Centring offsets and edge alignment are
        // applied in the second pass below.
        offsetRects.Add(new RectangleF(rectangle.Left, rectangle.Top, childSize.Width, childSize.Height));
      }
      // Own rectangle: for Left/Right, the widest child's width against that edge; for Top/Bottom,
      // the tallest child's height against that edge.
      var layoutSize = rectangle;
      switch (position) {
        case Position.Left:
          layoutSize.Width  = maxSizeOfChild.Width;
          break;
        case Position.Right:
          layoutSize.X     += layoutSize.Width - maxSizeOfChild.Width;
          layoutSize.Width  = maxSizeOfChild.Width;
          break;
        case Position.Top:
          layoutSize.Height = maxSizeOfChild.Height;
          break;
        case Position.Bottom:
          layoutSize.Y     += layoutSize.Height - maxSizeOfChild.Height;
          layoutSize.Height = maxSizeOfChild.Height;
          break;
      }
      this._rectangle(layoutSize);

      if (position == Position.Left || position == Position.Right) {
        // Centres the column. Example: height 400, children 100 and 80 high, gap 20 give
        // (400-180-20)/2 = 100, so the children start at 100 and 220. A negative offset is clamped
        // to 0, so overflowing legends start at the top edge.
        var offsetY = (rectangle.Height - totalSizeOfChildren.Height - legendSpace * (childrenViews.Count - 1)) / 2;
        if (offsetY < 0) {
          offsetY = 0;
        }
        for (var i = 0; i < childrenViews.Count; i++) {
          var offsetRect = offsetRects[i];
          if (position == Position.Right) {
            // On the right side, children are right-aligned to the widest child's column.
            offsetRect.X = rectangle.Right - maxSizeOfChild.Width;
          }
          offsetRect.Y += (float)offsetY;
          childrenViews[i]._layout(engine, offsetRect);
          offsetY += offsetRect.Height + legendSpace;
        }
      } else {
        var offsetX = (rectangle.Width - totalSizeOfChildren.Width - legendSpace * (childrenViews.Count - 1)) / 2;
        if (offsetX < 0) {
          offsetX = 0;
        }
        for (var i = 0; i < childrenViews.Count; i++) {
          var offsetRect = offsetRects[i];
          if (position == Position.Bottom) {
            // On the bottom side, children are aligned to the tallest child's band.
            offsetRect.Y = rectangle.Bottom - maxSizeOfChild.Height;
          }
          offsetRect.X += (float)offsetX;
          childrenViews[i]._layout(engine, offsetRect);
          offsetX += offsetRect.Width + legendSpace;
        }
      }
    }

    protected override void _renderInnerContent(_RenderContext context, RectangleF rectangle) {
      foreach (var child in this.___legendViews) {
        if (!child._hidden()) {
          child._render(context);
        }
      }
    }

    /// <summary>
    /// The content length is the union of the first and last child rectangles, stretched across the
    /// container on the cross axis, and never smaller than the container. This relies on children
    /// being laid out in list order.
    /// </summary>
    protected override SizeF _getLogicSize() {
      var rect             = this._rectangle();
      var childrenViews    = this.___legendViews;
      var position         = this._position();
      var scrollableLength = new SizeF(rect.Width, rect.Height);
      if (childrenViews.Count > 0) {
        var firstButtonRect = childrenViews[0]._rectangle();
        var lastButtonRect  = childrenViews[childrenViews.Count - 1]._rectangle();
        if (position == Position.Left || position == Position.Right) {
          firstButtonRect.X = lastButtonRect.X = rect.Left;
          firstButtonRect.Width = lastButtonRect.Width = rect.Width;
        } else {
          firstButtonRect.Y = lastButtonRect.Y = rect.Top;
          firstButtonRect.Height = lastButtonRect.Height = rect.Height;
        }
        var totalRect = RectangleF.Union(firstButtonRect, lastButtonRect);
        scrollableLength.Width = Math.Max(scrollableLength.Width, totalRect.Width);
        scrollableLength.Height = Math.Max(scrollableLength.Height, totalRect.Height);
      }
      return scrollableLength;
    }

    private void _addScrollbar(_RenderContext context) {
      // add scrollbar
      var dvView = this._plotAreaView()._dvView();
      // An existing scrollbar only gets the new container rectangle and content size. Registering
      // with the scrollable view manager happens only when a scrollbar is created.
      if (this.___scrollbar != null) {
        this.___scrollbar.update(new tContainerrectContentsizeTrackxoffset() {
          containerRect = this._rectangle(),
          contentSize   = this._getLogicSize()
        });
      } else {
        dvView._scrollableViewManager()._addViews(new List<_ScrollableView>() { this });
        this.___scrollbar = new _DvScrollbar(dvView, new tHostOptionXYscrollviewsScrollrectRenderelement() {
          host          = "",
          option        = new tContainerrectContentsizeTrackxoffset() {
            containerRect = this._rectangle(),
            contentSize   = this._getLogicSize()
          },
          xyScrollViews = new List<_ScrollableView>() {
            this
          },
          scrollRect    = this._rectangle(),
          renderElement = context._render().element
        });
      }
    }

    /// <summary>
    /// Clearing the field means the next render with scrolling enabled creates and registers a new
    /// scrollbar.
    /// </summary>
    private void _destoryScrollbar() {
      if (this.___scrollbar != null) {
        this.___scrollbar.dispose();
      }
      this.___scrollbar = null;
    }

    /// <summary>
    /// Children are tested in reverse order, so a legend rendered later wins where rectangles
    /// overlap. Hidden legends are skipped.
    /// </summary>
    internal override HitTestEventArgs onHitted(MotionEvent mEvent) {
      HitTestEventArgs hit = null;
      var children = this._legendViews().ToList();
      children.Reverse();
      foreach(var child in children) {
        if (!child._hidden()) {
          hit = child.onHitted(mEvent);
          if (hit != null) {
            break;
          }
        }
      }
      return hit;
    }
  }
}
