/*
 * Holds a pair of format strings, one for the year and one for the month, and raises change
 * notifications through NotifyObject when either changes. YearMonthFormatConverter turns the pair
 * into text joined by the culture's list separator and parses that text back. It also produces an
 * InstanceDescriptor that calls the two-string constructor for designer code generation, and
 * exposes the pair's properties for expansion in a property grid. The parameterless constructor
 * starts from "yyy" and "MMMM", which match the DefaultValue attributes.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Calendar
{
	/// <summary>
	/// Represents year format and month format separately.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(YearMonthFormatConverter))]
	public class YearMonthFormat : NotifyObject, ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="YearMonthFormat"/> class.
		/// </summary>
		public YearMonthFormat() : this("yyy", "MMMM")
		{
		}

		private string _yearFormat = string.Empty;
		private string _monthFormat = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="YearMonthFormat"/> class.
		/// </summary>
		/// <param name="yearFormat">The year format.</param>
		/// <param name="monthFormat">The month format.</param>
		public YearMonthFormat(string yearFormat, string monthFormat)
		{
			this._yearFormat = yearFormat;
			this._monthFormat = monthFormat;
		}

		/// <summary>
		/// Gets or sets the value of year format.
		/// </summary>
		[DefaultValue("yyy")]
		[TypeConverter(typeof(Design.YearFormatTypeConverter))]
		public string YearFormat
		{
			get
			{
				// A null stored by the constructor or setter is replaced here with an empty
				// string, so readers never get null.
				if (this._yearFormat == null)
				{
					this._yearFormat = string.Empty;
				}

				return this._yearFormat;
			}
			set
			{
				// Assigning an equal string does nothing, so PropertyChanged is raised only on an
				// actual change.
				if (value != this._yearFormat)
				{
					this._yearFormat = value;
					OnPropertyChanged("YearFormat");
				}
			}
		}
		/// <summary>
		/// Gets or sets the value of month format.
		/// </summary>
		[DefaultValue("MMMM")]
		[TypeConverter(typeof(Design.MonthFormatTypeConverter))]
		public string MonthFormat
		{
			get
			{
				if (this._monthFormat == null)
				{
					this._monthFormat = string.Empty;
				}

				return this._monthFormat;
			}
			set
			{
				// Same rule as YearFormat: only a different string is stored and reported.
				if (value != this._monthFormat)
				{
					this._monthFormat = value;
					OnPropertyChanged("MonthFormat");
				}
			}
		}

		#region ICloneable メンバ

		/// <summary>
		/// Duplicate self instance.
		/// </summary>
		/// <returns>The object with same property as self instance.</returns>
		public object Clone()
		{
			// Reads through the properties, so a null format becomes an empty string in the copy.
			return new YearMonthFormat(this.YearFormat, this.MonthFormat);
		}

		#endregion
	}

	internal class YearMonthFormatConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string str = ((string)value).Trim();

				// Blank or whitespace-only text converts to null rather than to an object.
				if (str.Length == 0)
				{
					return null;
				}
				else
				{
					if (culture == null)
					{
						culture = CultureInfo.CurrentCulture;
					}

					// Only the first character of the list separator is used. With "," as
					// separator, "yyy,MMMM" splits into "yyy" and "MMMM".
					char ch = culture.TextInfo.ListSeparator[0];
					string[] formatArray = str.Split(new char[] { ch });

					// Exactly one separator is required, so a format that itself contains the
					// separator character cannot be parsed and throws.
					if (formatArray.Length != 2)
					{
						throw new ArgumentException();
					}

					return new YearMonthFormat(formatArray[0], formatArray[1]);
				}
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException();
			}

			if ((destinationType == typeof(string)))
			{
				if (value == null)
				{
					// A null value is shown as a localized string looked up through SR.
					return SR.GetString("FormatList.NullString");
				}

				if (value is YearMonthFormat)
				{
					YearMonthFormat yearMonthFormat = (YearMonthFormat)value;

					if (culture == null)
					{
						culture = CultureInfo.CurrentCulture;
					}

					// Joins with the full separator string, while ConvertFrom splits on its first
					// character only.
					string seperator = culture.TextInfo.ListSeparator;
					string[] formats = new string[]{ yearMonthFormat.YearFormat, yearMonthFormat.MonthFormat};

					return string.Join(seperator, formats);
				}
			}
			if ((destinationType == typeof(InstanceDescriptor)) && value is YearMonthFormat)
			{
				YearMonthFormat format = (YearMonthFormat)value;

				// Looks up the (string, string) constructor so generated code can recreate the
				// object with both formats.
				System.Reflection.ConstructorInfo constructor = typeof(YearMonthFormat).GetConstructor(new Type[] { typeof(string), typeof(string)});
				if (constructor != null)
				{
					return new InstanceDescriptor(constructor, new object[] { format.YearFormat, format.MonthFormat});
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Sub-properties are offered when there is no context, or when the context carries an
		/// instance.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				return (context.Instance != null);
			}

			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Returns the value's own properties, filtered by the given attributes, so the grid
			// shows YearFormat and MonthFormat.
			return TypeDescriptor.GetProperties(value, attributes);
		}
	}
}
