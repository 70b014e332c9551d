/*
 * A chained data query. select, groupBy, orderBy, filter and aggregate each take a list of their
 * own option type and return an IQuery, so the calls can be chained. query produces the
 * QueryResult.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IQuery
    {
        IQuery select(List<QuerySelectOption> queryOptions);

        IQuery groupBy(List<QueryGroupByOption> queryOptions);

        IQuery orderBy(List<QueryOrderByOption> queryOptions);

        IQuery filter(List<QueryFilterOption> queryOptions);

        IQuery aggregate(List<QueryAggregateOption> queryOptions);

        QueryResult query();
    }
}
