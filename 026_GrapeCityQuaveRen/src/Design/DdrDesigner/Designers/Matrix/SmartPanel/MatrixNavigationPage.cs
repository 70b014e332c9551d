/*
 * Fills the page with a single editor, docked to fill it, for the matrix's document map label and
 * bookmark id.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	sealed internal class MatrixNavigationPage : MatrixPageBase
	{
		DocumentMapLabelAndBookmarkId _navigationEditor = null;

		public MatrixNavigationPage(MatrixDesigner matrixDesigner)
			: base(matrixDesigner, "Navigation_Panel")
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			_navigationEditor = new DocumentMapLabelAndBookmarkId(ServiceProvider, Matrix);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				_navigationEditor.Dock = System.Windows.Forms.DockStyle.Fill;
				Controls.Add(_navigationEditor);
				this.ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.MatrixSPNavigationContext;
			}
		}
	}
}
