using System;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Text;
using System.Globalization;


namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// ResetContext removes the previous context and begins with the clear target context.
	/// </summary>
	public class ResetContext : CanvasItem
	{
		internal ResetContext() : base(CanvasType.ResetContext) { }
		/// <summary>
		/// Clones this item.
		/// </summary>
		/// <returns>Clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new ResetContext();
		}
		/// <summary>
		/// Returns a string that represents the ResetContext instance.
		/// </summary>
		/// <returns>A string that represents the ResetContext.</returns>
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RESETCONTEXT()");
		#region IO
		/// <summary>
		/// Creates ResetContext and reads its data from a file using the provided <see cref="BinaryReader"/>.
		/// </summary>
		/// <param name="reader">A BinaryReader that is used to read data from a file.</param>
		/// <param name="fileVersion">The version number that indicates the file version.</param>
		/// <returns>ResetContext instance.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ResetContext CreateRead(BinaryReader reader, short fileVersion)
		{
			ResetContext reset = new ResetContext();
			reset.Read(reader, fileVersion);
			return reset;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
		}
		#endregion
	}

	/// <summary>
	/// EvaluationStart serves as intermediate information for future report evaluations.
	/// </summary>
	public class EvaluationStart : CanvasItem
	{
		internal EvaluationStart() : base(CanvasType.EvaluationStart) { }

		/// <summary>
		/// Clones this item.
		/// </summary>
		/// <returns>Clone of current item.</returns>
		public override CanvasItem Clone() { return new EvaluationStart(); }

		/// <summary>
		/// Converts current EvaluationStart to  a string that represents the EvaluationStart instance.
		/// </summary>
		/// <returns>A string that represents the EvaluationStart.</returns>
		public override string ToString() => "";
		#region IO
		internal static EvaluationStart CreateRead(BinaryReader reader, short fileVersion) => new EvaluationStart();
		internal override void Write(BinaryWriter writer, short fileVersion) => base.Write(writer, fileVersion);
		#endregion
	}

	/// <summary>
	/// EvaluationEnd serves as intermediate information for future report evaluations.
	/// </summary>
	public class EvaluationEnd : CanvasItem
	{
		internal EvaluationEnd() : base(CanvasType.EvaluationEnd) { }

		/// <summary>
		/// Clones this item.
		/// </summary>
		/// <returns>Clone of current item.</returns>
		public override CanvasItem Clone() { return new EvaluationEnd(); }

		/// <summary>
		/// Converts current EvaluationEnd to  a string that represents the EvaluationEnd instance.
		/// </summary>
		/// <returns>A string that represents the EvaluationEnd.</returns>
		public override string ToString() => "";

		#region IO
		internal static EvaluationEnd CreateRead(BinaryReader reader, short fileVersion) => new EvaluationEnd();
		internal override void Write(BinaryWriter writer, short fileVersion) => base.Write(writer, fileVersion);
		#endregion
	}

	/// <summary>
	/// Defines Character spacing actions
	/// </summary>
	public class SetCharacterSpacing : CanvasItem
	{
		private float _characterSpacing;
		internal SetCharacterSpacing(float characterSpacing) : base(CanvasType.SetCharacterSpacing)
		{
			_characterSpacing = characterSpacing;
		}
		/// <summary>
		/// Clones this item.
		/// </summary>
		/// <returns>Clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new SetCharacterSpacing(_characterSpacing);
		}
		/// <summary>
		/// Converts current SetCharacterSpacing command to the string.
		/// </summary>
		/// <returns>A string that represents the SetCharacterSpacing item.</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, @"SETCHARACTERSPACING({0})", _characterSpacing);
		}
		/// <summary>
		/// Gets or sets character spacing
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float CharacterSpacing { get { return _characterSpacing; } set { _characterSpacing = value; } }

		#region IO
		/// <summary>
		/// Creates CharacterSpacing and reads its data from a file using the provided <see cref="BinaryReader"/>.
		/// </summary>
		/// <param name="reader">A BinaryReader that is used to read data from a file.</param>
		/// <param name="fileVersion">The version number that indicates the file version.</param>
		/// <returns>CharacterSpacing instance.</returns>
		public static SetCharacterSpacing CreateRead(BinaryReader reader, short fileVersion)
		{
			SetCharacterSpacing cs = new SetCharacterSpacing(0);
			cs.Read(reader, fileVersion);
			return cs;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			_characterSpacing = reader.ReadSingle();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(_characterSpacing);
		}
		#endregion
	}


	/// <summary>
	/// Defines X scale actions
	/// </summary>
	public class SetScaleX : CanvasItem
	{
		private float _scaleX = 1;
		internal SetScaleX(float scaleX) : base(CanvasType.SetScaleX)
		{
			_scaleX = scaleX;
		}
		/// <summary>
		/// Clones this item.
		/// </summary>
		/// <returns>Clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new SetScaleX(_scaleX);
		}
		/// <summary>
		/// Converts current SetScaleX command to the string.
		/// </summary>
		/// <returns>A string that represents the SetScaleX item.</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, @"SETSCALEX({0})", _scaleX);
		}
		/// <summary>
		/// Gets or sets X scale
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float ScaleX { get { return _scaleX; } set { _scaleX = value; } }

		#region IO
		/// <summary>
		/// Creates SetScaleX and reads its data from a file using the provided <see cref="BinaryReader"/>.
		/// </summary>
		/// <param name="reader">A BinaryReader that is used to read data from a file.</param>
		/// <param name="fileVersion">The version number that indicates the file version.</param>
		/// <returns>SetScaleX instance.</returns>
		public static SetScaleX CreateRead(BinaryReader reader, short fileVersion)
		{
			SetScaleX scl = new SetScaleX(1);
			scl.Read(reader, fileVersion);
			return scl;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			_scaleX = reader.ReadSingle();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(_scaleX);
		}
		#endregion
	}


	/// <summary>
	/// Defines LineSpacing actions.
	/// </summary>
	public class SetLineSpacing : CanvasItem
	{
		private float _lineSpacing;
		internal SetLineSpacing(float lineSpacing) : base(CanvasType.SetLineSpacing)
		{
			_lineSpacing = lineSpacing;
		}
		/// <summary>
		/// Clones this item.
		/// </summary>
		/// <returns>Clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new SetLineSpacing(_lineSpacing);
		}
		/// <summary>
		/// Converts current SetLineSpacing command to the string.
		/// </summary>
		/// <returns>A string that represents the SetLineSpacing item.</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, @"SETLINESPACING({0})", _lineSpacing);
		}
		/// <summary>
		/// Gets Line Spacing parameter value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float LineSpacing { get { return _lineSpacing; } set { _lineSpacing = value; } }

		#region IO

		/// <summary>
		/// Creates SetLineSpacing and reads its data from a file using the provided <see cref="BinaryReader"/>.
		/// </summary>
		/// <param name="reader">A BinaryReader that is used to read data from a file.</param>
		/// <param name="fileVersion">The version number that indicates the file version.</param>
		/// <returns>SetLineSpacing instance.</returns>
		public static SetLineSpacing CreateRead(BinaryReader reader, short fileVersion)
		{
			SetLineSpacing ls = new SetLineSpacing(0);
			ls.Read(reader, fileVersion);
			return ls;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			_lineSpacing = reader.ReadSingle();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(_lineSpacing);
		}
		#endregion
	}

	/// <summary>
	/// Defines Padding actions.
	/// </summary>
	public class SetPadding : CanvasItem
	{
		private PaddingEx _padding = PaddingEx.Empty;
		internal SetPadding(PaddingEx padding) : base(CanvasType.SetPadding)
		{
			_padding = padding;
		}
		/// <summary>
		/// Clones this item.
		/// </summary>
		/// <returns>Clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new SetPadding(_padding);
		}
		/// <summary>
		/// Converts current SetPadding object to the string.
		/// </summary>
		/// <returns>A string that represents the current SetPadding instance.</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, @"SETPADDING({0})", _padding);
		}
		/// <summary>
		/// Gets padding parameter value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PaddingEx Padding { get { return _padding; } set { _padding = value; } }
		#region IO
		/// <summary>
		/// Creates SetPadding and reads its data from a file using the provided <see cref="BinaryReader"/>.
		/// </summary>
		/// <param name="reader">A BinaryReader that is used to read data from a file.</param>
		/// <param name="fileVersion">The version number that indicates the file version.</param>
		/// <returns>SetPadding instance.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static SetPadding CreateRead(BinaryReader reader, short fileVersion)
		{
			var padding = new SetPadding(PaddingEx.Empty);
			padding.Read(reader, fileVersion);
			return padding;
		}
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			_padding = new PaddingEx
			(
				left: reader.ReadInt32(),
				top: reader.ReadInt32(),
				right: reader.ReadInt32(),
				bottom: reader.ReadInt32()
			);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(_padding.Left);
			writer.Write(_padding.Top);
			writer.Write(_padding.Right);
			writer.Write(_padding.Bottom);
		}
		#endregion
	}

	/// <summary>
	/// Defines methods for appropriate text creation on a canvas.
	/// </summary>
	public sealed class TextRenderHintItem : CanvasItem
	{
		private readonly TextRenderHint _hint;

		internal TextRenderHintItem() : this(TextRenderHint.None) { }

		/// <summary>
		/// Initializes a new instance with the specified TextRenderHint.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TextRenderHintItem(TextRenderHint hint) : base(CanvasType.TextRenderHint)
		{
			if ((int)hint > ushort.MaxValue)
				throw new ArgumentException("Hint value is too big to write.", nameof(hint));
			_hint = hint;
		}

		/// <summary>
		/// Gets <see cref="TextRenderHint" /> value of current item.
		/// </summary>
		public TextRenderHint Hint => _hint;

		/// <summary>
		/// Clones this item.
		/// </summary>
		/// <returns>Clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new TextRenderHintItem(_hint);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			WriteCanvasItemType(writer, CanvasType.TextRenderHint, sizeof(short));
			writer.Write((ushort)_hint);
		}

		/// <summary>
		/// Converts current TextRenderHintItem instance to a string that represents this item.
		/// </summary>
		/// <returns>A string that represents the TextRenderHintItem.</returns>
		public override string ToString()
		{
			return "TEXTRENDERHINT(" +
				   string.Join(" | ",
					   Enum.GetValues(typeof(TextRenderHint)).Cast<TextRenderHint>().
						   Where(x => (_hint & x) != TextRenderHint.None).
						   Select(x => x.ToString()).ToArray()) + ")";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static TextRenderHintItem ReadContents(BinaryReader reader)
		{
			return new TextRenderHintItem((TextRenderHint)reader.ReadInt16());
		}
	}


	/// <summary>
	/// Defines methods for appropriate text creation on a canvas.
	/// </summary>
	public sealed class WrapModeItem : CanvasItem
	{
		private readonly WrapMode _mode;
		private readonly bool _kinsoku;

		private const int KINSOKUMASK = 0x8000;

		/// <summary>
		/// Initializes a new instance with the specified WrapMode and kinsoku setting.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public WrapModeItem(WrapMode mode, bool enableKinsoku) : base(CanvasType.WrapMode)
		{
			if ((int)mode >= 0x8000)
				throw new ArgumentException("Hint value is too big to write.", nameof(mode));
			_mode = mode;
			_kinsoku = enableKinsoku;
		}

		/// <summary>
		/// Gets <see cref="WrapMode" /> value of current item.
		/// </summary>
		public WrapMode Mode => _mode;

		/// <summary>
		/// Gets a value indicating whether kinsoku is enabled.
		/// </summary>
		public bool Kinsoku => _kinsoku;

		/// <summary>
		/// Clones this item.
		/// </summary>
		/// <returns>Clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new WrapModeItem(_mode, _kinsoku);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			WriteCanvasItemType(writer, CanvasType.WrapMode, sizeof(short));
			var val = (int)_mode | (_kinsoku ? KINSOKUMASK : 0);
			writer.Write((ushort)val);
		}

		/// <summary>
		/// Converts current WrapModeItem instance to a string that represents this item.
		/// </summary>
		/// <returns>A string that represents the WrapModeItem.</returns>
		public override string ToString()
		{
			return $"WRAPMODE({ _mode.ToString()}, {_kinsoku})";
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static WrapModeItem ReadContents(BinaryReader reader)
		{
			var val = reader.ReadUInt16();
			var kinsoku = (val & KINSOKUMASK) != 0;
			return new WrapModeItem((WrapMode)(val & ~KINSOKUMASK), kinsoku);
		}
	}


	public sealed class TextInfoItem : CanvasItem
	{
		private readonly string _outputFormat = string.Empty;
		private readonly object _value;
		private readonly int _cultureId;
		private readonly int _currencyCultureId;
		private const string Prefix = "32:";

		internal TextInfoItem() : base(CanvasType.TextInfo) { }

		public TextInfoItem(string outputFormat, object value, CultureInfo culture, CultureInfo currencyCulture)
			: this(outputFormat, value, culture == null ? 0 : culture.LCID, currencyCulture == null ? 0 : currencyCulture.LCID)
		{
		}

		private TextInfoItem(string outputFormat, object value, int cultureId, int currencyCultureId) : base(CanvasType.TextInfo)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));
			_outputFormat = outputFormat ?? string.Empty;
			_value = value;
			_cultureId = cultureId;
			_currencyCultureId = currencyCultureId;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public string OutputFormat => _outputFormat;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Value => _value;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int CultureId => _cultureId;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int CurrencyCultureId => _currencyCultureId;

		public override CanvasItem Clone() => new TextInfoItem(_outputFormat, _value, _cultureId, _currencyCultureId);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture,
			@"TEXTINFO({0},{1},{2},{3})", _outputFormat, _value, _cultureId, _currencyCultureId);

		internal static TextInfoItem ReadSized(BinaryReader reader, short ver, int byteCount)
		{
			if (byteCount < 0)
				return ReadContents(reader, ver);

			using (var reader2 = new BinaryReader(new MemoryStream(reader.ReadBytes(byteCount)), Encoding.Unicode))
				return ReadContents(reader2, ver);
		}

		private static TextInfoItem ReadContents(BinaryReader reader, short ver)
		{
			int cultureId = reader.ReadInt16();
			int currencyCultureId = reader.ReadInt16();
			var outputFormat = reader.ReadString();
			var value = ReadValue(reader);
			return new TextInfoItem(outputFormat, value, cultureId, currencyCultureId);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			var ms = new MemoryStream();
			var writer2 = new BinaryWriter(ms, Encoding.Unicode);
			WriteContents(writer2);
			var bytes = ms.ToArray();
			WriteCanvasItemType(writer, CanvasType.TextInfo, bytes.Length);
			writer.Write(bytes);
		}

		private void WriteContents(BinaryWriter writer)
		{
			writer.Write((short)_cultureId);
			writer.Write(((short)_currencyCultureId));
			writer.Write(_outputFormat);
			WriteValue(writer, _value);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static TextInfoItem Create(string outputFormat, object value, CultureInfo culture, CultureInfo currencyCulture)
		{
			if (value == null)
				return null;
			if (string.IsNullOrEmpty(outputFormat))
				return null;
			switch (Convert.GetTypeCode(value))
			{
				case TypeCode.String:
				case TypeCode.Empty:
				case TypeCode.DBNull:
				case TypeCode.Object:
					return null;
			}

			return new TextInfoItem(outputFormat, value, culture, currencyCulture);
		}

		public static CanvasItem ReadSafe(DrawTextLink textOut, short ver)
		{
			var url = textOut.Link;
			if (!string.IsNullOrEmpty(url) && url.StartsWith(Prefix))
				return ReadContents(new BinaryReader(new MemoryStream(Convert.FromBase64String(url.Substring(Prefix.Length)))), ver);
			return null;
		}

		private static object ReadValue(BinaryReader reader)
		{
			switch ((TypeCode)reader.ReadByte())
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
					throw new Exception("unspecified type in TextTooltipItem");
			}
		}

		private static void WriteValue(BinaryWriter writer, object value)
		{
			switch (Convert.GetTypeCode(value))
			{
				case TypeCode.Boolean:
					writer.Write((byte)TypeCode.Boolean);
					writer.Write((bool)value);
					break;
				case TypeCode.Char:
					writer.Write((byte)TypeCode.Char);
					writer.Write((char)value);
					break;
				case TypeCode.SByte:
					writer.Write((byte)TypeCode.SByte);
					writer.Write((sbyte)value);
					break;
				case TypeCode.Byte:
					writer.Write((byte)TypeCode.Byte);
					writer.Write((byte)value);
					break;
				case TypeCode.Int16:
					writer.Write((byte)TypeCode.Int16);
					writer.Write((short)value);
					break;
				case TypeCode.UInt16:
					writer.Write((byte)TypeCode.UInt16);
					writer.Write((ushort)value);
					break;
				case TypeCode.Int32:
					writer.Write((byte)TypeCode.Int32);
					writer.Write((int)value);
					break;
				case TypeCode.UInt32:
					writer.Write((byte)TypeCode.UInt32);
					writer.Write((uint)value);
					break;
				case TypeCode.Int64:
					writer.Write((byte)TypeCode.Int64);
					writer.Write((long)value);
					break;
				case TypeCode.UInt64:
					writer.Write((byte)TypeCode.UInt64);
					writer.Write((ulong)value);
					break;
				case TypeCode.Single:
					writer.Write((byte)TypeCode.Single);
					writer.Write((float)value);
					break;
				case TypeCode.Double:
					writer.Write((byte)TypeCode.Double);
					writer.Write((double)value);
					break;
				case TypeCode.Decimal:
				{
					var val = decimal.GetBits((decimal)value);
					writer.Write((byte)TypeCode.Decimal);
					writer.Write(val[0]);
					writer.Write(val[1]);
					writer.Write(val[2]);
					writer.Write(val[3]);
					break;
				}
				case TypeCode.DateTime:
					writer.Write((byte)TypeCode.DateTime);
					writer.Write(((DateTime)value).Ticks);
					break;
				case TypeCode.String:
					writer.Write((byte)TypeCode.String);
					writer.Write((string)value);
					break;
				default:
					throw new ArgumentException("unspecified type in TextTooltipItem", "value");
			}
		}
	}

	public class TextBoundsRange : CanvasItem
	{
		private float _startPos;
		private float _endPos;

		internal TextBoundsRange(float startPos = 0, float endPos = 0) : base(CanvasType.TextBoundsRange)
		{
			StartPosition = startPos;
			EndPosition = endPos;
		}
		/// <summary>
		/// Clones this item.
		/// </summary>
		/// <returns>Clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new TextBoundsRange(StartPosition, EndPosition);
		}

		/// <summary>
		/// Returns a string that represents the TextBoundsRange instance.
		/// </summary>
		/// <returns>A string that represents the TextBoundsRange.</returns>
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, @"TEXTBOUNDSRANGE({0},{1})", StartPosition, EndPosition);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public float StartPosition { get { return _startPos; } set { _startPos = value; } }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public float EndPosition { get { return _endPos; } set { _endPos = value; } }

		#region IO
		/// <summary>
		/// Creates TextBoundsRange and reads its data from a file using the provided <see cref="BinaryReader"/>.
		/// </summary>
		/// <param name="reader">A BinaryReader that is used to read data from a file.</param>
		/// <param name="fileVersion">The version number that indicates the file version.</param>
		/// <returns>TextBoundsRange instance.</returns>
		public static TextBoundsRange CreateRead(BinaryReader reader, short fileVersion)
		{
			var tsr = new TextBoundsRange(0, 0);
			tsr.Read(reader, fileVersion);
			return tsr;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 12)
				return; // old version compatibility

			StartPosition = reader.ReadSingle();
			EndPosition = reader.ReadSingle();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			if (fileVersion < 12)
				return; // old version compatibility

			base.Write(writer, fileVersion);
			writer.Write(StartPosition);
			writer.Write(EndPosition);
		}
		#endregion
	}
}

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	using GrapeCity.QuaveRen.Document.Section;

	internal class ExtensionItem : CanvasItem
	{
		private ushort _extType;
		internal ExtensionItem() : base(CanvasType.Extension)
		{
		}

		public override CanvasItem Clone()
		{
			return new ExtensionItem();
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, @"No Support (Ext)");

		///<summary>
		/// Creates ExtensionItem and reads its data from a file using the provided <see cref="BinaryReader"/>.
		/// </summary>
		/// <param name="reader">A BinaryReader that is used to read data from a file.</param>
		/// <param name="fileVersion">The version number that indicates the file version.</param>
		/// <returns>ExtensionItem instance.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ExtensionItem CreateRead(BinaryReader reader, short fileVersion)
		{
			ExtensionItem bdr = new ExtensionItem();
			bdr.Read(reader, fileVersion);
			return bdr;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			_extType = reader.ReadUInt16();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(_extType);
		}
	}
}
