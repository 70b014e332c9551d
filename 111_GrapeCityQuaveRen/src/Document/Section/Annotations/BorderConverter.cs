/*
 * Lets a property grid show a Border as an expandable entry whose one-line text is its color.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BorderConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Claiming string conversion lets the grid show summary text beside the expander.
			if (destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// Only the color is shown, so two borders with the same color read the same.
				return (value as Border).Color.ToString();
			}
			// Other target types fall back to the expandable base converter.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
