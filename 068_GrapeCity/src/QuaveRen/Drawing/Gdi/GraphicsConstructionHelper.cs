using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Drawing.Gdi.Adapters;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class GraphicsCanvasFactory
	{
		internal static readonly bool IsWindows;

		static GraphicsCanvasFactory()
		{
			// Only Win32NT counts as Windows. Every other platform gets the scaling canvas and
			// skips the printer check.
			IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
		}

		/// <summary>
		/// Creates an instance of <see cref="IDrawingCanvas"/> for specified <see cref="Graphics"/>.
		/// </summary>
		/// <param name="graphics">The source graphics object.</param>
		/// <param name="graphicsUnit">Optional measure units for the graphics.</param>
		/// <param name="imageConverterService">Optional image converter.</param>
		/// <param name="fontsFactory">Optional factory to request fonts.</param>
		/// <returns>The instance of <see cref="IDrawingCanvas"/>.</returns>
		[Obsolete]
		public static IDrawingCanvas Create(Graphics graphics, GraphicsUnit? graphicsUnit = null, Rendering.Image.IImageConverterService imageConverterService = null, Drawing.Core.FontsFactory fontsFactory = null)
		{
			return Create(graphics, graphicsUnit, imageConverterService, (Drawing.Core.IFontsFactory) fontsFactory);
		}

		/// <summary>
		/// Creates an instance of <see cref="IDrawingCanvas"/> for specified <see cref="Graphics"/>.
		/// </summary>
		/// <param name="graphics">The source graphics object.</param>
		/// <param name="graphicsUnit">Optional measure units for the graphics.</param>
		/// <param name="imageConverterService">Optional image converter.</param>
		/// <param name="fontsFactory">Optional factory to request fonts.</param>
		/// <returns>The instance of <see cref="IDrawingCanvas"/>.</returns>
		public static IDrawingCanvas Create(Graphics graphics, GraphicsUnit? graphicsUnit, Rendering.Image.IImageConverterService imageConverterService, Drawing.Core.IFontsFactory fontsFactory)
		{
#pragma warning disable 618
			// These settings are applied to the caller's Graphics and stay in effect after this
			// call.
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;

			// When a unit is forced, PageScale is set to 1 / twips-per-unit so that one logical
			// unit equals one twip. For example, with Pixel at 96 DPI the scale is 1/15. If the
			// unit already matches, the current PageScale is left unchanged.
			if (graphicsUnit != null && graphics.PageUnit != graphicsUnit)
			{
				graphics.PageUnit = graphicsUnit.Value;
				graphics.PageScale = 1F / GdiCanvas.GetTwipsPerUnit(graphics, graphicsUnit.Value);
			}
#pragma warning restore 618
			if (IsWindows)
				return new GdiCanvas(graphics, imageConverterService, fontsFactory);

			return new ScalingDrawingCanvas(graphics,
				imageConverterService,
				fontsFactory);

		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class GraphicsExtensions
	{
		private const int TECHNOLOGY = 2;				// Device technology
		private const int DT_RASDISPLAY = 1;			// Display
		private const int DT_RASPRINTER = 2;			// Printer
		private const int DT_RASCAMERA = 3;			// Camera
		private const int DT_CHARSTREAM = 4;			// Character-stream—For example, a plotter at the pixel level that supports text output only
		private const int DT_METAFILE = 5;			// Metafile
		private const int DT_DISPFILE = 6;			// Display file 

		[DllImport("gdi32.dll")]
		static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		/// <summary>
		/// Reports whether the Graphics draws to a printer. It calls gdi32, so it works only on
		/// Windows. The HDC is released before returning, which must happen before the Graphics is
		/// used again.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsPrinter(this Graphics graphics)
		{
			var hdc = graphics.GetHdc();
			int technology = GetDeviceCaps(hdc, TECHNOLOGY);
			graphics.ReleaseHdc(hdc);

			// Consider the characters stream to be a printer type device
			return technology == DT_RASPRINTER || technology == DT_CHARSTREAM;
		}
	}
}
