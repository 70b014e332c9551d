/*
 * Shared base for the chart grouping list pages, which the grouping child pages (general, data
 * output, filters, sorting) take as their owner. It decides whether it is the category or the
 * series variant by checking its own runtime type, and reads the selected grouping through that
 * subclass. Child pages subscribe to SelectedGroupingChanged, which is raised at least whenever
 * this page becomes active. They then read the selection through HasActiveGrouping,
 * GetGroupingWrapper and GetSortByCollection, and write edits back through UpdateGrouping,
 * SynchronizeSorting and SetGroupingName.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Container = System.ComponentModel.Container;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartGroupingPageBase: ChartPageBase
	{
		/// <summary>
		/// Looked up once at construction; it stays null if the service provider offers no
		/// IUserMessageProvider.
		/// </summary>
		private IUserMessageProvider _userMessageProvider;

		public ChartGroupingPageBase(ChartDesigner chartDesigner, string panel = "") : base(chartDesigner, panel)
		{
			_userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
		}

		public new IServiceProvider ServiceProvider => base.ServiceProvider;

		public IUserMessageProvider UserMessageProvider => _userMessageProvider;

		public event EventHandler SelectedGroupingChanged;

		public Container GetComponentsToDispose()
		{
			return ComponentsToDispose;
		}

		/// <summary>
		/// Delegates to the list control of this page's variant; the other getter would return
		/// null, so calling it on a page of neither list type throws.
		/// </summary>
		public bool IsUniqueName(string name)
		{
			if(IsCategoryGrouping)
				return GetCategoryGroupingListControl().CheckForUniqueGroupingName(name);
			return GetSeriesGroupingListControl().CheckForUniqueGroupingName(name);
		}

		/// <summary>
		/// Each getter yields null unless this instance is that list type, so only the matching
		/// list refreshes its name.
		/// </summary>
		public void UpdateGroupingName()
		{
			if(GetCategoryGroupingListControl() != null)
				GetCategoryGroupingListControl().RefreshGroupingName();
			if(GetSeriesGroupingListControl() != null)
				GetSeriesGroupingListControl().RefreshGroupingName();
		}

		/// <summary>
		/// Carries no payload; listeners re-read the selection from this page instead of from the
		/// event args.
		/// </summary>
		protected virtual void OnSelectedGroupingChanged()
		{
			if(SelectedGroupingChanged != null)
				SelectedGroupingChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Returns early when there is no selection at all. The grouping argument is used only for
		/// its label, which is set through the "Label" shadow property descriptor of the selected
		/// dynamic categories or series.
		/// </summary>
		public void UpdateGrouping(Grouping grouping)
		{
			if(SelectedCategoryGrouping == null && SelectedSeriesGrouping == null)
				return;
			if(IsCategoryGrouping)
			{
				SelectedCategoryGrouping.DynamicCategories.ShadowProperties["Label"].SetValue(SelectedCategoryGrouping.DynamicCategories, GetGroupingLabel(grouping));
			}
			else
			{
				SelectedSeriesGrouping.DynamicSeries.ShadowProperties["Label"].SetValue(SelectedSeriesGrouping.DynamicSeries, GetGroupingLabel(grouping));
			}
		}

		/// <summary>
		/// Falls back to the first group expression when the label is empty: an empty label with
		/// expressions [=Fields!Region.Value] yields that expression. With no expressions, the
		/// empty label itself is returned.
		/// </summary>
		private ExpressionInfo GetGroupingLabel(Grouping grouping)
		{
			if(Utils.IsEmptyExpression(grouping.Label) && grouping.GroupExpressions.Count > 0)
				return grouping.GroupExpressions[0];
			return grouping.Label;
		}

		/// <summary>
		/// This is the callback of the sorting page's SortingPropertyProvider. It wraps the
		/// incoming collection in a DesignSortByCollection tied to "Sorting" and the selected
		/// dynamic categories or series, then sets it through the shadow descriptor. It has no null
		/// check, so a selection must exist.
		/// </summary>
		public void SynchronizeSorting(SortByCollection sorting)
		{
			DesignSortByCollection sortby;
			if (IsCategoryGrouping)
			{
				var prop = SelectedCategoryGrouping.DynamicCategories.ShadowProperties["Sorting"];
				var designSortByCollection = new DesignSortByCollection(sorting, "Sorting", SelectedCategoryGrouping.DynamicCategories);
				prop.SetValue(SelectedCategoryGrouping.DynamicCategories, designSortByCollection);
			}
			else
			{
				var prop = SelectedSeriesGrouping.DynamicSeries.ShadowProperties["Sorting"];
				sortby = new DesignSortByCollection(sorting, "Sorting", SelectedSeriesGrouping.DynamicSeries);
				prop.SetValue(SelectedSeriesGrouping.DynamicSeries, sortby);
			}
		}

		/// <summary>
		/// Checks only the selection that matches this page's variant.
		/// </summary>
		public bool HasActiveGrouping()
		{
			if(IsCategoryGrouping)
				return (SelectedCategoryGrouping != null);
			return (SelectedSeriesGrouping != null);
		}

		/// <summary>
		/// Requires HasActiveGrouping to be true, because a null selection throws here; the same
		/// holds for GetSortByCollection.
		/// </summary>
		public GroupingWrapper GetGroupingWrapper()
		{
			if(IsCategoryGrouping)
				return new GroupingWrapper((PageReportModel.Grouping) SelectedCategoryGrouping.DynamicCategories.Grouping, Chart);
			return new GroupingWrapper((PageReportModel.Grouping) SelectedSeriesGrouping.DynamicSeries.Grouping, Chart);
		}

		public SortByCollection GetSortByCollection()
		{
			if(IsCategoryGrouping)
				return (SortByCollection)SelectedCategoryGrouping.DynamicCategories.Sorting;
			return (SortByCollection)SelectedSeriesGrouping.DynamicSeries.Sorting;
		}

		/// <summary>
		/// Only the series branch re-runs SetInitialValues on the list after renaming.
		/// </summary>
		public void SetGroupingName(string name)
		{
			if(IsCategoryGrouping)
				SelectedCategoryGrouping.Name = name;
			else
			{
				SelectedSeriesGrouping.Name = name;
				GetSeriesGroupingListControl().SetInitialValues();
			}
		}

		/// <summary>
		/// Any page that is not a ChartCategoryGroupingListPage is treated as the series variant.
		/// </summary>
		public bool IsCategoryGrouping => (this is Chart.SmartPanel.ChartCategoryGroupingListPage);

		public DesignCategoryGrouping SelectedCategoryGrouping => GetCategoryGroupingListControl()?.CategoryGrouping;

		public DesignSeriesGrouping SelectedSeriesGrouping => GetSeriesGroupingListControl()?.SeriesGrouping;

		/// <summary>
		/// Becoming active makes child pages reload from the current selection; deactivation raises
		/// nothing.
		/// </summary>
		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();
			if (IsActive)
				OnSelectedGroupingChanged();
		}

		/// <summary>
		/// Returns this instance cast to the category list page, or null for any other type; the
		/// series getter below follows the same pattern.
		/// </summary>
		public ChartCategoryGroupingListPage GetCategoryGroupingListControl()
		{
			ChartCategoryGroupingListPage ctrl = null;
			if (this is Chart.SmartPanel.ChartCategoryGroupingListPage)
				ctrl = (ChartCategoryGroupingListPage) this;
			return ctrl;
		}

		public ChartSeriesGroupingListPage GetSeriesGroupingListControl()
		{
			ChartSeriesGroupingListPage ctrl = null;
			if (this is Chart.SmartPanel.ChartSeriesGroupingListPage)
				ctrl = (ChartSeriesGroupingListPage) this;
			return ctrl;
		}
	}
}
