/*
 * Reads SQL Server catalog metadata over an already open SqlConnection and turns it into a
 * DataSchema of tables, views, columns and foreign keys. GetSchema first runs TablesQuery through
 * GetTableSchema, which groups one row per column into TableData, keeps only tables and views, and
 * maps each column's SQL type name to a CLR type through DataTypeMappings. It then runs
 * ForeignKeysQuery through GetForeignKeys, which merges column pairs into one ForeignKeyData per
 * constraint. Each key's tables are then resolved from a dictionary built in the first step, so
 * that step must finish first. The two queries run one after the other on the same connection, and
 * this code neither opens nor closes it.
 */
namespace GrapeCity.BI.Data.DataProviders
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.Linq;

	using GrapeCity.QuaveRen.Extensibility.Data;
	using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

	using GrapeCity.QuaveRen.DataManager.Data.DataProviders;

	/// <summary>
	/// The MSSQL database schema provider.
	/// </summary>
	public class MssqlSchemaProvider : IDbSchemaProvider
	{
		/// <summary>
		/// Column aliases that TablesQuery returns for the table-level fields; GetTableSchema reads
		/// its rows by these names.
		/// </summary>
		static class TableSchema
		{
			public const string Schema = "TABLE_SCHEMA";
			public const string Name = "TABLE_NAME";
			public const string Type = "TABLE_TYPE";
		}

		/// <summary>
		/// Produced by GetTableType. Only Table and View pass GetTableSchema's filter, and
		/// GetSchema then maps View to TableType.View and everything else to TableType.Table.
		/// </summary>
		protected enum DbTableType
		{
			Table,
			View,
			SystemTable,
			SystemView
		}

		/// <summary>
		/// These limits are stored with entries in DataTypeMappings: the binary and char sizes for
		/// binary, varbinary, char and varchar, the nchar size for nchar and nvarchar, and the
		/// precision for float, decimal and numeric.
		/// </summary>
		private const int MaxBinarySize = 8000;
		private const int MaxCharSize = 8000;
		private const int MaxNCharSize = 4000;
		private const int MaxPrecision = 38;

		/// <summary>
		/// IS_PRIMARY_KEY is not an INFORMATION_SCHEMA column. It is the alias TablesQuery gives to
		/// MAX over its 0/1 union flag.
		/// </summary>
		static class ColumnSchema
		{
			public const string Name = "COLUMN_NAME";
			public const string IsNullable = "IS_NULLABLE";
			public const string DataType = "DATA_TYPE";
			public const string IsKey = "IS_PRIMARY_KEY";
		}

		/// <summary>
		/// In ForeignKeysQuery, the FK_ aliases name the referencing side (KCU1) and the PK_
		/// aliases name the referenced side (KCU2).
		/// </summary>
		static class ForeignKeySchema
		{
			public const string Name = "FK_NAME";

			public const string TableSchema = "FK_TABLE_SCHEMA";
			public const string TableName = "FK_TABLE_NAME";
			public const string ColumnName = "FK_COLUMN_NAME";

			public const string ReferencedTableSchema = "PK_TABLE_SCHEMA";
			public const string ReferencedTableName = "PK_TABLE_NAME";
			public const string ReferencedColumnName = "PK_COLUMN_NAME";
			public const string ReferencedKeyName = "PK_NAME";
		}

		/// <summary>
		/// One instance per table or view. Columns is a lazy Select over an in-memory group, so
		/// each enumeration builds new ColumnData values and repeats the type mapping.
		/// </summary>
		protected struct TableData
		{
			public readonly string Schema;
			public readonly string Name;
			public readonly DbTableType TableType;
			public readonly IEnumerable<ColumnData> Columns;

			public TableData(string schema, string name, DbTableType type, IEnumerable<ColumnData> columns)
			{
				Schema = schema;
				Name = name;
				TableType = type;
				Columns = columns;
			}
		}

		protected struct ColumnData
		{
			/// <summary>
			/// Flags combine bitwise. A primary-key column that is not nullable carries PrimaryKey
			/// | NotNullable = 3, and a nullable non-key column carries None.
			/// </summary>
			[Flags]
			public enum Constraint
			{
				None = 0,
				PrimaryKey = 1,
				NotNullable = 2,
			}

			public readonly string Name;
			public readonly Type DataType;
			public readonly Constraint Constraints;

			public ColumnData(string name, Type dataType, Constraint constraints)
			{
				Name = name;
				DataType = dataType;
				Constraints = constraints;
			}
		}

		/// <summary>
		/// As GetForeignKeys fills it, the Source fields hold the referenced (PK_) table and the
		/// Target fields hold the referencing (FK_) table.
		/// </summary>
		protected struct ForeignKeyData
		{
			public readonly string Name;

			public readonly string SourceTableSchema;
			public readonly string SourceTableName;
			public readonly string TargetTableSchema;
			public readonly string TargetTableName;

			public readonly IEnumerable<Relation> Relations;

			public ForeignKeyData(
			string name,
			string sourceTableSchema, string sourceTableName,
			string targetTableSchema, string targetTableName,
			IEnumerable<Relation> relations)
			{
				Name = name;
				SourceTableSchema = sourceTableSchema;
				SourceTableName = sourceTableName;
				TargetTableSchema = targetTableSchema;
				TargetTableName = targetTableName;
				Relations = relations;
			}

			/// <summary>
			/// Pairs a referenced column (Source) with the referencing column (Target) at the same
			/// ordinal position of a composite key.
			/// </summary>
			public struct Relation
			{
				public readonly string Source;
				public readonly string Target;

				public Relation(string source, string target)
				{
					Source = source;
					Target = target;
				}
			}
		}

		/// <summary>
		/// The first half of the UNION gives each column its type, nullability and table type with
		/// flag 0. The second half gives each primary-key column NULLs with flag 1. GROUP BY with
		/// MAX, which ignores NULLs, folds them into one row per column. For example, column Id in
		/// dbo.Orders yields ('int','NO','BASE TABLE',0) and (NULL,NULL,NULL,1), which collapse to
		/// ('int','NO','BASE TABLE',1).
		/// </summary>
		private const string TablesQuery =
									@"SELECT TABLE_NAME, TABLE_SCHEMA, COLUMN_NAME, MAX(DATA_TYPE) AS DATA_TYPE,
										MAX(IS_NULLABLE) AS IS_NULLABLE, MAX(TABLE_TYPE) AS TABLE_TYPE,
										MAX(IS_PRIMARY_KEY) AS IS_PRIMARY_KEY FROM
										(
											SELECT Objects.TABLE_NAME, Objects.TABLE_SCHEMA, Columns.COLUMN_NAME, 
												Columns.DATA_TYPE, Columns.IS_NULLABLE, TABLE_TYPE, 0 AS IS_PRIMARY_KEY
											FROM INFORMATION_SCHEMA.TABLES AS Objects 
											INNER JOIN INFORMATION_SCHEMA.COLUMNS Columns ON Objects.TABLE_SCHEMA = Columns.TABLE_SCHEMA 
											AND Objects.TABLE_NAME = Columns.TABLE_NAME
										UNION
											SELECT B.TABLE_NAME, B.TABLE_SCHEMA, B.COLUMN_NAME, NULL AS DATA_TYPE, NULL AS IS_NULLABLE,
												NULL AS TABLE_TYPE, 1 AS PK  
											FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS A, INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE B 
											WHERE CONSTRAINT_TYPE = 'PRIMARY KEY' AND A.CONSTRAINT_NAME = B.CONSTRAINT_NAME
										) AS CombinedData
										GROUP BY TABLE_NAME,TABLE_SCHEMA,COLUMN_NAME";

		/// <summary>
		/// Returns one row per column pair of every foreign key. Matching ORDINAL_POSITION pairs
		/// the first referencing column with the first referenced column, the second with the
		/// second, and so on. A two-column key therefore gives two rows with the same FK_NAME.
		/// </summary>
		private const string ForeignKeysQuery =
									@"SELECT  
									 KCU1.CONSTRAINT_NAME AS FK_NAME 
									,KCU1.TABLE_SCHEMA AS FK_TABLE_SCHEMA
									,KCU1.TABLE_NAME AS FK_TABLE_NAME 
									,KCU1.COLUMN_NAME AS FK_COLUMN_NAME 
									,KCU2.CONSTRAINT_NAME AS PK_NAME 
									,KCU2.TABLE_SCHEMA AS PK_TABLE_SCHEMA
									,KCU2.TABLE_NAME AS PK_TABLE_NAME 
									,KCU2.COLUMN_NAME AS PK_COLUMN_NAME 
								FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS AS RC 

								INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS KCU1 
									ON KCU1.CONSTRAINT_CATALOG = RC.CONSTRAINT_CATALOG  
									AND KCU1.CONSTRAINT_SCHEMA = RC.CONSTRAINT_SCHEMA 
									AND KCU1.CONSTRAINT_NAME = RC.CONSTRAINT_NAME 

								INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS KCU2 
									ON KCU2.CONSTRAINT_CATALOG = RC.UNIQUE_CONSTRAINT_CATALOG  
									AND KCU2.CONSTRAINT_SCHEMA = RC.UNIQUE_CONSTRAINT_SCHEMA 
									AND KCU2.CONSTRAINT_NAME = RC.UNIQUE_CONSTRAINT_NAME 
									AND KCU2.ORDINAL_POSITION = KCU1.ORDINAL_POSITION ";

		/// <summary>
		/// Gets <see cref="DataSchema"/> object for the specified database connection.
		/// </summary>
		public DataSchema GetSchema(System.Data.Common.DbConnection connection)
		{
			var sqlConnection = connection as SqlConnection;
			// The connection must already be open. It is only checked here and not opened.
			if (sqlConnection.State != ConnectionState.Open)
			{
				throw new InvalidOperationException("The connection is not open.");
			}

			// ToDictionary enumerates the GetTableSchema iterator to its end, so its reader is
			// disposed before the foreign-key command runs. The tables are keyed by their Name.
			var tables = GetTableSchema(sqlConnection).Select(t => new Table(
				new DbName(t.Name, t.Schema),
				t.TableType == DbTableType.View ? TableType.View : TableType.Table,
				t.Columns.Select(c => new Column(
					c.Name, c.DataType,
					(c.Constraints & ColumnData.Constraint.PrimaryKey) == ColumnData.Constraint.PrimaryKey))))
				.ToDictionary(x => x.Name);

			// GetForeignKeys executes its query right away. The Selects that follow are lazy, so
			// the dictionary lookups run only when the result is enumerated. A key whose table was
			// not kept by GetTableSchema makes the indexer throw KeyNotFoundException at that
			// point.
			var foreignKeys = GetForeignKeys(sqlConnection)
				.Select(k => new
				{
					v = k,
					t = new
					{
						source = tables[new DbName(k.SourceTableName, k.SourceTableSchema)],
						target = tables[new DbName(k.TargetTableName, k.TargetTableSchema)],
						sourceColumns = new HashSet<string>(k.Relations.Select(r => r.Source)),
						targetColumns = new HashSet<string>(k.Relations.Select(r => r.Target))
					}
				})
				.Select(a => new ForeignKey(a.t.source, a.t.target,
				a.t.source.Columns.Where(x => a.t.sourceColumns.Contains(x.Name)),
				a.t.target.Columns.Where(x => a.t.targetColumns.Contains(x.Name))));

			return new DataSchema(tables.Values, foreignKeys);
		}

		/// <summary>
		/// Materializes every foreign key as ForeignKeyData, grouping the per-column rows of
		/// ForeignKeysQuery by constraint name and table pair.
		/// </summary>
		private static IEnumerable<ForeignKeyData> GetForeignKeys(SqlConnection connection)
		{
			using (var c = connection.CreateCommand())
			{
				c.CommandText = ForeignKeysQuery;
				using (var reader = c.ExecuteReader())
					return reader.ReadAll().Select(record => new
					{
						record,
						data = new
						{
							name = record.GetString(ForeignKeySchema.Name),
							sourceTableSchema = record.GetString(ForeignKeySchema.ReferencedTableSchema),
							sourceTableName = record.GetString(ForeignKeySchema.ReferencedTableName),
							sourceColumn = record.GetString(ForeignKeySchema.ReferencedColumnName),
							targetTableSchema = record.GetString(ForeignKeySchema.TableSchema),
							targetTableName = record.GetString(ForeignKeySchema.TableName),
							targetColumn = record.GetString(ForeignKeySchema.ColumnName),
						}
					})
					.GroupBy(a => new
					{
						name = a.data.name,
						sourceTableSchema = a.data.sourceTableSchema,
						sourceTableName = a.data.sourceTableName,
						targetTableSchema = a.data.targetTableSchema,
						targetTableName = a.data.targetTableName
					}, a => a.data)
					.Select(constraint => new ForeignKeyData(constraint.Key.name,
					constraint.Key.sourceTableSchema, constraint.Key.sourceTableName,
					constraint.Key.targetTableSchema, constraint.Key.targetTableName,
					constraint.Select(relation =>
						new ForeignKeyData.Relation(relation.sourceColumn, relation.targetColumn))))
					.ToList();
			}
		}

		/// <summary>
		/// An iterator, so the query does not run until the first MoveNext. The reader stays open
		/// until enumeration ends or the enumerator is disposed.
		/// </summary>
		private static IEnumerable<TableData> GetTableSchema(SqlConnection connection)
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = TablesQuery;


				using (var reader = command.ExecuteReader()) // SequentialAccess not enabled here because we read multiple 'columns'
				                                             // from a single record
				{
					var rows = reader.ReadAll()
						.Select(record => new { record, type = GetTableType(record.GetString(TableSchema.Type)) })
						.Where(a => (a.type == DbTableType.Table || a.type == DbTableType.View))
						.Select(a => new
						{
							Schema = Convert.ToString(a.record[TableSchema.Schema], InvariantCulture),
							Name = Convert.ToString(a.record[TableSchema.Name], InvariantCulture),
							Type = a.type,
							ColumnName = Convert.ToString(a.record[ColumnSchema.Name], InvariantCulture),
							ColumnType = Convert.ToString(a.record[ColumnSchema.DataType], InvariantCulture),
							IsNullable = Convert.ToString(a.record[ColumnSchema.IsNullable], InvariantCulture)
								.Equals("YES", StringComparison.InvariantCultureIgnoreCase),
							IsPrimaryKey = Convert.ToString(a.record[ColumnSchema.IsKey], InvariantCulture)
								.Equals("1", StringComparison.InvariantCultureIgnoreCase)
						})
						.GroupBy(row => new { row.Schema, row.Name, row.Type }).ToList(); // Here we're stopping streaming but it Ok
					                                                                      // we'll lazily yield it one by one
					foreach (var tableGroup in rows)
					{
						yield return new TableData(
							schema: tableGroup.Key.Schema,
							name: tableGroup.Key.Name,
							type: tableGroup.Key.Type,
							columns: tableGroup.Select(x =>
							{
								// For example, x.IsPrimaryKey true and x.IsNullable false give 1 |
								// 2 = PrimaryKey | NotNullable.
								ColumnData.Constraint constraint =
									  (x.IsPrimaryKey ? ColumnData.Constraint.PrimaryKey : 0)
									  | (x.IsNullable ? 0 : ColumnData.Constraint.NotNullable);

								// Type names with no entry in DataTypeMappings come back as
								// typeof(object).
								return new ColumnData(x.ColumnName, DataTypeMappings.GetMappedType(x.ColumnType), constraint);
							}));
					}
				}
			}
		}

		/// <summary>
		/// A fixed table from SQL Server type names to CLR types, built once in a static field.
		/// Each entry also records size, precision and scale traits.
		/// </summary>
		private static class DataTypeMappings
		{
			private class DataTypeMapping
			{
				public DataTypeMapping(string name, Type type) : this(name, type, null, null, false)
				{
				}

				public DataTypeMapping(string name, Type type, int? maxSize) : this(name, type, maxSize, null, false)
				{
				}

				public DataTypeMapping(string name, Type type, int? maxPrecision, bool variableScale)
					: this(name, type, null, maxPrecision, variableScale)
				{
				}

				private DataTypeMapping(string name, Type type, int? maxSize, int? maxPrecision, bool variableScale)
				{
					Name = name;
					Type = type;
					MaxSize = maxSize;
					MaxPrecision = maxPrecision;
					IsVarScale = variableScale;
				}

				public string Name { get; private set; }
				public Type Type { get; private set; }
				public int? MaxSize { get; private set; }
				public int? MaxPrecision { get; private set; }
				public bool IsVarScale { get; private set; }
				public bool IsLargeType { get; set; }
			}

			private static readonly IEnumerable<DataTypeMapping> DataTypes = new List<DataTypeMapping>
																	  {
																		  new DataTypeMapping("text", typeof(string)),
																		  new DataTypeMapping("ntext", typeof(string)),
																		  new DataTypeMapping("int", typeof(int)),
																		  new DataTypeMapping("smallint", typeof(short)),
																		  new DataTypeMapping("tinyint", typeof(byte)),
																		  new DataTypeMapping("bigint", typeof(long)),
																		  new DataTypeMapping("money", typeof(decimal)),
																		  new DataTypeMapping("smallmoney", typeof(decimal)),
																		  new DataTypeMapping("bit", typeof(bool)),
																		  new DataTypeMapping("real", typeof(float)),
																		  new DataTypeMapping("datetime", typeof(DateTime)),
																		  new DataTypeMapping("smalldatetime", typeof(DateTime)),
																		  new DataTypeMapping("date", typeof(DateTime)),
																		  new DataTypeMapping("time", typeof(TimeSpan)),
																		  new DataTypeMapping("datetime2", typeof(DateTime)),
																		  new DataTypeMapping("datetimeoffset", typeof(DateTimeOffset)),
																		  new DataTypeMapping("timestamp", typeof(byte[])),
																		  new DataTypeMapping("image", typeof(byte[])),
																		  new DataTypeMapping("uniqueidentifier", typeof(Guid)),
																		  new DataTypeMapping("table", typeof(Table)),
																		  new DataTypeMapping("char", typeof(string), MaxCharSize),
																		  new DataTypeMapping("nchar", typeof(string), MaxNCharSize),
																		  new DataTypeMapping("varchar", typeof(string), MaxCharSize)
																		  {IsLargeType = true},
																		  new DataTypeMapping("nvarchar", typeof(string), MaxNCharSize)
																		  {IsLargeType = true},
																		  new DataTypeMapping("binary", typeof(byte[]), MaxBinarySize),
																		  new DataTypeMapping("varbinary", typeof(byte[]), MaxBinarySize)
																		  {IsLargeType = true},
																		  new DataTypeMapping("float", typeof(double), MaxPrecision,
																								false),
																		  new DataTypeMapping("decimal", typeof(decimal), MaxPrecision, true),
																		  new DataTypeMapping("numeric", typeof(decimal), MaxPrecision, true)
																	  };

			/// <summary>
			/// A linear search with an exact, case-sensitive match. "int" maps to int, while "INT"
			/// or "xml" falls through to object.
			/// </summary>
			public static Type GetMappedType(string nativeDataType)
			{
				var dataType = DataTypes.FirstOrDefault(x => x.Name == nativeDataType);
				return (dataType == null ? typeof(object) : dataType.Type);
			}
		}

		/// <summary>
		/// Translates a TABLE_TYPE string into DbTableType. A null value throws
		/// ArgumentNullException, and any value not listed throws ArgumentException.
		/// </summary>
		protected static DbTableType GetTableType(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			// Upper-casing first makes the match case-insensitive, so "view" maps to View. SYNONYM
			// and ACCESS TABLE are treated as SystemTable.
			switch (value.ToUpperInvariant())
			{
				case "TABLE":
				case "BASE TABLE":
				case "USER":
					return DbTableType.Table;
				case "VIEW":
					return DbTableType.View;
				case "SYNONYM":
				case "SYSTEM TABLE":
					return DbTableType.SystemTable;
				case "ACCESS TABLE":
					return DbTableType.SystemTable;
				case "SYSTEM VIEW":
					return DbTableType.SystemView;
				default:
					throw new ArgumentException($"Unsupported table type {value}.");
			}
		}

		/// <summary>
		/// Passed to Convert.ToString so that the catalog values read in GetTableSchema convert the
		/// same way whatever the thread culture.
		/// </summary>
		protected static System.Globalization.CultureInfo InvariantCulture { get { return System.Globalization.CultureInfo.InvariantCulture; } }
	}
}
