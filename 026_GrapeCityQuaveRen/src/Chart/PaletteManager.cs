/*
 * Turns a color palette into a colorer that hands out colors by index. Colors are read once from a
 * resource string and kept in a static cache keyed by palette, guarded by a lock, so later calls
 * return the same colorer instance.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Returns colors of a palette by index, cycling through the palette.
	/// </summary>
	[Serializable]
	internal sealed class PaletteColorer
	{
		private Color[] colors;

		private PaletteColorer()
		{
		}

		public PaletteColorer(Color[] colors)
		{
			this.colors = colors;
		}

		public Color GetNextColor(int index)
		{
			// The index wraps with modulo: with 5 colors, index 7 returns colors[2].
			return colors[index % colors.Length];
		}
	}

	/// <summary>
	/// Creates and caches <see cref="PaletteColorer"/> instances for color palettes.
	/// </summary>
	[Obfuscation(Feature = "renaming", Exclude = true)]
	internal sealed class PaletteManager
	{
		private static Hashtable colorers = new Hashtable();
		private static ResourceManager rm = null;

		public PaletteManager()
		{
		}

		public static PaletteColorer GetColorer(ColorPalette colorPalette)
		{
			// The lock makes lookup and insertion one step, so two first calls for one palette
			// cannot both reach Add.
			lock (typeof(PaletteManager))
			{
				// None has no colorer and yields null.
				if (colorPalette == ColorPalette.None)
					return null;
				PaletteColorer colorer = colorers[colorPalette] as PaletteColorer;
				if (colorer == null)
				{
					if (rm == null)
					{
						string ns = typeof(PaletteManager).Namespace;
						Assembly assembly = Assembly.GetExecutingAssembly();
						// Created on first need and reused for every palette.
						rm = new ResourceManager(ns + ".Control.ControlTemplates", assembly);
					}
					// Entries are separated by ';', and each holds red, green and blue separated
					// by ','.
					string[] entries = rm.GetString("color-" + colorPalette.ToString(), CultureInfo.CurrentCulture).Split(new char[] { ';' });
					Color[] colors = new Color[entries.Length];
					for (int i = 0; i < entries.Length; i++)
					{
						string[] parts = entries[i].Split(new char[] { ',' });
						Color color = Color.FromArgb(
							int.Parse(parts[0], CultureInfo.InvariantCulture),
							int.Parse(parts[1], CultureInfo.InvariantCulture),
							int.Parse(parts[2], CultureInfo.InvariantCulture));
						colors[i] = color;
					}
					colorer = new PaletteColorer(colors);
					colorers.Add(colorPalette, colorer);
				}
				return colorer;
			}
		}
	}
}
