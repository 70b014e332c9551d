/*
 * Represents one row of a matrix in the designer grid. The row is backed by a model matrix row, by
 * a column grouping, or by neither; in the third case SetHeight only logs that it is ignoring a
 * subtotal row height. Initialize picks the backing object and the row's global index, and the
 * other members use that index to find the grid cells that start in this row. The matrix designer
 * is looked up through the matrix's site and cached. Setting Height runs in a matrix transaction
 * that resizes the grid rows and then records the new component size.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix
{
	internal sealed class MatrixRow : GridRowColumn
	{
		/// <summary>
		/// Cached after the first successful lookup in Designer, and read directly by the Height
		/// setter once Designer has returned it.
		/// </summary>
		private MatrixDesigner designer;
		/// <summary>
		/// Zero-based position of this row in the whole grid. Cells are matched to it through their
		/// FirstRow, and the component name adds one to it.
		/// </summary>
		private int globalIndex;
		private PageReportModel.Matrix matrix;
		private PageReportModel.MatrixRow row;
		private ColumnGrouping columnGrouping;

		public override ReportItemCollection GetReportItems()
		{
			ReportItemCollection items = new ReportItemCollection();
			IGridUIAdapter adapter = Designer as IGridUIAdapter;
			if (adapter == null) return items;
			foreach (Cell cell in adapter.Cells)
			{
				// Only cells whose first row is this row count, so a cell spanning several rows
				// belongs to its top row alone.
				if (cell.FirstRow == globalIndex && cell.Designer != null && cell.Designer.ReportItem != null)
				{
					items.Add(cell.Designer.ReportItem);
				}
			}
			return items;
		}

		public Length GetMinHeight()
		{
			IGridUIAdapter designer = Designer as IGridUIAdapter;
			if (designer == null)
				return Length.Zero;
			// Starts from the culture's minimum cell height so the result is never below it. It is
			// then raised to the largest minimal height of the cells that begin in this row.
			Length result = ((MatrixDesigner)Designer).DesignerCultureService.GridUIMinCellSize.Height;
			foreach (Cell cell in designer.Cells)
			{
				if (cell.FirstRow == globalIndex && cell.Designer != null)
				{
					Length size = cell.Designer.MinimalSize.Height;
					if (size > result) result = size;
				}
			}
			return result;
		}

		public override Control Designer
		{
			get
			{
				if (designer == null)
				{
					// Returns null without caching while the matrix has no site, so a later call
					// can still find the designer.
					if (matrix == null || matrix.Site == null) return null;
					IDesignerHost host = matrix.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (host == null) return null;
					designer = host.GetDesigner(matrix) as MatrixDesigner;
					if (designer == null) return null;
				}
				return designer;
			}
		}

		[ShadowProperty(ResourceKey.PropertyRowHeight, ResourceKey.PropertyRowHeightDescription)]
		[Category("Layout")]
		public Length Height
		{
			get
			{
				if (row != null)
					return row.Height;
				if (columnGrouping != null)
					return columnGrouping.Height;
				// With neither a row nor a grouping, the height is the sum of all matrix row
				// heights; rows of 0.25in and 0.5in give 0.75in.
				return matrix.MatrixRows.Cast<PageReportModel.MatrixRow>().Aggregate(new Length("0in"), (current, dataRow) => current + dataRow.Height);
			}
			set
			{
				IGridUIAdapter adapter = Designer as IGridUIAdapter;
				// A negative global index means there is no grid row to resize, so the new value
				// is dropped.
				if (adapter == null || globalIndex < 0) return;
				designer.StartMatrixTransaction();
				try
				{
					// Passes the difference from the current height, so going from 0.25in to 0.4in
					// grows the row by 0.15in, limited below by GetMinHeight.
					adapter.IncreaseRowsHeight(new[] { globalIndex }, value - Height, GetMinHeight());
					GridUI.AdjustGridSizeForRows(designer);
					designer.SetShadowProperty("ComponentSize",
						new DesignSize(designer.ComponentWidth, adapter.GridUI.OriginalHeight));
				}
				finally
				{
					// The finally closes the transaction started above even if resizing throws.
					designer.EndTransaction();
				}
			}
		}

		public override ReportItem Parent
		{
			get { return matrix; }
		}

		public override string GetComponentName()
		{
			// Names are one-based, so global index 0 yields "MatrixRow1".
			return "MatrixRow" + (globalIndex + 1);
		}

		public override string GetClassName()
		{
			return string.Empty;
		}

		public PageReportModel.MatrixRow Row
		{
			get { return row; }
		}

		public ColumnGrouping Grouping
		{
			get { return columnGrouping; }
		}

		/// <summary>
		/// Each overload clears the backing object it does not use, so Height and SetHeight see at
		/// most one source.
		/// </summary>
		public void Initialize(PageReportModel.Matrix matrix, PageReportModel.MatrixRow row, int globalIndex)
		{
			this.matrix = matrix;
			columnGrouping = null;
			this.row = row;
			this.globalIndex = globalIndex;
			ActionLists.Add(new ColumnsRowsActionList(this));
			Initialize();
		}

		public void Initialize(PageReportModel.Matrix matrix, ColumnGrouping columnGrouping, int globalIndex)
		{
			this.matrix = matrix;
			row = null;
			this.columnGrouping = columnGrouping;
			this.globalIndex = globalIndex;
			ActionLists.Add(new ColumnsRowsActionList(this));
			Initialize();
		}

		public void Initialize(PageReportModel.Matrix matrix, int globalIndex)
		{
			this.matrix = matrix;
			this.globalIndex = globalIndex;
			columnGrouping = null;
			row = null;
			ActionLists.Add(new ColumnsRowsActionList(this));
			Initialize();
		}

		public void SetHeight(Length value)
		{
			if (row != null)
			{
				row.Height = value;
				return;
			}

			if (columnGrouping != null)
			{
				columnGrouping.Height = value;
				return;
			}
			// Without a row or a grouping there is no model height to write, so the call only logs
			// a warning.
			System.Diagnostics.Trace.TraceWarning("Ignoring attempt to set subtotal row height");
		}
	}
}
