/*
 * Bundles a report with what it needs into one template: the report itself, the subreport
 * definitions loaded through the resource locator, theme objects, and external images stored as
 * base64 text with their MIME type. BuildReportTemplate creates empty collections, and the
 * recursive CollectResources fills them while walking every report item. It descends into each
 * newly found subreport with a locator forked by that subreport's name. The subreports dictionary,
 * keyed by report name, is shared across the recursion and acts as the visited set. Themes, images
 * or subreports that resolve to null are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Themes;

namespace GrapeCity.QuaveRen.Rdl.Json
{
    /// <summary>
    /// Builds RDLX templates for JSON serialization.
    /// </summary>
    public static class ReportJsonTemplateBuilder
    {
        /// <summary>
        /// Builds a report template out of a report.
        /// </summary>
        /// <param name="report">The report the template is based on.</param>
        /// <param name="resourceLocator">Resource locator the templates will be read by.</param>
        /// <returns>The report template.</returns>
        public static ReportTemplate BuildReportTemplate(Report report, ResourceLocator resourceLocator)
        {
            // Item1 holds subreports by name and Item2 holds themes and images; both are empty
            // rather than null when the report references nothing.
            var subreports = CollectResources(report, resourceLocator);
            return new ReportTemplate
            {
                Name = report.Name,
                Definition = report,
                Subreports = subreports.Item1,
                Resources = subreports.Item2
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

        private static void CollectResources(Report report, IDictionary<string, Report> subreports, ReportResources resources,
            ResourceLocator resourceLocator)
        {
            // Themes are keyed by their URI, so a subreport with the same ThemeUri overwrites the
            // entry instead of adding a second one.
            if (!string.IsNullOrEmpty(report.ThemeUri))
            {
                var theme = Theme.Create(report.ThemeUri, resourceLocator);
                if (theme != null)
                {
                    resources.Themes[report.ThemeUri] = theme;
                }
            }

            foreach (var reportItem in ReportItemWalker.AllReportItems(report))
            {
                // These defaults leave items with no image at Database, so the External check
                // below fails for them.
                var uri = string.Empty;
                var imageSource = ImageSource.Database;
                var mimeType = string.Empty;

                // An Image item's own value takes precedence, and its style's background image is
                // not examined.
                if (reportItem is Image image)
                {
                    uri = image.Value.ToString();
                    imageSource = image.Source;
                    mimeType = image.MIMEType.ToString();
                }
                else if (reportItem.Style?.BackgroundImage != null)
                {
                    var style = reportItem.Style.BackgroundImage;
                    // A null background value becomes an empty string, which IsExternalUri
                    // rejects.
                    uri = (style.Value ?? string.Empty).ToString();
                    imageSource = style.Source;
                    mimeType = style.MIMEType.ToString();
                }

                if (imageSource == ImageSource.External && IsExternalUri(uri))
                {
                    // Disposing the resource value closes the source stream once its bytes have
                    // been copied.
                    using (var resource = resourceLocator.GetResource(new ResourceInfo(uri)).Value)
                    {
                        if (resource != null)
                        {
                            using (var memoryStream = new MemoryStream())
                            {
                                resource.CopyTo(memoryStream);
                                memoryStream.Position = 0;
                                // Images are keyed by URI, so items sharing a URI produce one
                                // entry, and later items overwrite it.
                                resources.Images[uri] = new ImageResource
                                {
                                    Value = System.Convert.ToBase64String(memoryStream.ToArray()),
                                    MimeType = mimeType
                                };
                            }
                        }
                    }
                }

                // Only subreports continue past this point; any other item is finished once its
                // image is handled.
                if (!(reportItem is Subreport subreport))
                {
                    continue;
                }

                var reportName = subreport.ReportName;
                subreport.ReportName = reportName;
                // A name already collected is not loaded again. This also stops the recursion when
                // subreports reference each other.
                if (subreports.ContainsKey(reportName))
                {
                    continue;
                }
                var subreportDefinition = GetReport(reportName, resourceLocator);
                if (subreportDefinition == null)
                {
                    continue;
                }
                // The entry is added before recursing, so a nested reference back to this name
                // hits the ContainsKey check above.
                subreports[reportName] = subreportDefinition;

                // Nested lookups use a locator forked by this subreport's name, and the same
                // dictionaries are shared with the child call.
                CollectResources(subreportDefinition, subreports, resources, resourceLocator.Fork(reportName));
            }
        }

        private static bool IsExternalUri(string uri)
        {
            return !string.IsNullOrEmpty(uri) && !uri.StartsWith("http://") && !uri.StartsWith("https://");
        }

        private static Report GetReport(string reportPath, ResourceLocator resourceLocator)
        {
            var resource = resourceLocator.GetResource(new ResourceInfo(reportPath));
            // If the locator finds no stream for the path, the method returns null and the caller
            // skips that subreport.
            if (resource.Value != null)
            {
                Report report = null;
                using (var reader = new StreamReader(resource.Value))
                {
                    // The filter is given a fresh Report and the locator, so references inside the
                    // loaded definition resolve through the same locator.
                    var filter = new PersistenceFilter(ReportComponentFactory.Instance, new Report(),
                        resourceLocator, null, false);
                    // The result arrives through the callback; if the callback never runs, the
                    // method returns null.
                    filter.DeserializeRoot(reader, rep => report = rep);
                }

                return report;
            }

            return null;
        }

        /// <summary>
        /// Represents report template.
        /// </summary>
        public class ReportTemplate
        {
            /// <summary>
            /// Gets or sets report name.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets report definition.
            /// </summary>
            public Report Definition { get; set; }

            /// <summary>
            /// Gets or sets subreport definitions.
            /// </summary>
            public Dictionary<string, Report> Subreports { get; set; }

            /// <summary>
            /// Gets or sets report resources.
            /// </summary>
            public ReportResources Resources { get; set; }
        }

        /// <summary>
        /// Represents resources required by report.
        /// </summary>
        public class ReportResources
        {
            /// <summary>
            /// Gets or sets themes.
            /// </summary>
            public Dictionary<string, Theme> Themes { get; set; }

            /// <summary>
            /// Gets or sets images.
            /// </summary>
            public Dictionary<string, ImageResource> Images { get; set; }
        }

        /// <summary>
        /// Represents image resource.
        /// </summary>
        public class ImageResource
        {
            /// <summary>
            /// Gets or sets image value.
            /// </summary>
            public string Value { get; set; }

            /// <summary>
            /// Gets or sets image MIME type.
            /// </summary>
            public string MimeType { get; set; }
        }
    }
}
