/*
 * Delegate shapes for data processing: filters and sorts map a sequence to a sequence of the same
 * type, grouping expands one ExecutionContext into many, and ReportContextFn builds a report
 * context.
 */
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    internal delegate IEnumerable<T> FilterFn<T>(IEnumerable<T> members);
    internal delegate IEnumerable<ExecutionContext> GroupFunc(ExecutionContext ctx);
    public delegate ReportContext ReportContextFn(Def.Report report, IExpressionContext context, DataParameter[] parameters);
    internal delegate IEnumerable<T> SortFn<T>(IEnumerable<T> input);
}
