/*
 * Converts a Tablix into either a List or a Table when its shape fits the target; each conversion
 * returns null when its shape check fails. Both conversions first copy every writable DataRegion
 * property by reflection, skipping null and default values. They then copy data set parameters and
 * filters. ToTable walks the row hierarchy recursively with one shared row cursor, so body rows
 * are consumed in the same order as the members that own them. Members without grouping become
 * header or footer rows. A grouped member that has grouped children becomes a table group, and the
 * remaining grouped members become the details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.Enterprise.Data.DataEngine.Extensions.EnumerableExtensions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class TablixConverter2
    {
        /// <summary>
        /// The result takes the single row member's grouping and sorting, and the Container in the
        /// only cell becomes its only report item.
        /// </summary>
        public static List ToList(this Tablix source)
        {
            if (!CanConvertToListPredicate(source))
            {
                return null;
            }

            var result = new List();

            // Properties are read through DataRegion rather than Tablix, so only the members the
            // two types share are copied. Skipping default values leaves the result's own defaults
            // in place, for example when a value is 0, false or null.
            var t = typeof(DataRegion);
            foreach (var pi in t.GetProperties())
            {
                var value = pi.GetValue(source);

                if (pi.CanWrite && !IEqToDefault(value))
                {
                    pi.SetValue(result, value);
                }
            }

            if (source.DataSetParameters.Count > 0)
            {
                foreach (var param in source.DataSetParameters)
                {
                    result.DataSetParameters.Add(param);
                }
            }

            foreach (var filter in source.Filters)
            {
                result.Filters.Add(filter);
            }

            // Region sorting is added before the row member's sorting, so it comes first in the
            // list.
            result.Sorting.AddRange(source.Sorting);

            // The [0] indexes are guaranteed by CanConvertToListPredicate: exactly one row member,
            // one row and one cell.
            result.Grouping = source.TablixRowHierarchy.TablixMembers[0].Grouping;
            result.Sorting.AddRange(source.TablixRowHierarchy.TablixMembers[0].Sorting);
            result.ReportItems.Add(source.TablixBody.TablixRows[0].TablixCells[0].CellContents.ReportItem);

            return result;
        }

        /// <summary>
        /// Accepts only a cornerless tablix whose column members have no grouping, children or
        /// header. It must have exactly one column, one row and one cell holding a Container. It
        /// must also have one grouped, headerless row member whose child members are likewise
        /// plain.
        /// </summary>
        private static bool CanConvertToListPredicate(Tablix source)
        {
            return source.TablixCorner == null
                   && !HasMembers(source.TablixColumnHierarchy.TablixMembers)
                   && source.TablixBody.TablixColumns.Count == 1
                   && source.TablixBody.TablixRows.Count == 1
                   && source.TablixBody.TablixRows[0].TablixCells.Count == 1
                   && source.TablixBody.TablixRows[0].TablixCells[0].CellContents.ReportItem is Container
                   && source.TablixRowHierarchy.TablixMembers.Count == 1
                   && source.TablixRowHierarchy.TablixMembers[0].Grouping != null
                   && source.TablixRowHierarchy.TablixMembers[0].TablixHeader == null
                   && (source.TablixRowHierarchy.TablixMembers[0].TablixMembers.Count == 0
                       || !HasMembers(source.TablixRowHierarchy.TablixMembers[0].TablixMembers));
        }

        /// <summary>
        /// Null counts as default. A non-null reference counts as not default. A value type is
        /// compared with a fresh default instance, so an int 0 returns true and an int 5 returns
        /// false.
        /// </summary>
        private static bool IEqToDefault<T>(T value)
        {
            if (value == null) return true;
            Type type = value.GetType();
            if (!type.IsValueType) return false;
            object defaultInstance = Activator.CreateInstance(type);
            return value.Equals(defaultInstance);
        }

        public static Table ToTable(this Tablix source)
        {
            if (!CanConvertToTablePredicate(source))
            {
                return null;
            }

            var result = new Table();

            result.PreventOrphanedHeader = true;

            var t = typeof(DataRegion);
            foreach (var pi in t.GetProperties())
            {
                var value = pi.GetValue(source);
                if (pi.CanWrite && !IEqToDefault(value))
                {
                    pi.SetValue(result, value);
                }
            }

            if (source.DataSetParameters.Count > 0)
            {
                foreach (var param in source.DataSetParameters)
                {
                    result.DataSetParameters.Add(param);
                }
            }

            // The fixed-header flags freeze one row or column, and positive explicit counts then
            // override them. For example, FixedRowHeaders with FrozenColumns 3 gives 3 frozen
            // columns.
            if (source.FixedRowHeaders)
            {
                result.FrozenColumns = 1;
            }

            if (source.FixedColumnHeaders)
            {
                result.FrozenRows = 1;
            }

            if (source.FrozenColumns > 0)
            {
                result.FrozenColumns = source.FrozenColumns;
            }

            if (source.FrozenRows > 0)
            {
                result.FrozenRows = source.FrozenRows;
            }

            if (source.RepeatColumnHeaders)
            {
                result.Header.RepeatOnNewPage = true;
            }

            result.RepeatBlankRows = source.RepeatToFill ? RepeatBlankRows.FillPage : RepeatBlankRows.None;

            foreach (var filter in source.Filters)
            {
                result.Filters.Add(filter);
            }

            // Each tablix column gives one table column, and only its width is carried over.
            foreach (var tablixColumn in source.TablixBody.TablixColumns)
            {
                var tableColumn = new TableColumn();
                tableColumn.Width = tablixColumn.Width;
                result.TableColumns.Add(tableColumn);
            }

            // The cursor i is passed by ref through the recursion. Each static or detail member
            // advances it by one body row per row it consumes, so member order must match
            // TablixRows order.
            int i = 0;
            ConvertTablixMembers(result, source.TablixBody.TablixRows.ToList(), source.TablixRowHierarchy.TablixMembers.ToList(), null, ref i);

            // Region sorting is appended after the row member's sorting, which
            // ApplyPropertiesToDetails has already added.
            result.Details.Sorting.AddRange(source.Sorting);

            return result;
        }

        private static void ConvertTablixMembers(Table table, List<TablixRow> tablixRows, List<TablixMember> tablixMembers, TableGroup parentTableGroup, ref int row)
        {
            for (var index = 0; index < tablixMembers.Count; index++)
            {
                var tablixMember = tablixMembers[index];

                if (tablixMember.Grouping == null)
                {
                    var tableRow = ConvertTablixRow(tablixRows[row]);

                    // A top-level static member goes to the header until any group or detail row
                    // exists, and to the footer after that. For example, members [static, group,
                    // static] put the first row in the header and the last in the footer.
                    if (tablixMember.Parent is TablixHierarchy)
                    {
                        if (table.TableGroups.Any() || table.Details.TableRows.Any())
                        {
                            table.Footer.TableRows.Add(tableRow);
                        }
                        else
                        {
                            table.Header.TableRows.Add(tableRow);
                        }
                    }
                    else
                    {
                        // Inside a group, a static member becomes a group header row if a grouped
                        // sibling follows it, and a footer row otherwise. This path uses
                        // parentTableGroup, which the group branch supplies when it recurses.
                        if (tablixMembers.Skip(index + 1).Any(x => x.Grouping != null))
                        {
                            parentTableGroup.Header.TableRows.Add(tableRow);
                        }
                        else
                        {
                            parentTableGroup.Footer.TableRows.Add(tableRow);
                        }
                    }
                    ++row;
                }
                else if (tablixMember.TablixMembers.Any(x => x.Grouping != null))
                {
                    var tableGroup = new TableGroup();
                    ApplyPropertiesToGroup(tableGroup, tablixMember);
                    table.TableGroups.Add(tableGroup);

                    ConvertTablixMembers(table, tablixRows, tablixMember.TablixMembers.ToList(), tableGroup, ref row);
                }
                else
                {
                    // A grouped member without grouped children becomes the details. It takes one
                    // body row per child member, or one row if it has no children; for example,
                    // two static children give two detail rows.
                    ApplyPropertiesToDetails(table.Details, tablixMember);
                    int rows = tablixMember.TablixMembers.Count == 0 ? 1 : tablixMember.TablixMembers.Count;
                    for (int j = 0; j < rows; j++)
                    {
                        var tableRow = ConvertTablixRow(tablixRows[row]);
                        table.Details.TableRows.Add(tableRow);
                        ++row;
                    }
                }
            }
        }

        /// <summary>
        /// A cell with ColSpan n causes the next n-1 cells to be skipped. For example, three cells
        /// whose first spans 2 produce table cells only from indexes 0 and 2.
        /// </summary>
        private static TableRow ConvertTablixRow(TablixRow tablixRow)
        {
            var tableRow = new TableRow();
            tableRow.Height = tablixRow.Height;

            for (int i = 0; i < tablixRow.TablixCells.Count; i++)
            {
                var tablixCell = tablixRow.TablixCells[i];
                var tableCell = new TableCell();
                tableCell.ColSpan = tablixCell.CellContents.ColSpan;
                tableCell.RowSpan = tablixCell.CellContents.RowSpan;
                tableCell.ReportItems.Add(tablixCell.CellContents.ReportItem);
                tableRow.TableCells.Add(tableCell);

                if (tableCell.ColSpan > 1)
                {
                    i += tableCell.ColSpan - 1;
                }
            }

            return tableRow;
        }

        private static void ApplyPropertiesToGroup(TableGroup group, TablixMember tablixMember)
        {
            group.Grouping = tablixMember.Grouping;
            group.KeepTogether = tablixMember.KeepTogether;
            group.Visibility = tablixMember.Visibility;
            group.Sorting.AddRange(tablixMember.Sorting);
            // After sets only the header flag, Before sets only the footer flag, None sets both,
            // and any other value sets neither.
            group.PreventOrphanedHeader = tablixMember.KeepWithGroup == KeepWithGroup.After || tablixMember.KeepWithGroup == KeepWithGroup.None;
            group.PreventOrphanedFooter = tablixMember.KeepWithGroup == KeepWithGroup.Before || tablixMember.KeepWithGroup == KeepWithGroup.None;
        }

        private static void ApplyPropertiesToDetails(Details details, TablixMember tablixMember)
        {
            details.Grouping = tablixMember.Grouping;
            details.KeepTogether = tablixMember.KeepTogether;
            details.Visibility = tablixMember.Visibility;
            details.Sorting.AddRange(tablixMember.Sorting);
        }

        /// <summary>
        /// Accepts a cornerless tablix whose column members are plain. The row hierarchy may have
        /// at most one grouped member among any set of siblings, and no member within it may carry
        /// a header.
        /// </summary>
        private static bool CanConvertToTablePredicate(Tablix source)
        {
            return source.TablixCorner == null
                   && !HasMembers(source.TablixColumnHierarchy.TablixMembers)
                   && !HasNonFirstGroupings(source.TablixRowHierarchy.TablixMembers)
                   && !HasNestedLastMembers(source.TablixRowHierarchy.TablixMembers);
        }

        /// <summary>
        /// Checks each sibling level recursively, so two grouped siblings at any depth reject the
        /// tablix.
        /// </summary>
        private static bool HasNonFirstGroupings(TablixItems<TablixMember> items)
        {
            if (items.Count(x => x.Grouping != null) > 1) return true;
            return items.Any(x => HasNonFirstGroupings(x.TablixMembers));
        }

        /// <summary>
        /// Returns true when any member yielded by Flatten, walking TablixMembers, has a header.
        /// </summary>
        private static bool HasNestedLastMembers(TablixItems<TablixMember> items)
        {
            return items
                   .Flatten(x => x.TablixMembers)
                   .Any(x => x.TablixHeader != null);
        }

        /// <summary>
        /// An empty list, or members that have no grouping, no children and no header, returns
        /// false.
        /// </summary>
        private static bool HasMembers(TablixItems<TablixMember> items)
        {
            return items
                   .Any(x => x.Grouping != null
                             || x.TablixMembers.Count > 0
                             || x.TablixHeader != null
                   );
        }
    }
}
