/*
 * Wraps one column of a report table as a designer object that exposes the column's width and
 * visibility in the property grid. It keeps the model table and column passed to Initialize. Its
 * position is the column's index in the table. It fetches the table's TableDesigner from the
 * table's site on first use. Width edits go through the grid adapter inside a table transaction,
 * which also updates the component size; SetWidth writes the model directly.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
	internal sealed class TableColumn : GridRowColumn
	{
		private TableDesigner designer;
		private global::GrapeCity.QuaveRen.PageReportModel.Table table;
		private global::GrapeCity.QuaveRen.PageReportModel.TableColumn column;

		public override ReportItemCollection GetReportItems()
		{
			var reportItems = new ReportItemCollection();
			var adapter = Designer as IGridUIAdapter;
			if (adapter == null)
				return reportItems;

			foreach (Cell tableCell in adapter.Cells)
			{
				// Only cells whose first column is this one are gathered, so a merged cell that
				// starts in an earlier column belongs to that column, not this one.
				if (tableCell.FirstColumn == Index && tableCell.Designer != null && tableCell.Designer.ReportItem != null)
					reportItems.Add(tableCell.Designer.ReportItem);
			}

			return reportItems;
		}

		public Length GetMinWidth()
		{
			var adapter = Designer as IGridUIAdapter;
			if (adapter == null)
				return Length.Zero;

			// Starts from the culture's minimum grid cell width, so the result never goes below
			// it.
			var ret = ((TableDesigner)Designer).DesignerCultureService.GridUIMinCellSize.Width;
			foreach (var cell in adapter.Cells)
			{
				if (cell.Designer == null)
					continue;

				// A single-column cell adds its full minimal width. A merged cell covering this
				// column adds only what the other spanned columns cannot hold.
				if ((cell.NumberOfColumns == 1 && cell.FirstColumn == Index)
					|| (cell.NumberOfColumns > 1 && cell.FirstColumn <= Index && cell.LastColumn >= Index))
				{
					var minCellSize = cell.NumberOfColumns == 1 ? cell.Designer.MinimalSize.Width : ((TableDesigner)Designer).DesignerCultureService.GridUIMinCellSize.Width;
					//need to trim component's MinimalSize value by the sum of the following columns
					if (cell.NumberOfColumns > 1)
					{
						var lastColumnIndex = cell.LastColumn;
						var firstColumnIndex = cell.FirstColumn;
						var sum = new Length(0, cell.Designer.MinimalSize.Width.OriginalUnit);
						sum = table.TableColumns.Where((column) => { var i = table.TableColumns.IndexOf(column); return i != Index && i >= firstColumnIndex && i <= lastColumnIndex; })
							.Aggregate(sum, (current, clmn) => current + clmn.Width);
						// Example: a cell spanning three columns needs 3in and the other two
						// columns are 1in each, so this column must be at least 1in. If the
						// remainder is negative, the grid minimum set above is kept.
						var tmp = cell.Designer.MinimalSize.Width - sum;
						if (tmp.ToTwips() >= 0)
							minCellSize = tmp;
					}

					if (minCellSize > ret)
						ret = minCellSize;
				}
			}

			return ret;
		}

		public override Control Designer
		{
			get {
				// The designer is cached after the first successful lookup. The getter returns
				// null while the table has no site or no TableDesigner.
				if (designer == null)
				{
					if (table != null && table.Site != null)
					{
						var host = table.Site.GetService(typeof (IDesignerHost)) as IDesignerHost;
						if (host != null)
						{
							designer = host.GetDesigner(table) as TableDesigner;
							if (designer == null)
								return null;
						}
					}
				}

				return designer;
			}
		}

		[Category("Layout")]
		[ShadowProperty(ResourceKey.PropertyColumnWidth, ResourceKey.PropertyColumnWidthDescription)]
		public Length Width
		{
			get
			{
				if (column == null)
					return default(Length);

				return column.Width;
			}
			set
			{
				if (column == null || column.Width == value)
					return;

				var adapter = Designer as IGridUIAdapter;
				if (adapter == null || Index < 0)
					return;

				// The designer field is non-null here, because the Designer getter just filled it
				// and the adapter check passed.
				designer.StartTableTransaction();
				try
				{
					// Passes the change from the current width, e.g. going from 2in to 3in passes
					// 1in, along with the computed minimum.
					adapter.IncreaseColumnsWidth(new[] { Index }, value - column.Width, GetMinWidth());
					GridUI.AdjustGridSizeForColumns(designer);
					// Stores the grid's new width as the table's component size.
					designer.SetShadowProperty("ComponentSize", new DesignSize(adapter.GridUI.OriginalWidth, designer.ComponentHeight));
				}
				finally
				{
					designer.EndTransaction();
				}
			}
		}

		[Category("Appearance")]
		[ShadowProperty(ResourceKey.PropertyVisibility, ResourceKey.PropertyVisibilityDescription)]
		[DisplayName("Visibility")]
		public DesignVisibility ComponentVisibility
		{
			get { return new DesignVisibility(column.Visibility.Hidden, column.Visibility.ToggleItem); }
			set
			{
				var tableDesigner = Designer as TableDesigner;
				tableDesigner?.StartTableTransaction();
				try
				{
					column.Visibility.Hidden = value.Hidden;
					column.Visibility.ToggleItem = value.ToggleItem;
				}
				finally
				{
					tableDesigner?.EndTransaction();
				}
			}
		}

		public override ReportItem Parent { get { return table; } }

		public override string GetComponentName()
		{
			// The name is 1-based, e.g. index 0 gives TableColumn1.
			return "TableColumn" + (Index + 1);
		}

		public override string GetClassName()
		{
			return String.Empty;
		}

		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			// Visibility descriptors are resolved against the model column rather than this
			// wrapper.
			if (pd != null && pd.Name == "Visibility")
				return column;

			return this;
		}

		public global::GrapeCity.QuaveRen.PageReportModel.TableColumn Column { get { return column; } }

		/// <summary>
		/// Returns -1 when no table is set or when the column is no longer in the table.
		/// </summary>
		public int Index
		{
			get
			{
				if (table == null)
					return -1;

				return table.TableColumns.IndexOf(column);
			}
		}

		public void Initialize(global::GrapeCity.QuaveRen.PageReportModel.Table table, global::GrapeCity.QuaveRen.PageReportModel.TableColumn column)
		{
			this.table = table;
			this.column = column;
			// The column/row action list is registered before the base Initialize runs.
			ActionLists.Add(new ColumnsRowsActionList(this));
			Initialize();
		}

		public void SetWidth(Length value)
		{
			if (column == null)
				return;

			// No transaction is opened and neighbouring cells are not resized.
			column.Width = value;
		}
	}
}
