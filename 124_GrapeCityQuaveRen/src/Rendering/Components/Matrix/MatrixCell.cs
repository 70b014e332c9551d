/*
 * Represents one body cell of a matrix for rendering. It holds the owning matrix, the cell's
 * definition from the report model and the data scope where the cell's row and column meet, plus a
 * width and height supplied by the caller. Data-element naming and output are read from the matrix
 * definition. The cell's report items are built on demand from the definition's items through the
 * matrix rendering context.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Data;
using MatrixCellDef = GrapeCity.QuaveRen.PageReportModel.MatrixCell;

namespace GrapeCity.QuaveRen.Rendering.Components.Matrix
{
	internal sealed class MatrixCell :
		RenderComponent,
		IMatrixCell
	{
		private readonly Matrix _matrix;
		private readonly MatrixCellDef _rdlCell;
		private readonly IDataScopeInternal _dataCell;

		#region API

		public MatrixCell(Matrix matrix, MatrixCellDef cellDef, IDataScopeInternal dataCell, Length width, Length height)
		{
			_matrix = matrix;
			_rdlCell = cellDef;
			_dataCell = dataCell;
			this.Width = width;
			this.Height = height;
		}
		#endregion

		#region IMatrixCell members

		/// <inheritdoc />
		public string CellLabel { get { return string.Empty; } }

		/// <inheritdoc />
		public string DataElementName { get { return _matrix.MatrixDefinition.CellDataElementName; } }

		/// <inheritdoc />
		public DataElementOutput DataElementOutput { get { return RenderTools.ConvertRdlDataElementOutput(_matrix.MatrixDefinition.CellDataElementOutput, _matrix.MatrixDefinition); } }

		/// <inheritdoc />
		public IReportItem ReportItem
		{
			get
			{
				// Only the first item is exposed, and it is null when the cell has no items. Each
				// read goes through ReportItems again.
				return ReportItems.FirstOrDefault();
			}
		}

		public override IEnumerable<IRenderComponent> RenderComponents
		{
			get
			{
				return ReportItems.Cast<IRenderComponent>();
			}
		}

		/// <inheritdoc />
		public IEnumerable<IReportItem> ReportItems
		{
			get
			{
				// Nothing is cached here. Every access calls CreateReportItems again with this
				// cell's definition items and data scope.
				return _matrix.RenderingContext.CreateReportItems(_rdlCell.ReportItems, _dataCell);
			}
		}

		/// <inheritdoc />
		public Length Width { get; private set; }

		/// <inheritdoc />
		public Length Height { get; private set; }

		#endregion
	}
}
