/*
 * Builds the drop-down list of scope names offered for a text box's sort expression in the
 * designer's property grid. GetStandardValues reads the primary selection from the
 * ISelectionService and works only when that selection is a TextBox inside a data region. It then
 * branches on the type of the text box's immediate parent and hands a shared StringCollection to a
 * helper. The helper walks up or down the report model, adding data region and grouping names to
 * that collection. Table and matrix helpers list the grouping that encloses the text box and the
 * groupings after it, tablix scopes come from the member hierarchy, and custom report item
 * groupings are walked recursively. Each path returns a StandardValuesCollection built from the
 * same collection, which is empty when no branch applies.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Defines a type converter that lists the scopes available to a sort expression of the selected text box.
    /// </summary>
    internal sealed class SortExpressionScopeConverter : StringConverter
    {
        /// <summary>
        /// True to indicate that GetStandardValues is supported. Otherwise, false.
        /// </summary>
        /// <param name="context">Format context</param>
        /// <returns>
        /// <b>True</b> to indicate that GetStandardValues is supported;
        /// otherwise, <b>false</b>.
        /// </returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the property grid show a drop-down. StringConverter does not
            // override GetStandardValuesExclusive, so it stays false and the user can still type a
            // scope name that is not in the list.
            return true;
        }

        /// <summary>
        /// Returns a collection of standard value objects for this data type within the given context.
        /// </summary>
        /// <param name="context">Additional formatting information.</param>
        /// <returns>
        /// A collection of the standard values for this data type.
        /// </returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Every return wraps this one collection, so any early exit gives the grid an empty
            // but valid list instead of null.
            StringCollection stringCollection = new StringCollection();
            if (context == null || context.Instance == null)
            {
                return new StandardValuesCollection(stringCollection);
            }

            // Scopes depend on the component selected on the design surface, so they are taken
            // from the selection service rather than from context.Instance.
            var selectionService = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
            if (selectionService == null)
            {
                return new StandardValuesCollection(stringCollection);
            }

            var primarySelection = selectionService.PrimarySelection;
            // A primary selection that is not a TextBox fails the check below and falls through to
            // the empty list at the end.
            IReportComponent reportComponent = primarySelection as IReportComponent;
            if (reportComponent is TextBox)
            {
                TextBox textBox = (TextBox)reportComponent;
                IReportComponent parent = reportComponent.Parent;
                // The flag is true only when the parent is a custom report item marked as a data
                // region. Such an item lets the text box through the next check even though
                // GetParentDataRegion finds no region.
                bool flag = false;
                if (parent is CustomReportItem)
                {
                    flag = (parent as CustomReportItem).IsDataRegion;
                }

                // A text box that is neither inside a data region nor inside a data-region custom
                // report item has no group scope to sort in, so the list stays empty.
                if (DesignerHelpers.GetParentDataRegion(textBox) == null && flag == false)
                {
                    return new StandardValuesCollection(stringCollection);
                }

                if (parent is TableCell)
                {
                    GetScopesFromTableCell(parent as TableCell, stringCollection);
                    return new StandardValuesCollection(stringCollection);
                }

                if (parent is DynamicColumnsRows)
                {
                    GetScopesFromDynamicColumnsRows(parent as DynamicColumnsRows, stringCollection);
                    return new StandardValuesCollection(stringCollection);
                }

                if (parent is StaticRowColumn)
                {
                    GetScopesFromStaticRowColumn(parent as StaticRowColumn, stringCollection);
                    return new StandardValuesCollection(stringCollection);
                }

                if (parent is DataRegion)
                {
                    // The text box sits directly in a data region, so the names of that region,
                    // the regions nested in it and their groups are all offered.
                    GetChildComponents(parent as IReportComponentContainer, stringCollection, textBox);
                    return new StandardValuesCollection(stringCollection);
                }

                if (parent is Details)
                {
                    Details details = parent as Details;
                    // Only a non-empty details grouping name is offered. This branch checks for
                    // null before reading Length.
                    if (details.Grouping.Name != null && details.Grouping.Name.Length > 0)
                    {
                        stringCollection.Add(details.Grouping.Name);
                    }

                    return new StandardValuesCollection(stringCollection);
                }

                if (parent is CustomReportItem)
                {
                    GetScopesFromCustomReportItem(textBox, parent as CustomReportItem, stringCollection);
                    return new StandardValuesCollection(stringCollection);
                }

                if (parent is Corner)
                {
                    // A matrix corner belongs to no row or column group, so only the enclosing
                    // matrix name is offered.
                    Matrix matrix = parent.Parent as Matrix;
                    stringCollection.Add(matrix.Name);
                    return new StandardValuesCollection(stringCollection);
                }
            }

            // Reached for any selection that is not a text box, and for any parent type not
            // handled above.
            return new StandardValuesCollection(stringCollection);
        }

        /// <summary>
        /// Gathers scope names from a container and from containers nested inside it. Each call
        /// handles the container itself, each child container, and each grandchild, then recurses
        /// from every grandchild. Example: for a List holding a Rectangle that holds a Table, the
        /// list is handled at the first GetDataRegionScopes call, the rectangle in the child loop,
        /// and the table in the grandchild loop.
        /// </summary>
        private static void GetChildComponents(IReportComponentContainer reportContainer, StringCollection stringCollection, TextBox textBox)
        {
            if (reportContainer == null)
            {
                return;
            }

            GetDataRegionScopes(reportContainer, stringCollection, textBox);
            foreach (var item in reportContainer.Components)
            {
                var container = item as IReportComponentContainer;
                if (container != null)
                {
                    GetDataRegionScopes(container, stringCollection, textBox);
                    foreach (var reportComponent in container.Components)
                    {
                        // Components that are not containers become null after the cast, and both
                        // callees return at once on null.
                        GetDataRegionScopes(reportComponent as IReportComponentContainer, stringCollection, textBox);
                        GetChildComponents(reportComponent as IReportComponentContainer, stringCollection, textBox);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the names one container contributes. A data region adds its own name, except a
        /// Tablix, then its group names according to its kind: List, Table, Matrix, Tablix, or a
        /// custom report item that is a data region. A container of any other kind adds nothing.
        /// </summary>
        private static void GetDataRegionScopes(IReportComponentContainer reportContainer, StringCollection stringCollection, TextBox textBox)
        {
            if (reportContainer == null)
            {
                return;
            }

            DataRegion dataRegion = reportContainer as DataRegion;
            // A Tablix adds only the names of its members that hold scopes, not its own name.
            if (dataRegion != null && !(dataRegion is Tablix))
            {
                stringCollection.Add(dataRegion.Name);
            }

            if (dataRegion is List)
            {
                List list = dataRegion as List;
                if (list.Grouping.Name != null && list.Grouping.Name.Length > 0)
                {
                    stringCollection.Add(list.Grouping.Name);
                }

                return;
            }

            if (dataRegion is Table)
            {
                foreach (TableGroup item in (dataRegion as Table).TableGroups)
                {
                    var name = item.Grouping.Name;
                    // Empty group names are skipped, so unnamed table groups never appear in the
                    // list.
                    if (name.Length > 0)
                    {
                        stringCollection.Add(name);
                    }
                }

                return;
            }

            if (dataRegion is Matrix)
            {
                Matrix matrix = dataRegion as Matrix;
                // Matrix column group names are added before row group names, each in collection
                // order.
                foreach (ColumnGrouping item in matrix.ColumnGroupings)
                {
                    var name = item.DynamicColumns.Grouping.Name;
                    if (name.Length > 0)
                    {
                        stringCollection.Add(name);
                    }
                }

                foreach (RowGrouping item in matrix.RowGroupings)
                {
                    var name = item.DynamicRows.Grouping.Name;
                    if (name.Length > 0)
                    {
                        stringCollection.Add(name);
                    }
                }

                return;
            }

            var tablix = dataRegion as Tablix;
            if (tablix != null)
            {
                Tablix tablixComponent = tablix;
                List<IScopeDefinition> scopes = new List<IScopeDefinition>();
                // Row hierarchy members are searched before column hierarchy members.
                // CollectScopes adds each member whose scope holds the text box, together with
                // every member below it.
                EnumerableExtensions2.ForEach<TablixMember>(tablixComponent.TablixRowHierarchy.TablixMembers, tm => CollectScopes(tm, textBox, scopes));
                EnumerableExtensions2.ForEach<TablixMember>(tablixComponent.TablixColumnHierarchy.TablixMembers, tm => CollectScopes(tm, textBox, scopes));
                // Only TablixMember scopes with a non-empty ScopeName are kept. Example: rows
                // Region > Country, with the text box in Region's scope, adds Region and then
                // Country. A column member that does not hold the text box adds nothing.
                foreach (var item in scopes.Where(s => s is TablixMember).Where(s => !string.IsNullOrEmpty(s.ScopeName)))
                {
                    stringCollection.Add(item.ScopeName);
                }
            }

            // This check runs whatever the data region branches above found. It applies to any
            // container that is a CustomReportItem.
            if (reportContainer is CustomReportItem)
            {
                CustomReportItem customReportItem = reportContainer as CustomReportItem;
                // A custom report item that is not a data region has no groupings to offer.
                if (!customReportItem.IsDataRegion)
                {
                    return;
                }

                // The item's name comes first, then each column grouping followed by its nested
                // groupings depth-first, then the row groupings in the same way.
                stringCollection.Add(customReportItem.Name);
                foreach (DataGrouping item in customReportItem.CustomData.DataColumnGroupings)
                {
                    string name = item.Grouping.Name;
                    if (name.Length > 0)
                    {
                        stringCollection.Add(name);
                    }
                    foreach (DataGrouping childItem in item.DataGroupings)
                    {
                        GetScopesFromChildDataGroupings(childItem, stringCollection);
                    }
                }

                foreach (DataGrouping item in customReportItem.CustomData.DataRowGroupings)
                {
                    string name = item.Grouping.Name;
                    if (name.Length > 0)
                    {
                        stringCollection.Add(name);
                    }
                    foreach (DataGrouping childItem in item.DataGroupings)
                    {
                        GetScopesFromChildDataGroupings(childItem, stringCollection);
                    }
                }
            }
        }
        /// <summary>
        /// Searches depth-first for scopes that directly hold the text box. It uses reference
        /// equality, because the lambda compares two values typed as object. When a scope matches,
        /// that scope and its whole subtree are added and its children are not searched again.
        /// Sibling scopes are still visited by the caller's loop.
        /// </summary>
        private static void CollectScopes(IScopeDefinition scope, TextBox textBox, List<IScopeDefinition> scopes)
        {
            if (scope.ReportItemsInScope.Cast<object>().Any(item => item == textBox))
            {
                scopes.Add(scope);
                CollectScopes(scope, scopes);
                return;
            }

            foreach (var child in scope.ChildScopes.Cast<IScopeDefinition>())
            {
                CollectScopes(child, textBox, scopes);
            }
        }

        /// <summary>
        /// Adds every descendant of a scope. All children of a node are added before any of their
        /// own children. Example: A with children B and C, where B has child D, adds B, C, then D.
        /// </summary>
        private static void CollectScopes(IScopeDefinition scope, List<IScopeDefinition> scopes)
        {
            var children = scope.ChildScopes.Cast<IScopeDefinition>().ToArray();
            scopes.AddRange(children);
            foreach (var child in children)
            {
                CollectScopes(child, scopes);
            }
        }

        /// <summary>
        /// Handles a text box in a table cell. It walks up from the cell to the nearest Table,
        /// TableGroup or Details, then lists the group scopes visible from there.
        /// </summary>
        private static void GetScopesFromTableCell(TableCell tableCell, StringCollection stringCollection)
        {
            if (tableCell == null)
            {
                return;
            }

            IReportComponent parent = tableCell;
            while (parent != null && !(parent is Table) && !(parent is TableGroup) && !(parent is Details))
            {
                parent = parent.Parent;
            }

            if (parent == null)
            {
                return;
            }

            // In a group header or footer, the list holds that group and every group after it in
            // TableGroups. Example: groups [Country, City, Street] with the cell in City gives
            // City, Street. When the group is not found, num stays 0 and all groups are listed.
            if (parent is TableGroup)
            {
                TableGroup tableGroup = parent as TableGroup;
                Table table = tableGroup.Parent as Table;
                int num = 0;
                for (int i = 0; i < table.TableGroups.Count; i++)
                {
                    if (tableGroup == table.TableGroups[i])
                    {
                        num = i;
                        break;
                    }
                }

                for (int j = num; j < table.TableGroups.Count; j++)
                {
                    stringCollection.Add(table.TableGroups[j].Grouping.Name);
                }

                return;
            }

            // A cell in the table's own header or footer offers every table group.
            if (parent is Table)
            {
                foreach (TableGroup item in (parent as Table).TableGroups)
                {
                    stringCollection.Add(item.Grouping.Name);
                }

                return;
            }

            if (!(parent is Details))
            {
                return;
            }

            Details details = parent as Details;
            // The details row offers only its own grouping, and only when that grouping has a
            // name.
            if (details.Grouping.Name.Length > 0)
            {
                stringCollection.Add(details.Grouping.Name);
            }
        }
        /// <summary>
        /// Handles a text box in a matrix dynamic row or column header. It walks up to the
        /// enclosing Matrix and finds this header's grouping by reference among the matrix's column
        /// or row groupings. It then lists that grouping and every grouping after it, skipping
        /// empty names. Example: row groupings [Year, Quarter, Month] with the header of Quarter
        /// gives Quarter, Month.
        /// </summary>
        private static void GetScopesFromDynamicColumnsRows(DynamicColumnsRows dynamicColumnsRows, StringCollection stringCollection)
        {
            if (dynamicColumnsRows == null)
            {
                return;
            }

            IReportComponent parent = dynamicColumnsRows;
            while (parent != null && !(parent is Matrix))
            {
                parent = parent.Parent;
            }

            if (parent == null)
            {
                return;
            }

            Matrix matrix = parent as Matrix;
            Grouping grouping = dynamicColumnsRows.Grouping;
            int num;
            int i;
            string name;
            // The parent type tells column headers from row headers. Any other parent adds
            // nothing.
            if (dynamicColumnsRows.Parent is ColumnGrouping)
            {
                num = 0;
                for (i = 0; i < matrix.ColumnGroupings.Count; i++)
                {
                    if (matrix.ColumnGroupings[i].DynamicColumns.Grouping == grouping)
                    {
                        num = i;
                        break;
                    }
                }

                for (i = num; i < matrix.ColumnGroupings.Count; i++)
                {
                    name = matrix.ColumnGroupings[i].DynamicColumns.Grouping.Name;
                    if (name.Length > 0)
                    {
                        stringCollection.Add(name);
                    }
                }

                return;
            }

            if (!(dynamicColumnsRows.Parent is RowGrouping))
            {
                return;
            }

            int num2 = 0;
            for (i = 0; i < matrix.RowGroupings.Count; i++)
            {
                if (matrix.RowGroupings[i].DynamicRows.Grouping == grouping)
                {
                    num2 = i;
                    break;
                }
            }

            for (i = num2; i < matrix.RowGroupings.Count; i++)
            {
                name = matrix.RowGroupings[i].DynamicRows.Grouping.Name;
                if (name.Length > 0)
                {
                    stringCollection.Add(name);
                }
            }
        }

        /// <summary>
        /// Handles a text box in a matrix static row or column. The static cell belongs to the
        /// dynamic grouping of the same ColumnGrouping or RowGrouping. The list starts one index
        /// after that grouping, so the grouping itself is left out. Example: row groupings [Year,
        /// Quarter, Month] with a static row under Year gives Quarter, Month.
        /// </summary>
        private static void GetScopesFromStaticRowColumn(StaticRowColumn staticRowColumn, StringCollection stringCollection)
        {
            if (staticRowColumn == null)
            {
                return;
            }

            IReportComponent parent = staticRowColumn;
            while (parent != null && !(parent is Matrix))
            {
                parent = parent.Parent;
            }

            if (parent == null)
            {
                return;
            }

            Matrix matrix = parent as Matrix;
            if (staticRowColumn.Parent is ColumnGrouping)
            {
                Grouping grouping = (staticRowColumn.Parent as ColumnGrouping).DynamicColumns.Grouping;
                int num = 0;
                for (int i = 0; i < matrix.ColumnGroupings.Count; i++)
                {
                    if (matrix.ColumnGroupings[i].DynamicColumns.Grouping == grouping)
                    {
                        num = i;
                        break;
                    }
                }

                // If the grouping was not found, num stays 0 and the loop starts at index 1, so
                // the first grouping is skipped.
                for (int i = num + 1; i < matrix.ColumnGroupings.Count; i++)
                {
                    string name = matrix.ColumnGroupings[i].DynamicColumns.Grouping.Name;
                    if (name.Length > 0)
                    {
                        stringCollection.Add(name);
                    }
                }

                return;
            }

            if (!(staticRowColumn.Parent is RowGrouping))
            {
                return;
            }

            Grouping grouping2 = (staticRowColumn.Parent as RowGrouping).DynamicRows.Grouping;
            int num2 = 0;
            for (int j = 0; j < matrix.RowGroupings.Count; j++)
            {
                if (matrix.RowGroupings[j].DynamicRows.Grouping == grouping2)
                {
                    num2 = j;
                    break;
                }
            }

            for (int j = num2 + 1; j < matrix.RowGroupings.Count; j++)
            {
                string name2 = matrix.RowGroupings[j].DynamicRows.Grouping.Name;
                if (name2.Length > 0)
                {
                    stringCollection.Add(name2);
                }
            }
        }

        /// <summary>
        /// Handles a text box placed in a custom report item. Nothing is added unless the item has
        /// at least one column or row grouping.
        /// </summary>
        private static void GetScopesFromCustomReportItem(TextBox selectedTextBox, CustomReportItem cri, StringCollection stringCollection)
        {
            if (cri == null)
            {
                return;
            }

            if (cri.CustomData != null)
            {
                if ((cri.CustomData.DataColumnGroupings != null && cri.CustomData.DataColumnGroupings.Count > 0)
                    || (cri.CustomData.DataRowGroupings != null && cri.CustomData.DataRowGroupings.Count > 0))
                {
                    bool selectedTextboxFound = false;
                    // Each item is cast to ReportItem and compared by reference, to find out
                    // whether the text box sits directly in the item rather than inside one of its
                    // groupings.
                    foreach (var item in cri.ReportItems)
                    {
                        if ((ReportItem)item == selectedTextBox)
                        {
                            selectedTextboxFound = true;
                            break;
                        }
                    }

                    // A text box placed directly in the item offers every row grouping with its
                    // nested groupings depth-first. Column groupings are not offered in this case.
                    if (selectedTextboxFound)
                    {
                        for (int i = 0; i < cri.CustomData.DataRowGroupings.Count; i++)
                        {
                            DataGrouping dataGrouping = cri.CustomData.DataRowGroupings[i];
                            string name = dataGrouping.Grouping.Name;
                            if (name.Length > 0)
                            {
                                stringCollection.Add(name);
                            }

                            foreach (DataGrouping item in dataGrouping.DataGroupings)
                            {
                                GetScopesFromChildDataGroupings(item, stringCollection);
                            }
                        }

                        return;
                    }
                    else
                    {
                        // Column groupings are searched first. Row groupings are searched only
                        // when the column search added no names.
                        if (GetScopesForCRIDataGroupingCollection(selectedTextBox, cri.CustomData.DataColumnGroupings, stringCollection) == false)
                        {
                            GetScopesForCRIDataGroupingCollection(selectedTextBox, cri.CustomData.DataRowGroupings, stringCollection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first top-level grouping whose subtree holds the text box, then adds the
        /// scopes visible from there. It returns true only if the collection grew. A match whose
        /// groupings all have empty names therefore still returns false.
        /// </summary>
        private static bool GetScopesForCRIDataGroupingCollection(TextBox selectedTextBox, DataGroupingCollection dataGroupings, StringCollection stringCollection)
        {
            int inserts = stringCollection.Count;
            bool found = false;
            bool matchedNestedsToo = false;
            DataGrouping matchedDataGrouping = null;
            DataGrouping matchedNestedDataGrouping = null;
            foreach (DataGrouping item in dataGroupings)
            {
                if (DataGroupingContainsTextbox(selectedTextBox, item, out matchedNestedDataGrouping))
                {
                    // matchedNestedDataGrouping is the grouping whose own ReportItems hold the
                    // text box. It differs from item when that grouping is nested below the
                    // top-level one.
                    matchedNestedsToo = matchedNestedDataGrouping != null && (matchedNestedDataGrouping != item);
                    found = true;
                    matchedDataGrouping = item;
                    break;
                }
            }

            int m;
            if (found)
            {
                int num = 0;
                for (m = 0; m < dataGroupings.Count; m++)
                {
                    if (dataGroupings[m] == matchedDataGrouping)
                    {
                        num = m;
                        break;
                    }
                }

                // For a nested match, the nested grouping's subtree is added first, and the
                // top-level grouping is then skipped. Example: column groupings [A with child A1,
                // B] and the text box in A1 gives A1, then B. A text box directly in A gives A,
                // A1, B.
                if (matchedNestedsToo)
                {
                    num++;
                    GetScopesFromChildDataGroupings(matchedNestedDataGrouping, stringCollection);
                }

                for (m = num; m < dataGroupings.Count; m++)
                {
                    DataGrouping dataGrouping = dataGroupings[m];
                    string name = dataGrouping.Grouping.Name;
                    if (name.Length > 0)
                    {
                        stringCollection.Add(name);
                    }

                    foreach (DataGrouping item in dataGrouping.DataGroupings)
                    {
                        GetScopesFromChildDataGroupings(item, stringCollection);
                    }
                }
            }

            return inserts < stringCollection.Count;
        }
        /// <summary>
        /// Looks for the text box in this grouping's report items, searching nested containers
        /// through ReportComponentContainerContainsTextbox, and then in nested groupings
        /// depth-first. On success the out value is the grouping whose own items held the text box.
        /// </summary>
        private static bool DataGroupingContainsTextbox(TextBox selectedTextBox, DataGrouping dataGrouping, out DataGrouping matchedNestedDataGrouping)
        {
            matchedNestedDataGrouping = null;
            if (selectedTextBox == null)
            {
                return false;
            }

            // The out value is already null here, so a recursive call that fails leaves it null
            // for the caller.
            if (dataGrouping == null)
            {
                return false;
            }

            foreach (ReportItem reportComponent in dataGrouping.ReportItems)
            {
                if (reportComponent is IReportComponentContainer && ReportComponentContainerContainsTextbox(selectedTextBox, reportComponent as IReportComponentContainer))
                {
                    matchedNestedDataGrouping = dataGrouping;
                    return true;
                }

                if (reportComponent is TextBox && reportComponent == selectedTextBox)
                {
                    matchedNestedDataGrouping = dataGrouping;
                    return true;
                }
            }

            foreach (DataGrouping item in dataGrouping.DataGroupings)
            {
                if (DataGroupingContainsTextbox(selectedTextBox, item, out matchedNestedDataGrouping))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Searches a container's components depth-first, descending into nested containers before
        /// testing the component itself. Text boxes are compared by reference.
        /// </summary>
        private static bool ReportComponentContainerContainsTextbox(TextBox selectedTextBox, IReportComponentContainer container)
        {
            if (selectedTextBox == null)
            {
                return false;
            }

            if (container == null)
            {
                return false;
            }

            foreach (var singleComponent in container.Components)
            {
                IReportComponent component = singleComponent;
                IReportComponentContainer componentAsContainer = component as IReportComponentContainer;
                if (componentAsContainer != null)
                {
                    if (ReportComponentContainerContainsTextbox(selectedTextBox, componentAsContainer as IReportComponentContainer))
                    {
                        return true;
                    }
                }

                if (component is TextBox)
                {
                    if (component != selectedTextBox)
                    {
                        continue;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a grouping's name, then its nested groupings, parents before children. Empty names
        /// are skipped, but their children are still visited. Example: A with children A1 (holding
        /// A1a) and A2 gives A, A1, A1a, A2.
        /// </summary>
        private static void GetScopesFromChildDataGroupings(DataGrouping dataGrouping, StringCollection stringCollection)
        {
            if (dataGrouping == null)
            {
                return;
            }

            string name = dataGrouping.Grouping.Name;
            if (name.Length > 0)
            {
                stringCollection.Add(name);
            }

            foreach (DataGrouping item in dataGrouping.DataGroupings)
            {
                GetScopesFromChildDataGroupings(item, stringCollection);
            }
        }
    }
}
