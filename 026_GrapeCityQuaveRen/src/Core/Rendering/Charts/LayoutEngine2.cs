/*
 * Turns a report into page layouts. CreateContext checks the inputs, registers document map
 * services when absent and captures a data source release callback; BuildPages then lays out
 * header, body and footer, paginates them and turns each slice into an ILayoutPage. BuildLayout
 * hands the built pages straight to a LayoutTree, while ReportLayout keeps the context and
 * rebuilds pages on each Pages or PagesLimited call. Both attach an evaluation message chosen from
 * the report's license level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Servicing;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class LayoutEngine2 : ILayoutEngine
    {
        public IReportLayout BuildReportLayout(LayoutInfo layoutInfo)
        {
            return new ReportLayout(CreateContext(layoutInfo), BuildEvaluationMessage(layoutInfo));
        }

        public ILayoutTree BuildLayout(LayoutInfo layoutInfo)
        {
            var context = CreateContext(layoutInfo);
            var pages = BuildPages(context);
            var tree = new LayoutTree(context.ReportState, BuildEvaluationMessage(layoutInfo));
            tree.SetPages(layoutInfo.TargetDevice, pages, layoutInfo.NotificationCallback);
            return tree;
        }

        /// <summary>
        /// Professional features count as required when the device supports that feature, or the
        /// report uses a shared data set without a Professional license. Default and trial levels
        /// always get a message; otherwise one is returned only when professional features are
        /// required and the level is not Professional, e.g. Standard with a shared data set. A
        /// Professional license with no trial gets null.
        /// </summary>
        private static string BuildEvaluationMessage(LayoutInfo layoutInfo)
        {
            var report = layoutInfo.Report;
            var capabilities = layoutInfo.TargetDevice[Features.ProfessionalEditionRequired];
            var professionalRequired = capabilities.Supported ||
                                       report.LicenseLevel != LicenseLevel.Professional && report.HasSharedDataSet;

            if (report.LicenseLevel == default(LicenseLevel) ||
                report.LicenseLevel == LicenseLevel.StandardTrial ||
                report.LicenseLevel == LicenseLevel.ProfessionalTrial)
                return report.GetEvaluationMessage(professionalRequired);

            if (professionalRequired && report.LicenseLevel != LicenseLevel.Professional)
                return report.GetEvaluationMessage(professionalRequired);

            return null;
        }

        private static RenderContext3 CreateContext(LayoutInfo layoutInfo)
        {
            var report = layoutInfo.Report;
            if (report == null)
                throw new NullReferenceException("report");

            var targetDevice = layoutInfo.TargetDevice;
            if (targetDevice == null)
                throw new NullReferenceException("targetDevice");

            // Stays null when the report has no service container or no snapshot.
            Action releaseDataSource = null;
            var container = report.GetService<IServiceContainer>();
            if (container != null)
            {
                // Document map services are registered only once per container; the provider's
                // Anchors object serves as both the anchor service and the bookmarker.
                if (report.GetService(typeof(IDocumentMapProvider)) == null)
                {
                    var provider = new DocumentMapProvider(() => report);
                    container.AddService(typeof(AnchorService), provider.Anchors);
                    container.AddService(typeof(DocumentMapBookmarker), provider.Anchors);
                    container.AddService(typeof(IDocumentMapProvider), provider);
                }

                var snapshot = report.GetService<ReportSnapshot>();
                // The method group binds a delegate to this snapshot's Data object.
                if (snapshot != null) releaseDataSource = snapshot.Data.ReleaseDataSource;
            }

            return new RenderContext3(report, targetDevice, layoutInfo.TextMetricsProvider, releaseDataSource);
        }

        public static IEnumerable<ILayoutPage> BuildPages(RenderContext3 context, int limit = 0)
        {
            var report = context.Report;
            var width = ReportItemExtensions2.ToLayoutUnits(report.Width);
            // Header and footer are laid out in their own entered contexts, across the report
            // width converted to layout units.
            var header = report.PageHeader != null
                ? SectionLayouts.PageSectionLayout(context.EnterHeaderContext(), report.PageHeader, width)
                : null;
            var footer = report.PageFooter != null
                ? SectionLayouts.PageSectionLayout(context.EnterFooterContext(), report.PageFooter, width)
                : null;
            var body = SectionLayouts.BodyLayout(context, report.Body, report.Body,
                context.DesigntimeBodySize,
                context.RuntimeBodySize, report.ConsumeContainerWhitespace, null);
            var pageResults = CanvasLayoutExtensions.Page<LayoutItem, CanvasLayoutExtensions.PageResult<LayoutItem>>(
                header, body, footer, t => t);
            var hasFullPageSize = context.FullPageSize.HasValue;
            Point<int> origin;

            // With a full page size, pages are placed at the left and top margins and paginated to
            // that width and height; without one, the origin is (0,0) and both sizes stay null.
            origin = hasFullPageSize
                ? new Point<int>(context.LeftMargin, context.TopMargin)
                : Point<int>.Origin;

            var layoutState = context.ReportState;
            int? noSize = default(int?);
            int? pageWidth;
            int? pageHeight;

            pageWidth = hasFullPageSize ? context.FullPageSize.Value.Width : noSize;
            pageHeight = hasFullPageSize ? context.FullPageSize.Value.Height : noSize;
            IEnumerable<PaginatedPage> pages =
                Paginator.Paginate<CanvasLayoutExtensions.PageResult<LayoutItem>, PaginatedPage>(pageResults,
                    pageWidth, pageHeight,
                    (int pageIndex, int sliceIndex, CanvasLayoutExtensions.PageResult<LayoutItem> res) =>
                    {
                        // The page count in the shared report state goes up once for every page
                        // the paginator produces.
                        layoutState.IncrementPageCount();
                        return new PaginatedPage(res, pageIndex, sliceIndex);
                    });

            var themeCount = layoutState.ThemeCount;
            IEnumerable<ILayoutPage> collatedPages = null;
            if (themeCount > 1)
            {
                // Materializing here makes Collate and the later Select work over the same
                // PaginatedPage objects.
                pages = pages.ToList();
                // The third lambda argument is passed on as the isLast flag; the final CreatePage
                // argument is false for collated pages and true for uncollated ones.
                collatedPages = CollationExtensions.Collate(pages, layoutState.CollateBy, themeCount)
                    .Select((PaginatedPage page, bool b, bool isLast) =>
                        PageLayouter.CreatePage(context, origin, page, isLast, limit, false))
                    .Where(p => limit <= 0 || p.PageNumber <= limit);
            }

            var uncollatedPages = pages.Select((PaginatedPage page, bool b, bool isLast) =>
                    PageLayouter.CreatePage(context, origin, page, isLast, limit, true))
                .Where(p => limit <= 0 || p.PageNumber <= limit);

            if (collatedPages != null)
                uncollatedPages.ToList();

            var result = collatedPages;
            if (collatedPages == null)
                result = uncollatedPages;

            return result;
        }

        /// <summary>
        /// Holds one render context; every read of Pages or PagesLimited runs BuildPages again over
        /// that same context and its report state.
        /// </summary>
        private class ReportLayout : IReportLayout, IDisposable
        {
            private readonly RenderContext3 context;
            private IMetadataDictionary metadataDictionary;
            private string evaluationMessage;

            public ReportLayout(RenderContext3 context, string evalMessage)
            {
                this.context = context;
                MetadataDictionary = this.context.ReportState.Metadata;
                EvaluationMessage = evalMessage;
            }

            public void Dispose()
            {
                // Disposing the layout disposes the report state shared with the context, so pages
                // should not be built afterwards.
                context.ReportState.Dispose();
            }

            public IEnumerable<ILayoutPage> Pages => LayoutEngine2.BuildPages(context);

            public IEnumerable<ILayoutPage> PagesLimited(int limit)
            {
                return LayoutEngine2.BuildPages(context, limit);
            }

            public IMetadataDictionary MetadataDictionary
            {
                get => metadataDictionary;
                private set => metadataDictionary = value;
            }

            public string EvaluationMessage
            {
                get => evaluationMessage;
                private set => evaluationMessage = value;
            }
        }
    }
}
