// WIP
namespace GrapeCity.QuaveRen.Data
{
	internal sealed class BindingLayer : System.IDisposable
	{
		public BindingLayer(SectionReport report) { }
		public void Dispose() { }
		public void SetupBindings() { }
		public void UpdateBoundFields(SectionReportModel.Section section) { }
		public void UpdateBoundFields(SectionReportModel.Section section, PageBindingCache cache) { }
		public bool HasGroupValueChanged(int index) { return false; }
		public void UpdateGroupValue(int index) { }
		public void CacheGroupValue(int index) { }
		public void RSUpdateTotals(SectionReportModel.Section section, System.Collections.Generic.List<Layout.Aggregator.CTotalInfo> totals) { }
		public void RSUndoUpdateTotals(SectionReportModel.Section section, System.Collections.Generic.List<Layout.Aggregator.CTotalInfo> totals) { }
		public void UpdateBoundSubReports(SectionReportModel.Section section) { }
	}
}
