/*
 * Converts between text and nullable DateTime values for design-time property editing. Text is
 * trimmed and parsed, and blank input or the localized null string becomes null. Values go back
 * out either as current-culture text or as an InstanceDescriptor built from DateTime's long-ticks
 * constructor. GetDateTimeString is public static so it can also be used on its own to format with
 * an invariant fallback.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.ComponentModel.Design.Serialization;
	using System.Reflection;
	using System.Diagnostics;

	internal class DateTimeExConverter : TypeConverter
	{	
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if(sourceType == typeof(System.String)) return true;
			else return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if(destinationType == typeof(InstanceDescriptor)) return true;
			else return base.CanConvertTo(context, destinationType);            
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string strValue = value as string;

			if(strValue != null)
			{
				string trimValue = strValue.Trim();

				// Matches the same localized text that ConvertTo emits for null, so a null value
				// round-trips through its string form.
				if(trimValue.Length == 0 || trimValue == CellType.Design.SR.GetString(CultureInfo.CurrentCulture, "FormatList.NullString"))
					return null;

				// DateTime.Parse here uses the current thread culture rather than the culture
				// argument, and unparseable text makes it throw FormatException.
				return DateTime.Parse(trimValue);
			}
			else
			{
				return base.ConvertFrom(context, culture, value);
			}
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if(destinationType == null)
			{
				Debug.Fail("destinationType");
				throw new Exception();
			}

			if(destinationType == typeof(string))
			{
				if(value == null)
				{
					return CellType.Design.SR.GetString(CultureInfo.CurrentCulture, "FormatList.NullString");
				}
				else if(value is DateTime)
				{
					return GetDateTimeString((DateTime)value);
				}
			}
			if(destinationType == typeof(InstanceDescriptor) && value != null && value is DateTime)
			{
				DateTime dt = (DateTime)value;
				// Lets the designer serialize the value as a call like new DateTime(ticks); for
				// example, a ticks count of 0 describes DateTime.MinValue.
				ConstructorInfo info = typeof(DateTime).GetConstructor(new Type[] {typeof(long)});

				if(info != null)
				{
					return new InstanceDescriptor((MemberInfo)info, (System.Collections.ICollection) new object[] {dt.Ticks});
				}
				
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public static string GetDateTimeString(DateTime dateTime) 
		{
			string DateString = String.Empty;

			try 
			{
				// Falls back to invariant formatting only when current-culture ToString throws.
				DateString = dateTime.ToString(); 
			}
			catch
			{
				DateString = dateTime.ToString(DateTimeFormatInfo.InvariantInfo);
			}
			return DateString;
		}
	}
}
