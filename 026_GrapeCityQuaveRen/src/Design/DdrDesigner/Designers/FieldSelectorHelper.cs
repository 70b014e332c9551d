/*
 * Builds the context menus that the field-selector icon opens. PopulateMenu lays out the report's
 * data sources, data sets and fields in a nesting that depends on how many sources and sets exist.
 * If the item's container is bound to a named data set, the menu lists only that set's fields.
 * Each field item carries a navigator whose root is the data set and whose single child is the
 * field, which FieldSelectorBehavior decodes on click. BuildGlobalSelector instead lists global
 * expressions read from an XML resource that is parsed once and cached in a static field.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using Ddr = GrapeCity.QuaveRen.Design.Resources.Ddr;
    internal static class FieldSelectorHelper
    {
        /// <summary>
        /// Cached "nodes" element of the Globals expression group, shared by every global menu
        /// built afterwards.
        /// </summary>
        private static XmlNode _contextMenuResourseNodes;

        /// <summary>
        /// Throws ArgumentNullException both for a null designer and for one that does not
        /// implement IFieldSelectorDesigner.
        /// </summary>
        public static ContextMenuStrip BuildFieldSelector(ReportItemDesigner designer, EventHandler itemClickCallback)
        {
            if (designer == null)
                throw new ArgumentNullException("designer");
            var fieldSelectorDesigner = designer as IFieldSelectorDesigner;
            if (!(designer is IFieldSelectorDesigner))
                throw new ArgumentNullException("designer");
            var dataObjService = fieldSelectorDesigner.DataObjectService;
            return PopulateMenu(designer, itemClickCallback);
        }

        private static ContextMenuStrip PopulateMenu(ReportItemDesigner designer, EventHandler itemClickCallback)
        {
            var fieldSelectorDesigner = designer as IFieldSelectorDesigner;
            if (fieldSelectorDesigner == null)
                return null;
            var report = fieldSelectorDesigner.GetReportDefinition();
            var parentContainer = designer.ReportItem.Parent;

            return PopulateMenu(itemClickCallback, parentContainer, report, fieldSelectorDesigner);
        }

        internal static ContextMenuStrip PopulateMenu(EventHandler itemClickCallback, IReportComponentContainer parentContainer,
            PageReport report, IFieldSelectorDesigner fieldSelectorDesigner)
        {
            var context = new ContextMenuStrip { Renderer = Viewer.Win.Theming.ColorableToolStrip.Instance };
            // An empty name means the container is not bound to a data set, so the whole report is
            // offered.
            var active = Utils.GetBoundDataSetName(parentContainer);

            if (active.Length == 0)
            {
                var setCount = report.Report.DataSets.Count;
                var sourceCount = report.Report.DataSources.Count;
                // Shared data sets are counted as one extra source; they are listed through a
                // null DataSource.
                if (report.Report.DataSets.Any(x => x.SharedDataSet != null))
                {
                    sourceCount++;
                }
                // With two or more sources, the menu nests sources, then sets, then fields. If
                // shared sets are the only source, DataSources is empty and dataSource becomes
                // null below, so the filter keeps just the shared sets. With a single data set,
                // the fields are listed flat. Any other combination, such as no data sets, or
                // several sets with no source at all, leaves the menu empty.
                if (sourceCount > 1)
                {
                    PopulateDataSources(fieldSelectorDesigner.DataSourceSchemaCacheService, report.Report, itemClickCallback, context.Items, fieldSelectorDesigner);
                }
                else if (setCount > 1 && sourceCount == 1)
                {
                    var dataSource = report.Report.DataSources.Count > 0 ? report.Report.DataSources[0] : null;
                    PopulateDataSets(fieldSelectorDesigner.DataSourceSchemaCacheService, report.Report.DataSets, dataSource, itemClickCallback,
                        context.Items, fieldSelectorDesigner);
                }
                else if (setCount == 1)
                {
                    PopulateFields(fieldSelectorDesigner.DataSourceSchemaCacheService == null ? null : fieldSelectorDesigner.DataSourceSchemaCacheService.GetSchema(report.Report.DataSets[0]), report.Report.DataSets[0],
                        itemClickCallback, context.Items, fieldSelectorDesigner);
                }
            }
            else
            {
                foreach (PageReportModel.DataSet dataSet in report.Report.DataSets)
                {
                    // Data-set names are matched case-insensitively in the invariant culture.
                    if (string.Compare(active, dataSet.Name, true, CultureInfo.InvariantCulture) != 0)
                    {
                        continue;
                    }

                    // Without a schema cache service the view is null, and PopulateFields then
                    // types every field as object.
                    var view = fieldSelectorDesigner.DataSourceSchemaCacheService != null ? fieldSelectorDesigner.DataSourceSchemaCacheService.GetSchema(dataSet) : null;

                    // A non-shared set's fields are added once for each data source whose name
                    // matches the set's query source; if none matches, nothing is added.
                    if (dataSet.SharedDataSet == null)
                    {
                        foreach (var dataSource in report.Report.DataSources)
                        {
                            if (string.Compare(dataSource.Name, dataSet.Query.DataSourceName, true,
                                CultureInfo.InvariantCulture) != 0)
                            {
                                continue;
                            }
                            PopulateFields(view, dataSet, itemClickCallback, context.Items, fieldSelectorDesigner);
                        }
                    }
                    else
                    {
                        PopulateFields(view, dataSet, itemClickCallback, context.Items, fieldSelectorDesigner);
                    }
                }
            }

            return context;
        }

        /// <summary>
        /// After one submenu per data source, shared data sets are appended at the top level
        /// through the null-source filter.
        /// </summary>
        private static void PopulateDataSources(IDataSourceSchemaCacheService schemaProvider, Report report, EventHandler itemClickCallback,
            ToolStripItemCollection parent, IFieldSelectorDesigner fieldSelectorDesigner)
        {
            foreach (var source in report.DataSources)
            {
                var menuItem = new ToolStripMenuItem
                    {
                        Text = source.Name,
                        Image = Ddr.Resources.MakeTransparent(CommonResources.CoreDataExplorerDataSource)
                    };
                PopulateDataSets(schemaProvider, report.DataSets, source, itemClickCallback, menuItem.DropDownItems, fieldSelectorDesigner);
                parent.Add(menuItem);
            }
            PopulateDataSets(schemaProvider, report.DataSets, null, itemClickCallback, parent, fieldSelectorDesigner);
        }

        private static void PopulateDataSets(IDataSourceSchemaCacheService schemaProvider, DataSetCollection dataSets, PageReportModel.DataSource dataSource,
            EventHandler itemClickCallback, ToolStripItemCollection parent, IFieldSelectorDesigner fieldSelectorDesigner)
        {
            // A null source selects shared data sets; otherwise the filter selects sets whose
            // query names this source exactly.
            var filter = dataSource == null 
                ? new Func<PageReportModel.DataSet, bool>(x => x.SharedDataSet != null) 
                : (x => x.Query.DataSourceName == dataSource.Name);
            
            foreach (var set in dataSets.OfType<PageReportModel.DataSet>().Where(filter))
            {
                var menuItem = new ToolStripMenuItem
                    {
                        Text = set.Name,
                        Image = Ddr.Resources.MakeTransparent(CommonResources.dataSet)
                    };
                PopulateFields(schemaProvider==null ? null : schemaProvider.GetSchema(set), set, itemClickCallback, menuItem.DropDownItems,fieldSelectorDesigner);
                parent.Add(menuItem);
            }
        }

        private static void PopulateFields(ISchemaView schemaView, IDataSet dataSet, EventHandler itemClickCallback,
            ToolStripItemCollection parent, IFieldSelectorDesigner fieldSelectorDesigner)
        {
            var dataObjService = fieldSelectorDesigner.DataObjectService;

            foreach (var field in dataSet.Fields)
            {
                // A fresh navigator is rooted at the data set for each field, so each menu item
                // owns its own navigator.
                var setNav = dataObjService.CreateDataObjectNavigator(DataObjectNavigator.Category.ReportData, dataSet);

                // With no schema, or an empty one, every field is added with type object.
                if (schemaView != null && schemaView.Fields.Count > 0)
                {
                    var insert = true;
                    foreach (var schemaField in schemaView.Fields)
                    {
                        // A report field is linked to a schema column through its DataField,
                        // compared case-insensitively.
                        if (string.Compare(schemaField.Name, field.DataField, true, CultureInfo.InvariantCulture) == 0)
                        {
                            insert = false;
                            // A field of a type the designer rejects leaves insert false and adds
                            // no node, so the check below drops it from the menu.
                            if (!fieldSelectorDesigner.IsFieldTypeAllowed(schemaField))
                            {
                                break;
                            }

                            // When Name and DataField agree, the schema field is used as it is.
                            // Otherwise a wrapper keeps the report's name with the column's type:
                            // Name "Total" over DataField "SUM_AMT" gives "Total" typed like
                            // SUM_AMT.
                            if (string.Compare(field.Name, field.DataField, true, CultureInfo.InvariantCulture) == 0)
                            {
                                setNav.Nodes.Add(dataObjService.CreateDataObjectNavigator(DataObjectNavigator.Category.ReportData, schemaField));
                            }
                            else
                            {
                                setNav.Nodes.Add(dataObjService.CreateDataObjectNavigator(DataObjectNavigator.Category.ReportData, new SchemaFieldImp(field.Name, schemaField.DataType)));
                            }

                            break;
                        }
                    }
                    // A field whose DataField matches no schema column is still listed, typed as
                    // object.
                    if (insert)
                    {
                        setNav.Nodes.Add(dataObjService.CreateDataObjectNavigator(DataObjectNavigator.Category.ReportData, new SchemaFieldImp(field.Name, typeof (object))));
                    }
                }
                else 
                {
                    setNav.Nodes.Add(dataObjService.CreateDataObjectNavigator(DataObjectNavigator.Category.ReportData, new SchemaFieldImp(field.Name, typeof(object))));
                }
                // Fields left without a child node are not given a menu item.
                if (setNav == null || setNav.Nodes.Count <= 0)
                {
                    continue;
                }

                // The Tag wraps the navigator in a DataObject; the click callback casts it back to
                // IDataObject.
                var menuItem = new ToolStripMenuItem
                    {
                        Text = field.Name,
                        Tag = new DataObject(setNav),
                        Image = Ddr.Resources.MakeTransparent(CommonResources.field)
                    };
                menuItem.Click += itemClickCallback;

                parent.Add(menuItem);
            }
        }

        /// <summary>
        /// Minimal ISchemaField used for renamed fields and fields without schema information.
        /// </summary>
        private sealed class SchemaFieldImp : ISchemaField
        {
            private readonly string _name;
            private readonly Type _dataType;

            public SchemaFieldImp(string name, Type dataType)
            {
                _name = name;
                _dataType = dataType;
            }

            public string Name { get { return _name; } }

            public Type DataType { get { return _dataType; } }
        }

        /// <summary>
        /// Lists the cached global expressions. Clicking one prefixes its stored text with "=" and
        /// passes the resulting expression with a null schema field. A tag "X" becomes "=X", and an
        /// item stored without a value becomes just "=". A null designer gives a menu without click
        /// handling.
        /// </summary>
        internal static ContextMenuStrip BuildGlobalSelector(IFieldSelectorDesigner fieldSelectorDesigner)
        {
            var fieldsMenu = BuildContextMenu();
            if (fieldSelectorDesigner != null)
            {
                fieldsMenu.ItemClicked += (sender, e) =>
                    {
                        var itemText = e.ClickedItem.Tag as string;
                        var valueExpression = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("=" + itemText);
                        fieldSelectorDesigner.OnFieldSelectorSetValue(null, valueExpression);
                    };
            }
            return fieldsMenu;
        }

        private static ContextMenuStrip BuildContextMenu()
        {
            var context = new ContextMenuStrip { Renderer = Viewer.Win.Theming.ColorableToolStrip.Instance };
            var resourceNodes = BuildContextMenuResourseNodes();
            foreach (XmlNode node in resourceNodes)
            {
                // Every child node must carry a caption attribute; the optional value child
                // becomes the Tag, or an empty string if it is missing.
                var itemText = node.Attributes["caption"].Value;
                var itemValue = node.SelectSingleNode("value");
                var menuItem = new ToolStripMenuItem { Text = itemText, Tag = itemValue == null ? string.Empty : itemValue.InnerText };
                menuItem.Image = Ddr.Resources.MakeTransparent(CommonResources.field);

                context.Items.Add(menuItem);
            }
            return context;
        }

        /// <summary>
        /// The resource is parsed only on the first call; later calls return the cached node.
        /// </summary>
        private static XmlNode BuildContextMenuResourseNodes()
        {
            if (_contextMenuResourseNodes != null)
                return _contextMenuResourseNodes;
            var xNodes = new XmlDocument();
            using (var reader = new XmlTextReader(new StringReader(CommonResources.ExpressionFields)))
            {
                xNodes.Load(reader);
            }
            // Selects the expressionNode named Globals under the root, then its "nodes" child,
            // whose children become the menu items.
            _contextMenuResourseNodes = xNodes.DocumentElement.SelectSingleNode("expressionNode[@name='Globals']")
                                            .SelectSingleNode("nodes");
            return _contextMenuResourseNodes;
        }
    }
}
