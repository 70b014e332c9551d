/*
 * Declares one operation that takes the query parameters in use, a data set and a SQL dialect, and
 * makes the data set's parameters match them.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    internal interface IParametersAdapter
    {
        void EnsureParameters(IEnumerable<QueryParameterInfo> usedParameters, IDataSet dataSet, SqlDialect dialect);
    }
}
