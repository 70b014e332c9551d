/*
 * Records interactive features and dataset use on a Context and builds a data definition for
 * custom report items. Cumulative expressions, user sorts and toggle items are registered with the
 * shared ReportStore. Sorts and toggles are resolved by walking up the chain of parent contexts.
 * Sort fields are gathered per group scope from the UserSorts each context has collected.
 * RequestDataSet settles on a dataset name and records the region under it in DataSetRefs, and
 * CustomReportItem.Build turns an item's custom data into a Tablix definition.
 */
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.DataBuilder.Aggregates;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Parsing;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    public static partial class ReportBuilder
    {
        public sealed partial class Context
        {
            private void RegisterCumulatives(TextBox[] textBoxes)
            {
                // Every cumulative expression found in every text box value is passed to
                // ReportStore as one flattened sequence.
                ReportStore.RegisterCumulatives(textBoxes.Select(x => x.Value).SelectMany(x => x.GetCumulativeExprs()));
            }

            internal void RegisterSort(IEnumerable<TextBox> textBoxes)
            {
                // Keeps only text boxes whose UserSort has a non-empty sort expression. ToArray
                // lets the same set drive both registration and resolution.
                var sortTextBoxes = textBoxes.Where(t => t.UserSort != null && !t.UserSort.SortExpression.IsNullOrEmpty()).ToArray();
                foreach (var t in sortTextBoxes)
                    ReportStore.SortItems.Register(ReportInternalName, t);
                ResolveUserSorts(sortTextBoxes.Select(t => t.UserSort).ToArray());
                // Checks this context's whole UserSorts list, so sorts added by earlier calls also
                // make the report interactive.
                if (UserSorts.Any())
                    ReportStore.IsInteractive = true;
            }

            internal void RegisterToggles(IList<ReportItem> items)
            {
                foreach (var item in items.Where(t => !IsRegion(t)))
                    ResolveToggle(item, item.Visibility);
            }

            private void ResolveUserSorts(UserSort[] userSorts)
            {
                // A sort is added to each context it reaches and stops once it has reached the
                // context whose _name matches its SortTarget. A sort with an empty target stays
                // only in the current context. Example: sorts with targets "" and "Table1" are
                // both added here, and only the second climbs further, up to and including the
                // context named Table1.
                for (var ctx = this; ctx != null && userSorts.Length > 0; ctx = ctx._parent)
                {
                    ctx.UserSorts.AddRange(userSorts);
                    userSorts = userSorts.Where(u => !string.Equals(u.SortTarget, ctx._name, StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrEmpty(u.SortTarget)).ToArray();
                }
            }

            internal void ResolveToggle(ReportItem item) => ResolveToggle(item, item.Visibility);

            internal void ResolveToggle(object key, Visibility visibility)
            {
                if (visibility == null || string.IsNullOrEmpty(visibility.ToggleItem))
                    return;
                // Searches the chain that follows _parent first, with parent index 0. Only if no
                // match is found there does it search the chain that follows _secondParent, with
                // parent index 1.
                if (!AddToggleItem(key, visibility, this.Flatten(x => x._parent).AsIndexed(), 0))
                    AddToggleItem(key, visibility, this.Flatten(x => x._secondParent).AsIndexed(), 1);
            }

            private static bool AddToggleItem(object item, Visibility visibility, IEnumerable<OrderedItem<Context>> scopes, int parentIndex)
            {
                foreach (var s in scopes)
                {
                    // The first scope holding a case-insensitive name match wins. Its position in
                    // the chain and the chain index are stored in that scope's ToggleMap.
                    var toggleTarget = s.Item.TextBoxes.FirstOrDefault(t => string.Equals(t.Name, visibility.ToggleItem, StringComparison.InvariantCultureIgnoreCase));
                    if (toggleTarget != null)
                    {
                        s.Item.ReportStore.ToggleMap.AddToggleItem(item, toggleTarget, s.Index, parentIndex);
                        return true;
                    }
                }
                return false;
            }

            internal IEnumerable<ExpressionInfo> GetAllSortFields(Grouping grouping)
            {
                // A null or detail grouping maps to the empty group name, which selects sorts
                // whose SortExpressionScope is empty.
                var groupName = grouping != null ? IsDetail(grouping) ? "" : grouping.Name : "";
                var res = new List<ExpressionInfo>();
                // Collects matching sort fields from this context and then from each ancestor,
                // nearest first.
                for (var parent = this; parent != null; parent = parent._parent)
                    res.AddRange(parent.GetSortFields(groupName));
                return res;
            }

            internal IEnumerable<ExpressionInfo> GetSortFields(Grouping grouping)
            {
                return GetSortFields(grouping == null ? "" : IsDetail(grouping) ? "" : grouping.Name);
            }

            internal IEnumerable<ExpressionInfo> GetSortFields(string groupName = "")
            {
                // One user sort can add several fields, because every field used by its sort
                // expression is included.
                return UserSorts.Where(t => string.Equals(t.SortExpressionScope, groupName, StringComparison.InvariantCultureIgnoreCase)).SelectMany(t => Fields(t.SortExpression));
            }

            internal void RequestDataSet(Region region, string dataSetName, object component)
            {
                var fixedPage = component as FixedPage;
                if (string.IsNullOrEmpty(dataSetName))
                {
                    if (fixedPage != null)
                    {
                        // With no dataset given for a fixed page, it uses the first dataset named
                        // by a data region or custom item among the page's scope items. If there
                        // is none and the report has no datasets, the call returns without
                        // recording anything.
                        dataSetName = GetScopeItems(fixedPage.ReportItems).Select(GetDataSetName).FirstOrDefault(s => s != null);
                        if (String.IsNullOrEmpty(dataSetName) && _dataSets.Count == 0)
                            return;
                    }
                    if (String.IsNullOrEmpty(dataSetName))
                    {
                        // Falls back to the dataset of the body's first item, but only when that
                        // item is a FixedPage.
                        if (Report.Body.ReportItems.FirstOrDefault() is FixedPage page)
                            dataSetName = page.DataSetName;
                    }
                    // The last resort is the first dataset. With no datasets at all, it throws.
                    if (String.IsNullOrEmpty(dataSetName))
                        dataSetName = _dataSets.Count > 0 ? _dataSets[0].Name : throw DataBuilderException.NoDataSets();
                }
                // The chosen name must match a dataset case-insensitively, even when it was passed
                // in.
                if (_dataSets.FirstOrDefault(t => string.Equals(t.Name, dataSetName, StringComparison.InvariantCultureIgnoreCase)) == null)
                    throw DataBuilderException.DataSetNotFound(dataSetName);
                // Several regions can share one dataset, so each dataset name keeps a list of the
                // regions that use it.
                if (!DataSetRefs.TryGetValue(dataSetName, out var list))
                {
                    list = new List<Region>();
                    DataSetRefs.Add(dataSetName, list);
                }
                list.Add(region);
            }

            private static string GetDataSetName(ReportItem item)
            {
                if (item is DataRegion dr)
                    return dr.DataSetName;
                if (item is PageReportModel.CustomReportItem cri && cri.CustomData != null)
                    return cri.CustomData.DataSetName;
                return null;
            }

            internal IEnumerable<ExpressionInfo> GetDataSetFields(string dataSetName)
            {
                var dataSet = _dataSets.FirstOrDefault(t => string.Equals(t.Name, dataSetName, StringComparison.InvariantCultureIgnoreCase));
                // An unknown dataset gives null rather than an empty sequence.
                if (dataSet == null)
                    return null;
                // Each field becomes an expression of the form =Fields!Name.Value.
                return dataSet.Fields.Select(field => ExpressionInfo.FromString($"=Fields!{field.Name}.Value"));
            }
        }

        private static partial class CustomReportItem
        {
            public static Region Build(Context parent, PageReportModel.CustomReportItem item, bool topLevel)
            {
                var cd = item.CustomData;
                // An item without custom data produces no region.
                if (cd == null)
                    return null;
                var ctx = parent.MakeChildContext(item);
                // Fields from the item, its custom properties and its nested items are merged, and
                // duplicates are removed.
                var fields = Deduplicator.Uniq(Concat(
                    Fields(item),
                    CustomPropsFields(item.CustomProperties),
                    Fields(item.ReportItems)));

                // Each column or row grouping expands into its members, and these are flattened
                // into one sequence.
                var colMembers = cd.DataColumnGroupings.SelectMany(g => Members(ctx, g), (g, m) => m);
                var rowMembers = cd.DataRowGroupings.SelectMany(g => Members(ctx, g), (g, m) => m);

                var content = new Content(fields, Regions(ctx, GetScopeItems(item.ReportItems), false, true));
                // Each data row becomes a TablixRow with one Content per cell. A cell's fields
                // combine those of its nested items with the fields in each data value's name and
                // value.
                var rows = cd.DataRows.Select(row => new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow(
                    row.DataCells.Select(cell => new Content(
                        Deduplicator.Uniq(Concat(Fields(cell.ReportItems),
                               cell.DataValues.SelectMany(it => Concat(Fields(it.Name), Fields(it.Value)), (it, f) => f))),
                        Regions(ctx, GetScopeItems(cell.ReportItems), false, true)))));

                var customReportItem = new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Tablix(item.Name,
                    Filters(cd.Filters), colMembers, rowMembers, content, rows, null);

                // Only a top-level item requests its dataset. Nested items skip the request.
                if (topLevel)
                    ctx.RequestDataSet(customReportItem, cd.DataSetName, item);

                return customReportItem;
            }
        }
    }
}
