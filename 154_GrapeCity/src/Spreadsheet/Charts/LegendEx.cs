/*
 * Provides the legend for the newer chart types, where the items, their text and their visibility
 * depend on the layout of the visible series of the first chart in the plot area. Waterfall shows
 * three fixed entries, box-whisker and histogram show series names, funnel shows the series name,
 * and sunburst and all other layouts show category captions. For sunburst data with several
 * category levels or a corner root, entries are filtered by merging and by their raw values before
 * they are painted. Position, alignment, overlay, shape properties and text properties are read
 * from and written to the legend element.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Xml;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	internal sealed class LegendEx : Legend
	{
		internal const double MAX_LEGEND_SIZE_PERCENTAGE = 0.4;

		/// <summary>
		/// Used by GetChart to reach the plot area, and by CreateInstance as the fallback chart
		/// object.
		/// </summary>
		private ChartObjectEx _chartObj;

		public LegendEx(ChartObjectEx chartObj) : base(chartObj)
		{
			_chartObj = chartObj;
		}

		/// <summary>
		/// Ignores both arguments; its only effect is to make Top the default position.
		/// </summary>
		internal override void Initialize(Workbook workbook, ChartObject chartObject)
		{
			LegendPosition = LegendPosition.Top;
		}

		private protected override Legend CreateInstance(ChartObject chartObject)
		{
			// A non-null argument must be a ChartObjectEx or the cast throws; a null argument
			// reuses this legend's own chart object.
			return new LegendEx((ChartObjectEx)chartObject ?? _chartObj);
		}

		/// <summary>
		/// Returns 0 when there is no visible series.
		/// </summary>
		internal override int GetItemCount()
		{
			var series = GetSeries();
			if (series != null)
			{
				switch (series.SeriesLayout)
				{
					case SeriesLayout.Waterfall:
						// One entry each for increase, decrease and total, matching indices 0 to 2
						// in GetLegendEntryTextDocument.
						return 3;
					case SeriesLayout.BoxWhisker:
						return GetChart().VisibleCount;
					case SeriesLayout.Histogram:
					case SeriesLayout.Funnel:
						return 1;
					case SeriesLayout.Sunburst:
					{
						var data = series.ProcessedData;
						return data.Count;
					}
					default:
					{
						var data = series.ProcessedData;
						return data.CategoryCount;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Only sunburst data with several levels or a corner root is decided here; every other
		/// case falls through to the base rule.
		/// </summary>
		private protected override bool ShouldPaintLegend(string name, int legendIndex, ref int varyIndex,
			ref string prevName, out int dataPointIndex)
		{
			dataPointIndex = -1;
			var series = GetSeries();
			if (series != null)
			{
				switch (series.SeriesLayout)
				{
					case SeriesLayout.Sunburst:
					{
						var data = series.ProcessedData;
						bool isMultiLevels = data.IsMultiLevels, useCornerAsRoot = data.UseCornerAsRoot;
						if (isMultiLevels || useCornerAsRoot)
						{
							double v = data.GetRawValue(legendIndex);
							bool canMergeToPrevious = data.CanMergeWithPrevious(0, 0, legendIndex);
							if (canMergeToPrevious)
							{
								// A merged entry is hidden without advancing varyIndex.
								return false;
							}
							// The level is the second to last: with 3 category levels and a corner
							// root it is level 1, and with a single level Math.Max keeps it at 0.
							int realCatLevel = useCornerAsRoot ? Math.Max(0, data.CategoryLevelCount - 2) : 0;
							if ((data.GetOriginCategory(realCatLevel, legendIndex) != null) || useCornerAsRoot)
							{
								// For a single-level corner root, a positive entry is hidden as
								// soon as any earlier raw value is infinite or NaN.
								if (useCornerAsRoot && !isMultiLevels && data.GetRawValue(legendIndex) > 0)
								{
									for (int i = legendIndex - 1; i >= 0; i--)
									{
										double prevValue = data.GetRawValue(i);
										if (CoreRT.IsInfinityOrNaN(prevValue))
										{
											return false;
										}
									}
								}

								// Falls back to -1 when the series has no data point object for
								// the mapped source category.
								dataPointIndex = data.GetSourceCategoryIndex(legendIndex, 0);
								if (series.GetDataPoint(dataPointIndex, false, null) == null)
								{
									dataPointIndex = -1;
								}

								varyIndex++;
								// canMergeToPrevious is false at this point, so this returns true.
								return !canMergeToPrevious;
							}
							else
							{
								if (v > 0 && !canMergeToPrevious)
								{
									// A positive, unmerged value with no category is not painted
									// but still advances varyIndex.
									varyIndex++;
								}
							}

							return false;
						}

						break;
					}
				}
			}

			return base.ShouldPaintLegend(name, legendIndex, ref varyIndex, ref prevName, out dataPointIndex);
		}

		/// <summary>
		/// With a corner root the symbol shows when this value is finite, or when the next one is;
		/// for values [NaN, 5], index 0 shows. Otherwise a value that is non-positive or not finite
		/// shows only when one of the following entries that merge with it has a positive value.
		/// </summary>
		private protected override bool ShownLegendSymbol(ChartPaintingContext context, int index)
		{
			var series = GetSeries();
			if (series != null)
			{
				switch (series.SeriesLayout)
				{
					case SeriesLayout.Sunburst:
					{
						var data = series.ProcessedData;
						double v = data.GetRawValue(index);
						if (data.UseCornerAsRoot)
						{
							return !CoreRT.IsInfinityOrNaN(v) || (index < data.Count - 1 && !CoreRT.IsInfinityOrNaN(data.GetRawValue(index + 1)));
						}
						else
						{
							if (v <= 0 || CoreRT.IsInfinityOrNaN(v))
							{
								var endIndex = data.Count;
								while (++index < endIndex && data.CanMergeWithPrevious(0, 0, index))
								{
									if (data.GetRawValue(index) > 0)
									{
										return true;
									}
								}

								return false;
							}
						}

						break;
					}
				}
			}

			return true;
		}

		internal override TextDocument GetLegendEntryTextDocument(ChartPaintingContext context, int index)
		{
			var series = GetSeries();
			if (series != null)
			{
				string text = null;
				switch (series.SeriesLayout)
				{
					case SeriesLayout.Waterfall:
						switch (index)
						{
							case 0:
								text = Localizer.Chart.GetLocalizedText("Waterfall.Increase");
								break;
							case 1:
								text = Localizer.Chart.GetLocalizedText("Waterfall.Decrease");
								break;
							case 2:
								text = Localizer.Chart.GetLocalizedText("Waterfall.Total");
								break;
						}

						break;

					case SeriesLayout.BoxWhisker:
					case SeriesLayout.Histogram:
						text = GetChart()[index].Name;
						break;

					case SeriesLayout.Funnel:
						text = series.Name;
						break;

					case SeriesLayout.Sunburst:
					{
						var data = series.ProcessedData;
						if (data.ProcessedCategoryLevelCount > 1)
						{
							if (data.IsMultiLevels && data.UseCornerAsRoot)
							{
								// Uses the same second-to-last level that ShouldPaintLegend checks
								// for a corner root.
								text = data.GetOriginCategory(Math.Max(0, data.CategoryLevelCount - 2), index);
							}
							else
							{
								text = data.GetOriginCategory(0, index);
							}

							break;
						}

						// Sunburst data with a single processed level is labelled by category,
						// like the default case.
						goto default;
					}

					default:
					{
						var data = series.ProcessedData;
						// An index past the categories leaves text null, so the method returns
						// null.
						if (index < data.CategoryCount)
						{
							var categoryCaption = series.GetCategoryPlainText(index);
							text = categoryCaption;
						}

						break;
					}
				}

				if (!string.IsNullOrEmpty(text))
				{
					// The stored text properties are cloned so that setting the text and alignment
					// below does not change them.
					var result = _txPr == null
						? context.ChartObject.Style.GetDefaultTextFormat(ChartElement.Legend,
							context.Worksheet._workbook,
							context.ChartObject, false, null)
						: _txPr.Clone();

					if (result.ParagraphCount > 0)
					{
						result[0].ParagraphProperties.Alignment = TextAlign.Left;
					}

					result.Text = text;
					return result;
				}
			}

			return null;
		}

		/// <summary>
		/// Only chart 0 of the plot area is consulted.
		/// </summary>
		private ChartEx GetChart()
		{
			var plotAreaEx = _chartObj.PlotArea;
			return plotAreaEx.GetChart(0);
		}

		private SeriesEx GetSeries()
		{
			var series = GetChart().GetVisibleSeries(out _, null);
			return series;
		}

		/// <summary>
		/// When only custom settings are kept, both property sets are trimmed by the chart object;
		/// otherwise both are dropped.
		/// </summary>
		internal override void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
		{
			if (keepCustomSettingsOnly)
			{
				_spPr = chartObject.ClearToMatchStyle(_spPr, ChartElement.Legend, keepCustomSettingsOnly, true);
				_txPr = chartObject.ClearToMatchStyle(_txPr, ChartElement.Legend, keepCustomSettingsOnly);
			}
			else
			{
				_spPr = null;
				_txPr = null;
			}
		}

		/// <summary>
		/// Only property sets that are already present get restyled.
		/// </summary>
		internal override void ApplyChartStyle(ChartObject chartObject)
		{
			if (_spPr != null)
			{
				_spPr = chartObject.ApplyChartStyle(_spPr, ChartElement.Legend);
			}

			if (_txPr != null)
			{
				_txPr = chartObject.GetChartElementTextDocument(ChartElement.Legend, null, _txPr, false, null);
			}
		}

		internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			var elementEmpty = reader.IsEmptyElement;
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					switch (reader.LocalName)
					{
						case "pos":
							LegendPosition = reader.Value.ParseLegendPosition();
							break;
						case "align":
							Alignment = reader.Value.ParsePositionAlignment();
							break;
						case "overlay":
							_overlay = reader.ReadAttributeAsBoolean();
							break;
					}
				} while (reader.MoveToNextAttribute());
			}

			// An empty element has no child content, so the base reader is called only for a
			// non-empty one.
			if (elementEmpty == false)
			{
				base.Import(reader, packagePart, context);
			}
		}

		internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context,
			GraphicFrame parent, string prefix = "c")
		{
			writer.WriteStartElement(prefix, "legend", null);

			writer.WriteAttributeString("pos", _position.GetPosition());
			writer.WriteAttributeString("align", _align.GetPosAlign());
			writer.WriteAttributeString("overlay", _overlay ? "1" : "0");

			var rImageId = 0;
			if (_spPr != null)
			{
				// Each property set that is present gets a new blip id from the context before it
				// is written.
				rImageId = context.RequestExportedBlipId();
				_spPr.Export(writer, packagePart, context, ref rImageId, parent, true, "spPr", prefix);
			}

			if (_txPr != null)
			{
				rImageId = context.RequestExportedBlipId();
				_txPr.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);
			}

			writer.WriteEndElement();
		}
	}
}
