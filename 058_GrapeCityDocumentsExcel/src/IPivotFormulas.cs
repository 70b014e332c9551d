using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents the calculated items in a PivotTable report.
    /// </summary>
    public interface IPivotFormulas : IEnumerable<IPivotFormula>
    {
        /// <summary>
        /// Returns the number of items in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns an IPivotFormula object that represents a specific calculated item.
        /// </summary>
        IPivotFormula this[int index] { get; }
    }
}
