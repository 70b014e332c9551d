using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents <see cref="PageReportModel.SortBy"/> collection.
    /// </summary>
    [Serializable]
    public sealed class SortByCollection : Collection<SortBy>, IValidateable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortByCollection"/> class.
        /// </summary>
        public SortByCollection()
        { }

        /// <summary>
        /// Copies the elements of the specified collection to the end of the <see cref="SortByCollection"/>.
        /// </summary>
        /// <param name="items">The collection whose elements should be added to the end of the <see cref="SortByCollection"/>.</param>
        public void AddRange(IEnumerable<SortBy> items)
        {
            // A null source is treated as empty, so callers need no null check before merging.
            if (items == null)
                return;

            // Items are added one at a time through Add, so any insertion rules of the collection
            // apply to each item and order is kept.
            foreach (var item in items)
                Add(item);
        }

        /// <summary>
        /// Returns array of <see cref="PageReportModel.SortBy"/>.
        /// </summary>
        /// <returns>Returns array of <see cref="PageReportModel.SortBy"/>.</returns>
        public SortBy[] ToArray()
        {
            // Returns a new array snapshot; changing it does not change the collection.
            return this.Items.ToArray();
        }

        /// <summary>
        /// Performs instance validation. Returns array of validation entries that represent validation results of this instance and child elements.
        /// </summary>
        /// <param name="context"><see cref="GrapeCity.QuaveRen.PageReportModel.ValidationContext"/> context that describes the context in which validation is performed.</param>
        /// <returns><see cref="ValidationEntry"/> array.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            var result = new List<ValidationEntry>();

            foreach (var sortBy in this)
            {
                // Each sort expression is checked for the hidden form and may only yield a
                // warning, never an error, so validation of sorting does not block the report.
                ReportComponentChecks.AddWarningWithFlag(
                    sortBy.SortExpression,
                    result,
                    context,
                    "InvalidHiddenExpression",
                    new object[] { "Sorting", "SortingExpression", sortBy.SortExpression },
                    this,
                    false);
            }

            // An empty collection yields an empty array, never null.
            return result.ToArray();
        }
    }
}
