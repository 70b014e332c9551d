/*
 * Exposes a table's model properties through the designer's property grid, and rebuilds the
 * designer-side column, row and cell components from the model table. Row sections are always
 * walked in one order: table header, each group header from outermost to innermost, details, group
 * footers from innermost to outermost, then table footer. GetNumberOfRows, CollectRows and
 * InitializeRowsAndCells all follow this layout, so the row array and the rows placed into it line
 * up. Group deletion and even distribution first change the model, then call
 * InitializeColumnsAndRows and reset gridUI so the grid shows the new structure. Default group
 * names are generated here and checked against the groups and details grouping already in the
 * table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SmartPanelUITypeEditors;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
    public sealed partial class TableDesigner : ReportItemDesigner, IReportItemCompositeDesigner,
		IGridUIAdapter, IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
	{
	    /// <summary>
	    /// A blank model Table serves as the source for each shadow property, which is registered
	    /// with its category, description and display name. Header, Footer, Details and TableGroups
	    /// get BrowsableAttribute.No, so they are registered but hidden from the property browser.
	    /// </summary>
	    private void AddShadowProxies()
	    {
            var instance = new PageReportModel.Table();

	        // Filters is copied into a list owned by the designer, because its property is
	        // registered on the designer itself rather than on the blank instance.
	        this.Filters = instance.Filters.ToList();

	        // Drops any RepeatWith entry from ShadowProperties before the table's own properties
	        // are added.
	        ShadowProperties.Remove("RepeatWith");

	        this.AddProperty(instance, x => x.DataElementName, Categories.Data,
	            new DescriptionAttribute(CommonResources.PropertyDataElementNameDescription),
	            new DisplayNameAttribute(CommonResources.PropertyDataElementName));

	        this.AddProperty(instance, x => x.Header,
	            Categories.Layout, BrowsableAttribute.No,
	            new DescriptionAttribute(CommonResources.PropertyHeaderDescription),
	            new DisplayNameAttribute(CommonResources.PropertyHeader));

	        this.AddProperty(instance, x => x.Footer,
	            Categories.Layout, BrowsableAttribute.No,
	            new DescriptionAttribute(CommonResources.PropertyFooterDescription),
	            new DisplayNameAttribute(CommonResources.PropertyFooter));

	        this.AddProperty(instance, x => x.DetailDataCollectionName, Categories.Data,
	            new DescriptionAttribute(CommonResources.PropertyDetailDataCollectionNameDescription),
	            new DisplayNameAttribute(CommonResources.PropertyDetailDataCollectionName));

	        this.AddProperty(instance, x => x.DetailDataElementName, Categories.Data,
	            new DescriptionAttribute(CommonResources.PropertyDetailDataElementNameDescription),
	            new DisplayNameAttribute(CommonResources.PropertyDetailDataElementName));

	        this.AddProperty(instance, x => x.DetailDataElementOutput, Categories.Data,
	            new DescriptionAttribute(CommonResources.PropertyDetailDataElementOutputDescription),
	            new DisplayNameAttribute(CommonResources.PropertyDetailDataElementOutput));

            this.AddProperty(instance, x => x.DataSetName, Categories.Data,
                new DescriptionAttribute(CommonResources.PropertyDataSetNameDescription),
                new DisplayNameAttribute(CommonResources.PropertyDataSetName));

            // Registered against this designer, so FiltersUiTypeEditor edits the Filters list
            // filled in above.
            this.AddProperty(this, x => x.Filters, Categories.Data,
                new EditorAttribute(typeof(FiltersUiTypeEditor<PageReportModel.ReportItem>),
                    typeof(UITypeEditor)),
                new DescriptionAttribute(CommonResources.PropertyFiltersDescription),
                new DisplayNameAttribute(CommonResources.PropertyFilters));

            this.AddProperty(instance, rep => rep.NoRows, Categories.Data,
                new DescriptionAttribute(CommonResources.PropertyNoRowsDescription),
                new DisplayNameAttribute(CommonResources.PropertyNoRows));

            this.AddProperty(instance, x => x.KeepTogether, Categories.Layout,
                        new DescriptionAttribute(CommonResources.PropertyKeepTogetherDescription),
                        new DisplayNameAttribute(CommonResources.PropertyKeepTogether));

            this.AddProperty(instance, x => x.PageBreakAtStart, Categories.Layout,
                new DescriptionAttribute(CommonResources.PropertyPageBreakAtGroupStartDescription),
                new DisplayNameAttribute(CommonResources.PropertyPageBreakAtGroupStart));

            this.AddProperty(instance, x => x.PageBreakAtEnd, Categories.Layout,
                new DescriptionAttribute(CommonResources.PropertyPageBreakAtGroupEndDescription),
                new DisplayNameAttribute(CommonResources.PropertyPageBreakAtGroupEnd));

            this.AddProperty(instance, rep => rep.Details, Categories.Layout, BrowsableAttribute.No,
                new DescriptionAttribute(CommonResources.PropertyDetailsDescription),
                new DisplayNameAttribute(CommonResources.PropertyDetails));

            this.AddProperty(instance, rep => rep.TableGroups, Categories.Layout, BrowsableAttribute.No,
                new DescriptionAttribute(CommonResources.PropertyTableGroupsDescription),
                new DisplayNameAttribute(CommonResources.PropertyTableGroups));

            // FrozenRows and FrozenColumns also carry CplOnlyAttribute in addition to the usual
            // description and name.
            this.AddProperty(instance, rep => rep.FrozenRows, Categories.Appearance,
                new DescriptionAttribute(CommonResources.PropertyFrozenRowsDescription),
                new DisplayNameAttribute(CommonResources.PropertyFrozenRows),
                new PageReportModel.CplOnlyAttribute());

            this.AddProperty(instance, rep => rep.FrozenColumns, Categories.Appearance,
                new DescriptionAttribute(CommonResources.PropertyFrozenColumnsDescription),
                new DisplayNameAttribute(CommonResources.PropertyFrozenColumns),
                new PageReportModel.CplOnlyAttribute());

            // PageName is the only property here added without a category argument.
            this.AddProperty(instance, rep => rep.PageName,
                new DescriptionAttribute(CommonResources.PropertyPageNameDescription),
                new DisplayNameAttribute(CommonResources.PropertyPageName));
	    }

	    public List<PageReportModel.Filter> Filters { get; private set; }

        /// <summary>
        /// Returns null when there are no cells. If exactly one cell is selected, that cell is
        /// used. With no selection or several selected cells, the first cell in the collection is
        /// used: selecting three cells still yields cells[0].
        /// </summary>
        private Cell GetCellForItemAdding()
        {
            if (this.cells == null || this.cells.Count == 0)
            {
                return null; //invalid
            }

            GridSelection gridSelection = ((IGridUIAdapter)this).GetSelection();
            if (gridSelection.Cells != null && gridSelection.Cells.Length == 1)
            {
                return gridSelection.Cells[0]; //one cell was selected in the designer sheet
            }

            return this.cells[0]; //Default selection, top left cell is used.
        }

        /// <summary>
        /// Rejects null, Line and any type derived from it, and exactly TableOfContents; every
        /// other type is accepted.
        /// </summary>
        private static bool CanAccept(Type type)
        {
            return type != null && !typeof(PageReportModel.Line).IsAssignableFrom(type) &&
                   type != typeof(PageReportModel.TableOfContents);
        }

        /// <summary>
        /// Needs the PageReport service, and returns false without it. In a server report only
        /// remote items pass. TableOfContents is rejected by comparing the item's type name string.
        /// </summary>
        private bool CanAccept(ReportsLibrary.PageReportItem item)
        {
            var host = GetService(typeof(PageReport)) as PageReport;
            if (host == null)
                return false;
            if (!item.IsRemote && host.Report.IsServerReport())
                return false;
            return item.Type != typeof(PageReportModel.TableOfContents).Name;
        }

        /// <summary>
        /// The new row holds no cells; callers add them.
        /// </summary>
        private PageReportModel.TableRow CreateDefaultRow()
		{
		    var row = new PageReportModel.TableRow
		    {
		        Height = DesignerCultureService.TableRowDefaultHeight
		    };
			return row;
		}

		/// <summary>
		/// Adds one default cell per model column, so a table with 4 columns gets a row of 4 cells.
		/// </summary>
		private PageReportModel.TableRow InitializeDefaultRow()
		{
			var row = CreateDefaultRow();
			for (int i = 0; i < this.ReportItem.TableColumns.Count; i++)
			{
				var cell = CreateDefaultCell();
				row.TableCells.Add(cell);
			}
			return row;
		}

		/// <summary>
		/// Same as the overload above, but the cell count is supplied; a count of 0 gives an empty
		/// row.
		/// </summary>
		private PageReportModel.TableRow InitializeDefaultRow(int countCell)
		{
			var row = CreateDefaultRow();
			for (int i = 0; i < countCell; i++)
			{
				var cell = CreateDefaultCell();
				row.TableCells.Add(cell);
			}
			return row;
		}

		/// <summary>
		/// Walks the cells from left to right, adding up ColSpan to get each cell's starting
		/// column, and returns the cell whose span covers columnIndex. For example, with spans 1, 2
		/// and 1 the starts are 0, 1 and 3, so column 2 falls in [1,3) and the second cell is
		/// returned. An index past the last span gives null.
		/// </summary>
		private static PageReportModel.TableCell GetTableCell(PageReportModel.TableCellCollection cells, int columnIndex)
		{
			int column_index = 0;
			foreach (var cell in cells)
			{
				if ((columnIndex == column_index && cell.ColSpan == 1) ||
					columnIndex >= column_index && columnIndex < cell.ColSpan + column_index)
				{
					return cell;
				}
				column_index += cell.ColSpan;
			}
			return null;
		}

		/// <summary>
		/// Relies on cells listing the row-0 cells first. The scan stops at the first cell with
		/// FirstRow &gt; 0 and returns the index of the top-row cell with the same FirstColumn, or
		/// -1.
		/// </summary>
		private int GetHeaderCellIndex(Cell cell)
		{
			if (cell == null || cells == null)
				return -1;
			for (int i = 0; i < cells.Count; i++)
			{
				//move outside the header
				if (cells[i].FirstRow > 0)
					break;
				if (cells[i].FirstColumn == cell.FirstColumn)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Numbering starts at the group count plus one and goes up until the name is free. For a
		/// table named Table1 with 2 groups, it tries Table1_Group3, then Table1_Group4 if that
		/// name is taken, and so on.
		/// </summary>
		private string GetDefaultTableGroupName()
		{
			var attempt = 0;
			var groupName = string.Empty;
			attempt += ReportItem.TableGroups.Count + 1;
			var result = false;
			while (!result)
			{
				groupName = string.Format("{0}_Group{1}", ReportItem.Name, attempt);
				attempt = attempt + 1;
				result = ValidateGroupName(groupName);
			}
			return groupName;
		}

		/// <summary>
		/// A name is valid only when no table group and no details grouping in this table already
		/// uses it.
		/// </summary>
		private bool ValidateGroupName(string groupName)
		{
			foreach (var tableGroup in ReportItem.TableGroups)
			{
				if (tableGroup.Grouping.Name == groupName)
					return false;
			}

            if (ReportItem.Details != null)
            {
                if (ReportItem.Details.Grouping.Name == groupName)
                    return false;
            }
			
			return true;
		}

		public void Reset()
		{
			gridUI.Reset(true);
		}
		/// <summary>
		/// Removes the model groups at the given indexes, destroys the cells in their header and
		/// footer rows, rebuilds the designer components, and shrinks the grid by the height that
		/// was removed.
		/// </summary>
		internal void DeleteGroups(int[] deleteIndexes)
		{
			// This runs before any removal because it needs the group count from before the
			// delete.
			SelectedGroupIndex = GetSelectedGroupIndexAfterDelete(ReportItem.TableGroups.Count, this.SelectedGroupIndex, deleteIndexes);
			
			var groupsToDelete = new List<PageReportModel.TableGroup>();
			foreach (var deleteIndex in deleteIndexes)
			{
				
				// Out-of-range indexes are skipped here, and GetSelectedGroupIndexAfterDelete
				// ignores them the same way.
				if (deleteIndex < 0 || deleteIndex >= ReportItem.TableGroups.Count)
				{
					continue;
				}
				groupsToDelete.Add(ReportItem.TableGroups[deleteIndex]);
			}
			var deletedHeight = DesignerCultureService.ZeroLength;
			
			// Without a default collection at least one group must stay. For example, with 2
			// groups and indexes {0,1}, the last collected group is kept and only group 0 is
			// removed.
			if (!ReportItem.HasDefaultCollection() && groupsToDelete.Count == ReportItem.TableGroups.Count)
			{
				Trace.TraceWarning("We must leave at list one group: removing a group from a delete collection");
				groupsToDelete.RemoveAt(groupsToDelete.Count - 1);
			}

			foreach (var deleteGroup in groupsToDelete)
			{
				// The height is measured before Remove, while the group is still whole.
				deletedHeight += GetGroupHeight(deleteGroup);
				ReportItem.TableGroups.Remove(deleteGroup);
				if (deleteGroup.Header != null)
				{
					// back loop
					for (var indexRow = deleteGroup.Header.TableRows.Count-1; indexRow >= 0; indexRow--)
					{
						DestroyRowCells(deleteGroup.Header.TableRows[indexRow]);
					}
				}

				if (deleteGroup.Footer != null)
				{
					// back loop
					for (var indexRow = deleteGroup.Footer.TableRows.Count-1; indexRow >= 0; indexRow--)
					{
						DestroyRowCells(deleteGroup.Footer.TableRows[indexRow]);
					}
				}
			}

			// The model sections have changed, so the column, row and cell components are rebuilt
			// from scratch.
			this.InitializeColumnsAndRows();

			this.gridUI.Reset(true);

			// Replaces the current selection, which may point to components of removed rows, with
			// the component of the first row.
			this.SelectionService.SetSelectedComponents(new object[] { ((IGridUIAdapter)this).GetComponentForRow(0) },
				System.ComponentModel.Design.SelectionTypes.Replace);

			// ZeroLength minus the removed height is negative, so the grid shrinks by exactly that
			// amount.
			this.gridUI.AdjustHeight(DesignerCultureService.ZeroLength - deletedHeight);
		}

		/// <summary>
		/// Each valid index below the selection moves the selection up by one, and each valid index
		/// lowers the count by one. The result is capped at the last remaining index. Example: 5
		/// groups, selected 3, delete {1,3} gives 3-1=2, count 3, min(2,2)=2. Deleting every group
		/// gives a count of 0 and a result of -1.
		/// </summary>
		internal static int GetSelectedGroupIndexAfterDelete(int groupsCount, int selectedGroupIndex,
			IEnumerable<int> deleteIndexes)
		{
			int groupsCountAfterDelete = groupsCount;
			int selectedGroupIndexAfterDelete = selectedGroupIndex;

			foreach (var index in deleteIndexes)
			{
				if (index < 0 || index >= groupsCount)
				{
					Trace.TraceError("Invalid group index");
					continue;
				}
				if (index < selectedGroupIndex)
				{
					selectedGroupIndexAfterDelete--;
				}
				groupsCountAfterDelete--;
			}

			selectedGroupIndexAfterDelete = Math.Min(selectedGroupIndexAfterDelete, groupsCountAfterDelete - 1);

			return selectedGroupIndexAfterDelete;
		}


		/// <summary>
		/// The DisposeAction calls EndTransaction when the using block ends, even if something
		/// inside throws. Each row gets the average height and keeps its own unit: rows of 360 and
		/// 720 twips both become 540. An empty collection makes Average throw inside the block.
		/// </summary>
		private void DistributeRowsEvenly(ReadOnlyCollection<PageReportModel.TableRow> rows)
		{
            StartTransaction();
		    using (new DisposeAction<TableDesigner>(x => x.EndTransaction(), this))
		    {
		        var newHeightInTwips = rows.Average(x => x.Height.ToTwips());
		        foreach (var row in rows)
		        {
		            row.Height = PageReportModel.Length.FromTwips(newHeightInTwips, row.Height.OriginalUnit);
		        }
		        this.InitializeColumnsAndRows();
		        this.UpdateGridAdapter(true);

		        this.gridUI.Reset(true);
		    }
		}

		/// <summary>
		/// Same as the row version, applied to column widths: columns of 1440 and 2880 twips both
		/// become 2160 twips, each in its original unit.
		/// </summary>
		private void DistributeColumnsEvenly(ReadOnlyCollection<PageReportModel.TableColumn> columns)
		{
			StartTransaction();
		    using (new DisposeAction<TableDesigner>(x => x.EndTransaction(), this))
		    {
		        var newWidthInTwips = columns.Average(x => x.Width.ToTwips());
		        foreach (var column in columns)
		        {
		            column.Width = PageReportModel.Length.FromTwips(newWidthInTwips, column.Width.OriginalUnit);
		        }
		        this.InitializeColumnsAndRows();
		        this.UpdateGridAdapter(true);

		        this.gridUI.Reset(true);
		    }
		}

		#region IGridUIAdapter Members

		/// <summary>
		/// Explicit interface access to the grid UI instance that the other members reset and
		/// resize.
		/// </summary>
		GridUI IGridUIAdapter.GridUI
		{
			get { return gridUI; }
		}

		/// <summary>
		/// Rebuilds the components, then, if a notification service exists, raises a change with
		/// empty event arguments.
		/// </summary>
		private void InitializeGridAdapter()
		{
			this.InitializeColumnsAndRows();
			if (notificationService != null)
				notificationService.OnComponentsChanged(this, notificationService.EmptyComponentChangedEventArgs);
		}

		/// <summary>
		/// Columns are built before rows. The preserve flags rescale the model sizes to the
		/// component's current width and height.
		/// </summary>
		private void InitializeColumnsAndRows(bool preserveWidth = false, bool preserveHeight = false)
		{
			this.InitializeColumns(preserveWidth);
			this.InitializeRowsAndCells(preserveHeight);
		}

		/// <summary>
		/// Destroys the old column components, optionally rescales the model widths, then creates
		/// one TableColumn component per model column through the designer host. _columnWidths is
		/// filled after the rescale, so it holds the scaled widths.
		/// </summary>
		private void InitializeColumns(bool preserveWidth = false)
		{
			this.DestroyColumns();
			if (preserveWidth)
				this.ResizeColumns();
			this.tableColumns = new TableColumn[this.ReportItem.TableColumns.Count];
			this._columnWidths = new List<PageReportModel.Length>();
			for (int i = 0; i < this.ReportItem.TableColumns.Count; i++)
			{
				this._columnWidths.Add(this.ReportItem.TableColumns[i].Width);
				this.tableColumns[i] = GetDesignerHost().CreateComponent(typeof(TableColumn)) as TableColumn;
				this.tableColumns[i].Initialize(this.ReportItem, this.ReportItem.TableColumns[i]);
			}
		}

		private void DestroyColumns()
		{
			if (this.tableColumns != null)
			{
				foreach (TableColumn column in this.tableColumns)
				{
					GetDesignerHost().DestroyComponent(column);
				}
			}
		}

		/// <summary>
		/// Sets up new height and cell lists, destroys the old row components, and sizes tableRows
		/// from GetNumberOfRows before filling it section by section. Group rows get level i+1;
		/// table header, footer and details get level 0.
		/// </summary>
		private void InitializeRowsAndCells(bool preserveHeight = false)
		{
			this._rowHeights = new List<PageReportModel.Length>();
			this.cells = new TableCells(this);
			DestroyRows();
			this.tableRows = new TableRow[GetNumberOfRows()];
			if (preserveHeight)
				this.ResizeRows();
			InitRowsAndCells(this.ReportItem.Header.TableRows, TableSection.Header, null, 0);
			for (int i = 0; i < this.ReportItem.TableGroups.Count; i++)
			{
				InitRowsAndCells(this.ReportItem.TableGroups[i].Header.TableRows, TableSection.Header, this.ReportItem.TableGroups[i].Grouping, i + 1);
			}

		    if (this.ReportItem.Details != null)
		        InitRowsAndCells(this.ReportItem.Details.TableRows, TableSection.Details, this.ReportItem.Details.Grouping, 0);

			// Footers are taken in reverse group order. With groups A (index 0) and B (index 1)
			// the order is header, A header, B header, details, B footer, A footer, footer.
			for (int i = this.ReportItem.TableGroups.Count - 1; i >= 0; i--)
			{
				InitRowsAndCells(this.ReportItem.TableGroups[i].Footer.TableRows, TableSection.Footer, this.ReportItem.TableGroups[i].Grouping, i + 1);
			}
			InitRowsAndCells(this.ReportItem.Footer.TableRows, TableSection.Footer, null, 0);

		}

		/// <summary>
		/// Scales each row by its share of the total height so the rows add up to ComponentHeight.
		/// For example, rows of 300 and 900 twips in a 2400-twip component become 600 and 1800.
		/// </summary>
		private void ResizeRows()
		{
			var collectRows = CollectRows();

			var sumRowsHeight = collectRows.Sum(r => r.Height.ToTwips());

			foreach (var row in collectRows)
			{
				row.Height = PageReportModel.Length.FromTwips(row.Height.ToTwips() / sumRowsHeight * ComponentHeight.ToTwips(), row.Height.OriginalUnit);
			}
		}

		/// <summary>
		/// Same proportional scaling for column widths against ComponentWidth: columns of 1000 and
		/// 3000 twips in a 2000-twip component become 500 and 1500.
		/// </summary>
		private void ResizeColumns()
		{
			 var tableColumns = this.ReportItem.TableColumns.OfType<PageReportModel.TableColumn>().ToArray();

			 var sumColumnsWidth = tableColumns.Sum(c => c.Width.ToTwips());

			foreach (var column in tableColumns)
			{
				column.Width = PageReportModel.Length.FromTwips(column.Width.ToTwips() / sumColumnsWidth * ComponentWidth.ToTwips(), column.Width.OriginalUnit);
			}
		}

		/// <summary>
		/// Returns the model rows in the same section order that InitializeRowsAndCells uses.
		/// </summary>
		private List<PageReportModel.TableRow> CollectRows()
		{
			var rows = new List<PageReportModel.TableRow>();
			rows.AddRange(this.ReportItem.Header.TableRows);
			for (int i = 0; i < this.ReportItem.TableGroups.Count; i++)
			{
				rows.AddRange(this.ReportItem.TableGroups[i].Header.TableRows);
			}

            if (this.ReportItem.Details != null)
                rows.AddRange(this.ReportItem.Details.TableRows);

			for (int i = this.ReportItem.TableGroups.Count - 1; i >= 0; i--)
			{
				rows.AddRange(this.ReportItem.TableGroups[i].Footer.TableRows);
			}
			rows.AddRange(this.ReportItem.Footer.TableRows);
			return rows;
		}

		/// <summary>
		/// Destroys each row component through the designer host; the array itself is replaced
		/// later by InitializeRowsAndCells.
		/// </summary>
		private void DestroyRows()
		{
			if (this.tableRows != null)
			{
				foreach (TableRow row in this.tableRows)
				{
					GetDesignerHost().DestroyComponent(row);
				}
			}
		}

		/// <summary>
		/// For each cell that has a designer, its report item is destroyed recursively. Nothing
		/// happens when the designer host is unavailable.
		/// </summary>
		private void DestroyCells()
		{
			if (this.cells != null)
			{
				IDesignerHost host = GetDesignerHost();
				if (host != null)
				{
					var fplDesigner = Utils.GetFplDesigner(this);
					foreach (var cell in this.cells)
					{
						if (cell.Designer != null)
						{
							Utils.DestroyRecursively(host, cell.Designer.Component as PageReportModel.ReportItem, fplDesigner);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the total number of rows for header, groups, details and footer.
		/// </summary>
		/// <returns>Total number of rows.</returns>
		private int GetNumberOfRows()
		{
			// The sum must cover the same sections InitializeRowsAndCells fills, including
			// skipping details when it is null, because tableRows is sized from this count.
			int rows = this.ReportItem.Header.TableRows.Count;
            if (this.ReportItem.Details != null)
			    rows += this.ReportItem.Details.TableRows.Count;
			rows += this.ReportItem.Footer.TableRows.Count;
			foreach (var tableGroup in this.ReportItem.TableGroups)
			{
				rows += tableGroup.Header.TableRows.Count;
				rows += tableGroup.Footer.TableRows.Count;
			}
			return rows;
		}
		#endregion
	}
}
