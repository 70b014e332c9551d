/*
 * Opens database connections for a data source view and reads schema items through them.
 * OpenConnection applies token substitution inside a using block. The first data source's
 * connection is therefore created and opened with the substituted string, and the original strings
 * are back in place once the method returns. GetSchema and GetNewDataSourceItems dispose the
 * connection after copying results into arrays, so callers enumerate without an open connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using QuaveRen.Server.RestApi.Servicing;

namespace QuaveRen.Server.RestApi
{
	internal static class DataSourceViewExtensions
	{
		public static IDbConnection OpenConnection(this DataSourceView dataSourceView, IUserContextProvider userContextProvider)
		{
			if (dataSourceView == null)
			{
				throw new ArgumentNullException(nameof(dataSourceView));
			}

			using (var dataSourceViewState = ConnectionStringFacility.ProcessConnectionStringTokens(dataSourceView, userContextProvider))
			{
				// Only the first data source is used, whatever the count.
				var dataSource = dataSourceView.DataSources[0];
				var connection = dataSource.CreateConnection();
				connection.Open();
				return connection;
			}
		}

		public static IEnumerable<RelationalSchemaItem> GetSchema(this DataSourceView dataSourceView, SchemaType schemaType, SchemaFilter filter, IUserContextProvider userContextProvider)
		{
			using (var connection = OpenConnection(dataSourceView, userContextProvider))
			{
				// ToArray materializes the schema before the using block disposes the connection.
				return connection.GetDataSourceSchema(schemaType, filter).OfType<RelationalSchemaItem>().ToArray();
			}
		}

		public static IEnumerable<RelationalSchemaItem> GetNewDataSourceItems(this RelationalDataSourceView dataSourceView, IUserContextProvider userContextProvider)
		{
			var connection = OpenConnection(dataSourceView, userContextProvider);
			try
			{
				var listTables = connection.GetDataSourceSchema(SchemaType.Tables).OfType<RelationalSchemaItem>().ToArray();
				var listStoredProcedures = connection.GetDataSourceSchema(SchemaType.StoredProcedures).OfType<RelationalSchemaItem>().ToArray();
				// An item counts as new when no table in the view matches both its schema and its
				// name. For example, schema "dbo" with name "Orders" is dropped if the view
				// already has a table with DbSchemaName "dbo" and DbTableName "Orders".
				var newItemsFromSchema = listTables.Concat(listStoredProcedures).Where(x => dataSourceView.Tables.FirstOrDefault(t => t.DbSchemaName == x.Schema && t.DbTableName == x.Name) == null);
				return newItemsFromSchema.ToArray();
			}
			finally
			{
				// Disposing in finally releases the connection even when a schema query throws.
				if (connection != null)
				{
					connection.Dispose();
				}
			}
		}
	}
}
