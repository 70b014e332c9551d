/*
 * Converts a report between the page-report object model and the JSON design model, in both
 * directions, through two ConvertReport overloads. A report counts as sectioned when it has at
 * least one report section; then each section is mapped on its own and the top-level Page is left
 * null. Otherwise the report-level page settings are used, together with either a Body plus page
 * header and footer, or a single FixedPage. Whether a body is fixed-page is decided by the first
 * FixedPage found among its report items. Going from model to design, collections are flattened
 * into arrays; going back, unset nullable values are filled from ReportDefaults2 or from literal
 * lengths such as "8.5in" by "11in".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;

using BodySection = GrapeCity.QuaveRen.Rdl.Json.Design.BodySection;
using DocumentMap = GrapeCity.QuaveRen.Rdl.Json.Design.DocumentMap;
using Filter = GrapeCity.QuaveRen.Rdl.Json.Design.Filter;
using FixedPage = GrapeCity.QuaveRen.Rdl.Json.Design.FixedPage;
using Layer = GrapeCity.QuaveRen.Rdl.Json.Design.Layer;
using LocalizationItem = GrapeCity.QuaveRen.Rdl.Json.Design.LocalizationItem;
using LocalizationResource = GrapeCity.QuaveRen.Rdl.Json.Design.LocalizationResource;
using Page = GrapeCity.QuaveRen.Rdl.Json.Design.Page;
using PageSection = GrapeCity.QuaveRen.Rdl.Json.Design.PageSection;
using Report = GrapeCity.QuaveRen.Rdl.Json.Design.Report;
using ReportSection = GrapeCity.QuaveRen.Rdl.Json.Design.ReportSection;
using ReportSectionType = GrapeCity.QuaveRen.Rdl.Json.Design.ReportSectionType;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Stateless helper: every method builds new objects from its argument and shares no fields, so
	/// calls can be made in any order.
	/// </summary>
	internal static class ReportConverter2
	{
		/// <summary>
		/// Builds the design-side report from the model. Sectioned reports get their layout from
		/// ReportSections; all other reports get Page, PageHeader, PageFooter and either Body or
		/// FixedPage, set further down.
		/// </summary>
		public static Report ConvertReport(PageReportModel.Report report)
		{
			// True when the report has sections; this chooses between per-section layout and the
			// single top-level page layout below.
			bool flag = report.ReportSections.Count > 0;
			// Only the first FixedPage item in the body is used. Its presence switches the
			// non-sectioned path from a continuous Body to a FixedPage.
			PageReportModel.FixedPage fixedPage = report.Body == null ? null : Enumerable.FirstOrDefault(Enumerable.OfType<PageReportModel.FixedPage>(report.Body.ReportItems));
			// The entries returned here are stored unchanged in TransformationInfo on the design
			// report.
			TransformationInfoEntry[] transformationInfo = ReportCopyExtensions.CloneAndTransform(report);
			// A null or empty model name becomes "Report". The document map's levels are reduced
			// to their numbering styles, in their original order.
			Report report2 = new Report
			{
				Name = ((string.IsNullOrEmpty(report.Name) ? "Report" : report.Name)),
				Description = report.Description,
				Author = report.Author,
				Language = report.Language,
				DataElementName = report.DataElementName,
				DataElementStyle = new DataElementStyle?(report.DataElementStyle),
				StartPageNumber = new int?(report.StartPageNumber),
				DataSources = Enumerable.ToArray<DataSource>(report.DataSources),
				DataSets = Enumerable.ToArray<PageReportModel.DataSet>(Enumerable.Cast<PageReportModel.DataSet>(report.DataSets)),
				DocumentMap = new DocumentMap
				{
					Source = new DocumentMapSource?(report.DocumentMap.Source),
					NumberingStyle = new NumberingStyle?(report.DocumentMap.NumberingStyle),
					Levels = Enumerable.ToArray<NumberingStyle?>(
                    Enumerable.Select(report.DocumentMap.Levels, (DocumentMapLevel level) => new NumberingStyle?(level.NumberingStyle)))
				},
				Width = new Length?(report.Width),
				ReportParameters = ReportConverter2.ConvertParameters(report.ReportParameters),
				ReportSlicers = ReportConverter2.ConvertSlicers(report.ReportSlicers),
				Code = report.Code,
				Classes = Enumerable.ToArray<CodeClass>(report.Classes),
				CodeModules = Enumerable.ToArray<string>(Enumerable.Cast<string>(report.CodeModules)),
				ConsumeContainerWhitespace = new bool?(report.ConsumeContainerWhitespace),
				LocalizationResources = Enumerable.ToArray<LocalizationResource>(
                Enumerable.Select(report.LocalizationResources, delegate(KeyValuePair<string, PageReportModel.LocalizationResource> entry)
				{
					// One design resource per language key, holding each name/value pair of that
					// language's data as a LocalizationItem.
					LocalizationResource result = new LocalizationResource
					{
						Language = entry.Key,
						Data = Enumerable.ToArray<LocalizationItem>(
                        Enumerable.Select(entry.Value.Data, (KeyValuePair<string, string> item) => new LocalizationItem
						{
							Name = item.Key,
							Value = item.Value
						}))
					};
					return result;
				})),
				TransformationInfo = transformationInfo,
				ThemeUri = report.ThemeUri,
				Themes = Enumerable.ToArray<string>(Enumerable.Cast<string>(report.Themes)),
				LayoutOrder = report.LayoutOrder,
                ReportSections = Enumerable.ToArray<ReportSection>(
                    Enumerable.Select(report.ReportSections, (PageReportModel.ReportSection section) => ReportConverter2.ConvertSectionToDesign(report, section))),
				CollateBy = new CollateBy?(report.CollateBy)
			};
			// A null ReportParts collection stays null instead of becoming an empty array. Unlike
			// the reverse conversion, parts are copied whether or not the report has sections.
			PageReportModel.ReportPart[] reportParts;
			if (report.ReportParts == null)
			{
				reportParts = null;
			}
			else
			{
				reportParts = report.ReportParts.ToArray<PageReportModel.ReportPart>();
			}
			report2.ReportParts = reportParts;
			// Libraries follow the same rule: null stays null.
			report2.Libraries = (report.Libraries == null) ? null : report.Libraries.ToArray<PartsLibraryReference>();
			Report report3 = report2;
			List<EmbeddedImage> list;
			// Top-level page settings are produced only for reports without sections.
			if (!flag)
			{
				// An invalid page width or height falls back to US Letter (8.5in by 11in). A
				// margin whose text is exactly "0in" is replaced by a Length cast from a null
				// string, so zero margins are not copied as their own value. Columns and spacing
				// come from the body, and spacing falls back to 0.5in when invalid.
				report3.Page = new Page
				{
					PageWidth = new Length?((report.PageWidth.IsValid ? report.PageWidth : (Length)"8.5in")),
					PageHeight = new Length?((report.PageHeight.IsValid ? report.PageHeight : (Length)"11in")),
					LeftMargin = new Length?((report.LeftMargin.ToString() != "0in") ? report.LeftMargin : (Length)(string)null),
					RightMargin = new Length?((report.RightMargin.ToString() != "0in") ? report.RightMargin : (Length)(string)null),
					TopMargin = new Length?((report.TopMargin.ToString() != "0in") ? report.TopMargin : (Length)(string)null),
					BottomMargin = new Length?((report.BottomMargin.ToString() != "0in") ? report.BottomMargin : (Length)(string)null),
					Columns = new int?(report.Body.Columns),
					ColumnSpacing = new Length?((report.Body.ColumnSpacing.IsValid ? report.Body.ColumnSpacing : (Length)"0.5in"))
				};
				// Continuous layout: orientation, page header and footer, and a Body section are
				// emitted.
				if (fixedPage == null)
				{
					Page page = report3.Page;
					PageReportModel.PaperOrientation? paperOrientation;
					// Portrait is stored as null and only other orientations are written. The
					// reverse conversion sets orientation only when it has a value, so a null
					// there leaves the model's own value in place.
					if (report.PaperOrientation != PageReportModel.PaperOrientation.Portrait)
					{
						paperOrientation = new PageReportModel.PaperOrientation?(report.PaperOrientation);
					}
					else
					{
						PageReportModel.PaperOrientation? paperOrientation2 = null;
						paperOrientation = paperOrientation2;
					}
					page.PaperOrientation = paperOrientation;
					// Names "PageHeader" and "PageFooter" are fixed here; sectioned reports prefix
					// them with the section name.
					report3.PageHeader = ReportConverter2.ConvertPageSection(report.PageHeader, "PageHeader");
					report3.PageFooter = ReportConverter2.ConvertPageSection(report.PageFooter, "PageFooter");
					report3.Body = new BodySection
					{
						Height = new Length?(report.Body.Height),
						Type = "section",
						Name = "Body",
						ReportItems = report.Body.ReportItems.ToArray(),
						Style = report.Body.Style
					};
				}
				else
				{
					// Fixed-page layout: Body is cleared, and only the FixedPage's data set,
					// grouping, sorting, filters, data element settings and pages are carried
					// over. Other items in the model body are not part of the result.
					report3.Body = null;
					report3.FixedPage = new FixedPage
					{
						DataSetName = fixedPage.DataSetName,
						Group = ReportConverter.ConvertGrouping(fixedPage.Grouping),
						SortExpressions = ReportConverter.ConvertSorting(fixedPage.Sorting),
						Filters = ReportConverter.ConvertFilters(fixedPage.Filters),
						DataElementName = fixedPage.DataElementName,
						DataElementOutput = new DataElementOutput?(fixedPage.DataElementOutput),
						Pages = fixedPage.Pages.ToArray()
					};
				}
			}
			else
			{
				// Sectioned reports carry page settings on each section, so the top-level Page is
				// null.
				report3.Page = null;
			}
			report3.CustomProperties = report.CustomProperties;
			// Strips CRLF sequences from each image's ImageData. This changes the image objects of
			// the input report in place before they are added to the result.
			list = new List<EmbeddedImage>();
			for (int i = 0; i < report.EmbeddedImages.Count; i++)
			{
				report.EmbeddedImages[i].ImageData = report.EmbeddedImages[i].ImageData.Replace("\r\n", "");
				list.Add(report.EmbeddedImages[i]);
			}
			report3.EmbeddedImages = list.ToArray();
            // Every model layer is converted through ConvertLayer, keeping the order of
            // report.Layers.
            report3.Layers = Enumerable.ToArray<Layer>(Enumerable.Select<PageReportModel.Layer, Layer>(report.Layers, new Func<PageReportModel.Layer, Layer>(ReportConverter2.ConvertLayer)));
			return report3;
		}

		/// <summary>
		/// Maps one model section to a design section. Its type is FixedPage when the section body
		/// holds a FixedPage item, and Continuous otherwise.
		/// </summary>
		private static ReportSection ConvertSectionToDesign(PageReportModel.Report report, PageReportModel.ReportSection section)
		{
			// Same detection as at the report level: only the first FixedPage in the section body
			// counts.
			PageReportModel.FixedPage fixedPage = Enumerable.FirstOrDefault(Enumerable.OfType<PageReportModel.FixedPage>(section.Body.ReportItems));
			ReportSection reportSection = new ReportSection
			{
				Type = ((fixedPage == null) ? ReportSectionType.Continuous : ReportSectionType.FixedPage),
				Page = ReportConverter2.ConvertSectionPage(section.Page),
				Width = section.Width,
				DataElementName = section.DataElementName,
				DataElementOutput = section.DataElementOutput,
				Name = section.Name,
				Label = section.Label,
				Visibility = section.Visibility
			};
			// Continuous sections get a body and the header and footer from the section page. Each
			// name is prefixed with the section name to keep it unique across sections, e.g.
			// section "Section1" gives "Section1_Body" and "Section1_PageHeader".
			if (fixedPage == null)
			{
				reportSection.Body = ReportConverter2.ConvertBody(section.Body);
				reportSection.PageHeader = ReportConverter2.ConvertPageSection(section.Page.PageHeader, "PageHeader");
				reportSection.PageFooter = ReportConverter2.ConvertPageSection(section.Page.PageFooter, "PageFooter");
				if (reportSection.Body != null)
				{
					reportSection.Body.Name = section.Name + "_" + reportSection.Body.Name;
				}
				if (reportSection.PageHeader != null)
				{
					reportSection.PageHeader.Name = section.Name + "_" + reportSection.PageHeader.Name;
				}
				if (reportSection.PageFooter != null)
				{
					reportSection.PageFooter.Name = section.Name + "_" + reportSection.PageFooter.Name;
				}
			}
			else
			{
				// Fixed-page sections copy the same FixedPage fields as the top-level path and get
				// no body, header or footer.
				reportSection.FixedPage = new FixedPage
				{
					DataSetName = fixedPage.DataSetName,
					Group = ReportConverter.ConvertGrouping(fixedPage.Grouping),
					SortExpressions = ReportConverter.ConvertSorting(fixedPage.Sorting),
					Filters = ReportConverter.ConvertFilters(fixedPage.Filters),
					DataElementName = fixedPage.DataElementName,
					DataElementOutput = new DataElementOutput?(fixedPage.DataElementOutput),
					Pages = fixedPage.Pages.ToArray()
				};
			}
			return reportSection;
		}

		/// <summary>
		/// Produces the same body shape as the top-level continuous path: type "section", name
		/// "Body", items copied into an array.
		/// </summary>
		private static BodySection ConvertBody(PageReportModel.Body body)
		{
			return new BodySection
			{
				Height = new Length?(body.Height),
				Type = "section",
				Name = "Body",
				ReportItems = body.ReportItems.ToArray(),
				Style = body.Style
			};
		}

		/// <summary>
		/// Applies the same width, height, margin and column-spacing fallbacks as the top-level
		/// page. Unlike the top level, orientation is always copied here, including Portrait.
		/// </summary>
		private static Page ConvertSectionPage(ReportSectionPage sectionPage)
		{
			return new Page
			{
				PaperOrientation = new PageReportModel.PaperOrientation?(sectionPage.PaperOrientation),
				PageWidth = new Length?((sectionPage.PageWidth.IsValid ? sectionPage.PageWidth : (Length)"8.5in")),
				PageHeight = new Length?((sectionPage.PageHeight.IsValid ? sectionPage.PageHeight : (Length)"11in")),
				LeftMargin = new Length?((sectionPage.LeftMargin.ToString() != "0in") ? sectionPage.LeftMargin : (Length)(string)null),
				RightMargin = new Length?((sectionPage.RightMargin.ToString() != "0in") ? sectionPage.RightMargin : (Length)(string)null),
				TopMargin = new Length?((sectionPage.TopMargin.ToString() != "0in") ? sectionPage.TopMargin : (Length)(string)null),
				BottomMargin = new Length?((sectionPage.BottomMargin.ToString() != "0in") ? sectionPage.BottomMargin : (Length)(string)null),
				Columns = new int?(sectionPage.Columns),
				ColumnSpacing = new Length?((sectionPage.ColumnSpacing.IsValid ? sectionPage.ColumnSpacing : (Length)"0.5in"))
			};
		}

		/// <summary>
		/// Builds the model report from the design report. Missing optional values are filled with
		/// defaults so the model never gets nulls for these fields: empty strings, ReportDefaults2
		/// values, or fixed lengths.
		/// </summary>
		public static PageReportModel.Report ConvertReport(Report report)
		{
			// A null or empty ReportSections array counts as non-sectioned.
			bool flag = report.ReportSections != null && report.ReportSections.Length != 0;
			// Read up front; it is used only on the non-sectioned continuous path, where it must
			// not be null.
			BodySection body = report.Body;
			PageReportModel.Report result = new PageReportModel.Report
			{
				Name = report.Name,
				Description = (report.Description ?? String.Empty),
				Author = (report.Author ?? String.Empty),
				Language = (report.Language ?? GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString),
                DataElementName = (report.DataElementName ?? "Report"),
				DataElementStyle = (report.DataElementStyle ?? ReportDefaults2.ReportDataElementStyle),
				Code = (report.Code ?? String.Empty),
				ConsumeContainerWhitespace = (report.ConsumeContainerWhitespace ?? ReportDefaults2.ConsumeWhiteSpace),
				CollateBy = (report.CollateBy ?? ReportDefaults2.CollateBy)
			};
			// Sections are appended in array order. Report parts are restored only for sectioned
			// reports; otherwise design-side parts are ignored.
			if (flag)
			{
				ReportSection[] reportSections = report.ReportSections;
				for (int i = 0; i < reportSections.Length; i++)
				{
					ReportSection value = reportSections[i];
					result.ReportSections.Add(ReportConverter2.ConvertSectionToModel(value));
				}
				if (report.ReportParts != null)
				{
					result.ReportParts = new PageReportModel.ReportPartsCollection();
					CollectionExtensions.AddRange<PageReportModel.ReportPartsCollection, PageReportModel.ReportPart>(result.ReportParts, report.ReportParts);
				}
			}
			if (report.Libraries != null)
			{
				result.Libraries = new LibrariesCollection();
				CollectionExtensions.AddRange<LibrariesCollection, PartsLibraryReference>(result.Libraries, report.Libraries);
			}
			// Each missing numbering style or source falls back to its ReportDefaults2 value.
			// Levels are appended to the existing model level list, and a null level gets
			// LevelNumberingStyle.
			if (report.DocumentMap != null)
			{
				PageReportModel.DocumentMap documentMap = result.DocumentMap;
				NumberingStyle? numberingStyle = report.DocumentMap.NumberingStyle;
				documentMap.NumberingStyle = ((numberingStyle != null) ? numberingStyle.GetValueOrDefault() : ReportDefaults2.NumberingStyle);
				DocumentMapSource? source = report.DocumentMap.Source;
				documentMap.Source = ((source != null) ? source.GetValueOrDefault() : ReportDefaults2.DocumentMapSource);
				if (report.DocumentMap.Levels != null)
				{
					result.DocumentMap.Levels.AddRange(Enumerable.Select(report.DocumentMap.Levels, 
                        (NumberingStyle? level) => new DocumentMapLevel
					{
                        NumberingStyle = ((level != null) ? level.GetValueOrDefault() : ReportDefaults2.LevelNumberingStyle)
					}));
				}
			}
			// Clears first so the collection holds exactly the design images afterwards. A null
			// design array leaves it empty.
			result.EmbeddedImages.Clear();
			foreach (EmbeddedImage current in (report.EmbeddedImages ?? Enumerable.Empty<EmbeddedImage>()))
			{
				result.EmbeddedImages.Add(current);
			}
			if (report.Themes != null)
			{
				result.Themes.AddRange(report.Themes);
			}
			// An empty ThemeUri is treated as absent and not assigned.
			if (!String.IsNullOrEmpty(report.ThemeUri))
			{
				result.ThemeUri = report.ThemeUri;
			}
			// A missing start page number becomes 1.
			result.StartPageNumber = report.StartPageNumber.GetValueOrDefault(1);
			DataSourceCollection dataSources = result.DataSources;
			IEnumerable<DataSource> reportDataSources = report.DataSources;
			// A null data source, data set, custom property, parameter or slicer array simply adds
			// nothing.
			CollectionExtensions.AddRange<DataSourceCollection, DataSource>(dataSources, reportDataSources ?? Enumerable.Empty<DataSource>());
			if (report.DataSets != null)
			{
				foreach (PageReportModel.DataSet current2 in report.DataSets)
				{
					result.DataSets.Add(current2);
				}
			}
			CustomPropertyDefinitionCollection customProperties = result.CustomProperties;
			IEnumerable<CustomPropertyDefinition> reportCustomProperties = report.CustomProperties;
			customProperties.AddRange(reportCustomProperties ?? Enumerable.Empty<CustomPropertyDefinition>());
			CollectionExtensions.AddRange<PageReportModel.ReportParameterCollection, PageReportModel.ReportParameter>(result.ReportParameters, 
                report.ReportParameters ?? Enumerable.Empty<PageReportModel.ReportParameter>());
			CollectionExtensions.AddRange<PageReportModel.ReportSlicersCollection, PageReportModel.ReportSlicer>(result.ReportSlicers, 
                report.ReportSlicers ?? Enumerable.Empty<PageReportModel.ReportSlicer>());
			// Top-level page settings are read only for non-sectioned reports, and report.Page is
			// expected to be present here. Missing width becomes 6.5in, missing page size becomes
			// 8.5in by 11in, and missing margins become 0in.
			if (!flag)
			{
                Length? width = report.Width;
				result.Width = ((width != null) ? width.GetValueOrDefault() : (Length)"6.5in");
				result.PageHeader = ReportConverter2.ConvertPageHeaderFooter(report.PageHeader);
				result.PageFooter = ReportConverter2.ConvertPageHeaderFooter(report.PageFooter);
				Page page = report.Page;
				if (page.PaperOrientation.HasValue)
				{
					result.PaperOrientation = page.PaperOrientation.Value;
				}
				width = page.PageWidth;
				result.PageWidth = ((width != null) ? width.GetValueOrDefault() : (Length)"8.5in");
				width = page.PageHeight;
                result.PageHeight = ((width != null) ? width.GetValueOrDefault() : (Length)"11in");
				width = page.LeftMargin;
				result.LeftMargin = ((width != null) ? width.GetValueOrDefault() : (Length)"0in");
				width = page.RightMargin;
                result.RightMargin = ((width != null) ? width.GetValueOrDefault() : (Length)"0in");
				width = page.TopMargin;
				result.TopMargin = ((width != null) ? width.GetValueOrDefault() : (Length)"0in");
				width = page.BottomMargin;
				result.BottomMargin = ((width != null) ? width.GetValueOrDefault() : (Length)"0in");
				// Continuous body: height defaults to 2in, style to a new Style, columns to 1 and
				// column spacing to zero, and the design items are appended.
				if (report.FixedPage == null)
				{
					PageReportModel.Body body2 = new PageReportModel.Body();
					width = body.Height;
					body2.Height = ((width != null) ? width.GetValueOrDefault() : (Length)"2in");
					body2.Style = (body.Style ?? new Style());
					body2.Columns = page.Columns.GetValueOrDefault(1);
					width = page.ColumnSpacing;
					body2.ColumnSpacing = ((width != null) ? width.GetValueOrDefault() : Length.Zero);
					result.Body = body2;
					ReportItemCollection bodyItems = result.Body.ReportItems;
					IEnumerable<ReportItem> reportItems = body.ReportItems;
					bodyItems.AddRange(reportItems ?? Enumerable.Empty<ReportItem>());
				}
				else
				{
					// Fixed-page report: a Body as tall as the page (11in if unset) is created to
					// hold the FixedPage as its only item.
					result.Body = new PageReportModel.Body
					{
						Height = (page.PageHeight ?? (Length)"11in"),
						Style = new Style()
					};
					// An empty name becomes "FixedPage1". If grouping conversion gives null, an
					// empty Grouping is used instead.
					PageReportModel.FixedPage fixedPage = new PageReportModel.FixedPage
					{
						Name = (String.IsNullOrEmpty(report.FixedPage.Name) ? "FixedPage1" : report.FixedPage.Name),
						DataSetName = (report.FixedPage.DataSetName ?? String.Empty),
						Grouping = (ReportConverter.ConvertGrouping(report.FixedPage.Group) ?? new PageReportModel.Grouping()),
						DataElementName = (report.FixedPage.DataElementName ?? String.Empty),
						DataElementOutput = (report.FixedPage.DataElementOutput ?? ReportDefaults2.DataElementOutput)
					};
					CollectionExtensions.AddRange<PageReportModel.PageCollection, PageReportModel.Page>(fixedPage.Pages, 
                        report.FixedPage.Pages ?? Enumerable.Empty<PageReportModel.Page>());
					fixedPage.Sorting.AddRange(ReportConverter.ConvertSorting(report.FixedPage.SortExpressions));
					// A null filter array is turned into an empty one before ConvertFilters is
					// called.
					CollectionExtensions.AddRange<IList<PageReportModel.Filter>, PageReportModel.Filter>(fixedPage.Filters, 
                        ReportConverter.ConvertFilters(report.FixedPage.Filters ?? new Filter[0]));
					result.Body.ReportItems.Add(fixedPage);
				}
			}
			if (report.Layers != null)
			{
				// Works on a copy so that removing the default layer does not touch the design
				// array.
				ICollection<Layer> collection = Enumerable.ToList(report.Layers);
				// A design layer named "default" is not added as a new layer. Its settings are
				// applied to the model's existing DefaultLayer, and it is then taken out of the
				// list of layers to add.
				Layer layer = Enumerable.FirstOrDefault(report.Layers, (Layer candidate) => candidate.Name == "default");
				if (layer != null)
				{
					ReportConverter2.ApplyLayer(result.Layers.DefaultLayer, layer);
					collection.Remove(layer);
				}
				// Remaining layers use the same fallbacks as ApplyLayer: unlocked, all target
				// devices, zero transparency, visible, data fields visible.
				CollectionExtensions.AddRange<PageReportModel.LayerCollection, PageReportModel.Layer>(result.Layers, 
                    Enumerable.ToArray(Enumerable.Select(collection, (Layer source) => new PageReportModel.Layer
					{
						Name = source.Name,
						DesignerLock = source.DesignerLock.GetValueOrDefault(),
						TargetDevice = source.TargetDevice.GetValueOrDefault(PageReportModel.TargetDevices.All),
						DesignerTransparency = source.DesignerTransparency.GetValueOrDefault(),
						DesignerVisible = source.DesignerVisible.GetValueOrDefault(true),
						DesignerDataFieldVisible = source.DesignerDataFieldVisible.GetValueOrDefault(true)
					})));
			}
			if (report.LocalizationResources != null)
			{
				// Resources with no items are skipped. Each other resource is found by its
				// language through the model collection's indexer, and its items are added one by
				// one as name/value pairs.
				CollectionExtensions.ForEach<LocalizationResource>(report.LocalizationResources, delegate(LocalizationResource resource)
				{
                    if (resource.Data.Length == 0) { return; }
                    var locResource = result.LocalizationResources[resource.Language];
					CollectionExtensions.ForEach<LocalizationItem>(resource.Data, (LocalizationItem item) => locResource.AddResourceValue(item.Name, item.Value));
				});
			}
			// Null or empty class and code-module arrays add nothing.
			if (report.Classes != null && report.Classes.Length != 0)
			{
				result.Classes.AddRange(report.Classes);
			}
			if (report.CodeModules != null && report.CodeModules.Length != 0)
			{
				result.CodeModules.AddRange(report.CodeModules);
			}
			// When the design custom properties include one named "LayoutOrder",
			// report.LayoutOrder is not copied and that property is removed from the model's
			// custom properties. Otherwise the design LayoutOrder is assigned directly.
			CustomPropertyDefinition customPropertyDefinition = (report.CustomProperties == null) ? null : Enumerable.FirstOrDefault(report.CustomProperties, (CustomPropertyDefinition property) => property.Name == "LayoutOrder");
			if (customPropertyDefinition == null)
			{
				result.LayoutOrder = report.LayoutOrder;
			}
			else
			{
				result.LayoutOrder = result.LayoutOrder;
				result.CustomProperties.Remove(customPropertyDefinition);
			}
			return result;
		}

		/// <summary>
		/// Maps one design section to a model section. The label falls back to DisplayName when
		/// Label is null, and a null Visibility becomes a new Visibility.
		/// </summary>
		private static PageReportModel.ReportSection ConvertSectionToModel(ReportSection section)
		{
			PageReportModel.ReportSection reportSection = new PageReportModel.ReportSection
			{
				Name = section.Name,
				Page = ReportConverter2.ConvertPage(section.Page),
				Width = section.Width,
				DataElementName = section.DataElementName,
				DataElementOutput = section.DataElementOutput,
				Label = (section.Label ?? section.DisplayName),
				Visibility = (section.Visibility ?? new PageReportModel.Visibility())
			};
			// Any type other than Continuous is treated as fixed page, which requires
			// section.FixedPage to be non-null.
			if (section.Type == ReportSectionType.Continuous)
			{
				// Continuous section: body height defaults to 2in, and header and footer go onto
				// the section page built by ConvertPage above.
				PageReportModel.Body body = new PageReportModel.Body();
				Length? height = section.Body.Height;
				body.Height = ((height != null) ? height.GetValueOrDefault() : (Length)"2in");
				body.Style = (section.Body.Style ?? new Style());
				reportSection.Body = body;
				reportSection.Page.PageHeader = ReportConverter2.ConvertPageHeaderFooter(section.PageHeader);
				reportSection.Page.PageFooter = ReportConverter2.ConvertPageHeaderFooter(section.PageFooter);
				ReportItemCollection bodyItems = reportSection.Body.ReportItems;
				IEnumerable<ReportItem> reportItems = section.Body.ReportItems;
				bodyItems.AddRange(reportItems ?? Enumerable.Empty<ReportItem>());
			}
			else
			{
				// Fixed-page section: same layout as the top-level fixed-page path, a body as tall
				// as the page (11in if unset) holding only the FixedPage.
				reportSection.Body = new PageReportModel.Body
				{
					Height = (section.Page.PageHeight ?? (Length)"11in"),
					Style = new Style()
				};
				PageReportModel.FixedPage fixedPage = new PageReportModel.FixedPage
				{
					Name = (String.IsNullOrEmpty(section.FixedPage.Name) ? "FixedPage1" : section.FixedPage.Name),
					DataSetName = (section.FixedPage.DataSetName ?? String.Empty),
					Grouping = ReportConverter.ConvertGrouping(section.FixedPage.Group),
					DataElementName = (section.FixedPage.DataElementName ?? String.Empty),
					DataElementOutput = (section.FixedPage.DataElementOutput ?? ReportDefaults2.DataElementOutput)
				};
				CollectionExtensions.AddRange<PageReportModel.PageCollection, PageReportModel.Page>(fixedPage.Pages, 
                    section.FixedPage.Pages ?? Enumerable.Empty<PageReportModel.Page>());
				fixedPage.Sorting.AddRange(ReportConverter.ConvertSorting(section.FixedPage.SortExpressions));
				CollectionExtensions.AddRange<IList<PageReportModel.Filter>, PageReportModel.Filter>(fixedPage.Filters, 
                    ReportConverter.ConvertFilters(section.FixedPage.Filters ?? new Filter[0]));
				reportSection.Body.ReportItems.Add(fixedPage);
			}
			return reportSection;
		}

		/// <summary>
		/// Turns a design page into a section page. Unset sizes become 8.5in by 11in, margins 0in,
		/// columns 1 and spacing zero.
		/// </summary>
		private static PageReportModel.ReportSectionPage ConvertPage(Page page)
		{
			PageReportModel.ReportSectionPage sectionPage = new PageReportModel.ReportSectionPage
			{
                PageWidth = ((page.PageWidth == null) ? (Length)"8.5in" : page.PageWidth.GetValueOrDefault()),
                PageHeight = ((page.PageHeight == null) ? (Length)"11in" : page.PageHeight.GetValueOrDefault()),
                LeftMargin = ((page.LeftMargin == null) ? (Length)"0in" : page.LeftMargin.GetValueOrDefault()),
                RightMargin = ((page.RightMargin == null) ? (Length)"0in" : page.RightMargin.GetValueOrDefault()),
                TopMargin = ((page.TopMargin == null) ? (Length)"0in" : page.TopMargin.GetValueOrDefault()),
                BottomMargin = ((page.BottomMargin == null) ? (Length)"0in" : page.BottomMargin.GetValueOrDefault()),
                Columns = page.Columns.GetValueOrDefault(1),
                ColumnSpacing = ((page.ColumnSpacing == null) ? Length.Zero : page.ColumnSpacing.GetValueOrDefault())
			};
			// An explicit orientation wins. Otherwise it is inferred from the resolved size: 11in
			// wide by 8.5in high gives Landscape, while 8.5in by 11in, or a square page, gives
			// Portrait because the test is strictly greater-than.
			sectionPage.PaperOrientation = (page.PaperOrientation ?? 
                (sectionPage.PageWidth > sectionPage.PageHeight ? PageReportModel.PaperOrientation.Landscape : PageReportModel.PaperOrientation.Portrait));
			return sectionPage;
		}

		/// <summary>
		/// Copies design layer settings onto an existing model layer with the same fallbacks used
		/// for new layers. The target's name is left unchanged.
		/// </summary>
		private static void ApplyLayer(PageReportModel.Layer target, Layer source)
		{
			target.DesignerLock = source.DesignerLock.GetValueOrDefault();
			target.TargetDevice = source.TargetDevice.GetValueOrDefault(PageReportModel.TargetDevices.All);
			target.DesignerTransparency = source.DesignerTransparency.GetValueOrDefault();
			target.DesignerVisible = source.DesignerVisible.GetValueOrDefault(true);
			target.DesignerDataFieldVisible = source.DesignerDataFieldVisible.GetValueOrDefault(true);
		}

		/// <summary>
		/// Wraps every model layer value in a nullable, so each field is written, default values
		/// included.
		/// </summary>
		private static Layer ConvertLayer(PageReportModel.Layer layer)
		{
			return new Layer
			{
				DesignerLock = new bool?(layer.DesignerLock),
				Name = layer.Name,
				TargetDevice = new PageReportModel.TargetDevices?(layer.TargetDevice),
				DesignerTransparency = new float?(layer.DesignerTransparency),
				DesignerVisible = new bool?(layer.DesignerVisible),
				DesignerDataFieldVisible = new bool?(layer.DesignerDataFieldVisible)
			};
		}

		/// <summary>
		/// Null or empty slicer collections give null rather than an empty array.
		/// </summary>
		private static PageReportModel.ReportSlicer[] ConvertSlicers(PageReportModel.ReportSlicersCollection slicers)
		{
			if (slicers == null || slicers.Count <= 0)
			{
				return null;
			}
			return Enumerable.ToArray<PageReportModel.ReportSlicer>(slicers);
		}

		/// <summary>
		/// Copies parameters by index into a new array of the same length, so an empty collection
		/// gives an empty array, not null.
		/// </summary>
		private static PageReportModel.ReportParameter[] ConvertParameters(PageReportModel.ReportParameterCollection parameters)
		{
			PageReportModel.ReportParameter[] array = new PageReportModel.ReportParameter[parameters.Count];
			for (int i = 0; i < parameters.Count; i++)
			{
				array[i] = parameters[i];
			}
			return array;
		}

		/// <summary>
		/// A null header or footer gives null. Otherwise a "pagesection" with the given name,
		/// height, print flags, style and items is built.
		/// </summary>
		private static PageSection ConvertPageSection(PageReportModel.PageHeaderFooter headerFooter, string name)
		{
			if (headerFooter == null)
			{
				return null;
			}
			return new PageSection
			{
				Type = "pagesection",
				Name = name,
				Height = new Length?(headerFooter.Height),
				PrintOnFirstPage = new bool?(headerFooter.PrintOnFirstPage),
				PrintOnLastPage = new bool?(headerFooter.PrintOnLastPage),
				Style = headerFooter.Style,
				ReportItems = headerFooter.ReportItems.ToArray()
			};
		}

		/// <summary>
		/// Reverse of ConvertPageSection: null stays null. A missing height becomes 0.25in, both
		/// print flags default to true, a missing style becomes a new Style, and null items add
		/// nothing.
		/// </summary>
		private static PageReportModel.PageHeaderFooter ConvertPageHeaderFooter(PageSection section)
		{
			if (section == null)
			{
				return null;
			}
			PageReportModel.PageHeaderFooter pageHeaderFooter = new PageReportModel.PageHeaderFooter();
		    Length? height = section.Height;
			pageHeaderFooter.Height = ((height != null) ? height.GetValueOrDefault() : (Length)"0.25in");
			pageHeaderFooter.PrintOnFirstPage = section.PrintOnFirstPage.GetValueOrDefault(true);
			pageHeaderFooter.PrintOnLastPage = section.PrintOnLastPage.GetValueOrDefault(true);
			pageHeaderFooter.Style = (section.Style ?? new Style());
			ReportItemCollection headerFooterItems = pageHeaderFooter.ReportItems;
			IEnumerable<ReportItem> reportItems = section.ReportItems;
			headerFooterItems.AddRange(reportItems ?? Enumerable.Empty<ReportItem>());
			return pageHeaderFooter;
		}
	}
}
