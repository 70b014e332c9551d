/*
 * Paints a page's cell fills and holds its cell and label renderers as children. The constructor
 * adds every non-null cell renderer, then one CellContent per label still referenced after
 * cellRange is removed from the label metadata. Each layout pass walks the sheet's fill run map:
 * opaque pattern fills become shapes at once, while translucent ones, when mergeTranslucent is
 * set, are first joined into larger same-coloured rectangles and added after them. AddFill turns a
 * style into a BackgroundFill, PatternShape or GradientFillElement.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class FillRenderer : ViewModelItem
	{
		private readonly GridBoundary[] columns;
		private readonly GridBoundary[] rows;
		private readonly CellRenderer[,] cells;
		/// <summary>
		/// The sheet's ColumnList: runs are column ranges, spans are row ranges, and tags index
		/// Values.
		/// </summary>
		private readonly RangeMap3<StyleBase> fills;
		private readonly PrintSheetPage page;
		private CellRange4 range;
		private CellRange4 cellRange;
		private DoubleRect origin;
		private readonly RowData labels;
		private RowData extraLabels;
		private readonly PageSettings pageSettings;
		/// <summary>
		/// Turns on joining of translucent fills and is copied onto every fill element.
		/// </summary>
		private readonly bool mergeTranslucent;
		private Worksheet2 Sheet
		{
			get
			{
				return this.page.Sheet;
			}
		}
		/// <summary>
		/// Cells, indexed [column, row], are added as children before the labels, so label content
		/// follows them in Children.
		/// </summary>
		public FillRenderer(PrintSheetPage page, GridBoundary[] columns, GridBoundary[] rows, CellRenderer[,] cells, CellRange4 range, CellRange4 cellRange, DoubleRect origin, SheetData sheetData, RowData labels, RowData extraLabels, PageSettings pageSettings, bool mergeTranslucent)
		{

			this.mergeTranslucent = mergeTranslucent;
			base.IsGroup = true;
			this.columns = columns;
			this.rows = rows;
			this.cells = cells;
			this.fills = sheetData.ColumnList;
			this.page = page;
			this.range = range;
			this.cellRange = cellRange;
			this.origin = origin;
			this.labels = labels;
			this.extraLabels = extraLabels;
			this.pageSettings = pageSettings;
			CellRange4 grid = new CellRange4(this.range.Row, this.range.Column, this.cellRange.RowCount + 1, this.cellRange.ColumnCount + 1);
			for (int i = 0; i < grid.ColumnCount - 1; i++)
			{
				for (int j = 0; j < grid.RowCount - 1; j++)
				{
					if (cells[i, j] != null)
					{
						base.Children.Add(cells[i, j]);
					}
				}
			}
			this.AddLabels(this.labels, page);
			this.AddLabels(this.extraLabels, page);
		}
		private void AddLabels(RowData data, PrintSheetPage owner)
		{
			List<CellStyleData> list = new List<CellStyleData>();
			// RemoveRegion runs on the clone, not on data.Metadata; the indexes left are labels
			// referenced outside cellRange.
			RunList<int> indexes = data.Metadata.Clone();
			indexes.RemoveRegion(this.cellRange);
			if (!indexes.IsEmpty)
			{
				foreach (int num in indexes.DistinctValues())
				{
					list.Add(data.Cells[num]);
				}
			}
			foreach (CellStyleData label in list)
			{
				CellContent content = new CellContent();
				content.IsGroup = owner;
				content.HitTestEnabled = label.Text;
				((CellRenderBase)content).Visible2 = label.Value;
				content.X = label.Fill;
				content.PageOptions = this.pageSettings;
				content.Children = label.Tag;
				if (label.IsWrapped)
				{
					content.Bounds = true;
					content.Visible2 = label.Opacity;
				}
				DrawingLayoutEngine layout = this.page.ViewModel;
				DoubleRect bounds = layout.GetCellBounds(label.BorderLeft, label.BorderRight);
				bounds.Offset(-this.origin.X, -this.origin.Y);
				((ViewModelItem)content).Bounds = bounds;
				// Bounds2 takes X and Width from the cumulative RowRuns values at BorderTop and
				// BorderBottom + 1, less origin.X; for example, 100 and 250 with origin.X 40 give
				// X 60 and Width 150.
				double num2 = layout.RowRuns.CumulativeValue(label.BorderTop) - this.origin.X;
				double num3 = layout.RowRuns.CumulativeValue(label.BorderBottom + 1) - this.origin.X;
				bounds.X = num2;
				bounds.Width = num3 - num2;
				content.Bounds2 = bounds;
				// When the anchor cell lies inside cellRange, its renderer at [column -
				// FirstColumn, row - FirstRow] is marked Visible2.
				if (label.BorderRight >= this.cellRange.FirstColumn && label.BorderRight < this.cellRange.EndColumn && label.BorderLeft >= this.cellRange.FirstRow && label.BorderLeft < this.cellRange.EndRow)
				{
					this.cells[label.BorderRight - this.cellRange.FirstColumn, label.BorderLeft - this.cellRange.FirstRow].Visible2 = true;
				}
				base.Children.Add(content);
			}
		}
		/// <summary>
		/// Without a sheet or column boundaries, Content is left as it was; in BlackAndWhite or
		/// Draft mode, or with no fill map, it becomes an empty container.
		/// </summary>
		protected override void OnUpdateLayout()
		{
			if (this.Sheet == null)
			{
				return;
			}
			if (this.columns == null || this.columns.Length == 0)
			{
				return;
			}
			DrawingContainer container = new DrawingContainer();
			if (!this.pageSettings.BlackAndWhite && !this.pageSettings.Draft && this.fills != null)
			{
				IList<FillRegion> list = new List<FillRegion>();
				foreach (TypedTextSpan<int> run in this.fills.Ranges)
				{
					foreach (TaggedSpan<int> span in run.Values)
					{
						StyleBase style = this.fills.Values[span.Tag];
						// Only PatternFillStyle entries are drawn in this loop.
						if (style is PatternFillStyle)
						{
							PatternFillStyle fill = style as PatternFillStyle;
							if (this.mergeTranslucent && this.IsTranslucent(fill))
							{
								// A same-coloured region absorbs this block when it ends exactly
								// where the block starts, either on the left with identical rows
								// or above with identical columns. For example, FirstColumn 0 and
								// EndColumn 3 over rows 2 to 6, plus a block at columns 3 to 5
								// over the same rows, grows to columns 0 to 5. Only the first
								// match joins.
								CellRange4 region = new CellRange4(span.Start, run.Start, span.Length, run.Length);
								bool flag = false;
								for (int i = 0; i < list.Count; i++)
								{
									if (this.HaveSameColors(list[i].Pattern, fill))
									{
										FillRegion candidate = list[i];
										if ((candidate.Region.EndColumn == run.Start && span.Start == candidate.Region.FirstRow && span.End == candidate.Region.EndRow) || (candidate.Region.EndRow == span.Start && run.Start == candidate.Region.FirstColumn && run.End == candidate.Region.EndColumn))
										{
											candidate.Region.ExpandToInclude(region);
											flag = true;
											break;
										}
									}
								}
								if (!flag)
								{
									FillRegion item = new FillRegion
									{
										Pattern = fill,
										Region = region
									};
									list.Add(item);
								}
							}
							else
							{
								// Opaque fills, and all fills when mergeTranslucent is off, are
								// added at once, ahead of every merged translucent region.
								double left = this.columns[run.Start].Offset;
								double right = this.columns[run.End].Offset;
								double top = this.rows[span.Start].Offset;
								double bottom = this.rows[span.End].Offset;
								this.AddFill(container, new DoubleRect(left, top, right - left, bottom - top), style);
							}
						}
					}
				}
				// A second pass folds each region into an earlier one that it continues to the
				// right over the same rows; the survivors are drawn last.
				if (list.Count > 0)
				{
					IList<FillRegion> merged = new List<FillRegion>();
					for (int i = 0; i < list.Count; i++)
					{
						FillRegion current = list[i];
						FillRegion target = this.FindMergeTarget(merged, current);
						if (target != null)
						{
							target.Region.ExpandToInclude(current.Region);
						}
						else
						{
							merged.Add(current);
						}
					}
					foreach (FillRegion fillRegion in merged)
					{
						double left2 = this.columns[fillRegion.Region.FirstColumn].Offset;
						double right2 = this.columns[fillRegion.Region.EndColumn].Offset;
						double top2 = this.rows[fillRegion.Region.FirstRow].Offset;
						double bottom2 = this.rows[fillRegion.Region.EndRow].Offset;
						this.AddFill(container, new DoubleRect(left2, top2, right2 - left2, bottom2 - top2), fillRegion.Pattern);
					}
				}
			}
			this.Content = container;
		}
		/// <summary>
		/// Returns the first same-coloured region that ends at region's FirstColumn over exactly
		/// its rows, or null.
		/// </summary>
		private FillRegion FindMergeTarget(IList<FillRegion> regions, FillRegion region)
		{
			if (regions.Count == 0)
			{
				return null;
			}
			foreach (FillRegion candidate in regions)
			{
				if (this.HaveSameColors(candidate.Pattern, region.Pattern) && candidate.Region.EndColumn == region.Region.FirstColumn && candidate.Region.FirstRow == region.Region.FirstRow && candidate.Region.EndRow == region.Region.EndRow)
				{
					return candidate;
				}
			}
			return null;
		}
		/// <summary>
		/// Different pattern types never match; Solid compares only Background, and others compare
		/// Background and Foreground.
		/// </summary>
		private bool HaveSameColors(PatternFillStyle first, PatternFillStyle second)
		{
			if (first.PatternType != second.PatternType)
			{
				return false;
			}
			if (first.PatternType == FillPattern.Solid)
			{
				return first.Background.Value == second.Background.Value;
			}
			return first.Background.Value == second.Background.Value && first.Foreground.Value == second.Foreground.Value;
		}
		/// <summary>
		/// A fill counts as translucent when the ff value of its converted Background is anything
		/// but 255.
		/// </summary>
		private bool IsTranslucent(PatternFillStyle fill)
		{
			return this.Sheet.Book.GetFontInfo(fill.Background).ff != 255.0;
		}
		/// <summary>
		/// Sums Rotation up the ParentGroup chain; for example, 30 inside a group at 15 inside one
		/// at 0 gives 45.
		/// </summary>
		private double GetTotalRotation(GrapeCity.Documents.Excel.Drawing.IShape shape)
		{
			double num = shape.Rotation;
			if (shape.ParentGroup != null)
			{
				num += this.GetTotalRotation(shape.ParentGroup);
			}
			return num;
		}
		/// <summary>
		/// Pattern None and Solid draw only the background, and nothing when its Kind is None or
		/// Auto. The listed hatch patterns put Color2.ey behind the foreground in that case, and
		/// unlisted pattern types add nothing.
		/// </summary>
		private void AddFill(DrawingContainer container, DoubleRect bounds, StyleBase style)
		{
			if (style is PatternFillStyle)
			{
				PatternFillStyle fill = style as PatternFillStyle;
				if (fill != null)
				{
					switch (fill.PatternType)
					{
						case FillPattern.None:
						case FillPattern.Solid:
							if (fill.Background.Kind == ColorKind.None || fill.Background.Kind == ColorKind.Auto)
							{
								return;
							}
							BackgroundFill background = new BackgroundFill(bounds, this.Sheet.Book.GetFontInfo(fill.Background), null);
							background.MergeTranslucent = this.mergeTranslucent;
							container.Elements.Add(background);
							return;
						case FillPattern.DarkVertical:
						case FillPattern.DarkHorizontal:
						case FillPattern.DarkDown:
						case FillPattern.DarkUp:
						case FillPattern.DarkGrid:
						case FillPattern.DarkTrellis:
						case FillPattern.LightHorizontal:
						case FillPattern.LightVertical:
						case FillPattern.LightDown:
						case FillPattern.LightUp:
						case FillPattern.LightGrid:
						case FillPattern.LightTrellis:
						case FillPattern.Gray125:
						case FillPattern.Gray0625:
						case FillPattern.DarkGray:
						case FillPattern.MediumGray:
						case FillPattern.LightGray:
							Color2 backColor = default(Color2);
							if (fill.Background.Kind == ColorKind.None || fill.Background.Kind == ColorKind.Auto)
							{
								backColor = Color2.ey;
							}
							else
							{
								backColor = this.Sheet.Book.GetFontInfo(fill.Background);
							}
							PatternShape shape = new PatternShape(bounds, fill.PatternType, this.Sheet.Book.GetFontInfo(fill.Foreground), backColor);
							shape.MergeTranslucent = this.mergeTranslucent;
							container.Elements.Add(shape);
							return;
					}
				}
				return;
			}
			else
			{
				if (style is GradientFillStyle)
				{
					GradientFillStyle gradient = style as GradientFillStyle;
					if (gradient != null)
					{
						List<LayoutOffset> list = new List<LayoutOffset>();
						foreach (GradientStop5 stop in gradient.Stops)
						{
							list.Add(new LayoutOffset(this.Sheet.Book.GetFontInfo(stop.Color), stop.Position));
						}
						GradientFillElement element = new GradientFillElement(bounds, list, gradient.FillType);
						// Degree is normalised into [0, 360): -90 gives (-90 + 360) % 360 = 270,
						// and 450 gives 90.
						element.Angle = (gradient.Degree % 360.0 + 360.0) % 360.0;
						element.Focus = new DoublePoint(gradient.Left, gradient.Top);
						element.MergeTranslucent = this.mergeTranslucent;
						container.Elements.Add(element);
						return;
					}
				}
				return;
			}
		}
	}
}
