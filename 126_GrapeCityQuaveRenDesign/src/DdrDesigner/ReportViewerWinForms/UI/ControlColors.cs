using System.Drawing;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Information about controls colors used to create various brushes and pens
	/// </summary>
	public class ControlColors
	{
		/// <summary>
		/// A null override means the colour is derived on every read from ControlBackground, so it
		/// follows later changes to that property.
		/// </summary>
		private Color? _toolbarBackgroundStart;

		private Color? _contentDark;
		private Color? _contentLight;

		private Color? _selectedHighlight;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ControlColors" /> class.
		/// </summary>
		public ControlColors()
		{
			this.ControlBackground = SystemColors.Control;
			this.ControlDark = SystemColors.ControlDark;
			this.ControlLightLight = SystemColors.ControlLightLight;
			// The gradient caption colours come from a native lookup; the remaining values are
			// read from SystemColors once, so later system colour changes are not picked up by
			// this instance.
			this.ActiveCaptionStart = NativeMethods.GetSysColorEx(NativeMethods.SysColorIndex.COLOR_GRADIENTACTIVECAPTION);
			this.ActiveCaptionText = SystemColors.ActiveCaptionText;
			this.InactiveCaptionStart = NativeMethods.GetSysColorEx(NativeMethods.SysColorIndex.COLOR_GRADIENTINACTIVECAPTION);
			this.InactiveCaptionEnd = SystemColors.InactiveCaption;
			this.InactiveBorder = SystemColors.InactiveBorder;
			// Color.Empty marks the toolbar end colour as unset rather than as a real colour.
			this.ToolbarBackgroundEnd = Color.Empty;
			this.Window = SystemColors.Window;
			this.WindowText = SystemColors.WindowText;
			this.GrayText = SystemColors.GrayText;
			this.Info = SystemColors.Info;
			this.InfoText = SystemColors.InfoText;
			this.Highlight = SystemColors.Highlight;
			this.HighlightText = SystemColors.HighlightText;
		}

		/// <summary>
		/// Gets the color of control text.
		/// </summary>
		/// <value>
		/// The color of the control text.
		/// </value>
		public Color ControlText { get; internal set; } = SystemColors.ControlText;

		/// <summary>
		/// Gets the control background color.
		/// </summary>
		/// <value>
		/// The control background.
		/// </value>
		public Color ControlBackground { get; internal set; }

		/// <summary>
		/// Gets the background control starting color.
		/// </summary>
		/// <value>
		/// The control start.
		/// </value>
		public Color ControlStart => Light(this.ControlBackground, 30);

		/// <summary>
		/// Gets the control light light.
		/// </summary>
		/// <value>
		/// The control light light.
		/// </value>
		public Color ControlLightLight { get; internal set; }

		/// <summary>
		/// Gets the control start light.
		/// </summary>
		/// <value>
		/// The control start light.
		/// </value>
		public Color ControlStartLight => Light(this.ControlStart, 20);

		/// <summary>
		/// Gets the control start dark.
		/// </summary>
		/// <value>
		/// The control start dark.
		/// </value>
		public Color ControlStartDark => Dark(this.ControlStart, 20);

		/// <summary>
		/// Gets the control end.
		/// </summary>
		/// <value>
		/// The control end.
		/// </value>
		public Color ControlEnd => Dark(this.ControlBackground, 10);

		/// <summary>
		/// Gets the control end light.
		/// </summary>
		/// <value>
		/// The control end light.
		/// </value>
		public Color ControlEndLight => Light(this.ControlEnd, 20);

		/// <summary>
		/// Gets the control end dark.
		/// </summary>
		/// <value>
		/// The control end dark.
		/// </value>
		public Color ControlEndDark => Dark(this.ControlEnd, 20);

		/// <summary>
		/// Gets the control dark.
		/// </summary>
		/// <value>
		/// The control dark.
		/// </value>
		public Color ControlDark { get; internal set; }

		/// <summary>
		/// Gets the cat active cap start.
		/// </summary>
		/// <value>
		/// The cat active cap start.
		/// </value>
		public Color ActiveCaptionStart { get; internal set; }

		/// <summary>
		/// Gets the toolbar background start.
		/// </summary>
		/// <value>
		/// The toolbar background start.
		/// </value>
		public Color ToolbarBackgroundStart
		{
			// With no override, toolbar start is ControlBackground less 30 per channel, clamped at
			// 0; e.g. (240,240,240) gives (210,210,210).
			get => _toolbarBackgroundStart ?? Dark(this.ControlBackground, 30);
			internal set => _toolbarBackgroundStart = value;
		}

		/// <summary>
		/// Gets the cat active cap text.
		/// </summary>
		/// <value>
		/// The cat active cap text.
		/// </value>
		public Color ActiveCaptionText { get; internal set; }

		/// <summary>
		/// Gets the inactive title bar background start.
		/// </summary>
		/// <value>
		/// The inactive cap start.
		/// </value>
		public Color InactiveCaptionStart { get; internal set; }

		/// <summary>
		/// Gets the inactive title bar background end.
		/// </summary>
		/// <value>
		/// The inactive cap end.
		/// </value>
		public Color InactiveCaptionEnd { get; internal set; }

		/// <summary>
		/// Gets the title bar background start.
		/// </summary>
		/// <value>
		/// The cap start.
		/// </value>
		public Color TitleBarBackgroundStart { get; internal set; } = Light(SystemColors.AppWorkspace, 40);

		/// <summary>
		/// Gets the title bar background end.
		/// </summary>
		/// <value>
		/// The cap end.
		/// </value>
		public Color TitleBarBackgroundEnd { get; internal set; } = Dark(SystemColors.AppWorkspace, 20);

		/// <summary>
		/// Gets the inactive border.
		/// </summary>
		/// <value>
		/// The inactive border.
		/// </value>
		public Color InactiveBorder { get; internal set; }

		/// <summary>
		/// Gets the toolbar background end.
		/// </summary>
		/// <value>
		/// The toolbar background end.
		/// </value>
		public Color ToolbarBackgroundEnd { get; internal set; }

		/// <summary>
		/// Gets the primary color.
		/// </summary>
		/// <value>
		/// The primary.
		/// </value>
		public Color Content => CalcColor(this.Window, this.ControlBackground, 200);

		/// <summary>
		/// Gets the primary color light.
		/// </summary>
		/// <value>
		/// The primary color light.
		/// </value>
		public Color ContentLight
		{
			// With no override, this is Content plus 15 per channel, clamped at 255.
			get => _contentLight ?? Light(this.Content, 15);
			internal set => _contentLight = value;
		}

		/// <summary>
		/// Gets the primary color dark.
		/// </summary>
		/// <value>
		/// The primary color dark.
		/// </value>
		public Color ContentDark
		{
			// With no override, this is Content less 10 per channel, clamped at 0.
			get => _contentDark ?? Dark(this.Content, 10);
			internal set => _contentDark = value;
		}

		/// <summary>
		/// Gets the focused.
		/// </summary>
		/// <value>
		/// The focused.
		/// </value>
		public Color Focus => CalcColor(this.Highlight, this.Window, 130);

		/// <summary>
		/// Gets the selected.
		/// </summary>
		/// <value>
		/// The selected.
		/// </value>
		public Color Selected => CalcColor(this.Highlight, this.Window, 90);

		/// <summary>
		/// Gets the selected text.
		/// </summary>
		/// <value>
		/// The selected text.
		/// </value>
		public Color SelectedText => CalcColor(this.Highlight, this.Window, 220);

		/// <summary>
		/// Gets the window background color.
		/// </summary>
		/// <value>
		/// The color of the window background.
		/// </value>
		public Color Window { get; internal set; }

		/// <summary>
		/// Gets the window text color.
		/// </summary>
		/// <value>
		/// The color of the window text.
		/// </value>
		public Color WindowText { get; internal set; }

		/// <summary>
		/// Gets the color of the gray text.
		/// </summary>
		/// <value>
		/// The color of the gray text.
		/// </value>
		public Color GrayText { get; internal set; }

		/// <summary>
		/// Gets the color of the info background.
		/// </summary>
		/// <value>
		/// The color of the info background.
		/// </value>
		public Color Info { get; internal set; }

		/// <summary>
		/// Gets the color of the info text.
		/// </summary>
		/// <value>
		/// The color of the info text.
		/// </value>
		public Color InfoText { get; internal set; }

		/// <summary>
		/// Gets the color of the highlight.
		/// </summary>
		/// <value>
		/// The color of the highlight.
		/// </value>
		public Color Highlight { get; internal set; }

		/// <summary>
		/// Gets the color of the highlight text.
		/// </summary>
		/// <value>
		/// The color of the highlight text.
		/// </value>
		public Color HighlightText { get; internal set; }

		/// <summary>
		/// Gets the color of the selected highlight.
		/// </summary>
		/// <value>
		/// The color of the selected highlight.
		/// </value>
		public Color SelectedHighlight
		{
			// With no override, this is Selected less 15 per channel, so it keeps following
			// Highlight and Window.
			get => _selectedHighlight ?? Dark(this.Selected, 15);
			internal set => _selectedHighlight = value;
		}

		/// <summary>
		/// Lights the specified control.
		/// </summary>
		/// <param name="baseColor">The base color.</param>
		/// <param name="value">The value.</param>
		/// <returns>The light.</returns>
		public static Color Light(Color baseColor, byte value)
		{
			// Only RGB is read, so the result is always fully opaque whatever the alpha of
			// baseColor.
			var r = baseColor.R;
			var g = baseColor.G;
			var b = baseColor.B;

			// The sum is computed as int before the check, so e.g. 250 + 30 clamps to 255 instead
			// of wrapping to 24.
			r = r + value > 255 ? (byte)255 : (byte)(r + value);
			g = g + value > 255 ? (byte)255 : (byte)(g + value);
			b = b + value > 255 ? (byte)255 : (byte)(b + value);

			return Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Darks the specified base color.
		/// </summary>
		/// <param name="baseColor">The base color.</param>
		/// <param name="value">The value.</param>
		/// <returns>The dark.</returns>
		public static Color Dark(Color baseColor, byte value)
		{
			// As in Light, the alpha of baseColor is dropped and the result is opaque.
			var r = baseColor.R;
			var g = baseColor.G;
			var b = baseColor.B;

			// The difference is computed as int, so e.g. 10 - 30 clamps to 0 instead of wrapping
			// to 236.
			r = r - value < 0 ? (byte)0 : (byte)(r - value);
			g = g - value < 0 ? (byte)0 : (byte)(g - value);
			b = b - value < 0 ? (byte)0 : (byte)(b - value);

			return Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Blends front over back with alpha as front's weight out of 255: 255 gives front, 0 gives
		/// back. E.g. 200 over white 255 and grey 240 per channel: 200*200/255 + 240*55/255 ≈ 156.9
		/// + 51.8 = 208 after truncation.
		/// </summary>
		private static Color CalcColor(Color front, Color back, int alpha)
		{
			// Inputs are forced opaque so that their own alpha plays no part in the blend; alpha
			// outside 0-255 would push channels out of range before the byte cast.
			var frontColor = Color.FromArgb(255, front);
			var backColor = Color.FromArgb(255, back);

			float frontRed = frontColor.R;
			var frontGreen = (float)frontColor.G;
			var frontBlue = (float)frontColor.B;
			float backRed = backColor.R;
			var backGreen = (float)backColor.G;
			var backBlue = (float)backColor.B;

			return Color.FromArgb(
				255,
				(byte)((frontRed * alpha / 255f) + (backRed * ((255 - alpha) / 255f))),
				(byte)((frontGreen * alpha / 255f) + (backGreen * ((255 - alpha) / 255f))),
				(byte)((frontBlue * alpha / 255f) + (backBlue * ((255 - alpha) / 255f))));
		}
	}
}
