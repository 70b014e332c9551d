/*
 * Ensures a data set's parameters for the set of query parameters a query uses, under a given SQL
 * dialect.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    interface IParametersAdapter
    {
        void EnsureParameters(IEnumerable<QueryParameterInfo> usedParameters, IDataSet dataSet, SqlDialect dialect);
    }
}
