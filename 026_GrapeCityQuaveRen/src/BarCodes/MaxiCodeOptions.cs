using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// Represents the options for MaxiCode Barcode in string representation.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The options don't have multiple specifible parameters, this is a 
	/// one options class. The options are given as "Mode=Value" key-value pair,
	/// where Value is <see cref="MaxiCodeMode"/> enumeration value name.
	/// Default Mode=4.
	/// </para>
	/// </remarks>
	public class MaxiCodeOptions : BarCodeOptionsBase
	{
		private MaxiCodeMode _mode;

		/// <summary>
		/// Initializes a new instance of MaxiCode Barcode options with default settings.
		/// </summary>
		public MaxiCodeOptions()
		{
			_mode = MaxiCodeMode.Mode4;
		}

		/// <summary>
		/// Initializes a new instance of MaxiCode Barcode options from comparable string representation.
		/// </summary>
		/// <param name="str"><c>String</c> representation of the options.</param>
		public MaxiCodeOptions(string str) : this()
		{
			// str must be of format Mode=2
			if (string.IsNullOrEmpty(str))
				return;

			// 5 is the length of "Mode="
			if (str.Length > 5 && str.StartsWith("Mode=", StringComparison.OrdinalIgnoreCase))
				_mode = (MaxiCodeMode)Enum.Parse(typeof(MaxiCodeMode), str.Substring(5), true);
		}

		/// <summary>
		/// Determines whether two options are equal in value.
		/// </summary>
		/// <param name="obj">The target to compare.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			return obj != null && obj.ToString() == ToString();
		}

		/// <summary>
		/// Returns comparable string representation of the options.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Mode4 is the default and writes as an empty string, the same form the string
			// constructor reads back as Mode4.
			if (_mode == MaxiCodeMode.Mode4) //Default
				return string.Empty;
			return "Mode=" + _mode;
		}

		/// <summary>
		/// Gets or sets a value specifying the <see cref="MaxiCodeMode"/>,
		/// and its default value is <see cref="MaxiCodeMode.Mode4"/>.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(MaxiCodeMode.Mode4)]
		public MaxiCodeMode Mode
		{
			get { return _mode; }
			set
			{
				if (_mode != value)
				{
					_mode = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Clones the current instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return new MaxiCodeOptions() { Mode = this.Mode };
		}
	}
}
