using System;
using System.Drawing;
using DrawingColor = System.Drawing.Color;

namespace Infragistics.Documents.Excel
{
	/// <summary>What a colour is given to, which decides the system colour index that stands for it.</summary>
	internal enum ColorableItem
	{
		CellFont,
		WorksheetTab,
	}

	/// <summary>The family of a font (the family element of a font: 0 none, 1 Roman, 2 Swiss, 3 Modern, 4 Script, 5 Decorative).</summary>
	internal enum FontFamilyInternal
	{
		NotApplicable,
		Roman,
		Swiss,
		Modern,
		Script,
		Decorative,
	}

	/// <summary>
	/// A color as a workbook stores it: an exact color, a color of the workbook's theme (with an
	/// optional tint or transform), or the automatic color.
	/// </summary>
	public sealed class WorkbookColorInfo
	{
		#region Member Variables

		// The colors of the default theme of the Office file formats, by WorkbookThemeColorType.
		private static readonly DrawingColor[] DefaultThemeColors =
		{
			DrawingColor.FromArgb(0xFF, 0xFF, 0xFF), // Light1
			DrawingColor.FromArgb(0x00, 0x00, 0x00), // Dark1
			DrawingColor.FromArgb(0xEE, 0xEC, 0xE1), // Light2
			DrawingColor.FromArgb(0x1F, 0x49, 0x7D), // Dark2
			DrawingColor.FromArgb(0x4F, 0x81, 0xBD), // Accent1
			DrawingColor.FromArgb(0xC0, 0x50, 0x4D), // Accent2
			DrawingColor.FromArgb(0x9B, 0xBB, 0x59), // Accent3
			DrawingColor.FromArgb(0x80, 0x64, 0xA2), // Accent4
			DrawingColor.FromArgb(0x4B, 0xAC, 0xC6), // Accent5
			DrawingColor.FromArgb(0xF7, 0x96, 0x46), // Accent6
			DrawingColor.FromArgb(0x00, 0x00, 0xFF), // Hyperlink
			DrawingColor.FromArgb(0x80, 0x00, 0x80), // FollowedHyperlink
		};

		private readonly DrawingColor? _color;
		private readonly WorkbookThemeColorType? _themeColorType;
		private readonly double? _tint;
		private readonly WorkbookColorTransform _transform;
		private readonly bool _isAutomatic;
		private readonly bool _isSystemColor;

		#endregion // Member Variables

		#region Constructors

		public WorkbookColorInfo(DrawingColor color)
			: this(color, null, null, false, false)
		{
		}

		public WorkbookColorInfo(WorkbookThemeColorType themeColorType)
			: this(themeColorType, null)
		{
		}

		internal WorkbookColorInfo(WorkbookThemeColorType themeColorType, WorkbookColorTransform transform)
		{
			_themeColorType = themeColorType;
			_transform = transform;
		}

		internal WorkbookColorInfo(WorkbookThemeColorType themeColorType, double tint)
		{
			_themeColorType = themeColorType;
			_tint = tint;
		}

		/// <param name="isFixed">True for a colour given as it is to be kept (such as one read from a file), false for a default.</param>
		/// <param name="isSystemColor">True for a color that stands for a system color, kept exactly as given.</param>
		internal WorkbookColorInfo(DrawingColor? color, WorkbookThemeColorType? themeColorType, double? tint, bool isFixed, bool isSystemColor)
		{
			_color = color;
			_themeColorType = themeColorType;
			_tint = tint;
			_isSystemColor = isSystemColor;
		}

		/// <summary>A colour of the workbook's palette by its index; 64 and above stand for the system's colours (automatic).</summary>
		internal WorkbookColorInfo(Workbook workbook, int index)
		{
			if (index >= 0 && index < 64)
				_color = workbook.Palette.GetColorAtAbsoluteIndex(index);
			else
				_isAutomatic = true;
		}

		/// <summary>
		/// The palette index that stands for the colour where it is a system colour: the system's
		/// foreground (64), as text and sheet tabs take it.
		/// </summary>
		internal int GetIndex(Workbook workbook, ColorableItem item)
		{
			return SystemForegroundColorIndex;
		}

		// The index of the colour of the system's window text in the palette of the file formats.
		private const int SystemForegroundColorIndex = 64;

		private WorkbookColorInfo(bool isAutomatic)
		{
			_isAutomatic = isAutomatic;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>The automatic color: the color Excel picks, such as black text.</summary>
		public static WorkbookColorInfo Automatic
		{
			get { return new WorkbookColorInfo(true); }
		}

		public DrawingColor? Color { get { return _color; } }

		public WorkbookThemeColorType? ThemeColorType { get { return _themeColorType; } }

		public double? Tint { get { return _tint; } }

		public bool IsAutomatic { get { return _isAutomatic; } }

		internal bool IsSystemColor { get { return _isSystemColor; } }

		internal WorkbookColorTransform Transform { get { return _transform; } }

		#endregion // Properties

		#region Methods

		/// <summary>The colors of the default theme, as a new workbook's theme starts with.</summary>
		internal static DrawingColor[] GetDefaultThemeColors()
		{
			return (DrawingColor[])DefaultThemeColors.Clone();
		}

		/// <summary>The color shown: a theme color is read from the workbook's theme (the default theme without a workbook), then tinted.</summary>
		public DrawingColor GetResolvedColor(Workbook workbook)
		{
			DrawingColor baseColor;
			if (_color.HasValue)
				baseColor = _color.Value;
			else if (_themeColorType.HasValue)
				baseColor = (workbook == null ? DefaultThemeColors : workbook.ThemeColors)[(int)_themeColorType.Value];
			else
				baseColor = DrawingColor.Black;

			if (_transform != null)
				baseColor = _transform.Apply(baseColor);

			if (_tint.HasValue && _tint.Value != 0)
				baseColor = ApplyTint(baseColor, _tint.Value);

			return baseColor;
		}

		/// <summary>The color as an exact color, resolved for the workbook.</summary>
		internal WorkbookColorInfo ToResolved(Workbook workbook)
		{
			if (_isAutomatic)
				return this;

			return new WorkbookColorInfo(this.GetResolvedColor(workbook));
		}

		// A positive tint lightens toward white, a negative one darkens, in luminance.
		private static DrawingColor ApplyTint(DrawingColor color, double tint)
		{
			double hue, saturation, luminance;
			WorkbookColorTransform.ToHsl(color, out hue, out saturation, out luminance);

			if (tint < 0)
				luminance = luminance * (1 + tint);
			else
				luminance = luminance * (1 - tint) + tint;

			return WorkbookColorTransform.FromHsl(color.A, hue, saturation, luminance);
		}

		public override bool Equals(object obj)
		{
			WorkbookColorInfo other = obj as WorkbookColorInfo;
			if (other == null)
				return false;

			return _color == other._color && _themeColorType == other._themeColorType && _tint == other._tint
				&& _isAutomatic == other._isAutomatic && object.Equals(_transform, other._transform);
		}

		public override int GetHashCode()
		{
			int hash = _color.HasValue ? _color.Value.ToArgb() : 0;
			hash ^= _themeColorType.HasValue ? ((int)_themeColorType.Value + 1) << 24 : 0;
			hash ^= _tint.HasValue ? _tint.Value.GetHashCode() : 0;
			return _isAutomatic ? ~hash : hash;
		}

		public override string ToString()
		{
			if (_isAutomatic)
				return "Automatic";

			if (_themeColorType.HasValue)
				return _themeColorType.Value.ToString();

			return _color.HasValue ? _color.Value.ToString() : string.Empty;
		}

		#endregion // Methods
	}

	/// <summary>A change of a theme color: its transparency and a scaling and shift of its luminance.</summary>
	internal sealed class WorkbookColorTransform
	{
		private readonly double? _alpha;
		private readonly double? _luminanceModulation;
		private readonly double? _luminanceOffset;

		internal WorkbookColorTransform(double? alpha, double? luminanceModulation, double? luminanceOffset)
		{
			_alpha = alpha;
			_luminanceModulation = luminanceModulation;
			_luminanceOffset = luminanceOffset;
		}

		internal double? Alpha { get { return _alpha; } }

		internal double? LuminanceModulation { get { return _luminanceModulation; } }

		internal double? LuminanceOffset { get { return _luminanceOffset; } }

		internal DrawingColor Apply(DrawingColor color)
		{
			double hue, saturation, luminance;
			ToHsl(color, out hue, out saturation, out luminance);

			if (_luminanceModulation.HasValue)
				luminance *= _luminanceModulation.Value;
			if (_luminanceOffset.HasValue)
				luminance += _luminanceOffset.Value;

			int alpha = _alpha.HasValue ? (int)Math.Round(Math.Max(0, Math.Min(1, _alpha.Value)) * 255) : color.A;
			return FromHsl(alpha, hue, saturation, Math.Max(0, Math.Min(1, luminance)));
		}

		internal static void ToHsl(DrawingColor color, out double hue, out double saturation, out double luminance)
		{
			hue = color.GetHue() / 360.0;
			saturation = color.GetSaturation();
			luminance = color.GetBrightness();
		}

		internal static DrawingColor FromHsl(int alpha, double hue, double saturation, double luminance)
		{
			double r = luminance, g = luminance, b = luminance;
			if (saturation > 0)
			{
				double q = luminance < 0.5 ? luminance * (1 + saturation) : luminance + saturation - luminance * saturation;
				double p = 2 * luminance - q;
				r = HueToChannel(p, q, hue + 1.0 / 3);
				g = HueToChannel(p, q, hue);
				b = HueToChannel(p, q, hue - 1.0 / 3);
			}

			return DrawingColor.FromArgb(alpha, ToByte(r), ToByte(g), ToByte(b));
		}

		private static double HueToChannel(double p, double q, double t)
		{
			if (t < 0) t += 1;
			if (t > 1) t -= 1;
			if (t < 1.0 / 6) return p + (q - p) * 6 * t;
			if (t < 0.5) return q;
			if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
			return p;
		}

		private static int ToByte(double channel)
		{
			return (int)Math.Round(Math.Max(0, Math.Min(1, channel)) * 255);
		}

		public override bool Equals(object obj)
		{
			WorkbookColorTransform other = obj as WorkbookColorTransform;
			return other != null && _alpha == other._alpha && _luminanceModulation == other._luminanceModulation && _luminanceOffset == other._luminanceOffset;
		}

		public override int GetHashCode()
		{
			return (_alpha ?? 0).GetHashCode() ^ (_luminanceModulation ?? 0).GetHashCode() ^ (_luminanceOffset ?? 0).GetHashCode();
		}
	}
}

namespace Infragistics.Documents.Excel
{
	/// <summary>The colors of a workbook's theme, numbered as the file formats number them.</summary>
	public enum WorkbookThemeColorType
	{
		Light1 = 0,
		Dark1 = 1,
		Light2 = 2,
		Dark2 = 3,
		Accent1 = 4,
		Accent2 = 5,
		Accent3 = 6,
		Accent4 = 7,
		Accent5 = 8,
		Accent6 = 9,
		Hyperlink = 10,
		FollowedHyperlink = 11,
	}
}
