/*
 * Builds the function the data engine calls to get a report context for a report definition and
 * its parameters. The function first makes an expression context. If a record set provider factory
 * was supplied, it then asks that factory for a record set lookup and an aggregate provider lookup
 * and wraps both in a RecordSetProvider. When any field of the definition contains an aggregate
 * that names a scope or refers to fields, the record set of the first data set is fetched up
 * front, with no parameters, and passed to the provider as its default record set.
 */
using DataProcessing = GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using ExpressionEvaluation = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using DataEngine = GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using GrapeCity.QuaveRen.PageReportModel;
using RecordSet = GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet;
using RecordSetKey = GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSetProvider.RecordSetKey;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using DataEngine = GrapeCity.Enterprise.Data.DataEngine;
    internal class ReportContextFactory
    {

        internal static DataProcessing.ReportContextFn
        CreateReportContextFn(
            Func<
                DataEngine.DataDefinitions.Report, 
                IDataSet[]
            > getDataSets,
            Func<
                DataEngine.DataDefinitions.Report,
                DataProcessing.DataParameter[],
                ExpressionEvaluation.IExpressionContext
            > makeExprContext,
            Func<
                DataEngine.DataDefinitions.Report,
                ExpressionEvaluation.IExpressionContext,
                Tuple<
                    Func<RecordSetKey, RecordSet>,
                    Func<
                        string,
                        IAggregateDataProvider
                    >
                >
            > recordSetProviderFn)
        {
            return (def, parameters) =>
            {
                var exprContext = makeExprContext(def, parameters);
                // Without a provider factory the context carries no record set provider, and
                // getDataSets is never called.
                if (recordSetProviderFn == null)
                    return new DataProcessing.ReportContext(null, exprContext);

                var getRecordSet = recordSetProviderFn(def, exprContext);

                // Only the first data set counts. An empty array gives null, which is an error
                // only if a field-scoped aggregate is found below.
                var dataSet = getDataSets(def).FirstOrDefault();
                RecordSet rs = null;
                // The aggregates of every field are gathered, with the second argument of
                // GetAggregates set to true, before testing them. If none is field-scoped, rs
                // stays null and no data set is read here.
                if (
                    def.Content.Fields.
                        SelectMany(
                            x => AggregateHelper.GetAggregates(x, true)
                        ).ToArray().
                        Any(IsFieldScopedAggregate))
                {
                    if (dataSet == null)
                        throw new Exception("AggregateMustSpecifyDataSet");

                    // The key pairs the data set name with an empty parameter array, so this
                    // record set is always requested without parameters.
                    rs = getRecordSet.Item1(
                        new RecordSetKey(
                            dataSet.Name,
                            new DataProcessing.DataParameter[0]));
                }
                return new DataProcessing.ReportContext(
                    new DataProcessing.RecordSetProvider(
                        getRecordSet.Item1,
                        rs,
                        getRecordSet.Item2),
                    exprContext);
            };
        }

        /// <summary>
        /// True when the aggregate names a scope or any of its arguments refers to a field. For
        /// example, an unscoped aggregate whose only argument is a constant gives false.
        /// </summary>
        internal static bool IsFieldScopedAggregate(AggregateInfo agg)
        {
            return agg.IsScopeSpecified || agg.Arguments.Any(
                e => e.HasFieldRefs());
        }
    }
}
