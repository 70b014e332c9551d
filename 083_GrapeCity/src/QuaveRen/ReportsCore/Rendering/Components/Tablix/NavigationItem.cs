/*
 * Pairs a report item reference string with a rendered report item, either created from the
 * model's report item through the context within the given data scope, or passed in already built.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
    internal class NavigationItem : INavigationItem
    {
        public NavigationItem(ReportRenderingContext context, PageReportModel.NavigationItem navigationItem, IDataScopeInternal dataScope)
        {
            ReportItemReference = navigationItem.ReportItemReference;
            ReportItem = context.CreateReportItem(navigationItem.ReportItem, dataScope);
        }

        public NavigationItem(string reportItemReference, IReportItem reportItem)
        {
            ReportItemReference = reportItemReference;
            ReportItem = reportItem;
        }

        /// <summary>
        /// Both properties have public setters, unlike the sibling wrappers, so callers may replace
        /// them after construction.
        /// </summary>
        public string ReportItemReference { get; set; }

        public IReportItem ReportItem { get; set; }
    }
}
