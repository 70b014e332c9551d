using System;
using System.Globalization;
using System.ComponentModel;

namespace GrapeCity.Documents.Barcode
{
	/// <summary>
	/// Represents the options of the format <see cref="EnumBarCodeType.QRCode"/> and <see cref="EnumBarCodeType.MicroQR"/>.
	/// </summary>
	public class QRCodeOptions : BarCodeOptionsBase
	{
		private const QRCodeModel DEF_Model = QRCodeModel.Model2;
		private const QRCodeErrorLevel DEF_Err = QRCodeErrorLevel.Low;
		private const int DEF_Version = -1;
		private const QRCodeMask DEF_Mask = QRCodeMask.Auto;
		private const bool DEF_Con = false;
		private const int DEF_ConNo = 0;

		private QRCodeErrorLevel _err;
		private QRCodeModel _model;
		private int _ver;
		private QRCodeMask _mask;
		private bool _con;
		private int _conNo;
        System.Text.Encoding _encoding;
        /// <summary>
        /// Creates a new instance of the <see cref="QRCodeOptions"/> class.
        /// </summary>
        public QRCodeOptions()
		{
			_model = DEF_Model;
			_err = DEF_Err;				
			_ver = DEF_Version;
			_mask = DEF_Mask;
			_con = DEF_Con;
			_conNo = DEF_ConNo;
            _encoding = BarCodeOptionsBase.Utf8Encoding;
        }

        /// <summary>
        /// Returns a value that indicates whether the serialization service should serialize the value for this property. (This method is called by a property browser to determine whether a property should be displayed with its default value in bold.)
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerialize()
		{
			return ((_model != DEF_Model) || (_err != DEF_Err) || (_ver != DEF_Version) || (_mask != DEF_Mask) || (_con != DEF_Con) || (_conNo != DEF_ConNo) || !BarCodeOptionsBase.AreEncodingsEqual(_encoding, Utf8Encoding));
		}

        /// <summary>
        /// Resets all the property values for this property set to their default values.
        /// </summary>
        public void Reset()
		{
			_model = DEF_Model;
			_err = DEF_Err;				
			_ver = DEF_Version;
			_mask = DEF_Mask;
			_con = DEF_Con;
			_conNo = DEF_ConNo;
            _encoding = BarCodeOptionsBase.Utf8Encoding;
        }

        /// <summary>
        /// Returns a value that indicates whether the serialization service should serialize the <see cref="Encoding"/> value for this property. (This method is called by a property browser to determine whether a property should be displayed with its default value in bold.)
        /// </summary>
        /// <returns></returns>
        protected bool ShouldSerializeEncoding()
        {
            return !BarCodeOptionsBase.IsDefaultEncoding(_encoding);
        }

        /// <summary>
        /// Resets all the <see cref="Encoding"/> properties value for this property set to their default values.
        /// </summary>
        protected void ResetEncoding()
        {
            _encoding = BarCodeOptionsBase.Utf8Encoding;
        }


        /// <summary>
        /// Creates a new instance of the <see cref="QRCodeOptions"/> class with the specified string.
        /// </summary>
        ///	<param name="str">A string that specifies the Barcode properties.</param>
        /// <format type="text/html">
        /// <![CDATA[
        /// <div class="remarks">
        ///  Default value include:
        ///  <code>
        /// Model="2"
        /// Err="Low"
        /// Ver="-1"
        /// Mask="Auto"
        /// Con="False"
        /// ConNo="0"
        /// </code>
        /// For example:
        /// <br />
        /// <br />
        /// <code>
        /// "Model=2,Err=Low,Ver=-1"
        /// </code>
        /// Each field is divided by ",".
        ///<br />
        ///<strong>Field</strong>
        /// <table>
        /// <tr>
        /// <td>Model</td>
        /// <td>Specifies the QR code symbol model. The value takes one of the following values.
        ///	0 (Auto), 1 (Model1), 2 (Model2)
        /// </td>
        /// </tr>
        /// <tr>
        /// <td>Err</td>
        /// <td>Specifies the error correction level of the QR code symbol. Six errors can be corrected when Maximum. The value takes one of the following values.
        /// Low (about 7% can be corrected), Middle (about 15% can be corrected), High (about 25% can be corrected), Maximum (about 30% can be corrected)
        /// </td>
        /// </tr>
        /// <tr>
        /// <td>Ver</td>
        /// <td>Specifies the version of the QR code symbol. The value takes one of the following values.
        /// -1 (Automatically set the optimum version), 1 thru 40 (Set the QR code symbol version of the value specified),
        /// </td>
        /// </tr>
        /// <tr>
        /// <td>Mask</td>
        /// <td>Specifies the mask pattern of the QR code symbol. The value takes one of the following values.
        /// Auto (Automatically set the optimum pattern), Pattern0, Pattern1, Pattern2, Pattern3, Pattern4, Pattern5, Pattern6, Pattern7,
        /// </td>
        /// </tr>
        /// <tr>
        /// <td>Con</td>
        /// <td>Specifies whether to issue a structured append QR code symbol. To issue a structured append symbol, set True and specify 0 to 15 (sequence of this symbol) for number of the structured append. ConNo is the number that distinguishes each structured-appended symbol.
        /// False, True
        /// </td>
        /// </tr>
        /// <tr>
        /// <td>ConNo</td>
        /// <td>Specifies the structured append information field for a QR code symbol to be read in combination with other symbols.
        /// </td>
        /// </tr>
        /// <tr>
        /// <td>EncodingCodePage</td>
        /// <td>Specifies the default encoding used in the barcode properties.
        /// </td>
        /// </tr>
        /// </table>
        /// </div>
        /// ]]>
        /// </format>
        public QRCodeOptions(string str)
			:this()
		{
            // When the options come from a string, the default encoding is code page 932, not
            // UTF-8. ToString therefore writes "EncodingCodePage=932" for such an instance unless
            // the string overrides the encoding.
            _encoding = System.Text.Encoding.GetEncoding(932);

            if (string.IsNullOrEmpty(str)) return;

            string[] ary = str.Split(new char[] { ',' });
			foreach (string item in ary)
			{
				// The prefixes are matched case-insensitively. Each length check requires at least
				// one character after the prefix.
				if ((item.Length > 6) && (item.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "model="))
				{
					// The number is cast straight to QRCodeModel, so undefined numbers are stored
					// without a check.
					_model = (QRCodeModel)int.Parse((item.Substring(6)), CultureInfo.CurrentCulture);
				}
				else if ((item.Length > 4) && (item.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "err="))
				{
					// The converter reads enum names, such as "High", using the current culture.
					// An unknown name throws.
					_err = (QRCodeErrorLevel)(TypeDescriptor.GetConverter(typeof(QRCodeErrorLevel)).ConvertFrom(null, CultureInfo.CurrentCulture, item.Substring(4)));
				}
				else if ((item.Length > 4) && (item.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "ver="))
				{
					// The parsed version is stored without the Model1/Model2 range checks that the
					// Version setter applies.
					_ver = int.Parse((item.Substring(4)), CultureInfo.CurrentCulture);
				}
				else if ((item.Length > 4) && (item.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "mask"))
				{
					// The whole item, for example "Pattern3", is converted, not the text after a
					// prefix. The item must be exactly a QRCodeMask name.
					_mask = (QRCodeMask)(TypeDescriptor.GetConverter(typeof(QRCodeMask)).ConvertFrom(null, CultureInfo.CurrentCulture, item));
				}
				else if ((item.Length > 4) && (item.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "con="))
				{
					// "Con=True" or "Con=False" sets structured append; a number turns it on and sets
					// the number. The number is stored without the 0..15 check, and a version of -1
					// is not raised to 1 here.
					string conText = item.Substring(4);
					bool conFlag;
					if (bool.TryParse(conText, out conFlag))
					{
						_con = conFlag;
					}
					else
					{
						_con = true;
						_conNo = int.Parse(conText, CultureInfo.CurrentCulture);
					}
				}
				else if ((item.Length > 6) && (item.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "conno="))
				{
					_conNo = int.Parse(item.Substring(6), CultureInfo.CurrentCulture);
				}
				else if ((item.Length > 17) && (item.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage="))
				{
					_encoding = System.Text.Encoding.GetEncoding(int.Parse(item.Substring(17), CultureInfo.CurrentCulture));
				}
				else if ((item.Length > 4) && (item.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "enc="))
				{
					// "Enc=" is a shorter alias for "EncodingCodePage=". Whichever of the two
					// comes last in the string wins.
					_encoding = System.Text.Encoding.GetEncoding(int.Parse(item.Substring(4), CultureInfo.CurrentCulture));
				}
			}
		}

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns></returns>
		public override string ToString()
		{
			string ret = "";
			if (_model != DEF_Model)
			{
				ret += ",Model=" + ((int)_model).ToString();
			}
			if (_err != DEF_Err)
			{
				ret += ",Err=" + _err.ToString();
			}
			if (_ver != DEF_Version)
			{
				ret += ",Ver=" + _ver.ToString();
			}
			if (_mask != DEF_Mask)
			{
				// The mask is written as its bare name without a key, matching how the constructor
				// parses it.
				ret += "," + _mask.ToString();
			}
			if (_con)
			{
				// "Con=n" appears only while Connection is on. A number left over after Connection
				// was turned off is not written.
				ret += ",Con=" + _conNo.ToString();
			}

			if (_encoding.CodePage != BarCodeOptionsBase.Utf8Encoding.CodePage)
			{
                ret += ",EncodingCodePage=" + _encoding.CodePage.ToString();
			}
			if (ret.Length == 0) return string.Empty;
			return ret.Substring(1);
		}


		/// <summary>
		/// Gets or sets the QR code symbol error.
		/// </summary>
		[DefaultValue(DEF_Err)]
		public QRCodeErrorLevel ErrorLevel
		{
			get { return _err; }
			set
			{
				if (_err == value) return;
				_err = value;
                NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the QR code model. 
		/// </summary>
		[DefaultValue(DEF_Model)]
		public QRCodeModel Model
		{
			get { return _model; }
			set
			{
				if (_model == value) return;
				// Model1 supports versions only up to 14, so switching to Model1 lowers a larger
				// version to 14. Switching back to Model2 does not restore it.
				if (_ver > 14)
				{
					if (value == QRCodeModel.Model1)
					{
						_ver = 14;
					}
				}
				_model = value;
                NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the version. 
		/// </summary>
		[DefaultValue(DEF_Version)]
		public int Version
		{
			get { return _ver; }
			set
			{
				if (_ver == value) return;
				if (value != -1)
				{
					// The range depends on the current model: 1..14 for Model1 and 1..40 for
					// Model2. Any other model value skips the range check.
					if (_model == QRCodeModel.Model1)
					{
						if ((value < 1) || (value > 14))
							throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeModel1Version);
					}
					if (_model == QRCodeModel.Model2)
					{
						if ((value < 1) || (value > 40))
							throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeModel2Version);
					}
				}
				else
				{
					// Automatic version (-1) is refused without an error while structured append
					// is on, so the version stays fixed.
					if (_con == true)
						return;
				}
				_ver = value;
                NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the QR code symbol mask pattern shape.
		/// </summary>
		[DefaultValue(DEF_Mask)]
		public QRCodeMask Mask
		{
			get { return _mask; }
			set
			{
				if (_mask == value) return;
				_mask = value;
                NotifyChangeValue();
			}
		}

		/// <summary>
		/// Indicates whether to issue a structured append QR code symbol.
		/// To issue a structured append symbol, set True and specify 0 to 15
		/// (sequence of this symbol) for number of the structured append.
		/// ConNumber is the number that distinguishes each structured-appended
		/// symbol.
		/// </summary>
		[DefaultValue(DEF_Con)]
		public bool Connection
		{
			get { return _con; }
			set
			{
				if (_con == value) return;
				_con = value;
				// Structured append needs a fixed version, so an automatic version becomes 1 when
				// the option is turned on.
				if ((_con) && (_ver == -1))
				{
					_ver = 1;
				}
                NotifyChangeValue();
			}
		}


		/// <summary>
		/// Gets or sets the number of structured append.
		/// </summary>
		[DefaultValue(DEF_ConNo)]
		public int ConnectionNumber
		{
			get { return _conNo; }
			set
			{
				// The range 0..15 is enforced only while Connection is on. With Connection off,
				// any value is stored as 0.
				if (_con)
				{
					if (_conNo == value) return;

					if ((value < 0) || (value > 15))
					{
						throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeConnectionNo);
					}
					_conNo = value;
				}
				else
				{
					if (_conNo == 0) return;
					_conNo = 0;
				}
				NotifyChangeValue();
			}
		}

        int CodePage
        {
            get { return _encoding.CodePage; }
            set
            {
                // The code page is compared rather than the instance, to avoid a redundant
                // notification. An unknown code page makes GetEncoding throw.
                if (_encoding.CodePage == value) return;
                _encoding = System.Text.Encoding.GetEncoding(value);
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the default encoding used in the barcode properties. 
        /// </summary>
        public System.Text.Encoding Encoding
        {
            get { return _encoding; }
            set
            {
                if (BarCodeOptionsBase.TrySetEncoding(ref _encoding, value))
                {
                    NotifyChangeValue();
                }
            }
        }

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// The cloned object directly links to the property objects owned by original object.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			QRCodeOptions dest = new QRCodeOptions();
			dest.AssignFrom(this);
			return dest;
		}

        /// <summary>
        /// Copies the property values of the specified options to this instance.
        /// </summary>
        /// <param name="source">The options to copy from.</param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			QRCodeOptions src = source as QRCodeOptions;
			if (src == null) return;
			// The fields are copied directly, so combinations the setters would refuse, such as a
			// version above 14 with Model1, are copied as they are.
			this._con = src._con;
			this._conNo = src._conNo;
            this._encoding = src._encoding;
			this._err = src._err;
            this._mask = src._mask;
			this._model = src._model;
			this._ver = src._ver;
            this.NotifyChangeValue();
		}

        internal override void ApplyToEngine(BarEngine barEngine)
        {
            if (barEngine == null) return;
            // The enums are passed to the engine as their underlying integers.
            barEngine.QRErrorLevel = (int)this.ErrorLevel;
            barEngine.QRCodeModel = (int)this.Model;
            barEngine.QRVersion = this.Version;
            barEngine.QRCodeMask = (int)this.Mask;
            barEngine.QRConnection = this.Connection;
            barEngine.QRConnectionNo = this.ConnectionNumber;
            barEngine.QRCodeEncoding = this.Encoding;
        }
	}
}
