using System;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;

namespace C1.Win.Input
{
	/// <summary>
	/// Provides a type converter to convert FormatType enumeration values that are stored as object.
	/// </summary>
	internal class FormatTypeConverter : EnumConverter
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the FormatTypeConverter class. 
		/// </summary>
		/// <param name="type">type</param>
		public FormatTypeConverter(Type type) : base(type)
		{}

		#endregion

		
		/// <summary>
		/// Returns whether this object supports a standard set of values that can be
		/// picked from a list, using the specified context.
		/// </summary>
		/// <param name="context">
		/// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <returns>
		/// true if GetStandardValuesSupported(IBindingTypeDescriptorContext) should be
		/// called to find a common set of values the object supports;
		/// otherwise, false.
		/// </returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Because && binds tighter than ||, this is true for any single non-null instance or
			// whenever the base supports a list.
			if ((context != null) && 
				((context.Instance != null) && !(context.Instance is object[])) ||
				(base.GetStandardValuesSupported(context)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns whether the collection of standard values returned from
		/// GetStandardValuesSupported(IBindingTypeDescriptorContext) is an exclusive list.
		/// </summary>
		/// <param name="context">
		/// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <returns>
		/// true if the collection returned from GetStandardValuesSupported(IBindingTypeDescriptorContext)
		/// is an exhaustive list of possible values; false if other values
		/// are possible. The default implementation returns false.
		/// </returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				object instance = context.Instance;
				if (instance != null && !(instance is object[]))
				{
					// With no type restriction the full enum list is exclusive; restricted types
					// allow values outside their list.
					return (GetTypeRestriction(instance) == TypeRestriction.AnyType) ? true : false;	
				}
			}
			return base.GetStandardValuesExclusive(context);
		}


		/// <summary>
		/// Returns a collection of standard values from the default context 
		/// for the data type this type converter is designed for.
		/// </summary>
		/// <param name="context">
		/// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <returns>
		/// A StandardValuesCollection that holds a standard set of valid values,
		/// or null if the data type does not support a standard set of values.
		/// The default implementation returns null.
		/// </returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				object instance = context.Instance;
				if ((instance != null) && !(instance is object[]))
				{
					// Numbers and dates get their own lists; other restrictions fall through to
					// all enum values.
					switch(GetTypeRestriction(instance))
					{
						case TypeRestriction.Numbers :
							return _numericValues;

						case TypeRestriction.DateTime :
							return _dateTimeValues;
					}
				}
			}
			return base.GetStandardValues(context);
		}

		/// <summary>
		/// Gets the TypeRestriction value on instance.
		/// </summary>
		/// <param name="instance">see name=instance</param>
		/// <returns>value of TypeRestriction</returns>
		internal static TypeRestriction GetTypeRestriction(object instance)
		{
			// Without a TypeRestriction property the instance counts as unrestricted.
			PropertyInfo dvprop = instance.GetType().GetProperty("TypeRestriction");
			if (dvprop != null)
			{
				return (TypeRestriction)dvprop.GetValue(instance, BindingFlags.Default, null, null, CultureInfo.InvariantCulture);
			}
			return TypeRestriction.AnyType;
		}

		#region Variables
		/// <summary>
		/// The shared lists start with the three general choices followed by the formats for that
		/// kind of value.
		/// </summary>
		private static readonly StandardValuesCollection _numericValues = 
			new StandardValuesCollection(new object[]
			{
				FormatType.DefaultFormat, FormatType.UseEvent, FormatType.CustomFormat, 
				FormatType.GeneralNumber, FormatType.Currency, FormatType.FixedPoint, 
				FormatType.StandardNumber, FormatType.Percent, FormatType.Scientific, 
				FormatType.RoundTrip, FormatType.Integer, FormatType.Hexadecimal
			});

		private static readonly StandardValuesCollection _dateTimeValues =
			new StandardValuesCollection(new object[]
			{
				FormatType.DefaultFormat, FormatType.UseEvent, FormatType.CustomFormat, 
				FormatType.GeneralDate, FormatType.LongDate, FormatType.MediumDate, 
				FormatType.ShortDate, FormatType.LongTime, FormatType.MediumTime, 
				FormatType.ShortTime, FormatType.LongDateShortTime, FormatType.LongDateLongTime,
				FormatType.ShortDateShortTime, FormatType.ShortDateLongTime, FormatType.MonthAndDay,
				FormatType.DateAndTimeGMT, FormatType.DateTimeSortable, FormatType.GMTSortable,
				FormatType.LongDateTimeGMT, FormatType.YearAndMonth
			});

		#endregion
	}	
}
