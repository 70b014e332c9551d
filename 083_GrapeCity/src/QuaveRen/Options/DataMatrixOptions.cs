/*
 * Holds the DataMatrix barcode settings and converts them to and from a comma-separated Name=Value
 * option string. The settings are the ECC mode, the two symbol sizes, the encoding mode, the
 * structured-append values and a text encoding. ToString writes only the values that differ from
 * the defaults set in the parameterless constructor, and it always writes the code page. The
 * string constructor reads the values back by searching each segment for the property-name
 * constants. Equals compares the two strings. The public setters skip unchanged values, check
 * ranges where they have them and call NotifyChangeValue from the base class, and Clone rebuilds a
 * copy through those setters.
 */
using System;
using System.Text;
using System.ComponentModel;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Options
{
	/// <summary>
	/// DataMatrixのオプション設定
	/// </summary>
	[TypeConverter(typeof(DataMatrixConverter))]
	public class DataMatrixOptions : BarCodeOptionsBase
	{
		/// <summary>
		/// These names are the keys of the option string. ToString writes them and the string
		/// constructor searches for them, so renaming one changes the stored format and stops
		/// strings written with the old name from being read back.
		/// </summary>
		internal const string EccModePropertyName = "EccMode";
		internal const string Ecc200SymbolSizePropertyName = "Ecc200SymbolSize";
		internal const string Ecc200EncodingModePropertyName = "Ecc200EncodingMode";
		internal const string Ecc000_140SymbolSizePropertyName = "Ecc000_140SymbolSize";
		internal const string StructuredAppendPropertyName = "StructuredAppend";
		internal const string StructureNumberPropertyName = "StructureNumber";
		internal const string FileIdentifierPropertyName = "FileIdentifier";
		internal const string EncodingPropertyName = "EncodingCodePage";

		#region 特殊文字定義(ECC200)
		/// <summary>定義された全コードの最初の文字を置き換えると、代替のシンボル文字セットまたは CTRL-1 Function 機能を呼び出すのに使用されます。</summary>
		internal const char FUNC1 = (char)0x2000;
		/// <summary>定義された全コードの最初の文字を置き換えると、 2 つの特別な短いフォーマット メッセージ ヘッダー/トレーラーの組み合わせを表すのに使用されます。(例えば[)&gt;～&lt;RS&gt;05&lt;GS&gt;yy～&lt;RS&gt;, where yy は')&gt;～&lt;RS&gt;06&lt;GS&gt;yy～&lt;RS&gt;' 1 から 9 の間の asciiの数字値 00～99 を使用してアプリケーション情報を識別する</summary>
		internal const char Macro05 = (char)0x2004;
		/// <summary>定義された全コードの最初の文字を置き換えると、 2 つの特別な短いフォーマット メッセージ ヘッダー/トレーラーの組み合わせを表すのに使用されます。(例えば[)&gt;～&lt;RS&gt;05&lt;GS&gt;yy～&lt;RS&gt;, where yy は')&gt;～&lt;RS&gt;06&lt;GS&gt;yy～&lt;RS&gt;' 1 から 9 の間の asciiの数字値 00～99 を使用してアプリケーション情報を識別する</summary>
		internal const char Macro06 = (char)0x2005;
		#endregion

		private DataMatrixEccMode _eccMode;
		private DataMatrixEcc200SymbolSize _ecc200SymbolSize;
		private DataMatrixEcc200EncodingMode _ecc200EncodingMode;
		private DataMatrixEcc000_140SymbolSize _ecc000_140SymbolSize;
		private bool _structuredAppend;
		private int _structureNumber;
		private byte _fileIdentifier;
		/// <summary>
		/// Never null. The constructors start it at DEFAULT_ENCODING, GetEncoding returns an
		/// instance, and the internal Encoding setter replaces null with the default. The code-page
		/// getter and ToString read it without a null check.
		/// </summary>
		private Encoding _encoding;

		/// <summary>
		///  コンストラクタ.
		/// </summary>
		public DataMatrixOptions()
		{
			// These defaults must agree with the DefaultValue attributes and with the comparisons
			// in ToString, because ToString leaves out any value equal to them.
			_eccMode = DataMatrixEccMode.ECC200;
			_ecc200SymbolSize = DataMatrixEcc200SymbolSize.SquareAuto;
			_ecc200EncodingMode = DataMatrixEcc200EncodingMode.Auto;
			_ecc000_140SymbolSize = DataMatrixEcc000_140SymbolSize.Auto;
			_structuredAppend = false;
			_structureNumber = 0;
			_fileIdentifier = 0;
			_encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		///  コンストラクタ.
		/// </summary>
		/// <param name="str">オプション情報文字列</param>
		public DataMatrixOptions(string str)
			: this()
		{
			// Null or empty text leaves every default in place.
			if (string.IsNullOrEmpty(str)) return;
			// Each segment is checked against every name. The value runs from one character past
			// the name (the '=' sign) to the end of the segment. The name may sit anywhere in the
			// segment, so the space that ToString writes after each comma does not break a round
			// trip. For example, " StructureNumber=3" gives index 1, and Substring(1 + 15 + 1)
			// yields "3".
			foreach (string prop in str.Split(','))
			{
				int index = -1;
				// Values go straight into the fields, so the setters' range checks do not run here
				// and no change notification is raised. A malformed value makes Enum.Parse,
				// Boolean.Parse or the numeric Parse calls throw.
				if ((index = prop.IndexOf(EccModePropertyName, StringComparison.InvariantCulture)) >= 0)
					_eccMode = (DataMatrixEccMode)Enum.Parse(typeof(DataMatrixEccMode), prop.Substring(index + EccModePropertyName.Length + 1));
				if ((index = prop.IndexOf(Ecc200SymbolSizePropertyName, StringComparison.InvariantCulture)) >= 0)
					_ecc200SymbolSize = (DataMatrixEcc200SymbolSize)Enum.Parse(typeof(DataMatrixEcc200SymbolSize), prop.Substring(index + Ecc200SymbolSizePropertyName.Length + 1));
				if ((index = prop.IndexOf(Ecc200EncodingModePropertyName, StringComparison.InvariantCulture)) >= 0)
					_ecc200EncodingMode = (DataMatrixEcc200EncodingMode)Enum.Parse(typeof(DataMatrixEcc200EncodingMode), prop.Substring(index + Ecc200EncodingModePropertyName.Length + 1));
				if ((index = prop.IndexOf(Ecc000_140SymbolSizePropertyName, StringComparison.InvariantCulture)) >= 0)
					_ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)Enum.Parse(typeof(DataMatrixEcc000_140SymbolSize), prop.Substring(index + Ecc000_140SymbolSizePropertyName.Length + 1));
				if ((index = prop.IndexOf(StructuredAppendPropertyName, StringComparison.InvariantCulture)) >= 0)
					_structuredAppend = Boolean.Parse(prop.Substring(index + StructuredAppendPropertyName.Length + 1));
				if ((index = prop.IndexOf(StructureNumberPropertyName, StringComparison.InvariantCulture)) >= 0)
					_structureNumber = Int32.Parse(prop.Substring(index + StructureNumberPropertyName.Length + 1));
				if ((index = prop.IndexOf(FileIdentifierPropertyName, StringComparison.InvariantCulture)) >= 0)
					_fileIdentifier = Byte.Parse(prop.Substring(index + FileIdentifierPropertyName.Length + 1));
				// The code page becomes an Encoding here. A code page the platform does not
				// support makes GetEncoding throw.
				if ((index = prop.IndexOf(EncodingPropertyName, StringComparison.InvariantCulture)) >= 0) 
					_encoding = Encoding.GetEncoding(Int32.Parse(prop.Substring(index + EncodingPropertyName.Length + 1)));
			}
		}

		/// <summary>
		/// 文字列情報の取得
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Each non-default value is appended behind a ", " separator, so every entry,
			// including the first, starts with two separator characters.
			StringBuilder sb = new StringBuilder();
			if (EccMode != DataMatrixEccMode.ECC200)
				sb.Append(String.Format(", {0}={1}", EccModePropertyName, EccMode));
			if (Ecc200SymbolSize != DataMatrixEcc200SymbolSize.SquareAuto)
				sb.Append(String.Format(", {0}={1}", Ecc200SymbolSizePropertyName, Ecc200SymbolSize));
			if (Ecc200EncodingMode != DataMatrixEcc200EncodingMode.Auto)
				sb.Append(String.Format(", {0}={1}", Ecc200EncodingModePropertyName, Ecc200EncodingMode));
			if (Ecc000_140SymbolSize != DataMatrixEcc000_140SymbolSize.Auto)
				sb.Append(String.Format(", {0}={1}", Ecc000_140SymbolSizePropertyName, Ecc000_140SymbolSize));
			if (StructuredAppend)
				sb.Append(String.Format(", {0}={1}", StructuredAppendPropertyName, StructuredAppend));
			if (StructureNumber != 0)
				sb.Append(String.Format(", {0}={1}", StructureNumberPropertyName, StructureNumber));
			if (FileIdentifier != 0)
				sb.Append(String.Format(", {0}={1}", FileIdentifierPropertyName, FileIdentifier));
			// The code page is written every time, so the builder always holds more than two
			// characters.
			sb.Append(String.Format(", {0}={1}", EncodingPropertyName, Encoding.CodePage));
			// Substring(2) drops only the first separator. For example, StructureNumber 3 with
			// every other value at its default gives "StructureNumber=3, EncodingCodePage="
			// followed by the code page.
			return sb.Length > 2 ? sb.ToString().Substring(2) : string.Empty;
		}

		/// <summary>
		/// 判定処理
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equality rests on the option string, so two instances with the same non-default
			// values and the same code page are equal even if they hold different Encoding
			// instances.
			return obj != null ? obj.ToString() == ToString() : false;
		}

		/// <summary>
		/// ECCモードの取得/設定
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(DataMatrixEccMode.ECC200),
		ResDescription("Desc_DataMatrix_EccMode")]
		public DataMatrixEccMode EccMode
		{
			get { return _eccMode; }
			set
			{
				// Returning early on an unchanged value keeps NotifyChangeValue from firing when
				// nothing changed. Every setter in this class follows this pattern.
				if (_eccMode == value) return;
				_eccMode = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Ecc200シンボルサイズの取得/設定.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(DataMatrixEcc200SymbolSize.SquareAuto),
		ResDescription("Desc_DataMatrix_Ecc200SymbolSize")]
		public DataMatrixEcc200SymbolSize Ecc200SymbolSize
		{
			get { return _ecc200SymbolSize; }
			set 
			{
				if (_ecc200SymbolSize == value) return;
				_ecc200SymbolSize = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Ecc200エンコードモードの取得/設定.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(DataMatrixEcc200EncodingMode.Auto),
		ResDescription("Desc_DataMatrix_Ecc200EncodingMode")]
		public DataMatrixEcc200EncodingMode Ecc200EncodingMode
		{
			get { return _ecc200EncodingMode; }
			set
			{
				if (_ecc200EncodingMode == value) return;
				_ecc200EncodingMode = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Ecc000_140シンボルサイズの取得/設定.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(DataMatrixEcc000_140SymbolSize.Auto),
		ResDescription("Desc_DataMatrix_Ecc000_140SymbolSize")]
		public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize
		{
			get { return _ecc000_140SymbolSize; }
			set
			{
				if (_ecc000_140SymbolSize == value) return;
				_ecc000_140SymbolSize = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// ストラクチャアベンドを使用しているか.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(false),
		ResDescription("Desc_DataMatrix_StructuredAppend")]
		public bool StructuredAppend
		{
			get { return _structuredAppend; }
			set
			{
				if (_structuredAppend == value) return;
				_structuredAppend = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// ストラクチャ番号の取得/設定.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(0),
		ResDescription("Desc_DataMatrix_StructureNumber")]
		public int StructureNumber
		{
			get { return _structureNumber; }
			set 
			{
				if (_structureNumber == value) return;
				// Only 0 to 15 is accepted. The check comes after the equality test, so assigning
				// the current value again never throws.
				if (value < 0 || value > 15) throw new BarCodeException(BarCodeException.EnumErrorCode.DataMatrixStructureNumber);
				_structureNumber = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// ファイル識別子の取得/設定.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue((byte)0),
		ResDescription("Desc_DataMatrix_FileIdentifier")]
		public byte FileIdentifier
		{
			get { return _fileIdentifier; }
			set 
			{
				if (_fileIdentifier == value) return;
				// Every byte value except 255 is accepted; 255 raises BarCodeException.
				if (value == 255) throw new BarCodeException(BarCodeException.EnumErrorCode.DataMatrixFileIdentifier);
				_fileIdentifier = value;
				NotifyChangeValue();
			}
		}


		/// <summary>
		/// エンコードの取得/設定
		/// </summary>
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.EncodingTypeConverter, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), NotifyParentProperty(true), DisplayName("Encoding"),
		ResDescription("Desc_DataMatrix_Encoding")]
		public int EncodingCodePage
		{
			// Exposes the encoding as a code page number.
			get { return _encoding.CodePage; }
			set
			{
				if (_encoding.CodePage == value) return;
				// GetEncoding throws for an unknown code page, which leaves the current encoding
				// unchanged.
				_encoding = Encoding.GetEncoding(value);
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// エンコードの取得/設定
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal Encoding Encoding
		{
			get { return _encoding; }
			set
			{
				// Null stands for the default encoding. Encodings are compared by code page, so
				// assigning another instance with the same code page does nothing and raises no
				// notification.
				if (value == null && _encoding.CodePage == DEFAULT_ENCODING.CodePage ||
					value != null && _encoding.CodePage == value.CodePage)
					return;
				_encoding = value ?? DEFAULT_ENCODING;
				NotifyChangeValue();
			}
		}


		/// <summary>
		/// クローン作成
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// The copy starts from the defaults and takes each value through the public setters.
			// Validation therefore runs again, and only the new object receives change
			// notifications. The encoding is carried over by its code page.
			DataMatrixOptions op = this;
			DataMatrixOptions ret = new DataMatrixOptions();
			ret.Ecc000_140SymbolSize = op.Ecc000_140SymbolSize;
			ret.Ecc200EncodingMode = op.Ecc200EncodingMode;
			ret.Ecc200SymbolSize = op.Ecc200SymbolSize;
			ret.EccMode = op.EccMode;
			ret.FileIdentifier = op.FileIdentifier;
			ret.StructureNumber = op.StructureNumber;
			ret.StructuredAppend = op.StructuredAppend;
			ret.EncodingCodePage = op.EncodingCodePage;
			return ret;
		}
	}
}
