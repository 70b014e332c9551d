/*
 * Packs a report and what it refers to into one ReportTemplate: the subreports it names, its
 * theme, and its external images whose paths are not http or https addresses, embedded as base64
 * text. BuildReportTemplate starts a recursive walk that shares one subreport dictionary and one
 * resource set across all levels. A subreport or image referenced more than once is therefore
 * stored once under its name or path. Each subreport found is loaded through the resource locator
 * and walked in turn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Themes;

namespace GrapeCity.QuaveRen.Rdl.Json
{
    public static class ReportJsonTemplateBuilder
    {
        /// <summary>
        /// Subreports is keyed by the ReportName taken from the report's Subreport items.
        /// </summary>
        public class ReportTemplate
        {
            public string Name { get; set; }
            public PageReportModel.Report Definition { get; set; }
            public Dictionary<string, PageReportModel.Report> Subreports { get; set; }
            public ReportResources Resources { get; set; }
        }

        public class ReportResources
        {
            /// <summary>
            /// Themes is keyed by theme URI and Images by the image path found on a report item.
            /// </summary>
            public Dictionary<string, Theme> Themes { get; set; }
            public Dictionary<string, ImageResource> Images { get; set; }
        }

        public class ImageResource
        {
            /// <summary>
            /// Value holds the image bytes as base64 text.
            /// </summary>
            public string Value { get; set; }
            public string MimeType { get; set; }
        }

        public static ReportTemplate BuildReportTemplate(PageReportModel.Report report, ResourceLocator resourceLocator)
        {
            var collected = CollectResources(report, resourceLocator);
            // Definition is the passed report object itself rather than a copy, so later changes
            // to that report show through the template.
            return new ReportTemplate
            {
                Name = report.Name,
                Definition = report,
                Subreports = collected.Item1,
                Resources = collected.Item2
            };
        }

        private static Tuple<Dictionary<string, PageReportModel.Report>, ReportResources> CollectResources(PageReportModel.Report report, ResourceLocator resourceLocator)
        {
            var subreports = new Dictionary<string, PageReportModel.Report>();
            var resources = new ReportResources
            {
                Themes = new Dictionary<string, Theme>(),
                Images = new Dictionary<string, ImageResource>()
            };

            // The root report is walked first, with empty collections that the recursion then
            // fills.
            CollectResources(report, subreports, resources, resourceLocator);
            return Tuple.Create(subreports, resources);
        }

        private static void CollectResources(PageReportModel.Report report, IDictionary<string, PageReportModel.Report> subreports, ReportResources resources, ResourceLocator resourceLocator)
        {
            if (!string.IsNullOrEmpty(report.ThemeUri))
            {
                // A theme that Theme.Create returns as null is left out without an error.
                var theme = Theme.Create(report.ThemeUri, resourceLocator);
                if (theme != null)
                    resources.Themes[report.ThemeUri] = theme;
            }

            foreach (var item in report.AllReportItems())
            {
                // images
                var path = "";
                // Database is only a starting value: an item with no image keeps it, so the
                // external-image branch below is skipped for that item.
                var imageSource = PageReportModel.ImageSource.Database;
                var mimeType = "";
                if (item is Image imageItem)
                {
                    path = imageItem.Value.ToString();
                    imageSource = imageItem.Source;
                    mimeType = imageItem.MIMEType.ToString();
                }
                else if (item.Style?.BackgroundImage != null)
                {
                    // A background image with a null value gives an empty path, which the check
                    // below rejects.
                    path = (item.Style.BackgroundImage.Value ?? string.Empty)
                        .ToString();
                    imageSource = item.Style.BackgroundImage.Source;
                    mimeType = item.Style.BackgroundImage.MIMEType.ToString();
                }
                if (imageSource == PageReportModel.ImageSource.External && IsExternalUri(path))
                {
                    var res = resourceLocator.GetResource(new ResourceInfo(path));
                    using (var stream = res.Value)
                    {
                        // When the locator gives back no stream, the image is not embedded and no
                        // error is raised.
                        if (stream != null)
                        {
                            using (var ms = new MemoryStream())
                            {
                                stream.CopyTo(ms);
                                ms.Position = 0;
                                // A later item with the same path overwrites this entry.
                                resources.Images[path] = new ImageResource
                                {
                                    Value = Convert.ToBase64String(ms.ToArray()),
                                    MimeType = mimeType
                                };
                            }
                        }
                    }
                }

                // subreports
                if (!(item is Subreport subreport)) continue;
                var reportName = subreport.ReportName;
                subreport.ReportName = reportName;
                // Each name is loaded at most once, and this also ends cycles. If report A has a
                // subreport B that in turn uses A, A is added on reaching it from B. The B
                // reference inside that copy of A then hits this check, so the recursion stops.
                if (subreports.ContainsKey(reportName))
                    continue;
                var sr = GetReport(reportName, resourceLocator);
                // A subreport whose resource is missing or whose load yields no report is skipped
                // and leaves no entry.
                if (sr == null)
                    continue;
                subreports[reportName] = sr;
                // A nested report resolves its own resources through a locator forked with its
                // subreport name.
                CollectResources(sr, subreports, resources, resourceLocator.Fork(reportName));
            }
        }

        private static bool IsExternalUri(string uri)
        {
            // A null or empty path never counts as external.
            if (string.IsNullOrEmpty(uri)) return false;
            return !uri.StartsWith("http://") && !uri.StartsWith("https://");
        }

        private static PageReportModel.Report GetReport(string reportPath, ResourceLocator resourceLocator)
        {
            Resource res = resourceLocator.GetResource(new ResourceInfo(reportPath));
            if (res.Value != null)
            {
                PageReportModel.Report report = null;
                // The deserializer hands the report back through this callback; if it is never
                // called, GetReport returns null.
                void ShowAction(PageReportModel.Report rep) => report = rep;
                using (var sr = new StreamReader(res.Value))
                {
                    var pf = new PersistenceFilter(ReportComponentFactory.Instance, new PageReportModel.Report(), resourceLocator, null, false);
                    pf.DeserializeRoot(sr, ShowAction);
                }
                return report;
            }

            return null;
        }
    }
}
