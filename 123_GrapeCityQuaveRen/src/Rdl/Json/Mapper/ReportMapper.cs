/*
 * Converts a report between the page-report object model and the Design document model, in both
 * directions, through two public ConvertReport overloads that mirror each other. Each direction
 * first decides the layout: a non-empty ReportSections list means every section carries its own
 * page, body or fixed page, header and footer; otherwise the report-level page settings are used
 * together with either a plain body or a single FixedPage item. Private helpers come in matching
 * pairs for sections, pages, bodies, headers and footers, and layers, one per direction. Going to
 * Design, zero margins are dropped and invalid sizes replaced; coming back, every missing value is
 * filled with a default.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class ReportMapper
    {
        /// <summary>
        /// Builds a Design.Report from the object model. Collections are copied into arrays, and
        /// the report's page layout goes onto Design.Page, Body, PageHeader and PageFooter only
        /// when there are no report sections. Embedded images are normalised in place on the input
        /// report.
        /// </summary>
        public static Design.Report ConvertReport(Report report)
        {
            // True whenever at least one report section exists; this single flag chooses between
            // the section layout and the report-level page layout below.
            bool fixedPages = report.ReportSections.Count > 0;
            // Takes the first FixedPage among the body's items, or null. It is only read when
            // there are no sections; when present it replaces the Design body entirely.
            var fixedPage = report.Body.ReportItems.OfType<FixedPage>().FirstOrDefault();
            // The result of TransformReportItems is kept as TransformationInfo on the Design
            // report.
            var infos = report.TransformReportItems();

            // An empty or null report name becomes "Report". Document map levels are carried over
            // as nullable numbering styles, and each localization resource becomes one language
            // entry holding name/value pairs.
            var r = new Design.Report
            {
                Name = string.IsNullOrEmpty(report.Name) ? "Report" : report.Name,
                Description = report.Description,
                Author = report.Author,
                Language = report.Language,
                DataElementName = report.DataElementName,
                DataElementStyle = report.DataElementStyle,
                StartPageNumber = report.StartPageNumber,
                DataSources = report.DataSources.ToArray(),
                DataSets = report.DataSets.Cast<DataSet>().ToArray(),
                DocumentMap = new Design.DocumentMap
                {
                    Source = report.DocumentMap.Source,
                    NumberingStyle = report.DocumentMap.NumberingStyle,
                    Levels = report.DocumentMap.Levels.Select(x => (NumberingStyle?)x.NumberingStyle).ToArray()
                },
                Width = report.Width,
                ReportParameters = ConvertReportParameters(report.ReportParameters),
                ReportSlicers = ConvertReportSlicers(report.ReportSlicers),
                Code = report.Code,
                Classes = report.Classes.ToArray(),
                CodeModules = report.CodeModules.Cast<string>().ToArray(),
                ConsumeContainerWhitespace = report.ConsumeContainerWhitespace,
                CollateBy = report.CollateBy,
                LocalizationResources = report.LocalizationResources.Select(lr => new Design.LocalizationResource
                {
                    Language = lr.Key,
                    Data = lr.Value.Data.Select(d => new Design.LocalizationItem
                    {
                        Name = d.Key,
                        Value = d.Value
                    }).ToArray()
                }).ToArray(),
                TransformationInfo = infos,
                ThemeUri = report.ThemeUri,
                Themes = report.Themes.Cast<string>().ToArray(),

                LayoutOrder = report.LayoutOrder,

                ReportSections = report.ReportSections.Select(s => ConvertReportSection(report, s)).ToArray(),

                ReportParts = report.ReportParts?.ToArray(),
                Libraries = report.Libraries?.ToArray()
            };

            // Invalid width or height becomes 8.5in by 11in, and invalid column spacing becomes
            // 0.5in. A margin is dropped to null only when its text is exactly "0in": a left
            // margin of "0in" maps to null, while "0.5in" is kept. A zero written in another unit,
            // such as "0cm", is kept, because the test compares strings.
            if (!fixedPages)
            {
                /* Code below copies default page layout from Report to Report.Page
                 * because Designer understand Page only and it expects
                 * that layout to be valid. */

                r.Page = new Design.Page
                {
                    PageWidth = report.PageWidth.IsValid ? report.PageWidth : "8.5in", // from LPX #825672
                    PageHeight = report.PageHeight.IsValid ? report.PageHeight : "11in", // from LPX #825672
                    LeftMargin = report.LeftMargin.ToString() != "0in" ? report.LeftMargin : null,
                    RightMargin = report.RightMargin.ToString() != "0in" ? report.RightMargin : null,
                    TopMargin = report.TopMargin.ToString() != "0in" ? report.TopMargin : null,
                    BottomMargin = report.BottomMargin.ToString() != "0in" ? report.BottomMargin : null,
                    Columns = report.Body.Columns,
                    ColumnSpacing = report.Body.ColumnSpacing.IsValid ? report.Body.ColumnSpacing : "0.5in", // from LPX #825672
                };

                // A fixed-page report has no Design body or header/footer. The fixed page's data
                // binding, grouping, sorting, filters and pages are carried over instead.
                if (fixedPage != null)
                {
                    // Only the FixedPage item's own settings reach the Design model here; any
                    // other body items are not copied.
                    r.Body = null;

                    r.FixedPage = new Design.FixedPage
                    {
                        DataSetName = fixedPage.DataSetName,
                        Group = MapHelper.ConvertGrouping(fixedPage.Grouping),
                        SortExpressions = MapHelper.ConvertSorting(fixedPage.Sorting),
                        Filters = MapHelper.ConvertFilters(fixedPage.Filters),
                        DataElementName = fixedPage.DataElementName,
                        DataElementOutput = fixedPage.DataElementOutput,
                        Pages = fixedPage.Pages.ToArray()
                    };
                }
                else
                {
                    // The nameof values give the sections the names "PageHeader" and "PageFooter".
                    // An absent header or footer stays null.
                    r.PageHeader = convertSection(report.PageHeader, nameof(r.PageHeader));
                    r.PageFooter = convertSection(report.PageFooter, nameof(r.PageFooter));
                    // The body section is named "Body" with the section node type, matching what
                    // ConvertBody produces for report sections.
                    r.Body = new Design.BodySection
                    {
                        Height = report.Body.Height,
                        Type = nameof(DocumentNodeType.section),
                        Name = nameof(r.Body),
                        ReportItems = report.Body.ReportItems.ToArray(),
                        Style = report.Body.Style
                    };
                }
            }
            else
            {
                // With sections present, each section carries its own page, so no report-level
                // page is emitted.
                r.Page = null;
            }

            r.CustomProperties = report.CustomProperties;



            /* To avoid "\r\n" symbols at the start and end of ImageData
             */
            var embdeadedImages = new List<EmbeddedImage>();
            // This loop writes the stripped data back into the input report's own images, so the
            // source report is changed as well. For example, "AAA\r\nBBB" becomes "AAABBB". A lone
            // "\n" is left untouched.
            for (var i=0; i<report.EmbeddedImages.Count; i++)
            {
                report.EmbeddedImages[i].ImageData = report.EmbeddedImages[i].ImageData.Replace("\r\n", "");
                embdeadedImages.Add(report.EmbeddedImages[i]);
            }
            r.EmbeddedImages = embdeadedImages.ToArray();

            // The method group picks the Layer-to-Design.Layer overload. Every layer, including
            // the one named "default", is emitted in order.
            r.Layers = report.Layers.Select(ConvertLayer).ToArray();

            return r;
        }

        /// <summary>
        /// Converts one report section. Its type is Section unless its body holds a FixedPage item,
        /// in which case the fixed page's settings are exported instead of the body, header and
        /// footer.
        /// </summary>
        private static Design.ReportSection ConvertReportSection(Report report, ReportSection reportSection)
        {
            var fixedPage = reportSection.Body.ReportItems.OfType<FixedPage>().FirstOrDefault();

            var s = new Design.ReportSection
            {
                Type = fixedPage == null ? Design.ReportSectionType.Section : Design.ReportSectionType.FixedPage,

                Page = ConvertPage(reportSection.Page),
                Width = reportSection.Width,
                DataElementName = reportSection.DataElementName,
                DataElementOutput = reportSection.DataElementOutput,
                Name = reportSection.Name,
                DisplayName = reportSection.DisplayName,
                Visibility = reportSection.Visibility,
            };

            // In a regular section, the body, header and footer names are prefixed with the
            // section name to keep them distinct across sections. For a section "S1", this gives
            // "S1_Body", "S1_PageHeader" and "S1_PageFooter".
            if (fixedPage == null)
            {
                s.Body = ConvertBody(reportSection.Body);
                s.PageHeader = convertSection(reportSection.Page.PageHeader, nameof(s.PageHeader));
                s.PageFooter = convertSection(reportSection.Page.PageFooter, nameof(s.PageFooter));

                if (s.Body != null) {
                    s.Body.Name = reportSection.Name + "_" + s.Body.Name;
                }
                if (s.PageHeader != null) {
                    s.PageHeader.Name = reportSection.Name + "_" + s.PageHeader.Name;
                }
                if (s.PageFooter != null) {
                    s.PageFooter.Name = reportSection.Name + "_" + s.PageFooter.Name;
                }
            }
            else
            {
                // The fixed page's Name is not copied here; on the way back, an empty name falls
                // back to "FixedPage1".
                s.FixedPage = new Design.FixedPage
                {
                    DataSetName = fixedPage.DataSetName,
                    Group = MapHelper.ConvertGrouping(fixedPage.Grouping),
                    SortExpressions = MapHelper.ConvertSorting(fixedPage.Sorting),
                    Filters = MapHelper.ConvertFilters(fixedPage.Filters),
                    DataElementName = fixedPage.DataElementName,
                    DataElementOutput = fixedPage.DataElementOutput,
                    Pages = fixedPage.Pages.ToArray()
                };
            }

            return s;
        }

        /// <summary>
        /// Wraps a body as a Design section named "Body"; the caller adds any section prefix
        /// afterwards.
        /// </summary>
        private static Design.BodySection ConvertBody(Body body)
        {
            var r = new Design.BodySection
            {
                Height = body.Height,
                Type = nameof(DocumentNodeType.section),
                Name = nameof(Report.Body),
                ReportItems = body.ReportItems.ToArray(),
                Style = body.Style
            };
            return r;
        }

        /// <summary>
        /// Applies the same rules as the report-level page: invalid width or height becomes 8.5in
        /// by 11in, a margin whose text is exactly "0in" becomes null, and invalid column spacing
        /// becomes 0.5in. Note that on the way back, a null spacing becomes zero rather than 0.5in.
        /// </summary>
        private static Design.Page ConvertPage(ReportSectionPage page)
        {
            return new Design.Page
            {
                PageWidth = page.PageWidth.IsValid ? page.PageWidth : "8.5in", // from LPX #825672
                PageHeight = page.PageHeight.IsValid ? page.PageHeight : "11in", // from LPX #825672
                LeftMargin = page.LeftMargin.ToString() != "0in" ? page.LeftMargin : null,
                RightMargin = page.RightMargin.ToString() != "0in" ? page.RightMargin : null,
                TopMargin = page.TopMargin.ToString() != "0in" ? page.TopMargin : null,
                BottomMargin = page.BottomMargin.ToString() != "0in" ? page.BottomMargin : null,
                Columns = page.Columns,
                ColumnSpacing = page.ColumnSpacing.IsValid ? page.ColumnSpacing : "0.5in", // from LPX #825672
            };
        }
        /// <summary>
        /// Builds an object-model Report from a Design.Report. Null values are replaced with
        /// defaults, and list properties are appended to the collections of the new Report.
        /// Sections, when present, replace the report-level page, body and header/footer, which are
        /// then left unset.
        /// </summary>
        public static Report ConvertReport(Design.Report report)
        {
            // A null or empty section array both select the single-page layout.
            var fixedPages = report.ReportSections != null && report.ReportSections.Length > 0;
            var body = report.Body;

            // Text properties fall back to empty strings. DataElementName falls back to "Report",
            // and the style, whitespace and collation settings fall back to library defaults.
            var newReport =
                new Report
                {
                    Name = report.Name,
                    Description = report.Description ?? string.Empty,
                    Author = report.Author ?? string.Empty,
                    Language = report.Language ?? ExpressionInfo.EmptyString,
                    DataElementName = report.DataElementName ?? "Report",
                    DataElementStyle = report.DataElementStyle ?? Defaults.ReportDataElementStyle,
                    Code = report.Code ?? string.Empty,
                    ConsumeContainerWhitespace = report.ConsumeContainerWhitespace ?? Defaults.ConsumeWhiteSpace,
                    CollateBy = report.CollateBy ?? Defaults.CollateBy,
                };

            var r = newReport;
            // Report parts are only copied for section layouts; in the single-page layout they are
            // ignored.
            if (fixedPages)
            {
                foreach (var s in report.ReportSections)
                {
                    r.ReportSections.Add(ConvertReportSection(s));
                }

                if (report.ReportParts != null)
                {
                    r.ReportParts = new ReportPartsCollection();
                    r.ReportParts.AddRange(report.ReportParts);
                }
            }

            if (report.Libraries != null)
            {
                r.Libraries = new LibrariesCollection();
                r.Libraries.AddRange(report.Libraries);
            }

            if (report.DocumentMap != null)
            {
                // Null document-map values, including each null level, are replaced by defaults
                // before the levels are appended.
                r.DocumentMap.NumberingStyle = report.DocumentMap.NumberingStyle ?? Defaults.NumberingStyle;
                r.DocumentMap.Source = report.DocumentMap.Source ?? Defaults.DocumentMapSource;
                if (report.DocumentMap.Levels != null)
                    r.DocumentMap.Levels.AddRange(report.DocumentMap.Levels.Select(x => new DocumentMapLevel
                    {
                        NumberingStyle = x ?? Defaults.LevelNumberingStyle
                    }));
            }

            r.EmbeddedImages.Clear(); // to make sure no standard ar images in report

            // A null image array adds nothing, leaving the collection empty after the clear above.
            foreach (var image in report.EmbeddedImages ?? Enumerable.Empty<EmbeddedImage>())
            {
                r.EmbeddedImages.Add(image);
            }

            if (report.Themes != null)
            {
                r.Themes.AddRange(report.Themes);
            }

            if(!string.IsNullOrEmpty(report.ThemeUri))
            {
                r.ThemeUri = report.ThemeUri;
            }

            // A missing start page number becomes 1.
            r.StartPageNumber = report.StartPageNumber ?? 1;
            r.DataSources.AddRange(report.DataSources ?? Enumerable.Empty<DataSource>());
            if (report.DataSets != null)
            {
                foreach (var ds in report.DataSets)
                {
                    r.DataSets.Add(ds);
                }
            }

            r.CustomProperties.AddRange(report.CustomProperties ?? Enumerable.Empty<CustomPropertyDefinition>());
            r.ReportParameters.AddRange(report.ReportParameters ?? Enumerable.Empty<ReportParameter>());
            r.ReportSlicers.AddRange(report.ReportSlicers ?? Enumerable.Empty<ReportSlicer>());

            // Only the single-page layout sets Width, which defaults to 6.5in, along with the
            // report-level margins and the body. Null margins become "0in", so a margin dropped on
            // export comes back as "0in".
            if (!fixedPages)
            {
                r.Width = report.Width ?? "6.5in";
                r.PageHeader = convertSection(report.PageHeader);
                r.PageFooter = convertSection(report.PageFooter);

                /* Code below copies default page layout from Report to Report.Page
                 * because Designer understand Page only and it expects
                 * that layout to be valid. */

                var page = report.Page;
                r.PageWidth = page.PageWidth ?? "8.5in";
                r.PageHeight = page.PageHeight ?? "11in";
                r.LeftMargin = page.LeftMargin ?? "0in";
                r.RightMargin = page.RightMargin ?? "0in";
                r.TopMargin = page.TopMargin ?? "0in";
                r.BottomMargin = page.BottomMargin ?? "0in";

                // Without a fixed page, the body takes its column count and spacing from the
                // Design page, defaulting to one column and zero spacing. Height defaults to 2in.
                if (report.FixedPage == null)
                {
                    r.Body = new Body
                    {
                        Height = body.Height ?? "2in",
                        Style = body.Style ?? new Style(),
                        Columns = page.Columns ?? 1,
                        ColumnSpacing = page.ColumnSpacing ?? Length.Zero,
                    };
                    r.Body.ReportItems.AddRange(body.ReportItems ?? Enumerable.Empty<ReportItem>());
                }
                else
                {
                    // With a fixed page, the body height equals the page height (default 11in),
                    // and the FixedPage becomes its single report item.
                    r.Body = new Body
                    {
                        Height = page.PageHeight ?? "11in",
                        Style = new Style()
                    };
                    // The grouping falls back to an empty Grouping when the converter returns
                    // null. An empty name falls back to "FixedPage1".
                    var fixedPage = new FixedPage
                    {
                        Name = !string.IsNullOrEmpty(report.FixedPage.Name) ? report.FixedPage.Name : "FixedPage1", // from LPX #825616
                        DataSetName = report.FixedPage.DataSetName ?? string.Empty,
                        Grouping = MapHelper.ConvertGrouping(report.FixedPage.Group) ?? new Grouping(),
                        DataElementName = report.FixedPage.DataElementName ?? string.Empty,
                        DataElementOutput = report.FixedPage.DataElementOutput ?? Defaults.DataElementOutput
                    };
                    fixedPage.Pages.AddRange(report.FixedPage.Pages ?? Enumerable.Empty<Page>());
                    fixedPage.Sorting.AddRange(MapHelper.ConvertSorting(report.FixedPage.SortExpressions));
                    fixedPage.Filters.AddRange(MapHelper.ConvertFilters(report.FixedPage.Filters ?? new Design.Filter[0]));
                    r.Body.ReportItems.Add(fixedPage);
                }
            }

            // A layer named exactly "default" (case-sensitive) does not become a new layer; its
            // settings are copied onto the report's existing default layer. All other layers are
            // appended. For example, [default, L1] updates the default layer and adds only L1.
            if (report.Layers != null)
            {
                var layers = report.Layers.ToList();
                var defaultLayer = report.Layers.FirstOrDefault(l => l.Name == "default");
                if (defaultLayer != null)
                {
                    CopyLayerProperties(r.Layers.DefaultLayer, defaultLayer);
                    // Only the local copy loses the entry, so report.Layers itself is unchanged.
                    layers.Remove(defaultLayer);
                }

                r.Layers.AddRange(layers.Select(ConvertLayer).ToArray());
            }

            if (report.LocalizationResources != null)
            {
                // Languages with no items are skipped, so the resource collection is not touched
                // for them. Every other item is added to the resource looked up by language
                // through the collection indexer.
                report.LocalizationResources.ForEach(lr =>
                {
                    if (lr.Data.Length == 0)
                        return;

                    var locResource = r.LocalizationResources[lr.Language];
                    lr.Data.ForEach(d => locResource.AddResourceValue(d.Name, d.Value));
                });
            }

            if (report.Classes != null && report.Classes.Length > 0)
            {
                r.Classes.AddRange(report.Classes);
            }

            if (report.CodeModules != null && report.CodeModules.Length > 0)
            {
                r.CodeModules.AddRange(report.CodeModules);
            }

            // A custom property named "LayoutOrder" is looked up among the Design custom
            // properties. If there is none, the Design LayoutOrder value is used.
            var layoutOrderProperty = report.CustomProperties?.FirstOrDefault(x => x.Name == "LayoutOrder");
            if (layoutOrderProperty == null)
            {
                r.LayoutOrder = report.LayoutOrder;
            }
            else
            {
                r.LayoutOrder = r.LayoutOrder;
                // This removes the same definition object that was copied into r.CustomProperties
                // earlier, so it does not remain as an ordinary custom property.
                r.CustomProperties.Remove(layoutOrderProperty);
            }

            return r;
        }

        /// <summary>
        /// Rebuilds one report section. Any type other than Section is treated as a fixed page.
        /// Name, page, width, data element settings and display name are copied, and a null
        /// visibility becomes a new Visibility.
        /// </summary>
        private static ReportSection ConvertReportSection(Design.ReportSection section)
        {
            var s = new ReportSection
            {
                Name = section.Name,
                Page = ConvertPage(section.Page),
                Width = section.Width,
                DataElementName = section.DataElementName,
                DataElementOutput = section.DataElementOutput,
                DisplayName = section.DisplayName,
                Visibility = section.Visibility ?? new Visibility()
            };

            if (section.Type == Design.ReportSectionType.Section)
            {
                s.Body = new Body
                {
                    Height = section.Body.Height ?? "2in",
                    Style = section.Body.Style ?? new Style()
                };
                // Unlike the report-level path, a section's header and footer are stored on its
                // page object.
                s.Page.PageHeader = convertSection(section.PageHeader);
                s.Page.PageFooter = convertSection(section.PageFooter);
                s.Body.ReportItems.AddRange(section.Body.ReportItems ?? Enumerable.Empty<ReportItem>());
            }
            else // FixedPage
            {
                // The fixed-page body is sized to the page height (default 11in) and holds only
                // the FixedPage. Here the grouping is taken from the converter as is, with no
                // empty-Grouping fallback.
                s.Body = new Body
                {
                    Height = section.Page.PageHeight ?? "11in",
                    Style = new Style()
                };
                var fixedPage = new FixedPage
                {
                    Name = !string.IsNullOrEmpty(section.FixedPage.Name) ? section.FixedPage.Name : "FixedPage1", // from LPX #825616
                    DataSetName = section.FixedPage.DataSetName ?? string.Empty,
                    Grouping = MapHelper.ConvertGrouping(section.FixedPage.Group),
                    DataElementName = section.FixedPage.DataElementName ?? string.Empty,
                    DataElementOutput = section.FixedPage.DataElementOutput ?? Defaults.DataElementOutput,
                };
                fixedPage.Pages.AddRange(section.FixedPage.Pages ?? Enumerable.Empty<Page>());
                fixedPage.Sorting.AddRange(MapHelper.ConvertSorting(section.FixedPage.SortExpressions));
                fixedPage.Filters.AddRange(MapHelper.ConvertFilters(section.FixedPage.Filters ?? new Design.Filter[0]));
                s.Body.ReportItems.Add(fixedPage);
            }

            return s;
        }

        /// <summary>
        /// Fills every missing page value: 8.5in by 11in, "0in" margins, one column and zero
        /// spacing.
        /// </summary>
        private static ReportSectionPage ConvertPage(Design.Page page)
        {
            return new ReportSectionPage
            {
                PageWidth = page.PageWidth ?? "8.5in",
                PageHeight = page.PageHeight ?? "11in",
                LeftMargin = page.LeftMargin ?? "0in",
                RightMargin = page.RightMargin ?? "0in",
                TopMargin = page.TopMargin ?? "0in",
                BottomMargin = page.BottomMargin ?? "0in",
                Columns = page.Columns ?? 1,
                ColumnSpacing = page.ColumnSpacing ?? Length.Zero,
            };
        }

        /// <summary>
        /// Copies only the designer settings onto an existing layer, keeping its name. Null values
        /// become unlocked, all devices, zero transparency, visible, and data fields visible.
        /// </summary>
        private static void CopyLayerProperties(Layer target, Design.Layer source)
        {
            target.DesignerLock = source.DesignerLock ?? false;
            target.TargetDevice = source.TargetDevice ?? TargetDevices.All;
            target.DesignerTransparency = source.DesignerTransparency ?? 0.0f;
            target.DesignerVisible = source.DesignerVisible ?? true;
            target.DesignerDataFieldVisible = source.DesignerDataFieldVisible ?? true;
        }

        /// <summary>
        /// Copies every layer setting as is; the Design side can hold these values as nullable.
        /// </summary>
        private static Design.Layer ConvertLayer(Layer layer)
        {
            return new Design.Layer{
                DesignerLock = layer.DesignerLock,
                Name = layer.Name,
                TargetDevice = layer.TargetDevice,
                DesignerTransparency = layer.DesignerTransparency,
                DesignerVisible = layer.DesignerVisible,
                DesignerDataFieldVisible = layer.DesignerDataFieldVisible
            };
        }

        /// <summary>
        /// Creates a new layer, applying the same defaults as CopyLayerProperties, plus the name.
        /// </summary>
        private static Layer ConvertLayer(Design.Layer layer)
        {
            Layer newLayer = new Layer
            {
                Name = layer.Name,
                DesignerLock = layer.DesignerLock ?? false,
                TargetDevice = layer.TargetDevice ?? TargetDevices.All,
                DesignerTransparency = layer.DesignerTransparency ?? 0.0f,
                DesignerVisible = layer.DesignerVisible ?? true,
                DesignerDataFieldVisible = layer.DesignerDataFieldVisible ?? true
            };

            return newLayer;
        }

        /// <summary>
        /// Both a null and an empty collection yield null, so the Design report omits slicers
        /// instead of holding an empty array.
        /// </summary>
        private static ReportSlicer[] ConvertReportSlicers(ReportSlicersCollection reportSlicers)
        {
            return (reportSlicers != null && reportSlicers.Count > 0) ? reportSlicers.ToArray() : null;
        }

        /// <summary>
        /// Copies the parameters by index into an array of equal length. Unlike slicers, an empty
        /// collection gives an empty array, not null.
        /// </summary>
        private static ReportParameter[] ConvertReportParameters(ReportParameterCollection reportParameters)
        {
            ReportParameter[] parameters = new ReportParameter[reportParameters.Count];
            for (int i = 0; i < reportParameters.Count; i++)
            {
                parameters[i] = reportParameters[i];
            }
            return parameters;
        }

        /// <summary>
        /// Produces a page-section node named by the caller, for example "PageHeader". A null
        /// header or footer yields null.
        /// </summary>
        private static Design.PageSection convertSection(PageHeaderFooter section, string name)
        {
            if (section == null)
                return null;

            return new Design.PageSection
            {
                Type = nameof(DocumentNodeType.pagesection),
                Name = name,
                Height = section.Height,
                PrintOnFirstPage = section.PrintOnFirstPage,
                PrintOnLastPage = section.PrintOnLastPage,
                Style = section.Style,
                ReportItems = section.ReportItems.ToArray(),
            };
        }

        /// <summary>
        /// Rebuilds a header or footer. Height defaults to 0.25in, and both print flags default to
        /// true, so a section without those values prints on the first and last pages.
        /// </summary>
        private static PageHeaderFooter convertSection(Design.PageSection section)
        {
            if (section == null)
                return null;

            var r = new PageHeaderFooter
            {
                Height = section.Height ?? "0.25in",
                PrintOnFirstPage = section.PrintOnFirstPage ?? true,
                PrintOnLastPage = section.PrintOnLastPage ?? true,
                Style = section.Style ?? new Style()
            };

            r.ReportItems.AddRange(section.ReportItems ?? Enumerable.Empty<ReportItem>());

            return r;
        }
    }
}
