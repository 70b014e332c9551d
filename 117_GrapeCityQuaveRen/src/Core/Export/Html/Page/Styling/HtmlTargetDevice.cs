/*
 * Answers layout queries about what HTML output supports, from a table keyed by feature. The
 * constructor records the professional-edition flag and the target device kind. SetPageInfo then
 * adds interactivity, header, footer and sorting, plus pagination with the report's page info for
 * paginated output outside mail mode. Features missing from the table are reported unsupported,
 * except header and footer, which follow pagination.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    /// <summary>
    /// Represents an implementation of the ITargetDevice interface for HTML renderer.
    /// </summary>
    internal sealed class HtmlTargetDevice : GrapeCity.QuaveRen.Extensibility.Layout.ITargetDevice
    {
        private readonly System.Collections.Hashtable capabilities;

        internal HtmlTargetDevice(HtmlSettings settings)
        {
            capabilities = new System.Collections.Hashtable();
            capabilities.Add(GrapeCity.QuaveRen.Extensibility.Layout.Features.ProfessionalEditionRequired, new GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities(settings?.ProfessionalEdition ?? false, null));
            capabilities.Add(GrapeCity.QuaveRen.Extensibility.Layout.Features.TargetDevice, new GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities(true, settings?.Target ?? GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind.Viewer));
        }

        /// <summary>
        /// The header and footer fallback matters only before SetPageInfo, which adds both as
        /// supported entries.
        /// </summary>
        public GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities this[GrapeCity.QuaveRen.Extensibility.Layout.Features feature]
        {
            get
            {
                if (capabilities.ContainsKey(feature))
                    return (GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities)capabilities[feature];
                if ((feature == GrapeCity.QuaveRen.Extensibility.Layout.Features.FeatureHeader || feature == GrapeCity.QuaveRen.Extensibility.Layout.Features.FeatureFooter)
                    && capabilities.ContainsKey(GrapeCity.QuaveRen.Extensibility.Layout.Features.FeaturePagination)
                    && ((GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities)capabilities[GrapeCity.QuaveRen.Extensibility.Layout.Features.FeaturePagination]).Supported)
                    return new GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities(true, null);
                return new GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities(false, null);
            }
        }

        /// <summary>
        /// Call at most once, since Hashtable.Add throws on a feature that is already present.
        /// Interactivity is supported only when settings are given, and sort toggling needs the web
        /// viewer outside mail mode.
        /// </summary>
        public void SetPageInfo(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport report, bool paginated, HtmlSettings settings, bool isMailMessageMode)
        {
            capabilities.Add(GrapeCity.QuaveRen.Extensibility.Layout.Features.FeatureInteractivity, new GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities(settings != null, null));
            capabilities.Add(GrapeCity.QuaveRen.Extensibility.Layout.Features.FeatureHeader, new GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities(true, null));
            capabilities.Add(GrapeCity.QuaveRen.Extensibility.Layout.Features.FeatureFooter, new GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities(true, null));
            capabilities.Add(GrapeCity.QuaveRen.Extensibility.Layout.Features.FeatureInteractiveSortingToggling, new GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities(!isMailMessageMode && (settings?.PreviewSettings.WebViewer ?? false), null));

            // Remove is a no-op when pagination is absent; without an entry, the indexer reports
            // pagination unsupported.
            if (!paginated || settings == null || isMailMessageMode)
            {
                capabilities.Remove(GrapeCity.QuaveRen.Extensibility.Layout.Features.FeaturePagination);
                return;
            }

            // The page size and margins are the report's; without page margins, the page is the
            // printable area and the margins are zero, so the layout applies none.
            var pageInfo = GrapeCity.QuaveRen.Rendering.Export.TargetDevice.GetPageInfoFromReport(report, settings.IncludePageMargins);
            capabilities.Add(GrapeCity.QuaveRen.Extensibility.Layout.Features.FeaturePagination, new GrapeCity.QuaveRen.Extensibility.Layout.DeviceCapabilities(true, pageInfo));
        }
    }
}
