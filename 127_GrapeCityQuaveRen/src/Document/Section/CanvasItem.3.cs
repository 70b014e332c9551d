namespace GrapeCity.QuaveRen.Document.Section
{
	using System;
	using System.Globalization;
	using System.Linq;
	using System.IO;
	using System.Text;
	using System.ComponentModel;

	using GrapeCity.QuaveRen.Drawing.Imaging;
    using GrapeCity.QuaveRen.Export.Pdf.Page;

	/// <summary>
	/// Represents a pen style.
	/// </summary>
	public class PenStyle : CanvasItem
	{
		PenStyles m_psStyle;  // the style

		private PenStyle(): base (CanvasType.PenStyle) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PenStyle"/> class with the given style.
		/// </summary>
		/// <param name="psStyle"></param>
		public PenStyle(PenStyles psStyle) : base (CanvasType.PenStyle)
		{
			m_psStyle = psStyle;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Clone"/>
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new PenStyle(m_psStyle);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override String ToString()
		{
			return string.Format("PenStyle Style:{0}", m_psStyle);
		}

		/// <summary>
		/// Creates and reads a PenStyle item 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static PenStyle CreateRead(BinaryReader reader, short fileVersion)
		{
			PenStyle item = new PenStyle();
			item.Read(reader, fileVersion);
			return item;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Read"/>
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			m_psStyle = (PenStyles)reader.ReadInt16();
		}

		/// <summary>
		/// Write item out
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		internal override void Write(System.IO.BinaryWriter writer, short fileVersion)
		{
			base.Write(writer,fileVersion);
			writer.Write((short)m_psStyle);
		}

		/// <summary>
		/// Gets the pen line <see cref="PenStyle"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PenStyles Style
		{
			get
			{
				return m_psStyle;
			}
		}
	}

	/// <summary>
	/// Represents a pen width.
	/// </summary>
	public class PenWidth : CanvasItem
	{
		short m_nPenThickness;

		private PenWidth() : base (CanvasType.PenWidth) {}

		/// <summary>
		/// Creates a new <see cref="PenWidth"/> instance with the given pen thickness.
		/// </summary>
		public PenWidth(short penThickness) : base (CanvasType.PenWidth)
		{
			m_nPenThickness = penThickness;
		}


		/// <summary>
		/// See <see cref="CanvasItem.Clone"/>
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new PenWidth(m_nPenThickness);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override String ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "PenWidth Thickness: {0}", m_nPenThickness);
		}
		

		/// <summary>
		/// Creates and reads a PenWidth item 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static PenWidth CreateRead(BinaryReader reader, short fileVersion)
		{
			PenWidth item = new PenWidth();
			item.Read(reader, fileVersion);
			return item;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Read"/>
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			m_nPenThickness = reader.ReadInt16();
		}

		/// <summary>
		/// Write item out
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer,fileVersion);
			writer.Write(m_nPenThickness);
		}

		/// <summary>
		/// Gets the pen thickness.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public short PenThickness
		{
			get
			{
				return m_nPenThickness;
			}
		}
	}


	/// <summary>
	/// Represents an <see cref="CanvasType.ResetContext"/> graphics state type.
	/// </summary>
	public class ResetContext : CanvasItem
	{
		internal ResetContext() : base(CanvasType.ResetContext)
		{
		}

		/// <summary>
		/// See <see cref="CanvasItem.Clone"/>
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new ResetContext();
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override String ToString()
		{
			return String.Format("ResetContext");
		}

		/// <summary>
		/// Creates and reads a ResetContext item 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ResetContext CreateRead(BinaryReader reader, short fileVersion)
		{
			return new ResetContext();
		}

		/// <summary>
		/// See <see cref="CanvasItem.Read"/>
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
		}

		/// <summary>
		/// Write item out
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer,fileVersion);
		}

	}

	/// <summary>
	/// Represents an <see cref="CanvasType.EvaluationStart"/> graphics state type.
	/// </summary>
	public class EvaluationStart : CanvasItem
	{
		internal EvaluationStart() : base(CanvasType.EvaluationStart)
		{
		}

		/// <summary>
		/// See <see cref="CanvasItem.Clone"/>
		/// </summary>
		/// <returns></returns>
		/// <exclude/>
		public override CanvasItem Clone()
		{
			return new EvaluationStart();
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		/// <exclude/>
		public override String ToString()
		{
			return "";
		}

		/// <summary>
		/// Creates and reads an EvaluationStart item 
		/// </summary>
		/// <exclude/>
		internal static EvaluationStart CreateRead(BinaryReader reader, short fileVersion)
		{
			return new EvaluationStart();
		}

		/// <summary>
		/// Write item out
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		/// <exclude/>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer,fileVersion);
		}

	}

	/// <summary>
	/// Represents an <see cref="CanvasType.EvaluationEnd"/> graphics state type.
	/// </summary>
	public class EvaluationEnd : CanvasItem
	{
		internal EvaluationEnd() : base(CanvasType.EvaluationEnd)
		{
		}

		/// <summary>
		/// See <see cref="CanvasItem.Clone"/>
		/// </summary>
		/// <returns></returns>
		/// <exclude/>
		public override CanvasItem Clone()
		{
			return new EvaluationEnd();
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		/// <exclude/>
		public override String ToString()
		{
			return "";
		}

		/// <summary>
		/// Creates and reads an EvaluationEnd item 
		/// </summary>
		/// <exclude/>
		internal static EvaluationEnd CreateRead(BinaryReader reader, short fileVersion)
		{
			return new EvaluationEnd();
		}

		/// <summary>
		/// Write item out
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		/// <exclude/>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer,fileVersion);
		}

	}

	/// <summary>
	/// Represents an <see cref="CanvasType.SetCharacterSpacing"/> graphics state type.
	/// </summary>
	public class SetCharacterSpacing : CanvasItem
	{
		private float _characterSpacing;

		internal SetCharacterSpacing(float characterSpacing) : base(CanvasType.SetCharacterSpacing)
		{
			_characterSpacing = characterSpacing;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Clone"/>
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new SetCharacterSpacing(_characterSpacing);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override String ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "CharacterSpacing: {0}", _characterSpacing);
		}

		/// <summary>
		/// Represents spacing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float CharacterSpacing
		{
			get
			{
				return _characterSpacing;
			}
			set
			{
				_characterSpacing = value;
			}
		}

		/// <summary>
		/// Creates and reads a SetCharacterSpacing item 
		/// </summary>
		public static SetCharacterSpacing CreateRead(BinaryReader reader, short fileVersion)
		{
			SetCharacterSpacing item = new SetCharacterSpacing(0);
			item.Read(reader, fileVersion);
			return item;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Read"/>
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			this._characterSpacing = reader.ReadSingle();
		}

		/// <summary>
		/// Write item out
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(this._characterSpacing);
		}

	}

	/// <summary>
	/// Represents an <see cref="CanvasType.SetScaleX"/> graphics state type.
	/// </summary>
	public class SetScaleX : CanvasItem
	{
		private float _scaleX = 1;

		internal SetScaleX(float scaleX) : base(CanvasType.SetScaleX)
		{
			_scaleX = scaleX;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Clone"/>
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new SetScaleX(_scaleX);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override String ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "ScaleX: {0}", _scaleX);
		}

		/// <summary>
		/// Represents scale along the X axis.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float ScaleX
		{
			get
			{
				return _scaleX;
			}
			set
			{
				_scaleX = value;
			}
		}

		/// <summary>
		/// Creates and reads a SetScaleX item 
		/// </summary>
		public static SetScaleX CreateRead(BinaryReader reader, short fileVersion)
		{
			SetScaleX item = new SetScaleX(1);
			item.Read(reader, fileVersion);
			return item;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Read"/>
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			this._scaleX = reader.ReadSingle();
		}

		/// <summary>
		/// Write item out
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(this._scaleX);
		}

	}

	/// <summary>
	/// Represents an <see cref="CanvasType.SetLineSpacing"/> graphics state type.
	/// </summary>
	public class SetLineSpacing : CanvasItem
	{
		private float _lineSpacing;

		internal SetLineSpacing(float lineSpacing) : base(CanvasType.SetLineSpacing)
		{
			_lineSpacing = lineSpacing;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Clone"/>
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new SetLineSpacing(_lineSpacing);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override String ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "LineSpacing: {0}", _lineSpacing);
		}

		/// <summary>
		/// Represents spacing between lines.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float LineSpacing
		{
			get
			{
				return _lineSpacing;
			}
			set
			{
				_lineSpacing = value;
			}
		}

		/// <summary>
		/// Creates and reads a SetLineSpacing item 
		/// </summary>
		public static SetLineSpacing CreateRead(BinaryReader reader, short fileVersion)
		{
			SetLineSpacing item = new SetLineSpacing(0);
			item.Read(reader, fileVersion);
			return item;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Read"/>
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			this._lineSpacing = reader.ReadSingle();
		}

		/// <summary>
		/// Write item out
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(this._lineSpacing);
		}

	}

	/// <summary>
	/// Represents an <see cref="CanvasType.SetPadding"/> graphics state type.
	/// </summary>
	public class SetPadding : CanvasItem
	{
		private PaddingEx _padding = PaddingEx.Empty;

		internal SetPadding(PaddingEx padding) : base(CanvasType.SetPadding)
		{
			_padding = padding;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Clone"/>
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new SetPadding(_padding);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override String ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "SetPadding: {0}", _padding);
		}

		/// <summary>
		/// Represents padding.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PaddingEx Padding
		{
			get
			{
				return _padding;
			}
			set
			{
				_padding = value;
			}
		}

		/// <summary>
		/// Creates and reads a SetPadding item 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static SetPadding CreateRead(BinaryReader reader, short fileVersion)
		{
			SetPadding item = new SetPadding(PaddingEx.Empty);
			item.Read(reader, fileVersion);
			return item;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Read"/>
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			_padding = new PaddingEx(reader.ReadInt32(), reader.ReadInt32(),
									reader.ReadInt32(), reader.ReadInt32());
		}

		/// <summary>
		/// Write item out
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(_padding.Left);
			writer.Write(_padding.Top);
			writer.Write(_padding.Right);
			writer.Write(_padding.Bottom);
		}

	}

    /// <exclude/>
    public sealed class TextRenderHintItem : CanvasItem
    {
        private readonly TextRenderHint _hint;

        internal TextRenderHintItem() : this(TextRenderHint.None)
        {
        }

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TextRenderHintItem(TextRenderHint hint) : base(CanvasType.TextRenderHint)
        {
            if ((int) hint > 0xFFFF)
                throw new ArgumentException(@"Hint value exceeds boundaries", nameof(hint));

            this._hint = hint;
        }

        /// <exclude/>
        public TextRenderHint Hint
        {
            get
            {
                return this._hint;
            }
        }

        /// <exclude/>
        /// <returns></returns>
        public override CanvasItem Clone()
        {
            return new TextRenderHintItem(this._hint);
        }

        /// <exclude/>
        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            WriteCanvasItemType(writer, CanvasType.TextRenderHint, sizeof(ushort));
            writer.Write((ushort) this._hint);
        }
        
        /// <exclude/>
        public override String ToString()
        {
            return "TextRenderHint: " + string.Join(" | ", Enum.GetValues(typeof(TextRenderHint)).Cast<TextRenderHint>().Where(hint => (this._hint & hint) != 0).Select(hint => hint.ToString()).ToArray());
        }

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static TextRenderHintItem ReadContents(BinaryReader reader)
        {
            return new TextRenderHintItem((TextRenderHint) reader.ReadInt16());
        }
    }

    /// <exclude/>
    public sealed class WrapModeItem : CanvasItem
    {
	    private readonly GrapeCity.QuaveRen.Drawing.WrapMode _mode;
	    private readonly bool _kinsoku;
        private const int KinsokuMask = 0x8000;

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public WrapModeItem(GrapeCity.QuaveRen.Drawing.WrapMode mode, bool enableKinsoku) : base(CanvasType.WrapMode)
        {
            if ((int)mode >= KinsokuMask)
                throw new ArgumentException(@"WrapMode value exceeds boundaries", nameof(mode));
            _mode = mode;
            _kinsoku = enableKinsoku;
        }

        /// <exclude/>
        public GrapeCity.QuaveRen.Drawing.WrapMode Mode => _mode;

        /// <exclude/>
        public bool Kinsoku => _kinsoku;

        /// <exclude/>
        /// <returns></returns>
        public override CanvasItem Clone()
        {
            return new WrapModeItem(_mode, _kinsoku);
        }

        /// <exclude/>
        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            WriteCanvasItemType(writer, CanvasType.WrapMode, sizeof(ushort));
            var fileValue = (int) _mode | (_kinsoku ? KinsokuMask : 0);
            writer.Write((ushort)fileValue);
        }

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static WrapModeItem ReadContents(BinaryReader reader)
        {
            var fromFile = reader.ReadUInt16();
            var kinsoku = (fromFile & KinsokuMask) != 0;
            return new WrapModeItem((GrapeCity.QuaveRen.Drawing.WrapMode)(byte) (fromFile & ~KinsokuMask), kinsoku);
        }
    }

    /// <exclude/>
    public sealed class TextInfoItem : CanvasItem
    {
        private readonly string _outputFormat = string.Empty;
        private readonly object _objValue;
        private readonly int _lcid;
        private readonly int _currencyLcid;
        
        internal TextInfoItem() : base(CanvasType.TextInfo)
        {
        }

        /// <exclude/>
        public TextInfoItem(String outputFormat, object value, CultureInfo culture, CultureInfo currencyCulture) :
            this(outputFormat, value, culture == null ? 0 : culture.LCID,
              currencyCulture == null ? 0 : currencyCulture.LCID)
        {
        }

        private TextInfoItem(String outputFormat, object value, int cultureId, int currencyCultureId) :
            base(CanvasType.TextInfo)
        {
            if (value == null)
            {
                throw new ArgumentNullException(@"value");
            }
            _outputFormat = outputFormat ?? string.Empty;
            _objValue = value;
            _lcid = cultureId;
            _currencyLcid = currencyCultureId;
        }

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string OutputFormat => _outputFormat;

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object Value => _objValue;

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int CultureId => _lcid;

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int CurrencyCultureId => _currencyLcid;

        /// <exclude/>
        public override CanvasItem Clone()
        {
            return new TextInfoItem(_outputFormat, _objValue, _lcid, _currencyLcid);
        }

        /// <exclude/>
        public override String ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "TextInfo OutputFormat: {0} Value: {1} Culture: {2} CurrencyCulture: {3}", _outputFormat, _objValue, _lcid, _currencyLcid);
        }

        /// <exclude/>
        internal static TextInfoItem CreateRead(BinaryReader reader, short fileVersion, int length)
        {
            if (length < 0)
                return CreateReadSafe(reader, fileVersion);

            var data = reader.ReadBytes(length);
            using (var reader1 = new BinaryReader(new MemoryStream(data), Encoding.Unicode))
            {
                return CreateReadSafe(reader1, fileVersion);
            }
        }

        private static TextInfoItem CreateReadSafe(BinaryReader reader, short fileVersion)
        {
            var lcid = (int) reader.ReadInt16();
            var currencyLcid = (int) reader.ReadInt16();
            var outputFormat = reader.ReadString();
            var value = ReadObject(reader);
            return new TextInfoItem(outputFormat, value, lcid, currencyLcid);
        }

        /// <exclude/>
        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            var memoryStream = new MemoryStream();
            var writer1 = new BinaryWriter(memoryStream, Encoding.Unicode);
            SaveImpl(writer1);
            var data = memoryStream.ToArray();
            WriteCanvasItemType(writer, CanvasType.TextInfo, data.Length);
            writer.Write(data);
        }

        private void SaveImpl(BinaryWriter writer)
        {
            writer.Write((short) _lcid);
            writer.Write((short) _currencyLcid);
            writer.Write(_outputFormat);
            WriteObject(writer, _objValue);
        }

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static TextInfoItem Create(string outputFormat, object value, CultureInfo culture, CultureInfo currencyCulture)
        {
            if (value == null)
                return null;
            var typeCode = Convert.GetTypeCode(value);
            if (string.IsNullOrEmpty(outputFormat) || typeCode == TypeCode.String || typeCode == TypeCode.Empty || typeCode == TypeCode.DBNull || typeCode == TypeCode.Object)
                return null;
            return new TextInfoItem(outputFormat, value, culture, currencyCulture);
        }

        /// <exclude/>
        public static CanvasItem ReadSafe(DrawTextLink textOut, short ver)
        {
            var link = textOut.Link;
            if (!string.IsNullOrEmpty(link) && link.StartsWith(HiddenTextPrefix))
                return CreateReadSafe(new BinaryReader(new MemoryStream(Convert.FromBase64String(link.Substring(HiddenTextPrefix.Length)))), ver);
            return null;
        }

        private const string HiddenTextPrefix = "";

        private static object ReadObject(BinaryReader reader)
        {
            switch ((TypeCode) reader.ReadByte())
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
            writer.Write((byte) typeCode);
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    writer.Write((bool) value);
                    break;
                case TypeCode.Char:
                    writer.Write((char) value);
                    break;
                case TypeCode.SByte:
                    writer.Write((sbyte) value);
                    break;
                case TypeCode.Byte:
                    writer.Write((byte) value);
                    break;
                case TypeCode.Int16:
                    writer.Write((short) value);
                    break;
                case TypeCode.UInt16:
                    writer.Write((ushort) value);
                    break;
                case TypeCode.Int32:
                    writer.Write((int) value);
                    break;
                case TypeCode.UInt32:
                    writer.Write((uint) value);
                    break;
                case TypeCode.Int64:
                    writer.Write((long) value);
                    break;
                case TypeCode.UInt64:
                    writer.Write((ulong) value);
                    break;
                case TypeCode.Single:
                    writer.Write((float) value);
                    break;
                case TypeCode.Double:
                    writer.Write((double) value);
                    break;
                case TypeCode.Decimal:
                    var bits = decimal.GetBits((decimal) value);
                    writer.Write(bits[0]);
                    writer.Write(bits[1]);
                    writer.Write(bits[2]);
                    writer.Write(bits[3]);
                    break;
                case TypeCode.DateTime:
                    writer.Write(((DateTime) value).Ticks);
                    break;
                case TypeCode.String:
                    writer.Write((string) value);
                    break;
                default:
                    throw new ArgumentException(@"Not supported type", nameof(value));
            }
        }
    }

	/// <summary>
	/// Represents an <see cref="CanvasType.TextBoundsRange"/> graphics state type.
	/// </summary>
	public class TextBoundsRange : CanvasItem
	{
		internal TextBoundsRange(float startPos = 0f, float endPos = 0f) : base(CanvasType.TextBoundsRange)
		{
			this.StartPosition = startPos;
			this.EndPosition = endPos;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Clone"/>
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new TextBoundsRange(this.StartPosition, this.EndPosition);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override String ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "Top: {0}, Bottom: {1}", StartPosition, EndPosition);
		}

		/// <summary>
		/// Represents the start position of underline.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float StartPosition { get; set; }
		
		/// <summary>
		/// Represents the end position of underline.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float EndPosition { get; set; }
	

		/// <summary>
		/// Creates and reads a TextBoundsRange item 
		/// </summary>
		public static TextBoundsRange CreateRead(BinaryReader reader, short fileVersion)
		{
			TextBoundsRange item = new TextBoundsRange(0f, 0f);
			item.Read(reader, fileVersion);
			return item;
		}

		/// <summary>
		/// See <see cref="CanvasItem.Read"/>
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 12)
            {
                return;
            }

            StartPosition = reader.ReadSingle();
			EndPosition = reader.ReadSingle();
		}

		/// <summary>
		/// Write item out
		/// </summary>
		/// <param name="writer"></param> 
		/// <param name="fileVersion"></param>
		internal override void Write(BinaryWriter writer, short fileVersion)
        {
            if (fileVersion < 12)
            {
                return;
            }

            base.Write(writer, fileVersion);
			writer.Write(StartPosition);
			writer.Write(EndPosition);
		}
	}
}
