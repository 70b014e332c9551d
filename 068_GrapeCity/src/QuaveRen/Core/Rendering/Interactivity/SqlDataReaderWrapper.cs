/*
 * Wraps a SqlDataReader behind IDataReader and passes most calls straight through. GetFieldType
 * reports columns whose provider type name contains "sys.geometry" or "sys.geography" as private
 * marker types. GetValue decodes the raw bytes of those columns with SpatialDataDecoder. GetValues
 * and the indexers return provider values without that decoding.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using System;
using System.Data;
using System.Data.SqlClient;
using GrapeCity.QuaveRen.Rendering.DataProcessing;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal sealed class SqlDataReaderWrapper : IDataReader, IDisposable, IDataRecord
	{
		/// <summary>
		/// Empty classes used only as Type tokens: GetFieldType returns them and GetValue compares
		/// against them.
		/// </summary>
		private class SpatialTypeBase
		{
		}

		private class SpatialGeometryType : SpatialTypeBase
		{
		}

		private class SpatialGeographyType : SpatialTypeBase
		{
		}

		private readonly SqlDataReader sqlDataReader;

		/// <summary>
		/// A null reader throws ArgumentNullException. Close and Dispose act directly on the
		/// wrapped reader.
		/// </summary>
		public SqlDataReaderWrapper(SqlDataReader sqlDataReader)
		{
			if (sqlDataReader != null)
			{
				this.sqlDataReader = sqlDataReader;
				return;
			}
			throw new ArgumentNullException("sqlDataReader");
		}

		public void Close()
		{
			this.sqlDataReader.Close();
		}

		public int Depth
		{
			get
			{
				return this.sqlDataReader.Depth;
			}
		}

		public DataTable GetSchemaTable()
		{
			return this.sqlDataReader.GetSchemaTable();
		}

		public bool IsClosed
		{
			get
			{
				return this.sqlDataReader.IsClosed;
			}
		}

		public bool NextResult()
		{
			return this.sqlDataReader.NextResult();
		}

		public int RecordsAffected
		{
			get
			{
				return this.sqlDataReader.RecordsAffected;
			}
		}

		public bool GetBoolean(int i)
		{
			return this.sqlDataReader.GetBoolean(i);
		}

		public byte GetByte(int i)
		{
			return this.sqlDataReader.GetByte(i);
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			return this.sqlDataReader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
		}

		public char GetChar(int i)
		{
			return this.sqlDataReader.GetChar(i);
		}

		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			return this.sqlDataReader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
		}

		IDataReader IDataRecord.GetData(int i)
		{
			return this.sqlDataReader.GetData(i);
		}

		/// <summary>
		/// A field typed as GeoShape reports that type's full name. Every other field, including
		/// the spatial marker types, reports the provider's type name.
		/// </summary>
		public string GetDataTypeName(int i)
		{
			Type fieldType = this.GetFieldType(i);
			if (fieldType == typeof(GeoShape))
			{
				return fieldType.FullName;
			}
			return this.sqlDataReader.GetDataTypeName(i);
		}

		public DateTime GetDateTime(int i)
		{
			return this.sqlDataReader.GetDateTime(i);
		}

		public decimal GetDecimal(int i)
		{
			return this.sqlDataReader.GetDecimal(i);
		}

		public double GetDouble(int i)
		{
			return this.sqlDataReader.GetDouble(i);
		}

		public float GetFloat(int i)
		{
			return this.sqlDataReader.GetFloat(i);
		}

		public Guid GetGuid(int i)
		{
			return this.sqlDataReader.GetGuid(i);
		}

		public short GetInt16(int i)
		{
			return this.sqlDataReader.GetInt16(i);
		}

		public int GetInt32(int i)
		{
			return this.sqlDataReader.GetInt32(i);
		}

		public long GetInt64(int i)
		{
			return this.sqlDataReader.GetInt64(i);
		}

		public string GetString(int i)
		{
			return this.sqlDataReader.GetString(i);
		}

		public int GetValues(object[] values)
		{
			return this.sqlDataReader.GetValues(values);
		}

		public bool IsDBNull(int i)
		{
			return this.sqlDataReader.IsDBNull(i);
		}

		public object this[string name]
		{
			get
			{
				return this.sqlDataReader[name];
			}
		}

		public object this[int i]
		{
			get
			{
				return this.sqlDataReader[i];
			}
		}

		public bool Read()
		{
			return this.sqlDataReader.Read();
		}

		public void Dispose()
		{
			this.sqlDataReader.Dispose();
		}

		public int FieldCount
		{
			get
			{
				return this.sqlDataReader.FieldCount;
			}
		}

		public Type GetFieldType(int i)
		{
			string dataTypeName = this.sqlDataReader.GetDataTypeName(i);
			// Uses a substring match on the provider's type name and checks geometry first. Any
			// other column gets the provider's CLR type.
			if (dataTypeName.Contains("sys.geometry"))
			{
				return typeof(SpatialGeometryType);
			}
			if (dataTypeName.Contains("sys.geography"))
			{
				return typeof(SpatialGeographyType);
			}
			return this.sqlDataReader.GetFieldType(i);
		}

		public string GetName(int i)
		{
			return this.sqlDataReader.GetName(i);
		}

		public int GetOrdinal(string name)
		{
			return this.sqlDataReader.GetOrdinal(name);
		}

		public object GetValue(int i)
		{
			// The type name is read again on each call, so the spatial check runs for every value.
			Type fieldType = this.GetFieldType(i);
			bool isGeometry = fieldType == typeof(SpatialGeometryType);
			bool isGeography = fieldType == typeof(SpatialGeographyType);
			if (isGeometry || isGeography)
			{
				try
				{
					// The marker type chooses whether the bytes are decoded as geometry or as
					// geography.
					return SpatialDataDecoder.Decode((isGeometry ? SpatialDataDecoder.SpatialDataType.Geometry : SpatialDataDecoder.SpatialDataType.Geography), this.sqlDataReader.GetSqlBytes(i).Buffer);
				}
				catch (SpatialDataDecoder.SpatialDecoderException)
				{
					// A decoder failure returns null instead of propagating, so an undecodable
					// spatial value reads as missing.
					return null;
				}
			}
			// Non-spatial columns return the provider's value unchanged, including DBNull.
			return this.sqlDataReader.GetValue(i);
		}
	}
}
