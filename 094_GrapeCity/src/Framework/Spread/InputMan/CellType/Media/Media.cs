/*
 * Two TypeConverters let designers and property grids edit PointD and RectangleD values as text
 * and emit them as constructor calls in generated code. To parse text, the code splits it on the
 * first character of the culture's list separator and parses each piece with the standard Double
 * converter. The number of pieces must match the constructor's arguments, two or four, or an
 * ArgumentException is thrown. To make text, the code formats each component and joins them with
 * the full list separator plus a space. CreateInstance rebuilds a value from a dictionary of named
 * components, and GetProperties lists those components in constructor order.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType;
using System.Globalization;
using System.Collections;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CS1591

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
	#region PointDConverter

	/// <summary>
	/// Converts PointD to and from text of the form "x&lt;separator&gt; y"; with en-US the point
	/// (1.5, 2) becomes "1.5, 2".
	/// </summary>
	internal class PointDConverter : TypeConverter
	{
		public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// String is the only source this converter adds; other source types go to the base
			// converter.
			if (sourceType == typeof(String))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context,
			CultureInfo culture, object value)
		{
			if (value is String)
			{
				String text = ((String)value).Trim();

				// Blank or whitespace-only text gives null instead of a point, so callers must
				// handle a null result.
				if (text == String.Empty)
				{
					return null;
				}

				// A null culture falls back to the current culture, so both the separator and the
				// number format follow the user's settings.
				if (culture == null)
				{
					culture = CultureInfo.CurrentCulture;
				}

				// Only the first character of the list separator is used, so "1.5, 2" under en-US
				// splits into "1.5" and " 2"; the Double converter trims the padded piece before
				// parsing it.
				String[] values = text.Split(culture.TextInfo.ListSeparator[0]);
				Double[] point = new Double[values.Length];
				TypeConverter converter = TypeDescriptor.GetConverter(typeof(Double));

				// Every piece is parsed before the count is checked, so a malformed number raises
				// the Double converter's exception even when the count is also wrong.
				for (int i = 0; i < values.Length; ++i)
					point[i] = (Double)converter.ConvertFromString(context, culture, values[i]);

				// Any count other than two, such as "1, 2, 3" or a lone "1", is rejected.
				if (point.Length != 2)
				{
					throw new ArgumentException();
				}

				return new PointD(point[0], point[1]);
			}

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// String needs no case here because the base TypeConverter already reports string as a
		/// supported destination.
		/// </summary>
		public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context,
			CultureInfo culture, object value, Type destinationType)
		{
			// The null check comes first, so a null destination type throws ArgumentNullException
			// before any other branch runs.
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			if (value is PointD)
			{
				if (destinationType == typeof(String))
				{
					PointD value2 = (PointD)value;

					if (culture == null)
					{
						culture = CultureInfo.CurrentCulture;
					}

					TypeConverter converter = TypeDescriptor.GetConverter(typeof(Double));
					String[] values = new String[2];
					values[0] = converter.ConvertToString(context, culture, value2.X);
					values[1] = converter.ConvertToString(context, culture, value2.Y);

					// The separator is followed by a space, so X=1.5 and Y=2 under en-US produce
					// "1.5, 2".
					return String.Join(culture.TextInfo.ListSeparator + " ", values);
				}
				else if (destinationType == typeof(InstanceDescriptor))
				{
					PointD point = (PointD)value;

					// Generated code describes the value as a call to the (Double, Double)
					// constructor with X and Y as its arguments; if that constructor is not found,
					// control falls through to the base converter.
					ConstructorInfo constructor = typeof(PointD).GetConstructor(new Type[] { typeof(Double), typeof(Double) });
					if (constructor != null)
						return new InstanceDescriptor(constructor, new Object[] { point.X, point.Y });
				}
			}

			// Values that are not PointD, and destinations not handled above, go to the base
			// converter.
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returning true tells a property grid to rebuild the whole value through CreateInstance
		/// when X or Y is edited.
		/// </summary>
		public override Boolean GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context,
			System.Collections.IDictionary propertyValues)
		{
			if (propertyValues == null)
			{
				throw new ArgumentNullException("propertyValues");
			}

			object x = propertyValues["X"];
			object y = propertyValues["Y"];

			// Both entries must be boxed Doubles; a null entry or any other type, such as a boxed
			// int, throws ArgumentException.
			if ((x is Double) && (y is Double))
			{
				return new PointD((Double)x, (Double)y);
			}

			throw new ArgumentException();
		}

		public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(PointD), attributes);
			// Sorting by an explicit name list keeps the grid showing X and then Y, matching the
			// constructor's argument order.
			return props.Sort(new String[] { "X", "Y" });
		}

	}

	#endregion

	#region RectangleDConverter

	/// <summary>
	/// Uses the same scheme as PointDConverter with four components in X, Y, Width, Height order;
	/// under en-US a rectangle at (0, 0) sized 10 by 20 becomes "0, 0, 10, 20".
	/// </summary>
	internal class RectangleDConverter : TypeConverter
	{
		public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(String))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context,
			CultureInfo culture, object value)
		{
			if (value is String)
			{
				String text = ((String)value).Trim();

				if (text == String.Empty)
				{
					return null;
				}

				if (culture == null)
				{
					culture = CultureInfo.CurrentCulture;
				}

				String[] values = text.Split( culture.TextInfo.ListSeparator[0]);
				Double[] rectangle = new Double[values.Length];
				TypeConverter converter = TypeDescriptor.GetConverter(typeof(Double));

				for (int i = 0; i < values.Length; ++i)
					rectangle[i] = (Double)converter.ConvertFromString(context, culture, values[i]);

				// Exactly four pieces are required, so "0, 0, 10" throws.
				if (rectangle.Length != 4)
				{
					throw new ArgumentException();
				}

				return new RectangleD(rectangle[0], rectangle[1], rectangle[2], rectangle[3]);
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context,
			CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			if (value is RectangleD)
			{
				if (destinationType == typeof(String))
				{
					RectangleD value2 = (RectangleD)value;

					if (culture == null)
					{
						culture = CultureInfo.CurrentCulture;
					}

					TypeConverter converter = TypeDescriptor.GetConverter(typeof(Double));
					String[] values = new String[4];
					values[0] = converter.ConvertToString(context, culture, value2.X);
					values[1] = converter.ConvertToString(context, culture, value2.Y);
					values[2] = converter.ConvertToString(context, culture, value2.Width);
					values[3] = converter.ConvertToString(context, culture, value2.Height);

					return String.Join(culture.TextInfo.ListSeparator + " ", values);
				}
				else if (destinationType == typeof(InstanceDescriptor))
				{
					RectangleD rectangle = (RectangleD)value;

					// The (Double, Double, Double, Double) constructor receives X, Y, Width and
					// Height in that order, the same order the text form uses.
					ConstructorInfo constructor = typeof(RectangleD).GetConstructor(new Type[] { typeof(Double), typeof(Double), typeof(Double), typeof(Double) });
					if (constructor != null)
						return new InstanceDescriptor(constructor, new Object[] { rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height });
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override Boolean GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context,
			System.Collections.IDictionary propertyValues)
		{
			if (propertyValues == null)
			{
				throw new ArgumentNullException("propertyValues");
			}

			object x = propertyValues["X"];
			object y = propertyValues["Y"];
			object width = propertyValues["Width"];
			object height = propertyValues["Height"];

			// All four entries must be boxed Doubles, or ArgumentException is thrown.
			if ((x is Double) && (y is Double) && (width is Double) && (height is Double))
			{
				return new RectangleD((Double)x, (Double)y, (Double)width, (Double)height);
			}

			throw new ArgumentException();
		}

		public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(RectangleD), attributes);
			// The explicit order lists X, Y, Width, Height in constructor order instead of the
			// grid's default alphabetical order Height, Width, X, Y.
			return props.Sort(new String[] { "X", "Y", "Width", "Height" });
		}

	}

	#endregion
}
