/*
 * Carries link strings: arrays for reports, data sets, images and data sources, plus single master
 * report and style sheet links. The constructor stores each argument in its matching property,
 * keeping array references as passed, and private setters prevent outside reassignment.
 */
namespace QuaveRen.Server.RestApi {
	internal sealed class ReportPatchResult {
		public ReportPatchResult(string[] reportLinks, string[] dataSetLinks, string[] imageLinks, string[] dataSourceLinks, string masterReportLink, string styleSheetLink) {
			this.ReportLinks = reportLinks;
			this.DataSetLinks = dataSetLinks;
			this.ImageLinks = imageLinks;
			this.DataSourcesLinks = dataSourceLinks;
			this.MasterReportLink = masterReportLink;
			this.StyleSheetLink = styleSheetLink;
		}
		public string[] ReportLinks { get; private set; }
		public string[] DataSetLinks { get; private set; }
		public string[] ImageLinks { get; private set; }
		public string[] DataSourcesLinks { get; private set; }
		public string MasterReportLink { get; private set; }
		public string StyleSheetLink { get; private set; }
	}
}
