/*
 * Presents one matrix body cell as a render component with a fixed size, which is set when the
 * adapter is built. Its report items come from the matrix's rendering context, bound to the cell's
 * data scope. Each read of ReportItems, ReportItem or RenderComponents calls CreateReportItems
 * again. The cell's data element name and output come from the owning matrix definition, so they
 * are the same for every cell of that matrix.
 */
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System.Collections.Generic;
	using PageReportModel;
	using QuaveRen.Rendering;
	using QuaveRen.Rendering.Components.Matrix;
	using Extensibility.Rendering.Components;
	using Extensibility.Rendering.Components.Matrix;

	internal sealed class MatrixCellAdapter : RenderComponentBase, IMatrixCell
	{
		private readonly QuaveRen.Rendering.Components.Matrix.Matrix _matrix;
		private readonly PageReportModel.MatrixCell _cellDef;
		private readonly IDataScopeInternal _dataCell;

		public MatrixCellAdapter(QuaveRen.Rendering.Components.Matrix.Matrix matrix, PageReportModel.MatrixCell cellDef, IDataScopeInternal dataCell, Length width,
				   Length height)
		{
			_matrix = matrix;
			_cellDef = cellDef;
			_dataCell = dataCell;
			Width = width;
			Height = height;
		}

		/// <summary>
		/// The cell never has a label; it is always the empty string.
		/// </summary>
		public string CellLabel => string.Empty;

		public string DataElementName => _matrix.MatrixDefinition.CellDataElementName;

		/// <summary>
		/// This is null when the cell definition has no report items. When there are several, only
		/// the first is returned.
		/// </summary>
		public IReportItem ReportItem => ReportItems.FirstOrDefault();

		public override IEnumerable<IRenderComponent> RenderComponents => ReportItems.Cast<IRenderComponent>();

		public IEnumerable<IReportItem> ReportItems => _matrix.RenderingContext.CreateReportItems(_cellDef.ReportItems, _dataCell);

		private Length _width;
		public Length Width
		{
			get => _width;
			private set => _width = value;
		}

		private Length _height;
		public Length Height
		{
			get => _height;
			private set => _height = value;
		}

		/// <summary>
		/// The output setting is read from the matrix-level CellDataElementOutput, not from this
		/// cell. The matrix definition is passed along with it to the converter.
		/// </summary>
		public Extensibility.Rendering.Components.DataElementOutput DataElementOutput =>
			QuaveRen.Rendering.Components.RenderTools.ConvertRdlDataElementOutput(_matrix.MatrixDefinition.CellDataElementOutput,
				_matrix.MatrixDefinition);
	}
}
