/*
 * Converts CornersRadius values to and from the five-part text a property grid shows, "Default,
 * TopLeft, TopRight, BottomLeft, BottomRight". It also converts them to an InstanceDescriptor for
 * designer code serialization. The two internal subclasses change only the unit symbol and the
 * fallback used for the Default part. Values are read through a reflection wrapper that finds the
 * five properties by name on whatever object is passed. GetProperties and CreateInstance let the
 * grid expand the value into sub-properties and rebuild it from their edited values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using GrapeCity.QuaveRen.Controls;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class CornersRadiusConverterPercent : CornersRadiusConverter
	{
		protected override string GetUnitSymbol()
		{
			return "%";
		}

		/// <summary>
		/// Used when the first text part is empty or fails to parse.
		/// </summary>
		protected override float GetDefaultValue()
		{
			return 10f;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class CornersRadiusConverterPoint : CornersRadiusConverter
	{
		protected override string GetUnitSymbol()
		{
			return "pt";
		}

		protected override float GetDefaultValue()
		{
			return 0f;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CornersRadiusConverter : TypeConverter
	{
		protected virtual string GetUnitSymbol()
		{
			return string.Empty;
		}

		protected virtual float GetDefaultValue()
		{
			return 0;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof (string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof (InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var valueString = value as string;
			if (valueString == null)
				return base.ConvertFrom(context, culture, value);

			valueString = valueString.Trim();

			if (valueString.Length == 0)
				return null;

			if (culture == null)
				culture = CultureInfo.CurrentCulture;

			var unitSymbol = GetUnitSymbol();
			// Everything from the first occurrence of the symbol onward is dropped, so "10, , 5, ,
			// %" becomes "10, , 5, , ". A string that is only the symbol yields null.
			if (!string.IsNullOrEmpty(unitSymbol))
			{
				int iLength = valueString.IndexOf(unitSymbol, StringComparison.Ordinal);
				if (iLength != -1)
				{
					valueString = valueString.Substring(0, iLength);
					if(valueString == string.Empty)
						return null;
				}
			}

			// Only the first character of the culture's list separator is used. This matches the
			// separator-plus-space that ConvertTo writes, since the spaces are trimmed away.
			var separator = culture.TextInfo.ListSeparator[0];
			var items = valueString.Split(separator).Select(substr => substr.Trim()).ToArray();
			var parsedValues = new float?[items.Length];
			var sizeConverter = TypeDescriptor.GetConverter(typeof (float));
			for (var i = 0; i < parsedValues.Length; i++)
			{
				try
				{
					parsedValues[i] = string.IsNullOrEmpty(items[i])
						? (float?) null
						: (float) sizeConverter.ConvertFromString(context, culture, items[i]);
				}
				catch (Exception)
				{
					// A part that fails to parse becomes the default value in the Default slot and
					// null in a corner slot.
					parsedValues[i] = (i == 0) ? (float?) GetDefaultValue() : (float?) null;
				}
			}
			// The count is checked after parsing, so text without exactly five parts is rejected.
			// For example, with the percent converter "10, , 5, , " gives 10, null, 5, null, null.
			if (parsedValues.Length != 5)
				throw new ArgumentException("Cannot convert from " + valueString + " to CornersRadius", "value");

			var cornersRadius = new CornersRadius
			{
				Default = parsedValues[0]??GetDefaultValue(),
				TopLeft = parsedValues[1],
				TopRight = parsedValues[2],
				BottomLeft = parsedValues[3],
				BottomRight = parsedValues[4]
			};
			return cornersRadius;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object val,
			Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException();

			if (val == null)
				return base.ConvertTo(context, culture, val, destinationType);

			var cornersRadiusWrapper = new CornersRadiusWrapper(val);

			if (destinationType == typeof (string))
			{
				if (culture == null)
					culture = CultureInfo.CurrentCulture;
				// Null corners format as empty text, and numbers keep at most two decimals. With
				// the percent converter, Default 10 and TopRight 5 give "10, , 5, , %", which
				// ConvertFrom reads back under the same culture.
				var separator = culture.TextInfo.ListSeparator + " ";
				return string.Format(culture, "{1:0.##}{0}{2:0.##}{0}{3:0.##}{0}{4:0.##}{0}{5:0.##}" + GetUnitSymbol(), separator,
					cornersRadiusWrapper.Default,
					cornersRadiusWrapper.TopLeft,
					cornersRadiusWrapper.TopRight,
					cornersRadiusWrapper.BottomLeft,
					cornersRadiusWrapper.BottomRight);
			}

			if (destinationType == typeof (InstanceDescriptor))
			{
				// If CornersRadius has no constructor with this signature, no descriptor is built
				// and the base conversion runs.
				var constructor = typeof (CornersRadius).GetConstructor(new[]
				{
					typeof (float), typeof (float?), typeof (float?), typeof (float?), typeof (float?)
				});

				if (constructor != null)
				{
					var arguments = new object[]
					{
						cornersRadiusWrapper.Default,
						cornersRadiusWrapper.TopLeft,
						cornersRadiusWrapper.TopRight,
						cornersRadiusWrapper.BottomLeft,
						cornersRadiusWrapper.BottomRight
					};
					return new InstanceDescriptor(constructor, arguments);
				}
			}
			return base.ConvertTo(context, culture, val, destinationType);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext aContext)
		{
			return true;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Each entry is cast to float?, so every value in the dictionary must be a float or null.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			return new CornersRadius()
			{
				Default = (float?) propertyValues["Default"],
				TopLeft = (float?) propertyValues["TopLeft"],
				TopRight = (float?) propertyValues["TopRight"],
				BottomRight = (float?) propertyValues["BottomRight"],
				BottomLeft = (float?) propertyValues["BottomLeft"]
			};
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
			Attribute[] array)
		{
			// Keeps the sub-properties in the same order as the text form.
			return TypeDescriptor.GetProperties(value).Sort(new[] {"Default", "TopLeft", "TopRight", "BottomLeft", "BottomRight" });
		}

		/// <summary>
		/// Reads the five values from any object by property name. It returns null when the object
		/// is null or has no property of that name.
		/// </summary>
		private class CornersRadiusWrapper
		{
			private readonly object _wrapper;

			public CornersRadiusWrapper(object wrapper)
			{
				_wrapper = wrapper;
			}

			public float? Default
			{
				get
				{
					var cr = new CornersRadius();
					// The lambda is never invoked. It only names the CornersRadius property to
					// look up, so the temporary instance is never read.
					return GetPropertyValue<CornersRadius, float?>(_wrapper, _ => cr.Default);
				}
			}

			public float? TopLeft
			{
				get
				{
					var cr = new CornersRadius();
					return GetPropertyValue<CornersRadius, float?>(_wrapper, _ => cr.TopLeft);
				}
			}

			public float? TopRight
			{
				get
				{
					var cr = new CornersRadius();
					return GetPropertyValue<CornersRadius, float?>(_wrapper, _ => cr.TopRight);
				}
			}

			public float? BottomRight
			{
				get
				{
					var cr = new CornersRadius();
					return GetPropertyValue<CornersRadius, float?>(_wrapper, _ => cr.BottomRight);
				}
			}

			public float? BottomLeft
			{
				get
				{
					var cr = new CornersRadius();
					return GetPropertyValue<CornersRadius, float?>(_wrapper, _ => cr.BottomLeft);
				}
			}

			private static TProperty GetPropertyValue<TSource, TProperty>(object component,
				Expression<Func<TSource, TProperty>> propertyLambda)
			{
				if (component == null)
					return default(TProperty);
				PropertyInfo info = GetPropertyInfo(component, propertyLambda);
				if (info != null)
				{
					var propertyValue = info.GetValue(component);
					return (TProperty) propertyValue;
				}
				return default(TProperty);
			}

			private static PropertyInfo GetPropertyInfo<TSource, TProperty>(object component,
				Expression<Func<TSource, TProperty>> propertyLambda)
			{
				var memberLambda = propertyLambda.Body as MemberExpression;

				if (memberLambda == null)
				{
					return null;
				}

				var info = memberLambda.Member as PropertyInfo;
				if (info == null)
					return null;

				// The lookup uses the component's runtime type, not CornersRadius, so any object
				// with matching property names also works.
				PropertyInfo property = component.GetType().GetProperty(info.Name);

				return property;
			}
		}
	}
}
