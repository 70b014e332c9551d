/*
 * Turns a spreadsheet chart axis model into the chart engine's axis option and supplies the
 * helpers that build it. CreateAxisOption is the core. It copies ticks, gridlines, padding and
 * labels, then number format, time units, range, scale, fonts, line and fill and label angle into
 * a fresh option. Later steps can overwrite or clear what earlier ones set, so their order
 * matters. Styles and paddings it creates are appended to the builder's shared options and
 * textStyles lists. Conditional label colours come from the axis number format through
 * CreateConditionalRules, CreateRuleOption and GetConditionExpression.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.DataVisualization.Options;
using GrapeCity.Documents.Excel.Drawing;
using AxisGroup = GrapeCity.Documents.Excel.Drawing.AxisGroup;
using AxisType = GrapeCity.DataVisualization.Options.AxisType;
using CategoryType = GrapeCity.Documents.Excel.Drawing.CategoryType;
using ChartType = GrapeCity.Documents.Excel.Drawing.ChartType;
using TextDirection = GrapeCity.Documents.Excel.Drawing.TextDirection;
using TickLabelPosition = GrapeCity.Documents.Excel.Drawing.TickLabelPosition;
using TickMark = GrapeCity.DataVisualization.Options.TickMark;
using TimeUnit = GrapeCity.Documents.Excel.Drawing.TimeUnit;

namespace GrapeCity.Documents.Excel.ViewModel
{
	internal partial class ChartOptionsBuilder
	{
		/// <summary>
		/// Swaps label position 2 with 1 and 1 with 2 in place; a null position or any other value
		/// is left as it is.
		/// </summary>
		private void FlipAxisLabelPosition(IAxisOption axisOption)
		{
			AxisPosition? labels = axisOption.labels;
			if (labels.HasValue)
			{
				labels = axisOption.labels;
				AxisPosition? axisPosition = (AxisPosition)2;
				if (labels.GetValueOrDefault() == axisPosition.GetValueOrDefault() & labels.HasValue)
				{
					axisOption.labels = (AxisPosition)1;
					return;
				}
				labels = axisOption.labels;
				axisPosition = (AxisPosition)1;
				if (labels.GetValueOrDefault() == axisPosition.GetValueOrDefault() & labels.HasValue)
				{
					axisOption.labels = (AxisPosition)2;
				}
			}
		}

		/// <summary>
		/// Takes the largest Forward (or Backward, when forward is false) period over every
		/// trendline of every series; with no trendlines at all it returns double.MinValue, so
		/// callers must treat that as "none".
		/// </summary>
		private double GetMaxValue(List<ChartSeries> seriesList, bool forward)
		{
			double num = double.MinValue;
			foreach (ChartSeries item in seriesList)
			{
				if (item.Trendlines == null || item.Trendlines.Count <= 0)
				{
					continue;
				}
				using (IEnumerator<Trendline> enumerator = item.Trendlines.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Trendline current = enumerator.Current;
						num = Math.Max(num, forward ? current.Forward : current.Backward);
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Maps axis type 0 to 1 and every other type to 0, so applying it twice to a type other
		/// than 0 or 1 does not restore it.
		/// </summary>
		private AxisType InvertAxisType(AxisType axisType)
		{
			if (axisType == (AxisType)0)
			{
				return (AxisType)1;
			}
			return (AxisType)0;
		}

		/// <summary>
		/// True only when both axes exist, the other axis is hidden, and the two share a scale
		/// kind: both time scales, or else both numeric.
		/// </summary>
		private bool AreSeriesCompatible(ChartAxis axis, ChartAxis otherAxis)
		{
			if (axis != null && otherAxis != null && !otherAxis.IsVisible)
			{
				if (!(axis.IsTimeScale() && otherAxis.IsTimeScale()))
				{
					return axis.HasNumericScale() && otherAxis.HasNumericScale();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only radar series count; each one's label count is its XValues length, else its Values
		/// length, else 0. Example: radar series with 5 and 8 x-values give 8; a chart with no
		/// radar series gives 0.
		/// </summary>
		private int GetMaxLabelCount(List<ChartSeries> seriesList)
		{
			int length = 0;
			int num = 0;
			foreach (ChartSeries item in seriesList)
			{
				if (ChartTypeHelper.IsRadarType(item.ChartType))
				{
					if (item.XValues != null && item.XValues.Length != 0)
					{
						length = item.XValues.Length;
					}
					else if (item.Values != null && item.Values.Length != 0)
					{
						length = item.Values.Length;
					}
					else
					{
						length = 0;
					}
					num = Math.Max(num, length);
				}
			}
			return num;
		}

		/// <summary>
		/// Builds one axis option in a fixed sequence; the range and label-angle steps near the end
		/// override earlier results, so a new step that sets min or max must be placed with that in
		/// mind.
		/// </summary>
		private IAxisOption CreateAxisOption(ChartAxis axis, AxisType axisType, List<string> plots, bool isPercentStacked, bool isBarGroup, int zoom, bool isRotated, bool addPadding, bool isSwapped, bool clearPrimaryRange, bool clearSecondaryRange)
		{
			IAxisOption axisOption = new _AxisOption(null, null);
			axisOption.plots = plots;
			axisOption.type = axisType;
			_FormatOption formatOption = new _FormatOption(null, null);
			formatOption.value = axis.AxisTitle.Text;
			axisOption.format = formatOption;
			axisOption.majorTicks = TickMarkMap[axis.MajorTickMark];
			axisOption.minorTicks = TickMarkMap[axis.MinorTickMark];
			axisOption.position = GetAxisPosition(axis);
			axisOption.majorGrid = axis.HasMajorGridlines;
			axisOption.minorGrid = axis.HasMinorGridlines;
			// Base tick lengths are 3 and 2; a tick mark that maps to engine value 3 doubles its
			// length, giving 6 and 4.
			axisOption.majorTickSize = 3.0;
			axisOption.minorTickSize = 2.0;
			TickMark? majorTicks = axisOption.majorTicks;
			TickMark? tickMark = (TickMark)3;
			if (majorTicks.GetValueOrDefault() == tickMark.GetValueOrDefault() & majorTicks.HasValue)
			{
				axisOption.majorTickSize *= 2.0;
			}
			majorTicks = axisOption.minorTicks;
			tickMark = (TickMark)3;
			if (majorTicks.GetValueOrDefault() == tickMark.GetValueOrDefault() & majorTicks.HasValue)
			{
				axisOption.minorTickSize *= 2.0;
			}
			ChartType chartType = axis.Chart.ChartKind;
			// Circular and radar charts mark only their primary axis with overlapping-labels mode
			// 1.
			if (ChartTypeHelper.IsCircularType(chartType) || ChartTypeHelper.IsRadarType(chartType))
			{
				if (axis.Group == AxisGroup.Primary)
				{
					axisOption.overlappingLabels = (OverlappingLabels)1;
				}
			}
			// A gridline caption falls back to its default text when empty; otherwise trailing
			// newlines are removed before use.
			if (axis.HasGridlinesData)
			{
				axisOption.title = (string.IsNullOrEmpty(axis.Gridlines.Text) ? axis.Gridlines.DefaultText : TrimTrailingNewlines(axis.Gridlines.Text));
				axisOption.titleStyle = CreateAxisLabelStyle(axis, false, zoom, true, false);
			}
			else
			{
				axisOption.title = "";
			}
			// Missing gridline objects pass null format, and a null stroke style leaves the engine
			// default in place.
			IStyleOption majorGridStyle = CreateStrokeStyle(BuildLineOptions((axis.MajorGridlines != null) ? axis.MajorGridlines.Format : null, false, true, false));
			IStyleOption minorGridStyle = CreateStrokeStyle(BuildLineOptions((axis.MinorGridlines != null) ? axis.MinorGridlines.Format : null, false, true, false));
			if (majorGridStyle != null)
			{
				axisOption.majorGridStyle = majorGridStyle;
			}
			if (minorGridStyle != null)
			{
				axisOption.minorGridStyle = minorGridStyle;
			}
			bool isStock = ChartTypeHelper.IsStockType(axis.Chart.ChartKind);
			bool isValueAxis = axisOption.type == (AxisType)1;
			bool isPercentScale = isValueAxis && isPercentStacked;
			bool hasSeriesOffset = HasSeriesOffset();
			// With any visible series, automatic min and max are cleared again near the end,
			// whatever the stock or bar branches wrote.
			bool clearAutoRange = axis.Chart.SeriesCollection.HasVisibleSeries;
			// The padding object is registered in the shared options list before its sides are
			// filled in, so later edits reach the registered object.
			axisOption.labelStyle.padding = new _PaddingOption(null, null);
			options.Add(axisOption.labelStyle.padding);
			// Padding of 5 goes on the two sides across the label flow: top and bottom for an
			// upright category axis, left and right for an upright value axis, and the reverse
			// when rotated or swapped.
			if (axisType == (AxisType)0)
			{
				if (!isRotated && !isSwapped)
				{
					axisOption.labelStyle.padding.bottom = new _ValueOption(null, null)
					{
						type = (ValueOptionType)3,
						value = 5.0
					};
					axisOption.labelStyle.padding.top = new _ValueOption(null, null)
					{
						type = (ValueOptionType)3,
						value = 5.0
					};
				}
				else
				{
					axisOption.labelStyle.padding.left = new _ValueOption(null, null)
					{
						type = (ValueOptionType)3,
						value = 5.0
					};
					axisOption.labelStyle.padding.right = new _ValueOption(null, null)
					{
						type = (ValueOptionType)3,
						value = 5.0
					};
				}
			}
			else if (!isRotated && !isSwapped)
			{
				axisOption.labelStyle.padding.left = new _ValueOption(null, null)
				{
					type = (ValueOptionType)3,
					value = 5.0
				};
				axisOption.labelStyle.padding.right = new _ValueOption(null, null)
				{
					type = (ValueOptionType)3,
					value = 5.0
				};
			}
			else
			{
				axisOption.labelStyle.padding.bottom = new _ValueOption(null, null)
				{
					type = (ValueOptionType)3,
					value = 5.0
				};
				axisOption.labelStyle.padding.top = new _ValueOption(null, null)
				{
					type = (ValueOptionType)3,
					value = 5.0
				};
			}
			// A category axis whose names are all null or empty gets label position 0; NextToAxis
			// leaves labels null for the engine default.
			if (!isValueAxis && axis.EffectiveCategoryType != CategoryType.ValueScale && AreAllEmpty(axis.CategoryNames))
			{
				axisOption.labels = (AxisPosition)0;
			}
			else if (axis.LabelPosition == TickLabelPosition.NextToAxis)
			{
				axisOption.labels = null;
			}
			else
			{
				axisOption.labels = TickLabelPositionMap[axis.LabelPosition];
			}
			// Conditional colour rules come from the format text, skipped when it is exactly
			// "General" and applied only to scatter, bubble or value axes.
			if (axis.AxisTitle.Text != "General" && (ChartTypeHelper.IsScatterType(chartType) || ChartTypeHelper.IsBubbleType(chartType) || isValueAxis))
			{
				axisOption.rules = CreateConditionalRules(axis.AxisTitle.Text);
			}
			if (axis.DisplayUnitKind != 0)
			{
				if (axis.ShowDisplayUnitLabel)
				{
					axisOption.unitLabel = CreateUnitLabel(axis, zoom);
				}
				double displayUnitFactor = axis.DisplayUnitFactor(axis.DisplayUnitKind);
				_FormatOption unitFormatOption = new _FormatOption(null, null);
				unitFormatOption.value = string.Join("", new object[] { "{formatter:", axis.AxisTitle.Text, ",displayUnitValue:", displayUnitFactor, "}" });
				axisOption.format = unitFormatOption;
			}
			bool isTimeScale = axis.IsTimeScale();
			// An automatic unit falls back to the base time unit, so majorTimeUnit is always
			// defined for the padding step below.
			TimeUnit majorTimeUnit = ((!axis.IsMajorUnitAuto) ? axis.MajorTimeUnit : axis.BaseTimeUnit);
			TimeUnit minorTimeUnit = ((!axis.IsMinorUnitAuto) ? axis.MinorTimeUnit : axis.BaseTimeUnit);
			if (isTimeScale)
			{
				if (!axis.IsMajorUnitAuto || !axis.IsMinorUnitAuto)
				{
					// Enum.Parse needs each TimeUnitNames entry to match a DateMode member name
					// exactly, or it throws ArgumentException.
					axisOption.dateMode = (DateMode)Enum.Parse(typeof(DateMode), TimeUnitNames[axis.BaseTimeUnit]);
				}
				if (!axis.IsMajorUnitAuto)
				{
					axisOption.majorUnit = new _AxisUnitOption(null, null)
					{
						value = axis.MajorUnit,
						dateMode = (DateMode)Enum.Parse(typeof(DateMode), TimeUnitNames[majorTimeUnit])
					};
					axisOption.overlappingLabels = (OverlappingLabels)1;
				}
				if (!axis.IsMinorUnitAuto)
				{
					axisOption.minorUnit = new _AxisUnitOption(null, null)
					{
						value = axis.MinorUnit,
						dateMode = (DateMode)Enum.Parse(typeof(DateMode), TimeUnitNames[minorTimeUnit])
					};
				}
			}
			else if (isBarGroup)
			{
				if (!axis.IsMajorUnitAuto)
				{
					axisOption.majorUnit = new _AxisUnitOption(null, null)
					{
						value = axis.MajorUnit
					};
					axisOption.overlappingLabels = (OverlappingLabels)1;
				}
				if (!axis.IsMinorUnitAuto)
				{
					axisOption.minorUnit = new _AxisUnitOption(null, null)
					{
						value = axis.MinorUnit
					};
				}
			}
			// Tick spacing above 1 turns into a major or minor unit only for a between-categories
			// category axis that is not scatter, stock, bar group or time scale, and only for a
			// nonzero tick mark with an automatic unit. Example: spacing 3 with no earlier unit
			// gives unit 3; an earlier unit of 2 would give 6.
			if (axisOption.type == (AxisType)0 && axis.AxisBetweenCategories)
			{
				double tickSpacing = axis.TickMarkSpacing;
				if (!ChartTypeHelper.IsScatterType(chartType) && !ChartTypeHelper.IsStockType(chartType) && tickSpacing > 1.0 && !(isBarGroup || isTimeScale))
				{
					if (axis.MajorTickMark != 0 && axis.IsMajorUnitAuto)
					{
						double majorUnit = tickSpacing;
						if (axisOption.majorUnit != null)
						{
							double? value = axisOption.majorUnit.value;
							if (value.HasValue)
							{
								value = axisOption.majorUnit.value;
								majorUnit = value.Value * axis.TickMarkSpacing;
							}
						}
						axisOption.majorUnit = new _AxisUnitOption(null, null)
						{
							value = majorUnit
						};
					}
					if (axis.MinorTickMark != 0 && axis.IsMinorUnitAuto)
					{
						double minorUnit = tickSpacing;
						if (axisOption.minorUnit != null)
						{
							double? value2 = axisOption.minorUnit.value;
							if (value2.HasValue)
							{
								value2 = axisOption.minorUnit.value;
								minorUnit = value2.Value * axis.TickMarkSpacing;
							}
						}
						axisOption.minorUnit = new _AxisUnitOption(null, null)
						{
							value = minorUnit
						};
					}
				}
			}
			if (addPadding)
			{
				// Time-scale padding is 43200000 times the day count of the major time unit; a
				// value-scale axis gets 0.5 instead.
				if (isTimeScale)
				{
					axisOption.axisPadding = (double)(43200000 * TimeUnitDays[majorTimeUnit]);
				}
				else if (axis.IsValueScale())
				{
					axisOption.axisPadding = 0.5;
				}
			}
			bool isRadar = ChartTypeHelper.IsRadarType(axis.Chart.ChartKind);
			// A stock value axis copies MinimumScale and MaximumScale even when automatic; the
			// clearAutoRange step below may drop them again.
			if (isValueAxis && isStock)
			{
				axisOption.max = new _ValueOption(null, null)
				{
					value = axis.MaximumScale,
					type = (ValueOptionType)0
				};
				axisOption.min = new _ValueOption(null, null)
				{
					value = axis.MinimumScale,
					type = (ValueOptionType)0
				};
			}
			else
			{
				// Non-percent bar groups write their range even when automatic, and series offsets
				// then remove the automatic bound.
				bool forceRange = isBarGroup && !isPercentScale;
				if (!axis.IsMaximumScaleAuto || forceRange)
				{
					double maxValue = axis.MaximumScale;
					// Time-scale limits arrive as spreadsheet date serials and are converted to
					// dates, then to the engine's time value (Date.getTime, as its option
					// converter reads a date bound).
					if (isTimeScale)
					{
						maxValue = new GrapeCity.DataVisualization.TypeScript.Date(DateSerial.SerialToDateTime(maxValue), null).getTime();
					}
					axisOption.max = new _ValueOption(null, null)
					{
						value = maxValue,
						type = (ValueOptionType)0
					};
				}
				if (hasSeriesOffset && axis.IsMaximumScaleAuto && axisOption.max != null)
				{
					axisOption.max = null;
				}
				if (!axis.IsMinimumScaleAuto || forceRange)
				{
					double minValue = axis.MinimumScale;
					if (isTimeScale)
					{
						minValue = new GrapeCity.DataVisualization.TypeScript.Date(DateSerial.SerialToDateTime(minValue), null).getTime();
					}
					axisOption.min = new _ValueOption(null, null)
					{
						value = minValue,
						type = (ValueOptionType)0
					};
				}
				if (hasSeriesOffset && axis.IsMinimumScaleAuto && axisOption.min != null)
				{
					axisOption.min = null;
				}
			}
			// A logarithmic axis (ApplyScaleModel sets it from the model's logBase) switches to scale
			// type 2 with its base and drops an automatic min or max. It never touches
			// percent-stacked value axes, which get their own scale below.
			if (!isPercentScale && ShouldUseValueScale(isValueAxis, chartType) && axis.AxisScaleType == GrapeCity.Documents.Excel.ScaleType.Logarithmic)
			{
				axisOption.scale = new _ValueScaleOption(null, null)
				{
					type = (ValueScaleType)2
				};
				axisOption.logBase = axis.LogBase;
				if (axis.IsMaximumScaleAuto)
				{
					axisOption.max = null;
				}
				if (axis.IsMinimumScaleAuto)
				{
					axisOption.min = null;
				}
			}
			// Percent-stacked bars always get a fixed range from GetBarRange and scale type 3,
			// replacing any range or scale set earlier. A non-empty format, or an automatic one,
			// is swapped for "0%".
			if (isPercentScale && isBarGroup)
			{
				AxisScaleRange range = GetBarRange(axis);
				axisOption.min = new _ValueOption(null, null)
				{
					value = range.Minimum,
					type = (ValueOptionType)0
				};
				axisOption.max = new _ValueOption(null, null)
				{
					value = range.Maximum,
					type = (ValueOptionType)0
				};
				// Here the format is replaced only when it is non-empty or the title is automatic;
				// an empty, non-automatic format stays empty.
				if (!string.IsNullOrEmpty(axisOption.format.value) || axis.AxisTitle.IsAuto)
				{
					_FormatOption percentFormatOption = new _FormatOption(null, null);
					percentFormatOption.value = "0%";
					axisOption.format = percentFormatOption;
				}
				axisOption.scale = new _ValueScaleOption(null, null)
				{
					type = (ValueScaleType)3
				};
			}
			// Text colour, family and size are set only when a font exists, and only then is the
			// style registered in textStyles.
			axisOption.textStyle.alignment = (HAlign)1;
			IFontFormat font = axis.AxisTitle.Font;
			if (font != null)
			{
				axisOption.textStyle.color = ChartTypeHelper.ToCssColor(font.Color, false, true, false);
				axisOption.textStyle.fontFamily = font.Name;
				// Font size is scaled by zoom and written with invariant culture: 9 at zoom 2
				// gives "18"; a size of 0 or less falls back to 10 times zoom.
				if (font.Size > 0.0)
				{
					ITextStyleOption textStyle = axisOption.textStyle;
					double fontSize = font.Size * (double)zoom;
					textStyle.fontSize = fontSize.ToString(CultureInfo.InvariantCulture) ?? "";
				}
				else
				{
					axisOption.textStyle.fontSize = (10 * zoom).ToString(CultureInfo.InvariantCulture) ?? "";
				}
				textStyles.Add(axisOption.textStyle);
			}
			// The axis line style comes from the axis extension; major and minor ticks reuse its
			// colour and width, which falls back to 1 when StartValue is not positive.
			ColorStop lineStyle = BuildLineOptions(((ChartNodeBase)axis).Extension, false, true, false);
			if (lineStyle != null)
			{
				string color = ToCssColor(((ChartNodeBase)axis).Extension.Line.Color, false, true, false);
				axisOption.lineStyle.stroke = new _CssColorOption(null, null)
				{
					color = color
				};
				axisOption.lineStyle.strokeWidth = ((lineStyle.StartValue > 0.0) ? lineStyle.StartValue : 1.0);
				axisOption.lineStyle.strokeDasharray = lineStyle.Caption;
				axisOption.majorTickStyle = new _StyleOption(null, null);
				axisOption.majorTickStyle.stroke = new _CssColorOption(null, null)
				{
					color = color
				};
				axisOption.majorTickStyle.strokeWidth = ((lineStyle.StartValue > 0.0) ? lineStyle.StartValue : 1.0);
				axisOption.minorTickStyle = new _StyleOption(null, null);
				axisOption.minorTickStyle.stroke = new _CssColorOption(null, null)
				{
					color = color
				};
				axisOption.minorTickStyle.strokeWidth = ((lineStyle.StartValue > 0.0) ? lineStyle.StartValue : 1.0);
				// Radar axes keep their tick styles but draw the axis line with width 0.
				if (isRadar)
				{
					axisOption.lineStyle.strokeWidth = 0.0;
				}
				options.Add(axisOption.lineStyle);
				options.Add(axisOption.majorTickStyle);
				options.Add(axisOption.minorTickStyle);
			}
			IColorOption colorOption = CreateFillColor(axis.Format.Fill, false, true, false, false);
			if (colorOption != null)
			{
				axisOption.style = new _StyleOption(null, null);
				axisOption.style.fill = colorOption;
			}
			// An explicit text direction wins; Rotate90 adds 90 and Rotate270 adds -89.99, and
			// other directions add no angle.
			if (axis.AxisTitle.Direction != 0)
			{
				switch (axis.AxisTitle.Direction)
				{
				case TextDirection.Rotate90:
					axisOption.labelAngle.Add(90.0);
					break;
				case TextDirection.Rotate270:
					axisOption.labelAngle.Add(-89.99);
					break;
				}
			}
			// IsVisible reads the label box's HasRotation: an explicit angle was set.
			else if (axis.AxisTitle.IsVisible)
			{
				// The angle comes from GetScaleMinimum, and exactly -90 is nudged to -89.99,
				// matching the Rotate270 value.
				double angle = GetScaleMinimum(axis);
				if (angle == -90.0)
				{
					angle = -89.99;
				}
				axisOption.labelAngle.Add(angle);
			}
			if (clearAutoRange && axis.IsMaximumScaleAuto && axisOption.max != null)
			{
				axisOption.max = null;
			}
			if (clearAutoRange && axis.IsMinimumScaleAuto && axisOption.min != null)
			{
				axisOption.min = null;
			}
			// Sunburst axes always end with position 0 and no range, overriding every earlier
			// range step.
			if (axis.Chart.ChartKind == ChartType.Sunburst)
			{
				axisOption.position = (AxisPosition)0;
				axisOption.max = null;
				axisOption.min = null;
			}
			// Range clearing for category axes is chosen per group: the primary flag affects only
			// primary axes and the secondary flag only secondary ones.
			if ((axis.Group == AxisGroup.Primary && axisOption.type == (AxisType)0 && clearPrimaryRange) || (axis.Group == AxisGroup.Secondary && axisOption.type == (AxisType)0 && clearSecondaryRange))
			{
				axisOption.max = null;
				axisOption.min = null;
			}
			return axisOption;
		}

		/// <summary>
		/// Strips only newline characters at the very end: "a\n\n" becomes "a", while "a\nb" stays
		/// unchanged because its last newline is not final; a null value throws.
		/// </summary>
		private string TrimTrailingNewlines(string value)
		{
			if (!value.Contains("\n"))
			{
				return value;
			}
			int num = value.Length;
			while ((num = value.LastIndexOf("\n")) != -1)
			{
				if (num != value.Length - 1)
				{
					break;
				}
				value = value.Substring(0, num);
			}
			return value;
		}

		/// <summary>
		/// Value axes always qualify; category axes qualify only on bubble or scatter charts.
		/// </summary>
		private bool ShouldUseValueScale(bool isValueAxis, ChartType ctype)
		{
			if (isValueAxis)
			{
				return true;
			}
			if (ChartTypeHelper.IsBubbleType(ctype) || ChartTypeHelper.IsScatterType(ctype))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// An empty array counts as all empty and returns true.
		/// </summary>
		private bool AreAllEmpty(string[] cd)
		{
			foreach (string text in cd)
			{
				if (!string.IsNullOrEmpty(text))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reads the colour of each number-format section by probing 1, 0 and -1. A positive colour
		/// fills a missing zero colour, and also the negative one, but only when zero was missing
		/// too. Rules are added positive, negative, zero, skipping any still null.
		/// </summary>
		private List<IRuleOption> CreateConditionalRules(string format)
		{
			List<IRuleOption> list = new List<IRuleOption>();
			INumberFormatter valueFormat = ((Worksheet3)(object)this.chartContext).Workbook2.GetFontMetrics(format).GetSectionInfo();
			PaletteColor? d = valueFormat.GetColor(1.0);
			PaletteColor? d2 = valueFormat.GetColor(0.0);
			PaletteColor? d3 = valueFormat.GetColor(-1.0);
			IRuleOption ruleOption = null;
			IRuleOption ruleOption2 = null;
			IRuleOption ruleOption3 = null;
			if (d.HasValue)
			{
				ruleOption = CreateRuleOption(d.Value, NumberSectionKind.Positive);
			}
			if (d2.HasValue)
			{
				ruleOption2 = CreateRuleOption(d2.Value, NumberSectionKind.Zero);
			}
			if (d3.HasValue)
			{
				ruleOption3 = CreateRuleOption(d3.Value, NumberSectionKind.Negative);
			}
			if (d.HasValue && !d2.HasValue)
			{
				ruleOption2 = CreateRuleOption(d.Value, NumberSectionKind.Zero);
				if (!d3.HasValue)
				{
					ruleOption3 = CreateRuleOption(d.Value, NumberSectionKind.Negative);
				}
			}
			if (ruleOption != null)
			{
				list.Add(ruleOption);
			}
			if (ruleOption3 != null)
			{
				list.Add(ruleOption3);
			}
			if (ruleOption2 != null)
			{
				list.Add(ruleOption2);
			}
			return list;
		}

		private IRuleOption CreateRuleOption(PaletteColor paletteColor, NumberSectionKind condition)
		{
			// The palette colour is resolved through the workbook layout, and its fc, fd and fe
			// components become an opaque rgba string in invariant culture.
			Color2 color = ((Worksheet3)(object)chartContext).Workbook2.RenderContext.Layout.GetIndexedColor((int)paletteColor, 0.0);
			IRuleOption obj = new _RuleOption(null, null);
			obj.type = "Label";
			obj.condition = GetConditionExpression(condition);
			IRuleActionOption item = new _RuleActionOption(null, null);
			item.targetElement = "Label";
			item.properties = new List<IRuleActionPropertyOption>();
			// Each rule holds one action on "Label" setting textStyle.color.
			item.properties.Add(new _RuleActionPropertyOption(null, null)
			{
				name = "textStyle.color",
				value = string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},1)", color.fc, color.fd, color.fe)
			});
			obj.actions.Add(item);
			return obj;
		}

		/// <summary>
		/// Any section kind other than the three handled returns null as the condition.
		/// </summary>
		private string GetConditionExpression(NumberSectionKind condition)
		{
			switch (condition)
			{
			case NumberSectionKind.Positive:
				return "current.value > 0";
			case NumberSectionKind.Negative:
				return "current.value < 0";
			case NumberSectionKind.Zero:
				return "current.value = 0";
			default:
				return null;
			}
		}

		/// <summary>
		/// The unit label copies the display unit caption and builds its text style from that
		/// label's font at the given zoom.
		/// </summary>
		private IUnitLabelOption CreateUnitLabel(ChartAxis axis, int zoom)
		{
			IUnitLabelOption unitLabel = new _UnitLabelOption(null, null);
			unitLabel.text = axis.DisplayUnitLabel.Text;
			unitLabel.textStyle = CreateLabelStyle(axis.DisplayUnitLabel.Font, zoom);
			return unitLabel;
		}
	}
}
