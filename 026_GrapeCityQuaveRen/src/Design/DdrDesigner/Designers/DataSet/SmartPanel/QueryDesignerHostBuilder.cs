/*
 * Builds a query designer host for one report data source and picks the SQL dialect from that
 * source's data provider while the builder is being constructed. The public constructor wraps a
 * bare provider name and connection string into a new data source with default credentials. The
 * internal constructor takes optional services, a parameter converter and a schema provider, and
 * uses a new ServiceContainer or a local schema provider when these are null. Build hands the host
 * a delegate, so the schema is fetched only when the host first needs it.
 */
using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.ParameterAdapters;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	using DataSourceSchemaProvider = GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.DataSourceSchemaProvider;
	public class QueryDesignerHostBuilder
	{
		private const string SqlProvider = "SQL";
		private const string OleDbProvider = "OLEDB";
		private const string OracleProvider = "ORACLE";

		private readonly IParametersConverter _parametersConverter;
		private readonly PageReportModel.DataSource _dataSource;
		private readonly Credentials _credentials;

		private readonly SqlDialect _dialect;
		private readonly IDataSourceSchemaProvider _schemaProvider;
		private DataSchema _schema;

		public QueryDesignerHostBuilder(string dataProvider, string connectionString)
			: this(CreateDataSource(dataProvider, connectionString), default(Credentials))
		{
		}

		internal QueryDesignerHostBuilder(PageReportModel.DataSource dataSource,
			Credentials credentials,
			IServiceProvider serviceProvider = null,
			IParametersConverter parametersConverter = null,
			IDataSourceSchemaProvider schemaProvider = null)
		{
			_dataSource = dataSource;
			_credentials = credentials;
			serviceProvider = serviceProvider ?? new ServiceContainer();
			_parametersConverter = parametersConverter;
			_schemaProvider = schemaProvider ?? new DataSourceSchemaProvider.LocalDataSourceSchemaProvider(serviceProvider);
			// This runs in the constructor, so a provider the switch does not know fails here with
			// ArgumentException rather than later in Build.
			_dialect = DetermineSqlDialect(GetDataProvider(dataSource, serviceProvider));
		}

		public IQueryDesignerHost Build()
		{
			// ObtainSchema is passed as a method group, so no schema query happens until the host
			// invokes it.
			return new QueryDesignerHost(ObtainSchema, _dataSource, _credentials,
				_dialect, _schemaProvider, _parametersConverter);
		}

		internal DataSchema ObtainSchema()
		{
			// The first non-null schema is cached for the builder's lifetime. A null result is not
			// cached, so the provider is queried again on the next call.
			return _schema ?? (_schema = _schemaProvider.GetSchema(_dataSource, _credentials));
		}

		private static PageReportModel.DataSource CreateDataSource(string dataProvider, string connectionString)
		{
			var connectionProps = new ConnectionProperties
			{
				DataProvider = dataProvider,
				ConnectString = (ExpressionInfo)connectionString
			};
			return new PageReportModel.DataSource
			{
				ConnectionProperties = connectionProps
			};
		}

		private static SqlDialect DetermineSqlDialect(string dataProvider)
		{
			// Matching ignores case: "sql", "Sql" and "SQL" all give MsSql, and "oledb" gives
			// OleDb.
			switch (dataProvider.ToUpperInvariant())
			{
				case SqlProvider:
					return SqlDialect.MsSql;
				case OleDbProvider:
					return SqlDialect.OleDb;
				case OracleProvider:
					return SqlDialect.Oracle;
				default:
					throw new ArgumentException($"Data provider not supported: {dataProvider}");
			}
		}

		private static string GetDataProvider(PageReportModel.DataSource dataSource, IServiceProvider serviceProvider)
		{
			var props = dataSource.GetConnectionProperties(serviceProvider.GetService<ResourceLocator>());
			// Missing connection properties give an empty name, which DetermineSqlDialect then
			// rejects with its ArgumentException.
			return props == null ? "" : props.DataProvider;
		}
	}
}
