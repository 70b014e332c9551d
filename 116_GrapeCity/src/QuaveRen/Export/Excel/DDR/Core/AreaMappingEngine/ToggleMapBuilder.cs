/*
 * Walks a table report item and records the toggle state of the first report item in each affected
 * cell: its row level, its column level, and its hidden and collapsed flags. Only ITable items are
 * processed; any other item yields an empty map. Grouped tables are handled group by group.
 * RowLevel rises by one inside each group that names a ToggleItem and drops again on exit. Tables
 * without groups first derive column levels from their header rows and then process their details.
 * Every step shares one ToggleContext, which holds the current levels, the per-column toggle table
 * and the result map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine
{
    internal static class ToggleMapBuilder
    {
        public static Dictionary<IReportItem, ToggleMapItem> Build(IReportItem item)
        {
            var context = new ToggleContext();
            if (item is ITable table)
                BuildFromTable(table, context);
            return context.Map;
        }

        private static void BuildFromTable(ITable table, ToggleContext context)
        {
            // With groups present, columns and header rows are not scanned, so ColumnToggleMap
            // stays null and only row levels decide what is recorded.
            if (table.TableGroups.Count > 0)
            {
                BuildFromTableGroups(table.TableGroups, context);
                return;
            }

            BuildFromTableColumns(table.Columns, table.Header, context);
            BuildFromTableDetail(table.Details, context);
        }

        private static void BuildFromTableColumns(IItemCollection<ITableColumn> columns, ITableHeaderFooterRows headers, ToggleContext context)
        {
            var count = columns.Count;
            // One slot per column, reused if already set; untouched slots stay (null, 0) and count
            // as not toggled.
            context.ColumnToggleMap = context.ColumnToggleMap ?? new (string Name, int Level)[count];
            for (var i = 0; i < count; i++)
            {
                // initialize column level map
                if (!string.IsNullOrWhiteSpace(columns[i].ToggleItem))
                {
                    var toggleItemName = columns[i].ToggleItem;
                    // The level is the header row index plus one. Later matching rows overwrite
                    // earlier ones, so if the toggle item appears in rows 0 and 2, the level
                    // becomes 3.
                    for (var j = 0; j < ((IItemCollection<ITableRow>)headers).Count; j++)
                    {
                        var toggleItem = ((IItemCollection<ITableRow>)headers)[j].Cells.ToList().FirstOrDefault(x => x.ReportItems.Any(y => y.Name.Equals(toggleItemName)));
                        // map column level
                        if (toggleItem != null)
                            context.ColumnToggleMap[i] = (Name: toggleItemName, Level: j + 1);
                    }
                }
            }
        }

        private static void BuildFromTableGroups(IItemCollection<ITableGroup> tableGroups, ToggleContext context)
        {
            foreach (var subGroup in tableGroups)
                BuildFromTableGroup(subGroup, context);
        }

        private static void BuildFromTableGroup(ITableGroup tableGroup, ToggleContext context, bool hiddenParent = false)
        {
            // Only groups that name a toggle item open a new outline level.
            bool newLevel = !string.IsNullOrEmpty(tableGroup.ToggleItem);
            if (newLevel)
                context.RowLevel++;
            // Hidden passes down from any hidden ancestor. The collapsed flag uses only this
            // group's own Hidden and goes to its header rows, while footer rows get false.
            bool groupHidden = tableGroup.Hidden || hiddenParent;
            BuildFromTableRows(tableGroup.Header, context, groupHidden, tableGroup.Hidden);
            if (tableGroup.SubGroups.Count > 0)
            {
                foreach (var subGroup in tableGroup.SubGroups)
                    BuildFromTableGroup(subGroup, context, groupHidden);
            }
            else
            {
                BuildFromTableDetail(tableGroup.Details, context, groupHidden);
            }
            BuildFromTableRows(tableGroup.Footer, context, groupHidden);
            if (newLevel)
                context.RowLevel--;
        }

        private static void BuildFromTableDetail(IItemCollection<ITableDetail> details, ToggleContext context, bool hiddenParent = false)
        {
            foreach (var detail in details)
            {
                var scope = detail.GetService(typeof(IDataScopeInternal));
                // A detail counts as toggled when it or its first row names a toggle item.
                bool hidden = !string.IsNullOrEmpty(detail.ToggleItem)
                              || !string.IsNullOrWhiteSpace(detail.Rows.FirstOrDefault()?.ToggleItem);

                ExpressionInfo expr = null;
                if (hidden && scope is IDataScopeInternal scopeInternal)
                {
                    // If the detail's data scope includes the "=Level()" field, its current value
                    // replaces RowLevel outright. A value of 2 sets RowLevel to 2, and it is not
                    // restored afterwards. SingleOrDefault throws if more than one field equals
                    // that expression.
                    expr = scopeInternal.DataContent.Fields.SingleOrDefault(x => x.Equals(context.LevelExpr));
                    if (expr != null)
                    {
                        var idx = Array.IndexOf(scopeInternal.DataContent.Fields, expr);
                        context.RowLevel = Convert.ToInt32(scopeInternal.Scope.Values[idx]);
                    }
                }

                // Without a Level() value, a toggled detail sits one level below its container for
                // these rows only.
                if (expr == null && hidden)
                    context.RowLevel++;
                BuildFromTableRows(detail.Rows, context, detail.Hidden || hiddenParent, detail.Hidden);
                if (expr == null && hidden)
                    context.RowLevel--;
            }
        }

        private static void BuildFromTableRows(IItemCollection<ITableRow> rows, ToggleContext context, bool hidden, bool collapsed = false)
        {
            bool anyColumnToggle = false;
            if (context.ColumnToggleMap != null)
                anyColumnToggle = context.ColumnToggleMap.Any(x => !string.IsNullOrWhiteSpace(x.Name));
            // Nothing is recorded outside every toggled group when no column is toggled either.
            if (context.RowLevel <= 0 && !anyColumnToggle)
                return;
            // add toggle rows to the map
            foreach (var row in rows)
            {
                var col = 0;
                foreach (var cell in row.Cells)
                {
                    // When ColumnToggleMap is null, the "?[" access yields a null name, so the
                    // cell counts as having no column toggle.
                    if (string.IsNullOrWhiteSpace(context.ColumnToggleMap?[col].Name) && (context.RowLevel <= 0))
                    {
                        col++;
                        continue;
                    }
                    // Only the first report item in a cell is keyed. An item already in the map
                    // keeps the levels from its first visit.
                    var reportItem = cell.ReportItems.FirstOrDefault();
                    if (!context.Map.ContainsKey(reportItem))
                    {
                        var rowLevel = context.RowLevel;
                        // A toggled column supplies its header-derived level; otherwise
                        // ColumnLevel is used, which this builder never changes from 0.
                        var colLevel = (string.IsNullOrWhiteSpace(context.ColumnToggleMap?[col].Name)) ?
                            context.ColumnLevel : context.ColumnToggleMap[col].Level;
                        context.Map.Add(reportItem, new ToggleMapItem(rowLevel, colLevel, hidden, collapsed));
                    }
                    col++;
                }
            }
        }

        private class ToggleContext
        {
            /// <summary>
            /// The expression matched against data scope fields to read the row's level in a
            /// recursive hierarchy.
            /// </summary>
            public readonly ExpressionInfo LevelExpr = (ExpressionInfo)"=Level()";

            public ToggleContext()
            {
                RowLevel = 0;
                ColumnLevel = 0;
                Map = new Dictionary<IReportItem, ToggleMapItem>();
            }

            public int RowLevel { get; set; }
            public int ColumnLevel { get; set; }
            public Dictionary<IReportItem, ToggleMapItem> Map { get; }
            public (string Name, int Level)[] ColumnToggleMap { get; set; }
        }
    }
}
