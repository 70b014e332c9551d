using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Converts a border to another type of object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BorderConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Returns true if an object can be converted from the source Type to the
		/// Type instance; otherwise, false.
		/// </summary>
		/// <param name="context">A type descriptor through which additional
		/// context information can be provided.</param>
		/// <param name="destinationType">The source Type.</param>
		/// <returns>True if an object can be converted from the source Type to
		/// the Type instance; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// String conversion is always available, so the property grid can show a one-line
			// summary next to the expandable border.
			if( destinationType == typeof( string ) )
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the value parameter to the specific type.
		/// </summary>
		/// <param name="context">A type descriptor through which additional
		/// context information can be provided.</param>
		/// <param name="culture">The CultureInfo.</param>
		/// <param name="value">The value to convert.</param>
		/// <param name="destinationType">The source Type.</param>
		/// <returns>The converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if( destinationType == typeof( string ) )
			{
				// The summary is just the border color text. The value is cast with "as", so it is
				// expected to be a Border.
				return( ( value as Border ).Color.ToString() );
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
