/*
 * Pairs a report item reference string with a rendering report item, built either from a page
 * report model item through the rendering context or from ready values.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal class NavigationItem : INavigationItem
	{
		public NavigationItem(IReportRenderingContext context, PageReportModel.NavigationItem navigationItem,
		IDataScopeInternal dataScope)
		{
			ReportItemReference = navigationItem.ReportItemReference;
			// The context turns the model's report item into a rendering item bound to the given
			// data scope, while the reference string is taken as is.
			ReportItem = context.CreateReportItem(navigationItem.ReportItem, dataScope);
		}
		public NavigationItem(string reportItemReference, IReportItem reportItem)
		{
			ReportItemReference = reportItemReference;
			ReportItem = reportItem;
		}
		/// <summary>
		/// Both properties have public setters, so unlike the sibling tablix components they can be
		/// replaced after construction.
		/// </summary>
		public string ReportItemReference { get; set; }
		public IReportItem ReportItem { get; set; }
	}
}
