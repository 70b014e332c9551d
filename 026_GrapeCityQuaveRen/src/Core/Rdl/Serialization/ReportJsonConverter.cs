/*
 * Converts between the in-memory Report model and its JSON form when used as a Newtonsoft.Json
 * converter, passing through an intermediate design object (ReportShim) in both directions.
 * WriteJson copies report fields into the shim and serializes it to a JObject. It then renames its
 * pages and writes the result. ReadJson deserializes the shim and rebuilds a new Report, supplying
 * defaults wherever the JSON left a value null. A report is laid out either as a section body or
 * as a single FixedPage, and each direction switches on which one is present. Paper orientation
 * lives in Page.PageOrientation in JSON but in a custom property in the model, and the two
 * directions move it between those places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;
using ReportShim = GrapeCity.QuaveRen.Rdl.Json.Design.Report;
using DocumentMap = GrapeCity.QuaveRen.Rdl.Json.Design.DocumentMap;
using BodySection = GrapeCity.QuaveRen.Rdl.Json.Design.BodySection;
using PageSection = GrapeCity.QuaveRen.Rdl.Json.Design.PageSection;
using LocalizationResource = GrapeCity.QuaveRen.Rdl.Json.Design.LocalizationResource;
using LocalizationItem = GrapeCity.QuaveRen.Rdl.Json.Design.LocalizationItem;
using JsonDesign = GrapeCity.QuaveRen.Rdl.Json.Design;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// CanConvert accepts Report and any type derived from it, so this converter handles every
	/// report the serializer meets.
	/// </summary>
	internal sealed class ReportJsonConverter : JsonConverter
	{
		/// <summary>
		/// Custom property name carrying orientation in the model; WriteJson lifts it into the page
		/// settings and drops it from the list, ReadJson appends it back.
		/// </summary>
		private const string PaperOrientationCustomProperty = "PaperOrientation";

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			ReportShim reportShim;
			var report = (Report)value;
			// Only the first FixedPage among the body items counts; its presence makes the output
			// a fixed-page layout with a null Body instead of a section body.
			var fixedPage = report.Body.ReportItems.OfType<FixedPage>().FirstOrDefault();
			var embeddedImages = new List<EmbeddedImage>();
			var transformationInfos = ReportExtensions2.TransformItems(report);
			// An empty or null name is written as "Report". Invalid page sizes fall back to 8.5in
			// by 11in, and an invalid column spacing falls back to 0.5in. Orientation starts as
			// Portrait and may be overwritten further down.
			reportShim = new ReportShim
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
				DocumentMap = new DocumentMap
				{
					Source = report.DocumentMap.Source,
					NumberingStyle = report.DocumentMap.NumberingStyle,
					Levels = report.DocumentMap.Levels.Select(x => (NumberingStyle?)x.NumberingStyle).ToArray()
				},
				Width = report.Width,
				Body = fixedPage != null ? null : new BodySection(),
				Page =
				{
					PageWidth = report.PageWidth.IsValid ? report.PageWidth : "8.5in",
					PageHeight = report.PageHeight.IsValid ? report.PageHeight : "11in",
					PageOrientation = PaperOrientation.Portrait,
					LeftMargin = report.LeftMargin,
					RightMargin = report.RightMargin,
					TopMargin = report.TopMargin,
					BottomMargin = report.BottomMargin,
					Columns = report.Body.Columns,
					ColumnSpacing = report.Body.ColumnSpacing.IsValid ? report.Body.ColumnSpacing : "0.5in"
				},
				PageHeader = TransformHeaderFooter(report.PageHeader, "PageHeader"),
				PageFooter = TransformHeaderFooter(report.PageFooter, "PageFooter"),
				ReportParameters = TransformReportParameters(report.ReportParameters),
				Code = report.Code,
				ConsumeContainerWhitespace = report.ConsumeContainerWhitespace,
				LocalizationResources = report.LocalizationResources
					.Select(lr => new LocalizationResource
					{
						Language = lr.Key,
						Data = lr.Value.Data
							.Select(d => new LocalizationItem
							{
								Name = d.Key,
								Value = d.Value
							})
							.ToArray()
					})
					.ToArray(),
				TransformationInfo = transformationInfos,
				ThemeUri = report.ThemeUri,
				Themes = report.Themes.Cast<string>().ToArray()
			};
			// Body was created in the initializer exactly when fixedPage is null, so it exists
			// here and only needs filling.
			if (fixedPage == null)
			{
				reportShim.Body.Height = report.Body.Height;
				reportShim.Body.Type = "section";
				reportShim.Body.Name = "Body";
				reportShim.Body.ReportItems = report.Body.ReportItems.ToArray();
				reportShim.Body.Style = report.Body.Style;
			}
			else
			{
				// Grouping, sorting and filters go through ReportConverter2; CollateBy is written
				// only in this fixed-page branch and is read back only in the matching branch of
				// ReadJson.
				reportShim.FixedPage = new JsonDesign.FixedPage()
				{
					DataSetName = fixedPage.DataSetName,
					Group = ReportConverter2.ConvertGrouping(fixedPage.Grouping),
					SortExpressions = ReportConverter2.ConvertSorting(fixedPage.Sorting),
					Filters = ReportConverter2.ConvertFilters(fixedPage.Filters),
					DataElementName = fixedPage.DataElementName,
					DataElementOutput = fixedPage.DataElementOutput,
					Pages = fixedPage.Pages.ToArray()
				};
				reportShim.CollateBy = report.CollateBy;
			}

			// The callback replaces the Portrait default with the converted custom-property value
			// when the helper invokes it.
			CustomReportItemMappersExt.SetIfNotNull(report.CustomProperties, PaperOrientationCustomProperty, ei => reportShim.Page.PageOrientation = ReportConverter2.ConvertOrientation(ei));
			// Null custom properties act as an empty list, and the orientation entry is filtered
			// out; for example [PaperOrientation, Foo] is written as [Foo].
			reportShim.CustomProperties = (report.CustomProperties ?? Enumerable.Empty<CustomPropertyDefinition>()).Where(cp => cp.Name != PaperOrientationCustomProperty).ToArray();

			// This changes the caller's report itself: each image's data loses its "\r\n" pairs
			// before it is collected, while a lone "\n" stays.
			for (int i = 0; i < report.EmbeddedImages.Count; i++)
			{
				report.EmbeddedImages[i].ImageData = report.EmbeddedImages[i].ImageData.Replace("\r\n", "");
				embeddedImages.Add(report.EmbeddedImages[i]);
			}

			reportShim.EmbeddedImages = embeddedImages.ToArray();

			reportShim.Layers = report.Layers.Select(layer => new JsonDesign.Layer
			{
				DesignerLock = layer.DesignerLock,
				Name = layer.Name,
				TargetDevice = layer.TargetDevice,
				DesignerTransparency = layer.DesignerTransparency,
				DesignerVisible = layer.DesignerVisible
			}).ToArray();


			// Serializing with the caller's serializer keeps its settings and converters for the
			// nested parts; the patch must run before WriteTo.
			var jObj = Newtonsoft.Json.Linq.JObject.FromObject(reportShim, serializer);
			PatchReport(jObj);
			jObj.WriteTo(writer);
           

        }

		/// <summary>
		/// Only a top-level "Pages" array is touched; if the property is missing or not an array,
		/// nothing changes.
		/// </summary>
		private static void PatchReport(JObject obj)
		{
			var pages = obj.GetValue("Pages") as JArray;
			if (pages == null)
				return;
			for (int i = 0; i < pages.Count; i++)
			{
				// Names are numbered from one by position and replace any existing name, so three
				// pages become Page1, Page2 and Page3.
				pages[i]["Name"] = "Page" + (i + 1).ToString();
			}
		}

		/// <summary>
		/// Model-to-JSON header or footer; a missing section stays null, and the caller's name
		/// ("PageHeader" or "PageFooter") labels it.
		/// </summary>
		private static PageSection TransformHeaderFooter(PageHeaderFooter section, string name)
		{
			if (section == null)
				return null;

			return new PageSection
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
		/// JSON-to-model counterpart: null stays null. A missing height becomes 0.25in, missing
		/// print flags become true, and a missing style becomes an empty Style.
		/// </summary>
		private static PageHeaderFooter TransformHeaderFooter(PageSection section)
		{
			if (section == null)
				return null;
			var newsection = new PageHeaderFooter
			{
				Height = section.Height ?? "0.25in",
				PrintOnFirstPage = section.PrintOnFirstPage ?? true,
				PrintOnLastPage = section.PrintOnLastPage ?? true,
				Style = section.Style ?? new Style(),
			};
			newsection.ReportItems.AddRange(section.ReportItems ?? Enumerable.Empty<ReportItem>());

			return newsection;
		}


		/// <summary>
		/// existingValue is ignored; a fresh Report is always built from the deserialized shim.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
            ReportShim reportShim = serializer.Deserialize<ReportShim>(reader);
			var result = new Report
			{
				Name = reportShim.Name,
				Description = reportShim.Description ?? string.Empty,
				Author = reportShim.Author ?? string.Empty,
				Language = reportShim.Language ?? ExpressionInfo.EmptyString,
				DataElementName = reportShim.DataElementName ?? "Report",
				DataElementStyle = reportShim.DataElementStyle ?? DefaultValues3.ReportDataElementStyle,
				Width = reportShim.Width ?? "6.5in",
				Code = reportShim.Code ?? string.Empty,
				ConsumeContainerWhitespace = reportShim.ConsumeContainerWhitespace ?? DefaultValues3.ConsumeWhiteSpace,
				PageWidth = reportShim.Page.PageWidth ?? "8.5in",
				PageHeight = reportShim.Page.PageHeight ?? "11in",
				LeftMargin = reportShim.Page.LeftMargin ?? "1in",
				RightMargin = reportShim.Page.RightMargin ?? "1in",
				TopMargin = reportShim.Page.TopMargin ?? "1in",
				BottomMargin = reportShim.Page.BottomMargin ?? "1in",
				PageHeader = TransformHeaderFooter(reportShim.PageHeader),
				PageFooter = TransformHeaderFooter(reportShim.PageFooter)
			};

			// Without a document map in the JSON, the new Report keeps its own document map
			// settings. Each null level style takes the level default.
			if (reportShim.DocumentMap != null)
			{
				result.DocumentMap.NumberingStyle = reportShim.DocumentMap.NumberingStyle ?? DefaultValues3.NumberingStyle;
				result.DocumentMap.Source = reportShim.DocumentMap.Source ?? DefaultValues3.DocumentMapSource;
				if (reportShim.DocumentMap.Levels != null)
				{
					result.DocumentMap.Levels.AddRange(reportShim.DocumentMap.Levels.Select(
						x => new DocumentMapLevel { NumberingStyle = x ?? DefaultValues3.LevelNumberingStyle })
						                     );
				}
			}
			// Clearing first makes the result hold exactly the images from the JSON; a null list
			// leaves it empty.
			result.EmbeddedImages.Clear();
			foreach (var image in (reportShim.EmbeddedImages ?? Enumerable.Empty<EmbeddedImage>()))
			{
				result.EmbeddedImages.Add(image);
			}

			if (reportShim.Themes != null)
			{
				result.Themes.AddRange(reportShim.Themes);
			}
			// An empty or null ThemeUri keeps the Report's existing value.
			if (!String.IsNullOrEmpty(reportShim.ThemeUri))
			{
				result.ThemeUri = reportShim.ThemeUri;
			}
			result.StartPageNumber = reportShim.StartPageNumber ?? 1;
			result.DataSources.AddRange(reportShim.DataSources ?? Enumerable.Empty<DataSource>());

			if(reportShim.DataSets != null)
			{
				foreach (var dataset in reportShim.DataSets)
				{
					result.DataSets.Add(dataset);
				}
			}

			result.CustomProperties.AddRange(reportShim.CustomProperties ?? Enumerable.Empty<CustomPropertyDefinition>());
			// The orientation entry is appended after the others, restoring what WriteJson
			// stripped out.
			result.CustomProperties.Add(new CustomPropertyDefinition(PaperOrientationCustomProperty, ReportConverter2.ConvertOrientation(reportShim.Page.PageOrientation)));
			(reportShim.ReportParameters ?? Enumerable.Empty<ReportParameter>()).ForEach(rp => result.ReportParameters.Add(rp));

			// Section layout: missing columns mean 1 and missing spacing means zero, while
			// WriteJson writes 0.5in for an invalid spacing.
			if (reportShim.FixedPage == null)
			{
				result.Body = new Body
				{
					Height = reportShim.Body.Height ?? "2in",
					Style = reportShim.Body.Style ?? new Style(),
					Columns = reportShim.Page.Columns ?? 1,
					ColumnSpacing = reportShim.Page.ColumnSpacing ?? Length.Zero
				};
				result.Body.ReportItems.AddRange(reportShim.Body.ReportItems ?? Enumerable.Empty<ReportItem>());
			}
			else
			{
				// In the fixed-page layout the body is as tall as the page (11in if unset), with
				// an empty style, and its only item is the FixedPage.
				result.Body = new Body { Height = reportShim.Page.PageHeight ?? "11in", Style = new Style() };
				var fixedPage = new FixedPage
				{
					DataSetName = reportShim.FixedPage.DataSetName ?? string.Empty,
					Grouping = ReportConverter2.ConvertGrouping(reportShim.FixedPage.Group),
					DataElementName = reportShim.FixedPage.DataElementName ?? string.Empty,
					DataElementOutput = reportShim.FixedPage.DataElementOutput ?? DefaultValues3.DataElementOutput
				};
				fixedPage.Pages.AddRange(reportShim.FixedPage.Pages ?? Enumerable.Empty<PageReportModel.Page>());
				fixedPage.Sorting.AddRange(ReportConverter2.ConvertSorting(reportShim.FixedPage.SortExpressions));
				// Null filters become an empty array before conversion; sort expressions are
				// passed on as they are.
				fixedPage.Filters.AddRange(ReportConverter2.ConvertFilters(reportShim.FixedPage.Filters ?? new JsonDesign.Filter[0]));
				result.Body.ReportItems.Add(fixedPage);
				result.CollateBy = reportShim.CollateBy ?? DefaultValues3.CollateBy;
			}
			// The first layer named exactly "default" is copied onto the existing DefaultLayer
			// instead of being added. Remove drops only that first match, so a second "default" is
			// added as an ordinary layer.
			if (reportShim.Layers != null)
			{
				var layers = reportShim.Layers.ToList();
				var defaultLayer = reportShim.Layers.FirstOrDefault(l => l.Name == "default");
				if (defaultLayer != null)
				{
					SetLayer(result.Layers.DefaultLayer, defaultLayer);
					layers.Remove(defaultLayer);
				}
				
				result.Layers.AddRange(layers.Select(ToPageLayer).ToArray());
			}
			
			if (reportShim.LocalizationResources != null)
			{
				reportShim
					.LocalizationResources
					.ForEach(lr =>
					{
						// Languages without entries are skipped; the others add each name and
						// value to the resource the indexer returns for that language.
						if (lr.Data.Length == 0)
							return;
						var locResource = result.LocalizationResources[lr.Language];
				lr.Data.ForEach(d=>locResource.AddResourceValue(d.Name, d.Value));
                    });
			}
			return result;
		}

		/// <summary>
		/// The name is not copied because the target is already the default layer; the other fields
		/// use the same defaults as ToPageLayer.
		/// </summary>
		private static void SetLayer(PageReportModel.Layer target, JsonDesign.Layer source)
		{

			target.DesignerLock = source.DesignerLock ?? false;
			// A missing target device means all devices.
			target.TargetDevice = (TargetDevices?)source.TargetDevice ?? TargetDevices.All;
			target.DesignerTransparency = source.DesignerTransparency ?? 0;
			target.DesignerVisible = source.DesignerVisible ?? true;
		}
		private static PageReportModel.Layer ToPageLayer(JsonDesign.Layer layer)
		{
			var pageLayer = new PageReportModel.Layer
			{
				Name = layer.Name,
				DesignerLock = layer.DesignerLock ?? false,
				TargetDevice = (TargetDevices?)layer.TargetDevice ?? TargetDevices.All,
				DesignerTransparency = layer.DesignerTransparency ?? 0,
				DesignerVisible = layer.DesignerVisible ?? true

			};
			return pageLayer;
		}
		/// <summary>
		/// Copies the parameters into an array of the same length, in the same order.
		/// </summary>
		private static PageReportModel.ReportParameter[] TransformReportParameters(ReportParameterCollection reportParameters)
		{
			var result = new PageReportModel.ReportParameter[reportParameters.Count];
			for (int i = 0; i < reportParameters.Count; i++)
			{
				result[i] = reportParameters[i];
			}
			return result;
		}
		public override bool CanConvert(Type objectType)
		{
			return typeof(Report).IsAssignableFrom(objectType);
		}

	}


}
