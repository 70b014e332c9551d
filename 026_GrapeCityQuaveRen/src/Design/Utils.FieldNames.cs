/*
 * Adds a report component to the designer host's container under a name that no other component
 * there holds. It then renames any grouping inside the component whose name clashes with a
 * grouping of the same kind in other components of the same type. The base name comes from one of
 * four places: the item's own name when it is a valid CLR identifier, a resource title for a
 * report, body or page header/footer, the short type name of a custom item, or the host's name
 * creation service (falling back to a local NameCreationService). For custom items whose type is
 * InputField, the FieldName custom property is also moved to a value no other InputField uses.
 * GetNewFieldName, IsInputFieldType and ExistsFieldName do this by counting up a trailing number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Design
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;

    internal static partial class Utils
    {
        public static void SiteReportComponent(IDesignerHost designerHost, IComponent component)
        {
            if (designerHost == null || component == null)
            {
                return;
            }

            // A component that already has a site is taken to be in the container, so a second
            // call only traces and returns instead of adding it twice.
            if (component.Site != null)
            {
                Trace.TraceInformation("Utils.SiteReportComponent: component has been already added to the host container");
                return;
            }

            // Kept apart from baseName because CopyItemResources later receives both this value
            // and the final, possibly renumbered, name.
            string baseNameFromResources = null;
            if (component is ReportItem reportItem && IsValidCLRIdentifier(reportItem.Name))
            {
                baseNameFromResources = reportItem.Name;
            }
            else
            {
                // A ReportItem whose name is not a valid CLR identifier also lands here; if no
                // branch matches, the value stays null.
                if (component is Report)
                    baseNameFromResources = CommonResources.ReportTitle;
                else if (component is Body)
                    baseNameFromResources = CommonResources.BodyTitle;
                else if (component is PageHeaderFooter header)
                {
                    var report = header.Parent as Report;
                    if (report != null)
                    {
                        // The footer is recognised by reference to the report's PageFooter; any
                        // other PageHeaderFooter gets the header title, and one without a Report
                        // parent gets no name.
                        baseNameFromResources = (report.PageFooter == component) ? CommonResources.FooterTitle : CommonResources.HeaderTitle;
                    }
                }
            }

            string baseName = baseNameFromResources;
            var nameCreationService = designerHost.GetService(typeof(INameCreationService)) as INameCreationService;

            if (nameCreationService == null)
            {
                // Without this fallback the NameExists and CreateName calls below would have no
                // service to use.
                nameCreationService = new NameCreationService();
            }

            if (component is CustomReportItem customItem)
            {
                // Example: a Type of "Sample.Controls.InputField, SampleAssembly" is cut at the
                // comma to "Sample.Controls.InputField", then after the last dot to "InputField".
                // Because the checks use ixc > 0, a comma or dot at index 0 is not treated as a
                // separator.
                string defType = String.Empty;
                if (!String.IsNullOrEmpty(customItem.Type))
                {
                    defType = customItem.Type;
                    int ixc = defType.IndexOf(",");
                    if (ixc > 0)
                    {
                        defType = defType.Substring(0, ixc).Trim();
                    }

                    ixc = defType.LastIndexOf(".");
                    if (ixc > 0)
                    {
                        defType = defType.Substring(ixc + 1);
                    }
                }

                if (!IsValidCLRIdentifier(baseName) && defType.Length > 0)
                {
                    // The interpolated {1} is a literal 1, so a custom item with no usable name
                    // starts as, e.g., "InputField1".
                    baseName = $"{defType}{1}";
                }

                // When there is neither a valid name nor a type, baseName stays empty and the item
                // skips this block and goes to the general path, where it is added without a name.
                if (!string.IsNullOrEmpty(baseName))
                {
                    int i = 1;
                    // The counter starts at 1, so the first retry is "{defType}1", then
                    // "{defType}2", and so on until NameExists reports the name free; the item's
                    // earlier base name is not kept as a prefix.
                    while (NameExists(nameCreationService, designerHost.Container, baseName, component))
                    {
                        baseName = $"{defType}{i++}";
                    }
                    // The match is exact and case-sensitive on the short type name, after the
                    // namespace and assembly parts have been removed.
                    if (defType == "InputField")
                    {
                        string currentFieldName = customItem.GetCustomPropertyAsString("FieldName");
                        if (!string.IsNullOrEmpty(currentFieldName))
                        {
                            // This runs before Container.Add below, while the component has no
                            // site.
                            string newFieldName = GetNewFieldName(designerHost, currentFieldName);
                            customItem.SetCustomProperty("FieldName", newFieldName);
                        }
                    }

                    // The data element name is made unique and the component is added under
                    // baseName before the resources are copied from the original name to the final
                    // one.
                    SetUniqueDataElementName(customItem, designerHost.Container);
                    designerHost.Container.Add(component, baseName);
                    CopyItemResources(designerHost, component, baseNameFromResources, baseName);
                    if (IsBandedList(customItem))
                    {
                        // The clash pool holds the DataGrouping child scopes of the other banded
                        // lists only; groupings of tables, calendars or charts are not compared
                        // here.
                        var groups = designerHost.Container.Components.OfType<CustomReportItem>().Where(w => w != customItem && IsBandedList(w)).SelectMany(s => ((IScopeDefinition)s).ChildScopes.Cast<object>()).Where(c => c is DataGrouping).Cast<DataGrouping>().ToList();
                        foreach (DataGrouping item in ((IScopeDefinition)customItem).ChildScopes.Cast<object>().Where(c => c is DataGrouping).Cast<DataGrouping>().Where(w => !String.IsNullOrEmpty(w.Grouping.Name)))
                        {
                            var name = item.Grouping.Name;
                            // The old name is read first because ChangeGroupingNameInExpressions
                            // needs both the old and the new grouping name.
                            if (NameExists(groups, name))
                            {
                                item.Grouping.Name = NameCreationService.CreateName(groups, typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.Group), customItem.Name);
                                ChangeGroupingNameInExpressions(customItem, name, item.Grouping.Name);
                            }

                            // Every grouping is added to the pool whether renamed or not, so two
                            // groupings inside this same item cannot end up with the same name.
                            groups.Add(item);
                        }
                    }
                    if (IsCalendar(customItem))
                    {
                        // Calendars use their own pool, and a renamed grouping is based on the
                        // item name plus "_Detail" rather than on the item name alone.
                        var groups = designerHost.Container.Components.OfType<CustomReportItem>().Where(w => w != customItem && IsCalendar(w)).SelectMany(s => ((IScopeDefinition)s).ChildScopes.Cast<object>()).Where(c => c is DataGrouping).Cast<DataGrouping>().ToList();
                        foreach (DataGrouping item in ((IScopeDefinition)customItem).ChildScopes.Cast<object>().Where(c => c is DataGrouping).Cast<DataGrouping>().Where(w => !String.IsNullOrEmpty(w.Grouping.Name)))
                        {
                            var name = item.Grouping.Name;
                            if (NameExists(groups, name))
                            {
                                item.Grouping.Name = NameCreationService.CreateName(groups, typeof(Grouping), customItem.Name + "_Detail");
                                ChangeGroupingNameInExpressions(customItem, name, item.Grouping.Name);
                            }

                            groups.Add(item);
                        }
                    }

                    // Returning here skips the general naming path and all the Chart, Table, List,
                    // Matrix and Tablix handling below for named custom items.
                    return;
                }
            }

            if (!String.IsNullOrEmpty(baseName))
            {
                // Unlike the custom-item counter, a clash here is resolved by one CreateName call
                // built from the container and the component's type.
                if (NameExists(nameCreationService, designerHost.Container, baseName, component))
                {
                    baseName = nameCreationService.CreateName(designerHost.Container, component.GetType());
                }

                // The as-cast passes null for components that are not ReportItems.
                SetUniqueDataElementName(component as ReportItem, designerHost.Container);
                designerHost.Container.Add(component, baseName);
                CopyItemResources(designerHost, component, baseNameFromResources, baseName);
            }
            else
            {
                // No name is passed, so any naming is left to the container.
                designerHost.Container.Add(component);
            }

            // Category and series groupings are checked against two separate pools, each built
            // only from the other charts; ReferenceEquals keeps this chart's own groupings out of
            // them.
            if (component is Chart chartComponent)
            {
                var categoryGroupings = designerHost.Container.Components.OfType<Chart>().Where(w => !ReferenceEquals(w, chartComponent)).SelectMany(s => s.CategoryGroupings.Cast<CategoryGrouping>()).ToList();
                var seriesGroupings = designerHost.Container.Components.OfType<Chart>().Where(w => !ReferenceEquals(w, chartComponent)).SelectMany(s => s.SeriesGroupings.Cast<SeriesGrouping>()).ToList();
                foreach (CategoryGrouping categoryGrouping in chartComponent.CategoryGroupings.Cast<CategoryGrouping>().Where(w => !string.IsNullOrEmpty(w.DynamicCategories.Grouping.Name)))
                {
                    var name = categoryGrouping.DynamicCategories.Grouping.Name;
                    if (NameExists(categoryGroupings, name, categoryGrouping))
                    {
                        // The new name is built from the pool, the grouping type and the chart's
                        // name; the pool grows as each grouping is processed, so later groupings
                        // are checked against earlier renames.
                        categoryGrouping.DynamicCategories.Grouping.Name = NameCreationService.CreateName(categoryGroupings, typeof(CategoryGrouping), chartComponent.Name);
                        ChangeGroupingNameInExpressions(chartComponent, name, categoryGrouping.DynamicCategories.Grouping.Name);
                    }

                    categoryGroupings.Add(categoryGrouping);
                }
                foreach (SeriesGrouping seriesGrouping in chartComponent.SeriesGroupings.Cast<SeriesGrouping>().Where(w => !string.IsNullOrEmpty(w.DynamicSeries.Grouping.Name)))
                {
                    var name = seriesGrouping.DynamicSeries.Grouping.Name.ToString();
                    if (NameExists(seriesGroupings, name, seriesGrouping))
                    {
                        seriesGrouping.DynamicSeries.Grouping.Name = NameCreationService.CreateName(seriesGroupings, typeof(SeriesGrouping), chartComponent.Name);
                        ChangeGroupingNameInExpressions(chartComponent, name, seriesGrouping.DynamicSeries.Grouping.Name);
                    }

                    seriesGroupings.Add(seriesGrouping);
                }
            }
            if (component is Table tableComponent)
            {
                // Table groups and table detail groupings use separate pools, so a group name may
                // equal a detail grouping name in another table.
                var groups = designerHost.Container.Components.OfType<Table>().Where(w => !ReferenceEquals(w, tableComponent)).SelectMany(s => s.TableGroups.Cast<TableGroup>()).ToList();
                foreach (TableGroup item in tableComponent.TableGroups.Cast<TableGroup>().Where(w => !string.IsNullOrEmpty(w.Grouping.Name)))
                {
                    var name = item.Grouping.Name;
                    if (NameExists(groups, name, item))
                    {
                        item.Grouping.Name = NameCreationService.CreateName(groups, typeof(TableGroup), tableComponent.Name);
                        ChangeGroupingNameInExpressions(tableComponent, name, item.Grouping.Name);
                    }

                    groups.Add(item);
                }

                // Only other tables whose Details and Details.Grouping are both present contribute
                // to the detail pool.
                var detailedGroups = designerHost.Container.Components.OfType<Table>().Where(w => !ReferenceEquals(w, tableComponent) && w.Details != null && w.Details.Grouping != null).Select(s => s.Details.Grouping).ToList();
                // All parts of the chain are tested before the name is read, so a table without
                // details or without a named detail grouping is left untouched.
                if (tableComponent.Details != null && tableComponent.Details.Grouping != null && !string.IsNullOrEmpty(tableComponent.Details.Grouping.Name) &&
                    NameExists(detailedGroups, tableComponent.Details.Grouping.Name, tableComponent.Details))
                {
                    var name = tableComponent.Details.Grouping.Name;
                    // A renamed detail grouping is based on the table name plus "_Detail".
                    tableComponent.Details.Grouping.Name = NameCreationService.CreateName(detailedGroups, typeof(Grouping), tableComponent.Name + "_Detail");
                    ChangeGroupingNameInExpressions(tableComponent, name, tableComponent.Details.Grouping.Name);
                }
            }
            if (component is List listComponent)
            {
                // A list has a single Grouping, so it is compared once against the groupings of
                // all other lists.
                var groups = designerHost.Container.Components.OfType<List>().Where(w => !ReferenceEquals(w, listComponent)).Select(s => s.Grouping).ToList();
                if (!string.IsNullOrEmpty(listComponent.Grouping.Name) && NameExists(groups, listComponent.Grouping.Name, listComponent))
                {
                    var name = listComponent.Grouping.Name;
                    listComponent.Grouping.Name = NameCreationService.CreateName(groups, typeof(Grouping), listComponent.Name + "_Detail");
                    ChangeGroupingNameInExpressions(listComponent, name, listComponent.Grouping.Name);
                }
            }
            if (component is Matrix matrixComponent)
            {
                // As with charts, column and row groupings each have their own pool taken from the
                // other matrices.
                var colGroups = designerHost.Container.Components.OfType<Matrix>().Where(w => !ReferenceEquals(w, matrixComponent)).SelectMany(s => s.ColumnGroupings.Cast<ColumnGrouping>()).ToList();
                var rowGroups = designerHost.Container.Components.OfType<Matrix>().Where(w => !ReferenceEquals(w, matrixComponent)).SelectMany(s => s.RowGroupings.Cast<RowGrouping>()).ToList();
                foreach (ColumnGrouping columnGrouping in matrixComponent.ColumnGroupings.Cast<ColumnGrouping>().Where(w => !string.IsNullOrEmpty(w.DynamicColumns.Grouping.Name)))
                {
                    var name = columnGrouping.DynamicColumns.Grouping.Name;
                    if (NameExists(colGroups, name, columnGrouping))
                    {
                        columnGrouping.DynamicColumns.Grouping.Name = NameCreationService.CreateName(colGroups, typeof(ColumnGrouping), matrixComponent.Name);
                        ChangeGroupingNameInExpressions(matrixComponent, name, columnGrouping.DynamicColumns.Grouping.Name);
                    }

                    colGroups.Add(columnGrouping);
                }
                foreach (RowGrouping rowGrouping in matrixComponent.RowGroupings.Cast<RowGrouping>().Where(w => !string.IsNullOrEmpty(w.DynamicRows.Grouping.Name)))
                {
                    var name = rowGrouping.DynamicRows.Grouping.Name;
                    if (NameExists(rowGroups, name, rowGrouping))
                    {
                        rowGrouping.DynamicRows.Grouping.Name = NameCreationService.CreateName(rowGroups, typeof(RowGrouping), matrixComponent.Name);
                        ChangeGroupingNameInExpressions(matrixComponent, name, rowGrouping.DynamicRows.Grouping.Name);
                    }

                    rowGroups.Add(rowGrouping);
                }
            }
            Tablix tablixComponent = component as Tablix;
            if (tablixComponent != null)
            {
                // Tablix uses the two-argument NameExists, like banded lists, and names a renamed
                // grouping from the Group type and the tablix's name.
                var groups = designerHost.Container.Components.OfType<Tablix>().Where(w => !ReferenceEquals(w, tablixComponent)).SelectMany(s => s.ChildScopes.Cast<object>()).Where(c => c is DataGrouping).Cast<DataGrouping>().ToList();
                foreach (var item in tablixComponent.ChildScopes.Cast<object>().Where(c => c is DataGrouping).Cast<DataGrouping>().Where(w => !string.IsNullOrEmpty(w.Grouping.Name)))
                {
                    var name = item.Grouping.Name;
                    if (NameExists(groups, name))
                    {
                        item.Grouping.Name = NameCreationService.CreateName(groups, typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.Group), tablixComponent.Name);
                        ChangeGroupingNameInExpressions(tablixComponent, name, item.Grouping.Name);
                    }

                    groups.Add(item);
                }
            }
        }

        /// <summary>
        /// Returns a new FieldName based on the entered FieldName with a sequential number.
        /// </summary>
        /// <param name="designerHost">Report Host Designer</param>
        /// <param name="fieldName">Original FieldName</param>
        private static string GetNewFieldName(IDesignerHost designerHost, string fieldName)
        {
            // Example: "Field9" matches "9", giving prefix "Field" and result "Field10"; "Total"
            // has no trailing digits and becomes "Total1"; "A007" parses to 7 and becomes "A8", so
            // leading zeros are not kept.
            string Increment(string increment)
            {
                // Search for the numeric value and convert it.
                var match = new Regex(@"\d+$").Match(increment);
                if (match.Success)
                {
                    // Convert the numeric value.
                    var num = int.Parse(match.Value);
                    // Separate the base text from the numeric value.
                    var prefix = increment.Substring(0, increment.Length - match.Value.Length);
                    // Add the 1 to the sequential number.
                    return $"{prefix}{++num}";
                }

                // If there is no number return the indicated content with a number.
                return $"{increment}1";
            }

            // Gets all the input field elements of the report.
            var components = designerHost.Container.Components.OfType<CustomReportItem>().Where(c => IsInputFieldType(c.Type)).ToList();
            // Increase the FieldName value until it finds one that doesn't exist.
            string newFieldName = fieldName;
            // Each pass raises the number by one until the name is free. Example: if "Amount" and
            // "Amount1" are both taken, the result is "Amount2"; if fieldName is free already, it
            // is returned unchanged.
            for (; ExistsFieldName(components, newFieldName); newFieldName = Increment(newFieldName))
            {
            }

            // Return the new name.
            return newFieldName;
        }

        /// <summary>
        /// Example: "Sample.Controls.InputField, SampleAssembly" becomes "InputField" and matches;
        /// null becomes an empty string and does not match. With no dot, LastIndexOf returns -1, so
        /// the whole trimmed name is compared.
        /// </summary>
        private static bool IsInputFieldType(string type)
        {
            // The type may be namespace- or assembly-qualified, as the parsing of defType above allows.
            string defType = (type ?? String.Empty).Split(',')[0].Trim();
            return defType.Substring(defType.LastIndexOf('.') + 1) == "InputField";
        }

        /// <summary>
        /// Look for if the new FieldName entered exists in the report.
        /// </summary>
        /// <param name="components">Report Element List</param>
        /// <param name="newFieldName">New FieldName</param>
        /// <returns>True exists in the report.</returns>
        private static bool ExistsFieldName(List<CustomReportItem> components, string newFieldName)
        {
            // The comparison ignores case under the current culture, so "field1" counts as a clash
            // with "Field1".
            return components.Any(item =>
            {
                var fieldName = item.GetCustomPropertyAsString("FieldName");
                // Ignore components with no FieldName value.
                return !string.IsNullOrEmpty(fieldName) && String.Equals(fieldName, newFieldName, StringComparison.CurrentCultureIgnoreCase);
            });
        }
    }
}
