/*
 * Wraps System.Drawing.FontConverter so a font property can be edited and converted in a property
 * grid. Every conversion, creation and capability query is handed to the one wrapped converter.
 * Only GetProperties differs: it removes the Strikeout and Underline entries when the value is
 * this library's Font type.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Drawing.Internal;
using GrapeCity.QuaveRen.Document.Drawing;
using FontConverter = System.Drawing.FontConverter;

namespace GrapeCity.QuaveRen.Internal
{
	/// <summary>
	/// Wrapper around Font Converter
	/// </summary>
	internal sealed class FontPropertyConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// One wrapped converter per instance, shared by every forwarded call.
		/// </summary>
		private readonly FontConverter _fontConverter = new FontConverter();

		/// <summary>
		/// Keeps each descriptor whose Name is not in the exclusion list, in its original order.
		/// Names are compared exactly.
		/// </summary>
		private PropertyDescriptorCollection ExcludeProperties(PropertyDescriptorCollection allProperties, IEnumerable<string> propertiesToExclude)
		{
			return new PropertyDescriptorCollection(
				allProperties.Cast<PropertyDescriptor>()
					.Where(pd => !propertiesToExclude.Contains(pd.Name))
					.ToArray()
			);
		}

		#region Overriden functions

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			Font font = value as Font;
			// Descriptors come from the wrapped converter even for the library Font type. For a
			// value of any other type they are returned unfiltered.
			PropertyDescriptorCollection allProperties = _fontConverter.GetProperties(context, value, attributes);
			if (font == null)
				return allProperties;

			// nameof yields the plain names "Strikeout" and "Underline", so those two entries are
			// hidden from the expanded font.
			return ExcludeProperties(allProperties, new[] { nameof(font.Strikeout), nameof(font.Underline) });
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Forwarded as is, so the accepted source types are those of the wrapped converter.
			return _fontConverter.CanConvertFrom(context, sourceType);
		}


		/// <summary>
		/// Forwards the CanConvertTo request to the FontConverter instance.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return _fontConverter.CanConvertTo(context, destinationType);
		}


		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// The result is whatever object the wrapped converter builds from the value.
			return _fontConverter.ConvertFrom(context, culture, value);
		}


		/// <summary>
		/// Forwards the ConvertTo request to the FontConverter instance.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return _fontConverter.ConvertTo(context, culture, value, destinationType);
		}


		/// <summary>
		/// Forwards the CreateInstance request to the FontConverter instance.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Rebuilding from edited sub-properties is delegated too, so the returned object is
			// whatever the wrapped converter creates.
			return _fontConverter.CreateInstance(context, propertyValues);
		}


		/// <summary>
		/// Forwards the GetCreateInstanceSupported request to the FontConverter instance.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return _fontConverter.GetCreateInstanceSupported(context);
		}


		/// <summary>
		/// Forwards the GetPropertiesSupported request to the FontConverter instance.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return _fontConverter.GetPropertiesSupported(context);
		}

		#endregion
	}
}
