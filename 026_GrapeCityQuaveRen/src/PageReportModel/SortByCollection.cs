namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;

    /// <summary>
    /// Represents the collection of <see cref="SortBy"/> instances.
    /// </summary>
    [Serializable]
    public sealed class SortByCollection : Collection<SortBy>, IValidateable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortByCollection"/> class.
        /// </summary>
        public SortByCollection()
        {
        }

        /// <summary>
        /// Adds arrange of <see cref="SortBy"/> instances to the collection.
        /// </summary>
        /// <param name="items">The collection of <see cref="SortBy"/> instances.</param>
        public void AddRange(IEnumerable<SortBy> items)
        {
            // A null source is ignored rather than rejected.
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Converts the system <see cref="Collection{SortBy}"/> into the array.
        /// </summary>
        /// <returns>The array of <see cref="SortBy"/>.</returns>
        public SortBy[] ToArray()
        {
            // The array is a copy, so changes to it do not affect the collection.
            return Items.ToArray();
        }

        /// <summary>
        /// Validates the collection of <see cref="SortBy"/> instances.
        /// </summary>
        /// <param name="context">An instance of <see cref="ValidationContext"/>.</param>
        /// <returns>The array of errors specified for <see cref="SortByCollection"/> instance.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            var validationEntries = new List<ValidationEntry>();
            foreach (var sortBy in this)
            {
                // Each sort expression is checked as an expression, and any warnings are collected
                // rather than thrown. The entries come back in the same order as the sort items.
                ReportValidationHelpers.AddExpressionWarning(sortBy.SortExpression, validationEntries, context, "InvalidHiddenExpression", new object[] { "Sorting", "SortingExpression", sortBy.SortExpression }, this, false);
            }

            return validationEntries.ToArray();
        }
    }
}
