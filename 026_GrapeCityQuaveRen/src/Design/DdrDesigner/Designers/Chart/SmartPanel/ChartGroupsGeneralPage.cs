/*
 * General page for the selected chart grouping: a heading plus a GeneralGroupsEditor. When the
 * owner raises SelectedGroupingChanged, UpdateUI reloads the editor from a wrapper of the selected
 * grouping and remembers its name. Name edits are checked for uniqueness, reported through the
 * owner's message provider and written with SetGroupingName, while other edits go through
 * UpdateGrouping. A suppress flag stops the reload from being taken as user edits.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartGroupsGeneralPage: ChartPageBase
	{
		private ChildPanelHeadingLabel _headingLabel;
		private GeneralGroupsEditor _generalGroupsEditor;
		private bool _suppressEvents;
		/// <summary>
		/// The last name seen, used to skip events that leave the name unchanged; UpdateUI resets
		/// it on each reload.
		/// </summary>
		private string _currentName;
		private GroupingWrapper _groupingWrapper;
		private ChartGroupingPageBase _listOwner;

		public ChartGroupsGeneralPage(ChartDesigner chartDesigner, ChartGroupingPageBase listOwner) : base(chartDesigner, "General_Panel")
		{
			_listOwner = listOwner;
			InitializeComponent();
		}

		#region ComponentDesigner generated code

		private void InitializeComponent()
		{
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_generalGroupsEditor = new GeneralGroupsEditor(ServiceProvider, CommonSmartPanel.Label);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				// 
				// _headingLabel
				// 
				_headingLabel.TabIndex = 0;
				_headingLabel.Text = CommonSmartPanel.General;
				// 
				// _generalGroupsEditor
				// 
				_generalGroupsEditor.GroupingNameChanged += OnGroupingNameChanged;
				_generalGroupsEditor.GroupingChanged += OnGroupingChanged;
				// 
				// controls
				// 
				Controls.Add(_headingLabel);
				Controls.Add(_generalGroupsEditor);
				_listOwner.SelectedGroupingChanged += OnSelectedGroupingChanged;
			}
		}

		#endregion

		/// <summary>
		/// ctrl.Value is read before the suppress check, so it must be non-null. A duplicate name
		/// is still stored: the message becomes an error, but SetGroupingName runs anyway. A
		/// MessageKind.None message is sent for a unique name.
		/// </summary>
		private void OnGroupingNameChanged(object sender, EventArgs e)
		{
			var ctrl = (TypedValueEditor)sender;
			var newName = ctrl.Value.ToString();
			if (_suppressEvents || _currentName == newName)
				return;
			_currentName = newName;
			var message = new UserMessage(MessageKind.None, string.Empty, ctrl, true);
			if (!_listOwner.IsUniqueName(_currentName))
			{
				message = new UserMessage(MessageKind.Error, CommonSmartPanel.InvalidTableGroupName, ctrl, true);
			}
			_listOwner.UserMessageProvider.SetMessage(message);
			_listOwner.SetGroupingName(_currentName);
		}

		/// <summary>
		/// Skips edits raised during UpdateUI and any edit made before a wrapper was loaded.
		/// </summary>
		private void OnGroupingChanged(object sender, EventArgs e)
		{
			if (_suppressEvents)
				return;
			if (_groupingWrapper == null)
				return;
			_listOwner.UpdateGrouping((PageReportModel.Grouping)_groupingWrapper);
		}

		private void OnSelectedGroupingChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Focus moves to the editor only when a grouping was loaded. With no grouping, the early
		/// return skips Focus, and the finally block still clears _suppressEvents.
		/// </summary>
		private void UpdateUI()
		{
			_suppressEvents = true;
			try
			{
				bool hasGrouping = _listOwner.HasActiveGrouping();
				if (hasGrouping)
				{
					_groupingWrapper = _listOwner.GetGroupingWrapper();
					_generalGroupsEditor.ResetGrouping(_groupingWrapper);
					_currentName = _groupingWrapper.Name;
				}
				else
				{
					_generalGroupsEditor.ResetGrouping(new GroupingWrapper());
					_currentName = string.Empty;
				}
				_generalGroupsEditor.Enabled = hasGrouping;
				if (!hasGrouping)
					return;
			}
			finally
			{
				_suppressEvents = false;
			}
			_generalGroupsEditor.Focus();
		}

		/// <summary>
		/// Nulling the field after Dispose means a second Dispose call skips the editor.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _generalGroupsEditor != null)
			{
				_generalGroupsEditor.Dispose();
				_generalGroupsEditor = null;
			}
			base.Dispose(disposing);
		}

		public override Guid UserContext => _listOwner is ChartCategoryGroupingListPage 
			? SmartPanelHelpConstants.ChartDataCategoryGroupsSPGeneralContext
			: SmartPanelHelpConstants.ChartDataSeriesGroupsSPGeneralContext;
	}
}
