using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Design;

namespace DataDynamics.Globalization
{
	/// <summary>
	/// The section and page designers' view settings, shared by every designer of the process (design units, grid,
	/// layout mode, preview history, delete prompt), the screen resolution, and the inch/device conversions of the
	/// design surface. A change raises <see cref="PropertyChanged"/> with the setting's name. Written from its callers.
	/// </summary>
	internal static class Globals
	{
		/// <summary>Centimetres in an inch.</summary>
		public const float CmToInch = 2.54f;

		/// <summary>The screen resolution, in dots an inch.</summary>
		public static readonly float dpiX, dpiY;

		private static MeasurementUnits _designUnits = RegionInfo.CurrentRegion.IsMetric ? MeasurementUnits.Metric : MeasurementUnits.Inches;
		private static bool _drawGrid = true;
		private static GridMode _gridMode = GridMode.Dots;
		private static int _gridX = 16, _gridY = 16;
		private static LayoutMode _layoutMode = LayoutMode.SnapGrid;
		private static int _previewPages = 10;
		private static bool _promptUser = true;
		private static Color _dotColor = Color.Black, _regularGridLineColor = Color.Gainsboro, _majorGridLineColor = Color.DarkGray;

		static Globals()
		{
			try
			{
				using (var g = Graphics.FromHwnd(IntPtr.Zero))
				{
					dpiX = g.DpiX;
					dpiY = g.DpiY;
				}
			}
			catch (Exception)
			{
				dpiX = dpiY = 96f;
			}
		}

		public static event PropertyChangedEventHandler PropertyChanged;

		public static MeasurementUnits DesignUnits
		{
			get { return _designUnits; }
			set
			{
				if (_designUnits == value) return;
				_designUnits = value;
				OnPropertyChanged(nameof(DesignUnits));
				// the rulers and the page designer's ruler units follow the design units
				OnPropertyChanged("RulerUnits");
			}
		}

		public static bool DrawGrid { get { return _drawGrid; } set { Set(ref _drawGrid, value, nameof(DrawGrid)); } }

		public static GridMode GridMode { get { return _gridMode; } set { Set(ref _gridMode, value, nameof(GridMode)); } }

		public static int GridX { get { return _gridX; } set { Set(ref _gridX, value, nameof(GridX)); } }

		public static int GridY { get { return _gridY; } set { Set(ref _gridY, value, nameof(GridY)); } }

		public static LayoutMode LayoutMode { get { return _layoutMode; } set { Set(ref _layoutMode, value, nameof(LayoutMode)); } }

		public static bool SnapGrid => (_layoutMode & LayoutMode.SnapGrid) != 0;

		public static bool SnapLines => (_layoutMode & LayoutMode.SnapLines) != 0;

		public static bool ShowDimensionLines => (_layoutMode & LayoutMode.DimHelperLines) != 0;

		public static int PreviewPages { get { return _previewPages; } set { Set(ref _previewPages, value, nameof(PreviewPages)); } }

		public static bool PromptUser { get { return _promptUser; } set { Set(ref _promptUser, value, nameof(PromptUser)); } }

		public static Color DotColor { get { return _dotColor; } set { Set(ref _dotColor, value, nameof(DotColor)); } }

		public static Color RegularGridLineColor { get { return _regularGridLineColor; } set { Set(ref _regularGridLineColor, value, nameof(RegularGridLineColor)); } }

		public static Color MajorGridLineColor { get { return _majorGridLineColor; } set { Set(ref _majorGridLineColor, value, nameof(MajorGridLineColor)); } }

		public static PointF InchesToDevice(PointF p) => new PointF(p.X * dpiX, p.Y * dpiY);

		public static SizeF InchesToDevice(SizeF s) => new SizeF(s.Width * dpiX, s.Height * dpiY);

		public static RectangleF InchesToDevice(RectangleF r) => new RectangleF(InchesToDevice(r.Location), InchesToDevice(r.Size));

		public static PointF DeviceToInches(PointF p) => new PointF(p.X / dpiX, p.Y / dpiY);

		public static SizeF DeviceToInches(SizeF s) => new SizeF(s.Width / dpiX, s.Height / dpiY);

		public static RectangleF DeviceToInches(RectangleF r) => new RectangleF(DeviceToInches(r.Location), DeviceToInches(r.Size));

		/// <summary>Reads "x; y unit" as the location converter writes it (values in inches).</summary>
		public static bool ParseMeasurement(string text, out float x, out float y, CultureInfo culture)
		{
			x = y = 0;
			var v = ParseMeasurement(text, 2, culture);
			if (v == null) return false;
			x = v[0];
			y = v[1];
			return true;
		}

		/// <summary>Reads "left; right; top; bottom unit" as the quiet zone converter writes it (values in inches).</summary>
		public static bool ParseMeasurement(string text, out float left, out float right, out float top, out float bottom, CultureInfo culture)
		{
			left = right = top = bottom = 0;
			var v = ParseMeasurement(text, 4, culture);
			if (v == null) return false;
			left = v[0];
			right = v[1];
			top = v[2];
			bottom = v[3];
			return true;
		}

		/// <summary>
		/// Splits the text at the culture's list separator and reads <paramref name="count"/> numbers; a trailing unit
		/// (in, cm, pt) applies to all of them, no unit means the design units. Null when the text doesn't read.
		/// </summary>
		private static float[] ParseMeasurement(string text, int count, CultureInfo culture)
		{
			culture = culture ?? CultureInfo.CurrentCulture;
			text = text.Trim();
			float scale = DesignUnits == MeasurementUnits.Metric ? 1f / CmToInch : DesignUnits == MeasurementUnits.Point ? 1f / 72f : 1f;
			var unit = Regex.Match(text, @"(in|cm|pt)$", RegexOptions.IgnoreCase);
			if (unit.Success)
			{
				switch (unit.Value.ToLowerInvariant())
				{
					case "in": scale = 1f; break;
					case "cm": scale = 1f / CmToInch; break;
					default: scale = 1f / 72f; break;
				}
				text = text.Substring(0, unit.Index);
			}
			var parts = text.Split(new[] { culture.TextInfo.ListSeparator }, StringSplitOptions.None);
			if (parts.Length != count) return null;
			var values = new float[count];
			for (int i = 0; i < count; i++)
			{
				if (!float.TryParse(parts[i].Trim(), NumberStyles.Float, culture, out values[i]))
					return null;
				values[i] *= scale;
			}
			return values;
		}

		private static void Set<T>(ref T field, T value, string name)
		{
			if (Equals(field, value)) return;
			field = value;
			OnPropertyChanged(name);
		}

		private static void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(null, new PropertyChangedEventArgs(name));
		}
	}
}
