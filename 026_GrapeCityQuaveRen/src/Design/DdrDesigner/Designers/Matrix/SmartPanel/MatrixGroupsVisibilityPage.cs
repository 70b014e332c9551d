/*
 * Shows a visibility editor for the group selected in the owning groups page. The editor starts on
 * a fresh Visibility wrapped with the matrix. On each SelectedGroupingChanged it resets onto the
 * active group's Visibility, or disables itself when the owner reports no active grouping.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	sealed internal class MatrixGroupsVisibilityPage : MatrixPageBase
	{
		private ChildPanelHeadingLabel _headingLabel = null;
		private VisibilityEditor _visibilityEditor = null;
		private MatrixGroupsPageBase _owner;

		public MatrixGroupsVisibilityPage(MatrixDesigner matrixDesigner, MatrixGroupsPageBase owner)
			: base(matrixDesigner, "Visibility_Panel")
		{
			_owner = owner;
			this.InitializeComponent();
		}


		private void InitializeComponent()
		{
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_visibilityEditor = new VisibilityEditor(ServiceProvider, new VisibilityWrapper(new GrapeCity.QuaveRen.PageReportModel.Visibility(), Matrix));

			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();
				_headingLabel.Dock = DockStyle.Top;
				_headingLabel.TabIndex = 0;
				_headingLabel.Text = CommonSmartPanel.Visibility;

				this.Controls.Add(_headingLabel);
				this.Controls.Add(_visibilityEditor);
				

				_owner.SelectedGroupingChanged += new EventHandler(this.OnSelectedGroupingChanged);
			}
		}

		void OnSelectedGroupingChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		void UpdateUI()
		{
			bool hasActiveGrouping = _owner.HasActiveGrouping();
			if (hasActiveGrouping)
			{
				// GetDynamicColumnsRows is only consulted after HasActiveGrouping returned true.
				_visibilityEditor.ResetComponent(new VisibilityWrapper(_owner.GetDynamicColumnsRows().Visibility, Matrix));
			}
			_visibilityEditor.Enabled = hasActiveGrouping;
		}


		public override Guid UserContext
		{
			get
			{
				// Any owner that is not a column groups list, such as the row list, uses the row
				// help context.
				if (this._owner is MatrixColumnGroupsListPage)
					return SmartPanelHelpConstants.MatrixColumnGroupsSPVisibilityContext;
				return SmartPanelHelpConstants.MatrixRowGroupsSPVisibilityContext;
			}
		}
	}
}
