using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    /// <summary>
    /// Holds the interactive sort for each scope id. A scope with no entry has no sort.
    /// </summary>
    public class InteractiveSortState : Dictionary<int, InteractiveSort[]>
    {
        /// <summary>
        /// Get the sort for the specified scope id
        /// </summary>
        public InteractiveSort[] Get(int scopeId)
        {
            InteractiveSort[] v;
            return TryGetValue(scopeId, out v) ? v : null;
        }

        /// <summary>
        /// Set the sort for the specified scope id
        /// </summary>
        public void Set(int scopeId, InteractiveSort[] sort)
        {
            // An empty or null sort removes the entry, so Get never returns an empty array, only
            // null or at least one sort.
            if (sort == null || sort.Length == 0)
            {
                Remove(scopeId);
                return;
            }
            // Replaces any existing sort for the scope; the array is stored as given, not copied.
            this[scopeId] = sort;
        }
        
        /// <summary>
        /// Set the sort for the specified scope id
        /// </summary>
        public void Set(int scopeId, InteractiveSort sort)
        {
            Set(scopeId, new[] {sort});
        }
    }

    public struct InteractiveSort
    {
        public readonly Expressions.ExpressionInfo SortExpression;
        public readonly string SortExpressionScope;
        public readonly Definitions.SortDirection Direction;

        public InteractiveSort(Expressions.ExpressionInfo sortExpression, string sortExpressionScope, Definitions.SortDirection direction)
        {
            SortExpression = sortExpression;
            SortExpressionScope = sortExpressionScope;
            Direction = direction;
        }
    }
}
