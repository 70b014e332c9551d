/*
 * Static helpers for a report designer that work from the designer host and the current selection.
 * They map a selected object to a UI context Guid and resolve services or the host from a type
 * descriptor context. They choose the glyph that receives a drag or drop, decide whether a
 * composite designer accepts dropped data, clamp a container's size to its children, and strip
 * window themes from control trees. The field helpers go from a service provider to the host, then
 * to the root PageReport's Report, the primary selection, its data region and the dataset name.
 * Each field then becomes expression text through GenerateFieldValueExpression. No state is held
 * here apart from the global design configuration that is read on demand.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Text;
using System.Linq;
using GrapeCity.QuaveRen.Design;
using GCC = GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design
{
    internal static partial class Utils
    {
        /// <summary>
        /// Get the UIContext for the given selection object.
        /// </summary>
        /// <param name="selection">The selected object.</param>
        /// <param name="host">The DesignerHost. This is used to find the component design corresponsing to selection. 
        /// If null, the default context is returned.</param>
        /// <returns>UIContext Guid corresponding to the given selection.</returns>
        public static Guid GetUserContextForComponent(object selection, IDesignerHost host)
        {
            // A null host also yields the default context, even for a known selection, because the
            // designer lookup further down needs it.
            if (selection == null || host == null)
                return GCC.Services.Infrastructure.CommandConstants.DefaultUIContext;

            // The first matching type wins, so an object whose type derives from a type tested
            // earlier in the chain gets the earlier context.
            if (selection is Report)
                return GCC.Services.Infrastructure.CommandConstants.ReportUIContext;
            else if (selection is PageHeaderFooter)
                return GCC.Services.Infrastructure.CommandConstants.HeaderFooterUIContext;
            else if (selection is Body)
                return GCC.Services.Infrastructure.CommandConstants.BodyUIContext;
            else if (selection is ReportSection)
                return GCC.Services.Infrastructure.CommandConstants.ReportSectionUIContext;
            else if (selection is PageReportModel.Container)
                return GCC.Services.Infrastructure.CommandConstants.RectangleUIContext;
            else if (selection is Image)
                return GCC.Services.Infrastructure.CommandConstants.ImageUIContext;
            else if (selection is Line)
                return GCC.Services.Infrastructure.CommandConstants.LineUIContext;
            else if (selection is List)
                return GCC.Services.Infrastructure.CommandConstants.ListUIContext;
            else if (selection is Subreport)
                return GCC.Services.Infrastructure.CommandConstants.SubreportUIContext;
            else if (selection is CustomReportItem)
            {
                CustomReportItem rptComponent = selection as CustomReportItem;
                // A custom item that is not a banded list and whose Type is neither
                // "formattedtext" nor "barcode" (compared case-insensitively) falls through to the
                // designer lookup below.
                if (IsBandedList(rptComponent))
                    return GCC.Services.Infrastructure.CommandConstants.BandedListUIContext;
                else if (string.Compare(rptComponent.Type, "formattedtext", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    return GCC.Services.Infrastructure.CommandConstants.FormattedTextUIContext;
                else if (string.Compare(rptComponent.Type, "barcode", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    return GCC.Services.Infrastructure.CommandConstants.BarcodeUIContext;
            }

            // Fallback: ask the designer of the item, or of the item that owns a child object, for
            // the UIContext of its control glyph; without one the default context stays.
            Guid selectionContext = GCC.Services.Infrastructure.CommandConstants.DefaultUIContext;
            ReportItem reportItem;
            if ((reportItem = selection as ReportItem) == null)
            {
                // Objects that are not report items but implement IReportItemChild are resolved to
                // their parent item.
                IReportItemChild child = selection as IReportItemChild;
                if (child != null)
                    reportItem = child.Parent;
            }

            if (reportItem != null)
            {
                ReportComponentDesigner designer =
                    host.GetDesigner(reportItem) as ReportComponentDesigner;
                if (designer != null)
                    selectionContext = designer.ControlGlyph.UIContext;
            }

            return selectionContext;
        }

        #region TypeDescriptorContext utilities

        /// <summary>
        /// Returns the service requested from the container of the TypeDescriptorContext
        /// </summary>
        /// <remarks>designerHost = ((IContainer)((TypeDescriptorContext)context).Container).GetService(typeof(IDesignerHost))</remarks>
        /// <param name="serviceType"></param>
        /// <param name="context"></param>
        /// <returns></returns>
		internal static object GetServiceFromTypeDescriptorContext(Type serviceType, ITypeDescriptorContext context)
		{
            // Lookup order is the context itself, then the context's container when it is an
            // IDesignerHost, then the site of the edited component; the first non-null result
            // wins.
            object result = context.GetService(serviceType);

            if (result == null)
            {
                IDesignerHost host = context.Container as IDesignerHost;
                if (host != null)
                {
                    result = host.GetService(serviceType);
                }
            }

            // This is read even when a service was already found, but it is only used while result
            // is still null.
            IComponent component = context.Instance as IComponent;
            if (result == null && component != null && component.Site != null)
            {
                result = component.Site.GetService(serviceType);
            }
            return result;
		}

        internal static IDesignerHost GetDesignerHostFromContextParent(ITypeDescriptorContext context)
		{
            // Reads the public "Parent" property of the context's runtime type by reflection, then
            // the "Container" property of that parent; the result is null when the container is
            // not an IDesignerHost.
            object parent = context.GetType().GetProperty("Parent").GetValue(context, null);
            object container = parent.GetType().GetProperty("Container").GetValue(parent, null);

            IDesignerHost host = container as IDesignerHost;

			return host;
		}
        #endregion

        public static Glyph GetDragTargetGlyph(Glyph glyph, DragEventArgs e)
        {
            if (glyph == null)
                return null;

            // The glyph's designer decides whether the glyph itself or an enclosing container
            // glyph takes the drop.
            Control designerControl = glyph.ComponentDesigner;
            if (e != null && e.Data != null)
            {
                // Chart and DvChart designers accept the drop themselves only when the drag
                // carries a DataObjectNavigator; otherwise they are handled like any other
                // component below.
                object navigator = e.Data.GetData(typeof(DataObjectNavigator));
                if (navigator != null && designerControl is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.ChartDesigner)
                    return glyph;
                if (navigator != null && designerControl is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.DvChartDesigner)
                    return glyph;
            }
            // TOC designers and composite designers are always their own drop targets.
            if (designerControl is GCC.Designers.ToC.TocDesigner)
                return glyph;
            if (designerControl is IReportItemCompositeDesigner)
                return glyph;
            // Items with no ReportComponentDesigner, or with no parent designer, keep their own
            // glyph.
            var componentDesigner = designerControl as ReportComponentDesigner;
            if (componentDesigner == null)
                return glyph;

            ReportComponentDesigner parentDesigner = componentDesigner.Parent;
            if (parentDesigner == null)
                return glyph;

            GCC.Designers.BandedList.BandedListDesigner parentBandedListDesigner =
                parentDesigner as GCC.Designers.BandedList.BandedListDesigner;
            // Inside a banded list the target is the band that holds the item, not the list as a
            // whole.
            if (parentBandedListDesigner != null)
                return parentBandedListDesigner.GetParentBandGlyph(glyph);

            var parentFixedPageDesigner = parentDesigner as FixedPageDesigner;
            // Inside a fixed page the target is whichever page is currently active.
            if (parentFixedPageDesigner != null)
                return parentFixedPageDesigner.ActivePageGlyph;

            return parentDesigner.ControlGlyph;
        }

        public static Glyph GetDragTargetGlyph(Glyph glyph)
        {
            // With no drag data, the chart checks are skipped, so chart items resolve to their
            // container like plain items.
            return GetDragTargetGlyph(glyph, null);
        }

        /// <summary>
        /// Same container rules as the tail of GetDragTargetGlyph, but with the parent designer
        /// given explicitly; the glyph comes back unchanged when either argument is null.
        /// </summary>
        public static Glyph GetContainerGlyph(Glyph glyph, ReportComponentDesigner parentDesigner)
        {
            if (glyph == null || parentDesigner == null)
                return glyph;

            GCC.Designers.BandedList.BandedListDesigner parentBandedListDesigner =
                parentDesigner as GCC.Designers.BandedList.BandedListDesigner;
            if (parentBandedListDesigner != null)
                return parentBandedListDesigner.GetParentBandGlyph(glyph);

            var parentFixedPageDesigner = parentDesigner as FixedPageDesigner;
            if (parentFixedPageDesigner != null)
                return parentFixedPageDesigner.ActivePageGlyph;

            return parentDesigner.ControlGlyph;
        }

        public static bool CanContainerAccept(Glyph glyph, DataObjectNavigator dataObjectNavigator, System.Drawing.Point location, bool checkLocation)
        {
            if (glyph == null)
                return false;                

            if (dataObjectNavigator == null)
            {                
                return false;
            }

            // A non-composite designer accepts only report data dropped onto a ReportItem
            // component.
            var designer = glyph.ComponentDesigner as IReportItemCompositeDesigner;
            if (designer == null)
            {
                return (glyph.Component as ReportItem) != null && dataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData;
            }

            // When checkLocation is set, the drop point is passed so the designer can judge the
            // exact spot; otherwise only the data is judged.
            CompositionCapabilities capabilities = checkLocation ? designer.CanAccept(location, dataObjectNavigator) : designer.CanAccept(dataObjectNavigator);

            var result = capabilities;
            // The capabilities value is tested as a bool through its conversion. If that fails but
            // other formats are supported, the navigator's underlying object is offered as a
            // second try, using the same location rule.
            if (result || (capabilities.SupportsOtherFormats && 
                (checkLocation ? designer.CanAccept(location, dataObjectNavigator.GetObject()) : designer.CanAccept(dataObjectNavigator.GetObject()))))
            {
                return true;
            }
            return false;
        }

        static bool IsIntrinsicReportItem(Type reportItemType)
        {
            // True for ReportItem and any type derived from it; false for null.
            if (reportItemType == null)
                return false;

            return typeof(ReportItem).IsAssignableFrom(reportItemType);
        }

        public static string GetCustomItemTypeName(Type reportItemType)
        {
            // Returns an empty string when no design configuration can be obtained; otherwise the
            // configured custom item designers map the designer type to its custom type name.
            IDesignConfiguration config = GlobalServices.Instance.EnsureDesignConfiguration();
            if (config == null)
                return string.Empty;

            return config.CustomItemDesigners
                .GetCustomTypeNameForDesigner(reportItemType);
        }

        private static IEnumerable<KeyValuePair<string, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>> GetCustomItemStyleDefaults(Type reportItemType)
        {
            // Returns null, not an empty sequence, when there is no design configuration, so
            // callers must check for null.
            IDesignConfiguration config = GlobalServices.Instance.EnsureDesignConfiguration();
            if (config == null)
                return null;
            return config.CustomItemDesigners.GetStyleDefaultsForDesigner(reportItemType);
        }

        internal static string GetBoundDataSetName(IReportComponentContainer container)
        {
            // Walks up the parent chain and returns the dataset of the nearest data region,
            // whether a DataRegion or a custom item flagged as a data region; an empty string
            // means no enclosing region was found.
            while (container != null)
            {
                DataRegion region = container as DataRegion;
                if (region != null)
                    return region.DataSetName;

                if (container is CustomReportItem && ((CustomReportItem)container).IsDataRegion)
                    return ((CustomReportItem)container).CustomData.DataSetName;

                container = container.Parent;
            }
            return string.Empty;
        }

        public static Report GetReportFromServiceProvider(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
                return null;

            // The provider may itself be the host; otherwise the host is requested as a service.
            IDesignerHost host = serviceProvider as IDesignerHost ??
                                 serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

            if (host == null)
                return null;

            // Only a PageReport root component yields a Report; any other root gives null.
            PageReport pageReport = host.RootComponent as PageReport;
            if (pageReport == null)
                return null;

            return pageReport.Report;
        }

        internal static StringCollection GetFieldsForParentComponentsDataSet(IServiceProvider serviceProvider)
        {
            Report report = GetReportFromServiceProvider(serviceProvider);
            if (report == null)
                return EmptyStringCollection;

            IReportComponent dataRegionComponent = GetDataRegionComponent(GetPrimarySelection(serviceProvider));
            if (dataRegionComponent == null)
                return EmptyStringCollection;

            // Uses the data region that encloses the selection's own region, and falls back to
            // that region when there is no outer one. Example: a table nested in a list bound to
            // "Orders" lists the fields of "Orders".
            string datasetName = GetDataSetName(GetParentComponent(dataRegionComponent) ?? dataRegionComponent);
            return GetDataSetFields(report, datasetName);
        }

        internal static StringCollection GetFieldsForSelectedComponentsDataSet(IServiceProvider serviceProvider)
        {
            Report report = GetReportFromServiceProvider(serviceProvider);
            if (report == null)
                return EmptyStringCollection;

            IReportComponent dataRegionComponent = GetDataRegionComponent(GetPrimarySelection(serviceProvider));
            if (dataRegionComponent == null)
                return EmptyStringCollection;

            // Unlike the parent variant, this uses the dataset of the selection's own data region.
            string datasetName = GetDataSetName(dataRegionComponent);
            return GetDataSetFields(report, datasetName);
        }

        private static string GetDataSetName(object component)
        {
            CustomReportItem customComponent = component as CustomReportItem;
            // A custom item counts only when it is flagged as a data region and has CustomData;
            // any other object that is not a DataRegion gives null.
            if (customComponent != null && customComponent.IsDataRegion && customComponent.CustomData != null) return customComponent.CustomData.DataSetName;

            DataRegion regionComponent = component as DataRegion;
            return regionComponent == null ? null : regionComponent.DataSetName;
        }

        private static StringCollection GetDataSetFields(Report report, string dataSetName)
        {
            StringCollection fields = new StringCollection();
            // Matches dataset names without regard to case. Every field of each match becomes "="
            // plus its value expression, for example "=Fields!Amount.Value". A null or unknown
            // name gives an empty collection.
            fields.AddRange(report.DataSets
                .Where(x => string.Equals(dataSetName, x.Name, StringComparison.InvariantCultureIgnoreCase))
                .SelectMany(x=>x.Fields).Select(x => string.Format("={0}", GenerateFieldValueExpression(x.Name))).ToArray());

            return fields;
        }

        private static IReportComponent GetDataRegionComponent(object item)
        {
            if (item == null)
                return null;

            // A tablix member designer is resolved by walking up its component's parents to the
            // first DataRegion.
            var memberDesigner = item as GCC.Designers.Tablix.TxMemberDesigner;
            if (memberDesigner != null)
                return GetDataRegionForTablixMember(memberDesigner.Component);

            ReportItem reportItem = item as ReportItem;
            // Non-item selections such as IReportItemChild objects are mapped to their parent
            // item; anything else yields null.
            if (reportItem == null)
            {
                var child = item as IReportItemChild;
                if (child != null)
                    reportItem = child.Parent;

                if (reportItem == null)
                    return null;
            }

            // The item is returned itself when it is a data region; otherwise GetParentDataRegion
            // is asked for an enclosing one.
            if (reportItem is DataRegion)
            {
                return reportItem;
            }
            if (reportItem is CustomReportItem && ((CustomReportItem)reportItem).IsDataRegion)
            {
                return reportItem;
            }
            return GetParentDataRegion(reportItem);
        }

        private static object GetPrimarySelection(IServiceProvider serviceProvider)
        {
            ISelectionService selectionService = serviceProvider.GetService(typeof(ISelectionService)) as ISelectionService;
            if (selectionService == null)
                return null;

            return selectionService.PrimarySelection;
        }

        private static IReportComponent GetParentComponent(IReportComponent component)
        {
            // Recurses up the parents until a DataRegion or a data-region custom item is found;
            // null when the top is reached without one.
            IReportComponentContainer parent = component.Parent;
            if (parent == null)
                return null;

            if (parent is DataRegion)
                return parent;

            CustomReportItem customComponent = parent as CustomReportItem;
            if (customComponent != null && customComponent.IsDataRegion)
                return customComponent;

            return GetParentComponent(parent);
        }

        private static DataRegion GetDataRegionForTablixMember(IReportComponentContainer componentContainer)
        {
            // Recursive climb: returns the first parent that is a DataRegion, checking one level
            // per call.
            return componentContainer.Parent as DataRegion ?? GetDataRegionForTablixMember(componentContainer.Parent);
        }

        public static StringCollection GetFieldsForSectionRootControl(IServiceProvider serviceProvider)
        {
            return Utils.GetFieldsForSectionRootControl(serviceProvider, string.Empty);
        }

        public static StringCollection GetFieldsForSectionRootControl(IServiceProvider serviceProvider, string dataSetName)
        {
            // The same collection is returned on every early exit, so callers get whatever was
            // collected before the exit.
            var list = new StringCollection();

            var report = GetReportFromServiceProvider(serviceProvider);
            if (report == null)
            {
                return list;
            }

            var host = serviceProvider.GetService<IDesignerHost>();
            if (host == null)
            {
                return list;
            }

            var cacheService = host.GetService<IDataSourceSchemaCacheService>();

            foreach (DataSet dataSet in report.DataSets)
            {
                // With a dataset name given, only datasets whose names match it without regard to
                // case are considered.
                if (!string.IsNullOrEmpty(dataSetName) && string.Compare(dataSet.Name, dataSetName, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                    continue;

                // A dataset that is not shared and whose query names a data source missing from
                // the report stops the scan, and only the fields collected so far are returned.
                if (dataSet.SharedDataSet == null && GetDataSource(report, dataSet.Query.DataSourceName) == null)
                {
                    return list;
                }

                // With a dataset name, the first matching dataset's fields are returned as plain
                // "=Fields!X.Value" expressions and no later datasets are scanned.
                if (!string.IsNullOrEmpty(dataSetName))
                {
                    foreach (Field field in dataSet.Fields)
                    {
                        string fieldValue = string.Format(System.Globalization.CultureInfo.InvariantCulture, "={0}", GenerateFieldValueExpression(field.Name));
                        list.Add(fieldValue);
                    }
                    return list;
                }

                // Without a name, every dataset contributes aggregated expressions scoped by
                // dataset name; the cached schema supplies the types that choose the aggregate,
                // when a cache service and schema exist.
                ISchemaView schema = cacheService == null ? null : cacheService.GetSchema(dataSet);
                if (schema != null)
                {
                    foreach (ISchemaField fieldDefn in schema.Fields)
                    {
                        string prefix = GetDataSetFieldPrefix(fieldDefn);
                        // Example: an int field "Qty" in dataset "Sales" gives
                        // =Sum(Fields!Qty.Value, "Sales"), while a string field gives =First(...).
                        string fieldValue = string.Format(System.Globalization.CultureInfo.InvariantCulture, "={0}({1}, \"{2}\")",
                            prefix, GenerateFieldValueExpression(fieldDefn.Name), dataSet.Name);
                        list.Add(fieldValue);
                    }
                }
                else
                {
                    foreach (Field field in dataSet.Fields)
                    {
                        // With no schema, field types are unknown, so every field is wrapped in
                        // First.
                        string fieldValue = string.Format(System.Globalization.CultureInfo.InvariantCulture,"=First({0}, \"{1}\")", GenerateFieldValueExpression(field.Name), dataSet.Name);
                        list.Add(fieldValue);
                    }
                }
            }
            return list;
        }

        internal static string GenerateThemeImageExpression(string imageName)
        {
            // A name that is a valid CLR identifier uses the bang form, Theme.Images!Logo; any
            // other name uses the call form with the name in quotes.
            string expressionFormat = IsValidCLRIdentifier(imageName) ?
                        "Theme.Images!{0}" : "Theme.Images(\"{0}\")";
            return string.Format(expressionFormat, imageName);

        }

        /// <summary>
        /// Generate the expression text for the field or parameter with given name.
        /// </summary>
        /// <param name="name">Name of the field or parameter.</param>
        /// <param name="expressionKind">The kind of expression, whether a field or parameter.</param>
        /// <returns>Expression text.</returns>
        private static string GenerateFieldOrParameterValueExpression(string name, ExpressionKind expressionKind)
        {
            // Quotes are doubled before the identifier check, so a name containing a quote always
            // takes the quoted Item form.
            name = EscapeFieldOrParameterName(name);
            // Formatting the enum writes its member name. Example: Fields with "Amount" gives
            // Fields!Amount.Value, and "Unit Price" gives Fields.Item("Unit Price").Value.
            string identifierFormat = IsValidCLRIdentifier(name) ?
                        "{0}!{1}.Value" : "{0}.Item(\"{1}\").Value";
            return string.Format(identifierFormat, expressionKind, name);

        }
        /// <summary>
        /// Escape special characters in the display name 
        /// so it can be handled properly at rendering time.
        /// </summary>
        /// <remarks>
        /// This method escapes the characters defined in the escapingSymbols set with
        /// a backslash before each character.
        /// </remarks>
        /// <param name="name">The name to escape.</param>
        /// <returns>The escaped value of the name.</returns>
        private static string EscapeShortName(string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in name)
            {
                // Each character found in EscapingSymbols gets a backslash in front of it; all
                // other characters are copied unchanged.
                if (EscapingSymbols.Contains(ch)) sb.Append('\\');
                sb.Append(ch);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Unescape special characters in the field and parameter display name .
        /// </summary>
        /// <remarks>
        /// This method removes the escaping backslashes.
        /// </remarks>
        /// <param name="name">The fiels or parameter name to unescape.</param>
        /// <returns>Unescaped representation of the name.</returns>
        private static string UnescapeShortFieldOrParameterName(string name)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < name.Length; i++)
            {
                // A backslash is dropped and the character after it is kept literally, so a double
                // backslash yields a single one; a trailing lone backslash is dropped.
                if (name[i] == '\\')
                {
                    if (name.Length <= i + 1) break;
                    i++;
                }
                sb.Append(name[i]);
            }

            return sb.ToString();
        }
        /// <summary>
        /// Escape special characters in the field or parameter name for usage in expressions.
        /// </summary>
        /// <param name="name">The name to escape.</param>
        /// <returns>The escaped value of the display name.</returns>
        private static string EscapeFieldOrParameterName(string name)
        {
            // Doubles each double quote so the name can sit inside a quoted string literal in an
            // expression.
            return name.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Unescape special characters in the field and parameter display name.
        /// </summary>
        /// <param name="name">Name to unescape.</param>
        /// <returns>Unescaped representation of the name.</returns>
        private static string UnescapeFieldOrParameterName(string name)
        {
            // Reverses EscapeFieldOrParameterName by collapsing each doubled quote back into one.
            return name.Replace("\"\"", "\"");
        }

        #region ExpressionSensitiveHack
        /// <summary>
        /// Generate the expression text for the field with given name.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>Expression text.</returns>
        internal static string GenerateFieldValueExpression(string fieldName)
        {
            return GenerateFieldOrParameterValueExpression(fieldName, ExpressionKind.Fields);
        }

        /// <summary>
        /// Generate the expression text for the parameter with given name.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>Expression text.</returns>
        internal static string GenerateParameterValueExpression(string parameterName)
        {
            return GenerateFieldOrParameterValueExpression(parameterName, ExpressionKind.Parameters);
        }

        internal static string GenerateGlobalValueExpression(string parameterName)
        {
            string collectionName;
            // "UserID" and "Language", matched without regard to case, belong to the user
            // collection; every other name goes to the globals collection.
            if (string.Equals(parameterName, "UserID", StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(parameterName, "Language", StringComparison.InvariantCultureIgnoreCase))
            {
                collectionName = _userCollectionName;
            }
            else
            {
                collectionName = _globalsCollectionName;
            }
            // Uses the bang form for valid CLR identifiers and the call form with the name in
            // quotes otherwise; unlike field expressions, no ".Value" is appended and quotes are
            // not escaped.
            string identifierFormat = IsValidCLRIdentifier(parameterName) ?
                        "{0}!{1}" : "{0}(\"{1}\")";
            return string.Format(identifierFormat, collectionName, parameterName);
        }
        #endregion

        internal static string GetDataSetFieldPrefix(ISchemaField field)
        {
            // Signed and unsigned integer types and the floating and decimal types aggregate with
            // Sum; every other type, including byte and sbyte, uses First.
            if (field.DataType == typeof(short) || field.DataType == typeof(int) || field.DataType == typeof(long) ||
                field.DataType == typeof(decimal) || field.DataType == typeof(double) ||
                field.DataType == typeof(float) || field.DataType == typeof(ushort) || 
                field.DataType == typeof(uint) || field.DataType == typeof(ulong))
            {
                return "Sum";
            }

            return "First";
        }

        private static GrapeCity.QuaveRen.PageReportModel.DataSource GetDataSource(Report report, string dataSourceName)
        {
            foreach (DataSource ds in report.DataSources)
            {
                // This data source name match is an exact, case-sensitive comparison, unlike the
                // case-insensitive dataset name matching above.
                if (ds.Name == dataSourceName)
                    return ds;
            }
            return null;
        }

        public static DesignSize ValidateMinBounds(IReportItemContainerDesigner designer, DesignSize size)
        {
            // With no designer or child designer collection there is nothing to fit, so the size
            // passes through unchanged.
            if (designer == null || designer.Designers == null)
            {
                return size;
            }
            DesignPoint location;
            DesignSize designSize;
            // The minimum bounds cover the child items, so their right and bottom edges are the
            // smallest size that keeps every child inside.
            designer.Designers.GetMinimalBounds(out location, out designSize);
            Length minRight = location.Left + designSize.Width;
            Length minBottom = location.Top + designSize.Height;
            // Each dimension is raised on its own. Example: children reaching Left 1in + Width 2in
            // need 3in, so a requested 2in by 5in becomes 3in by 5in.
            if (size.Width < minRight || size.Height < minBottom)
            {
                return new DesignSize(
                        size.Width < minRight ? minRight : size.Width,
                        size.Height < minBottom ? minBottom : size.Height);
            }
            return size;
        }

        public static bool GetSynchLocation(MemberDescriptor member)
        {
            // True only for a member named ComponentLocation, Top or Left.
            return member != null &&
                (member.Name == "ComponentLocation" ||
                 member.Name == "Top" || member.Name == "Left");
        }

        public static bool GetSynchSize(MemberDescriptor member)
        {
            // True only for a member named ComponentSize, Width or Height.
            return member != null &&
                (member.Name == "ComponentSize" ||
                 member.Name == "Width" || member.Name == "Height");
        }

        /// <summary>
        /// Sets a window theme for a given control recursievly for winxp.
        /// </summary>
        /// <param name="control"></param>
        internal static void UpdateThemeSettings(Control control)
        {
            if (DisableThemes)
            {
                // Passing an empty string to SetWindowTheme turns off visual styles for this
                // window; the same is then done for every descendant control.
                NativeMethods.SetWindowTheme(control.Handle, null, String.Empty);
                UpdateThemeSettingsControls(control.Controls);
            }
        }

        private static void UpdateThemeSettingsControls(ICollection controls)
        {
            foreach (Control c in controls)
            {
                // Reading Handle creates the window handle of a control that does not yet have
                // one.
                NativeMethods.SetWindowTheme(c.Handle, null, String.Empty);
                if (c.Controls.Count > 0) UpdateThemeSettingsControls(c.Controls);
            }
        }

        /// <summary>
        /// Indicates whether window themes should be disabled.
        /// </summary>
        private static bool DisableThemes
        {
            get
            {
                try
                {
                    OperatingSystem os = Environment.OSVersion;
                    // On Windows NT 5.1 or later, themes stay enabled when DllGetVersion succeeds
                    // and reports a major version of 6 or more.
                    if ((os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor >= 1) || os.Version.Major > 5)
                    {
                        NativeMethods.DLLVERSIONINFO vi = new NativeMethods.DLLVERSIONINFO();
                        vi.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeMethods.DLLVERSIONINFO));
                        if (NativeMethods.DllGetVersion(ref vi) == 0 && vi.dwMajorVersion >= 6)
                            return false;
                    }
                }
                catch (Exception)
                {
                }
                // Otherwise, or after any exception, which is ignored, themes are disabled exactly
                // when the OS reports the Themes feature as present.
                return OSFeature.Feature.GetVersionPresent(OSFeature.Themes) != null;
            }
        }

        public static bool ItemSupportsComposition(IReportComponent item)
        {
            if (item == null)
                return false;

            // Text items, images, lines, charts and subreports cannot contain other items; null
            // also gives false, and every other component gives true.
            if (item is TextItem || item is Image ||
                item is Line || item is Chart ||
                item is Subreport)
            {
                return false;
            }

            return true;
        }

        public static bool IsGlyphProtected(IMasterContentService masterContentService, Glyph glyph)
        {
            // The report itself is never treated as protected, and neither is a glyph that has no
            // component.
            if (glyph == null || glyph.Component == null || glyph.Component is Report)
                return false;

            SectionDesigner sectionDesigner = glyph.ComponentDesigner as SectionDesigner;
            // On a section designer only the section's own control glyph is checked; its other
            // glyphs are never protected.
            if (sectionDesigner != null && sectionDesigner.ControlGlyph != glyph)
                return false;

            return IsItemProtected(masterContentService, glyph.Component as IReportComponent);
        }

        public static bool IsItemProtected(ReportComponentDesigner designer)
        {
            if (designer == null)
                return false;

            // A null designer gives false; otherwise the check uses the designer's master content
            // service together with its component.
            return IsItemProtected(designer.MasterContentService, designer.Component as IReportComponent);
        }
    }
}
