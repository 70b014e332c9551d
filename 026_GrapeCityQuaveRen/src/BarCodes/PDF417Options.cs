using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// PDF417 Options
	/// </summary>
	public class PDF417Options : BarCodeOptionsBase
	{
		private int m_ErrorLevel;
		private int m_Col;
		private int m_Row;
		private PDF417Type m_Type;
		private Encoding m_Encoding;
		
		/// <summary>
		/// To define SmartTags.
		/// </summary>
		public PDF417Options()
		{
			// -1 marks Column, Row and ErrorLevel as unset, so ToString leaves them out and the
			// generator picks its own value.
			m_Col = m_Row = m_ErrorLevel = -1;
			m_Type = PDF417Type.Normal;
			m_Encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		/// Constructor for barcode options.
		/// </summary>
		/// <param name="str">Specifies the properties that succeeded generating barcodes.</param>
		public PDF417Options(string str) :
			this()
		{
			if (String.IsNullOrEmpty(str))
				return;
			var strs = str.Split(new[] { ',' });
			foreach (var s in strs)
			{
				// Any token shorter than five characters is skipped, so "col=" with no value and
				// other stubs are ignored rather than parsed.
				if (s.Length < 5)
					continue;
				// Only the first three letters are matched, so "Col=5" and "colx5" both set the
				// column; Substring(4) skips a separator of any kind.
				var val = s.Substring(0, 3).ToLower();

				// Values parsed here go straight to the fields, bypassing the range checks in the
				// setters, so an out-of-range number is kept as read.
				if (val == "col")
					m_Col = Int32.Parse(s.Substring(4));
				else if (val == "row")
					m_Row = Int32.Parse(s.Substring(4));
				else if (val == "err")
					m_ErrorLevel = Int32.Parse(s.Substring(4));
				else if (String.Equals(s, "simple", StringComparison.OrdinalIgnoreCase))
					m_Type = PDF417Type.Simple;
				else if (s.Length > 17 && s.StartsWith("encodingcodepage=", StringComparison.OrdinalIgnoreCase))
					m_Encoding = Encoding.GetEncoding(Int32.Parse(s.Substring(17)));
			}
		}

		/// <summary>
		/// Indicates whether the current object is equal to the specified object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true - if the specified object is equal to the current object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// Two options are equal when their option strings match, so two objects holding only
			// default values compare equal because both produce an empty string.
			return obj != null && obj.ToString() == ToString();
		}

		/// <summary>
		/// Generate the options for barcode string format.
		/// </summary>
		/// <returns>It returns the options for barcode generating.</returns>
		public override string ToString()
		{
			// With every value at its default the string is empty; this keeps the empty case from
			// reaching the Remove call on an empty builder.
			if (m_Col == -1 && m_Row == -1 && m_ErrorLevel == -1 && m_Type == PDF417Type.Normal && m_Encoding.CodePage == DEFAULT_ENCODING.CodePage)
				return string.Empty;
			var sb = new StringBuilder();
			if (m_Col != -1)
			{
				sb.Append(",Col=");
				sb.Append(m_Col);
			}
			if (m_Row != -1)
			{
				sb.Append(",Row=");
				sb.Append(m_Row);
			}
			if (m_ErrorLevel != -1)
			{
				sb.Append(",Err=");
				sb.Append(m_ErrorLevel);
			}
			if (m_Type != PDF417Type.Normal)
				sb.Append(",Simple");
			if (m_Encoding.CodePage != DEFAULT_ENCODING.CodePage)
			{
				sb.Append(",EncodingCodePage=");
				sb.Append(m_Encoding.CodePage);
			}
			// Each entry is written with a leading comma; dropping the first gives, for example,
			// "Col=5,Err=2" instead of ",Col=5,Err=2".
			sb.Remove(0, 1);
			return sb.ToString();
		}

		/// <summary>
		/// Gets or sets the error correction level 0-8(default is 0).
		/// </summary>
		[DefaultValue(-1), NotifyParentProperty(true)]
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
				// -1 stays allowed as the unset marker; any other value must be in 0 to 8.
				if (value != -1 && (value < 0 || value > 8))
					throw new BarCodeException(BarCodeException.ErrorCodes.PDF417ErrorLevel);
				m_ErrorLevel = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the vertical cells(Versions being 1-30.)
		/// </summary>
		[DefaultValue(-1), NotifyParentProperty(true)]
		public int Column
		{
			get
			{
				return this.m_Col;
			}
			set
			{
				if (this.m_Col == value)
					return;
				if (value != -1 && (value < 1 || value > 30))
					throw new BarCodeException(BarCodeException.ErrorCodes.PDF417Col);
				this.m_Col = value;
				NotifyChangeValue();
			}
		}
		/// <summary>
		/// Gets or sets the horizontal cells(Versions being 3-90.)
		/// </summary>
		[DefaultValue(-1), NotifyParentProperty(true)]
		public int Row
		{
			get
			{
				return this.m_Row;
			}
			set
			{
				if (this.m_Row == value)
					return;
				if (value != -1 && (value < 3 || value > 90))
					throw new BarCodeException(BarCodeException.ErrorCodes.PDF417Row);
				this.m_Row = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the PDF417 type.
		/// </summary>
		[DefaultValue(PDF417Type.Normal), NotifyParentProperty(true)]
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

		[DefaultValue(65001), NotifyParentProperty(true)]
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
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		internal Encoding Encoding
		{
			get { return m_Encoding; }
			set
			{
				// A null value means the default encoding. The comparison is by code page, so
				// another Encoding object for the same page causes no change notice.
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
			// Values are assigned through the setters. Each setter returns early when the value is
			// already the default, so a default-valued copy raises no change notice.
			return new PDF417Options()
			{
				Column = this.Column,
				ErrorLevel = this.ErrorLevel,
				Row = this.Row,
				Type = this.Type,
				Encoding = this.Encoding
			};
		}
	}
}
