/*
 * Filter and sort map a sequence to a sequence, grouping expands one context into many, and
 * ReportContextFn builds a report's context.
 */
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    internal delegate IEnumerable<T> FilterFn<T>(IEnumerable<T> members);

    internal delegate IEnumerable<ExecutionContext> GroupFunc(ExecutionContext ctx);

    public delegate ReportContext ReportContextFn(DataDefinitions.Report report, DataParameter[] parameters);

    internal delegate IEnumerable<T> SortFn<T>(IEnumerable<T> input);
}
