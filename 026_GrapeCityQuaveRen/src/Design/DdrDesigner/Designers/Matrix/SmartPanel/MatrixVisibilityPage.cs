/*
 * Fills a matrix smart panel page with a visibility editor bound to the matrix's Visibility
 * setting and reports the matrix visibility help context.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	internal sealed class MatrixVisibilityPage : MatrixPageBase
	{
		private VisibilityEditor _visibilityEditor;

		public MatrixVisibilityPage(MatrixDesigner matrixDesigner)
			: base(matrixDesigner, "Visibility_Panel")
		{
			InitializeComponent();
		}

		/// <summary>
		/// Existing controls are cleared before the editor is added, and the stack layout manager
		/// goes into ComponentsToDispose so it is disposed along with the page.
		/// </summary>
		private void InitializeComponent()
		{
			_visibilityEditor =
				new VisibilityEditor(
					ServiceProvider,
					new VisibilityWrapper(Matrix.Visibility, Matrix));

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				_visibilityEditor.Dock = System.Windows.Forms.DockStyle.Fill;
				Controls.Add(_visibilityEditor);
				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}

		public override System.Guid UserContext
		{
			get { return SmartPanelHelpConstants.MatrixSPVisibilityContext; }
		}
	}
}
