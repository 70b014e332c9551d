using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
#if GRAPECITY
using GrapeCity.Win.Ribbon.Localization;
namespace GrapeCity.Win.Ribbon {
#else
using C1.Win.Ribbon.Localization;
namespace C1.Win.Ribbon {
#endif
	/// <summary>Represents color palette.</summary>
	internal class RibbonColorPalette : IEnumerable, IEnumerable<RibbonColorPaletteEntry> {
		List<RibbonColorPaletteEntry> _colors;
		string _themeName;

		static Dictionary<OfficeColorPalette, RibbonColorPalette> _predifinedPalettes;
		static Dictionary<int/*argb*/, Color> _colorCache;

		static RibbonColorPalette() {
			Initialize();
		}

		/// <summary>Create new instance of <see cref="RibbonColorPalette"/>.</summary>
		/// <param name="themeName">Theme name.</param>
		public RibbonColorPalette(string themeName) {
			_colors = new List<RibbonColorPaletteEntry>();
			_themeName = themeName;
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return _colors.GetEnumerator();
		}
		IEnumerator<RibbonColorPaletteEntry> IEnumerable<RibbonColorPaletteEntry>.GetEnumerator() {
			return _colors.GetEnumerator();
		}

		/// <summary>Get or set the name of theme.</summary>
		public string ThemeName {
			get { return _themeName; }
			set { _themeName = value; }
		}

		/// <summary>Gets <see cref="RibbonColorPaletteEntry"/> at specified index.</summary>
		/// <param name="index">The zero-based index of the <see cref="RibbonColorPaletteEntry"/> to get.</param>
		/// <returns>The <see cref="RibbonColorPaletteEntry"/> at the specified index.</returns>
		public RibbonColorPaletteEntry this[int index] {
			get{ return _colors[index]; }
		}

		/// <summary>Gets number of color templates in the palette.</summary>
		public int Count {
			get{ return _colors.Count; }
		}

		/// <summary>Determines whether the palette contains a specific color.</summary>
		/// <param name="color">The color to check in the palette.</param>
		/// <returns>True if specified color is contained; otherwise False.</returns>
		public bool Contains(Color color) {
			for (int i = 0; i < _colors.Count; i++) {
				if (_colors[i].Color.Equals(color))
					return true;
			}
			return false;
		}

		/// <summary>Searches for the specified color and returns the zero-based index of the first occurrence within the palette.</summary>
		/// <param name="color">The color to locate in the palette.</param>
		/// <returns>The zero-based index of the first occurrence of the color within the palette, if found; otherwise, -1.</returns>
		public int IndexOf(Color color) {
			for (int i = 0; i < _colors.Count; i++) {
				if (_colors[i].Color.Equals(color))
					return i;
			}
			return -1;
		}

		/// <summary>Appends a color to the end of the palette.</summary>
		/// <param name="color">The color to add.</param>
		public void Add(Color color) {
			_colors.Add(new RibbonColorPaletteEntry(this, color));
		}

		/// <summary>Appends a color to the end of the palette.</summary>
		/// <param name="color">The color to add.</param>
		/// <param name="colorName">The name of the color.</param>
		public void Add(Color color, string colorName) {
			_colors.Add(new RibbonColorPaletteEntry(this, color, colorName));
		}

		/// <summary>Appends a color to the end of the palette.</summary>
		/// <param name="color">The color to add.</param>
		/// <param name="colorName">The name of the color.</param>
		/// <param name="description">The description of the color.</param>
		public void Add(Color color, string colorName, string description) {
			_colors.Add(new RibbonColorPaletteEntry(this, color, colorName, description));
		}

		/// <summary>Sets the value of the element at a specified index.</summary>
		/// <param name="index">The zero-based index of the element to set.</param>
		/// <param name="color">The value to set the element to.</param>
		public void Set(int index, Color color) {
			_colors[index].SetColor(color);
		}

		/// <summary>Sets the value of the element at a specified index.</summary>
		/// <param name="index">The zero-based index of the element to set.</param>
		/// <param name="color">The value to set the element to.</param>
		/// <param name="colorName">The name of the color to set the element to.</param>
		public void Set(int index, Color color, string colorName) {
			_colors[index].SetColor(color, colorName);
		}

		/// <summary>Removes all color templates from the palette.</summary>
		public void Clear() {
			_colors.Clear();
		}
		#region --- Create clone of pre-defined palettes

		/// <summary>Creates new <see cref="RibbonColorPalette"/> as a copy of the current <see cref="RibbonColorPalette"/>.</summary>
		public RibbonColorPalette Clone(string themeName) {
			RibbonColorPalette result = new RibbonColorPalette(themeName);
			foreach (RibbonColorPaletteEntry color in _colors) {
				result._colors.Add(new RibbonColorPaletteEntry(result, color.Color, color.ColorName, color.Description));
			}
			return result;
		}
		#endregion

		#region --- pre-defined palettes

		public static RibbonColorPalette GetColorPalette(OfficeColorPalette colorPalette) {
			return _predifinedPalettes[colorPalette];
		}

		#endregion

		#region --- private functions

		internal static Color FromArgb(int argb) {
			Color color;
			if (_colorCache.TryGetValue(argb, out color) == false) {
				// Non-standard color. Can't cache
				color = Color.FromArgb(argb);
			}
			return color;
		}

		private static void Initialize() {
			_predifinedPalettes = new Dictionary<OfficeColorPalette, RibbonColorPalette>();
			_colorCache = new Dictionary<int, Color>();

			// pre-fill cache by standard colors
            RegisterColor(Color.AliceBlue);
			RegisterColor(Color.AntiqueWhite);
			RegisterColor(Color.Aqua);
			RegisterColor(Color.Aquamarine);
			RegisterColor(Color.Azure);
			RegisterColor(Color.Beige);
			RegisterColor(Color.Bisque);
			RegisterColor(Color.Black);
			RegisterColor(Color.BlanchedAlmond);
			RegisterColor(Color.Blue);
			RegisterColor(Color.BlueViolet);
			RegisterColor(Color.Brown);
			RegisterColor(Color.BurlyWood);
			RegisterColor(Color.CadetBlue);
			RegisterColor(Color.Chartreuse);
			RegisterColor(Color.Chocolate);
			RegisterColor(Color.Coral);
			RegisterColor(Color.CornflowerBlue);
			RegisterColor(Color.Cornsilk);
			RegisterColor(Color.Crimson);
			RegisterColor(Color.Cyan);
			RegisterColor(Color.DarkBlue);
			RegisterColor(Color.DarkCyan);
			RegisterColor(Color.DarkGoldenrod);
			RegisterColor(Color.DarkGray);
			RegisterColor(Color.DarkGreen);
			RegisterColor(Color.DarkKhaki);
			RegisterColor(Color.DarkMagenta);
			RegisterColor(Color.DarkOliveGreen);
			RegisterColor(Color.DarkOrange);
			RegisterColor(Color.DarkOrchid);
			RegisterColor(Color.DarkRed);
			RegisterColor(Color.DarkSalmon);
			RegisterColor(Color.DarkSeaGreen);
			RegisterColor(Color.DarkSlateBlue);
			RegisterColor(Color.DarkSlateGray);
			RegisterColor(Color.DarkTurquoise);
			RegisterColor(Color.DarkViolet);
			RegisterColor(Color.DeepPink);
			RegisterColor(Color.DeepSkyBlue);
			RegisterColor(Color.DimGray);
			RegisterColor(Color.DodgerBlue);
			RegisterColor(Color.Firebrick);
			RegisterColor(Color.FloralWhite);
			RegisterColor(Color.ForestGreen);
			RegisterColor(Color.Fuchsia);
			RegisterColor(Color.Gainsboro);
			RegisterColor(Color.GhostWhite);
			RegisterColor(Color.Gold);
			RegisterColor(Color.Goldenrod);
			RegisterColor(Color.Gray);
			RegisterColor(Color.Green);
			RegisterColor(Color.GreenYellow);
			RegisterColor(Color.Honeydew);
			RegisterColor(Color.HotPink);
			RegisterColor(Color.IndianRed);
			RegisterColor(Color.Indigo);
			RegisterColor(Color.Ivory);
			RegisterColor(Color.Khaki);
			RegisterColor(Color.Lavender);
			RegisterColor(Color.LavenderBlush);
			RegisterColor(Color.LawnGreen);
			RegisterColor(Color.LemonChiffon);
			RegisterColor(Color.LightBlue);
			RegisterColor(Color.LightCoral);
			RegisterColor(Color.LightCyan);
			RegisterColor(Color.LightGoldenrodYellow);
			RegisterColor(Color.LightGray);
			RegisterColor(Color.LightGreen);
			RegisterColor(Color.LightPink);
			RegisterColor(Color.LightSalmon);
			RegisterColor(Color.LightSeaGreen);
			RegisterColor(Color.LightSkyBlue);
			RegisterColor(Color.LightSlateGray);
			RegisterColor(Color.LightSteelBlue);
			RegisterColor(Color.LightYellow);
			RegisterColor(Color.Lime);
			RegisterColor(Color.LimeGreen);
			RegisterColor(Color.Linen);
			RegisterColor(Color.Magenta);
			RegisterColor(Color.Maroon);
			RegisterColor(Color.MediumAquamarine);
			RegisterColor(Color.MediumBlue);
			RegisterColor(Color.MediumOrchid);
			RegisterColor(Color.MediumPurple);
			RegisterColor(Color.MediumSeaGreen);
			RegisterColor(Color.MediumSlateBlue);
			RegisterColor(Color.MediumSpringGreen);
			RegisterColor(Color.MediumTurquoise);
			RegisterColor(Color.MediumVioletRed);
			RegisterColor(Color.MidnightBlue);
			RegisterColor(Color.MintCream);
			RegisterColor(Color.MistyRose);
			RegisterColor(Color.Moccasin);
			RegisterColor(Color.NavajoWhite);
			RegisterColor(Color.Navy);
			RegisterColor(Color.OldLace);
			RegisterColor(Color.Olive);
			RegisterColor(Color.OliveDrab);
			RegisterColor(Color.Orange);
			RegisterColor(Color.OrangeRed);
			RegisterColor(Color.Orchid);
			RegisterColor(Color.PaleGoldenrod);
			RegisterColor(Color.PaleGreen);
			RegisterColor(Color.PaleTurquoise);
			RegisterColor(Color.PaleVioletRed);
			RegisterColor(Color.PapayaWhip);
			RegisterColor(Color.PeachPuff);
			RegisterColor(Color.Peru);
			RegisterColor(Color.Pink);
			RegisterColor(Color.Plum);
			RegisterColor(Color.PowderBlue);
			RegisterColor(Color.Purple);
			RegisterColor(Color.Red);
			RegisterColor(Color.RosyBrown);
			RegisterColor(Color.RoyalBlue);
			RegisterColor(Color.SaddleBrown);
			RegisterColor(Color.Salmon);
			RegisterColor(Color.SandyBrown);
			RegisterColor(Color.SeaGreen);
			RegisterColor(Color.SeaShell);
			RegisterColor(Color.Sienna);
			RegisterColor(Color.Silver);
			RegisterColor(Color.SkyBlue);
			RegisterColor(Color.SlateBlue);
			RegisterColor(Color.SlateGray);
			RegisterColor(Color.Snow);
			RegisterColor(Color.SpringGreen);
			RegisterColor(Color.SteelBlue);
			RegisterColor(Color.Tan);
			RegisterColor(Color.Teal);
			RegisterColor(Color.Thistle);
			RegisterColor(Color.Tomato);
			RegisterColor(Color.Transparent);
			RegisterColor(Color.Turquoise);
			RegisterColor(Color.Violet);
			RegisterColor(Color.Wheat);
			RegisterColor(Color.White);
			RegisterColor(Color.WhiteSmoke);
			RegisterColor(Color.Yellow);
			RegisterColor(Color.YellowGreen);

			RibbonColorPalette palette;

            // Standard palette
			palette = new RibbonColorPalette(String.Empty);
			_predifinedPalettes[OfficeColorPalette.Standard] = palette;
			palette.Add(MakeColor(0xC00000), Strings.Colors.DarkRed);
			palette.Add(MakeColor(0xFF0000), Strings.Colors.Red);
			palette.Add(MakeColor(0xFFC000), Strings.Colors.Orange);
			palette.Add(MakeColor(0xFFFF00), Strings.Colors.Yellow);
			palette.Add(MakeColor(0x92D050), Strings.Colors.LightGreen);
			palette.Add(MakeColor(0x00B050), Strings.Colors.Green);
			palette.Add(MakeColor(0x00B0F0), Strings.Colors.LightBlue);
			palette.Add(MakeColor(0x0070C0), Strings.Colors.Blue);
			palette.Add(MakeColor(0x002060), Strings.Colors.DarkBlue);
			palette.Add(MakeColor(0x7030A0), Strings.Colors.Purple);

			// Highlight palette
			palette = new RibbonColorPalette(String.Empty);
			_predifinedPalettes[OfficeColorPalette.Highlight] = palette;
			palette.Add(MakeColor(Color.Yellow.ToArgb()), Strings.Colors.Yellow);
			palette.Add(MakeColor(Color.Lime.ToArgb()), Strings.Colors.BrightGreen);
			palette.Add(MakeColor(Color.Cyan.ToArgb()), Strings.Colors.Turquoise);
			palette.Add(MakeColor(Color.Magenta.ToArgb()), Strings.Colors.Pink);
			palette.Add(MakeColor(Color.Blue.ToArgb()), Strings.Colors.Blue);
			palette.Add(MakeColor(Color.Red.ToArgb()), Strings.Colors.Red);
			palette.Add(MakeColor(Color.Navy.ToArgb()), Strings.Colors.DarkBlue);
			palette.Add(MakeColor(Color.Teal.ToArgb()), Strings.Colors.Teal);
			palette.Add(MakeColor(Color.Green.ToArgb()), Strings.Colors.Green);
			palette.Add(MakeColor(Color.Purple.ToArgb()), Strings.Colors.Violet);
			palette.Add(MakeColor(Color.Maroon.ToArgb()), Strings.Colors.DarkRed);
			palette.Add(MakeColor(Color.Olive.ToArgb()), Strings.Colors.DarkYellow);
			palette.Add(MakeColor(Color.Gray.ToArgb()), Strings.Colors.Gray50);
			palette.Add(MakeColor(Color.Silver.ToArgb()), Strings.Colors.Gray25);
			palette.Add(MakeColor(Color.Black.ToArgb()), Strings.Colors.Black);

            // Office palette
			palette = new RibbonColorPalette(Strings.Palettes.Office);
			_predifinedPalettes[OfficeColorPalette.Office] = palette;
			palette.Add(MakeColor(0xFFFFFF), Strings.Colors.White, Strings.OfficeColorDescriptions.Background1);
			palette.Add(MakeColor(0x000000), Strings.Colors.Black, Strings.OfficeColorDescriptions.Text1);
			palette.Add(MakeColor(0xEEECE1), Strings.Colors.Tan, Strings.OfficeColorDescriptions.Background2);
			palette.Add(MakeColor(0x1F497D), Strings.Colors.DarkBlue, Strings.OfficeColorDescriptions.Text2);
			palette.Add(MakeColor(0x4F81BD), Strings.Colors.Blue, Strings.OfficeColorDescriptions.Accent1);
			palette.Add(MakeColor(0xC0504D), Strings.Colors.Red, Strings.OfficeColorDescriptions.Accent2);
			palette.Add(MakeColor(0x9BBB59), Strings.Colors.OliveGreen, Strings.OfficeColorDescriptions.Accent3);
			palette.Add(MakeColor(0x8064A2), Strings.Colors.Purple, Strings.OfficeColorDescriptions.Accent4);
			palette.Add(MakeColor(0x4BACC6), Strings.Colors.Aqua, Strings.OfficeColorDescriptions.Accent5);
			palette.Add(MakeColor(0xF79646), Strings.Colors.Orange, Strings.OfficeColorDescriptions.Accent6);

            // Grayscale palette
			palette = palette.Clone(Strings.Palettes.GrayScale);
			_predifinedPalettes[OfficeColorPalette.GrayScale] = palette;
			palette.Set(2, MakeColor(0xF8F8F8), Strings.Colors.White);
			palette.Set(3, MakeColor(0x000000), Strings.Colors.Black);
			palette.Set(4, MakeColor(0xDDDDDD), Strings.Colors.Gray25);
			palette.Set(5, MakeColor(0xB2B2B2), Strings.Colors.Gray25);
			palette.Set(6, MakeColor(0x969696), Strings.Colors.Gray50);
			palette.Set(7, MakeColor(0x808080), Strings.Colors.Gray50);
			palette.Set(8, MakeColor(0x5F5F5F), Strings.Colors.Gray80);
			palette.Set(9, MakeColor(0x4D4D4D), Strings.Colors.Gray80);

            // Apex theme
			palette = palette.Clone(Strings.Palettes.Apex);
			_predifinedPalettes[OfficeColorPalette.Apex] = palette;
			palette.Set(2, MakeColor(0xC9C2D1), Strings.Colors.Lavender);
			palette.Set(3, MakeColor(0x69676D), Strings.Colors.Gray50);
			palette.Set(4, MakeColor(0xCEB966), Strings.Colors.Tan);
			palette.Set(5, MakeColor(0x9CB084), Strings.Colors.OliveGreen);
			palette.Set(6, MakeColor(0x6BB1C9), Strings.Colors.Aqua);
			palette.Set(7, MakeColor(0x6585CF), Strings.Colors.Blue);
			palette.Set(8, MakeColor(0x7E6BC9), Strings.Colors.Lavender);
			palette.Set(9, MakeColor(0xA379BB), Strings.Colors.Lavender);

            // APSPECT theme
			palette = palette.Clone(Strings.Palettes.Aspect);
			_predifinedPalettes[OfficeColorPalette.Aspect] = palette;
			palette.Set(2, MakeColor(0xE3DED1), Strings.Colors.Tan);
			palette.Set(3, MakeColor(0x323232), Strings.Colors.Gray80);
			palette.Set(4, MakeColor(0xF07F09), Strings.Colors.Orange);
			palette.Set(5, MakeColor(0x9F2936), Strings.Colors.Red);
			palette.Set(6, MakeColor(0x1B587C), Strings.Colors.DarkBlue);
			palette.Set(7, MakeColor(0x4E8542), Strings.Colors.DarkGreen);
			palette.Set(8, MakeColor(0x604878), Strings.Colors.DarkPurple);
			palette.Set(9, MakeColor(0xC19859), Strings.Colors.Tan);

            // CIVIC theme
			palette = palette.Clone(Strings.Palettes.Civic);
			_predifinedPalettes[OfficeColorPalette.Civic] = palette;
			palette.Set(2, MakeColor(0xC5D1D7), Strings.Colors.IceBlue);
			palette.Set(3, MakeColor(0x646B86), Strings.Colors.BlueGray);
			palette.Set(4, MakeColor(0xD16349), Strings.Colors.Red);
			palette.Set(5, MakeColor(0xCCB400), Strings.Colors.DarkYellow);
			palette.Set(6, MakeColor(0x8CADAE), Strings.Colors.Teal);
			palette.Set(7, MakeColor(0x8C7B70), Strings.Colors.Brown);
			palette.Set(8, MakeColor(0x8FB08C), Strings.Colors.Green);
			palette.Set(9, MakeColor(0xD19049), Strings.Colors.Orange);

            // CONCOURSE theme
			palette = palette.Clone(Strings.Palettes.Concourse);
			_predifinedPalettes[OfficeColorPalette.Concourse] = palette;
			palette.Set(2, MakeColor(0xDEF5FA), Strings.Colors.LightTurquoise);
			palette.Set(3, MakeColor(0x464646), Strings.Colors.Gray80);
			palette.Set(4, MakeColor(0x2DA2BF), Strings.Colors.Turquoise);
			palette.Set(5, MakeColor(0xDA1F28), Strings.Colors.Red);
			palette.Set(6, MakeColor(0xEB641B), Strings.Colors.Orange);
			palette.Set(7, MakeColor(0x39639D), Strings.Colors.Blue);
			palette.Set(8, MakeColor(0x474B78), Strings.Colors.Indigo);
			palette.Set(9, MakeColor(0x7D3C4A), Strings.Colors.DarkRed);

            // EQUITY theme
			palette = palette.Clone(Strings.Palettes.Equity);
			_predifinedPalettes[OfficeColorPalette.Equity] = palette;
			palette.Set(2, MakeColor(0xE9E5DC), Strings.Colors.Tan);
			palette.Set(3, MakeColor(0x696464), Strings.Colors.Gray50);
			palette.Set(4, MakeColor(0xD34817), Strings.Colors.Orange);
			palette.Set(5, MakeColor(0x9B2D1F), Strings.Colors.DarkRed);
			palette.Set(6, MakeColor(0xA28E6A), Strings.Colors.Brown);
			palette.Set(7, MakeColor(0x956251), Strings.Colors.Brown);
			palette.Set(8, MakeColor(0x918485), Strings.Colors.Gray50);
			palette.Set(9, MakeColor(0x855D5D), Strings.Colors.Brown);

            // FLOW theme
			palette = palette.Clone(Strings.Palettes.Flow);
			_predifinedPalettes[OfficeColorPalette.Flow] = palette;
			palette.Set(2, MakeColor(0xDBF5F9), Strings.Colors.LightTurquoise);
			palette.Set(3, MakeColor(0x04617B), Strings.Colors.DarkTeal);
			palette.Set(4, MakeColor(0x0F6FC6), Strings.Colors.Blue);
			palette.Set(5, MakeColor(0x009DD9), Strings.Colors.Turquoise);
			palette.Set(6, MakeColor(0x0BD0D9), Strings.Colors.Turquoise);
			palette.Set(7, MakeColor(0x10CF9B), Strings.Colors.BrightGreen);
			palette.Set(8, MakeColor(0x7CCA62), Strings.Colors.Green);
			palette.Set(9, MakeColor(0xA5C249), Strings.Colors.Lime);

            // FOUNDRY theme
			palette = palette.Clone(Strings.Palettes.Foundry);
			_predifinedPalettes[OfficeColorPalette.Foundry] = palette;
			palette.Set(2, MakeColor(0xEAEBDE), Strings.Colors.Tan);
			palette.Set(3, MakeColor(0x676A55), Strings.Colors.OliveGreen);
			palette.Set(4, MakeColor(0x72A376), Strings.Colors.Green);
			palette.Set(5, MakeColor(0xB0CCB0), Strings.Colors.LightGreen);
			palette.Set(6, MakeColor(0xA8CDD7), Strings.Colors.SkyBlue);
			palette.Set(7, MakeColor(0xC0BEAF), Strings.Colors.Tan);
			palette.Set(8, MakeColor(0xCEC597), Strings.Colors.Tan);
			palette.Set(9, MakeColor(0xE8B7B7), Strings.Colors.Rose);

            // MEDIAN theme
			palette = palette.Clone(Strings.Palettes.Median);
			_predifinedPalettes[OfficeColorPalette.Median] = palette;
			palette.Set(2, MakeColor(0xEBDDC3), Strings.Colors.Tan);
			palette.Set(3, MakeColor(0x775F55), Strings.Colors.Brown);
			palette.Set(4, MakeColor(0x94B6D2), Strings.Colors.IceBlue);
			palette.Set(5, MakeColor(0xDD8047), Strings.Colors.Orange);
			palette.Set(6, MakeColor(0xA5AB81), Strings.Colors.OliveGreen);
			palette.Set(7, MakeColor(0xD8B25C), Strings.Colors.Gold);
			palette.Set(8, MakeColor(0x7BA79D), Strings.Colors.Green);
			palette.Set(9, MakeColor(0x968C8C), Strings.Colors.Gray50);

            // METRO theme
			palette = palette.Clone(Strings.Palettes.Metro);
			_predifinedPalettes[OfficeColorPalette.Metro] = palette;
			palette.Set(2, MakeColor(0xD6ECFF), Strings.Colors.LightBlue);
			palette.Set(3, MakeColor(0x4E5B6F), Strings.Colors.BlueGray);
			palette.Set(4, MakeColor(0x7FD13B), Strings.Colors.Green);
			palette.Set(5, MakeColor(0xEA157A), Strings.Colors.Pink);
			palette.Set(6, MakeColor(0xFEB80A), Strings.Colors.Gold);
			palette.Set(7, MakeColor(0x00ADDC), Strings.Colors.Turquoise);
			palette.Set(8, MakeColor(0x738AC8), Strings.Colors.Periwinkle);
			palette.Set(9, MakeColor(0x1AB39F), Strings.Colors.Teal);

            // MODULE theme
			palette = palette.Clone(Strings.Palettes.Module);
			_predifinedPalettes[OfficeColorPalette.Module] = palette;
			palette.Set(2, MakeColor(0xD4D4D6), Strings.Colors.Gray25);
			palette.Set(3, MakeColor(0x5A6378), Strings.Colors.BlueGray);
			palette.Set(4, MakeColor(0xF0AD00), Strings.Colors.Gold);
			palette.Set(5, MakeColor(0x60B5CC), Strings.Colors.Aqua);
			palette.Set(6, MakeColor(0xE66C7D), Strings.Colors.Rose);
			palette.Set(7, MakeColor(0x6BB76D), Strings.Colors.Green);
			palette.Set(8, MakeColor(0xE88651), Strings.Colors.Orange);
			palette.Set(9, MakeColor(0xC64847), Strings.Colors.Red);

            // OPULENT theme
			palette = palette.Clone(Strings.Palettes.Opulent);
			_predifinedPalettes[OfficeColorPalette.Opulent] = palette;
			palette.Set(2, MakeColor(0xF4E7ED), Strings.Colors.Lavender);
			palette.Set(3, MakeColor(0xB13F9A), Strings.Colors.Pink);
			palette.Set(4, MakeColor(0xB83D68), Strings.Colors.Pink);
			palette.Set(5, MakeColor(0xAC66BB), Strings.Colors.Purple);
			palette.Set(6, MakeColor(0xDE6C36), Strings.Colors.Orange);
			palette.Set(7, MakeColor(0xF9B639), Strings.Colors.Gold);
			palette.Set(8, MakeColor(0xCF6DA4), Strings.Colors.Pink);
			palette.Set(9, MakeColor(0xFA8D3D), Strings.Colors.Orange);

            // ORIEL theme
			palette = palette.Clone(Strings.Palettes.Oriel);
			_predifinedPalettes[OfficeColorPalette.Oriel] = palette;
			palette.Set(2, MakeColor(0xFFF39D), Strings.Colors.LightYellow);
			palette.Set(3, MakeColor(0x575F6D), Strings.Colors.BlueGray);
			palette.Set(4, MakeColor(0xFE8637), Strings.Colors.Orange);
			palette.Set(5, MakeColor(0x7598D9), Strings.Colors.Blue);
			palette.Set(6, MakeColor(0xB32C16), Strings.Colors.Red);
			palette.Set(7, MakeColor(0xF5CD2D), Strings.Colors.Gold);
			palette.Set(8, MakeColor(0xAEBAD5), Strings.Colors.IceBlue);
			palette.Set(9, MakeColor(0x777C84), Strings.Colors.Gray50);

            // ORIGIN theme
			palette = palette.Clone(Strings.Palettes.Origin);
			_predifinedPalettes[OfficeColorPalette.Origin] = palette;
			palette.Set(2, MakeColor(0xDDE9EC), Strings.Colors.IceBlue);
			palette.Set(3, MakeColor(0x464653), Strings.Colors.Indigo);
			palette.Set(4, MakeColor(0x727CA3), Strings.Colors.BlueGray);
			palette.Set(5, MakeColor(0x9FB8CD), Strings.Colors.IceBlue);
			palette.Set(6, MakeColor(0xD2DA7A), Strings.Colors.Lime);
			palette.Set(7, MakeColor(0xFADA7A), Strings.Colors.LightYellow);
			palette.Set(8, MakeColor(0xB88472), Strings.Colors.Brown);
			palette.Set(9, MakeColor(0x8E736A), Strings.Colors.Brown);

            // PAPER theme
			palette = palette.Clone(Strings.Palettes.Paper);
			_predifinedPalettes[OfficeColorPalette.Paper] = palette;
			palette.Set(2, MakeColor(0xFEFAC9), Strings.Colors.LightYellow);
			palette.Set(3, MakeColor(0x444D26), Strings.Colors.DarkGreen);
			palette.Set(4, MakeColor(0xA5B592), Strings.Colors.OliveGreen);
			palette.Set(5, MakeColor(0xF3A447), Strings.Colors.Orange);
			palette.Set(6, MakeColor(0xE7BC29), Strings.Colors.Gold);
			palette.Set(7, MakeColor(0xD092A7), Strings.Colors.Lavender);
			palette.Set(8, MakeColor(0x9C85C0), Strings.Colors.Lavender);
			palette.Set(9, MakeColor(0x809EC2), Strings.Colors.BlueGray);

            // SOLSTICE theme
			palette = palette.Clone(Strings.Palettes.Solstice);
			_predifinedPalettes[OfficeColorPalette.Solstice] = palette;
			palette.Set(2, MakeColor(0xE7DEC9), Strings.Colors.Tan);
			palette.Set(3, MakeColor(0x4F271C), Strings.Colors.Brown);
			palette.Set(4, MakeColor(0x3891A7), Strings.Colors.Aqua);
			palette.Set(5, MakeColor(0xFEB80A), Strings.Colors.Gold);
			palette.Set(6, MakeColor(0xC32D2E), Strings.Colors.Red);
			palette.Set(7, MakeColor(0x84AA33), Strings.Colors.Green);
			palette.Set(8, MakeColor(0x964305), Strings.Colors.Brown);
			palette.Set(9, MakeColor(0x475A8D), Strings.Colors.Indigo);

            // TECHNIC theme
			palette = palette.Clone(Strings.Palettes.Technic);
			_predifinedPalettes[OfficeColorPalette.Technic] = palette;
			palette.Set(2, MakeColor(0xD4D2D0), Strings.Colors.Gray25);
			palette.Set(3, MakeColor(0x3B3B3B), Strings.Colors.Gray80);
			palette.Set(4, MakeColor(0x6EA0B0), Strings.Colors.Aqua);
			palette.Set(5, MakeColor(0xCCAF0A), Strings.Colors.Gold);
			palette.Set(6, MakeColor(0x8D89A4), Strings.Colors.Lavender);
			palette.Set(7, MakeColor(0x748560), Strings.Colors.OliveGreen);
			palette.Set(8, MakeColor(0x9E9273), Strings.Colors.Brown);
			palette.Set(9, MakeColor(0x7E848D), Strings.Colors.Gray50);

            // TREK theme
			palette = palette.Clone(Strings.Palettes.Trek);
			_predifinedPalettes[OfficeColorPalette.Trek] = palette;
			palette.Set(2, MakeColor(0xFBEEC9), Strings.Colors.LightYellow);
			palette.Set(3, MakeColor(0x4E3B30), Strings.Colors.Brown);
			palette.Set(4, MakeColor(0xF0A22E), Strings.Colors.Orange);
			palette.Set(5, MakeColor(0xA5644E), Strings.Colors.Brown);
			palette.Set(6, MakeColor(0xB58B80), Strings.Colors.Brown);
			palette.Set(7, MakeColor(0xC3986D), Strings.Colors.Brown);
			palette.Set(8, MakeColor(0xA19574), Strings.Colors.Brown);
			palette.Set(9, MakeColor(0xC17529), Strings.Colors.Orange);

            // URBAN theme
			palette = palette.Clone(Strings.Palettes.Urban);
			_predifinedPalettes[OfficeColorPalette.Urban] = palette;
			palette.Set(2, MakeColor(0xDEDEDE), Strings.Colors.Gray25);
			palette.Set(3, MakeColor(0x424456), Strings.Colors.BlueGray);
			palette.Set(4, MakeColor(0x53548A), Strings.Colors.Indigo);
			palette.Set(5, MakeColor(0x438086), Strings.Colors.Teal);
			palette.Set(6, MakeColor(0xA04DA3), Strings.Colors.Purple);
			palette.Set(7, MakeColor(0xC4652D), Strings.Colors.Orange);
			palette.Set(8, MakeColor(0x8B5D3D), Strings.Colors.Brown);
			palette.Set(9, MakeColor(0x5C92B5), Strings.Colors.BlueGray);

            // VERVE theme
			palette = palette.Clone(Strings.Palettes.Verve);
			_predifinedPalettes[OfficeColorPalette.Verve] = palette;
			palette.Set(2, MakeColor(0xD2D2D2), Strings.Colors.Gray25);
			palette.Set(3, MakeColor(0x666666), Strings.Colors.Gray50);
			palette.Set(4, MakeColor(0xFF388C), Strings.Colors.Pink);
			palette.Set(5, MakeColor(0xE40059), Strings.Colors.Pink);
			palette.Set(6, MakeColor(0x9C007F), Strings.Colors.Plum);
			palette.Set(7, MakeColor(0x68007F), Strings.Colors.DarkPurple);
			palette.Set(8, MakeColor(0x005BD3), Strings.Colors.Blue);
			palette.Set(9, MakeColor(0x00349E), Strings.Colors.DarkBlue);
		}

		private static void RegisterColor(Color color) {
			int argb = color.ToArgb();
			if (!_colorCache.ContainsKey(argb))
				_colorCache.Add(argb, color);
		}

		private static Color MakeColor(int argb) {
			return RibbonColorPalette.FromArgb(argb | unchecked((int)0xff000000));
		}
		#endregion

	}
}
