/*
 * Records the names of the group, aggregate and select fields involved in a query result, as three
 * lists that start empty and can be replaced through public setters.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class QueryResultInfo
    {
        public List<string> groupFields{ get; set; }
        public List<string> aggregateFields{ get; set; }
        public List<string> selectFields{ get; set; }

        public QueryResultInfo()
        {
            this.groupFields = new List<string>();
            this.aggregateFields = new List<string>();
            this.selectFields = new List<string>();
        }
    }
}
