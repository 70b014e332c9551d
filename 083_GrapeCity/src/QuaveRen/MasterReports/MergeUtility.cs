/*
 * Merges a content report into its master report and splits a merged report back into its
 * content-only part. Content placeholders (custom report items whose type is "ContentPlaceHolder")
 * are where the two meet. Merging changes the target report in place: it appends the content
 * report's items into the master's placeholders with the same names, combines report-level
 * collections using per-collection name rules, and sets IsMerged. Unmerging builds a new report
 * from the parts an IMasterContentService says the master does not own, and keeps only
 * placeholders and the containers that lead to them. CopyContentPlaceHolders builds a skeleton
 * that holds just the master's placeholders and container shells.
 */
namespace GrapeCity.QuaveRen.MasterReports
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;

	using GrapeCity.QuaveRen.Diagnostics;
	using GrapeCity.QuaveRen.ReportsCore.Tools;
	using GrapeCity.QuaveRen.PageReportModel;

	/// <summary>
	/// The MasterReports.MergeUtility class merges the source report info the target report,
	/// and unmerges the combined report.
	/// </summary>
	internal static class MergeUtility
	{
		/// <summary>
		/// Type string that marks a custom report item as a placeholder; most checks compare it
		/// case-insensitively, but GetChildContentPlaceHolder compares it case-sensitively.
		/// </summary>
		private const string ContentPlaceHolderTypeName = "ContentPlaceHolder";
		/// <summary>
		/// Prefix tested on the child report's MasterReport reference during unmerge to decide
		/// whether the ReportServerUri custom property is carried over.
		/// </summary>
		private const string SharedMasterReportScheme = "server:";
		/// <summary>
		/// Name of the custom property copied from the combined report into the unmerged report
		/// when the master reference starts with the server prefix.
		/// </summary>
		private const string ReportServerUri = "ReportServerUri";

		/// <summary>
		/// Merge a source report into a target report.
		/// </summary>
		/// <param name="targetReport">
		/// The original master report.
		/// </param>
		/// <param name="sourceReport">
		/// The content report with the additional components to be merged into
		/// the master report.
		/// </param>
		public static void MergeSourceIntoTarget(PageReportModel.Report targetReport, PageReportModel.Report sourceReport)
		{
			// Both reports are checked before anything changes, so a null argument leaves
			// targetReport untouched; a name clash found later in MergeComponentContainer throws
			// only after the report-level parts have already been merged.
			if (targetReport == null)
				throw new ArgumentNullException("targetReport");

			if (sourceReport == null)
				throw new ArgumentNullException("sourceReport");

			// The combined result behaves as the content report: it is not a master, points at the
			// same master reference, and takes the content report's name.
			targetReport.IsMaster = false;
			targetReport.MasterReport = sourceReport.MasterReport;
			targetReport.Name = sourceReport.Name;

			// For text properties, a non-empty content value overrides the master's value and an
			// empty one keeps the master's.
			if (sourceReport.Author.Length > 0) targetReport.Author = sourceReport.Author;
			if (sourceReport.Description.Length > 0) targetReport.Description = sourceReport.Description;
			if (!sourceReport.Language.IsEmptyString) targetReport.Language = sourceReport.Language;
			if (sourceReport.DataTransform.Length > 0) targetReport.DataTransform = sourceReport.DataTransform;
			if (sourceReport.DataSchema.Length > 0) targetReport.DataSchema = sourceReport.DataSchema;
			// A DataElementName equal to "Report" (case-sensitive) is treated like an empty value
			// and does not override the master's.
			if (sourceReport.DataElementName.Length > 0 &&
				(string.Compare(sourceReport.DataElementName, "Report", false, CultureInfo.InvariantCulture) != 0))
			{
				targetReport.DataElementName = sourceReport.DataElementName;
			}

			if (sourceReport.Custom.InnerXML.Length > 0)
				targetReport.Custom.InnerXML = sourceReport.Custom.InnerXML;

			if (sourceReport.ThemeUri.Length > 0)
				targetReport.ThemeUri = sourceReport.ThemeUri;

			// Both branches reduce to "the content value wins whenever it is non-zero": target 30
			// and source 0 keeps 30, while target 30 and source 60 gives 60.
			if ((targetReport.AutoRefresh == 0 && sourceReport.AutoRefresh != 0) ||
				(targetReport.AutoRefresh != 0 && sourceReport.AutoRefresh != 0))
			{
				targetReport.AutoRefresh = sourceReport.AutoRefresh;
			}

			// Same rule as AutoRefresh, with AttributeNormal acting as the unset value: any other
			// content style replaces the master's.
			if ((targetReport.DataElementStyle == DataElementStyle.AttributeNormal &&
					sourceReport.DataElementStyle != DataElementStyle.AttributeNormal) ||
				(targetReport.DataElementStyle != DataElementStyle.AttributeNormal &&
					sourceReport.DataElementStyle != DataElementStyle.AttributeNormal))
			{
				targetReport.DataElementStyle = sourceReport.DataElementStyle;
			}

			// Localization is merged culture by culture through MergeLocalizationResources; an
			// empty source collection is skipped entirely.
			if (sourceReport.LocalizationResources.Count > 0)
				MergeLocalizationResources(targetReport.LocalizationResources, sourceReport.LocalizationResources);

			// Combined code is the master code, then CRLF, then the content code; the separator is
			// added only when both parts are non-empty.
			if (sourceReport.Code.Length > 0)
			{
				if (targetReport.Code.Length > 0)
					targetReport.Code += "\r\n";
				targetReport.Code += sourceReport.Code;
			}

			// Data sources, parameters, images, code modules and classes are appended without any
			// name check, unlike data sets and style sheets, which are matched by name.
			foreach (DataSource dataSource in sourceReport.DataSources)
				targetReport.DataSources.Add(dataSource);

			MergeDataSets(targetReport.DataSets, sourceReport.DataSets);
			MergeStyleSheets(targetReport.EmbeddedStyleSheets, sourceReport.EmbeddedStyleSheets);

			targetReport.ReportParameters.AddRange(sourceReport.ReportParameters);
			targetReport.EmbeddedImages.AddRange(sourceReport.EmbeddedImages);
			foreach( string codeModules in sourceReport.CodeModules )
				targetReport.CodeModules.Add( codeModules );
			targetReport.Classes.AddRange(sourceReport.Classes);

			// The flags stay true only when the target already had its own section. A section
			// taken over whole from the content report is flagged false so it is not merged into
			// itself below.
			bool headerMerged = true;
			bool footerMerged = true;
			if (targetReport.PageHeader == null &&
				sourceReport.PageHeader != null)
			{
				targetReport.PageHeader = sourceReport.PageHeader;
				headerMerged = false;
			}

			if (targetReport.PageFooter == null &&
				sourceReport.PageFooter != null)
			{
				targetReport.PageFooter = sourceReport.PageFooter;
				footerMerged = false;
			}

			// Names are gathered after any section was taken over, so items in an adopted header
			// or footer count as existing. The list is not extended as content items are added, so
			// checks compare only against names that are present at this point.
			List<string> existingReportItemNames = GetReportItemNames(targetReport);

			// The header is merged only when the master had one; sourceReport.PageHeader may be
			// null here, and the lookups inside then find nothing.
			if (headerMerged && targetReport.PageHeader != null)
				MergeComponentContainer(existingReportItemNames, targetReport.PageHeader, sourceReport.PageHeader);

			if (footerMerged && targetReport.PageFooter != null)
				MergeComponentContainer(existingReportItemNames, targetReport.PageFooter, sourceReport.PageFooter);

			// The body is always merged, because both reports always have one.
			MergeComponentContainer(existingReportItemNames, targetReport.Body, sourceReport.Body);

			// the master report does not require a stylesheet so
			// the content report styles take precendece
			if (!sourceReport.StyleSheetValue.IsEmptyString)
			{
				targetReport.StyleSheetSource = sourceReport.StyleSheetSource;
				targetReport.StyleSheetValue = sourceReport.StyleSheetValue;
			}

			// DesignerAction: master report does not require a report site
			if (targetReport.PageReport != null)
				targetReport.PageReport.Site =
							sourceReport.PageReport != null && sourceReport.PageReport.Site != null
							? new PageReportSite(sourceReport.PageReport.Site)
							: null;

			// for Viewer, need to use content report's resource locator
			if (targetReport.PageReport != null && sourceReport.PageReport != null
				&& sourceReport.PageReport.ResourceLocator != null)
				targetReport.PageReport.ResourceLocator = sourceReport.PageReport.ResourceLocator;

			// Marks the target as combined; UnmergeCombinedReport builds a new report and leaves
			// IsMerged false.
			targetReport.IsMerged = true;
		}

		/// <summary>
		/// For each source culture key, fetches the target's resource under the same key and copies
		/// the source values into it. A null collection is logged and skipped rather than thrown.
		/// </summary>
		private static void MergeLocalizationResources(LocalizationResourceCollection targetResources, LocalizationResourceCollection sourceResources)
		{
			if (targetResources == null || sourceResources == null)
			{
				DiagContext.ReportObjectModel.TraceError("Invalid localization resources");
				return;
			}

			foreach (KeyValuePair<string, LocalizationResource> sourceResource in sourceResources)
			{
				// The target is indexed by the source culture key; MergeResource logs and skips
				// the pair if this yields null.
				LocalizationResource targetResource = targetResources[sourceResource.Key];
				MergeResource(targetResource, sourceResource.Value);
			}
		}

		/// <summary>
		/// Copies every key/value pair of the source culture into the target through
		/// AddResourceValue, which decides what happens to a key that already exists.
		/// </summary>
		private static void MergeResource(LocalizationResource targetResource, LocalizationResource sourceResource)
		{
			if (targetResource == null || sourceResource == null)
			{
				DiagContext.ReportObjectModel.TraceError("Invalid localization resource");
				return;
			}

			foreach (KeyValuePair<string, string> pair in sourceResource.Data)
				targetResource.AddResourceValue(pair.Key, pair.Value);
		}

		/// <summary>
		/// Get the names of all Report Items in the a report and return a list.
		/// </summary>
		/// <param name="report">
		/// The report to enumerate.
		/// </param>
		/// <returns>
		/// The list of report item names.
		/// </returns>
		private static List<string> GetReportItemNames(PageReportModel.Report report)
		{
			// Collects names from the body, then the header, then the footer. Duplicates are kept,
			// because the list is only searched.
			List<string> existingReportItemNames = GetReportItemNames(report.Body);
			if (report.PageHeader != null)
				existingReportItemNames.AddRange(GetReportItemNames(report.PageHeader));
			if (report.PageFooter != null)
				existingReportItemNames.AddRange(GetReportItemNames(report.PageFooter));
			return existingReportItemNames;
		}

		/// <summary>
		/// Walks the tree depth-first: an item that is both a ReportItem and a container
		/// contributes its own name and then the names of all its descendants.
		/// </summary>
		private static List<string> GetReportItemNames(IReportComponentContainer container)
		{
			List<string> existingReportItemNames = new List<string>();
			foreach (IReportComponent component in container.Components)
			{
				if (component is ReportItem)
					existingReportItemNames.Add((component as ReportItem).Name);
				if (component is IReportComponentContainer)
				{
					List<string> childNames = GetReportItemNames(component as IReportComponentContainer);
					existingReportItemNames.AddRange(childNames);
				}
			}
			return existingReportItemNames;
		}

		/// <summary>
		/// For each placeholder among the target's components, appends the items of the same-named
		/// placeholder in the source container, and recurses into the containers matched by name.
		/// For the body, it also grows the height so that every top-level item fits.
		/// </summary>
		private static void MergeComponentContainer(List<string> existingReportItemNames, IReportComponentContainer targetContainer, IReportComponentContainer sourceContainer)
		{
			bool isBody = targetContainer is PageReportModel.Body;
			Extensibility.Definition.Components.Length furthestPoint = Extensibility.Definition.Components.Length.Empty;

			// Every component in the container is treated as a ReportItem by this loop.
			foreach (ReportItem targetComponent in targetContainer.Components)
			{
				if (targetComponent is CustomReportItem &&
					string.Compare((targetComponent as CustomReportItem).Type, ContentPlaceHolderTypeName, true, CultureInfo.InvariantCulture) == 0)
				{
					CustomReportItem contentPlaceHolder = targetComponent as CustomReportItem;
					// Only direct children of sourceContainer are searched; placeholders nested
					// deeper are reached through the recursion on containers below.
					CustomReportItem sourceContentPlaceHolder = GetChildContentPlaceHolder(contentPlaceHolder.Name, sourceContainer);
					if (sourceContentPlaceHolder != null)
					{
						ReportItemCollection sourceReportItems = sourceContentPlaceHolder.ReportItems;
						if (sourceReportItems != null)
						{
							// Check for duplicated component names previously present in the final merged report
							foreach (ReportItem sourceRport in sourceReportItems)
							{
								// Matching ignores case: an existing "TextBox1" and a content item
								// "textbox1" clash, and the merge fails with an InvalidReport
								// error.
								string str = existingReportItemNames.Find(s => string.Compare(s, sourceRport.Name, true, CultureInfo.InvariantCulture) == 0);
								if (!string.IsNullOrEmpty(str))
								{
									var exception = new ReportException(ReportErrorMessages.ContentReportHasReportItemWithTheSameNameAsMaster(sourceRport.Name));
									exception.ErrorCode = ReportProcessingError.InvalidReport;
									throw exception;
								}
								// Content items are appended to the master's placeholder in their
								// source order.
								contentPlaceHolder.ReportItems.Add(sourceRport);
							}
						}
					}
				}
				// Recurses into each container with the source container of the same name, or null
				// when none exists; a null source makes every lookup return null, so nothing is
				// merged under it.
				if (targetComponent is Container)
					MergeComponentContainer(existingReportItemNames, targetComponent as Container, GetChildRectangle((targetComponent as Container).Name, sourceContainer));

				// Tracks the lowest bottom edge among top-level body items. For example, items at
				// Top 1in with Height 2in and at Top 0.5in with Height 4in give a furthest point
				// of 4.5in.
				if (isBody && (targetComponent.Top + targetComponent.Height) > furthestPoint) furthestPoint = (targetComponent.Top + targetComponent.Height);
			}

			if (isBody)
			{
				Body body = targetContainer as Body;
				// The body only grows: a 3in body becomes 4.5in in the example above, and a 6in
				// body stays 6in.
				if (body.Height < furthestPoint) body.Height = furthestPoint;
			}
		}

		/// <summary>
		/// Returns the first direct child whose type is exactly "ContentPlaceHolder" and whose name
		/// matches case-sensitively, or null.
		/// </summary>
		private static CustomReportItem GetChildContentPlaceHolder(string name, IReportComponentContainer sourceContainer)
		{
			if (sourceContainer == null) return null;
			foreach (ReportItem sourceComponent in sourceContainer.Components)
			{
				CustomReportItem cri = sourceComponent as CustomReportItem;
				if (cri != null && string.Compare(cri.Type, ContentPlaceHolderTypeName) == 0 &&
					string.Compare(cri.Name, name, false, CultureInfo.InvariantCulture) == 0)
				{
					return cri;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first direct child that is a Container with exactly the same name, or null;
		/// no other type check is made.
		/// </summary>
		private static Container GetChildRectangle(string name, IReportComponentContainer sourceContainer)
		{
			if (sourceContainer == null) return null;
			foreach (ReportItem sourceComponent in sourceContainer.Components)
			{
				Container cri = sourceComponent as Container;
				if (cri != null && string.Compare(cri.Name, name, false, CultureInfo.InvariantCulture) == 0)
				{
					return cri;
				}
			}
			return null;
		}

		/// <summary>
		/// A content data set whose name matches a master data set (case-sensitive) has its fields
		/// and filters appended to that data set; any other content data set is added whole.
		/// </summary>
		private static void MergeDataSets(DataSetCollection targetDataSets, DataSetCollection sourceDataSets)
		{
			foreach (DataSet sourceDataSet in sourceDataSets)
			{
				// -1 means no data set with the same name was found in the target.
				var index = -1;
				foreach (DataSet tds in targetDataSets)
				{
					if (string.Compare(tds.Name, sourceDataSet.Name, false, CultureInfo.InvariantCulture) == 0)
					{
						index = targetDataSets.IndexOf(tds);
						break;
					}
				}
				if (index > -1)
				{
					// Fields are appended without checking for duplicates. For example, master
					// "Sales" with fields A and B plus content "Sales" with C gives A, B, C.
					foreach (Field sourceField in sourceDataSet.Fields)
						targetDataSets[index].Fields.Add(sourceField);
					targetDataSets[index].Filters.AddRange(sourceDataSet.Filters);
				}
				else
				{
					targetDataSets.Add(sourceDataSet);
				}
			}
		}

		/// <summary>
		/// On a name clash the master's style sheet wins; a content style sheet is added only when
		/// no style sheet with the same name exists (case-sensitive).
		/// </summary>
		private static void MergeStyleSheets(List<EmbeddedStyleSheet> targetStyleSheets, List<EmbeddedStyleSheet> sourceStyleSheets)
		{
			foreach (EmbeddedStyleSheet sourceStyleSheet in sourceStyleSheets)
			{
				EmbeddedStyleSheet found = targetStyleSheets.FirstOrDefault(ss =>
							string.Compare(ss.Name, sourceStyleSheet.Name, false, CultureInfo.InvariantCulture) == 0);

				if (found == null)
					targetStyleSheets.Add(sourceStyleSheet);
			}
		}

		/// <summary>
		/// Unmerges a report that has been merged with a shared master.
		/// </summary>
		/// <param name="combinedReport">
		/// The merged report that consists of the logical union of both the master and the content.
		/// </param>
		/// <param name="contentService">
		/// Provides access to the combined report's original master. Determines the report item
		/// owners so that the combined report can be split appropriately.
		/// </param>
		/// <returns>
		/// A new Report that represents the combined report with any items owned by the master report removed.
		/// </returns>
		public static PageReportModel.Report UnmergeCombinedReport(PageReportModel.Report combinedReport, IMasterContentService contentService)
		{
			// Both arguments are required because every ownership decision below is delegated to
			// contentService.
			if (combinedReport == null) throw new ArgumentNullException("combinedReport");
			if (contentService == null) throw new ArgumentNullException("contentService");

			// this new report should not be considered a merged report
			PageReportModel.Report childReport = new PageReportModel.Report();
			childReport.IsMaster = false;
			childReport.MasterReport = combinedReport.MasterReport;

			// Each report property is copied only when the service reports it as updated;
			// otherwise the child inherits the master's value on the next merge.
			if (contentService.IsUpdatedReportProperty("Author", combinedReport.Author)) childReport.Author = combinedReport.Author;
			if (contentService.IsUpdatedReportProperty("Description", combinedReport.Description)) childReport.Description = combinedReport.Description;
			if (contentService.IsUpdatedReportProperty("Language", combinedReport.Language)) childReport.Language = combinedReport.Language;
			if (contentService.IsUpdatedReportProperty("DataTransform", combinedReport.DataTransform)) childReport.DataTransform = combinedReport.DataTransform;
			if (contentService.IsUpdatedReportProperty("DataSchema", combinedReport.DataSchema)) childReport.DataSchema = combinedReport.DataSchema;
			if (contentService.IsUpdatedReportProperty("DataElementName", combinedReport.DataElementName)) childReport.DataElementName = combinedReport.DataElementName;
			if (contentService.IsUpdatedReportProperty("Custom", combinedReport.Custom)) childReport.Custom.InnerXML = combinedReport.Custom.InnerXML;
			if (contentService.IsUpdatedReportProperty("ThemeUri", combinedReport.ThemeUri)) childReport.ThemeUri = combinedReport.ThemeUri;
			// AutoRefresh 0 and the default DataElementStyle are never stored; this matches the
			// merge rules, where those values do not override the master.
			if (combinedReport.AutoRefresh != 0 && contentService.IsUpdatedReportProperty("AutoRefresh", combinedReport.AutoRefresh)) childReport.AutoRefresh = combinedReport.AutoRefresh;
			if (combinedReport.DataElementStyle != default(DataElementStyle)  && contentService.IsUpdatedReportProperty("DataElementStyle", combinedReport.DataElementStyle)) childReport.DataElementStyle = combinedReport.DataElementStyle;
			// The merge concatenated master and content code, so only the ChildCode part that
			// GetCode extracts is stored.
			if (contentService.IsUpdatedReportProperty("Code", combinedReport.Code)) childReport.Code = contentService.GetCode(combinedReport.Code).ChildCode;

			// A header or footer owned by the child is cloned whole; sections owned by the master
			// are rebuilt from their placeholders further down.
			if (combinedReport.PageHeader != null && SourceOwnsSection(contentService, combinedReport.PageHeader)) childReport.PageHeader = CloneSection(combinedReport.PageHeader) as PageReportModel.PageHeaderFooter;
			if (combinedReport.PageFooter != null && SourceOwnsSection(contentService, combinedReport.PageFooter)) childReport.PageFooter = CloneSection(combinedReport.PageFooter) as PageReportModel.PageHeaderFooter;

			UnmergeLocalizationResources(contentService, childReport.LocalizationResources, combinedReport.LocalizationResources);

			// any data sets owned by the content report
			foreach (PageReportModel.DataSet dataSet in combinedReport.DataSets)
			{
				// Unlike the collections below, which keep only items owned by Child, a data set
				// is kept whole whenever its owner is anything but Master.
				if (contentService.GetOwner(dataSet) != PageReportModel.ItemOwners.Master)
					childReport.DataSets.Add(dataSet);
				else
				{
					// look at fields to see if any are a child field
					// it is possible that a child field exists in a master data set
					PageReportModel.FieldCollection childReportFields = new PageReportModel.FieldCollection();
					foreach (PageReportModel.Field field in dataSet.Fields)
						if (contentService.GetOwner(dataSet.Name, field) == PageReportModel.ItemOwners.Child)
							childReportFields.Add(field);

					IList<PageReportModel.Filter> childReportFilters = new List<Filter>();
					foreach (PageReportModel.Filter filter in dataSet.Filters)
						if (contentService.GetOwner(dataSet.Name, filter) == PageReportModel.ItemOwners.Child)
							childReportFilters.Add(filter);

					// only add the data set if we found something owned by the child
					if (childReportFields.Count > 0 || childReportFilters.Count > 0)
					{
						// The rebuilt data set carries only its name and the child-owned items.
						// For example, master "Sales" with fields A and B plus content field C
						// gives a child "Sales" with just C.
						PageReportModel.DataSet childDataSet = new PageReportModel.DataSet();
						childDataSet.Name = dataSet.Name;
						foreach (PageReportModel.Field field in childReportFields)
							childDataSet.Fields.Add(field);
						foreach(Filter filter in childReportFilters)
							childDataSet.Filters.Add(filter);

						childReport.DataSets.Add(childDataSet);
					}
				}
			}

			// add the stylesheets that are owned by the child report
			foreach (EmbeddedStyleSheet styleSheet in combinedReport.EmbeddedStyleSheets)
				if (contentService.GetOwner(styleSheet) == PageReportModel.ItemOwners.Child) childReport.EmbeddedStyleSheets.Add(styleSheet);

			// add the datasources that are owned by the child report
			foreach (PageReportModel.DataSource dataSource in combinedReport.DataSources)
				if (contentService.GetOwner(dataSource) == PageReportModel.ItemOwners.Child) childReport.DataSources.Add(dataSource);

			// add the parameters that are owned by the child report
			foreach (PageReportModel.ReportParameter parameter in combinedReport.ReportParameters)
				if (contentService.GetOwner(parameter) == PageReportModel.ItemOwners.Child) childReport.ReportParameters.Add(parameter);

			// add the images that are owned by the child report
			foreach (PageReportModel.EmbeddedImage image in combinedReport.EmbeddedImages)
				if (contentService.GetOwner(image) == PageReportModel.ItemOwners.Child) childReport.EmbeddedImages.Add(image);

			// add the code classes the child report
			foreach (PageReportModel.CodeClass codeClass in combinedReport.Classes)
				if (contentService.GetOwner(codeClass) == PageReportModel.ItemOwners.Child) childReport.Classes.Add(codeClass);

			// This is less efficient than checking ownership against the IsChildProperty method, however, code modules
			// are much less likely to include master code elements than the code so this is likely faster.
			System.Collections.Specialized.StringCollection masterCodeModules = contentService.GetMasterContent("CodeModules") as System.Collections.Specialized.StringCollection;
			// A code module is kept unless the master's list contains exactly the same string.
			foreach (string codeModule in combinedReport.CodeModules)
				if (!masterCodeModules.Contains(codeModule))
					childReport.CodeModules.Add(codeModule);

			// deal with the body content
			if (combinedReport.PageHeader != null && !SourceOwnsSection(contentService, combinedReport.PageHeader))
			{
				// A master-owned header is rebuilt from its placeholders. It is assigned only when
				// at least one placeholder was found, so a header holding only master items leaves
				// the child with no header.
				PageReportModel.PageHeaderFooter header = new PageReportModel.PageHeaderFooter();
				bool ownedByChild = UnmergeComponentContainer(header, combinedReport.PageHeader);
				if(ownedByChild) childReport.PageHeader = header;
			}
			if (combinedReport.PageFooter != null && !SourceOwnsSection(contentService, combinedReport.PageFooter))
			{
				PageReportModel.PageHeaderFooter footer = new PageReportModel.PageHeaderFooter();
				bool ownedByChild = UnmergeComponentContainer(footer, combinedReport.PageFooter);
				if (ownedByChild) childReport.PageFooter = footer;
			}
			// The body is always rebuilt, even when it yields no placeholders.
			UnmergeComponentContainer(childReport.Body, combinedReport.Body);

			// the stylesheet of the childReport should not have been masked since stylesheets cannot be overriden
			childReport.StyleSheetSource = combinedReport.StyleSheetSource;
			// The style sheet is copied whether or not it differs from the master's.
			childReport.StyleSheetValue = combinedReport.StyleSheetValue;

			//	the report should no longer consider itself merged
			DiagContext.ReportObjectModel.Assert(childReport.IsMaster == false, "The unmerged report should not be considered a master report.");
			// IsMerged is cleared so that the result is treated as a plain content report.
			childReport.IsMerged = false;

			// adding ReportServerUri property if not added to the original source report
			if (childReport.MasterReport.StartsWith(SharedMasterReportScheme)
				&& combinedReport.CustomProperties[ReportServerUri] != null)
			{
				// The server URI is read from the combined report and added to the child's custom
				// properties.
				var reportServerUri = combinedReport.CustomProperties[ReportServerUri].Value;
				childReport.CustomProperties.Add(new CustomPropertyDefinition(ReportServerUri, reportServerUri));
			}

			return childReport;
		}

		/// <summary>
		/// Rebuilds the localization of each culture from the combined values that the service does
		/// not assign to the master. Null collections are logged and skipped.
		/// </summary>
		private static void UnmergeLocalizationResources(IMasterContentService contentService, LocalizationResourceCollection unmergedResources, LocalizationResourceCollection combinedResources)
		{
			if (unmergedResources == null || combinedResources == null)
			{
				DiagContext.ReportObjectModel.TraceError("Invalid localization resources");
				return;
			}

			foreach (KeyValuePair<string, LocalizationResource> combinedReportResource in combinedResources)
			{
				LocalizationResource unmergedLocalizationResource = unmergedResources[combinedReportResource.Key];
				UmergeResource(contentService, combinedReportResource.Key, unmergedLocalizationResource, combinedReportResource.Value);

				// A culture left with no values is removed, so the child does not carry empty
				// culture entries.
				if (unmergedLocalizationResource.Count == 0)
					unmergedResources.RemoveResource(combinedReportResource.Key);
			}
		}

		/// <summary>
		/// Ownership is decided per culture, key and value; each value not owned by the master is
		/// added to the child's resource.
		/// </summary>
		private static void UmergeResource(IMasterContentService contentService, string culture, LocalizationResource unmergedResource, LocalizationResource combinedResource)
		{
			if (unmergedResource == null || combinedResource == null)
			{
				DiagContext.ReportObjectModel.TraceError("Invalid localization resource");
				return;
			}

			foreach (KeyValuePair<string, string> resourcePair in combinedResource.Data)
			{
				if (contentService.GetOwner(culture, resourcePair.Key, resourcePair.Value) != PageReportModel.ItemOwners.Master)
					unmergedResource.AddResourceValue(resourcePair.Key, resourcePair.Value);
			}
		}

		// Clone a section. i.e. a page header or footer
		private static PageReportModel.ReportComponentContainer CloneSection(PageReportModel.ReportComponentContainer container)
		{
			// Cloning needs the section's Site, because the serializer is obtained through it.
			// Serialization followed by deserialization yields a new object graph that is not
			// attached to the combined report.
			DiagContext.ReportObjectModel.Assert(container.Site != null, "Merge utility expecting the report item's site to be set.");
			IComponentSerializationProvider provider = container.Site.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
			DiagContext.ReportObjectModel.Assert(provider != null, "Merge utility expecting to be able to get access to the report the component serialization provider");
			IComponentSerializationService serializer = provider.GetSerializer(container.GetType()) as IComponentSerializationService;
			DiagContext.ReportObjectModel.Assert(serializer != null, "Merge utility expecting to be able to get access ot the component serialization service.");

			MemoryStream stream = new MemoryStream();
			serializer.Serialize(container, stream);
			// The stream is read with ToArray, so its position does not matter; the bytes pass
			// through a UTF-8 string before being deserialized again.
			string serilizedString = Encoding.UTF8.GetString(stream.ToArray());

			MemoryStream stream2 = new MemoryStream(Encoding.UTF8.GetBytes(serilizedString));
			return serializer.Deserialize(stream2) as PageReportModel.ReportComponentContainer;
		}

		/// <summary>
		/// Copies into targetContainer only the placeholders (cloned) and container shells that
		/// lead to placeholders, which drops every other master-owned item. Returns true when
		/// anything was added.
		/// </summary>
		private static bool UnmergeComponentContainer(PageReportModel.IRdlContainer targetContainer, PageReportModel.IRdlContainer sourceContainer)
		{
			bool ownershipOfAtLeastOneItem = false;
			foreach (PageReportModel.ReportItem item in sourceContainer.ReportItems)
			{
				PageReportModel.CustomReportItem customComponent = item as PageReportModel.CustomReportItem;
				if (customComponent != null && string.Compare(customComponent.Type, ContentPlaceHolderTypeName, true, CultureInfo.InvariantCulture) == 0)
				{
					// we cannot clone a component if it hasnt been added to a report
					if (item.Site == null) continue;

					// clone the item - we cannot just add them to this collection or they will become orphaned from their report	
					PageReportModel.IComponentSerializationProvider provider = item.Site.GetService(typeof(PageReportModel.IComponentSerializationProvider)) as PageReportModel.IComponentSerializationProvider;
					// Each placeholder is serialized and deserialized as a whole, so the copy is a
					// separate item that belongs to no report.
					DiagContext.ReportObjectModel.Assert(provider != null, "Merge utility expecting to be able to get access to the report the component serialization provider");
					PageReportModel.IComponentSerializationService serializer = provider.GetSerializer(item.GetType()) as PageReportModel.IComponentSerializationService;
					DiagContext.ReportObjectModel.Assert(serializer != null, "Merge utility expecting to be able to get access ot the component serialization service.");

					MemoryStream stream = new MemoryStream();
					serializer.Serialize(item, stream);
					string serilizedString = Encoding.UTF8.GetString(stream.ToArray());

					MemoryStream stream2 = new MemoryStream(Encoding.UTF8.GetBytes(serilizedString));
					PageReportModel.ReportItem clonedReport = serializer.Deserialize(stream2) as PageReportModel.ReportItem;

					// add the component to the report
					targetContainer.ReportItems.Add(clonedReport);
					// Reports to the caller that this container holds child content, so that a
					// parent shell or section is kept.
					ownershipOfAtLeastOneItem = true;
				}

				PageReportModel.Container eCont = item as PageReportModel.Container;
				if (eCont != null)
				{
					// A new container with only the name and geometry; its other properties and
					// its non-placeholder items are not carried over. For example, Rectangle1
					// holding a TextBox and a placeholder becomes a shell holding just the cloned
					// placeholder.
					PageReportModel.Container newCont = new PageReportModel.Container();
					newCont.Name = eCont.Name;
					newCont.Top = eCont.Top;
					newCont.Left = eCont.Left;
					newCont.Width = eCont.Width;
					newCont.Height = eCont.Height;

					// The shell is kept only if the recursion placed at least one placeholder
					// inside it.
					if (UnmergeComponentContainer(newCont, eCont))
					{
						targetContainer.ReportItems.Add(newCont);
						ownershipOfAtLeastOneItem = true;
					}
				}
			}
			return ownershipOfAtLeastOneItem;
		}

		/// <summary>
		/// Returns true only for the Child owner; any other owner value counts as not owned.
		/// </summary>
		private static bool SourceOwnsSection(IMasterContentService contentService, PageReportModel.PageHeaderFooter component)
		{
			return contentService.GetOwner(component) == PageReportModel.ItemOwners.Child;
		}

		/// <summary>
		/// Fills targetReport with the master's layout skeleton: empty headers and footers,
		/// placeholders, and container shells. The target is expected to hold no items with the
		/// same names.
		/// </summary>
		public static void CopyContentPlaceHolders(PageReportModel.Report masterReport, PageReportModel.Report targetReport)
		{
			if (masterReport == null) throw new ArgumentNullException("masterReport");
			if (targetReport == null) throw new ArgumentNullException("targetReport");

			// page content
			if (masterReport.PageHeader != null) targetReport.PageHeader = CopyHeaderFooter(masterReport.PageHeader);
			if (masterReport.PageFooter != null) targetReport.PageFooter = CopyHeaderFooter(masterReport.PageFooter);

			// containers
			if(masterReport.PageHeader != null) CopyContentPlaceHolders(masterReport.PageHeader, targetReport.PageHeader);
			if(masterReport.PageFooter != null) CopyContentPlaceHolders(masterReport.PageFooter, targetReport.PageFooter);
			CopyContentPlaceHolders(masterReport.Body, targetReport.Body);
		}

		private static PageReportModel.PageHeaderFooter CopyHeaderFooter(PageReportModel.PageHeaderFooter headerFooter)
		{
			// Copies only the height, print flags and style; no report items are copied.
			PageReportModel.PageHeaderFooter placeHolder = new PageReportModel.PageHeaderFooter();
			placeHolder.Height = headerFooter.Height;
			placeHolder.PrintOnFirstPage = headerFooter.PrintOnFirstPage;
			placeHolder.PrintOnLastPage = headerFooter.PrintOnLastPage;
			placeHolder.Style = headerFooter.Style;
			return placeHolder;
		}

		/// <summary>
		/// Walks the master container recursively and adds each placeholder, plus a shell for each
		/// container that is then filled the same way.
		/// </summary>
		private static void CopyContentPlaceHolders(PageReportModel.IRdlContainer masterContainer, PageReportModel.IRdlContainer targetContainer)
		{
			foreach (PageReportModel.ReportItem item in masterContainer.ReportItems)
			{
				PageReportModel.CustomReportItem customItem = item as PageReportModel.CustomReportItem;
				if (customItem != null &&
					string.Compare(customItem.Type, ContentPlaceHolderTypeName, true, CultureInfo.InvariantCulture) == 0)
				{
					// Asserts that the target has no item with this name yet, consistent with
					// filling an empty report.
					DiagContext.ReportObjectModel.Assert(targetContainer.ReportItems[customItem.Name] == null, "we expect empty report");
					// The master's placeholder object itself is added, not a clone, unlike in
					// UnmergeComponentContainer.
					targetContainer.ReportItems.Add(customItem);
				}

				PageReportModel.Container eCont = item as PageReportModel.Container;
				if (eCont != null)
				{
					// The shell carries only the name and geometry of the master container, then
					// receives that container's placeholders through recursion.
					PageReportModel.Container placeHolder = new PageReportModel.Container();
					placeHolder.Name = eCont.Name;
					placeHolder.Top = eCont.Top;
					placeHolder.Left = eCont.Left;
					placeHolder.Width = eCont.Width;
					placeHolder.Height = eCont.Height;
					DiagContext.ReportObjectModel.Assert(targetContainer.ReportItems[placeHolder.Name] == null, "we expect empty report");
					targetContainer.ReportItems.Add(placeHolder);
					CopyContentPlaceHolders(eCont, placeHolder);
				}
			}
		}
	}
}
