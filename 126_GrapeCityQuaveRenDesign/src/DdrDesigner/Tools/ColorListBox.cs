/*
 * Shows colors in an owner-drawn list box, each row a filled swatch with a black outline and a
 * name beside it. AddPaletteItems appends Color values found by reflecting over Color's static
 * properties and sorts them by hue, saturation and brightness. AddThemeColors appends string
 * arrays whose first entry is an HTML color. OnDrawItem tells the two apart by item type and takes
 * the name either from Color.Name or from the assembly's resources, keyed by the row's position
 * read as a BaseColor. Row height is set once in the constructor from the screen DPI and the font.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Rdl.Themes.Colors;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal partial class ColorListBox : ListBoxEx
	{
		private const int ColorBoxTextSpacePixels = 4;
		private const int VSpacePixels = 0;
		private const int ListItemTopAndLeftPadding = 2;
		private const int ColorBoxBottomPadding = 3;
		private readonly IServiceProvider _serviceProvider;

		/// <summary>
		/// The width is used as is; the height only sets the minimum row height, because the drawn
		/// swatch height follows the row height.
		/// </summary>
		private readonly Size ColorBoxSize = new Size(22, 10);

		public ColorListBox(IServiceProvider serviceProvider, IThemeManager themeManager = null) : base(serviceProvider, themeManager)
		{
			_serviceProvider = serviceProvider;
			// Owner-drawn with a fixed height, so OnDrawItem paints every row and the ItemHeight
			// from SetItemSize applies to all rows.
			DrawMode = DrawMode.OwnerDrawFixed;
			SetItemSize();

			IntegralHeight = false;
		}

		public void AddPaletteItems(ColorPalette palette, Color selectedColor, bool supportsTransparent,
			bool supportsDataVisualizer)
		{
			AddPaletteItems(palette, selectedColor, supportsTransparent, supportsDataVisualizer, true);
		}

		/// <summary>
		/// Appends to Items without clearing them, and sets SelectedIndex to -1 when no color
		/// matches.
		/// </summary>
		public void AddPaletteItems(ColorPalette palette, Color selectedColor, bool supportsTransparent,
			bool supportsDataVisualizer, bool supportsExpressions)
		{
			Color[] colors;

			switch (palette)
			{
				// Only WebColors is handled; AllKnownColors and SystemColors fall to the default
				// and throw.
				case ColorPalette.WebColors:
					colors = GetColors(supportsTransparent);
					break;
				default:
					throw new ArgumentOutOfRangeException("palette");
			}

			int selectedIndex = -1;

			for (int i = 0; i < colors.Length; i++)
			{
				Color col = colors[i];
				Items.Add(col);

				// SelectedIndex is shifted by 2 when expressions and data visualizer are both
				// supported, by 1 with expressions only, and by 0 otherwise; e.g. a match at i = 5
				// with both flags set selects index 7.
				int offset = supportsExpressions ? (supportsDataVisualizer ? 2 : 1) : 0;
				// An empty selected color is matched to Transparent; if several colors match, the
				// last match wins.
				if (col == selectedColor || (selectedColor == Color.Empty && col == Color.Transparent))
				{
					selectedIndex = i + offset;
				}
			}

			SelectedIndex = selectedIndex;
		}

		/// <summary>
		/// Transparent is left out unless supportsTransparent is true.
		/// </summary>
		public static Color[] GetColors(bool supportsTransparent)
		{
			Color[] customColors = ColorsFromStaticMembers(typeof(Color), supportsTransparent);
			Array.Sort(customColors, HsbColorComparer.Singleton);
			return customColors;
		}

		public void AddThemeColors(string[][] colors, Color selectedColor)
		{
			int selectedIndex = -1;

			for (int i = 0; i < colors.Length; i++)
			{
				// Only the first entry of each row is parsed; the whole array is stored as the
				// item, and the row's position, with no offset, becomes the selected index.
				Color color = ColorTranslator.FromHtml(colors[i][0]);
				Items.Add(colors[i]);

				if (color == selectedColor)
				{
					selectedIndex = i;
				}
			}

			SelectedIndex = selectedIndex;
		}

		private void SetItemSize()
		{
			using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
			{
                // Scales the font height by DpiY/72 and truncates; e.g. DpiY 96 and Font.Height 13
                // give 17.33, so ItemHeight is 17, never below the 10-pixel swatch height.
                var extraHeight = g.DpiY / 72.0f * Font.Height;
				ItemHeight = (int)Math.Max(ColorBoxSize.Height, extraHeight);
			}
		}

		/// <summary>
		/// Collects every public static property whose getter returns Color, in reflection order; a
		/// null type yields an empty array.
		/// </summary>
		public static Color[] ColorsFromStaticMembers(Type type, bool hasTransparent)
		{
			if (type == null)
				return new Color[0];
			PropertyInfo[] props = type.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty);
			ArrayList colors = new ArrayList(props.Length);
			foreach (PropertyInfo prop in props)
			{
				MethodInfo method = prop.GetGetMethod();
				if (method != null && method.ReturnType == typeof(Color))
				{
					Color col = (Color)prop.GetValue(null, null);
					if (!hasTransparent && col == Color.Transparent)
						continue;
					colors.Add(col);
				}
			}
			return (Color[])colors.ToArray(typeof(Color));
		}

		private static string GetThemeColorName(string resName)
		{
			return ResourceManager.GetString(resName);
		}

		private static ResourceManager _resourceMan;

		private static ResourceManager ResourceManager
		{
			get
			{
				// Created on first use and shared by all instances; GetString finds theme names
				// only if this base name matches the embedded resource.
				if (_resourceMan == null)
				{
					var temp = new ResourceManager("GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ColorListBox", typeof(ColorListBox).Assembly);
					_resourceMan = temp;
				}
				return _resourceMan;
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			var cr = new ControlRendering(_serviceProvider, null);

			e.DrawBackground();

			Color col;
			string name;

			if (Items[e.Index] is Color color)
			{
				col = color;
				name = col.Name;
			}
			else if (Items[e.Index] is string[] colors)
			{
				col = ColorTranslator.FromHtml(colors[0]);
				// The resource key is the BaseColor member whose value equals the row index, so
				// theme rows must be added in BaseColor order for the names to match.
				name = GetThemeColorName(((BaseColor) e.Index).ToString());
			}
			else
			{
				col = Color.Empty;
				name = Items[e.Index] != null ? Items[e.Index].ToString() : string.Empty;
			}

			// Draw the standard item background
			Rectangle bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height);
			DrawItemRectangle(e.State, e.Index, e.Graphics, bounds);
			// The swatch sits 2 pixels in from the row's top left corner, is 22 pixels wide and is
			// 5 pixels shorter than the row; e.g. a 17-pixel row gives a 22 x 12 box.
			Rectangle fillBounds = new Rectangle(ListItemTopAndLeftPadding, ListItemTopAndLeftPadding,
				ColorBoxSize.Width, e.Bounds.Height - ListItemTopAndLeftPadding - ColorBoxBottomPadding);
			fillBounds.Offset(e.Bounds.Location);

			// Draw the colored rectangle portion
			if (!col.IsEmpty)
			{
				using (Brush brush = new SolidBrush(col))
				{
					e.Graphics.FillRectangle(brush, fillBounds);
				}
			}

			// Draw a black outline around the colored rectangle
			using (Pen pen = new Pen(Color.Black))
			{
				// For an empty color this outline is all that is drawn over the background.
				e.Graphics.DrawRectangle(pen, fillBounds);
			}

			// Draw the text
			Rectangle textBounds = new Rectangle(fillBounds.Right + ColorBoxTextSpacePixels,
				e.Bounds.Y + ListItemTopAndLeftPadding,
				e.Bounds.Width - (fillBounds.Right + ColorBoxTextSpacePixels),
				e.Bounds.Height - ListItemTopAndLeftPadding);

			// Text starts 4 pixels right of the swatch and is drawn through ControlRendering in
			// the list's ForeColor and Font.
			using (SolidBrush textBrush = new SolidBrush(ForeColor))
			{
				cr.DrawString(e.Graphics, name, Font, textBrush, textBounds);
			}

			e.DrawFocusRectangle();
		}

		internal enum ColorPalette
		{
			AllKnownColors,

			SystemColors,

			WebColors
		}

		internal sealed partial class HsbColorComparer : IComparer
		{
			private HsbColorComparer() {}

			/// <summary>
			/// Orders by hue, then by saturation, then by brightness, each ascending.
			/// </summary>
			public int Compare(Color x, Color y)
			{
				int ret;
				// Each component is scaled by ten million before truncation so that small
				// differences in hue, saturation or brightness still give a nonzero result; hue
				// runs up to 360, so the scaled hue is held as a long and only its sign is kept.
				ret = Math.Sign((long)(x.GetHue() * 10000000) - (long)(y.GetHue() * 10000000));
				// Saturation and brightness lie between 0 and 1, so their scaled values and
				// differences fit in an int.
				if (ret == 0)
					ret = (int)(x.GetSaturation() * 10000000) - (int)(y.GetSaturation() * 10000000);
				if (ret == 0)
					ret = (int)(x.GetBrightness() * 10000000) - (int)(y.GetBrightness() * 10000000);
				return ret;
			}

			public static readonly HsbColorComparer Singleton = new HsbColorComparer();
		}

		/// <summary>
		/// Provides sorting comparisons for colors by their names.
		/// </summary>
		internal sealed partial class NamedColorComparer : IComparer
		{
			private NamedColorComparer() { }

			public int Compare(Color x, Color y)
			{
				// A case-sensitive, culture-invariant comparison of the color names.
				return string.Compare(x.Name, y.Name, false, CultureInfo.InvariantCulture);
			}

			/// <summary>
			/// A singleton instance of this comparer object.
			/// </summary>
			public static readonly NamedColorComparer Singleton = new NamedColorComparer();
		}
	}
}
