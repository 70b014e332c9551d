/*
 * Static GDI helpers for drawing pages: one checks whether a Graphics targets a printer, one reads
 * and caches a registry setting, one maps pen styles to GDI+ dash styles, and one sets selection
 * colors on text. The registry setting is stored in a static field, so later calls reuse the first
 * value read.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;
using GcCanvasItem = GrapeCity.QuaveRen.Document.Section.CanvasItem;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
	internal static class GdiHelpers
	{
		#region Fields

		/// <summary>
		/// Index passed to GetDeviceCaps to ask for the device technology; the constants below are
		/// the values it can return.
		/// </summary>
		private const int TechnologyIndex = 2;	//TECHNOLOGY
		private const int RasterDisplay = 1;	//DT_RASDISPLAY
		private const int RasterPrinter = 2;	//DT_RASPRINTER
		private const int RasterCamera = 3;	//DT_RASCAMERA
		private const int CharStream = 4;	//DT_CHARSTREAM
		private const int Metafile = 5;	//DT_METAFILE
		private const int DisplayFile = 6;	//DT_DISPFILE

		[DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
		private static extern int GetDeviceCaps(IntPtr hdc, int index);

		#endregion

		#region Methods

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal static bool IsPrinterDevice(this Graphics graphics)
		{
			// The Graphics object cannot draw until ReleaseHdc is called, so the handle is held
			// only for the single query.
			IntPtr hDC = graphics.GetHdc();
			int num = GetDeviceCaps(hDC, TechnologyIndex);
			graphics.ReleaseHdc(hDC);
			// Raster printers and character-stream devices count as printers; displays, cameras,
			// metafiles and display files do not.
			return (num == RasterPrinter || num == CharStream);
		}

		#endregion

		private static string cachedSetting;
		internal static string ReadRegistrySetting()
		{
			// If the key or value is absent, the field stays null and the registry is read again
			// on the next call.
			if (cachedSetting == null)
			{
				try
				{
					RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\GrapeCity\QuaveRen\15\MainEngine\Rendering");
					if (registryKey != null)
					{
						var val = registryKey.GetValue("Engine");
						if (val != null)
							cachedSetting = val.ToString();
					}
				}
				catch (System.Security.SecurityException)
				{
					// Storing "false" when access is denied stops later calls from retrying the
					// registry.
					cachedSetting = "false";
				}
			}
			return cachedSetting;
		}

		internal static DashStyle ToDashStyle(this PenStyles ps)
		{
			switch (ps)
			{
				// Transparent draws as a solid dash pattern, and so does any unlisted style.
				case PenStyles.Transparent:
				case PenStyles.Solid:
					return DashStyle.Solid;
				case PenStyles.Dot:
					return DashStyle.Dot;
				case PenStyles.Dash:
					return DashStyle.Dash;
				case PenStyles.DashDot:
					return DashStyle.DashDot;
				case PenStyles.DashDotDot:
					return DashStyle.DashDotDot;
				default:
					return DashStyle.Solid;
			}
		}
		internal static void ApplySelectionColors(this RenderState state, GcCanvasItem item, RText text)
		{
			Color foreColor = state.ForeColor;
			Color backColor = state.BackColor;
			// When the page belongs to a collection, the document's search-result colors replace
			// the render state's colors.
			var section = item.Page.Pages;
			if (section != null)
			{
				UserPreferences userPref = section.Document.UserPreferences;
				foreColor = userPref.SearchResultsForeColor;
				backColor = userPref.SearchResultsBackColor;
			}
			text.SetSelectionColors(backColor, foreColor);
		}
	}
}
