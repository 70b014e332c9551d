/*
 * Turns string entries from a NameValueCollection into typed values, watermark colors and layout
 * modes, falling back to a caller-given default when an entry is missing or unparseable, and
 * builds device capabilities for a report.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Image.Internal
{
	static class SettingsHelper
	{
		public static T GetValue<T>(this NameValueCollection settings, string name, T defval)
		{
			var value = settings[name];
			if (string.IsNullOrEmpty(value))
				return defval;
			var type = typeof(T);
			// Enum names match case-insensitively; other types convert with the invariant culture,
			// so "8.5" reads the same under every locale.
			if (type.IsEnum)
				return (T)Enum.Parse(type, value, true);
			try
			{
				return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			catch (FormatException) { }
			catch (OverflowException) { }
			return defval;
		}

		public static TargetDeviceCapabilities SetTargetDevice(IReport report, NameValueCollection config, bool isPaginated)
		{
			if (report == null)
				throw new ArgumentNullException("report");

			var target = new TargetDeviceCapabilities(config);
			target.SetPageInfo(report, config, isPaginated);

			return target;
		}

		public static Color GetColor(NameValueCollection settings)
		{
			if (settings == null)
				return WatermarkDefaults.DefaultWatermarkColor;
			var color = settings[WatermarkDefaults.WaterMarkColor];
			// The default's ARGB int is kept unless the setting parses as a decimal int, e.g.
			// "-16777216" gives opaque black (0xFF000000).
			int colorInt = WatermarkDefaults.DefaultWatermarkColor.ToArgb();
			if (!string.IsNullOrEmpty(color))
			{
				try
				{
					colorInt = int.Parse(color, CultureInfo.InvariantCulture);
				}
				catch (FormatException) { }
				catch (OverflowException) { }
			}

			return Color.FromArgb(colorInt);
		}

		public static PrintLayoutMode ParseLayoutMode(string value, PrintLayoutMode defaultValue)
		{
			PrintLayoutMode layoutMode = defaultValue;
			try
			{
				// An unknown name throws ArgumentException, which is swallowed so defaultValue is
				// returned.
				if (!string.IsNullOrEmpty(value))
					layoutMode = (PrintLayoutMode)Enum.Parse(typeof(PrintLayoutMode), value, true);
			}
			catch (ArgumentException) { }
			return layoutMode;
		}
	}
}
