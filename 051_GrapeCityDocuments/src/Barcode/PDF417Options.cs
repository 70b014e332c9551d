using System;
using System.Globalization;
using System.ComponentModel;

namespace GrapeCity.Documents.Barcode
{
	/// <summary>
	/// Represents the options for the <see cref="EnumBarCodeType.PDF417"/> and <see cref="EnumBarCodeType.MicroPDF417"/> barcodes.
	/// </summary>
	public class PDF417Options : BarCodeOptionsBase
	{
		/// <summary>
		/// -1 means "let the engine choose" for the error level, column count and row count.
		/// </summary>
		private const int DEF_Error = -1;
		private const int DEF_Col = -1;
		private const int DEF_Row = -1;
		private const PDF417Type DEF_Type=PDF417Type.Normal;

        private int _error;
        private int _col;
        private int _row;
        private PDF417Type _type;
        System.Text.Encoding _encoding;

        /// <summary>
        /// Creates a new instance of the <see cref="PDF417Options"/> class.
        /// </summary>
		public PDF417Options()
		{
			_col=DEF_Col;
			_row=DEF_Row;
			_error=DEF_Error;
			_type = DEF_Type;
            _encoding = BarCodeOptionsBase.Utf8Encoding;
		}

        /// <summary>
        /// Creates a new instance of the <see cref="PDF417Options"/> class with the specified string.
        /// </summary>
        /// <param name="str"></param>
        public PDF417Options(string str)
			: this()
		{
            // Repeats the UTF-8 default already set by this(), so an empty string leaves UTF-8 in
            // place.
            _encoding = BarCodeOptionsBase.Utf8Encoding;

			if (string.IsNullOrEmpty(str)) return;

            string[] vals = str.Split(new char[] { ',' });
			foreach (string item in vals)
			{
				// Only the first three characters form the key, and the value starts at index 4.
				// The character at index 3 is skipped whatever it is, so "Col=5" and "col:5" both
				// set 5 columns. The length of at least 5 guarantees at least one value character.
				if (item.Length >= 5)
				{
					string key = item.Substring(0, 3).ToLower(CultureInfo.CurrentCulture) ;
					if (key == "col")
					{
						// The parsed values bypass the property setters, so out-of-range numbers
						// such as "Col=99" are stored without a BarCodeException.
						_col = int.Parse(item.Substring(4), CultureInfo.CurrentCulture);
					}
					else if (key == "row")
					{
						_row = int.Parse(item.Substring(4), CultureInfo.CurrentCulture);
					}
					else if (key == "err")
					{
						_error = int.Parse(item.Substring(4), CultureInfo.CurrentCulture);
					} 
					else if (item.ToLower( CultureInfo.CurrentCulture ) =="simple")
					{
						_type = PDF417Type.Simple;
					}
					else if (item.Length > 17 && item.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage=")
					{
						// This throws if the code page number is unknown to System.Text.Encoding.
						_encoding = System.Text.Encoding.GetEncoding(int.Parse(item.Substring(17), CultureInfo.CurrentCulture));
					}
				}
			}
		}

        /// <summary>
        /// Returns a value that indicates whether the serialization service should serialize the value for this property. (This method is called by a property browser to determine whether a property should be displayed with its default value in bold.)
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerialize()
		{
            // The encoding is compared by code page, so two different UTF-8 instances still count
            // as the default.
            return ((_col != DEF_Col) || (_row != DEF_Row) || (_error != DEF_Error) || (_type != DEF_Type) || !BarCodeOptionsBase.AreEncodingsEqual(_encoding, Utf8Encoding));
		}

		/// <summary>
		/// Resets all the property values for this property set to their default values.
		/// </summary>
		public void Reset()
		{
			_col = DEF_Col;
			_row = DEF_Row;
			_error = DEF_Error;
			_type = DEF_Type;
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
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
		{
			string ret = "";
			if (_col != DEF_Col)
			{
				ret += ",Col=" + _col.ToString();
			}
			if (_row != DEF_Row)
			{
				ret += ",Row=" + _row.ToString();
			}
			if (_error != DEF_Error)
			{
				ret += ",Err=" + _error.ToString();
			}
			if (_type != DEF_Type)
			{
				ret += ",Simple";
			}
			// Only non-UTF-8 encodings are written, which mirrors the "EncodingCodePage=" key the
			// string constructor reads.
			if (_encoding.CodePage != Utf8Encoding.CodePage)
			{
				ret += ",EncodingCodePage=" + _encoding.CodePage.ToString();
			}
			if (ret.Length == 0) return string.Empty;
			// Every part is prefixed with ',', so the leading comma is dropped. For example, Col 5
			// and Row 10 give "Col=5,Row=10".
			return ret.Substring(1);
		}

        /// <summary>
        /// Gets or sets the error correction level.
        /// </summary>
		[DefaultValue(DEF_Error)]
		public int ErrorLevel
		{
			get { return _error; }
			set
			{
				if (_error == value) return;
				// The valid values are -1 (automatic) or 0..8.
				if ((value < -1) || (value > 8))
				{
					throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417ErrorLevel);
				}
				_error = value;
                NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the number of columns shown.
		/// </summary>
		[DefaultValue(DEF_Col)]
		public int Column
		{
			get { return _col; }
			set
			{
				if (_col == value) return;
				// The valid values are -1 (automatic) or 1..30 columns.
				if (value != -1)
				{
					if ((value < 1) || (value > 30))
					{
						throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417Col);
					}
				}
				_col = value;
                NotifyChangeValue();
			}
		}
	

		/// <summary>
		/// Gets or sets the number of rows shown.
		/// </summary>
		[DefaultValue(DEF_Row)]
		public int Row
		{
			get { return _row; }
			set
			{
				if (_row == value) return;
				// The valid values are -1 (automatic) or 3..90 rows.
				if (value != -1)
				{
					if ((value < 3) || (value > 90))
					{
						throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417Row);
					}
				}
				_row = value;
                NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the format of PDF417.
		/// </summary>
		[DefaultValue(DEF_Type)]
		public PDF417Type Type
		{
			get { return _type; }
			set
			{
				if (_type == value) return;
				_type = value;
                NotifyChangeValue();
			}
		}

        internal System.Text.Encoding Encoding
        {
            get { return _encoding; }
            set
            {
                // Setting null stores UTF-8. A value with the same code page as the current one
                // changes nothing and raises no notification.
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
			PDF417Options dest = new PDF417Options();
			dest.AssignFrom(this);
			return dest;
		}

        /// <summary>
        /// Copies the property values of the specified options to this instance.
        /// </summary>
        /// <param name="source">The options to copy from.</param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			PDF417Options src = source as PDF417Options;
			if (src == null) return;
			this._col = src._col;
			this._error = src._error;
			this._row = src._row		;
            // The Encoding reference is shared with the source, not duplicated.
            this._encoding = src._encoding;
			this._type = src._type	;
			this.NotifyChangeValue();
		}

        internal override void ApplyToEngine(BarEngine barEngine)
        {
            if (barEngine == null) return;
            barEngine.PDF417Col = this.Column;
            barEngine.PDF417Row = this.Row;
            barEngine.PDF417Type = (int)this.Type;
            barEngine.PDF417ErrorLevel = this.ErrorLevel;
        }
	}
}
