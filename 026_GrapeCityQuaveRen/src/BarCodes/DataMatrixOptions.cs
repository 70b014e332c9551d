using System;
using System.Text;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// Represents the options for Data Matrix Barcode in string representation.
	/// </summary>
	/// <remarks>
	/// The options are given as comma-delimited key-value pairs.
	/// <list type="table">
	///		<listheader>
	///			<term>Key</term>
	///			<description>Value</description>
	///		</listheader>
	///		<item>
	///			<term><c>EccMode</c></term>
	///			<description>
	///			<see cref="DataMatrixEccMode"/> enumeration value.
	///			Default = ECC200.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>Ecc200SymbolSize</c></term>
	///			<description>
	///			<see cref="DataMatrixEcc200SymbolSize"/> enumeration value.
	///			Default = SquareAuto.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>Ecc200EncodingMode</c></term>
	///			<description>
	///			<see cref="DataMatrixEcc200EncodingMode"/> enumeration value.
	///			Default = Auto.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>Ecc000_140SymbolSize</c></term>
	///			<description>
	///			<see cref="DataMatrixEcc000_140SymbolSize"/> enumeration value.
	///			Default = Auto.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>StructuredAppend</c></term>
	///			<description>
	///			Whether to use structured append or not.
	///			Boolean value.
	///			Default = False.
	///			<b>Must be used with <see cref="StructureNumber"/> and <see cref="FileIdentifier"/> options.</b>
	///			Reader Initialisation cannot be used as structured append trailer is required.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>StructureNumber</c></term>
	///			<description>
	///			The structure number, from 0 to 15.
	///			Default = 0.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>FileIdentifier</c></term>
	///			<description>
	///			The file identifier, from 0 to 254.
	///			Default = 0.
	///			<b>All the symbols in a given structured append group should have the same file identifier.</b>
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>EncodingCodePage</c></term>
	///			<description>
	///			Encoding of barcode.
	///			Int32 value.
	///			Default = 65001 (UTF8).
	///			</description>
	///		</item>
	/// </list>
	/// <para>
	/// <b>Note:</b>
	/// </para>
	/// <list type="bullet">
	///		<item>
	///		<see cref="DataMatrixEccMode.ECC000"/>, <see cref="DataMatrixEccMode.ECC050"/>, <see cref="DataMatrixEccMode.ECC080"/>, <see cref="DataMatrixEccMode.ECC100"/>, <see cref="DataMatrixEccMode.ECC140"/>
	/// for <see cref="DataMatrixOptions.EccMode"/> are supported,
	/// for which the options <see cref="DataMatrixOptions.Ecc200SymbolSize"/> and <see cref="DataMatrixOptions.Ecc200EncodingMode"/>
	/// are not supported.
	///		</item>
	///		<item>
	///		<see cref="DataMatrixEccMode.ECC200"/> for <see cref="DataMatrixOptions.EccMode"/> is supported,
	/// for which the option <see cref="DataMatrixOptions.Ecc000_140SymbolSize"/> is not supported.
	///		</item>
	/// </list>
	/// </remarks>
	public class DataMatrixOptions : BarCodeOptionsBase
	{
		internal const string EccModePropertyName = "EccMode";
		internal const string Ecc200SymbolSizePropertyName = "Ecc200SymbolSize";
		internal const string Ecc200EncodingModePropertyName = "Ecc200EncodingMode";
		internal const string Ecc000_140SymbolSizePropertyName = "Ecc000_140SymbolSize";
		internal const string StructuredAppendPropertyName = "StructuredAppend";
		internal const string StructureNumberPropertyName = "StructureNumber";
		internal const string FileIdentifierPropertyName = "FileIdentifier";
		internal const string EncodingPropertyName = "EncodingCodePage";

		private DataMatrixEccMode _eccMode;
		private DataMatrixEcc200SymbolSize _ecc200SymbolSize;
		private DataMatrixEcc200EncodingMode _ecc200EncodingMode;
		private DataMatrixEcc000_140SymbolSize _ecc000_140SymbolSize;
		private bool _structuredAppend;
		private int _structureNumber;
		private byte _fileIdentifier;
		internal const char FUNC1 = '\u2000';   // This is 8192 in decimal so will not conflict with any standard ASCII values.
		internal const char Macro05 = '\u2004'; // This is 8196 in decimal so will not conflict with any standard ASCII values or FNC1 use above.
		internal const char Macro06 = '\u2005'; // This is 8197 in decimal so will not conflict with any standard ASCII values or FNC1 or Macro05 use above.
		private Encoding _encoding;

		/// <summary>
		/// Initializes a new instance of Data Matrix Barcode options with default settings.
		/// </summary>
		public DataMatrixOptions()
		{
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
		/// Initializes a new instance of Data Matrix Barcode options from comparable string representation.
		/// </summary>
		/// <param name="str"><c>String</c> representation of the options.</param>
		public DataMatrixOptions(string str) : this()
		{
			// Null or empty input keeps every default, matching ToString, which returns an empty
			// string for the default options.
			if (string.IsNullOrEmpty(str))
				return;

			// Splitting on ',' leaves the ", " separator from ToString as a leading space in each
			// later segment; IndexOf still finds the key after that space.
			string[] strs = str.Split(',');
			int index;
			foreach (string s in strs)
			{
				// Every check below runs on each segment, and IndexOf matches the key anywhere in
				// it, so a segment can be read by more than one key; a value part that contains
				// another key's name will also be parsed by that key.
				if ((index = s.IndexOf(EccModePropertyName, StringComparison.OrdinalIgnoreCase)) >= 0)
					_eccMode = (DataMatrixEccMode)Enum.Parse(typeof(DataMatrixEccMode), s.Substring(index + EccModePropertyName.Length + 1), true);
				if ((index = s.IndexOf(Ecc200SymbolSizePropertyName, StringComparison.OrdinalIgnoreCase)) >= 0)
					_ecc200SymbolSize = (DataMatrixEcc200SymbolSize)Enum.Parse(typeof(DataMatrixEcc200SymbolSize), s.Substring(index + Ecc200SymbolSizePropertyName.Length + 1), true);
				if ((index = s.IndexOf(Ecc200EncodingModePropertyName, StringComparison.OrdinalIgnoreCase)) >= 0)
					_ecc200EncodingMode = (DataMatrixEcc200EncodingMode)Enum.Parse(typeof(DataMatrixEcc200EncodingMode), s.Substring(index + Ecc200EncodingModePropertyName.Length + 1), true);
				if ((index = s.IndexOf(Ecc000_140SymbolSizePropertyName, StringComparison.OrdinalIgnoreCase)) >= 0)
					_ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)Enum.Parse(typeof(DataMatrixEcc000_140SymbolSize), s.Substring(index + Ecc000_140SymbolSizePropertyName.Length + 1), true);
				if ((index = s.IndexOf(StructuredAppendPropertyName, StringComparison.OrdinalIgnoreCase)) >= 0)
					_structuredAppend = bool.Parse(s.Substring(index + StructuredAppendPropertyName.Length + 1));
				if ((index = s.IndexOf(StructureNumberPropertyName, StringComparison.OrdinalIgnoreCase)) >= 0)
					_structureNumber = int.Parse(s.Substring(index + StructureNumberPropertyName.Length + 1));
				if ((index = s.IndexOf(FileIdentifierPropertyName, StringComparison.OrdinalIgnoreCase)) >= 0)
					_fileIdentifier = byte.Parse(s.Substring(index + FileIdentifierPropertyName.Length + 1));
				if ((index = s.IndexOf(EncodingPropertyName, StringComparison.OrdinalIgnoreCase)) >= 0)
					_encoding = Encoding.GetEncoding(int.Parse(s.Substring(index + EncodingPropertyName.Length + 1)));
			}
		}

		/// <summary>
		/// Returns comparable string representation of the options.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// default?
			if (_eccMode == DataMatrixEccMode.ECC200 &&
				_ecc200SymbolSize == DataMatrixEcc200SymbolSize.SquareAuto &&
				_ecc200EncodingMode == DataMatrixEcc200EncodingMode.Auto &&
				_ecc000_140SymbolSize == DataMatrixEcc000_140SymbolSize.Auto &&
				_structuredAppend == false &&
				_structureNumber == 0 &&
				_fileIdentifier == 0 &&
				_encoding.CodePage == DEFAULT_ENCODING.CodePage)
				return string.Empty;

			// Only non-default values are written, and each one with a leading ", ", so the form
			// stays short and equal options give the same text.
			StringBuilder sb = new StringBuilder();
			if (_eccMode != DataMatrixEccMode.ECC200)
				sb.AppendFormat(", {0}={1}", EccModePropertyName, _eccMode);
			if (_ecc200SymbolSize != DataMatrixEcc200SymbolSize.SquareAuto)
				sb.AppendFormat(", {0}={1}", Ecc200SymbolSizePropertyName, _ecc200SymbolSize);
			if (_ecc200EncodingMode != DataMatrixEcc200EncodingMode.Auto)
				sb.AppendFormat(", {0}={1}", Ecc200EncodingModePropertyName, _ecc200EncodingMode);
			if (_ecc000_140SymbolSize != DataMatrixEcc000_140SymbolSize.Auto)
				sb.AppendFormat(", {0}={1}", Ecc000_140SymbolSizePropertyName, _ecc000_140SymbolSize);
			if (_structuredAppend != false)
				sb.AppendFormat(", {0}={1}", StructuredAppendPropertyName, _structuredAppend);
			if (_structureNumber != 0)
				sb.AppendFormat(", {0}={1}", StructureNumberPropertyName, _structureNumber);
			if (_fileIdentifier != 0)
				sb.AppendFormat(", {0}={1}", FileIdentifierPropertyName, _fileIdentifier);
			if (_encoding.CodePage != DEFAULT_ENCODING.CodePage)
				sb.AppendFormat(", {0}={1}", EncodingPropertyName, _encoding.CodePage);

			// Removes the leading ", " of the first pair; at least one pair is present because the
			// all-default case already returned.
			return sb.Remove(0, 2).ToString();
		}

		/// <summary>
		/// Determines whether two options are equal in value.
		/// </summary>
		/// <param name="obj">The target to compare.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equality goes through the text form, so any object whose ToString gives the same
			// text is treated as equal, including one of another type; two all-default instances
			// both give an empty string.
			return obj != null && obj.ToString() == ToString();
		}

		/// <summary>
		/// Gets or sets a value specifying the <see cref="DataMatrixEccMode"/>,
		/// and its default value is <see cref="DataMatrixEccMode.ECC200"/>.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(DataMatrixEccMode.ECC200)]
		public DataMatrixEccMode EccMode
		{
			get { return _eccMode; }
			set
			{
				if (_eccMode != value)
				{
					_eccMode = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value specifying the <see cref="DataMatrixEcc200SymbolSize"/>,
		/// and its default value is <see cref="DataMatrixEcc200SymbolSize.SquareAuto"/>.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(DataMatrixEcc200SymbolSize.SquareAuto)]
		public DataMatrixEcc200SymbolSize Ecc200SymbolSize
		{
			get { return _ecc200SymbolSize; }
			set
			{
				if (_ecc200SymbolSize != value)
				{
					_ecc200SymbolSize = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value specifying the <see cref="DataMatrixEcc200EncodingMode"/>,
		/// and its default value is <see cref="DataMatrixEcc200EncodingMode.Auto"/>.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(DataMatrixEcc200EncodingMode.Auto)]
		public DataMatrixEcc200EncodingMode Ecc200EncodingMode
		{
			get { return _ecc200EncodingMode; }
			set
			{
				if (_ecc200EncodingMode != value)
				{
					_ecc200EncodingMode = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value specifying the <see cref="DataMatrixEcc000_140SymbolSize"/>,
		/// and its default value is <see cref="DataMatrixEcc000_140SymbolSize.Auto"/>.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(DataMatrixEcc000_140SymbolSize.Auto)]
		public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize
		{
			get { return _ecc000_140SymbolSize; }
			set
			{
				if (_ecc000_140SymbolSize != value)
				{
					_ecc000_140SymbolSize = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether to use structured append or not, and its default value is <c>false</c>.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(false)]
		public bool StructuredAppend
		{
			get { return _structuredAppend; }
			set
			{
				if (_structuredAppend != value)
				{
					_structuredAppend = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Gets or sets the structure number, from 0 to 15, and its default value is 0.
		/// </summary>
		/// <exception cref="BarCodeException"><c>DataMatrixStructureNumber</c></exception>
		[NotifyParentProperty(true)]
		[DefaultValue(0)]
		public int StructureNumber
		{
			get { return _structureNumber; }
			set
			{
				if (_structureNumber != value)
				{
					// The range is checked only when the value changes, so setting the current
					// value never throws.
					if (value < 0 || value > 15)
						throw new BarCodeException(BarCodeException.ErrorCodes.DataMatrixStructureNumber);
					_structureNumber = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Gets or sets the file identifier, from 0 to 254, and its default value is 0.
		/// </summary>
		/// <remarks>All the symbols in a given structured append group should have the same file identifier.</remarks>
		/// <exception cref="BarCodeException"><c>DataMatrixFileIdentifier</c></exception>
		[NotifyParentProperty(true)]
		[DefaultValue((byte)0)]
		public byte FileIdentifier
		{
			get { return _fileIdentifier; }
			set
			{
				if (_fileIdentifier != value)
				{
					// A byte cannot go below 0 or above 255, so 255 is the only value outside the
					// documented range of 0 to 254.
					if (value == 255)
						throw new BarCodeException(BarCodeException.ErrorCodes.DataMatrixFileIdentifier);
					_fileIdentifier = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Gets or sets encoding of barcode.
		/// <para>Default is 65001 (UTF8).</para>
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(65001)]
		public int EncodingCodePage
		{
			get { return _encoding.CodePage; }
			set
			{
				// Comparison is by code page number, so assigning the current code page raises no
				// change notification and makes no new Encoding.
				if (_encoding.CodePage != value)
				{
					_encoding = Encoding.GetEncoding(value);
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// <para style="word-wrap: break-word; width: 300px">Gets or sets encoding of barcode.</para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal Encoding Encoding
		{
			get { return _encoding; }
			set
			{
				if (_encoding != value)
				{
					// Null stands for the default encoding; two different Encoding objects with
					// the same code page are not treated as a change.
					if (_encoding.CodePage != (value ?? DEFAULT_ENCODING).CodePage)
					{
						_encoding = value ?? DEFAULT_ENCODING;
						NotifyChangeValue();
					}
				}
			}
		}

		/// <summary>
		/// Clones the current instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Properties go through the setters, so their range checks run again; a value the
			// string constructor let in without checks makes Clone throw. The new instance raises
			// change notifications as its properties are assigned.
			return new DataMatrixOptions() {
				Ecc000_140SymbolSize = this.Ecc000_140SymbolSize,
				Ecc200EncodingMode = this.Ecc200EncodingMode,
				Ecc200SymbolSize = this.Ecc200SymbolSize,
				EccMode = this.EccMode,
				FileIdentifier = this.FileIdentifier,
				StructureNumber = this.StructureNumber,
				StructuredAppend = this.StructuredAppend,
				EncodingCodePage = this.EncodingCodePage,
			};
		}
	}
}
