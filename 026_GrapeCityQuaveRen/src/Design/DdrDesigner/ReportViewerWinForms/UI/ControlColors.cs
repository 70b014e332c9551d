/*
 * Holds the palette for the designer controls, seeded from Windows system colors when the object
 * is built. Many colors are not stored but derived on every read from a few stored ones by
 * lightening, darkening or blending. Changing ControlBackground, Window or Highlight through the
 * internal setters therefore moves every color built on them. A few derived colors can be pinned
 * by assigning them; this fills a nullable backing field that then wins over the computed default.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public class ControlColors
	{
		/// <summary>
		/// Null means the matching getter returns its computed default; an assigned value overrides
		/// it.
		/// </summary>
		private Color? _toolbarBackgroundStart;
		private Color? _contentDark;
		private Color? _contentLight;
		private Color? _selectedHighlight;

		public Color ControlText { get; internal set; } = SystemColors.ControlText;

		public ControlColors()
		{
			ControlBackground = SystemColors.Control;
			ControlDark = SystemColors.ControlDark;
			ControlLightLight = SystemColors.ControlLightLight;
			ActiveCaptionStart = NativeMethods.GetSysColorEx(NativeMethods.SysColorIndex.COLOR_GRADIENTACTIVECAPTION);
			ActiveCaptionText = SystemColors.ActiveCaptionText;
			InactiveCaptionStart = NativeMethods.GetSysColorEx(NativeMethods.SysColorIndex.COLOR_GRADIENTINACTIVECAPTION);
			InactiveCaptionEnd = SystemColors.InactiveCaption;
			InactiveBorder = SystemColors.InactiveBorder;

			ToolbarBackgroundEnd = Color.Empty;

			Window = SystemColors.Window;
			WindowText = SystemColors.WindowText;
			GrayText = SystemColors.GrayText;
			Info = SystemColors.Info;
			InfoText = SystemColors.InfoText;
			Highlight = SystemColors.Highlight;
			HighlightText = SystemColors.HighlightText;
		}

		public Color ControlBackground { get; internal set; }

		/// <summary>
		/// Worked example of the derived chain: with a background of (240,240,240), ControlStart
		/// lightens by 30 to (255,255,255) after clamping, and ControlEnd darkens by 10 to
		/// (230,230,230). The Light and Dark variants shift those by a further 20.
		/// </summary>
		public Color ControlStart => Light(ControlBackground, 30);

		public Color ControlLightLight { get; internal set; }

		public Color ControlStartLight => Light(ControlStart, 20);

		public Color ControlStartDark => Dark(ControlStart, 20);

		public Color ControlEnd => Dark(ControlBackground, 10);

		public Color ControlEndLight => Light(ControlEnd, 20);

		public Color ControlEndDark => Dark(ControlEnd, 20);

		/// <summary>
		/// Computed once from AppWorkspace when the object is built, so unlike ControlStart it does
		/// not follow later changes.
		/// </summary>
		public Color TitleBarBackgroundStart { get; internal set; } = Light(SystemColors.AppWorkspace, 40);

		public Color TitleBarBackgroundEnd { get; internal set; } = Dark(SystemColors.AppWorkspace, 20);

		public Color ControlDark { get; internal set; }

		public Color ActiveCaptionStart { get; internal set; }

		public Color ActiveCaptionText { get; internal set; }

		public Color InactiveCaptionStart { get; internal set; }

		public Color InactiveCaptionEnd { get; internal set; }

		public Color InactiveBorder { get; internal set; }

		public Color ToolbarBackgroundStart
		{
			get => _toolbarBackgroundStart ?? Dark(ControlBackground, 30);
			internal set => _toolbarBackgroundStart = value;
		}

		public Color ToolbarBackgroundEnd { get; internal set; }

		public Color Content => CalcColor(Window, ControlBackground, 200);

		public Color ContentLight
		{
			get => _contentLight ?? Light(Content, 15);
			internal set => _contentLight = value;
		}

		public Color ContentDark
		{
			get => _contentDark ?? Dark(Content, 10);
			internal set => _contentDark = value;
		}

		public Color Focus => CalcColor(Highlight, Window, 130);

		public Color Selected => CalcColor(Highlight, Window, 90);

		public Color SelectedText => CalcColor(Highlight, Window, 220);

		public Color Window { get; internal set; }

		public Color WindowText { get; internal set; }

		public Color GrayText { get; internal set; }

		public Color Info { get; internal set; }

		public Color InfoText { get; internal set; }

		public Color Highlight { get; internal set; }

		public Color HighlightText { get; internal set; }

		public Color SelectedHighlight
		{
			get => _selectedHighlight ?? Dark(Selected, 15);
			internal set => _selectedHighlight = value;
		}

		/// <summary>
		/// Adds value to each channel and caps it at 255. The sum is taken as int, so the
		/// comparison does not wrap. The result is always fully opaque, whatever the base color's
		/// alpha.
		/// </summary>
		public static Color Light(Color baseColor, byte value)
		{
			byte r = baseColor.R;
			byte g = baseColor.G;
			byte b = baseColor.B;

			if (r + value > 255)
				r = 255;
			else
				r += value;

			if (g + value > 255)
				g = 255;
			else
				g += value;

			if (b + value > 255)
				b = 255;
			else
				b += value;

			return Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Subtracts value from each channel and floors it at 0. Like Light, it returns an opaque
		/// color.
		/// </summary>
		public static Color Dark(Color baseColor, byte value)
		{
			byte r = baseColor.R;
			byte g = baseColor.G;
			byte b = baseColor.B;

			if (r - value < 0)
				r = 0;
			else
				r -= value;

			if (g - value < 0)
				g = 0;
			else
				g -= value;

			if (b - value < 0)
				b = 0;
			else
				b -= value;

			return Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Blends front over back with weight alpha/255 and truncates each channel. For example,
		/// front (0,120,215) over white with alpha 90 gives 165, 207 and 240.
		/// </summary>
		private static Color CalcColor(Color front, Color back, int alpha)
		{
			// solid colors, no need for alpha
			Color frontColor = Color.FromArgb(255, front);
			Color backColor = Color.FromArgb(255, back);

			float frontRed = frontColor.R;
			float frontGreen = frontColor.G;
			float frontBlue = frontColor.B;
			float backRed = backColor.R;
			float backGreen = backColor.G;
			float backBlue = backColor.B;

			byte red = (byte)((frontRed * alpha / 255f) + (backRed * ((255 - alpha) / 255f)));
			byte green = (byte)((frontGreen * alpha / 255f) + (backGreen * ((255 - alpha) / 255f)));
			byte blue = (byte)((frontBlue * alpha / 255f) + (backBlue * ((255 - alpha) / 255f)));

			return Color.FromArgb(255, red, green, blue);
		}
	}
}
