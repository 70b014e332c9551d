/*
 * Holds the FROM part of a query: one base table plus the joins that follow it, starting with an
 * empty join list.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal class FromClause
    {
        public FromClause()
        {
            Joins = new List<Join>();
        }

        public TableRelation BaseTable { get; set; }

        public List<Join> Joins { get; set; }
    }
}
