/*
 * Lets a color property be typed and shown as HTML color text in a property grid. ConvertFrom
 * accepts color names, "#RRGGBB" forms and bare hex digits, and uses the property's declared
 * default color for blank input. ConvertTo writes colors back through ColorTranslator.ToHtml. The
 * drop-down list of standard values comes from ColorListBox and depends on which color editor the
 * property uses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	internal sealed class ColorHTMLTypeConverter : TypeConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ColorTypeEditor colorEditor = context.PropertyDescriptor.GetEditor(typeof(System.Drawing.Design.UITypeEditor)) as ColorTypeEditor;
			if (colorEditor != null)
			{
				// The flag tells GetColors whether the editor is the
				// ColorTypeEditorWithTransparent subtype. Properties whose editor is not a
				// ColorTypeEditor get the base list.
				return new StandardValuesCollection(ColorListBox.GetColors(colorEditor is ColorTypeEditorWithTransparent));
			}
			return base.GetStandardValues(context);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(Color))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string text = (string)value;
				if (text.Trim().Length > 0)
				{
					Color result = Color.Empty;
					int num;
					// Digits-only input such as "123456" is treated as hex and becomes "#123456"
					// before translation.
					if (int.TryParse(text, out num))
					{
						text = "#" + text;
					}
					bool flag = false;
					try
					{
						result = ColorTranslator.FromHtml(text);
					}
					catch (Exception)
					{
						flag = true;
					}
					// Text that FromHtml rejected, such as "FF0000", is retried once as "#FF0000".
					// This second call is outside the try, so its exception reaches the caller.
					if (flag)
					{
						text = "#" + text;
						result = ColorTranslator.FromHtml(text);
					}
					return result;
				}
				// Blank text maps to the property's DefaultValueAttribute value. This happens only
				// when that value is a Color and the editor is a ColorTypeEditor; otherwise the
				// base conversion handles it.
				if (context.PropertyDescriptor.GetEditor(typeof(System.Drawing.Design.UITypeEditor)) is ColorTypeEditor
					&& context.PropertyDescriptor.Attributes[typeof(System.ComponentModel.DefaultValueAttribute)] != null
					&& ((DefaultValueAttribute)context.PropertyDescriptor.Attributes[typeof(System.ComponentModel.DefaultValueAttribute)]).Value is Color)
				{
					return ((DefaultValueAttribute)context.PropertyDescriptor.Attributes[typeof(System.ComponentModel.DefaultValueAttribute)]).Value;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object val, Type destinationType)
		{
			if (destinationType == typeof(string) && val is Color)
				return ColorTranslator.ToHtml((Color)val);
			return base.ConvertTo(context, culture, val, destinationType);
		}
	}
}
