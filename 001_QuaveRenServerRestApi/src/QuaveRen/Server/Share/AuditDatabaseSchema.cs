/*
 * Describes four audit tables as column contracts, and each database provider subclass supplies
 * its own native type names for them. AuditDatabaseSchemaFactory gets the provider's syntax
 * provider from DataProviderRegistry and picks the matching subclass by provider name. Validate
 * compares the contracts with the tables the connection reports and returns one error per
 * mismatch. Apply issues CREATE TABLE for each contract that has no table yet. Cleanup deletes
 * rows dated before a cut-off, then SemanticAttribute rows left without a RequestInfo row. All
 * three read the same Tables list, and every name in the SQL they build goes through the syntax
 * provider's delimited identifier format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.RelationalModel;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

namespace QuaveRen.Server.Share
{
    /// <summary>
    /// Native type names GetDbType uses for the SQLCLIENT provider; string columns get their size
    /// appended, as in NVARCHAR(50).
    /// </summary>
    internal class MsSqlAuditDatabaseSchema : AuditDatabaseSchema
    {

        public MsSqlAuditDatabaseSchema(SyntaxProvider syntaxProvider) : base(syntaxProvider) { }

        protected override string IntNativeType => "INT";
        protected override string DateNativeType => "DATETIME";
        protected override string StringNativeType => "NVARCHAR";
    }

    internal class MySqlAuditDatabaseSchema : AuditDatabaseSchema
    {

        public MySqlAuditDatabaseSchema(SyntaxProvider syntaxProvider) : base(syntaxProvider) { }

        protected override string IntNativeType => "INTEGER";
        protected override string DateNativeType => "DATETIME";
        protected override string StringNativeType => "NVARCHAR";
    }

    /// <summary>
    /// Oracle variant: text columns become NVARCHAR2(n) and dates TIMESTAMP.
    /// </summary>
    internal class OracleAuditDatabaseSchema : AuditDatabaseSchema
    {

        public OracleAuditDatabaseSchema(SyntaxProvider syntaxProvider) : base(syntaxProvider) { }

        protected override string IntNativeType => "INT";
        protected override string DateNativeType => "TIMESTAMP";
        protected override string StringNativeType => "NVARCHAR2";
    }

    /// <summary>
    /// Uses the same type names as CtreeAuditDatabaseSchema: INTEGER, TIMESTAMP and VARCHAR.
    /// </summary>
    internal class PostgreAuditDatabaseSchema : AuditDatabaseSchema
    {

        public PostgreAuditDatabaseSchema(SyntaxProvider syntaxProvider) : base(syntaxProvider) { }

        protected override string IntNativeType => "INTEGER";
        protected override string DateNativeType => "TIMESTAMP";
        protected override string StringNativeType => "VARCHAR";
    }

    internal class CtreeAuditDatabaseSchema : AuditDatabaseSchema
    {

        public CtreeAuditDatabaseSchema(SyntaxProvider syntaxProvider) : base(syntaxProvider) { }

        protected override string IntNativeType => "INTEGER";
        protected override string DateNativeType => "TIMESTAMP";
        protected override string StringNativeType => "VARCHAR";
    }

    internal static class AuditDatabaseSchemaFactory
    {
        /// <summary>
        /// The registry lookup comes first, so an unregistered name throws the general Exception
        /// even when the switch lists it, while a registered name the switch lacks throws
        /// NotSupportedException. The switch compares case-sensitively, so "MYSQL" matches and
        /// "MySql" does not.
        /// </summary>
        public static AuditDatabaseSchema CreateSchema(string providerName)
        {
            var dataProviderFactory = DataProviderRegistry.GetFactory(providerName);
            if (dataProviderFactory == null)
                throw new Exception("Data provider is not registred.");
            var syntaxProvider = dataProviderFactory.CreateSyntaxProvider();

            switch (providerName)
            {
                case "SQLCLIENT":
                    return new MsSqlAuditDatabaseSchema(syntaxProvider);
                case "MYSQL":
                    return new MySqlAuditDatabaseSchema(syntaxProvider);
                case "ORACLE":
                    return new OracleAuditDatabaseSchema(syntaxProvider);
                case "POSTGRESQL":
                    return new PostgreAuditDatabaseSchema(syntaxProvider);
                case "CTREE":
                    return new CtreeAuditDatabaseSchema(syntaxProvider);
                default:
                    throw new NotSupportedException($"Audit schema for provider '{providerName}' is not supported.");
            }
        }
    }

    internal abstract class AuditDatabaseSchema
    {

        /// <summary>
        /// The constructor names the contracts with these constants, and Cleanup finds its four
        /// tables by exact comparison with them.
        /// </summary>
        const string RequestInfoTableName = "RequestInfo";
        const string OperationInfoTableName = "OperationInfo";
        const string ServiceRecordTableName = "ServiceRecord";
        const string SemanticAttributeTableName = "SemanticAttribute";

        /// <summary>
        /// Contract list that Validate, Apply and Cleanup all read; the constructor fills it, and
        /// the Tables setter can replace it.
        /// </summary>
        IEnumerable<TableContract> _tables;

        internal class TableContract
        {
            public string TableName { get; set; }

            public IEnumerable<ColumnContract> Columns { get; set; }
        }

        internal class ColumnContract
        {
            public string Name { get; set; }

            public Type Type { get; set; }

            /// <summary>
            /// Character length. TableApply appends it to string columns, and Validate treats it as
            /// a minimum; non-string contracts leave it at 0.
            /// </summary>
            public int Size { get; set; }

            /// <summary>
            /// The CREATE statement carries no key constraint; CleanupByReference reads this flag
            /// to choose the column it matches on.
            /// </summary>
            public bool IsPrimaryKey { get; set; }
        }

        /// <summary>
        /// Replacing the list changes what all three operations work on, and Cleanup then needs all
        /// four table names to remain or its First calls throw InvalidOperationException.
        /// </summary>
        internal IEnumerable<TableContract> Tables
        {
            get => _tables;
            set => _tables = value;
        }

        protected SyntaxProvider SyntaxProvider { get; private set; }

        /// <summary>
        /// Native type names that GetDbType returns for int, DateTime and string columns.
        /// </summary>
        protected abstract string IntNativeType { get; }
        protected abstract string DateNativeType { get; }
        protected abstract string StringNativeType { get; }

        /// <summary>
        /// Rejects a null syntax provider at once, because every identifier and parameter name in
        /// the generated SQL is formatted through it.
        /// </summary>
        protected AuditDatabaseSchema(SyntaxProvider syntaxProvider)
        {
            if (syntaxProvider == null)
                throw new ArgumentNullException(nameof(syntaxProvider));

            SyntaxProvider = syntaxProvider;

            // Each table starts with a 50-character RequestID column marked as primary key, which
            // CleanupByReference matches between SemanticAttribute and RequestInfo.
            _tables = new List<TableContract>
            {
                new TableContract {
                    TableName = RequestInfoTableName,
                    Columns = new []

                    {
                        new ColumnContract { Name = "RequestID", Type = typeof(string), Size = 50, IsPrimaryKey = true},
                        new ColumnContract { Name = "ActionType", Type = typeof(string), Size = 30},
                        new ColumnContract { Name = "Date", Type = typeof(DateTime)},
                        new ColumnContract { Name = "RequestSource", Type = typeof(string), Size = 30},
                        new ColumnContract { Name = "Link", Type = typeof(string), Size = 500},
                        new ColumnContract { Name = "ClientIP", Type = typeof(string), Size = 100},
                        new ColumnContract { Name = "ServerIP", Type = typeof(string), Size = 100},
                        new ColumnContract { Name = "User", Type = typeof(string), Size = 100},
                        new ColumnContract { Name = "Email", Type = typeof(string), Size = 100},
                        new ColumnContract { Name = "UserContext", Type = typeof(string), Size = 2000},
                        new ColumnContract { Name = "Details", Type = typeof(string), Size = 2000},
                    }
            },

                new TableContract {
                    TableName = OperationInfoTableName,
                    Columns = new [] {
                        new ColumnContract { Name = "RequestID", Type = typeof (string), Size = 50, IsPrimaryKey = true},
                        new ColumnContract { Name = "ActionType", Type = typeof (string), Size = 30},
                        new ColumnContract { Name = "Date", Type = typeof(DateTime)},
                        new ColumnContract { Name = "ResourceType", Type = typeof (string), Size = 30},
                        new ColumnContract { Name = "ResourceName", Type = typeof (string), Size = 100},
                        new ColumnContract { Name = "ResourceID", Type = typeof (string), Size = 50},
                        new ColumnContract { Name = "ModelID", Type = typeof(string), Size = 50},
                        new ColumnContract { Name = "ModelName", Type = typeof(string), Size = 100},
                        new ColumnContract { Name = "ModelVersion", Type = typeof(string), Size = 30},
                        new ColumnContract { Name = "Parameters", Type = typeof(string), Size = 2000},
                        new ColumnContract { Name = "RenderingFormat", Type = typeof(string), Size = 10},
                        new ColumnContract { Name = "Details", Type = typeof (string), Size = 2000},
                    }
                },

                new TableContract
                { TableName = SemanticAttributeTableName, Columns = new []
                    {
                        new ColumnContract { Name =  "RequestID", Type = typeof(string), Size = 50, IsPrimaryKey = true },
                        new ColumnContract { Name =  "Name", Type = typeof(string), Size = 200 },
                        new ColumnContract { Name = "EntityName", Type = typeof(string), Size = 200 },
                    }
                },

                new TableContract
                {
                    TableName = ServiceRecordTableName, Columns = new []
                    {
                        new ColumnContract { Name = "RequestID", Type = typeof(string), Size = 50, IsPrimaryKey = true },
                        new ColumnContract { Name = "ActionType", Type = typeof (string), Size = 30 },
                        new ColumnContract { Name = "Date", Type = typeof(DateTime) },
                        new ColumnContract { Name = "RequestSource", Type = typeof (string), Size = 30 },
                        new ColumnContract { Name = "User", Type = typeof(string), Size = 100 },
                        new ColumnContract { Name = "Details", Type = typeof (string), Size = 2000 },
                    }
                }
            };
        }

        /// <summary>
        /// Base of the errors Validate returns; callers tell the cases apart by concrete type.
        /// </summary>
        internal abstract class AuditSchemaValidationError
        {
        }

        /// <summary>
        /// Added when no table matches the contract name; that table's columns are then not
        /// checked.
        /// </summary>
        internal class MissingTableValidationError : AuditSchemaValidationError
        {
            public MissingTableValidationError(string tableName)
            {
                TableName = tableName;
            }

            public string TableName { get; private set; }
        }

        /// <summary>
        /// Shared base so that each per-column error carries its table and column names.
        /// </summary>
        internal abstract class ColumnValidationError : AuditSchemaValidationError
        {
            protected ColumnValidationError(string tableName, string columnName)
            {
                TableName = tableName;
                ColumnName = columnName;
            }

            public string TableName { get; private set; }

            public string ColumnName { get; private set; }
        }

        internal class MissingColumnValidationError : ColumnValidationError
        {
            public MissingColumnValidationError(string tableName, string columnName) : base(tableName, columnName)
            {
            }
        }

        /// <summary>
        /// Holds the contract's CLR type and the type the schema reports, for example DateTime
        /// expected where string is found.
        /// </summary>
        internal class ColumnDataTypeMistmatchValidationError : ColumnValidationError
        {
            public ColumnDataTypeMistmatchValidationError(string tableName, string columnName, Type expectedType, Type actualType)
                : base(tableName, columnName)
            {
                ExpectedType = expectedType;
                ActualType = actualType;
            }

            public Type ExpectedType { get; private set; }

            public Type ActualType { get; private set; }
        }

        /// <summary>
        /// Added only when the database column is shorter than the contract; a wider column passes.
        /// </summary>
        internal class ColumnSizeMistmatchValidationError : ColumnValidationError
        {
            public ColumnSizeMistmatchValidationError(string tableName, string columnName, int expectedSize, int actualSize)
                : base(tableName, columnName)
            {
                ExpectedSize = expectedSize;
                ActualSize = actualSize;
            }

            public int ExpectedSize { get; private set; }

            public int ActualSize { get; private set; }
        }


        /// <summary>
        /// Table and column names match by invariant, case-insensitive comparison, so a table named
        /// requestinfo counts as RequestInfo. Each column adds at most one error, checked in the
        /// order missing, type, size, so a type mismatch hides any size difference. For example,
        /// the Link contract is string 500: a database column of size 255 gives
        /// ColumnSizeMistmatchValidationError(500, 255), and one of size 1000 gives nothing. An
        /// empty result means every contract matched.
        /// </summary>
        public IEnumerable<AuditSchemaValidationError> Validate(IDbConnection connection)
        {
            var validationErrors = new List<AuditSchemaValidationError>();
            // The table listing is read once, and every contract is looked up in that in-memory
            // list.
            var tables = connection.GetDataSourceSchema(SchemaType.Tables).
                Cast<TableItem>().ToList();
            foreach (var table in _tables)
            {
                var databaseTable = tables.FirstOrDefault(t => string.Equals(t.Name, table.TableName, StringComparison.InvariantCultureIgnoreCase));
                if (databaseTable == null)
                {
                    validationErrors.Add(new MissingTableValidationError(table.TableName));
                }
                else
                {
                    foreach (var column in table.Columns)
                    {
                        var databaseColumn = databaseTable.Columns.FirstOrDefault(c =>
                            string.Equals(c.Name, column.Name, StringComparison.InvariantCultureIgnoreCase));
                        if (databaseColumn == null)
                        {
                            validationErrors.Add(
                                new MissingColumnValidationError(table.TableName, column.Name));
                        }
                        else if (column.Type != databaseColumn.DataType)
                        {
                            // Type objects are compared by equality, so the schema must report
                            // exactly the contract's CLR type.
                            validationErrors.Add(new ColumnDataTypeMistmatchValidationError(table.TableName, column.Name, column.Type, databaseColumn.DataType));
                        }
                        else if (column.Size > databaseColumn.Size)
                        {
                            // DateTime contracts have Size 0, so they reach this branch only if
                            // the schema reports a negative size.
                            validationErrors.Add(new ColumnSizeMistmatchValidationError(table.TableName, column.Name, column.Size, databaseColumn.Size));
                        }
                    }
                }
            }

            return validationErrors;
        }

        /// <summary>
        /// Only tables missing from the NativeTables listing get created; an existing table with
        /// missing or wrong columns stays as it is, and Validate reports those. A second call
        /// creates nothing if the listing now includes the tables made by the first.
        /// </summary>
        public void Apply(IDbConnection connection)
        {
            var tables = connection.GetDataSourceSchema(SchemaType.NativeTables).
                Cast<TableItem>().ToList();
            foreach (var table in _tables)
            {
                var databaseTable = tables.FirstOrDefault(t => string.Equals(t.Name, table.TableName, StringComparison.InvariantCultureIgnoreCase));
                if (databaseTable == null)
                {
                    TableApply(connection, table);
                }
            }
        }

        /// <summary>
        /// Wraps an identifier in the provider's delimited format; with a format of "[{0}]", Date
        /// would become [Date].
        /// </summary>
        private string GetDbName(string identifier)
        {
            return string.Format(SyntaxProvider.DelimitedIdentifierFormat, identifier);
        }

        /// <summary>
        /// Any CLR type other than string, int or DateTime, for example bool, throws
        /// NotSupportedException, and TableApply then stops before any SQL runs.
        /// </summary>
        private string GetDbType(Type type)
        {
            if (type == typeof(string))
                return StringNativeType;
            if (type == typeof(int))
                return IntNativeType;
            if (type == typeof(DateTime))
                return DateNativeType;
            throw new NotSupportedException("Mapping for provided type is not supported.");
        }

        /// <summary>
        /// Builds one CREATE TABLE statement from the contract. With the SQLCLIENT subclass,
        /// SemanticAttribute gives CREATE TABLE SemanticAttribute (RequestID NVARCHAR(50),Name
        /// NVARCHAR(200),EntityName NVARCHAR(200)), with each name wrapped by GetDbName.
        /// </summary>
        private void TableApply(IDbConnection connection, TableContract table)
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendFormat("CREATE TABLE {0} (", GetDbName(table.TableName));
            for (var i = 0; i < table.Columns.Count(); i++)
            {
                var column = table.Columns.ElementAt(i);
                sb.AppendFormat("{0} {1}", GetDbName(column.Name), GetDbType(column.Type));
                // Only string columns get a length suffix; date and int types take none.
                if (column.Type == typeof(string))
                    sb.AppendFormat("({0})", column.Size.ToString());
                // A comma follows every column except the last, so the list closes cleanly before
                // the final parenthesis.
                if (i < table.Columns.Count() - 1)
                    sb.Append(",");
            }
            sb.Append(")");
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sb.ToString();
                command.CommandType = CommandType.Text;
                // The statement returns no rows, so the reader is disposed right after it runs.
                command.ExecuteReader().Dispose();
            }
        }

        /// <summary>
        /// The three dated tables are purged first, and then SemanticAttribute rows whose RequestID
        /// no longer exists in RequestInfo are removed. In the reverse order, attributes of
        /// requests deleted in this same run would survive until the next call.
        /// </summary>
        public void Cleanup(IDbConnection connection, DateTime expirationDate)
        {
            var requestInfo = _tables.First(x => x.TableName == RequestInfoTableName);
            var operationInfo = _tables.First(x => x.TableName == OperationInfoTableName);
            var serviceRecord = _tables.First(x => x.TableName == ServiceRecordTableName);
            var semanticAttribute = _tables.First(x => x.TableName == SemanticAttributeTableName);

            CleanupByDate(connection, expirationDate, requestInfo);
            CleanupByDate(connection, expirationDate, operationInfo);
            CleanupByDate(connection, expirationDate, serviceRecord);
            CleanupByReference(connection, semanticAttribute, requestInfo);
        }

        private void CleanupByDate(IDbConnection connection, DateTime expirationDate, TableContract table)
        {
            using (var cmd = connection.CreateCommand())
            {
                var parameterName = string.Format(SyntaxProvider.ParameterReferenceFormat, "expirationDate");
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = $"DELETE FROM {GetDbName(table.TableName)} WHERE {GetDbName("Date")} < {parameterName}";
                var parameter = cmd.CreateParameter();
                parameter.Name = parameterName;
                parameter.Value = expirationDate;
                cmd.Parameters.Add(parameter);
                cmd.ExecuteReader().Dispose();
            }
        }

        /// <summary>
        /// Deletes rows of table whose key value has no equal key value in referencedTable, using
        /// the first IsPrimaryKey column of each contract, which is RequestID on both sides here.
        /// First throws if either contract has no key column.
        /// </summary>
        private void CleanupByReference(IDbConnection connection, TableContract table, TableContract referencedTable)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText =
                  $"DELETE FROM {GetDbName(table.TableName)} WHERE NOT EXISTS(SELECT * FROM {GetDbName(referencedTable.TableName)} WHERE {GetDbName(referencedTable.TableName)}.{GetDbName(referencedTable.Columns.First(c => c.IsPrimaryKey).Name)} = {GetDbName(table.TableName)}.{GetDbName(table.Columns.First(c => c.IsPrimaryKey).Name)})";
                cmd.ExecuteReader().Dispose();
            }
        }
    }
}
