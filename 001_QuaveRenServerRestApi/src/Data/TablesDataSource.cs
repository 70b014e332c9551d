using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools;
using QuaveRen.DataModel.SemanticModeling.Data.Definition;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using RelationalDataSourceViewManager = QuaveRen.DataModel.RelationalProvider.DataSourceViewManager;
using Column = QuaveRen.DataModel.RelationalProvider.Definition.Column;
using Table = QuaveRen.DataModel.RelationalProvider.Definition.Table;

namespace QuaveRen.Server.RestApi.Data
{
    #region Support namespace entities

    internal static partial class TablesDataSource
    {
        #region Implementation of Tables REST service

        /// <summary>
        /// Returns all tables defined in particular <see cref="QuaveRen.DataModel.RelationalProvider.Definition.RelationalDataSourceView"/>.
        /// </summary>
        /// <param name="generatorFactory">The factory to create underlying data structures.</param>
        /// <param name="userContextProvider">The <see cref="IUserContextProvider"/> providing user restrictions.</param>
        /// <param name="dataSourceView">The data source view to filter and retrieve tables.</param>
        /// <returns>An instance of <see cref="IEnumerable{TableInfo}"/> which is table list.</returns>
        public static IEnumerable<TableInfo> SelectTables(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, RelationalDataSourceView dataSourceView)
        {
            if (dataSourceView == null) { throw new ArgumentNullException("dataSourceView"); }
            IEnumerable<TableInfo> dbTables = GetDbTables(generatorFactory, userContextProvider, dataSourceView, null);
            IEnumerable<TableInfo> dsvTables = GetDsvTables(generatorFactory, dataSourceView, TableType.Query);
            var procedures = ProcedureDataSource.SelectProcedures(generatorFactory, userContextProvider, dataSourceView);
            return dbTables.Concat(procedures).Concat(dsvTables).OrderBy(x => x.Type).ThenBy(x => x.FriendlyName);
        }

        /// <summary>
        /// Returns table based on the table binding.
        /// </summary>
        /// <param name="generatorFactory">The factory to create underlying data structures.</param>
        /// <param name="userContextProvider">The <see cref="IUserContextProvider"/> providing user restrictions.</param>
        /// <param name="dsv">The data source view to search the table in.</param>
        /// <param name="binding">The binding to select table.</param>
        /// <returns>An instance of <see cref="TableInfo"/>.</returns>
        public static TableInfo SelectTable(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dsv, string binding)
        {
            return FindTable(generatorFactory, userContextProvider, dsv, binding);
        }

        /// <summary>
        /// Selects the information of a table by the report model and the empty synchronizable report item identifier.
        /// </summary>
        /// <param name="generatorFactory">The generator factory to create underlying data structures.</param>
        /// <param name="model">The report model which found items to check.</param>
        /// <param name="entityId">The empty synchronizable report item identifier.</param>
        /// <returns>An instance of <see cref="TableInfo"/>.</returns>
        public static TableInfo SelectTable(IGeneratorFactory generatorFactory, SemanticModel model, string entityId)
        {
            var dataSourceView = (RelationalDataSourceView)model.DataSourceView;
            var item = model.FindItem<Entity>(new Guid(entityId));
            Table table = dataSourceView.Tables.Find(item.Binding.Name);
            return Convert(generatorFactory, table);
        }

        private static TableInfo FindTable(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dataSourceView, string binding)
        {
            var tableName = DbTableName.ParseFromBinding(binding);
            return FindTable(
                generatorFactory, userContextProvider, dataSourceView,
                tableName.TableName, tableName.SchemaName);
        }

        private static TableInfo FindTable(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dataSourceView, string name, string schema)
        {
            var filter = new SchemaFilter(schema, name);
            return GetDbTables(generatorFactory, userContextProvider, dataSourceView, filter).FirstOrDefault();
        }

        private static IEnumerable<TableInfo> GetDbTables(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, DataSourceView dataSourceView, SchemaFilter filter)
        {
            var dbTables = dataSourceView.GetSchema(SchemaType.Tables, filter, userContextProvider).OfType<TableItem>();
            return dbTables.Select(x => Convert(generatorFactory, dataSourceView, x));
        }

        private static IEnumerable<TableInfo> GetDsvTables(IGeneratorFactory generatorFactory, RelationalDataSourceView dataSourceView, TableType type)
        {
            return dataSourceView.Tables.Where(table => table.Type == type).Select(x => Convert(generatorFactory, x));
        }

        private static TableInfo Convert(IGeneratorFactory generatorFactory, Table table)
        {
            var bindingFactory = generatorFactory.CreateBindingFactory(table.DataSourceView);
            return new TableInfo
            {
                Binding = bindingFactory.CreateBinding(table).Name,
                FriendlyName = table.FriendlyName,
                Type = table.Type,
                Description = table.Description
            };
        }

        private static TableInfo Convert(IGeneratorFactory generatorFactory, DataSourceView dataSourceView, TableItem table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            return new TableInfo
            {
                Binding = CreateTableBinding(generatorFactory, dataSourceView, table.Schema, table.Name),
                FriendlyName = table.Name,
                Type = table is View ? TableType.View : TableType.Table,
                Description = string.Empty
            };
        }

        private static string CreateTableBinding(IGeneratorFactory generatorFactory, DataSourceView dsv, string schema, string name)
        {
            return generatorFactory.CreateBindingFactory(dsv).CreateTableBinding(name, schema).Name;
        }

        /// <summary>
        /// Returns a data set of the selected table.
        /// </summary>
        /// <param name="generatorFactory">The report model extension facade to create underlying data structures.</param>
        /// <param name="userContextProvider">The <see cref="IUserContextProvider"/> providing user restrictions.</param>
        /// <param name="model">The report model which contains the table.</param>
        /// <param name="binding">The binding to select table.</param>
        /// <param name="behavior">The <see cref="GetDataBehavior"/> value indicating whether the method will throw an exception on fail or verify connection.</param>
        /// <returns>An instance of <see cref="IDataReader"/> interface which contains the table data after query is executed.</returns>
        public static IDataReader GetTableData(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, SemanticModel model, string binding, GetDataBehavior behavior)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (string.IsNullOrEmpty(binding))
            {
                throw new ArgumentNullException("binding");
            }

            using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(model.DataSourceView, userContextProvider))
            {
                var dataSourceView = (RelationalDataSourceView)model.DataSourceView;
                Table table = dataSourceView.Tables.Find(binding);
                if (table != null)
                {
                    return RelationalDataSourceViewManager.GetTableData(model.DataSourceView, table, null, behavior, model.GetCommandTimeout());
                }

                var tableName = DbTableName.ParseFromBinding(binding);
                var sqlTable = new TableDescription(
                    dataSourceView.DataSources[0].Name, tableName.TableName, tableName.SchemaName,
                    string.Empty);
                return sqlTable.GetData(dataSourceView, behavior, model.GetCommandTimeout());
            }
        }

        /// <summary>
        /// Returns a data set of the selected query.
        /// </summary>
        /// <param name="generatorFactory">The report model extension facade to create underlying data structures.</param>
        /// <param name="userContextProvider">The <see cref="IUserContextProvider"/> providing user restrictions.</param>
        /// <param name="model">The report model which contains the table.</param>
        /// <param name="binding">The binding to select table.</param>
        /// <param name="query">A SQL query to select data.</param>
        /// <param name="behavior">The <see cref="GetDataBehavior"/> value indicating whether the method will throw an exception on fail or verify connection.</param>
        /// <returns>An instance of <see cref="IDataReader"/> interface which contains the query data after query is executed.</returns>
        public static IDataReader GetQueryData(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, SemanticModel model, string binding, string query, GetDataBehavior behavior)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (string.IsNullOrEmpty(query) && string.IsNullOrEmpty(binding))
            {
                throw new ArgumentException("The SQL query and binding cannot be null or empty together.");
            }

            if (!string.IsNullOrEmpty(query))
            {
                using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(model.DataSourceView, userContextProvider))
                {
                    var dataSourceView = (RelationalDataSourceView)model.DataSourceView;
                    var queryTable = new LogicalTableDescription(
                       dataSourceView.DataSources.First().Name, "Query", string.Empty, query, string.Empty);
                    return queryTable.GetData(dataSourceView, behavior, model.GetCommandTimeout());
                }
            }

            return GetTableData(generatorFactory, userContextProvider, model, binding, behavior);
        }

        /// <summary>
        /// Creates a new table in the data source.
        /// </summary>
        /// <param name="generatorFactory">The report model extension facade to create underlying data structures.</param>
        /// <param name="userContextProvider">The <see cref="IUserContextProvider"/> providing user restrictions.</param>
        /// <param name="model">The report model which contains the table.</param>
        /// <param name="name">The table name.</param>
        /// <param name="description">The table description.</param>
        /// <param name="binding">The binding to select table.</param>
        /// <param name="tableType">The <see cref="TableType"/> value that indicates table type.</param>
        /// <returns>An instance of strings representing a table binding.</returns>
        public static string InsertTable(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, SemanticModel model, string name, string description, string binding, TableType tableType)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("The table name should not be null or empty.");
            }

            if (string.IsNullOrEmpty(binding))
            {
                throw new ArgumentException("The binding cannot be empty or null to create a table.", "binding");
            }

            if (tableType != TableType.View && tableType != TableType.Table)
            {
                throw new ArgumentException("The table type should be table or view.");
            }

            var dataSourceView = (RelationalDataSourceView)model.DataSourceView;
            DataSource dataSource = dataSourceView.DataSources[0];
            Table table = dataSourceView.Tables.Find(binding);
            if (table != null)
            {
                UpdateTable(generatorFactory, userContextProvider, model, table);
                return binding;
            }

            DbTableName tableName = DbTableName.ParseFromBinding(binding);
            TableDescription tableDescription = tableType == TableType.Table
                ? new TableDescription(dataSource.Name, tableName.TableName, tableName.SchemaName, description)
                : new ViewDescription(dataSource.Name, tableName.TableName, tableName.SchemaName, description);
            TableDescription[] tableDescriptions = { tableDescription };
            var dataSourceViewGenerator = generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), tableDescriptions);
            using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(dataSourceView, userContextProvider))
            {
                model.DataSourceView = state.DataSourceView = dataSourceViewGenerator.GenerateUnits(dataSourceView, tableDescriptions);
            }

            return binding;
        }

        /// <summary>
        /// Creates a new query table in the data source.
        /// </summary>
        /// <param name="generatorFactory">The report model extension facade to create underlying data structures.</param>
        /// <param name="userContextProvider">The <see cref="IUserContextProvider"/> providing user restrictions.</param>
        /// <param name="model">The report model which contains the table.</param>
        /// <param name="name">The table name.</param>
        /// <param name="description">The table description.</param>
        /// <param name="binding">The binding to select query.</param>
        /// <param name="query">A SQL query to select data.</param>
        /// <returns>An instance of strings representing a binding of the query.</returns>
        public static string InsertQuery(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, SemanticModel model, string name, string description, string binding, string query)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("The table name should not be null or empty.");
            }

            if (string.IsNullOrEmpty(query) && string.IsNullOrEmpty(binding))
            {
                throw new ArgumentException("The SQL query and binding cannot be null or empty together.");
            }

            var dataSourceView = (RelationalDataSourceView)model.DataSourceView;
            DataSource dataSource = dataSourceView.DataSources[0];
            Table table;
            if (!string.IsNullOrEmpty(binding))
            {
                table = dataSourceView.Tables.Find(binding);
                if (table != null)
                {
                    return binding;
                }
            }

            string tableName = IsUniqueName(generatorFactory, userContextProvider, dataSourceView, name, string.Empty) ? name : Guid.NewGuid().ToString();
            LogicalTableDescription queryDescription = new LogicalTableDescription(dataSource.Name, tableName, string.Empty, query, description);
            LogicalTableDescription[] queryDescriptions = { queryDescription };
            var dataSourceViewGenerator = generatorFactory.CreateDataSourceViewGenerator(dataSource, model.GetCommandTimeout(), queryDescriptions);
            using (var state = ConnectionStringFacility.ProcessConnectionStringTokens(dataSourceView, userContextProvider))
            {
                state.DataSourceView = dataSourceView = (RelationalDataSourceView)dataSourceViewGenerator.GenerateUnits(dataSourceView, queryDescriptions);
            }

            table = dataSourceView.Tables.Find(tableName, string.Empty);
            table.FriendlyName = name;
            model.DataSourceView = dataSourceView;
            return generatorFactory.CreateBindingFactory(dataSourceView).CreateBinding(table).Name;
        }

        private static bool IsUniqueName(IGeneratorFactory generatorFactory, IUserContextProvider userContextProvider, RelationalDataSourceView dataSourceView, string name, string schemaName)
        {
            return dataSourceView.Tables.Find(name, schemaName) == null
                && ProcedureDataSource.SelectProcedure(generatorFactory, userContextProvider, dataSourceView, name, schemaName) == null;
        }
        #endregion
        #region Support methods

        private static LogicalRelationDescription BuildRelationDescription(
            string dataSourceName, RelationalDataSourceView dataSourceView, string name, string description,
            IEnumerable<Column> sourceColumns, IEnumerable<Column> targetColumns)
        {
            Collection<Column> sourceColumns2 = ResolveColumns(dataSourceView, sourceColumns);
            Collection<Column> targetColumns2 = ResolveColumns(dataSourceView, targetColumns);
            if (sourceColumns2 == null || targetColumns2 == null) return null;

            return new LogicalRelationDescription(
                dataSourceName, "Sidewinder", sourceColumns2, targetColumns2, name,
                description);
        }

        private static Collection<Column> ResolveColumns(RelationalDataSourceView dataSourceView, IEnumerable<Column> oldColumns)
        {
            Collection<Column> info = new Collection<Column>();
            foreach (var oldColumn in oldColumns)
            {
                var oldTable = oldColumn.Table;
                var table = dataSourceView.Tables.Find(oldTable.DbTableName, oldTable.DbSchemaName);
                if (table == null) return null;

                var column = table.Columns.Find(oldColumn.DbColumnName);
                if (column == null) return null;

                info.Add(column);
            }

            return info;
        }
        #endregion

        #region Support types
        internal class ColumnComparer : IEqualityComparer<ColumnComparer.Column>
        {
            internal static bool AreSame(ICollection<Column> collection1, ICollection<Column> collection2)
            {
                if (collection1.Count != collection2.Count) return false;

                return collection1.Intersect(collection2, new ColumnComparer()).Count() == collection1.Count;
            }

            public bool Equals(Column x, Column y)
            {
                if (x == y) return true;
                if (x == null || y == null) return false;

                return x.Name == y.Name && x.DataType == y.DataType;
            }

            public int GetHashCode(Column parameter)
            {
                if (parameter == null) return 0;
                if (parameter.Name == null) return 0;

                return parameter.Name.GetHashCode();
            }

            internal class Column
            {
                public string Name { get; set; }

                public Type DataType { get; set; }
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Represents the table info which is used to transfer data to and from client.
    /// </summary>
    public class TableInfo
    {
        /// <summary>
        /// Gets or sets the table binding.
        /// </summary>
        public string Binding { get; set; }

        /// <summary>
        /// Gets or sets the table display name.
        /// </summary>
        public string FriendlyName;

        /// <summary>
        /// Gets or sets the table type.
        /// </summary>
        public TableType Type { get; set; }

        /// <summary>
        /// Gets or sets the table description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Checks whether the TableItem is restricted.
        /// </summary>
        public bool IsRestricted { get; set; }
    }
}
