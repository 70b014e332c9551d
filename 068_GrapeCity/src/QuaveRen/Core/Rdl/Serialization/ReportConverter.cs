/*
 * Converts a report between the page report model and the JSON design model, in both directions.
 * The model-to-design method decides between a body layout and a fixed-page layout by looking for
 * a FixedPage among the body items. It also moves the paper orientation out of the custom
 * properties into the Page settings, and strips line breaks from embedded image data. The
 * design-to-model method replaces every null setting with a default, writes the orientation back
 * as a custom property, and rebuilds either a body or a single FixedPage. The helper overloads for
 * layers and page sections serve both directions, and the orientation key is the only shared
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using Rdl = GrapeCity.QuaveRen.Rdl;

    internal static class ReportConverter
    {
        /// <summary>
        /// Name of the custom property that carries paper orientation in the page report model; the
        /// model-to-design method strips it from the copied custom properties and the
        /// design-to-model method appends it again.
        /// </summary>
        private const string OrientationKey = "PaperOrientation";

        /// <summary>
        /// Builds the design model from the page report model; the body items, layers and embedded
        /// images go into the result by reference, and the image data of the source report is
        /// changed in place.
        /// </summary>
        public static Rdl.Json.Design.Report ConvertReport(PageReportModel.Report report)
        {
            // Only the first FixedPage among the body items is used; null means the report is laid
            // out as a plain body section.
            var page = report.Body.ReportItems.OfType<PageReportModel.FixedPage>().FirstOrDefault();
            TransformationInfoEntry[] transformationInfoEntries = TransformationInfoProvider.GetTransformationInfoEntries(report);
            // Body is created only for body reports and stays null for fixed-page reports, which
            // get FixedPage below instead. An empty or null name becomes "Report". An invalid page
            // size falls back to 8.5in by 11in, and an invalid column spacing falls back to 0.5in.
            // Orientation starts as Portrait and may be overwritten after the initializer.
            Rdl.Json.Design.Report reportShim = new Rdl.Json.Design.Report
            {
                Name = string.IsNullOrEmpty(report.Name) ? "Report" : report.Name,
                Description = report.Description,
                Author = report.Author,
                Language = report.Language,
                DataElementName = report.DataElementName,
                DataElementStyle = report.DataElementStyle,
                StartPageNumber = report.StartPageNumber,
                DataSources = report.DataSources.ToArray(),
                DataSets = report.DataSets.Cast<PageReportModel.DataSet>().ToArray(),
                DocumentMap = new Rdl.Json.Design.DocumentMap
                {
                    Source = report.DocumentMap.Source,
                    NumberingStyle = report.DocumentMap.NumberingStyle,
                    Levels = report.DocumentMap.Levels.Select(x => (PageReportModel.NumberingStyle?)x.NumberingStyle).ToArray()
                },
                Width = report.Width,
                Body = page == null
                    ? new Rdl.Json.Design.BodySection()
                    : null,
                Page =
                {
                    PageWidth = report.PageWidth.IsValid ? report.PageWidth : (PageReportModel.Length)"8.5in",
                    PageHeight = report.PageHeight.IsValid ? report.PageHeight : (PageReportModel.Length)"11in",
                    PageOrientation = PageReportModel.PaperOrientation.Portrait,
                    // If report has ExpressionInfo orientation, then it will be assigned to shim model by custom properties
                    LeftMargin = report.LeftMargin,
                    RightMargin = report.RightMargin,
                    TopMargin = report.TopMargin,
                    BottomMargin = report.BottomMargin,
                    Columns = report.Body.Columns,
                    ColumnSpacing = (report.Body.ColumnSpacing.IsValid) ? report.Body.ColumnSpacing : (PageReportModel.Length)"0.5in"
                },
                PageHeader = ConvertSection(report.PageHeader, "PageHeader"),
                PageFooter = ConvertSection(report.PageFooter, "PageFooter"),
                ReportParameters = ConvertReportParameterCollection(report.ReportParameters),
                Code = report.Code,
                ConsumeContainerWhitespace = report.ConsumeContainerWhitespace,
                LocalizationResources = report.LocalizationResources.Select(lr => new Rdl.Json.Design.LocalizationResource
                {
                    Language = lr.Key,
                    Data = lr.Value.Data.Select(d => new Rdl.Json.Design.LocalizationItem { Name = d.Key, Value = d.Value })
                        .ToArray()
                }).ToArray(),
                TransformationInfo = transformationInfoEntries,
                ThemeUri = report.ThemeUri,
                Themes = report.Themes.Cast<string>().ToArray()
            };
            // CollateBy is copied only for fixed-page reports, so body reports leave it unset in
            // the design model.
            if (page != null)
            {
                reportShim.FixedPage = new Rdl.Json.Design.FixedPage
                {
                    DataSetName = page.DataSetName,
                    Group = CustomReportItemConverter.ConvertGrouping(page.Grouping),
                    SortExpressions = CustomReportItemConverter.ConvertSorting(page.Sorting),
                    Filters = CustomReportItemConverter.ConvertFilters(page.Filters),
                    DataElementName = page.DataElementName,
                    DataElementOutput = page.DataElementOutput,
                    Pages = page.Pages.ToArray()
                };
                reportShim.CollateBy = report.CollateBy;
            }
            else
            {
                // Body is non-null here because the initializer created it whenever page was null.
                reportShim.Body.Height = report.Body.Height;
                reportShim.Body.Type = "section";
                reportShim.Body.Name = "Body";
                reportShim.Body.ReportItems = report.Body.ReportItems.ToArray();
                reportShim.Body.Style = report.Body.Style;
            }
            // When the orientation custom property is present, the callback converts its value and
            // replaces the Portrait default set in the initializer.
            report.CustomProperties.SetIfNotNull(
                OrientationKey,
                ei =>
                {
                    reportShim.Page.PageOrientation = CustomReportItemConverter.ConvertOrientation(ei);
                });
            // The orientation entry is filtered out so it is not carried twice; a null collection
            // yields an empty array.
            reportShim.CustomProperties =
                (report.CustomProperties ?? Enumerable.Empty<PageReportModel.CustomPropertyDefinition>()).Where(cp => cp.Name != OrientationKey)
                    .ToArray();

            // Each image has every "\r\n" pair removed from its ImageData on the source object
            // itself, so the caller's report is modified. For example, "AB\r\nCD" becomes "ABCD".
            // A lone "\n" is left in place.
            var embeddedImages = new List<PageReportModel.EmbeddedImage>();
            for (int i = 0; i < report.EmbeddedImages.Count; i++)
            {
                report.EmbeddedImages[i].ImageData = report.EmbeddedImages[i].ImageData.Replace("\r\n", "");
                embeddedImages.Add(report.EmbeddedImages[i]);
            }
            reportShim.EmbeddedImages = embeddedImages.ToArray();

            // The method group picks the overload that converts a model layer into a design layer.
            reportShim.Layers = report.Layers.Select(ConvertLayer).ToArray();

            return reportShim;
        }
        /// <summary>
        /// Builds a page report model from the design model. report.Page is read without a null
        /// check, so it must be present, and report.Body must be present when there is no
        /// FixedPage. Null sizes fall back to an 8.5in by 11in page, 1in margins and a 6.5in width.
        /// </summary>
        public static PageReportModel.Report ConvertReport(Rdl.Json.Design.Report report)
        {
            var page = report.Page;
            var body = report.Body;
            PageReportModel.Report result = new PageReportModel.Report()
            {
                Name = report.Name,
                Description = report.Description ?? string.Empty,
                Author = report.Author ?? string.Empty,
                Language = report.Language ?? Enterprise.Data.Expressions.ExpressionInfo.EmptyString,
                DataElementName = report.DataElementName ?? "Report",
                DataElementStyle = report.DataElementStyle ?? ReportDefaults.ReportDataElementStyle,
                Width = report.Width ?? (PageReportModel.Length)"6.5in",
                Code = report.Code ?? string.Empty,
                ConsumeContainerWhitespace =
                    report.ConsumeContainerWhitespace ?? ReportDefaults.ConsumeWhiteSpace,
                PageWidth = page.PageWidth ?? (PageReportModel.Length)"8.5in",
                PageHeight = page.PageHeight ?? (PageReportModel.Length)"11in",
                LeftMargin = page.LeftMargin ?? (PageReportModel.Length)"1in",
                RightMargin = page.RightMargin ?? (PageReportModel.Length)"1in",
                TopMargin = page.TopMargin ?? (PageReportModel.Length)"1in",
                BottomMargin = page.BottomMargin ?? (PageReportModel.Length)"1in",
                PageHeader = ConvertSection(report.PageHeader),
                PageFooter = ConvertSection(report.PageFooter),
            };
            // The document map is set only when the design model has one; each null level becomes
            // the default level numbering style.
            if (report.DocumentMap != null)
            {
                result.DocumentMap.NumberingStyle = report.DocumentMap.NumberingStyle ?? ReportDefaults.NumberingStyle;
                result.DocumentMap.Source = report.DocumentMap.Source ?? ReportDefaults.DocumentMapSource;
                if (report.DocumentMap.Levels != null)
                {
                    result.DocumentMap.Levels.AddRange(report.DocumentMap.Levels.Select(x => new PageReportModel.DocumentMapLevel
                    { NumberingStyle = x ?? ReportDefaults.LevelNumberingStyle }));
                }
            }
            // Clears whatever images the new report starts with, so the result holds only the
            // source images, in source order.
            result.EmbeddedImages.Clear();
            foreach (var embeddedImage in report.EmbeddedImages ?? Enumerable.Empty<PageReportModel.EmbeddedImage>())
            {
                result.EmbeddedImages.Add(embeddedImage);
            }

            if (report.Themes != null)
            {
                result.Themes.AddRange(report.Themes);
            }
            if (!string.IsNullOrEmpty(report.ThemeUri))
            {
                result.ThemeUri = report.ThemeUri;
            }
            // A missing start page number means the numbering starts at 1.
            result.StartPageNumber = report.StartPageNumber ?? 1;
            result.DataSources.AddRange(report.DataSources ?? Enumerable.Empty<PageReportModel.DataSource>());
            if (report.DataSets != null)
            {
                foreach (var dataSet in report.DataSets)
                {
                    result.DataSets.Add(dataSet);
                }
            }
            result.CustomProperties.AddRange(report.CustomProperties ?? Enumerable.Empty<PageReportModel.CustomPropertyDefinition>());
            // Orientation is always appended after the copied custom properties, turning
            // Page.PageOrientation back into the custom property that the model-to-design method
            // reads.
            result.CustomProperties.Add(new PageReportModel.CustomPropertyDefinition(OrientationKey, CustomReportItemConverter.ConvertOrientation(page.PageOrientation)));
            (report.ReportParameters ?? Enumerable.Empty<PageReportModel.ReportParameter>()).ForEach(rp => result.ReportParameters.Add(rp));
            PageReportModel.FixedPage fixedPage = null;
            // Body layout: Columns defaults to 1 and ColumnSpacing to zero when the design Page
            // leaves them null, and the body items are copied as they are.
            if (report.FixedPage == null)
            {
                result.Body = new PageReportModel.Body
                {
                    Height = body.Height ?? (PageReportModel.Length)"2in",
                    Style = body.Style ?? new PageReportModel.Style(),
                    Columns = page.Columns ?? 1,
                    ColumnSpacing = page.ColumnSpacing ?? PageReportModel.Length.Zero
                };
                result.Body.ReportItems.AddRange(body.ReportItems ?? Enumerable.Empty<PageReportModel.ReportItem>());
            }
            else
            {
                // Fixed-page layout: the body takes the page height (11in by default) and a fresh
                // style. The page's columns and spacing are not used. The FixedPage becomes the
                // body's only item.
                result.Body = new PageReportModel.Body
                {
                    Height = page.PageHeight ?? (PageReportModel.Length)"11in",
                    Style = new PageReportModel.Style()
                };

                fixedPage = new PageReportModel.FixedPage
                {
                    DataSetName = report.FixedPage.DataSetName ?? String.Empty,
                    Grouping = CustomReportItemConverter.ConvertGrouping(report.FixedPage.Group),
                    DataElementName = report.FixedPage.DataElementName ?? String.Empty,
                    DataElementOutput = report.FixedPage.DataElementOutput ?? ReportDefaults.DataElementOutput
                };
                fixedPage.Pages.AddRange(report.FixedPage.Pages ?? Enumerable.Empty<PageReportModel.Page>());
                // SortExpressions is handed to the converter as it is, while Filters is replaced
                // by an empty array when null.
                fixedPage.Sorting.AddRange(CustomReportItemConverter.ConvertSorting(report.FixedPage.SortExpressions));
                fixedPage.Filters.AddRange(CustomReportItemConverter.ConvertFilters(report.FixedPage.Filters ?? Array.Empty<Rdl.Json.Design.Filter>()));
                result.Body.ReportItems.Add(fixedPage);
                // CollateBy is set only in the fixed-page branch, mirroring the model-to-design
                // method.
                result.CollateBy = report.CollateBy ?? ReportDefaults.CollateBy;
            }
            // A layer named exactly "default" is found by a case-sensitive search. Its settings
            // are applied to the existing DefaultLayer instead of adding a new layer, and every
            // other layer is converted and appended. For example, the layers default, A and B give
            // the settings of default on DefaultLayer, plus A and B.
            if (report.Layers != null)
            {
                var remaining = report.Layers.ToList();
                var def = report.Layers.FirstOrDefault(l => l.Name == "default");
                if (def != null)
                {
                    ApplyLayerSettings(result.Layers.DefaultLayer, def);
                    remaining.Remove(def);
                }
                result.Layers.AddRange(remaining.Select(ConvertLayer).ToArray());
            }

            if (report.LocalizationResources != null)
            {
                // Languages with no entries are skipped. For the others, each name/value pair is
                // added to the resource the result returns for that language.
                report.LocalizationResources.ForEach(lr =>
                {
                    if (lr.Data.Length == 0)
                    {
                        return;
                    }

                    var locResource = result.LocalizationResources[lr.Language];
                    lr.Data.ForEach(d => locResource.AddResourceValue(d.Name, d.Value));
                });
            }

            return result;
        }

        /// <summary>
        /// Uses the same defaults as the design-to-model ConvertLayer overload (unlocked, all
        /// devices, transparency 0, visible) but leaves the target's name unchanged.
        /// </summary>
        private static void ApplyLayerSettings(PageReportModel.Layer target, Rdl.Json.Design.Layer source)
        {
            target.DesignerLock = source.DesignerLock ?? false;
            target.TargetDevice = source.TargetDevice ?? PageReportModel.TargetDevices.All;
            target.DesignerTransparency = source.DesignerTransparency ?? 0;
            target.DesignerVisible = source.DesignerVisible ?? true;
        }

        /// <summary>
        /// Copies the layer settings one-to-one from model to design; no defaults are needed in
        /// this direction.
        /// </summary>
        private static Rdl.Json.Design.Layer ConvertLayer(PageReportModel.Layer layer)
        {
            return new Rdl.Json.Design.Layer()
            {
                DesignerLock = layer.DesignerLock,
                Name = layer.Name,
                TargetDevice = layer.TargetDevice,
                DesignerTransparency = layer.DesignerTransparency,
                DesignerVisible = layer.DesignerVisible
            };
        }

        /// <summary>
        /// A null design setting gets the same default as ApplyLayerSettings uses; the name is
        /// copied even when null.
        /// </summary>
        private static PageReportModel.Layer ConvertLayer(Rdl.Json.Design.Layer layer)
        {
            var res = new PageReportModel.Layer()
            {
                Name = layer.Name,
                DesignerLock = layer.DesignerLock ?? false,
                TargetDevice = layer.TargetDevice ?? PageReportModel.TargetDevices.All,
                DesignerTransparency = layer.DesignerTransparency ?? 0,
                DesignerVisible = layer.DesignerVisible ?? true
            };
            return res;
        }

        /// <summary>
        /// Copies the parameters into a new array in index order; an empty collection gives an
        /// empty array.
        /// </summary>
        private static PageReportModel.ReportParameter[] ConvertReportParameterCollection(PageReportModel.ReportParameterCollection reportParameters)
        {
            PageReportModel.ReportParameter[] reportParameterCollection = new PageReportModel.ReportParameter[reportParameters.Count];
            for (int i = 0; i < reportParameters.Count; i++)
            {
                reportParameterCollection[i] = reportParameters[i];
            }

            return reportParameterCollection;
        }

        /// <summary>
        /// A missing header or footer stays null. The section type is always "pagesection", and the
        /// name comes from the caller ("PageHeader" or "PageFooter").
        /// </summary>
        private static Rdl.Json.Design.PageSection ConvertSection(PageReportModel.PageHeaderFooter section, string name)
        {
            if (section == null) { return null; }
            return new Rdl.Json.Design.PageSection
            {
                Type = "pagesection",
                Name = name,
                Height = section.Height,
                PrintOnFirstPage = section.PrintOnFirstPage,
                PrintOnLastPage = section.PrintOnLastPage,
                Style = section.Style,
                ReportItems = section.ReportItems.ToArray()
            };
        }

        /// <summary>
        /// Null in, null out. Otherwise a missing height becomes 0.25in, both print flags default
        /// to true, and a null item list gives an empty section.
        /// </summary>
        private static PageReportModel.PageHeaderFooter ConvertSection(Rdl.Json.Design.PageSection section)
        {
            if (section == null) { return null; }
            var headerFooter = new PageReportModel.PageHeaderFooter
            {
                Height = section.Height ?? (PageReportModel.Length)"0.25in",
                PrintOnFirstPage = section.PrintOnFirstPage ?? true,
                PrintOnLastPage = section.PrintOnLastPage ?? true,
                Style = section.Style ?? new PageReportModel.Style()
            };
            headerFooter.ReportItems.AddRange(section.ReportItems ?? Enumerable.Empty<PageReportModel.ReportItem>());
            return headerFooter;
        }
    }
}
