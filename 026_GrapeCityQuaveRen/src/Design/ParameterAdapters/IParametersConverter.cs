/*
 * Translates query text to a SQL dialect and back; the reverse direction also takes the query's
 * parameter descriptions.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    interface IParametersConverter
    {
        string ConvertToSqlDialect(string query, SqlDialect dialect);
        string ConvertFromSqlDialect(string sql, IEnumerable<QueryParameterInfo> parameters, SqlDialect dialect);
    }
}
