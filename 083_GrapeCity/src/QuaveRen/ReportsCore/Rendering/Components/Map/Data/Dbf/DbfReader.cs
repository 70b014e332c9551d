using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.Dbf
{
	/// <summary>
	/// Dbf format reader
	/// </summary>
	public class DbfReader : IDisposable
	{
		private readonly BinaryReader _stream;
		private readonly DbfHeader _header;
		private readonly bool _closeStream;
		private bool _isDisposed;

		/// <summary>
		/// Gets Dbf format version.
		/// </summary>
		public int Version { get { return _header.Signature & 0x7; } }

		/// <summary>
		/// Gets records count in file.
		/// </summary>
		public int RecordsCount { get { return _header.RecordsCount; } }

		/// <summary>
		/// Gets collction of fields
		/// </summary>
		public IDbfField[] Fields { get { return _header.Fields; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="DbfReader"/> class.
		/// </summary>
		/// <param name="fileName">Name of the input file.</param>
		public DbfReader(string fileName)
			: this(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			// Set after the chained constructor, so a stream opened from a file name is closed on
			// Dispose, while a caller's stream is left open.
			_closeStream = true;
		}

		private readonly Encoding _encoding = UTF8Encoding.UTF8;

		/// <summary>
		/// Initializes a new instance of the <see cref="DbfReader"/> class.
		/// </summary>
		/// <param name="inputStream">The input stream.</param>
		public DbfReader(Stream inputStream)
		{
			_stream = new BinaryReader(inputStream);
			try
			{
				// Argument and format errors while parsing the header are turned into
				// DbfException; end-of-stream and other I/O errors pass through unchanged.
				_header = ReadHeader(_stream);
			}
			catch (ArgumentException)
			{
				throw new DbfException("Invalid file format");
			}
			catch (FormatException)
			{
				throw new DbfException("Invalid file format");
			}

			// The header is a 32-byte block plus 32 bytes per field plus the one-byte field
			// terminator; extra header bytes are skipped so reading starts at the first record.
			// With 3 fields and a header length of 200, skip is 200 - 128 - 1 = 71.
			int skip = _header.HeaderLength - (32 + 32 * _header.Fields.Length) - 1;
			if (skip > 0)
			{
				_stream.ReadBytes(skip);
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or
		/// resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			if (_closeStream)
			{
				_stream.Close();
			}

			_isDisposed = true;
		}

		/// <summary>
		/// Reads the records.
		/// </summary>
		/// <returns>Enumerable object over the records</returns>
		public IEnumerable<IDbfRecord> ReadRecords()
		{
			// The records are read lazily, so this check runs on the first MoveNext and not when
			// ReadRecords is called.
			if (_isDisposed)
			{
				throw new DbfException("Object is disposed");
			}

			// One buffer array is shared by every record produced, and each record holds that same
			// array, so a record's values are overwritten once the next record is read; read each
			// record before moving on.
			var data = new byte[_header.Fields.Length][];

			while (true)
			{
				try
				{
					byte signature;
					do
					{
						// Deleted records are skipped whole: the signature byte plus RecordLength
						// - 1 data bytes.
						signature = _stream.ReadByte();

						if (signature == DbfConsts.EndOfData)
						{
							yield break;
						}

						if (signature != DbfConsts.ValidRecord && signature != DbfConsts.Deleted)
						{
							// Any signature other than valid, deleted or end of data ends reading
							// with an error.
							throw new DbfException("Invalid file format");
						}

						if (signature == DbfConsts.Deleted)
						{
							_stream.ReadBytes(_header.RecordLength - 1);
						}
					}
					while (signature != DbfConsts.ValidRecord);

					foreach (var field in _header.Fields)
					{
						data[field.Ordinal] = _stream.ReadBytes(field.Length);
					}
				}
				catch (EndOfStreamException)
				{
					// A file that ends without the end-of-data marker is treated as a normal end,
					// and the partly read record is dropped.
					yield break;
				}
				catch (IOException exception)
				{
					throw new DbfException("Failed to read file", exception);
				}

				// The yield is outside the try, since C# does not allow yield return inside a try
				// with catch clauses.
				yield return new DbfRecord(this, data);
			}
		}

		private static DbfHeader ReadHeader(BinaryReader dataInput)
		{
			var header = new DbfHeader();
			// The version byte is read, then the three following bytes are skipped; the multi-byte
			// values are read little-endian by BinaryReader.
			header.Signature = dataInput.ReadByte();
			dataInput.ReadByte();
			dataInput.ReadByte();
			dataInput.ReadByte();

			header.RecordsCount = dataInput.ReadInt32();
			header.HeaderLength = dataInput.ReadInt16();
			header.RecordLength = dataInput.ReadInt16();

			// The rest of the 32-byte block is skipped: 2 + 1 + 1 + 12 + 1 + 1 + 2 = 20 bytes.
			dataInput.ReadInt16();
			dataInput.ReadByte();
			dataInput.ReadByte();
			dataInput.ReadInt32();
			dataInput.ReadInt32();
			dataInput.ReadInt32();
			dataInput.ReadByte();
			dataInput.ReadByte();
			dataInput.ReadInt16();

			var fields = new List<IDbfField>();
			int ordinal = 0;
			// Descriptors are read until the terminator byte, and each gets an ordinal counted
			// from zero in file order.
			while (true)
			{
				var field = ReadField(dataInput, ordinal);
				if (field == null)
				{
					break;
				}

				fields.Add(field);
				ordinal++;
			}

			header.Fields = fields.ToArray();

			return header;
		}

		internal static IDbfField ReadField(BinaryReader reader, int ordinal)
		{
			byte firstByte = reader.ReadByte();
			if (firstByte == DbfConsts.EndOfField)
			{
				return null;
			}

			var nameBytes = new byte[11];
			nameBytes[0] = firstByte;
			reader.Read(nameBytes, 1, 10);
			// The name is the bytes up to the first zero byte; a name filling all 11 bytes with no
			// zero byte gives IndexOf = -1, GetString throws ArgumentException, and the
			// constructor reports it as an invalid file format.
			string name = Encoding.ASCII.GetString(nameBytes, 0, Array.IndexOf(nameBytes, (byte)0));
			var dataType = (DbfType)reader.ReadByte();
			reader.ReadInt32();
			int length = reader.ReadByte();
			byte length2 = reader.ReadByte();
			if (dataType == DbfType.Char)
			{
				// Only character fields use the second byte as the high byte of the length, so a
				// 300-byte text field is stored as 44 and 1; for other types that byte is not used
				// for the length.
				length = length | (length2 << 8);
			}

			// The remaining 14 bytes of the 32-byte descriptor are skipped.
			reader.ReadBytes(13);
			reader.ReadByte();

			return new DbfField(ordinal, name, dataType, length);
		}

		/// <summary>
		/// Dbf field descriptor
		/// </summary>
		private class DbfField : IDbfField
		{
			/// <summary>
			/// Gets the field ordinal.
			/// </summary>
			/// <value>The field ordinal.</value>
			public int Ordinal { get; private set; }

			/// <summary>
			/// Gets the field name.
			/// </summary>
			/// <value>The field name.</value>
			public string Name { get; private set; }

			/// <summary>
			/// Gets the type of the field.
			/// </summary>
			/// <value>The type of the field.</value>
			public DbfType Type { get; private set; }

			/// <summary>
			/// Gets the length of the field.
			/// </summary>
			/// <value>The length of the field.</value>
			public int Length { get; private set; }

			/// <summary>
			/// Initializes a new instance of the <see cref="DbfReader.DbfField"/> class.
			/// </summary>
			/// <param name="ordinal">The field ordinal.</param>
			/// <param name="name">The field name.</param>
			/// <param name="type">Type of the field.</param>
			/// <param name="length">The field length.</param>
			public DbfField(int ordinal, string name, DbfType type, int length)
			{
				Ordinal = ordinal;
				Name = name;
				Type = type;
				Length = length;
			}
		}

		/// <summary>
		/// Dbf record
		/// </summary>
		private class DbfRecord : IDbfRecord
		{
			private readonly DbfReader _reader;
			private readonly byte[][] _data;

			/// <summary>
			/// Initializes a new instance of the <see cref="DbfReader.DbfRecord"/> class.
			/// </summary>
			/// <param name="reader">The record reader.</param>
			/// <param name="data">The raw data.</param>
			public DbfRecord(DbfReader reader, byte[][] data)
			{
				_reader = reader;
				_data = data;
			}

			/// <summary>
			/// Gets collction of fields
			/// </summary>
			public IEnumerable<IDbfField> Fields
			{
				get
				{
					return _reader.Fields;
				}
			}

			/// <summary>
			/// Gets string by field ordinal
			/// </summary>
			/// <param name="ordinal">Field ordinal</param>
			/// <returns>Value as invariant culture string</returns>
			public string GetInvariantString(int ordinal)
			{
				var val = GetValue(ordinal);
				var convertible = val as IConvertible;
				// Convertible values are printed with the invariant culture, so a decimal prints
				// as 1.5 whatever the current culture.
				return convertible != null ? convertible.ToString(CultureInfo.InvariantCulture) : val.ToString();
			}

			/// <summary>
			/// Gets value by field ordinal
			/// </summary>
			/// <param name="index">The field ordinal</param>
			/// <returns>Value</returns>
			public object this[int index]
			{
				get
				{
					return GetValue(index);
				}
			}

			/// <summary>
			/// Gets value by field name
			/// </summary>
			/// <param name="name">The field name</param>
			/// <returns>Value</returns>
			public object this[string name]
			{
				get
				{
					return GetValue(GetOrdinal(name));
				}
			}

			/// <summary>
			/// Gets value by field ordinal
			/// </summary>
			/// <param name="index">The field ordinal</param>
			/// <returns>Value</returns>
			private object GetValue(int index)
			{
				switch (_reader.Fields[index].Type)
				{
					case DbfType.Char:
						// Character values lose only trailing padding; leading spaces are kept.
						return GetString(index).TrimEnd();
					case DbfType.Float:
						try
						{
							var str = GetString(index).Trim();
							// An empty value, or one ending in '?', is read as DBNull; spaces
							// around the number are allowed by NumberStyles.Float.
							return (str.Length == 0 || str[str.Length - 1] == DbfConsts.NumericDbNull)
								? (object)DBNull.Value
								: double.Parse(str, NumberStyles.Float, CultureInfo.InvariantCulture);
						}
						catch (FormatException exception)
						{
							throw new DbfException("Invalid Float format", exception);
						}
					case DbfType.Numeric:
						try
						{
							var str = GetString(index).Trim();
							return (str.Length == 0 || str[str.Length - 1] == DbfConsts.NumericDbNull)
								? (object)DBNull.Value
								: decimal.Parse(str, NumberStyles.Float, CultureInfo.InvariantCulture);
						}
						catch (FormatException exception)
						{
							throw new DbfException("Invalid Numeric format", exception);
						}
					case DbfType.Logical:
						// Only T, t and Y mean true, and '?' means DBNull; every other byte,
						// including y and a blank, reads as false.
						switch (_data[index][0])
						{
							case (byte)'T':
							case (byte)'t':
							case (byte)'Y':
								return true;
							case DbfConsts.BoolDbNull:
								return DBNull.Value;
							default:
								return false;
						}

					case DbfType.Date:
						try
						{
							// The date is eight digits in the form YYYYMMDD; a blank date gives
							// DBNull, and an impossible day or month turns into a DbfException.
							var str = GetString(index).Trim();
							if (str == string.Empty)
							{
								return DBNull.Value;
							}

							if (str.Length != 8)
							{
								throw new DbfException("Invalid Date format");
							}

							var year = int.Parse(str.Substring(0, 4));
							var month = int.Parse(str.Substring(4, 2));
							var day = int.Parse(str.Substring(6, 2));
							return new DateTime(year, month, day);
						}
						catch (FormatException exception)
						{
							throw new DbfException("Invalid Date format", exception);
						}
						catch (ArgumentOutOfRangeException exception)
						{
							throw new DbfException("Invalid Date format", exception);
						}
					case DbfType.Memo:
						throw new DbfException("Memo type is not supported");
					// Field types with no case here are read as DBNull rather than as an error.
					default:
						return DBNull.Value;
				}
			}

			/// <summary>
			/// Gets the field ordinal by field name
			/// </summary>
			/// <param name="name">The field name</param>
			/// <returns>Ordinal</returns>
			private int GetOrdinal(string name)
			{
				if (name == null)
				{
					throw new ArgumentNullException("name");
				}

				// Names are matched exactly and case-sensitively; when names repeat, the first
				// field wins.
				var dbfField = _reader.Fields.FirstOrDefault(f => f.Name == name);
				if (dbfField == null)
				{
					throw new DbfException("Field not found: " + name);
				}

				return dbfField.Ordinal;
			}

			/// <summary>
			/// Gets the string from field
			/// </summary>
			/// <param name="index">The field ordinal</param>
			/// <returns>String value</returns>
			private string GetString(int index)
			{
				// All text is decoded as UTF-8 whatever code page the file declares.
				return _reader._encoding.GetString(_data[index]);
			}
		}

		/// <summary>
		/// Constants of Dbf file
		/// </summary>
		private static class DbfConsts
		{
			/// <summary>
			/// Valid record sign
			/// </summary>
			public const byte ValidRecord = 0x20;

			/// <summary>
			/// Deleted record sign
			/// </summary>
			public const byte Deleted = 0x2A;

			/// <summary>
			/// End of data sign
			/// </summary>
			public const byte EndOfData = 0x1A;

			/// <summary>
			/// End of field sign
			/// </summary>
			public const byte EndOfField = 0x0D;

			/// <summary>
			/// Empty bool field
			/// </summary>
			public const byte BoolDbNull = 0x3F;

			/// <summary>
			/// Empty numeric field
			/// </summary>
			public const char NumericDbNull = '?';
		}

		/// <summary>
		/// Dbf file header
		/// </summary>
		private struct DbfHeader
		{
			/// <summary>
			/// Signature of Dbf format version
			/// </summary>
			public byte Signature;

			/// <summary>
			/// Header length in bytes
			/// </summary>
			public short HeaderLength;

			/// <summary>
			/// Count of records in file
			/// </summary>
			public int RecordsCount;

			/// <summary>
			/// Record length in bytes
			/// </summary>
			public short RecordLength;

			/// <summary>
			/// Set of descriptors of file fields
			/// </summary>
			public IDbfField[] Fields;
		}
	}

	/// <summary>
	/// Dbf read error
	/// </summary>
	internal class DbfException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DbfException"/> class.
		/// </summary>
		public DbfException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DbfException"/> class.
		/// </summary>
		/// <param name="msg">Error message</param>
		public DbfException(string msg) : base(msg)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DbfException"/> class.
		/// </summary>
		/// <param name="msg">Error message.</param>
		/// <param name="internalException">The internal exception.</param>
		public DbfException(string msg, Exception internalException)
			: base(msg, internalException)
		{
		}
	}
}
