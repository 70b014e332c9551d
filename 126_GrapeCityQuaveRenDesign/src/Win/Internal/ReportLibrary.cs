/*
 * Builds a tree of reusable report items out of page reports. AddReport walks the page headers,
 * bodies and footers of a report and turns each supported item into a serialized node under a
 * per-report node. For every such item it finds the data sets, data sources, embedded images,
 * stylesheets and report parameters the item needs, by matching simple expressions against the
 * regexes below, and stores each one serialized as UTF-8 text on the item node. A report that
 * yields no items is dropped. Otherwise its node goes into Root under _syncObj and ReportAdded is
 * raised, and Clear, DeleteItem and GetReports take the same lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	using System.Text.RegularExpressions;
	using GrapeCity.QuaveRen.PageReportModel.DV;

	internal class ReportLibrary
	{
		/// <summary>
		/// Raised from inside the lock that guards Root, so handlers run while that lock is held;
		/// another thread calling Clear, DeleteItem or GetReports blocks until the handler returns.
		/// </summary>
		public event Action<ReportLibrary, ReportNode> ReportAdded;

		/// <summary>
		/// Matches only an expression that is exactly one parameter reference, e.g.
		/// "=Parameters!Region.Value" gives "Region"; the anchors make "=Parameters!Region.Value
		/// &amp; 1" fail. Names start with a letter or underscore, followed by letters, underscores
		/// or digits.
		/// </summary>
		private static readonly Regex SimpleParameterExpressionRegexForPageReport = new Regex(@"^=Parameters!(?<name>(?:\p{L}|_)(?:\p{L}|_|\d)*)\.Value$",
			RegexOptions.Compiled);

		/// <summary>
		/// Section-report form of a parameter reference, e.g. "param:Region" gives "Region"; it
		/// must fill the whole DataField.
		/// </summary>
		private static readonly Regex SimpleParameterExpressionRegexForSectionReport = new Regex(@"^param:(?<name>(?:\p{L}|_)(?:\p{L}|_|\d)*)$",
			RegexOptions.Compiled);

		/// <summary>
		/// Not anchored, so a field reference anywhere inside a larger expression matches, e.g.
		/// "=Sum(Fields!Amount.Value)" gives "Amount"; only the first reference is used.
		/// </summary>
		private static readonly Regex SimpleFieldExpressionRegexForPageReport = new Regex(@"Fields!(?<name>(?:\p{L}|_)(?:\p{L}|_|\d)*)\.Value",
			RegexOptions.Compiled);

		/// <summary>
		/// Guards Root's children only; the item tree for a report is built outside the lock and
		/// attached in one locked step.
		/// </summary>
		private readonly object _syncObj = new object();

		public ReportLibrary()
		{
			Root = new RootLibraryNode("Root");
		}

		public LibraryNode Root { get; private set; }

		/// <summary>
		/// A null report is ignored. A DependencyNotFoundException raised during the walk
		/// propagates from here, and the report is then never attached to Root, because attaching
		/// happens last.
		/// </summary>
		public void AddReport(PageReport report, string name)
		{
			ProcessPageReport(report, name);
		}

		private void OnReportAdded(ReportNode reportNode)
		{
			if (ReportAdded != null)
				ReportAdded(this, reportNode);
		}

		private void ProcessPageReport(PageReport pageReport, string name)
		{
			if (pageReport == null)
				return;

			// Runs before Report is read, so the walk below sees the merged result.
			pageReport.MergeWithMaster();

			var serializationProvider = new PageReportModel.DesignerSerializationProvider(() => pageReport.Report);
			var report = pageReport.Report;
			var reportLibraryItem = new ReportNode(name, ReportsLibraryReportType.Page);
			// Without report sections the report's own header, body and footer are walked;
			// otherwise those of each section in turn. This order fixes the order of the item
			// nodes under the report node.
			if (report.ReportSections.Count == 0)
			{
				ProcessReportComponentContainer(report.PageHeader, reportLibraryItem, serializationProvider, report);
				ProcessReportComponentContainer(report.Body, reportLibraryItem, serializationProvider, report);
				ProcessReportComponentContainer(report.PageFooter, reportLibraryItem, serializationProvider, report);
			}
			else
			{
				foreach (var section in report.ReportSections)
				{
					ProcessReportComponentContainer(section.Page.PageHeader, reportLibraryItem, serializationProvider, report);
					ProcessReportComponentContainer(section.Body, reportLibraryItem, serializationProvider, report);
					ProcessReportComponentContainer(section.Page.PageFooter, reportLibraryItem, serializationProvider, report);
				}
			}
			// No supported item was found, so nothing is added and no event is raised.
			if (reportLibraryItem.Children.Count == 0)
				return;

			lock (_syncObj)
			{
				Root.Children.Add(reportLibraryItem);
				OnReportAdded(reportLibraryItem);
			}
		}

		/// <summary>
		/// Walks a container's components: report items go to ProcessReportItem, and any other
		/// component is walked again as a nested container. A component that is neither reaches the
		/// null check and is skipped.
		/// </summary>
		private void ProcessReportComponentContainer(PageReportModel.IReportComponentContainer container,
			LibraryNode reportLibraryItem,
			PageReportModel.IComponentSerializationProvider serializationProvider,
			PageReportModel.Report report)
		{
			if (container == null)
				return;

			foreach (var item in container.Components)
			{
				var reportItem = item as PageReportModel.ReportItem;
				if (reportItem != null)
					ProcessReportItem(reportItem, reportLibraryItem, serializationProvider, report);
				else
					ProcessReportComponentContainer(item as PageReportModel.IReportComponentContainer, reportLibraryItem, serializationProvider, report);
			}
		}

		/// <summary>
		/// Supported items get their own node, and only Container contents are nested under it.
		/// Unsupported items are transparent: their contents attach to the current parent node, so
		/// supported items inside them still appear.
		/// </summary>
		private void ProcessReportItem(PageReportModel.ReportItem reportItem,
			LibraryNode reportLibraryItem,
			PageReportModel.IComponentSerializationProvider serializationProvider,
			PageReportModel.Report report)
		{
			if (IsSupported(reportItem))
			{
				string reportUri = null;
				// For a server report the server URI is stored on the node; otherwise it stays
				// null.
				if (ReportServerHelper.IsServerReport(report))
					reportUri = ReportServerHelper.GetReportServerUri(report);

				var serializedReportItem = new DdrDesigner.Services.Data.SerializedReportItem(reportItem,
					serializationProvider);
				PageReportModel.CustomReportItem customReportItem = reportItem as PageReportModel.CustomReportItem;
				// A custom item is named by its Type string, any other item by its class name,
				// e.g. "TextBox".
				var typeName = customReportItem != null ? customReportItem.Type : reportItem.GetType().Name;
				var typeFullName = reportItem.GetType().FullName;
				var reportItemLibraryItem = new ReportItemNode(typeName, typeFullName, customReportItem != null, reportItem.Name, serializedReportItem, reportUri);
				reportLibraryItem.Children.Add(reportItemLibraryItem);
				// Dependencies are gathered before the nested walk. They include those of every
				// nested component, because ProcessDependencies recurses on its own, even for
				// supported items such as Table whose contents get no separate nodes here.
				ProcessDependencies(reportItem, reportItemLibraryItem, serializationProvider, report);
				ProcessReportComponentContainer(reportItem as PageReportModel.Container, reportItemLibraryItem, serializationProvider, report);
			}
			else
			{
				ProcessReportComponentContainer(reportItem as PageReportModel.IReportComponentContainer, reportLibraryItem, serializationProvider, report);
			}
		}

		/// <summary>
		/// Checks each kind of dependency independently, so one item can add data sets, images,
		/// stylesheets and parameters together. Every result is attached to the same item node.
		/// </summary>
		private void ProcessDependencies(PageReportModel.ReportItem reportItem,
			ReportItemNode reportItemLibraryItem,
			PageReportModel.IComponentSerializationProvider serializationProvider,
			PageReportModel.Report report)
		{
			if (reportItem is PageReportModel.DataRegion reporItemAsDataRegion)
			{
				if (!string.IsNullOrEmpty(reporItemAsDataRegion.DataSetName))
				{
					ProcessDataSetDependency(reporItemAsDataRegion.DataSetName, reportItemLibraryItem, serializationProvider, report);
				}
			}

			var reportItemAsCustomReportItem = reportItem as PageReportModel.CustomReportItem;
			if (reportItemAsCustomReportItem != null)
			{
				if (reportItemAsCustomReportItem.CustomData != null && reportItemAsCustomReportItem.IsDataRegion
					&& !string.IsNullOrEmpty(reportItemAsCustomReportItem.CustomData.DataSetName))
				{
					ProcessDataSetDependency(reportItemAsCustomReportItem.CustomData.DataSetName, reportItemLibraryItem,
						serializationProvider, report);
				}
				if (reportItemAsCustomReportItem.CustomProperties != null)
				{
					foreach (var customProperty in reportItemAsCustomReportItem.CustomProperties)
						ProcessDataSetWithFieldDependency(customProperty.Value, reportItemLibraryItem, serializationProvider, report);
				}
			}

			var reportItemAsMap = reportItem as PageReportModel.Map;
			if (reportItemAsMap != null)
			{
				foreach (var mapDataRegion in reportItemAsMap.MapDataRegions)
				{
					ProcessDataSetDependency(mapDataRegion.DataSetName, reportItemLibraryItem, serializationProvider, report);
				}
			}

			var reportItemAsImage = reportItem as PageReportModel.Image;
			// For an embedded image, Value is the image's name. For a database image, Value is a
			// field expression used to find the data set. Other image sources add nothing.
			if (reportItemAsImage != null && IsNotNullOrEmpty(reportItemAsImage.Value))
			{
				if (reportItemAsImage.Source == PageReportModel.ImageSource.Embedded)
				{
					ProcessEmbeddedImageDependency(reportItemAsImage.Value.ToString(), reportItemLibraryItem, serializationProvider, report);
				}
				else if (reportItemAsImage.Source == PageReportModel.ImageSource.Database)
				{
					ProcessDataSetWithFieldDependency(reportItemAsImage.Value, reportItemLibraryItem, serializationProvider, report);
				}
			}

			var backgroundImage = reportItem.Style.BackgroundImage;
			if (IsNotNullOrEmpty(backgroundImage.Value))
			{
				if (backgroundImage.Source == PageReportModel.ImageSource.Embedded)
				{
					ProcessEmbeddedImageDependency(backgroundImage.Value.ToString(), reportItemLibraryItem, serializationProvider, report);
				}
				else if (backgroundImage.Source == PageReportModel.ImageSource.Database)
				{
					ProcessDataSetWithFieldDependency(backgroundImage.Value, reportItemLibraryItem, serializationProvider, report);
				}
			}

			// Only an item with a style name in a report whose stylesheet is embedded records a
			// stylesheet, and that stylesheet is the report-level one named by StyleSheetValue.
			if (IsNotNullOrEmpty(reportItem.Style.StyleName) && report.StyleSheetSource == PageReportModel.StyleSheetSource.Embedded
				&& IsNotNullOrEmpty(report.StyleSheetValue))
			{
				ProcessEmbeddedStylesheetDependency(report.StyleSheetValue.ToString(), reportItemLibraryItem, serializationProvider, report);
			}

			if (reportItem is PageReportModel.TextItem textItem)
			{
				// A value that is exactly one parameter reference records that parameter; any
				// other value is searched for a field reference instead, never both.
				var reportParameterName = GetParameterName(textItem.Value);
				if (reportParameterName != null)
					ProcessReportParameterDependency(reportParameterName, reportItemLibraryItem, serializationProvider,
						report);
				else
					ProcessDataSetWithFieldDependency(textItem.Value, reportItemLibraryItem, serializationProvider, report);
			}

			// Nested items add their dependencies to this same node, so an exported container
			// carries everything its contents need.
			ProcessDependencies(reportItem as PageReportModel.IReportComponentContainer, reportItemLibraryItem, serializationProvider,
				report);
		}

		/// <summary>
		/// Components that are not report items are walked as containers; null ends that branch.
		/// </summary>
		private void ProcessDependencies(PageReportModel.IReportComponentContainer reportComponentContainer,
			ReportItemNode reportItemLibraryItem,
			PageReportModel.IComponentSerializationProvider serializationProvider,
			PageReportModel.Report report)
		{
			if (reportComponentContainer == null)
				return;

			foreach (var item in reportComponentContainer.Components)
			{
				if (item is PageReportModel.ReportItem reportItem)
					ProcessDependencies(reportItem, reportItemLibraryItem, serializationProvider, report);
				else
					ProcessDependencies(item as PageReportModel.IReportComponentContainer, reportItemLibraryItem, serializationProvider, report);
			}
		}

		/// <summary>
		/// Items of any other type get no node of their own.
		/// </summary>
		private static bool IsSupported(PageReportModel.ReportItem reportItem)
		{
			return
				reportItem is PageReportModel.CustomReportItem ||
				reportItem is PageReportModel.Chart ||
				reportItem is PageReportModel.Container ||
				reportItem is PageReportModel.Image ||
				reportItem is PageReportModel.List ||
				reportItem is PageReportModel.Map ||
				reportItem is PageReportModel.Matrix ||
				reportItem is PageReportModel.Table ||
				reportItem is PageReportModel.TableOfContents ||
				reportItem is PageReportModel.TextBox ||
				reportItem is PageReportModel.Tablix ||
				reportItem is PageReportModel.DV.Chart;
		}

		/// <summary>
		/// Already recorded names return at once. A missing data set or data source throws
		/// DependencyNotFoundException. Entries are added in this order: the data source (only for
		/// a non-shared data set), then the parameters named by query parameters, filter
		/// expressions and filter values, then the data set itself.
		/// </summary>
		internal void ProcessDataSetDependency(string dataSetName, DependentLibraryItem reportLibraryItem, PageReportModel.IComponentSerializationProvider serializationProvider, PageReportModel.Report report)
		{
			if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.DataSet && d.Name == dataSetName))
				return;

			var dataSet = report.DataSets.Cast<PageReportModel.IDataSet>().FirstOrDefault(ds => ds.Name == dataSetName);
			if (dataSet == null)
				throw new DependencyNotFoundException(ReportsLibraryItemDependencyType.DataSet, dataSetName);

			if (dataSet.SharedDataSet == null)
			{
				var dataSource = report.DataSources.Cast<PageReportModel.DataSource>().FirstOrDefault(ds => ds.Name == dataSet.Query.DataSourceName);
				if (dataSource == null)
					throw new DependencyNotFoundException(ReportsLibraryItemDependencyType.DataSource, dataSet.Query.DataSourceName);

				var sourceSerializer = serializationProvider.GetSerializer(dataSource.GetType()) as PageReportModel.IComponentSerializationService;
				// With no serializer for the data source the method returns here, so neither the
				// parameters nor the data set are recorded.
				if (sourceSerializer == null)
					return;

				using (var stream = new MemoryStream())
				{
					sourceSerializer.Serialize(dataSource, stream);
					var serializedDataSource = Encoding.UTF8.GetString(stream.ToArray());
					reportLibraryItem.Dependencies.Add(new ItemDependency(ReportsLibraryItemDependencyType.DataSource, dataSource.Name, serializedDataSource));
				}
			}

			foreach (var queryParameter in dataSet.Query.QueryParameters.OfType<PageReportModel.QueryParameter>())
			{
				var dsParameterName = GetParameterName(queryParameter.Value);
				if (dsParameterName != null)
				{
					ProcessReportParameterDependency(dsParameterName, reportLibraryItem, serializationProvider, report);
				}
			}
			foreach (var filter in dataSet.Filters)
			{
				var dsFilterName = GetParameterName(filter.FilterExpression);
				if (dsFilterName != null)
				{
					ProcessReportParameterDependency(dsFilterName, reportLibraryItem, serializationProvider, report);
				}
				foreach (var filterValue in filter.FilterValues)
				{
					dsFilterName = GetParameterName(filterValue);
					if (dsFilterName != null)
					{
						ProcessReportParameterDependency(dsFilterName, reportLibraryItem, serializationProvider, report);
					}
				}
			}

			var serializer = serializationProvider.GetSerializer(dataSet.GetType()) as PageReportModel.IComponentSerializationService;
			if (serializer == null)
				return;

			using (var stream = new MemoryStream())
			{
				serializer.Serialize(dataSet, stream);
				// The serializer writes into the stream and the bytes are read back as UTF-8 text
				// to form the stored dependency.
				var serializedDataSet = Encoding.UTF8.GetString(stream.ToArray());
				reportLibraryItem.Dependencies.Add(new ItemDependency(ReportsLibraryItemDependencyType.DataSet, dataSet.Name, serializedDataSet));
			}
		}

		/// <summary>
		/// The first data set in report.DataSets that declares a field of that name wins. E.g. if
		/// both Sales and Orders define Amount and Sales comes first, "=Fields!Amount.Value"
		/// records Sales. An unknown field or an expression without a field reference adds nothing.
		/// </summary>
		internal void ProcessDataSetWithFieldDependency(ExpressionInfo field, DependentLibraryItem reportLibraryItem, PageReportModel.IComponentSerializationProvider serializationProvider, PageReportModel.Report report)
		{
			var fieldName = GetFieldName(field);
			if (!string.IsNullOrEmpty(fieldName))
			{
				var dataSet = report.DataSets.FirstOrDefault(ds => ds.Fields.FirstOrDefault(f => f.Name == fieldName) != null);
				if (dataSet != null)
					ProcessDataSetDependency(dataSet.Name, reportLibraryItem, serializationProvider, report);
			}
		}

		internal void ProcessEmbeddedImageDependency(string embeddedImageName, DependentLibraryItem reportLibraryItem,
			PageReportModel.IComponentSerializationProvider serializationProvider, PageReportModel.Report report)
		{
			// When mu.IsExpression returns true for the name, every embedded image of the report
			// is recorded instead, each through this same method, and nothing is added under the
			// name itself.
			if (mu.IsExpression(embeddedImageName))
			{
				foreach (var ei in report.EmbeddedImages)
				{
					ProcessEmbeddedImageDependency(ei.Name, reportLibraryItem, serializationProvider, report);
				}

				return;
			}

			if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.EmbeddedImage && d.Name == embeddedImageName))
				return;

			var embeddedImage = report.EmbeddedImages.OfType<PageReportModel.EmbeddedImage>()
				.FirstOrDefault(ei => ei.Name == embeddedImageName);
			// A name that is not an expression and matches no embedded image throws rather than
			// being skipped.
			if (embeddedImage == null)
				throw new DependencyNotFoundException(ReportsLibraryItemDependencyType.EmbeddedImage, embeddedImageName);

			var sourceSerializer = serializationProvider.GetSerializer(embeddedImage.GetType()) as PageReportModel.IComponentSerializationService;
			if (sourceSerializer == null)
				return;

			var stream = new MemoryStream();
			sourceSerializer.Serialize(embeddedImage, stream);
			var serializedEmbeddedImage = Encoding.UTF8.GetString(stream.ToArray());
			reportLibraryItem.Dependencies.Add(new ItemDependency(ReportsLibraryItemDependencyType.EmbeddedImage, embeddedImage.Name, serializedEmbeddedImage));
		}

		/// <summary>
		/// Same pattern as the other dependencies: skip if already recorded, throw if the report
		/// has no embedded stylesheet of that name, return quietly without a serializer, otherwise
		/// store the serialized text.
		/// </summary>
		internal void ProcessEmbeddedStylesheetDependency(string styleSheetName, DependentLibraryItem reportLibraryItem,
			PageReportModel.IComponentSerializationProvider serializationProvider, PageReportModel.Report report)
		{
			if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.EmbeddedStylesheet && d.Name == styleSheetName))
				return;

			var embeddedStylesheet = report.EmbeddedStyleSheets.FirstOrDefault(ess => ess.Name == styleSheetName);
			if (embeddedStylesheet == null)
				throw new DependencyNotFoundException(ReportsLibraryItemDependencyType.EmbeddedStylesheet, styleSheetName);

			var sourceSerializer = serializationProvider.GetSerializer(embeddedStylesheet.GetType()) as PageReportModel.IComponentSerializationService;
			if (sourceSerializer == null)
				return;

			var stream = new MemoryStream();
			sourceSerializer.Serialize(embeddedStylesheet, stream);
			var serializedEmbeddedImage = Encoding.UTF8.GetString(stream.ToArray());
			reportLibraryItem.Dependencies.Add(new ItemDependency(ReportsLibraryItemDependencyType.EmbeddedStylesheet, embeddedStylesheet.Name, serializedEmbeddedImage));
		}

		/// <summary>
		/// Unlike data sets, an unknown parameter name is skipped without an error. Data sets
		/// behind valid values and defaults are recorded first, then parameters referenced by
		/// labels, values and default values. E.g. a default "=Parameters!B.Value" records B before
		/// this parameter, and the parameter itself is added last.
		/// </summary>
		internal void ProcessReportParameterDependency(string reportParameterName, DependentLibraryItem reportLibraryItem,
			PageReportModel.IComponentSerializationProvider serializationProvider, PageReportModel.Report report)
		{
			if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.ReportParameter && d.Name == reportParameterName))
				return;

			var reportParameter = report.ReportParameters.OfType<PageReportModel.ReportParameter>().FirstOrDefault(rp => rp.Name == reportParameterName);
			if (reportParameter == null)
				return;

			var validValues = reportParameter.ValidValues;
			if (validValues != null && validValues.DataSetReference != null && !string.IsNullOrEmpty(reportParameter.ValidValues.DataSetReference.DataSetName))
			{
				ProcessDataSetDependency(reportParameter.ValidValues.DataSetReference.DataSetName, reportLibraryItem,
					serializationProvider,
					report);
			}
			if (reportParameter.ValidValues != null && reportParameter.ValidValues.ParameterValues != null)
			{
				foreach (var parameterValue in reportParameter.ValidValues.ParameterValues.Cast<PageReportModel.ParameterValue>())
				{
					// Both Label and Value of each valid value are checked, so a parameter
					// referenced from either place is recorded.
					if (!string.IsNullOrEmpty(GetParameterName(parameterValue.Label)))
						ProcessReportParameterDependency(GetParameterName(parameterValue.Label), reportLibraryItem,
							serializationProvider,
							report);
					if (!string.IsNullOrEmpty(GetParameterName(parameterValue.Value)))
						ProcessReportParameterDependency(GetParameterName(parameterValue.Value), reportLibraryItem,
							serializationProvider,
							report);
				}
			}
			if (reportParameter.DefaultValue != null && reportParameter.DefaultValue.DataSetReference != null &&
				!string.IsNullOrEmpty(reportParameter.DefaultValue.DataSetReference.DataSetName))
			{
				ProcessDataSetDependency(reportParameter.DefaultValue.DataSetReference.DataSetName,
					reportLibraryItem,
					serializationProvider,
					report);
			}
			if (reportParameter.DefaultValue != null && reportParameter.DefaultValue.Values != null)
			{
				foreach (var parameterValue in reportParameter.DefaultValue.Values)
				{
					if (!string.IsNullOrEmpty(GetParameterName(parameterValue)))
						ProcessReportParameterDependency(GetParameterName(parameterValue), reportLibraryItem, serializationProvider, report);
				}
			}
			var serializer = serializationProvider.GetSerializer(reportParameter.GetType()) as PageReportModel.IComponentSerializationService;
			if (serializer == null)
				return;

			var stream = new MemoryStream();
			serializer.Serialize(reportParameter, stream);
			var serializedEmbeddedImage = Encoding.UTF8.GetString(stream.ToArray());
			reportLibraryItem.Dependencies.Add(new ItemDependency(ReportsLibraryItemDependencyType.ReportParameter, reportParameter.Name, serializedEmbeddedImage));
		}

		/// <summary>
		/// An expression whose text is ="" counts as empty, as does null.
		/// </summary>
		private static bool IsNotNullOrEmpty(ExpressionInfo expressionInfo)
		{
			return expressionInfo != null && expressionInfo.ToString() != "=\"\"";
		}

		private static string GetFieldName(ExpressionInfo value)
		{
			var match = SimpleFieldExpressionRegexForPageReport.Match(value.ToString());

			if (match.Success)
			{
				return match.Groups["name"].Value;
			}

			return null;
		}

		/// <summary>
		/// Returns the bare name for an exact single-parameter expression and null for anything
		/// else, including expressions that merely contain a parameter reference.
		/// </summary>
		public static string GetParameterName(ExpressionInfo value)
		{
			var match = SimpleParameterExpressionRegexForPageReport.Match(value.ToString());

			if (match.Success)
			{
				return match.Groups["name"].Value;
			}

			return null;
		}

		/// <summary>
		/// A null or empty DataField gives null, and so does any DataField that is not exactly
		/// "param:" followed by a name.
		/// </summary>
		private static string GetParameterName(SectionReportModel.ARControl control)
		{
			if (string.IsNullOrEmpty(control.DataField))
				return null;

			var match = SimpleParameterExpressionRegexForSectionReport.Match(control.DataField);

			if (match.Success)
			{
				return match.Groups["name"].Value;
			}

			return null;
		}

		/// <summary>
		/// Removes every report node from Root; no event is raised.
		/// </summary>
		public void Clear()
		{
			lock (_syncObj)
			{
				Root.Children.Clear();
			}
		}

		/// <summary>
		/// Removes the item from the given parent's children under the same lock used when reports
		/// are added.
		/// </summary>
		public void DeleteItem(LibraryNode parentItem, LibraryNode item)
		{
			lock (_syncObj)
			{
				parentItem.Children.Remove(item);
			}
		}

		/// <summary>
		/// Casts each Root child to ReportNode and copies them into a new array while locked, so
		/// the caller can enumerate the result while reports are added or removed.
		/// </summary>
		public ReportNode[] GetReports()
		{
			lock (_syncObj)
			{
				return Root.Children.Cast<ReportNode>().ToArray();
			}
		}
	}
}
