/*
 * Exposes an XMLDataSource as an IDataReader. The constructor walks every node in the source's
 * node list to build column names: element paths joined with "/" and attribute paths marked with
 * "@". It then initializes the source's values. Read and Close drive the source's own cursor.
 * Values are fetched by column name through the source's Field method, and the typed getters
 * convert them with ParseValue. A column's type is the runtime type of its current value, or
 * String when that value is null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.Chart;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// QuaveRen Xml data reader
	/// </summary>
	internal class XmlDataReader : IDataReader, IChartMemberNameProvider
	{
		#region Fields
		private readonly XMLDataSource _source;
		/// <summary>
		/// Ordinals index this list, so GetName(i) and GetValue(i) both use _columns[i]; duplicates
		/// are never added.
		/// </summary>
		private readonly IList<String> _columns;
		private const string DataTypeAttribute="DataType";
		private const string XPathPrefix = "xpath:";
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of XmlDataReader with XmlDataSource.
		/// </summary>
		/// <param name="source">The datasouce object.</param>
		public XmlDataReader(XMLDataSource source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			_source = source;

			// Populate columns
			_columns = new List<string>();
			foreach (XmlNode node in _source.NodeList)
				ParseXml(node, String.Empty);

            _source.InitializeValues();
		}
		#endregion

		#region Internal Properties
		internal IList<String> Columns
		{
			get { return _columns; }
		}

		internal XMLDataSource Source
		{
			get { return _source; }
		}
		#endregion

		#region IDataReader Implementation
        /// <summary>
        /// While this is false, the first Read does not advance, so the source's current record is
        /// returned first. For two records, Read returns true, true, then MoveNext reaches EOF and
        /// it returns false.
        /// </summary>
        private bool _wasReaded;

		/// <summary>
		/// Clearing the flag with Reset makes the next Read start again without calling MoveNext
		/// first.
		/// </summary>
		public void Close()
		{
		    _wasReaded = false;
			_source.Reset();
		}

		/// <summary>
		/// Builds one typed column per discovered column and adds one empty row per node in
		/// NodeList.
		/// </summary>
		public DataTable GetSchemaTable()
		{
			var schemaTable = new DataTable();

			foreach (var columnName in _columns)
			{
				var column = new DataColumn(columnName);
				column.DataType = GetColumnType(columnName);
				schemaTable.Columns.Add(column);
			}

			for (var i=0; i<_source.NodeList.Count; i++)
				schemaTable.Rows.Add(Array.Empty<Object>());

			return schemaTable;
		}

		public Boolean NextResult()
		{
			return Read();
		}

		public Boolean Read()
		{
            if (_wasReaded)
		        _source.MoveNext();
		    _wasReaded = true;
			return !_source.EOF;
		}

		public Int32 Depth
		{
			get { return 0; }
		}

		/// <summary>
		/// This reports the source's EOF, not whether Close was called.
		/// </summary>
		public Boolean IsClosed
		{
			get { return _source.EOF; }
		}

		public Int32 RecordsAffected
		{
			get { return 0; }
		}
		#endregion

		#region IDataRecord Implementation

		public void Dispose()
		{
			Close();
		}

		public String GetName(Int32 i)
		{
			return _columns[i];
		}

		public String GetDataTypeName(Int32 i)
		{
			return GetFieldType(i).ToString();
		}

		public Type GetFieldType(Int32 i)
		{
			return GetColumnType(_columns[i]);
		}

		public Object GetValue(Int32 i)
		{
			return GetColumnValue(_columns[i]);
		}

		public Int32 GetValues(Object[] values)
		{
			if (values == null)
			{
				return 0;
			}

			for (int i = 0; i < values.Length; i++)
			{
				if (i >= _columns.Count)
					break;

				values[i] = GetValue(i);
			}
			// Returns the array length even when fewer columns were filled. For example, five
			// slots and three columns returns 5, and the last two slots are left unchanged.
			return values.Length;
		}

		public Int32 GetOrdinal(String name)
		{
			// An unknown name gives -1, and the string indexer then passes that to _columns[-1],
			// which throws.
			return _columns.IndexOf(name);
		}

		public Boolean GetBoolean(Int32 i)
		{
			return GetColumnValue<Boolean>(i);
		}

		public Byte GetByte(Int32 i)
		{
			return GetColumnValue<Byte>(i);
		}

		public Int64 GetBytes(Int32 i, Int64 fieldOffset, Byte[] buffer, Int32 bufferoffset, Int32 length)
		{ throw new NotSupportedException(); }

		public Char GetChar(Int32 i)
		{
			return GetColumnValue<Char>(i);
		}

		public Int64 GetChars(Int32 i, Int64 fieldoffset, Char[] buffer, Int32 bufferoffset, Int32 length)
		{ throw new NotSupportedException(); }

		public Guid GetGuid(Int32 i)
		{ throw new NotSupportedException(); }

		public Int16 GetInt16(Int32 i)
		{
			return GetColumnValue<Int16>(i);
		}

		public Int32 GetInt32(Int32 i)
		{
			return GetColumnValue<Int32>(i);
		}

		public Int64 GetInt64(Int32 i)
		{
			return GetColumnValue<Int64>(i);
		}

		public Single GetFloat(Int32 i)
		{
			return GetColumnValue<Single>(i);
		}

		public Double GetDouble(Int32 i)
		{
			return GetColumnValue<Double>(i);
		}

		public String GetString(Int32 i)
		{
			var value = GetColumnValue(_columns[i]);
			if (value == null)
				return null;
			return value.ToString();
		}

		public Decimal GetDecimal(Int32 i)
		{
			return GetColumnValue<Decimal>(i);
		}

		public DateTime GetDateTime(Int32 i)
		{
			return GetColumnValue<DateTime>(i);
		}

		public IDataReader GetData(Int32 i)
		{ throw new NotSupportedException(); }

		public Boolean IsDBNull(Int32 i)
		{
			return GetColumnValue(_columns[i]) == null;
		}

		public Int32 FieldCount
		{
			get { return _columns.Count; }
		}

		public Object this[Int32 i]
		{
			get { return GetValue(i); }
		}

		public Object this[String name]
		{
			get { return this[GetOrdinal(name)]; }
		}
		#endregion

		#region Internal Methods
		internal Type GetColumnType(String columnName)
		{
			// The type is taken from the current record, so it can differ from one record to the
			// next.
			var value = _source.Field(columnName, false);
			if (value == null)
				return typeof(String);
			return value.GetType();
		}

		internal T GetColumnValue<T>(Int32 index) where T : struct
		{
			return ParseValue<T>(GetColumnValue(_columns[index]));
		}

		internal object GetColumnValue(String columnName)
		{
			return _source.Field(columnName, false);
		}

		internal void ParseXml(XmlNode root, String parentNodeName)
		{
			if (root == null)
				return;
			// Handle child nodes creation
			foreach (XmlNode child in root.ChildNodes)
			{
                // Text, comment, CDATA and unnamed nodes do not become columns.
                if (child == null || string.IsNullOrEmpty(child.LocalName) || child.LocalName == "#text" || child.NodeType == XmlNodeType.Comment || child.NodeType == XmlNodeType.CDATA)
                    continue;
				var columnName = child.LocalName;
				if (!String.IsNullOrEmpty(parentNodeName))
					columnName = parentNodeName + "/" + columnName;
				if (!_columns.Contains(columnName))
					_columns.Add(columnName);
				ParseXml(child, columnName);
			}
			// Handle attributes creation
			if (root.Attributes != null)
				foreach (XmlAttribute attribute in root.Attributes)
				{
                    if (attribute == null || attribute.LocalName == DataTypeAttribute)
                        continue;
					var parent = parentNodeName;
					if (!String.IsNullOrEmpty(parent))
						parent += "/";

					var columnName = parent + "@" + attribute.LocalName;
					if (!_columns.Contains(columnName))
						_columns.Add(columnName);
				}
		}

		/// <summary>
		/// A value already of type T is returned as is. Otherwise reflection finds T's static
		/// TryParse(string, out T); on success the parsed value is read from args[1], where the out
		/// parameter lands. A failed parse, for example null with Int32, throws
		/// InvalidCastException.
		/// </summary>
		internal static T ParseValue<T>(Object value) where T : struct
		{
			if (value is T)
				return (T)value;
			object[] args = new object[2] { value, default(T) };
			var method = typeof(T).GetMethod("TryParse", new[] { typeof(string), typeof(T).MakeByRefType() });
			if (method != null && (bool)method.Invoke(null, args))
				return (T)args[1];
			throw new InvalidCastException();
		}

		#endregion

		string IChartMemberNameProvider.GetName(int i)
		{
			return XPathPrefix + GetName(i);
		}
    }
}
