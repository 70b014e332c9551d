/*
 * Keeps columns in insertion order with a name-to-ordinal map. The name indexer returns an
 * ordinal, or -1 for an unknown name, and the ordinal indexer returns the column or throws when
 * out of range.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression;

internal class ColumnCollection
{
	private readonly List<Column> columns = new List<Column>();

	private readonly Dictionary<string, int> indexByName = new Dictionary<string, int>();

	public global::System.Int32 this[global::System.String name]
	{
		get
		{
			if (!indexByName.TryGetValue(name, out var value))
			{
				return -1;
			}
			return value;
		}
	}

	public Column this[global::System.Int32 ordinal]
	{
		get
		{
			if (ordinal < 0 || ordinal >= columns.Count)
			{
				throw new ArgumentOutOfRangeException(ResourceStrings.GetString(19298), ResourceStrings.GetString(19306));
			}
			return columns[ordinal];
		}
	}

	public int Count => columns.Count;

	public int Add(Column column)
	{
		columns.Add(column);
		// A duplicate name now maps to the newest column, so the older one can be reached only by
		// ordinal.
		indexByName[column.Name] = columns.Count - 1;
		return columns.Count - 1;
	}
}
