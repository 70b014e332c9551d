/*
 * Reads SQL Server catalog metadata over an open connection and turns it into a DataSchema of
 * tables, views, columns and foreign keys. GetSchema runs two INFORMATION_SCHEMA queries through
 * GetTableSchema and GetForeignKeys. Each helper copies its reader's rows into intermediate
 * structs (TableData with ColumnData, ForeignKeyData with Relation) before the reader is disposed.
 * GetSchema then builds schema-model objects from these, keying tables by DbName so each foreign
 * key can find its two tables. Column type names are mapped to CLR types by the static
 * DataTypeMappings list, with object for any name it lacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.DataManager.Data.DataProviders;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using Column = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.Column;
using ForeignKey = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.ForeignKey;
using Table = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.Table;

namespace GrapeCity.BI.Data.DataProviders
{
	/// <summary>
	/// Implements IDbSchemaProvider for SqlClient connections; it holds no instance state, so all
	/// work happens inside one GetSchema call.
	/// </summary>
	public class MssqlSchemaProvider : IDbSchemaProvider
	{
		#region Schema query definitions

		/// <summary>
		/// Column names of the TablesQuery result, read row by row in GetTableSchema.
		/// </summary>
		private static class TableSchema
		{
			public const string Schema = "TABLE_SCHEMA";
			public const string Name = "TABLE_NAME";
			public const string Type = "TABLE_TYPE";
		}

		private static class ColumnSchema
		{
			public const string Name = "COLUMN_NAME";
			public const string IsNullable = "IS_NULLABLE";
			public const string DataType = "DATA_TYPE";
			public const string IsKey = "IS_PRIMARY_KEY";
		}
		/// <summary>
		/// Aliases produced by ForeignKeysQuery; the FK_ names describe the referencing table and
		/// the PK_ names the referenced key.
		/// </summary>
		private static class ForeignKeySchema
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
		#endregion

		/// <summary>
		/// Each column appears once in the inner union with its real type, nullability and table
		/// type plus a key flag of 0. It appears a second time, with NULLs and a flag of 1, if it
		/// belongs to a primary key constraint. Grouping and MAX merge the two rows. For example,
		/// Id in dbo.Orders yields (int, NO, BASE TABLE, 0) and (NULL, NULL, NULL, 1), which merge
		/// to (int, NO, BASE TABLE, 1).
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
		/// Returns one row per column of every foreign key. Matching ORDINAL_POSITION pairs each
		/// referencing column with the referenced key column in the same position, so a two-column
		/// key gives two rows.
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
		/// Size and precision limits stored on DataTypeMappings entries: 8000 for char, varchar,
		/// binary and varbinary, 4000 for nchar and nvarchar, 38 for float, decimal and numeric.
		/// </summary>
		private const int MaxBinarySize = 8000;
		private const int MaxCharSize = 8000;
		private const int MaxNCharSize = 4000;
		private const int MaxPrecision = 38;


		/// <summary>
		/// The 'as' cast yields null for any connection that is not a SqlConnection, so the State
		/// check then throws NullReferenceException rather than the InvalidOperationException
		/// below.
		/// </summary>
		public DataSchema GetSchema( DbConnection connection )
		{
			var conn = connection as System.Data.SqlClient.SqlConnection;

			if( conn.State != ConnectionState.Open )
				throw new InvalidOperationException( "The connection is not open." );

			// Views become TableType.View and the rest become TableType.Table, since
			// GetTableSchema keeps only those two kinds. Only the PrimaryKey flag is passed to
			// Column; NotNullable is tested nowhere here.
			var tables = GetTableSchema( conn ).Select(t => new Table(new DbName(t.Name,t.Schema), (t.TableType == DbTableType.View) ? TableType.View : TableType.Table, t.Columns.Select(c => new Column(c.Name,c.DataType, (c.Constraints & ColumnData.Constraint.PrimaryKey) == ColumnData.Constraint.PrimaryKey)))).ToDictionary(x => x.Name);
			// This query is deferred, so the table lookups run when DataSchema enumerates it. A
			// lookup throws KeyNotFoundException if a referenced table is missing from the
			// dictionary. Columns are chosen by set membership, so they come in the table's column
			// order rather than key order.
			var foreignKeys = GetForeignKeys( conn ).Select( k => new {
				fk = k,
				source = tables[new DbName(k.SourceTableName,k.SourceTableSchema)],
				target = tables[ new DbName(k.TargetTableName,k.TargetTableSchema)],
				sourceColumns = new HashSet<string>(k.Relations.Select( r => r.Source)),
				targetColumns = new HashSet<string>(k.Relations.Select( r => r.Target))
				}).Select( b => new ForeignKey( b.source, b.target,
				from column in b.source.Columns where b.sourceColumns.Contains(column.Name) select column,
				from column in b.target.Columns where b.targetColumns.Contains(column.Name) select column));

			return new DataSchema( tables.Values, foreignKeys );
		}

		/// <summary>
		/// One table or view with its columns. Columns is a deferred projection over an
		/// already-buffered group, so it stays readable after the reader is closed.
		/// </summary>
		protected struct TableData
		{
			public readonly string Schema;
			public readonly string Name;
			public readonly DbTableType TableType;
			public readonly IEnumerable<ColumnData> Columns;
			public TableData( string schema, string name, DbTableType type, IEnumerable<ColumnData> columns ) 
			{
				Schema = schema;
				Name = name; 
				TableType = type;
				Columns = columns;
			}
		}

		/// <summary>
		/// One column with its mapped CLR type and constraint flags.
		/// </summary>
		protected struct ColumnData
		{
			public readonly string Name;
			public readonly Type DataType;
			public readonly Constraint Constraints;
			public ColumnData( string name, Type dataType, Constraint constraints )
			{
				Name = name;
				DataType = dataType;
				Constraints = constraints;
			}

			/// <summary>
			/// Flags combine bitwise; a non-nullable primary key column gets 0x0003 and a nullable
			/// plain column 0x0000.
			/// </summary>
			[Flags]
			public enum Constraint
			{
				None = 0x0000,
				PrimaryKey = 0x0001,
				NotNullable = 0x0002
			}
		}

		/// <summary>
		/// One foreign key. Source fields hold the referenced (primary key) table and Target fields
		/// the referencing table, as filled in by GetForeignKeys.
		/// </summary>
		protected struct ForeignKeyData
		{
			public readonly string Name;
			public readonly string SourceTableSchema;
			public readonly string SourceTableName;
			public readonly string TargetTableSchema;
			public readonly string TargetTableName;
			public readonly IEnumerable<Relation> Relations;
			public ForeignKeyData( string name, string sourceTableSchema, string sourceTableName, string targetTableSchema, string targetTableName, IEnumerable<Relation> relations )
			{
				Name = name;
				SourceTableSchema = sourceTableSchema;
				SourceTableName = sourceTableName;
				TargetTableSchema = targetTableSchema;
				TargetTableName = targetTableName;
				Relations = relations;
			}

			/// <summary>
			/// One column pair of a foreign key, Source on the referenced side and Target on the
			/// referencing side.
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

		private static IEnumerable<ForeignKeyData> GetForeignKeys( System.Data.SqlClient.SqlConnection connection )
		{
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandText = ForeignKeysQuery;
				using (var reader = cmd.ExecuteReader())
				{
					// Source is read from the PK_ aliases and target from the FK_ aliases, so
					// source means the referenced table here.
					var constraints =
						from record in reader.ReadAll()
						let constraint = new
						{
							name = record.GetString( ForeignKeySchema.Name ),
							sourceSchema = record.GetString( ForeignKeySchema.ReferencedTableSchema ),
							sourceTable = record.GetString( ForeignKeySchema.ReferencedTableName ),
							sourceColumn = record.GetString( ForeignKeySchema.ReferencedColumnName ),
							targetSchema = record.GetString( ForeignKeySchema.TableSchema ),
							targetTable = record.GetString( ForeignKeySchema.TableName ),
							targetColumn = record.GetString( ForeignKeySchema.ColumnName )
						}
						group constraint by new
						{
							// Rows of a composite key share constraint name and both tables, so
							// each foreign key collapses to one group with one Relation per column
							// pair.
							constraint.name,
							constraint.sourceSchema,
							constraint.sourceTable,
							constraint.targetSchema,
							constraint.targetTable
						} into g
						select new ForeignKeyData
						(
							g.Key.name, 
							g.Key.sourceSchema, 
							g.Key.sourceTable, 
							g.Key.targetSchema, 
							g.Key.targetTable,
							g.Select( relation => new ForeignKeyData.Relation( relation.sourceColumn, relation.targetColumn ) )
						);

						// ToList runs the query while the reader is still open. A deferred result
						// would be read only after the using blocks had disposed the reader.
						return constraints.ToList();

				}
			}
		}

		/// <summary>
		/// As an iterator, this method creates the command and reader only once the caller starts
		/// enumerating. They stay open until enumeration ends or the enumerator is disposed.
		/// </summary>
		private static IEnumerable<TableData> GetTableSchema( System.Data.SqlClient.SqlConnection connection )
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = TablesQuery;
				using (var reader = command.ExecuteReader())
				{
					var tables =
						from record in reader.ReadAll()
						let row = new
						{
							type = GetTableType( record.GetString( TableSchema.Type ) ),
							record = record
						}
						where row.type == DbTableType.Table || row.type == DbTableType.View
						select new
						{
							// Convert.ToString turns DBNull into an empty string. A missing
							// nullability value therefore counts as not nullable, and a missing
							// key flag as not a key.
							Schema = Convert.ToString( row.record[TableSchema.Schema], InvariantCulture ),
							Name = Convert.ToString( row.record[TableSchema.Name], InvariantCulture ),
							Type = row.type,
							ColumnName = Convert.ToString( row.record[ColumnSchema.Name], InvariantCulture ), 
							ColumnType = Convert.ToString( row.record[ColumnSchema.DataType], InvariantCulture ), 
							IsNullable =	Convert.ToString( row.record[ColumnSchema.IsNullable], InvariantCulture ).Equals("YES",StringComparison.InvariantCultureIgnoreCase),
							IsPrimaryKey = Convert.ToString( row.record[ColumnSchema.IsKey], InvariantCulture ).Equals( "1", StringComparison.InvariantCultureIgnoreCase ),
						};

					// Rows are grouped per table. Column order within a group follows the query
					// output, which has no ORDER BY.
					var groups =
						from row in tables
						group row by new {Schema = row.Schema, Name = row.Name, Type = row.Type } into g
						select new TableData
						(
							g.Key.Schema,
							g.Key.Name,
							g.Key.Type,
							from x in g
							select new ColumnData(x.ColumnName, DataTypeMappings.GetMappedType( x.ColumnType ), ( ColumnData.Constraint.None | (x.IsPrimaryKey ? ColumnData.Constraint.PrimaryKey : 0x0) | (x.IsNullable?0x0:ColumnData.Constraint.NotNullable) ))
						);
					// Buffering the groups first means the full result is read before the first
					// table is handed out.
					foreach (var t in groups.ToList())
					{
						yield return t;
					}
				}
			}
		}

		protected enum DbTableType
		{
			Table,
			View,
			SystemTable,
			SystemView
		}

		/// <summary>
		/// Matching is case-insensitive through ToUpperInvariant, so 'base table' gives Table.
		/// Synonyms and access tables count as SystemTable and are later dropped by the filter in
		/// GetTableSchema.
		/// </summary>
		protected static DbTableType GetTableType( string value )
		{
			if( value == null ) throw new ArgumentNullException( "value" );

			switch( value.ToUpperInvariant() )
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
					throw new ArgumentException( string.Format( "Unsupported table type {0}.", value ) );
			}
		}

		protected static CultureInfo InvariantCulture
		{
			get { return CultureInfo.InvariantCulture; }
		}

		private static class DataTypeMappings
		{
			/// <summary>
			/// Finds the first entry whose name matches exactly and case-sensitively, by linear
			/// search. A type not in the list, such as xml, maps to object.
			/// </summary>
			public static Type GetMappedType( string nativeDataType )
			{
				var type = DataTypes.FirstOrDefault( x => x.Name == nativeDataType );
				
				return type == null ? typeof (object) : type.Type;
			}

			/// <summary>
			/// The 'table' entry maps to the schema-model Table type through the alias at the top
			/// of the file. IsLargeType is set by initializer only on varchar, nvarchar and
			/// varbinary.
			/// </summary>
			private static readonly IEnumerable<DataTypeMapping> DataTypes = new List<DataTypeMapping>
			{
				new DataTypeMapping( "text", typeof (string) ),
				new DataTypeMapping( "ntext", typeof (string) ),
				new DataTypeMapping( "int", typeof(int) ),
				new DataTypeMapping( "smallint", typeof (short) ),
				new DataTypeMapping( "tinyint", typeof (byte) ),
				new DataTypeMapping( "bigint", typeof (long) ),
				new DataTypeMapping( "money", typeof (decimal) ),
				new DataTypeMapping( "smallmoney", typeof (decimal) ),
				new DataTypeMapping( "bit", typeof (bool) ),
				new DataTypeMapping( "real", typeof (float) ),
				new DataTypeMapping( "datetime", typeof (DateTime) ),
				new DataTypeMapping( "smalldatetime", typeof (DateTime) ),
				new DataTypeMapping( "date", typeof (DateTime) ),
				new DataTypeMapping( "time", typeof (TimeSpan) ),
				new DataTypeMapping( "datetime2", typeof (DateTime) ),
				new DataTypeMapping( "datetimeoffset", typeof (DateTimeOffset) ),
				new DataTypeMapping( "timestamp", typeof (byte[]) ),
				new DataTypeMapping( "image", typeof (byte[]) ),
				new DataTypeMapping( "uniqueidentifier", typeof (Guid) ),
				new DataTypeMapping( "table", typeof (Table) ),

				new DataTypeMapping( "char", typeof (string), MaxCharSize ),
				new DataTypeMapping( "nchar", typeof (string), MaxNCharSize ),
				new DataTypeMapping( "varchar", typeof (string), MaxCharSize ) {IsLargeType = true },
				new DataTypeMapping( "nvarchar", typeof (string), MaxNCharSize ) {IsLargeType = true },
				new DataTypeMapping( "binary", typeof (byte[]), MaxBinarySize ),
				new DataTypeMapping( "varbinary", typeof (byte[]), MaxBinarySize ) {IsLargeType = true },

				new DataTypeMapping( "float", typeof (double), MaxPrecision, false ),
				new DataTypeMapping( "decimal", typeof (decimal), MaxPrecision, true ),
				new DataTypeMapping( "numeric", typeof (decimal), MaxPrecision, true ),
			};

			/// <summary>
			/// The three public constructors all call the private one. Each entry therefore carries
			/// a size limit, a precision limit, or neither, never both; float is the only precision
			/// entry with fixed scale.
			/// </summary>
			private class DataTypeMapping
			{
				public DataTypeMapping( string name, Type type )
					: this( name, type, null, null, false )
				{
				}

				public DataTypeMapping( string name, Type type, int maxSize )
					: this( name, type, maxSize, null, false )
				{
				}

				public DataTypeMapping( string name, Type type, int maxPrecision, bool variableScale )
					: this( name, type, null, maxPrecision, variableScale )
				{
				}

				private DataTypeMapping( string name, Type type, int? maxSize, int? maxPrecision, bool variableScale )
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
	}
}
