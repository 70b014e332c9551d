/*
 * Lays out a report table as Excel template regions and keeps a per-table map of cell rectangles
 * used for sizing. Rows are visited in one fixed order: table header, group headers from first to
 * last, details, group footers from last to first, then table footer. Each section is stacked
 * directly below the previous one. BuildTableMap fills _tablesMap and sets _lastRow and
 * _lastColumnWidth, so it must run before GetColumnWidth is asked for the last column. The
 * coordinate methods, GrowContainer and OffsetContainer recurse into nested containers found in
 * cells through the generator that TemplateGeneratorProcessor returns for each child.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators
{
	internal sealed class TableTemplateGenerator : ReportItemTemplateGenerator
	{
		// all PageReportModel tables
#pragma warning disable IDE0044, RCS1213 // Add readonly modifier
		private readonly Dictionary<Table, Dictionary<TableCell, RectangleF>> _tablesMap = new Dictionary<Table, Dictionary<TableCell, RectangleF>>();
#pragma warning restore IDE0044, RCS1213 // Add readonly modifier
		/// <summary>
		/// Row most recently visited by BuildRowCollectionMap; after a full build it is the bottom
		/// row of the table, which AdjustLastRow stretches to the table's bottom edge.
		/// </summary>
		private TableRow _lastRow;
		/// <summary>
		/// Width of the final column, derived from the table's right edge rather than the column's
		/// declared width; it holds the value for the table whose map was built most recently.
		/// </summary>
		private float _lastColumnWidth;

		/// <summary>
		/// Static caches keyed by Table and shared by every instance; nothing here removes entries,
		/// so the first computed value is returned on every later call.
		/// </summary>
		private static readonly Dictionary<Table, float> _cachedWidths = new Dictionary<Table, float>();
		private static readonly Dictionary<Table, float> _cachedHeights = new Dictionary<Table, float>();

		/// <summary>
		/// Measures only: empty prefixes and generate=false, so no region is added to the page.
		/// </summary>
		public override ItemRegion GetItemRegion(ReportItem item, TemplateGeneratorContext context)
		{
			var region = ProcessTable(item as Table, string.Empty, string.Empty, context, false);
			return new ItemRegion(item, region);
		}

		public override ItemRegion GenerateTemplate(ReportItem item, string namePrefix,
			TemplateGeneratorContext context)
		{
			// The first pass measures the table's extent; the second pass emits named regions.
			// Names are built from namePrefix + item.Name + ".", so prefix "Body." with table
			// "Table1" yields "Body.Table1.TableHeader".
			var region = ProcessTable(item as Table, string.Empty, string.Empty, context, false);
			ProcessTable(item as Table, namePrefix + item.Name + ".", namePrefix, context, true);
			// The whole table is registered with the region measured in the first pass.
			context.Page.AddRegion(namePrefix + item.Name, region);
			return new ItemRegion(item, region);
		}

		/// <summary>
		/// Builds the table's region by adding each section's region at startRegion.Bottom, so
		/// sections stack in document order starting at the table's own top-left. Cell contents are
		/// named with outerPrefix and section regions with innerPrefix.
		/// </summary>
		private Region ProcessTable(Table table, string innerPrefix, string outerPrefix, TemplateGeneratorContext context, bool generate)
		{
			BuildTableMap(table);

			var rp = context.Processor.GetItemRegion(table);
			var startRegion = new Region(rp.Left, rp.Top);
			// The header and footer are each measured with generate=false and then processed again
			// with generate. The measured region is the one stacked and registered.
			var itemRegion = ProcessRowCollection(table.Header.TableRows, outerPrefix, context, startRegion.Bottom, rp.Left, false);
			ProcessRowCollection(table.Header.TableRows, outerPrefix, context, startRegion.Bottom, rp.Left, generate);
			startRegion += itemRegion;
			if (generate)
			{
				context.Page.AddRegion(innerPrefix + "TableHeader", itemRegion);
			}
			// Group headers are visited from first to last group, and footers later from last to
			// first, so the innermost group's footer comes first after the details.
			foreach (var group in table.TableGroups)
			{
				var region = ProcessRowCollection(group.Header.TableRows, outerPrefix, context, startRegion.Bottom, rp.Left, generate);
				startRegion += region;

				if (generate)
				{
					context.Page.AddRegion(innerPrefix + group.Grouping.Name + ".Header", region);
				}
			}

			// Details are optional, while Header, Footer and the group sections are read without a
			// null check.
			if (table.Details != null)
			{
				var detailRegion = ProcessRowCollection(table.Details.TableRows, outerPrefix, context, startRegion.Bottom, rp.Left, generate);
				if (generate)
				{
					context.Page.AddRegion(innerPrefix + "Detail", detailRegion);
				}
				startRegion += detailRegion;
			}

			for (var i = table.TableGroups.Count - 1; i >= 0; i--)
			{
				var group = table.TableGroups[i];
				var region = ProcessRowCollection(group.Footer.TableRows, outerPrefix, context, startRegion.Bottom, rp.Left, generate);
				startRegion += region;

				if (generate)
				{
					context.Page.AddRegion(innerPrefix + group.Grouping.Name + ".Footer", region);
				}
			}

			var footerRegion = ProcessRowCollection(table.Footer.TableRows, outerPrefix, context, startRegion.Bottom, rp.Left, false);
			ProcessRowCollection(table.Footer.TableRows, outerPrefix, context, startRegion.Bottom, rp.Left, generate);
			startRegion += footerRegion;

			if (generate)
			{
				context.Page.AddRegion(innerPrefix + "TableFooter", footerRegion);
			}

			return startRegion;
		}

		/// <summary>
		/// Each row starts at the accumulated region's Bottom, so rows stack downward. With an
		/// empty collection the starting region is returned unchanged.
		/// </summary>
		private static Region ProcessRowCollection(TableRowCollection rows, string namePrefix,
			TemplateGeneratorContext context, int startRow, int startColumn, bool generate)
		{
			var region = new Region(startColumn, startRow);
			foreach (var row in rows)
			{
				region += ProcessRow(row, namePrefix, context, region.Bottom, startColumn, generate);
			}

			return region;
		}

		/// <summary>
		/// Every cell in the row uses the same startRow. Each cell starts at the accumulated
		/// region's Right, so the cells are laid out left to right.
		/// </summary>
		private static Region ProcessRow(TableRow row, string namePrefix, TemplateGeneratorContext context,
			int startRow, int startColumn, bool generate)
		{
			var region = new Region(startColumn, startRow);
			foreach (var cell in row.TableCells)
			{
				region += ProcessCell(cell, namePrefix, context, startRow, region.Right, generate);
			}

			return region;
		}

		/// <summary>
		/// Measuring asks the processor for the cell items' region only. Generating emits templates
		/// for them with namePrefix. Both return the covered region.
		/// </summary>
		private static Region ProcessCell(TableCell cell, string namePrefix, TemplateGeneratorContext context,
			int startRow, int startColumn, bool generate)
		{
			if (!generate)
			{
				return context.Processor.GetItemCollectionRegion(cell.ReportItems, context.Page, startRow, startColumn).Region;
			}

			return context.Processor.GenerateTemplateForCollection(cell.ReportItems, namePrefix, context.Page, startRow,
				startColumn).Region;
		}

		/// <summary>
		/// Collects rows in the same section order that ProcessTable and the coordinate methods
		/// use. Unlike those methods, it skips null sections and null row collections.
		/// </summary>
		private static List<TableRow> GetAllRows(Table table)
		{
			var rows = new List<TableRow>();

			if (table.Header != null)
			{
				var headerRows = table.Header.TableRows;
				var headerTableRows = rows;
				AddRows(headerRows, headerTableRows);
			}

			var groups = table.TableGroups;
			if (groups != null)
			{
				foreach (var group in groups)
				{
					if (group.Header != null)
					{
						AddRows(group.Header.TableRows, rows);
					}
				}
			}

			if (table.Details != null)
			{
				AddRows(table.Details.TableRows, rows);
			}

			if (groups != null)
			{
				for (var i = groups.Count - 1; i >= 0; i--)
				{
					var group = table.TableGroups[i];
					if (group.Footer != null)
					{
						AddRows(group.Footer.TableRows, rows);
					}
				}
			}

			if (table.Footer != null)
			{
				AddRows(table.Footer.TableRows, rows);
			}

			return rows;
		}

		private static void AddRows(TableRowCollection tableRows, ICollection<TableRow> rows)
		{
			if (tableRows == null)
			{
				return;
			}
			foreach (var tableRow in tableRows)
			{
				rows.Add(tableRow);
			}
		}

		/// <summary>
		/// Enumerates all instances of <see cref="IReportComponentContainer"/> within table rows.
		/// Subreports are included as well.
		/// </summary>
		/// <param name="rows">A collection of rows to search over.</param>
		private static IEnumerable<ReportItem> ChildContaintersFromTableRows(IList<TableRow> rows)
		{
			// Looks only at items placed directly in cells. Deeper nesting is reached when the
			// returned child's own generator is called recursively.
			var result = new List<ReportItem>();
			foreach (var row in rows)
			{
				foreach (var tableCell in row.TableCells)
				{
					foreach (var child in tableCell.ReportItems)
					{
						var container = child as IReportComponentContainer;
						if (container != null || child is Subreport)
						{
							result.Add(child);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Enumerates all children of a given <see cref="Table"/> that implement <see cref="IReportComponentContainer"/>.
		/// </summary>
		/// <param name="table">A Table to search.</param>
		/// <returns>An enumerable of <see cref="ReportItem"/>.</returns>
		private static IEnumerable<ReportItem> ChildContaintersFromTable(Table table)
		{
			return ChildContaintersFromTableRows(GetAllRows(table));
		}

		/// <summary>
		/// Replaces the last coordinate with the table's right edge so the grid ends exactly there.
		/// Example: left 0 and columns 50 and 50 give [0, 50, 100]; a right edge of 101 turns this
		/// into [0, 50, 101]. With only the left edge present, the right edge is appended instead.
		/// </summary>
		private static void AdjustLastWidth(Table table, List<float> coordinates)
		{
			var right = CoordinatesResolver.GetItemRight(table);
			if (coordinates.Count >= 2)
			{
				coordinates[coordinates.Count - 1] = right;
			}
			else
			{
				coordinates.Add(right);
			}
		}

		/// <summary>
		/// Returns column boundaries from the table's left offset, followed by the coordinates of
		/// nested containers. The nested coordinates are appended as-is, so the list may be
		/// unsorted or hold duplicates. A non-Table item yields an empty list, and the loop body
		/// always returns on its first pass.
		/// </summary>
		public override IEnumerable<float> GetHorizontalCoordinates(ReportItem item)
		{
			var coordinates = new List<float>();
			var table = item as Table;
			while (table != null)
			{
				var left = Utils.RoundPoints(CoordinatesResolver.GetItemLeftOffset(item), 4);
				var x = left;
				coordinates.Add(x);

				for (int i = 0; i < table.TableColumns.Count; i++)
				{
					// For the last index, GetColumnWidth returns _lastColumnWidth, which comes
					// from the most recent BuildTableMap call.
					x += Utils.RoundPoints(GetColumnWidth(table, i), 4);
					coordinates.Add(x);
				}

				AdjustLastWidth(table, coordinates);

				var childrenContainers = ChildContaintersFromTable(table);
				foreach (ReportItem child in childrenContainers)
				{
					var generator = TemplateGeneratorProcessor.GetGenerator(child);
					coordinates.AddRange(generator.GetHorizontalCoordinates(child));
				}

				return coordinates;
			}

			return coordinates;
		}

		/// <summary>
		/// y is passed by ref so each call continues from the previous section's bottom, adding one
		/// cumulative boundary per row in points.
		/// </summary>
		private static void AddTableRowsHeights(TableRowCollection rows, IList<float> coordinates, ref float y)
		{
			foreach (var row in rows)
			{
				y += row.Height.ToPoints();
				coordinates.Add(y);
			}
		}

		private static void AdjustLastHeight(Table table, List<float> coordinates)
		{
			var bottom = CoordinatesResolver.GetItemBottom(table);
			if (coordinates.Count >= 2)
			{
				coordinates[coordinates.Count - 1] = bottom;
			}
			else
			{
				coordinates.Add(bottom);
			}
		}

		/// <summary>
		/// Mirrors GetHorizontalCoordinates for row boundaries, in the same section order as
		/// ProcessTable. The top offset is used without rounding.
		/// </summary>
		public override IEnumerable<float> GetVerticalCoordinates(ReportItem item)
		{
			var coordinates = new List<float>();
			var table = item as Table;
			while (table != null)
			{
				var left = CoordinatesResolver.GetItemTopOffset(item);
				var y = left;
				coordinates.Add(y);

				AddTableRowsHeights(table.Header.TableRows, coordinates, ref y);

				foreach (var group in table.TableGroups)
				{
					AddTableRowsHeights(group.Header.TableRows, coordinates, ref y);
				}

				if (table.Details != null)
				{
					AddTableRowsHeights(table.Details.TableRows, coordinates, ref y);
				}

				for (var i = table.TableGroups.Count - 1; i >= 0; i--)
				{
					var group = table.TableGroups[i];
					AddTableRowsHeights(group.Footer.TableRows, coordinates, ref y);
				}

				AddTableRowsHeights(table.Footer.TableRows, coordinates, ref y);

				AdjustLastHeight(table, coordinates);
				var childrenContainers = ChildContaintersFromTable(table);
				foreach (ReportItem child in childrenContainers)
				{
					var generator = TemplateGeneratorProcessor.GetGenerator(child);
					coordinates.AddRange(generator.GetVerticalCoordinates(child));
				}
				
				return coordinates;
			}

			return coordinates;
		}

		/// <summary>
		/// Extends every cell of the bottom row to the table's bottom edge, absorbing any gap
		/// between the summed row heights and the item bottom. It does nothing when the table has
		/// no rows.
		/// </summary>
		private void AdjustLastRow(Table table, Dictionary<TableCell, RectangleF> map)
		{
			if (_lastRow == null)
			{
				return;
			}
			var bottom = CoordinatesResolver.GetItemBottom(table);
			var cells = _lastRow.TableCells;
			foreach (var cell in cells)
			{
				var region = map[cell];
				region.Height = bottom - region.Top;
				map[cell] = region;
			}
		}

		/// <summary>
		/// Columns before the last use their declared width times SingleUnitWidth. The last column,
		/// and any index past it, gets _lastColumnWidth.
		/// </summary>
		private float GetColumnWidth(Table table, int columnIndex)
		{
			if (columnIndex < table.TableColumns.Count - 1)
			{
				return table.TableColumns[columnIndex].Width.ToInches() * SingleUnitWidth;
			}
			return _lastColumnWidth;
		}

		/// <summary>
		/// Example: a table spanning 0 to 300 with three columns, the first two at 100 and 120
		/// after scaling, gives a last column of 80, whatever width it declares.
		/// </summary>
		private static float CalculateLastColumnWidth(Table table)
		{
			var tableWidth = CoordinatesResolver.GetItemRight(table) - CoordinatesResolver.GetItemLeftOffset(table);

			for (var i = 0; i < table.TableColumns.Count - 1; i++)
			{
				tableWidth -= table.TableColumns[i].Width.ToInches() * SingleUnitWidth;
			}

			return tableWidth;
		}

		/// <summary>
		/// Builds at most once per table per instance. A second call returns early and keeps any
		/// changes made by growth or offsets. Row tops start at the table's top offset and advance
		/// by row height in points.
		/// </summary>
		private void BuildTableMap(Table table)
		{
			if (_tablesMap.ContainsKey(table))
			{
				return;
			}

			// Reset so that a table without rows leaves _lastRow null and AdjustLastRow skips it.
			_lastRow = null;
			_lastColumnWidth = CalculateLastColumnWidth(table);
			var map = new Dictionary<TableCell, RectangleF>();
			var y = CoordinatesResolver.GetItemTopOffset(table);
			var headerRows = table.Header.TableRows;
			var currentTable = table;
			var d = map;
			BuildRowCollectionMap(headerRows, currentTable, ref y, d);
			foreach (var group in table.TableGroups)
			{
				BuildRowCollectionMap(group.Header.TableRows, table, ref y, map);
			}

			if (table.Details != null)
			{
				BuildRowCollectionMap(table.Details.TableRows, table, ref y, map);
			}

			for (var i = table.TableGroups.Count - 1; i >= 0; i--)
			{
				var group = table.TableGroups[i];
				BuildRowCollectionMap(group.Footer.TableRows, table, ref y, map);
			}

			BuildRowCollectionMap(table.Footer.TableRows, table, ref y, map);

			AdjustLastRow(table, map);
			// Stored only after AdjustLastRow, so the returned map already includes the bottom-row
			// stretch.
			_tablesMap.Add(table, map);
		}

		/// <summary>
		/// Records each visited row in _lastRow and advances the shared y by that row's height, so
		/// the next collection starts below it.
		/// </summary>
		private void BuildRowCollectionMap(TableRowCollection rows, Table table, ref float y,
			IDictionary<TableCell, RectangleF> map)
		{
			foreach (var row in rows)
			{
				var currentRow = row;
				_lastRow = currentRow;

				BuildRowMap(row, table, y, map);
				y += row.Height.ToPoints();
			}
		}

		/// <summary>
		/// columnId counts spanned columns, not cells, so a cell with ColSpan 2 consumes two column
		/// widths. The last cell is then widened to reach the table's right edge. Dictionary.Add
		/// throws if the same cell is mapped twice.
		/// </summary>
		private void BuildRowMap(TableRow row, Table table, float y, IDictionary<TableCell, RectangleF> map)
		{
			var left = Utils.RoundPoints(CoordinatesResolver.GetItemLeftOffset(table), 4);
			var x = left;
			var columnId = 0;
			TableCell lastCell = null;
			foreach (var cell in row.TableCells)
			{
				lastCell = cell;
				var colSpan = 0f;
				for (var i = 0; i < cell.ColSpan; i++)
				{
					colSpan += Utils.RoundPoints(GetColumnWidth(table, columnId), 4);
					columnId++;
				}
				var region = new RectangleF(x, y, colSpan, row.Height.ToPoints());
				map.Add(cell, region);

				x += colSpan;
			}

			if (lastCell != null)
			{
				var right = CoordinatesResolver.GetItemRight(table);
				var lastCellRegion = map[lastCell];
				var width = right - lastCellRegion.Left;
				lastCellRegion.Width = width;
				map[lastCell] = lastCellRegion;
			}
		}

		/// <summary>
		/// Returns the stored dictionary itself, so updates made by ApplyRowGrowth and
		/// OffsetContainer persist for later callers.
		/// </summary>
		internal Dictionary<TableCell, RectangleF> GetTableMap(Table table)
		{
			BuildTableMap(table);
			return _tablesMap[table];
		}

		/// <summary>
		/// Expands the table row and its children if anything in <paramref name="widthChanges"/> or <paramref name="heightChange"/> is positive.
		/// </summary>
		/// <param name="row">Row to resize.</param>
		/// <param name="tableMap">Map of all cells in a table.</param>
		/// <param name="widthChanges">Array of column size changes.</param>
		/// <param name="heightChange">Change in row height.</param>
		/// <param name="topShift">Vertical position shift caused by changes in row heights above.</param>
		/// <param name="growthWrapper">Wrapper for <see cref="Excel.ExcelRenderContext.ReplaceRegionName"/>.</param>
		private static void ApplyRowGrowth(TableRow row, Dictionary<TableCell, RectangleF> tableMap, float[] widthChanges,
			float heightChange, float topShift, GrowthWrapper growthWrapper)
		{
			// offset accumulates the width increases of cells to the left, so every cell after a
			// widened one shifts right. Changes are kept divided by SingleUnitWidth and 72 and are
			// scaled back here. Example: widthChanges [0, 0.5, 0] with single-span cells widens
			// the second cell and moves the third, along with its items, by 0.5.
			var startIndex = 0;
			var offset = 0f;
			foreach (var cell in row.TableCells)
			{
				var widthChange = 0f;
				for (var i = 0; i < cell.ColSpan; i++)
				{
					widthChange += widthChanges[startIndex + i];
				}

				// A cell with no shift and no growth keeps its rectangle untouched.
				if (offset > 0 || widthChange > 0 || topShift > 0 || heightChange > 0)
				{
					var cellRegion = tableMap[cell];
					cellRegion.X += offset * SingleUnitWidth;
					cellRegion.Y += topShift * 72;
					cellRegion.Width += widthChange * SingleUnitWidth;
					cellRegion.Height += heightChange * 72;
					tableMap[cell] = cellRegion;

					// Child items are moved only when the cell itself moves; growing in place
					// leaves them where they are.
					if (offset > 0 || topShift > 0)
					{
						foreach (var item in cell.ReportItems)
						{
							var product = TemplateGeneratorProcessor.GetGenerator(item);
							product.OffsetContainer(item, growthWrapper, new SizeF(offset, topShift));
						}
					}
				}

				startIndex += cell.ColSpan;
				offset += widthChange;
			}
		}

		/// <summary>
		/// Expands the row, filling <paramref name="tableMap"/> and <paramref name="widthChanges"/> with information to fit all row contents.
		/// </summary>
		/// <param name="row">Row to resize.</param>
		/// <param name="tableMap">Map of all cells in a table.</param>
		/// <param name="widthChanges">Array of column size changes.</param>
		/// <param name="growthWrapper">Wrapper for <see cref="Excel.ExcelRenderContext.ReplaceRegionName"/>.</param>
		/// <returns>Change in row height.</returns>
		private static float GrowTableRow(TableRow row, Dictionary<TableCell, RectangleF> tableMap, float[] widthChanges, GrowthWrapper growthWrapper)
		{
			// columnIndex starts at -1 and ends on the last column each cell spans. For example,
			// spans 2 and 1 give indexes 1 and 2. Sizes are compared after dividing by
			// SingleUnitWidth and 72. The returned height change is measured against the last
			// cell's bottom, since cellRegion holds that cell after the loop. An empty row returns
			// 0.
			var columnIndex = -1;
			var maxHeight = 0f;
			var cellRegion = RectangleF.Empty;
			foreach (var tableCell in row.TableCells)
			{
				columnIndex += tableCell.ColSpan;
				cellRegion = tableMap[tableCell];
				var cellSize = new SizeF(cellRegion.Right / SingleUnitWidth, cellRegion.Bottom / 72f);
				foreach (var item in tableCell.ReportItems)
				{
					// Nested containers are grown first so that their new right and bottom edges
					// are read afterwards. Items that report no growth are skipped.
					var growsTo = TemplateGeneratorProcessor.GetGenerator(item).GrowContainer(item, growthWrapper);
					if (growsTo.IsEmpty)
					{
						continue;
					}
					cellSize.Width = Math.Max(cellSize.Width, CoordinatesResolver.GetItemRightInches(item));
					cellSize.Height = Math.Max(cellSize.Height, CoordinatesResolver.GetItemBottomInches(item));
				}
				var widthIncrease = cellSize.Width - cellRegion.Right / SingleUnitWidth;
				if (widthIncrease > ExcessEpsilon)
				{
					// deliberate error: colspan isn't actually taken into account
					widthChanges[columnIndex] = Math.Max(widthIncrease, widthChanges[columnIndex]);
				}
				maxHeight = Math.Max(maxHeight, cellSize.Height);
			}
			// not keeping the width yet
			return maxHeight - cellRegion.Bottom / 72;
		}

		/// <summary>
		/// First measures every row, collecting column width increases and row height increases
		/// above ExcessEpsilon. Then it applies them, shifting each row by the total height added
		/// above it. Rows, columns and the table itself are grown through growthWrapper. Returns
		/// the total change, or SizeF.Empty when nothing grew.
		/// </summary>
		public override SizeF GrowContainer(ReportItem item, GrowthWrapper growthWrapper)
		{
			var table = item as Table;
			while (table != null)
			{
				var tableMap = GetTableMap(table);
				var rows = GetAllRows(table);
				var widthChanges = new float[table.TableColumns.Count];
				var heightChanges = new float[rows.Count];
				for (var i = 0; i < rows.Count; i++)
				{
					var change = GrowTableRow(rows[i], tableMap, widthChanges, growthWrapper);
					if (change > ExcessEpsilon)
					{
						heightChanges[i] = change;
					}
				}
				Predicate<float> isPositive = value => value > 0;

				bool horizontalGrowth = Array.Exists(widthChanges, isPositive);
				bool verticalGrowth = Array.Exists(heightChanges, isPositive);
				if (!horizontalGrowth && !verticalGrowth)
				{
					return SizeF.Empty;
				}
				SizeF totalChange = new SizeF();
				for (var i = 0; i < rows.Count; i++)
				{
					// Applied before this row's own change is added, so topShift counts only rows
					// above it.
					ApplyRowGrowth(rows[i], tableMap, widthChanges, heightChanges[i], totalChange.Height, growthWrapper);
					if (heightChanges[i] <= 0)
					{
						continue;
					}
					totalChange.Height += heightChanges[i];
					growthWrapper.GrowHeight(rows[i], heightChanges[i]);
				}
				
				if (verticalGrowth)
				{
					growthWrapper.GrowHeight(item, totalChange.Height);
				}

				if (!horizontalGrowth)
				{
					return totalChange;
				}
				for (var i = 0; i < widthChanges.Length; i++)
				{
					if (widthChanges[i] <= 0)
					{
						continue;
					}

					totalChange.Width += widthChanges[i];
					growthWrapper.GrowWidth(table.TableColumns[i], widthChanges[i]);
				}
				growthWrapper.GrowWidth(item, totalChange.Width);

				return totalChange;
			}

			return System.Drawing.SizeF.Empty;
		}

		public override void OffsetContainer(ReportItem item, GrowthWrapper growthWrapper, SizeF offset)
		{
			var table = item as Table;
			if (table == null)
			{
				return;
			}

			// Read before GetTableMap, which builds a missing map. Only a map that existed before
			// this call is shifted.
			var hasMap = _tablesMap.ContainsKey(table);
			var map = GetTableMap(table);
			// The map is stored in scaled units, while children receive the unscaled offset and
			// convert it themselves.
			var adjusted = new SizeF(offset);
			adjusted.Width *= SingleUnitWidth;
			adjusted.Height *= 72;
			foreach (var row in GetAllRows(table))
			{
				foreach (var cell in row.TableCells)
				{
					if (hasMap)
					{
						var mapping = map[cell];
						mapping.X += adjusted.Width;
						mapping.Y += adjusted.Height;
						map[cell] = mapping;
					}
					foreach (var child in cell.ReportItems)
					{
						var generator = TemplateGeneratorProcessor.GetGenerator(child);
						generator.OffsetContainer(child, growthWrapper, offset);
					}
				}
			}
		}

		/// <summary>
		/// Sums the declared column widths times SingleUnitWidth. Unlike the cell map, it does not
		/// fit the last column to the right edge. The result is cached permanently per table.
		/// </summary>
		internal static float CalculateTableWidth(Table table)
		{
			if (_cachedWidths.TryGetValue(table, out var result))
				return result;

			result = 0f;
			foreach (TableColumn column in table.TableColumns)
				result += column.Width.ToInches() * SingleUnitWidth;
			_cachedWidths[table] = result;
			return result;
		}

		/// <summary>
		/// Sums row heights in points across all sections, in GetAllRows order, and caches the
		/// total permanently per table.
		/// </summary>
		internal static float CalculateTableHeight(Table table)
		{
			if (_cachedHeights.TryGetValue(table, out float result))
				return result;

			result = 0f;
			foreach (TableRow row in GetAllRows(table))
				result += row.Height.ToPoints();
			_cachedHeights[table] = result;
			return result;
		}
	}
}
