using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal static class QueryExtensions
    {
        /// <summary>
        /// The tables of the query's FROM clause: the base table, then the right table of each join,
        /// in the order they are written.
        /// </summary>
        public static IList<TableRelation> Tables(this Query query)
        {
            var tables = new List<TableRelation>();
            if (query.From == null)
                return tables;
            if (query.From.BaseTable != null)
                tables.Add(query.From.BaseTable);
            foreach (var join in query.From.Joins)
            {
                var table = join.Right as TableRelation;
                if (table != null)
                    tables.Add(table);
            }
            return tables;
        }
    }
}
