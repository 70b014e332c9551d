/*
 * Presents an XMLDataSource as an IDataReader. The constructor walks every node in NodeList to
 * collect column paths such as "Item/Price" for child elements and "@id" for attributes, then
 * calls InitializeValues. Read moves the source forward on every call except the first, and all
 * values come from source.Field at the current position, keyed by column path. Column types are
 * inferred from the current record's values, and typed getters convert through ParseValue. Closing
 * or disposing resets the source.
 */
using GrapeCity.QuaveRen.Chart;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Xml;

namespace GrapeCity.QuaveRen.Data
{
    /// <summary>
    /// Column names are the element and attribute paths found under each record node, and every
    /// value is read from the source at its current position.
    /// </summary>
    internal class XmlDataReader : IDataReader, IChartMemberNameProvider
    {
        private readonly XMLDataSource _source;
        private readonly IList<string> _columns;

        private const string DataTypeAttribute = "DataType";
        private const string XPathPrefix = "xpath:";

        /// <summary>
        /// False until the first Read, which stays on the source's current record instead of moving
        /// past it.
        /// </summary>
        private bool _wasReaded;

        public XmlDataReader(XMLDataSource source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            _source = source;
            _columns = new List<string>();

            foreach (XmlNode node in _source.NodeList)
            {
                ParseXml(node, string.Empty);
            }

            _source.InitializeValues();
        }

        internal IList<string> Columns
        {
            get { return _columns; }
        }

        internal XMLDataSource Source
        {
            get { return _source; }
        }

        #region IDataReader members

        public void Close()
        {
            // Dispose also calls Close, so disposing the reader resets the source as well.
            _wasReaded = false;
            _source.Reset();
        }

        /// <summary>
        /// A standard schema table has one row per column. This one instead has one column per
        /// field path, typed from the current record, and one empty row per node.
        /// </summary>
        public DataTable GetSchemaTable()
        {
            var result = new DataTable();

            foreach (var column in _columns)
            {
                var dataColumn = new DataColumn(column);
                dataColumn.DataType = GetColumnType(column);
                result.Columns.Add(dataColumn);
            }

            for (int i = 0; i < _source.NodeList.Count; i++)
                result.Rows.Add(Array.Empty<object>());

            return result;
        }

        public bool NextResult()
        {
            // NextResult moves to the next record just as Read does.
            return Read();
        }

        public bool Read()
        {
            if (_wasReaded)
                _source.MoveNext();

            _wasReaded = true;

            return !_source.EOF;
        }

        public int Depth
        {
            get { return 0; }
        }

        public bool IsClosed
        {
            // Mirrors the source's EOF.
            get { return _source.EOF; }
        }

        public int RecordsAffected
        {
            get { return 0; }
        }

        public void Dispose()
        {
            Close();
        }

        public string GetName(int i)
        {
            return _columns[i];
        }

        public string GetDataTypeName(int i)
        {
            return GetFieldType(i).ToString();
        }

        public Type GetFieldType(int i)
        {
            return GetColumnType(_columns[i]);
        }

        public object GetValue(int i)
        {
            return GetColumnValue(_columns[i]);
        }

        public int GetValues(object[] values)
        {
            if (values == null) return 0;

            // Fills at most as many entries as there are columns and leaves the rest untouched.
            // The return value is the array length.
            for (int i = 0; i < values.Length; i++)
            {
                if (i >= _columns.Count) break;
                values[i] = GetValue(i);
            }

            return values.Length;
        }

        public int GetOrdinal(string name)
        {
            return _columns.IndexOf(name);
        }

        /// <summary>
        /// Typed getters read the value by column path and convert it with ParseValue.
        /// </summary>
        public bool GetBoolean(int i)
        {
            return GetColumnValue<bool>(i);
        }

        public byte GetByte(int i)
        {
            return GetColumnValue<byte>(i);
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        public char GetChar(int i)
        {
            return GetColumnValue<char>(i);
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        public Guid GetGuid(int i)
        {
            throw new NotImplementedException();
        }

        public short GetInt16(int i)
        {
            return GetColumnValue<short>(i);
        }

        public int GetInt32(int i)
        {
            return GetColumnValue<int>(i);
        }

        public long GetInt64(int i)
        {
            return GetColumnValue<long>(i);
        }
        public float GetFloat(int i)
        {
            return GetColumnValue<float>(i);
        }

        public double GetDouble(int i)
        {
            return GetColumnValue<double>(i);
        }

        public string GetString(int i)
        {
            object value = GetColumnValue(_columns[i]);
            if (value == null) return null;
            return value.ToString();
        }

        public decimal GetDecimal(int i)
        {
            return GetColumnValue<decimal>(i);
        }

        public DateTime GetDateTime(int i)
        {
            return GetColumnValue<DateTime>(i);
        }

        public IDataReader GetData(int i)
        {
            throw new NotImplementedException();
        }

        public bool IsDBNull(int i)
        {
            // A column counts as null whenever the source returns null for it.
            return GetColumnValue(_columns[i]) == null;
        }

        public int FieldCount
        {
            get { return _columns.Count; }
        }

        public object this[int i]
        {
            get { return GetValue(i); }
        }

        public object this[string name]
        {
            get { return this[GetOrdinal(name)]; }
        }

        #endregion

        internal Type GetColumnType(string columnName)
        {
            // The type depends on the current record's value, so it can differ between rows. A
            // null value is reported as string.
            object value = _source.Field(columnName, false);
            if (value == null)
                return typeof(string);
            return value.GetType();
        }

        internal T GetColumnValue<T>(int index) where T : struct
        {
            return ParseValue<T>(GetColumnValue(_columns[index]));
        }

        internal object GetColumnValue(string columnName)
        {
            return _source.Field(columnName, false);
        }

        internal void ParseXml(XmlNode root, string parentNodeName)
        {
            if (root == null) return;

            foreach (XmlNode node in root.ChildNodes)
            {
                // Text, comment and CDATA nodes are skipped, so only elements become columns.
                if (node == null || string.IsNullOrEmpty(node.LocalName) || node.LocalName == "#text" || node.NodeType == XmlNodeType.Comment || node.NodeType == XmlNodeType.CDATA)
                    continue;

                // Paths are relative to the record node. For a record <Order id="1"><Item
                // x="2"><Price/></Item></Order>, the columns are "Item", "Item/Price", "Item/@x"
                // and "@id".
                string columnName = node.Name;
                if (!string.IsNullOrEmpty(parentNodeName))
                    columnName = parentNodeName + '/' + columnName;
                // The linear Contains check keeps columns unique across all nodes, in the order
                // first seen.
                if (!_columns.Contains(columnName))
                    _columns.Add(columnName);

                ParseXml(node, columnName);
            }

            if (root.Attributes != null)
            {
                foreach (XmlAttribute xmlAttribute in root.Attributes)
                {
                    // DataType attributes are not turned into columns.
                    if (xmlAttribute == null ||
                        xmlAttribute.LocalName == XmlDataReader.DataTypeAttribute)
                        continue;

                    string attributeName = parentNodeName;
                    if (!string.IsNullOrEmpty(attributeName))
                        attributeName += '/';

                    attributeName += '@' + xmlAttribute.Name;

                    if (!_columns.Contains(attributeName))
                        _columns.Add(attributeName);
                }
            }
        }

        /// <summary>
        /// A value already of type T is returned as is; otherwise calls T.TryParse(string, out T) by
        /// reflection; a non-string value makes the call fail,
        /// and a failed parse or a type without TryParse throws InvalidCastException.
        /// </summary>
        internal static T ParseValue<T>(object value)
            where T : struct
        {
            if (value is T)
                return (T)value;
            // Slot 0 holds the string argument, and slot 1 receives the parsed result through the
            // by-ref parameter. For "12" and int, Int32.TryParse succeeds and 12 is returned.
            object[] parameters = { value, default(T) };
            var methodInfo = typeof(T).GetMethod("TryParse", new[] { typeof(string), typeof(T).MakeByRefType() });
            if (methodInfo != null && (bool)methodInfo.Invoke(null, parameters))
                return (T)parameters[1];
            throw new InvalidCastException();
        }

        #region IChartMemberNameProvider members
        /// <summary>
        /// A column path is returned as "xpath:Item/Price".
        /// </summary>
        string IChartMemberNameProvider.GetName(int i)
        {
            // Префикс обязателен для того, чтобы диаграмма понимала имя как путь по XML.
            return XPathPrefix + GetName(i);
        }
        #endregion
    }
}
