/*
 * Data output page for the selected chart grouping: a heading plus a GroupingDataOutputEditor. The
 * editor is rebound to a wrapper of the owner's current grouping each time the owner raises
 * SelectedGroupingChanged. Edits made in the editor are pushed back through the owner's
 * UpdateGrouping, and a suppress flag keeps the rebind itself from echoing back as an edit.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartGroupsDataOutputPage: ChartPageBase
	{
		private ChildPanelHeadingLabel _headingLabel;
		private GroupingDataOutputEditor _dataOutputEditor;
		private GroupingWrapper _groupingWrapper;
		private bool _suppressEvents;

		private ChartGroupingPageBase _listOwner;

		public ChartGroupsDataOutputPage(ChartDesigner chartDesigner, ChartGroupingPageBase listOwner)
			: base(chartDesigner, "DataOutput_Panel")
		{
			_listOwner = listOwner;
			InitializeComponent();
		}

		#region ComponentDesigner generated code

		/// <summary>
		/// The editor starts bound to a new, empty Grouping; real data arrives only with the first
		/// SelectedGroupingChanged.
		/// </summary>
		private void InitializeComponent()
		{
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_dataOutputEditor = new GroupingDataOutputEditor(ServiceProvider, new Grouping());

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_headingLabel.TabIndex = 0;
				_headingLabel.Text = ChartDataSmartPanel.DataOutput;

				_dataOutputEditor.GroupingChanged += OnGroupingChanged;

				// controls
				Controls.Add(_headingLabel);
				Controls.Add(_dataOutputEditor);

				_listOwner.SelectedGroupingChanged += OnSelectedGroupingChanged;
			}
		}

		#endregion

		/// <summary>
		/// Ignores changes raised while UpdateUI rebinds and before any wrapper was loaded; the
		/// wrapper is cast to the model Grouping for the owner.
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
		/// The finally block clears _suppressEvents even if rebinding throws. With no grouping, the
		/// editor gets an empty wrapper and is disabled, while _groupingWrapper keeps its last
		/// value.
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
					_dataOutputEditor.RebindComponent(_groupingWrapper);
				}
				else
					_dataOutputEditor.RebindComponent(new GroupingWrapper());
				_dataOutputEditor.Enabled = hasGrouping;
			}
			finally
			{
				_suppressEvents = false;
			}
		}

		/// <summary>
		/// The help context depends on whether the owner is the category or the series list.
		/// </summary>
		public override Guid UserContext => _listOwner is ChartCategoryGroupingListPage
			? SmartPanelHelpConstants.ChartDataCategoryGroupsSPDataOutputContext
			: SmartPanelHelpConstants.ChartDataSeriesGroupsSPDataOutputContext;
	}
}
