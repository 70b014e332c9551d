/*
 * Lays out and draws one legend entry, made of a symbol and a text label. Measuring, layout and
 * rendering each run inside a beginTransform/restoreTransform pair after `_applyStyle`, so the
 * filtered and hover text styles affect both size and drawing. The item's padding is taken out
 * first, then the label is measured, and the symbol size is derived from the label height. The
 * legend's label position decides whether symbol and label sit side by side or stacked, with a
 * fixed gap between them. `_layout` stores the symbol rectangle and the item rectangle, and
 * `_renderContent` and `onHitted` read them, so layout must run before rendering or hit testing.
 */
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization {
  internal class _LegendItemView : _View, ILegendItemModel {
    private readonly _ItemizedLegendView    ___legendView;
    private readonly _LegendItem            ___data;
    private readonly _LegendLabelView       ___labelView;
    /// <summary>
    /// Gap between symbol and label along the axis they are placed on. Both `_measure` and
    /// `_layout` add it, so the two stay consistent.
    /// </summary>
    private readonly static int             ___SPACE = 10;
    /// <summary>
    /// Written only by `_layout` and read by `_renderContent` through `_symbolRectangle()`. Until
    /// layout has run it is the default empty rectangle.
    /// </summary>
    private          RectangleF             ___symbolRectangle;
    /// <summary>
    /// Read by `_applyStyle` to decide whether the filtered-out style (or a half-transparent text
    /// fill) is applied.
    /// </summary>
    private          bool                   ___filtered;
    /// <summary>
    /// Only matters while the plot area has a selection. It then picks the selected or the
    /// unselected symbol fill in `_renderContent`.
    /// </summary>
    private          bool                   ___selected;

    public _LegendItemView(_ItemizedLegendView parent, _LegendItem data) {
      this.___legendView = parent;
      this.___data       = data;
      this.___labelView  = new _LegendLabelView(this);
    }

    public bool filtered {
      get {
        return this.___filtered;
      }
      // The setter only stores the value. Nothing is re-measured or redrawn here, so a change
      // shows up on the next measure/layout/render pass.
      set {
        if (this.___filtered != value) {
          this.___filtered = value;
        }
      }
    }

    public bool selected {
      get {
        return this.___selected;
      }
      set {
        if (this.___selected != value) {
          this.___selected = value;
        }
      }
    }

    public bool hover {
      get {
        return this._hover();
      }
      set {
        this._hover(value);
      }
    }

    public ElementType type {
      get {
        return ElementType.LegendItem;
      }
    }

    /// <summary>
    /// Explicit interface implementation that hands back the same legend view as the typed `parent`
    /// property.
    /// </summary>
    IModel IModel.parent {
      get {
        return this.parent;
      }
    }

    public IItemizedLegendModel parent {
      get {
        return this._legendView();
      }
    }

    /// <summary>
    /// Returns the full item title. The label view may display a shortened copy of it.
    /// </summary>
    public string title {
      get {
        return this._data()._title();
      }
    }
    public double size {
      get {
        return this._data()._size();
      }
    }
    public string color {
      get {
        return this._data()._color();
      }
    }
    public string shape {
      get {
        return this._data()._shape();
      }
    }

    #region Internal members
    public _LegendItem _data() {
      return this.___data;
    }

    public _ItemizedLegendView _legendView() {
      return this.___legendView;
    }
    #endregion Internal members

    #region Protected members
    protected _LegendLabelView _labelView() {
      return this.___labelView;
    }
    protected RectangleF _symbolRectangle() {
      return this.___symbolRectangle;
    }
    /// <summary>
    /// Returns the first non-empty padding from three levels: the legend's own option (treated as
    /// empty when that option is null), then the plot area's legend option, then the top-level
    /// legend option. If none is set, it returns a new empty padding.
    /// </summary>
    protected _PaddingOption _paddings() {
      var paddings = this._legendView()._data()._option() == null ? new _PaddingOption() : this._legendView()._data()._option().itemPadding;
      if (!paddings._isEmpty()) {
        return paddings;
      }

      paddings = this._legendView()._plotAreaView()._option().legend.itemPadding;
      if (!paddings._isEmpty()) {
        return paddings;
      }

      paddings = this._legendView()._plotAreaView()._dvView()._option().legend.itemPadding;
      if (!paddings._isEmpty()) {
        return paddings;
      }

      return new _PaddingOption();
    }
    #endregion Protected members

    #region Public methods
    /// <summary>
    /// The legend manager can be of either of two types. A plot legend yields the data points tied
    /// to this item, a plot-area legend yields the related series, and any other manager yields an
    /// empty list.
    /// </summary>
    public List<IModel> relatedModels() {
      var models = new List<IModel>();
      var mgr    = this._legendView()._data()._legendManager();
      if (mgr.IsType<_PlotLegendManager>()) {
        foreach (var v in mgr.GetValue<_PlotLegendManager>()._relatedPointsFromLegendItem(this)) {
          models.Add(v);
        }
      } else if (mgr.IsType<_PlotAreaLegendManager>()) {
        foreach (var v in mgr.GetValue<_PlotAreaLegendManager>()._relatedSeriesListFromLegendItem(this)) {
          models.Add(v);
        }
      }
      return models;
    }

    /// <summary>
    /// Unlike `_measure`, this applies no style and removes no padding. The label only feeds the
    /// label height into `_calculateSymbolSize`.
    /// </summary>
    public SizeF _measureSymbolSize(IRender engine, SizeF suggestedSize) {
      var labelSize = this._labelView()._measure(engine, suggestedSize);
      return this._calculateSymbolSize(labelSize);
    }

    /// <summary>
    /// Example for Right: label 50x14, no item size, so the symbol is 32x11.2. The content is then
    /// 50+32+10 = 92 wide and max(11.2, 14) = 14 high. After clamping, the padding is added back.
    /// </summary>
    public SizeF _measure(IRender engine, SizeF suggestedSize) {
      engine.beginTransform();
      this._applyStyle(engine);

      var paddings = this._paddings();
      // Paddings are taken off before measuring and added back at the end, so the returned size
      // includes padding.
      suggestedSize.Width  -= (float)(paddings.left + paddings.right);
      suggestedSize.Height -= (float)(paddings.top + paddings.bottom);

      var layoutSize       =new SizeF(0, 0);
      var labelSize        = this._labelView()._measure(engine, suggestedSize);
      var symbolSize       = this._calculateSymbolSize(labelSize);
      // Left and Right place symbol and label side by side (widths add, height is the larger one).
      // Top and Bottom stack them (heights add, width is the larger one). Any other position
      // leaves the content size at zero.
      switch (this._legendView()._labelPosition()) {
        case Position.Left:
          layoutSize.Width  += labelSize.Width + symbolSize.Width + ___SPACE;
          layoutSize.Height += symbolSize.Height > labelSize.Height ? symbolSize.Height : labelSize.Height;
          break;
        case Position.Right:
          layoutSize.Width  += labelSize.Width + symbolSize.Width + ___SPACE;
          layoutSize.Height += symbolSize.Height > labelSize.Height ? symbolSize.Height : labelSize.Height;
          break;
        case Position.Top:
          layoutSize.Width  += labelSize.Width > symbolSize.Width ? labelSize.Width : symbolSize.Width;
          layoutSize.Height += symbolSize.Height + labelSize.Height + ___SPACE;
          break;
        case Position.Bottom:
          layoutSize.Width  += labelSize.Width > symbolSize.Width ? labelSize.Width : symbolSize.Width;
          layoutSize.Height += symbolSize.Height + labelSize.Height + ___SPACE;
          break;
      }
      // The content is clamped to the suggested size minus padding, so adding padding back never
      // exceeds the original suggested size. Example: suggested 100, padding 20, content 92 gives
      // 80+20 = 100.
      if (layoutSize.Width > suggestedSize.Width) {
        layoutSize.Width = suggestedSize.Width;
      }
      if (layoutSize.Height > suggestedSize.Height) {
        layoutSize.Height = suggestedSize.Height;
      }
      layoutSize.Width  += (float)(paddings.left + paddings.right);
      layoutSize.Height += (float)(paddings.top + paddings.bottom);
      // Pairs with `beginTransform` so the styles applied for measuring do not leak into the
      // caller's engine state.
      engine.restoreTransform();

      return layoutSize;
    }


    /// <summary>
    /// `legendSymbolSize` supplies only the width, which replaces the computed symbol width. The
    /// symbol height stays derived from the label.
    /// </summary>
    public void _layout(IRender engine, RectangleF rectangle, SizeF legendSymbolSize) {
      engine.beginTransform();
      this._applyStyle(engine);

      var paddings        = this._paddings();
      // Inner area after padding. Every child position below is relative to this rectangle, while
      // the item's own rectangle starts from the unpadded one.
      var availableRect   = new RectangleF((float)(rectangle.Left + paddings.left), (float)(rectangle.Top + paddings.top), (float)(rectangle.Width - paddings.left - paddings.right), (float)(rectangle.Height - paddings.top - paddings.bottom));
      var labelSize       = this._labelView()._measure(engine, new SizeF(availableRect.Width, availableRect.Height));
      var symbolSize      = this._calculateSymbolSize(labelSize);
      symbolSize.Width    = legendSymbolSize.Width;
      var labelPosition   = this._legendView()._labelPosition();
      switch (labelPosition) {
        // Label on the left and symbol flush with the right inner edge, both centred vertically in
        // the taller of the two. Example: label height 14, symbol height 11.2 gives the symbol a
        // 1.4 top offset.
        case Position.Left: {
            var maxHeight = Math.Max(labelSize.Height, symbolSize.Height);
            this.___symbolRectangle = new RectangleF(
              availableRect.Right - symbolSize.Width,
              availableRect.Top + (maxHeight - symbolSize.Height) / 2,
              symbolSize.Width,
              symbolSize.Height
            );
            this._labelView()._layout(engine, new RectangleF(availableRect.Left, availableRect.Top + (maxHeight - labelSize.Height) / 2, labelSize.Width, labelSize.Height));
            // The item rectangle keeps the full given width but is only as tall as the content
            // plus vertical padding. `onHitted` tests against it.
            this._rectangle(new RectangleF(rectangle.Left, rectangle.Top, rectangle.Width, (float)(maxHeight + paddings.top + paddings.bottom)));
            break;
          }
        // Symbol at the left inner edge, label starting after the symbol width plus the gap, both
        // vertically centred.
        case Position.Right: {
            var maxHeight = Math.Max(labelSize.Height, symbolSize.Height);
            this.___symbolRectangle = new RectangleF(
              availableRect.Left,
              availableRect.Top + (maxHeight - symbolSize.Height) / 2,
              symbolSize.Width,
              symbolSize.Height
            );
            this._labelView()._layout(engine, new RectangleF(availableRect.Left + symbolSize.Width + ___SPACE, availableRect.Top + (maxHeight - labelSize.Height) / 2, labelSize.Width, labelSize.Height));
            this._rectangle(new RectangleF(rectangle.Left, rectangle.Top, rectangle.Width, (float)(maxHeight + paddings.top + paddings.bottom)));
            break;
          }
        // Label above and symbol below it after the gap, both centred horizontally within the
        // wider of the two. The item rectangle shrinks to the content width plus horizontal
        // padding.
        case Position.Top: {
            var maxWidth = Math.Max(labelSize.Width, symbolSize.Width);
            this.___symbolRectangle = new RectangleF(
              availableRect.Left + (maxWidth - symbolSize.Width) / 2,
              availableRect.Top + labelSize.Height + ___SPACE,
              symbolSize.Width,
              symbolSize.Height
            );
            this._labelView()._layout(
              engine,
              new RectangleF(availableRect.Left + (maxWidth - labelSize.Width) / 2, availableRect.Top, labelSize.Width, labelSize.Height)
            );
            this._rectangle(
              new RectangleF(rectangle.Left, rectangle.Top, (float)(maxWidth + paddings.left + paddings.right), symbolSize.Height + labelSize.Height + (float)(___SPACE + paddings.top + paddings.bottom))
            );
            break;
          }
        // Mirror of Top: symbol first, label below it after the gap.
        case Position.Bottom: {
            var maxWidth = Math.Max(labelSize.Width, symbolSize.Width);
            this.___symbolRectangle = new RectangleF(
              availableRect.Left + (maxWidth - symbolSize.Width) / 2,
              availableRect.Top,
              symbolSize.Width,
              symbolSize.Height
            );
            this._labelView()._layout(
              engine,
              new RectangleF(availableRect.Left + (maxWidth - labelSize.Width) / 2, availableRect.Top + symbolSize.Height + ___SPACE, labelSize.Width, labelSize.Height)
            );
            this._rectangle(
              new RectangleF(rectangle.Left, rectangle.Top, (float)(maxWidth + paddings.left + paddings.right), symbolSize.Height + labelSize.Height + (float)(___SPACE + paddings.top + paddings.bottom))
            );
            break;
          }
      }
      engine.restoreTransform();
    }

    /// <summary>
    /// Draws the label and then the symbol inside one label-class group. Before drawing, it sets
    /// the series color, fill color and style on the item's symbol object.
    /// </summary>
    protected override void _renderContent(_RenderContext context) {
      var engine = context._render();
      engine.beginTransform();
      this._applyStyle(engine);
      engine.startGroup(Utils.___Constant_Core_Label_ClassName);
      this._labelView()._render(context);
      // render symbol
      var symbol = this._data()._symbol();
      if (symbol != null) {
        symbol._seriesColor(this._data()._seriesColor());
        string selectionFillColor = null;
        // A selection fill is chosen only while something in the plot area is selected. Otherwise
        // the item's own color applies, and "black" when that is empty too.
        if (context._hasSelectionInPlotArea()) {
          if (this.selected) {
            selectionFillColor = this._legendView()._plotAreaView()._dvView()._option().selectedStyle.symbolFill;
          } else {
            selectionFillColor = this._legendView()._plotAreaView()._dvView()._option().unselectedStyle.symbolFill;
          }
        }

        if (!string.IsNullOrEmpty(selectionFillColor)) {
          symbol.color = selectionFillColor;
        } else if (!string.IsNullOrEmpty(this._data()._color())) {
          symbol.color = this._data()._color();
        } else {
          symbol.color = "black";
        }
        symbol._style = this._getSymbolStyle();
        symbol.render(engine, this._symbolRectangle(), null);
      }
      engine.endGroup();
      engine.restoreTransform();
    }

    /// <summary>
    /// Filtered-out styles from the top-level, plot-area and legend options are applied in that
    /// order, so the legend's is applied last. If none of the three is set, the current text fill
    /// is drawn at half its alpha instead. Hover styles from the same three levels are applied
    /// afterwards, on top.
    /// </summary>
    protected void _applyStyle(IRender engine) {
      if (this.filtered) {
        var apply = true;
        var legendStyle = this._legendView()._plotAreaView()._dvView()._option().legend.filteredOutStyle;
        if (legendStyle != null && !legendStyle._isEmpty()) {
          apply = false;
          Utils._applyStyle(engine, legendStyle);
        }
        legendStyle = this._legendView()._plotAreaView()._option().legend.filteredOutStyle;
        if (legendStyle != null && !legendStyle._isEmpty()) {
          apply = false;
          Utils._applyStyle(engine, legendStyle);
        }
        legendStyle = this._legendView()._data()._option()?.filteredOutStyle;
        if (legendStyle != null && !legendStyle._isEmpty()) {
          apply = false;
          Utils._applyStyle(engine, legendStyle);
        }
        if (apply) {
          // Reads the engine's current text fill, which already includes earlier styles. Example:
          // alpha 1 becomes 0.5.
          var color   = _Color.fromCss(engine.textFill);
          color.alpha = color.alpha * 0.5;
          Utils._applyStyle(engine, new _TextStyleOption() {
            color = color.toCss()
          });
        }
      }
      if (this._hover()) {
        var legendStyle = this._legendView()._plotAreaView()._dvView()._option().legend.hoverStyle;
        if (legendStyle != null && !legendStyle._isEmpty()) {
          Utils._applyStyle(engine, legendStyle);
        }
        legendStyle = this._legendView()._plotAreaView()._option().legend.hoverStyle;
        if (legendStyle != null && !legendStyle._isEmpty()) {
          Utils._applyStyle(engine, legendStyle);
        }
        legendStyle = this._legendView()._data()._option()?.hoverStyle;
        if (legendStyle != null && !legendStyle._isEmpty()) {
          Utils._applyStyle(engine, legendStyle);
        }
      }
    }

    #endregion Public methods

    #region Private methods
    /// <summary>
    /// The symbol height is the item size when it is a number and a shown symbol exists. Otherwise
    /// it is 16, reduced to 11.2 when the label has positive height. The width is max(height+16,
    /// 32). Examples: size 20 gives 36x20, and no size with height-0 label gives 32x16.
    /// </summary>
    private SizeF _calculateSymbolSize(SizeF labelSize) {
      var width = 16f;
      if (!double.IsNaN(this._data()._size()) && this._data()._symbol() != null && this._data()._symbol()._showSymbol()) {
        width = (float)this._data()._size();
      } else if (labelSize.Height > 0) {
        width *= 0.7f;
      }
      return new SizeF(Math.Max(width + 16, 32), width);
    }

    /// <summary>
    /// Starts from a style built from the item's style. A null stroke, a NaN stroke width or a null
    /// dash array is filled in from the top-level option style.
    /// </summary>
    private _DataPointStyleOption _getSymbolStyle() {
      var style  = this._legendView()._plotAreaView()._dvView()._option().style;
      var _style = new _DataPointStyleOption(this._data()._style());
      if (_style.stroke == null) {
        _style.stroke = style.stroke;
      }
      if (double.IsNaN(_style.strokeWidth)) {
        _style.strokeWidth = style.strokeWidth;
      }
      if (_style.strokeDasharray == null) {
        _style.strokeDasharray = style.strokeDasharray;
      }
      return _style;
    }
    #endregion Private methods
    /// <summary>
    /// Hits only inside the item rectangle set by `_layout`. The item is reported as both the model
    /// and the view.
    /// </summary>
    internal override HitTestEventArgs onHitted(MotionEvent mEvent) {
      if (mEvent.contains(this._rectangle())) {
        return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), this, null, this, new List<ElementType>() { ElementType.LegendItem });
      }
      return null;
    }
  }
}
