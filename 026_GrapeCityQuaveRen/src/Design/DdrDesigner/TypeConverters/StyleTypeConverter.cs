/*
 * Supplies property grid converters for style values. Two thin subclasses route ConvertFrom and
 * ConvertTo to flag-taking overloads of StyleColorExpressionInfoConverter. A background image
 * converter reports which image source applies to a BackgroundImageDesigner.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
	#region StyleColorExpressionInfoConverter
	internal sealed class StyleColorTransparentExpressionInfoConverter : StyleColorExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context,culture,value,true);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ConvertTo(context, culture, value, destinationType, true);
		}
	}
	internal sealed class StyleNullableColorExpressionInfoConverter : StyleColorExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, true);
		}

		/// <summary>
		/// The transparent variant passes true in both directions, while this one passes true when
		/// converting from and false when converting to.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ConvertTo(context, culture, value, destinationType, false);
		}
	}
	#endregion

	internal sealed class StyleBackgroundImageValueExpressionInfoConverter : ImageValueExpressionInfoConverterBase
	{
	    /// <summary>
	    /// Sources resolve in order. Without a designer the default is returned, and an explicit
	    /// source is returned as is. Inherited falls back to the external style's background
	    /// source, or to the default when there is no style.
	    /// </summary>
	    protected override ImageSource? GetSource(ITypeDescriptorContext context)
	    {
	        BackgroundImageDesigner b = context == null ? null : context.Instance as BackgroundImageDesigner;
	        if (b == null)
	        {
	            return DesignerDefaults.BackgroundSource;
	        }

	        if (b.Source != ImageSource.Inherited)
	        {
	            return b.Source;
	        }
	        var style = this.GetExternalStyle(context, context.Instance);
	        if (style == null)
	        {
	            return DesignerDefaults.BackgroundSource;
	        }
	        return style.BackgroundImage.Source;
	    }
	}
}
