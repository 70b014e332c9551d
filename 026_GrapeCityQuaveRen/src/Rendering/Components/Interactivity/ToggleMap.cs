/*
 * Records, for each toggleable definition (a report item, tablix member or hierarchy, or matrix
 * member), which textbox toggles it, how many scopes away that textbox sits, and a parent data
 * instance index. Entries are written with AddToggleItem and read with the TryGetValue overloads.
 * IsToggle scans the stored values to ask whether a textbox toggles anything. Keys go through a
 * structural comparer, so separate definition objects that describe the same item by name,
 * grouping, visibility and parent chain reach the same entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;


namespace GrapeCity.QuaveRen.Rendering.Components.Interactivity
{
    using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;
    /// <summary>
    /// Hashtable that maps toggleable groupings to their toggle textbox and scope distance for links.
    /// </summary>
    public class ToggleMap
    {
        #region Nested Types

        /// <summary>
        /// The comparer lets a lookup succeed with an equivalent definition object that is not the
        /// instance that was stored.
        /// </summary>
        private readonly IDictionary<object, Item> _toggleMap = new Dictionary<object, Item>(new ToggleMapComparer());

        /// <summary>
        /// Stored by value in the dictionary; its fields are set only by the constructor.
        /// </summary>
        private struct Item
        {
            public readonly TextBox Toggle;
            public readonly int ScopeDistance;
            public readonly int ParentIndex;

            public Item(TextBox toggle, int scopeDistance, int parentIndex)
            {
                Toggle = toggle;
                ScopeDistance = scopeDistance;
                ParentIndex = parentIndex;
            }
        }

        private class ToggleMapComparer : IEqualityComparer<object>
        {
            /// <summary>
            /// Each type branch requires y to be the same kind of object; otherwise the pair is
            /// unequal.
            /// </summary>
            bool IEqualityComparer<object>.Equals(object x, object y)
            {
                if (x is ReportItem reportItemX)
                {
                    if (!(y is ReportItem reportItemY))
                    {
                        return false;
                    }

                    // Report items match on Name, compared ordinally and case-sensitively, plus
                    // the report that contains them, so equally named items in different reports
                    // stay distinct.
                    return
                        reportItemX.Name == reportItemY.Name &&
                        RomUtils.GetReportFromComponent(reportItemX) == RomUtils.GetReportFromComponent(reportItemY);
                }
                // Tablix members match only when the header item name, grouping name, group
                // expression text, toggle item and Hidden all agree, and then their parents must
                // match recursively. Group expressions are joined with "|" as text, so the lists
                // are compared in order.
                if (x is TablixMember tablixMemberX)
                {
                    if (!(y is TablixMember tablixMemberY))
                    {
                        return false;
                    }
                    else if (tablixMemberX.TablixHeader?.CellContents?.ReportItem?.Name != tablixMemberY.TablixHeader?.CellContents?.ReportItem?.Name)
                    {
                        return false;
                    }
                    else if (tablixMemberX.Grouping?.Name != tablixMemberY.Grouping?.Name)
                    {
                        return false;
                    }
                    else if (string.Join("|", tablixMemberX.Grouping?.GroupExpressions?.Select((ExpressionInfo ex) => (string)ex) ?? Enumerable.Empty<string>()) !=
                             string.Join("|", tablixMemberY.Grouping?.GroupExpressions?.Select((ExpressionInfo ex) => (string)ex) ?? Enumerable.Empty<string>()))
                    {
                        return false;
                    }
                    else if (tablixMemberX.Visibility?.ToggleItem != tablixMemberY.Visibility?.ToggleItem)
                    {
                        return false;
                    }
                    else if (tablixMemberX.Visibility?.Hidden != tablixMemberY.Visibility?.Hidden)
                    {
                        return false;
                    }

                    // Recursion climbs the parent chain. It ends at a branch decided by name or by
                    // the MatrixMember comparer, or at the fallback, where two null parents
                    // compare equal.
                    return ((IEqualityComparer<object>)this).Equals(tablixMemberX.Parent, tablixMemberY.Parent);
                }
                else if (x is TablixHierarchy tablixHierarchyX)
                {
                    if (!(y is TablixHierarchy tablixHierarchyY))
                    {
                        return false;
                    }
                    // Hierarchies add no fields of their own to the comparison; two hierarchies
                    // are equal when their parents are.
                    return ((IEqualityComparer<object>)this).Equals(tablixHierarchyX.Parent, tablixHierarchyY.Parent);
                }
                else if (x is Core.Rendering.Charts.MatrixMember cellDefinitionX)
                {
                    if (!(y is Core.Rendering.Charts.MatrixMember cellDefinitionY))
                    {
                        return false;
                    }
                    // Matrix members hand both equality and hashing to
                    // MatrixMember.EqualityComparer, which keeps the two consistent.
                    return Core.Rendering.Charts.MatrixMember.EqualityComparer.Equals(cellDefinitionX, cellDefinitionY);
                }

                // Any other type, and null, falls back to reference equality, because both
                // operands are typed as object.
                return x == y;
            }

            public int GetHashCode(object obj)
            {
                if (obj is ReportItem reportItem)
                {
                    // Hashes the name only and leaves the owning report to Equals, which works
                    // because equal items always share a name.
                    return reportItem.Name.GetHashCode();
                }
                if (obj is TablixMember tablixMember)
                {
                    // Combines only the fields that Equals compares first; visibility and parent
                    // are left out, since equal members share them anyway. For example, header
                    // item "Label1", grouping "G1" and expressions "=A" and "=B" hash the string
                    // "Label1.G1.=A|=B". string.Concat treats a null part as empty.
                    return string.Concat(new[]
                    {
                        tablixMember.TablixHeader?.CellContents?.ReportItem?.Name,
                        ".",
                        tablixMember.Grouping?.Name,
                        ".",
                        string.Join("|", tablixMember.Grouping?.GroupExpressions?.Select((ExpressionInfo ex) => (string)ex) ?? Enumerable.Empty<string>())
                    }).GetHashCode();
                }
                else if (obj is Core.Rendering.Charts.MatrixMember cellDefinition)
                {
                    return Core.Rendering.Charts.MatrixMember.EqualityComparer.GetHashCode(cellDefinition);
                }

                return obj.GetHashCode();
            }
        }

        #endregion Nested Types

        /// <summary>
        /// True if the specified report item is a textbox used for toggle.
        /// </summary>
        /// <param name="toggleItem">TextBox to check</param>
        /// <returns>True if item is used for toggle</returns>
        public bool IsToggle(TextBox toggleItem)
        {
            // Scans every entry's toggle instead of doing a key lookup, so the cost grows with the
            // size of the map. Names match case-insensitively with the invariant culture, and the
            // textbox must also come from the same report.
            return _toggleMap.Any(x =>
                string.Equals(x.Value.Toggle.Name, toggleItem.Name, StringComparison.InvariantCultureIgnoreCase) &&
                RomUtils.GetReportFromComponent(x.Value.Toggle) == RomUtils.GetReportFromComponent(toggleItem));
        }

        /// <summary>
        /// Adds an item to map that toggles the specified textbox with specified scope distance.
        /// </summary>
        /// <param name="definition">Grouping that should toggle</param>
        /// <param name="toggle">Toggle textbox</param>
        /// <param name="steps">Scope distance</param>
        public void AddToggleItem(object definition, TextBox toggle, int steps, int parentIndex = 0)
        {
            // The indexer overwrites an existing entry whose key compares equal, so a repeated
            // definition keeps the last toggle, distance and parent index instead of throwing.
            _toggleMap[definition] = new Item(toggle, steps, parentIndex);
        }

        /// <summary>
        /// Get stored scope distance for specified grouping. Returns true if found.
        /// </summary>
        /// <param name="definition">Grouping</param>
        /// <param name="steps">Scope distance</param>
        /// <returns>True if item was found</returns>
        public bool TryGetValue(object definition, out int steps)
        {
            if (_toggleMap.TryGetValue(definition, out Item toggleItem))
            {
                steps = toggleItem.ScopeDistance;
                return true;
            }

            // -1 marks a missing entry; the return value, not the distance, tells whether a match
            // was found.
            steps = -1;
            return false;
        }

        /// <summary>
        /// Get stored scope distance for specified grouping. Returns true if found.
        /// </summary>
        /// <param name="definition">Grouping</param>
        /// <param name="steps">Scope distance</param>
        /// <param name="parentIndex">Parent data instance index</param>
        /// <returns>True if item was found</returns>
        public bool TryGetValue(object definition, out int steps, out int parentIndex)
        {
            if (_toggleMap.TryGetValue(definition, out Item toggleItem))
            {
                steps = toggleItem.ScopeDistance;
                parentIndex = toggleItem.ParentIndex;
                return true;
            }

            // Both outputs are -1 when the definition has no entry. An entry added without
            // parentIndex yields 0 here.
            steps = -1;
            parentIndex = -1;
            return false;
        }
    }
}
