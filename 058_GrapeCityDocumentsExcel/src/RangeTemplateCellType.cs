/*
 * Captures a rectangular worksheet range as a template cell type and stores everything in a lazily
 * created ColumnSpec tagged "16". The constructors and UpdateTemplate set the range and call
 * BuildTemplate. BuildTemplate writes the range's size, the fractional row and column offsets, a
 * grid of nulls, the styles and merge data of each cell, the range's coordinates and the
 * worksheet's JSON into the spec. A null worksheet leaves the spec unset until it is first read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel
{

	public class RangeTemplateCellType : BaseCellType
	{
		private ColumnSpec templateStyle;

		private CellRange4 templateRange;

		internal ColumnSpec TemplateStyle
		{
			get
			{
				if (templateStyle == null)
				{
					templateStyle = new ColumnSpec
					{
						Identifier = "16"
					};
				}
				return templateStyle;
			}
		}

		internal RangeTemplateCellType(ColumnSpec source)
		{
			templateStyle = source;
		}

		public RangeTemplateCellType(IWorksheet worksheet, int row = 0, int column = 0, int rowCount = 0, int columnCount = 0)
		{
			if (worksheet == null)
			{
				return;
			}
			// A zero or negative count on either axis makes the template the sheet's used range,
			// and row and column are then ignored.
			if (rowCount <= 0 || columnCount <= 0)
			{
				templateRange = new CellRange4(worksheet.UsedRange.Row, worksheet.UsedRange.Column, worksheet.UsedRange.RowCount, worksheet.UsedRange.ColumnCount);
			}
			else
			{
				templateRange = new CellRange4(row, column, rowCount, columnCount);
			}
			// Normalize runs only on this constructor path; UpdateTemplate stores its range as
			// given.
			templateRange.Normalize();
			BuildTemplate(worksheet);
		}

		public RangeTemplateCellType(IRange range)
			: this(range.Worksheet, range.Row, range.Column, range.RowCount, range.ColumnCount)
		{
		}

		public void UpdateTemplate(IRange range)
		{
			// A null range is ignored, and the previous template stays in place.
			if (range != null)
			{
				templateRange = new CellRange4(range.Row, range.Column, range.RowCount, range.ColumnCount);
				BuildTemplate(range.Worksheet);
			}
		}

		private void BuildTemplate(IWorksheet worksheet)
		{
			Worksheet3 sheet = ((Worksheet2)worksheet).Core as Worksheet3;
			TemplateStyle.Fill = new ShapeData();
			TemplateStyle.Fill.Rows = templateRange.RowCount;
			TemplateStyle.Fill.Columns = templateRange.ColumnCount;
			// MaxValue holds the total row height, and MinValue holds what GetRowsHeight returns
			// for the template's columns. Both are converted to points and rounded to whole
			// numbers, and they are the divisors for the row and column fractions below.
			TemplateStyle.Fill.MaxValue = (int)Math.Round(FormulaUtil.PixelsToPoints(sheet.SumRowHeights(templateRange.Row, templateRange.RowCount)));
			TemplateStyle.Fill.MinValue = (int)Math.Round(FormulaUtil.PixelsToPoints(sheet.GetRowsHeight(ExportFormat.Screen, templateRange.Column, templateRange.ColumnCount, true)));
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("[");
			double offset = 0.0;
			List<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding> rowPaddings = new List<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding>();
			List<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding> columnPaddings = new List<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding>();
			for (int i = templateRange.Row; i < templateRange.Row + templateRange.RowCount; i++)
			{
				// This is each row's share of the total height. For example, rows of 10 and 30
				// points over a total of 40 give sizes 0.25 and 0.75 at offsets 0 and 0.25.
				double rowHeight = FormulaUtil.PixelsToPoints(sheet.SumRowHeights(i, 1)) / TemplateStyle.Fill.MaxValue.Value;
				rowPaddings.Add(new GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding
				{
					Horizontal = offset,
					Vertical = rowHeight
				});
				offset += rowHeight;
				string[] nulls = new string[templateRange.ColumnCount];
				for (int j = 0; j < nulls.Length; j++)
				{
					nulls[j] = "null";
				}
				// Builds a JSON array of RowCount arrays, each holding ColumnCount nulls, such as
				// [[null,null],[null,null]] for a 2×2 range. Commas go only between rows.
				stringBuilder.Append("[").Append(string.Join(",", nulls)).Append("]");
				if (i < templateRange.Row + templateRange.RowCount - 1)
				{
					stringBuilder.Append(",");
				}
			}
			stringBuilder.Append("]");
			// Reset so the column offsets also start at 0; they are computed the same way, against
			// MinValue.
			offset = 0.0;
			for (int k = templateRange.Column; k < templateRange.Column + templateRange.ColumnCount; k++)
			{
				double columnWidth = FormulaUtil.PixelsToPoints(sheet.GetRowsHeight(ExportFormat.Screen, k, 1, true)) / TemplateStyle.Fill.MinValue.Value;
				columnPaddings.Add(new GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding
				{
					Horizontal = offset,
					Vertical = columnWidth
				});
				offset += columnWidth;
			}
			TemplateStyle.Fill.Headers = rowPaddings;
			TemplateStyle.Fill.Footers = columnPaddings;
			TemplateStyle.Fill.Data = JToken.Parse(stringBuilder.ToString());
			List<CellRange4> handledMerges = new List<CellRange4>();
			List<ItemCollection> rowItems = new List<ItemCollection>();
			for (int l = templateRange.Row; l < templateRange.Row + templateRange.RowCount; l++)
			{
				ItemCollection rowItem = new ItemCollection();
				List<CellAppearance> cells = new List<CellAppearance>();
				rowItem.Entries = cells;
				for (int m = templateRange.Column; m < templateRange.Column + templateRange.ColumnCount; m++)
				{
					CellModel model = new CellModel();
					NamedStyle namedStyle = new NamedStyle();
					namedStyle.styleResult = sheet.GetCellFormat(l, m);
					namedStyle.numberFormat = sheet.CellStyles.ResolveValue(l, m, false);
					namedStyle.overrides = sheet.CellFills.ResolveValue(l, m, false);
					model.Style = namedStyle;
					CellRange4? merge = sheet.FindMerge(l, m);
					if (merge.HasValue)
					{
						IntervalList intervals = new IntervalList();
						intervals.AddRegion(templateRange);
						// Bounds is what remains of the template range after KeepOnly with the
						// merge. Only a result wider or taller than one cell marks the cell as
						// merged.
						intervals.KeepOnly(merge.Value);
						if (intervals.Bounds.ColumnCount > 1 || intervals.Bounds.RowCount > 1)
						{
							model.IsMerged = true;
							// The ratios and bounds are set only on the first cell reached in each
							// merge, scanning row by row from left to right. Later cells of the
							// same merge are only flagged IsMerged.
							if (!handledMerges.Contains(intervals.Bounds))
							{
								model.HeightRatio = sheet.SumRowHeights(intervals.Bounds.Row, intervals.Bounds.RowCount) / sheet.SumRowHeights(templateRange.Row, templateRange.RowCount);
								model.WidthRatio = sheet.GetRowsHeight(ExportFormat.Screen, intervals.Bounds.Column, intervals.Bounds.ColumnCount, true) / sheet.GetRowsHeight(ExportFormat.Screen, templateRange.Column, templateRange.ColumnCount, true);
								model.Bounds = intervals.Bounds;
								handledMerges.Add(intervals.Bounds);
							}
						}
					}
					CellAppearance appearance = new CellAppearance
					{
						Font = StyleConverter.CreateWorksheetStyle(model.Style.overrides, model.Style.numberFormat, model.Style.styleResult, sheet.Workbook2, null)
					};
					// Merged cells carry the width and height ratios in Size and Spacing. The
					// Border insets, which hold the merge's row count, column count, column and
					// row, are added only when Bounds differs from CellRange4.Empty.
					if (model.IsMerged)
					{
						appearance.Bold = true;
						appearance.Size = model.WidthRatio;
						appearance.Spacing = model.HeightRatio;
						if (!CellRange4.Empty.Equals(model.Bounds))
						{
							appearance.Border = new Insets
							{
								Upper = model.Bounds.RowCount,
								Lower = model.Bounds.ColumnCount,
								Trailing = model.Bounds.Column,
								Leading = model.Bounds.Row
							};
						}
					}
					cells.Add(appearance);
				}
				rowItems.Add(rowItem);
			}
			TemplateStyle.Fill.Cells = rowItems;
			// Records the template's row, column, row count and column count in a Thickness, and
			// the worksheet's JSON in Text.
			TemplateStyle.NumberFormat = new ListGroup
			{
				Required = false,
				Items = new List<Thickness>(),
				Primary = new Thickness
				{
					Left = templateRange.Row,
					Top = templateRange.Column,
					Right = templateRange.RowCount,
					Bottom = templateRange.ColumnCount
				},
				Text = worksheet.ToJson((SerializationOptions)null)
			};
		}

		/// <summary>
		/// What one template cell contributes: its style parts and, for a merged cell, whether it is
		/// merged and (on the first cell of each clipped merge) its size ratios and bounds.
		/// </summary>
		private class CellModel
		{
			public NamedStyle Style;
			public bool IsMerged;
			public double? WidthRatio;
			public double? HeightRatio;
			public CellRange4 Bounds;
		}
	}
}
