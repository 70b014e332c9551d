/*
 * Holds the Micro QR Code settings (error level, version, mask and text encoding) and converts
 * them to and from a comma-separated option string. ToString writes only values that differ from
 * the parameterless constructor's defaults, and it always writes the code page. The string
 * constructor recognises each segment by a fixed prefix at its start, and Equals compares the two
 * strings. Setters skip unchanged values and otherwise call NotifyChangeValue from the base class,
 * and Clone copies through those setters.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Options
{
	/// <summary>
	/// Micro QRCodeのオプション設定
	/// </summary>
	[TypeConverter(typeof(MicroQRCodeConverter))]
	public class MicroQRCodeOptions : BarCodeOptionsBase
	{
		private MicroQRCodeErrorLevel m_ErrorLevel;
		private MicroQRVersion m_Version;
		private MicroQRCodeMask m_Mask;
		private Encoding m_Encoding;

		/// <summary>
		/// オプション情報を初期化する
		/// </summary>
		public MicroQRCodeOptions()
		{
			m_ErrorLevel = MicroQRCodeErrorLevel.L;
			m_Version = MicroQRVersion.Auto;
			m_Mask = MicroQRCodeMask.Auto;
			m_Encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		/// オプション情報を設定する
		/// </summary>
		/// <param name="str"></param>
		public MicroQRCodeOptions(string str)
			: this()
		{
			// Prefixes are compared after lower-casing, so "ERR=" and "Err=" both match. The
			// length test requires at least one character after the prefix, and segments matching
			// no prefix are ignored. Values are written to the fields directly, bypassing the
			// setters.
			if (string.IsNullOrEmpty(str)) return;
			foreach (string s in str.Split(','))
			{
				if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "err=")
					m_ErrorLevel = (MicroQRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(MicroQRCodeErrorLevel)).
						ConvertFrom(null, CultureInfo.CurrentCulture, s.Substring(4));
				else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "ver=")
					m_Version = (MicroQRVersion)TypeDescriptor.GetConverter(typeof(MicroQRVersion)).
						ConvertFrom(null, CultureInfo.CurrentCulture, s.Substring(4));
				else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "mask")
					m_Mask = (MicroQRCodeMask)TypeDescriptor.GetConverter(typeof(MicroQRCodeMask)).
						ConvertFrom(null, CultureInfo.CurrentCulture, s);
				else if (s.Length > 17 && s.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage=")
					m_Encoding = Encoding.GetEncoding(Int32.Parse(s.Substring(17), CultureInfo.CurrentCulture));
			}
		}

		/// <summary>
		/// 判定処理
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj) { return obj != null && obj.ToString() == ToString(); }

		/// <summary>
		/// 文字列情報の取得
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string str = "";
			// ToString uses bare commas, which matches the start-of-segment prefix test in the
			// parser.
			if (m_ErrorLevel != MicroQRCodeErrorLevel.L) str += ",Err=" + m_ErrorLevel;
			if (m_Version != MicroQRVersion.Auto) str += ",Ver=" + m_Version;
			if (m_Mask != MicroQRCodeMask.Auto) str += "," + m_Mask;
			// The code page is always appended, so str is never empty and Substring(1) only drops
			// the leading comma. For example, a non-default version alone gives "Ver=" plus the
			// version name, then ",EncodingCodePage=" plus the code page.
			str += ",EncodingCodePage=" + m_Encoding.CodePage;
			if (str.Length == 0) return string.Empty;
			else return str.Substring(1);
		}

		/// <summary>
		/// エラーレベルの取得/設定
		/// </summary>
		[NotifyParentProperty(true), TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.MicroQRCodeErrorLevelEnumConverter, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), ResDescription("Desc_microQRCodeOptions_ErrorLevel"),
		DefaultValue(MicroQRCodeErrorLevel.L)]
		public MicroQRCodeErrorLevel ErrorLevel
		{
			get { return m_ErrorLevel; }
			set
			{
				if (m_ErrorLevel == value) return;
				m_ErrorLevel = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// バージョンの取得/設定
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(MicroQRVersion.Auto),
		ResDescription("Desc_microQRCodeOptions_Version")]
		public MicroQRVersion Version
		{
			get { return m_Version; }
			set
			{
				if (m_Version == value) return;
				m_Version = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// マスクの取得/設定
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(MicroQRCodeMask.Auto), ResDescription("Desc_microQRCodeOptions_Mask")]
		public MicroQRCodeMask Mask
		{
			get { return m_Mask; }
			set
			{
				if (m_Mask == value) return;
				m_Mask = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// エンコードの取得/設定
		/// </summary>
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.EncodingTypeConverter, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), NotifyParentProperty(true), DisplayName("Encoding"), ResDescription("Desc_microQRCodeOptions_Encoding")]
		public int EncodingCodePage
		{
			get { return m_Encoding.CodePage; }
			set
			{
				// The comparison is by code page. GetEncoding throws for a code page the platform
				// does not support, leaving the current encoding in place.
				if (m_Encoding.CodePage == value) return;
				m_Encoding = Encoding.GetEncoding(value);
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// クローン作成
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// The copy starts from the defaults, so only values that differ from them raise
			// notifications on the copy. No property here depends on another, so the order of the
			// assignments does not matter.
			MicroQRCodeOptions op = this;
			MicroQRCodeOptions ret = new MicroQRCodeOptions();
			ret.ErrorLevel = op.ErrorLevel;
			ret.Mask = op.Mask;
			ret.Version = op.Version;
			ret.EncodingCodePage = op.EncodingCodePage;
			return ret;
		}
	}
}
