/*
 * Holds a query's output: metadata about the fields involved, the groups produced and the flat
 * items, each starting empty rather than null.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{


    public class QueryResult
    {
        public QueryResultInfo info { get; set; }

        public List<IQueryGrouping> groups{ get; set; }

        public List<IQueryItem> items{ get; set; }

        /// <summary>
        /// Callers can add to these collections without null checks unless a public setter replaces
        /// them.
        /// </summary>
        public QueryResult()
        {
            this.info= new QueryResultInfo();
            this.groups = new List<IQueryGrouping>();
            this.items = new List<IQueryItem>();
        }
    }
}
