using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Data.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Sidewinder;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using QuaveRen.DataModel.RelationalProvider;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools;
using QuaveRen.Server.RestApi.Servicing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Column = QuaveRen.DataModel.RelationalProvider.Definition.Column;

namespace QuaveRen.Server.RestApi.Data
{
	/// <summary>
	/// Provides data for a tables data source.
	/// </summary>
	internal static partial class TablesDataSource
	{
		/// <summary>
		/// Selects the table information.
		/// </summary>
		/// <remarks>
		/// We cannot use only the Accessor because the current relational accessor
		/// does not return type ('Table' or 'View'). We solved the problem comparing
		/// the results from the relational accessor with the accessor of the data
		/// source view.
		/// </remarks>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="userContextProvider">An user context provider accessable by
		/// a connection string.</param>
		/// <param name="dataSourceView">Data source view containing the tables.</param>
		/// <returns>The list of information about the tables.</returns>
		public static IEnumerable<TableInfo> SelectTables( IGeneratorFactory generatorFactory, 
			IUserContextProvider userContextProvider, RelationalDataSourceView dataSourceView )
		{
			if ( dataSourceView == null )
			{
				throw new ArgumentNullException( "dataSourceView" );
			}

			// A null filter asks the schema for every table and view, so this call walks the whole
			// catalogue.
			var dbTables = GetDbTables( generatorFactory, userContextProvider, dataSourceView, null );
			IEnumerable<TableInfo> dsvTables = GetDsvTables( generatorFactory, dataSourceView, TableType.Query );

			// procedures
			var procedures = ProcedureDataSource.SelectProcedures( generatorFactory, userContextProvider, dataSourceView );

			// Rows are ordered by their type first and then by friendly name, so database tables,
			// procedures and saved queries of one type come out together whatever their source.
			// The data source view adds only the Query entries, because database tables and views
			// already come from the schema.
			return dbTables.Concat( procedures ).Concat( dsvTables ).OrderBy( x => x.Type ).ThenBy( x => x.FriendlyName );
		}

		public static TableInfo SelectTable( IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dsv, string binding )
		{
			return FindTable( generatorFactory, userContextProvider, dsv, binding );
		}

		/// <summary>
		/// Select the specified table.
		/// </summary>
		/// <remarks>
		/// We cannot use only the Accessor because the current relational accessor
		/// does not return type ('Table' or 'View'). We solved the problem comparing
		/// the results from the relational accessor with the accessor of the data
		/// source view.
		/// </remarks>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="model">A semantic model where the table is.</param>
		/// <param name="entityId">The table id to find.</param>
		/// <returns>A table.</returns>
		public static TableInfo SelectTable( IGeneratorFactory generatorFactory, SemanticModel model, string entityId )
		{
			var dsv = (RelationalDataSourceView) model.DataSourceView;

			// Request by id in case a table blank is changing the entityId (DN-144329)
			// Because here binding is related to only name without schema, the query to the accessor with binding only can't find the right table blank.
			// ex) TableBlank1 (blank for table - Customer), TableBlank2(blank for view, binding is same as TableBlank1)
			// In this case, the binding of table blank cannot be changed but entityId can.
			Entity entity = model.FindItem<Entity>( new Guid( entityId ) );
			// The lookup uses the entity's own binding name and not the binding the caller passed.
			// If the id does not match an entity, FindItem's result is dereferenced here.
			var table = dsv.Tables.Find( entity.Binding.Name );
			return Convert( generatorFactory, table );
		}

		/// <summary>
		/// Finds the specified table.
		/// </summary>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="userContextProvider">An user context provider accessable by
		/// a connection string.</param>
		/// <param name="dataSourceView">A data source view that contains the table.</param>
		/// <param name="binding">The table binding.</param>
		/// <returns>A table.</returns>
		private static TableInfo FindTable( IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dataSourceView, string binding )
		{
			// The binding carries both schema and table name, and the lookup below filters on
			// both.
			DbTableName tableName = DbTableName.ParseFromBinding( binding );
			return FindTable( generatorFactory, userContextProvider, dataSourceView, tableName.TableName, tableName.SchemaName );
		}

		/// <summary>
		/// Finds the specified table.
		/// </summary>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="userContextProvider">An user context provider accessable by
		/// a connection string.</param>
		/// <param name="dataSourceView">A data source view that contains the table.</param>
		/// <param name="name">The table name.</param>
		/// <param name="schema">The database schema to which the table belongs.</param>
		/// <returns>A table.</returns>
		private static TableInfo FindTable( IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dataSourceView, string name, string schema )
		{
			// If no table matches, this returns null instead of throwing.
			return GetDbTables( generatorFactory, userContextProvider, dataSourceView, new SchemaFilter( schema, name ) ).FirstOrDefault();
		}

		private static IEnumerable<TableInfo> GetDbTables( IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dataSourceView, SchemaFilter filter )
		{
			// The schema call can return items that are not tables. OfType keeps only the
			// TableItem entries and drops the rest.
			var tables = dataSourceView.GetSchema( SchemaType.Tables, filter, userContextProvider ).OfType<TableItem>();
			return tables.Select( x => Convert( generatorFactory, dataSourceView, x ) );
		}

		/// <summary>
		/// Gets the table information.
		/// </summary>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="dataSourceView">The data source view that contains the tables.</param>
		/// <param name="type">The table type to select.</param>
		/// <returns>The collection of table information.</returns>
		private static IEnumerable<TableInfo> GetDsvTables( IGeneratorFactory generatorFactory, RelationalDataSourceView dataSourceView, TableType type )
		{
			// This reads only the tables stored in the view itself and never queries the database.
			return dataSourceView.Tables.Where( ( table ) => table.Type == type ).Select( x => Convert( generatorFactory, x ) );
		}

		/// <summary>
		/// Converts the specified table.
		/// </summary>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="table">A relational data source view table.</param>
		/// <returns>A table.</returns>
		private static TableInfo Convert( IGeneratorFactory generatorFactory, Table table )
		{
			// The binding factory is built from the table's own view, so the binding name follows
			// that view's naming.
			var factory = generatorFactory.CreateBindingFactory( table.DataSourceView );

			return new TableInfo
			{
				Binding = factory.CreateBinding( table ).Name,
				FriendlyName = table.FriendlyName,
				Type = table.Type,
				Description = table.Description
			};
		}

		/// <summary>
		/// Converts the specified table.
		/// </summary>
		/// <param name="table">A relational table.</param>
		/// <returns>A table.</returns>
		private static TableInfo Convert( IGeneratorFactory generatorFactory, DataSourceView dataSourceView, TableItem table )
		{
			if ( table == null )
			{
				throw new ArgumentNullException( "table" );
			}

			var info = new TableInfo
			{
				Binding = CreateTableBinding( generatorFactory, dataSourceView, table.Schema, table.Name ),
				FriendlyName = table.Name,
				Type = table is View ? TableType.View : TableType.Table,
				Description = string.Empty
			};

			return info;
		}

		private static string CreateTableBinding( IGeneratorFactory generatorFactory, DataSourceView dsv, string schema, string name )
		{
			var factory = generatorFactory.CreateBindingFactory( dsv );
			return factory.CreateTableBinding( name, schema ).Name;
		}

		/// <summary>
		/// Gets the table data.
		/// </summary>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="userContextProvider">An user context provider accessable by
		/// a connection string.</param>
		/// <param name="model">The data source semantic model that contains the table data.</param>
		/// <param name="binding">The table binding</param>
		/// <returns>Data reader with the table data.</returns>
		public static IDataReader GetTableData( IGeneratorFactory generatorFactory,
			IUserContextProvider userContextProvider, SemanticModel model,
			string binding, GetDataBehavior behavior )
		{
			if ( model == null )
			{
				throw new ArgumentNullException( "model" );
			}
			if ( string.IsNullOrEmpty( binding ) )
			{
				throw new ArgumentNullException( "binding" );
			}

			IDataReader reader;

			// The connection string tokens are resolved only for the duration of this block. The
			// reader is created inside the block and returned once the state has been disposed.
			using ( var dsvState = ConnectionStringFacility.ProcessConnectionStringTokens( model.DataSourceView, userContextProvider ) )
			{
				var dsv = ( RelationalDataSourceView ) model.DataSourceView;
				var table = dsv.Tables.Find( binding );

				// we start order this way because for a large number of tables its much
				// faster then just to call the FindTable( name, schema ) which trying to enumerate all
				// tables and only after find the concrete!
				if ( table != null )
				{
					reader = DataSourceViewManager.GetTableData( model.DataSourceView, table, null, behavior, model.GetCommandTimeout() );
				}
				else
				{
					var dbName = DbTableName.ParseFromBinding( binding );
					// Tables that are not in the view are always read through the first data
					// source. Other data sources are ignored here.
					var ds = dsv.DataSources[ 0 ];
					var desc = new TableDescription( ds.Name, dbName.TableName, dbName.SchemaName, "" );
					reader = desc.GetData( dsv, behavior, model.GetCommandTimeout() );
				}
			}

			return reader;
		}

		/// <summary>
		/// Executes a local SQL query to produce the data.
		/// </summary>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="userContextProvider">An user context provider accessable by
		/// a connection string.</param>
		/// <param name="model">The data source semantic model that contains the table data.</param>
		/// <param name="binding">The table binding</param>
		/// <param name="query">The local SQL query to execute.</param>
		/// <returns>Data reader with the table data.</returns>
		public static IDataReader GetQueryData(
			IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, SemanticModel model,
			string binding, string query, GetDataBehavior behavior )
		{
			if ( model == null )
			{
				throw new ArgumentNullException( "model" );
			}

			// A query or a binding must be given. When both are given, the query wins and the
			// binding is ignored.
			if ( string.IsNullOrEmpty( query ) && string.IsNullOrEmpty( binding ) )
			{
				throw new ArgumentException( "The SQL query and binding cannot be null or empty together." );
			}

			if ( !string.IsNullOrEmpty( query ) )
			{
				using ( var dsvState = ConnectionStringFacility.ProcessConnectionStringTokens( model.DataSourceView, userContextProvider ) )
				{
					var dsv = ( RelationalDataSourceView ) model.DataSourceView;
					var ds = dsv.DataSources.First();

					// The query runs as an ad hoc logical table named "Query" with an empty
					// schema. It is never added to the model.
					var tableDescription = new LogicalTableDescription( ds.Name, "Query", "", query, "" );

					return tableDescription.GetData( dsv, behavior, model.GetCommandTimeout() );
				}
			}
			else
			{
				return GetTableData( generatorFactory, userContextProvider, model, binding, behavior );
			}
		}

		/// <summary>
		/// Inserts a table in the specified semantic model.
		/// </summary>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="userContextProvider">An user context provider accessable by
		/// a connection string.</param>
		/// <param name="model">The semantic model to add table.</param>
		/// <param name="name">The new table name.</param>
		/// <param name="description">The table description.</param>
		/// <param name="binding">The table name with the schema information.</param>
		/// <param name="tableType">A table type (can be a table or a view).</param>
		/// <returns>The table binding.</returns>
		public static string InsertTable( IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider,
			SemanticModel model, string name, string description, string binding, TableType tableType )
		{
			if ( model == null )
			{
				throw new ArgumentNullException( "model" );
			}

			if ( string.IsNullOrEmpty( name ) )
			{
				throw new ArgumentException( "The table name should not be null or empty." );
			}

			if ( string.IsNullOrEmpty( binding ) )
			{
				throw new ArgumentException( "The binding cannot be empty or null to create a table.", "binding" );
			}

			if ( tableType != TableType.View && tableType != TableType.Table )
			{
				throw new ArgumentException( "The table type should be table or view." );
			}

			var dsv = ( RelationalDataSourceView ) model.DataSourceView;
			var dataSource = dsv.DataSources[ 0 ];
			var table = dsv.Tables.Find( binding );

			// A binding that already exists is refreshed and not duplicated, and the same binding
			// is returned either way.
			if ( table != null )
			{
				UpdateTable( generatorFactory, userContextProvider, model, table );
				return binding;
			}

			var dbTable = DbTableName.ParseFromBinding( binding );
			// The requested type decides whether the description is built for a table or for a
			// view.
			var tableDescription = tableType == TableType.Table
				? new QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools.TableDescription( dataSource.Name, dbTable.TableName, dbTable.SchemaName, description )
				: new QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools.ViewDescription( dataSource.Name, dbTable.TableName, dbTable.SchemaName, description );

			var units = new[] { tableDescription };

			var dataSourceViewGenerator = generatorFactory.CreateDataSourceViewGenerator( dataSource, model.GetCommandTimeout(), units );

			using ( var dsvState = ConnectionStringFacility.ProcessConnectionStringTokens( dsv, userContextProvider ) )
			{
				// The generator returns a new view. It is assigned both to the model and to the
				// token state, so the state works with the updated view for the rest of the block.
				model.DataSourceView = dsvState.DataSourceView = dataSourceViewGenerator.GenerateUnits( dsv, units );
			}

			return binding;
		}

		/// <summary>
		/// Inserts a query in the specified semantic model.
		/// </summary>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="userContextProvider">An user context provider accessable by
		/// a connection string.</param>
		/// <param name="model">The semantic model.</param>
		/// <param name="name">The query name.</param>
		/// <param name="description">The query description.</param>
		/// <param name="binding">The query binding.</param>
		/// <param name="query">The SQL query command.</param>
		/// <returns>The query binding.</returns>
		public static string InsertQuery( IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider,
			SemanticModel model, string name, string description, string binding, string query )
		{
			if ( model == null )
			{
				throw new ArgumentNullException( "model" );
			}

			if ( string.IsNullOrEmpty( name ) )
			{
				throw new ArgumentException( "The table name should not be null or empty." );
			}

			if ( string.IsNullOrEmpty( query ) && string.IsNullOrEmpty( binding ) )
			{
				throw new ArgumentException( "The SQL query and binding cannot be null or empty together." );
			}

			var dsv = ( RelationalDataSourceView ) model.DataSourceView;
			var dataSource = dsv.DataSources[ 0 ];
			Table table;

			if ( !string.IsNullOrEmpty( binding ) )
			{
				table = dsv.Tables.Find( binding );
				// If a query already exists under this binding, it is returned unchanged, and the
				// query text passed in is not applied to it.
				if ( table != null )
				{
					return binding;
				}
			}

			// When the name is already taken by a table or procedure, the new query gets a GUID as
			// its internal name. The requested name is kept only as the friendly name.
			var tableName = IsUniqueName( generatorFactory, userContextProvider, dsv, name, "" ) ? name : Guid.NewGuid().ToString();
			var tableDescription = new LogicalTableDescription( dataSource.Name, tableName, "", query, description );
			var units = new[] { tableDescription };

			var dataSourceViewGenerator = generatorFactory.CreateDataSourceViewGenerator( dataSource, model.GetCommandTimeout(), units );

			using ( var dsvState = ConnectionStringFacility.ProcessConnectionStringTokens( dsv, userContextProvider ) )
			{
				dsvState.DataSourceView = dsv = ( RelationalDataSourceView ) dataSourceViewGenerator.GenerateUnits( dsv, units );
			}

			// The query was added with an empty schema, so it is looked up here under that same
			// empty schema.
			table = dsv.Tables.Find( tableName, "" );
			table.FriendlyName = name;
			model.DataSourceView = dsv;

			var factory = generatorFactory.CreateBindingFactory( dsv );
			return factory.CreateBinding( table ).Name;
		}

		/// <summary>
		/// Verifies if there is a table or stored procedure with the same name.
		/// </summary>
		/// <param name="generatorFactory">Factory to create a binding.</param>
		/// <param name="userContextProvider">An user context provider accessable by
		/// a connection string.</param>
		/// <param name="dataSourceView">A data source view.</param>
		/// <param name="name">The name to check.</param>
		/// <param name="schemaName">The schema name where the table will be placed.</param>
		/// <returns>True if the name is unique.</returns>
		private static bool IsUniqueName( IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, RelationalDataSourceView dataSourceView, string name, string schemaName )
		{
			// A name counts as unique only if no view table and no stored procedure in the same
			// schema already uses it.
			return ( dataSourceView.Tables.Find( name, schemaName ) == null )
				&& ( ProcedureDataSource.SelectProcedure( generatorFactory, userContextProvider, dataSourceView, name, schemaName ) == null );
		}

		/// <summary>
		/// Creates a logical relation that can be inserted into a data source view.
		/// </summary>
		/// <param name="dataSourceName">A data source name where both tables belong.</param>
		/// <param name="dataSourceView">A data source view in which the relation is inserted.</param>
		/// <param name="name">The relation name.</param>
		/// <param name="description">The relation description.</param>
		/// <param name="sourceColumns">A collection of columns resolved from a source table.</param>
		/// <param name="targetColumns">A collection of columns resolved from a target table.</param>
		/// <returns>A logical relation description or null if any column has been deleted
		/// from the data source view.</returns>
		private static LogicalRelationDescription BuildRelationDescription( string dataSourceName, RelationalDataSourceView dataSourceView, string name, string description, IEnumerable<Column> sourceColumns, IEnumerable<Column> targetColumns )
		{
			ICollection<Column> source = ResolveColumns( dataSourceView, sourceColumns );
			ICollection<Column> target = ResolveColumns( dataSourceView, targetColumns );

			// If a single column from either side is missing, no relation is built.
			if ( source == null || target == null )
			{
				return null;
			}

			return new LogicalRelationDescription( dataSourceName, "Sidewinder", source, target, name, description );
		}

		/// <summary>
		/// Makes a solid collection of columns from a collection of columns.
		/// </summary>
		/// <param name="dataSourceView">A data source view.</param>
		/// <param name="oldColumns">An old collection of columns.</param>
		/// <returns>A new collection of columns.</returns>
		private static Collection<Column> ResolveColumns( RelationalDataSourceView dataSourceView, IEnumerable<Column> oldColumns )
		{
			// Each column is re-resolved by its database table, schema and column name, so the
			// result points at this view's objects. One column that cannot be found makes the
			// whole result null.
			var newColumns = new Collection<Column>();

			foreach ( Column column in oldColumns )
			{
				var table = dataSourceView.Tables.Find( column.Table.DbTableName, column.Table.DbSchemaName );

				if ( table == null )
				{
					return null;
				}

				var newColumn = table.Columns.Find( column.DbColumnName );

				if ( newColumn == null )
				{
					return null;
				}

				newColumns.Add( newColumn );
			}

			return newColumns;
		}

		internal class ColumnComparer : IEqualityComparer<ColumnComparer.Column>
		{
			internal class Column
			{
				public string Name
				{
					get;
					set;
				}

				public Type DataType
				{
					get;
					set;
				}
			}

			internal static bool AreSame( ICollection<Column> collection1, ICollection<Column> collection2 )
			{
				if ( collection1.Count != collection2.Count )
				{
					return false;
				}

				// The counts are checked first, then every column of the first collection has to
				// find a match by name and type. Intersect drops duplicate entries, so a
				// collection that holds duplicates never compares equal.
				return collection1.Intersect( collection2, new ColumnComparer() ).Count() == collection1.Count;
			}

			public bool Equals( Column x, Column y )
			{
				if ( ReferenceEquals( x, y ) )
				{
					return true;
				}
				if ( ReferenceEquals( x, null ) || ReferenceEquals( y, null ) )
				{
					return false;
				}
				return ( x.Name == y.Name ) && ( x.DataType == y.DataType );
			}

			/// <summary>
			/// The hash uses only the name, which stays consistent with Equals. Columns that differ
			/// only in type land in the same bucket and are then told apart by Equals.
			/// </summary>
			public int GetHashCode( Column parameter )
			{
				if ( ReferenceEquals( parameter, null ) )
				{
					return 0;
				}
				if ( parameter.Name == null )
				{
					return 0;
				}
				return parameter.Name.GetHashCode();
			}
		}
	}
}
