/*
 * Exports a page report onto an Excel worksheet whose named ranges and cells mark where each
 * report item goes. The constructor first walks the report definition to give every item,
 * including those inside subreports, a dotted name, then matches the header, body and footer items
 * to worksheet ranges to build a tree of rendering areas. Later, each rendered item is sent to a
 * type-specific renderer, while a stack of enclosing components lets runtime names match the
 * definition names. CompleteProcessing publishes the collected item ranges at workbook scope and
 * trims rows past 65536. SaveState, RestoreAndMark and RestoreMarked snapshot named ranges and put
 * them back.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core;
using GrapeCity.QuaveRen.Resources;
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator;
using GrapeCity.QuaveRen.Export.Excel.Page.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;
using Table = GrapeCity.QuaveRen.PageReportModel.Table;
using IList = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IList;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
	internal class ExcelRenderingContext
	{
		#region Nested types

		/// <summary>
		/// Records a pending grid insertion: Count rows or columns added at Start inside
		/// RenderingArea, with Columns choosing the direction.
		/// </summary>
		private struct InsertedGridInfo
		{
			internal int Start;
			internal int Count;
			internal ComponentRenderingArea RenderingArea;
			internal bool Columns;

			internal InsertedGridInfo(ComponentRenderingArea renderingArea, int start, int count, bool columns)
			{
				RenderingArea = renderingArea;
				Start = start;
				Count = count;
				Columns = columns;
			}
		}

		#endregion

		/// <summary>
		/// Maps a component interface type to its renderer and is shared by all contexts; the
		/// static constructor fills it.
		/// </summary>
		private static readonly Hashtable _rendererTable;
		/// <summary>
		/// Fallback renderer for items that match no entry in the renderer table.
		/// </summary>
		private static readonly ReportItemExcelRenderer _imageRenderer;
		private readonly ExcelGenerator.Worksheet _worksheet;
		private readonly ExcelGenerator.Workbook _workbook;
		private BodyRenderingArea _body;
		private ExcelGenerator.Range _bodyRange;
		/// <summary>
		/// Cells gathered per qualified item name across every render of that item, published later
		/// by CompleteProcessing.
		/// </summary>
		private readonly Dictionary<string, List<Cell>> _itemsRanges = new Dictionary<string, List<Cell>>();
		private readonly Dictionary<Subreport, ReportItemCollection> _subreportDefinitionCache = new Dictionary<Subreport, ReportItemCollection>();
		private readonly Dictionary<ReportItem, string> _definitionNamesCache = new Dictionary<ReportItem, string>();
		private readonly Dictionary<IReport, string> _renderedNamesCache = new Dictionary<IReport, string>();
		private readonly BandedListWrapperPool _blWrapperPool = new BandedListWrapperPool();
		public readonly IRenderersFactory RenderersFactory;

		/// <summary>
		/// Snapshots of the sheet's named ranges; the list index is the state id that SaveState
		/// returns.
		/// </summary>
		private readonly List<List<Range>> _rangeStates = new List<List<Range>>();

		static ExcelRenderingContext()
		{
			_imageRenderer = new ReportItemImageExcelRenderer();
			_rendererTable = new Hashtable();
			_rendererTable[typeof(ITextBox)] = new TextBoxExcelRenderer();
			_rendererTable[typeof(ITable)] = new TableExcelRenderer();
			_rendererTable[typeof(IImage)] = new ImageExcelRenderer();
			_rendererTable[typeof(IList)] = new ListExcelRenderer();
			_rendererTable[typeof(IMatrix)] = new MatrixExcelRenderer();
			_rendererTable[typeof(IBandedList)] = new BandedListExcelRenderer();
			_rendererTable[typeof(ISubreport)] = new SubreportExcelRenderer();
			_rendererTable[typeof(IFormattedText)] = new FormattedTextExcelRenderer();
			_rendererTable[typeof(IReportItemContainer)] = new ReportItemContainerExcelRenderer();
			_rendererTable[typeof(ILine)] = new LineExcelRenderer();
			// The key is the renderer's own type, used for items that are not visible on the
			// export target.
			_rendererTable[typeof(NullExcelRenderer)] = new NullExcelRenderer();
		}

		internal ExcelRenderingContext(ExcelGenerator.Worksheet worksheet, IReport report, ExcelGenerator.Workbook workbook)
		{
			// The null check must come before the service lookups below, which call into the
			// report.
			if (report == null)
				throw new System.ArgumentNullException("report");

			_worksheet = worksheet;
			_workbook = workbook;

			var fontsFactory = report.GetService(typeof(IFontsFactory)) as IFontsFactory;
			if (fontsFactory == null)
				fontsFactory = FontsFactory.Instance;

			// When the report provides no fonts factory, the shared FontsFactory.Instance is used.
			RenderersFactory = new GdiRenderersFactory(null, fontsFactory);

			var reportDefinition = report.GetService(typeof(PageReport)) as PageReport;
			if (reportDefinition == null)
				throw new System.InvalidOperationException("ReportDefinition not available from serviceProvider");

			// Names must be cached before the rendering areas are built, because
			// CreateRenderingArea looks up ranges through GetName.
			PopulateSubreports(new ReportComponentCollection(reportDefinition.Report.Body.ReportItems.ToArray()), reportDefinition.ResourceLocator, string.Empty);

			CreateBodyRenderingArea(reportDefinition);
			// The root report sits at the bottom of the parent stack, so GetName(IReportItem) can
			// always find an enclosing IReport.
			_parents.Push(report);
		}

		private ReportItemExcelRenderer GetRendererFor(IReportItem reportItem, TargetDeviceKind target)
		{
			// A null from the intrinsic lookup covers charts and unmatched item types; both are
			// drawn by the image renderer.
			return GetReportItemIntrinsicRenderer(reportItem, target) ?? _imageRenderer;
		}

		private ReportItemExcelRenderer GetReportItemIntrinsicRenderer(IReportItem reportItem, TargetDeviceKind target)
		{
			ReportItemExcelRenderer renderer = null;
			// An item whose TargetDevice excludes the target gets the null renderer; this check
			// comes before any type check.
			if (!LayersUtils.IsVisible(reportItem.TargetDevice, target))
				return _rendererTable[typeof(NullExcelRenderer)] as ReportItemExcelRenderer;
			else if (reportItem is ITextBox)
				renderer = _rendererTable[typeof(ITextBox)] as ReportItemExcelRenderer;
			else if (reportItem is IImage)
				renderer = _rendererTable[typeof(IImage)] as ReportItemExcelRenderer;
			else if (reportItem is ITable)
				renderer = _rendererTable[typeof(ITable)] as ReportItemExcelRenderer;
			else if (reportItem is IChart)
				renderer = _rendererTable[typeof(IChart)] as ReportItemExcelRenderer;
			else if (reportItem is IList)
				renderer = _rendererTable[typeof(IList)] as ReportItemExcelRenderer;
			else if (reportItem is IMatrix)
				renderer = _rendererTable[typeof(IMatrix)] as ReportItemExcelRenderer;
			else if (reportItem is IBandedList)
				renderer = _rendererTable[typeof(IBandedList)] as ReportItemExcelRenderer;
			else if (reportItem is ISubreport)
				renderer = _rendererTable[typeof(ISubreport)] as ReportItemExcelRenderer;
			else if (reportItem is IFormattedText)
				renderer = _rendererTable[typeof(IFormattedText)] as ReportItemExcelRenderer;
			else if (reportItem is IReportItemContainer)
				renderer = _rendererTable[typeof(IReportItemContainer)] as ReportItemExcelRenderer;
			else if (reportItem is ILine)
				renderer = _rendererTable[typeof(ILine)] as ReportItemExcelRenderer;

			// The first matching interface wins, so an item that implements several of them gets
			// the renderer of the earliest check.
			return renderer;
		}

		#region Properties

		internal ExcelGenerator.Worksheet Worksheet
		{
			get { return _worksheet; }
		}

		internal ExcelGenerator.Workbook Workbook
		{
			get { return _workbook; }
		}

		internal BodyRenderingArea Body
		{
			get { return _body; }
		}

		internal ExcelGenerator.Range BodyRange
		{
			// Defaults to the whole worksheet range on first access and is cached after that.
			get { return _bodyRange ?? (_bodyRange = _worksheet.WorksheetRange); }
		}

		internal TargetDeviceKind Target { get { return TargetDeviceKind.Export; } }

		#endregion

		#region Rendering methods

		internal void RenderReportItem(IReportItem reportItem, ComponentRenderingArea componentRenderingArea)
		{
			// A hidden item clears its area and is never pushed onto the parent stack.
			if (reportItem.Hidden)
			{
				componentRenderingArea.Clear();
				return;
			}

			// The item stays on the parent stack during rendering, so nested name lookups see it
			// as the innermost component.
			_parents.Push(reportItem);
			if (componentRenderingArea.Cell != null)
			{
				ProcessReportItemRange(this.GetName(reportItem), componentRenderingArea.Cell);
			}

			var rendererFor = GetRendererFor(reportItem, Target);
			if (rendererFor != null)
			{
				rendererFor.Render(this, componentRenderingArea, reportItem);
			}
			_parents.Pop();
		}

		private void ProcessReportItemRange(string reportItemName, ExcelGenerator.Range range)
		{
			// Cells are recorded only for names that already exist as named ranges on the
			// worksheet.
			if (_worksheet.GetNamedRange(reportItemName).IsEmpty())
				return;

			if (!_itemsRanges.ContainsKey(reportItemName))
			{
				var ranges = new List<Cell>(range);
				_itemsRanges.Add(reportItemName, ranges);
			}
			else
				_itemsRanges[reportItemName].AddRange(range);
		}

		private void RenderTooManyRowsMessage()
		{
			// The message occupies the single row 65536, merged across the body's columns; for
			// example, ColumnNumber 2 with width 5 spans columns 2 to 6.
			ExcelGenerator.Range tooMantyRowsMessage = _worksheet.CreateRange(65536, 65536, BodyRange.ColumnNumber, BodyRange.ColumnNumber + BodyRange.ColumnWidth - 1);
			tooMantyRowsMessage.Merge();
			tooMantyRowsMessage.SetValue(AssemblyResources.Resources.TooManyRowsMessage);
		}

		#endregion

		#region Processing Area methods

		/// <summary>
		/// Header, body and footer items all become direct children of one body area, in that
		/// order.
		/// </summary>
		private void CreateBodyRenderingArea(PageReport reportDefinition)
		{
			_body = new BodyRenderingArea();
			if (reportDefinition.Report.PageHeader != null)
				AddRootRenderingAreas(reportDefinition.Report.PageHeader.ReportItems);

			AddRootRenderingAreas(reportDefinition.Report.Body.ReportItems);

			if (reportDefinition.Report.PageFooter != null)
				AddRootRenderingAreas(reportDefinition.Report.PageFooter.ReportItems);

			// Recorded row and column insertions are applied before the static cell areas are
			// added, so those cells are not grown.
			ApplyGridChanges();

			CreateStaticRenderingAreas(_body);
			_body.Validate();
		}

		private void AddRootRenderingAreas(ReportItemCollection reportItemCollection)
		{
			foreach (ReportItem reportItem in reportItemCollection)
			{
				ComponentRenderingArea renderingArea = CreateRenderingArea(reportItem, null);
				if (renderingArea != null)
					_body.Children.Add(renderingArea);
			}
		}

		private void CreateStaticRenderingAreas(BodyRenderingArea bodyRenderingArea)
		{
			// Every worksheet cell with text or a formula becomes an unnamed area, so its content
			// takes part in later grid adjustments.
			foreach (Cell c in Worksheet.WorksheetRange)
			{
				string value = null;

				// Reading Text can throw NotSupportedException; the cell is then treated as having
				// no text and is kept only if it has a formula.
				try
				{
					value = c.Text;
				}
				catch (System.NotSupportedException)
				{
					// Cell does not has text
				}

				// Text beginning with "<#" is skipped, even when the cell also has a formula.
				if (!string.IsNullOrEmpty(value) && value.StartsWith("<#")) continue;
				
				if (!string.IsNullOrEmpty(value) || c.HasFormula())
					bodyRenderingArea.Children.Add(new ComponentRenderingArea(string.Empty, c.ToRange()));
			}
		}

		/// <summary>
		/// Returns null when no matching range is found; callers then leave the item out of the
		/// area tree.
		/// </summary>
		internal ComponentRenderingArea CreateRenderingArea(ReportItem reportItem, ExcelGenerator.Range parentRange)
		{
			// The dotted definition name from PopulateSubreports, so an item inside a subreport
			// matches a range such as "Sub1.T".
			string name = GetName(reportItem);

			// Data regions, containers and subreports need a worksheet named range with exactly
			// their name.
			if (reportItem is Table)
			{
				ExcelGenerator.Range range = Worksheet.GetNamedRange(name);
				return range.IsEmpty() ? null : new TableRenderingArea(reportItem as Table, this, range);
			}
			if (reportItem is Matrix)
			{
				ExcelGenerator.Range range = Worksheet.GetNamedRange(name);
				return range.IsEmpty() ? null : new MatrixRenderingArea(reportItem as Matrix, this, range);
			}
			if (IsBandedList(reportItem))
			{
				ExcelGenerator.Range range = Worksheet.GetNamedRange(name);
				return range.IsEmpty() ? null : new BandedListRenderingArea(reportItem, this, range);
			}
			if (reportItem is List)
			{
				ExcelGenerator.Range range = Worksheet.GetNamedRange(name);
				return range.IsEmpty() ? null : new ListRenderingArea(reportItem as IRdlContainer, this, range);
			}
			if (reportItem is Container || IsContentPlaceHolder(reportItem))
			{
				ExcelGenerator.Range range = Worksheet.GetNamedRange(name);
				return range.IsEmpty() ? null : new ContainerRenderingArea(reportItem as IRdlContainer, this, range);
			}
			if (reportItem is Subreport)
			{
				ExcelGenerator.Range range = Worksheet.GetNamedRange(name);
				return range.IsEmpty() ? null : new SubreportRenderingArea(reportItem as Subreport, this, range);
			}

			ExcelGenerator.Range foundedRange = null;
			// Simple items are searched for inside the parent's range, or inside the whole body
			// when there is no parent.
			parentRange = parentRange ?? BodyRange; 
			if (parentRange != null)
				foundedRange = parentRange.FindReportItemRange(name, _worksheet);

			if (foundedRange == null)
				return null;

			// Charts, maps and the listed custom items are placed as pictures, so they get an
			// image area rather than a plain one.
			if (reportItem is Image || reportItem is Chart || reportItem is Map || IsImageCustomReportItem(reportItem))
				return new ImageRenderingArea(name, foundedRange);

			return new ComponentRenderingArea(name, foundedRange);
		}

		internal void CompleteProcessing(ExcelGenerator.Workbook workbook)
		{
			//Set to workbook scope...
			foreach (string name in _itemsRanges.Keys)
			{
				// An existing worksheet-scope definition of the name triggers a RemoveRange call
				// on the workbook before the combined cells are added.
				if (_worksheet.ContainsNamedRange(name))
					workbook.RemoveRange(name);

				workbook.AddRange(name, _itemsRanges[name]);
			}

			int maxRow = Worksheet.MaxRow;
			const int maxAllowedRows = 65536;//Error message should be rendered on the next row.
			// The check is strictly greater, so a sheet that ends exactly at row 65536 is left
			// alone.
			if (maxRow > maxAllowedRows)
			{
				_worksheet.RemoveInvalidRows();
				RenderTooManyRowsMessage();
			}
		}
		#endregion

		private static bool IsBandedList(ReportItem reportItem)
		{
			
			// The comparison with "BandedList" is an exact, case-sensitive string match on the
			// custom item's Type.
			var customReportItem = reportItem as CustomReportItem;
			if (customReportItem == null) return false;
			if (customReportItem.Type == "BandedList") return true;

			return false;
		}

		private static bool IsContentPlaceHolder(ReportItem reportItem)
		{
			if (reportItem == null)
			{
				return false;
			}
			var customReportItem = reportItem as CustomReportItem;
			if (customReportItem == null)
			{
				return false;
			}
			if (customReportItem.Type == "ContentPlaceHolder")
			{
				return true;
			}
			return false;
		}

		private static bool IsImageCustomReportItem(ReportItem reportItem)
		{
			if (reportItem == null) return false;
			var customReportItem = reportItem as CustomReportItem;
			if (customReportItem == null) return false;
			if (customReportItem.Type == "Calendar" 
				|| customReportItem.Type == "Barcode" 
				|| customReportItem.Type == "Bullet" 
				|| customReportItem.Type == "Sparkline") return true;
			return false;
		}

		#region Helper methods

		internal static ComponentRenderingArea FindChildRenderingArea(string name, ComponentRenderingArea startingComponentRenderingArea)
		{
			return Utils.FindChildRenderingArea(name, startingComponentRenderingArea);
		}

		internal ComponentRenderingArea FindChildRenderingArea(string name)
		{
			return Utils.FindChildRenderingArea(name, _body);
		}

		/// <summary>
		/// Returns the bounding box of all areas; for example, areas at row 2, col 1, 3x2 and at
		/// row 4, col 5, 1x1 give rows 2 to 4 and columns 1 to 5.
		/// </summary>
		internal ExcelGenerator.Range UnionRanges(IList<ComponentRenderingArea> renderingAreas)
		{
			// An empty list gives Range.Empty instead of indexing element 0.
			if (renderingAreas.Count == 0)
				return ExcelGenerator.Range.Empty;

			int minCol = renderingAreas[0].ColumnNumber, maxCol = renderingAreas[0].ColumnNumber + renderingAreas[0].ColumnWidth - 1;
			int minRow = renderingAreas[0].RowNumber, maxRow = renderingAreas[0].RowNumber + renderingAreas[0].RowHeight - 1;
			for (int i = 1; i < renderingAreas.Count; i++)
			{
				minCol = System.Math.Min(renderingAreas[i].ColumnNumber, minCol);
				maxCol = System.Math.Max(renderingAreas[i].ColumnNumber + renderingAreas[i].ColumnWidth - 1, maxCol);
				minRow = System.Math.Min(renderingAreas[i].RowNumber, minRow);
				maxRow = System.Math.Max(renderingAreas[i].RowNumber + renderingAreas[i].RowHeight - 1, maxRow);
			}
			return _worksheet.CreateRange(minRow, maxRow, minCol, maxCol);
		}

		#endregion

		internal ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator.BandedListWrapperPool WrapperPool { get { return _blWrapperPool; } }
		#region Grouping methods
		/// <summary>
		/// Holds information about RenderingArea with Columns/Rows inserted (number and start position).
		/// </summary>
		#region Info about insracted columns and rows
		private IList<InsertedGridInfo> _insertedColumns;

		/// <summary>
		/// Grows the affected areas for each insertion in the order it was recorded, then clears
		/// the list so no insertion is applied twice.
		/// </summary>
		private void ApplyGridChanges()
		{
			if (_insertedColumns != null)
			{
				foreach (InsertedGridInfo info in _insertedColumns)
				{
					if (info.Columns)
						Utils.GrowAffectedRenderingAreasHorizontally(info.RenderingArea, Body.ChildrenWithSiblings,
																	 info.Start, info.Count);
					else
						Utils.GrowAffectedRenderingAreasVertically(info.RenderingArea, Body.ChildrenWithSiblings,
																   info.Start, info.Count);
				}
				_insertedColumns.Clear();
			}
		}

		/// <summary>
		/// Only records the insertion; the areas change when ApplyGridChanges runs.
		/// </summary>
		internal void InsertedColumns(ComponentRenderingArea renderingArea, int startColumn, int newColumnsCount)
		{
			if (_insertedColumns == null)
				_insertedColumns = new List<InsertedGridInfo>();

			_insertedColumns.Add(new InsertedGridInfo(renderingArea, startColumn, newColumnsCount, true));
		}
		internal void InsertedRows(ComponentRenderingArea renderingArea, int startRow, int newRowsCount)
		{

			if (_insertedColumns == null)
				_insertedColumns = new List<InsertedGridInfo>();

			_insertedColumns.Add(new InsertedGridInfo(renderingArea, startRow, newRowsCount, false));
		}
		#endregion

		/// <summary>
		/// Shifts the worksheet rows and the workbook's named ranges by the same count, so the
		/// names keep pointing at the moved cells.
		/// </summary>
		internal void AdjustUnprocessedRows(int rowNumber, int count)
		{
			_worksheet.AdjustRows(rowNumber, count);
			_workbook.MoveNamedRanges(rowNumber, count);
		}
		#endregion

		private static Resource LocateSubreportResource(string subreportName, ResourceLocator resourceLocator)
		{
			ResourceInfo resourceInfo = new ResourceInfo(subreportName);
			return resourceLocator.GetResource(resourceInfo);
		}

		/// <summary>
		/// Tries the bare report name, then with ".rdl", then with ".rdlx", and uses the first
		/// resource that has a value. Returns null for an empty name or when none is found.
		/// </summary>
		private static PageReport ResolveSubreport(Subreport subreportItem, ResourceLocator resourceLocator)
		{
			string subReportName = subreportItem.ReportName;
			if (!string.IsNullOrEmpty(subReportName))
			{
				PageReport subPageReport = null;
				Resource subReport = LocateSubreportResource(subReportName, resourceLocator);
				if (subReport.Value == null)
				{
					subReport = LocateSubreportResource(subReportName + ".rdl", resourceLocator);
				}
				if (subReport.Value == null)
				{
					subReport = LocateSubreportResource(subReportName + ".rdlx", resourceLocator);
				}
				if (subReport.Value != null)
				{
					subPageReport = new PageReport();
					subPageReport.ResourceLocator = resourceLocator;

					// The base URI comes from the subreport's own location when it is known, so
					// references inside it resolve relative to that file.
					if (subReport.ParentUri != null)
						subPageReport.ResourceLocator.BaseUri = subReport.ParentUri;
					else
						subPageReport.ResourceLocator.BaseUri = resourceLocator.BaseUri;

					subPageReport.Load(new StreamReader(subReport.Value));
				}
				return subPageReport;
			}
			return null;
		}

		/// <summary>
		/// Flattens the dynamic and static items of a column or row grouping into one collection;
		/// any other object yields an empty collection.
		/// </summary>
		private static ReportComponentCollection GetComponentsFromGrouping(object grouping)
		{
			ReportItemCollection ricol = new ReportItemCollection();
			if (grouping is ColumnGrouping)
			{
				ColumnGrouping cg = grouping as ColumnGrouping;
				DynamicColumnsRows dcr = cg.DynamicColumns;
				if (dcr != null)
					ricol.AddRange(dcr.ReportItems);
				if (cg.StaticColumns != null && cg.StaticColumns.Count > 0)
					foreach (StaticRowColumn src in cg.StaticColumns)
						ricol.AddRange(src.ReportItems);
			}
			else if (grouping is RowGrouping)
			{
				RowGrouping rg = grouping as RowGrouping;
				if (rg.DynamicRows != null)
					ricol.AddRange(rg.DynamicRows.ReportItems);
				if (rg.StaticRows != null && rg.StaticRows.Count > 0)
					foreach (StaticRowColumn src in rg.StaticRows)
						ricol.AddRange(src.ReportItems);
			}
			return new ReportComponentCollection(ricol.ToArray());
		}


		/// <summary>
		/// Walks the definition tree recursively and caches a dotted name for each report item.
		/// Children of containers keep the current prefix; only a subreport adds a level. For
		/// example, textbox "X" in subreport "Inner" inside subreport "Sub1" becomes
		/// "Sub1.Inner.X".
		/// </summary>
		private void PopulateSubreports(ReportComponentCollection components, ResourceLocator resourceLocator, string namePrefix)
		{
			foreach (ReportComponent component in components)
			{
				if (component is CustomReportItem && (component as CustomReportItem).Type == "BandedList")
				{
					// A banded list's child items are reached through its wrapper from the pool
					// rather than through the component itself.
					BandedListWrapper wrapper = WrapperPool[component as CustomReportItem];
					PopulateSubreports(new ReportComponentCollection(wrapper.ReportItems.ToArray()), resourceLocator, namePrefix);
				}
				else if (component is ColumnGrouping || component is RowGrouping)
					PopulateSubreports(GetComponentsFromGrouping(component), resourceLocator, namePrefix);
				else if (component is IReportComponentContainer)
				{
					PopulateSubreports((component as IReportComponentContainer).Components, resourceLocator, namePrefix);
				}

				var childPrefix = namePrefix;
				var reportItem = component as ReportItem;
				if (reportItem != null)
				{
					childPrefix = string.IsNullOrEmpty(namePrefix) ? reportItem.Name : namePrefix + "." + reportItem.Name;
					_definitionNamesCache[reportItem] = childPrefix;
				}

				var subreport = component as Subreport;
				if (subreport == null) continue;
				var subPageReport = ResolveSubreport(subreport, resourceLocator);
				if (subPageReport != null)
				{
					if (subPageReport.Report == null)
					{
						continue;
					}
					if (subPageReport.Report.Body != null)
					{
						// The subreport's body items are cached under its item so that later
						// rendering can reach the subreport's definition.
						SubreportDefinitionCache[subreport] = subPageReport.Report.Body.ReportItems;

						PopulateSubreports(subPageReport.Report.Body.Components, resourceLocator, childPrefix);
					}
				}	
			}
		}

		internal Dictionary<Subreport, ReportItemCollection> SubreportDefinitionCache => _subreportDefinitionCache;

		internal string GetName(ReportItem item)
		{
			string name;
			// Items that were not seen during PopulateSubreports fall back to their plain Name.
			if (!_definitionNamesCache.TryGetValue(item, out name))
				return item.Name;

			return name;
		}

		internal ReportItem GetReportItemDefinition(string name)
		{
			// A linear reverse lookup that returns the first item whose cached name equals the
			// given name, or null.
			foreach (var pair in _definitionNamesCache)
			{
				if (pair.Value == name)
					return pair.Key;
			}

			return null;
		}

		internal string GetName(IReportItem item)
		{
			string itemName = item.Name;
			// The stack enumerates from the top, so this is the innermost enclosing report. Its
			// registered name, if any, becomes the prefix: textbox "T" inside the report
			// registered as "Sub1" gives "Sub1.T". The loop runs at most once.
			var parent = _parents.OfType<IReport>().FirstOrDefault();
			while (parent != null)
			{
				if (_renderedNamesCache.TryGetValue(parent, out var parentName))
				{
					itemName = parentName + "." + itemName;
					break;
				}

				parent = null;
			}

			return itemName;
		}

		/// <summary>
		/// Must be called while the enclosing report is on the parent stack, so a nested subreport
		/// gets the full dotted name of its parents.
		/// </summary>
		internal void RegisterSubreport(ISubreport subreport)
		{
			var report = subreport.Report;
			if (report != null)
			{
				_renderedNamesCache[report] = GetName(subreport);
			}
		}

		/// <summary>
		/// The top of the stack is the innermost component being rendered; EnterSubreport and
		/// LeaveSubreport must be called in pairs.
		/// </summary>
		private readonly Stack<IRenderComponent> _parents = new Stack<IRenderComponent>();

		public void EnterSubreport(IReport report)
		{
			_parents.Push(report);
		}

		public void LeaveSubreport()
		{
			_parents.Pop();
		}
		
		internal int SaveState(bool hasSubContainers)
		{
			// Returns -1 when there are no sub-containers; the restore methods then do nothing.
			if (!hasSubContainers)
				return -1;
			_rangeStates.Add(_workbook.GetAllNamedRanges(_worksheet));
			return _rangeStates.Count - 1;
		}

		/// <summary>
		/// Renames every name in the latest snapshot to "name.index", for example "A" to "A.0",
		/// then recreates the original names with the ranges saved under stateId.
		/// </summary>
		internal void RestoreAndMark(int stateId)
		{
			if (stateId < 0)
				return;
			var findex = _rangeStates.Count - 1;
			foreach (var range in _rangeStates[findex])
			{
				var newName = range.Name;
				_workbook.RenameNamedRange(newName, string.Format("{0}.{1}", newName, findex));
			}
			foreach (var range in _rangeStates[stateId])
				_workbook.CreateNamedRange(_worksheet, range.Name, range);
		}

		internal void RestoreMarked(int stateId)
		{
			if (stateId < 0)
				return;
			foreach (var range in _workbook.GetAllNamedRanges(_worksheet))
			{
				var name = range.Name;

				// The text after the last dot must parse as the given state id; for example,
				// "Sub1.T.0" with state 0 restores "Sub1.T".
				var separatorIndex = name.LastIndexOf('.');
				int tempStateId;
				if (!int.TryParse(name.Substring(separatorIndex + 1), out tempStateId))
					continue;
				if (tempStateId != stateId)
					continue;

				var oldName = name.Substring(0, separatorIndex);
				_workbook.RemoveNamedRange(oldName);
				_workbook.RenameNamedRange(name, oldName);
			}
			// Drops the last two snapshots, so two must exist at this point; with fewer, RemoveAt
			// throws ArgumentOutOfRangeException.
			_rangeStates.RemoveAt(_rangeStates.Count - 1);
			_rangeStates.RemoveAt(_rangeStates.Count - 1);
		}
	}
}
