/*
 * Reads the rows of a DataView one at a time and resolves field names to ordinals on demand. A
 * name can be a column, a child relation, or a dotted path through parent relations to a column.
 * GetOrdinal records each resolved name as an OrdinalMapEntry. GetValue, GetName, GetFieldType and
 * GetDbDataReader then use that entry against the current row set by Read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.DataProviders;
using GrapeCity.BI.Data.DataProviders.DataSet;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	internal sealed class DataSetDataReader : TextDbDataReader
	{
		private DataTable m_table;
		private DataView m_view;
		private int rowsCur;
		/// <summary>
		/// Row count is fixed at construction, so rows added to the view later are not read.
		/// </summary>
		private int rowsNum;
		private DataRowView m_row;
		/// <summary>
		/// Maps each assigned ordinal to the route for its value. Ordinals start at 1 and follow
		/// lookup order, not column position.
		/// </summary>
		private IDictionary<int, OrdinalMapEntry> m_map = new Dictionary<int, OrdinalMapEntry>();
		/// <summary>
		/// Without this cache, each repeated GetOrdinal call would add another map entry and return
		/// a new ordinal.
		/// </summary>
		private IDictionary<string, int> m_cacheOrdinalByName = new Dictionary<string, int>();

		public DataSetDataReader(DataView dataView)
		{
			if (dataView == null)
			{
				throw new ArgumentNullException("dataView");
			}
			m_view = dataView;
			m_table = dataView.Table;
			rowsNum = m_view.Count;
			rowsCur = 0;
		}

		/// <summary>Advances the data reader to the next record/row, processing the rows of the <see cref="P:System.Data.Common.DbDataReader.CommandBehavior.SequentialAccess" /> select statement.</summary>
		/// <returns>true if there are more records/rows; otherwise, false.</returns>
		public override bool Read()
		{
			// Read must succeed before values are taken, because m_row is null until then.
			if (rowsCur == rowsNum)
			{
				return false;
			}
			m_row = m_view[rowsCur];
			rowsCur++;
			return true;
		}

		/// <summary>Gets the <see cref="P:System.Data.Common.DbDataReader.CommandBehavior.SequentialAccess" /> type of the specified column.</summary>
		/// <returns>The type of the specified field.</returns>
		/// <param name="ordinal">The index of the field to find.</param>
		public override Type GetFieldType(int ordinal)
		{
			// An ordinal of -1 is what GetOrdinal returns for a table with no columns. Here it
			// maps to object instead of throwing.
			if (ordinal == -1)
			{
				System.Diagnostics.Trace.TraceInformation("Column is not found. You can add data columns in GetDatasetSchema event and try again.");
				return typeof(object);
			}
			OrdinalMapEntry value;
			if (!m_map.TryGetValue(ordinal, out value))
			{
				throw new ArgumentOutOfRangeException("ordinal", "column index out of range");
			}
			if (value.Kind == OrdinalMapKind.RelationOnly)
			{
				return typeof(IDataReader);
			}
			return value.Column.DataType;
		}

		/// <summary>Gets the name of the specific column.</summary>
		/// <returns>The name of the specified column.</returns>
		/// <param name="ordinal">The index of the column to find.</param>
		public override string GetName(int ordinal)
		{
			if (ordinal == -1)
			{
				System.Diagnostics.Trace.TraceInformation("Column is not found. You can add data columns in GetDatasetSchema event and try again.");
				return "";
			}
			OrdinalMapEntry value;
			if (!m_map.TryGetValue(ordinal, out value))
			{
				throw new ArgumentOutOfRangeException("ordinal", "column index out of range");
			}
			return value.Name;
		}

		/// <summary>Gets the zero-based column ordinal for the specific column.</summary>
		/// <returns>The zero-based column ordinal.</returns>
		/// <param name="name">The name of the column.</param>
		public override int GetOrdinal(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			// With no columns, -1 is returned before any cache or map entry is made.
			if (m_view.Table.Columns.Count == 0)
			{
				System.Diagnostics.Trace.TraceInformation("Column is not found. You can add data columns in GetDatasetSchema event and try again.");
				return -1;
			}
			int value;
			if (m_cacheOrdinalByName.TryGetValue(name, out value))
			{
				return value;
			}
			int ordinalFromName = GetOrdinalFromName(name);
			m_cacheOrdinalByName[name] = ordinalFromName;
			return ordinalFromName;
		}

		/// <summary>
		/// For example, if "Price" is looked up first and "Name" second, they get ordinals 1 and 2
		/// whatever their column order.
		/// </summary>
		private int GetOrdinalFromName(string name)
		{
			if (m_table.Columns.Contains(name))
			{
				OrdinalMapEntry value = new OrdinalMapEntry(OrdinalMapKind.FieldOnly, m_table.Columns[name], null, null, name);
				m_map[m_map.Count + 1] = value;
				return m_map.Count;
			}
			if (m_table.ChildRelations.Contains(name))
			{
				OrdinalMapEntry value2 = new OrdinalMapEntry(OrdinalMapKind.RelationOnly, null, null, m_table.ChildRelations[name], name);
				m_map[m_map.Count + 1] = value2;
				return m_map.Count;
			}
			// A plain name that matches neither a column nor a child relation is rejected. Only
			// dotted names go on to path resolution.
			if (name.IndexOf(".") == -1)
			{
				throw new InvalidFieldNameException(ResourceStrings.GetString(16767));
			}
			// Each part except the last can be a relation, so the relations array has one slot
			// fewer than the number of parts.
			string[] array = name.Split('.');
			DataRelation[] array2 = new DataRelation[array.Length - 1];
			return GetNestedOrdinal(array, 0, array2, m_table, name);
		}

		/// <summary>
		/// Walks parent relations one part at a time, storing each in relations at its index, until
		/// the last part must name a column of the table reached.
		/// </summary>
		private int GetNestedOrdinal(string[] relationNames, int relationNameIndex, DataRelation[] relations, DataTable table, string fieldName)
		{
			string text = relationNames[relationNameIndex];
			if (relationNameIndex == relationNames.Length - 1)
			{
				if (table.Columns.Contains(text))
				{
					OrdinalMapEntry value;
					// "Parent.Amount" gives a single-relation entry, while "A.B.Amount" stores the
					// whole relation chain.
					if (relationNames.Length == 2)
					{
						value = new OrdinalMapEntry(OrdinalMapKind.FieldWithSingleRelation, table.Columns[text], null, relations[0], fieldName);
					}
					else
					{
						value = new OrdinalMapEntry(OrdinalMapKind.FieldWithNestedRelations, table.Columns[text], relations, null, fieldName);
					}
					m_map[m_map.Count + 1] = value;
					return m_map.Count;
				}
				throw new InvalidFieldNameException(ResourceStrings.GetString(16733));
			}
			if (table.ParentRelations.Contains(text))
			{
				DataRelation dataRelation = table.ParentRelations[text];
				relations.SetValue(dataRelation, relationNameIndex);
				int relationNameIndex2 = relationNameIndex + 1;
				return GetNestedOrdinal(relationNames, relationNameIndex2, relations, dataRelation.ParentTable, fieldName);
			}
			// When a part is not a parent relation, the remaining parts are rejoined with dots and
			// tried as one column name. For "Parent.a.b", where the parent table has a column
			// "a.b", relations become [Parent] plus one empty slot.
			string text2 = "";
			for (; relationNameIndex < relationNames.Length; relationNameIndex++)
			{
				if (relationNameIndex == relationNames.Length - 1)
				{
					text2 += relationNames[relationNameIndex];
				}
				else
				{
					text2 = text2 + relationNames[relationNameIndex] + ".";
				}
			}
			if (table.Columns.Contains(text2))
			{
				OrdinalMapEntry value2;
				if (relations.Length == 2)
				{
					value2 = new OrdinalMapEntry(OrdinalMapKind.FieldWithSingleRelation, table.Columns[text2], null, relations[0], fieldName);
				}
				else
				{
					value2 = new OrdinalMapEntry(OrdinalMapKind.FieldWithNestedRelations, table.Columns[text2], relations, null, fieldName);
				}
				m_map[m_map.Count + 1] = value2;
				return m_map.Count;
			}
			throw new InvalidFieldNameException(ResourceStrings.GetString(16769));
		}

		public override int FieldCount => 0;

		/// <summary>
		/// Only relation ordinals give a nested reader, built over the current row's child rows;
		/// any other kind throws.
		/// </summary>
		protected override DbDataReader GetDbDataReader(int ordinal)
		{
			if (ordinal == -1)
			{
				throw new InvalidOperationException("Invalid ordinal value");
			}
			OrdinalMapEntry value;
			if (!m_map.TryGetValue(ordinal, out value))
			{
				throw new ArgumentOutOfRangeException("ordinal", "column index out of range");
			}
			if (value.Kind == OrdinalMapKind.RelationOnly)
			{
				return new DataSetDataReader(m_row.CreateChildView(value.Relation));
			}
			throw new InvalidFieldNameException("Not a row field this column");
		}

		public override object GetValue(int ordinal)
		{
			if (ordinal == -1)
			{
				throw new InvalidOperationException("Invalid ordinal value");
			}
			OrdinalMapEntry value;
			if (!m_map.TryGetValue(ordinal, out value))
			{
				throw new ArgumentOutOfRangeException("ordinal", "column index out of range");
			}
			if (value.Kind == OrdinalMapKind.RelationOnly)
			{
				throw new InvalidFieldNameException("Not a row field this column");
			}
			// Single-relation values come from the current row's parent row. Nested values come
			// from the row reached by walking the stored relation chain.
			switch (value.Kind)
			{
			case OrdinalMapKind.FieldOnly:
				return m_row.Row[value.Column];
			case OrdinalMapKind.FieldWithSingleRelation:
				return m_row.Row.GetParentRow(value.Relation)[value.Column];
			default:
				return GetNestedRelationRow(m_row.Row, value.Relations)[value.Column];
			}
		}

		/// <summary>Returns the named relation when GetValue() on the current row.</summary>
		/// <param name="parentRow">The DataRow object that is current when GetValue is called.</param>
		/// <param name="relations">All the relationNames in the current fieldName.</param>
		/// <returns>The named relationRow.</returns>
		private static DataRow GetNestedRelationRow(DataRow parentRow, DataRelation[] relations)
		{
			int num = 0;
			DataRow dataRow = parentRow;
			while (num < relations.Length)
			{
				DataRelation dataRelation = relations[num];
				if (dataRelation == null)
				{
					return dataRow;
				}
				dataRow = dataRow.GetParentRow(dataRelation);
				num++;
			}
			return dataRow;
		}

		/// <summary>
		/// Only references are dropped here; the view and table are not disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_cacheOrdinalByName = null;
				m_map = null;
				m_table = null;
				m_view = null;
				m_row = null;
			}
		}
	}
}
