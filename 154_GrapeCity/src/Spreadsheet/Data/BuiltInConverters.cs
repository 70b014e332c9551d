/*
 * Exposes one shared instance of each built-in value converter through static read-only fields,
 * plus a generic accessor that returns the default converter for any enum type.
 */
using System;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Data.Converters;

namespace GrapeCity.Spreadsheet.Data
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class BuiltInConverters
	{
		public static readonly IValueConverter<GrapeCity.Drawing.TextFormat> TextFormatConverter;
		public static readonly IValueConverter<GrapeCity.Drawing.Brush> BrushConverter;
		public static readonly IValueConverter<Color> ColorConverter;
		public static readonly IValueConverter<GrapeCity.Core.SchemeColor> SchemeColorConverter;
		public static readonly IValueConverter<GrapeCity.Drawing.Pen> PenConverter;
		public static readonly IValueConverter<double> NumericConverter;

		/// <summary>
		/// Returns the shared Default instance of EnumConverter&lt;T&gt; instead of creating one
		/// per call; the constraint limits T to enum types.
		/// </summary>
		public static IValueConverter<T> EnumConverter<T>() where T : struct, Enum
		{
			return GrapeCity.Spreadsheet.Data.Converters.EnumConverter<T>.Default;
		}

		/// <summary>
		/// Runs once, before the first use of any static member, so every caller gets the same
		/// converter instances.
		/// </summary>
		static BuiltInConverters()
		{
			BrushConverter = new BrushConverter();
			PenConverter = new PenConverter();
			TextFormatConverter = new TextFormatConverter();
			ColorConverter = new ColorConverter();
			SchemeColorConverter = new SchemeColorConverter();
			NumericConverter = new NumericConverter();
		}
	}
}
