using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	/// <summary>
	/// Data output of the group selected in the owning groups list (as the chart's groups data
	/// output page); with no group selected the editor is bound to an empty grouping and disabled.
	/// </summary>
	internal sealed class MatrixGroupsDataOutputPage : MatrixPageBase
	{
		private readonly MatrixGroupsPageBase _owner;
		private ChildPanelHeadingLabel _headingLabel;
		private GroupingDataOutputEditor _dataOutputEditor;

		public MatrixGroupsDataOutputPage(MatrixDesigner matrixDesigner, MatrixGroupsPageBase owner)
			: base(matrixDesigner, "DataOutput_Panel")
		{
			_owner = owner;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_dataOutputEditor = new GroupingDataOutputEditor(ServiceProvider, new PageReportModel.Grouping());

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				_headingLabel.TabIndex = 0;
				_headingLabel.Text = _owner.IsColumnGrouping
					? MatrixSmartPanel.MatrixColumnGroupsDataOutputPageTitle
					: MatrixSmartPanel.MatrixRowGroupsDataOutputPageTitle;
				Controls.Add(_headingLabel);
				Controls.Add(_dataOutputEditor);
				_owner.SelectedGroupingChanged += OnSelectedGroupingChanged;
			}
		}

		private void OnSelectedGroupingChanged(object sender, EventArgs e)
		{
			var hasGrouping = _owner.HasActiveGrouping();
			_dataOutputEditor.RebindComponent(hasGrouping ? _owner.GetGroupingWrapper() : new GroupingWrapper());
			_dataOutputEditor.Enabled = hasGrouping;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_owner.SelectedGroupingChanged -= OnSelectedGroupingChanged;
			base.Dispose(disposing);
		}

		public override Guid UserContext => _owner.IsColumnGrouping
			? SmartPanelHelpConstants.MatrixColumnGroupsSPDataOutputContext
			: SmartPanelHelpConstants.MatrixRowGroupsSPDataOutputContext;
	}
}
