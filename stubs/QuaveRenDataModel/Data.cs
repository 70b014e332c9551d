// Stand-in for the semantic-model library's data access (QuaveRen.DataModel.SemanticModeling.Data):
// connections, commands and readers over the ADO.NET providers installed on this machine, the
// providers by their short names (SQLCLIENT, POSTGRESQL, ...), and the reading of a database's
// tables, columns and procedures.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

namespace QuaveRen.DataModel.SemanticModeling.Data
{
    public enum CommandType { Text, StoredProcedure, TableDirect }

    public enum CommandBehavior { Default, SingleResult, SchemaOnly, SingleRow }

    /// <summary>What a schema read returns; Model: the semantic model a semantic connection is over.</summary>
    public enum SchemaType { Tables, NativeTables, StoredProcedures, Procedure, Function, ForeignKey, Model }

    /// <summary>Limits a schema read to one schema and object name (null: any).</summary>
    public class SchemaFilter
    {
        public SchemaFilter(string schema, string name)
        {
            Schema = schema;
            Name = name;
        }

        public string Schema { get; }
        public string Name { get; }

        internal bool Matches(RelationalSchemaItem item) =>
            (Schema == null || string.Equals(Schema, item.Schema, StringComparison.OrdinalIgnoreCase)) &&
            (Name == null || string.Equals(Name, item.Name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>A table, view or procedure of the database.</summary>
    public class RelationalSchemaItem
    {
        public string Schema { get; set; }
        public string Name { get; set; }
    }

    public class TableItem : RelationalSchemaItem
    {
        public List<Column> Columns { get; } = new List<Column>();
    }

    public class View : TableItem { }

    /// <summary>One column pair of a foreign key: the referencing and the referenced column.</summary>
    public class ForeignKeyColumn
    {
        public ColumnReference Source { get; set; }
        public ColumnReference Target { get; set; }
    }

    public class ColumnReference
    {
        public string TableSchema { get; set; }
        public string TableName { get; set; }
        public string ColumnName { get; set; }
    }

    /// <summary>A foreign key of the database, by its column pairs.</summary>
    public class ForeignKey : RelationalSchemaItem
    {
        public List<ForeignKeyColumn> Relations { get; } = new List<ForeignKeyColumn>();
    }

    public class Procedure : RelationalSchemaItem
    {
        public List<QuaveRen.DataModel.RelationalProvider.Definition.Parameter> Parameters { get; } = new List<QuaveRen.DataModel.RelationalProvider.Definition.Parameter>();
    }

    public interface IDataParameter
    {
        string Name { get; set; }
        object Value { get; set; }
    }

    public interface IDbCommand : IDisposable
    {
        string CommandText { get; set; }
        CommandType CommandType { get; set; }
        int? CommandTimeout { get; set; }
        IList<IDataParameter> Parameters { get; }
        IDataParameter CreateParameter();
        IDataReader ExecuteReader();
        IDataReader ExecuteReader(CommandBehavior behavior);
        void Cancel();
    }

    public interface IDbTransaction : IDisposable
    {
        void Commit();
        void Rollback();
    }

    public interface IDataReader : IDisposable
    {
        bool Read();
        bool NextResult();
        object this[int ordinal] { get; }
        int FieldCount { get; }
        /// <summary>The columns of the current result.</summary>
        IEnumerable<object> GetSchema();
        /// <summary>The column's index, or -1.</summary>
        int GetOrdinal(string name);
        Type GetFieldType(int ordinal);
        /// <summary>The column's value, null for a database null.</summary>
        object GetValue(int ordinal);
        IDataReader GetData(int ordinal);
    }

    public interface IDbConnection : IDisposable
    {
        void Open();
        void Close();
        IDbCommand CreateCommand();
        /// <summary>Begins a transaction that the connection's commands run in until it ends.</summary>
        IDbTransaction BeginTransaction();
        /// <summary>The database's tables, procedures or relations (TableItem, Procedure, ForeignKey items).</summary>
        IEnumerable<object> GetDataSourceSchema(SchemaType schemaType, SchemaFilter filter = null);
    }

    /// <summary>An ADO.NET provider under the library's short name.</summary>
    public class DataProviderFactory
    {
        public DataProviderFactory(string name, string invariantName, SyntaxProvider syntax)
        {
            Name = name;
            InvariantName = invariantName;
            _syntax = syntax;
        }

        readonly SyntaxProvider _syntax;

        public string Name { get; }
        public string InvariantName { get; }

        public SyntaxProvider CreateSyntaxProvider() => _syntax;

        public IDbConnection CreateConnection(string connectionString, int? commandTimeout = null)
        {
            var connection = DbProviderFactories.GetFactory(InvariantName).CreateConnection();
            connection.ConnectionString = connectionString;
            return new DbConnectionAdapter(connection, commandTimeout);
        }
    }

    /// <summary>The providers the library knows, those of them whose ADO.NET provider is installed being registered.</summary>
    public static class DataProviderRegistry
    {
        static readonly DataProviderFactory[] Known =
        {
            new DataProviderFactory("SQLCLIENT", "System.Data.SqlClient", new SyntaxProvider("[{0}]", "@{0}")),
            new DataProviderFactory("POSTGRESQL", "Npgsql", new SyntaxProvider("\"{0}\"", ":{0}")),
            new DataProviderFactory("MYSQL", "MySql.Data.MySqlClient", new SyntaxProvider("`{0}`", "@{0}")),
            new DataProviderFactory("ORACLE", "Oracle.ManagedDataAccess.Client", new SyntaxProvider("\"{0}\"", ":{0}")),
            new DataProviderFactory("SQLITE", "System.Data.SQLite", new SyntaxProvider("\"{0}\"", "@{0}")),
            new DataProviderFactory("SQLITE", "Mono.Data.Sqlite", new SyntaxProvider("\"{0}\"", "@{0}")),
        };

        public static IEnumerable<KeyValuePair<string, DataProviderFactory>> GetRegisteredProviderFactories()
        {
            var installed = DbProviderFactories.GetFactoryClasses().Rows.Cast<System.Data.DataRow>().Select(row => (string)row["InvariantName"]).ToArray();
            return Known.Where(f => installed.Contains(f.InvariantName)).Select(f => new KeyValuePair<string, DataProviderFactory>(f.Name, f)).ToArray();
        }

        /// <summary>The registered provider of that name, or null.</summary>
        public static DataProviderFactory GetFactory(string name) =>
            GetRegisteredProviderFactories().FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
    }

    /// <summary>Connection strings that name their provider: "Provider=POSTGRESQL;Host=...".</summary>
    public class DbConnectionFactory : QuaveRen.DataModel.SemanticModeling.Extensibility.Generation.IDbConnectionFactory
    {
        const string ProviderKey = "Provider";

        /// <summary>The connection string's provider, or "Unknown".</summary>
        public static string ParseProvider(string connectionString)
        {
            var builder = new DbConnectionStringBuilder();
            try
            {
                builder.ConnectionString = connectionString;
            }
            catch (ArgumentException)
            {
                return "Unknown";
            }
            return builder.TryGetValue(ProviderKey, out var provider) && !string.IsNullOrEmpty(provider as string) ? (string)provider : "Unknown";
        }

        /// <summary>A connection of the string's provider over the rest of the string; throws InvalidOperationException for a provider that isn't registered.</summary>
        public IDbConnection Create(string connectionString, int? commandTimeout)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var provider = ParseProvider(connectionString);
            var factory = DataProviderRegistry.GetFactory(provider)
                ?? throw new InvalidOperationException($"Data provider '{provider}' is not registered.");
            builder.Remove(ProviderKey);
            return factory.CreateConnection(builder.ConnectionString, commandTimeout);
        }
    }

    sealed class DbConnectionAdapter : IDbConnection
    {
        readonly DbConnection _connection;
        readonly int? _commandTimeout;

        public DbConnectionAdapter(DbConnection connection, int? commandTimeout)
        {
            _connection = connection;
            _commandTimeout = commandTimeout;
        }

        public void Open() => _connection.Open();
        public void Close() => _connection.Close();
        public void Dispose() => _connection.Dispose();

        public IDbCommand CreateCommand() => new DbCommandAdapter(_connection.CreateCommand(), this) { CommandTimeout = _commandTimeout };

        /// <summary>The transaction begun last, while it is neither committed nor rolled back.</summary>
        internal DbTransaction Transaction => _transaction?.Connection != null ? _transaction : null;

        DbTransaction _transaction;

        public IDbTransaction BeginTransaction() => new DbTransactionAdapter(_transaction = _connection.BeginTransaction());

        public IEnumerable<object> GetDataSourceSchema(SchemaType schemaType, SchemaFilter filter = null)
        {
            IEnumerable<RelationalSchemaItem> items;
            switch (schemaType)
            {
                case SchemaType.Tables:
                case SchemaType.NativeTables:
                    items = ReadTables();
                    break;
                case SchemaType.StoredProcedures:
                case SchemaType.Procedure:
                case SchemaType.Function:
                    items = _connection.GetSchema("Procedures").Rows.Cast<System.Data.DataRow>()
                        .Select(row => new Procedure { Schema = Text(row, "ROUTINE_SCHEMA", "PROCEDURE_SCHEMA"), Name = Text(row, "ROUTINE_NAME", "PROCEDURE_NAME") }).ToArray();
                    break;
                default:
                    items = new RelationalSchemaItem[0];
                    break;
            }
            return items.Where(item => filter == null || filter.Matches(item)).ToArray();
        }

        IEnumerable<RelationalSchemaItem> ReadTables()
        {
            var tables = _connection.GetSchema("Tables").Rows.Cast<System.Data.DataRow>()
                .Select(row =>
                {
                    var table = (Text(row, "TABLE_TYPE") ?? "").Contains("VIEW") ? new View() : new TableItem();
                    table.Schema = Text(row, "TABLE_SCHEMA", "TABLE_SCHEM");
                    table.Name = Text(row, "TABLE_NAME");
                    return table;
                })
                .ToArray();
            foreach (System.Data.DataRow row in _connection.GetSchema("Columns").Rows)
            {
                var table = tables.FirstOrDefault(t => t.Name == Text(row, "TABLE_NAME") && t.Schema == Text(row, "TABLE_SCHEMA", "TABLE_SCHEM"));
                table?.Columns.Add(new Column
                {
                    Name = Text(row, "COLUMN_NAME"),
                    DataType = SqlTypes.ToClrType(Text(row, "DATA_TYPE", "TYPE_NAME")),
                    Size = int.TryParse(Text(row, "CHARACTER_MAXIMUM_LENGTH", "COLUMN_SIZE"), out var size) ? size : 0
                });
            }
            return tables;
        }

        static string Text(System.Data.DataRow row, params string[] columns)
        {
            var column = columns.FirstOrDefault(row.Table.Columns.Contains);
            return column == null || row[column] is DBNull ? null : Convert.ToString(row[column]);
        }
    }

    sealed class DbCommandAdapter : IDbCommand
    {
        readonly DbCommand _command;
        readonly DbConnectionAdapter _connection;

        public DbCommandAdapter(DbCommand command, DbConnectionAdapter connection)
        {
            _command = command;
            _connection = connection;
        }

        public string CommandText { get => _command.CommandText; set => _command.CommandText = value; }

        public CommandType CommandType
        {
            get => _command.CommandType == System.Data.CommandType.StoredProcedure ? CommandType.StoredProcedure : CommandType.Text;
            set => _command.CommandType = value == CommandType.StoredProcedure ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
        }

        public int? CommandTimeout { get; set; }
        public IList<IDataParameter> Parameters { get; } = new List<IDataParameter>();

        public IDataParameter CreateParameter() => new Parameter();

        public IDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            _command.Transaction = _connection.Transaction;
            if (CommandTimeout.HasValue)
                _command.CommandTimeout = CommandTimeout.Value;
            foreach (var parameter in Parameters)
            {
                var dbParameter = _command.CreateParameter();
                dbParameter.ParameterName = parameter.Name;
                dbParameter.Value = parameter.Value ?? DBNull.Value;
                _command.Parameters.Add(dbParameter);
            }
            return new DataReaderAdapter(_command.ExecuteReader(
                behavior == CommandBehavior.SchemaOnly ? System.Data.CommandBehavior.SchemaOnly :
                behavior == CommandBehavior.SingleRow ? System.Data.CommandBehavior.SingleRow :
                behavior == CommandBehavior.SingleResult ? System.Data.CommandBehavior.SingleResult : System.Data.CommandBehavior.Default));
        }

        public void Cancel() => _command.Cancel();

        public void Dispose() => _command.Dispose();

        sealed class Parameter : IDataParameter
        {
            public string Name { get; set; }
            public object Value { get; set; }
        }
    }

    sealed class DataReaderAdapter : IDataReader
    {
        readonly DbDataReader _reader;

        public DataReaderAdapter(DbDataReader reader)
        {
            _reader = reader;
        }

        public bool Read() => _reader.Read();
        public bool NextResult() => _reader.NextResult();
        public object this[int ordinal] => _reader[ordinal];
        public int FieldCount => _reader.FieldCount;
        public void Dispose() => _reader.Dispose();

        public IEnumerable<object> GetSchema() => Enumerable.Range(0, _reader.FieldCount)
            .Select(i => new Column { Name = _reader.GetName(i), DataType = _reader.GetFieldType(i) }).ToArray();

        public int GetOrdinal(string name) => Enumerable.Range(0, _reader.FieldCount).Where(i => _reader.GetName(i) == name).DefaultIfEmpty(-1).First();
        public Type GetFieldType(int ordinal) => _reader.GetFieldType(ordinal);
        public object GetValue(int ordinal) => _reader.IsDBNull(ordinal) ? null : _reader.GetValue(ordinal);
        public IDataReader GetData(int ordinal) => new DataReaderAdapter(_reader.GetData(ordinal));
    }

    sealed class DbTransactionAdapter : IDbTransaction
    {
        readonly DbTransaction _transaction;

        public DbTransactionAdapter(DbTransaction transaction)
        {
            _transaction = transaction;
        }

        public void Commit() => _transaction.Commit();
        public void Rollback() => _transaction.Rollback();
        public void Dispose() => _transaction.Dispose();
    }

    /// <summary>The .NET type of a database's type name.</summary>
    static class SqlTypes
    {
        public static Type ToClrType(string typeName)
        {
            var name = (typeName ?? "").ToLowerInvariant();
            if (name.Contains("char") || name.Contains("text") || name == "xml" || name == "uniqueidentifier" || name == "uuid") return typeof(string);
            if (name == "bigint" || name == "int8") return typeof(long);
            if (name.Contains("int")) return typeof(int);
            if (name.Contains("date") || name.Contains("time")) return typeof(DateTime);
            if (name == "bit" || name.StartsWith("bool")) return typeof(bool);
            if (name.Contains("decimal") || name.Contains("numeric") || name.Contains("money")) return typeof(decimal);
            if (name.Contains("float") || name.Contains("double") || name == "real") return typeof(double);
            return typeof(byte[]);
        }
    }
}

namespace QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition
{
    /// <summary>How a database writes a quoted name ({0}) and a parameter reference ({0}).</summary>
    public class SyntaxProvider
    {
        public SyntaxProvider(string delimitedIdentifierFormat, string parameterReferenceFormat)
        {
            DelimitedIdentifierFormat = delimitedIdentifierFormat;
            ParameterReferenceFormat = parameterReferenceFormat;
        }

        public string DelimitedIdentifierFormat { get; }
        public string ParameterReferenceFormat { get; }
    }

    /// <summary>A column as the database describes it.</summary>
    public class Column
    {
        public string Name { get; set; }
        public Type DataType { get; set; }
        public int Size { get; set; }
    }
}
