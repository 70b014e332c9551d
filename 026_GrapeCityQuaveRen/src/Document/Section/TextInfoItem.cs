using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a render item to keep the typed value and formatting info along with it.
	/// </summary>
	public sealed class TextInfoItem : CanvasItem
	{
		private const string HiddenTextPrefix = "ÿÿÿAR";
		private readonly string _outputFormat = string.Empty;
		private readonly object _objValue;
		private readonly int _lcid;
		private readonly int _currencyLcid;

		/// <summary>
		/// Constructor
		/// </summary>
		internal TextInfoItem()
			: base(CanvasType.TextInfo)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public TextInfoItem(string outputFormat, object value, CultureInfo culture, CultureInfo currencyCulture)
			: this(outputFormat, value, culture == null ? 0 : culture.LCID, currencyCulture == null ? 0 : currencyCulture.LCID)
		{}

		private TextInfoItem(string outputFormat, object value, int cultureId, int currencyCultureId)
			: base(CanvasType.TextInfo)
		{
			if(value == null)
			{
				throw new ArgumentNullException("value");
			}

			// in browsable mode with flash, this prop is sometimes gets a null-reference value        
			_outputFormat = outputFormat ?? string.Empty;

			_objValue = value;
			_lcid = cultureId;
			_currencyLcid = currencyCultureId;
		}

		/// <summary>
		/// OutputFormat
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string OutputFormat
		{
			get { return _outputFormat; }
		}

		/// <summary>
		/// Value
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Value
		{
			get { return _objValue; }
		}

		/// <summary>
		/// CultureId
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int CultureId
		{
			get { return _lcid; }
		}

		/// <summary>
		/// CurrencyCultureId
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int CurrencyCultureId
		{
			get { return _currencyLcid; }
		}

		/// <summary>
		/// Clone into a new TextInfoItem
		/// </summary>
		/// <returns>New TextInfoItem with exact the same property values as of this instance</returns>
		public override CanvasItem Clone()
		{
			return new TextInfoItem(_outputFormat, _objValue, _lcid, _currencyLcid);
		}

		/// <summary>
		/// Returns a string representation for this object.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "TextInfo OutputFormat: {0} Value: {1} Culture: {2} CurrencyCulture: {3}",
				_outputFormat, _objValue, _lcid, _currencyLcid);
		}

		#region Persistence

		/// <summary>
		/// Reads an instance of the <see cref="T:GrapeCity.QuaveRen.Document.Section.TextInfoItem" /> class.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="fileVersion"></param>
		internal static TextInfoItem CreateRead(BinaryReader reader, short fileVersion, int length)
		{
			if (length < 0)
				return CreateReadSafe(reader, fileVersion);

			// we don't have UTF-16 surrogates in our strings so BMP (Basic Multilingual Plane) subset can be used with good chars enumeration performance
			// there is also BE/LE issue (BinaryWriter/BinaryReader constructors without encoding assume UTF-8 encoding)
			using (var reader2 = new BinaryReader(new MemoryStream(reader.ReadBytes(length)), Encoding.Unicode))
			return CreateReadSafe(reader2, fileVersion);
		}

		static TextInfoItem CreateReadSafe(BinaryReader reader, short fileVersion)
		{
			int lcid = reader.ReadInt16();
			int currencyLcid = reader.ReadInt16();
			var format = reader.ReadString();
			var value = ReadObject(reader);
			return new TextInfoItem(format, value, lcid, currencyLcid);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// we don't have UTF-16 surrogates in our strings so BMP (Basic Multilingual Plane) subset can be used with good chars enumeration performance
			// there is also BE/LE issue (BinaryWriter/BinaryReader constructors without encoding assume UTF-8 encoding)
			var stream = new MemoryStream();
			var writer2 = new BinaryWriter(stream, Encoding.Unicode);
			SaveImpl(writer2);
			var end = stream.ToArray();

			WriteCanvasItemType(writer, CanvasType.TextInfo, end.Length);
			writer.Write(end);
		}

		void SaveImpl(BinaryWriter writer)
		{
			writer.Write((short)_lcid);
			writer.Write((short)_currencyLcid);
			writer.Write(_outputFormat);
			WriteObject(writer, _objValue);
		}
		#endregion

		/// <summary>
		/// Creates a TextInfoItem object bases on the given parameters
		/// </summary>
		/// <param name="outputFormat"></param>
		/// <param name="value"></param>
		/// <param name="culture"></param>
		/// <param name="currencyCulture"></param>
		/// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static TextInfoItem Create(string outputFormat, object value, CultureInfo culture, CultureInfo currencyCulture)
		{
			if (value == null)
				return null;

			TypeCode code = Convert.GetTypeCode(value);
			if (string.IsNullOrEmpty(outputFormat) ||
				code == TypeCode.String || code == TypeCode.Empty ||
					code == TypeCode.DBNull || code == TypeCode.Object)
				return null;

			return new TextInfoItem(outputFormat, value, culture, currencyCulture);
		}

		/// <summary>
        /// Gets hidden text and TextInfoItem from DrawTextLink
		/// </summary>
		/// <param name="textOut">DrawTextLink</param>
		/// <param name="ver">PageDocument version</param>
		/// <returns>Hidden TextInfoItem</returns>
		public static CanvasItem ReadSafe(DrawTextLink textOut, short ver)
		{
			string link = textOut.Link;
			if (!string.IsNullOrEmpty(link) && link.StartsWith(HiddenTextPrefix))
			{
				using (var reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(link.Substring(HiddenTextPrefix.Length)))))
				{
					return CreateReadSafe(reader, ver);
				}
			}
			return null;
		}

		private static object ReadObject(BinaryReader reader)
		{
			TypeCode code = (TypeCode)reader.ReadByte();
			switch(code)
			{
				case TypeCode.Boolean:
					return reader.ReadBoolean();

				case TypeCode.Char:
					return reader.ReadChar();

				case TypeCode.SByte:
					return reader.ReadSByte();

				case TypeCode.Byte:
					return reader.ReadByte();

				case TypeCode.Int16:
					return reader.ReadInt16();

				case TypeCode.UInt16:
					return reader.ReadUInt16();

				case TypeCode.Int32:
					return reader.ReadInt32();

				case TypeCode.UInt32:
					return reader.ReadUInt32();

				case TypeCode.Int64:
					return reader.ReadInt64();

				case TypeCode.UInt64:
					return reader.ReadUInt64();

				case TypeCode.Single:
					return reader.ReadSingle();

				case TypeCode.Double:
					return reader.ReadDouble();

				case TypeCode.Decimal:
					return new decimal(new[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() });

				case TypeCode.DateTime:
					return new DateTime(reader.ReadInt64());

				case TypeCode.String:
					return reader.ReadString();

				default:
					throw new Exception("Unexpected typecode");
			}
		}

		private static void WriteObject(BinaryWriter writer, object value)
		{
			TypeCode code = Convert.GetTypeCode(value);
			writer.Write((byte)code);

			switch(code)
			{
				case TypeCode.Boolean:
					writer.Write((bool)value);
					break;

				case TypeCode.Char:
					writer.Write((char)value);
					break;

				case TypeCode.SByte:
					writer.Write((sbyte)value);
					break;

				case TypeCode.Byte:
					writer.Write((byte)value);
					break;

				case TypeCode.Int16:
					writer.Write((short)value);
					break;

				case TypeCode.UInt16:
					writer.Write((ushort)value);
					break;

				case TypeCode.Int32:
					writer.Write((int)value);
					break;

				case TypeCode.UInt32:
					writer.Write((uint)value);
					break;

				case TypeCode.Int64:
					writer.Write((long)value);
					break;

				case TypeCode.UInt64:
					writer.Write((ulong)value);
					break;

				case TypeCode.Single:
					writer.Write((float)value);
					break;

				case TypeCode.Double:
					writer.Write((double)value);
					break;

				case TypeCode.Decimal:
					var bits = decimal.GetBits((decimal)value);
					foreach(var bit in bits)
					{
						writer.Write(bit);
					}
					break;

				case TypeCode.DateTime:
					writer.Write(((DateTime)value).Ticks);
					break;

				case TypeCode.String:
					writer.Write((string)value);
					break;

				default:
					throw new ArgumentException("Not supported type", "value");
			}
		}
	}
}
