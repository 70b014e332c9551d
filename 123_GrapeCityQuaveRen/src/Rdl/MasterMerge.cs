using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Rdl
{
	/// <summary>
	/// Class containing functionality to merge and unmerge master and content reports.
	/// </summary>
	public static class MasterMerge
	{
		private const string ContentPlaceHolderTypeName = "ContentPlaceHolder";
		private const string SharedMasterReportScheme = "server:";
		private const string ReportServerUri = "ReportServerUri";

		/// <summary>
		/// Merges a content report into a master report.
		/// </summary>
		/// <param name="targetReport">Target report (content report) that will be merged into.</param>
		/// <param name="sourceReport">Source report (master report) that will be added to the target report.</param>
		/// <exception cref="ArgumentNullException">targetReport or sourceReport is null.</exception>
		public static void MergeSourceIntoTarget(Report targetReport, Report sourceReport)
		{
			if (targetReport == null)
				throw new ArgumentNullException("targetReport");
			if (sourceReport == null)
				throw new ArgumentNullException("sourceReport");

			//clear custom properties
			targetReport.CustomProperties.Clear();

			//Set IsMaster flag
			targetReport.IsMaster = false;
			// The merged report takes the master's own MasterReport and Name, not the content's.
			targetReport.MasterReport = sourceReport.MasterReport;
			targetReport.Name = sourceReport.Name;

			//Merge the report properties
			if (sourceReport.Author.Length > 0)
				targetReport.Author = sourceReport.Author;
			if (sourceReport.Description.Length > 0)
				targetReport.Description = sourceReport.Description;
			if (!sourceReport.Language.IsEmptyString)
				targetReport.Language = sourceReport.Language;
			if (sourceReport.DataTransform.Length > 0)
				targetReport.DataTransform = sourceReport.DataTransform;
			if (sourceReport.DataSchema.Length > 0)
				targetReport.DataSchema = sourceReport.DataSchema;
			// "Report" is treated as an unset element name, so it never overwrites the content's
			// value. The comparison is case-sensitive, so "report" would still be copied.
			if (sourceReport.DataElementName.Length > 0 && string.Compare(sourceReport.DataElementName, "Report", false, CultureInfo.InvariantCulture) != 0)
				targetReport.DataElementName = sourceReport.DataElementName;
			if (sourceReport.Custom.InnerXML.Length > 0)
				targetReport.Custom.InnerXML = sourceReport.Custom.InnerXML;
			if (sourceReport.ThemeUri.Length > 0)
				targetReport.ThemeUri = sourceReport.ThemeUri;
			// This reduces to "source is nonzero". A zero in the master never clears the content
			// value. For example, target 30 and source 0 keeps 30, while target 0 and source 60
			// gives 60.
			if ((targetReport.AutoRefresh == 0 && sourceReport.AutoRefresh != 0) || (targetReport.AutoRefresh != 0 && sourceReport.AutoRefresh != 0))
				targetReport.AutoRefresh = sourceReport.AutoRefresh;
			// Same rule as AutoRefresh: the source style wins whenever it is not AttributeNormal,
			// and an AttributeNormal source never resets a non-default target value.
			if (targetReport.DataElementStyle == DataElementStyle.AttributeNormal && sourceReport.DataElementStyle != DataElementStyle.AttributeNormal
				|| targetReport.DataElementStyle != DataElementStyle.AttributeNormal && sourceReport.DataElementStyle != DataElementStyle.AttributeNormal)
				targetReport.DataElementStyle = sourceReport.DataElementStyle;

			//Merge LocalizationResources
			if (sourceReport.LocalizationResources.Count > 0)
				MergeLocalizationResources(targetReport.LocalizationResources, sourceReport.LocalizationResources);

			if (sourceReport.Code.Length > 0)
			{
				// The CRLF separator is added only between two non-empty code blocks, so the
				// merged code never starts with a blank line.
				if (targetReport.Code.Length > 0)
					targetReport.Code += "\r\n";

				targetReport.Code += sourceReport.Code;
			}

			//Merge Data Sources, Data Sets, Embedded StyleSheets, and Report Parameters
			foreach (DataSource dataSource in sourceReport.DataSources)
				targetReport.DataSources.Add(dataSource);

			MergeDataSets(targetReport.DataSets, sourceReport.DataSets);

			MergeStyleSheets(targetReport.EmbeddedStyleSheets, sourceReport.EmbeddedStyleSheets);

			//initialize the target Libraries collection if it is not defined.
			if ((sourceReport.Libraries?.Count ?? 0) > 0)
			{
				// The target collection is created lazily, and only when the master actually has
				// libraries.
				if (targetReport.Libraries == null)
					targetReport.Libraries = new LibrariesCollection();
				foreach (var lib in sourceReport.Libraries)
					targetReport.Libraries.Add(lib);
			}

			targetReport.ReportParameters.AddRange(sourceReport.ReportParameters);
			targetReport.EmbeddedImages.AddRange(sourceReport.EmbeddedImages);
			foreach (var module in sourceReport.CodeModules)
				targetReport.CodeModules.Add(module);

			targetReport.Classes.AddRange(sourceReport.Classes);

			//cache list of source sections
			var sourceSections = GetReportSections(sourceReport).ToList();
			// A sectioned target is paired with the master's sections by index, so both reports
			// must have the same number of sections in the same order.
			if (targetReport.ReportSections.Count > 0)
			{
				//for each target section merge a source section
				if (targetReport.ReportSections.Count != sourceSections.Count)
					throw new Exception("The number of sections in the master report and content report are not equal.");

				for (int i = 0; i <targetReport.ReportSections.Count; i++)
				{
					ReportSection targetSection = targetReport.ReportSections[i];
					ReportSection sourceSection = sourceSections[i];
					MergeSections(targetSection, sourceSection);
				}
			}
			else //only one body
			{
				// A target without sections can only pair with a master that resolves to exactly
				// one section, which may be synthesized from its root containers.
				if (sourceSections.Count != 1)//the source report must have a single section
					throw new Exception("The number of sections in the master report and content report are not equal.");

				//get only one section
				PageHeaderFooter header = sourceSections[0].Page.PageHeader;
				PageHeaderFooter footer = sourceSections[0].Page.PageFooter;
				Body body = sourceSections[0].Body;

				// The single-body layout collects names across the target's header, footer and
				// body together, so uniqueness is enforced report-wide.
				var existingReportItemNames = GetReportItemNames(targetReport).ToList();

				if (targetReport.PageHeader != null)
					MergeComponentContainer(existingReportItemNames, targetReport.PageHeader, header);
				if (targetReport.PageFooter != null)
					MergeComponentContainer(existingReportItemNames, targetReport.PageFooter, footer);
				MergeComponentContainer(existingReportItemNames, targetReport.Body, body);
			}

			//following will override any master report style sheet value/source because
			//the style class property stored in the base page report class.
			if (!sourceReport.StyleSheetValue.IsEmptyString)
			{
				targetReport.StyleSheetSource = sourceReport.StyleSheetSource;
				targetReport.StyleSheetValue = sourceReport.StyleSheetValue;
			}

			// copy custom properties from master report to merged report, skip the one defined in sub class. 
			// otherwise roundtrip of this report will set IsMaster and MasterReport to master report.
			foreach (var entry in sourceReport.CustomProperties.Where(x => x.Name != "MasterReport"))
				targetReport.CustomProperties.Add(entry);

			// This flag is reset to false by UnmergeCombinedReport.
			targetReport.IsMerged = true;
		}

		//merge a single section sections from a content report into those from a master report.
		private static void MergeSections(ReportSection targetSection, ReportSection sourceSection)
		{
			var existingReportItemNames = GetReportItemNames(targetSection).ToList();

			if (targetSection.Page.PageHeader != null)
				MergeComponentContainer(existingReportItemNames, targetSection.Page.PageHeader, sourceSection.Page.PageHeader);
			if (targetSection.Page.PageFooter != null)
				MergeComponentContainer(existingReportItemNames, targetSection.Page.PageFooter, sourceSection.Page.PageFooter);
			MergeComponentContainer(existingReportItemNames, targetSection.Body, sourceSection.Body);
		}

		//get a collection of sections, if the report doesn't have one,
		//get one section composed of the root component containers.
		private static IEnumerable<ReportSection> GetReportSections(Report report)
		{
			// A report without sections is wrapped in one synthesized section around its root
			// body, header and footer, so callers can treat both layouts alike.
			if(report.ReportSections.Count <= 0)
				return new []{
					new ReportSection()
					{
						Body = report.Body,
						Page = new ReportSectionPage()
						{
							PageHeader = report.PageHeader,
							PageFooter = report.PageFooter,
						}
					}

				};
			return report.ReportSections;
		}

		/// <summary>
		/// The merge is skipped when either collection is null.
		/// </summary>
		private static void MergeLocalizationResources(LocalizationResourceCollection targetResources, LocalizationResourceCollection sourceResources)
		{
			if (targetResources == null || sourceResources == null)
				return;

			// Values are only added to cultures the target already resolves. When the lookup
			// yields null, MergeResource skips that culture.
			foreach (var sourceResource in sourceResources)
				MergeResource(targetResources[sourceResource.Key], sourceResource.Value);
		}

		private static void MergeResource(LocalizationResource targetResource, LocalizationResource sourceResource)
		{
			if (targetResource == null || sourceResource == null)
				return;

			foreach (var resource in sourceResource.Data)
				targetResource.AddResourceValue(resource.Key, resource.Value);
		}

		//enumerate all the item names in the report section
		private static IEnumerable<string> GetReportItemNames(ReportSection section)
		{
			foreach (var name in GetReportItemNames(section.Body))
				yield return name;
			if (section.Page.PageHeader != null)
			{
				foreach (var name in GetReportItemNames(section.Page.PageHeader))
					yield return name;
			}
			if (section.Page.PageFooter != null)
			{
				foreach (var name in GetReportItemNames(section.Page.PageFooter))
					yield return name;
			}
		}

		//enumerate all the item names in the report container
		private static IEnumerable<string> GetReportItemNames(IReportComponentContainer container)
		{
			foreach (IReportComponent component in container.Components)
			{
				// A ReportItem yields its own name and is not descended into. Only components that
				// are containers but not report items are drilled into.
				ReportItem item = component as ReportItem;
				if (item != null)
				{
					yield return item.Name;
					continue;
				}

				//drill down into the children
				IReportComponentContainer cont = component as IReportComponentContainer;
				if (cont != null)
				{
					foreach (var name in GetReportItemNames(cont))
						yield return name;
				}
			}
		}

		//merge a target container, either a report section or the root container
		//into a content report container.
		private static void MergeComponentContainer(List<string> existingReportItemNames, IReportComponentContainer targetContainer, IReportComponentContainer sourceContainer)
		{
			bool isBody = targetContainer is Body;
			Length contentBodyHeightTop = Length.Empty;
			// Every component is cast to ReportItem, so a component of any other type throws
			// InvalidCastException here.
			foreach (ReportItem component in targetContainer.Components)
			{
				CustomReportItem custom = component as CustomReportItem;
				if (custom != null && string.Compare(custom.Type, ContentPlaceHolderTypeName, true, CultureInfo.InvariantCulture) == 0)
				{
					// The placeholder lookup in the source compares both type and name
					// case-sensitively, so the content placeholder's name must match the master's
					// exactly.
					CustomReportItem sourceCRI = GetChildContentPlaceHolder(custom.Name, sourceContainer);
					if (sourceCRI != null)
					{
						ReportItemCollection items = sourceCRI.ReportItems;
						if (items != null)
						{
							foreach (ReportItem sourceReportItem in items)
							{
								//all report item names must be unique even in a nested report container
								if (!string.IsNullOrEmpty(existingReportItemNames.Find(s => string.Compare(s, sourceReportItem.Name, true, CultureInfo.InvariantCulture) == 0)))
									throw ReportDefinitionException.ContentReportNonUniqReportItemName(sourceReportItem.Name);

								custom.ReportItems.Add(sourceReportItem);
							}
						}
					}
				}
				//recurse any containers
				Container container = component as Container;
				if (container != null)
					MergeComponentContainer(existingReportItemNames, container, GetChildRectangle(container.Name, sourceContainer));

				//adjust the merged report body height to acccount for the range of Top + Height
				//in the source (content report) body report items.
				if (isBody)
				{
					// The body grows to the lowest bottom edge of its items. For example, an item
					// at Top 1in with Height 2in needs at least 3in. The height is only ever
					// raised, never reduced.
					if (component.Top + component.Height > contentBodyHeightTop)
						contentBodyHeightTop = component.Top + component.Height;
				}
			}

			if (isBody)
			{
				Body body = targetContainer as Body;
				//if the computed body height is greater than the merged height, set merged height to the computed height
				if (body.Height < contentBodyHeightTop)
					body.Height = contentBodyHeightTop;
			}
		}

		//given a content place holder name, search for a component in the source container
		private static CustomReportItem GetChildContentPlaceHolder(string name, IReportComponentContainer sourceContainer)
		{
			if (sourceContainer == null)
				return null;
			foreach (ReportItem component in sourceContainer.Components)
			{
				CustomReportItem custom = component as CustomReportItem;
				if (custom != null && string.Compare(custom.Type, ContentPlaceHolderTypeName) == 0
					&& string.Compare(custom.Name, name, false, CultureInfo.InvariantCulture) == 0)
					return custom;
			}
			return null;
		}

		//given a target container (Rectangle), search for the container in the source container
		private static Container GetChildRectangle(string name, IReportComponentContainer sourceContainer)
		{
			if (sourceContainer == null)
				return null;
			foreach (ReportItem component in sourceContainer.Components)
			{
				Container element = component as Container;
				if (element != null)
				{
					if (string.Compare(element.Name, name, false, CultureInfo.InvariantCulture) == 0)
						return element;
				}
			}
			return null;
		}

		private static void MergeDataSets(DataSetCollection targetDataSets, DataSetCollection sourceDataSets)
		{
			foreach (DataSet sourceDS in sourceDataSets)
			{
				int targetDataSetIndex = -1;
				foreach (DataSet targetDS in targetDataSets)
				{
					if (string.Compare(targetDS.Name, sourceDS.Name, false, CultureInfo.InvariantCulture) == 0)
					{
						// When a data set with the same name (case-sensitive) already exists, the
						// source fields and filters are appended to it. Otherwise the whole source
						// data set is added.
						targetDataSetIndex = targetDataSets.IndexOf(targetDS);
						break;
					}
				}

				if (targetDataSetIndex > -1)
				{
					foreach (Field field in sourceDS.Fields)
						targetDataSets[targetDataSetIndex].Fields.Add(field);
					targetDataSets[targetDataSetIndex].Filters.AddRange(sourceDS.Filters);
				}
				else
					targetDataSets.Add(sourceDS);
			}
		}

		private static void MergeStyleSheets(List<EmbeddedStyleSheet> targetStyleSheets, List<EmbeddedStyleSheet> sourceStyleSheets)
		{
			foreach (EmbeddedStyleSheet sourceStyleSheet in sourceStyleSheets)
			{
				// On a name clash the target's style sheet is kept and the source's is dropped.
				if (targetStyleSheets.FirstOrDefault(ss => string.Compare(ss.Name, sourceStyleSheet.Name, false, CultureInfo.InvariantCulture) == 0) == null)
					targetStyleSheets.Add(sourceStyleSheet);
			}
		}

		/// <summary>
		/// Unmerge a combined master and content report into a separate content report.
		/// </summary>
		/// <param name="combinedReport">Merged report to be unmerged</param>
		/// <param name="contentService">Content Service supplied by the user that has the definition which portions of the combined report belong to the master and which belong to the content report</param>
		/// <returns>A new content report that has been unmerged.</returns>
		/// <exception cref="ArgumentNullException">combinedReport or contentService is null.</exception>
		public static Report UnmergeCombinedReport(Report combinedReport, IMasterContentService contentService)
		{
			const string isMaster = "IsMaster";

			if (combinedReport == null)
				throw new ArgumentNullException("combinedReport");
			if (contentService == null)
				throw new ArgumentNullException("contentService");

			//Create the new unmerged content report
			Report unmergedReport = new Report();
			unmergedReport.IsMaster = false;
			unmergedReport.MasterReport = combinedReport.MasterReport;

			//Set report properties
			if (contentService.IsUpdatedReportProperty("Author", combinedReport.Author))
				unmergedReport.Author = combinedReport.Author;
			if (contentService.IsUpdatedReportProperty("Description", combinedReport.Description))
				unmergedReport.Description = combinedReport.Description;
			if (contentService.IsUpdatedReportProperty("Language", combinedReport.Language))
				unmergedReport.Language = combinedReport.Language;
			if (contentService.IsUpdatedReportProperty("DataTransform", combinedReport.DataTransform))
				unmergedReport.DataTransform = combinedReport.DataTransform;
			if (contentService.IsUpdatedReportProperty("DataSchema", combinedReport.DataSchema))
				unmergedReport.DataSchema = combinedReport.DataSchema;
			if (contentService.IsUpdatedReportProperty("DataElementName", combinedReport.DataElementName))
				unmergedReport.DataElementName = combinedReport.DataElementName;
			if (contentService.IsUpdatedReportProperty("Custom", combinedReport.Custom))
				unmergedReport.Custom.InnerXML = combinedReport.Custom.InnerXML;
			if (contentService.IsUpdatedReportProperty("ThemeUri", combinedReport.ThemeUri))
				unmergedReport.ThemeUri = combinedReport.ThemeUri;
			// A zero value is treated as unset and kept out of the content report without
			// consulting the service.
			if (combinedReport.AutoRefresh != 0 && contentService.IsUpdatedReportProperty("AutoRefresh", combinedReport.AutoRefresh))
				unmergedReport.AutoRefresh = combinedReport.AutoRefresh;
			// The zero enum value is treated as unset here, in the same way as AutoRefresh.
			if (combinedReport.DataElementStyle != 0 && contentService.IsUpdatedReportProperty("DataElementStyle", combinedReport.DataElementStyle))
				unmergedReport.DataElementStyle = combinedReport.DataElementStyle;

			// Only the child portion of the code, as split by the service, goes into the content
			// report.
			if (contentService.IsUpdatedReportProperty("Code", combinedReport.Code))
				unmergedReport.Code = contentService.GetCode(combinedReport.Code).ChildCode;

			//page headers/footers should have different ownership scopes, they are all part of the Page property,
			//or all part of the Page property's section.
			if (combinedReport.PageHeader != null && SourceOwnsSection(contentService, combinedReport.PageHeader))
				unmergedReport.PageHeader = CloneSection(combinedReport.PageHeader) as PageHeaderFooter;
			if (combinedReport.PageFooter != null && SourceOwnsSection(contentService, combinedReport.PageFooter))
				unmergedReport.PageFooter = CloneSection(combinedReport.PageFooter) as PageHeaderFooter;

			//Enumerate localization resources
			UnmergeLocalizationResources(contentService, unmergedReport.LocalizationResources, combinedReport.LocalizationResources);

			//Enumerate datasources,datasets, report parameters, embedded styles, embedded Images, and code classes and remove all master report items
			foreach (DataSet childReportDataSet in combinedReport.DataSets)
			{
				// A data set not owned by the master is copied whole. A master data set is rebuilt
				// with only its child-owned fields and filters, and is dropped if none remain.
				if (contentService.GetOwner(childReportDataSet) != ItemOwners.Master)
					unmergedReport.DataSets.Add(childReportDataSet);
				else
				{
					FieldCollection fields = new FieldCollection();
					foreach (Field dsField in childReportDataSet.Fields)
					{
						if (contentService.GetOwner(childReportDataSet.Name, dsField) == ItemOwners.Child)
							fields.Add(dsField);
					}
					IList<Filter> filters = new List<Filter>();
					foreach (Filter dsFilter in childReportDataSet.Filters)
					{
						if (contentService.GetOwner(childReportDataSet.Name, dsFilter) == ItemOwners.Child)
							filters.Add(dsFilter);
					}

					if(fields.Count > 0 || filters.Count > 0)
					{
						DataSet unmergedDataSet = new DataSet();
						unmergedDataSet.Name = childReportDataSet.Name;
						foreach (Field field in fields)
							unmergedDataSet.Fields.Add(field);
						unmergedDataSet.Filters.AddRange(filters);
						unmergedReport.DataSets.Add(unmergedDataSet);
					}
				}
			}
			foreach (EmbeddedStyleSheet styleSheetItem in combinedReport.EmbeddedStyleSheets)
			{
				if (contentService.GetOwner(styleSheetItem) == ItemOwners.Child)
					unmergedReport.EmbeddedStyleSheets.Add(styleSheetItem);
			}
			foreach (DataSource dataSource in combinedReport.DataSources)
			{
				if (contentService.GetOwner(dataSource) == ItemOwners.Child)
					unmergedReport.DataSources.Add(dataSource);
			}
			foreach (ReportParameter reportParameter in combinedReport.ReportParameters)
			{
				if (contentService.GetOwner(reportParameter) == ItemOwners.Child)
					unmergedReport.ReportParameters.Add(reportParameter);
			}
			foreach (EmbeddedImage embeddedImage in combinedReport.EmbeddedImages)
			{
				if (contentService.GetOwner(embeddedImage) == ItemOwners.Child)
					unmergedReport.EmbeddedImages.Add(embeddedImage);
			}
			foreach (CodeClass classItem in combinedReport.Classes)
			{
				if (contentService.GetOwner(classItem) == ItemOwners.Child)
					unmergedReport.Classes.Add(classItem);
			}

			// The service must return a StringCollection here; a null result makes the Contains
			// call below throw.
			var masterCodeModules = contentService.GetMasterContent("CodeModules") as StringCollection;
			foreach (string module in combinedReport.CodeModules)
			{
				if (!masterCodeModules.Contains(module))
					unmergedReport.CodeModules.Add(module);
			}

			//Enumerate Report and PageHeaderFooter items and remove all master report items
			if (combinedReport.ReportSections.Count > 0)
			{
				foreach (ReportSection combinedSection in combinedReport.ReportSections)
				{
					ReportSection unmergedSection = new ReportSection
						{
							Name = combinedSection.Name,
							Width = combinedSection.Width
						};

					// When the master owns the header, only its placeholders are extracted, and
					// the header is kept only if at least one placeholder was found. A
					// content-owned header is reused as the same instance.
					if (combinedSection.Page.PageHeader != null && !SourceOwnsSection(contentService, combinedSection.Page.PageHeader))
					{
						var pageHeader = new PageHeaderFooter();
						if (UnmergeComponentContainer(pageHeader, combinedSection.Page.PageHeader))
							unmergedSection.Page.PageHeader = pageHeader;
					}
					else if(combinedSection.Page.PageHeader != null)
						unmergedSection.Page.PageHeader = combinedSection.Page.PageHeader;

					if (combinedSection.Page.PageFooter != null && !SourceOwnsSection(contentService, combinedSection.Page.PageFooter))
					{
						var pageFooter = new PageHeaderFooter();
						if (UnmergeComponentContainer(pageFooter, combinedSection.Page.PageFooter))
							unmergedSection.Page.PageFooter = pageFooter;
					}
					else if(combinedSection.Page.PageFooter != null)
						unmergedSection.Page.PageFooter = combinedSection.Page.PageFooter;

					UnmergeComponentContainer(unmergedSection.Body, combinedSection.Body);

					unmergedReport.ReportSections.Add(unmergedSection);
				}
			}
			else
			{
				if (combinedReport.PageHeader != null && !SourceOwnsSection(contentService, combinedReport.PageHeader))
				{
					PageHeaderFooter header = new PageHeaderFooter();
					if (UnmergeComponentContainer(header, combinedReport.PageHeader))
						unmergedReport.PageHeader = header;
				}
				if (combinedReport.PageFooter != null && !SourceOwnsSection(contentService, combinedReport.PageFooter))
				{
					PageHeaderFooter footer = new PageHeaderFooter();
					if (UnmergeComponentContainer(footer, combinedReport.PageFooter))
						unmergedReport.PageFooter = footer;
				}
				// In the single-body layout, content-owned headers and footers were already cloned
				// above, so only master-owned ones are rebuilt here.
				UnmergeComponentContainer(unmergedReport.Body, combinedReport.Body);
			}

			unmergedReport.StyleSheetSource = combinedReport.StyleSheetSource;
			unmergedReport.StyleSheetValue = combinedReport.StyleSheetValue;
			unmergedReport.IsMerged = false;

			// copy custom properties from merged report to unmerged report, skip the one defined in master and sub class. custom properties in master report if defined will not be in the
			// content report. roundtrip of merged report will set IsMaster to master report which is not a proper value for content report.
			foreach (var entry in combinedReport.CustomProperties.Where(x => x.Name != "MasterReport" && x.Name != isMaster))
				unmergedReport.CustomProperties.Add(entry);

			//return new unmerged content report
			return unmergedReport;
		}

        private static void UnmergeLocalizationResources(IMasterContentService contentService, LocalizationResourceCollection unmergedResources, LocalizationResourceCollection combinedResources)
        {
            if (unmergedResources == null || combinedResources == null)
                return;

            foreach (var combinedResource in combinedResources)
            {
                var unmergedResource =unmergedResources[combinedResource.Key];
                UmergeResource(contentService, combinedResource.Key, unmergedResource, combinedResource.Value);

                // A culture that ends up with no child-owned values is removed entirely instead of
                // being left empty.
                if (unmergedResource.Count == 0)
                    unmergedResources.RemoveResource(combinedResource.Key);
            }
        }

        private static void UmergeResource(IMasterContentService contentService, string culture, LocalizationResource unmergedResource, LocalizationResource combinedResource)
        {
            if (unmergedResource == null || combinedResource == null)
                return;

            foreach (var data in combinedResource.Data)
            {
                // Anything not explicitly marked as master-owned is kept in the content report.
                if (contentService.GetOwner(culture, data.Key, data.Value) != ItemOwners.Master)
                    unmergedResource.AddResourceValue(data.Key, data.Value);
            }
        }

		private static ReportComponentContainer CloneSection(ReportComponentContainer container)
		{
			// The serializer is obtained through the container's Site, so the container must be
			// sited or this call throws.
			var provider = container.Site.GetService(typeof (IComponentSerializationProvider)) as IComponentSerializationProvider;
			var serializer = provider.GetSerializer(container.GetType()) as IComponentSerializationService;
			var serializedSection = new MemoryStream();
			serializer.Serialize(container, serializedSection);
			// Serializing and deserializing yields an independent copy, detached from the combined
			// report's object graph.
			var serializedString = Encoding.UTF8.GetString(serializedSection.ToArray());
			var newSection = new MemoryStream(Encoding.UTF8.GetBytes(serializedString));
			return serializer.Deserialize(newSection) as ReportComponentContainer;
		}

		/// <summary>
		/// Copies the content placeholders of the source container, and the containers that hold them, into the target container.
		/// </summary>
		/// <param name="targetContainer">Target container that receives the placeholders.</param>
		/// <param name="sourceContainer">Source container to copy from.</param>
		private static bool UnmergeComponentContainer(IRdlContainer targetContainer, IRdlContainer sourceContainer)
		{
			bool removeHeaderFooter = false;
			//walk the source (combined) report while looking for any placeholders
			foreach (ReportItem component in sourceContainer.ReportItems)
			{
				CustomReportItem custom = component as CustomReportItem;
				if (custom != null && string.Compare(custom.Type, ContentPlaceHolderTypeName, true, CultureInfo.InvariantCulture) == 0)
				{
					// Unsited placeholders are skipped because their serializer can only be
					// obtained through the Site.
					if (component.Site == null)
						continue;

					//add a copy of the placeholder to the unmerged target container
					var provider = component.Site.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
					var serializer = provider.GetSerializer(component.GetType()) as IComponentSerializationService;
					var serializedItem = new MemoryStream();
					serializer.Serialize(component, serializedItem);
					var serializedString = Encoding.UTF8.GetString(serializedItem.ToArray());
					var newItem = new MemoryStream(Encoding.UTF8.GetBytes(serializedString));
					// A deserialized copy of the placeholder is added, not the original instance,
					// so the combined report keeps its own item.
					targetContainer.ReportItems.Add(serializer.Deserialize(newItem) as ReportItem);
					removeHeaderFooter = true;
				}
				//recurse the container(s)
				Container container = component as Container;
				if (container != null)
				{
					// Only the name and geometry of a container are carried over; its other
					// properties and non-placeholder items are left out.
					Container newTargetContainer = new Container();
					newTargetContainer.Name = container.Name;
					newTargetContainer.Top = container.Top;
					newTargetContainer.Left = container.Left;
					newTargetContainer.Width = container.Width;
					newTargetContainer.Height = container.Height;
					// A container is kept only if a placeholder exists somewhere inside it, so
					// rectangles without placeholders disappear from the content report.
					if (UnmergeComponentContainer(newTargetContainer, container))
					{
						targetContainer.ReportItems.Add(newTargetContainer);
						removeHeaderFooter = true;
					}
				}
			}
			// Returns true when anything was added at any depth. Callers use this to decide
			// whether to keep a header, footer or container.
			return removeHeaderFooter;
		}

		private static bool SourceOwnsSection(IMasterContentService contentService, PageHeaderFooter component)
		{
			return contentService.GetOwner(component) == ItemOwners.Child;
		}

		/// <summary>
		/// This is one of the copying tools when creating a new report page from a master. This routine copies content placeholders from the master report root container to the target report root container
		/// </summary>
		/// <param name="masterReport">Master Report that contains the content placeholder definition</param>
		/// <param name="targetReport">Target Report</param>
		public static void CopyContentPlaceHolders(Report masterReport, Report targetReport)
		{
			if (masterReport == null)
				throw new ArgumentNullException("masterReport");
			if (targetReport == null)
				throw new ArgumentNullException("targetReport");

            // Only the height, print flags and style are copied into the new header or footer.
            // Placeholders are filled in by the calls below.
            if (masterReport.PageHeader != null)
                targetReport.PageHeader = CopyHeaderFooter(masterReport.PageHeader);
            if (masterReport.PageFooter != null)
                targetReport.PageFooter = CopyHeaderFooter(masterReport.PageFooter);

			//root level
            if (masterReport.PageHeader != null) 
                CopyContentPlaceHolders(masterReport.PageHeader, targetReport.PageHeader);
            if (masterReport.PageFooter != null) 
                CopyContentPlaceHolders(masterReport.PageFooter, targetReport.PageFooter);
			CopyContentPlaceHolders(masterReport.Body, targetReport.Body);
		}

		/// <summary>
		/// The new header or footer starts with no items. The Style object is assigned, not copied.
		/// </summary>
		private static PageHeaderFooter CopyHeaderFooter(PageHeaderFooter headerFooter)
		{
			return new PageHeaderFooter()
			{
				Height = headerFooter.Height,
				PrintOnFirstPage = headerFooter.PrintOnFirstPage,
				PrintOnLastPage = headerFooter.PrintOnLastPage,
				Style = headerFooter.Style
			};
		}

		private static void CopyContentPlaceHolders(IRdlContainer masterContainer, IRdlContainer targetContainer)
		{
			foreach (ReportItem component in masterContainer.ReportItems)
			{
				CustomReportItem custom = component as CustomReportItem;
				if (custom != null && string.Compare(custom.Type, ContentPlaceHolderTypeName, true, CultureInfo.InvariantCulture) == 0)
					targetContainer.ReportItems.Add(custom);
				Container container = component as Container;
				if (container == null)
					continue;

				Container newTargetContainer = new Container();
				newTargetContainer.Name = container.Name;
				newTargetContainer.Top = container.Top;
				newTargetContainer.Left = container.Left;
				newTargetContainer.Width = container.Width;
				newTargetContainer.Height = container.Height;
				// Unlike the unmerge path, every container is recreated even if it holds no
				// placeholders, so the master's container layout is reproduced in full.
				targetContainer.ReportItems.Add(newTargetContainer);
				CopyContentPlaceHolders(container, newTargetContainer);
			}
		}
	}
}
