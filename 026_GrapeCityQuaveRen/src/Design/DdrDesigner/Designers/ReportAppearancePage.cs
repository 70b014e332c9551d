/*
 * Builds the Appearance page of the report properties smart panel. It adds the columns editor
 * (non-FPL reports only) and the page layout editor only when the report is not shown inside
 * master-report content. The background and style sheet editors are always added.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class ReportAppearancePage : ReportPageBase
	{
		private ColumnsEditor _columnsEditor;
		private PageLayoutEditor _pageLayoutEditor;
		private DesignBackgroundEditor _designBackgroundEditor;
		private StyleSheetEditor _styleSheetEditor;

		public ReportAppearancePage(ReportDesigner reportDesigner)
			: base(reportDesigner)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();

				//Design report like section report in MR;
				if(!Utils.IsInMasterReport(MasterContentService))
				{
					//FPL doesn't support columns
					if (!Utils.IsFplReport(ReportDesigner.Report))
					{
						_columnsEditor = new ColumnsEditor(ReportDesigner);
						Controls.Add(_columnsEditor);
					}
					_pageLayoutEditor = new PageLayoutEditor(ReportDesigner);
					Controls.Add(_pageLayoutEditor);
				}

				_designBackgroundEditor = new DesignBackgroundEditor(ReportDesigner);
				Controls.Add(_designBackgroundEditor);

				_styleSheetEditor = new StyleSheetEditor(ReportDesigner);
				Controls.Add(_styleSheetEditor);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _columnsEditor != null)
			{
				_columnsEditor.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Help context used when this page is active.
		/// </summary>
		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ReportPropertiesSPAppearanceContext;
			}
		}
	}
}
