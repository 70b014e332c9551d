using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing.Design;


namespace GrapeCity.Documents.Barcode
{
	/// <summary>
	/// Represents the options for <see cref="EnumBarCodeType.Code49"/> barcodes.
	/// </summary>
	public class Code49Options : BarCodeOptionsBase
	{
		/// <summary>
		/// Default used by the DefaultValue attribute on Grouping; the constructor and Reset must
		/// match it.
		/// </summary>
		private const bool DEF_Grouping = false;
		private const int DEF_GroupNumber = 0;

		private bool _grouping;
		private int _groupNumber;

		/// <summary>
		/// Creates a new instance of the <see cref="Code49Options"/> class.
		/// </summary>
		public Code49Options()
		{
			_grouping = false;
			_groupNumber = 0;
		}


		/// <summary>
		/// Creates a new instance of the <see cref="Code49Options"/> class with the specified string.
		/// </summary>
		/// <param name="str"></param>
		public Code49Options(string str) : this()
		{
			if (string.IsNullOrEmpty(str)) return;

            // Items are comma-separated and case-insensitive. Any item that is not "Group=n" is
            // ignored without an error.
            string[] vals = str.Split(new char[] { ',' });
			foreach (string item in vals)
			{
				// The length must exceed 6 so that a value follows the prefix. "group=" on its own
				// is skipped.
				if ((item.Length > 6) && (item.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "group="))
				{
					// Grouping is turned on before Group is assigned because the Group setter
					// discards the number while grouping is off. The setter also enforces the 0..8
					// range, so "Group=9" throws a BarCodeException, and a non-numeric value
					// throws from int.Parse.
					_grouping = true;
					Group = int.Parse(item.Substring(6), CultureInfo.CurrentCulture);
				}
			}
		}

		/// <summary>
		/// Returns a value that indicates whether the serialization service should serialize the value for this property. (This method is called by a property browser to determine whether a property should be displayed with its default value in bold.)
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerialize()
		{
			// True when either field differs from its default of false/0.
			return ((_grouping) || (_groupNumber != 0));
		}

		/// <summary>
		/// Resets all the property values for this property set to their default values.
		/// </summary>
		public void Reset()
		{
			_groupNumber = 0;
			_grouping = false;
		}

		/// <summary>
		/// Returns a string that represents the current object. 
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The number is written only when grouping is on, so a non-grouped instance serializes
			// to an empty string.
			if (_grouping)
			{
                return "Group=" + _groupNumber.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Gets or sets a value indicates whether the barcode reader supports the compression code repeat data format.
		/// </summary>
		[DefaultValue(DEF_Grouping)]
		public bool Grouping
		{
			get { return _grouping; }
			set
			{
				if (_grouping == value) return;
				_grouping = value;
				// Turning grouping off also clears the number, which keeps the rule that the
				// number is 0 whenever grouping is off.
				if (!_grouping) _groupNumber = 0;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets a value indicates the group's start number.
		/// </summary>
		[DefaultValue(DEF_GroupNumber)]
		public int Group
		{
			get { return _groupNumber; }
			set
			{
				// The range 0..8 is checked only while grouping is on. With grouping off, any
				// value is accepted but stored as 0.
				if (_grouping)
				{
					if (_groupNumber == value) return;

					if ((value < 0) || (value > 8))
					{
						throw new BarCodeException(BarCodeException.EnumErrorCode.Code49GroupNo);
					}
					_groupNumber = value;
				}
				else
				{
					if (_groupNumber == 0) return;
					_groupNumber = 0;
				}
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
        /// The cloned object directly links to the property objects owned by original object.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			Code49Options dest = new Code49Options();
			dest.AssignFrom(this);
			return dest;
		}

        /// <summary>
        /// Copies the property values of the specified options to this instance.
        /// </summary>
        /// <param name="source">The options to copy from.</param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			Code49Options src = source as Code49Options;
			if (src == null) return;
			// The fields are copied directly, which skips the setter checks. The result is valid
			// as long as the source is valid.
			this._grouping = src._grouping;
			this._groupNumber = src._groupNumber;
			this.NotifyChangeValue();
		}

        internal override void ApplyToEngine(BarEngine barEngine)
        {
            if (barEngine == null) return;
            barEngine.Code49Group = this.Group;
            barEngine.Code49Grouping = this.Grouping;
        }
    }
}
