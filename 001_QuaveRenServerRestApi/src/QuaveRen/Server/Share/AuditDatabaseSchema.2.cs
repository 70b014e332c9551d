/*
 * Describes the four audit tables (request, operation, service record and semantic attribute) as
 * in-memory contracts, then checks, creates and prunes them through an open database connection.
 * The abstract base builds the contracts in its constructor. Validate compares them with the
 * schema the connection reports and returns typed errors, Apply issues CREATE TABLE only for
 * tables that are absent, and Cleanup deletes expired rows. Identifier quoting and parameter
 * naming come from the SyntaxProvider. Each of the three subclasses only supplies the native SQL
 * type names for string, int and DateTime columns. No existing table is ever altered or dropped
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.RelationalModel;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

namespace QuaveRen.Server.Share
{
    /// <summary>
    /// Everything except the three native type names is shared, so adding a database means
    /// subclassing and overriding those properties.
    /// </summary>
    internal abstract class AuditDatabaseSchema
    {
        /// <summary>
        /// These names are used both to build the contracts and by Cleanup, which looks the tables
        /// up by exact, case-sensitive equality with these strings.
        /// </summary>
        const string RequestInfoTableName = "RequestInfo";
        const string OperationInfoTableName = "OperationInfo";
        const string ServiceRecordTableName = "ServiceRecord";
        const string SemanticAttributeTableName = "SemanticAttribute";

        /// <summary>
        /// Holds the contracts in the order RequestInfo, OperationInfo, SemanticAttribute,
        /// ServiceRecord, which is the order Validate reports and Apply creates tables. The Tables
        /// setter can replace this list, and Cleanup then throws if any of the four names is
        /// absent.
        /// </summary>
        IEnumerable<TableContract> _tables;

        protected AuditDatabaseSchema(SyntaxProvider syntaxProvider)
        {
            // The provider is required because every SQL identifier and parameter name is later
            // formatted through it.
            if (syntaxProvider == null) throw new ArgumentNullException(nameof(syntaxProvider));
            SyntaxProvider = syntaxProvider;

            // Sizes are character lengths appended only to string columns; for example, a Size of
            // 50 becomes NVARCHAR(50) on SQL Server. DateTime columns leave Size at 0 and get no
            // length.
            const int LongStringSize = 500;
            const int MediumStringSize = 200;
            const int StringSize = 100;
            const int ShortStringSize = 50;
            const int SuperShortString = 30;
            const int SuperShortStringSize = 10;
            const int VeryLongStringSize = 2000;

            _tables = new List<TableContract>
            {
                new TableContract
                {
                    // Every table keys on a 50-character RequestID marked IsPrimaryKey. The flag
                    // is not written into the CREATE TABLE statement and is read only by
                    // CleanupByReference to pick the join columns.
                    TableName = RequestInfoTableName,
                    Columns = new[]
                    {
                        new ColumnContract {Name = "RequestID", Type = typeof(string), Size = ShortStringSize, IsPrimaryKey = true},
                        new ColumnContract {Name = "ActionType", Type = typeof(string), Size = SuperShortString},
                        new ColumnContract {Name = "Date", Type = typeof(DateTime)},
                        new ColumnContract {Name = "RequestSource", Type = typeof(string), Size = SuperShortString},
                        new ColumnContract {Name = "Link", Type = typeof(string), Size = LongStringSize},
                        new ColumnContract {Name = "ClientIP", Type = typeof(string), Size = StringSize},
                        new ColumnContract {Name = "ServerIP", Type = typeof(string), Size = StringSize},
                        new ColumnContract {Name = "User", Type = typeof(string), Size = StringSize},
                        new ColumnContract {Name = "Email", Type = typeof(string), Size = StringSize},
                        new ColumnContract {Name = "UserContext", Type = typeof(string), Size = VeryLongStringSize},
                        new ColumnContract {Name = "Details", Type = typeof(string), Size = VeryLongStringSize}
                    }
                },
                new TableContract
                {
                    TableName = OperationInfoTableName,
                    Columns = new[]
                    {
                        new ColumnContract {Name = "RequestID", Type = typeof(string), Size = ShortStringSize, IsPrimaryKey = true},
                        new ColumnContract {Name = "ActionType", Type = typeof(string), Size = SuperShortString},
                        new ColumnContract {Name = "Date", Type = typeof(DateTime)},
                        new ColumnContract {Name = "ResourceType", Type = typeof(string), Size = SuperShortString},
                        new ColumnContract {Name = "ResourceName", Type = typeof(string), Size = StringSize},
                        new ColumnContract {Name = "ResourceID", Type = typeof(string), Size = ShortStringSize},
                        new ColumnContract {Name = "ModelID", Type = typeof(string), Size = ShortStringSize},
                        new ColumnContract {Name = "ModelName", Type = typeof(string), Size = StringSize},
                        new ColumnContract {Name = "ModelVersion", Type = typeof(string), Size = SuperShortString},
                        new ColumnContract {Name = "Parameters", Type = typeof(string), Size = VeryLongStringSize},
                        new ColumnContract {Name = "RenderingFormat", Type = typeof(string), Size = SuperShortStringSize},
                        new ColumnContract {Name = "Details", Type = typeof(string), Size = VeryLongStringSize}
                    }
                },
                new TableContract
                {
                    TableName = SemanticAttributeTableName,
                    Columns = new[]
                    {
                        new ColumnContract {Name = "RequestID", Type = typeof(string), Size = ShortStringSize, IsPrimaryKey = true },
                        new ColumnContract {Name = "Name", Type = typeof(string), Size = MediumStringSize},
                        new ColumnContract {Name = "EntityName", Type = typeof(string), Size = MediumStringSize}
                    }
                },
                new TableContract
                {
                    TableName = ServiceRecordTableName,
                    Columns = new[]
                    {
                        new ColumnContract {Name = "RequestID", Type = typeof(string), Size = ShortStringSize, IsPrimaryKey = true },
                        new ColumnContract {Name = "ActionType", Type = typeof(string), Size = SuperShortString},
                        new ColumnContract {Name = "Date", Type = typeof(DateTime)},
                        new ColumnContract {Name = "RequestSource", Type = typeof(string), Size = SuperShortString},
                        new ColumnContract {Name = "User", Type = typeof(string), Size = StringSize},
                        new ColumnContract {Name = "Details", Type = typeof(string), Size = VeryLongStringSize}
                    }
                }
            };
        }

        internal IEnumerable<TableContract> Tables
        {
            get { return _tables; }
            set { _tables = value; }
        }

        /// <summary>
        /// One table's expected name and column list; TableApply walks Columns by index, so this
        /// order becomes the column order of the generated DDL.
        /// </summary>
        internal class TableContract
        {
            public string TableName { get; set; }
            public IEnumerable<ColumnContract> Columns { get; set; }
        }

        /// <summary>
        /// Size only affects string columns in the generated DDL; for other types it stays 0.
        /// </summary>
        internal class ColumnContract
        {
            public string Name { get; set; }
            public Type Type { get; set; }
            public int Size { get; set; }
            public bool IsPrimaryKey { get; set; }
        }

        /// <summary>
        /// Returns every discrepancy instead of throwing. An empty list means each expected table
        /// and column exists with a matching type and at least the expected size. Extra tables or
        /// columns in the database are not reported.
        /// </summary>
        public IEnumerable<AuditSchemaValidationError> Validate(IDbConnection connection)
        {
            var validationErrors = new List<AuditSchemaValidationError>();
            // Requests the Columns schema so that each TableItem comes with its column list; Cast
            // throws if the connection returns items of any other type.
            var tables = connection.GetDataSourceSchema(SchemaType.Columns).Cast<TableItem>().ToList();

            foreach (var table in _tables)
            {
                // Names match case-insensitively, so a database that reports identifiers in upper
                // case still matches "RequestInfo".
                var actualTable = tables.FirstOrDefault(t => String.Equals(t.Name, table.TableName, StringComparison.InvariantCultureIgnoreCase));
                if (actualTable == null)
                {
                    validationErrors.Add(new MissingTableValidationError(table.TableName));
                    // A missing table yields a single error, and none of its columns are checked.
                    continue;
                }

                foreach (var column in table.Columns)
                {
                    var actualColumn = actualTable.Columns.FirstOrDefault(c => String.Equals(c.Name, column.Name, StringComparison.InvariantCultureIgnoreCase));
                    if (actualColumn == null)
                    {
                        validationErrors.Add(new MissingColumnValidationError(table.TableName, column.Name));
                        continue;
                    }

                    // This is an exact System.Type comparison against what the provider reports.
                    // On a mismatch the size is not checked, so each column yields at most one
                    // error.
                    if (column.Type != actualColumn.DataType)
                    {
                        validationErrors.Add(new ColumnDataTypeMistmatchValidationError(table.TableName, column.Name, column.Type, actualColumn.DataType));
                        continue;
                    }

                    // Only a column smaller than the contract fails. For Link (500), an actual
                    // size of 255 gives an error with ExpectedSize 500 and ActualSize 255, while
                    // an actual size of 2000 passes. For DateTime columns the expected size here
                    // is 0.
                    if (column.Size > actualColumn.Size)
                    {
                        validationErrors.Add(new ColumnSizeMistmatchValidationError(table.TableName, column.Name, column.Size, actualColumn.Size));
                        continue;
                    }
                }
            }

            return validationErrors;
        }

        /// <summary>
        /// Creates only the tables that are absent. A table that exists with wrong or missing
        /// columns is left unchanged, and only Validate reports it.
        /// </summary>
        public void Apply(IDbConnection connection)
        {
            // The Tables schema is enough here because only table names are compared.
            ICollection<TableItem> tables = connection.GetDataSourceSchema(SchemaType.Tables).Cast<TableItem>().ToList();

            foreach (var table in _tables)
            {
                var actualTable = tables.FirstOrDefault(
                                            t => string.Equals(t.Name, table.TableName,
                                                               StringComparison.InvariantCultureIgnoreCase));
                if (actualTable != null)
                {
                    continue;
                }
                // Tables are created one statement at a time, so if one statement fails, the
                // tables created before it remain.
                TableApply(connection, table);
            }
        }

        /// <summary>
        /// Builds one CREATE TABLE statement. For example, with a delimited-identifier format of
        /// "[{0}]" on SQL Server, ServiceRecord begins "CREATE TABLE [ServiceRecord] ([RequestID]
        /// NVARCHAR(50),[ActionType] NVARCHAR(30),[Date] DATETIME," and ends with ")". A column of
        /// an unmapped type makes GetDbType throw before any SQL runs for that table.
        /// </summary>
        private void TableApply(IDbConnection connection, TableContract table)
        {
            var command = new StringBuilder();
            command.AppendFormat("CREATE TABLE {0} (", GetDbName(table.TableName));

            int i;
            for (i = 0; i < table.Columns.Count(); i++)
            {
                ColumnContract columnContract = table.Columns.ElementAt(i);

                command.AppendFormat("{0} {1}", GetDbName(columnContract.Name), GetDbType(columnContract.Type));
                // Only strings get a length suffix; int and DateTime types are emitted bare.
                if (columnContract.Type == typeof(string))
                {
                    command.AppendFormat("({0})", columnContract.Size);
                }
                
                // A comma goes between columns but not after the last one, so the list closes
                // directly at the ")".
                if (i < table.Columns.Count()- 1)
                {
                    command.Append(",");
                }
            }
            command.Append(")");

            using (var createCommand = connection.CreateCommand())
            {
                createCommand.CommandText = command.ToString();
                createCommand.CommandType = CommandType.Text;
                // The DDL is run through ExecuteReader, and the reader is disposed right away
                // without reading any result.
                var reader = createCommand.ExecuteReader();
                reader.Dispose();
            }
        }


        /// <summary>
        /// The order matters. The three dated tables are pruned first, and then SemanticAttribute
        /// rows, which have no Date column, are removed when their RequestID no longer appears in
        /// RequestInfo. First throws InvalidOperationException if the Tables setter left out any of
        /// these names.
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

        /// <summary>
        /// Deletes rows whose Date is strictly earlier than expirationDate; a row stamped exactly
        /// at that moment stays.
        /// </summary>
        private void CleanupByDate(IDbConnection connection, DateTime expirationDate, TableContract table)
        {
            using (var command = connection.CreateCommand())
            {
                // The same formatted name is used both in the SQL text and as the parameter's
                // Name, so the placeholder and the bound value refer to the same parameter.
                string parameterName = string.Format(SyntaxProvider.ParameterReferenceFormat, "expirationDate");
                command.CommandType = CommandType.Text;
                command.CommandText = string.Format("DELETE FROM {0} WHERE {1} < {2}",
                    GetDbName(table.TableName),
                    GetDbName("Date"),
                    parameterName);

                var parameter = command.CreateParameter();
                parameter.Name = parameterName;
                parameter.Value = expirationDate;
                command.Parameters.Add(parameter);

                var reader = command.ExecuteReader();
                reader.Dispose();
            }
        }

        /// <summary>
        /// Removes rows of table that have no matching row in referencedTable, joining on the first
        /// IsPrimaryKey column of each. From Cleanup this yields, before quoting, DELETE FROM
        /// SemanticAttribute WHERE NOT EXISTS(SELECT * FROM RequestInfo WHERE RequestInfo.RequestID
        /// = SemanticAttribute.RequestID). First throws if either contract has no primary key
        /// column.
        /// </summary>
        private void CleanupByReference(IDbConnection connection, TableContract table, TableContract referencedTable)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = string.Format("DELETE FROM {0} WHERE NOT EXISTS(SELECT * FROM {1} WHERE {1}.{2} = {0}.{3})",
                    GetDbName(table.TableName),
                    GetDbName(referencedTable.TableName),
                    GetDbName(referencedTable.Columns.First(c => c.IsPrimaryKey).Name),
                    GetDbName(table.Columns.First(c => c.IsPrimaryKey).Name));
                var reader = command.ExecuteReader();
                reader.Dispose();
            }
        }

        /// <summary>
        /// Assigned only by the constructor, which rejects null.
        /// </summary>
        protected SyntaxProvider SyntaxProvider { get; private set; }

        /// <summary>
        /// Subclasses return the bare type keyword, and TableApply appends the length for strings.
        /// </summary>
        protected abstract string IntNativeType { get; }

        protected abstract string DateNativeType { get; }

        protected abstract string StringNativeType { get; }

        /// <summary>
        /// Wraps a name in the provider's quoting format via String.Format, so that format must
        /// contain the {0} placeholder.
        /// </summary>
        private string GetDbName(string identifier)
        {
            return String.Format(SyntaxProvider.DelimitedIdentifierFormat, identifier);
        }

        /// <summary>
        /// Only string, int and DateTime are mapped. Any other column type throws, which stops
        /// TableApply for that table.
        /// </summary>
        private string GetDbType(Type type)
        {
            if (type == typeof(string))
            {
                return this.StringNativeType;
            }
            
            if (type == typeof(int))
            {
                return this.IntNativeType;
            }

            if (type == typeof(DateTime))
            {
                return this.DateNativeType;
            }

            throw new NotSupportedException("Mapping for provided type is not supported.");
        }

        /// <summary>
        /// This is the root of the errors Validate returns. The base carries no data, so callers
        /// tell cases apart by concrete type.
        /// </summary>
        internal abstract class AuditSchemaValidationError
        {
            protected AuditSchemaValidationError()
            {

            }
        }

        internal class MissingTableValidationError : AuditSchemaValidationError
        {
            public MissingTableValidationError(string tableName)
            {
                this.TableName = tableName;
            }

            public string TableName { get; private set; }
        }

        /// <summary>
        /// Shared by the three column-level errors so that each one names both the table and the
        /// column.
        /// </summary>
        internal abstract class ColumnValidationError : AuditSchemaValidationError
        {
            protected ColumnValidationError(string tableName, string columnName)
            {
                this.TableName = tableName;
                this.ColumnName = columnName;
            }

            public string TableName { get; private set; }
            public string ColumnName { get; private set; }
        }

        internal class MissingColumnValidationError : ColumnValidationError
        {
            public MissingColumnValidationError(string tableName, string columnName)
                : base(tableName, columnName)
            {

            }
        }

        internal class ColumnDataTypeMistmatchValidationError : ColumnValidationError
        {
            public ColumnDataTypeMistmatchValidationError(string tableName, string columnName, Type expectedType, Type actualType)
                : base(tableName, columnName)
            {
                this.ExpectedType = expectedType;
                this.ActualType = actualType;
            }

            public Type ExpectedType { get; private set; }

            public Type ActualType { get; private set; }
        }

        /// <summary>
        /// ExpectedSize is the contract's size and ActualSize the database's size, which is smaller
        /// whenever Validate produces this error.
        /// </summary>
        internal class ColumnSizeMistmatchValidationError : ColumnValidationError
        {
            public ColumnSizeMistmatchValidationError(string tableName, string columnName, int expectedSize, int actualSize)
                : base(tableName, columnName)
            {
                this.ExpectedSize = expectedSize;
                this.ActualSize = actualSize;
            }

            public int ExpectedSize { get; private set; }

            public int ActualSize { get; private set; }
        }
    }

    /// <summary>
    /// The SQL Server mapping uses NVARCHAR for strings, INT and DATETIME.
    /// </summary>
    internal class MsSqlAuditDatabaseSchema : AuditDatabaseSchema
    {
        public MsSqlAuditDatabaseSchema(SyntaxProvider syntaxProvider)
            : base(syntaxProvider)
        {
        }

        protected override string IntNativeType
        {
            get { return "INT"; }
        }

        protected override string DateNativeType
        {
            get { return "DATETIME"; }
        }

        protected override string StringNativeType
        {
            get { return "NVARCHAR"; }
        }
    }

    /// <summary>
    /// This mapping differs from the SQL Server one only in naming the int type INTEGER.
    /// </summary>
    internal class MySqlAuditDatabaseSchema : AuditDatabaseSchema
    {
        public MySqlAuditDatabaseSchema(SyntaxProvider syntaxProvider) 
            : base(syntaxProvider)
        {
        }

        protected override string IntNativeType
        {
            get { return "INTEGER"; }
        }

        protected override string DateNativeType
        {
            get { return "DATETIME"; }
        }

        protected override string StringNativeType
        {
            get { return "NVARCHAR"; }
        }
    }

    /// <summary>
    /// The Oracle mapping uses NVARCHAR2 for strings and TIMESTAMP for dates.
    /// </summary>
    internal class OracleAuditDatabaseSchema : AuditDatabaseSchema
    {
        public OracleAuditDatabaseSchema(SyntaxProvider syntaxProvider) 
            : base(syntaxProvider)
        {
        }

        protected override string IntNativeType
        {
            get { return "INT"; }
        }

        protected override string DateNativeType
        {
            get { return "TIMESTAMP"; }
        }

        protected override string StringNativeType
        {
            get { return "NVARCHAR2"; }
        }
    }
}
