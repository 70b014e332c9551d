/*
 * Reads dBase tables: the constructor parses the fixed header and the field descriptors from a
 * stream and skips ahead to the first record, then ReadRecords walks the records lazily, one at a
 * time. Each yielded DbfRecord keeps only the raw bytes of its fields, indexed by field ordinal,
 * and decodes a value on demand through the reader's field list and UTF-8 encoding. The iterator
 * reads from the reader's single stream, so records come out strictly in file order. Disposing the
 * reader makes the next enumeration step throw. Malformed data surfaces as RenderingException2.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data.Dbf
{
	/// <summary>
	///    Reader for dBase files
	/// </summary>
	public class DbfReader : IDisposable
	{
		/// <summary>
		/// DbfRecord.GetString uses this encoding to decode Char, Numeric, Float and Date bytes,
		/// while field names are decoded as ASCII instead.
		/// </summary>
		private readonly Encoding _encoding = Encoding.UTF8;

		private readonly BinaryReader _stream;
		private readonly DbfHeader _header;

		/// <summary>
		/// True only when the reader opened the file itself, so Dispose closes only a stream it
		/// owns and leaves a caller-supplied stream open.
		/// </summary>
		private readonly bool _closeStream;
		private bool _isDisposed;

		public DbfReader(string fileName)
			: this(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			// Set after the chained constructor has already read the header; only Dispose reads
			// this flag.
			_closeStream = true;
		}

		public DbfReader(Stream inputStream)
		{
			_stream = new BinaryReader(inputStream);

			try
			{
				_header = ReadHeader(_stream);
			}
			catch (ArgumentException)
			{
				// Wraps argument errors such as a field name with no zero byte, where IndexOf
				// returns -1 and ASCII.GetString rejects the negative count.
				throw new RenderingException2("Invalid file format");
			}
			catch (FormatException)
			{
				throw new RenderingException2("Invalid file format");
			}

			// The fixed header and each field descriptor take 32 bytes, plus one terminator byte,
			// and any surplus the header declares is skipped so the stream sits at the first
			// record; for example, 3 fields with HeaderLength 130 give 130 - (32 + 96 + 1) = 1
			// byte skipped.
			int len = _header.HeaderLength - (32 + 32 * (_header.Fields.Length) + 1);

			if (len > 0)
				_stream.ReadBytes(len);
		}

		public void Dispose()
		{
			if (_closeStream)
				_stream.Close();

			_isDisposed = true;
		}

		private static DbfHeader ReadHeader(BinaryReader dataInput)
		{
			// Consumes exactly 32 bytes in this order, keeping only the signature, record count,
			// header length and record length.
			byte signature = dataInput.ReadByte();

			dataInput.ReadByte(); // Date of last update
			dataInput.ReadByte();
			dataInput.ReadByte();

			int recordsCount = dataInput.ReadInt32();
			short headerLength = dataInput.ReadInt16();
			short recordLength = dataInput.ReadInt16();
			short reserved1 = dataInput.ReadInt16();
			byte incomplete = dataInput.ReadByte(); // Incomplete transaction (Visual Dbase IV)
			byte encryption = dataInput.ReadByte(); // Encryption flag (Visual Dbase IV)
			int reserver2 = dataInput.ReadInt32(); // Reserved
			int reserved3 = dataInput.ReadInt32(); // Reserved
			int reserved4 = dataInput.ReadInt32(); // Reserved
			byte productionIndex = dataInput.ReadByte(); // Indicates the presence of production .mdx file
			byte langDriver = dataInput.ReadByte();
			short reserved5 = dataInput.ReadInt16();

			List<IDbfField> fields = new List<IDbfField>();

			int i = 0;
			// Descriptors repeat until ReadField meets the terminator byte, and i becomes each
			// field's ordinal, which later indexes the record data.
			while (true)
			{
				var field = ReadField(dataInput, i);
				if (field == null)
					break;

				fields.Add(field);

				i++;
			}

			return new DbfHeader
			{
				Signature = signature,
				RecordsCount = recordsCount,
				HeaderLength = headerLength,
				RecordLength = recordLength,
				Fields = fields.ToArray()
			};
		}

		internal static IDbfField ReadField(BinaryReader reader, int ordinal)
		{
			byte followingByte = reader.ReadByte();

			// The terminator byte has already been consumed here, so the stream is left just past
			// it.
			if (followingByte == DbfConsts.EndOfField)
			{
				return null;
			}

			byte[] arr = new byte[11];

			arr[0] = followingByte;

			reader.Read(arr, 1, 10);

			int endOfName = Array.IndexOf(arr, (byte) 0); // look for the first null byte

			string fieldName = Encoding.ASCII.GetString(arr, 0, endOfName); // before or after this doesn't matter

			DbfType type = (DbfType) reader.ReadByte();
			// Skips four bytes the reader does not use.
			reader.ReadInt32();

			int length = reader.ReadByte();
			byte decimalCount = reader.ReadByte();

			// special case for char length
			if (type == DbfType.Char)
			{
				// For Char fields the decimal-count byte acts as the high byte of the length, so
				// length 16 with decimal count 1 gives 16 + 256 = 272 bytes.
				length += decimalCount << 8;
			}

			// Skips the rest of the 32-byte descriptor.
			reader.ReadBytes(13);
			reader.ReadByte(); // Field is present in production index

			return new DbfField(ordinal, fieldName, type, length);
		}

		/// <summary>
		/// Nothing is read until enumeration starts, and each step reads the next record from the
		/// shared stream, so a second enumeration continues from the current position rather than
		/// restarting.
		/// </summary>
		public IEnumerable<IDbfRecord> ReadRecords()
		{
			while (true)
			{
				// Checked once per record, so disposing the reader between steps stops enumeration
				// with an exception.
				if (_isDisposed)
					throw new RenderingException2("Object is disposed");

				var data = new byte[_header.Fields.Length][];

				try
				{
					while (true)
					{
						// Each record starts with a status byte: a valid record is read, a deleted
						// one is skipped whole, the end marker stops the sequence, and any other
						// byte is a format error.
						byte status = _stream.ReadByte();

						if (status == DbfConsts.ValidRecord)
							break; // record is valid, read

						if (status == DbfConsts.EndOfData)
							yield break; // no more data

						if (status != DbfConsts.Deleted)
							throw new RenderingException2("Invalid file format");

						// The status byte is already consumed, so only the remaining RecordLength
						// - 1 bytes are skipped.
						_stream.ReadBytes(_header.RecordLength - 1); // skip record data
					}

					foreach (IDbfField field in _header.Fields)
					{
						// Fields are read back to back in descriptor order, and
						// BinaryReader.ReadBytes returns fewer bytes if the stream ends early.
						data[field.Ordinal] = _stream.ReadBytes(field.Length);
					}
				}
				catch (EndOfStreamException)
				{
					// A truncated file ends the sequence without an error, and the partly read
					// record is dropped.
					yield break;
				}
				catch (IOException e)
				{
					throw new RenderingException2("Failed to read file", e);
				}

				yield return new DbfRecord(this, data);
			}
			// ReSharper disable once FunctionNeverReturns
		}

		/// <summary>   Files version. 03h is FoxPro 2.x (or earlier) with memo, 83h is dBASE IV with memo. </summary>
		/// <value> The version. </value>
		public int Version
		{
			// Keeps only the low three bits of the signature byte.
			get { return _header.Signature & 7; }
		}

		/// <summary>   Gets the number of the records in file. </summary>
		/// <value> The records count. </value>
		public int RecordsCount
		{
			get { return _header.RecordsCount; }
		}

		/// <summary>   Gets the fields information. </summary>
		/// <value> Array of <see cref="DbfField"/>. </value>
		public IDbfField[] Fields
		{
			get { return _header.Fields; }
		}

		private class DbfField : IDbfField
		{
			public int Ordinal { get; private set; }
			public string Name { get; private set; }
			public DbfType Type { get; private set; }
			public int Length { get; private set; }

			public DbfField(int ordinal, string name, DbfType type, int length)
			{
				Ordinal = ordinal;
				Name = name;
				Type = type;
				Length = length;
			}
		}

		private class DbfRecord : IDbfRecord
		{
			private readonly DbfReader _reader;
			private readonly byte[][] _data;

			public DbfRecord(DbfReader reader, byte[][] data)
			{
				_reader = reader;
				_data = data;
			}

			public IEnumerable<IDbfField> Fields
			{
				get { return _reader.Fields; }
			}

			/// <summary>
			/// IConvertible values such as decimal, double and DateTime are formatted with the
			/// invariant culture, so the decimal separator does not depend on the current locale.
			/// </summary>
			public string GetInvariantString(int ordinal)
			{
				var value = GetValue(ordinal);

				if (value is IConvertible conv)
					return conv.ToString(CultureInfo.InvariantCulture);

				return value.ToString();
			}

			public object this[int index]
			{
				get { return GetValue(index); }
			}

			public object this[string name]
			{
				get { return GetValue(GetOrdinal(name)); }
			}

			/// <summary>
			/// Decodes the bytes again on every call, since nothing is cached.
			/// </summary>
			private object GetValue(int index)
			{
				var type = _reader.Fields[index].Type;

				switch (type)
				{
					case DbfType.Char:
						// Char values lose their trailing padding but keep any leading spaces.
						return GetString(index).TrimEnd();
					case DbfType.Memo:
						throw new RenderingException2("Memo type is not supported");
					case DbfType.Numeric:

						try
						{
							var val = GetString(index).Trim();

							// Blank values, or ones ending in '?', become DBNull; otherwise '
							// 12.50 ' trims to '12.50' and parses as decimal 12.50 with the
							// invariant culture.
							return val.Length == 0 || val[val.Length - 1] == DbfConsts.NumericDbNull ? DBNull.Value : (object) decimal.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
						}
						catch (FormatException e)
						{
							throw new RenderingException2("Invalid Numeric format", e);
						}

					case DbfType.Float:
						try
						{
							var val = GetString(index).Trim();

							return val.Length == 0 || val[val.Length - 1] == DbfConsts.NumericDbNull ? DBNull.Value : (object) double.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
						}
						catch (FormatException e)
						{
							throw new RenderingException2("Invalid Float format", e);
						}

					case DbfType.Date:

						try
						{
							string value = GetString(index).Trim();

							if (value == string.Empty)
								return DBNull.Value;


							// A date must be exactly eight digits, year then month then day, and a
							// month or day out of range makes DateTime throw, which is wrapped
							// below.
							if (value.Length != 8)
								throw new RenderingException2("Invalid Date format");

							int year = int.Parse(value.Substring(0, 4));
							int month = int.Parse(value.Substring(4, 2));
							int day = int.Parse(value.Substring(6, 2));

							return new DateTime(year, month, day);
						}
						catch (FormatException e)
						{
							throw new RenderingException2("Invalid Date format", e);
						}
						catch (ArgumentOutOfRangeException e)
						{
							throw new RenderingException2("Invalid Date format", e);
						}

					case DbfType.Logical:

						// Only the first byte counts: T, Y, t or y give true, '?' gives DBNull,
						// and any other byte, such as F or a space, gives false.
						var data = _data[index][0];

						switch (data)
						{
							case (byte) 'T':
							case (byte) 'Y':
							case (byte) 't':
							case (byte) 'y':
								return true;

							case (byte) '?':
								return DBNull.Value;

							default:
								return false;
						}

					default:
						// Unrecognized types are not rejected but read as DBNull.
						return DBNull.Value;
				}
			}

			private int GetOrdinal(string name)
			{
				if (name == null)
					throw new ArgumentNullException("name");

				// Names are compared exactly, case included, and when names repeat the first
				// descriptor wins.
				var field = _reader.Fields.FirstOrDefault(f => f.Name == name);

				if (field == null)
					throw new RenderingException2("Field not found: " + name);

				return field.Ordinal;
			}

			private string GetString(int index)
			{
				return _reader._encoding.GetString(_data[index]);
			}
		}

		private static class DbfConsts
		{
			public const byte ValidRecord = 0x20;
			public const byte Deleted = 0x2A;
			public const byte EndOfData = 0x1A;

			public const byte EndOfField = 0x0D;

			public const byte BoolDbNull = 0x3F;
			public const char NumericDbNull = '?';
		}

		private struct DbfHeader
		{
			public byte Signature;
			public short HeaderLength;
			public int RecordsCount;
			public short RecordLength;
			public IDbfField[] Fields;
		}
	}
}
