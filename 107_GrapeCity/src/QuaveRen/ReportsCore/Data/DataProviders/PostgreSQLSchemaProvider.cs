/*
 * Builds a report data schema from a PostgreSQL connection by reading INFORMATION_SCHEMA: one
 * query lists the columns of every table and view, and another lists foreign-key column pairs.
 * GetSchema needs an open connection. It first turns the column rows into TableData (via
 * GetTableType and TypeMapper) and keys them by name and schema. It then resolves each
 * ForeignKeyData against that dictionary to build ForeignKey objects. The protected structs are
 * intermediate carriers between the raw records and the public schema model.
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
	/// Represent schema provider for PostgreSQL databases
	/// </summary>
	public sealed class PostgreSQLSchemaProvider : IDbSchemaProvider
	{
		/// <summary>
		/// The inner UNION gives one row per table column, with real type, nullability and table
		/// type and a 0 key marker, plus one row per primary-key constraint column, with nulls and
		/// a 1 marker. The outer query removes the information_schema, pg_catalog and pg_toast
		/// schemas, keeps BASE TABLE and VIEW rows, and groups by table, schema and column, taking
		/// MAX of the other fields.
		/// </summary>
		private const string TablesQuery = @"SELECT TABLE_NAME, TABLE_SCHEMA, COLUMN_NAME, MAX(DATA_TYPE) AS DATA_TYPE,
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
												where TABLE_SCHEMA NOT IN ('information_schema','pg_catalog','pg_toast') and TABLE_TYPE IN ('BASE TABLE','VIEW') GROUP BY TABLE_NAME,TABLE_SCHEMA,COLUMN_NAME";

		/// <summary>
		/// These column aliases must match the names selected by TablesQuery, because
		/// GetTableSchema reads records by these strings.
		/// </summary>
		private static class TableMetadataNames
		{
			// ReSharper disable InconsistentNaming
			public const string Schema = "TABLE_SCHEMA";
			public const string Name = "TABLE_NAME";
			public const string Type = "TABLE_TYPE";
			// ReSharper enable InconsistentNaming
		}

		/// <summary>
		/// KCU1 holds the columns of the referencing constraint and KCU2 those of the unique or
		/// primary key it points to. Matching on ORDINAL_POSITION pairs the columns of a composite
		/// key one by one, so a two-column key yields two rows with the same FK_NAME.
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
		/// These names match the aliases in ForeignKeysQuery.
		/// </summary>
		private static class ForeignKeyColumnNames
		{
			// ReSharper disable InconsistentNaming
			public const string Name = "FK_NAME";
			public const string TableSchema = "FK_TABLE_SCHEMA";
			public const string TableName = "FK_TABLE_NAME";
			public const string ColumnName = "FK_COLUMN_NAME";
			/// <summary>
			/// The PK_ names belong to the referenced side, and GetForeignKeys stores them as the
			/// source of the key.
			/// </summary>
			public const string ReferencedTableSchema = "PK_TABLE_SCHEMA";
			public const string ReferencedTableName = "PK_TABLE_NAME";
			public const string ReferencedColumnName = "PK_COLUMN_NAME";
			public const string ReferencedKeyName = "PK_NAME";
			// ReSharper enable InconsistentNaming
		}

		private static class ColumnMetadataNames
		{
			// ReSharper disable InconsistentNaming
			public const string Name = "COLUMN_NAME";
			public const string IsNullable = "IS_NULLABLE";
			public const string DataType = "DATA_TYPE";
			/// <summary>
			/// The value is compared to the string "1" after Convert.ToString, so any other value,
			/// including null, counts as not a key.
			/// </summary>
			public const string IsKey = "IS_PRIMARY_KEY";
			// ReSharper enable InconsistentNaming
		}

		/// <summary>
		/// Maps PostgreSQL type names as reported in DATA_TYPE to CLR types.
		/// </summary>
		private static class TypeMapper
		{
			public static Type GetMappedType(string nativeDataType)
			{
				// The lookup ignores case, so "INTEGER" maps to int. Names not in the table, such
				// as "point", map to object.
				return DataTypes.ContainsKey(nativeDataType) ? DataTypes[nativeDataType] : typeof(object);
			}

			private static readonly Dictionary<string, Type> DataTypes =
				new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
				{
					{ "boolean", typeof(bool) },
					{ "smallint", typeof(short) },
					{ "integer", typeof(int) },
					{ "bigint", typeof(long) },
					{ "double precision", typeof(double) },
					{ "numeric", typeof(decimal) },
					{ "money", typeof(decimal) },
					{ "text", typeof(string) },
					{ "character varying", typeof(string) },
					{ "character", typeof(string) },
					{ "citext", typeof(string) },
					{ "json", typeof(string) },
					{ "jsonb", typeof(string) },
					{ "xml", typeof(string) },
					{ "uuid", typeof(Guid) },
					{ "bytea", typeof(byte[]) },
					{ "string", typeof(string) },
					{ "timestamp without time zone", typeof(DateTime) },
					{ "timestamp with time zone", typeof(DateTime) },
					{ "date", typeof(DateTime) },
					{ "time without time zone", typeof(TimeSpan) },
					{ "time with time zone", typeof(DateTimeOffset) },
					{ "interval", typeof(TimeSpan) },
					{ "bit", typeof(bool) },
					{ "bit varying", typeof(System.Collections.BitArray) },
					{ "name", typeof(string) },
					{ "oid", typeof(uint) },
					{ "xid", typeof(uint) },
					{ "cid", typeof(uint) }
				};
		}

		/// <inheritdoc />
		public DataSchema GetSchema(DbConnection connection)
		{
			// Only Open is accepted; Closed, Connecting, Executing, Fetching and Broken all throw.
			switch (connection.State)
			{
				case ConnectionState.Open:
					// GetTableSchema is an iterator, so its query runs here when ToDictionary
					// enumerates it. ToDictionary throws if two tables produce equal DbName keys.
					// A column's key flag comes from its PrimaryKey bit; the NotNullable bit is
					// not passed to Column.
					var tables = GetTableSchema(connection)
						.Select(t => new Table(
							new DbName(t.Name, t.Schema),
							 t.TableType == DbTableType.View ? TableType.View : TableType.Table,
							 t.Columns.Select(c => new Column(c.Name, c.DataType,
								 (c.Constraints & ColumnData.Constraint.PrimaryKey) == ColumnData.Constraint.PrimaryKey))))
						.ToDictionary(x => x.Name);

					// GetForeignKeys runs its query immediately, but the Select chain is deferred,
					// so the table lookups run whenever foreignKeys is enumerated. A key whose
					// table is missing from tables (for example one in an excluded schema) throws
					// KeyNotFoundException there. Columns are picked by name from each table, so
					// they follow the table's column order and not the pairing in Relations.
					var foreignKeys = GetForeignKeys(connection)
						.Select(k => new { Constraint = k, Table = new { Source = tables[new DbName(k.SourceTableName, k.SourceTableSchema)], Target = tables[new DbName(k.TargetTableName, k.TargetTableSchema)], sourceColumns = new HashSet<string>(k.Relations.Select(r => r.Source)), targetColumns = new HashSet<string>(k.Relations.Select(r => r.Target)) } })
						.Select(a => new ForeignKey(a.Table.Source, a.Table.Target,
							a.Table.Source.Columns.Where(x => a.Table.sourceColumns.Contains(x.Name)),
							a.Table.Target.Columns.Where(x => a.Table.targetColumns.Contains(x.Name))))
						;

					// foreignKeys is passed as an unevaluated query.
					return new DataSchema(tables.Values, foreignKeys);
				default:
					throw new InvalidOperationException("The connection is not open.");
			}
		}

		/// <summary>
		/// Returns one ForeignKeyData per constraint, with the referenced (PK) table as source and
		/// the referencing (FK) table as target.
		/// </summary>
		private static IEnumerable<ForeignKeyData> GetForeignKeys(DbConnection connection)
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = ForeignKeysQuery;
				using (var reader = command.ExecuteReader())
				{
					// Rows are grouped by constraint name and both table identities, so the rows
					// of a composite key become one ForeignKeyData holding several Relation pairs.
					// ToList evaluates the whole chain before the reader and command are disposed
					// on return.
					return reader.ReadAll()
							.Select(@record => new { @record, data = new { name = @record.GetString(ForeignKeyColumnNames.Name), sourceTableSchema = @record.GetString(ForeignKeyColumnNames.ReferencedTableSchema), sourceTableName = @record.GetString(ForeignKeyColumnNames.ReferencedTableName), sourceColumn = @record.GetString(ForeignKeyColumnNames.ReferencedColumnName), targetTableSchema = @record.GetString(ForeignKeyColumnNames.TableSchema), targetTableName = @record.GetString(ForeignKeyColumnNames.TableName), targetColumn = @record.GetString(ForeignKeyColumnNames.ColumnName) } })
							.GroupBy(a => new { a.data.name, a.data.sourceTableSchema, a.data.sourceTableName, a.data.targetTableSchema, a.data.targetTableName }, a => a.data)
							.Select(constraint => new ForeignKeyData(
								constraint.Key.name,
								constraint.Key.sourceTableSchema,
								constraint.Key.sourceTableName,
							constraint.Key.targetTableSchema,
								constraint.Key.targetTableName,
							constraint.Select(relation => new ForeignKeyData.Relation(relation.sourceColumn, relation.targetColumn))
							))
							.ToList();
				}
			}
		}

		/// <summary>
		/// Because this method uses yield, the command is created and executed only when the caller
		/// starts enumerating, and the reader stays open until enumeration ends.
		/// </summary>
		private static IEnumerable<TableData> GetTableSchema(DbConnection connection)
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = TablesQuery;
				using (var reader = command.ExecuteReader())
				{
					// GetTableType throws for a null table type or one other than BASE TABLE or
					// VIEW, so such rows stop the read instead of being skipped. IsNullable is
					// true only for "YES" in any case. Grouping by schema, name and type collects
					// a table's column rows into one group, and ToList materializes the groups.
					var groups = reader.ReadAll()
						.Select(@record => new { record, type = GetTableType(@record.GetString(TableMetadataNames.Type)) })
						.Where(a => a.type == DbTableType.Table || a.type == DbTableType.View)
						.Select(a => new
						{
							Schema = Convert.ToString(a.record[TableMetadataNames.Schema], InvariantCulture),
							Name = Convert.ToString(a.record[TableMetadataNames.Name], InvariantCulture),
							Type = a.type,
							ColumnName = Convert.ToString(a.record[ColumnMetadataNames.Name], InvariantCulture),
							ColumnType = Convert.ToString(a.record[ColumnMetadataNames.DataType], InvariantCulture),
							IsNullable = Convert.ToString(a.record[ColumnMetadataNames.IsNullable], InvariantCulture).Equals("YES", StringComparison.InvariantCultureIgnoreCase),
							IsPrimaryKey = Convert.ToString(a.record[ColumnMetadataNames.IsKey], InvariantCulture).Equals("1", StringComparison.InvariantCultureIgnoreCase)
						})
						.GroupBy(row => new { row.Schema, row.Name, row.Type }, row => new { row.ColumnName, row.ColumnType, row.IsNullable, row.IsPrimaryKey }).ToList();

					foreach (var group in groups)
					{
						// Flags are combined by OR. For example, a key column that is not nullable
						// gets PrimaryKey | NotNullable = 3, and a nullable non-key column gets
						// None = 0. The column projection is lazy, so it runs again each time
						// Columns is enumerated.
						yield return new TableData(group.Key.Schema, group.Key.Name,
							group.Key.Type, group.Select(x => new ColumnData(x.ColumnName, TypeMapper.GetMappedType(x.ColumnType),
								ColumnData.Constraint.None | (x.IsPrimaryKey ? ColumnData.Constraint.PrimaryKey : 0) | (x.IsNullable ? 0 : ColumnData.Constraint.NotNullable))));
					}
				}
			}
		}

		/// <summary>
		/// Get <see cref="DbTableType"/> from string
		/// </summary>
		/// <param name="value">string value</param>
		protected static DbTableType GetTableType(string value)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));

			// Upper-casing makes the match case-insensitive, so "view" and "View" both give View.
			switch (value.ToUpperInvariant())
			{
				case "BASE TABLE":
					return DbTableType.Table;
				case "VIEW":
					return DbTableType.View;
				default:
					// Any other type, for example "FOREIGN", throws ArgumentException.
					throw new ArgumentException($@"Unsupported table type {value}.");
			}
		}
		/// <summary>
		/// Application Invariant culture
		/// </summary>
		protected static CultureInfo InvariantCulture => CultureInfo.InvariantCulture;

		/// <summary>
		/// Table type
		/// </summary>
		protected enum DbTableType
		{
			/// <summary>
			/// Table
			/// </summary>
			Table,

			/// <summary>
			/// View
			/// </summary>
			View
		}

		/// <summary>
		/// Represent intermediate table data 
		/// </summary>
		protected struct TableData
		{
			/// <summary>
			/// Database schema
			/// </summary>
			public readonly string Schema;

			/// <summary>
			/// Table name
			/// </summary>
			public readonly string Name;

			/// <summary>
			/// Table type
			/// </summary>
			public readonly DbTableType TableType;

			/// <summary>
			/// Columns 
			/// </summary>
			public readonly IEnumerable<ColumnData> Columns;

			/// <summary>
			/// Creates a <see cref="TableData"/> instance
			/// </summary>
			public TableData(string schema, string name, DbTableType type, IEnumerable<ColumnData> columns)
			{
				Schema = schema;
				Name = name;
				TableType = type;
				Columns = columns;
			}
		}

		/// <summary>
		/// Represent intermediate column data 
		/// </summary>
		protected struct ColumnData
		{
			/// <summary>
			/// Name
			/// </summary>
			public readonly string Name;

			/// <summary>
			/// Table schema type
			/// </summary>
			public readonly Type DataType;

			/// <summary>
			/// Column's constraints
			/// </summary>
			public readonly Constraint Constraints;

			/// <summary>
			/// Creates a <see cref="ColumnData"/> instance
			/// </summary>
			public ColumnData(string name, Type dataType, Constraint constraints)
			{
				Name = name;
				DataType = dataType;
				Constraints = constraints;
			}

			/// <summary>
			/// The values are bits and can be combined: 0 means no constraint, and 3 means both.
			/// </summary>
			[Flags]
			public enum Constraint
			{
				None = 0,
				/// <summary>
				/// Primary key constraint
				/// </summary>
				PrimaryKey = 1,
				/// <summary>
				/// Not nullable constraint
				/// </summary>
				NotNullable = 2,
			}
		}

		/// <summary>
		/// Represent intermediate foreign key data 
		/// </summary>
		protected struct ForeignKeyData
		{
			/// <summary>
			/// Foreign key name
			/// </summary>
			public readonly string Name;

			/// <summary>
			/// Database source table schema
			/// </summary>
			public readonly string SourceTableSchema;

			/// <summary>
			/// Source table name
			/// </summary>
			public readonly string SourceTableName;

			/// <summary>
			/// Database target table schema
			/// </summary>
			public readonly string TargetTableSchema;

			/// <summary>
			/// Target table name
			/// </summary>
			public readonly string TargetTableName;

			/// <summary>
			/// Key relations
			/// </summary>
			public readonly IEnumerable<Relation> Relations;

			/// <summary>
			/// Creates a <see cref="ForeignKeyData"/> instance
			/// </summary>
			public ForeignKeyData(string name, string sourceTableSchema, string sourceTableName, string targetTableSchema, string targetTableName, IEnumerable<Relation> relations)
			{
				Name = name;
				SourceTableSchema = sourceTableSchema;
				// GetForeignKeys fills the source fields from the referenced (PK) table and the
				// target fields from the referencing (FK) table.
				SourceTableName = sourceTableName;
				TargetTableSchema = targetTableSchema;
				TargetTableName = targetTableName;
				Relations = relations;
			}

			/// <summary>
			/// Represent a relation between key columns
			/// </summary>
			public struct Relation
			{
				/// <summary>
				/// Source table column name
				/// </summary>
				public readonly string Source;

				/// <summary>
				/// Target table column name
				/// </summary>
				public readonly string Target;

				/// <summary>
				/// Creates a <see cref="Relation"/> instance
				/// </summary>
				public Relation(string source, string target)
				{
					// As filled by GetForeignKeys, Source is a column of the referenced table and
					// Target the matching column of the referencing table.
					Source = source;
					Target = target;
				}
			}
		}
	}
}
