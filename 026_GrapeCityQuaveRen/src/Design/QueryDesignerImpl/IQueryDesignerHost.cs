using GrapeCity.QuaveRen.Design.ParameterAdapters;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    // Provides sql query designer with information about data source schema, availability to
    // execute and validate queries.
    public interface IQueryDesignerHost
    {
        // Database schema.
        DataSchema Schema { get; }
        DataTable ExecuteQuery(string query, IDataParameter[] parameters, int previewLimit);
        /// <summary>
        /// Returns the validation outcome as a string, not a bool.
        /// </summary>
        string ValidateQuery(string query, IDataParameter[] parameters);
    }

    // Internal services are registered in QueryDesignerService instance
    internal interface IQueryDesignerHostInternal : IQueryDesignerHost
    {
        /// <summary>
        /// Internal hosts add the SQL dialect and the converter that maps parameters into and out
        /// of that dialect.
        /// </summary>
        SqlDialect Dialect { get; }
        IParametersConverter ParametersConverter { get; }
    }
}
