/*
 * Reads table, view, column and foreign-key metadata from an open SQL Server connection and turns
 * it into the report engine's DataSchema model. GetSchema runs two INFORMATION_SCHEMA queries.
 * GetTableSchema groups one row per column into TableData, with CLR types from DataTypeMapper.
 * GetForeignKeys groups one row per key column pair into ForeignKeyData. GetSchema indexes the
 * converted tables by name and then looks up each key's two tables and columns in that index, so
 * the table step must finish before keys are built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Internal;
using Microsoft.Data.SqlClient;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
	/// <summary>
	/// Provides schema information based on the connection to Microsoft SQL server database and the schema.
	/// </summary>
	public class MssqlSchemaProvider : Extensibility.Data.IDbSchemaProvider
	{
		/// <summary>
		/// One table or view with its columns, built from a group of rows that share schema, name
		/// and type.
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
		/// One column with its native type already mapped to a CLR type.
		/// </summary>
		protected struct ColumnData
		{
			/// <summary>
			/// Values are powers of two so they combine bitwise; a primary key column that is not
			/// nullable holds PrimaryKey | NotNullable = 3.
			/// </summary>
			[Flags]
			public enum Constraint
			{
				None = 0,
				PrimaryKey = 1,
				NotNullable = 2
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
		/// One foreign key constraint. The source side holds the referenced (PK) table and the
		/// target side holds the referencing (FK) table, as filled in by GetForeignKeys.
		/// </summary>
		protected struct ForeignKeyData
		{
			public readonly string Name;
			public readonly string SourceTableSchema;
			public readonly string SourceTableName;
			public readonly string TargetTableSchema;
			public readonly string TargetTableName;
			/// <summary>
			/// One entry per column pair; a two-column key has two Relations.
			/// </summary>
			public readonly IEnumerable<Relation> Relations;

			public ForeignKeyData(string name, string sourceTableSchema, string sourceTableName,
				string targetTableSchema, string targetTableName, IEnumerable<Relation> relations)
			{
				Name = name;
				SourceTableSchema = sourceTableSchema;
				SourceTableName = sourceTableName;
				TargetTableSchema = targetTableSchema;
				TargetTableName = targetTableName;
				Relations = relations;
			}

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
		/// Result column names of TablesQuery. Only Type is read through this class; the other
		/// columns are read with the same literal strings.
		/// </summary>
		private static class TableInfoColumns
		{
			public const string Schema = "TABLE_SCHEMA";
			public const string Name = "TABLE_NAME";
			public const string Type = "TABLE_TYPE";
		}

		private static class ColumnInfoColumns
		{
			public const string Name = "COLUMN_NAME";
			public const string IsNullable = "IS_NULLABLE";
			public const string DataType = "DATA_TYPE";
			public const string IsKey = "IS_PRIMARY_KEY";
		}

		/// <summary>
		/// Result column aliases produced by ForeignKeysQuery.
		/// </summary>
		private static class ForeignKeyColumns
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
		/// GetTableSchema keeps only Table and View; the system kinds exist so that GetTableType
		/// can classify and drop those rows without throwing.
		/// </summary>
		protected enum DbTableType
		{
			Table,
			View,
			SystemTable,
			SystemView
		}

		/// <summary>
		/// Used so that converting field values to strings does not depend on the current thread
		/// culture.
		/// </summary>
		protected static CultureInfo InvariantCulture => CultureInfo.InvariantCulture;

		/// <summary>
		/// Returns schema for SQL server database.
		/// </summary>
		/// <param name="connection">SQL Server database connection.</param>
		/// <returns><see cref="GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.DataSchema"/></returns>
		public Extensibility.Data.SchemaModel.DataSchema GetSchema(DbConnection connection)
		{
			// Everything below is built on SqlClient objects, and the queries run on this
			// connection without opening it.
			var sqlConnection = connection as SqlConnection;
			if (sqlConnection.State != ConnectionState.Open)
				throw new InvalidOperationException("The connection is not open.");

			// Tables are keyed by name so the foreign-key step can find both ends. ToDictionary
			// throws if two tables produce the same key. Only Table and View reach here, so any
			// non-view becomes TableType.Table. A column is marked as key when the PrimaryKey bit
			// is set in its flags.
			var tables = GetTableSchema(sqlConnection)
				.Select(t => new Table(
					new DbName(t.Name, t.Schema),
					t.TableType == DbTableType.View ? TableType.View : TableType.Table,
					t.Columns.Select(c => new Column(
						c.Name, c.DataType, (c.Constraints & ColumnData.Constraint.PrimaryKey) == ColumnData.Constraint.PrimaryKey))))
				.ToDictionary(x => x.Name);

			// The indexer throws KeyNotFoundException if a key refers to a table that is missing
			// from the dictionary. Key columns are picked by filtering each table's own column
			// list against name sets, so they come out in table column order, not in key pairing
			// order.
			var relations = GetForeignKeys(sqlConnection).Select(k =>
				new
				{
					def = k,
					t = new
					{
						source = tables[new DbName(k.SourceTableName, k.SourceTableSchema)],
						target = tables[new DbName(k.TargetTableName, k.TargetTableSchema)],
						sourceColumns = new HashSet<string>(k.Relations.Select(r => r.Source)),
						targetColumns = new HashSet<string>(k.Relations.Select(r => r.Target))
					}
				})
				.Select(a => new ForeignKey(a.t.source, a.t.target,
					a.t.source.Columns.Where(x => a.t.sourceColumns.Contains(x.Name)), a.t.target.Columns.Where(x => a.t.targetColumns.Contains(x.Name))));

			return new Extensibility.Data.SchemaModel.DataSchema(tables.Values, relations);
		}

		/// <summary>
		/// Each result row is one column pair of a constraint. Rows are grouped by constraint name
		/// and both table identities, so a composite key becomes a single ForeignKeyData. For
		/// example, a two-column key yields two rows, one group, and two Relations.
		/// </summary>
		private static IEnumerable<ForeignKeyData> GetForeignKeys(SqlConnection connection)
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = ForeignKeysQuery;

				using (var reader = command.ExecuteReader())
				{
					// ToList forces the whole query to be read while the reader and command are
					// still open; the grouped results would otherwise be enumerated after
					// disposal.
					return reader.ReadAll().Select(record => new
					{
						record,
						data = new
						{
							name = record.GetString(ForeignKeyColumns.Name),
							sourceTableSchema = record.GetString(ForeignKeyColumns.ReferencedTableSchema),
							sourceTableName = record.GetString(ForeignKeyColumns.ReferencedTableName),
							sourceColumn = record.GetString(ForeignKeyColumns.ReferencedColumnName),
							targetTableSchema = record.GetString(ForeignKeyColumns.TableSchema),
							targetTableName = record.GetString(ForeignKeyColumns.TableName),
							targetColumn = record.GetString(ForeignKeyColumns.ColumnName),
						}
					})
						.GroupBy(a => new
						{
							a.data.name,
							a.data.sourceTableSchema,
							a.data.sourceTableName,
							a.data.targetTableSchema,
							a.data.targetTableName
						}, a => a.data)
						.Select(constraint => new ForeignKeyData(constraint.Key.name,
							constraint.Key.sourceTableSchema, constraint.Key.sourceTableName,
							constraint.Key.targetTableSchema, constraint.Key.targetTableName,
							constraint.Select(relation => new ForeignKeyData.Relation(relation.sourceColumn, relation.targetColumn)))).ToList();
				}
			}
		}

		/// <summary>
		/// This is an iterator, so the query runs only when the caller starts enumerating. The
		/// reader stays open until enumeration ends or is disposed.
		/// </summary>
		private static IEnumerable<TableData> GetTableSchema(SqlConnection connection)
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = TablesQuery;

				using (var reader = command.ExecuteReader())
				{
					// Table types are classified first so that system tables, synonyms and other
					// non-user objects are dropped before any column values are converted.
					foreach (var group in reader.ReadAll().Select(record => new
						{
							record,
							type = GetTableType(record.GetString(TableInfoColumns.Type))
						})
						.Where(a => a.type == DbTableType.Table || a.type == DbTableType.View)
						.Select(a => new
						{
							Schema = Convert.ToString(a.record["TABLE_SCHEMA"], InvariantCulture),
							Name = Convert.ToString(a.record["TABLE_NAME"], InvariantCulture),
							Type = a.type,
							ColumnName = Convert.ToString(a.record["COLUMN_NAME"], InvariantCulture),
							ColumnType = Convert.ToString(a.record["DATA_TYPE"], InvariantCulture),
							IsNullable = Convert.ToString(a.record["IS_NULLABLE"], InvariantCulture).Equals("YES",
								StringComparison.InvariantCultureIgnoreCase),
							IsPrimaryKey = Convert.ToString(a.record["IS_PRIMARY_KEY"], InvariantCulture).Equals("1",
								StringComparison.InvariantCultureIgnoreCase),
						}).GroupBy(row => new
						{
							row.Schema,
							row.Name,
							row.Type
						}).ToList())
					{
						// Flags start at None and bits are OR-ed in. For example, a non-nullable
						// key column gets PrimaryKey | NotNullable. A nullable non-key column
						// stays None.
						yield return new TableData(group.Key.Schema, group.Key.Name, group.Key.Type,
							group.Select(x => new ColumnData(x.ColumnName, DataTypeMapper.GetMappedType(x.ColumnType), 
								ColumnData.Constraint.None 
								| (x.IsPrimaryKey ? ColumnData.Constraint.PrimaryKey : 0) 
								| (x.IsNullable ? 0 : ColumnData.Constraint.NotNullable))));
					}
				}
			}
		}

		/// <summary>
		/// Matching ignores case because of ToUpperInvariant; "base table" maps to Table. A null
		/// value throws ArgumentNullException, and any type not listed throws ArgumentException,
		/// which stops GetTableSchema.
		/// </summary>
		protected static DbTableType GetTableType(string value)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));

			switch (value.ToUpperInvariant())
			{
				case "VIEW": return DbTableType.View;
				case "BASE TABLE":
				case "TABLE":
				case "USER": return DbTableType.Table;
				case "SYSTEM TABLE":
				case "SYNONYM": return DbTableType.SystemTable;
				case "SYSTEM VIEW": return DbTableType.SystemView;
				case "ACCESS TABLE": return DbTableType.SystemTable;
			}
			throw new ArgumentException($"Unsupported table type {value}.");
		}

		/// <summary>
		/// Maps SQL Server type names to CLR types through a fixed lookup list.
		/// </summary>
		private static class DataTypeMapper
		{
			public static Type GetMappedType(string nativeDataType)
			{
				// The comparison is exact and case-sensitive, so "INT" does not match "int". Names
				// not in the list map to typeof(object).
				var type = DataTypes.FirstOrDefault(x => x.Name == nativeDataType);
				return type?.Type ?? typeof(object);
			}

			/// <summary>
			/// Only Name and Type are read by GetMappedType; the size, precision and scale values
			/// record limits of each native type from the constants below.
			/// </summary>
			private static readonly IEnumerable<DataTypeInfo> DataTypes = new List<DataTypeInfo>()
			{
				new DataTypeInfo("text", typeof(string)),
				new DataTypeInfo("ntext", typeof(string)),
				new DataTypeInfo("int", typeof(int)),
				new DataTypeInfo("smallint", typeof(short)),
				new DataTypeInfo("tinyint", typeof(byte)),
				new DataTypeInfo("bigint", typeof(long)),
				new DataTypeInfo("money", typeof(decimal)),
				new DataTypeInfo("smallmoney", typeof(decimal)),
				new DataTypeInfo("bit", typeof(bool)),
				new DataTypeInfo("real", typeof(float)),
				new DataTypeInfo("datetime", typeof(DateTime)),
				new DataTypeInfo("smalldatetime", typeof(DateTime)),
				new DataTypeInfo("date", typeof(DateTime)),
				new DataTypeInfo("time", typeof(TimeSpan)),
				new DataTypeInfo("datetime2", typeof(DateTime)),
				new DataTypeInfo("datetimeoffset", typeof(DateTimeOffset)),
				new DataTypeInfo("timestamp", typeof(byte[])),
				new DataTypeInfo("image", typeof(byte[])),
				new DataTypeInfo("uniqueidentifier", typeof(Guid)),
				new DataTypeInfo("table", typeof(Table)),

				new DataTypeInfo("char", typeof(string), MaxCharSize),
				new DataTypeInfo("nchar", typeof(string), MaxNCharSize),
				new DataTypeInfo("varchar", typeof(string), MaxCharSize) { IsLargeType = true },
				new DataTypeInfo("nvarchar", typeof(string), MaxNCharSize) { IsLargeType = true },

				new DataTypeInfo("binary", typeof(byte[]), MaxBinarySize),
				new DataTypeInfo("varbinary", typeof(byte[]), MaxBinarySize) { IsLargeType = true },

				new DataTypeInfo("float", typeof(double), MaxPrecision, false),
				new DataTypeInfo("decimal", typeof(decimal), MaxPrecision, true),
				new DataTypeInfo("numeric", typeof(decimal), MaxPrecision, true)
			};

			/// <summary>
			/// The public constructors all chain to the private one. Each sets either a size or a
			/// precision; the other stays null.
			/// </summary>
			internal class DataTypeInfo
			{
				public DataTypeInfo(string name, Type type)
					: this(name, type, null, null, false)
				{
				}

				public DataTypeInfo(string name, Type type, int? maxSize)
					: this(name, type, maxSize, null, false)
				{
				}

				/// <summary>
				/// The bool argument picks this overload over the maxSize one.
				/// </summary>
				public DataTypeInfo(string name, Type type, int? maxPrecision, bool variableScale)
					: this(name, type, null, maxPrecision, variableScale)
				{
				}

				private DataTypeInfo(string name, Type type, int? maxSize, int? maxPrecision, bool variableScale)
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
		}

		/// <summary>
		/// The first half of the union yields every column with a key flag of 0. The second half
		/// yields primary-key columns with a flag of 1 and NULL in the other fields. Grouping by
		/// table, schema and column lets MAX keep the non-null values and the flag 1. For example,
		/// a key column Id with rows (int, NO, BASE TABLE, 0) and (NULL, NULL, NULL, 1) becomes
		/// (int, NO, BASE TABLE, 1).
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
											GROUP BY TABLE_NAME,TABLE_SCHEMA,COLUMN_NAME";

		/// <summary>
		/// KCU1 lists the referencing columns of each constraint and KCU2 the columns of the unique
		/// or primary key it refers to. Joining on equal ORDINAL_POSITION pairs each referencing
		/// column with its matching referenced column, giving one row per pair.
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
		/// These limits fill MaxSize and MaxPrecision in the DataTypeMapper list.
		/// </summary>
		private const int MaxBinarySize = 8000;
		private const int MaxCharSize = 8000;
		private const int MaxNCharSize = 4000;
		private const int MaxPrecision = 38;
	}
}
