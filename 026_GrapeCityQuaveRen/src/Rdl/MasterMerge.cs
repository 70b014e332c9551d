using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;


namespace GrapeCity.QuaveRen.Rdl
{
    /// <summary>
    /// Provides methods to merge master and child reports at design time.
    /// </summary>
    public static class MasterMerge
    {
        /// <summary>
        /// Type name that marks a custom report item as a content placeholder; most matches in this
        /// class ignore case, but GetChildContentPlaceHolder compares it with case.
        /// </summary>
        private const string ContentPlaceHolderTypeName = "ContentPlaceHolder";

        /// <summary>
        /// Prefix of MasterReport that makes UnmergeCombinedReport carry the ReportServerUri custom
        /// property over from the combined report into the child.
        /// </summary>
        private const string SharedMasterReportScheme = "server:";
        /// <summary>
        /// Key of the custom property read from the combined report and re-added to the child under
        /// the same name.
        /// </summary>
        private const string ReportServerUri = "ReportServerUri";

        /// <summary>
        /// Merges the master report with the child report
        /// </summary>
        /// <param name="targetReport">Child report target.</param>
        /// <param name="sourceReport">Master report source.</param>
        public static void MergeSourceIntoTarget(Report targetReport, Report sourceReport)
        {			
            // Merging changes targetReport in place. Scalar properties are overwritten from the
            // source only when the source has a value. Collections are appended or merged by name.
            // Page sections are adopted or merged, and placeholders in the target receive the
            // items of the source's matching placeholders.
            if (targetReport == null)
                throw new ArgumentNullException(nameof(targetReport));
            if (sourceReport == null)
                throw new ArgumentNullException(nameof(sourceReport));

            // The result is no longer a master: it refers to whatever master the source itself
            // refers to and takes the source's name.
            targetReport.IsMaster = false;
            targetReport.MasterReport = sourceReport.MasterReport;
            targetReport.Name = sourceReport.Name;

            // Each of the following properties is replaced only when the source's value is
            // non-empty, so an empty source value never clears the target's.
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
            // A source value of exactly "Report", compared with case, is treated like an empty one
            // and leaves the target's name alone.
            if (sourceReport.DataElementName.Length > 0 &&
                string.Compare(sourceReport.DataElementName, "Report", false, CultureInfo.InvariantCulture) != 0)  // spec default
                targetReport.DataElementName = sourceReport.DataElementName;
            if (sourceReport.Custom.InnerXML.Length > 0)
                targetReport.Custom.InnerXML = sourceReport.Custom.InnerXML;
            if (sourceReport.ThemeUri.Length > 0)
                targetReport.ThemeUri = sourceReport.ThemeUri;

            // Both clauses reduce to sourceReport.AutoRefresh != 0: a target of 30 with a source
            // of 0 keeps 30, while a target of 0 or 30 with a source of 60 becomes 60.
            if ((targetReport.AutoRefresh == 0 && sourceReport.AutoRefresh != 0) ||
                (targetReport.AutoRefresh != 0 && sourceReport.AutoRefresh != 0))
                targetReport.AutoRefresh = sourceReport.AutoRefresh;
            // As with AutoRefresh, the condition reduces to the source not being AttributeNormal,
            // and an AttributeNormal source leaves the target's style as it is.
            if ((targetReport.DataElementStyle == DataElementStyle.AttributeNormal && sourceReport.DataElementStyle != DataElementStyle.AttributeNormal) ||
                (targetReport.DataElementStyle != DataElementStyle.AttributeNormal && sourceReport.DataElementStyle != DataElementStyle.AttributeNormal))
                targetReport.DataElementStyle = sourceReport.DataElementStyle;

            // Each source culture's entries are added into the target's resource for the same
            // culture key.
            if (sourceReport.LocalizationResources.Count > 0)
                MergeLocalizationResources(targetReport.LocalizationResources, sourceReport.LocalizationResources);
            // Code blocks are joined with the target's first: target "A" and source "B" give
            // "A\r\nB". The separator is added only when the target already had code.
            if (sourceReport.Code.Length > 0)
            {
                if (targetReport.Code.Length > 0)
                    targetReport.Code += "\r\n";
                targetReport.Code += sourceReport.Code;
            }
            // This method appends data sources, parameters, images, code module names and classes
            // with no duplicate check of its own, while data sets and style sheets go through
            // name-based merges.
            foreach (DataSource dataSource in sourceReport.DataSources)
                targetReport.DataSources.Add(dataSource);
            MergeDataSets(targetReport.DataSets, sourceReport.DataSets);
            MergeStyleSheets(targetReport.EmbeddedStyleSheets, sourceReport.EmbeddedStyleSheets);
            CollectionExtensions.AddRange(targetReport.ReportParameters, sourceReport.ReportParameters);
            CollectionExtensions.AddRange(targetReport.EmbeddedImages, sourceReport.EmbeddedImages);
            foreach (string codeModuleName in sourceReport.CodeModules)
                targetReport.CodeModules.Add(codeModuleName);
            targetReport.Classes.AddRange(sourceReport.Classes);

            // A section the target lacks is adopted from the source whole and then left out of
            // placeholder merging, because otherwise MergeComponentContainer would pair that
            // object with itself.
            var mergePageHeader = true;
            var mergePageFooter = true;
            if (targetReport.PageHeader == null && sourceReport.PageHeader != null)
            {
                targetReport.PageHeader = sourceReport.PageHeader;
                mergePageHeader = false; // don't call MergeComponentContainer with the new header/footer component
            }
            if (targetReport.PageFooter == null && sourceReport.PageFooter != null)
            {
                targetReport.PageFooter = sourceReport.PageFooter;
                mergePageFooter = false;
            }

            // Names are collected once, before any merge, across body, header, footer and nested
            // containers. The list isn't extended as source items are added, so the uniqueness
            // check compares each incoming item only with the target's original items.
            var existingReportItemNames = GetReportItemNames(targetReport);
            // If the target has a header but the source doesn't, the source argument is null, and
            // the walk still recurses into the target's containers but finds no content to add.
            if (mergePageHeader && targetReport.PageHeader != null)
                MergeComponentContainer(existingReportItemNames, targetReport.PageHeader, sourceReport.PageHeader);
            if (mergePageFooter && targetReport.PageFooter != null)
                MergeComponentContainer(existingReportItemNames, targetReport.PageFooter, sourceReport.PageFooter);
            // The body is merged last, and this call also grows the body's height to fit its
            // items.
            MergeComponentContainer(existingReportItemNames, targetReport.Body, sourceReport.Body);

            // Style sheet source and value move together, and only when the source has a value.
            if (!sourceReport.StyleSheetValue.IsEmptyString)
            {
                targetReport.StyleSheetSource = sourceReport.StyleSheetSource;
                targetReport.StyleSheetValue = sourceReport.StyleSheetValue;
            }

            // Marks the target as a merged result; UnmergeCombinedReport sets the opposite flag on
            // the child it builds.
            targetReport.IsMerged = true;
        }

        private static void MergeLocalizationResources(LocalizationResourceCollection targetResources, LocalizationResourceCollection sourceResources)
        {
            // Missing collections are logged through Trace and skipped instead of thrown.
            if (targetResources == null || sourceResources == null)
            {
                System.Diagnostics.Trace.TraceError("Invalid localization resources");
                return;
            }

            // The target indexer is read with each source culture key; if it yields null,
            // MergeResource logs the problem and skips that culture.
            foreach (KeyValuePair<string, LocalizationResource> sourceResource in sourceResources)
                MergeResource(targetResources[sourceResource.Key], sourceResource.Value);
        }

        private static void MergeResource(LocalizationResource targetResource, LocalizationResource sourceResource)
        {
            if (targetResource == null || sourceResource == null)
            {
                System.Diagnostics.Trace.TraceError("Invalid localization resource");
                return;
            }

            // Every key/value pair of the source resource is passed to AddResourceValue, which
            // decides how a key that is already present is handled.
            foreach (var resourceItem in sourceResource.Data)
            targetResource.AddResourceValue(resourceItem.Key, resourceItem.Value);
        }

        private static List<string> GetReportItemNames(Report report)
        {
            // The body's names come first, then the header's and the footer's; a missing section
            // adds nothing.
            var result = GetReportItemNames(report.Body);
            if (report.PageHeader != null)
                result.AddRange(GetReportItemNames(report.PageHeader));
            if (report.PageFooter != null)
                result.AddRange(GetReportItemNames(report.PageFooter));
            return result;
        }

        private static List<string> GetReportItemNames(IReportComponentContainer container)
        {
            var result = new List<string>();
            // The walk is depth-first: a component's own name is added before the names inside it,
            // and containers that aren't ReportItems add only their children's names.
            foreach (IReportComponent component in container.Components)
            {
                var reportItem = component as ReportItem;
                if (reportItem != null)
                    result.Add(((ReportItem)component).Name);
                if (component is IReportComponentContainer)
                {
                    var childItemNames = GetReportItemNames((IReportComponentContainer)component);
                    result.AddRange(childItemNames);
                }
            }
            return result;
        }

        private static void MergeComponentContainer(List<string> existingReportItemNames, IReportComponentContainer targetContainer, IReportComponentContainer sourceContainer)
        {
            // Only the top level of the body tracks heights; recursive calls receive Container
            // targets, so isBody is false there.
            var isBody = targetContainer is Body;
            var maxHeight = Length.Empty;

            // The loop casts every component to ReportItem, so the container is expected to hold
            // only report items.
            foreach (ReportItem targetItem in targetContainer.Components)
            {
                var customReportItem = targetItem as CustomReportItem;
                // Placeholders are recognized here ignoring case; the source placeholder is then
                // looked up by exact name.
                if (customReportItem != null && string.Compare(customReportItem.Type, ContentPlaceHolderTypeName, true, CultureInfo.InvariantCulture) == 0)
                {
                    var contentPlaceHolder = GetChildContentPlaceHolder(customReportItem.Name, sourceContainer);
                    var reportItems = contentPlaceHolder?.ReportItems;
					if(reportItems != null)
					{
						// Each item from the source placeholder is checked against the existing
						// names, ignoring case. A clash throws at once and leaves the items added
						// earlier in this call in place.
						foreach (ReportItem sourceReportItem in reportItems)
						{
							if(!string.IsNullOrEmpty(existingReportItemNames.Find(s => string.Compare(s, sourceReportItem.Name, true, CultureInfo.InvariantCulture) == 0)))
							{
								throw ReportDefinitionException.ContentReportNonUniqReportItemName(sourceReportItem.Name);
							}
							// The source item object itself is added to the target placeholder,
							// not a copy.
							customReportItem.ReportItems.Add(sourceReportItem);
						}
					}
                }
                // A nested container is paired with the source container of the same exact name.
                // When there is none, the source is null and the recursion still runs but finds
                // nothing to add.
                if (targetItem is Container)
                    MergeComponentContainer(existingReportItemNames, (Container)targetItem,
                                            GetChildRectangle(((Container)targetItem).Name, sourceContainer));

                // maxHeight ends as the lowest bottom edge: items at Top 1in with Height 2in and
                // at Top 0.5in with Height 1in give 3in.
                if (isBody && targetItem.Top + targetItem.Height > maxHeight)
                    maxHeight = targetItem.Top + targetItem.Height;
            }

            // The body's height is only ever raised to fit its items, never reduced: with
            // maxHeight at 3in, a 2.5in body becomes 3in while a 4in body stays 4in.
            if (isBody && ((Body)targetContainer).Height < maxHeight)
                ((Body)targetContainer).Height = maxHeight;
        }

        private static CustomReportItem GetChildContentPlaceHolder(string name, IReportComponentContainer sourceContainer)
        {
            // A null source container, from a missing section or an unmatched nested container,
            // yields no placeholder.
            if (sourceContainer == null)
                return null;

            // Returns the first custom item whose type and name both match exactly, with case.
            foreach (ReportItem component in sourceContainer.Components)
            {
                var customReportItem = component as CustomReportItem;
                if (customReportItem != null && string.Compare(customReportItem.Type, ContentPlaceHolderTypeName) == 0 && string.Compare(customReportItem.Name, name, false, CultureInfo.InvariantCulture) == 0)
                    return customReportItem;
            }
            return null;
        }

        /// <summary>
        /// Gets the child rectangle.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="sourceContainer">The source container.</param>
        /// <returns>The child rectangle.</returns>
        private static Container GetChildRectangle(string name, IReportComponentContainer sourceContainer)
        {
            // Returns the first direct child Container whose name matches exactly. Only one level
            // is searched; deeper pairing comes from MergeComponentContainer's recursion.
            if (sourceContainer == null)
                return null;

            foreach (ReportItem component in sourceContainer.Components)
            {
                var container = component as Container;
                if (container != null && string.Compare(container.Name, name, false, CultureInfo.InvariantCulture) == 0)
                    return container;
            }
            return null;
        }

        private static void MergeDataSets(DataSetCollection targetDataSets, DataSetCollection sourceDataSets)
        {
            // Data sets are matched by exact name. A match gets the source's fields and filters
            // appended without a duplicate check, and an unmatched source data set object is added
            // whole.
            foreach (DataSet sourceDataSet in sourceDataSets)
            {
                int targetDataSetIndex = -1;
                foreach (DataSet targetDataSet in targetDataSets)
                {
                    if (string.Compare(targetDataSet.Name, sourceDataSet.Name, false, CultureInfo.InvariantCulture) == 0)
                    {
                        // The index of the matching set is kept so the indexer below addresses
                        // that set; it stays -1 when no name matched.
                        targetDataSetIndex = targetDataSets.IndexOf(targetDataSet);
                        break;
                    }
                }

                if (targetDataSetIndex > -1)
                {
                    foreach (Field field in sourceDataSet.Fields)
                        targetDataSets[targetDataSetIndex].Fields.Add(field);
                    targetDataSets[targetDataSetIndex].Filters.AddRange(sourceDataSet.Filters);
                }
                else
                    targetDataSets.Add(sourceDataSet);
            }
        }
		private static void MergeStyleSheets(List<EmbeddedStyleSheet> targetStyleSheets, List<EmbeddedStyleSheet> sourceStyleSheets)
		{
			// On a name clash, compared with case, the target's style sheet is kept and the
			// source's is dropped.
			foreach (var sourceStyleSheet in sourceStyleSheets)
			{
				if (targetStyleSheets.FirstOrDefault(ss => string.Compare(ss.Name, sourceStyleSheet.Name, false, CultureInfo.InvariantCulture) == 0) == null)
					targetStyleSheets.Add(sourceStyleSheet);
			}
		}
		
        /// <summary>
        /// "Unmerges" the report by creating a child report from a combined report and a master content service.
        /// </summary>
        /// <param name="combinedReport">The combined report.</param>
        /// <param name="contentService">The content service.</param>
        /// <returns>The child report.</returns>
        public static Report UnmergeCombinedReport(Report combinedReport, IMasterContentService contentService)
        {
            // Builds a new child report that holds only the scalar properties the content service
            // reports as updated, the items it attributes to the child, and the placeholders with
            // their content. Both arguments must be non-null.
            if (combinedReport == null)
                throw new ArgumentNullException(nameof(combinedReport));
            if (contentService == null)
                throw new ArgumentNullException(nameof(contentService));

            var childReport = new Report {IsMaster = false, MasterReport = combinedReport.MasterReport};

            // Each property is copied only when IsUpdatedReportProperty returns true for its name
            // and combined value; otherwise the child keeps the new Report's value.
            if (contentService.IsUpdatedReportProperty("Author", combinedReport.Author))
                childReport.Author = combinedReport.Author;
            if (contentService.IsUpdatedReportProperty("Description", combinedReport.Description))
                childReport.Description = combinedReport.Description;
            if (contentService.IsUpdatedReportProperty("Language", combinedReport.Language))
                childReport.Language = combinedReport.Language;
            if (contentService.IsUpdatedReportProperty("DataTransform", combinedReport.DataTransform))
                childReport.DataTransform = combinedReport.DataTransform;
            if (contentService.IsUpdatedReportProperty("DataSchema", combinedReport.DataSchema))
                childReport.DataSchema = combinedReport.DataSchema;
            if (contentService.IsUpdatedReportProperty("DataElementName", combinedReport.DataElementName))
                childReport.DataElementName = combinedReport.DataElementName;
            if (contentService.IsUpdatedReportProperty("Custom", combinedReport.Custom))
                childReport.Custom.InnerXML = combinedReport.Custom.InnerXML;
            if (contentService.IsUpdatedReportProperty("ThemeUri", combinedReport.ThemeUri))
                childReport.ThemeUri = combinedReport.ThemeUri;
            // AutoRefresh 0 and AttributeNormal are never carried over, even when reported as
            // updated, just as the merge never lets those values overwrite the target.
            if (combinedReport.AutoRefresh != 0 && contentService.IsUpdatedReportProperty("AutoRefresh", combinedReport.AutoRefresh))
                childReport.AutoRefresh = combinedReport.AutoRefresh;
            if (combinedReport.DataElementStyle != DataElementStyle.AttributeNormal && contentService.IsUpdatedReportProperty("DataElementStyle", combinedReport.DataElementStyle))
                childReport.DataElementStyle = combinedReport.DataElementStyle;

            // GetCode receives the whole combined code, and only its ChildCode part is stored in
            // the child.
            if (contentService.IsUpdatedReportProperty("Code", combinedReport.Code))
            {
                var code = contentService.GetCode(combinedReport.Code);
                childReport.Code = code.ChildCode;
            }

            // Sections SourceOwnsSection reports as child-owned are copied whole as deep clones.
            // The other sections are handled further down, where only placeholders are extracted;
            // the two checks are complementary, so each section takes exactly one path.
            if (combinedReport.PageHeader != null && SourceOwnsSection(contentService, combinedReport.PageHeader))
                childReport.PageHeader = CloneSection(combinedReport.PageHeader) as PageHeaderFooter;
            if (combinedReport.PageFooter != null && SourceOwnsSection(contentService, combinedReport.PageFooter))
                childReport.PageFooter = CloneSection(combinedReport.PageFooter) as PageHeaderFooter;

            // Child resource cultures end up holding only the entries not attributed to the
            // master, and cultures left empty are removed.
            UnmergeLocalizationResources(contentService, childReport.LocalizationResources, combinedReport.LocalizationResources);

            foreach (DataSet sourceDataSet in combinedReport.DataSets)
            {
                // Data sets not owned by the master go over whole, while a master data set is
                // reduced to its child-owned fields and filters. For example, a master set Sales
                // with fields A and B plus a child-added field C yields a new Sales set holding
                // only C.
                if (contentService.GetOwner(sourceDataSet) != ItemOwners.Master)
                    childReport.DataSets.Add(sourceDataSet);
                else
                {
                    // Field and filter owners are looked up by the data set name together with the
                    // item.
                    var fields = new FieldCollection();
                    foreach (Field field in sourceDataSet.Fields)
                    {
                        if (contentService.GetOwner(sourceDataSet.Name, field) == ItemOwners.Child)
                            fields.Add(field);
                    }

                    var filters = new List<Filter>();
                    foreach (Filter dataFilter in sourceDataSet.Filters)
                    {
                        if (contentService.GetOwner(sourceDataSet.Name, dataFilter) == ItemOwners.Child)
                            filters.Add(dataFilter);
                    }

                    // A reduced set with neither child fields nor child filters is left out
                    // entirely.
                    if (fields.Count > 0 || filters.Count > 0)
                    {
                        var dataSet = new DataSet {Name = sourceDataSet.Name};
                        foreach (Field field in fields)
                            dataSet.Fields.Add(field);
                        dataSet.Filters.AddRange(filters);
                        childReport.DataSets.Add(dataSet);
                    }
                }
            }

            // These collections keep only items whose owner is exactly Child, unlike data sets and
            // resources, which keep everything not owned by the master.
            foreach (EmbeddedStyleSheet embeddedStyleSheet in combinedReport.EmbeddedStyleSheets)
            {
                if (contentService.GetOwner(embeddedStyleSheet) != ItemOwners.Child)
                    continue;
                childReport.EmbeddedStyleSheets.Add(embeddedStyleSheet);
            }

            foreach (DataSource dataSource in combinedReport.DataSources)
            {
                if (contentService.GetOwner(dataSource) != ItemOwners.Child)
                    continue;
                childReport.DataSources.Add(dataSource);
            }

            foreach (ReportParameter reportParameter in combinedReport.ReportParameters)
            {
                if (contentService.GetOwner(reportParameter) != ItemOwners.Child)
                    continue;
                childReport.ReportParameters.Add(reportParameter);
            }

            foreach (EmbeddedImage embeddedImage in combinedReport.EmbeddedImages)
            {
                if (contentService.GetOwner(embeddedImage) != ItemOwners.Child)
                    continue;
                childReport.EmbeddedImages.Add(embeddedImage);
            }

            foreach (CodeClass codeClass in combinedReport.Classes)
            {
                if (contentService.GetOwner(codeClass) != ItemOwners.Child)
                    continue;
                childReport.Classes.Add(codeClass);
            }

            // Code module names are filtered against the master's list from GetMasterContent
            // rather than by owner, and names the master's list doesn't contain are kept.
            var masterCodeModules = contentService.GetMasterContent("CodeModules") as System.Collections.Specialized.StringCollection;
            foreach (string codeModuleName in combinedReport.CodeModules)
            {
                if (!masterCodeModules.Contains(codeModuleName))
                    childReport.CodeModules.Add(codeModuleName);
            }

            // Sections not owned by the child keep only their placeholders and the containers
            // leading to them, and the section is attached only when something was found.
            if (combinedReport.PageHeader != null && !SourceOwnsSection(contentService, combinedReport.PageHeader))
            {
                var headerLayout = new PageHeaderFooter();
                if (UnmergeComponentContainer(headerLayout, combinedReport.PageHeader))
                    childReport.PageHeader = headerLayout;
            }

            if (combinedReport.PageFooter != null && !SourceOwnsSection(contentService, combinedReport.PageFooter))
            {
                var footerLayout = new PageHeaderFooter();
                if (UnmergeComponentContainer(footerLayout, combinedReport.PageFooter))
                    childReport.PageFooter = footerLayout;
            }

            // The child's body is filled in place whether or not anything was copied.
            UnmergeComponentContainer(childReport.Body, combinedReport.Body);

            // Style sheet source and value are copied without any ownership check.
            childReport.StyleSheetSource = combinedReport.StyleSheetSource;
            childReport.StyleSheetValue = combinedReport.StyleSheetValue;
            childReport.IsMerged = false;

            // transfer the preserved master report server URI from Combined report to child report
            if (childReport.MasterReport.StartsWith(SharedMasterReportScheme))
            {
                // The property is added to the child only when the master reference has the server
                // prefix and the combined report carries the property.
                if (combinedReport.CustomProperties[ReportServerUri] != null)
                {
                    var reportServerUri = combinedReport.CustomProperties[ReportServerUri].Value;
                    childReport.CustomProperties.Add(new CustomPropertyDefinition(ReportServerUri, reportServerUri));
                }
            }
            return childReport;
        }

        private static void UnmergeLocalizationResources(IMasterContentService contentService, LocalizationResourceCollection unmergedResources, LocalizationResourceCollection combinedResources)
        {
            // Null collections are logged via Trace and skipped.
            if (unmergedResources == null || combinedResources == null)
            {
                System.Diagnostics.Trace.TraceError("Invalid localization resources");
                return;
            }

            foreach (KeyValuePair<string, LocalizationResource> combinedResource in combinedResources)
            {
                // The child's resource for each culture is filled from the combined one, and if it
                // stays empty that culture is removed, so the child keeps only cultures that have
                // entries of its own.
                var unmergedResource = unmergedResources[combinedResource.Key];
                UmergeResource(contentService, combinedResource.Key, unmergedResource, combinedResource.Value);
                if (unmergedResource.Count == 0)
                    unmergedResources.RemoveResource(combinedResource.Key);
            }
        }

        private static void UmergeResource(IMasterContentService contentService, string culture, LocalizationResource unmergedResource, LocalizationResource combinedResource)
        {
            if (unmergedResource == null || combinedResource == null)
            {
                System.Diagnostics.Trace.TraceError("Invalid localization resource");
                return;
            }

            // Entries whose owner, looked up by culture, key and value, is anything other than
            // Master are kept.
            foreach (var item in combinedResource.Data)
            {
                if (contentService.GetOwner(culture, item.Key, item.Value) != ItemOwners.Master)
                    unmergedResource.AddResourceValue(item.Key, item.Value);
            }
        }

        private static ReportComponentContainer CloneSection(ReportComponentContainer container)
        {
            // Deep copy by round trip. The serializer for the container's runtime type comes from
            // its Site, so the section must be sited. It is written to a memory stream, read back
            // as UTF-8 text, re-encoded and deserialized into a new object.
            var service = container.Site.GetService(typeof(IComponentSerializationProvider))
                as IComponentSerializationProvider;
            var serializer = service.GetSerializer(container.GetType()) as IComponentSerializationService;
            var ms = new MemoryStream();
            serializer.Serialize(container, ms);
            var xml = Encoding.UTF8.GetString(ms.ToArray());
            var reader = new MemoryStream(Encoding.UTF8.GetBytes(xml));
            return serializer.Deserialize(reader) as ReportComponentContainer;
        }

        private static bool UnmergeComponentContainer(IRdlContainer targetContainer, IRdlContainer sourceContainer)
        {
            // The result is true when at least one placeholder or non-empty container was copied;
            // callers use it to decide whether to attach a page section.
            var anyUncopiedItems = false;

            foreach (ReportItem reportItem in sourceContainer.ReportItems)
            {
                // copy the next ContentPlaceHolder
                var contentPlaceHolder = reportItem as CustomReportItem;
                if (contentPlaceHolder != null && string.Compare(contentPlaceHolder.Type, ContentPlaceHolderTypeName, true, CultureInfo.InvariantCulture) == 0)
                {
                    // Unsited placeholders are skipped, because the serialization service is
                    // reached through the site.
                    if (reportItem.Site == null)
                    {
                        continue;
                    }
                    var serializationProvider =
                        reportItem.Site.GetService(typeof (IComponentSerializationProvider)) as
                            IComponentSerializationProvider;
					var serializer = serializationProvider.GetSerializer(reportItem.GetType()) as IComponentSerializationService;
					MemoryStream ms = new MemoryStream();
                    serializer.Serialize(reportItem, ms);
					string xml = Encoding.UTF8.GetString(ms.ToArray());
					MemoryStream reader = new MemoryStream(Encoding.UTF8.GetBytes(xml));
					// The clone comes from the same serialize-and-deserialize round trip as
					// CloneSection, instead of the combined report's item being added itself.
					var clonedDataRegion = serializer.Deserialize(reader) as ReportItem;

                    targetContainer.ReportItems.Add(clonedDataRegion);
                    anyUncopiedItems = true;
                }

                // recurse into the next Container
                var sourceContainer2 = reportItem as Container;

                if (sourceContainer2 != null)
                {
                    // Containers are rebuilt as shells that carry only name, position and size;
                    // other properties and non-placeholder items are not carried over.
                    var targetContainer2 = new Container
                        {
                            Name = sourceContainer2.Name,
                            Top = sourceContainer2.Top,
                            Left = sourceContainer2.Left,
                            Width = sourceContainer2.Width,
                            Height = sourceContainer2.Height
                        };
                    // A shell is added only when the recursion found a placeholder somewhere
                    // inside it, so containers without placeholders drop out of the child.
                    if (UnmergeComponentContainer(targetContainer2, sourceContainer2))
                    {
                        targetContainer.ReportItems.Add(targetContainer2);
                        anyUncopiedItems = true;
                    }
                }
            }
            return anyUncopiedItems;
        }

        private static bool SourceOwnsSection(IMasterContentService contentService, PageHeaderFooter component)
        {
            // True when the content service reports the section's owner as Child.
            return contentService.GetOwner((System.ComponentModel.IComponent)component) == ItemOwners.Child;
        }

        /// <summary>
        /// Copies the content place holders.
        /// </summary>
        /// <param name="masterReport">The master report.</param>
        /// <param name="targetReport">The target report.</param>
        public static void CopyContentPlaceHolders(Report masterReport, Report targetReport)
        {
            // Builds a placeholder skeleton in targetReport from the master. The header and footer
            // are replaced by empty copies before placeholders are copied into them, and the body
            // receives placeholders added to whatever it already holds. Both arguments must be
            // non-null.
            if (masterReport == null)
                throw new ArgumentNullException(nameof(masterReport));
            if (targetReport == null)
                throw new ArgumentNullException(nameof(targetReport));

            // Both sections are created before the copy calls below, which write into
            // targetReport's sections; a section the master lacks leaves the target's own section
            // in place.
            if (masterReport.PageHeader != null)
                targetReport.PageHeader = CopyHeaderFooter(masterReport.PageHeader);

            if (masterReport.PageFooter != null)
                targetReport.PageFooter = CopyHeaderFooter(masterReport.PageFooter);

            if (masterReport.PageHeader != null)
                CopyContentPlaceHolders(masterReport.PageHeader, targetReport.PageHeader);

            if (masterReport.PageFooter != null)
                CopyContentPlaceHolders(masterReport.PageFooter, targetReport.PageFooter);

            CopyContentPlaceHolders(masterReport.Body, targetReport.Body);
        }

        private static PageHeaderFooter CopyHeaderFooter(PageHeaderFooter headerFooter)
        {
            // Only height, the print flags and Style are carried over; no report items are copied.
            return new PageHeaderFooter
            {
                Height = headerFooter.Height,
                PrintOnFirstPage = headerFooter.PrintOnFirstPage,
                PrintOnLastPage = headerFooter.PrintOnLastPage,
                Style = headerFooter.Style
            };
        }

        private static void CopyContentPlaceHolders(IRdlContainer masterContainer, IRdlContainer targetContainer)
        {
            // Unlike unmerging, the placeholder instance itself is added rather than a clone, and
            // every nested container shell is added even if it ends up empty.
            foreach (ReportItem reportItem in masterContainer.ReportItems)
            {
                var contentPlaceHolder = reportItem as CustomReportItem;
                if (contentPlaceHolder != null && string.Compare(contentPlaceHolder.Type, ContentPlaceHolderTypeName, true, CultureInfo.InvariantCulture) == 0)
                    targetContainer.ReportItems.Add(contentPlaceHolder);

                var masterContainer2 = reportItem as Container;
                if (masterContainer2 != null)
                {
                    var targetContainer2 = new Container
                    {
                        Name = masterContainer2.Name,
                        Top = masterContainer2.Top,
                        Left = masterContainer2.Left,
                        Width = masterContainer2.Width,
                        Height = masterContainer2.Height
                    };
                    targetContainer.ReportItems.Add(targetContainer2);
                    // The recursion fills the new shell after it has been attached, following the
                    // master's nesting.
                    CopyContentPlaceHolders(masterContainer2, targetContainer2);
                }
            }
        }
    }
}
