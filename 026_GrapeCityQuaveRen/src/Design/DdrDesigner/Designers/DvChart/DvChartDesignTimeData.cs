/*
 * Builds placeholder rows for a chart at design time from fixed stub numbers and letters, so a
 * plot can be drawn without real data. GetData goes through each plot, gathers the field
 * expressions of its encodings, and emits ExpandoObject rows keyed by each expression's display
 * name, all plots' rows appended to one list. Candlestick and high-low-open-close plots get 16
 * rows of financial values rescaled to the y axis range, with dates a day apart. Other plots get
 * stub values rescaled to both axes, plus cycling labels for details, categories, colors and
 * shapes. The Adjust helpers do the rescaling as addendum + value * multiplier.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using DetailEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.DetailEncoding;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	using static GrapeCity.QuaveRen.Rendering.Components.DV.ExpressionInfoExtensions;
	internal static class DvChartDesignTimeData
	{
		private const int DefaultMin = 0;
		private const int DefaultMax = 100;

		/// <summary>
		/// Eighteen entries; the row counter idx runs from 0 to 17 and then wraps, so it indexes
		/// this array and its rescaled copies.
		/// </summary>
		private static readonly float[] stubValues = new[] { 92f, 83f, 59f, 68f, 60f, 73f, 30f, 51f, 42f, 65f, 38f, 70f, 25f, 5f, 7f, 89f, 45f, 51f };
		/// <summary>
		/// Sixteen rows, matching the 16 rows built for financial plots; a subfield is filled only
		/// when its key equals one of these four keys.
		/// </summary>
		private static readonly Dictionary<string, object>[] stubValuesForFinancial = new Dictionary<string, object>[]
		{
			new Dictionary<string, object>
			{
				{ "high", 75f },
				{ "low", 44f },
				{ "open", 67f },
				{ "close", 63f },
			},
			new Dictionary<string, object>
			{
				{ "high", 88f },
				{ "low", 10f },
				{ "open", 34f },
				{ "close", 63f },
			},
			new Dictionary<string, object>
			{
				{ "high", 81f },
				{ "low", 36f },
				{ "open", 57f },
				{ "close", 59f },
			},
			new Dictionary<string, object>
			{
				{ "high", 80f },
				{ "low", 48f },
				{ "open", 60f },
				{ "close", 71f },
			},
			new Dictionary<string, object>
			{
				{ "high", 53f },
				{ "low", 40f },
				{ "open", 44f },
				{ "close", 43f },
			},
			new Dictionary<string, object>
			{
				{ "high", 99f },
				{ "low", 22f },
				{ "open", 67f },
				{ "close", 62f },
			},
			new Dictionary<string, object>
			{
				{ "high", 63f },
				{ "low", 19f },
				{ "open", 50f },
				{ "close", 45f },
			},
			new Dictionary<string, object>
			{
				{ "high", 78f },
				{ "low", 30f },
				{ "open", 48f },
				{ "close", 50f },
			},
			new Dictionary<string, object>
			{
				{ "high", 86f },
				{ "low", 17f },
				{ "open", 46f },
				{ "close", 58f },
			},
			new Dictionary<string, object>
			{
				{ "high", 81f },
				{ "low", 19f },
				{ "open", 40f },
				{ "close", 47f },
			},
			new Dictionary<string, object>
			{
				{ "high", 64f },
				{ "low", 17f },
				{ "open", 50f },
				{ "close", 47f },
			},
			new Dictionary<string, object>
			{
				{ "high", 68f },
				{ "low", 1f },
				{ "open", 48f },
				{ "close", 16f },
			},
			new Dictionary<string, object>
			{
				{ "high", 60f },
				{ "low", 41f },
				{ "open", 50f },
				{ "close", 47f },
			},
			new Dictionary<string, object>
			{
				{ "high", 77f },
				{ "low", 19f },
				{ "open", 62f },
				{ "close", 38f },
			},
			new Dictionary<string, object>
			{
				{ "high", 90f },
				{ "low", 10f },
				{ "open", 67f },
				{ "close", 50f },
			},
			new Dictionary<string, object>
			{
				{ "high", 99f },
				{ "low", 32f },
				{ "open", 43f },
				{ "close", 48f },
			},
		};
		/// <summary>
		/// Four labels; idCategory wraps back to 0 when it reaches 4.
		/// </summary>
		private static readonly string[] stubCategory = new[] { "A", "B", "C", "D" };

		public static IReadOnlyList<object> GetData(IChart chart)
		{
			var retVal = new List<object>();

			foreach (var plot in chart.Plots)
			{
				// get current y axis
				var yAxis = chart.PlotArea.Axes.FirstOrDefault(a => a.Type == AxisType.Y && a.Plots.Contains(plot.Name));

				var sortingFields = new List<ExpressionInfo>();
				var valuesResult = new List<ExpressionInfo>();
				if (plot.Encodings.Values != null)
				{
					valuesResult.AddRange(plot.Encodings.Values.SelectMany(v=> v.GetFieldItems().Select(i => i.Value)));
				}

				var detailsResult = new List<ExpressionInfo>();
				if (plot.Encodings.Details != null)
				{
					detailsResult.AddRange(plot.Encodings.Details.SelectMany(v => v.GetFieldItems().Select(i => i.Value)));
					// One sorting field per detail encoding; empty ones are filtered out when rows
					// are filled.
					sortingFields.AddRange(plot.Encodings.Details.Select(item => item.SortingField));
				}

				var categoriesResult = new List<ExpressionInfo>();
				if (plot.Encodings.Category != null)
				{
					categoriesResult.AddRange(plot.Encodings.Category?.GetFieldItems().Select(i => i.Value));
					sortingFields.Add(plot.Encodings.Category.SortingField);
				}

				var colorResult = new List<ExpressionInfo>();
				if (plot.Encodings.Color != null)
				{
					colorResult.AddRange(plot.Encodings.Color?.GetFieldItems().Select(i => i.Value));
				}
				var shapeResult = new List<ExpressionInfo>();
				if (plot.Encodings.Shape != null)
				{
					shapeResult.AddRange(plot.Encodings.Shape?.GetFieldItems().Select(i => i.Value));
				}
				var sizeResult = new List<ExpressionInfo>();
				if (plot.Encodings.Size != null)
				{
					sizeResult.AddRange(plot.Encodings.Size?.GetFieldItems().Select(i => i.Value));
				}

				// Fields used in the text and tooltip templates also need columns, or those
				// templates would have nothing to show; they receive idx below.
				var textResult = ChartRenderer.TemplateExpressions(plot.Config.Text.Template, plot.Encodings);
				var tooltipResult = ChartRenderer.TemplateExpressions(plot.Config.Tooltip.Template, plot.Encodings);

				// These counters are captured by the row lambdas and change from row to row; new
				// List forces the rows to be built in order, so the counters advance in scope
				// order.
				var idx = 0;
				var idDetail = 0;
				var idDetailCount = 0;
				var idCategory = 0;
				if (plot.Type == ChartType.Candlestick || plot.Type == ChartType.HighLowOpenClose)
				{
					// date is shared by every row, and each category field advances it by one day,
					// so with one category field consecutive rows get consecutive dates.
					var date = DateTime.Now;
					// Min and Max are used only when they are strings that parse as floats;
					// otherwise the range is 0 to 100.
					var min = float.TryParse(yAxis?.Min as string, out var minimum) ? minimum : DefaultMin;
					var max = float.TryParse(yAxis?.Max as string, out var maximum) ? maximum : DefaultMax;
					var adjustedValues = AdjustValuesForFinancial(min, max);
					retVal.AddRange(new List<object>(Enumerable.Range(0, 16).Select(scope =>
					{
						var dataEntry = new ExpandoObject() as IDictionary<string, object>;
						plot.Encodings.Values?.ForEach(v =>
						{
							// Only complex fields carry the high/low/open/close subfields; other
							// value fields get no column.
							if (!(v.Field is ComplexField field)) return;
							field.Subfields.ForEach(f =>
							{
								if (adjustedValues[scope].ContainsKey(f.Key))
								{
									dataEntry[f.Value.GetDisplayName()] = adjustedValues[scope][f.Key];
								}
							});
						});
						categoriesResult.ForEach(v =>
						{
							dataEntry[v.GetDisplayName()] = date;
							date = date.AddDays(1);
						});
						return dataEntry;
					})));
				}
				else
				{
					var stackedSubGroups = 3;
					// Example: one value and one detail give 1 * 4 * (1 * 3) = 12 rows; with no
					// details the product is 0 and Math.Max below still yields 4 rows; scatter
					// plots always get 17.
					var dataSize = plot.Type == ChartType.Scatter ? stubValues.Length - 1 : valuesResult.Count * 4 * (detailsResult.Count * stackedSubGroups);
					var stackedGroup = plot.Encodings.Details?.FirstOrDefault()?.Group == DetailEncoding.GroupType.Stack;
					var xAxis = chart.PlotArea.Axes.FirstOrDefault(a => a.Type == AxisType.X);
					var min = float.TryParse(yAxis?.Min as string, out var minimum);
					var max = float.TryParse(yAxis?.Max as string, out var maximum);
					// Stacked bars sum several values, so the default range widens to 240.
					var maxThreshold = stackedGroup ? (DefaultMax * 2.4f) : DefaultMax;
					// Example: only Max = -20 parses, so minimum becomes -20 - 100 = -120; with
					// neither set, minimum is 0.
					minimum = min ? minimum : max && maximum <= 0 ? maximum - maxThreshold : DefaultMin;
					// Example: only Min = 30 parses, so maximum = 130 unstacked; a negative Min
					// alone gives maximum 0; with neither set it is 100, or 240 when stacked.
					maximum = max ? maximum : min ? minimum < 0 ? DefaultMin : minimum + maxThreshold : maxThreshold;
					// With the default stacked range 0 to 240 the multiplier is 240 / 240 = 1 and
					// the addendum 0, so the stub values come back unscaled.
					var yAdjustedStubValues = stackedGroup ? AdjustValuesForStacked((maximum - minimum) / (DefaultMax + (DefaultMax * 1.4f)), minimum) : AdjustValues((maximum - minimum) / DefaultMax, minimum);
					var minX = float.TryParse(xAxis?.Min as string, out var minimumX);
					var maxX = float.TryParse(xAxis?.Max as string, out var maximumX);
					// Same fallback rules as for the y axis, but without the stacked widening.
					minimumX = minX ? minimumX : maxX && maximumX <= 0 ? maximumX - DefaultMax : DefaultMin;
					maximumX = maxX ? maximumX : minX ? minimumX < 0 ? DefaultMin : minimumX + DefaultMax : DefaultMax;
					var xAdjustedStubValues = AdjustValues((maximumX - minimumX) / DefaultMax, minimumX);
					retVal.AddRange(new List<object>(Enumerable.Range(0, Math.Max(dataSize, 4)).Select(scope =>
					{
						var dataEntry = new ExpandoObject() as IDictionary<string, object>;
						// idDetailCount counts rows since the last reset at a multiple of 4; it
						// reaches 3 at scopes 3, 7, 11 and so on, stepping idDetail there. With
						// one detail over 12 rows: scopes 0-2 get Detail0, 3-6 Detail1, 7-10
						// Detail2, and at 11 idDetail reaches 3, wraps, and gives Detail0.
						if (idDetailCount == stackedSubGroups && detailsResult.Count > 0) idDetail++;
						if (scope % 4 == 0) idDetailCount = 0;
						if (idDetail == stackedSubGroups * detailsResult.Count) idDetail = 0;
						valuesResult.ForEach(v =>
						{
							var name = v.GetDisplayName();
							if (!dataEntry.ContainsKey(name))
							{
								// Even idx values draw from the x-scaled array and odd ones from
								// the y-scaled array, so two value fields in a row, as in scatter,
								// get an x and a y value.
								dataEntry[name] = idx % 2 == 0 ? xAdjustedStubValues[idx % (xAdjustedStubValues.Length)] : yAdjustedStubValues[idx % (yAdjustedStubValues.Length)];
								if (idx >= stubValues.Length - 1) idx = 0; else idx++;
							}
						});
						detailsResult.ForEach(v =>
						{
							var name = v.GetDisplayName();
							if (!dataEntry.ContainsKey(name))
							{
								dataEntry[name] = "Detail" + idDetail;
							}
						});
						categoriesResult.ForEach(v => {
							// Category labels cycle A, B, C, D over rows, since idCategory is
							// shared by all rows of the plot.
							if (idCategory == 4) idCategory = 0;
							var name = v.GetDisplayName();
							if (!dataEntry.ContainsKey(name))
							{
								dataEntry[name] = stubCategory[idCategory++];
							}
						});
						colorResult.ForEach(v =>
						{
							var name = v.GetDisplayName();
							if (!dataEntry.ContainsKey(name))
							{
								// Color and shape labels follow idDetail, so they group rows the
								// same way as the detail labels.
								dataEntry[name] = $"Color [{idDetail}]";
							}
						});
						shapeResult.ForEach(v =>
						{
							var name = v.GetDisplayName();
							if (!dataEntry.ContainsKey(name))
							{
								dataEntry[name] = $"Shape [{idDetail}]";
							}
						});
						sizeResult.ForEach(v =>
						{
							var name = v.GetDisplayName();
							if (!dataEntry.ContainsKey(name))
							{
								// Takes idx after the value fields of this row have advanced it.
								dataEntry[name] = idx;
							}
						});
						sortingFields.Where(item => !item.IsEmptyString).ForEach(v =>
						{
							var name = v.GetDisplayName();
							if (!dataEntry.ContainsKey(name))
							{
								dataEntry[name] = idx;
							}
						});
						textResult.ForEach(v =>
						{
							var name = v.GetDisplayName();
							if (!dataEntry.ContainsKey(name))
							{
								dataEntry[name] = idx;
							}
						});
						tooltipResult.ForEach(v =>
						{
							var name = v.GetDisplayName();
							if (!dataEntry.ContainsKey(name))
							{
								dataEntry[name] = idx;
							}
						});
						// Advanced after the row so the checks at the top of the next row see this
						// row counted.
						idDetailCount++;
						return dataEntry;
					})));
				}
			}

			return retVal;
		}

		/// <summary>
		/// When no scaling is needed the static array itself is returned, so writing into the
		/// result would change stubValues.
		/// </summary>
		private static float[] AdjustValues(float multiplier, float addendum)
		{
			if (multiplier == 1 && addendum == 0)
			{
				return stubValues;
			}
			var retVal = new float[stubValues.Length];
			for (var i = 0; i < stubValues.Length; i++)
			{
				retVal[i] = AdjustValue(stubValues[i], multiplier, addendum);
			}
			return retVal;
		}

		/// <summary>
		/// Only the first four entries are shifted by the addendum; the rest are only scaled.
		/// Example: multiplier 1, addendum 10 gives 102, 93, 69, 78 and then 60 unchanged.
		/// </summary>
		private static float[] AdjustValuesForStacked(float multiplier, float addendum)
		{
			if (multiplier == 1 && addendum == 0)
			{
				return stubValues;
			}
			var retVal = new float[stubValues.Length];
			for (var i = 0; i < stubValues.Length; i++)
			{
				retVal[i] = AdjustValue(stubValues[i], multiplier, i < 4 ? addendum : 0);
			}
			return retVal;
		}

		private static Dictionary<string, object>[] AdjustValuesForFinancial(float min, float max)
		{
			// The stub numbers are already on a 0 to 100 scale, so that range returns the static
			// array itself.
			if (min == 0 && max == DefaultMax)
			{
				return stubValuesForFinancial;
			}
			var retVal = new Dictionary<string, object>[stubValuesForFinancial.Length];
			// Example: min 50, max 150 gives multiplier 1, so a high of 75 becomes 125.
			var multiplier = (max - min) / DefaultMax;
			for (var i = 0; i < stubValuesForFinancial.Length; i++)
			{
				var stubValue = stubValuesForFinancial[i];
				retVal[i] = new Dictionary<string, object>
				{
					{ "high", AdjustValue((float)(stubValue["high"]), multiplier, min) },
					{ "low", AdjustValue((float)(stubValue["low"]), multiplier, min) },
					{ "open", AdjustValue((float)(stubValue["open"]), multiplier, min) },
					{ "close", AdjustValue((float)(stubValue["close"]), multiplier, min) },
				};
			}
			return retVal;
		}

		/// <summary>
		/// Example: value 92, multiplier 2, addendum -50 gives 134.
		/// </summary>
		private static float AdjustValue(float value, float multiplier, float addendum)
		{
			return addendum + value * multiplier;
		}
	}
}
