/*
 * Sorting page for the selected chart grouping. Each SelectedGroupingChanged replaces the whole
 * ChartSortingEditor with a new one. Its SortingPropertyProvider holds the grouping's
 * SortByCollection and has the owner's SynchronizeSorting as callback. With no grouping, the
 * editor gets an empty collection and is disabled.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartGroupsSortingPage: ChartPageBase
	{
		private ChildPanelHeadingLabel _headingLabel;
		private ChartSortingEditor _sortingEditor;
		private SortByCollection _sorting;
		private readonly ChartGroupingPageBase _listOwner;

		public ChartGroupsSortingPage(ChartDesigner chartDesigner, ChartGroupingPageBase listOwner)
			: base(chartDesigner, "Sorting_Panel")
		{
			_listOwner = listOwner;
			InitializeComponent();
		}

		#region ComponentDesigner generated code

		private void InitializeComponent()
		{
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_sortingEditor = new ChartSortingEditor(ServiceProvider, new SortingPropertyProvider(_listOwner.SynchronizeSorting){
				Owner = Chart, Sorting = new SortByCollection()
			});

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				_headingLabel.Dock = System.Windows.Forms.DockStyle.Top;
				_headingLabel.TabIndex = 0;
				_headingLabel.Text = CommonSmartPanel.Sorting;

				// control
				Controls.Add(_sortingEditor);
				Controls.Add(_headingLabel);
				_listOwner.SelectedGroupingChanged += OnSelectedGroupingChanged;
			}
		}
		#endregion

		private void OnSelectedGroupingChanged(object sender, EventArgs e)
		{
			UpdateUi();
		}

		/// <summary>
		/// Controls are cleared and re-added with the editor first and the heading last, matching
		/// InitializeComponent. The heading is docked Top, and WinForms docks the last-added
		/// control first, so this order gives the heading the top edge.
		/// </summary>
		private void UpdateUi()
		{
			bool hasGrouping = _listOwner.HasActiveGrouping();
			if (hasGrouping)
			{
				_sorting = _listOwner.GetSortByCollection();
				_sortingEditor = new ChartSortingEditor(ServiceProvider, new SortingPropertyProvider(_listOwner.SynchronizeSorting)
				{
					Owner = Chart,
					Sorting = _sorting
				});
			}
			else
			{
				_sortingEditor = new ChartSortingEditor(ServiceProvider, new SortingPropertyProvider(_listOwner.SynchronizeSorting)
				{
					Owner = Chart,
					Sorting = new SortByCollection()
				});
			}
			_sortingEditor.Enabled = hasGrouping;
			Controls.Clear();
			Controls.Add(_sortingEditor);
			Controls.Add(_headingLabel);
		}

		public override Guid UserContext => _listOwner is ChartCategoryGroupingListPage
			? SmartPanelHelpConstants.ChartDataCategoryGroupsSPSortingContext
			: SmartPanelHelpConstants.ChartDataSeriesGroupsSPSortingContext;
	}
}
