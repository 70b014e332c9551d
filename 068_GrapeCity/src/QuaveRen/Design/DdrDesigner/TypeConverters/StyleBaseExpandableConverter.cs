/*
 * Base for the expandable style converters. It forwards conversion, child property listing,
 * instance creation and standard values to the converter that StyleConverterWrapper resolves for T
 * and the current context. When the context supplies an IErrorMessageProvider, it rethrows
 * failures with that provider's message. Subclasses override ConvertToString to render the
 * collapsed summary text, and override CreateInstance to build the composite value, usually inside
 * LocalizeException. The wrapper is created lazily and kept for the converter's lifetime.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
	internal class StyleBaseExpandableConverter<T> : BaseExpandableConverter, IStyleConverter
		where T : TypeConverter
	{
		private StyleConverterWrapper<T> _converterWrapper;

		/// <summary>
		/// Built on first access and then reused for every later call on this converter instance.
		/// </summary>
		protected StyleConverterWrapper<T> ConverterWrapper => _converterWrapper ?? (_converterWrapper = new StyleConverterWrapper<T>(this));

		/// <summary>
		/// Runs the factory. If it throws, the exception is replaced by one that carries the
		/// localized message, with the original as the inner exception. With no context or no
		/// provider, the bare throw rethrows the original with its stack trace intact.
		/// </summary>
		protected object LocalizeException(Func<object> createInstance, ITypeDescriptorContext context)
		{
			try
			{
				return createInstance();
			}
			catch (Exception ex)
			{
				RethrowLocalized(ex, context);
				throw;
			}
		}

		/// <summary>
		/// Returns normally when no localization is possible, which leaves the caller's own throw
		/// to rethrow the original exception.
		/// </summary>
		private void RethrowLocalized(Exception ex, ITypeDescriptorContext context)
		{
			if (context != null)
			{
				var eProvider = context.GetService<IErrorMessageProvider>();
				if (eProvider != null)
					throw new Exception(eProvider.GetErrorMessage(ex), ex);
			}
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			object res = null;
			try
			{
				res = ConverterWrapper.ConvertFrom(context, culture, value);
			}
			catch (Exception ex)
			{
				RethrowLocalized(ex, context);
				throw;
			}

			// A null result from the wrapper falls back to the base expandable converter's
			// ConvertFrom.
			return res ?? base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ConverterWrapper.ConvertTo(context, culture, value, destinationType);
		}
		/// <summary>
		/// Property listing, instance creation and standard values all go to the real converter
		/// that the wrapper picks for this context, not to the base class.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return ConverterWrapper.GetRealTypeConverter(context).GetProperties(context, value, attributes);
		}
		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			return ConverterWrapper.GetRealTypeConverter(context).CreateInstance(context, propertyValues);
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return ConverterWrapper.GetRealTypeConverter(context).GetStandardValuesSupported(context);
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return ConverterWrapper.GetRealTypeConverter(context).GetStandardValues(context);
		}

		/// <summary>
		/// Returns null here; the style converters derived from this class override it to build
		/// their collapsed summary string.
		/// </summary>
		public virtual string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
		{
			return null;
		}

		/// <summary>
		/// Explicit interface member that forwards to TypeConverter.ConvertFromString, which routes
		/// the text through the ConvertFrom override above.
		/// </summary>
		object IStyleConverter.ConvertFromString(ITypeDescriptorContext context, string value)
		{
			return ConvertFromString(context, value);
		}
	}
}
