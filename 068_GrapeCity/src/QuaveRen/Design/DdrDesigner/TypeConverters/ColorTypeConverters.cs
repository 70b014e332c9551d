/*
 * Color converters for style properties whose drop-down list depends on the property's editor.
 * When the editor is a StyleColorTypeEditor, the standard values are the ColorListBox colors
 * turned into expressions. The two sealed subclasses differ only in the flag they pass to the
 * inherited ConvertFrom and ConvertTo overloads.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
	internal class StyleColorExpressionInfoConverter : ColorExpressionInfoConverter
	{
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var editor = context.PropertyDescriptor.GetEditor(typeof(UITypeEditor)) as StyleColorTypeEditor;
			// A property with any other editor, or with no editor, keeps the base class's standard
			// values.
			if (editor == null)
				return base.GetStandardValues(context);

			// The GetColors flag is set only when the editor is the
			// StyleColorTypeEditorWithTransparent subtype.
			return new StandardValuesCollection(ConvertToExpressionInfo(ColorListBox.GetColors(
				editor is StyleColorTypeEditorWithTransparent)));
		}
	}

	internal sealed class StyleColorTransparentExpressionInfoConverter : StyleColorExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, true);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			return ConvertTo(context, culture, value, destinationType, true);
		}
	}

	internal sealed class StyleNullableColorExpressionInfoConverter : StyleColorExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, true);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			// Unlike the transparent variant, ConvertTo passes false here while ConvertFrom still
			// passes true.
			return ConvertTo(context, culture, value, destinationType, false);
		}
	}
}
