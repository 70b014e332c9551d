/*
 * Declares a two-way conversion of query text for a SQL dialect: into the dialect, and back out
 * using the given parameter list.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    internal interface IParametersConverter
    {
        string ConvertToSqlDialect(string query, SqlDialect dialect);

        string ConvertFromSqlDialect(
            string sql, IEnumerable<QueryParameterInfo> parameters, SqlDialect dialect);
    }
}
