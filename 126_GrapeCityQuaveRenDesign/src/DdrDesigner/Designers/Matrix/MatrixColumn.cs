/*
 * Models one column of a matrix in the report designer grid, backed by a model MatrixColumn, a
 * RowGrouping, or neither. An Initialize overload fixes the backing object and the global column
 * index, and the Designer property finds the MatrixDesigner through the matrix's site. Width reads
 * from the backing object, or with neither it sums all matrix column widths. Setting Width resizes
 * the column through the layout controller inside a matrix transaction. Cells whose FirstColumn
 * equals the global index supply the column's report items and its minimum width.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix
{
	internal sealed class MatrixColumn : GridRowColumn
	{
		#region Private Fields

		private MatrixDesigner designer;
		private int globalIndex;
		private GrapeCity.QuaveRen.PageReportModel.Matrix matrix;
		private GrapeCity.QuaveRen.PageReportModel.MatrixColumn column;
		private GrapeCity.QuaveRen.PageReportModel.RowGrouping rowGrouping;

		#endregion

		#region Public Methods

		public override ReportItemCollection GetReportItems()
		{
			var ret = new ReportItemCollection();
			// Returns an empty collection when the designer cannot be found or is not an
			// ExcludedComponentDesigner.
			if (!(Designer is ExcludedComponentDesigner collection))
				return ret;
			foreach (MatrixCell2 cell in collection.Cells)
			{
				// Skips cells that start in another column, and cells with no designer or report
				// item.
				if (cell.FirstColumn != globalIndex || cell.Designer == null || cell.Designer.ReportItem == null)
					continue;
				ret.Add(cell.Designer.ReportItem);
			}
			return ret;
		}

		public Length GetMinWidth()
		{
			if (!(Designer is ExcludedComponentDesigner collection))
				return Length.Zero;
			// Starts from the culture's minimum grid cell width and raises it to the widest
			// MinimalSize among this column's cells: a minimum of 10 with cells of 15 and 30 gives
			// 30.
			var ret = ((MatrixDesigner)Designer).DesignerCultureService.GridUIMinCellSize.Width;
			foreach (MatrixCell2 cell in collection.Cells)
				if (cell.FirstColumn == globalIndex && cell.Designer != null)
				{
					var minWidth = cell.Designer.MinimalSize.Width;
					if (minWidth > ret)
						ret = minWidth;
				}
			return ret;
		}
		#endregion

		#region Public Properties

		public override Control Designer
		{
			get
			{
				// Caches the designer once found; a null result is not cached, so a later call
				// tries the lookup again.
				if (designer != null)
					return designer;
				GrapeCity.QuaveRen.PageReportModel.Matrix matrix = this.matrix;
				if (matrix == null || matrix.Site == null)
					return null;
				IDesignerHost designerHost = matrix.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (designerHost == null)
					return null;
				designer = designerHost.GetDesigner((IComponent)matrix) as MatrixDesigner;
				if (designer == null)
					return null;
				return designer;
			}
		}

		[ShadowProperty("PropertyColumnWidth", "PropertyColumnWidthDescription")]
		[Category("Layout")]
		public Length Width
		{
			get
			{
				if (column != null)
					return column.Width;
				if (rowGrouping != null)
					return rowGrouping.Width;
				//Calculates sum width of columns
				return matrix.MatrixColumns.Cast<GrapeCity.QuaveRen.PageReportModel.MatrixColumn>().Aggregate(Length.Zero, (current, dataColumn) => current + dataColumn.Width);
			}
			set
			{
				// Does nothing when no layout controller is available or the index is negative.
				if (!(this.Designer is ExcludedComponentDesigner gridUILayoutController) || globalIndex < 0)
					return;
				designer.StartMatrixTransaction();
				try
				{
					// Passes the change from the current width, not the new width, so setting 3 on
					// a column of width 2 grows it by 1. The grid size and ComponentSize are then
					// updated in the same transaction, which the finally block always ends.
					gridUILayoutController.IncreaseColumnsWidth(new int[] { globalIndex }, value - Width, GetMinWidth());
					GridControl.AdjustGridSizeForColumns(designer);
					designer.SetShadowProperty("ComponentSize", new DesignSize(gridUILayoutController.GridUI.OriginalWidth, designer.ComponentHeight));
				}
				finally
				{
					designer.EndTransaction();
				}
			}
		}

		public override ReportItem Parent => matrix;

		#endregion

		public override string GetComponentName()
		{
			// Names are one-based, so globalIndex 0 gives "MatrixColumn1".
			return "MatrixColumn" + (this.globalIndex + 1);
		}

		public override string GetClassName()
		{
			return string.Empty;
		}

		public GrapeCity.QuaveRen.PageReportModel.MatrixColumn Column
		{
			get { return this.column; }
		}

		public GrapeCity.QuaveRen.PageReportModel.RowGrouping Grouping
		{
			get { return this.rowGrouping; }
		}

		/// <summary>
		/// Each overload clears the backing fields it does not set, so at most one of column and
		/// rowGrouping is non-null. Each call also adds another action list.
		/// </summary>
		public void Initialize(GrapeCity.QuaveRen.PageReportModel.Matrix matrix, GrapeCity.QuaveRen.PageReportModel.MatrixColumn column, int globalIndex)
		{
			this.matrix = matrix;
			this.rowGrouping = null;
			this.column = column;
			this.globalIndex = globalIndex;
			ActionLists.Add(new GridRowColumnModel(this));
			Initialize();
		}

		public void Initialize(GrapeCity.QuaveRen.PageReportModel.Matrix matrix, RowGrouping rowGrouping, int globalIndex)
		{
			this.matrix = matrix;
			this.column = null;
			this.rowGrouping = rowGrouping;
			this.globalIndex = globalIndex;
			ActionLists.Add(new GridRowColumnModel(this));
			Initialize();
		}

		public void Initialize(GrapeCity.QuaveRen.PageReportModel.Matrix matrix, int globalIndex)
		{
			this.matrix = matrix;
			this.column = null;
			this.rowGrouping = null;
			this.globalIndex = globalIndex;
			ActionLists.Add(new GridRowColumnModel(this));
			Initialize();
		}

		public void SetWidth(Length value)
		{
			// Writes the model width directly, with no transaction or layout update. With neither
			// backing object it does nothing.
			if (this.column != null)
				this.column.Width = value;
			else if (this.rowGrouping != null)
				rowGrouping.Width = value;
		}
	}
}
