/*
 * Gathers a report and everything it refers to into one serializable bundle: the definition, every
 * subreport reached recursively, and the themes and external images those reports use, with image
 * bytes embedded as Base64 text. BuildReportTemplate creates empty dictionaries once, and the
 * recursive CollectResources fills them for the root and for each subreport, so they are shared
 * across the whole tree. Keys are the theme URI, the image value or the subreport path exactly as
 * written in the report. Subreports are fetched through the resource locator and parsed by
 * PersistenceFilter, and each one is walked with the locator returned by Fork for its path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen.Rdl.Json
{
    public static class ReportJsonTemplateBuilder
    {
        public class ReportTemplate
        {
            public string Name { get; set; }
            /// <summary>
            /// The same Report instance that was passed in, not a copy.
            /// </summary>
            public Report Definition { get; set; }
            public Dictionary<string, Report> Subreports { get; set; }
            public ReportResources Resources { get; set; }
        }

        public class ReportResources
        {
            public Dictionary<string, Theme> Themes { get; set; }
            /// <summary>
            /// Keyed by the image value text, and holds only images that the locator actually
            /// returned.
            /// </summary>
            public Dictionary<string, ImageResource> Images { get; set; }
        }

        public class ImageResource
        {
            /// <summary>
            /// Base64 text of the raw image bytes.
            /// </summary>
            public string Value { get; set; }
            public string MimeType { get; set; }
        }

        /// <summary>
        /// The returned template holds the dictionaries that the collection pass filled, keyed as
        /// they appear in the reports.
        /// </summary>
        public static ReportTemplate BuildReportTemplate(Report report, ResourceLocator resourceLocator)
        {
            var resourceCollection = CollectResources(report, resourceLocator);

            return new ReportTemplate
            {
                Name = report.Name,
                Definition = report,
                Subreports = resourceCollection.Item1,
                Resources = resourceCollection.Item2
            };
        }

        private static Tuple<Dictionary<string, Report>, ReportResources> CollectResources(Report report, ResourceLocator resourceLocator)
        {
            var subreports = new Dictionary<string, Report>();
            var resources = new ReportResources
            {
                Themes = new Dictionary<string, Theme>(),
                Images = new Dictionary<string, ImageResource>()
            };

            CollectResources(report, subreports, resources, resourceLocator);

            return new Tuple<Dictionary<string, Report>, ReportResources>(subreports, resources);
        }

        private static void CollectResources(
            Report report,
            IDictionary<string, Report> subreports,
            ReportResources resources,
            ResourceLocator resourceLocator)
        {
            // An empty or missing ThemeUri skips the lookup, and a theme that Theme.Create cannot
            // produce is left out. When several reports share a URI, the entry is overwritten
            // rather than duplicated.
            if (!string.IsNullOrEmpty(report.ThemeUri))
            {
                var theme = Theme.Create(report.ThemeUri, resourceLocator);
                if (theme != null)
                {
                    resources.Themes[report.ThemeUri] = theme;
                }
            }

            foreach (var item in ReportItemExtensions2.AllReportItems(report))
            {

                // The Database default keeps items that have no image away from the External
                // branch below.
                var value = string.Empty;
                var imageSource = ImageSource.Database;
                var mimeType = string.Empty;

                // An image item's own Value is used ahead of its style's background image, so the
                // background of an Image item is never collected.
                if (item is PageReportModel.Image defaultImage)
                {
                    value = defaultImage.Value.ToString();
                    imageSource = defaultImage.Source;
                    mimeType = defaultImage.MIMEType.ToString();
                }
                else if (item.Style?.BackgroundImage != null)
                {
                    // A null background value becomes an empty string, which IsExternalUri
                    // rejects.
                    value = (item.Style.BackgroundImage.Value ?? string.Empty).ToString();
                    imageSource = item.Style.BackgroundImage.Source;
                    mimeType = item.Style.BackgroundImage.MIMEType.ToString();
                }

                // Only values in the External source that are not http or https URLs are fetched
                // through the locator; an empty value skips the lookup.
                if (imageSource == ImageSource.External && IsExternalUri(value))
                {
                    using (var imgResource = resourceLocator.GetResource(new ResourceInfo(value, ResourceType.Image)).Value)
                    {
                        if (imgResource != null)
                        {
                            using (var imagestream = new MemoryStream())
                            {
                                imgResource.CopyTo(imagestream);
                                imagestream.Position = 0;
                                // If two items use the same value, the later one replaces the
                                // entry, including its MIME type.
                                resources.Images[value] = new ImageResource
                                {
                                    Value = Convert.ToBase64String(imagestream.ToArray()),
                                    MimeType = mimeType
                                };
                            }
                        }
                    }
                }

                if (item is Subreport subReport)
                {
                    var reportPath = subReport.ReportName;
                    subReport.ReportName = reportPath;
                    // The path is stored before recursing, so a cycle ends. For example, if A
                    // includes B and B includes A, then B and A are each loaded once and the
                    // second visit to B is skipped. A path whose load returned null is not stored,
                    // so a later reference to it tries the lookup again.
                    if (!subreports.ContainsKey(reportPath))
                    {
                        var subReportDef = GetReport(reportPath, resourceLocator);
                        if (subReportDef != null)
                        {
                            subreports[reportPath] = subReportDef;
                            CollectResources(subReportDef, subreports, resources, resourceLocator.Fork(reportPath));
                        }
                    }
                }
            }
        }

        private static bool IsExternalUri(string uri)
        {
            return !string.IsNullOrEmpty(uri) && !uri.StartsWith("http://") && !uri.StartsWith("https://");
        }

        /// <summary>
        /// Returns null when the locator has no stream for the path, and also when the
        /// deserialization callback is never invoked.
        /// </summary>
        private static Report GetReport(string reportPath, ResourceLocator resourceLocator)
        {
            var resource = resourceLocator.GetResource(new ResourceInfo(reportPath, ResourceType.Report));
            if (resource.Value != null)
            {
                Report report = null;
                // Disposing the reader also closes the resource stream.
                using (var reader = new StreamReader(resource.Value))
                {
                    var persistenceFilter = new PersistenceFilter(ReportComponentFactory.Instance, new Report(), resourceLocator, null, false);
                    persistenceFilter.DeserializeRoot(reader, rep => { report = rep; });
                }
                return report;
            }

            return null;
        }
    }
}
