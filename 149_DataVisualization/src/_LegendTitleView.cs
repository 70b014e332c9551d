/*
 * Measures, positions and draws a legend's title. Title styles from the top-level, plot-area and
 * legend options are applied in that order inside a transform pair in every phase, so measured and
 * drawn text use the same font. `_layout` stores the title rectangle, which rendering and hit
 * testing then read.
 */
using DataVisualization.core;
using DataVisualization.options;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization {
  internal class _LegendTitleView : _View {
    private readonly _LegendView ___legendView;

    public _LegendTitleView(_LegendView legendView) {
      this.___legendView = legendView;
    }

    public _LegendView _legendView() {
      return this.___legendView;
    }

    /// <summary>
    /// An empty or null title measures as zero, so the legend reserves no room for it.
    /// </summary>
    public SizeF _measure(IRender engine, SizeF suggestedSize) {
      var layoutSize = new SizeF(0, 0);
      engine.beginTransform();
      this._applyStyle(engine);
      var title = this._legendView().title;
      if (!string.IsNullOrEmpty(title)) {
        layoutSize = engine.measureString(title);
      }
      engine.restoreTransform();
      return layoutSize;
    }

    /// <summary>
    /// Places the title inside the given rectangle by title position. Left and Right hug the
    /// matching edge and centre vertically. Top and Bottom hug the matching edge and centre
    /// horizontally. Example: width 200 and title width 60 place a Top title 70 from the left.
    /// </summary>
    public override void _layout(IRender engine, RectangleF rectangle) {
      engine.beginTransform();
      Utils._applyStyle(engine, this.___legendView._data()._plotAreaView()._dvView()._option().legend.titleStyle);
      Utils._applyStyle(engine, this.___legendView._data()._plotAreaView()._option().legend.titleStyle);
      Utils._applyStyle(engine, this.___legendView._data()._option()?.titleStyle);

      var title            = this._legendView().title;
      var titleSize        = new SizeF(0, 0);
      if (!string.IsNullOrEmpty(title)) {
        titleSize  = engine.measureString(title);
      }
      engine.restoreTransform();

      // A position outside the four cases leaves the stored rectangle empty.
      var titleRectangle = RectangleF.Empty;
      switch (this._legendView()._titlePosition()) {
        case Position.Left:
          titleRectangle = new RectangleF(rectangle.Left, rectangle.Top + (rectangle.Height - titleSize.Height) / 2, titleSize.Width, titleSize.Height);
          break;
        case Position.Right:
          titleRectangle = new RectangleF(rectangle.Left + (rectangle.Width - titleSize.Width), rectangle.Top + (rectangle.Height - titleSize.Height) / 2, titleSize.Width, titleSize.Height);
          break;
        case Position.Top:
          titleRectangle = new RectangleF(rectangle.Left + (rectangle.Width - titleSize.Width) / 2, rectangle.Top, titleSize.Width, titleSize.Height);
          break;
        case Position.Bottom:
          titleRectangle = new RectangleF(rectangle.Left + (rectangle.Width - titleSize.Width) / 2, rectangle.Top + (rectangle.Height - titleSize.Height), titleSize.Width, titleSize.Height);
          break;
      }
      this._rectangle(titleRectangle);
    }

    protected override void _renderContent(_RenderContext context) {
      var engine           = context._render();
      engine.beginTransform();
      Utils._applyStyle(engine, this.___legendView._data()._plotAreaView()._dvView()._option().legend.titleStyle);
      Utils._applyStyle(engine, this.___legendView._data()._plotAreaView()._option().legend.titleStyle);
      Utils._applyStyle(engine, this.___legendView._data()._option()?.titleStyle);
      var rectangle        = this._rectangle();
      var title            = this._legendView().title;

      engine.startGroup(Utils.___Constant_Core_Title_ClassName);
      // Only a null title is skipped here. An empty one was given a zero-size rectangle by
      // `_layout`.
      if (title != null) {
        engine.drawString(title, new PointF(rectangle.Left, rectangle.Bottom));
      }
      engine.endGroup();
      engine.restoreTransform();
    }

    protected void _applyStyle(IRender engine) {
      Utils._applyStyle(engine, this._legendView()._plotAreaView()._dvView()._option().legend.titleStyle);
      Utils._applyStyle(engine, this._legendView()._plotAreaView()._option().legend.titleStyle);
      Utils._applyStyle(engine, this._legendView()._data()._option()?.titleStyle);
    }

    /// <summary>
    /// Reports a hit inside the title rectangle with this view but no model attached.
    /// </summary>
    internal override HitTestEventArgs onHitted(MotionEvent mEvent) {
      if (mEvent.contains(this._rectangle())) {
        return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), null, null, this, new List<ElementType>() { ElementType.LegendItem }, null);
      }
      return null;
    }
  }
}
