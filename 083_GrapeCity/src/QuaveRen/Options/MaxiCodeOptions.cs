using System;
using GrapeCity.QuaveRen.BarCodes;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Options
{
	/// <summary>
	/// Contains options specific to the <see cref="MaxiCode"/> barcode type.
	/// To specify options this object should be assigned to the <see cref="BarCodeBase.BarCodeOptions"/> property.
	/// </summary>
	[TypeConverter(typeof(MaxiCodeConverter))]
	public class MaxiCodeOptions : BarCodeOptionsBase
	{
		/// <summary>
		/// Holds the only setting; Mode4 is the default and is left out of the string form.
		/// </summary>
		private MaxiCodeMode _mode;

		/// <summary>
		/// Creates a new instance of <see cref="MaxiCodeOptions"/> class and initializes it with default values.
		/// </summary>
		public MaxiCodeOptions()
		{
			_mode = MaxiCodeMode.Mode4;
		}

		/// <summary>
		/// Creates a new instance of <see cref="MaxiCodeOptions"/> class and initializes it with options
		/// specified in the string.
		/// </summary>
		/// <param name="str">A string that represents opions specific to the <see cref="MaxiCode"/> barcode.</param>
		public MaxiCodeOptions(string str)
			: this()
		{
			// A null or empty string keeps the Mode4 default.
			if (string.IsNullOrEmpty(str)) return;
			// Only a string starting with "Mode=" (any case) and longer than five characters is
			// read; anything else keeps Mode4. An unknown mode name makes Enum.Parse throw.
			if (str.Length > 5 && str.StartsWith("Mode=", StringComparison.OrdinalIgnoreCase)) _mode = (MaxiCodeMode)Enum.Parse(typeof(MaxiCodeMode), str.Substring(5));
		}

		/// <summary>
		/// Equality compares string forms, so two objects left at Mode4 are equal because both give
		/// an empty string.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj.ToString() == this.ToString();
		}

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current options,
		/// that properly formated can be passed to the constructor.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the current options.</returns>
		public override string ToString()
		{
			// Only a non-default mode is written, so the result reads back through the string
			// constructor to the same mode.
			if (Mode != MaxiCodeMode.Mode4) return "Mode=" + this.Mode.ToString();
			return string.Empty;
		}

		/// <summary>
		/// Gets or sets the mode used to encode data in the MaxiCode.
		/// </summary>
		[ResDescription("Desc_MaxiCode_Mode")]
		[NotifyParentProperty(true)]
		[DefaultValue(MaxiCodeMode.Mode4)]
		public MaxiCodeMode Mode
		{
			get { return _mode; }
			set
			{
				if (_mode == value) return;
				_mode = value;
				NotifyChangeValue();
			}
		}

		#region ICloneable Members

		/// <summary>
		/// Assigning through the property on a fresh object raises a change notice only when the
		/// mode is not Mode4.
		/// </summary>
		public override object Clone()
		{
			MaxiCodeOptions copy = new MaxiCodeOptions();
			copy.Mode = this.Mode;
			return copy;
		}
		#endregion
	}
}
