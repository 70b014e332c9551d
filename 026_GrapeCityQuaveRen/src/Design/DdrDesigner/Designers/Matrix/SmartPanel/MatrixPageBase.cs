/*
 * Base class for matrix smart-panel pages. It takes the matrix from the designer once at
 * construction and wraps it in a PropertyItemProvider, which subclasses use to run designer
 * commands. By default it also attaches a vertical StackLayoutManager to the page.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	class MatrixPageBase : DesignerActionPage
	{
		MatrixDesigner _matrixDesigner;
		GrapeCity.QuaveRen.PageReportModel.Matrix _matrix;
		PropertyItemProvider _properties;

		/// <summary>
		/// This overload always turns the stack layout manager on.
		/// </summary>
		protected MatrixPageBase(MatrixDesigner matrixDesigner, string panelName)
			: this(matrixDesigner, true, panelName)
		{
		}

		protected MatrixPageBase(MatrixDesigner matrixDesigner, bool useStackLayoutManager, string panelName)
			: base(matrixDesigner.Component.Site, panelName)
		{
			_matrixDesigner = matrixDesigner;
			// Captured once; the Matrix property returns this reference and does not read
			// ReportItem again.
			_matrix = matrixDesigner.ReportItem;
			_properties = PropertyItemProvider.Create(_matrix);
			if (useStackLayoutManager)
			{
				StackLayoutManager stackLayoutManager = new StackLayoutManager(this, ServiceProvider);
				stackLayoutManager.Direction = StackLayoutDirection.Vertical;
				ComponentsToDispose.Add(stackLayoutManager);
			}
		}

		public GrapeCity.QuaveRen.PageReportModel.Matrix Matrix
		{
			get
			{
				return _matrix;
			}
		}

		protected MatrixDesigner MatrixDesigner
		{
			get
			{
				return this._matrixDesigner;
			}
		}

		protected PropertyItemProvider Properties
		{
			get
			{
				return _properties;
			}
		}
	}
}
