/*
 * Builds a tree of reusable report items from page reports, together with the data sets, data
 * sources, parameters, embedded images and stylesheets that each item needs. AddReport merges the
 * report with its master and walks every page header, body and footer. Each supported item becomes
 * a PageReportItem node, and unsupported items pass their children up to the current parent. Each
 * node's dependency list is filled by recursive Process*Dependency calls that are deduplicated by
 * type and name. Per-thread in-progress sets stop cycles between parameters and data sets. A
 * report node is added under Root, and ReportAdded is raised, only if at least one item was found,
 * and both happen under a lock that Clear, DeleteItem and GetReports also take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using ARControl = GrapeCity.QuaveRen.SectionReportModel.ARControl;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
    internal class ReportsLibraryModel
    {
        /// <summary>
        /// Raised once for each report added under Root, on the thread that called AddReport and
        /// while the model lock is still held.
        /// </summary>
        public event Action<ReportsLibraryModel, ReportsLibraryReport> ReportAdded;

        /// <summary>
        /// Matches an expression that is exactly one page-report parameter reference, such as
        /// "=Parameters!Region.Value", which yields "Region". The name must start with a letter or
        /// underscore and may then hold letters, underscores and digits.
        /// </summary>
        private static readonly Regex SimpleParameterExpressionRegexForPageReport = new Regex(@"^=Parameters!(?<name>(?:\p{L}|_)(?:\p{L}|_|\d)*)\.Value$", RegexOptions.Compiled);
        /// <summary>
        /// Matches a section-report data field that is exactly "param:" followed by a name, such as
        /// "param:StartDate", which yields "StartDate".
        /// </summary>
        private static readonly Regex SimpleParameterExpressionRegexForSectionReport = new Regex(@"^param:(?<name>(?:\p{L}|_)(?:\p{L}|_|\d)*)$", RegexOptions.Compiled);
        /// <summary>
        /// Not anchored, so it finds the first field reference anywhere in an expression. For
        /// example, "=Sum(Fields!Amount.Value)" yields "Amount".
        /// </summary>
        private static readonly Regex SimpleFieldExpressionRegexForPageReport = new Regex(@"Fields!(?<name>(?:\p{L}|_)(?:\p{L}|_|\d)*)\.Value", RegexOptions.Compiled);

        /// <summary>
        /// Guards Root.Children so that adding, removing, clearing and reading reports do not
        /// interleave across threads.
        /// </summary>
        private readonly object _syncObj = new object();

        /// <summary>
        /// Holds the (library item, data set name) pairs whose parameters are still being
        /// collected. The field is per thread, so each thread starts with null and creates its own
        /// set lazily.
        /// </summary>
        [ThreadStatic]
        private static HashSet<Tuple<ReportsLibraryReportItem, string>> _dataSetsInProgress;

        /// <summary>
        /// Holds the (library item, parameter name) pairs whose own references are still being
        /// walked on this thread. Because the key includes the item, the same name under two
        /// different items is tracked separately.
        /// </summary>
        [ThreadStatic]
        private static HashSet<Tuple<ReportsLibraryReportItem, string>> _parametersInProgress;

        public ReportsLibraryModel()
        {
            // Root holds one ReportsLibraryReport child per added report.
            Root = new ReportsLibraryRoot("Root");
        }

        public ReportsLibraryItem Root { get; private set; }

        public void AddReport(PageReport report, string name)
        {
            // If a data set, data source, embedded image or stylesheet cannot be found, a
            // ReportsLibraryDependencyException propagates out of this call, and the report is not
            // added because adding happens only after the whole traversal.
            ProcessPageReport(report, name);
        }

        private void OnReportAdded(ReportsLibraryReport reportNode)
        {
            if (ReportAdded != null)
                ReportAdded(this, reportNode);
        }

        private void ProcessPageReport(PageReport pageReport, string name)
        {
            if (pageReport == null)
                return;
            // Merging runs before pageReport.Report is read, so the traversal works on the merged
            // report.
            pageReport.MergeWithMaster();

            var serializationProvider = new DesignerSerializationProvider(() => pageReport.Report);
            var report = pageReport.Report;
            var reportLibraryItem = new ReportsLibraryReport(name, ReportsLibraryReportType.Page);

            // A report without sections keeps its header, body and footer on the report itself,
            // while a sectioned report has one set per section. Only one of these branches finds
            // content.
            if (report.ReportSections.Count == 0)
            {
                ProcessReportComponentContainer(report.PageHeader, reportLibraryItem, serializationProvider, report);
                ProcessReportComponentContainer(report.Body, reportLibraryItem, serializationProvider, report);
                ProcessReportComponentContainer(report.PageFooter, reportLibraryItem, serializationProvider, report);
            }
            foreach (var section in report.ReportSections)
            {
                ProcessReportComponentContainer(section.Page.PageHeader, reportLibraryItem, serializationProvider, report);
                ProcessReportComponentContainer(section.Body, reportLibraryItem, serializationProvider, report);
                ProcessReportComponentContainer(section.Page.PageFooter, reportLibraryItem, serializationProvider, report);
            }

            // Reports with no supported items are dropped, and no event is raised for them.
            if (reportLibraryItem.Children.Count == 0)
                return;

            // The add and the event share one lock, so handlers see the report already present in
            // Root.Children.
            lock (_syncObj)
            {
                Root.Children.Add(reportLibraryItem);
                OnReportAdded(reportLibraryItem);
            }
        }

        /// <summary>
        /// Recurses through nested components. Report items are handed to ProcessReportItem, and
        /// any other component is retried as a container. The null that "as" returns for a
        /// non-container ends that branch.
        /// </summary>
        private void ProcessReportComponentContainer(IReportComponentContainer container, ReportsLibraryItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
        {
            if (container == null)
                return;
            foreach (var component in container.Components)
            {
                var reportItem = component as ReportItem;
                if (reportItem != null)
                    ProcessReportItem(reportItem, reportLibraryItem, serializationProvider, report);
                else
                    ProcessReportComponentContainer(component as IReportComponentContainer, reportLibraryItem, serializationProvider, report);
            }
        }

        private void ProcessReportItem(ReportItem reportItem, ReportsLibraryItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
        {
            // Supported items become nodes whose children nest under them. Unsupported items are
            // transparent, so their inner items attach to the current parent instead.
            if (IsSupported(reportItem))
            {
                // Only server reports record a URI, and a non-empty URI is what marks the item as
                // remote.
                string reportServerUri = report.IsServerReport() ? report.GetReportServerUri() : null;
                var data = new SerializedReportItem(reportItem, serializationProvider);
                var customItem = reportItem as CustomReportItem;
                // Custom items are labelled with their declared custom type, and all others with
                // the short CLR type name, such as "Table".
                var type = customItem == null ? reportItem.GetType().Name : customItem.Type;
                var typeFullName = reportItem.GetType().FullName;
                var reportLibraryReportItem = new PageReportItem(type, typeFullName, customItem != null, reportItem.Name, data, reportServerUri);
                reportLibraryItem.Children.Add(reportLibraryReportItem);
                // Dependencies are collected before the children are walked. The children then get
                // their own nodes and their own dependency lists.
                ProcessDependencies(reportItem, reportLibraryReportItem, serializationProvider, report);
                ProcessReportComponentContainer(reportItem as Container, reportLibraryReportItem, serializationProvider, report);
            }
            else
                ProcessReportComponentContainer(reportItem as IReportComponentContainer, reportLibraryItem, serializationProvider, report);
        }

        /// <summary>
        /// Adds to one library item every resource its report item uses. Each branch below handles
        /// one way an item can refer to a data set, image, stylesheet or parameter.
        /// </summary>
        private void ProcessDependencies(ReportItem reportItem, PageReportItem reportItemLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
        {
            var reportDataRegion = reportItem as DataRegion;
            if (reportDataRegion != null && !string.IsNullOrEmpty(reportDataRegion.DataSetName))
                ProcessDataSetDependency(reportDataRegion.DataSetName, reportItemLibraryItem, serializationProvider, report);

            var customReportItem = reportItem as CustomReportItem;
            if (customReportItem != null)
            {
                // A custom item names a data set only when it is flagged as a data region.
                if (customReportItem.CustomData != null && customReportItem.IsDataRegion &&
                    !string.IsNullOrEmpty(customReportItem.CustomData.DataSetName))
                    ProcessDataSetDependency(customReportItem.CustomData.DataSetName, reportItemLibraryItem, serializationProvider, report);
                if (customReportItem.CustomProperties != null)
                {
                    // A property named "DataSetName" with a non-empty value on a data-region item
                    // is taken as a data set name. Every other property value is scanned for a
                    // field reference that points to the data set declaring that field.
                    foreach (var prop in customReportItem.CustomProperties)
                        if (customReportItem.IsDataRegion && string.Equals(Convert.ToString(prop.Name), "DataSetName") &&
                            IsNotNullOrEmpty(prop.Value) && !string.IsNullOrEmpty(prop.Value.ToString()))
                            ProcessDataSetDependency(prop.Value.ToString(), reportItemLibraryItem, serializationProvider, report);
                        else
                            ProcessDataSetWithFieldDependency(prop.Value, reportItemLibraryItem, serializationProvider, report);
                }
            }

            var map = reportItem as Map;
            if (map != null)
                foreach (var mapDataRegion in map.MapDataRegions)
                    if (!string.IsNullOrEmpty(mapDataRegion.DataSetName))
                        ProcessDataSetDependency(mapDataRegion.DataSetName, reportItemLibraryItem, serializationProvider, report);

            var image = reportItem as Image;
            if (image != null && IsNotNullOrEmpty(image.Value))
            {
                // For embedded images the value is the image name, and for database images it is a
                // field expression. Other sources add no dependency.
                if (image.Source == ImageSource.Embedded)
                    ProcessEmbeddedImageDependency(image.Value.ToString(), reportItemLibraryItem, serializationProvider, report);
                else if (image.Source == ImageSource.Database)
                    ProcessDataSetWithFieldDependency(image.Value, reportItemLibraryItem, serializationProvider, report);
            }

            var backgroundImage = reportItem.Style.BackgroundImage;
            if (IsNotNullOrEmpty(backgroundImage.Value))
            {
                if (backgroundImage.Source == ImageSource.Embedded)
                    ProcessEmbeddedImageDependency(backgroundImage.Value.ToString(), reportItemLibraryItem, serializationProvider, report);
                else if (backgroundImage.Source == ImageSource.Database)
                    ProcessDataSetWithFieldDependency(backgroundImage.Value, reportItemLibraryItem, serializationProvider, report);
            }

            // The stylesheet is added only when the item uses a named style and the report embeds
            // its stylesheet. The stylesheet is looked up by report.StyleSheetValue, not by the
            // style name.
            if (IsNotNullOrEmpty(reportItem.Style.StyleName) && report.StyleSheetSource == GrapeCity.QuaveRen.PageReportModel.StyleSheetSource.Embedded && IsNotNullOrEmpty(report.StyleSheetValue))
                ProcessEmbeddedStylesheetDependency(report.StyleSheetValue.ToString(), reportItemLibraryItem, serializationProvider, report);

            var textBox = reportItem as TextItem;
            if (textBox != null)
            {
                // A value that is exactly one parameter reference adds that parameter. Anything
                // else is scanned for a field, so "=Parameters!A.Value & Fields!B.Value" fails the
                // anchored parameter pattern and adds the data set that declares B.
                var reportParameterName = GetParameterName(textBox.Value);
                if (reportParameterName != null)
                    ProcessReportParameterDependency(reportParameterName, reportItemLibraryItem, serializationProvider, report);
                else
                    ProcessDataSetWithFieldDependency(textBox.Value, reportItemLibraryItem, serializationProvider, report);
            }

            // The dependencies of nested items are also added to this item, so the list covers
            // everything its descendants need. Nested supported items also keep their own lists
            // from their own ProcessReportItem call.
            ProcessDependencies(reportItem as IReportComponentContainer, reportItemLibraryItem, serializationProvider, report);
        }

        /// <summary>
        /// Walks a container and applies the report-item overload to each nested item. Every result
        /// goes onto the same outer library item.
        /// </summary>
        private void ProcessDependencies(IReportComponentContainer reportComponentContainer, PageReportItem reportItemLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
        {
            if (reportComponentContainer == null)
                return;
            foreach (var component in reportComponentContainer.Components)
            {
                if (component is ReportItem)
                    ProcessDependencies((ReportItem)component, reportItemLibraryItem, serializationProvider, report);
                else
                    ProcessDependencies(component as IReportComponentContainer, reportItemLibraryItem, serializationProvider, report);
            }
        }

        /// <summary>
        /// Lists the item kinds that become library nodes. Two different Chart types are accepted.
        /// </summary>
        private static bool IsSupported(ReportItem reportItem)
        {
            return reportItem is CustomReportItem
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.Chart
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.Container
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.Image
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.List
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.Map
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.Matrix
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.Table
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.TableOfContents
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.TextBox
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.Tablix
                   || reportItem is GrapeCity.QuaveRen.PageReportModel.DV.Chart;
        }

        /// <summary>
        /// The duplicate check runs before any work; a data set whose parameters are still being
        /// collected is skipped too, which ends cycles between parameters and data sets. The data
        /// set itself is added last, after its data source and the parameters
        /// used by its query and filters.
        /// </summary>
        internal void ProcessDataSetDependency(string dataSetName, ReportsLibraryReportItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
        {
            // The key pairs the item with the data set name, so the same data set is tracked
            // separately for each library item.
            var inProgressKey = Tuple.Create(reportLibraryItem, dataSetName);
            if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.DataSet && d.Name == dataSetName)
                || _dataSetsInProgress != null && _dataSetsInProgress.Contains(inProgressKey))
                return;
            
            // A name that matches no data set in the report raises an exception instead of being
            // skipped.
            var dataSet = report.DataSets.Cast<IDataSet>().FirstOrDefault(ds => ds.Name == dataSetName);
            if (dataSet == null)
                throw new ReportsLibraryDependencyException(ReportsLibraryItemDependencyType.DataSet, dataSetName);

            // Shared data sets carry no local data source, so only non-shared ones add one. The
            // data source is added once per item even when several data sets use it.
            if (dataSet.SharedDataSet == null &&
                !reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.DataSource && d.Name == dataSet.Query.DataSourceName))
            {
                var dataSource =
                    report.DataSources.Cast<DataSource>().FirstOrDefault(ds => ds.Name == dataSet.Query.DataSourceName);
                if (dataSource == null)
                    throw new ReportsLibraryDependencyException(ReportsLibraryItemDependencyType.DataSource, dataSet.Query.DataSourceName);
                var dataSourceSerializer = serializationProvider.GetSerializer(dataSource.GetType()) as IComponentSerializationService;
                if (dataSourceSerializer == null)
                    return;
                using (var dataSourceStream = new System.IO.MemoryStream())
                {
                    dataSourceSerializer.Serialize(dataSource, dataSourceStream);
                    // Serialized components are stored as UTF-8 text inside the dependency.
                    var serializedDataSource = Encoding.UTF8.GetString(dataSourceStream.ToArray());
                    reportLibraryItem.Dependencies.Add(new ReportsLibraryItemDependency(ReportsLibraryItemDependencyType.DataSource, dataSource.Name, serializedDataSource));
                }
            }

            if (_dataSetsInProgress == null)
                _dataSetsInProgress = new HashSet<Tuple<ReportsLibraryReportItem, string>>();
            // Marking the data set before walking its parameters lets a parameter whose valid or
            // default values come from this same data set return early instead of recursing back
            // into it.
            _dataSetsInProgress.Add(inProgressKey);
            try
            {
                // Only query parameters and filters whose expression is exactly a parameter
                // reference add a dependency. Anything more complex is ignored here.
                foreach (var parameter in dataSet.Query.QueryParameters.OfType<QueryParameter>())
                {
                    var reportParameterName = GetParameterName(parameter.Value);
                    if (reportParameterName != null)
                        ProcessReportParameterDependency(reportParameterName, reportLibraryItem, serializationProvider, report);
                }

                foreach (var filter in dataSet.Filters)
                {
                    var reportParameterName = GetParameterName(filter.FilterExpression);
                    if (reportParameterName != null)
                        ProcessReportParameterDependency(reportParameterName, reportLibraryItem, serializationProvider, report);
                    foreach (var expressionInfo in filter.FilterValues)
                    {
                        reportParameterName = GetParameterName(expressionInfo);
                        if (reportParameterName != null)
                            ProcessReportParameterDependency(reportParameterName, reportLibraryItem, serializationProvider, report);
                    }
                }
            }
            finally
            {
                // Removal is in a finally block so that an exception from a nested lookup does not
                // leave the key set on this thread for later calls.
                _dataSetsInProgress.Remove(inProgressKey);
            }

            var serializer = serializationProvider.GetSerializer(dataSet.GetType()) as IComponentSerializationService;
            if (serializer == null)
                return;
            using (var stream = new System.IO.MemoryStream())
            {
                serializer.Serialize(dataSet, stream);
                var serializedDataSet = Encoding.UTF8.GetString(stream.ToArray());
                reportLibraryItem.Dependencies.Add(new ReportsLibraryItemDependency(ReportsLibraryItemDependencyType.DataSet, dataSet.Name, serializedDataSet));
            }
        }

        /// <summary>
        /// Resolves a field expression to the first data set, in report order, that declares a
        /// field with that name. If Orders and Invoices both declare Amount, "Fields!Amount.Value"
        /// adds Orders. If no data set declares the field, nothing is added.
        /// </summary>
        internal void ProcessDataSetWithFieldDependency(ExpressionInfo field, ReportsLibraryReportItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
        {
            var fieldName = GetFieldName(field);
            if (!string.IsNullOrEmpty(fieldName))
            {
                var dataSet = report.DataSets.FirstOrDefault(ds => ds.Fields.FirstOrDefault(f => f.Name == fieldName) != null);
                if (dataSet != null)
                    ProcessDataSetDependency(dataSet.Name, reportLibraryItem, serializationProvider, report);
            }
        }

        internal void ProcessEmbeddedImageDependency(string embeddedImageName, ReportsLibraryReportItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
        {
            // When the image name is an expression, the image used cannot be known here, so every
            // embedded image in the report is added.
            if (LicenseLevelExtensions.IsExpression(embeddedImageName))
            {
                foreach (EmbeddedImage item in report.EmbeddedImages)
                    ProcessEmbeddedImageDependency(item.Name, reportLibraryItem, serializationProvider, report);
                return;
            }

            // Each embedded image is added at most once per item. A missing image raises an
            // exception.
            if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.EmbeddedImage && d.Name == embeddedImageName))
                return;
            var image = report.EmbeddedImages.OfType<EmbeddedImage>().FirstOrDefault(ei => ei.Name == embeddedImageName);
            if (image == null)
                throw new ReportsLibraryDependencyException(ReportsLibraryItemDependencyType.EmbeddedImage, embeddedImageName);
            var serializer = serializationProvider.GetSerializer(image.GetType()) as IComponentSerializationService;
            if (serializer == null)
                return;
            
            var imageStream = new System.IO.MemoryStream();
            serializer.Serialize(image, imageStream);

            var serializedImage = Encoding.UTF8.GetString(imageStream.ToArray());
            reportLibraryItem.Dependencies.Add(new ReportsLibraryItemDependency(ReportsLibraryItemDependencyType.EmbeddedImage, image.Name, serializedImage));
        }

        internal void ProcessEmbeddedStylesheetDependency(string styleSheetName, ReportsLibraryReportItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
        {
            // Each stylesheet is added at most once per item, and a missing one raises an
            // exception.
            if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.EmbeddedStylesheet && d.Name == styleSheetName))
                return;
            var styleSheet = report.EmbeddedStyleSheets.Cast<EmbeddedStyleSheet>().FirstOrDefault(ess => ess.Name == styleSheetName);
            if (styleSheet == null)
                throw new ReportsLibraryDependencyException(ReportsLibraryItemDependencyType.EmbeddedStylesheet, styleSheetName);
            var serializer = serializationProvider.GetSerializer(styleSheet.GetType()) as IComponentSerializationService;
            if (serializer == null)
                return;
            var styleSheetStream = new System.IO.MemoryStream();
            serializer.Serialize(styleSheet, styleSheetStream);

            var serializedStyleSheet = Encoding.UTF8.GetString(styleSheetStream.ToArray());
            reportLibraryItem.Dependencies.Add(new ReportsLibraryItemDependency(ReportsLibraryItemDependencyType.EmbeddedStylesheet, styleSheet.Name, serializedStyleSheet));
        }

        internal void ProcessReportParameterDependency(string reportParameterName, ReportsLibraryReportItem reportLibraryItem, IComponentSerializationProvider serializationProvider, Report report)
        {
            // A parameter is only added after its own references, so one still in progress is
            // skipped as well; this ends recursion between parameters that refer to each other.
            if (reportLibraryItem.Dependencies.Any(d => d.Type == ReportsLibraryItemDependencyType.ReportParameter && d.Name == reportParameterName))
                return;

            // An unknown parameter name is ignored rather than raising an exception, unlike the
            // lookups for data sets and images.
            var reportParameter = report.ReportParameters.OfType<ReportParameter>().FirstOrDefault(rp => rp.Name == reportParameterName);
            if (reportParameter == null)
                return;

            var inProgressKey = Tuple.Create(reportLibraryItem, reportParameterName);
            if (_parametersInProgress == null)
                _parametersInProgress = new HashSet<Tuple<ReportsLibraryReportItem, string>>();
            // Add returns false when the key is already present. For example, parameter P whose
            // valid values come from data set D, whose query uses P: P is marked, D walks its
            // query and reaches P, the Add fails, and D is added first, then P.
            if (!_parametersInProgress.Add(inProgressKey))
                return;
            try
            {
                // Walks every place a parameter can refer to others: the data set and labels or
                // values of its valid values, then the data set and values of its default value.
                if (reportParameter.ValidValues != null && reportParameter.ValidValues.DataSetReference != null && !string.IsNullOrEmpty(reportParameter.ValidValues.DataSetReference.DataSetName))
                    ProcessDataSetDependency(reportParameter.ValidValues.DataSetReference.DataSetName, reportLibraryItem, serializationProvider, report);
                if (reportParameter.ValidValues != null && reportParameter.ValidValues.ParameterValues != null)
                {
                    foreach (var value in reportParameter.ValidValues.ParameterValues.Cast<ParameterValue>())
                    {
                        var parameterName = GetParameterName(value.Label);
                        if (!string.IsNullOrEmpty(parameterName))
                            ProcessReportParameterDependency(parameterName, reportLibraryItem, serializationProvider, report);
                        parameterName = GetParameterName(value.Value);
                        if (!string.IsNullOrEmpty(parameterName))
                            ProcessReportParameterDependency(parameterName, reportLibraryItem, serializationProvider, report);
                    }
                }

                if (reportParameter.DefaultValue != null && reportParameter.DefaultValue.DataSetReference != null && !string.IsNullOrEmpty(reportParameter.DefaultValue.DataSetReference.DataSetName))
                    ProcessDataSetDependency(reportParameter.DefaultValue.DataSetReference.DataSetName, reportLibraryItem, serializationProvider, report);
                if (reportParameter.DefaultValue != null && reportParameter.DefaultValue.Values != null)
                {
                    foreach (var value in reportParameter.DefaultValue.Values)
                    {
                        var parameterName = GetParameterName(value);
                        if (!string.IsNullOrEmpty(parameterName))
                            ProcessReportParameterDependency(parameterName, reportLibraryItem, serializationProvider, report);
                    }
                }
            }
            finally
            {
                // Removal happens even on failure, so the per-thread set is empty again once the
                // outermost call returns.
                _parametersInProgress.Remove(inProgressKey);
            }

            var serializer = serializationProvider.GetSerializer(reportParameter.GetType()) as IComponentSerializationService;
            if (serializer == null)
                return;
            
            var parameterStream = new System.IO.MemoryStream();
            serializer.Serialize(reportParameter, parameterStream);

            var serializedReportParameter = Encoding.UTF8.GetString(parameterStream.ToArray());
            reportLibraryItem.Dependencies.Add(new ReportsLibraryItemDependency(ReportsLibraryItemDependencyType.ReportParameter, reportParameter.Name, serializedReportParameter));
        }
        /// <summary>
        /// An expression counts as empty when it is null or is exactly the empty-string expression
        /// =\"\".
        /// </summary>
        private static bool IsNotNullOrEmpty(ExpressionInfo expressionInfo)
        {
            return expressionInfo != null && expressionInfo.ToString() != @"=""""";
        }

        // Field Regular Expressions
        private static string GetFieldName(ExpressionInfo value)
        {
            // Returns the first field name found anywhere in the expression text, or null when
            // there is none.
            var match = SimpleFieldExpressionRegexForPageReport.Match(value.ToString());
            if (!match.Success)
                return null;
            return match.Groups["name"].Value;
        }

        // Parameter Regular Expressions
        public static string GetParameterName(ExpressionInfo value)
        {
            // Returns a name only when the whole expression is one parameter reference, and null
            // otherwise.
            var match = SimpleParameterExpressionRegexForPageReport.Match(value.ToString());
            if (!match.Success)
                return null;
            return match.Groups["name"].Value;
        }
        private static string GetParameterName(ARControl control)
        {
            // Works on a section-report control's data field, and a null or empty field yields no
            // name.
            if (string.IsNullOrEmpty(control.DataField))
                return null;
            var match = SimpleParameterExpressionRegexForSectionReport.Match(control.DataField);
            if (!match.Success)
                return null;
            return match.Groups["name"].Value;
        }

        public void Clear()
        {
            lock (_syncObj)
                Root.Children.Clear();
        }

        public void DeleteItem(ReportsLibraryItem parentItem, ReportsLibraryItem item)
        {
            lock (_syncObj)
                parentItem.Children.Remove(item);
        }

        public ReportsLibraryReport[] GetReports()
        {
            // Returns a snapshot array, so callers can enumerate it after the lock is released.
            // The cast holds because only report nodes are added under Root.
            lock (_syncObj)
                return Root.Children.Cast<ReportsLibraryReport>().ToArray();
        }
    }
}
