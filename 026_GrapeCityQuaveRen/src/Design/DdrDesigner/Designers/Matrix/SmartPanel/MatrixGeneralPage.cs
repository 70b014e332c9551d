using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	/// <summary>
	/// Matrix-wide settings (as the table's general page): name, tooltip and data set, new section,
	/// page breaks outside fixed page layout, the columns' direction and the groups before the row
	/// headers. The editors bind to the matrix, so edits apply at once.
	/// </summary>
	internal sealed class MatrixGeneralPage : MatrixPageBase
	{
		public MatrixGeneralPage(MatrixDesigner matrixDesigner) : base(matrixDesigner, "General_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				Controls.Add(new ReportItemNameTooltipDataSetNameEditor(ServiceProvider, Matrix));
				Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.NewSectionGeneralTab, Matrix, "NewSection"));
				if (!Utils.IsFplReport(Matrix))
				{
					Controls.Add(new PageBreaksEditor(ServiceProvider, Matrix,
						MatrixSmartPanel.InsertPageBreakBeforeMatrix,
						MatrixSmartPanel.InsertPageBreakAfterMatrix,
						MatrixSmartPanel.FitMatrixOnSinglePage));
				}
				Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, MatrixSmartPanel.MatrixColumnsExpand, Matrix, "LayoutDirection"));
				Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, MatrixSmartPanel.GroupsBeforeRowHeaders, Matrix, "GroupsBeforeRowHeaders"));
			}
		}

		public override Guid UserContext => SmartPanelHelpConstants.MatrixSPGeneralContext;
	}
}
