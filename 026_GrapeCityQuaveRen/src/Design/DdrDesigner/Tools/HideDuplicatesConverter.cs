/*
 * Builds the HideDuplicates drop-down for a TextBox: the grouping names that enclose it, plus the
 * data set name of the outermost enclosing data region. AddParents first finds the nearest
 * grouping, Details or DataRegion above the box. It then walks outward to Body and collects the
 * names of the groupings from the outermost down to the one holding the box, along with any List
 * grouping name. GetStandardValues sorts the names before returning them. Other instance types get
 * an empty list.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class HideDuplicatesConverter : System.ComponentModel.StringConverter
    {
        /// <summary>
        /// Overrides the GetStandardValuesSupported to work with the drop down list
        /// returned in GetStandardValues
        /// </summary>
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// returns the drop down list of values for the property
        /// array list is names of all parents of the component
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            var stringCollection = new StringCollection();
            if (context == null || context.Instance == null)
            {
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(stringCollection);
            }
            // Only TextBox instances get entries; a missing instance or any other type yields an
            // empty drop-down.
            if (!(context.Instance is TextBox))
            {
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(stringCollection);
            }
            var comp = (IReportComponent)context.Instance;
            var stringArray = new ArrayList();
            AddParents((TextBox)comp, stringArray);                     
            // The thread's current culture is set to the UI culture while the names are sorted,
            // then put back once the collection is filled.
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.CurrentUICulture;
            var array = stringArray.ToArray(typeof(string));
            Array.Sort(array);
            foreach (string item in array)
            {
                stringCollection.Add(item);
            }
            Thread.CurrentThread.CurrentCulture = currentCulture;
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(stringCollection);
        }

        /// <summary>
        /// gets the top most grouping of the parent grouping hierarchy
        /// Adds all the grouping parents names to the arraylist
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="stringArray"></param>
        private static void AddParents(TextBox textBox, IList stringArray)
        {
            // First pass: climb from the box's parent to the nearest grouping, Details or
            // DataRegion. If none exists, comp ends null and the second loop adds nothing.
            IReportComponent comp = textBox.Parent;
            for (; comp != null; comp = comp.Parent)
            {
                if (comp is TableGroup || comp is RowGrouping || comp is ColumnGrouping || comp is Details || comp is DataRegion)
                {
                    break;
                }
            }
            String datasetname = null;
            // Second pass walks outward until Body. When a grouping member is met, groupingComp
            // moves up to its owning Matrix or Table in the same iteration, so the DataRegion
            // check below sees that owner before the loop climbs further.
            for (IReportComponent groupingComp = comp; groupingComp != null && !(groupingComp is Body); groupingComp = groupingComp.Parent)
            {
                if (groupingComp is TableGroup || groupingComp is RowGrouping || groupingComp is ColumnGrouping || groupingComp is Details)
                {
                    IReportComponent lastGroup = groupingComp;
                    groupingComp = groupingComp.Parent;
                    if (lastGroup is RowGrouping)
                    {
                        // A RowGrouping's parent must be a Matrix for this cast. Groupings are
                        // added from the first in RowGroupings up to and including the one holding
                        // the box, skipping those whose DynamicRows has no components. Example:
                        // with groupings A, B, C and the box in B, A and B are added.
                        var matrix = (Matrix)groupingComp;
                        foreach (RowGrouping group in matrix.RowGroupings)
                        {
                            if (group.DynamicRows.Components.Count > 0)
                            {
                                stringArray.Add(group.DynamicRows.Grouping.Name);
                            }
                            if (lastGroup == group)
                            {
                                break;
                            }
                        }
                    }
                    else if (lastGroup is ColumnGrouping)
                    {
                        // Column groupings follow the same rule as rows, using DynamicColumns and
                        // a Matrix parent.
                        var matrix = (Matrix)groupingComp;
                        foreach (ColumnGrouping group in matrix.ColumnGroupings)
                        {
                            if (group.DynamicColumns.Components.Count > 0)
                            {
                                stringArray.Add(group.DynamicColumns.Grouping.Name);
                            }
                            if (lastGroup == group)
                            {
                                break;
                            }
                        }
                    }
                    else if (lastGroup is TableGroup || lastGroup is Details)
                    {
                        // A Details member never equals a TableGroup, so for a detail-row box
                        // every table group name is added; for a box in a group, only the groups
                        // up to and including that one.
                        var table = (Table)groupingComp;
                        foreach (TableGroup group in table.TableGroups)
                        {
                            stringArray.Add(group.Grouping.Name);
                            if (lastGroup == group)
                            {
                                break;
                            }
                        }
                    }
                }
                if (groupingComp is DataRegion)
                {
                    var dataRegion = (DataRegion)groupingComp;
                    // Overwritten at each data region on the way up, so the outermost region's
                    // data set name is the one kept.
                    datasetname = dataRegion.DataSetName;
                    // A List contributes its own grouping name only when that name is set.
                    if ((dataRegion is List) && (!string.IsNullOrEmpty(((List)dataRegion).Grouping.Name)))
                    {
                        stringArray.Add(((List)dataRegion).Grouping.Name);
                    }
                }
            }
            // The data set name is appended last, and only when it is non-empty.
            if (!string.IsNullOrEmpty(datasetname)) stringArray.Add(datasetname);
        }
    }
}
