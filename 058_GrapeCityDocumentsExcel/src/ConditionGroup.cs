using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The filter conditions of one auto-filter column as the sheet JSON holds them: the column's
    /// index and each condition's properties.
    /// </summary>
    internal class ConditionGroup
    {
        public int Index { get; set; }

        public List<Dictionary<string, object>> Conditions { get; } = new List<Dictionary<string, object>>();
    }
}
