/*
 * Text part of a legend item. It shortens the item title once, at construction, and then measures,
 * places and draws that shortened text. Positions come from the owning item's `_layout`, which
 * passes in the top-left point to use.
 */
using DataVisualization.models;
using DataVisualization.options;
using System.Drawing;

namespace DataVisualization {
  internal class _LegendLabelView : _View {
    private readonly _LegendItemView  ___legendItemView;
    private readonly static int       ___PADDING  = 10;
    private readonly static string    ___END      = "...";
    private readonly string           ___title;

    public _LegendLabelView(_LegendItemView legendItemView) {
      this.___legendItemView  = legendItemView;
      // Must follow the field assignment above, because `_generateTitle` reaches the legend view
      // through `_legendItemView()`. The title is computed only once, so later changes to the item
      // title or to ellipsize are not picked up.
      this.___title           = this._generateTitle(legendItemView._data());
    }

    public _LegendItemView _legendItemView() {
      return this.___legendItemView;
    }

    public string _title() {
      return this.___title;
    }

    /// <summary>
    /// Unlike `_title()`, returns the full, untruncated item title.
    /// </summary>
    public string _label() {
      return this._legendItemView()._data()._title();
    }

    public double _padding() {
      return ___PADDING;
    }

    #region Private methods
    /// <summary>
    /// Keeps the first `ellipsize` characters and appends "...". Example: ellipsize 5 and "Revenue"
    /// give "Reven...". A null title or ellipsize, a value of 0 or less, or a value not shorter
    /// than the title returns the title unchanged.
    /// </summary>
    private string _generateTitle(_LegendItem data) {
      var title     = data._title();
      var ellipsize = this._legendItemView()._legendView()._ellipsize();
      if (ellipsize != null && title != null) {
        if (ellipsize > 0 && ellipsize < title.Length) {
          return title.Substring(0, (int)ellipsize.Value) + ___END;
        }
      }
      return title;
    }

    #endregion Private methods

    public SizeF _measure(IRender engine, SizeF suggestedSize) {
      var title  = this._title();
      // An empty or null title is measured as "A", so the row still reserves one line of text. The
      // result is clamped to the suggested size.
      var layoutSize = !string.IsNullOrEmpty(title) ? engine.measureString(title) : engine.measureString("A");
      if (layoutSize.Width > suggestedSize.Width) {
        layoutSize.Width = suggestedSize.Width;
      }
      if (layoutSize.Height > suggestedSize.Height) {
        layoutSize.Height = suggestedSize.Height;
      }
      return layoutSize;
    }

    public override void _layout(IRender engine, RectangleF rectangle) {
      var title  = this._title();
      // Here an empty title gets zero width but still the height of "A". The size is not clamped,
      // and only the left and top of the given rectangle are used.
      var layoutSize = !string.IsNullOrEmpty(title) ? engine.measureString(title) : new SizeF(0, engine.measureString("A").Height);
      switch (this._legendItemView()._legendView()._labelPosition()) {
        case Position.Left:
          this._rectangle(new RectangleF(rectangle.Left, rectangle.Top, layoutSize.Width, layoutSize.Height));
          break;
        case Position.Right:
          this._rectangle(new RectangleF(rectangle.Left, rectangle.Top, layoutSize.Width, layoutSize.Height));
          break;
        case Position.Top:
          this._rectangle(new RectangleF(rectangle.Left, rectangle.Top, layoutSize.Width, layoutSize.Height));
          break;
        case Position.Bottom:
          this._rectangle(new RectangleF(rectangle.Left, rectangle.Top, layoutSize.Width, layoutSize.Height));
          break;
      }
    }

    protected override void _renderContent(_RenderContext context) {
      var rectangle = this._rectangle();
      // The text is anchored at the rectangle's left-bottom corner, the same anchor the legend
      // title view uses.
      context._render().drawString(this._title(), new PointF(rectangle.Left, rectangle.Bottom));
    }
  }
}
