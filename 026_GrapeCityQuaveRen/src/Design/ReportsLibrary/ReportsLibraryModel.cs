/*
 * Builds the reports library tree from reports. AddReport walks a page or section report and turns
 * each supported item or control into a child node that holds its serialized content. Each node
 * also collects the serialized data sets, data sources, parameters, images, stylesheets or fields
 * it depends on. A finished report node is put under Root, and ReportAdded is raised, while
 * _syncObj is held; the traversal itself runs outside the lock. Two thread-static in-progress sets
 * stop data sets and parameters from recursing into each other, and a check of each node's
 * Dependencies list stops duplicates. A missing data set, data source, embedded image or
 * stylesheet throws ReportsLibraryDependencyException out of AddReport, and the report is then
 * never added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using ArField = GrapeCity.QuaveRen.Data.Field;
using PrField = GrapeCity.QuaveRen.PageReportModel.Field;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;
	using Container = GrapeCity.QuaveRen.PageReportModel.Container;
	using SerializationManager = GrapeCity.QuaveRen.Design.ArDesigner.SerializationManager;

	internal class ReportsLibraryModel
	{
		#region Constants and Fields

		/// <summary>
		/// Matches only a whole expression of the form =Parameters!name.Value, where the name
		/// starts with a letter or underscore. For example, "=Parameters!Year.Value" yields "Year".
		/// "=Parameters!Year.Value + 1" does not match because both ends are anchored.
		/// </summary>
		private static readonly Regex SimpleParameterExpressionRegexForPageReport =
			new Regex(@"^=Parameters!(?<name>(?:\p{L}|_)(?:\p{L}|_|\d)*)\.Value$", RegexOptions.Compiled);

		/// <summary>
		/// Matches a section report DataField that is exactly "param:" followed by a name, so
		/// "param:Year" yields "Year".
		/// </summary>
		private static readonly Regex SimpleParameterExpressionRegexForSectionReport =
			new Regex(@"^param:(?<name>(?:\p{L}|_)(?:\p{L}|_|\d)*)$", RegexOptions.Compiled);

		/// <summary>
		/// Matches only a whole =Fields!name.Value expression, so "=Fields!Amount.Value" yields
		/// "Amount".
		/// </summary>
		private static readonly Regex SimpleFieldExpressionRegexForPageReport =
			new Regex(@"^=Fields!(?<name>(?:\p{L}|_)(?:\p{L}|_|\d)*)\.Value$", RegexOptions.Compiled);
		
		/// <summary>
		/// Guards Root.Children and the raising of ReportAdded; building a report node happens
		/// before this lock is taken.
		/// </summary>
		private readonly object _syncObj = new object();

		/// <summary>
		/// Holds the data sets whose query parameters are being processed, keyed by target item and
		/// data set name. Each thread has its own set, so concurrent AddReport calls do not see
		/// each other's entries. The field starts as null on every thread and is created on first
		/// use.
		/// </summary>
		[ThreadStatic]
		private static HashSet<Tuple<ReportsLibraryReportItem, string>> _dataSetsInProgress;

		/// <summary>
		/// Same per-thread scheme as _dataSetsInProgress, but for report parameters whose valid and
		/// default values are being processed.
		/// </summary>
		[ThreadStatic]
		private static HashSet<Tuple<ReportsLibraryReportItem, string>> _parametersInProgress;

		#endregion

		#region Constructors and Destructors

		public ReportsLibraryModel()
		{
			Root = new ReportsLibraryRoot("Root");
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised with the model and the new report node while _syncObj is held, so handlers run
		/// inside the lock.
		/// </summary>
		public event Action<ReportsLibraryModel, ReportsLibraryReport> ReportAdded;

		#endregion

		#region Public Properties

		/// <summary>
		/// Its children are the report nodes added by this class, and GetReports casts them to
		/// ReportsLibraryReport.
		/// </summary>
		public ReportsLibraryItem Root { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// A null report is ignored. If a dependency is missing, the exception propagates and
		/// nothing is added to Root.
		/// </summary>
		public void AddReport(PageReport report, string name)
		{
			ProcessPageReport(report, name);
		}

		public void AddReport(SectionReport report, string name)
		{
			ProcessSectionReport(report, name);
		}

		/// <summary>
		/// Called only from inside the _syncObj lock, after the node has been added to Root.
		/// </summary>
		private void OnReportAdded(ReportsLibraryReport reportNode)
		{
			if (ReportAdded != null)
				ReportAdded(this, reportNode);
		}

		/// <summary>
		/// MergeWithMaster runs before anything is read, so the traversal sees the merged report.
		/// The page header, body and footer are walked in that order, and the node's children keep
		/// that order.
		/// </summary>
		private void ProcessPageReport(PageReport pageReport, string name)
		{
			if (pageReport == null)
				return;

			pageReport.MergeWithMaster();

			// The lambda reads pageReport.Report when the provider calls it, not when the provider
			// is built.
			var serializationProvider = new DesignerSerializationProvider(() => pageReport.Report);

			var report = pageReport.Report;
			var reportNode = new ReportsLibraryReport(name, ReportsLibraryReportType.Page);

			ProcessReportComponentContainer(report.PageHeader, reportNode, serializationProvider, report);
			ProcessReportComponentContainer(report.Body, reportNode, serializationProvider, report);
			ProcessReportComponentContainer(report.PageFooter, reportNode, serializationProvider, report);

			// A page report with no supported items is dropped silently, and no event is raised
			// for it.
			if (reportNode.Children.Count == 0)
				return;

			lock (_syncObj)
			{
				Root.Children.Add(reportNode);

				OnReportAdded(reportNode);
			}
		}

		/// <summary>
		/// Report items go to ProcessReportItem. Any other component is tried as a nested
		/// container; a component that is not one gives null, and the call returns at once.
		/// </summary>
		private void ProcessReportComponentContainer(IReportComponentContainer container, ReportsLibraryItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
		{
			if (container == null)
				return;

			foreach (var reportComponent in container.Components)
			{
				var reportItem = reportComponent as ReportItem;

				if (reportItem != null)
					ProcessReportItem(reportItem, reportLibraryItem, serializationProvider, report);
				else
					ProcessReportComponentContainer(reportComponent as IReportComponentContainer, reportLibraryItem, serializationProvider, report);
			}
		}

		/// <summary>
		/// A supported item becomes a PageReportItem under the given parent. An unsupported item is
		/// looked through: if it is a container, its contents are attached to the same parent,
		/// which flattens that level.
		/// </summary>
		private void ProcessReportItem(ReportItem reportItem, ReportsLibraryItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
		{
			if (IsSupported(reportItem))
			{
				// Only server reports carry a server URI; for all other reports it is null.
				var reportServerUri = report.IsServerReport() ? report.GetReportServerUri() : null;
				var serializedReportItem = new SerializedReportItem(reportItem, serializationProvider);
				var customReportItem = reportItem as CustomReportItem;
				// Custom items are labelled by their Type string and all others by their short
				// class name, for example "Table". typeName is always the full class name.
				var type = customReportItem == null ? reportItem.GetType().Name : customReportItem.Type;
				var typeName = reportItem.GetType().FullName;
				var reportItemLibraryItem = new PageReportItem(type, typeName, customReportItem != null, reportItem.Name, serializedReportItem, reportServerUri);
				reportLibraryItem.Children.Add(reportItemLibraryItem);

				// ProcessDependencies also recurses into the item's own components. So a
				// Container's node collects the dependencies of everything inside it, and any
				// supported child made below also records its own.
				ProcessDependencies(reportItem, reportItemLibraryItem, serializationProvider, report);

				// Only Container items get child nodes. Components inside other supported items,
				// such as a table's cells, stay part of the parent's serialized content and add
				// only dependencies.
				ProcessReportComponentContainer(reportItem as Container, reportItemLibraryItem, serializationProvider, report);
			}
			else
			{
				ProcessReportComponentContainer(reportItem as IReportComponentContainer, reportLibraryItem, serializationProvider, report);
			}
		}

		/// <summary>
		/// Each check below runs independently, so one item can add several kinds of dependency.
		/// </summary>
		private void ProcessDependencies(ReportItem reportItem, PageReportItem reportItemLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
		{
			// 1. DataSet dependency, where:
			// 1.1. type is PageReportModel.DataRegion
			var dataRegion = reportItem as DataRegion;

			if (dataRegion != null && !string.IsNullOrEmpty(dataRegion.DataSetName))
				ProcessDataSetDependency(dataRegion.DataSetName, reportItemLibraryItem, serializationProvider, report);

			// 1.2 type is PageReportModel.CustomReportItem and IsDataRegion is True, where:
			// 1.2.1. CustomProperties["DataSetName"] contains valid name of embedded dataset
			// 1.2.2. CustomData.DataSetName contains valid name of embedded dataset
			var customReportItem = reportItem as CustomReportItem;

			if (customReportItem != null)
			{
				if (customReportItem.CustomData != null && customReportItem.IsDataRegion && !string.IsNullOrEmpty(customReportItem.CustomData.DataSetName))
					ProcessDataSetDependency(customReportItem.CustomData.DataSetName, reportItemLibraryItem, serializationProvider, report);

				if (customReportItem.CustomProperties != null)
				{
					foreach (var customPropertyDefinition in customReportItem.CustomProperties)
					{
						// A DataSetName property on a data region is treated as a data set name.
						// Every other property value, including DataSetName on an item that is not
						// a data region, is tried as a =Fields!name.Value expression.
						if (customReportItem.IsDataRegion && string.Equals(Convert.ToString(customPropertyDefinition.Name), "DataSetName") &&
							IsNotNullOrEmpty(customPropertyDefinition.Value) && !string.IsNullOrEmpty(customPropertyDefinition.Value.ToString()))
							ProcessDataSetDependency(customPropertyDefinition.Value.ToString(), reportItemLibraryItem, serializationProvider, report);
						else
							ProcessDataSetWithFieldDependency(customPropertyDefinition.Value, reportItemLibraryItem, serializationProvider, report);
					}
				}
			}

			// 1.3 type is PageReportModel.Map and MapDataRegions[index].DataSetName contains valid name of embedded dataset
			var map = reportItem as Map;

			if (map != null)
			{
				// A region with no data set name, such as one using embedded spatial data, is
				// skipped.
				foreach (var mapDataRegion in map.MapDataRegions)
					if (!string.IsNullOrEmpty(mapDataRegion.DataSetName))
						ProcessDataSetDependency(mapDataRegion.DataSetName, reportItemLibraryItem, serializationProvider, report);
			}

			// 1.4 type is PageReportModel.Image and Source is Embedded, where:
			// 1.4.1. Value is valid name of embedded image
			// 1.4.2. Value is expression that has valid field name
			var image = reportItem as PageReportModel.Image;

			// Only Embedded and Database sources add a dependency; an image with any other source
			// adds nothing.
			if (image != null && IsNotNullOrEmpty(image.Value))
			{
				if (image.Source == ImageSource.Embedded)
					ProcessEmbeddedImageDependency(image.Value.ToString(), reportItemLibraryItem, serializationProvider, report);
				else if (image.Source == ImageSource.Database)
					ProcessDataSetWithFieldDependency(image.Value, reportItemLibraryItem, serializationProvider, report);
			}

			// 1.5 Image defined in Style.Background, which:
			// 1.4 type is embedded (style.Background.Source is ImageSource.Embeddeded), and style.Background.Value 
			//     contains valid name of embedded image
			// 1.5 type is database (style.Background.Source is ImageSource.Database), and style.Background.Value
			//     contains an expression which references an existing field in some dataset. 
			var backgroundImage = reportItem.Style.BackgroundImage;

			if (IsNotNullOrEmpty(backgroundImage.Value))
			{
				if (backgroundImage.Source == ImageSource.Embedded)
					ProcessEmbeddedImageDependency(backgroundImage.Value.ToString(), reportItemLibraryItem, serializationProvider, report);
				else if (backgroundImage.Source == ImageSource.Database)
					ProcessDataSetWithFieldDependency(backgroundImage.Value, reportItemLibraryItem, serializationProvider, report);
			}

			// 1.6 The element is referencing EmbeddedStylesheet and the Source == Embedded, which:
			// 1.6.1. The style.StyleName contains the valid name of the embedded stylesheet
			if (IsNotNullOrEmpty(reportItem.Style.StyleName) &&
				report.StyleSheetSource == StyleSheetSource.Embedded &&
				IsNotNullOrEmpty(report.StyleSheetValue))
			{
				ProcessEmbeddedStylesheetDependency(report.StyleSheetValue.ToString(), reportItemLibraryItem, serializationProvider, report);
			}

			// 2. ReportParameter dependency, where:
			// 2.1. type is PageReportModel.TextItem and textItem.Value contains a simple expression (=Parameters!<name>.Value)
			var textItem = reportItem as TextItem;

			if (textItem != null)
			{
				// An exact parameter expression adds a parameter; otherwise the value is tried as
				// a field expression. A compound value such as "=Parameters!A.Value &
				// Fields!B.Value" matches neither pattern and adds nothing.
				var paramName = GetParameterName(textItem.Value);

				if (paramName != null)
					ProcessReportParameterDependency(paramName, reportItemLibraryItem, serializationProvider, report);
				else
					ProcessDataSetWithFieldDependency(textItem.Value, reportItemLibraryItem, serializationProvider, report);
			}

			// Process children's report item dependencies
			ProcessDependencies(reportItem as IReportComponentContainer, reportItemLibraryItem, serializationProvider, report);
		}

		/// <summary>
		/// Components that are not report items are walked as containers. All dependencies found go
		/// to the one node passed in.
		/// </summary>
		private void ProcessDependencies(IReportComponentContainer reportComponentContainer, PageReportItem reportItemLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
		{
			if (reportComponentContainer == null)
				return;

			foreach (var reportComponent in reportComponentContainer.Components)
			{
				if (reportComponent is ReportItem)
					ProcessDependencies((ReportItem)reportComponent, reportItemLibraryItem, serializationProvider, report);
				else
					ProcessDependencies(reportComponent as IReportComponentContainer, reportItemLibraryItem, serializationProvider, report);
			}
		}

		/// <summary>
		/// Items of any type not in this list get no node of their own, but their contents are
		/// still searched by ProcessReportItem.
		/// </summary>
		private static bool IsSupported(ReportItem reportItem)
		{
			return reportItem is CustomReportItem ||
				reportItem is Chart ||
				reportItem is Container ||
				reportItem is PageReportModel.Image ||
				reportItem is List ||
				reportItem is Map ||
				reportItem is Matrix ||
				reportItem is Table ||
				reportItem is TableOfContents ||
				reportItem is PageReportModel.TextBox ||
				reportItem is Tablix ||
				reportItem is PageReportModel.DV.Chart;
		}

		/// <summary>
		/// The order is: duplicate and in-progress check, data set lookup, data source, query
		/// parameters, then the data set itself, so the data set comes after what it needs.
		/// Example: data set Sales has the query parameter =Parameters!Year.Value, and Year takes
		/// its valid values from data set Years. Dependencies then end up as Sales's data source,
		/// Years's data source, Years, Year, Sales. If Year also referred back to Sales, that inner
		/// call would return while Sales is in progress.
		/// </summary>
		internal void ProcessDataSetDependency(string dataSetName, ReportsLibraryReportItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
		{
			// The data set entry is added last, after its parameters. Until then, a recursive path
			// can reach this method again for the same data set, and is skipped while it is in
			// progress.
			var inProgressKey = Tuple.Create(reportLibraryItem, dataSetName);
			if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.DataSet && d.Name == dataSetName)
				|| _dataSetsInProgress != null && _dataSetsInProgress.Contains(inProgressKey))
				return;

			// Names are compared with ==, so the match is exact and case-sensitive.
			var dataSet = report.DataSets.Cast<IDataSet>().FirstOrDefault(ds => ds.Name == dataSetName);

			if (dataSet == null)
				throw new ReportsLibraryDependencyException(ReportsLibraryItemDependencyType.DataSet, dataSetName);

			// A shared data set brings no data source. A data source already recorded by name is
			// not serialized again.
			if (dataSet.SharedDataSet == null &&
				!reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.DataSource && d.Name == dataSet.Query.DataSourceName))
			{
				var dataSource = report.DataSources.Cast<PageReportModel.DataSource>().FirstOrDefault(ds => ds.Name == dataSet.Query.DataSourceName);
				if (dataSource == null)
					throw new ReportsLibraryDependencyException(ReportsLibraryItemDependencyType.DataSource, dataSet.Query.DataSourceName);

				var dsp = serializationProvider.GetSerializer(dataSource.GetType()) as IComponentSerializationService;
				// Returning here also skips the query parameters and the data set itself.
				if (dsp == null)
					return;

				using (var stream = new MemoryStream())
				{
					dsp.Serialize(dataSource, stream);

					var buffer = stream.ToArray();
					// The serializer output is decoded as UTF-8 and stored as text in the
					// dependency.
					var content = Encoding.UTF8.GetString(buffer);
					reportLibraryItem.Dependencies.Add(new ReportsLibraryItemDependency(ReportsLibraryItemDependencyType.DataSource, dataSource.Name, content));
				}
			}

			if (_dataSetsInProgress == null)
				_dataSetsInProgress = new HashSet<Tuple<ReportsLibraryReportItem, string>>();
			_dataSetsInProgress.Add(inProgressKey);
			try
			{
				// Only query parameters whose value is exactly a parameter expression add a
				// dependency; constants and compound expressions add nothing.
				foreach (var queryParameter in dataSet.Query.QueryParameters.OfType<QueryParameter>())
				{
					var paramName = GetParameterName(queryParameter.Value);

					if (paramName != null)
						ProcessReportParameterDependency(paramName, reportLibraryItem, serializationProvider, report);
				}
			}
			finally
			{
				// The finally block clears the key even when a nested call throws, so a failed
				// AddReport leaves nothing stale on this thread.
				_dataSetsInProgress.Remove(inProgressKey);
			}

			var dsProc = serializationProvider.GetSerializer(dataSet.GetType()) as IComponentSerializationService;
			if (dsProc == null)
				return;

			using (var stream = new MemoryStream())
			{
				dsProc.Serialize(dataSet, stream);

				var buffer = stream.ToArray();
				var content = Encoding.UTF8.GetString(buffer);
				reportLibraryItem.Dependencies.Add(new ReportsLibraryItemDependency(ReportsLibraryItemDependencyType.DataSet, dataSet.Name, content));
			}
		}

		/// <summary>
		/// Takes the first data set, in report order, that declares a field with the parsed name.
		/// If several data sets share that name, only the first is attached. An unknown field, or a
		/// value that is not a simple field expression, adds nothing and throws nothing.
		/// </summary>
		internal void ProcessDataSetWithFieldDependency(ExpressionInfo field, ReportsLibraryReportItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
		{
			var fieldName = GetFieldName(field);

			if (!string.IsNullOrEmpty(fieldName))
			{
				var dataSetWithField = report.DataSets.FirstOrDefault(ds =>
					ds.Fields.FirstOrDefault(f => f.Name == fieldName) != null);

				if (dataSetWithField != null)
					ProcessDataSetDependency(dataSetWithField.Name, reportLibraryItem, serializationProvider, report);
			}
		}

		/// <summary>
		/// Skips an image already recorded by name and throws if the image is missing. If no
		/// serializer is found, it returns without recording anything.
		/// </summary>
		internal void ProcessEmbeddedImageDependency(string embeddedImageName, ReportsLibraryReportItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
		{
			if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.EmbeddedImage && d.Name == embeddedImageName))
				return;

			var embeddedImage = report.EmbeddedImages.OfType<EmbeddedImage>().FirstOrDefault(ei => ei.Name == embeddedImageName);

			if (embeddedImage == null)
				throw new ReportsLibraryDependencyException(ReportsLibraryItemDependencyType.EmbeddedImage, embeddedImageName);

			var proc = serializationProvider.GetSerializer(embeddedImage.GetType()) as IComponentSerializationService;
			if (proc == null)
				return;

			var stream = new MemoryStream();
			proc.Serialize(embeddedImage, stream);

			var buffer = stream.ToArray();
			var content = Encoding.UTF8.GetString(buffer);

			reportLibraryItem.Dependencies.Add(new ReportsLibraryItemDependency(ReportsLibraryItemDependencyType.EmbeddedImage, embeddedImage.Name, content));

		}

		/// <summary>
		/// Works the same way as ProcessEmbeddedImageDependency, matching on the stylesheet name.
		/// </summary>
		internal void ProcessEmbeddedStylesheetDependency(string styleSheetName, ReportsLibraryReportItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
		{
			if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.EmbeddedStylesheet && d.Name == styleSheetName))
				return;

			var styleSheet = report.EmbeddedStyleSheets.FirstOrDefault(ess => ess.Name == styleSheetName);

			if (styleSheet == null)
				throw new ReportsLibraryDependencyException(ReportsLibraryItemDependencyType.EmbeddedStylesheet, styleSheetName);

			var proc = serializationProvider.GetSerializer(styleSheet.GetType()) as IComponentSerializationService;
			if (proc == null)
				return;

			var stream = new MemoryStream();
			proc.Serialize(styleSheet, stream);

			var buffer = stream.ToArray();
			var content = Encoding.UTF8.GetString(buffer);

			reportLibraryItem.Dependencies.Add(new ReportsLibraryItemDependency(ReportsLibraryItemDependencyType.EmbeddedStylesheet, styleSheet.Name, content));

		}

		/// <summary>
		/// An unknown parameter name is ignored, unlike a missing data set. A parameter is
		/// serialized after the data sets and parameters it references. Example: A defaults to
		/// =Parameters!B.Value and B defaults to =Parameters!A.Value. Processing A marks A, reaches
		/// B, skips A because A is in progress, records B, and then records A.
		/// </summary>
		internal void ProcessReportParameterDependency(string reportParameterName, ReportsLibraryReportItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
		{
			// The duplicate check sees parameters that are already serialized. Parameters still
			// being processed are tracked separately, so a chain of parameters that refer to each
			// other stops when it reaches one already in progress.
			if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.ReportParameter && d.Name == reportParameterName))
				return;

			var reportParameter = report.ReportParameters.OfType<PageReportModel.ReportParameter>().FirstOrDefault(rp => rp.Name == reportParameterName);
			if (reportParameter == null)
				return;

			var inProgressKey = Tuple.Create(reportLibraryItem, reportParameterName);
			if (_parametersInProgress == null)
				_parametersInProgress = new HashSet<Tuple<ReportsLibraryReportItem, string>>();
			// Add returns false when this parameter is already being processed for this item,
			// which ends a cycle.
			if (!_parametersInProgress.Add(inProgressKey))
				return;
			try
			{
				// Process valid values dependencies
				if (reportParameter.ValidValues != null)
				{
					if (reportParameter.ValidValues.DataSetReference != null && !string.IsNullOrEmpty(reportParameter.ValidValues.DataSetReference.DataSetName))
						ProcessDataSetDependency(reportParameter.ValidValues.DataSetReference.DataSetName, reportLibraryItem, serializationProvider, report);

					if (reportParameter.ValidValues.ParameterValues != null)
					{
						foreach (var parameterValue in reportParameter.ValidValues.ParameterValues.Cast<ParameterValue>())
						{
							// The label and the value are checked separately, and each is followed
							// only when it is an exact parameter expression.
							var label = GetParameterName(parameterValue.Label);
							if (!string.IsNullOrEmpty(label))
								ProcessReportParameterDependency(label, reportLibraryItem, serializationProvider, report);

							var value = GetParameterName(parameterValue.Value);
							if (!string.IsNullOrEmpty(value))
								ProcessReportParameterDependency(value, reportLibraryItem, serializationProvider, report);
						}
					}
				}

				// Process default values dependencies
				if (reportParameter.DefaultValue != null)
				{
					if (reportParameter.DefaultValue.DataSetReference != null && !string.IsNullOrEmpty(reportParameter.DefaultValue.DataSetReference.DataSetName))
						ProcessDataSetDependency(reportParameter.DefaultValue.DataSetReference.DataSetName, reportLibraryItem, serializationProvider, report);

					if (reportParameter.DefaultValue.Values != null)
					{
						foreach (var expressionInfo in reportParameter.DefaultValue.Values)
						{
							var value = GetParameterName(expressionInfo);
							if (!string.IsNullOrEmpty(value))
								ProcessReportParameterDependency(value, reportLibraryItem, serializationProvider, report);
						}
					}
				}
			}
			finally
			{
				// The finally block removes the key even if a nested lookup throws.
				_parametersInProgress.Remove(inProgressKey);
			}

			// Process report parameter serialization
			var proc = serializationProvider.GetSerializer(reportParameter.GetType()) as IComponentSerializationService;
			if (proc == null)
				return;

			var stream = new MemoryStream();
			proc.Serialize(reportParameter, stream);

			var buffer = stream.ToArray();
			var content = Encoding.UTF8.GetString(buffer);
			reportLibraryItem.Dependencies.Add(new ReportsLibraryItemDependency(ReportsLibraryItemDependencyType.ReportParameter, reportParameter.Name, content));

		}

		/// <summary>
		/// Only null and an expression whose text is exactly =\"\" count as empty.
		/// </summary>
		private static bool IsNotNullOrEmpty(ExpressionInfo expressionInfo)
		{
			return expressionInfo != null && expressionInfo.ToString() != "=\"\"";
		}

		/// <summary>
		/// Returns null unless the whole expression is a simple field reference.
		/// </summary>
		private static string GetFieldName(ExpressionInfo value)
		{
			var match = SimpleFieldExpressionRegexForPageReport.Match(value.ToString());
			if (!match.Success)
				return null;

			return match.Groups["name"].Value;
		}

		/// <summary>
		/// Returns null unless the whole expression is a simple parameter reference.
		/// </summary>
		public static string GetParameterName(ExpressionInfo value)
		{
			var match = SimpleParameterExpressionRegexForPageReport.Match(value.ToString());
			if (!match.Success)
				return null;

			return match.Groups["name"].Value;
		}

		/// <summary>
		/// Returns null for an empty DataField or one not in the "param:name" form.
		/// </summary>
		private static string GetParameterName(ARControl control)
		{
			if (string.IsNullOrEmpty(control.DataField))
				return null;

			var match = SimpleParameterExpressionRegexForSectionReport.Match(control.DataField);
			if (!match.Success)
				return null;

			return match.Groups["name"].Value;
		}

		/// <summary>
		/// Only top-level Picture, RichTextBox, Barcode and ChartControl controls in each section
		/// become items, and each is serialized on its own. A DataField is resolved in this order:
		/// parameter, then calculated field, then data source field. Unlike page reports, the
		/// report node is added even when it has no children.
		/// </summary>
		private void ProcessSectionReport(SectionReport report, string name)
		{
			if (report == null)
				return;

			var reportNode = new ReportsLibraryReport(name, ReportsLibraryReportType.Section);
			var designerSerializationManager = new SerializationManager(null);

			foreach (Section section in report.Sections)
			{
				foreach (ARControl control in section.Controls)
				{
					if (control is Picture || control is RichTextBox || control is Barcode || control is ChartControl)
					{
						var stream = designerSerializationManager.Serialize(new IComponent[] { control });

						var buffer = stream.ToArray();
						var content = Encoding.UTF8.GetString(buffer);
						var item = new SectionReportItem(control.GetType(), control.Name, content, report.ReportServerUri);

						var parameterName = GetParameterName(control);
						if (parameterName != null)
						{
							// Parameters are matched by Key; if none matches, no dependency is
							// added.
							var reportParameter = report.Parameters.OfType<SectionReportModel.Parameter>().FirstOrDefault(p => p.Key == parameterName);
							if (reportParameter != null)
							{
								stream = designerSerializationManager.Serialize(new IComponent[] { reportParameter });
								item.AddDependency(ReportsLibraryItemDependencyType.ReportParameter, parameterName, stream);
							}
						}
						else if (!string.IsNullOrEmpty(control.DataField))
						{
							// A calculated field takes precedence over a bound field of the same
							// name.
							var calculatedField = report.CalculatedFields.OfType<ArField>().FirstOrDefault(f => f.Name == control.DataField);
							if (calculatedField != null)
							{
								stream = designerSerializationManager.Serialize(new IComponent[] { calculatedField });
								item.AddDependency(ReportsLibraryItemDependencyType.CalculatedField, control.DataField, stream);
							}
							else
							{
								// For an XML data source, the whole data source is stored under
								// the fixed name "DataSource" when the field resolves. A null
								// stream from ProviderSerializer adds nothing.
								if (report.DataSource is XMLDataSource)
								{
									if (((XMLDataSource)report.DataSource).Field(control.DataField, true) != null)
									{
										stream = ProviderSerializer.ToStream(report.DataSource);
										if (stream != null)
											item.AddDependency(ReportsLibraryItemDependencyType.DataSource, "DataSource", stream);
									}
								}
								else
								{
									// For other data sources, the field must be listed in
									// report.Fields. Both the field and the whole data source are
									// then recorded.
									var boundedField = report.Fields.OfType<ArField>().FirstOrDefault(f => f.Name == control.DataField);
									if (boundedField != null)
									{
										stream = designerSerializationManager.Serialize(new IComponent[] { boundedField });
										item.AddDependency(ReportsLibraryItemDependencyType.BoundedField, control.DataField, stream);

										stream = ProviderSerializer.ToStream(report.DataSource);
										if (stream != null)
											item.AddDependency(ReportsLibraryItemDependencyType.DataSource, "DataSource", stream);
									}
								}
							}
						}

						// The item is added whether or not any dependency was found.
						reportNode.Children.Add(item);
					}
				}
			}

			lock (_syncObj)
			{
				Root.Children.Add(reportNode);

				OnReportAdded(reportNode);
			}
		}

		/// <summary>
		/// Removes every report and raises no event.
		/// </summary>
		public void Clear()
		{
			lock (_syncObj)
			{
				Root.Children.Clear();
			}
		}

		/// <summary>
		/// Removes the item from the given parent only. If it is not a child there, nothing
		/// changes.
		/// </summary>
		public void DeleteItem(ReportsLibraryItem parentItem, ReportsLibraryItem item)
		{
			lock (_syncObj)
			{
				parentItem.Children.Remove(item);
			}
		}

		/// <summary>
		/// Returns a copy made under the lock, so later changes to Root do not affect the array.
		/// </summary>
		public ReportsLibraryReport[] GetReports()
		{
			lock (_syncObj)
			{
				return Root.Children.Cast<ReportsLibraryReport>().ToArray();
			}
		}

		#endregion
	}
}
