/*
 * Wraps a SqlDataReader as an IDataReader, forwarding nearly every member unchanged. Columns whose
 * SQL type name contains sys.geometry or sys.geography are reported with private marker field
 * types, and GetValue decodes their raw bytes with SpatialReader instead of returning the
 * provider's value. The field type is recomputed from the type name on every call, so GetValue and
 * GetDataTypeName both go through GetFieldType. Closing or disposing the wrapper closes or
 * disposes the wrapped reader.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class SqlDataReaderWrapper : IDataReader
    {
        public SqlDataReaderWrapper(System.Data.SqlClient.SqlDataReader sqlDataReader)
        {
            // A null reader is rejected here, so every forwarding member can use the field without
            // checks.
            if (sqlDataReader == null) throw new ArgumentNullException(nameof(sqlDataReader));
            _sqlDataReader = sqlDataReader;
        }

        private readonly System.Data.SqlClient.SqlDataReader _sqlDataReader;

        #region IDataReader
        public void Close() => _sqlDataReader.Close();
        public int Depth => _sqlDataReader.Depth;
        public DataTable GetSchemaTable() => _sqlDataReader.GetSchemaTable();
        public bool IsClosed => _sqlDataReader.IsClosed;
        public bool NextResult() => _sqlDataReader.NextResult();
        public int RecordsAffected => _sqlDataReader.RecordsAffected;
        #endregion IDataReader
        #region IDataRecord
        public bool GetBoolean(int i) => _sqlDataReader.GetBoolean(i);
        public byte GetByte(int i) => _sqlDataReader.GetByte(i);
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => _sqlDataReader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        public char GetChar(int i) => _sqlDataReader.GetChar(i);
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => _sqlDataReader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        IDataReader IDataRecord.GetData(int i) => _sqlDataReader.GetData(i);
        public string GetDataTypeName(int i)
        {
            var type = GetFieldType(i);
            if (type == typeof(Extensibility.Rendering.Components.Map.GeoData.GeoShape))
                return type.FullName;
            return _sqlDataReader.GetDataTypeName(i);
        }
        public DateTime GetDateTime(int i) => _sqlDataReader.GetDateTime(i);
        public decimal GetDecimal(int i) => _sqlDataReader.GetDecimal(i);
        public double GetDouble(int i) => _sqlDataReader.GetDouble(i);
        public float GetFloat(int i) => _sqlDataReader.GetFloat(i);
        public Guid GetGuid(int i) => _sqlDataReader.GetGuid(i);
        public short GetInt16(int i) => _sqlDataReader.GetInt16(i);
        public int GetInt32(int i) => _sqlDataReader.GetInt32(i);
        public long GetInt64(int i) => _sqlDataReader.GetInt64(i);
        public string GetString(int i) => _sqlDataReader.GetString(i);
        public int GetValues(object[] values) => _sqlDataReader.GetValues(values);
        public bool IsDBNull(int i) => _sqlDataReader.IsDBNull(i);
        public object this[string name] => _sqlDataReader[name];
        public object this[int i] => _sqlDataReader[i];
        public bool Read() => _sqlDataReader.Read();
        #endregion IDataRecord
        #region IDisposable
        public void Dispose() => _sqlDataReader.Dispose();
        #endregion IDisposable

        #region IDataRecord to SqlDataReader
        public int FieldCount => _sqlDataReader.FieldCount;
        public Type GetFieldType(int i)
        {
            // Spatial columns are reported with marker types instead of their SQL Server CLR types.
            var typeName = _sqlDataReader.GetDataTypeName(i);
            // This is a substring test, and geometry is checked before geography, so a type name
            // containing both reports GeometryMarker.
            if (typeName.Contains("sys.geometry"))
                return typeof(GeometryMarker);
            if (typeName.Contains("sys.geography"))
                return typeof(GeographyMarker);
            return _sqlDataReader.GetFieldType(i);
        }
        public string GetName(int i) => _sqlDataReader.GetName(i);
        public int GetOrdinal(string name) => _sqlDataReader.GetOrdinal(name);
        public object GetValue(int i)
        {
            var fieldType = GetFieldType(i);
            var geoShape1 = fieldType == typeof(GeometryMarker);
            var geoShape2 = fieldType == typeof(GeographyMarker);
            // Spatial columns are decoded on every GetValue call; GetValues forwards directly and
            // returns the provider's values for them instead.
            if (geoShape1 || geoShape2)
            {
                try
                {
                    // The marker selects the decoding kind: GeometryMarker decodes as SqlGeometry
                    // and GeographyMarker as SqlGeography, from the column's whole byte buffer.
                    return SpatialReader.Decode(geoShape1 ? SpatialReader.SpatialDataType.SqlGeometry : SpatialReader.SpatialDataType.SqlGeography, _sqlDataReader.GetSqlBytes(i).Buffer);
                }
                catch (SpatialReader.MalformedDataException)
                {
                    // Malformed spatial data reads as null instead of failing the row; other
                    // exceptions from decoding still propagate.
                    return null;
                }
            }
            // Non-spatial columns are returned as the provider gives them, including DBNull for
            // null values.
            return _sqlDataReader.GetValue(i);
        }
        #endregion IDataRecord to SqlDataReader

        #region Extension to support GeoShape
        // Marker types reported as field types of spatial columns.
        private class SpatialMarkerBase { }
        /// <summary>
        /// The markers have no members and serve only as type tokens compared in GetValue.
        /// </summary>
        private class GeometryMarker : SpatialMarkerBase { }
        private class GeographyMarker : SpatialMarkerBase { }
        #endregion
    }
}
