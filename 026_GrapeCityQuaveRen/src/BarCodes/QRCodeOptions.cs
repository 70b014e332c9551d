using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// QR Code symbology options
	/// </summary>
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
		/// To define SmartTags.
		/// </summary>
		public QRCodeOptions()
		{
			// Default values: Model 2, level L, automatic version and mask, no connection.
			// ToString relies on exactly these values to return an empty string.
			m_Model = QRCodeModel.Model2;
			m_ErrorLevel = QRCodeErrorLevel.L;
			m_Version = -1;
			m_Mask = QRCodeMask.Auto;
			m_Connection = false;
			m_ConnectionNo = 0;
			m_Encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		/// Constructor for barcode options.
		/// </summary>
		/// <param name="str">Specifies the properties that succeeded generating barcodes.</param>
		public QRCodeOptions(string str) :
			this()
		{
			if (String.IsNullOrEmpty(str))
				return;
			var strs = str.Split(new[]{','});
			foreach (var s in strs)
			{
				// Each prefix check also demands at least one character after the "=", so "ver="
				// with nothing after it is skipped.
				if (s.Length > 6 && s.StartsWith("model=", StringComparison.OrdinalIgnoreCase))
					m_Model = (QRCodeModel)Int32.Parse(s.Substring(6), CultureInfo.CurrentCulture);
				else if (s.Length > 4 && s.StartsWith("err=", StringComparison.OrdinalIgnoreCase))
					m_ErrorLevel = (QRCodeErrorLevel)Enum.Parse(typeof(QRCodeErrorLevel), s.Substring(4), true);
				else if (s.Length > 4 && s.StartsWith("ver=", StringComparison.OrdinalIgnoreCase))
					m_Version = Int32.Parse(s.Substring(4));
				else if (s.Length > 4 && s.StartsWith("mask", StringComparison.OrdinalIgnoreCase))
					m_Mask = (QRCodeMask)Enum.Parse(typeof(QRCodeMask), s, true);
				else if (s.Length > 4 && s.StartsWith("con=", StringComparison.OrdinalIgnoreCase))
				{
					// A "con=" token turns the connection on, but the version is not forced to 1
					// here the way the Connection setter does it.
					m_Connection = true;
					m_ConnectionNo = Int32.Parse(s.Substring(4));
				}
				else if (s.Length > 17 && s.StartsWith("encodingcodepage=", StringComparison.OrdinalIgnoreCase))
					m_Encoding = Encoding.GetEncoding(Int32.Parse(s.Substring(17)));
				else if (s.Length > 4 && s.StartsWith("enc=", StringComparison.OrdinalIgnoreCase))
					m_Encoding = Encoding.GetEncoding(Int32.Parse(s.Substring(4)));
			}
		}

		/// <summary>
		/// Indicates whether the current object is equal to the specified object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true - if the specified object is equal to the current object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			return obj != null && obj.ToString() == ToString();
		}

		/// <summary>
		/// Generate the options for barcode string format.
		/// </summary>
		/// <returns>It returns the options for barcode generating.</returns>
		public override string ToString()
		{
			if (m_Model == QRCodeModel.Model2 && m_ErrorLevel == QRCodeErrorLevel.L && m_Version == -1 && m_Mask == QRCodeMask.Auto && !m_Connection && m_Encoding.CodePage == DEFAULT_ENCODING.CodePage)
				return string.Empty;
			var sb = new StringBuilder();
			if (m_Model != QRCodeModel.Model2)
			{
				sb.Append(",Model=");
				sb.Append((int)m_Model);
			}
			if (m_ErrorLevel != QRCodeErrorLevel.L)
			{
				sb.Append(",Err=");
				// The error level is written by its enum name, which matches the Enum.Parse call
				// used when reading it back.
				sb.Append(m_ErrorLevel);
			}
			if (m_Version != -1)
			{
				sb.Append(",Ver=");
				sb.Append(m_Version);
			}
			if (m_Mask != QRCodeMask.Auto)
			{
				sb.Append(",");
				sb.Append(m_Mask);
			}
			if (m_Connection)
			{
				sb.Append(",Con=");
				sb.Append(m_ConnectionNo);
			}
			if (m_Encoding.CodePage != DEFAULT_ENCODING.CodePage)
			{
				sb.Append(",EncodingCodePage=");
				sb.Append(m_Encoding.CodePage);
			}
			sb.Remove(0, 1);
			return sb.ToString();
		}

		/// <summary>
		/// Gets or sets QR Code error correcting level.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(QRCodeErrorLevel.L)]
		public QRCodeErrorLevel ErrorLevel
		{
			get
			{
				return m_ErrorLevel;
			}
			set
			{
				if (m_ErrorLevel == value)
					return;
				m_ErrorLevel = value;
				NotifyChangeValue();
			}
		}
		/// <summary>
		/// Gets or sets QR Code model.
		/// </summary>
		[DefaultValue(QRCodeModel.Model2), NotifyParentProperty(true)]
		public QRCodeModel Model
		{
			get
			{
				return m_Model;
			}
			set
			{
				if (m_Model == value)
					return;
				m_Model = value;
				// Model 1 allows versions only up to 14, so switching models clamps a larger
				// version; for example, version 20 becomes 14.
				if (m_Version > 14 && m_Model == QRCodeModel.Model1) // Model 1 but too big vertical sizes (model 2 choosen)
					m_Version = 14;
				NotifyChangeValue();
			}
		}
		/// <summary>
		/// Gets or sets the QR Code version, from 1 to 40 - for model2.
		/// </summary>
		[DefaultValue(-1), NotifyParentProperty(true)]
		public int Version
		{
			get
			{
				return m_Version;
			}
			set
			{
				if (m_Version == value)
					return;
				if (value == -1)
				{
					// While connection is on, the version cannot be cleared back to automatic; the
					// request is ignored without a change notice.
					if (m_Connection)
						return;
				}
				else
				{
					if (m_Model == QRCodeModel.Model1)
					{
						if (value < 1 || value > 14)
							throw new BarCodeException(BarCodeException.ErrorCodes.QRCodeModel1Version);
					}
					if (m_Model == QRCodeModel.Model2)
					{
						if (value < 1 || value > 40)
							throw new BarCodeException(BarCodeException.ErrorCodes.QRCodeModel2Version);
					}
				}
				m_Version = value;
				NotifyChangeValue();
			}
		}
		/// <summary>
		/// Gets or sets QR Code masking.
		/// </summary>
		[DefaultValue(QRCodeMask.Auto), NotifyParentProperty(true)]
		public QRCodeMask Mask
		{
			get
			{
				return m_Mask;
			}
			set
			{
				if (m_Mask == value)
					return;
				m_Mask = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the QR Code connection.
		/// </summary>
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool Connection
		{
			get
			{
				return m_Connection;
			}
			set
			{
				if (m_Connection == value)
					return;
				m_Connection = value;
				// Turning connection on needs a fixed version, so an automatic version becomes 1.
				if (m_Version == -1 && m_Connection)
					m_Version = 1;
				NotifyChangeValue();
			}
		}
		/// <summary>
		/// Gets or sets the QR Code connection order number.
		/// </summary>
		[DefaultValue(0), NotifyParentProperty(true)]
		public int ConnectionNumber
		{
			get
			{
				return m_ConnectionNo;
			}
			set
			{
				// The number is kept only while connection is on (0 to 15). Otherwise any
				// assignment resets it to 0.
				if (m_Connection)
				{
					if (m_ConnectionNo == value)
						return;
					if (value < 0 || value > 15)
						throw new BarCodeException(BarCodeException.ErrorCodes.QRCodeConnectionNo);
					m_ConnectionNo = value;
				}
				else
				{
					if (m_ConnectionNo == 0)
						return;
					m_ConnectionNo = 0;
				}
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the encoding type.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(65001)]
		public int EncodingCodePage
		{
			get { return m_Encoding.CodePage; }
			set
			{
				if (m_Encoding.CodePage == value)
					return;
				m_Encoding = Encoding.GetEncoding(value);
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the encoding type.
		/// </summary>
		[NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		internal Encoding Encoding
		{
			get { return m_Encoding; }
			set
			{
				if (m_Encoding.CodePage == (value ?? DEFAULT_ENCODING).CodePage)
					return;
				m_Encoding = value ?? DEFAULT_ENCODING;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			// Order matters here. Connection is set before ConnectionNumber, or the number would
			// be reset to 0; Model is set before Version so the version range is checked against
			// the copied model.
			return new QRCodeOptions()
			{
				Connection = this.Connection,
				ErrorLevel = this.ErrorLevel,
				ConnectionNumber = this.ConnectionNumber,
				Mask = this.Mask,
				Model = this.Model,
				Version = this.Version,
				EncodingCodePage = this.EncodingCodePage
			};
		}
	}
}
