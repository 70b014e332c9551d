using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	/// <summary>
	/// Filters of the group selected in the owning groups list (as the chart's groups filters
	/// page); with no group selected an empty grouping's filters take the edits.
	/// </summary>
	internal sealed class MatrixGroupsFiltersPage : FiltersPageBase
	{
		private readonly MatrixDesigner _designer;
		private readonly MatrixGroupsPageBase _owner;

		public MatrixGroupsFiltersPage(MatrixDesigner matrixDesigner, MatrixGroupsPageBase owner)
			: base(matrixDesigner.ReportItem.Site, new FiltersPropertyProvider
			{
				Owner = matrixDesigner.ReportItem,
				Filters = new List<Filter>(),
				PropertyDescriptor = TypeDescriptor.GetProperties(matrixDesigner.ReportItem.GetType())[GroupingsProperty(owner)]
			})
		{
			_designer = matrixDesigner;
			_owner = owner;
			_owner.SelectedGroupingChanged += OnSelectedGroupingChanged;
		}

		private static string GroupingsProperty(MatrixGroupsPageBase owner)
		{
			return owner.IsColumnGrouping ? "ColumnGroupings" : "RowGroupings";
		}

		private void OnSelectedGroupingChanged(object sender, EventArgs e)
		{
			SetFiltersPropertyProvider(new FiltersPropertyProvider
			{
				Owner = _designer.ReportItem,
				Filters = _owner.HasActiveGrouping() ? _owner.GetGroupingWrapper().Filters : new GroupingWrapper().Filters,
				PropertyDescriptor = TypeDescriptor.GetProperties(_designer.ReportItem.GetType())[GroupingsProperty(_owner)]
			});
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_owner.SelectedGroupingChanged -= OnSelectedGroupingChanged;
			base.Dispose(disposing);
		}

		public override Guid UserContext => _owner.IsColumnGrouping
			? SmartPanelHelpConstants.MatrixColumnGroupsSPFiltersContext
			: SmartPanelHelpConstants.MatrixRowGroupsSPFiltersContext;
	}
}
