using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using D = System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.BarCodes.Resources;
using System.Globalization;
using System.Collections;
using GrapeCity.QuaveRen.Common;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Options
{
	/// <summary>
	/// BarCodeException クラスは、バーコード独自の例外時に発生する例外クラスです。
	/// </summary>
	/// <remarks>
	/// バーコード独自の例外時に発生する。
	/// </remarks>
	[global::System.Serializable]
	[global::SmartAssembly.Attributes.DoNotObfuscateType]
	public class BarCodeException : System.ApplicationException
	{
		/// <summary>
		/// 例外情報
		/// </summary>
		internal string m_Message = null;

		/// <summary>
		/// 例外エラーコード
		/// </summary>
		internal EnumErrorCode m_ErrorCode;

		/// <summary>
		/// バーコードに於けるサブリソースの無いエラーコード列挙子
		/// </summary>
		[global::SmartAssembly.Attributes.DoNotObfuscateType]
		internal enum EnumErrorCode
		{
			/// <summary>値なしエラー</summary>
			NotHaveValue = 1,
			/// <summary>Bitmapの Strideの取得エラー</summary>
			ConvertBitmapStrideError = 2,
			/// <summary>値が不正</summary>
			ValueError = 3,
			/// <summary>正しくない値</summary>
			BadValue = 5,
			/// <summary>値が大きすぎる</summary>
			TooBigValue = 6,
			/// <summary>設定可能なグループ数がいっぱい</summary>
			NoMoreGroup = 7,
			/// <summary>設定値が正しくない</summary>
			ParameterError = 8,
			/// <summary>コード128のコネクションがいっぱい</summary>
			NoMoreConnection = 9,
			/// <summary>コード128のコネクション数が揃わない</summary>
			OverConnection = 10,
			/// <summary>Code49のグループ番号がおかしい</summary>
			Code49GroupNo = 11,
			/// <summary>PDF417のエラー訂正レベル指定がおかしい</summary>
			PDF417ErrorLevel = 12,
			/// <summary>PDF417の列指定の範囲が不正</summary>
			PDF417Col = 13,
			/// <summary>PDF417の行指定の範囲が不正</summary>
			PDF417Row = 14,
			/// <summary>QRCodeのモデル１のバージョン指定の範囲が不正</summary>
			QRCodeModel1Version = 15,
			/// <summary>QRCodeのモデル２のバージョン指定の範囲が不正</summary>
			QRCodeModel2Version = 16,
			/// <summary>QRCodeのコネクションがいっぱい</summary>
			QRCodeConnectionNo = 17,
			/// <summary>RSSExpandedStackedの最大数が範囲外</summary>
			RSSExpandedStackedCount = 18,
			/// <summary>DataMatrix StructureNumberの範囲が不正</summary>
			DataMatrixStructureNumber = 19,
			/// <summary>DataMatrix FileIdentifierの範囲が不正</summary>
			DataMatrixFileIdentifier = 20,
			/// <summary>MicroPDF417 SegmentIndex の範囲が不正</summary>
			MicroPDF417SegmentIndex = 22,
			/// <summary>MicroPDF417 SegmentCount の範囲が不正</summary>
			MicroPDF417SegmentCount = 23,
			/// <summary>MicroPDF417 SegmentIndex と SegmentCount の整合性不正</summary>
			MicroPDF417SegmentIndexCount = 24,
			/// <summary>MicroPDF417 FileID の範囲が不正</summary>
			MicroPDF417FileID = 25,
			/// <summary>MicroPDF417 Compactionの範囲が不正</summary>
			MicroPDF417CompactionMode = 26,
			/// <summary>A～Lエンコードの内部エラー</summary>
			InternalErrorAtoL = 100,
			/// <summary>PDF417のencode_lhメソッドのハッシュなしのエラー</summary>
			InternalErrorPDF417CodeConv = 101,
		}
		/// <summary>バーコード例外</summary>
		public BarCodeException()
		{
			
		}
		/// <summary>バーコード例外</summary>
		public BarCodeException(string message) : base(message)
		{
		}

		/// <summary>バーコード例外</summary>
		public BarCodeException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// シリアライゼーション用コンストラクタ
		/// </summary>
		/// <param name="info">シリアル化時のデータ</param>
		/// <param name="context">コンテキスト</param>
		protected BarCodeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
		}

		/// <summary>
		/// バーコード例外を作成します。
		/// </summary>
		/// <param name="code">エラーコード</param>
		internal BarCodeException(EnumErrorCode code)
		{
			// The code is stored even when no text for it can be found.
			m_ErrorCode = code;
			// Codes missing from the table fall back to the generic bad-value text.
			if (ErrorMessage.Messages.ContainsKey(code))
			{
				m_Message = ErrorMessage.Messages[code].Message;
			}
			else
			{
				m_Message = BarCodes.Resources.Resources.Error_BadValue;
			}
		}

		/// <summary>
		/// 例外メッセージ
		/// </summary>
		public override string Message
		{
			// Constructors that take a message leave m_Message null, so the base message is shown.
			get { return m_Message ?? base.Message; }
		}

		/// <summary>
		/// エラーコード
		/// </summary>
		internal EnumErrorCode ErrorCode
		{
			get { return m_ErrorCode; }
		}

		/// <summary>
		/// エラーメッセージ情報
		/// </summary>
		private struct ErrorMessage
		{
			/// <summary>エラーコード</summary>
			public readonly EnumErrorCode Code;
			/// <summary>リソース</summary>
			public readonly string Message;
			/// <summary>エラーコードから対応するリソースを予約した静的領域</summary>
			public static readonly IDictionary<EnumErrorCode, ErrorMessage> Messages;

			/// <summary>
			/// エラーメッセージ情報
			/// </summary>
			/// <param name="cd">エラーコード</param>
			public ErrorMessage(EnumErrorCode cd)
			{
				Code = cd;
				// The resource key is "Error_" followed by the enum name, for example
				// "Error_PDF417Col".
				Message = "Error_" + cd;
				// If the resource is missing, GetString returns null and Message then falls back
				// to the base text.
				Message = BarCodes.Resources.Resources.ResourceManager.GetString(Message);
			}
			static ErrorMessage()
			{
				Messages = new Dictionary<EnumErrorCode, ErrorMessage>();
				// Every enum member gets an entry, so a new member only needs a resource named
				// after it.
				foreach (EnumErrorCode value in Enum.GetValues(typeof(EnumErrorCode)))
				{
					Messages[value] = new ErrorMessage(value);
				}
			}
		}

	}

	/// <summary>
	/// プロパティの説明文で利用するリソース情報アトリビュートクラスです。
	/// </summary>
	/// <remarks>
	/// <para>
	/// 説明文をリソースから取得します。
	/// </para>
	/// </remarks>
	[global::System.AttributeUsage(AttributeTargets.All)]
	internal class ResDescriptionAttribute : DescriptionAttribute
	{
		/// <summary>リソース名</summary>
		private readonly string _resourceName;

		/// <summary>
		/// リソース名を指定して作成します。
		/// </summary>
		/// <param name="resourceName">リソース名</param>
		internal ResDescriptionAttribute(string resourceName)
		{
			_resourceName = resourceName;
		}

		/// <summary>
		/// 説明文をリソースから取得します。
		/// </summary>
		public override string Description
		{
			// The resource is looked up on every read, so the text follows the current UI culture.
			get { return BarCodes.Resources.Resources.ResourceManager.GetString(_resourceName); }
		}
	}


	/// <summary>
	/// バーコードオプション基底クラス
	/// </summary>
	[global::System.ComponentModel.Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class BarCodeOptionsBase: ICloneable
	{
		/// <summary>Default encoding</summary>
		internal static readonly Encoding DEFAULT_ENCODING;
		/// <summary>Change notification</summary>
		private INotify m_Notify;

		/// <summary>
		/// The default code page comes from a resource, so each localized build can pick its own.
		/// </summary>
		static BarCodeOptionsBase() {
			int codePage;
			if (!int.TryParse(BarCodes.Resources.Resources.DefaultBarcodeCodePage, out codePage)) {
				// A resource that is not a valid integer falls back to code page 932.
				codePage = 932;
			}
			DEFAULT_ENCODING = Encoding.GetEncoding(codePage);
		}

		/// <summary>
		/// Change notification
		/// </summary>
		/// <param name="notify">Change notification</param>
		internal void SetNotify(INotify notify)
		{
			m_Notify = notify;
		}

		/// <summary>
		/// Execute Changement notification
		/// </summary>
		protected void NotifyChangeValue()
		{
			// Options that are not attached to an owner change silently.
			if (m_Notify!=null)
				m_Notify.ChangeValue(this);
		}

		/// <summary>
		/// バーコードオプション基底クラス
		/// </summary>
		protected BarCodeOptionsBase()
		{
		}

		/// <summary>
		/// インスタンスのコピーを作成します。
		/// </summary>
		/// <returns>インスタンスのコピー</returns>
		/// <remarks>
		/// コピー先は同じ初期値を持った新しいインスタンスです。
		/// </remarks>
		public abstract object Clone();
	}


	/// <summary>
	/// Code49 オプションクラス
	/// </summary>
	[global::System.ComponentModel.TypeConverter(typeof(Code49Converter))]
	public class Code49Options : BarCodeOptionsBase
	{
		// グループで修飾されているかどうか
		private bool m_Grouping;
		// グループ番号
		private int m_GroupNo;

		/// <summary>
		/// インスタンスをコンストラクトする時の初期設定を行います。
		/// </summary>
		/// <remarks>
		/// 設定初期値が適用されます。
		/// </remarks>
		public Code49Options()
		{
			m_Grouping = false;
			m_GroupNo = 0;
		}

		/// <summary>
		/// 文字列からインスタンスをコンストラクトします。
		/// </summary>
		/// <remarks>
		/// <para>
		/// 文字列でインスタンスを初期化したい場合は、文字列のフォーマットは以下の様に記述します。
		///
		/// <list type="bullet">
		/// <item>
		/// <term>グループ</term>
		/// <description>グループを定義します。</description>
		/// </item>
		/// </list>
		/// </para>
		/// </remarks>
		/// <param name="str">オプション文字列</param>
		public Code49Options(string str) : this()
		{
			// A null or empty string keeps the defaults: no grouping and group 0.
			if (string.IsNullOrEmpty(str))
				return;
			foreach (string option in str.Split(','))
			{
				// Only "group=" followed by at least one character is read, case-insensitively;
				// any other entry is ignored.
				if (option.Length > 6 && option.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "group=")
				{
					// Grouping must be on before Group is assigned, or the setter resets the value
					// to 0 instead of storing it.
					m_Grouping = true;
					// Values outside 0 to 8 throw here, and text that is not a number throws a
					// FormatException.
					Group = int.Parse(option.Substring(6), CultureInfo.CurrentCulture);
				}
			}
		}

		/// <summary>
		/// このオブジェクト値の文字列表現が、2 番目のオブジェクトの文字列表現と等しいかどうかを示す値を返します。
		/// </summary>
		/// <param name="obj">比較対象のインスタンス</param>
		/// <returns>等しい場合 true、等しくない場合 false 。</returns>
		public override bool Equals(object obj)
		{
			// Equality means equal option strings. A null argument throws, and when grouping is
			// off every instance equals an empty-string object.
			return obj.ToString() == ToString();
		}

		/// <summary>
		/// オプション文字列の表示
		/// </summary>
		/// <returns>オプション文字列</returns>
		public override string ToString()
		{
			// The group number is written only while grouping is on, so this round-trips through
			// the string constructor.
			if (m_Grouping)
				return "Group=" + m_GroupNo;
			else
				return string.Empty;
		}

		/// <summary>
		/// グループ化の有無
		/// </summary>
		/// <value>グループ化を利用可能にする場合は true、利用しない場合は false 。</value>
		/// <remarks>
		/// true に設定すると、後で設定したグループ番号を利用してグループ分けを行うさらに詳細な情報の入力が可能になります。
		/// </remarks>
		[global::System.ComponentModel.DefaultValue(false)]
		[ResDescriptionAttribute("Desc_Code49Options_Grouping")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public bool Grouping
		{
			get
			{
				return m_Grouping;
			}
			set
			{
				if (m_Grouping == value)
					return;
				m_Grouping = value;
				// Turning grouping off also clears the number, so it cannot reappear if grouping
				// is switched back on.
				if (!m_Grouping)
					m_GroupNo = 0;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Code49 のグループ化番号
		/// </summary>
		/// <value>Grouping が true の時、0 から 8 で設定可能です。</value>
		/// <exception cref="BarCodeException">
		/// 0 から 8 までの間ではない際に発生する。
		/// </exception>
		[global::System.ComponentModel.NotifyParentProperty(true)]
		[global::System.ComponentModel.DefaultValue(0)]
		[ResDescriptionAttribute("Desc_Code49Options_GroupNo")]
		public int Group
		{
			get
			{
				return m_GroupNo;
			}
			set
			{
				// While grouping is off, any assignment is ignored and the value is forced to 0,
				// with no range check.
				if (m_Grouping)
				{
					if (m_GroupNo == value)
						return;
					// The range is checked before storing, so a rejected value leaves the old one
					// in place.
					if ((value < 0) || (value > 8))
						throw new BarCodeException(BarCodeException.EnumErrorCode.Code49GroupNo);
					m_GroupNo = value;
				}
				else
				{
					if (m_GroupNo == 0)
						return;
					m_GroupNo = 0;
				}
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// このインスタンスのコピーを作成します。
		/// </summary>
		/// <returns>コピーされたインスタンス</returns>
		public override object Clone()
		{
			Code49Options aCode49Options = this;
			Code49Options barCode49Options = new Code49Options();
			// Grouping is copied before Group, so the copied group number is kept.
			barCode49Options.Grouping = aCode49Options.Grouping;
			barCode49Options.Group = aCode49Options.Group;
			return barCode49Options;
		}
	}


	/// <summary>
	/// Code128 オプションクラス
	/// </summary>
	[global::System.ComponentModel.TypeConverter(typeof(Code128Converter))]
	public class Code128Options : BarCodeOptionsBase
	{
		/// <summary>オプション文字列タグ</summary>
		internal const string CODE128 = "CODE128";

		/// <summary>FNC1を表す文字</summary>
		internal const char FUNC1 = '\u2000';

		/// <summary>FNC2を表す文字</summary>
		internal const char FUNC2 = '\u2001';

		/// <summary>FNC3を表す文字</summary>
		internal const char FUNC3 = '\u2002';

		/// <summary>FNC4を表す文字</summary>
		internal const char FUNC4 = '\u2003';

		/// <summary>DPI値</summary>
		private int m_Dpi;

		/// <summary>バーの調整値</summary>
		private int m_BarAdjust;

		/// <summary>モジュールサイズ</summary>
		private int m_ModuleSize;

		/// <summary>
		/// Code128 オプションクラス
		/// </summary>
		public Code128Options()
		{
			m_Dpi = 0;
			m_BarAdjust = 0;
			m_ModuleSize = 0;
		}

		/// <summary>
		/// オプション文字列からの初期化
		/// </summary>
		/// <param name="options">オプション文字列</param>
		public Code128Options(string options) : this()
		{
			PopulateOptions(options);
		}

		/// <summary>
		/// コントロール情報を書き込む
		/// </summary>
		/// <param name="controlNode">コントロールノード</param>
		internal void WriteXml(XmlElement controlNode)
		{
			// The attribute name has to match the one ReadXml looks up.
			XmlAttribute xmlAttribute1 = controlNode.OwnerDocument.CreateAttribute("CODE128");
			xmlAttribute1.Value = ToString();
			controlNode.Attributes.Append(xmlAttribute1);
		}

		/// <summary>
		/// コントロール情報を読み込む
		/// </summary>
		/// <param name="controlNode">コントロールノード</param>
		internal void ReadXml(XmlNode controlNode)
		{
			// Fields are reset first, so a node without the attribute leaves every value at 0.
			m_Dpi = 0;
			m_BarAdjust = 0;
			m_ModuleSize = 0;
			if (controlNode == null || controlNode.Attributes == null)
				return;
			controlNode = controlNode.Attributes.GetNamedItem("CODE128");
			if (controlNode == null)
				return;
			var value = controlNode.Value;
			if (value == null)
				return;
			PopulateOptions(value);
		}

		/// <summary>
		/// 解像度
		/// </summary>
		[ResDescriptionAttribute("Desc_Code128Options_Dpi")]
		[global::System.ComponentModel.DefaultValue(0)]
		public int Dpi
		{
			get
			{
				return m_Dpi;
			}
			set
			{
				if (m_Dpi == value)
					return;
				m_Dpi = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// バー幅
		/// </summary>
		[ResDescriptionAttribute("Desc_Code128Options_BarAdjust")]
		[global::System.ComponentModel.DefaultValue(0)]
		public int BarAdjust
		{
			get
			{
				return m_BarAdjust;
			}
			set
			{
				if (m_BarAdjust == value)
					return;
				m_BarAdjust = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// モジュールサイズ
		/// </summary>
		[ResDescriptionAttribute("Desc_Code128Options_ModuleSize")]
		[global::System.ComponentModel.DefaultValue(0)]
		public int ModuleSize
		{
			get
			{
				return m_ModuleSize;
			}
			set
			{
				if (m_ModuleSize == value)
					return;
				m_ModuleSize = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// オプション文字列から設定します。
		/// </summary>
		/// <param name="options">オプション文字列</param>
		private void PopulateOptions(string options)
		{
			// The format is three integers separated by semicolons, for example "96;2;3", in Dpi,
			// BarAdjust, ModuleSize order.
			if (string.IsNullOrEmpty(options))
				return;
			var strArray = options.Split(';');
			try
			{
				// Fields are assigned one at a time. A short or bad string keeps the values parsed
				// so far, and the error is swallowed.
				m_Dpi = int.Parse(strArray[0], CultureInfo.InvariantCulture);
				m_BarAdjust = int.Parse(strArray[1], CultureInfo.InvariantCulture);
				m_ModuleSize = int.Parse(strArray[2], CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// オプション文字列の表示
		/// </summary>
		/// <returns>オプション文字列</returns>
		public override string ToString()
		{
			// The output uses the invariant culture and the same order that PopulateOptions reads
			// back.
			string s1 = string.Empty;
			var s2 = s1 + m_Dpi.ToString(CultureInfo.InvariantCulture);
			var s3 = s2 + ";";
			var s4 = s3 + m_BarAdjust.ToString(CultureInfo.InvariantCulture);
			var s5 = s4 + ";";
			return s5 + m_ModuleSize.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 同じインスタンスかを判定します。
		/// </summary>
		/// <param name="obj">インスタンス</param>
		/// <returns>同じであれば true 、違っていれば false</returns>
		public override bool Equals(object obj)
		{
			// Equality means equal option strings, and a null argument throws.
			return obj.ToString() == ToString();
		}

		/// <summary>
		/// インスタンスをクローンします。
		/// </summary>
		/// <returns>クローンされたインスタンス</returns>
		public override object Clone()
		{
			Code128Options code128Options = this;
			Code128Options code128Options2 = new Code128Options();
			// The setters compare against the new instance's zeros, so the copy reaches any owner
			// only through the clone itself.
			code128Options2.BarAdjust = code128Options.BarAdjust;
			code128Options2.Dpi = code128Options.Dpi;
			code128Options2.ModuleSize = code128Options.ModuleSize;
			return code128Options2;
		}
	}

	/// <summary>
	/// PDF417 オプションクラス
	/// </summary>
	[global::System.ComponentModel.TypeConverter(typeof(PDF417Converter))]
	public class PDF417Options : BarCodeOptionsBase
	{
		// エラー訂正
		private int m_ErrorLevel;
		// 列指定
		private int m_Col;
		// 行指定
		private int m_Row;
		// 種別
		private PDF417Type m_Type;
		// エンコード
		private Encoding m_Encoding;

		/// <summary>
		/// PDF417 オプションを作成します。
		/// </summary>
		public PDF417Options()
		{
			// -1 marks column, row and error level as automatic.
			m_Col = m_Row = m_ErrorLevel = -1;
			m_Type = PDF417Type.Normal;
			m_Encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		/// PDF417 オプションを作成します。
		/// </summary>
		/// <param name="str">オプション文字列</param>
		public PDF417Options(string str) : this()
		{
			if (string.IsNullOrEmpty(str))
				return;
			// Entries shorter than five characters are skipped, which also skips any short key.
			foreach (string a in str.Split(','))
			{
				if (a.Length >= 5)
				{
					// The first three letters pick the key and the value starts at the fifth
					// character, so "Col=5" and "colX5" both give a column of 5.
					var tag = a.Substring(0, 3).ToLower(CultureInfo.CurrentCulture);
					// Values set here skip the property range checks, so an out-of-range column is
					// stored as written.
					if (tag == "col")
						m_Col = int.Parse(a.Substring(4), CultureInfo.CurrentCulture);
					else if (tag == "row")
						m_Row = int.Parse(a.Substring(4), CultureInfo.CurrentCulture);
					else if (tag == "err")
						m_ErrorLevel = int.Parse(a.Substring(4), CultureInfo.CurrentCulture);
					else if (a.ToLower(CultureInfo.CurrentCulture) == "simple")
						m_Type = PDF417Type.Simple;
					else if (a.Length > 17 && a.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage=")
						m_Encoding = Encoding.GetEncoding(int.Parse(a.Substring(17), CultureInfo.CurrentCulture));
				}
			}
		}

		/// <summary>
		/// このオブジェクト値の文字列表現が、2 番目のオブジェクトの文字列表現と等しいかどうかを示す値を返します。
		/// </summary>
		/// <param name="obj">比較対象のインスタンス</param>
		/// <returns>等しい場合 true、等しくない場合は false 。</returns>
		public override bool Equals(object obj)
		{
			return obj.ToString() == ToString();
		}

		/// <summary>
		/// オプション文字列の表示
		/// </summary>
		/// <returns>オプション文字列</returns>
		public override string ToString()
		{
			var s = "";
			if (m_Col != -1)
				s = s + ",Col=" + m_Col;
			if (m_Row != -1)
				s = s + ",Row=" + m_Row;
			if (m_ErrorLevel != -1)
				s = s + ",Err=" + m_ErrorLevel;
			// Only a non-Normal type writes the "Simple" flag.
			if (m_Type != 0)
				s += ",Simple";
			// The code page is always written, so the string is never empty and the length check
			// below never succeeds.
			s = s + ",EncodingCodePage=" + m_Encoding.CodePage;
			if (s.Length == 0)
				return string.Empty;
			// This removes the leading comma; for example the defaults give "EncodingCodePage=932"
			// when the default page is 932.
			return s.Substring(1);
		}

		/// <summary>
		/// エラー訂正
		/// </summary>
		/// <value>0 から 8 の間で指定可能です。 -1 で自動設定になります。</value>
		/// <exception cref="BarCodeException">
		/// 0 から 8 の間に指定値がない場合に発生する。
		/// </exception>
		[global::System.ComponentModel.DefaultValue(-1)]
		[ResDescriptionAttribute("Desc_PDF417Options_ErrorLevel")]
		[global::System.ComponentModel.TypeConverter(typeof(NumberConverterAuto))]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public int ErrorLevel
		{
			get
			{
				return m_ErrorLevel;
			}
			set
			{
				if (m_ErrorLevel == value)
					return;
				// The range is checked before storing, so a rejected value leaves the old one in
				// place.
				if (value != -1 && (value < 0 || value > 8))
					throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417ErrorLevel);
				m_ErrorLevel = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// 列
		/// </summary>
		/// <value>1 から 30 で設定可能です。 -1 で自動設定になります。</value>
		/// <exception cref="BarCodeException">
		/// 1 から 30 までの指定値でない際に発生する。
		/// </exception>
		[global::System.ComponentModel.NotifyParentProperty(true)]
		[global::System.ComponentModel.TypeConverter(typeof(NumberConverterAuto))]
		[global::System.ComponentModel.DefaultValue(-1)]
		[ResDescriptionAttribute("Desc_PDF417Options_Column")]
		public int Column
		{
			get
			{
				return m_Col;
			}
			set
			{
				if (m_Col == value)
					return;
				// The range is checked before storing, so a rejected column leaves the old one in
				// place.
				if (value != -1 && (value < 1 || value > 30))
					throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417Col);
				m_Col = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// 行
		/// </summary>
		/// <value>3 から 90 で設定可能です。 -1 で自動設定になります。</value>
		/// <exception cref="BarCodeException">
		/// 3 から 90 までの指定値でない際に発生する。
		/// </exception>
		[ResDescriptionAttribute("Desc_PDF417Options_Row")]
		[global::System.ComponentModel.TypeConverter(typeof(NumberConverterAuto))]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		[global::System.ComponentModel.DefaultValue(-1)]
		public int Row
		{
			get
			{
				return m_Row;
			}
			set
			{
				if (m_Row == value)
					return;
				// The range is checked before storing, so a rejected row leaves the old one in
				// place.
				if (value != -1 && (value < 3 || value > 90))
					throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417Row);
				m_Row = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// PDF417 のバーコード種別
		/// </summary>
		/// <value>バーコードの種別を Normal もしくは Simple で設定可能です。</value>
		[global::System.ComponentModel.DefaultValue(PDF417Type.Normal)]
		[ResDescriptionAttribute("Desc_PDF417Options_Type")]
		[global::System.ComponentModel.NotifyParentProperty(true)]
		public PDF417Type Type
		{
			get
			{
				return m_Type;
			}
			set
			{
				if (m_Type == value)
					return;
				m_Type = value;
				NotifyChangeValue();
			}
		}

		[global::System.ComponentModel.Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[global::System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal Encoding Encoding
		{
			get { return m_Encoding; }
			set
			{
				// Encodings are compared by code page, and null counts as the default page.
				if ((value == null && m_Encoding.CodePage == DEFAULT_ENCODING.CodePage) || (value != null && m_Encoding.CodePage == value.CodePage))

					return;
				// Null is replaced with the default encoding, so m_Encoding is never null.
				m_Encoding = value ?? DEFAULT_ENCODING;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// インスタンスをクローンします。
		/// </summary>
		/// <returns>クローンされたインスタンス</returns>
		public override object Clone()
		{
			PDF417Options aPDF417Options = this;
			PDF417Options pdF417Options = new PDF417Options();
			// The setters validate their values, so a source holding out-of-range values parsed
			// from a string makes Clone throw.
			pdF417Options.Column = aPDF417Options.Column;
			pdF417Options.ErrorLevel = aPDF417Options.ErrorLevel;
			pdF417Options.Row = aPDF417Options.Row;
			pdF417Options.Type = aPDF417Options.Type;
			pdF417Options.Encoding = aPDF417Options.Encoding;
			return pdF417Options;
		}


	}
}
