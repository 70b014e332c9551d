/*
 * Measures and lays out a vertical line axis that draws only its tick labels. _measure takes the
 * widest label plus horizontal padding as the axis thickness and records it in the label height
 * list. _layoutContent needs the plot content rectangle that the swing layout policy puts on the
 * render context. It places each label centered across the axis rectangle, at the y that the scale
 * gives for its tick. The layout rectangle arrives with width and height swapped and is swapped
 * back before use.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
  public class _SwingVerticalLineAxisView : _VerticalLineAxisView<ICartesianCoordinateSystemView> {
    public _SwingVerticalLineAxisView(
      ICartesianCoordinateSystemView coordinateSystemView,
      IAxisDefinition axisDefinition
    ) : base(coordinateSystemView, axisDefinition) {
    }

    public override IAxisViewMetricsResult _measure(IRender render, ISize suggestedSize) {
      // Starts as (suggested height, 0); the height is replaced below by the label thickness or by
      // the empty-axis height.
      ISize axisSize = new _Size(suggestedSize.height, 0);

      this._scaleModel._scale._refresh();
      ArrayExtension.splice<double>(this._axisLabelHeightList, 0, null);
      // Styles are applied between beginTransform and restoreTransform, so the state used for
      // measuring is removed again afterwards.
      render.beginTransform();
      _OptionUtility._applyStyleOption(render, this._style());
      _OptionUtility._applyTextStyleOption(render, this._textStyle());

      double suggestedHeight = 0;
      ISize labelMaxSize = null;
      AxisPosition? labels = this._labels();
      if (labels != AxisPosition.None) {
        double padding = 0;
        IPaddingOption labelPadding = this._labelStyle().padding;
        // Without a padding option the default label padding counts on both sides; otherwise the
        // option's left and right values are summed.
        padding = labelPadding == null ? this._definition._getDefaultLabelPadding() * 2 : labelPadding.left.value + labelPadding.right.value;
        labelMaxSize = this._measureLabels(render, suggestedSize);
        // The widest label sets the thickness; for example, a label 30 wide with a default padding
        // of 5 gives 30 + 10 = 40, while a width of 0 adds no padding.
        suggestedHeight += labelMaxSize.width;
        if (suggestedHeight > 0) {
          suggestedHeight += padding;
        }
      }
      // Mutates the caller's suggested size, shrinking its width by the space the labels take.
      suggestedSize.width -= suggestedHeight;

      ArrayExtension.push<double>(this._axisLabelHeightList, suggestedHeight);
      render.restoreTransform();

      if (this._isEmpty()) {
        axisSize.height = this._emptyAxisHeight;
      } else {
        axisSize.height = suggestedHeight;
      }

      // An axis with no position reports a zero measured size but still returns its label sizes.
      ISize measureSize = this._position() != AxisPosition.None ? axisSize : new _Size(0, 0);
      return new _AxisViewMetricsResult(
        measureSize,
        new _Size(axisSize.width, 0),
        new _Size(axisSize.width, suggestedHeight),
        labelMaxSize,
        null
      );
    }

    protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context) {
      IRectangle plotLogicRect = context._lineCartesianCoordinateSystemContent;
      // Width and height are swapped back from the rectangle the layout policy built.
      this._updateRectangle(new _Rectangle(rectangle.left, rectangle.top, rectangle.height, rectangle.width));

      // Without the content rectangle from the layout policy, only the axis rectangle is updated.
      if (plotLogicRect == null) {
        return;
      }

      // Negative sizes are clamped to 0 on the context's rectangle object itself.
      if (plotLogicRect.width < 0) {
        plotLogicRect.width = 0;
      }

      if (plotLogicRect.height < 0) {
        plotLogicRect.height = 0;
      }

      this._scaleModel._scale._refresh();
      this._plotRectangle = plotLogicRect;
      this._layoutLabelViews(render, new _Rectangle(rectangle.left, rectangle.top, rectangle.height, rectangle.width), context);
      if (this._overlappingLabels() != OverlappingLabels.Overlap) {
        this._overlapAxis(context);
      }

      this._setMargin();
    }

    protected override void _layoutLabelViews(IRender render, IRectangle rectangle, IRenderContext context) {
      render.beginTransform();
      _OptionUtility._applyTextStyleOption(render, this._textStyle());
      _OptionUtility._applyTextStyleOption(render, this._labelStyle());

      List<IAxisTickLabelView> labelViews = this._majorTickLabelViews();
      double rotated = this._getCorrectAngle().Value;

      // Every label is measured in a first pass, so the second pass can read each text's measured
      // size.
      foreach (IAxisTickLabelView label in labelViews) {
        AxisPosition? labels = this._labels();
        if (labels != AxisPosition.None) {
          ISize labelOverflowSize = this._labelsOverflowSize(render, rectangle.size, label, labelViews.Count, this._getCorrectAngle().Value);
          label._measure(render, labelOverflowSize);
        }
      }

      foreach (IAxisTickLabelView label in labelViews) {
        AxisPosition? labels = this._labels();
        ISize measure = labels != AxisPosition.None ? label._textView()._getMeasureInfo()._size : new _Size(0, 0);
        double? y = this._scaleModel._scale.value(label.tick);
        // A tick that the scale cannot map to a y value is hidden and skipped.
        if (!y.HasValue || Functions.isNaN(y)) {
          label._visible = false;
          continue;
        }

        double padding = this._definition._getDefaultLabelPadding();
        double padding2 = this._definition._getDefaultLabelPadding();
        IPaddingOption labelStylePadding = this._labelStyle().padding;
        if (labelStylePadding != null) {
          padding = labelStylePadding.left.value;
          padding2 = labelStylePadding.right.value;
        }

        _Rectangle textRect = new _Rectangle(rectangle.left + padding, rectangle.top, rectangle.width - padding - padding2, rectangle.height);
        double angle = _Utility._degreeToRadian(rotated);
        // The anchor is the horizontal center of the padded rectangle at the tick's y, and the
        // label's rectangle is centered on it with the measured text size.
        _Point textAnchor = new _Point(textRect.center.x, y.Value);

        label._setTextAngle(rotated);
        label._setRotatedRectangle(
          new _RectangleShape(textAnchor.x, textAnchor.y, measure.width, measure.height, angle)
        );
        label._setTextLocation(textAnchor);

        label._layout(render, new _Rectangle(
          textAnchor.x - measure.width / 2,
          textAnchor.y - measure.height / 2,
          measure.width,
          measure.height
        ), context);
      }
    }

    protected override void _renderContentGroup(IRender groupRender, IRenderContext context) {
      // Only the tick labels are rendered here.
      this._renderLabelViews(groupRender, context);
    }
  }
}
