using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	/// <summary>
	/// Name, label and group expressions of the group selected in the owning groups list (as the
	/// chart's groups general page); a name another group has is reported and still written.
	/// </summary>
	internal sealed class MatrixGroupsGeneralPage : MatrixPageBase
	{
		private readonly MatrixGroupsPageBase _owner;
		private ChildPanelHeadingLabel _headingLabel;
		private GeneralGroupsEditor _generalGroupsEditor;
		private bool _suppressEvents;
		private string _currentName;

		public MatrixGroupsGeneralPage(MatrixDesigner matrixDesigner, MatrixGroupsPageBase owner)
			: base(matrixDesigner, "General_Panel")
		{
			_owner = owner;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_generalGroupsEditor = new GeneralGroupsEditor(ServiceProvider, CommonSmartPanel.Label);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				_headingLabel.TabIndex = 0;
				_headingLabel.Text = CommonSmartPanel.General;
				_generalGroupsEditor.GroupingNameChanged += OnGroupingNameChanged;
				Controls.Add(_headingLabel);
				Controls.Add(_generalGroupsEditor);
				_owner.SelectedGroupingChanged += OnSelectedGroupingChanged;
			}
		}

		private void OnGroupingNameChanged(object sender, EventArgs e)
		{
			var ctrl = (TypedValueEditor)sender;
			var newName = ctrl.Value.ToString();
			if (_suppressEvents || _currentName == newName)
				return;
			_currentName = newName;
			var message = new UserMessage(MessageKind.None, string.Empty, ctrl, true);
			if (!_owner.IsUniqueName(_currentName))
				message = new UserMessage(MessageKind.Error, CommonSmartPanel.InvalidTableGroupName, ctrl, true);
			_owner.UserMessageProvider?.SetMessage(message);
			_owner.SetGroupingName(_currentName);
			_owner.UpdateGroupingName();
		}

		private void OnSelectedGroupingChanged(object sender, EventArgs e)
		{
			_suppressEvents = true;
			bool hasGrouping;
			try
			{
				hasGrouping = _owner.HasActiveGrouping();
				var grouping = hasGrouping ? _owner.GetGroupingWrapper() : new GroupingWrapper();
				_generalGroupsEditor.ResetGrouping(grouping);
				_currentName = hasGrouping ? grouping.Name : string.Empty;
				_generalGroupsEditor.Enabled = hasGrouping;
			}
			finally
			{
				_suppressEvents = false;
			}
			if (hasGrouping)
				_generalGroupsEditor.Focus();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_owner.SelectedGroupingChanged -= OnSelectedGroupingChanged;
				_generalGroupsEditor?.Dispose();
				_generalGroupsEditor = null;
			}
			base.Dispose(disposing);
		}

		public override Guid UserContext => _owner.IsColumnGrouping
			? SmartPanelHelpConstants.MatrixColumnGroupsSPGeneralContext
			: SmartPanelHelpConstants.MatrixRowGroupsSPGeneralContext;
	}
}
