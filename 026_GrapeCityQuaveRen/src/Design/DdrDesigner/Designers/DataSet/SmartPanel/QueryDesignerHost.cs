using System;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.ParameterAdapters;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
	using Query = GrapeCity.QuaveRen.PageReportModel.Query;
	using QueryParameter = GrapeCity.QuaveRen.PageReportModel.QueryParameter;

	/// <summary>
	/// The query designer's view of a data source, as QueryDesignerHostBuilder makes it: the schema
	/// (read when first asked), and queries run and checked through the designer's schema provider
	/// with the data source's credentials.
	/// </summary>
	internal sealed class QueryDesignerHost : IQueryDesignerHostInternal
	{
		private readonly Func<DataSchema> _obtainSchema;
		private readonly DataSource _dataSource;
		private readonly Credentials _credentials;
		private readonly IDataSourceSchemaProvider _schemaProvider;

		public QueryDesignerHost(Func<DataSchema> obtainSchema, DataSource dataSource, Credentials credentials,
			SqlDialect dialect, IDataSourceSchemaProvider schemaProvider, IParametersConverter parametersConverter)
		{
			_obtainSchema = obtainSchema;
			_dataSource = dataSource;
			_credentials = credentials;
			_schemaProvider = schemaProvider;
			Dialect = dialect;
			ParametersConverter = parametersConverter;
		}

		public DataSchema Schema => _obtainSchema();

		public SqlDialect Dialect { get; }

		public IParametersConverter ParametersConverter { get; }

		public DataTable ExecuteQuery(string query, IDataParameter[] parameters, int previewLimit)
		{
			return _schemaProvider.Execute(_dataSource, _credentials, CreateQuery(query, parameters), previewLimit);
		}

		/// <summary>
		/// Empty for a query that checks out (with or without fields), else the provider's message.
		/// </summary>
		public string ValidateQuery(string query, IDataParameter[] parameters)
		{
			var validation = _schemaProvider.ValidateQuery(_dataSource, CreateQuery(query, parameters), _credentials);
			return validation.Result == QueryValidationResult.Valid || validation.Result == QueryValidationResult.ValidWithoutFields
				? string.Empty
				: validation.Message;
		}

		private Query CreateQuery(string commandText, IDataParameter[] parameters)
		{
			var query = new Query { DataSourceName = _dataSource.Name, CommandText = ExpressionInfo.FromString(commandText) };
			if (parameters != null)
			{
				foreach (var parameter in parameters)
				{
					query.QueryParameters.Add(new QueryParameter
					{
						Name = parameter.ParameterName,
						Value = ExpressionInfo.FromString(Convert.ToString(parameter.Value))
					});
				}
			}
			return query;
		}
	}
}
