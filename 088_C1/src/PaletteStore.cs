/*
 * Provides a singleton, built on first access, that holds three color lists. NamedColors has the
 * public static Color properties of Color, ordered by alpha, hue, saturation and brightness.
 * SystemColors has those of SystemColors, ordered by name. PaletteColors is a fixed palette table.
 * TryParseColor converts text with ColorConverter; for alphabetic text it can fall back to a
 * substring search of these lists, and it retries integer text with alpha 0 as a Win32 color.
 * ColorPickerModel steps through the first two lists and parses text through TryParseColor.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

#endregion

internal class PaletteStore
{
	private PaletteStore()
	{
		// Reflection returns the properties in no set order, so each list is sorted right after it
		// is built.
		this.NamedColors = this.CreateColorList(typeof(Color));
		this.NamedColors.Sort(new PaletteStore.ColorOrderComparer());
		this.SystemColors = this.CreateColorList(typeof(System.Drawing.SystemColors));
		this.SystemColors.Sort(new PaletteStore.NameComparer());
		// The palette keeps the table's order and is not sorted.
		this.PaletteColors = this.OfficeColorList();
	}

	public List<Color> NamedColors { get; private set; }

	public List<Color> SystemColors { get; private set; }

	public List<Color> PaletteColors { get; private set; }

	/// <summary>
	/// The instance is created on first access and reused afterwards.
	/// </summary>
	public static PaletteStore Instance
	{
		get
		{
			return PaletteStore._instance ?? (PaletteStore._instance = new PaletteStore());
		}
	}

	public static bool TryParseColor(string colorName, out Color color)
	{
		// Color stays Color.Empty on every path that returns false.
		color = Color.Empty;
		if (string.IsNullOrEmpty(colorName))
		{
			return false;
		}
		System.Drawing.ColorConverter val = new System.Drawing.ColorConverter();
		int val2;
		try
		{
			color = (Color)val.ConvertFromString(colorName);
		}
		catch (NotSupportedException)
		{
			return false;
		}
		catch
		{
			// For other conversion errors, alphabetic text of three or more letters is matched by
			// case-sensitive substring, first against system colors and then named colors; the
			// first name in list order that contains the text is returned.
			if (colorName.Length > 2 && Regex.IsMatch(colorName, "^[a-zA-Z]+$"))
			{
				foreach (Color standard in PaletteStore.Instance.SystemColors)
				{
					if (standard.Name.Contains(colorName))
					{
						color = standard;
						return true;
					}
				}
				foreach (Color standard2 in PaletteStore.Instance.NamedColors)
				{
					if (standard2.Name.Contains(colorName))
					{
						color = standard2;
						return true;
					}
				}
			}
			return false;
		}
		// This runs only after a successful conversion. If integer text such as "255" produced
		// alpha 0, FromWin32(255) reads it as a Win32 color value, gives opaque red (R = 255) and
		// replaces the result.
		if (color.A == 0 && int.TryParse(colorName, out val2))
		{
			Color color2 = ColorTranslator.FromWin32(val2);
			if (color2.A != 0)
			{
				color = color2;
			}
		}
		return true;
	}

	private List<Color> CreateColorList(Type type)
	{
		// FamANDAssem | Family equals MethodAttributes.Public, so the mask keeps only public
		// static getters, and instance properties are skipped.
		MethodAttributes methodAttributes = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static;
		PropertyInfo[] properties = type.GetProperties();
		List<Color> field = new List<Color>();
		for (int i = 0; i < properties.Length; i++)
		{
			PropertyInfo propertyInfo = properties[i];
			if (propertyInfo.PropertyType == typeof(Color))
			{
				MethodInfo getMethod = propertyInfo.GetGetMethod();
				if (getMethod != null && (getMethod.Attributes & methodAttributes) == methodAttributes)
				{
					object[] index = null;
					// GetValue gets a null target because every getter kept by the mask is static.
					field.Add((Color)propertyInfo.GetValue(null, index));
				}
			}
		}
		return field;
	}

	/// <summary>
	/// A new list is built from the fixed ARGB table on each call, in the order listed.
	/// </summary>
	private List<Color> OfficeColorList()
	{
		List<Color> source = new List<Color>
		{
			Color.FromArgb(-10092544),
			Color.FromArgb(-10083328),
			Color.FromArgb(-10079488),
			Color.FromArgb(-10071808),
			Color.FromArgb(-10066432),
			Color.FromArgb(-12032512),
			Color.FromArgb(-16751104),
			Color.FromArgb(-16751032),
			Color.FromArgb(-16751002),
			Color.FromArgb(-16758682),
			Color.FromArgb(-16777114),
			Color.FromArgb(-14417818),
			Color.FromArgb(-13434778),
			Color.FromArgb(-11468719),
			Color.FromArgb(-10092493),
			Color.FromArgb(-12058588),
			Color.FromArgb(-16777216),
			Color.FromArgb(-6225920),
			Color.FromArgb(-7917568),
			Color.FromArgb(-6205184),
			Color.FromArgb(-7902464),
			Color.FromArgb(-6184704),
			Color.FromArgb(-10516736),
			Color.FromArgb(-16736000),
			Color.FromArgb(-16742561),
			Color.FromArgb(-16735839),
			Color.FromArgb(-16752761),
			Color.FromArgb(-16777055),
			Color.FromArgb(-13631353),
			Color.FromArgb(-11468639),
			Color.FromArgb(-9764757),
			Color.FromArgb(-6225839),
			Color.FromArgb(-10348747),
			Color.FromArgb(-13816531),
			Color.FromArgb(-3407872),
			Color.FromArgb(-3389440),
			Color.FromArgb(-3381760),
			Color.FromArgb(-3366656),
			Color.FromArgb(-3355648),
			Color.FromArgb(-7287808),
			Color.FromArgb(-16724992),
			Color.FromArgb(-16724848),
			Color.FromArgb(-16724788),
			Color.FromArgb(-16740148),
			Color.FromArgb(-16777012),
			Color.FromArgb(-12058420),
			Color.FromArgb(-10092340),
			Color.FromArgb(-6225759),
			Color.FromArgb(-3407770),
			Color.FromArgb(-6869675),
			Color.FromArgb(-12566464),
			Color.FromArgb(-65536),
			Color.FromArgb(-2470656),
			Color.FromArgb(-32768),
			Color.FromArgb(-2446336),
			Color.FromArgb(-256),
			Color.FromArgb(-6628864),
			Color.FromArgb(-16711936),
			Color.FromArgb(-16721254),
			Color.FromArgb(-16711681),
			Color.FromArgb(-16737574),
			Color.FromArgb(-16776961),
			Color.FromArgb(-11730726),
			Color.FromArgb(-8453889),
			Color.FromArgb(-5504852),
			Color.FromArgb(-65409),
			Color.FromArgb(-5948319),
			Color.FromArgb(-8355712),
			Color.FromArgb(-65536),
			Color.FromArgb(-42240),
			Color.FromArgb(-32768),
			Color.FromArgb(-13824),
			Color.FromArgb(-256),
			Color.FromArgb(-4915456),
			Color.FromArgb(-16711936),
			Color.FromArgb(-16711756),
			Color.FromArgb(-16711681),
			Color.FromArgb(-16730881),
			Color.FromArgb(-16776961),
			Color.FromArgb(-10878721),
			Color.FromArgb(-8453889),
			Color.FromArgb(-2328356),
			Color.FromArgb(-65409),
			Color.FromArgb(-3515521),
			Color.FromArgb(-8355712),
			Color.FromArgb(-39322),
			Color.FromArgb(-38093),
			Color.FromArgb(-19866),
			Color.FromArgb(-12493),
			Color.FromArgb(-154),
			Color.FromArgb(-4653261),
			Color.FromArgb(-10027162),
			Color.FromArgb(-13369416),
			Color.FromArgb(-10027009),
			Color.FromArgb(-13387521),
			Color.FromArgb(-10066177),
			Color.FromArgb(-9751553),
			Color.FromArgb(-5085441),
			Color.FromArgb(-3263538),
			Color.FromArgb(-39246),
			Color.FromArgb(-3117424),
			Color.FromArgb(-4144960),
			Color.FromArgb(-39322),
			Color.FromArgb(-28314),
			Color.FromArgb(-2122919),
			Color.FromArgb(-9114),
			Color.FromArgb(-154),
			Color.FromArgb(-3997850),
			Color.FromArgb(-10027162),
			Color.FromArgb(-10027070),
			Color.FromArgb(-10027009),
			Color.FromArgb(-10042625),
			Color.FromArgb(-10066177),
			Color.FromArgb(-7248129),
			Color.FromArgb(-5085441),
			Color.FromArgb(-2332964),
			Color.FromArgb(-39246),
			Color.FromArgb(-1926472),
			Color.FromArgb(-4144960),
			Color.FromArgb(-13108),
			Color.FromArgb(-22905),
			Color.FromArgb(-6708),
			Color.FromArgb(-7545),
			Color.FromArgb(-52),
			Color.FromArgb(-3342457),
			Color.FromArgb(-3342388),
			Color.FromArgb(-7864372),
			Color.FromArgb(-3342337),
			Color.FromArgb(-7877377),
			Color.FromArgb(-3355393),
			Color.FromArgb(-5863425),
			Color.FromArgb(-1716993),
			Color.FromArgb(-1931294),
			Color.FromArgb(-13083),
			Color.FromArgb(-1659964),
			Color.FromArgb(-2039584),
			Color.FromArgb(-13108),
			Color.FromArgb(-9780),
			Color.FromArgb(-6708),
			Color.FromArgb(-3380),
			Color.FromArgb(-52),
			Color.FromArgb(-1572916),
			Color.FromArgb(-3342388),
			Color.FromArgb(-3342361),
			Color.FromArgb(-3342337),
			Color.FromArgb(-3348481),
			Color.FromArgb(-3355393),
			Color.FromArgb(-2503425),
			Color.FromArgb(-1716993),
			Color.FromArgb(-865038),
			Color.FromArgb(-13083),
			Color.FromArgb(-993565),
			Color.FromArgb(-2039584),
			Color.FromArgb(-6169),
			Color.FromArgb(-7206),
			Color.FromArgb(-3353),
			Color.FromArgb(-2342),
			Color.FromArgb(-25),
			Color.FromArgb(-1179686),
			Color.FromArgb(-1572889),
			Color.FromArgb(-2424851),
			Color.FromArgb(-1572865),
			Color.FromArgb(-2429441),
			Color.FromArgb(-1579009),
			Color.FromArgb(-1844481),
			Color.FromArgb(-858113),
			Color.FromArgb(-599306),
			Color.FromArgb(-6158),
			Color.FromArgb(-728598),
			Color.FromArgb(-1)
		};
		return source;
	}

	private static PaletteStore _instance;

	/// <summary>
	/// Colors are ordered by alpha first, so Color.Transparent (alpha 0) sorts before every opaque
	/// color. Ties on alpha are broken by hue, then saturation, then brightness. Colors equal in
	/// all four compare as 0, and List.Sort is unstable, so their relative order is not fixed.
	/// </summary>
	private class ColorOrderComparer : IComparer<Color>
	{
		public int Compare(Color c1, Color c2)
		{
			byte a = c1.A;
			byte a2 = c2.A;
			float hue = c1.GetHue();
			float hue2 = c2.GetHue();
			float saturation = c1.GetSaturation();
			float saturation2 = c2.GetSaturation();
			float brightness = c1.GetBrightness();
			float brightness2 = c2.GetBrightness();
			// Rounding to 6 decimals makes float noise compare as equal instead of splitting
			// colors with the same value.
			hue = (float)Math.Round((double)hue, 6);
			hue2 = (float)Math.Round((double)hue2, 6);
			saturation = (float)Math.Round((double)saturation, 6);
			saturation2 = (float)Math.Round((double)saturation2, 6);
			brightness = (float)Math.Round((double)brightness, 6);
			brightness2 = (float)Math.Round((double)brightness2, 6);
			if (a < a2)
			{
				return -1;
			}
			if (a > a2)
			{
				return 1;
			}
			if (hue < hue2)
			{
				return -1;
			}
			if (hue > hue2)
			{
				return 1;
			}
			if (saturation < saturation2)
			{
				return -1;
			}
			if (saturation > saturation2)
			{
				return 1;
			}
			if (brightness < brightness2)
			{
				return -1;
			}
			if (brightness > brightness2)
			{
				return 1;
			}
			return 0;
		}
	}

	private class NameComparer : IComparer<Color>
	{
		/// <summary>
		/// Names are compared case-sensitively with invariant-culture rules, so the order does not
		/// depend on the user's locale.
		/// </summary>
		public int Compare(Color c1, Color c2)
		{
			return string.Compare(c1.Name, c2.Name, false, CultureInfo.InvariantCulture);
		}
	}
}
