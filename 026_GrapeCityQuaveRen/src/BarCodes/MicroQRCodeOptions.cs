using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// QR Code symbology options
	/// </summary>
	public class MicroQRCodeOptions : BarCodeOptionsBase
	{
		private MicroQRCodeErrorLevel m_ErrorLevel;
		private MicroQRVersion m_Version;
		private MicroQRCodeMask m_Mask;
		private Encoding m_Encoding;

		/// <summary>
		/// To define SmartTags.
		/// </summary>
		public MicroQRCodeOptions()
		{
			// Default values: level L, automatic version and mask. ToString returns an empty
			// string only for exactly these values.
			m_ErrorLevel = MicroQRCodeErrorLevel.L;
			m_Version = MicroQRVersion.Auto;
			m_Mask = MicroQRCodeMask.Auto;
			m_Encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		/// Constructor for barcode options.
		/// </summary>
		/// <param name="str">Specifies the properties that succeeded generating barcodes.</param>
		public MicroQRCodeOptions(string str) :
			this()
		{
			if (String.IsNullOrEmpty(str))
				return;
			var strs = str.Split(new[]{','});
			foreach (var s in strs)
			{
				// Err and Ver values are parsed as enum names without regard to case; an unknown
				// name makes Enum.Parse throw.
				if (s.Length > 4 && s.StartsWith("err=", StringComparison.OrdinalIgnoreCase))
					m_ErrorLevel = (MicroQRCodeErrorLevel)Enum.Parse(typeof(MicroQRCodeErrorLevel), s.Substring(4), true);
				else if (s.Length > 4 && s.StartsWith("ver=", StringComparison.OrdinalIgnoreCase))
					m_Version = (MicroQRVersion)Enum.Parse(typeof(MicroQRVersion), s.Substring(4), true);
				else if (s.Length > 4 && s.StartsWith("mask", StringComparison.OrdinalIgnoreCase))
					m_Mask = (MicroQRCodeMask)Enum.Parse(typeof(MicroQRCodeMask), s, true);
				else if (s.Length > 17 && s.StartsWith("encodingcodepage=", StringComparison.OrdinalIgnoreCase))
					m_Encoding = Encoding.GetEncoding(Int32.Parse(s.Substring(17), CultureInfo.CurrentCulture));
			}
		}

		/// <summary>
		/// Indicates whether the current object is equal to the specified object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true - if the specified object is equal to the current object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// Equality compares the option strings, so objects that differ only in ways ToString
			// does not write compare equal.
			return obj != null && obj.ToString() == ToString();
		}

		/// <summary>
		/// Generate the options for barcode string format.
		/// </summary>
		/// <returns>It returns the options for barcode generating.</returns>
		public override string ToString()
		{
			if (m_ErrorLevel == MicroQRCodeErrorLevel.L && m_Version == MicroQRVersion.Auto && m_Mask == MicroQRCodeMask.Auto && m_Encoding.CodePage == DEFAULT_ENCODING.CodePage)
				return string.Empty;
			var sb = new StringBuilder();
			if (m_ErrorLevel != MicroQRCodeErrorLevel.L)
			{
				sb.Append(",Err=");
				sb.Append(m_ErrorLevel);
			}
			if (m_Version != MicroQRVersion.Auto)
			{
				sb.Append(",Ver=");
				sb.Append(m_Version);
			}
			if (m_Mask != MicroQRCodeMask.Auto)
			{
				sb.Append(",");
				sb.Append(m_Mask);
			}
			if (m_Encoding.CodePage != DEFAULT_ENCODING.CodePage)
			{
				sb.Append(",EncodingCodePage=");
				sb.Append(m_Encoding.CodePage);
			}
			// Removes the leading comma of the first entry. The empty-builder case never gets here
			// because of the early return above.
			sb.Remove(0, 1);
			return sb.ToString();
		}

		/// <summary>
		/// Gets or sets QR Code error correcting level.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(MicroQRCodeErrorLevel.L)]
		public MicroQRCodeErrorLevel ErrorLevel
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
		/// Gets or sets the MicroQR Code version.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(MicroQRVersion.Auto)]
		public MicroQRVersion Version
		{
			get
			{
				return m_Version;
			}
			set
			{
				if (m_Version == value)
					return;
				m_Version = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets MicroQR Code masking.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(MicroQRCodeMask.Auto)]
		public MicroQRCodeMask Mask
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
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			// Values are copied through the setters, so a copy that differs from the defaults
			// raises a change notice on the new instance.
			return new MicroQRCodeOptions()
			{
				ErrorLevel = this.ErrorLevel,				
				Mask = this.Mask,
				Version = this.Version,
				EncodingCodePage = this.EncodingCodePage
			};
		}
	}
}
