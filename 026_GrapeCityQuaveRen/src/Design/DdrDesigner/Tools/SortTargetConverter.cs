/*
 * Builds the drop-down list of sort target names for a selected text box: data set names, data
 * region names and group or scope names around it. GetStandardValues reads the selection and
 * designer host services and gathers the report's data set names. It then takes one of three
 * paths: the text box is in no data region, it sits in a custom report item that is a data region,
 * or it sits in an ordinary data region. From the starting container the code climbs outward,
 * adding each container's name and the groups inside it that hold the text box. All names go into
 * one shared StringCollection in the order they are visited.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// GetStandardValuesExclusive is not overridden, so the base returns false and the grid also
    /// accepts a typed name that is not in the list.
    /// </summary>
    internal sealed class SortTargetConverter : StringConverter
    {
        /// <summary>
        /// Determines whether the method returns true.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>True</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Always true, so the grid shows a drop-down even when the list turns out empty.
            return true;
        }

        /// <summary>
        /// Provides the values of the list.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>An System.ComponentModel.TypeConverter.StandardValuesCollection that holds a standard set of valid values; otherwise null.
        /// </returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Every early return hands back this collection, so a missing context, a missing
            // service or a selection that is not a text box gives an empty list, not null.
            var values = new System.Collections.Specialized.StringCollection();
            if (context == null || context.Instance == null)
                return new StandardValuesCollection(values);

            var selectionSevice = Utils.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
            if (selectionSevice == null)
                return new StandardValuesCollection(values);

            // Only a TextBox as the primary selection gets targets; any other component gives an
            // empty list.
            var selectedItem = selectionSevice.PrimarySelection as IReportComponent;
            if (!(selectedItem is TextBox))
                return new StandardValuesCollection(values);

            //First count relevant dataset names
            var dataSetService = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            // A report must be reachable from the designer host, because its DataSets are read
            // straight after this call.
            var report = Utils.GetReportFromServiceProvider(dataSetService);

            // Data set names are copied in report order. When there is exactly one, regions with
            // no bound data set name fall back to it through HasSingleDataSet.
            var dataSetNames = new string[report.DataSets.Count];
            for (int i = 0; i < report.DataSets.Count; i++)
            {
                dataSetNames.SetValue(report.DataSets[i].Name, i);
            }

            var dataSetInfo = new AvailableDataSetInfo(dataSetNames);

            var textBox = (TextBox)selectedItem;
            var parentComponent = textBox.Parent;
            var isParentCRIDataRegion = false;
            // A parent custom report item only changes the path when it reports IsDataRegion;
            // otherwise the text box is handled like any other item.
            if (parentComponent is CustomReportItem)
            {
                isParentCRIDataRegion = ((parentComponent as CustomReportItem)!).IsDataRegion;
            }

            // Nearest enclosing DataRegion. When the direct parent is a data-region custom report
            // item, that branch is taken instead of this region.
            var parentDataRegion = Utils.GetParentDataRegion(textBox);

            // Outside any data region, for example a text box placed straight on the body, the
            // only targets are the data set names, such as "Orders" and "Customers" for a report
            // with those two data sets.
            if (parentDataRegion == null && !isParentCRIDataRegion)
            {
                foreach (var dsn in dataSetInfo.DataSetNames)
                {
                    values.Add(dsn);
                }
                return new StandardValuesCollection(values);
            }
     
            if (!isParentCRIDataRegion)
            {
                // Starts at the closest region and climbs outward through the regions that enclose
                // it.
                GetTargetsFromStartingDataRegion(parentDataRegion, dataSetInfo, textBox, values);
                return new StandardValuesCollection(values);
            }

            if (isParentCRIDataRegion)
            {
                // The parent custom report item adds its own targets and continues the climb from
                // there.
                GetTargetsFromCRI(parentComponent as CustomReportItem, dataSetInfo, textBox, values);
                return new StandardValuesCollection(values);
            }

            return new StandardValuesCollection(values);
        }

        /// <summary>
        /// Wraps the report's data set names so the climbing helpers can apply the single-data-set
        /// fallback.
        /// </summary>
        internal struct AvailableDataSetInfo
        {
            private readonly string[] _dataSetNames;

            public AvailableDataSetInfo(string[] dataSetNames)
            {
                _dataSetNames = dataSetNames;
            }

            /// <summary>
            /// True only for exactly one name. With zero or several names, a region with no bound
            /// data set adds no data set target.
            /// </summary>
            public bool HasSingleDataSet => _dataSetNames != null && _dataSetNames.Length == 1;
            public string[] DataSetNames => _dataSetNames;
        }

        /// <summary>
        /// Adds the targets of the starting region, then goes through the regions and data-region
        /// custom report items that enclose it, one after another.
        /// </summary>
        private static void GetTargetsFromStartingDataRegion(
            DataRegion targetDataRegion, AvailableDataSetInfo dataSetInfo, TextBox selectedTextBox, System.Collections.Specialized.StringCollection stringCollection)
        {
            if (targetDataRegion == null)
                return;

            GetTargetsFromParentDataRegion(targetDataRegion, dataSetInfo, selectedTextBox, stringCollection);

            //get the report item cointaining targetDataRegion
            var parentReportItem = targetDataRegion.Parent as ReportItem;
            // When the region's parent is not a ReportItem, only the starting region's own targets
            // are added.
            if (parentReportItem == null)
                return;

            DataRegion? parentDataRegion = null;
            CustomReportItem? parentCRIDataRegion = null;

            // The parent may be a DataRegion nested directly, or an ordinary item such as a
            // container, in which case the nearest enclosing DataRegion is looked up. Only when
            // none exists is a data-region custom report item searched for.
            if (!(parentReportItem is DataRegion))
            {
                parentDataRegion = Utils.GetParentDataRegion(parentReportItem);
                if (parentDataRegion == null)
                {
                    parentCRIDataRegion = GetParentCRIDataRegion(parentReportItem);
                }
            }
            else
            {
                parentDataRegion = parentReportItem as DataRegion;
            }

            // With no enclosing DataRegion, an enclosing data-region custom report item, if there
            // is one, carries the climb on through GetTargetsFromCRI.
            if (parentDataRegion == null)
            {
                stringCollection.Add(targetDataRegion.Name);
                if (parentCRIDataRegion != null)
                {
                    GetTargetsFromCRI(parentCRIDataRegion, dataSetInfo, selectedTextBox, stringCollection);
                }
                return;
            }

            // Each pass adds one enclosing region's targets and moves one region outward. It stops
            // when a region's parent is not a ReportItem or when no further DataRegion encloses
            // it.
            while (parentDataRegion != null)
            {
                GetTargetsFromParentDataRegion(parentDataRegion, dataSetInfo, selectedTextBox, stringCollection);

                var parent = parentDataRegion.Parent as ReportItem;

                if (parent == null)
                    return;

                if (parent is not DataRegion)
                {
                    parentDataRegion = Utils.GetParentDataRegion(parent);
                }
                else
                {
                    parentDataRegion = parent as DataRegion;
                }
            }
        }
        /// <summary>
        /// Starts at the item's parent, not the item itself, and climbs ReportItem parents until it
        /// reaches a CustomReportItem with IsDataRegion set. It returns null once the chain leaves
        /// ReportItems.
        /// </summary>
        private static CustomReportItem? GetParentCRIDataRegion(ReportItem currentCRI)
        {
            ReportItem? item = currentCRI;
            do
            {
                item = item.Parent as ReportItem;
            }
            while (item != null && (!(item is CustomReportItem) || !((CustomReportItem)item).IsDataRegion));
            return item as CustomReportItem;
        }

        /// <summary>
        /// Adds the targets of one region in a fixed order: its data set when it sits in the body,
        /// then its name, then the groups that fit its type.
        /// </summary>
        internal static void GetTargetsFromParentDataRegion(DataRegion parentDataRegion, AvailableDataSetInfo dataSetInfo, TextBox selectedTextBox, System.Collections.Specialized.StringCollection stringCollection)
        {
            if (parentDataRegion == null)
                return;

            // Only regions placed directly in the body add a data set. A nested region gets its
            // data set from the pass for the outer region that sits in the body.
            if (parentDataRegion.Parent is Body)
            {
                var dataSetName = Utils.GetBoundDataSetName(parentDataRegion as IReportComponentContainer);
                // For example, an unbound region in a report whose only data set is "Sales" adds
                // "Sales"; with two data sets it adds nothing here.
                if (string.IsNullOrEmpty(dataSetName) && dataSetInfo.HasSingleDataSet)
                    dataSetName = dataSetInfo.DataSetNames[0];

                if (!string.IsNullOrEmpty(dataSetName))
                    stringCollection.Add(dataSetName);
            }

            stringCollection.Add(parentDataRegion.Name);

            // A List adds its single grouping name when that name is not empty. Other DataRegion
            // types beyond these four add only their region name.
            if (parentDataRegion is List)
            {
                var groupName = (parentDataRegion as List)!.Grouping.Name;
                if (groupName.Length > 0)
                    stringCollection.Add(groupName);
            }
            else if (parentDataRegion is Matrix)
            {
                GetTargetsFromMatrix(parentDataRegion as Matrix, selectedTextBox, stringCollection);
            }
            else if (parentDataRegion is Table)
            {
                GetTargetsFromTable(parentDataRegion as Table, selectedTextBox, stringCollection);
            }
            else if (parentDataRegion is Tablix)
            {
                GetTargetsFromTablix(parentDataRegion as Tablix, selectedTextBox, stringCollection);
            }
        }


        /// <summary>
        /// Adds all scope names in tablix hierarchy that contains selectedTextBox into stringCollection
        /// </summary>
        private static void GetTargetsFromTablix(Tablix? tablix, TextBox selectedTextBox, System.Collections.Specialized.StringCollection stringCollection)
        {
            // Lists scopes from both the row and the column hierarchy, so row and column groups
            // that hold the text box are both offered.
            var scopes = new List<IScopeDefinition>();

            tablix.TablixRowHierarchy.TablixMembers.ForEach(tm => CollectScopes(tm, selectedTextBox, scopes));
            tablix.TablixColumnHierarchy.TablixMembers.ForEach(tm => CollectScopes(tm, selectedTextBox, scopes));

            // Only TablixMember scopes with a name are kept. The names go innermost first, because
            // CollectScopes adds the matching scope before its ancestors, unlike the top-down
            // order used for Table and Matrix.
            var tablixMemberScopesWithNonEmptyScopeName = scopes
                .Where(s => s is TablixMember)
                .Where(s => !string.IsNullOrEmpty(s.ScopeName));

            foreach (var tablixMemberScope in tablixMemberScopesWithNonEmptyScopeName)
            {
                stringCollection.Add(tablixMemberScope.ScopeName);
            }
        }

        /// <summary>
        /// Traverses the scope definition hierarchy, adding all scopes that contain textBox to scopes list
        /// </summary>
        private static void CollectScopes(IScopeDefinition scope, TextBox textBox, List<IScopeDefinition> scopes)
        {
            // Compares by reference. When a scope holds the text box, that scope and every
            // ancestor reached through ParentScope are added, and its children are not searched.
            if (scope.ReportItemsInScope.Cast<object>().Any(item => item == textBox))
            {
                scopes.Add(scope);
                while (scope.ParentScope != null)
                {
                    scope = scope.ParentScope;
                    scopes.Add(scope);
                }
                return;
            }
            // Depth-first search; sibling scopes are still searched after a child matches, because
            // the recursion returns nothing.
            foreach (var child in scope.ChildScopes.Cast<IScopeDefinition>())
            {
                CollectScopes(child, textBox, scopes);
            }
        }

        /// <summary>
        /// Adds names of all groupings in hierarchy containing selectedTextBox from top down to stringCollection
        /// </summary>
        private static void GetTargetsFromTable(Table? targetTable, TextBox selectedTextBox, System.Collections.Specialized.StringCollection stringCollection)
        {
            if (targetTable == null)
                return;

            //need to find closest Table/TableGroup/Details parent on or before current
            IReportComponent? testParent = selectedTextBox;
            // Climbs from the text box itself to the first Table, TableGroup or Details. A text
            // box in a table header or footer reaches the Table.
            while (testParent != null && (!(testParent is Table) && !(testParent is TableGroup) && !(testParent is Details)))
                testParent = testParent.Parent;

            if (testParent == null)
                return;

            var groupName = string.Empty;

            // In a group or in details, group names are added outer to inner, stopping after the
            // group that holds the text box. In details no group matches, so every group name is
            // added.
            if (testParent is TableGroup || testParent is Details)
            {
                foreach (var tableGroup in targetTable.TableGroups)
                {
                    groupName = tableGroup.Grouping.Name;
                    if (groupName.Length > 0)
                        stringCollection.Add(groupName);
                    if (tableGroup == testParent)
                        break;
                }
            }

            //Handle details grouping
            if (targetTable.Details != null)
            {
                // The details grouping is added for a text box in details or directly in the
                // table, not for one in a group. Example with groups G1 and G2 and details
                // grouping D: a G2 header gives G1, G2; details gives G1, G2, D; the table header
                // gives D.
                if (testParent is Table || testParent is Details)
                {
                    groupName = targetTable.Details.Grouping.Name;
                    if (groupName.Length > 0)
                        stringCollection.Add(groupName);
                }
            }
        }

        /// <summary>
        /// Adds names of all groupings in hierarchy containing selectedTextBox from top down to stringCollection
        /// </summary>
        private static void GetTargetsFromMatrix(Matrix? targetMatrix, TextBox selectedTextBox, System.Collections.Specialized.StringCollection stringCollection)
        {
            if (targetMatrix == null)
                return;

            //need to find closest DynamicRow/DynamicColumn/StaticRow/StaticColumn parent on or before current
            IReportComponent? testParent = selectedTextBox;
            // Climbs to the first Matrix, DynamicColumnsRows or StaticRowColumn. Reaching the
            // Matrix first adds no group names.
            while (testParent != null
                && (!(testParent is Matrix)
                && !(testParent is DynamicColumnsRows)
                && !(testParent is StaticRowColumn)))
                testParent = testParent.Parent;

            if (testParent == null)
                return;

            if (testParent is DynamicColumnsRows)
            {
                GetDynamicColumnsRowsTargets(testParent as DynamicColumnsRows, targetMatrix, stringCollection);
            }
            else if (testParent is StaticRowColumn)
            {
                GetStaticRowColumnTargets(testParent as StaticRowColumn, targetMatrix, stringCollection);
            }
        }

        /// <summary>
        /// The cell's own grouping marks where to stop, and the parent type decides whether the
        /// column or the row groupings are walked.
        /// </summary>
        private static void GetDynamicColumnsRowsTargets(DynamicColumnsRows? dynamicColumnsRows, Matrix targetMatrix, System.Collections.Specialized.StringCollection stringCollection)
        {
            if (dynamicColumnsRows == null)
                return;

            var grouping = dynamicColumnsRows.Grouping;

            if (dynamicColumnsRows.Parent is ColumnGrouping)
            {
                GetTargetsFromColumnGroupings(targetMatrix.ColumnGroupings, grouping, stringCollection);
            }
            else if (dynamicColumnsRows.Parent is RowGrouping)
            {
                GetTargetsFromRowGroupings(targetMatrix.RowGroupings, grouping, stringCollection);
            }
        }

        private static void GetStaticRowColumnTargets(StaticRowColumn? staticRowColumn, Matrix targetMatrix, System.Collections.Specialized.StringCollection stringCollection)
        {
            if (staticRowColumn == null)
                return;

            // A static cell uses the dynamic grouping of the same grouping level, so it gets the
            // same targets as that level's dynamic cells.
            if (staticRowColumn.Parent is ColumnGrouping)
            {
                var grouping = (staticRowColumn.Parent as ColumnGrouping)!.DynamicColumns.Grouping;
                GetTargetsFromColumnGroupings(targetMatrix.ColumnGroupings, grouping, stringCollection);

            }
            else if (staticRowColumn.Parent is RowGrouping)
            {
                var grouping = (staticRowColumn.Parent as RowGrouping)!.DynamicRows.Grouping;
                GetTargetsFromRowGroupings(targetMatrix.RowGroupings, grouping, stringCollection);
            }
        }

        /// <summary>
        /// Adds names outer to inner up to and including the target grouping, compared by
        /// reference. Example with Year, Quarter and Month: a Quarter cell gives Year, Quarter.
        /// When no grouping matches, every name is added.
        /// </summary>
        private static void GetTargetsFromColumnGroupings(ColumnGroupingCollection columnGroupings, Grouping targetGrouping, System.Collections.Specialized.StringCollection stringCollection)
        {
            foreach (var colGrouping in columnGroupings)
            {
                var groupName = colGrouping.DynamicColumns.Grouping.Name;
                if (groupName.Length > 0)
                    stringCollection.Add(groupName);
                if (targetGrouping == colGrouping.DynamicColumns.Grouping)
                    break;
            }
        }

        /// <summary>
        /// Same walk as the column version, over the row groupings.
        /// </summary>
        private static void GetTargetsFromRowGroupings(RowGroupingCollection rowGroupings, Grouping targetGrouping, System.Collections.Specialized.StringCollection stringCollection)
        {
            foreach (var rowGrouping in rowGroupings)
            {
                var groupName = rowGrouping.DynamicRows.Grouping.Name;
                if (groupName.Length > 0)
                    stringCollection.Add(groupName);
                if (targetGrouping == rowGrouping.DynamicRows.Grouping)
                    break;

            }
        }

        internal static void GetTargetsFromCRI(CustomReportItem? targetCRI, AvailableDataSetInfo dataSetInfo, TextBox selectedTextBox, System.Collections.Specialized.StringCollection stringCollection)
        {
            if (targetCRI == null)
                return;

            // A custom report item with no custom data, or with no column and no row groupings,
            // adds nothing, not even its name, and the climb stops there.
            if (targetCRI.CustomData == null ||
            ((targetCRI.CustomData.DataColumnGroupings == null || targetCRI.CustomData.DataColumnGroupings.Count == 0) &&
            (targetCRI.CustomData.DataRowGroupings == null || targetCRI.CustomData.DataRowGroupings.Count == 0)))
                return;

            // Same body-level data set rule as for data regions, using CustomData.DataSetName.
            if (targetCRI.Parent is Body)
            {
                var dataSetName = targetCRI.CustomData.DataSetName;
                if (string.IsNullOrEmpty(dataSetName) && dataSetInfo.HasSingleDataSet)
                    dataSetName = dataSetInfo.DataSetNames[0];

                if (!string.IsNullOrEmpty(dataSetName))
                    stringCollection.Add(dataSetName);
            }

            stringCollection.Add(targetCRI.Name);


            // Works out which container continues the climb. An enclosing DataRegion, either the
            // direct parent or one found through Utils.GetParentDataRegion, comes first.
            // Otherwise, unless the direct parent is a custom report item, GetParentCRIDataRegion
            // looks for a data-region ancestor.
            ReportItem? parentReportItem = targetCRI.Parent as ReportItem;

            DataRegion? parentDataRegion = null;
            CustomReportItem? parentCRIDataRegion = null;

            bool handled = false;
            bool isParentCRIDataRegion = false;
            if (parentReportItem != null)
            {
                parentDataRegion = parentReportItem as DataRegion;
                if (parentDataRegion == null)
                {
                    parentDataRegion = Utils.GetParentDataRegion(parentReportItem);
                }
                if (parentDataRegion != null)
                {
                    handled = true;
                }
                else if (parentReportItem is CustomReportItem)
                {
                    isParentCRIDataRegion = true;
                }
                else
                {
                    var tmpParentCRIDataRegion = parentReportItem;
                    parentCRIDataRegion = GetParentCRIDataRegion(tmpParentCRIDataRegion) as CustomReportItem;
                    if (parentCRIDataRegion != null)
                    {
                        isParentCRIDataRegion = true;
                    }
                }
            }

            if (handled)
            {
                // Only the one enclosing region's targets are added here, after this item's name.
                GetTargetsFromParentDataRegion(parentDataRegion, dataSetInfo, selectedTextBox, stringCollection);
            }
            else if (isParentCRIDataRegion)
            {
                GetTargetsFromCRI(parentCRIDataRegion, dataSetInfo, selectedTextBox, stringCollection);
            }
            //Key bit - only if selectedTextBox isn't contained within CRI do
            //we traverse dataColumnGroups and dataRowGroups
            var isItemInCRIReportItems = false;
            // Reference check against the direct ReportItems only; items nested inside them are
            // not matched here.
            foreach (var ri in targetCRI.ReportItems)
            {
                if ((ReportItem)ri == selectedTextBox)
                {
                    isItemInCRIReportItems = true;
                    break;
                }
            }

            // For a text box not among those items, column groupings are searched first, and row
            // groupings only when the column search does not find it.
            if (!isItemInCRIReportItems)
            {
                //Check for data groupings and traverse down
                if (GetTargetsForCRIDataGroupingCollection(selectedTextBox, targetCRI.CustomData.DataColumnGroupings, stringCollection))
                    return;
                GetTargetsForCRIDataGroupingCollection(selectedTextBox, targetCRI.CustomData.DataRowGroupings, stringCollection);

            }
        }

        /// <summary>
        /// Depth-first search. Each grouping's name is added before its items are checked. It
        /// returns true at the first grouping whose items, or nested containers, hold the text box,
        /// which stops the outer search. Names of groupings visited on branches that did not match
        /// stay in the collection.
        /// </summary>
        private static bool GetTargetsForCRIDataGroupingCollection(TextBox? selectedTextBox, DataGroupingCollection dataGroupings, System.Collections.Specialized.StringCollection stringCollection)
        {
            foreach (var grouping in dataGroupings)
            {
                if (grouping.Grouping.Name.Length > 0)
                    stringCollection.Add(grouping.Grouping.Name);

                foreach (var reportItem in grouping.ReportItems)
                {
                    if (reportItem == selectedTextBox)
                        return true;
                    if (reportItem is IReportComponentContainer)
                    {
                        if (ReportComponentContainerContainsTextbox(selectedTextBox, reportItem as IReportComponentContainer))
                            return true;
                    }
                }

                // Nested groupings are searched after the grouping's own items.
                if (GetTargetsForCRIDataGroupingCollection(selectedTextBox, grouping.DataGroupings, stringCollection))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Recursive search through Components, going into containers before the identity check. A
        /// null text box or container gives false.
        /// </summary>
        private static bool ReportComponentContainerContainsTextbox(TextBox? selectedTextBox, IReportComponentContainer? container)
        {
            if (selectedTextBox == null)
                return false;

            if (container == null)
                return false;

            foreach (var cp in container.Components)
            {
                if (cp is IReportComponentContainer)
                {
                    if (ReportComponentContainerContainsTextbox(selectedTextBox, cp as IReportComponentContainer))
                        return true;
                }
                if (cp is TextBox && cp == selectedTextBox)
                    return true;
            }
            return false;
        }
    }
}
