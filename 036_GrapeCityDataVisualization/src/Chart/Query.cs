/*
 * Defines an abstract query builder that collects group-by, order-by, filter, aggregate and select
 * options into five protected lists, all created empty by the constructor. Each builder method
 * adds its options to the matching list and returns the same instance, so calls can be chained.
 * Options build up across repeated calls, and none of the code shown clears them. A subclass
 * implements query() by reading these lists, so every builder call must come before query() to
 * affect its result.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{

	public abstract class Query:IQuery
	{
        protected List<QueryGroupByOption> _groupByOptions;
        protected List<QueryOrderByOption> _orderByOptions;
        protected List<QueryFilterOption> _filterOptions;
        protected List<QueryAggregateOption> _aggregateOptions;
        protected List<QuerySelectOption> _selectOptions;

        /// <summary>
        /// Subclasses build the result from the accumulated option lists.
        /// </summary>
        abstract public QueryResult query();

        public Query()
        {
            this._groupByOptions = new List<QueryGroupByOption>();
            this._selectOptions = new List<QuerySelectOption>();
            this._orderByOptions = new List<QueryOrderByOption>();
            this._filterOptions = new List<QueryFilterOption>();
            this._aggregateOptions = new List<QueryAggregateOption>();
        }

        public IQuery groupBy(List<QueryGroupByOption> queryOptions)
        {
            // The options go in through push, after the rest of this list, and the same pattern
            // repeats in the four methods below; returning this lets callers chain, as in
            // groupBy(g).select(s).query().
            this._groupByOptions.push(queryOptions.toArray());
            return this;
        }

        public IQuery orderBy(List<QueryOrderByOption> queryOptions)
        {
            this._orderByOptions.push(queryOptions.toArray());
            return this;
        }

        public IQuery filter(List<QueryFilterOption> queryOptions)
        {
            this._filterOptions.push(queryOptions.toArray());
            return this;
        }

        public IQuery aggregate(List<QueryAggregateOption> queryOptions)
        {
            this._aggregateOptions.push(queryOptions.toArray());
            return this;
        }

        public IQuery select(List<QuerySelectOption> queryOptions)
        {
            this._selectOptions.push(queryOptions.toArray());
            return this;
        }
    }
}
