/*
 * Converts schema and data objects from the extensibility data model into the query designer's
 * schema model, and into a DataTable of columns and rows. MapDataSchema maps every table and
 * foreign key. Each foreign key's source and destination tables are mapped again through MapTable,
 * producing new objects rather than reusing those from the table list. Collections are passed on
 * as LINQ Select sequences, which run only when the receiving constructors or later code enumerate
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExtensibilityDataRow = GrapeCity.QuaveRen.Extensibility.Data.DataRow;
using DataSchemaModel = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using QDSchemaModel = GrapeCity.QuaveRen.QueryDesigner.Implementation.Data.SchemaModel;
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	internal static class DataSchemaMapper
	{
		#region Public methods
		public static QDSchemaModel.DataSchema MapDataSchema(DataSchemaModel.DataSchema dataSchema)
		{
			// Tables and foreign keys are mapped independently, so a foreign key's table is a
			// separate instance with the same name, type and columns.
			return new QDSchemaModel.DataSchema(MapTables(dataSchema.Tables), MapForeignKeys(dataSchema.ForeignKeys));
		}
		#endregion

		#region Private methods
		private static IEnumerable<QDSchemaModel.Table> MapTables(IEnumerable<DataSchemaModel.Table> tables)
		{
			return tables.Select(t => MapTable(t));
		}

		private static IEnumerable<QDSchemaModel.ForeignKey> MapForeignKeys(IEnumerable<DataSchemaModel.ForeignKey> foreignKeys)
		{
			// Source and destination column lists keep their input order.
			return foreignKeys.Select(fk => new QDSchemaModel.ForeignKey(
				MapTable(fk.Source),
				MapTable(fk.Destination),
				MapColumns(fk.SourceColumns),
				MapColumns(fk.DestinationColumns)));
		}

		private static QDSchemaModel.Table MapTable(DataSchemaModel.Table table)
		{
			return new QDSchemaModel.Table(MapDbName(table.Name), MapTableType(table.TableType), MapColumns(table.Columns));
		}

		private static IEnumerable<QDSchemaModel.Column> MapColumns(IEnumerable<DataSchemaModel.Column> columns)
		{
			// Copies only the name, the data type and the primary-key flag.
			return columns.Select(c => new QDSchemaModel.Column(c.Name, c.DataType, c.IsPrimaryKey));
		}

		private static QDSchemaModel.TableType MapTableType(DataSchemaModel.TableType tableType)
		{
			// Only Table and View have counterparts. Any other value throws
			// ArgumentOutOfRangeException, but only when the deferred table or foreign-key
			// sequence is enumerated, not when MapDataSchema is called.
			switch (tableType)
			{
				case DataSchemaModel.TableType.Table:
					return QDSchemaModel.TableType.Table;
				case DataSchemaModel.TableType.View:
					return QDSchemaModel.TableType.View;
				default:
					throw new ArgumentOutOfRangeException(nameof(tableType), tableType, null);
			}
		}

		private static QDSchemaModel.DbName MapDbName(DataSchemaModel.DbName dbName)
		{
			// Copies the name and schema as they are, with no normalization.
			return new QDSchemaModel.DbName(dbName.Name, dbName.Schema);
		}

		public static DataTable MapDataTable(Extensibility.Data.DataTable dataTable)
		{
			// Builds the table from deferred column and row sequences, so the source collections
			// are read only when these are enumerated.
			return new DataTable(
				MapDataColumn(dataTable.Columns),
				MapDataRows(dataTable.Rows));
		}

		private static IEnumerable<DataRow> MapDataRows(IEnumerable<ExtensibilityDataRow> dataRows)
		{
			// r.Values is cast to object[]; a row whose Values is not an array throws
			// InvalidCastException when the sequence is enumerated.
			return dataRows.Select(r => new DataRow((object[])r.Values));
		}

		private static IEnumerable<DataColumn> MapDataColumn(IEnumerable<Extensibility.Data.DataColumn> dataColumns)
		{
			// Each column keeps only its name and data type.
			return dataColumns.Select(c => new DataColumn(c.Name, c.DataType));
		}
		#endregion
	}
}
