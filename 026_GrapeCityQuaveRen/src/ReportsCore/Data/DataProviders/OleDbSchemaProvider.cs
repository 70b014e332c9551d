/*
 * Reads an open OLE DB connection's schema rowsets for tables, columns, primary keys and foreign
 * keys, and assembles them into a DataSchema of tables and relations. GetSchema builds in a fixed
 * order. It first collects primary-key columns per table, then builds columns flagged against
 * those keys, then tables that take those columns, and last the foreign keys, which look up the
 * finished tables. A column's CLR type comes from matching its DATA_TYPE value against the
 * NativeDataType entries of the connection's DataTypes metadata, falling back to object. Failures
 * inside the readers' try blocks give empty or partial results rather than exceptions. Private
 * structs carry rowset rows between steps, and nested static classes hold the rowset column names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using DataRow = System.Data.DataRow;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
	public class OleDbSchemaProvider : IDbSchemaProvider
	{
		/// <summary>
		/// The connection must already be open. Each helper runs its own schema query on it, in the
		/// order below.
		/// </summary>
		public DataSchema GetSchema(DbConnection connection)
		{
			var oleDbConnection = connection as OleDbConnection;

			if (oleDbConnection.State != ConnectionState.Open)
				throw new InvalidOperationException("The connection is not open.");

			// Maps each table, keyed by name and schema, to the set of its key column names. For
			// example, rows (Orders, OrderId) and (Orders, LineNo) give Orders → {OrderId,
			// LineNo}.
			var primaryKeys = (from pk in GetPrimaryKeys(oleDbConnection)
							   group pk.ColumnName by new DbName(pk.TableName, pk.TableSchema)
				into g
							   select g)
							   .ToDictionary(g => g.Key, g => new HashSet<string>(g));
			// Pairs each column row with its table's DbName and marks it as a key when that
			// table's key set contains the column name. It then groups the columns per table.
			var columns = (from c in GetColumns(oleDbConnection)
						   select new { c, table = new DbName(c.Table, c.Schema) }
						   into b
						   select new { b, column = new Column(b.c.Name, b.c.DataType, primaryKeys.ContainsKey(b.table) && primaryKeys[b.table].Contains(b.c.Name)) }
						   into b
						   group b.column by b.b.table
						   into x
						   select x)
						  .ToDictionary(x => x.Key, x => x.AsEnumerable());
			// Keeps only tables and views. A table with no column rows gets an empty column list.
			// ToDictionary throws if two tables resolve to the same name.
			var tables = (from t in GetTableSchema(oleDbConnection)
						  select new { t, name = new DbName(t.Name, t.Schema) }
						   into b
						  select new Table(b.name, (b.t.TableType == DbTableType.View) ? TableType.View : TableType.Table, columns.ContainsKey(b.name) ? columns[b.name] : Enumerable.Empty<Column>()))
							  .ToDictionary(x => x.Name);
			// Resolves both ends of each foreign key to built Table objects and drops keys whose
			// source or target table is missing. This query is not materialized here, so it runs
			// when the result is enumerated. Key columns are picked by name from each table, so
			// they follow the table's column order rather than the constraint's pairing.
			var relations = (from k in GetForeignKeys(oleDbConnection)
							 select new { k, source = Get(tables, new DbName(k.SourceTableName, k.SourceTableSchema)) }
							 into b
							 select new { b, target = Get(tables, new DbName(b.k.TargetTableName, b.k.TargetTableSchema)) }
							 into b
							 where b.b.source != null && b.target != null
							 select new { b, t = new { b.b.source, b.target, sourceColumns = new HashSet<string>(from r in b.b.k.Relations select r.Source), targetColumns = new HashSet<string>(from r in b.b.k.Relations select r.Target) } }
							  into b
							 select new ForeignKey(b.t.source, b.t.target, b.t.source.Columns.Where(x => b.t.sourceColumns.Contains(x.Name)), b.t.target.Columns.Where(x => b.t.targetColumns.Contains(x.Name))));

			return new DataSchema(tables.Values, relations);
		}

		/// <summary>
		/// Returns null instead of throwing for an absent key, which lets the relation query filter
		/// out unresolved tables.
		/// </summary>
		private static TValue Get<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key)
			where TValue : class
		{
			return dictionary.TryGetValue(key, out var item) ? item : default;
		}

		private static IEnumerable<TableData> GetTableSchema(OleDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			try
			{
				// A null restriction array asks for every row of the Tables rowset.
				var table = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

				if (table == null)
					return Enumerable.Empty<TableData>();

				// ToList forces the query inside the try, so a failure while reading rows is
				// caught here instead of surfacing later in GetSchema.
				return (from row in table.Rows.Cast<DataRow>()
						select new { row, type = ResolveDbTableType(Convert.ToString(row[TableSchema.Type], InvariantCulture)) } into b
						where b.type == DbTableType.Table || b.type == DbTableType.View
						select new { b, data = new { schema = Convert.ToString(b.row[TableSchema.Schema], InvariantCulture), name = Convert.ToString(b.row[TableSchema.Name], InvariantCulture), description = Convert.ToString(b.row[TableSchema.Description], InvariantCulture) } } into b
						select new TableData(b.data.schema, b.data.name, b.b.type)).ToList();
			}
			catch
			{
				return Enumerable.Empty<TableData>();
			}
		}

		private static IEnumerable<ColumnData> GetColumns(OleDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			var table = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, null);

			if (table == null)
				return Enumerable.Empty<ColumnData>();

			var types = ResolveProviderTypes(connection);

			// A type code with no DataTypes entry maps to object.
			Func<string, Type> resolveType = type => types.ContainsKey(type) ? types[type].DataType : typeof(object);

			try
			{
				// Materialized inside the try for the same reason as the tables query. DATA_TYPE
				// is converted to a string so it can match the string keys built from
				// NativeDataType.
				return (from row in table.Rows.Cast<DataRow>()
						select new { row, data = new { schema = Convert.ToString(row[ColumnSchema.SchemaName], InvariantCulture), table = Convert.ToString(row[ColumnSchema.TableName], InvariantCulture), name = Convert.ToString(row[ColumnSchema.ColumnName], InvariantCulture), dataType = Convert.ToString(row[ColumnSchema.DataType], InvariantCulture) } } into b
						select new ColumnData(b.data.schema, b.data.table, b.data.name, resolveType(b.data.dataType))).ToList();
			}
			catch
			{
				return Enumerable.Empty<ColumnData>();
			}
		}

		private static IDictionary<string, TypeData> ResolveProviderTypes(OleDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			var types = new Dictionary<string, TypeData>();

			try
			{
				// Reads the provider's DataTypes metadata collection. If reading fails, the types
				// gathered so far are returned.
				var table = connection.GetSchema("DataTypes");

				foreach (DataRow row in table.Rows)
				{
					var typeCode = Convert.ToString(row[DataTypeSchema.NativeDataType], InvariantCulture);

					// Only the first row seen for a native type code is kept, so later duplicates
					// do not throw on Add.
					if (!types.ContainsKey(typeCode))
					{
						var providerType = Convert.ToString(row[DataTypeSchema.TypeName], InvariantCulture);
						var dataType = Convert.ToString(row[DataTypeSchema.DataType], InvariantCulture);

						types.Add(typeCode, new TypeData(typeCode, providerType, dataType));
					}
				}
			}
			catch (Exception)
			{
			}

			return types;
		}

		private static IEnumerable<PrimaryKeyData> GetPrimaryKeys(OleDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			try
			{
				// Each row describes one column of one primary key, so a composite key yields
				// several rows.
				var table = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, null);
				if (table == null)
					return Enumerable.Empty<PrimaryKeyData>();

				return (from row in
						   table.Rows.Cast<DataRow>()
						select new { row, data = new { tableSchema = Convert.ToString(row[PrimaryKeySchema.TableSchema], InvariantCulture), tableName = Convert.ToString(row[PrimaryKeySchema.TableName], InvariantCulture), columnName = Convert.ToString(row[PrimaryKeySchema.ColumnName], InvariantCulture) } } into b
						select new PrimaryKeyData(b.data.tableSchema, b.data.tableName, b.data.columnName)).ToList();
			}
			catch
			{
				return Enumerable.Empty<PrimaryKeyData>();
			}
		}

		private static IEnumerable<ForeignKeyData> GetForeignKeys(OleDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			try
			{
				var table = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys, null);
				if (table == null)
					return Enumerable.Empty<ForeignKeyData>();

				// Each rowset row is one column pair of a foreign key.
				return (from row in table.Rows.Cast<DataRow>()
						select new { row, data = new { name = Convert.ToString(row[ForeignKeySchema.Name], InvariantCulture), sourceTableSchema = Convert.ToString(row[ForeignKeySchema.TableSchema], InvariantCulture), sourceTableName = Convert.ToString(row[ForeignKeySchema.TableName], InvariantCulture), sourceColumn = Convert.ToString(row[ForeignKeySchema.ColumnName], InvariantCulture), targetTableSchema = Convert.ToString(row[ForeignKeySchema.ReferencedTableSchema], InvariantCulture), targetTableName = Convert.ToString(row[ForeignKeySchema.ReferencedTableName], InvariantCulture), targetColumn = Convert.ToString(row[ForeignKeySchema.ReferencedColumnName], InvariantCulture) } } into b
						group b.data by new { b.data.name, b.data.sourceTableSchema, b.data.sourceTableName, b.data.targetTableSchema, b.data.targetTableName } into constraint
						select new ForeignKeyData(constraint.Key.name, constraint.Key.sourceTableSchema, constraint.Key.sourceTableName, constraint.Key.targetTableSchema, constraint.Key.targetTableName, from relation in constraint select new ForeignKeyData.Relation(relation.sourceColumn, relation.targetColumn))).ToList();
			}
			catch
			{
				return Enumerable.Empty<ForeignKeyData>();
			}
		}

		private static CultureInfo InvariantCulture
		{
			get { return CultureInfo.InvariantCulture; }
		}

		/// <summary>
		/// The comparison ignores case. Values other than TABLE and VIEW, for example SYSTEM TABLE,
		/// map to Unknown, and GetTableSchema drops them.
		/// </summary>
		private static DbTableType ResolveDbTableType(string value)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));

			switch (value.ToUpperInvariant())
			{
				case "TABLE": 
					return DbTableType.Table;
				case "VIEW": 
					return DbTableType.View;
				default: 
					return DbTableType.Unknown;
			}
		}

		/// <summary>
		/// One Tables rowset row, reduced to the fields GetSchema needs.
		/// </summary>
		private struct TableData
		{
			public readonly string Schema;
			public readonly string Name;
			public readonly DbTableType TableType;

			public TableData(string schema, string name, DbTableType type)
			{
				Schema = schema;
				Name = name;
				TableType = type;
			}
		}


		/// <summary>
		/// One Columns rowset row, with its provider type code already resolved to a CLR type.
		/// </summary>
		private struct ColumnData
		{
			public readonly string Schema;
			public readonly string Table;
			public readonly string Name;
			public readonly Type DataType;

			public ColumnData(string schema, string table, string name, Type dataType)
			{
				Schema = schema;
				Table = table;
				Name = name;
				DataType = dataType;
			}
		}


		/// <summary>
		/// One DataTypes entry, keyed by its native type code.
		/// </summary>
		private struct TypeData
		{
			public readonly string TypeCode;
			public readonly string ProviderType;
			public readonly Type DataType;

			/// <summary>
			/// Type.GetType with throwOnError false yields null when the type name cannot be
			/// resolved, so DataType can be null.
			/// </summary>
			public TypeData(string typeCode, string providerType, string dataType)
			: this(typeCode, providerType, Type.GetType(dataType, false))
			{ }

			public TypeData(string typeCode, string providerType, Type dataType)
			{
				TypeCode = typeCode;
				ProviderType = providerType;
				DataType = dataType;
			}
		}


		/// <summary>
		/// One row per key column, so several instances can share a table.
		/// </summary>
		private struct PrimaryKeyData
		{
			public readonly string TableSchema;
			public readonly string TableName;
			public readonly string ColumnName;

			public PrimaryKeyData(string tableSchema, string tableName, string columnName)
			{
				TableSchema = tableSchema;
				TableName = tableName;
				ColumnName = columnName;
			}
		}


		/// <summary>
		/// One foreign-key constraint with all its column pairs, as grouped in GetForeignKeys.
		/// </summary>
		private struct ForeignKeyData
		{
			public readonly string Name;
			public readonly string SourceTableSchema;
			public readonly string SourceTableName;
			public readonly string TargetTableSchema;
			public readonly string TargetTableName;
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

			/// <summary>
			/// Pairs a referencing column with the column it references.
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
		/// Column names of the OLE DB Columns schema rowset.
		/// </summary>
		private static class ColumnSchema
		{
			public const string SchemaName = "TABLE_SCHEMA";
			public const string TableName = "TABLE_NAME";
			public const string ColumnName = "COLUMN_NAME";
			public const string DataType = "DATA_TYPE";
		}


		/// <summary>
		/// Column names of the DataTypes metadata collection read in ResolveProviderTypes.
		/// </summary>
		private static class DataTypeSchema
		{
			public const string NativeDataType = "NativeDataType";
			public const string TypeName = "TypeName";
			public const string DataType = "DataType";
		}


		/// <summary>
		/// Only Table and View survive GetTableSchema's filter.
		/// </summary>
		private enum DbTableType
		{
			Table,
			View,
			Unknown
		}


		/// <summary>
		/// Column names of the OLE DB Foreign_Keys rowset. The FK_ names describe the referencing
		/// table, and the PK_ names describe the referenced one.
		/// </summary>
		private static class ForeignKeySchema
		{
			public const string Name = "FK_NAME";
			public const string TableSchema = "FK_TABLE_SCHEMA";
			public const string TableName = "FK_TABLE_NAME";
			public const string ColumnName = "FK_COLUMN_NAME";
			public const string ReferencedKeyName = "PK_NAME";
			public const string ReferencedTableSchema = "PK_TABLE_SCHEMA";
			public const string ReferencedTableName = "PK_TABLE_NAME";
			public const string ReferencedColumnName = "PK_COLUMN_NAME";
		}


		/// <summary>
		/// Column names of the OLE DB Primary_Keys rowset.
		/// </summary>
		private static class PrimaryKeySchema
		{
			public const string TableSchema = "TABLE_SCHEMA";
			public const string TableName = "TABLE_NAME";
			public const string ColumnName = "COLUMN_NAME";
		}


		/// <summary>
		/// Column names of the OLE DB Tables rowset.
		/// </summary>
		private static class TableSchema
		{
			public const string Schema = "TABLE_SCHEMA";
			public const string Name = "TABLE_NAME";
			public const string Type = "TABLE_TYPE";
			public const string Description = "DESCRIPTION";
		}
	}
}
