/*
 * Holds the QR Code settings (model, error level, version, mask, connection and text encoding) and
 * converts them to and from a comma-separated option string that Equals compares. The Model,
 * Version and Connection setters keep those values consistent with each other. The allowed version
 * range depends on the model, and turning Connection on replaces a version of -1 with 1.
 * ConnectionNumber stays 0 unless Connection is on. Clone depends on these rules and copies the
 * values in a matching order.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Options
{
	/// <summary>
	/// QRCodeのオプション設定
	/// </summary>
	[TypeConverter(typeof(QRCodeConverter))]
	public class QRCodeOptions : BarCodeOptionsBase
	{
		private QRCodeErrorLevel m_ErrorLevel;
		private QRCodeModel m_Model;
		private int m_Version;
		private QRCodeMask m_Mask;
		private bool m_Connection;
		private int m_ConnectionNo;
		private Encoding m_Encoding;

		/// <summary>
		/// オプション情報を初期化する
		/// </summary>
		public QRCodeOptions()
		{
			m_Model = QRCodeModel.Model2;
			m_ErrorLevel = QRCodeErrorLevel.L;
			// -1 is the default version. ToString leaves it out, and the Version setter accepts it
			// without a range check unless Connection is on.
			m_Version = -1;
			m_Mask = QRCodeMask.Auto;
			m_Connection = false;
			m_ConnectionNo = 0;
			m_Encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		/// オプション情報を設定する
		/// </summary>
		/// <param name="str"></param>
		public QRCodeOptions(string str)
			: this()
		{
			// Prefixes are matched case-insensitively at the start of each segment and need at
			// least one character after them; other segments are skipped. Fields are written
			// directly, so the setters' range checks and cross-property rules do not apply to
			// parsed text.
			if (string.IsNullOrEmpty(str)) return;
			foreach (string s in str.Split(','))
			{
				if (s.Length > 6 && s.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "model=")
					m_Model = (QRCodeModel)Int32.Parse(s.Substring(6), CultureInfo.CurrentCulture);
				else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "err=")
					m_ErrorLevel = (QRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(QRCodeErrorLevel)).
						ConvertFrom(null, CultureInfo.CurrentCulture, s.Substring(4));
				else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "ver=")
					m_Version = Int32.Parse(s.Substring(4), CultureInfo.CurrentCulture);
				else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "mask")
					m_Mask = (QRCodeMask)TypeDescriptor.GetConverter(typeof(QRCodeMask)).ConvertFrom(null,
						CultureInfo.CurrentCulture, s);
				else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "con=")
				{
					// A Con= segment both turns connection on and sets its number, because
					// ToString writes Con= only while Connection is on.
					m_Connection = true;
					m_ConnectionNo = Int32.Parse(s.Substring(4), CultureInfo.CurrentCulture);
				}
				else if (s.Length > 17 && s.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage=")
					m_Encoding = Encoding.GetEncoding(Int32.Parse(s.Substring(17), CultureInfo.CurrentCulture));
				else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "enc=")
					m_Encoding = Encoding.GetEncoding(Int32.Parse(s.Substring(4), CultureInfo.CurrentCulture));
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
			// For example, version 5 with connection number 2 and every other value at its default
			// gives "Ver=5,Con=2,EncodingCodePage=" followed by the code page.
			if (m_Model != QRCodeModel.Model2) str += ",Model=" + (int)m_Model;
			if (m_ErrorLevel != QRCodeErrorLevel.L) str += ",Err=" + m_ErrorLevel;
			if (m_Version != -1) str += ",Ver=" + m_Version;
			if (m_Mask != QRCodeMask.Auto) str += "," + m_Mask;
			if (m_Connection) str += ",Con=" + m_ConnectionNo;
			// The code page is always appended, so str is never empty and Substring(1) only drops
			// the first comma.
			str += ",EncodingCodePage=" + m_Encoding.CodePage;
			if (str.Length == 0) return string.Empty;
			else return str.Substring(1);
		}

		/// <summary>
		/// エラーレベルの取得/設定
		/// </summary>
		[NotifyParentProperty(true), ResDescription("Desc_QRCodeOptions_ErrorLevel"),
		DefaultValue(QRCodeErrorLevel.L)]
		public QRCodeErrorLevel ErrorLevel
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
		/// QRモデルの取得/設定
		/// </summary>
		[ResDescription("Desc_QRCodeOptions_Model"), NotifyParentProperty(true),
		DefaultValue(QRCodeModel.Model2)]
		public QRCodeModel Model
		{
			get { return m_Model; }
			set
			{
				if (m_Model == value) return;
				m_Model = value;
				// Switching to Model1 lowers a larger version to 14, the top of the Model1 range
				// that Version enforces; for example, version 30 becomes 14.
				if (m_Version > 14 && m_Model == QRCodeModel.Model1) m_Version = 14;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// バージョンの取得/設定
		/// </summary>
		[TypeConverter(typeof(NumberConverterAuto)), NotifyParentProperty(true), DefaultValue(-1),
		ResDescription("Desc_QRCodeOptions_Version")]
		public int Version
		{
			get { return m_Version; }
			set
			{
				if (m_Version == value) return;
				// The allowed range depends on the current model: Model1 accepts 1 to 14 and
				// Model2 accepts 1 to 40, and other models are not range-checked. Assigning -1 is
				// silently ignored while Connection is on, so a connected code keeps a concrete
				// version.
				if (value != -1)
				{
					if (m_Model == QRCodeModel.Model1)
						if (value < 1 || value > 14) throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeModel1Version);
					if (m_Model == QRCodeModel.Model2 && (value < 1 || value > 40)) throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeModel2Version);
				}
				else if (m_Connection) return;
				m_Version = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// マスクの取得/設定
		/// </summary>
		[NotifyParentProperty(true), ResDescription("Desc_QRCodeOptions_Mask"),
		DefaultValue(QRCodeMask.Auto)]
		public QRCodeMask Mask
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
		/// 連結コードを追加するかどうかの取得/設定
		/// </summary>
		[NotifyParentProperty(true), ResDescription("Desc_QRCodeOptions_Connection"),
		DefaultValue(false)]
		public bool Connection
		{
			get { return m_Connection; }
			set
			{
				if (m_Connection == value) return;
				m_Connection = value;
				// Turning connection on with version -1 sets version 1. Turning it off leaves both
				// the version and the connection number unchanged.
				if (m_Connection && m_Version == -1) m_Version = 1;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// 連結番号の取得/設定
		/// </summary>
		[NotifyParentProperty(true), ResDescription("Desc_QRCodeOptions_ConnectionNumber"),
		DefaultValue(0)]
		public int ConnectionNumber
		{
			get { return m_ConnectionNo; }
			set
			{
				// With connection on, 0 to 15 is accepted. With it off, any assigned value is
				// discarded and the number is reset to 0, with a notification only if it was not
				// already 0.
				if (m_Connection)
				{
					if (m_ConnectionNo == value) return;
					if (value < 0 || value > 15) throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeConnectionNo);
					m_ConnectionNo = value;
				}
				else
				{
					if (m_ConnectionNo == 0) return;
					m_ConnectionNo = 0;
				}
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// エンコードの取得/設定
		/// </summary>
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.EncodingTypeConverter, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), NotifyParentProperty(true),
		ResDescription("Desc_QRCodeOptions_Encoding")]
		public int EncodingCodePage
		{
			get { return m_Encoding.CodePage; }
			set
			{
				if (m_Encoding.CodePage == value) return;
				m_Encoding = Encoding.GetEncoding(value);
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// エンコードの取得/設定
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Obsolete("Please use EncodingCodePage instead"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		NotifyParentProperty(true)]
		public Encoding Encoding
		{
			get { return m_Encoding; }
			set
			{
				// Null selects the default encoding. Encodings are compared by code page, so
				// another instance with the same code page changes nothing.
				if (value == null && m_Encoding.CodePage == DEFAULT_ENCODING.CodePage ||
					value != null && m_Encoding.CodePage == value.CodePage)
					return;
				m_Encoding = value ?? DEFAULT_ENCODING;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// クローン作成
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Connection is copied before ConnectionNumber; otherwise the number would be
			// discarded and reset to 0. Model is copied before Version, so the version is checked
			// against the copied model's range rather than the default Model2 range.
			QRCodeOptions op = this;
			QRCodeOptions ret = new QRCodeOptions();
			ret.Connection = op.Connection;
			ret.ErrorLevel = op.ErrorLevel;
			ret.ConnectionNumber = op.ConnectionNumber;
			ret.Mask = op.Mask;
			ret.Model = op.Model;
			ret.Version = op.Version;
			ret.EncodingCodePage = op.EncodingCodePage;
			return ret;
		}
	}
}
