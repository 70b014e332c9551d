/*
 * Converts chart palettes between the key a property stores and the name shown to the user, and
 * accepts only strings as input. Both directions search the same palette list, which is fetched
 * from ChartPaletteHelper on first use and kept in a static field for all later conversions.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class ChartPaletteTypeConverter : TypeConverter
	{
		private static ChartPaletteInfo[] _palettes;

		private static System.Collections.Generic.IEnumerable<ChartPaletteInfo> Palettes => _palettes ?? (_palettes = ChartPaletteHelper.GetAvailablePalettes());

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var strValue = value as string;
			var chartPalette = Palettes.FirstOrDefault(p => p.Name == strValue);
			// A match is recognised by a non-null Key, so an unknown or null name throws instead
			// of returning an empty key.
			if (chartPalette.Key == null)
			{
				throw new ArgumentException(string.Format(ChartAppearanceSmartPanel.ChartAppearancePaletteNotFound, value));
			}

			return chartPalette.Key;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			var strValue = value as string;
			
			if (destinationType == typeof(string))
			{
				// When no palette has this key the lookup yields no Name, so the original value is
				// shown unchanged.
				return Palettes.FirstOrDefault(p => p.Key == strValue).Name ?? value;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
