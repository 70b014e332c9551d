/*
 * The public host supplies the data schema, runs a query with parameters and a preview row limit,
 * and returns validation text for a query.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.Design.ParameterAdapters;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    public interface IQueryDesignerHost
    {
        DataSchema Schema { get; }

        DataTable ExecuteQuery(string query, IDataParameter[] parameters, int previewLimit);

        string ValidateQuery(string query, IDataParameter[] parameters);
    }

    /// <summary>
    /// The internal host adds the SQL dialect and the converter that moves query text into and out
    /// of that dialect.
    /// </summary>
    internal interface IQueryDesignerHostInternal : IQueryDesignerHost
    {
        SqlDialect Dialect { get; }

        IParametersConverter ParametersConverter { get; }
    }
}
