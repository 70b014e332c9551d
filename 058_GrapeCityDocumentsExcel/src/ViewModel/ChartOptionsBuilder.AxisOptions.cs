/*
 * Builds the axis options for a chart view from the chart model's primary and secondary category
 * and value axes, adjusting each for the chart family (scatter, bubble, area, line, funnel,
 * circular, stock). Each Excel axis present is turned into an option by CreateAxisOption. Its
 * range, crossing origin, label side, reversal and grid are then set from the Excel axis and from
 * the axis it crosses. A secondary axis is either merged into the matching primary axis (sharing
 * plot names or its scale) or added on its own, and it goes to the front of the list when it
 * serves "plot1". The method reads the builder's chartModel and encodings, and adds grid line
 * styles to the builder's options list as it goes.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.ViewModel
{
  using AxisPosition = GrapeCity.DataVisualization.Options.AxisPosition;
  using AxisType = GrapeCity.DataVisualization.Options.AxisType;
  using ExcelAxisType = GrapeCity.Documents.Excel.Drawing.AxisType;

  partial class ChartOptionsBuilder
  {
    #region private

    /// <summary>
    /// Returns the axis options in render order, or an empty list when chartModel.Axes is null.
    /// primaryPlots and secondaryPlots name the plots each group's axes serve, and index is passed
    /// on to CreateAxisOption. For a compatible secondary axis that is hidden (or whose shared
    /// primary axis is hidden), combineAxes chooses between joining its plot names onto the shared
    /// primary axis and adding it as its own axis that takes the primary axis's min, max and units.
    /// </summary>
    private List<IAxisOption> CreateAxisOptions(ChartShape chartShape, List<string> primaryPlots, List<string> secondaryPlots, int index, bool combineAxes)
    {
      var axes = chartModel.Axes;

      var list = new List<IAxisOption>();
      bool primaryScatter = IsScatterGroup(chartModel, AxisGroup.Primary);
      bool secondaryScatter = IsScatterGroup(chartModel, AxisGroup.Secondary);
      // True when exactly one group is a scatter group. The secondary category axis is then paired
      // with the primary value axis, and the secondary value axis with the primary category axis,
      // instead of like with like.
      bool reverseYZ = primaryScatter != secondaryScatter;

      bool isCircular = ChartTypeHelper.IsCircularType(chartModel.ChartKind);
      bool isFunnel = ChartTypeHelper.IsFunnel(chartModel.ChartKind);
      var primaryArea = IsAreaGroup(chartModel, AxisGroup.Primary);
      var secondaryArea = IsAreaGroup(chartModel, AxisGroup.Secondary);
      var primaryLine = IsLineGroup(chartModel, AxisGroup.Primary);
      var secondaryLine = IsLineGroup(chartModel, AxisGroup.Secondary);
      var primaryBubble = IsBubbleGroup(chartModel, AxisGroup.Primary);
      var secondaryBubble = IsBubbleGroup(chartModel, AxisGroup.Secondary);
      // Starts as the primary group's flag; it is reassigned for the secondary group before the
      // secondary axes are built.
      var hasSeries = HasSeriesInGroup(chartShape, AxisGroup.Primary);
      bool primaryAllBar = AllBarSeriesInGroup(chartModel, AxisGroup.Primary);
      bool secondaryAllBar = AllBarSeriesInGroup(chartModel, AxisGroup.Secondary);
      double angle;
      // When true, every category range that already has bounds is widened by GetMaxValue over the
      // encodings, above max and below min.
      var hasOffset = HasSeriesOffset();
      bool plot1First;
      // The primary option a secondary axis is compared with and possibly merged into; it is set
      // once for the secondary category axis and again for the secondary value axis.
      IAxisOption sharedAxis = null;
      if (axes != null)
      {
        var primaryCategory = axes.GetAxis(ExcelAxisType.Category, AxisGroup.Primary);
        var primaryValue = axes.GetAxis(ExcelAxisType.Value, AxisGroup.Primary);
        var secondaryCategory = axes.GetAxis(ExcelAxisType.Category, AxisGroup.Secondary);
        var secondaryValue = axes.GetAxis(ExcelAxisType.Value, AxisGroup.Secondary);
        IAxisOption primaryCategoryOption = null;
        IAxisOption primaryValueOption = null;
        IAxisOption secondaryCategoryOption = null;
        IAxisOption secondaryValueOption = null;
        if (primaryCategory != null)
        {
          primaryCategoryOption = this.CreateAxisOption(primaryCategory, AxisType.X, primaryPlots, hasSeries, primaryCategory.HasNumericScale(), index, primaryScatter, primaryBubble, isFunnel, primaryAllBar, secondaryAllBar);
          // Category labels show the raw label text.
          primaryCategoryOption.labelTemplate = "{label}";
          // A text category axis (not numeric, not funnel, stock or area) is drawn on a linear
          // scale, so each category takes a numbered slot starting at 1.
          if (!isFunnel && !primaryCategory.HasNumericScale() && !ChartTypeHelper.IsStockType(chartModel.ChartKind) && !primaryArea)
          {
            primaryCategoryOption.scale = new _ValueScaleOption()
            {
              type = ValueScaleType.Linear
            };
            // Explicit slot bounds are set only when the group is not scatter or line and the
            // chart kind is not an area kind; otherwise the linear scale keeps the bounds
            // CreateAxisOption gave it.
            if (!primaryScatter && !primaryLine && !ChartTypeHelper.IsAreaType(chartShape.Extension.ChartKind))
            {
              var series = chartModel.SeriesCollection.GetSeriesByAxis(AxisGroup.Primary);
              // The first series of the primary group sets the slot count; with no series the
              // count is 0.
              var firstSeries = (series.Count != 0 ? series[0] : null);
              if (primaryCategory.AxisBetweenCategories)
              {
                // Between categories, half a slot is added on each side. For example, 5 points
                // give 0.5..5.5, and no points give 0.5..0.5.
                var maxValue = (double)(firstSeries != null ? firstSeries.XValues.Length : 0) + 0.5;
                primaryCategoryOption.max = new _ValueOption() { value = maxValue, type = ValueOptionType.Number };
                primaryCategoryOption.min = new _ValueOption() { value = Math.Min(maxValue, 0.5), type = ValueOptionType.Number };
              }
              else
              {
                // On tick marks (not between categories) the range is the exact slot count. For
                // example, 5 points give 1..5. With no points Math.Min keeps min at 0, so min never
                // exceeds max.
                var length = (double)(firstSeries != null ? firstSeries.XValues.Length : 0);
                primaryCategoryOption.max = new _ValueOption() { value = length, type = ValueOptionType.Number };
                primaryCategoryOption.min = new _ValueOption() { value = Math.Min(length, 1), type = ValueOptionType.Number };
              }
            }
          }
          // Bubbles on a numeric X axis get half a unit of padding so edge bubbles are not cut
          // off.
          if (primaryBubble && primaryCategory.HasNumericScale())
          {
            primaryCategoryOption.axisPadding = 0.5;
          }
          if (primaryCategory.IsReversed)
          {
            primaryCategoryOption.reversed = true;
          }
          // Runs after the slot bounds so the widening adds to them. For example, 0.5..5.5 with
          // offsets of 0.3 becomes 0.2..5.8.
          if (hasOffset)
          {
            if (primaryCategoryOption.max != null)
              primaryCategoryOption.max.value += GetMaxValue(this.encodings, true);
            if (primaryCategoryOption.min != null)
              primaryCategoryOption.min.value -= GetMaxValue(this.encodings, false);
          }
          // A funnel's category axis is always reversed, whatever IsReversed says.
          if (isFunnel)
          {
            primaryCategoryOption.reversed = true;
          }
          list.Add(primaryCategoryOption);
        }
        else if (isCircular)
          list.Add((IAxisOption)new _AxisOption()
          {
            // A circular chart with no category axis still gets a hidden X axis bound to the
            // primary plots.
            plots = primaryPlots,
            type = AxisType.X,
            position = AxisPosition.None
          });
        if (primaryValue != null)
        {
          // A value axis is always treated as numeric and never as a bubble axis.
          primaryValueOption = this.CreateAxisOption(primaryValue, AxisType.Y, primaryPlots, hasSeries, true, index, primaryScatter, false, isFunnel, primaryAllBar, secondaryAllBar);
          list.Add(primaryValueOption);
          if (primaryCategory != null)
          {
            double categoryCrosses = primaryCategory.GetEffectiveCrossesValue();
            // On a time-scale category axis with a custom crossing, the value axis origin is moved
            // to the crossing date only when that date lies inside the category range; otherwise
            // the origin is left as it is.
            if (primaryCategory.EffectiveCategoryType == CategoryType.TimeScale && primaryCategory.CrossesPosition == AxisCrosses.Custom)
            {
              if (primaryCategoryOption.min.value <= categoryCrosses && primaryCategoryOption.max.value >= categoryCrosses)
              {
                primaryValueOption.origin = new double?(categoryCrosses);
              }
            }
            else
            {
              // Where the category axis sits and where it meets the value axis follow the value
              // axis's CrossesPosition. A reversed value axis flips the category labels to the
              // other side.
              if (primaryCategory.IsVisible)
              {
                if (primaryValue.IsReversed)
                {
                  this.FlipAxisLabelPosition(primaryCategoryOption);
                }
                double valueCrosses = primaryValue.GetEffectiveCrossesValue();
                // Crossing at the maximum puts the category axis on the far side at the value max.
                // A reversed value axis draws its max on the near side, so the side is swapped to
                // Near.
                if (primaryValue.CrossesPosition == AxisCrosses.Maximum)
                {
                  primaryCategoryOption.position = new AxisPosition?(AxisPosition.Far);
                  if (primaryValue.IsReversed)
                  {
                    primaryCategoryOption.position = new AxisPosition?(AxisPosition.Near);
                  }
                  if (primaryValueOption.max != null)
                  {
                    primaryCategoryOption.origin = new double?(primaryValueOption.max.value);
                  }
                }
                else if (primaryValue.CrossesPosition == AxisCrosses.Minimum)
                {
                  // Crossing at the minimum is the mirror case: near side at the value min, or far
                  // side when the value axis is reversed.
                  primaryCategoryOption.position = new AxisPosition?(AxisPosition.Near);
                  if (primaryValue.IsReversed)
                  {
                    primaryCategoryOption.position = new AxisPosition?(AxisPosition.Far);
                  }
                  if (primaryValueOption.min != null)
                  {
                    primaryCategoryOption.origin = new double?(primaryValueOption.min.value);
                  }
                }
                else if (primaryValue.CrossesPosition == AxisCrosses.Custom)
                {
                  // A custom crossing places the category axis at the crossing value given on the
                  // value axis.
                  primaryCategoryOption.origin = new double?(valueCrosses);
                }
                else if (primaryValue.CrossesPosition == AxisCrosses.Automatic && primaryValue.AxisScaleType == GrapeCity.Documents.Excel.ScaleType.Logarithmic)
                {
                  // A logarithmic value axis has no 0: the category axis crosses it at 1.
                  primaryCategoryOption.origin = new double?((double)1);
                }
                else if (!primaryArea && primaryCategory.CrossesPosition != AxisCrosses.Custom && (primaryValueOption.min != null && primaryValueOption.min.value < 0.0 && primaryValueOption.max.value >= 0.0))
                {
                  // Automatic crossing with a range that spans zero puts the category axis at 0.
                  // For example, min -10 and max 20 give an origin of 0; min 5 gives none.
                  primaryCategoryOption.origin = new double?(0.0);
                }
              }
              // The value axis's side follows the category axis's CrossesPosition in the same way,
              // with Near and Far swapped when the category axis is reversed.
              if (primaryValue.IsVisible)
              {
                if (primaryCategory.IsReversed)
                {
                  this.FlipAxisLabelPosition(primaryValueOption);
                }
                if (primaryCategory.CrossesPosition == AxisCrosses.Maximum)
                {
                  primaryValueOption.position = new AxisPosition?(AxisPosition.Far);
                  if (primaryCategory.IsReversed)
                  {
                    primaryValueOption.position = new AxisPosition?(AxisPosition.Near);
                  }
                }
                else if (primaryCategory.CrossesPosition == AxisCrosses.Minimum)
                {
                  primaryValueOption.position = new AxisPosition?(AxisPosition.Near);
                  if (primaryCategory.IsReversed)
                  {
                    primaryValueOption.position = new AxisPosition?(AxisPosition.Far);
                  }
                }
                else if (primaryCategory.CrossesPosition == AxisCrosses.Custom)
                {
                  // A custom category crossing sets the value axis origin to that crossing.
                  primaryValueOption.origin = new double?(categoryCrosses);
                }
                // Runs after the crossing cases above, so a value range that spans zero sets the
                // category origin back to 0, replacing an origin from a custom value crossing.
                if (!primaryArea && primaryCategory.CrossesPosition != AxisCrosses.Custom)
                {
                  if (primaryValue.CrossesPosition == AxisCrosses.Automatic || primaryValue.CrossesPosition == AxisCrosses.Custom)
                  {
                    if (primaryValueOption != null && primaryValueOption.min != null && (primaryValueOption.max != null && primaryValueOption.min.value < 0.0) && primaryValueOption.max.value >= 0.0)
                    {
                      primaryCategoryOption.origin = new double?(0.0);
                    }
                  }
                }
                // In the same way, a category range that spans zero puts the value axis at 0
                // unless the value axis has a custom crossing.
                if (primaryValue.CrossesPosition != AxisCrosses.Custom)
                {
                  if (primaryCategory.CrossesPosition == AxisCrosses.Automatic || primaryCategory.CrossesPosition != AxisCrosses.Custom)
                  {
                    if (primaryCategoryOption != null && primaryCategoryOption.min != null && (primaryCategoryOption.max != null && primaryCategoryOption.min.value < 0.0) && primaryCategoryOption.max.value >= 0.0)
                    {
                      primaryValueOption.origin = new double?(0.0);
                    }
                  }
                }
              }
            }
          }
          if (primaryValue.IsReversed)
            primaryValueOption.reversed = true;
          // In area groups the value labels are rotated 90 degrees back. An angle of 45 becomes
          // -45, and with no angle in the list -90 is added. A null first angle is left as it is.
          if (primaryArea)
          {
            if (primaryValueOption.labelAngle.Count > 0)
            {
              double? nullable = primaryValueOption.labelAngle[0];
              if (nullable.HasValue)
              {
                nullable = primaryValueOption.labelAngle[0];
                angle = nullable.Value;
                primaryValueOption.labelAngle.RemoveAt(0);
                primaryValueOption.labelAngle.Insert(0, new double?(angle - 90.0));
              }
            }
            else
            {
              angle = 0.0;
              primaryValueOption.labelAngle.Insert(0, new double?(angle - 90.0));
            }
            // The area category axis takes its major grid style from the value axis format, with
            // width 1 when StartValue is 0. The style is registered in options, and the range is
            // reset to 1..labels+1 (4 labels give 1..5), replacing any bounds and offsets set
            // above.
            if (primaryCategoryOption != null)
            {
              var gridLine = this.BuildLineOptions(primaryValue.Format, false, true, false);
              primaryCategoryOption.majorGridStyle.stroke = gridLine.Color;
              primaryCategoryOption.majorGridStyle.strokeWidth = new double?((gridLine.StartValue != 0.0 ? gridLine.StartValue : 1.0));
              primaryCategoryOption.majorGridStyle.strokeDasharray = gridLine.Caption;
              this.options.Add((IOption)primaryCategoryOption.majorGridStyle);
              primaryCategoryOption.majorGrid = true;
              int start = 1;
              primaryCategoryOption.min = new _ValueOption()
              {
                value = (double)start,
                type = ValueOptionType.Number
              };
              primaryCategoryOption.max = new _ValueOption()
              {
                value = (double)(this.GetMaxLabelCount(this.encodings) + start),
                type = ValueOptionType.Number
              };
            }
          }
          // Sunburst values are shown as percentages.
          if (primaryValue.Chart.ChartKind == ChartType.Sunburst)
          {
            primaryValueOption.scale = new _ValueScaleOption()
            {
              type = ValueScaleType.Percentage
            };
          }
        }
        else if (isCircular)
          list.Add((IAxisOption)new _AxisOption()
          {
            // A circular chart with no value axis gets a hidden percentage Y axis for the primary
            // plots.
            plots = primaryPlots,
            type = AxisType.Y,
            position = AxisPosition.None,
            scale = new _ValueScaleOption()
            {
              type = ValueScaleType.Percentage
            }
          });
        else if (isFunnel)
          list.Add((IAxisOption)new _AxisOption()
          {
            // A funnel with no value axis gets a hidden Y axis for the primary plots.
            plots = primaryPlots,
            type = AxisType.Y,
            position = AxisPosition.None
          });
        // From here hasSeries describes the secondary group.
        hasSeries = HasSeriesInGroup(chartShape, AxisGroup.Secondary);
        if (secondaryCategory != null)
        {
          // The secondary category axis is matched with the primary category axis, or with the
          // primary value axis when only one group is scatter.
          sharedAxis = primaryCategoryOption;
          if (reverseYZ)
            sharedAxis = primaryValueOption;
          secondaryCategoryOption = this.CreateAxisOption(secondaryCategory, AxisType.X, secondaryPlots, hasSeries, secondaryCategory.HasNumericScale(), index, secondaryScatter, secondaryBubble, false, primaryAllBar, secondaryAllBar);
          // Axes are compared by their role: for a scatter group the value axis stands in for the
          // category axis.
          bool compatible = AreSeriesCompatible(primaryScatter ? primaryValue : primaryCategory, secondaryScatter ? secondaryValue : secondaryCategory);
          // Merging is tried only when neither group is all bars. If neither the secondary nor the
          // shared axis is hidden, this branch adds no secondary category option at all.
          if (!primaryAllBar && !secondaryAllBar && compatible && sharedAxis != null)
          {
            // A hidden secondary axis either adds its plots to the shared axis, or is added with
            // the shared axis's min, max and units so both groups use one scale.
            if (!reverseYZ && secondaryCategoryOption.position == AxisPosition.None)
            {
              if (combineAxes)
              {
                sharedAxis.plots.AddRange((IEnumerable<string>)secondaryCategoryOption.plots);
              }
              else
              {
                secondaryCategoryOption.max = sharedAxis.max;
                secondaryCategoryOption.min = sharedAxis.min;
                secondaryCategoryOption.majorUnit = sharedAxis.majorUnit;
                secondaryCategoryOption.minorUnit = sharedAxis.minorUnit;
                list.Add(secondaryCategoryOption);
              }
            }
            else if (sharedAxis.position == AxisPosition.None)
            {
              if (combineAxes)
              {
                secondaryCategoryOption.plots.AddRange((IEnumerable<string>)sharedAxis.plots);
                sharedAxis.plots.AddRange((IEnumerable<string>)secondaryCategoryOption.plots);
              }
              else
              {
                secondaryCategoryOption.max = sharedAxis.max;
                secondaryCategoryOption.min = sharedAxis.min;
                secondaryCategoryOption.majorUnit = sharedAxis.majorUnit;
                secondaryCategoryOption.minorUnit = sharedAxis.minorUnit;
                list.Add(secondaryCategoryOption);
              }
            }
          }
          else
          {
            // Otherwise the secondary category axis gets its own range. This follows the primary
            // rules, but min is fixed at 0.5 or 1 and the chart-kind area check is not made.
            if (!secondaryCategory.HasNumericScale() && !ChartTypeHelper.IsStockType(chartModel.ChartKind) && !secondaryArea)
            {
              secondaryCategoryOption.scale = new _ValueScaleOption()
              {
                type = ValueScaleType.Linear
              };
              if (!secondaryScatter && !secondaryLine)
              {
                var firstSeries = chartModel.SeriesCollection.GetSeriesByAxis(AxisGroup.Secondary)[0];
                if (secondaryCategory.AxisBetweenCategories)
                {
                  secondaryCategoryOption.min = new _ValueOption()
                  {
                    value = 0.5,
                    type = ValueOptionType.Number
                  };
                  // For example, 3 points give 0.5..3.5 between categories, or 1..3 on tick marks.
                  var maxValue = (double)(firstSeries != null ? firstSeries.XValues.Length : 0) + 0.5;
                  secondaryCategoryOption.max = new _ValueOption()
                  {
                    value = maxValue,
                    type = ValueOptionType.Number
                  };
                }
                else
                {
                  secondaryCategoryOption.min = new _ValueOption()
                  {
                    value = 1.0,
                    type = ValueOptionType.Number
                  };
                  double length = (double)(firstSeries != null ? firstSeries.XValues.Length : 0);
                  secondaryCategoryOption.max = new _ValueOption()
                  {
                    value = length,
                    type = ValueOptionType.Number
                  };
                }
              }
            }
            if (secondaryBubble && secondaryCategory.HasNumericScale())
              secondaryCategoryOption.axisPadding = 0.5;
            if (secondaryArea)
            {
              // A secondary area axis takes its grid style from its own extension and uses the
              // range 1..labels+1, like the primary area case.
              var gridLine = this.BuildLineOptions(((ChartNodeBase)secondaryCategory).Extension, false, true, false);
              secondaryCategoryOption.majorGridStyle.stroke = gridLine.Color;
              secondaryCategoryOption.majorGridStyle.strokeWidth = new double?((gridLine.StartValue != 0.0 ? gridLine.StartValue : 1.0));
              secondaryCategoryOption.majorGridStyle.strokeDasharray = gridLine.Caption;
              this.options.Add((IOption)secondaryCategoryOption.majorGridStyle);
              secondaryCategoryOption.majorGrid = true;
              secondaryCategoryOption.min = new _ValueOption()
              {
                value = 1.0,
                type = ValueOptionType.Number
              };
              secondaryCategoryOption.max = new _ValueOption()
              {
                value = (double)(this.GetMaxLabelCount(this.encodings) + 1),
                type = ValueOptionType.Number
              };
            }
            // Offsets widen the secondary range in the same way as the primary one, after the
            // fixed bounds.
            if (hasOffset)
            {
              if (secondaryCategoryOption.max != null)
                secondaryCategoryOption.max.value += this.GetMaxValue(this.encodings, true);
              if (secondaryCategoryOption.min != null)
                secondaryCategoryOption.min.value -= this.GetMaxValue(this.encodings, false);
            }
            // The axis group that holds "plot1" goes first, both in the list and in merged plot
            // lists.
            plot1First = secondaryPlots.IndexOf("plot1") > -1;
            bool separateAxis;
            if (sharedAxis != null)
            {
              AxisPosition? position1 = secondaryCategoryOption.position;
              AxisPosition? position2 = sharedAxis.position;
              // Two nullable positions count as the same only when both have values that are equal
              // or both are null. A missing shared axis always means a separate axis.
              separateAxis = !(position1.GetValueOrDefault() == position2.GetValueOrDefault() & position1.HasValue == position2.HasValue);
            }
            else
              separateAxis = true;
            // A separate or area secondary axis is added as its own entry; otherwise its plots are
            // joined into the shared axis.
            if (separateAxis || secondaryArea)
            {
              if (plot1First)
                list.Insert(0, (IAxisOption)secondaryCategoryOption);
              else
                list.Add((IAxisOption)secondaryCategoryOption);
            }
            else if (plot1First)
            {
              // A new list is built so the secondary plots come before the shared axis's plots.
              var stringList = new List<string>();
              stringList.AddRange((IEnumerable<string>)secondaryCategoryOption.plots);
              stringList.AddRange((IEnumerable<string>)sharedAxis.plots);
              sharedAxis.plots = stringList;
            }
            else
            {
              var stringList = new List<string>();
              stringList.AddRange((IEnumerable<string>)sharedAxis.plots);
              stringList.AddRange((IEnumerable<string>)secondaryCategoryOption.plots);
              sharedAxis.plots = stringList;
            }
            if (secondaryCategory.IsReversed)
              secondaryCategoryOption.reversed = true;
          }
        }
        if (secondaryValue != null)
        {
          // The secondary value axis is matched with the primary value axis, or with the primary
          // category axis when only one group is scatter.
          sharedAxis = primaryValueOption;
          if (reverseYZ)
            sharedAxis = primaryCategoryOption;
          secondaryValueOption = this.CreateAxisOption(secondaryValue, AxisType.Y, secondaryPlots, hasSeries, true, index, secondaryScatter, false, false, primaryAllBar, secondaryAllBar);
          if (AreSeriesCompatible(primaryScatter ? primaryCategory : primaryValue, secondaryScatter ? secondaryCategory : secondaryValue) && sharedAxis != null)
          {
            // The shared maximum is raised to cover both groups. For example, maxima of 100 and
            // 250 leave the shared axis at 250.
            if (sharedAxis.max != null && secondaryValueOption.max != null)
            {
              var val = Math.Max(sharedAxis.max.value, secondaryValueOption.max.value);
              sharedAxis.max.value = val;
            }
            // The same hidden-axis rules as for the secondary category axis decide whether plots
            // are combined or the scale is copied.
            if (secondaryValueOption.position == AxisPosition.None)
            {
              if (combineAxes)
              {
                sharedAxis.plots.AddRange((IEnumerable<string>)secondaryValueOption.plots);
              }
              else
              {
                secondaryValueOption.max = sharedAxis.max;
                secondaryValueOption.min = sharedAxis.min;
                secondaryValueOption.majorUnit = sharedAxis.majorUnit;
                secondaryValueOption.minorUnit = sharedAxis.minorUnit;
                list.Add(secondaryValueOption);
              }
            }
            else if (sharedAxis.position == AxisPosition.None)
            {
              if (combineAxes)
              {
                secondaryValueOption.plots.AddRange((IEnumerable<string>)sharedAxis.plots);
                sharedAxis.plots.AddRange((IEnumerable<string>)secondaryValueOption.plots);
              }
              else
              {
                secondaryValueOption.max = sharedAxis.max;
                secondaryValueOption.min = sharedAxis.min;
                secondaryValueOption.majorUnit = sharedAxis.majorUnit;
                secondaryValueOption.minorUnit = sharedAxis.minorUnit;
                list.Add(secondaryValueOption);
              }
            }
          }
          else
          {
            // On an axis of its own, the secondary value axis uses the same crossing, side and
            // reversal rules as the primary pair, without the zero-origin rules. Its log check
            // reads the primary value axis's scale type.
            if (secondaryCategory != null)
            {
              double categoryCrosses = secondaryCategory != null ? secondaryCategory.GetEffectiveCrossesValue() : 0.0;
              if (secondaryCategory.EffectiveCategoryType == CategoryType.TimeScale && secondaryCategory.CrossesPosition == AxisCrosses.Custom)
              {
                if (secondaryCategoryOption.min != null && secondaryCategoryOption.min.value <= categoryCrosses && secondaryCategoryOption.max.value >= categoryCrosses)
                {
                  secondaryValueOption.origin = new double?(categoryCrosses);
                }
              }
              else
              {
                double valueCrosses = secondaryValue.GetEffectiveCrossesValue();
                if (secondaryCategory.IsVisible)
                {
                  if (secondaryValue.IsReversed)
                  {
                    this.FlipAxisLabelPosition(secondaryCategoryOption);
                  }
                  if (secondaryValue.CrossesPosition == AxisCrosses.Maximum)
                  {
                    secondaryCategoryOption.position = new AxisPosition?(AxisPosition.Far);
                    if (secondaryValue.IsReversed)
                    {
                      secondaryCategoryOption.position = new AxisPosition?(AxisPosition.Near);
                    }
                    if (secondaryValueOption.max != null)
                    {
                      secondaryCategoryOption.origin = new double?(secondaryValueOption.max.value);
                    }
                  }
                  else if (secondaryValue.CrossesPosition == AxisCrosses.Minimum)
                  {
                    secondaryCategoryOption.position = new AxisPosition?(AxisPosition.Near);
                    if (secondaryValue.IsReversed)
                    {
                      secondaryCategoryOption.position = new AxisPosition?(AxisPosition.Far);
                    }
                    if (secondaryValueOption.min != null)
                    {
                      secondaryCategoryOption.origin = new double?(secondaryValueOption.min.value);
                    }
                  }
                  else if (secondaryValue.CrossesPosition == AxisCrosses.Custom)
                  {
                    secondaryCategoryOption.origin = new double?(valueCrosses);
                  }
                  else if (secondaryValue.CrossesPosition == AxisCrosses.Automatic && primaryValue != null && primaryValue.AxisScaleType == GrapeCity.Documents.Excel.ScaleType.Logarithmic)
                  {
                    secondaryCategoryOption.origin = new double?((double)1);
                  }
                }
                if (secondaryValue.IsVisible)
                {
                  if (secondaryCategory.IsReversed)
                  {
                    this.FlipAxisLabelPosition(secondaryValueOption);
                  }
                  if (secondaryCategory.CrossesPosition == AxisCrosses.Maximum)
                  {
                    secondaryValueOption.position = new AxisPosition?(AxisPosition.Far);
                    if (secondaryCategory.IsReversed)
                    {
                      secondaryValueOption.position = new AxisPosition?(AxisPosition.Near);
                    }
                  }
                  else if (secondaryCategory.CrossesPosition == AxisCrosses.Minimum)
                  {
                    secondaryValueOption.position = new AxisPosition?(AxisPosition.Near);
                    if (secondaryCategory.IsReversed)
                    {
                      secondaryValueOption.position = new AxisPosition?(AxisPosition.Far);
                    }
                  }
                  else if (secondaryCategory.CrossesPosition == AxisCrosses.Custom)
                  {
                    secondaryValueOption.origin = new double?(categoryCrosses);
                  }
                }
              }
            }
            // For a secondary area group the value grid is turned off, and the labels take the
            // primary category axis's first angle minus 90. An angle of 0 gives -90.
            if (secondaryArea)
            {
              secondaryValueOption.majorGrid = false;
              double firstAngle = 0.0;
              if (primaryCategoryOption.labelAngle.Count > 0)
              {
                double? nullable = primaryCategoryOption.labelAngle[0];
                firstAngle = nullable.Value;
              }
              angle = firstAngle;
              if (secondaryValueOption.labelAngle.Count > 0)
              {
                secondaryValueOption.labelAngle.RemoveAt(0);
              }
              secondaryValueOption.labelAngle.Insert(0, new double?(angle - 90.0));
            }
            plot1First = secondaryPlots.IndexOf("plot1") > -1;
            // Merging needs both axes on the same visible side and both groups either area or not
            // area.
            bool mergeIntoShared = sharedAxis != null
              && secondaryValueOption.position == sharedAxis.position
              && secondaryValueOption.position != AxisPosition.None
              && primaryArea == secondaryArea;
            // Without a merge the secondary value axis is its own entry, placed first when it
            // serves "plot1".
            if (!mergeIntoShared)
            {
              if (plot1First)
                list.Insert(0, (IAxisOption)secondaryValueOption);
              else
                list.Add((IAxisOption)secondaryValueOption);
            }
            else if (plot1First)
            {
              var stringList = new List<string>();
              stringList.AddRange((IEnumerable<string>)secondaryValueOption.plots);
              stringList.AddRange((IEnumerable<string>)sharedAxis.plots);
              sharedAxis.plots = stringList;
            }
            else
            {
              var stringList = new List<string>();
              stringList.AddRange((IEnumerable<string>)sharedAxis.plots);
              stringList.AddRange((IEnumerable<string>)secondaryValueOption.plots);
              sharedAxis.plots = stringList;
            }
            if (secondaryValue.IsReversed)
              secondaryValueOption.reversed = true;
          }
        }
        // With a secondary area group the axes are sorted by the numeric value of their type. Then
        // the first X axis that does not serve "plot1" is hidden. List.Sort is not stable, so axes
        // of the same type may change places.
        if (secondaryArea && secondaryCategory != null)
        {
          list.Sort((Comparison<IAxisOption>)((a1, b1) => (int)a1.type - (int)b1.type));
          foreach (var axisOption in list)
          {
            if (axisOption.type == AxisType.X && !axisOption.plots.Contains("plot1"))
            {
              axisOption.position = new AxisPosition?(AxisPosition.None);
              break;
            }
          }
        }
      }
      return list;
    }
    #endregion
  }
}
