/*
 * Rewrites chart series references after a template has been applied, so they follow template
 * cells that were expanded. Charts are first collected from every worksheet's shapes. In each
 * series, name, x-value, value and bubble-size references that land on a template cell with a
 * LeftParent or RightParent are reset or split with MergeRangeHelper. When the series name
 * resolves to a template cell, one new series is appended per dependent of that cell, in row
 * order. Each new series gets references re-split against its dependent from the groups recorded
 * for the original.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Collections.Generic;
using ChartSeries = GrapeCity.Documents.Excel.Drawing.ChartSeries; // ambiguity
using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// sync data in chart with worksheet after applying a template.
	/// </summary>
	internal static class ChartRangeUpdater
	{
		/// <summary>
		/// Orders by Row only; List.Sort isn't stable, so dependents sharing a row have no fixed
		/// order.
		/// </summary>
		private static readonly RowComparer<TemplateCell> rowComparer = new RowComparer<TemplateCell>();

		/// <summary>
		/// sync chart data with worksheet after applying a template.
		/// </summary>
		public static void UpdateChartSeries(Dictionary<string, Dictionary<string, TemplateCell>> cells, Workbook2 workbook)
		{
			List<ChartShape> charts = new List<ChartShape>();
			foreach (Worksheet4 worksheet in workbook.Worksheets)
			{
				foreach (ShapeBase shape in worksheet.Shapes as ShapeCollection2)
				{
					if (shape.Type != ShapeType.Chart)
					{
						continue;
					}
					charts.Add(shape as ChartShape);
				}
			}
			foreach (ChartShape chart in charts)
			{
				ChartSeriesCollection seriesCollection = chart.Extension.SeriesCollection;
				// Taken once, so series appended below for dependents aren't visited again by this
				// loop.
				int count = seriesCollection.SeriesItems.Count;
				for (int i = 0; i < count; i++)
				{
					ChartSeries item = seriesCollection.SeriesItems[i];
					TemplateCell nameCell = null;
					CellReference? nameReference = null;
					Nullable<CellReference> currentName = item.NameReference;
					if (currentName.HasValue)
					{
						currentName = item.NameReference;
						CellReference value = currentName.Value;
						nameReference = new Nullable<CellReference>(value);
						nameCell = MergeRangeHelper.FindCell(value, cells);
						// Only a name cell with a parent counts as expanded. The reference then
						// moves to the cell's position, grows to its width and height, and the
						// name formula is rewritten as its A1 text.
						if (nameCell != null && (nameCell.LeftParent != null || nameCell.RightParent != null))
						{
							value.Row = nameCell.Row;
							value.Column = nameCell.Column;
							value.ExpandTo(nameCell.Width, nameCell.Height);
							item.NameReference = new Nullable<CellReference>(value);
							string s = value.ToA1Reference(null, null);
							item.SetNameFormula(s, true);
						}
					}
					List<SeriesGroup> xValueGroups = null;
					// Each reference is kept unless some matched cell has a parent. In that case
					// the cells and reference are saved as a SeriesGroup for the dependents, and
					// the reference becomes SplitByCells pieces relative to nameCell, which may be
					// null.
					if (item.XValueReferences != null && item.XValueReferences.Count > 0)
					{
						xValueGroups = new List<SeriesGroup>();
						List<CellReference> xReferences = new List<CellReference>();
						int count1 = item.XValueReferences.Count;
						for (int j = 0; j < count1; j++)
						{
							CellReference item1 = item.XValueReferences[j];
							List<TemplateCell> matched = MergeRangeHelper.FindCells(item1, cells);
							if (matched != null && matched.Count > 0)
							{
								bool expanded = false;
								foreach (TemplateCell cell in matched)
								{
									if (cell.LeftParent == null && cell.RightParent == null)
									{
										continue;
									}
									expanded = true;
									break;
								}
								if (!expanded)
								{
									xReferences.Add(item1);
								}
								else
								{
									xValueGroups.Add(new SeriesGroup(matched, item1));
									List<CellReference> split = MergeRangeHelper.SplitByCells(item1, matched, nameCell);
									xReferences.AddRange(split);
								}
							}
							else
							{
								xReferences.Add(item1);
							}
						}
						// The list is rebuilt in place, and the formula is regenerated from the
						// same references.
						item.XValueReferences.Clear();
						item.XValueReferences.AddRange(xReferences);
						string s1 = ChartTypeHelper.FormatRanges(item.XValueReferences, true);
						item.SetXValuesFormula(s1, true);
					}
					List<SeriesGroup> valueGroups = null;
					// Values follow the same keep-or-split rule as x values, recorded in
					// valueGroups.
					if (item.ValueReferences != null && item.ValueReferences.Count > 0)
					{
						valueGroups = new List<SeriesGroup>();
						List<CellReference> valueReferences = new List<CellReference>();
						int count2 = item.ValueReferences.Count;
						for (int k = 0; k < count2; k++)
						{
							CellReference reference = item.ValueReferences[k];
							List<TemplateCell> matched1 = MergeRangeHelper.FindCells(reference, cells);
							if (matched1 != null && matched1.Count > 0)
							{
								bool expanded1 = false;
								foreach (TemplateCell cell1 in matched1)
								{
									if (cell1.LeftParent == null && cell1.RightParent == null)
									{
										continue;
									}
									expanded1 = true;
									break;
								}
								if (!expanded1)
								{
									valueReferences.Add(reference);
								}
								else
								{
									valueGroups.Add(new SeriesGroup(matched1, reference));
									List<CellReference> split1 = MergeRangeHelper.SplitByCells(reference, matched1, nameCell);
									valueReferences.AddRange(split1);
								}
							}
							else
							{
								valueReferences.Add(reference);
							}
						}
						item.ValueReferences.Clear();
						item.ValueReferences.AddRange(valueReferences);
						string s2 = ChartTypeHelper.FormatRanges(item.ValueReferences, true);
						item.SetValuesFormula(s2, true);
					}
					List<SeriesEntry> bubbleEntries = null;
					// Bubble sizes match one cell per reference through FindCell and SplitByCell,
					// recorded as SeriesEntry values.
					if (item.BubbleSizeReferences != null && item.BubbleSizeReferences.Count > 0)
					{
						bubbleEntries = new List<SeriesEntry>();
						List<CellReference> bubbleReferences = new List<CellReference>();
						int count3 = item.BubbleSizeReferences.Count;
						for (int l = 0; l < count3; l++)
						{
							CellReference item2 = item.BubbleSizeReferences[l];
							TemplateCell bubbleCell = MergeRangeHelper.FindCell(item2, cells);
							if (bubbleCell != null && (bubbleCell.LeftParent != null || bubbleCell.RightParent != null))
							{
								bubbleEntries.Add(new SeriesEntry(bubbleCell, item2));
								List<CellReference> split2 = MergeRangeHelper.SplitByCell(item2, bubbleCell, nameCell);
								bubbleReferences.AddRange(split2);
							}
							else
							{
								bubbleReferences.Add(item2);
							}
						}
						item.BubbleSizeReferences.Clear();
						item.BubbleSizeReferences.AddRange(bubbleReferences);
						string s3 = ChartTypeHelper.FormatRanges(item.BubbleSizeReferences, true);
						item.SetBubbleSizesFormula(s3, true);
					}
					// New series are added only when the name reference resolved to a template
					// cell, even if that cell wasn't expanded.
					if (nameCell == null || !nameReference.HasValue)
					{
						continue;
					}
					List<TemplateCell> dependents = new List<TemplateCell>();
					// Dependents of the name cell are sorted by row, so the new series are
					// appended top to bottom.
					RangeDependencies.CollectAllDependents(nameCell, dependents);
					dependents.Sort(ChartRangeUpdater.rowComparer);
					foreach (TemplateCell dependent in dependents)
					{
						// A copy of the original name reference is moved to the dependent and
						// sized to it.
						CellReference value1 = nameReference.Value;
						value1.Row = dependent.Row;
						value1.Column = dependent.Column;
						value1.ExpandTo(dependent.Width, dependent.Height);
						// The new series takes the original's model with Fill cleared, an explicit
						// index of -1 and a plot order of -1, and it joins the collection before
						// its references are set.
						ChartSeries newSeries = new ChartSeries(seriesCollection, null, null, -1);
						PlotAreaModel model = item.Create(workbook, false);
						model.Fill = null;
						newSeries.Apply(model, workbook);
						newSeries.ExplicitIndex = -1;
						newSeries.SetPlotOrderIndex(-1);
						seriesCollection.SeriesItems.Add(newSeries);
						newSeries.NameReference = new Nullable<CellReference>(value1);
						string s4 = value1.ToA1Reference(null, null);
						newSeries.SetNameFormula(s4, true);
						if (item.XValueReferences != null && xValueGroups != null && xValueGroups.Count > 0)
						{
							List<CellReference> newXReferences = new List<CellReference>();
							// Every recorded x-value cell is split against the dependent, group by
							// group, cell by cell.
							foreach (SeriesGroup group in xValueGroups)
							{
								foreach (TemplateCell groupCell in group.Series)
								{
									List<CellReference> parts = MergeRangeHelper.SplitByCell(group.Point, groupCell, dependent);
									newXReferences.AddRange(parts);
								}
							}
							if (newSeries.XValueReferences != null)
							{
								newSeries.XValueReferences.Clear();
								newSeries.XValueReferences.AddRange(newXReferences);
							}
							string s5 = ChartTypeHelper.FormatRanges(newXReferences, true);
							newSeries.SetXValuesFormula(s5, true);
						}
						if (item.ValueReferences != null && valueGroups != null && valueGroups.Count > 0)
						{
							List<CellReference> newValueReferences = new List<CellReference>();
							foreach (SeriesGroup group1 in valueGroups)
							{
								List<CellReference> parts1 = null;
								// A single-cell value reference uses only the first matched cell;
								// a range is split against all of its cells.
								if (!group1.Point.IsRange && group1.Series.Count > 0)
								{
									parts1 = MergeRangeHelper.SplitByCell(group1.Point, group1.Series[0], dependent);
								}
								else
								{
									parts1 = MergeRangeHelper.SplitByCells(group1.Point, group1.Series, dependent);
								}
								newValueReferences.AddRange(parts1);
							}
							if (newSeries.ValueReferences != null)
							{
								newSeries.ValueReferences.Clear();
								newSeries.ValueReferences.AddRange(newValueReferences);
							}
							string s6 = ChartTypeHelper.FormatRanges(newValueReferences, true);
							newSeries.SetValuesFormula(s6, true);
						}
						// This continue skips only the bubble rebuild for the current dependent.
						if (item.BubbleSizeReferences == null || bubbleEntries == null || bubbleEntries.Count <= 0)
						{
							continue;
						}
						List<CellReference> newBubbleReferences = new List<CellReference>();
						foreach (SeriesEntry entry in bubbleEntries)
						{
							List<CellReference> parts2 = MergeRangeHelper.SplitByCell(entry.Point, entry.Region, dependent);
							newBubbleReferences.AddRange(parts2);
						}
						if (newSeries.BubbleSizeReferences != null)
						{
							newSeries.BubbleSizeReferences.Clear();
							newSeries.BubbleSizeReferences.AddRange(newBubbleReferences);
						}
						string s7 = ChartTypeHelper.FormatRanges(newBubbleReferences, true);
						newSeries.SetBubbleSizesFormula(s7, true);
					}
				}
			}
		}
	}
}
