using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Describes an item that contains text info needed to render text.
	/// </summary>
	public sealed class TextInfoItem : CanvasItem
	{
		private readonly String _outputFormat = String.Empty;

		private readonly object _objValue;
		private readonly int _lcid;
		private readonly int _currencyLcid;

		internal TextInfoItem()
			: base(CanvasType.TextInfo)
		{ }

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="outputFormat">The output format of text.</param>
		/// <param name="value">The raw value of text.</param>
		/// <param name="culture">The text <see cref="CultureInfo"/>.</param>
		/// <param name="currencyCulture">The text currency <see cref="CultureInfo"/>.</param>
		public TextInfoItem(string outputFormat, object value, CultureInfo culture, CultureInfo currencyCulture)
			: this(outputFormat, value, culture == null ? 0 : culture.LCID, currencyCulture == null ? 0 : currencyCulture.LCID)
		{ }

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="outputFormat">The output format of text.</param>
		/// <param name="value">The raw value of text.</param>
		/// <param name="cultureId">The text culture identity to which the current <see cref="CultureInfo"/>.</param>
		/// <param name="currencyCultureId">The text currency culture identity to which the current <see cref="CultureInfo"/>.</param>
		private TextInfoItem(string outputFormat, object value, int cultureId, int currencyCultureId)
			: base(CanvasType.TextInfo)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			_outputFormat = outputFormat ?? string.Empty;
			_objValue = value;
			_lcid = cultureId;
			_currencyLcid = currencyCultureId;
		}

		/// <summary>
		/// Gets the output format.
		/// </summary>
		/// <value>
		/// The output format.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string OutputFormat
		{
			get { return _outputFormat; }
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>
		/// The value.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Value
		{
			get { return _objValue; }
		}

		/// <summary>
		/// Gets the culture id.
		/// </summary>
		/// <value>
		/// The culture id.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int CultureId
		{
			get { return _lcid; }
		}

		/// <summary>
		/// Gets the currency culture id.
		/// </summary>
		/// <value>
		/// The currency culture id.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int CurrencyCultureId
		{
			get { return _currencyLcid; }
		}

		/// <summary>
		///  Creates a new instance of current item.
		/// </summary>
		/// <returns>The new clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new TextInfoItem(_outputFormat, _objValue, _lcid, _currencyLcid);
		}

		/// <summary>
		/// Converts this instance to its equivalent string representation.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"TextInfo OutputFormat: {0} Value: {1} Culture: {2} CurrencyCulture: {3}",
				_outputFormat, _objValue, _lcid, _currencyLcid);
		}

		/// <summary>
		/// Read a <see cref="TextInfoItem"/> instance from a <see cref="BinaryReader"/>.
		/// </summary>
		internal static TextInfoItem CreateRead(BinaryReader reader, short fileVersion, int length)
		{
			if (length < 0)
			{
				return CreateReadSafe(reader, fileVersion);
			}
			else
			{
				MemoryStream ms = new MemoryStream(reader.ReadBytes(length));
				using (BinaryReader subReader = new BinaryReader(ms, Encoding.Unicode))
				{
					return CreateReadSafe(subReader, fileVersion);
				}
			}
		}

		private static TextInfoItem CreateReadSafe(BinaryReader reader, short fileVersion)
		{
			int lcid = reader.ReadInt16();
			int currencyLcid = reader.ReadInt16();
			string format = reader.ReadString();
			object value = ReadObject(reader);
			return new TextInfoItem(format, value, lcid, currencyLcid);
		}

		/// <summary>
		/// Write a <see cref="TextInfoItem"/> instance to a <see cref="BinaryWriter"/>.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			var ms = new MemoryStream();
			var subWriter = new BinaryWriter(ms, Encoding.Unicode);
			SaveImpl(subWriter);
			var data = ms.ToArray();

			WriteCanvasItemType(writer, CanvasType.TextInfo, data.Length);
			writer.Write(data);
		}

		private void SaveImpl(BinaryWriter writer)
		{
			writer.Write((short)_lcid);
			writer.Write((short)_currencyLcid);
			writer.Write(_outputFormat);

			WriteObject(writer, _objValue);
		}

		/// <summary>
		/// Creates a new instance of <see cref="TextInfoItem"/>.
		/// </summary>
		/// <param name="outputFormat">The output format string.</param>
		/// <param name="value">The raw value of text.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> for outputting.</param>
		/// <param name="currencyCulture">The <see cref="CultureInfo"/> that provide the currency symbol to render.</param>
		/// <returns>The instance of <see cref="TextInfoItem"/> or null if value is not <see cref="IFormattable"/>.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static TextInfoItem Create(
			string outputFormat, object value, CultureInfo culture, CultureInfo currencyCulture)
		{
			if (value == null)
				return null;

			var code = Convert.GetTypeCode(value);
			if (!String.IsNullOrEmpty(outputFormat)
				&& (
					TypeCode.String != code
					&& TypeCode.Empty != code
					&& TypeCode.DBNull != code
					&& TypeCode.Object != code))
			{
				return new TextInfoItem(outputFormat, value, culture, currencyCulture);
			}
			return null;
		}

		private const string HiddenTextPrefix = "";

		public static CanvasItem ReadSafe(DrawTextLink textOut, short ver)
		{
			string link = textOut.Link;
			if (link != null && !String.IsNullOrEmpty(link) && link.StartsWith(HiddenTextPrefix))
			{
				string prefix = link.Substring(0, HiddenTextPrefix.Length);
				if (!HiddenTextPrefix.Equals(prefix)) return null;
				var data = Convert.FromBase64String(link.Substring(HiddenTextPrefix.Length));
				var reader = new BinaryReader(new MemoryStream(data));
				return CreateReadSafe(reader, ver);
			}

			return null;
		}

		private static object ReadObject(BinaryReader reader)
		{
			var typeCode = (TypeCode)reader.ReadByte();
			switch (typeCode)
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
			var typeCode = Convert.GetTypeCode(value);
			writer.Write((Byte)typeCode);
			switch (typeCode)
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
					int[] bits = decimal.GetBits((decimal)value);
					writer.Write(bits[0]);
					writer.Write(bits[1]);
					writer.Write(bits[2]);
					writer.Write(bits[3]);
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
