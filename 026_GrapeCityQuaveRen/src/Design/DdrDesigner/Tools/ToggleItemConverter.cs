/*
 * Builds the ToggleItem drop-down: the sorted names of the text boxes that can toggle the selected
 * item. GetStandardValues resolves the designer's primary selection to a report component and
 * climbs its parents. At each Details, DataRegion or Body ancestor it calls AddChildren, which
 * scans that ancestor breadth-first and collects every text box name except the selection's own.
 * Each scanned ancestor is recorded in previousParents, so outer scans do not expand containers
 * already covered. The innermost grouping met on the way up, together with the _isDetailTextBox
 * field, decides which nested containers a scan may enter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using Type = System.Type;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Drop down list for ToggleItem property of the TextBox, Chart, Image components
    /// </summary>
    public sealed class ToggleItemConverter : System.ComponentModel.StringConverter
    {
        /// <summary>
        /// Flag that indicates that component has DetailTextBox parent
        /// </summary>
        private bool _isDetailTextBox;

        ///<summary>
        /// Overrides the GetStandardValuesSupported to work with the drop down list returned in GetStandardValues
        ///</summary>
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// Returns the drop down list of values for the property.
        /// The list holds the names of the text boxes that can toggle the component
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Ancestors already scanned, in inner-to-outer order; AddChildren reads this list to
            // avoid expanding them again.
            var previousParents = new ArrayList();
            IReportComponent innerGroup = null;
            var stringCollection = new StringCollection();
            if (context == null || context.Instance == null)
            {
                return new StandardValuesCollection(stringCollection);
            }
            // The item comes from the selection service rather than context.Instance, so the list
            // follows the designer's primary selection.
            var selectionService = Utils.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
            if (selectionService == null)
            {
                return new StandardValuesCollection(stringCollection);
            }
            var primarySelection = selectionService.PrimarySelection as IReportComponent;
            // When the selection is a designer object, an IReportItemChild maps to its Parent. A
            // TxMemberDesigner maps to the first ReportItem in its member's scope. If neither
            // gives a component, the list is empty.
            if (primarySelection == null)
            {
                var designer = selectionService.PrimarySelection as IReportItemChild;
                if (designer != null)
                {
                    primarySelection = designer.Parent;
                }
                if (primarySelection == null && selectionService.PrimarySelection is TxMemberDesigner)
                {
                    var member = ((TxMemberDesigner)selectionService.PrimarySelection).Component;
                    if (member != null)
                    {
                        primarySelection = ((IScopeDefinition)member).ReportItemsInScope.OfType<ReportItem>().FirstOrDefault();
                    }
                }

                if (primarySelection == null)
                {
                    return new StandardValuesCollection(stringCollection);
                }
            }
            // isInnerMostGrouping turns true at the first grouping, which is kept in innerGroup,
            // or at the first Details/DataRegion if no grouping came before it. skipDataRegion is
            // true only for that latter scan and is reset after every step.
            var isInnerMostGrouping = false;
            var skipDataRegion = false;
            IReportComponent comp = primarySelection;
            var stringArray = new ArrayList();
            for (; comp != null; comp = comp.Parent)
            {
                if (comp is TableGroup || comp is RowGrouping || comp is ColumnGrouping)
                {
                    if (!isInnerMostGrouping)
                    {
                        isInnerMostGrouping = true;
                        innerGroup = comp;
                    }
                }
                {
                    var isBody = false;
                    if (comp is Body)
                    {
                        isBody = true;
                    }
                    // Body always triggers a scan but never counts as innermost. Example: for a
                    // chain item → Details → Table → Body with no grouping, Details is scanned
                    // with true, then Table and Body with false, each added to previousParents
                    // after its scan.
                    if ((comp is Details || comp is DataRegion) || isBody)
                    {
                        if (!isInnerMostGrouping && !isBody)
                        {
                            isInnerMostGrouping = true;
                            skipDataRegion = true;
                        }
                        AddChildren(comp, stringArray, previousParents, primarySelection, innerGroup, skipDataRegion);
                        previousParents.Add(comp);
                    }
                }
                skipDataRegion = false;
            }

            // Sorting uses the default comparer; no culture switch is made here, unlike the other
            // drop-down converters.
            var array = stringArray.ToArray(typeof(string));
            Array.Sort(array);
            foreach (string item in array)
            {
                stringCollection.Add(item);
            }

            return new StandardValuesCollection(stringCollection);
        }

        /// <summary>
        /// Checks if inner-most grouping component has valid properties
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        private static bool IsValidInnerMostGrouping(IReportComponentContainer container)
        {
            // False when a RowGrouping or ColumnGrouping has no dynamic member, or when the
            // grouping of a row, column or table group or of a List has no Parent. Every other
            // container, Details included, passes.
            if (container is RowGrouping)
            {
                var rowGroup = (RowGrouping)container;
                if (rowGroup.DynamicRows == null)
                {
                    return false;
                }
                if (rowGroup.DynamicRows.Grouping.Parent == null)
                {
                    return false;
                }
            }
            else if (container is ColumnGrouping)
            {
                var columnGroup = (ColumnGrouping)container;
                if (columnGroup.DynamicColumns == null)
                {
                    return false;
                }
                if (columnGroup.DynamicColumns.Grouping.Parent == null)
                {
                    return false;
                }
            }
            else if (container is TableGroup)
            {
                if (((TableGroup)container).Grouping.Parent == null)
                {
                    return false;
                }
            }
            else if (container is List && ((List)container).Grouping.Parent == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recursively find reportitems with names under the parent component, add the names to the given list
        ///  and match the current primary selection (only textbox names valid for hidetoggle are in the list)
        /// </summary>
        /// <param name="parentComponent">parent component to start chasing down the name from</param>
        /// <param name="stringArray">collection for adding string of child components which passes the filtering criteria</param>
        /// <param name="previousParents">collection for adding all previous parent component</param>
        /// <param name="primarySelection">primary selection form the designer </param>
        /// <param name="innerGroup">inner most grouping component</param>
        /// <param name="isInnerMostGrouping">true if selected component has inner most grouping as its parent</param>
        private void AddChildren(IReportComponent parentComponent, ArrayList stringArray,
            ArrayList previousParents, IReportComponent primarySelection,
            IReportComponent innerGroup, bool isInnerMostGrouping)
        {
            // Breadth-first scan from parentComponent; a non-container start adds nothing. The
            // isInnerMostGrouping argument receives the caller's skipDataRegion flag.
            var queue = new Queue();
            if (!(parentComponent is IReportComponentContainer))
            {
                return;
            }
            queue.Enqueue(parentComponent);
            // The selection must be a ReportItem for this cast; its name is the one excluded from
            // the results.
            string primaryName = ((ReportItem)primarySelection).Name;
                      
            // addNewParent starts true, so the starting container's child containers are enqueued.
            // It is set false after each container, so deeper levels open only when a rule below
            // turns it back on.
            var addNewParent = true;
            var isTable = false;
            while (queue.Count > 0)
            {
                if (queue.Dequeue() is IReportComponentContainer container)
                {
                    if (isInnerMostGrouping)
                    {
                        // In the innermost pass, the whole scan stops at the first container that
                        // fails IsValidInnerMostGrouping, or at once when the selection is itself
                        // a Table or Matrix. Reaching Details sets _isDetailTextBox, which lets
                        // TableGroup children be enqueued.
                        if (!IsValidInnerMostGrouping(container) || primarySelection is Table || primarySelection is Matrix)
                        {
                            break;
                        }
                        if (container is Details)
                        {
                            _isDetailTextBox = true;
                        }
                    }

                    bool rowGroup = (container is RowGrouping);
                    bool columnGroup = (container is ColumnGrouping);
                    // While innerGroup is set, a container of the same grouping kind re-enables
                    // expansion. Once the innermost group itself is reached, the local innerGroup
                    // is cleared, so groupings after it are no longer re-opened. Row and column
                    // groupings are swapped for their non-empty dynamic member, whose Components
                    // are then listed.
                    if (innerGroup != null)
                    {
                        if ((container is TableGroup && innerGroup is TableGroup) ||
                            ((container is RowGrouping && innerGroup is RowGrouping) ||
                            (container is ColumnGrouping && innerGroup is ColumnGrouping)))
                        {
                            addNewParent = true;
                            if (container == innerGroup)
                            {
                                innerGroup = null;
                            }
                            if (rowGroup)
                            {
                                var row = (RowGrouping)container;
                                if (row.DynamicRows != null && row.DynamicRows.Components.Count > 0)
                                {
                                    container = row.DynamicRows;
                                }
                            }
                            if (columnGroup)
                            {
                                var column = (ColumnGrouping)container;
                                if (column.DynamicColumns != null && column.DynamicColumns.Components.Count > 0)
                                {
                                    container = column.DynamicColumns;
                                }
                            }
                        }
                    }

                    // Matrices and tables always open their children; once a detail table has been
                    // passed (isTable), table groups do too.
                    if (container is Matrix || container is Table || (isTable && container is TableGroup))
                    {
                        addNewParent = true;
                    }

                    // A container already scanned by an inner call is not expanded again,
                    // overriding the rules above; its text boxes are still collected.
                    foreach (var item in previousParents)
                    {
                        if (((IReportComponent)item) == container)
                        {
                            addNewParent = false;
                        }
                    }

                    // row and column groupings of a matrix contribute their static members
                    ReportComponentCollection collection;
                    // A grouping that was not swapped for its dynamic member lists its static rows
                    // or columns instead of Components.
                    if (container is RowGrouping)
                    {
                        collection =
                            new ReportComponentCollection(
                                ((container as RowGrouping).StaticRows.Cast<IReportComponent>()).ToArray());
                    }
                    else if (container is ColumnGrouping)
                    {
                        collection =
                            new ReportComponentCollection(
                                ((container as ColumnGrouping).StaticColumns.Cast<IReportComponent>()).ToArray());
                    }                   
                    else
                    {
                        collection = container.Components;
                    }

                    foreach (IReportComponent child in collection)
                    {
                        //Add to our queue
                        if ((child is IReportComponentContainer && addNewParent && !(child is Details)) || (child is TableGroup && _isDetailTextBox || child is Matrix || child is Table))
                        {
                            queue.Enqueue(child);
                        }
                        //If the child is a textbox other than the primary selection, add its name to the list
                        if (child is TextBox && string.Compare(primaryName, ((TextBox)child).Name, false, CultureInfo.InvariantCulture) != 0)
                        {
                            string stringObj = ((TextBox)child).Name;
                            if (!stringArray.Contains(stringObj))
                            {
                                stringArray.Add(stringObj);
                            }
                        }
                    }

                    // _isDetailTextBox is an instance field, so it carries across AddChildren
                    // calls and across GetStandardValues calls on the same converter. It is
                    // cleared once a Table is processed while it is set, and isTable then lets
                    // later TableGroups in this scan expand.
                    if (container is Table && _isDetailTextBox)
                    {
                        _isDetailTextBox = false;
                        isTable = true;
                    }
                    addNewParent = false;
                }
            }
        }
    }
}
