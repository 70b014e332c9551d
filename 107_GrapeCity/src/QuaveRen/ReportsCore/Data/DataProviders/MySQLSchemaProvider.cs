/*
 * Reads the tables, views, columns and foreign keys of a MySQL database through INFORMATION_SCHEMA
 * queries and turns them into a DataSchema. GetSchema first runs the table query through
 * GetTableSchema, which groups per-column rows into TableData, and builds a dictionary of Table
 * objects keyed by DbName. It then runs the foreign key query through GetForeignKeys, which groups
 * column pairs per constraint, and resolves each constraint's tables and columns against that
 * dictionary. Both readers narrow rows in memory to the connection's current database when one is
 * set. The connection must already be open, and the provider never opens or closes it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
	/// <summary>
	/// Schema provider for MySQL data providers.
	/// </summary>
	public sealed class MySQLSchemaProvider : IDbSchemaProvider
	{
		/// <summary>
		/// Column aliases read from the rows of TablesQueryTemplate.
		/// </summary>
		private static class TableColumnNames
		{
			public const string Schema = "TABLE_SCHEMA";
			public const string Name = "TABLE_NAME";
			public const string Type = "TABLE_TYPE";
		}

		/// <summary>
		/// Column aliases produced by ForeignKeysQuery.
		/// </summary>
		private static class ForeignKeyColumnNames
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
		/// Per-column aliases of TablesQueryTemplate; IS_PRIMARY_KEY is a column the query
		/// computes, not one INFORMATION_SCHEMA supplies.
		/// </summary>
		private static class ColumnNames
		{
			public const string Name = "COLUMN_NAME";
			public const string IsNullable = "IS_NULLABLE";
			public const string DataType = "DATA_TYPE";
			public const string IsKey = "IS_PRIMARY_KEY";
		}

		/// <summary>
		/// Unions one row per column of each table or view (IS_PRIMARY_KEY 0) with one row per
		/// column of a PRIMARY KEY constraint (NULL type data, 1), then groups by table, schema and
		/// column so MAX folds the rows of a column into one; MAX skips NULLs, so type and
		/// nullability come from the column rows. The query spans every schema on the server;
		/// narrowing to one database happens in GetTableSchema.
		/// </summary>
		private const string TablesQueryTemplate = @"SELECT TABLE_NAME, TABLE_SCHEMA, COLUMN_NAME, MAX(DATA_TYPE) AS DATA_TYPE,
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
									FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS A, INFORMATION_SCHEMA.KEY_COLUMN_USAGE B 
									WHERE CONSTRAINT_TYPE = 'PRIMARY KEY' AND A.CONSTRAINT_NAME = B.CONSTRAINT_NAME
								) AS CombinedData
								Where TABLE_TYPE IN ('BASE TABLE','VIEW') GROUP BY TABLE_NAME,TABLE_SCHEMA,COLUMN_NAME ";

		/// <summary>
		/// The two object kinds kept by the query's TABLE_TYPE filter; GetTableType maps the raw
		/// strings onto it.
		/// </summary>
		protected enum DbTableType
		{
			Table,
			View
		}

		/// <summary>
		/// Maps MySQL DATA_TYPE names to CLR types for Column; lookup ignores case, so "VARCHAR"
		/// and "varchar" both give string.
		/// </summary>
		private static class DataTypeMap
		{
			private static readonly Dictionary<string, Type> DataTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
			{
				{ "text", typeof(string) },
				{ "tinytext", typeof(string) },
				{ "mediumtext", typeof(string) },
				{ "longtext", typeof(string) },
				{ "json", typeof(string) },
				{ "enum", typeof(string) },
				{ "set", typeof(string) },
				{ "blob", typeof(byte[]) },
				{ "tinyblob", typeof(byte[]) },
				{ "mediumblob", typeof(byte[]) },
				{ "longblob", typeof(byte[]) },
				{ "int", typeof(int) },
				{ "smallint", typeof(short) },
				{ "mediumint", typeof(int) },
				{ "tinyint", typeof(sbyte) },
				{ "bigint", typeof(long) },
				{ "double", typeof(double) },
				{ "decimal", typeof(decimal) },
				{ "float", typeof(float) },
				{ "datetime", typeof(DateTime) },
				{ "date", typeof(DateTime) },
				{ "time", typeof(TimeSpan) },
				{ "timestamp", typeof(DateTime) },
				{ "year", typeof(int) },
				{ "char", typeof(string) },
				{ "nchar", typeof(string) },
				{ "varchar", typeof(string) },
				{ "nvarchar", typeof(string) },
				{ "binary", typeof(byte[]) },
				{ "varbinary", typeof(byte[]) },
				{ "bit", typeof(ulong) },
				{ "geometry", typeof(byte[]) }
			};

			public static Type GetMappedType(string nativeDataType)
			{
				// A name not in the table, such as "point", maps to object rather than failing; a
				// null name makes the dictionary lookup throw ArgumentNullException.
				return !DataTypes.ContainsKey(nativeDataType) ? typeof(object) : DataTypes[nativeDataType];
			}
		}

		/// <summary>
		/// Compares after ToUpperInvariant, so "view" and "View" both give View; null throws
		/// ArgumentNullException and any other kind, such as "SYSTEM VIEW", throws
		/// ArgumentException, which aborts the whole read because GetTableSchema calls this for
		/// every row.
		/// </summary>
		protected static DbTableType GetTableType(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}

			switch (value.ToUpperInvariant())
			{
				case "BASE TABLE":
					return DbTableType.Table;
				case "VIEW":
					return DbTableType.View;
				default:
					throw new ArgumentException($"Unsupported table type {value}.");
			}
		}

		/// <summary>
		/// Reads database schema using the specified connection.
		/// </summary>
		/// <param name="connection">The database connection.</param>
		/// <returns>The database schema.</returns>
		public DataSchema GetSchema(DbConnection connection)
		{
			if (connection.State != ConnectionState.Open)
			{
				throw new InvalidOperationException("The connection is not open.");
			}

			// ToDictionary runs the lazy GetTableSchema iterator to completion, so its reader is
			// closed before the foreign key command uses the same connection; a DbName seen twice
			// would make ToDictionary throw ArgumentException. Only the PrimaryKey flag is carried
			// into Column; NotNullable is not passed on.
			var tables = GetTableSchema(connection).Select(t => new Table(
				new DbName(t.Name, t.Schema),
				t.TableType == DbTableType.View ? TableType.View : TableType.Table,
				t.Columns.Select(c => new Column(c.Name, c.DataType, c.Constraints.HasFlag(ColumnData.Constraint.PrimaryKey))))
			).ToDictionary(x => x.Name);

			// GetForeignKeys is not an iterator, so its query runs here, while the projections
			// below stay deferred until enumerated. Each constraint's tables are looked up by name
			// and schema; the indexer throws KeyNotFoundException if either was not read, for
			// example a referenced table in another database when connection.Database narrows the
			// table list.
			var foreignKeys =
				(from k in GetForeignKeys(connection)
				 let relations =
					(from c in k.Relations
					 select new { Source = c.Source, Target = c.Target }).ToList()
				 let source = tables[new DbName(k.SourceTableName, k.SourceTableSchema)]
				 let target = tables[new DbName(k.TargetTableName, k.TargetTableSchema)]
				 let sourceColumns = new HashSet<string>(relations.Select(r => r.Source))
				 let targetColumns = new HashSet<string>(relations.Select(r => r.Target))
				 select new
				 {
					 // Column names are gathered into sets and the ForeignKey column lists are
					 // then taken in each table's own column order, not the key's ordinal order; a
					 // key on (b, a) of a table declaring a before b yields source columns a, b.
					 data = k,
					 sources = new { source, columns = sourceColumns },
					 targets = new { target, columns = targetColumns }
				 })
				.Select(k => new ForeignKey(
					k.sources.source,
					k.targets.target,
					k.sources.source.Columns.Where(x => k.sources.columns.Contains(x.Name)),
					k.targets.target.Columns.Where(x => k.targets.columns.Contains(x.Name))
				));

			// tables.Values gives each Table once; foreignKeys is still a deferred sequence here.
			return new DataSchema(tables.Values, foreignKeys);
		}

		/// <summary>
		/// Builds all ForeignKeyData in memory, one per constraint with one Relation per
		/// referencing column, before the command and reader are disposed.
		/// </summary>
		private static IEnumerable<ForeignKeyData> GetForeignKeys(DbConnection connection)
		{
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandText = ForeignKeysQuery;
				using (var reader = cmd.ExecuteReader())
				{
					// With a blank connection.Database the schema is compared with itself, so
					// constraints from every schema pass; otherwise only those whose referencing
					// table is in that database remain. Grouping by constraint name plus both
					// tables merges the rows of a composite key: rows a→x and b→y of one
					// constraint become one ForeignKeyData with two relations.
					return reader.ReadAll().Select(record => new { record = record, sourceTableSchemaValue = record.GetString("FK_TABLE_SCHEMA") })
						.Where(a => a.sourceTableSchemaValue == (string.IsNullOrWhiteSpace(connection.Database) ? a.sourceTableSchemaValue : connection.Database))
						.Select(a => new { data = new {
							name = a.record.GetString("FK_NAME"),
							targetTableSchema = a.record.GetString("PK_TABLE_SCHEMA"),
							targetTableName = a.record.GetString("PK_TABLE_NAME"),
							targetColumn = a.record.GetString("PK_COLUMN_NAME"),
							sourceTableSchema = a.sourceTableSchemaValue,
							sourceTableName = a.record.GetString("FK_TABLE_NAME"),
							sourceColumn = a.record.GetString("FK_COLUMN_NAME")
							} })
						.GroupBy(a => new { name = a.data.name, sourceTableSchema = a.data.sourceTableSchema, sourceTableName = a.data.sourceTableName, targetTableSchema = a.data.targetTableSchema, targetTableName = a.data.targetTableName }, a => a.data).ToList()
						.Select(constraint => new ForeignKeyData(constraint.Key.name, constraint.Key.sourceTableSchema, constraint.Key.sourceTableName, constraint.Key.targetTableSchema, constraint.Key.targetTableName,
						constraint.Select(relation => new ForeignKeyData.Relation(relation.sourceColumn, relation.targetColumn))))
						.ToList();
				}
			}
		}

		/// <summary>
		/// Joins each REFERENTIAL_CONSTRAINTS row to its referencing key columns (KCU1) and to the
		/// columns of the key it references (KCU2); matching ORDINAL_POSITION pairs the n-th
		/// referencing column with the n-th referenced one, giving one row per column pair.
		/// </summary>
		private const string ForeignKeysQuery = @"SELECT  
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
		/// An iterator: nothing runs until enumeration, and the command and reader stay open until
		/// enumeration finishes or is abandoned.
		/// </summary>
		private static IEnumerable<TableData> GetTableSchema(DbConnection connection)
		{
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandText = string.Format(TablesQueryTemplate, connection.Database);
				using (var reader = cmd.ExecuteReader())
				{
					// All rows are read, grouped and materialized by ToList before the first
					// TableData is yielded. Rows are kept only when their schema equals
					// connection.Database, or all rows when that is blank. IS_NULLABLE counts as
					// true only for "YES" and IS_PRIMARY_KEY only for "1"; missing values convert
					// to empty strings and so count as false.
					foreach (var e in
						reader
							.ReadAll()
							.Select(record => new { record = record, type = GetTableType(DataReaderExtensions.GetString(record, TableColumnNames.Type)) })
							.Select(a => new { a = a, schema = Convert.ToString(a.record[TableColumnNames.Schema], InvariantCulture) })
							.Where(a => (a.a.type == DbTableType.Table || a.a.type == DbTableType.View) && a.schema == (!string.IsNullOrWhiteSpace(connection.Database) ? connection.Database : a.schema))
							.Select(a => new
							{
								Schema = a.schema,
								Name = Convert.ToString(a.a.record[TableColumnNames.Name], InvariantCulture),
								Type = a.a.type,
								ColumnName = Convert.ToString(a.a.record[ColumnNames.Name], InvariantCulture),
								ColumnType = Convert.ToString(a.a.record[ColumnNames.DataType], InvariantCulture),
								IsNullable = Convert.ToString(a.a.record[ColumnNames.IsNullable], InvariantCulture).Equals("YES", StringComparison.InvariantCultureIgnoreCase),
								IsPrimaryKey = Convert.ToString(a.a.record[ColumnNames.IsKey], InvariantCulture).Equals("1", StringComparison.InvariantCultureIgnoreCase)
							})
							.GroupBy(a => new { Schema = a.Schema, Name = a.Name, Type = a.Type })
							.ToList())
					{
						// Flags are OR-ed onto None, so a key column with IS_NULLABLE "NO" gets
						// PrimaryKey | NotNullable (value 3) and a nullable non-key column gets
						// None. Columns is a lazy Select over the group, mapped again on each
						// enumeration.
						yield return new TableData(e.Key.Schema, e.Key.Name, e.Key.Type,
							e.Select(x => new ColumnData(x.ColumnName, DataTypeMap.GetMappedType(x.ColumnType), ColumnData.Constraint.None | (x.IsPrimaryKey ? ColumnData.Constraint.PrimaryKey : ColumnData.Constraint.None) | (x.IsNullable ? ColumnData.Constraint.None : ColumnData.Constraint.NotNullable))));
					}
				}
			}
		}

		/// <summary>
		/// Represents table data.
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

		/// <summary>
		/// Represents table column data.
		/// </summary>
		protected struct ColumnData
		{
			/// <summary>
			/// Constraints for the column.
			/// </summary>
			[Flags]
			public enum Constraint
			{
				/// <summary>
				/// This is a default value (e.g. no constraints).
				/// </summary>
				None = 0,

				/// <summary>
				/// Indicates the primary key.
				/// </summary>
				PrimaryKey = (1 << 0),

				/// <summary>
				/// Indicates that column can not be <c>NULL</c> (e.g. it's not nullable).
				/// </summary>
				NotNullable = (1 << 1)
			}

			public readonly string Name;

			public readonly Type DataType;

			/// <summary>
			/// Combination of Constraint flags; 0 means nullable and outside the primary key.
			/// </summary>
			public readonly Constraint Constraints;

			public ColumnData(string name, Type dataType, Constraint constraints)
			{
				Name = name;
				DataType = dataType;
				Constraints = constraints;
			}
		}

		/// <summary>
		/// Represents foreign key data.
		/// </summary>
		protected struct ForeignKeyData
		{
			/// <summary>
			/// One referencing column paired with the referenced column at the same ordinal
			/// position.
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

			public readonly string Name;

			public readonly string SourceTableSchema;

			public readonly string SourceTableName;

			public readonly string TargetTableSchema;

			public readonly string TargetTableName;

			/// <summary>
			/// A lazy Select over one group from GetForeignKeys, in the order the query returned
			/// its rows.
			/// </summary>
			public readonly IEnumerable<Relation> Relations;

			public ForeignKeyData(string name, string sourceTableSchema, string sourceTableName, string targetTableSchema, string targetTableName, IEnumerable<Relation> relations)
			{
				Name = name;
				SourceTableSchema = sourceTableSchema;
				SourceTableName = sourceTableName;
				TargetTableSchema = targetTableSchema;
				TargetTableName = targetTableName;
				Relations = relations;
			}
		}

		/// <summary>
		/// Passed to Convert.ToString so column values become strings independently of the current
		/// culture.
		/// </summary>
		protected static CultureInfo InvariantCulture => CultureInfo.InvariantCulture;
	}
}
