using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions;
using SortDir = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.SortDirection;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    struct DataTreeSort
    {
        public readonly string SortExpressionScope;
        public readonly int FieldIndex;
        public readonly SortDir Direction;

        public DataTreeSort(string sortExpressionScope, int fieldIndex, SortDir direction)
        {
            SortExpressionScope = sortExpressionScope;
            FieldIndex = fieldIndex;
            Direction = direction;
        }


        /// <summary>
        /// Orders items by a key array holding one value per sort entry. The comparer looks up the
        /// direction for each position in that array. LINQ OrderBy is stable, so ties keep their
        /// input order.
        /// </summary>
        public static T[] Apply<T>(T[] items, DataTreeSort[] sort, System.Func<T, DataTree<Aggregate>.Scope> getItem)
        {
            // With no sort, the same array instance is returned, not a copy.
            if (sort == null || sort.Length == 0)
                return items;
            var comparer = new SortingImpl.Comparer(i => sort[i].Direction);
            return items.OrderBy(g => sort.Select(t => getItem(g).Values[t.FieldIndex].GetValue()).ToArray(), comparer).ToArray();
        }


        public static DataTree<Aggregate>.Scope[] Apply(DataTree<Aggregate>.Scope[] groups, DataTreeSort[] sort)
        {
            // Scopes are sorted by their own values.
            return Apply(groups, sort, g => g);
        }

        public static DataTree<Aggregate>.TablixMember[] Apply(DataTree<Aggregate>.TablixMember[] members, DataTreeSort[] sort)
        {
            // Members are sorted by the values of their header scope.
            return Apply(members, sort, m => m.Header);
        }
    }

    /// <summary>
    /// Represents sorting states of collection in the data region of the section or another group.
    /// Data region can contain row and column groups, hence collection is split in two parts by the ScopeType The key for the dictionary is a ScopeId of a group;
    /// Scope with id == 0 is data region scope.
    /// In the Dictionary value represents array of InteractiveSort;
    /// </summary>
    public class InteractiveSortState : System.Collections.Generic.Dictionary<int, InteractiveSort[]>
    {
        /// <summary>
        /// Returns null, not an empty array, when the scope has no sort.
        /// </summary>
        public InteractiveSort[] Get(int scopeId)
        {
            InteractiveSort[] ret;
            if (TryGetValue(scopeId, out ret))
                return ret;
            return null;
        }

        public void Set(int scopeId, InteractiveSort[] sort)
        {
            // A null or empty sort removes the entry, so stored entries are never empty and Get
            // returns null for an unsorted scope.
            if (sort == null || sort.Length == 0)
                Remove(scopeId);
            else
                this[scopeId] = sort;
        }

        public void Set(int scopeId, InteractiveSort sort)
        {
            // A single sort replaces any existing sorts for that scope.
            this.Set(scopeId, new InteractiveSort[] { sort });
        }
    }

    /// <summary>
    /// Sort expressions that are not defined in the report, but defined in UI - when user clicks on sort button in the viewer.;
    /// </summary>
    public struct InteractiveSort
    {
        public readonly ExpressionInfo SortExpression;
        public readonly string SortExpressionScope;
        public readonly SortDir Direction;


        public InteractiveSort(ExpressionInfo sortExpression, string sortExpressionScope, SortDir direction)
        {
            SortExpression = sortExpression;
            SortExpressionScope = sortExpressionScope;
            Direction = direction;
        }
    }
}
