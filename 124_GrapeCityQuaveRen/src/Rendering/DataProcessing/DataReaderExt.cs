/*
 * Extension helpers for report data processing. One pair reads and toggles the interactive sort
 * direction stored for a numbered scope, and ToggleSort relies on GetSortState to decide the next
 * direction. The other pair looks up data-reader columns without throwing and converts raw field
 * values into Variant values for expression evaluation.
 */
using System.Data;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing
{
    internal static class InteractiveSortStateExtensions
    {
        /// <summary>
        /// Maps the stored sort for this scope and expression onto the three-state rendering enum.
        /// Returns None when the scope has no sorts or none of them uses this expression. Any
        /// direction other than Asc reports Descending.
        /// </summary>
        public static Extensibility.Rendering.Components.SortState GetSortState(this Enterprise.Data.DataEngine.DataProcessing.InteractiveSortState sortState, int scopeId, Enterprise.Data.Expressions.ExpressionInfo sortExpression)
        {
            var sorts = sortState.Get(scopeId);
            if (sorts == null || sorts.Length == 0)
                return Extensibility.Rendering.Components.SortState.None;

            // Finds the first sort entry whose expression compares equal to the requested one; -1
            // means the expression is not among this scope's sorts.
            var sortIndex = Array.FindIndex(sorts, f => f.SortExpression == sortExpression);

            if (sortIndex < 0)
                return Extensibility.Rendering.Components.SortState.None;

            if (sorts[sortIndex].Direction != Enterprise.Data.DataEngine.DataDefinitions.SortDirection.Asc)
                return Extensibility.Rendering.Components.SortState.Descending;
            return Extensibility.Rendering.Components.SortState.Ascending;
        }

        /// <summary>
        /// Flips the direction for a sort column: Ascending becomes Desc, and None or Descending
        /// becomes Asc, so the first toggle on an unsorted column sorts ascending.
        /// </summary>
        public static void ToggleSort(this Enterprise.Data.DataEngine.DataProcessing.InteractiveSortState sortState, Enterprise.Data.Expressions.ExpressionInfo sortExpression, string sortExpressionScope, int scopeId)
        {
            // A negative scope id is ignored and no state is written.
            if(scopeId < 0)
                return;
            var direction = GetSortState(sortState, scopeId, sortExpression) == Extensibility.Rendering.Components.SortState.Ascending
                ? Enterprise.Data.DataEngine.DataDefinitions.SortDirection.Desc
                : Enterprise.Data.DataEngine.DataDefinitions.SortDirection.Asc;
            sortState.Set(scopeId, new Enterprise.Data.DataEngine.DataProcessing.InteractiveSort(sortExpression, sortExpressionScope, direction));
        }
    }

    internal static class DataReaderExt
    {
        /// <summary>
        /// Returns false instead of throwing when the reader rejects the field name. Any exception
        /// is caught, and a negative ordinal from the reader also counts as not found.
        /// </summary>
        public static bool TryGetOrdinal(this IDataReader reader, string fieldName, out int ordinal)
        {
            try
            {
                ordinal = reader.GetOrdinal(fieldName);
                return ordinal >=0;
            }
            catch
            {
                ordinal = -1;
                return false;
            }
        }

        /// <summary>
        /// Guid values become their string form and DBNull becomes Variant.Null. Every other value
        /// goes through Variant.FromObject.
        /// </summary>
        public static Variant GetVariantValue(this IDataReader reader, int index, IExpressionContext expressionContext)
        {
            object value = reader.GetValue(index);

            if (value is Guid)
            {
                return new Variant(value.ToString());
            }
            else if (value is DBNull)
            {
                return Variant.Null;
            }
            else
            {
                return Variant.FromObject(value);
            }
        }
    }
}
