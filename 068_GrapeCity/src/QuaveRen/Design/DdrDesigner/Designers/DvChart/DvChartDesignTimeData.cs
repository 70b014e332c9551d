/*
 * Builds placeholder rows for a chart designer preview. For every plot of a chart it produces
 * dictionaries keyed by the display names of the plot's encoding expressions, and it joins the
 * rows of all plots into one list. Candlestick and high-low-open-close plots get 16 rows taken
 * from a fixed open/high/low/close table scaled to the Y axis range, with dates or A–D labels as
 * categories. Other plots take numbers from one 18-value table, scaled separately to the X and Y
 * axis ranges, and get generated labels for details, categories, colors and shapes. The private
 * Adjust helpers only rescale these tables linearly, and they return the shared static arrays when
 * no scaling is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Collections.Trees;
using GrapeCity.Enterprise.Data.DPLCodeTranslator;
using GrapeCity.Enterprise.Data.DPLCodeTranslator.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Aggregates;
using GrapeCity.QuaveRen.Design.Properties;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.QuaveRen.Expressions;
using AxisType = GrapeCity.QuaveRen.PageReportModel.DV.AxisType;
using ChartType = GrapeCity.QuaveRen.PageReportModel.DV.ChartType;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	/// <summary>
	/// Generates fields data for chart designer
	/// </summary>
	internal static class DvChartDesignTimeData
	{
		/// <summary>
		/// Axis range used when the axis has no Min or Max that parses as a float.
		/// </summary>
		private const int DefaultMin = 0;
		private const int DefaultMax = 100;

		/// <summary>
		/// Base series for non-financial plots, read as points on a 0–100 span; the row loop cycles
		/// through all 18 values.
		/// </summary>
		private static readonly float[] stubValues = new[] {
			92f, 83f, 59f, 68f, 60f, 73f, 30f, 51f, 42f, 65f,
			38f, 70f, 25f, 5f, 7f, 89f, 45f, 51f
		};

		/// <summary>
		/// One open/high/low/close set per financial row; its 16 entries match the 16 rows emitted
		/// for those plots, and its keys are matched against complex field subfield keys.
		/// </summary>
		private static readonly Dictionary<string, object>[] stubValuesForFinancial =
		{
			new Dictionary<string, object>
				{ { "high", 75f }, { "low", 44f }, { "open", 67f }, { "close", 63f } },
			new Dictionary<string, object>
				{ { "high", 88f }, { "low", 10f }, { "open", 34f }, { "close", 63f } },
			new Dictionary<string, object>
				{ { "high", 81f }, { "low", 36f }, { "open", 57f }, { "close", 59f } },
			new Dictionary<string, object>
				{ { "high", 80f }, { "low", 48f }, { "open", 60f }, { "close", 71f } },
			new Dictionary<string, object>
				{ { "high", 53f }, { "low", 40f }, { "open", 44f }, { "close", 43f } },
			new Dictionary<string, object>
				{ { "high", 99f }, { "low", 22f }, { "open", 67f }, { "close", 62f } },
			new Dictionary<string, object>
				{ { "high", 63f }, { "low", 19f }, { "open", 50f }, { "close", 45f } },
			new Dictionary<string, object>
				{ { "high", 78f }, { "low", 30f }, { "open", 48f }, { "close", 50f } },
			new Dictionary<string, object>
				{ { "high", 86f }, { "low", 17f }, { "open", 46f }, { "close", 58f } },
			new Dictionary<string, object>
				{ { "high", 81f }, { "low", 19f }, { "open", 40f }, { "close", 47f } },
			new Dictionary<string, object>
				{ { "high", 64f }, { "low", 17f }, { "open", 50f }, { "close", 47f } },
			new Dictionary<string, object>
				{ { "high", 68f }, { "low", 1f }, { "open", 48f }, { "close", 16f } },
			new Dictionary<string, object>
				{ { "high", 60f }, { "low", 41f }, { "open", 50f }, { "close", 47f } },
			new Dictionary<string, object>
				{ { "high", 77f }, { "low", 19f }, { "open", 62f }, { "close", 38f } },
			new Dictionary<string, object>
				{ { "high", 90f }, { "low", 10f }, { "open", 67f }, { "close", 50f } },
			new Dictionary<string, object>
				{ { "high", 99f }, { "low", 32f }, { "open", 43f }, { "close", 48f } }
		};

		/// <summary>
		/// Category labels; both branches cycle through them and wrap after the fourth.
		/// </summary>
		private static readonly string[] stubCategory = new[] { "A", "B", "C", "D" };

		/// <summary>
		/// Rows are appended plot by plot. The Select lambdas change counters declared per plot
		/// (idx, idDetail, idCategory, date), and they run in row order because the List
		/// constructor enumerates each query at once.
		/// </summary>
		public static IReadOnlyList<object> GetData(IChart chart)
		{
			var result = new List<object>();

			foreach (var plot in chart.Plots)
			{
				var idx = 0;
				var idDetail = 0;
				var idDetailCount = 0;
				var idCategory = 0;
				// The Y axis is the first one that lists this plot by name, while the X axis below
				// is just the first X axis of the chart.
				var yAxis = chart.PlotArea.Axes.FirstOrDefault(a => a.Type == AxisType.Y && a.Plots.Contains(plot.Name));
				var sortingFields = new List<ExpressionInfo>();
				var valuesResult = new List<ExpressionInfo>();
				if (plot.Encodings.Values != null)
					valuesResult.AddRange(plot.Encodings.Values?.SelectMany(v => v.GetExpressions()));

				var detailsResult = new List<ExpressionInfo>();
				if (plot.Encodings.Details != null)
				{
					detailsResult.AddRange(plot.Encodings.Details?.SelectMany(v => v.GetExpressions()));
					// Sorting fields come from both the details and the category, so non-financial
					// rows can supply a value for them.
					sortingFields.AddRange(plot.Encodings.Details?.Select(item => item.SortingField));
				}

				var categoriesResult = new List<ExpressionInfo>();
				if (plot.Encodings.Category != null)
				{
					categoriesResult.AddRange(plot.Encodings.Category?.GetExpressions());
					sortingFields.Add(plot.Encodings.Category.SortingField);
				}

				var colorResult = new List<ExpressionInfo>();
				if (plot.Encodings.Color != null)
					colorResult.AddRange(plot.Encodings.Color?.GetExpressions());

				var shapeResult = new List<ExpressionInfo>();
				if (plot.Encodings.Shape != null)
					shapeResult.AddRange(plot.Encodings.Shape?.GetExpressions());

				var sizeResult = new List<ExpressionInfo>();
				if (plot.Encodings.Size != null)
					sizeResult.AddRange(plot.Encodings.Size?.GetExpressions());

				var textResult = ChartRenderer.TemplateExpressions(plot.Config.Text.Template, plot.Encodings);
				var tooltipResult = ChartRenderer.TemplateExpressions(plot.Config.Tooltip.Template, plot.Encodings);

				if (plot.Type == ChartType.Candlestick || plot.Type == ChartType.HighLowOpenClose)
				{
					var date = DateTime.Now;

					// A bound that is not a string, or that fails to parse, falls back to 0 or
					// 100.
					var min = float.TryParse(yAxis?.Min as string, out var yMin) ? yMin : DefaultMin;
					var max = float.TryParse(yAxis?.Max as string, out var yMax) ? yMax : DefaultMax;
					var adjustedValues = AdjustValuesForFinancial(min, max);

					// String labels are used when another non-financial plot shares a category
					// display name with this one, so that column gets the same A–D labels the
					// other plot gets instead of dates.
					var UseStringCategoryData = chart.Plots.Count > 1 && chart.Plots.Where(p =>
						p.Type != ChartType.Candlestick && p.Type != ChartType.HighLowOpenClose && p.Name != plot.Name &&
						p.Encodings.Category?.GetExpressions().Any(otherPlotCategories =>
							categoriesResult.Any(currentPlotCategories => currentPlotCategories.GetDisplayName() == otherPlotCategories.GetDisplayName())) == true).Any();
					
					result.AddRange(new List<object>(Enumerable.Range(0, 16)
						.Select(scope =>
						{
							IDictionary<string, object> dataEntry = new Dictionary<string, object>();

							plot.Encodings.Values.ForEach(v =>
							{
								// Only complex fields are filled. Each subfield whose key exists
								// in the scaled row is stored under the subfield expression's
								// display name.
								if (!(v.Field is ComplexField complexField))
									return;
								complexField.Subfields.ForEach(f =>
								{
									if (adjustedValues[scope].ContainsKey(f.Key))
										dataEntry[f.Value.GetDisplayName()] = adjustedValues[scope][f.Key];
								});
							});

							if (UseStringCategoryData)
								categoriesResult.ForEach(v =>
								{
									dataEntry[v.GetDisplayName()] = stubCategory[idCategory];
									// idCategory persists across rows, so consecutive rows get A,
									// B, C, D, A, ...
									idCategory = (stubCategory.Length - 1) == idCategory ? 0 : idCategory + 1;
								});
							else
								categoriesResult.ForEach(v =>
								{
									// The date advances one day per category expression per row,
									// so with one category the 16 rows cover 16 consecutive days
									// starting now.
									dataEntry[v.GetDisplayName()] = date;
									date = date.AddDays(1);
								});

							return dataEntry;
						})));
				}
				else
				{
					// Example: one value and two details give 1*4*6 = 24 rows. With no details the
					// product is 0, and the Math.Max below still emits 4 rows. Scatter plots get
					// 17 rows.
					var scopeCount = plot.Type == ChartType.Scatter
						? stubValues.Length - 1 //for scatter chart need to return count of objects in the scope = stubValues
						: valuesResult.Count * 4 * (detailsResult.Count * 3);

					var xAxis = chart.PlotArea.Axes.FirstOrDefault(a => a.Type == AxisType.X);

					var isStacked = plot.Encodings.Details?.FirstOrDefault()?.Group == DetailEncoding.GroupType.Stack;
					var hasMinY = float.TryParse(yAxis?.Min as string, out var minY);
					var hasMaxY = float.TryParse(yAxis?.Max as string, out var maxY);
					var stackedMultiplier = isStacked ? 240.00002f : 100f; // "/ 240f" because default bar height is 40% of band, when "/ 100f" - 240% of band height give 100% of the chart, so, (240-40)/2 = 100
					// A missing bound is derived from the other one. Min 50 alone gives Max 150,
					// or 290.00002 when stacked. Max -20 alone gives Min -120. A positive Max
					// alone, or no bounds, leaves Min at 0. A negative Min alone sets Max to 0.
					minY = hasMinY ? minY : hasMaxY && maxY <= DefaultMin ? maxY - stackedMultiplier : DefaultMin;
					maxY = hasMaxY ? maxY : hasMinY ? minY < DefaultMin ? DefaultMin : minY + stackedMultiplier : stackedMultiplier;
					// Stacked data is spread over a 240 span instead of 100. Example, not stacked,
					// Min 50 and Max 150: multiplier 1 and addendum 50 turn 92 into 142.
					var yAdjustedStubValues = isStacked ?
						AdjustValuesForStacked((maxY - minY) / 240f, minY) :
						AdjustValues((maxY - minY) / 100f, minY);
					var hasMinX = float.TryParse(xAxis?.Min as string, out var minX);
					var hasMaxX = float.TryParse(xAxis?.Max as string, out var maxX);
					// Same derivation for X, with a fixed 100 span.
					minX = hasMinX ? minX : hasMaxX && maxX <= DefaultMin ? maxX - 100 : DefaultMin;
					maxX = hasMaxX ? maxX : hasMinX ? minX < DefaultMin ? DefaultMin : minX + 100 : DefaultMax;
					var xAdjustedStubValues = AdjustValues((maxX - minX) / 100f, minX);
					
					result.AddRange(new List<object>(Enumerable.Range(0, Math.Max(scopeCount, 4))
						.Select(scope =>
						{
							IDictionary<string, object> dataEntry = new Dictionary<string, object>();

							// The increment is tested before the reset at every fourth row, so
							// idDetail advances at rows 3, 7, 11 and so on. Rows 0–2 get Detail0,
							// rows 3–6 get Detail1, and the counter wraps to 0 at three labels per
							// detail expression.
							if (idDetailCount == 3 && detailsResult.Count > 0)
								idDetail++;

							if (scope % 4 == 0)
								idDetailCount = 0;

							if (idDetail == 3 * detailsResult.Count)
								idDetail = 0;

							valuesResult.ForEach(v =>
							{
								var key = v.GetDisplayName();
								// ContainsKey keeps the first writer: when expressions of
								// different encodings share a display name, the one filled earlier
								// in this sequence wins.
								if (!dataEntry.ContainsKey(key))
								{
									// Even positions of the shared idx take X-scaled values and
									// odd positions take Y-scaled ones, so two value expressions
									// pair an X value with a Y value. idx runs 0..17 and carries
									// over between rows and expressions.
									dataEntry[key] = idx % 2 == 0 ? xAdjustedStubValues[idx % xAdjustedStubValues.Length] : yAdjustedStubValues[idx % yAdjustedStubValues.Length];

									if (idx >= stubValues.Length - 1)
									{
										idx = 0;
									}
									else
										idx++;
								}
							});

							detailsResult.ForEach(v =>
							{
								var key = v.GetDisplayName();
								if (!dataEntry.ContainsKey(key))
								{
									dataEntry[key] = "Detail" + idDetail.ToString();
								}
							});

							categoriesResult.ForEach(v =>
							{
								// The wrap is checked before use, so idCategory can be left at 4
								// after a row and is reset on the next access.
								if (idCategory == 4)
									idCategory = 0;
								var key = v.GetDisplayName();
								if (!dataEntry.ContainsKey(key))
								{
									dataEntry[key] = stubCategory[idCategory++];
								}
							});

							colorResult.ForEach(v =>
							{
								var key = v.GetDisplayName();
								if (!dataEntry.ContainsKey(key))
								{
									// Color and shape labels follow idDetail, so they change
									// together with the detail label.
									dataEntry[key] = $"Color [{idDetail}]";
								}
							});

							shapeResult.ForEach(v =>
							{
								var key = v.GetDisplayName();
								if (!dataEntry.ContainsKey(key))
								{
									dataEntry[key] = $"Shape [{idDetail}]";
								}
							});

							sizeResult.ForEach(v =>
							{
								var key = v.GetDisplayName();
								if (!dataEntry.ContainsKey(key))
								{
									// Size, sorting, text and tooltip entries get the current idx
									// as an int, after this row's values have advanced it.
									dataEntry[key] = idx;
								}
							});

							// Sorting fields that are empty strings get no column.
							sortingFields.Where(item => !item.IsEmptyString).ForEach(v =>
							{
								var key = v.GetDisplayName();
								if (!dataEntry.ContainsKey(key))
								{
									dataEntry[key] = idx;
								}
							});

							textResult.ForEach(v =>
							{
								var key = v.GetDisplayName();
								if (!dataEntry.ContainsKey(key))
								{
									dataEntry[key] = idx;
								}
							});

							tooltipResult.ForEach(v =>
							{
								var key = v.GetDisplayName();
								if (!dataEntry.ContainsKey(key))
								{
									dataEntry[key] = idx;
								}
							});

							idDetailCount++;

							return dataEntry;
						})));
				}
			}
			return result;
		}

		private static float[] AdjustValues(float multiplier, float addendum)
		{
			// With no scaling, the shared static array itself is returned, so callers must not
			// modify the result.
			if (multiplier == 1f && addendum == 0)
			{
				return stubValues;
			}

			var result = new float[stubValues.Length];
			for (var i = 0; i < stubValues.Length; i++)
			{
				result[i] = AdjustValue(stubValues[i], multiplier, addendum);
			}

			return result;
		}

		private static float[] AdjustValuesForStacked(float multiplier, float addendum)
		{
			if (multiplier == 1f && addendum == 0)
			{
				return stubValues;
			}

			var result = new float[stubValues.Length];
			for (var i = 0; i < stubValues.Length; i++)
			{
				// Only the first four values are shifted by the axis minimum; the others are only
				// scaled.
				result[i] = AdjustValue(stubValues[i], multiplier, i < 4 ? addendum : 0);
			}

			return result;
		}

		private static Dictionary<string, object>[] AdjustValuesForFinancial(float min, float max)
		{
			// The default range returns the shared table itself, unscaled.
			if (min == 0 && max == 100)
			{
				return stubValuesForFinancial;
			}

			var result = new Dictionary<string, object>[stubValuesForFinancial.Length];
			// Example: min 20 and max 220 give multiplier 2, so high 75 becomes 20 + 150 = 170.
			var multiplier = (float)(max - min) / 100;
			for (var i = 0; i < stubValuesForFinancial.Length; i++)
			{
				var current = stubValuesForFinancial[i];
				result[i] = new Dictionary<string, object>
				{
					{"high", AdjustValue((float)current["high"], multiplier, min)},
					{"low", AdjustValue((float)current["low"], multiplier, min)},
					{"open", AdjustValue((float)current["open"], multiplier, min)},
					{"close", AdjustValue((float)current["close"], multiplier, min)}
				};
			}

			return result;
		}

		private static float AdjustValue(float value, float multiplier, float addendum)
		{
			// Linear map from the 0–100 stub scale onto the target range: 0 maps to addendum and
			// 100 maps to addendum + 100 * multiplier.
			return addendum + value * multiplier;
		}
	}
}
