/*
 * Models a report text box that holds display text, an optional bound value with an output format,
 * summary settings and a CSS-like style, and lays out and draws that text. Assigning Value turns
 * it into Text through the current culture. FlexSize measures Text to grow or shrink the height,
 * CalcCut and CanCut move page breaks onto whole lines, and Render and Draw build an RText layout
 * and write it to a page or to a designer surface. The cached horizontal scale in _scaleX is
 * shared by these paths: setters that affect text reset it to zero, and FlexSize or Render
 * recompute it before Render applies it to the page. QuickSave/QuickLoad and WriteXml/ReadXml
 * store the same state in a binary and an XML form, and between BeginInit and EndInit the
 * CharacterSpacing setter is deferred.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml;
using DataDynamics.JaldaFen;
using DataDynamics.Utility;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Rendering.Tools;
using MivoVia;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Represents a section report text box.
	/// </summary>
	[
		DescriptionRes( "Desc_TextBox" ),
		Controls.Design.DefaultSize( 1.0F, 0.2F ),
		ToolboxItem( false ),
		ToolboxBitmap( typeof( Resources ), "Resources.TextBox.bmp" ),
		DefaultProperty( "Text" ),
		DisplayNameFromResource( "TextBoxDisplayName" ),
		Designer( "GrapeCity.QuaveRen.Design.ArDesigner.Designers.TextEditDesigner, " + AssemblyRef.DesignWin, typeof( IDesigner ) )
	]
	public sealed class TextBox : ARControl, IControlInternal, ISupportInitialize
	{
		#region Initializing

		/// <summary>
		/// Set by BeginInit and cleared by EndInit. While it is true, the CharacterSpacing setter
		/// parks its value in _initCharacterSpacing instead of checking it against Bounds.
		/// </summary>
		bool _initializing;

		#endregion Initializing

		#region QuickSave

		/// <summary>
		/// Header bits for QuickSave. A set bit means the matching payload follows in the stream,
		/// except COUNTNULLVALS, whose bit alone carries the value. MULTILINE is set when multiline
		/// is off, so the default state costs no payload.
		/// </summary>
		[Flags]
		private enum QuickSaveFlags : uint
		{
			/// <summary>
			/// Text
			/// </summary>
			TEXT = 0x00000001,
			/// <summary>
			/// Style
			/// </summary>
			STYLE = 0x00000002,
			/// <summary>
			/// Count Null Values
			/// </summary>
			COUNTNULLVALS = 0x00000004,
			/// <summary>
			/// class name
			/// </summary>
			CLASSNAME = 0x00000010,
			/// <summary>
			/// distinct field
			/// </summary>
			DISTINCTFIELD = 0x00000020,
			/// <summary>
			/// hyperlink
			/// </summary>
			HYPERLINK = 0x00000040,
			/// <summary>
			/// multiline
			/// </summary>
			MULTILINE = 0x00000080,
			/// <summary>
			/// output format
			/// </summary>
			OUTPUTFORMAT = 0x00000100,
			/// <summary>
			/// summary func
			/// </summary>
			SUMMARYFUNC = 0x00000200,
			/// <summary>
			/// summary group
			/// </summary>
			SUMMARYGROUP = 0x00000400,
			/// <summary>
			/// summary running
			/// </summary>
			SUMMARYRUNNING = 0x00000800,
			/// <summary>
			/// summary type
			/// </summary>
			SUMMARYTYPE = 0x00001000,
			/// <summary>
			/// value
			/// </summary>
			VALUE = 0x00002000,
			/// <summary>
			/// CharacterSpacing
			/// </summary>
			CHARACTERSPACING = 0x00004000,
			/// <summary>
			/// LineSpacing
			/// </summary>
			LINESPACING = 0x00008000,
			/// <summary>
			/// padding
			/// </summary>
			PADDING = 0x00010000,
			/// <summary>
			/// currency culture
			/// </summary>
			CURRENCYCULTURE = 0x00020000,
			/// <summary>
			/// min condense rate
			/// </summary>
			MINCONDENSERATE = 0x00040000,
			/// <summary>
			/// scale x property of TextBox
			/// </summary>
			SCALEX = 0x00080000,
			/// <summary>
			/// rtl
			/// </summary>
			RTL = 0x00100000,
		}

		#region VariantHelper
		/// <summary>
		/// Check ToTypeCode method is support.
		/// </summary>
		/// <param name="Value">Value that is checked.</param>
		/// <param name="typeCode">The TypeCode of Value.</param>
		/// <returns>Can write Value to binary.</returns>
		private static bool IsTypeCodeSupported(object Value, out TypeCode typeCode)
		{
			// An out parameter must be assigned on every path, so Empty is set before the null
			// return.
			typeCode = TypeCode.Empty;
			if (Value == null)
				return false;
			// Type.GetTypeCode maps an enum to its underlying integral code, so an enum value
			// passes as that integer type and is read back as a plain integer.
			typeCode = Type.GetTypeCode(Value.GetType());
			switch (typeCode)
			{
				// DBNull is accepted even though it has no payload; WriteVariantValue writes only
				// its tag, and ReadVariantValue returns DBNull.Value for it.
				case TypeCode.DBNull:
				case TypeCode.Boolean:
				case TypeCode.Byte:
				case TypeCode.Char:
				case TypeCode.DateTime:
				case TypeCode.Decimal:
				case TypeCode.Double:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.SByte:
				case TypeCode.Single:
				case TypeCode.String:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					return true;
				// Object, Empty and any other code return false, so QuickSave leaves the VALUE
				// flag clear and such a value is not stored.
				default:
					return false;
			}
		}

		/// <summary>
		/// Writes a 16-bit type tag and then the payload for that type. ReadVariantValue must read
		/// the same layout in the same order, and typeCode must be the code IsTypeCodeSupported
		/// returned for val, because each cast unboxes to that exact type.
		/// </summary>
		private static void WriteVariantValue(BinaryWriter writer, object val, TypeCode typeCode)
		{
			// The tag comes first so the reader can pick its branch before it reads any payload
			// bytes.
			writer.Write((Int16)typeCode);
			switch (typeCode)
			{
				case TypeCode.Boolean:
					writer.Write((bool)val);
					break;
				case TypeCode.Byte:
					writer.Write((byte)val);
					break;
				case TypeCode.Char:
					writer.Write((char)val);
					break;
				case TypeCode.DateTime:
					// A DateTime is stored as seven Int32 parts, 28 bytes in all. Ticks below a
					// millisecond and the Kind are not part of the record, so a loaded value is
					// rebuilt from these seven parts only.
					DateTime time = (DateTime)val;
					writer.Write(time.Year);
					writer.Write(time.Month);
					writer.Write(time.Day);
					writer.Write(time.Hour);
					writer.Write(time.Minute);
					writer.Write(time.Second);
					writer.Write(time.Millisecond);
					break;
				case TypeCode.Decimal:
					writer.Write((decimal)val);
					break;
				case TypeCode.Double:
					writer.Write((double)val);
					break;
				case TypeCode.Int16:
					writer.Write((Int16)val);
					break;
				case TypeCode.Int32:
					writer.Write((int)val);
					break;
				case TypeCode.Int64:
					writer.Write((Int64)val);
					break;
				case TypeCode.SByte:
					writer.Write((sbyte)val);
					break;
				case TypeCode.Single:
					writer.Write((Single)val);
					break;
				// BinaryWriter gives a string a length prefix, which BinaryReader.ReadString
				// consumes on load.
				case TypeCode.String:
					writer.Write((string)val);
					break;
				case TypeCode.UInt16:
					writer.Write((UInt16)val);
					break;
				case TypeCode.UInt32:
					writer.Write((UInt32)val);
					break;
				case TypeCode.UInt64:
					writer.Write((UInt64)val);
					break;
			}
		}

		/// <summary>
		/// Reverses WriteVariantValue: it reads the Int16 tag, then exactly the payload that branch
		/// of the writer produced.
		/// </summary>
		private static object ReadVariantValue(BinaryReader reader)
		{
			// The tag is read as Int16 to match the writer's cast and is converted back to
			// TypeCode.
			TypeCode tc = (TypeCode)reader.ReadInt16();
			switch (tc)
			{
				case TypeCode.Boolean:
					return reader.ReadBoolean();
				case TypeCode.Byte:
					return reader.ReadByte();
				case TypeCode.Char:
					return reader.ReadChar();
				// The seven parts are read in the same Year-to-Millisecond order the writer used.
				// The DateTime constructor throws if they do not form a valid date.
				case TypeCode.DateTime:
					int year = reader.ReadInt32();
					int month = reader.ReadInt32();
					int day = reader.ReadInt32();
					int hour = reader.ReadInt32();
					int minute = reader.ReadInt32();
					int second = reader.ReadInt32();
					int millisecond = reader.ReadInt32();
					return new DateTime(year, month, day, hour, minute, second, millisecond);
				// No payload bytes follow a DBNull tag.
				case TypeCode.DBNull:
					return DBNull.Value;
				case TypeCode.Decimal:
					return reader.ReadDecimal();
				case TypeCode.Double:
					return reader.ReadDouble();
				case TypeCode.Int16:
					return reader.ReadInt16();
				case TypeCode.Int32:
					return reader.ReadInt32();
				case TypeCode.Int64:
					return reader.ReadInt64();
				case TypeCode.SByte:
					return reader.ReadSByte();
				case TypeCode.Single:
					return reader.ReadSingle();
				case TypeCode.String:
					return reader.ReadString();
				case TypeCode.UInt16:
					return reader.ReadUInt16();
				case TypeCode.UInt32:
					return reader.ReadUInt32();
				case TypeCode.UInt64:
					return reader.ReadUInt64();
			}

			// An unrecognised tag yields null and reads nothing further.
			return null;
		}
		#endregion

		/// <summary>
		/// Appends this control's state after the base record: a uint flag header, then only the
		/// payloads whose flags are set, then a culture LCID. QuickLoad reads in exactly this
		/// order, so a new field has to be appended at the same position in both methods.
		/// </summary>
		protected override void QuickSave(System.IO.BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);

			// All flags are collected before anything is written, because the header has to
			// precede the payloads it describes.
			QuickSaveFlags flags = (QuickSaveFlags)0;
			if (_doCountNullValues)
				flags |= QuickSaveFlags.COUNTNULLVALS;
			if (!String.IsNullOrEmpty(_text))
				flags |= QuickSaveFlags.TEXT;
			TypeCode valueTypeCode = TypeCode.Empty;
			// The type code found here is reused further down by WriteVariantValue, so the value's
			// type is checked only once.
			if (_value != null && IsTypeCodeSupported(_value, out valueTypeCode))
				flags |= QuickSaveFlags.VALUE;
			// The CSS text is captured once, so the string that is tested for length is the same
			// one written later.
			string style = _style.CSSText;
			if (style.Length > 0)
				flags |= QuickSaveFlags.STYLE;
			// A class name is stored only when it is non-empty and differs from "Normal".
			// QuickLoad restores DefaultClassName when the flag is absent.
			string classname = ClassName;
			if ((classname != null) && (classname != DefaultClassName)
				&& (classname.Length > 0))
				flags |= QuickSaveFlags.CLASSNAME;
			if (!String.IsNullOrEmpty(_distinctFieldName))
				flags |= QuickSaveFlags.DISTINCTFIELD;
			if (!String.IsNullOrEmpty(_hyperLink))
				flags |= QuickSaveFlags.HYPERLINK;
			// The test is inverted: the flag marks the non-default false value, so the bool
			// written for it further down is always false.
			if (!_isMultiLine)
				flags |= QuickSaveFlags.MULTILINE;
			if (!String.IsNullOrEmpty(_outputFormat))
				flags |= QuickSaveFlags.OUTPUTFORMAT;
			// Sum is the default aggregate, so only other functions set a flag and cost a byte.
			if (_summaryFunc != SummaryFunc.Sum)
				flags |= QuickSaveFlags.SUMMARYFUNC;
			if (!String.IsNullOrEmpty(_summaryGroupName))
				flags |= QuickSaveFlags.SUMMARYGROUP;
			if (_summaryRunning != SummaryRunning.None)
				flags |= QuickSaveFlags.SUMMARYRUNNING;
			if (_summaryType != SummaryType.None)
				flags |= QuickSaveFlags.SUMMARYTYPE;
			// Like every numeric field below, it is flagged only when it differs from its default
			// of 0 or MinCondenseRateDefault.
			if (_characterSpacing != 0)
				flags |= QuickSaveFlags.CHARACTERSPACING;
			if (_minCondenseRate != MinCondenseRateDefault)
				flags |= QuickSaveFlags.MINCONDENSERATE;
			if (_lineSpacing != 0)
				flags |= QuickSaveFlags.LINESPACING;
			if (_padding != PaddingEx.Empty)
				flags |= QuickSaveFlags.PADDING;
			if (_isRightToLeft)
				flags |= QuickSaveFlags.RTL;
			if (_currencyCulture != null)
				flags |= QuickSaveFlags.CURRENCYCULTURE;
			// A zero scale means "not yet computed", so only a cached non-zero scale is stored,
			// and QuickLoad puts it back into _scaleX.
			if (_scaleX != 0)
				flags |= QuickSaveFlags.SCALEX;

			// The header is written as a uint, so every flag bit has to fit in 32 bits.
			binWriter.Write((uint)flags);
			if ((flags & QuickSaveFlags.TEXT) == QuickSaveFlags.TEXT)
				binWriter.Write(_text);
			if ((flags & QuickSaveFlags.STYLE) == QuickSaveFlags.STYLE)
				binWriter.Write(style);
			if ((flags & QuickSaveFlags.CLASSNAME) == QuickSaveFlags.CLASSNAME)
				binWriter.Write(classname);
			if ((flags & QuickSaveFlags.DISTINCTFIELD) == QuickSaveFlags.DISTINCTFIELD)
				binWriter.Write(_distinctFieldName);
			if ((flags & QuickSaveFlags.HYPERLINK) == QuickSaveFlags.HYPERLINK)
				binWriter.Write(_hyperLink);
			if ((flags & QuickSaveFlags.MULTILINE) == QuickSaveFlags.MULTILINE)
				binWriter.Write(_isMultiLine);
			if ((flags & QuickSaveFlags.OUTPUTFORMAT) == QuickSaveFlags.OUTPUTFORMAT)
				binWriter.Write(_outputFormat);
			if ((flags & QuickSaveFlags.RTL) == QuickSaveFlags.RTL)
				binWriter.Write(_isRightToLeft);
			// The summary block is entered when any of the four summary flags is set. Inside it
			// the order is func, type, running, group, which differs from the flag order and has
			// to match QuickLoad.
			if ((flags & (QuickSaveFlags.SUMMARYFUNC | QuickSaveFlags.SUMMARYGROUP
				| QuickSaveFlags.SUMMARYRUNNING | QuickSaveFlags.SUMMARYTYPE)) != 0)
			{
				if ((flags & QuickSaveFlags.SUMMARYFUNC) == QuickSaveFlags.SUMMARYFUNC)
					binWriter.Write((byte)_summaryFunc);
				if ((flags & QuickSaveFlags.SUMMARYTYPE) == QuickSaveFlags.SUMMARYTYPE)
					binWriter.Write((byte)_summaryType);
				if ((flags & QuickSaveFlags.SUMMARYRUNNING) == QuickSaveFlags.SUMMARYRUNNING)
					binWriter.Write((byte)_summaryRunning);
				if ((flags & QuickSaveFlags.SUMMARYGROUP) == QuickSaveFlags.SUMMARYGROUP)
					binWriter.Write(_summaryGroupName);
			}
			if ((flags & QuickSaveFlags.VALUE) == QuickSaveFlags.VALUE)
				WriteVariantValue(binWriter, _value, valueTypeCode);
			if ((flags & QuickSaveFlags.CHARACTERSPACING) == QuickSaveFlags.CHARACTERSPACING)
				binWriter.Write(_characterSpacing);
			if ((flags & QuickSaveFlags.MINCONDENSERATE) == QuickSaveFlags.MINCONDENSERATE)
				binWriter.Write(_minCondenseRate);
			if ((flags & QuickSaveFlags.LINESPACING) == QuickSaveFlags.LINESPACING)
				binWriter.Write(_lineSpacing);
			if ((flags & QuickSaveFlags.PADDING) == QuickSaveFlags.PADDING)
				TextControlHelper.WritePaddingBinary(binWriter, _padding);
			// The currency culture is stored as its LCID and rebuilt on load with
			// CultureInfo(int).
			if ((flags & QuickSaveFlags.CURRENCYCULTURE) == QuickSaveFlags.CURRENCYCULTURE)
				binWriter.Write(_currencyCulture.LCID);
			if ((flags & QuickSaveFlags.SCALEX) == QuickSaveFlags.SCALEX)
				binWriter.Write(_scaleX);
			// Always written, with -1 standing for no culture, so the record always ends with four
			// bytes whatever the flags say.
			binWriter.Write(_cultureInfo != null ? _cultureInfo.LCID : -1);
		}

		/// <summary>
		/// Reads the record written by QuickSave in the same order. Each absent flag assigns that
		/// field's default, so fields that were omitted end up as they would on a new control.
		/// </summary>
		protected override void QuickLoad(System.IO.BinaryReader binReader)
		{
			base.QuickLoad(binReader);
			QuickSaveFlags flags = (QuickSaveFlags)binReader.ReadUInt32();
			// This bit has no payload, so no bytes are consumed here.
			_doCountNullValues = (flags & QuickSaveFlags.COUNTNULLVALS) != 0;
			_text = (flags & QuickSaveFlags.TEXT) != 0 ? binReader.ReadString() : null;
			// Style is set through its property so the proxy parses the CSS; an absent flag gives
			// an empty style.
			Style = (flags & QuickSaveFlags.STYLE) != 0 ? binReader.ReadString() : "";
			// ClassName goes through its setter, which updates both _className and the style
			// proxy.
			ClassName = (flags & QuickSaveFlags.CLASSNAME) != 0 ? binReader.ReadString() : DefaultClassName;
			_distinctFieldName = (flags & QuickSaveFlags.DISTINCTFIELD) != 0 ? binReader.ReadString() : null;
			_hyperLink = (flags & QuickSaveFlags.HYPERLINK) != 0 ? binReader.ReadString() : null;
			// An absent MULTILINE flag means the default of true; when the flag is present, the
			// stored bool is read.
			_isMultiLine = ((flags & QuickSaveFlags.MULTILINE) != 0 ? binReader.ReadBoolean() : true);
			_outputFormat = (flags & QuickSaveFlags.OUTPUTFORMAT) != 0 ? binReader.ReadString() : null;
			_isRightToLeft = (flags & QuickSaveFlags.RTL) != 0 ? binReader.ReadBoolean() : false;
			if ((flags & (QuickSaveFlags.SUMMARYFUNC | QuickSaveFlags.SUMMARYGROUP
				| QuickSaveFlags.SUMMARYRUNNING | QuickSaveFlags.SUMMARYTYPE)) != 0)
			{
				// Each summary field that has no flag of its own falls back to its default within
				// the block.
				_summaryFunc = ((flags & QuickSaveFlags.SUMMARYFUNC) != 0)
					? (SummaryFunc)binReader.ReadByte() : SummaryFunc.Sum;
				_summaryType = ((flags & QuickSaveFlags.SUMMARYTYPE) != 0)
					? (SummaryType)binReader.ReadByte() : SummaryType.None;
				_summaryRunning = ((flags & QuickSaveFlags.SUMMARYRUNNING) != 0)
					? (SummaryRunning)binReader.ReadByte() : SummaryRunning.None;
				if ((flags & QuickSaveFlags.SUMMARYGROUP) != 0)
					_summaryGroupName = binReader.ReadString();
			}
			else
			{
				// No summary flag was set, so all four summary fields are reset to their defaults.
				_summaryType = SummaryType.None;
				_summaryFunc = SummaryFunc.Sum;
				_summaryRunning = SummaryRunning.None;
				_summaryGroupName = null;
			}
			// ReadVariantValue consumes the tag and its payload.
			_value = ((flags & QuickSaveFlags.VALUE) != 0) ? ReadVariantValue(binReader) : null;
			_characterSpacing = ((flags & QuickSaveFlags.CHARACTERSPACING) != 0) ? binReader.ReadSingle() : 0;
			_minCondenseRate = ((flags & QuickSaveFlags.MINCONDENSERATE) != 0) ? binReader.ReadInt32() : MinCondenseRateDefault;
			_lineSpacing = ((flags & QuickSaveFlags.LINESPACING) != 0) ? binReader.ReadSingle() : 0;
			// Padding goes through its setter, which clamps negative parts to zero.
			Padding = (flags & QuickSaveFlags.PADDING) != 0 ? TextControlHelper.ReadPadding(binReader) : PaddingEx.Empty;
			// An absent flag restores DEFAULT_CULTURE rather than null.
			CurrencyCulture = ((flags & QuickSaveFlags.CURRENCYCULTURE) != 0) ? new System.Globalization.CultureInfo(binReader.ReadInt32()) : DEFAULT_CULTURE;
			_scaleX = ((flags & QuickSaveFlags.SCALEX) != 0) ? binReader.ReadSingle() : 0;

			// The trailing LCID is always present; -1 maps back to null.
			int lcid = binReader.ReadInt32();
			_cultureInfo = (lcid == -1) ? null : new System.Globalization.CultureInfo(lcid);
		}

		#endregion

		/// <summary>
		/// Constructs a new instance of <see cref="TextBox"/>,
		/// initializing corresponding style.
		/// </summary>
		public TextBox()
		{
			// The style proxy starts out attached to the global style sheet. The ClassName getter
			// compares ParentStyleSheet with that same sheet to decide where the class name comes
			// from.
			_style = new StyleSheetRuleProxy();
			_style.SetStyleSheet(SectionReport.GlobalStyleSheet);

			// Sets the starting size of 1 by 0.2, the same as the DefaultSize attribute on the
			// class.
			m_size = new SizeF(1f, .2f);
		}

		#region Properties (behavior)

		/// <summary>
		/// Gets or sets a value that determines whether the field's size
		/// can increase or decrease to fit the field's contents.
		/// </summary>
		[
		Category("Behavior"),
		DescriptionRes("Desc_TextBox_ShrinkToFit"),
		DefaultValue(false)
		]
		public bool ShrinkToFit
		{
			get
			{
				// Stored in the style. Any style value other than True, including an inherited
				// one, reads as false.
				return _style.ShrinkToFit == ddShrinkToFitTypes.True;
			}
			set
			{
				_style.ShrinkToFit = value ?
					ddShrinkToFitTypes.True : ddShrinkToFitTypes.False;
			}
		}

		#region CharacterSpacing, MinCondenseRate, LineSpacing, Padding

		/// <summary>
		/// Gets or sets a value indicating the spacing between characters inside text. 
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_CharacterSpacing"),
		DefaultValue(0f),
		Category("Appearance")
		]
		public float CharacterSpacing
		{
			get { return _characterSpacing; }
			set
			{
				// During initialization the value is kept without checking in
				// _initCharacterSpacing; EndInit later passes it back through this setter.
				if (_initializing)
				{
					_initCharacterSpacing = value;
				}
				else
				{
					// The allowed range runs from 0 to the width in points, which is the Bounds
					// width in inches times 72. For a 1.5-inch box the limit is 108. A value of
					// 120 is ignored without error and the old spacing stays.
					SizeF size = this.Bounds.Size;
					float maxPix = size.Width * 72f;
					if (value >= 0 && (value <= maxPix))
					{
						_characterSpacing = value;
					}
				}

				// Every assignment clears the cached scale, including one that was rejected or
				// deferred, so Render measures again.
				_scaleX = 0;
			}
		}

		/// <summary>
		/// -1 means nothing is deferred. When EndInit passes -1 to the setter, the non-negative
		/// check fails and the spacing stays unchanged.
		/// </summary>
		private float _initCharacterSpacing = -1;

		/// <summary>
		/// Gets or sets a value indicating the minimum horizontal condensation rate.
		/// </summary>
		[
		DescriptionRes("Desc_MinCondenseRate"),
		DefaultValue(MinCondenseRateDefault),
		Category("Behavior")
		]
		public int MinCondenseRate
		{
			get { return _minCondenseRate; }
			set
			{
				// Accepted values run from 10 to 100 inclusive. 100, the default, means no
				// horizontal condensing, and any value outside the range throws.
				if ((value < 10) || (value > MinCondenseRateDefault))
				{
					throw new Exception(Resources.MinCondenseRate_ValidationError);
				}
				else
					_minCondenseRate = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the spacing between lines inside text. 
		/// </summary>
		[
		DescriptionRes("Desc_Label_LineSpacing"),
		DefaultValue(0f),
		Category("Appearance")
		]
		public float LineSpacing
		{
			get
			{
				return _lineSpacing;
			}
			set
			{
				// The limit comes from the height in points. A 0.2-inch box allows at most 14.4; a
				// larger value is ignored without error.
				float maxPix = Bounds.Height*72f;
				if (value >= 0 && (value <= maxPix))
				{
					_lineSpacing = value;
				}

				_scaleX = 0;
			}
		}

		private PaddingEx _padding = PaddingEx.Empty;

		/// <summary>
		/// Gets or sets a value indicating the padding for text.
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_Padding"),
		Category("Layout"),
		TypeConverter(typeof(PaddingEx.PaddingExConverter)),
		DefaultValue(typeof(PaddingEx), "0, 0, 0, 0")
		]
		public PaddingEx Padding
		{
			get
			{
				return _padding;
			}
			set
			{
				if (_padding != value)
				{
					// Negative parts are clamped to zero by LayoutUtils. The inequality check
					// skips the clamp when the same padding is assigned again.
					_padding = LayoutUtils.ClampNegativePaddingToZero(value);
				}
			}
		}

		#endregion

		#region Value, Text, OutputFormat

		/// <summary>
		/// Gets or sets the text string to display through this text box. 
		/// </summary>
		[
		Localizable(true),
		DescriptionRes("Desc_TextBox_Text"),
		DefaultValue( "" ),
		Category("Data"),
		Editor( "System.ComponentModel.Design.MultilineStringEditor, " + AssemblyRef.SystemDesign, typeof ( UITypeEditor ) ),
		]
		public String Text
		{
			get { return _text; }
			set
			{
				// Only an actual change to the text clears the cached scale.
				if (_text != value)
				{
					_scaleX = 0;
				}
				_text = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that is linked to the text box.
		/// </summary>
		[
		Localizable(true),
		DescriptionRes("Desc_TextBox_HyperLink"),
		DefaultValue( "" ),
		Category("Data"),
		]
		public String HyperLink
		{
			get { return _hyperLink; }
			set { _hyperLink = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether NULL-values should be counted in summary values.
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_CountNullValues"),
		DefaultValue(false),
		Category("Data")
		]
		public bool CountNullValues
		{
			get { return _doCountNullValues; }
			set { _doCountNullValues = value; }
		}

		[
		Localizable(true),
		Editor("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.OutputFormatTypeEditor, " + AssemblyRef.DesignWin, typeof(UITypeEditor)),
		DescriptionRes("Desc_TextBox_OutputFormat"),
		DefaultValue( null ),
		Category("Appearance")
		]
		public String OutputFormat
		{
			get { return _outputFormat; }
			set
			{
				_outputFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets the object that is displayed via this text box. 
		/// </summary>
		[
		Browsable(false),
		DescriptionRes("Desc_TextBox_Value")
		,Category("Data")
		,DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
		]
		public Object Value
		{
			get { return _value; }
			set
			{
				// Stores the raw value and derives Text from it. With no OutputFormat, Text
				// becomes ToString(), or null for a null value. With a format, strings that parse
				// as numbers are formatted as doubles, other strings are shown unchanged, and
				// DateTime and other values go to DDFormat. Text is always set through its
				// property, so a changed string resets _scaleX.
				_value = value;

				if( _value == null )
				{
					// A null value with no format leaves Text null.
					if( String.IsNullOrEmpty( _outputFormat ) )
						Text = null;
					else
					{
						// value is null here, so `as DBNull` also yields null and the formatter
						// receives null together with the format.
						_value = value as DBNull;
						Text = DDFormat.Format( _value, _outputFormat, GetCurrentCulture() );
					}
					return;
				}

				// With no format, ToString is used; for DBNull.Value that gives an empty string.
				if (String.IsNullOrEmpty(_outputFormat))
				{
					Text = value.ToString();
					return;
				}

				// if format is specified
				if (_value is string)
				{
					// best guess: check whether this string holds a number and
					// if positive, format it
					string s = _value as string;
					try
					{
						double d;
						// The string is parsed with NumberStyles.Float in the current culture.
						// With a culture that uses '.' as its decimal separator, "1.5E3" parses to
						// 1500 and is formatted as a number, while "abc" fails and is shown
						// unchanged.
						if (Double.TryParse(s, System.Globalization.NumberStyles.Float, GetCurrentCulture(), out d))
						{
							Text = DDFormat.Format(d, _outputFormat, GetCurrentCulture());
						}
						else
							Text = s;
					}
					catch (Exception)
					{
						Text = s;
					}
				}
				else if ((_value is DateTime))
				{
					Text = DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
				}
				else
				{
                    // A DBNull that arrives with a format is formatted through DDFormat like the
                    // other values.
                    if (value is DBNull)
                    {
                        if (String.IsNullOrEmpty(_outputFormat))
                            Text = null;
                        else
                        {
                            _value = value;
							Text = DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
                        }
                        return;
                    }

					Text = DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
                }
            }
        }

        #region IControlInternal.SetDefaultBoundValue
        /// <summary>
        /// This method is used in interactive reports to show something placeholder-ish (like '#name#')
        /// instead of actual value when preview is refreshed.
        /// </summary>
        /// <param name="val">What to show instead of actual value.</param>
		void IControlInternal.SetDefaultBoundValue(object val)
        {
            // Goes through the Value setter, so the placeholder is formatted exactly the way a
            // real bound value would be.
            Value = val;
        }
        #endregion

		#endregion

		#region Flex size (CanShrink, CanGrow)

		bool IControlInternal.SupportsFlexSize()
		{
			// Tells the caller that this control takes part in FlexSize height adjustment.
			return true;
		}

		/// <summary>
		/// Indicates whether CanShrink is applied.
		/// true - CanShrink is applied. false - CanShrink is not applied.
		/// </summary>
		internal bool CanShrinkApplied {
			get { return _canShrinkApplied; }
		}

		/// <summary>
		/// Measures Text at the available width in size.Width and, when CanGrow or CanShrink allows
		/// it, writes the needed height into size.Height. Returns true only when it changed size.
		/// As a side effect it refreshes _scaleX and _canShrinkApplied, which Render reads later.
		/// </summary>
		bool IControlInternal.FlexSize(GraphicsCache cache, ref SizeF size)
		{
			SizeF rectf = SizeF.Empty;

			// With ShrinkToFit and no condensing, Render makes the font smaller instead, so the
			// height is left alone.
			if (ShrinkToFit && MinCondenseRate == MinCondenseRateDefault)
				return false;

			// Neither flag is on, so the height is fixed and nothing needs to be measured.
			if (!_canGrow && !_canShrink)
				return false;

			// Empty text measures as zero, so with CanShrink the height can collapse to 0.
			if (String.IsNullOrEmpty(Text))
				rectf = new SizeF(0, 0);
			else
			{
				// The RText is cached across calls. Every property that affects text is assigned
				// again below, so no earlier layout is reused.
				if (_rText == null)
				{
					_rText = new RText(RText.NormalizeLineFeeds(Text), Font, ForeColor);
				}

				// Clearing the formatted flag forces RText to lay the paragraph out again with the
				// new settings.
				_rText.m_bFormatted = false;

				_rText.Text = RText.NormalizeLineFeeds(Text);
				_rText.Font = Font;
				_rText.TextColor = ForeColor;

				_rText.MultiLine = MultiLine;
				_rText.WrapMode = WrapMode;
				_rText.Kinsoku = this.Kinsoku;
				// Spacing is kept in points and RText takes inches, hence the division by 72.
				_rText.CharacterSpacing = CharacterSpacing / 72;
				_rText.LineSpacing = LineSpacing / 72;

				// Available width subtracts both borders and the padding, converted from points.
				// With a width of 1 inch, an xMultiplier of 1 and 4 points of horizontal padding,
				// that is 1 - 6/72 = 0.9167 inch.
				float scaleX = TextControlHelper.CalcScaleX(cache,
					_rText, size.Width - (2 * this.xMultiplier + Padding.Horizontal) / 72.0f, MinCondenseRate);

				// get real text size
				rectf = _rText.GetParagraphSize(cache,
					(size.Width - (2 * this.xMultiplier + Padding.Horizontal) / 72.0f) / scaleX);
				// Borders and padding are added back so the result is the size of the control, not
				// only of the text.
				rectf.Width += (2 * this.xMultiplier + Padding.Horizontal) / 72.0f;
				rectf.Height += (2 * this.yMultiplier + Padding.Vertical) / 72.0f;

				if (!string.IsNullOrEmpty(Text))
				{
					_scaleX = scaleX;
				}
			}

			// Shrinking applies when the content fits within the current height and CanShrink is
			// on. Render reads this flag and skips autoshrink when it is set.
			_canShrinkApplied = rectf.Height <= m_size.Height && _canShrink;
			// Example with a height of 0.2: a measured 0.35 with CanGrow sets 0.35 and returns
			// true; a measured 0.1 with CanShrink sets 0.1 and returns true; a measured 0.1
			// without CanShrink returns false.
			if (rectf.Height > m_size.Height && _canGrow || _canShrinkApplied)
			{
				size.Height = rectf.Height;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets or sets a value that specifies whether the text box can grow
		/// to accommodate its contents.
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_CanGrow"),
		DefaultValue(CanGrowDefault),
		Category("Behavior")
		]
		public bool CanGrow
		{
			get { return _canGrow; }
			set { _canGrow = value; }
		}

		/// <summary>
		/// Gets or sets a value that specifies whether the text box can shrink to
		/// accommodate its contents.
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_CanShrink"),
		DefaultValue(CanShrinkDefault),
		Category("Behavior")
		]
		public bool CanShrink
		{
			get { return _canShrink; }
			set { _canShrink = value; }
		}

		#endregion

		/// <summary>
		/// Gets or sets a value indicating whether text box's contents can span multiple lines.
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_MultiLine"),
		DefaultValue(MultiLineDefault),
		Category("Behavior")
		]
		public bool MultiLine
		{
			get { return _isMultiLine; }
			set
			{
				// Changing MultiLine changes the layout, so the cached scale is cleared.
				_isMultiLine = value;

				_scaleX = 0;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether text reading is right-to-left
		/// or left-to-right.
		/// </summary>
		[
		DescriptionRes("Desc_Label_RightToLeft"),
		Category("Behavior"),
		DefaultValue(RightToLeftDefault)
		]
		public bool RightToLeft
		{
			get { return _isRightToLeft; }
			set { _isRightToLeft = value; }
		}

		#region Property SummaryType

		/// <summary>
		/// Determines the type of summary function calculation.
		/// </summary>
		[
		LocalizedCategory("Category_Summary"),
		DescriptionRes("Desc_TextBox_SummaryType"),
		DefaultValue(SummaryType.None)
		]
		public SummaryType SummaryType
		{
			get { return _summaryType; }
			set { _summaryType = value; }
		}

		/// <summary>
		/// Determines the type of aggregate function used for summary calculation.
		/// </summary>
		[
		LocalizedCategory("Category_Summary"),
		DescriptionRes("Desc_TextBox_SummaryFunc"),
		DefaultValue(SummaryFunc.Sum)
		]
		public SummaryFunc SummaryFunc
		{
			get { return _summaryFunc; }
			set { _summaryFunc = value; }
		}

		/// <summary>
		/// Determines the run-mode for summary calculation.
		/// </summary>
		[
		LocalizedCategory("Category_Summary"),
		DescriptionRes("Desc_TextBox_SummaryRunning"),
		DefaultValue(SummaryRunning.None)
		]
		public SummaryRunning SummaryRunning
		{
			get { return _summaryRunning; }
			set { _summaryRunning = value; }
		}

		/// <summary>
		/// Determines the group used for summary calculation.
		/// </summary>
        [
		Localizable(true),
        LocalizedCategory("Category_Summary"),
        DescriptionRes("Desc_TextBox_SummaryGroup"),
        TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.SummaryGroupConverter, " + AssemblyRef.DesignWin),
		DefaultValue(null)
        ]
		public string SummaryGroup
		{
			get { return _summaryGroupName; }
			set { _summaryGroupName = value; }
		}

		/// <summary>
		/// Field name that is used in distinct summary calculation.
		/// </summary>
        [
		Localizable(true),
        LocalizedCategory("Category_Summary"),
        DescriptionRes("Desc_TextBox_DistinctField"),
        TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, " + AssemblyRef.DesignWin),
		DefaultValue(null)
        ]
		public string DistinctField
		{
			get { return _distinctFieldName; }
			set { _distinctFieldName = value; }
		}

		#endregion

		#region Properties (torriVia)

		/// <summary>
		/// Gets or sets the white-space style.
		/// </summary>
		[
		Localizable(true),
		DescriptionRes("Desc_TextBox_Style"),
		RefreshProperties(RefreshProperties.Repaint),
		DefaultValue(""),
		Category("Appearance")
		]
		public string Style
		{
			get { return _style.CSSText; }
			set
			{
				if (_style.CSSText != value)
				{
					_style.CSSText = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the text colour.
		/// </summary>
		[
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter," + AssemblyRef.DesignWin),
		DescriptionRes("Desc_TextBox_ForeColor"),
		DefaultValue(typeof(Color), "Black"),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, " + AssemblyRef.DesignWin, typeof(UITypeEditor))
		]
		public Color ForeColor
		{
			get { return _style.ForeColor; }
			set { _style.ForeColor = value; }
		}

		/// <summary>
		/// Gets or sets the background colour.
		/// </summary>
		[
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter," + AssemblyRef.DesignWin),
		Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, " + AssemblyRef.DesignWin, typeof(UITypeEditor)),
		DescriptionRes("Desc_TextBox_BackColor"),
		DefaultValue(typeof(Color), "Transparent"),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Color BackColor
		{
			get { return _style.BackColor; }
			set { _style.BackColor = value; }
		}

		/// <summary>
		/// Gets or sets the font.
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_Font"),
		Category("Appearance"),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
		]
		public Font Font
		{
			get { return _style.Font; }
			set
			{
				// A font change changes the glyph widths, so the cached scale is cleared.
				_style.Font = value;

				_scaleX = 0;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether font should be displayed vertical.
		/// </summary>
		[DescriptionRes("Desc_TextBox_VerticalText"),
		DefaultValue(false),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool VerticalText
		{
			get
			{
				// Stored in the style; only an explicit True reads as vertical text.
				return _style.DdVerticalFont == ddVerticalFontStyles.True;
			}
			set
			{
				_style.DdVerticalFont = value ? ddVerticalFontStyles.True : ddVerticalFontStyles.False;
			}
		}

		/// <summary>
		/// Indicates whether the text box should break lines to wrap its text.
		/// </summary>
		[Obsolete("Do not use this property, use WrapMode instead")]
		[Browsable(false)]
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool WordWrap
		{
			get
			{
				// Kept for compatibility and mapped onto WrapMode: true means WordWrap, false
				// means NoWrap.
				return WrapMode == WrapMode.WordWrap;
			}
			set
			{
				WrapMode = value ? WrapMode.WordWrap : WrapMode.NoWrap;
			}
		}

		/// <summary>
		/// Gets or sets the WrapMode indicating that the text box should break lines to wrap its text.
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_WrapMode"),
		 DefaultValue(WrapMode.WordWrap),
		Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public WrapMode WrapMode
		{
			get
			{
				// Without a style the getter falls back to WordWrap.
				if (_style != null)
				{
					switch (_style.WrapMode)
					{
						case ddWrapModeTypes.NoWrap:
							return WrapMode.NoWrap;
						case ddWrapModeTypes.CharWrap:
							return WrapMode.CharWrap;
						case ddWrapModeTypes.Inherit:
							// An inherited wrap mode defers to white-space: nowrap gives NoWrap,
							// and anything else gives WordWrap.
							if (_style.WhiteSpace != ddWhiteSpaceTypes.NoWrap)
								return WrapMode.WordWrap;
							else
								return WrapMode.NoWrap;
					}
				}

				return WrapMode.WordWrap;
			}
			set
			{
				if (_style != null)
				{
					// Both WhiteSpace and WrapMode are written so the getter reads the same value
					// back. WordWrap is stored as Inherit/Inherit, which the getter's Inherit
					// branch turns back into WordWrap.
					switch (value)
					{
						case WrapMode.NoWrap:
							_style.WhiteSpace = ddWhiteSpaceTypes.NoWrap;
							_style.WrapMode = ddWrapModeTypes.NoWrap;
							break;
						case WrapMode.CharWrap:
							_style.WhiteSpace = ddWhiteSpaceTypes.Inherit;
							_style.WrapMode = ddWrapModeTypes.CharWrap;
							break;
						case WrapMode.WordWrap:
							_style.WhiteSpace = ddWhiteSpaceTypes.Inherit;
							_style.WrapMode = ddWrapModeTypes.Inherit;
							break;
						// Values outside the three known ones are stored the same way as WordWrap.
						default:
							_style.WhiteSpace = ddWhiteSpaceTypes.Inherit;
							_style.WrapMode = ddWrapModeTypes.Inherit;
							break;
					}
				}
				// The wrap mode changes where lines break, so the cached scale is cleared.
				_scaleX = 0;
			}
		}

		/// <summary>
		/// Determines the vertical text alignment for individual text box content lines.
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_VerticalAlignment"),
		DefaultValue(VerticalTextAlignment.Top),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public VerticalTextAlignment VerticalAlignment
		{
			get
			{
				// The CSS vertical-align value is converted to the canvas enum by helpers of the
				// base class.
				return VAlignCSSToCanvas(_style.VerticalAlign);
			}
			set
			{
				_style.VerticalAlign = VAlignCanvasToCSS(value);
			}
		}
		/// <summary>
		/// Determines the text alignment for individual text box content lines.
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_Alignment"),
		DefaultValue(TextAlignment.Left),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public TextAlignment Alignment
		{
			get
			{
				// The text-align value is converted through base-class helpers in both directions.
				return AlignCSSToCanvas(_style.TextAlign);
			}
			set
			{
				_style.TextAlign = AlignCanvasToCSS(value);
			}
		}
		/// <summary>
		/// Gets or sets a value indicating how a text box control justifies a multi-lined text.
		/// </summary>
		[
		DescriptionRes("Desc_TextBox_Justify"),
		DefaultValue(TextJustify.Auto),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public TextJustify TextJustify
		{
			get
			{
				// The text-justify value is converted through base-class helpers in both
				// directions.
				return JustifyCSSToCanvas(_style.TextJustify);
			}
			set
			{
				_style.TextJustify = JustifyCanvasToCSS(value);
			}
		}

		[
		Category("Appearance"),
		DescriptionRes("Desc_TextBox_ClassName"),
		DefaultValue("Normal"),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportClassNameConverter, " + AssemblyRef.DesignWin),
		Localizable(true)
		]
		public string ClassName
		{
			// The class name defaults to "Normal" and is resolved against the current style sheet.
			get
			{
				// While the global sheet is attached, _className is the source of the value; with
				// any other sheet, the proxy's class name is returned.
				if (_style.ParentStyleSheet == SectionReport.GlobalStyleSheet)
					return _className;
				return _style.ClassName;
			}
			set
			{
				// An equal value returns early, which is why RefreshStyles assigns an empty name
				// first.
				if (ClassName == value)
					return;

				// A null assignment is kept as "Normal" in _className, while the proxy receives
				// the null unchanged.
				_className = value ?? DefaultClassName;
				_style.ClassName = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void RefreshStyles()
		{
			// Toggling the class name through an empty string gets past the equality shortcut in
			// the setter and makes the proxy apply the class rules again.
			string className = ClassName;
			ClassName = string.Empty;
			ClassName = className;
		}

		void IControlInternal.SetStyleSheet(MivoVia.StyleSheet sheet)
		{
			// After switching sheets, the stored class name is applied again so its rule is looked
			// up in the new sheet.
			_style.SetStyleSheet(sheet);
			_style.ClassName = _className;
		}

		#endregion

		#region Culture, CurrencyCulture & Calendar

		/// <summary>
		/// Gets or sets the culture information.
		/// </summary>
		[
		Category("Data"),
		DescriptionRes("CulturePropertyDescription"),
		DefaultValue(null),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, " + AssemblyRef.DesignWin),
		Localizable(true)
		]
		public System.Globalization.CultureInfo Culture
		{
			// A null culture makes formatting fall back through GetCurrentCulture.
			get
			{
				return _cultureInfo;
			}
			set
			{
				// This branch runs when either the current or the new culture is null. It rejects
				// neutral cultures, stores the value and assigns Value again so Text is formatted
				// anew.
				if ((_cultureInfo == null) || (value == null))
				{
					// validate culture value before setting initial culture: neutral cultures are rejected
					if ((value != null) && (value.IsNeutralCulture))
						throw new ArgumentException(Resources.ERROR_INVALID_CULTURE);

					_cultureInfo = value;
					// this is to enforce update
					Value = _value;
				}
				// Otherwise the culture is replaced only when the LCID differs. When the first
				// branch has just stored the same culture, this test is false and Text is not
				// formatted twice.
				if ((value != null) && (value.LCID != _cultureInfo.LCID))
				{
					_cultureInfo = value;
					// this is to enforce update
					Value = _value;
				}
			}

		}

		/// <summary>
		/// Gets or sets the calendar.
		/// </summary>
		[
		Category("Data"),
		DescriptionRes("CalendarPropertyDescription"),
		DefaultValue(null),
		Localizable(true),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CalendarConverter, " + AssemblyRef.DesignWin)
		]
		public string Calendar
		{
			get { return _calendar; }
			set { _calendar = value; }
		}

		/// <summary>
		/// Gets or sets the currency culture information.
		/// </summary>
		[
		Browsable(false),
		Category("Data"),
		EditorBrowsable(EditorBrowsableState.Never),
		DefaultValue(null),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, " + AssemblyRef.DesignWin),
		Localizable(true)
		]
		public System.Globalization.CultureInfo CurrencyCulture
		{
			get
			{
				return _currencyCulture;
			}
			set
			{
				// The comparison is by reference, so a distinct but equal CultureInfo is still
				// assigned.
				if (!Object.ReferenceEquals(value, _currencyCulture))
				{
					_currencyCulture = value;
				}
			}
		}

		/// <summary>
		/// Gets current culture based on report's culture, control's culture and calendar type.
		/// </summary>
		/// <returns></returns>
		private System.Globalization.CultureInfo GetCurrentCulture()
		{
			// The lookup order is the control's culture, then the report's culture when the owner
			// is a SectionReport, then the thread's current culture.
			System.Globalization.CultureInfo culture = _cultureInfo;
			if (culture == null && (m_theReport is SectionReport))
				culture = ((SectionReport)m_theReport).GetCurrentCulture();
			// Only CurrentCulture is cloned before the calendar is applied; a culture from the
			// control or the report is passed as it is.
			return ((System.Globalization.CultureInfo)(culture ?? System.Globalization.CultureInfo.CurrentCulture.Clone())).SetCalendar(_calendar);
		}

		#endregion

		#region Private MinCondenseRate, CharacterSpacing, Padding, TextBox specific property

		/// <summary>
		/// Line height in inches is the font family's line spacing divided by its em height, times
		/// the size in inches, plus the extra line spacing. Example: a line spacing of 2400 design
		/// units, an em height of 2000 and a 12-point font give 1.2 × 12/72 = 0.2 inch, and 3 extra
		/// points add 3/72 = 0.0417 inch.
		/// </summary>
		private float CalcLineHeight(Font f)
		{
			Font font = (Font)f;

			// get the FontFamily:
			FontFamily ff = font.FontFamily;

			// get the line spacing, that is the recommended baseline to 
			// baseline distance for the FontFamily in design units:
			int lsp = ff.GetLineSpacing(font.Style);

			// get the font size in points:
			float fsp = font.SizeInPoints;

			// get the line height in inches:
			return (float)lsp / (float)ff.GetEmHeight(font.Style) * (fsp / 72f) + _lineSpacing / 72f;
		}

		/// <summary>
		/// The default minimal possible horizontal condensation rate.
		/// </summary>
		private const int MinCondenseRateDefault = 100;

		/// <summary>
		/// Checked by FlexSize, Draw and Render: only at the default of 100 do ShrinkToFit
		/// autoshrink and vertical text apply.
		/// </summary>
		private int _minCondenseRate = MinCondenseRateDefault;

		private float _characterSpacing = 0;

		private float _lineSpacing = 0;

		#endregion

		#endregion

		#region Private

		/// <summary>
		/// CSS-backed style proxy through which ShrinkToFit, the colours, Font, VerticalText,
		/// WrapMode, the alignments, ClassName and Style are read and written.
		/// </summary>
		StyleSheetRuleProxy _style;

		private String _text;
		/// <summary>
		/// The hyperlink starts as an empty string, and ReadXml resets it to that same value.
		/// </summary>
		private String _hyperLink = "";
		private String _outputFormat;
		private bool _doCountNullValues;
		private SummaryType _summaryType;
		private SummaryFunc _summaryFunc;
		private SummaryRunning _summaryRunning;
		private String _summaryGroupName;
		private String _distinctFieldName;

		/// <summary>
		/// Cache used only by FlexSize; Draw and Render each create a fresh RText.
		/// </summary>
		RText _rText;  // will be assigned when necessary

		/// <summary>
		/// Raw bound value, kept apart from Text for TextInfoItem, skip-code offsets and binary
		/// saving.
		/// </summary>
		object _value;

		private bool _isMultiLine = MultiLineDefault;
		private bool _isRightToLeft = RightToLeftDefault;

		private bool _canGrow = CanGrowDefault;
		/// <summary>
		/// Defaults to false; FlexSize shrinks the height only when this is true.
		/// </summary>
		private bool _canShrink = CanShrinkDefault;

		private string _className = DefaultClassName;

		/// <summary>
		/// Determines if CanShrink is applied.
		/// True - CanShrink is applied. false - CanShrink is not applied.
		/// </summary>
		private bool _canShrinkApplied;

		/// <summary>
		/// Both culture fields start from DEFAULT_CULTURE, so a new control has a culture and a
		/// currency culture until they are set to null.
		/// </summary>
		private System.Globalization.CultureInfo _cultureInfo = DEFAULT_CULTURE;
		private System.Globalization.CultureInfo _currencyCulture = DEFAULT_CULTURE;
		/// <summary>
		/// Captured once when the type is initialised, so later changes to CurrentCulture do not
		/// change the default for new instances.
		/// </summary>
		private static readonly System.Globalization.CultureInfo DEFAULT_CULTURE = System.Globalization.CultureInfo.CurrentCulture;
		private string _calendar = null;

		/// <summary>
		/// Indicates how restrictive Kinsoku has to be applied.
		/// Kinsoku is switched on unless WrapMode is CharWrap.
		/// And the value of the Kinsoku style overrides this setting.
		/// </summary>
		private bool Kinsoku
		{
			// Read by FlexSize, Draw and Render.
			get
			{
				// An explicit Kinsoku style wins. With Auto, Kinsoku is on unless the wrap mode is
				// CharWrap.
				if (_style.Kinsoku != ddKinsokuTypes.Auto)
					return _style.Kinsoku == ddKinsokuTypes.True;

				// There is semantic difference between NoWrap and CharWrap, assuming
				// that Kinsoku is Off for Chinese by default.
				return WrapMode != WrapMode.CharWrap;
			}
		}

		/// <summary>
		/// Font scale factor along X axis.
		/// </summary>
		float _scaleX;


		/// <summary>
		/// Gets text layout rectangle.
		/// </summary>
		/// <param name="outRect">Text bounds rectangle.</param>
		/// <returns>Text layout rectangle.</returns>
		private RectangleF GetTextRect(RectangleF outRect)
		{
			// Negative inflation shrinks each side by the border amount in inches. An xMultiplier
			// of 2 takes 2/72 inch from each side, so a 1-inch width becomes 0.944 inch.
			outRect.Inflate(-xMultiplier / 72f, -yMultiplier / 72f);
			return outRect;
		}

		#endregion

		#region Implementation of IControlInternal

		/// <summary>
		/// Paints the control on a designer surface. It converts the control's rectangle to device
		/// units, fills the background, lays the text out in a fresh RText inside the border-inset
		/// rectangle, and renders it without scaling or autoshrink.
		/// </summary>
		void IControlInternal.Draw(Controls.Design.IARControlSite controlSite,
			GraphicsCache cache, PointF offsetP)
		{
			var g = cache.Graphics;

			// get screen coordinates
			RectangleF rect = new RectangleF(m_location, m_size);
			// The offset is applied in report units, before the conversion to device coordinates.
			rect.Offset(offsetP);
			controlSite.ToDeviceF(rect);
			Rectangle r = controlSite.ToDevice(rect);

			// set the color
			if (BackColor != Color.Transparent &&
				BackColor != Color.Empty)
				g.FillRectangle(new SolidBrush(BackColor), r);

			// With no text, only the background is drawn.
			if (_text == null)
				return;

			// set paramneters for drawing
			RText rt = new RText(RText.NormalizeLineFeeds(_text), Font, ForeColor);
			rt.Padding = Padding.ToGdiPadding();
			rt.Alignment = Alignment;
			rt.VertAlignment = VerticalAlignment;
			rt.TextJustify = TextJustify;
			rt.MultiLine = MultiLine;
			rt.WrapMode = WrapMode;
			rt.Kinsoku = Kinsoku;
			rt.RightToLeft = this._isRightToLeft;
			rt.CharacterSpacing = CharacterSpacing / 72;
			// Vertical text is applied only when no condensing is set, the same rule Render uses.
			if (MinCondenseRate == MinCondenseRateDefault)
				rt.VerticalText = VerticalText;
			rt.LineSpacing = _lineSpacing / 72;

			rect = GetTextRect(rect);

			// format paragraph
			rt.FormatText(cache, rect.Width);
			string[] lines = rt.GetLines();
			if (lines == null)
				lines = new string[] { };

			// A justified paragraph with a single line is drawn left-aligned, unless
			// DistributeAllLines asks for that line to be spread out.
			if (lines.Length == 1 && rt.Alignment == GrapeCity.QuaveRen.Drawing.TextAlignment.Justify
				&& this.TextJustify != TextJustify.DistributeAllLines)
				rt.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Left;

			// String.Format for Value property should be recaculated at next Render.
			rt.m_bFormatted = false;
			// When a single formatted line is shorter than the box, the rectangle is shifted by
			// the skip-code offset before rendering.
			rect = GetTextRectWithSkipCode(lines, rect, cache);
			rt.Render(cache, rect);
		}

		/// <summary>
		/// Moves the proposed cut position pos so it falls on a line boundary inside the control.
		/// Returns false when no whole line fits above pos; in the line-height branch pos is then
		/// also set to 0.
		/// </summary>
		bool IControlInternal.CalcCut(ref float pos)
		{
			float y = yMultiplier;
			// Text starts below the top border and the top padding, converted from points to
			// inches.
			float startPos = (y + Padding.Top) / 72;
			// With middle vertical alignment, line positions depend on centering, so the lines are
			// measured with GDI+ on a reference graphics instead of by fixed line height.
			if (VerticalAlignment == VerticalTextAlignment.Middle)
			{
				using (var safeGraphics = SafeGraphics.CreateReferenceGraphics())
				{
					var g = safeGraphics;
					var dpiX = g.DpiX;
					var dpiY = g.DpiY;
					// A cloned format is used, so changing its line alignment leaves the shared
					// GenericDefault format untouched.
					var format = System.Drawing.StringFormat.GenericDefault.Clone() as System.Drawing.StringFormat;
					format.LineAlignment = System.Drawing.StringAlignment.Center;
					System.Drawing.Region[] regioins = new System.Drawing.Region[] { };

					if (!String.IsNullOrEmpty(Text))
					{
						format.SetMeasurableCharacterRanges(
							new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, Text.Length - 1) });

						// The layout box is the control size converted to pixels, inches times
						// DPI, so the region bounds come back in pixels.
						regioins = g.MeasureCharacterRanges(Text,
							Font,
							RectangleF.FromLTRB(0, 0, Width * dpiX, Height * dpiY),
							format);
					}

					System.Drawing.Region prev = null;
					if (regioins.Length > 0)
					{
						var rect = regioins[0].GetBounds(g);
						// When even the first measured region ends below pos, nothing fits above
						// the cut.
						if (rect.Bottom / dpiY + startPos > pos)
							return false;

						// Walks the regions until one ends below pos, then returns the bottom of
						// the region before it.
						foreach (System.Drawing.Region reg in regioins)
						{
							rect = reg.GetBounds(g);
							if (rect.Bottom / dpiY + startPos > pos)
							{
								// prev is set on the first pass, because the first region was
								// already found to end above pos.
								pos = prev.GetBounds(g).Bottom;
								return true;
							}
							else
								prev = reg;
						}
					}
					// When every region ends above pos, pos is left unchanged and the cut is
					// allowed.
					return true;
				}
			}
			else
			{
				// Get the line spacing
				var lh = CalcLineHeight(Font);

				// recalc 'pos' to cut it after a whole line
				int vrel = (int)((pos - startPos) / lh);
				// If start position overlaps start of this textBox
				if (vrel == 0)
				{
					// When pos does not reach the end of the first line, the control cannot be
					// split there.
					pos = 0;
					return false;
				}
				else
				{
					// Example: a start of 0.05, a line height of 0.2 and a pos of 0.5 give vrel =
					// (int)(0.45 / 0.2) = 2, so pos moves up to 0.45.
					pos = vrel * lh + startPos;
				}
				return true;
			}
		}

		/// <summary>
		/// Tells whether pos already lies on a line boundary, using the same arithmetic as the
		/// line-height branch of CalcCut.
		/// </summary>
		bool IControlInternal.CanCut(float pos)
		{
			// A position past the control's height is below all of its text, so cutting there is
			// allowed.
			if (pos > this.Height)
				return true;

			// Get the line spacing
			var lh = CalcLineHeight(Font);
			var start = (yMultiplier + Padding.Top) / 72f;

			int vrel = (int)((pos - start) / lh);
			float r;
			// Example: a start of 0.05, a line height of 0.2 and a pos of 0.45 give vrel 2 and r
			// 0.45, a match. A pos of 0.5 gives r 0.45 too, so the answer is false.
			if (vrel == 0)
				r = 0;
			else
				r = vrel * lh + start;

			// if the bottom position is equal to the line-break we can cut the control
			if (Math.Abs(r - pos) < 0.00001)
				return true;

			// Floating-point results are compared with a tolerance of 1e-5 inch rather than tested
			// for equality.
			return false;
		}

		/// <summary>
		/// Writes the slice of the control between startPos and endPos onto the page. It fills the
		/// background, emits text info, lays out the text with autoshrink or horizontal scaling,
		/// sets spacing, scale and padding on the page, draws, and then restores the page settings
		/// it changed.
		/// </summary>
		void IControlInternal.Render(GraphicsCache cache,
			Page page, PointF pageOffset, float startPos, float endPos)
		{
			RectangleF rectCtrl = RectangleF.Empty;
			// rectCtrl covers only the slice being rendered, starting startPos below the control's
			// top.
			rectCtrl.X = m_location.X + pageOffset.X;
			rectCtrl.Y = m_location.Y + pageOffset.Y + startPos;
			rectCtrl.Width = m_size.Width;
			rectCtrl.Height = endPos - startPos;

			page.ControlInfoBegin(ControlType.Textbox, this.Name, rectCtrl);

			page.BackColor = BackColor;
			if (BackColor != Color.Transparent
				&& BackColor != Color.Empty && m_size.Height != 0)
				page.FillRect(rectCtrl);

			// A null text is replaced by an empty string in the field itself, so RText always
			// receives a string.
			_text = _text ?? string.Empty;

			page.TextAngle = 0; // normal horizontal text
			page.ForeColor = this.ForeColor;

			// Text info is built from the raw value, the format and both cultures, and written
			// only when Create returns one.
			TextInfoItem info = TextInfoItem.Create(_outputFormat, _value, GetCurrentCulture(), _currencyCulture);
			if (info != null)
			{
				page.WriteTextInfo(info);
			}

			RText rt = new RText(RText.NormalizeLineFeeds(_text), Font, ForeColor);

			rt.Padding = Padding.ToGdiPadding();
			rt.Alignment = Alignment;
			rt.VertAlignment = VerticalAlignment;
			rt.TextJustify = TextJustify;
			rt.MultiLine = MultiLine;
			rt.TextAngle = 0;
			rt.WrapMode = WrapMode;
			rt.Kinsoku = Kinsoku;
			rt.CharacterSpacing = CharacterSpacing / 72;
			rt.LineSpacing = LineSpacing / 72;

			RectangleF rect = new RectangleF(pageOffset.X + m_location.X,
				pageOffset.Y + m_location.Y,
				m_size.Width,
				m_size.Height);
			rect = GetTextRect(rect);
			// Zero means no cached scale, so it is computed here from the inner width less the
			// horizontal padding, limited by MinCondenseRate.
			if (_scaleX == 0)
				_scaleX = TextControlHelper.CalcScaleX(cache, rt, rect.Width - Padding.Horizontal / 72f, MinCondenseRate);
			Font font = Font;

			TextRenderHint oldTextRenderHint = page.TextRenderHint;

			#region Calculate lines, apply text rendering attributes

			string[] lines, realLines;
			// Autoshrink runs only with ShrinkToFit, horizontal text, no shrink applied by
			// FlexSize and no condensing. ResetTextRenderHint tests the same condition to undo the
			// hint.
			if (ShrinkToFit && !VerticalText && !_canShrinkApplied && MinCondenseRate == MinCondenseRateDefault)
			{
				page.TextRenderHint |= TextRenderHint.Autoshrink;

				// settings for text autoshrink
				font = rt.FormatTextShrinkToFit(cache, rt.Font, rect.Width, rect.Height);
				// The shrunken font is kept in font as well, so the page receives it further down.
				rt.Font = font;
			}
			else
			{
				// scale text
				RText.PaddingEx textPadding = rt.Padding;
				// The text is laid out at the width divided by the scale and later compressed by
				// page.ScaleX. With a width of 2 inches and a scale of 0.5, the layout width is 4
				// inches, and 10 points of left padding becomes 20 so it is 10 again after
				// compression.
				rt.Padding =
					new PaddingEx(
						(int)(textPadding.Left / _scaleX),
						textPadding.Top,
						(int)(textPadding.Right / _scaleX),
						textPadding.Bottom).ToGdiPadding();

				rt.FormatText(cache, rect.Width / _scaleX);

				// restore padding
				rt.Padding = textPadding;
			}

			// Lines come from whichever of the two layout paths ran above.
			lines = rt.GetLines();

			// set text attributes
			page.Font = font;
			if (lines == null)
				lines = new string[] { };

			// A single justified line is drawn left-aligned unless DistributeAllLines is set; the
			// page's TextJustify is set only when justification stays on.
			if (lines.Length == 1 && Alignment == GrapeCity.QuaveRen.Drawing.TextAlignment.Justify
				&& this.TextJustify != TextJustify.DistributeAllLines)
				page.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
			else
			{
				page.TextAlignment = this.Alignment;
				if (this.Alignment == GrapeCity.QuaveRen.Drawing.TextAlignment.Justify)
					page.TextJustify = TextJustify;
			}
			// Bounds range is set for more than one line, so text split across pages renders the
			// part from startPos to endPos.
			if (lines.Length > 1)
				page.SetTextBoundsRange(startPos, endPos);

			realLines = null;
			// For justified text, realLines keeps the wrapped lines, while the logical lines are
			// passed to DrawTextFallback so it can justify them.
			if (page.TextAlignment == GrapeCity.QuaveRen.Drawing.TextAlignment.Justify)
			{
				// realLines hold the lines that should be drawn but not justified
				realLines = lines;

				// we pass logical lines into DrawText to have proper justification
				lines = rt.GetLogicalLines(0);
			}

			page.VerticalTextAlignment = VerticalAlignment;
			page.RightToLeft = _isRightToLeft;
			page.WrapMode = WrapMode;
			// Vertical text is applied only without condensing; the flag is cleared again after
			// drawing.
			if (MinCondenseRate == MinCondenseRateDefault)
				page.VerticalText = VerticalText;

			// save and set new parameters
			float savedCharacterSpacing = page.CharacterSpacing;
			// Page settings are saved so they can be restored after drawing and the next control
			// starts from the same state.
			float savedLineSpacing = page.LineSpacing;
			float savedScaleX = page.ScaleX;

			float newCharacterSpacingInch = CharacterSpacing/72;
			float newLineSpacingInch = LineSpacing/72;

			PaddingEx savedPadding = page.Padding;

			float newScaleX = _scaleX;

			// Each page setting is assigned only when it differs from the saved value.
			if (savedCharacterSpacing != newCharacterSpacingInch)
			{
				page.CharacterSpacing = newCharacterSpacingInch;
			}

			if (savedLineSpacing != newLineSpacingInch)
			{
				page.LineSpacing = newLineSpacingInch;
			}

			if (savedScaleX != _scaleX)
			{
				page.ScaleX = _scaleX;
			}

			// padding in points
			if (savedPadding != Padding)
			{
				page.Padding = Padding;
			}

			// The rectangle is shifted for skip codes only after all layout values are known.
			rect = GetTextRectWithSkipCode(lines, rect, cache);

			#endregion

			#region renders

			// The hyperlink overload is used only when a link is set; both calls receive the same
			// lines and rectangle.
			if( !string.IsNullOrEmpty( _hyperLink ) )
				page.DrawTextFallback( lines, rect.Left, rect.Top, rect.Width, rect.Height, _hyperLink, realLines );
			else
				page.DrawTextFallback( lines, rect.Left, rect.Top, rect.Width, rect.Height, realLines );

			#region restore parameters

			// Each setting is restored only when it was changed; the scale is compared with the
			// value that was applied.
			if (savedCharacterSpacing != page.CharacterSpacing)
			{
				page.CharacterSpacing = savedCharacterSpacing;
			}
			if (savedLineSpacing != page.LineSpacing)
			{
				page.LineSpacing = savedLineSpacing;
			}
			if (savedScaleX != newScaleX)
			{
				page.ScaleX = savedScaleX;
			}
			if (savedPadding != Padding)
			{
				page.Padding = savedPadding;
			}

			#region WORKAROUND end: Autoshrink can be set just for specific control, but not for whole page
			// WORKAROUND end: Autoshrink can be set just for specific control, but not for whole page

			page.VerticalText = false;

			// Puts back the render hint that the autoshrink branch added.
			this.ResetTextRenderHint(page, oldTextRenderHint);

			#endregion

			#endregion

			#endregion
		}

		/// <summary>
		/// Reset text render hint according to conditions.
		/// </summary>
		/// <param name="page">Output <see cref="Page"/> object.</param>
		/// <param name="oldTextRenderHint">Text render hint which will be set.</param>
		private void ResetTextRenderHint(Page page, TextRenderHint oldTextRenderHint)
		{
			// Same test as the autoshrink branch in Render, so the hint is restored only when that
			// branch changed it.
			if (ShrinkToFit && !VerticalText && !_canShrinkApplied && MinCondenseRate == MinCondenseRateDefault)
				page.TextRenderHint = oldTextRenderHint;
		}

		/// <summary>
		/// Returns rectF with X moved by an offset computed from the skip codes DDFormat reports
		/// for the value. This is done only for one non-empty, formatted, horizontal, left-to-right
		/// line that is narrower than the box and not distributed; in every other case the
		/// rectangle comes back unchanged.
		/// </summary>
		private RectangleF GetTextRectWithSkipCode(string[] lines, RectangleF rectF, GraphicsCache cache)
		{
			if (this._value == null ||
				lines == null || lines.Length != 1 ||
				VerticalText ||
				this._isRightToLeft ||
				(this.Alignment == TextAlignment.Justify && this.TextJustify == TextJustify.DistributeAllLines))
				return rectF;

			string strOutputFormat = this.OutputFormat;
			if (String.IsNullOrEmpty(strOutputFormat))
				return rectF;

			string line = lines[0];
			if (string.IsNullOrEmpty(line))
				return rectF;

			Graphics dpiGraphics = cache.Graphics;

			// Spacing is rounded down to whole device pixels, so the measurement matches what the
			// device draws.
			float charSpacingInch = GetLogicalCharSpacingInch(cache.DpiX, this._characterSpacing / 72);
			float controlPixWidth = rectF.Width;
			SizeF layoutArea = new SizeF(rectF.Width, rectF.Height);
			float linePixWidth = MeasureSingleLineString(cache, line, this.Font, layoutArea, charSpacingInch).Width;
			// A line that fills or overflows the box has no room to shift into.
			if (linePixWidth >= controlPixWidth)
				return rectF;

			System.Collections.Generic.IDictionary<int, string> skipCodes;
			// The value is formatted again only to get the skip codes; the formatted string is
			// discarded.
			DDFormat.Format(this._value, strOutputFormat, this.GetCurrentCulture(), out skipCodes);
			if (skipCodes == null || skipCodes.Count == 0)
				return rectF;

			// The cache's format is cloned, so setting far alignment and FitBlackBox leaves the
			// shared instance untouched.
			using (StringFormat stringFormat = (StringFormat)cache.StringFormat.Clone())
			{
				stringFormat.Alignment = StringAlignment.Far;
				stringFormat.FormatFlags |= StringFormatFlags.FitBlackBox;

				rectF.X += GraphicsUtility.GetXOffsetForSkipCode(
					skipCodes,
					line,
					dpiGraphics,
					stringFormat,
					Alignment,
					Font,
					charSpacingInch,
					linePixWidth,
					controlPixWidth);
			}

			return rectF;
		}

		private static float GetLogicalCharSpacingPixel(float characterSpacing, float dpiX)
		{
			// Floors the product of spacing and DPI to whole pixels.
			return (float)System.Math.Floor(characterSpacing * dpiX);
		}

		private static float GetLogicalCharSpacingInch(float dpiX, float characterSpacing)
		{
			// Example: 0.05 inch at 96 DPI is 4.8 pixels, which floors to 4, and 4 / 96 = 0.0417
			// inch.
			var pixel = GetLogicalCharSpacingPixel(dpiX, characterSpacing);
			return pixel / dpiX;
		}

		/// <summary>
		/// Returns the size in inches of text measured on one line. Character spacing is added once
		/// per gap between characters. Example: "abc" at 96 DPI measuring 30 pixels with a spacing
		/// of 0.02 inch gives 2 × 0.02 + 30/96 = 0.3525 inch.
		/// </summary>
		private static SizeF MeasureSingleLineString(GraphicsCache cache, string text, System.Drawing.Font font, SizeF layoutArea, float characterSpacing)
		{
			using (StringFormat stringFormat = (StringFormat)cache.StringFormat.Clone())
			{
				// NoWrap keeps the text on one line, and MeasureTrailingSpaces counts trailing
				// blanks in the width.
				stringFormat.FormatFlags |= StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

				var dpiX = cache.DpiX;
				var dpiY = cache.DpiY;
				// The layout area is converted from inches to pixels for MeasureString, and the
				// result is converted back by DPI.
				layoutArea = new SizeF(layoutArea.Width * dpiX, layoutArea.Height * dpiY);

				var pixSize = cache.Graphics.MeasureString(text, font, layoutArea, stringFormat);

				return new SizeF(
					GetCharSpaceCount(text) * characterSpacing + (pixSize.Width / dpiX),
					pixSize.Height / dpiY);
			}
		}

		/// <summary>
		/// Counts text elements after removing "\n", so a base letter with a combining mark counts
		/// as one place. Null or empty text gives 0.
		/// </summary>
		internal static int GetCharPlaces(string text)
		{
			if( string.IsNullOrEmpty( text ) ) return 0;
			text = text.Replace( "\n", "" );
			return System.Globalization.StringInfo.ParseCombiningCharacters( text ).Length;
		}

		/// <summary>
		/// Gaps between characters are the places minus one: "abc" has 3 places and 2 gaps. Empty
		/// text stays at 0 instead of -1.
		/// </summary>
		internal static int GetCharSpaceCount( string text )
		{
			int count = GetCharPlaces( text );
			if( count > 0 ) count--;
			return count; // returns count of spaces in the string
		}

		#endregion

		#region ARUtils io

		/// <summary>
		/// Writes the type attribute before the base attributes, then writes this control's
		/// attributes. Most of them are written only when they differ from the defaults that
		/// ReadXml assigns.
		/// </summary>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Field");
			// When the base writer fails, this method stops and returns false without writing its
			// own attributes.
			if (!base.WriteXml(controlNode))
				return false;

			if (_text != null)
				ARUtils.WriteStringAttr(controlNode, "Text", _text);
			if (!string.IsNullOrEmpty(_hyperLink))
				ARUtils.WriteStringAttr(controlNode, "HyperLink", _hyperLink);
			if (_outputFormat != null)
				ARUtils.WriteStringAttr(controlNode, "OutputFormat", _outputFormat);
			if (_currencyCulture != null)
				ARUtils.WriteStringAttr(controlNode, "CurrencyCulture", _currencyCulture.Name);
			if (_calendar != null)
				ARUtils.WriteStringAttr(controlNode, "calendar", _calendar);
			// Each of these flags is written only in its non-default state: Multiline and CanGrow
			// when false, CanShrink and RightToLeft when true.
			if (!this._isMultiLine)
				ARUtils.WriteBoolAttr(controlNode, "Multiline", this._isMultiLine);
			if (!_canGrow)
				ARUtils.WriteBoolAttr(controlNode, "CanGrow", _canGrow);
			if (_canShrink)
				ARUtils.WriteBoolAttr(controlNode, "CanShrink", _canShrink);

			if (this._isRightToLeft)
				ARUtils.WriteBoolAttr(controlNode, "RightToLeft", this._isRightToLeft);

			// The class name is compared through the getter, so the value for the attached sheet
			// is the one tested.
			if (ClassName != DefaultClassName)
				ARUtils.WriteStringAttr(controlNode, "ClassName", ClassName);

			string style = _style.CSSText;
			if (!string.IsNullOrEmpty(style))
				ARUtils.WriteStringAttr(controlNode, "Style", style);

			if (_summaryType != SummaryType.None)
				ARUtils.WriteI4Attr(controlNode, "SummaryType", (int)_summaryType);
			if (_summaryFunc != SummaryFunc.Sum)
				ARUtils.WriteI4Attr(controlNode, "SummaryFunc", (int)_summaryFunc);
			if (_summaryRunning != SummaryRunning.None)
				ARUtils.WriteI4Attr(controlNode, "SummaryRunning", (int)_summaryRunning);
			if (_summaryGroupName != null)
				ARUtils.WriteStringAttr(controlNode, "SummaryGroup", _summaryGroupName);
			if (_distinctFieldName != null)
				ARUtils.WriteStringAttr(controlNode, "SummaryDistinct", _distinctFieldName);
			if (_doCountNullValues)
				ARUtils.WriteBoolAttr(controlNode, "CountNullValues", _doCountNullValues);
			if (_characterSpacing != 0)
				ARUtils.WriteSingleAttr(controlNode, "CharacterSpacing", _characterSpacing);
			if (_minCondenseRate != MinCondenseRateDefault)
				ARUtils.WriteSingleAttr(controlNode, "MinCondenseRate", _minCondenseRate);
			if (_lineSpacing != 0)
				ARUtils.WriteSingleAttr(controlNode, "LineSpacing", _lineSpacing);
			// The padding helper is always called; it decides itself what to write.
			TextControlHelper.WritePaddingXml(controlNode, Padding);

			// The culture is stored by name and ReadXml rebuilds it from that name.
			if (this._cultureInfo != null)
				ARUtils.WriteStringAttr(controlNode, "culture", this._cultureInfo.Name);

			return true;
		}

		private const string DefaultClassName = "Normal";

		private const bool MultiLineDefault = true;
		private const bool RightToLeftDefault = false;
		private const bool CanGrowDefault = true;
		private const bool CanShrinkDefault = false;
		private const bool ShrinkToFitDefault = false;

		/// <summary>
		/// Reads the attributes written by WriteXml. Most fields are reset to their default before
		/// each read, so a value from an earlier load does not carry over when the attribute is
		/// missing. RaiseOnComponentChanged is called on both the failure and the success path.
		/// </summary>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				// A failed base read still raises the change notification before returning false.
				RaiseOnComponentChanged();
			    return false;
			}

			this._text = null;
			XmlNames.ReadString(controlNode, "Text", ref this._text);

			this._hyperLink = "";
			XmlNames.ReadString(controlNode, "HyperLink", ref this._hyperLink);

			this._outputFormat = null;
			XmlNames.ReadString(controlNode, "OutputFormat", ref this._outputFormat);

			string sCurrCulture = "";
			// The currency culture becomes null when the attribute is missing or empty, otherwise
			// a CultureInfo built from the stored name.
			_currencyCulture = XmlNames.ReadString(controlNode, "CurrencyCulture", ref sCurrCulture) && !string.IsNullOrEmpty(sCurrCulture) ? new System.Globalization.CultureInfo(sCurrCulture) : null;

			XmlNames.ReadString(controlNode, "calendar", ref _calendar);

			this._isMultiLine = MultiLineDefault;
			XmlNames.ReadBool(controlNode, "Multiline", ref this._isMultiLine);

			_canGrow = CanGrowDefault;
			XmlNames.ReadBool(controlNode, "CanGrow", ref _canGrow);

		_canShrink = CanShrinkDefault;
			XmlNames.ReadBool(controlNode, "CanShrink", ref _canShrink);

			this._isRightToLeft = RightToLeftDefault;
			XmlNames.ReadBool(controlNode, "RightToLeft", ref this._isRightToLeft);

			// read summary data
			int tmp = 0;
			// Each summary enum is reset first and overwritten only when its attribute is read.
			this._summaryType = SummaryType.None;
			if (XmlNames.ReadInt32(controlNode, "SummaryType", ref tmp))
				_summaryType = (SummaryType)tmp;
			this._summaryFunc = SummaryFunc.Sum;
			if (XmlNames.ReadInt32(controlNode, "SummaryFunc", ref tmp))
				_summaryFunc = (SummaryFunc)tmp;
			this._summaryRunning = SummaryRunning.None;
			if (XmlNames.ReadInt32(controlNode, "SummaryRunning", ref tmp))
				_summaryRunning = (SummaryRunning)tmp;
			this._summaryGroupName = null;
			XmlNames.ReadString(controlNode, "SummaryGroup", ref this._summaryGroupName);
			this._distinctFieldName = null;
			XmlNames.ReadString(controlNode, "SummaryDistinct", ref this._distinctFieldName);

			// read text format info
			string className = null;
			// Class name and style are only read here; they are applied after the background
			// handling below.
			XmlNames.ReadString(controlNode, "ClassName", ref className); // read class name
			string style = null;
			XmlNames.ReadString(controlNode, "Style", ref style);

			// read back style
			bool setTransparent = false;
			// A BackStyle attribute, when present, decides the background: opaque means white, or
			// the stored RGB if a BackColor attribute exists, and otherwise transparent. With no
			// BackStyle the background is transparent.
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref tmp))
			{
				if (tmp == (int)ddBackStyles.Opaque) // opaque
				{
					BackColor = Color.White;
					if (XmlNames.ReadInt32(controlNode, "BackColor", ref tmp))
						BackColor = ARUtils.RGBIntToColor(tmp);
				}
				else
				{
					// transparent
					BackColor = Color.Transparent;
					// Transparency is remembered here because assigning the CSS text below
					// replaces the style.
					setTransparent = true;
				}
			}
			else
				BackColor = Color.Transparent;

			// NB: Style property contains srictly resulting css, including those from class
			//   since ClassName is resolved when reading _style, we need to set styleClassName first
			ClassName = className;
			// set base style
			if (style != null)
				_style.CSSText = style;
			// Restore BackStyle that was reset when CSSText was resetted
			if (setTransparent)
				BackColor = Color.Transparent;

			// Count-null is reset before its read, like the other flags.
			this._doCountNullValues = false;
			XmlNames.ReadBool(controlNode, "CountNullValues", ref this._doCountNullValues);
			XmlNames.ReadSingle(controlNode, "CharacterSpacing", ref _characterSpacing);
			XmlNames.ReadInt32(controlNode, "MinCondenseRate", ref _minCondenseRate);
			XmlNames.ReadSingle(controlNode, "LineSpacing", ref _lineSpacing);
			// Padding goes through its setter, so negative stored parts are clamped to zero.
			Padding = TextControlHelper.ReadPadding(controlNode);

			string culture = null;
			this._cultureInfo = null;
			// The culture stays null unless a culture attribute is present.
			if (XmlNames.ReadString(controlNode, "culture", ref culture))
				this._cultureInfo = new System.Globalization.CultureInfo(culture);

			// Raised once after every field has been assigned.
			RaiseOnComponentChanged();
			return true;
		}

		#endregion

		#region ISupportInitialize

		void ISupportInitialize.BeginInit()
		{
			// Puts CharacterSpacing into deferred mode until EndInit.
			_initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			// The guard makes a second EndInit call a no-op.
			if (_initializing)
			{
				// Cleared first so the CharacterSpacing assignment below takes the checking path.
				_initializing = false;

				// synchronize CSS local rule with stylesheet rule after binary load
				_style.ClassName = _className;
				// The deferred spacing is validated against Bounds now; the default of -1 leaves
				// the spacing unchanged.
				this.CharacterSpacing = _initCharacterSpacing;

				// System.Drawing colour equality also compares known-colour identity, so this
				// matches an opaque black built from ARGB values rather than Color.Black, and such
				// a colour is replaced by Color.Empty.
				if (ForeColor == System.Drawing.Color.FromArgb(0, 0, 0))
				{
					ForeColor = Color.Empty;
				}
			}
			// EndInit in some cases calls twice (e.g. while paste action in designer)
		}
		#endregion
	}
}
