using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	/// <summary>
	/// Layout of the selected row group (the grouping part of the table groups' layout page): its
	/// page breaks and new section. With no group selected the editors are bound to an empty
	/// grouping and disabled.
	/// </summary>
	internal sealed class MatrixGroupsLayoutPage : MatrixPageBase
	{
		private readonly MatrixGroupsPageBase _owner;
		private ChildPanelHeadingLabel _headingLabel;
		private PageBreakAtEditor _pageBreakAtEditor;
		private TypedValueEditor _typedValueNewSection;

		public MatrixGroupsLayoutPage(MatrixDesigner matrixDesigner, MatrixGroupsPageBase owner)
			: base(matrixDesigner, "Layout_Panel")
		{
			_owner = owner;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_pageBreakAtEditor = new PageBreakAtEditor(ServiceProvider, new GroupingWrapper());
			_typedValueNewSection = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.NewSection, new GroupingWrapper(), "NewSection");

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				_headingLabel.TabIndex = 0;
				_headingLabel.Text = MatrixSmartPanel.MatrixRowGroupsLayoutPageTitle;
				Controls.Add(_headingLabel);
				Controls.Add(_pageBreakAtEditor);
				Controls.Add(_typedValueNewSection);
				_owner.SelectedGroupingChanged += OnSelectedGroupingChanged;
			}
		}

		private void OnSelectedGroupingChanged(object sender, EventArgs e)
		{
			var hasGrouping = _owner.HasActiveGrouping();
			var grouping = hasGrouping ? _owner.GetGroupingWrapper() : new GroupingWrapper();
			_pageBreakAtEditor.ResetComponent(grouping);
			_typedValueNewSection.ComponentProperty = ComponentProperty.Create(grouping, "NewSection");
			_pageBreakAtEditor.Enabled = hasGrouping;
			_typedValueNewSection.Enabled = hasGrouping;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_owner.SelectedGroupingChanged -= OnSelectedGroupingChanged;
			base.Dispose(disposing);
		}

		public override Guid UserContext => SmartPanelHelpConstants.MatrixSPRowGroupsContext;
	}
}
