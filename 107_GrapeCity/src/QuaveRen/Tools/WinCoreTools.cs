/*
 * Resolves Windows-only services at runtime through reflection. The static constructor loads the
 * implementing assembly once by its full name and falls back to the assembly holding SectionReport
 * when loading throws. Services are read from a public static field named Instance through
 * GetService. The printer, printer service and image renderer are instead created anew with
 * Activator on each call. Every accessor catches reflection failures and returns null, so callers
 * must handle a missing service.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using GrapeCity.QuaveRen.Export.Pdf;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.IO;

namespace GrapeCity.QuaveRen.Tools
{
	/// <summary>
	/// Utilities for accessing win-forms services provided by QuaveRen.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class WinCoreTools
	{
		/// <summary>
		/// Assigned only in the static constructor and shared by every accessor.
		/// </summary>
		private static readonly Assembly WinCoreAssembly;
		static WinCoreTools()
		{
			try
			{
				WinCoreAssembly =
					Assembly.Load("GrapeCity.QuaveRen.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff");
			}
			catch
			{
				// Lookups in this fallback assembly succeed only for those named types it
				// contains; the rest return null.
				WinCoreAssembly = typeof(SectionReport).Assembly;
			}
		}

		/// <summary>
		/// Gets Win-Core text metrics provider.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static IMetricsProvider GetRTextMetricsFactory()
		{
			if (WinCoreAssembly == null)
				return null;

			// The Instance value is returned only when it implements the requested interface.
			var result = GetService<IMetricsProvider>("GrapeCity.QuaveRen.Win.Services.RTextMetricsFactory", "Instance", BindingFlags.Public | BindingFlags.Static);
			return result;
		}

		internal static IGdiTextMetrics GetTextService()
		{
			var result = GetService<IGdiTextMetrics>("GrapeCity.QuaveRen.Win.Services.GdiTextMetricsService", "Instance", BindingFlags.Public | BindingFlags.Static);
			return result;
		}

		internal static IWinPrinter GetWinPrinter()
		{
			if (WinCoreAssembly == null)
				return null;
			try
			{
				// The type name is matched ignoring case, without throwing. Any failure, including
				// one thrown by the constructor, yields null.
				var type = WinCoreAssembly.GetType("GrapeCity.QuaveRen.Win.Printing.Printer", false, true);
				if (type == null) return null;
				var res = Activator.CreateInstance(type);
				return res as IWinPrinter;
			}
			catch (Exception)
			{
				//ignore ex.
			}
			return null;
		}

		internal static GrapeCity.QuaveRen.Rendering.Image.IImageConverterService GetEmfConverter()
		{
			if (WinCoreAssembly == null)
				return null;
			var result = GetService<GrapeCity.QuaveRen.Rendering.Image.IImageConverterService>("GrapeCity.QuaveRen.Win.Services.EmfImageConverterService", "Instance", BindingFlags.Public | BindingFlags.Static);
			return result;
		}

		internal static IGdiImageConvertServiceFactory GetGdiImageConvertServiceFactory()
		{
			if (WinCoreAssembly == null)
				return null;
			var result = GetService<IGdiImageConvertServiceFactory>("GrapeCity.QuaveRen.Win.Services.GdiImageConverterServiceFactory", "Instance", BindingFlags.Public | BindingFlags.Static);
			return result;
		}

		internal static IGdiTextLayoutServiceFactory GetGdiTextLayoutServiceFactory()
		{
			if (WinCoreAssembly == null)
				return null;
			var result = GetService<IGdiTextLayoutServiceFactory>("GrapeCity.QuaveRen.Win.Services.GdiTextLayoutServiceFactory", "Instance", BindingFlags.Public | BindingFlags.Static);
			return result;
		}

		internal static IWinPrinterService GetPrinterService()
		{
			if (WinCoreAssembly == null)
				return null;
			try
			{
				var type = WinCoreAssembly.GetType("GrapeCity.QuaveRen.Win.Services.PrinterService", false, true);
				if (type == null) return null;
				var res = Activator.CreateInstance(type);
				return res as IWinPrinterService;
			}
			catch (Exception)
			{
				//ignore ex.
			}
			return null;
		}

		internal static IImageRenderer GetGdiImageRenderer(IRenderersFactory renderersFactory, GrapeCity.QuaveRen.Drawing.Core.IFontsFactory fonts)
		{
			if (WinCoreAssembly == null)
				return null;
			try
			{
				var type = WinCoreAssembly.GetType("GrapeCity.QuaveRen.Win.Services.GdiImageRenderer", false, true);
				if (type == null) return null;
				// The two arguments select the matching constructor, and a new renderer is built
				// on every call.
				var res = Activator.CreateInstance(type, renderersFactory, fonts);
				return res as IImageRenderer;
			}
			catch (Exception)
			{
				//ignore ex.
			}
			return null;
		}

		internal static void GetServices(out IUiService uiService, out IWinFormsService winFormsService, out IRichTextService richTextService, out IGdiChartRenderer gdiChartRenderer, out IOleObjectRenderer oleRenderer, out ICustomControlRenderer customControl)
		{
			// Every out parameter is cleared first so each unresolved service reaches the caller
			// as null. The six lookups are independent, so some may succeed while others stay
			// null.
			uiService = null;
			winFormsService = null;
			richTextService = null;
			gdiChartRenderer = null;
			oleRenderer = null;
			customControl = null;
			if (WinCoreAssembly == null)
				return;
			uiService = GetService<IUiService>("GrapeCity.QuaveRen.Win.Services.WinFormsUiService", "Instance", BindingFlags.Public | BindingFlags.Static);
			winFormsService = GetService<IWinFormsService>("GrapeCity.QuaveRen.Win.Services.WinFormsService", "Instance", BindingFlags.Static | BindingFlags.Public);
			richTextService = GetService<IRichTextService>("GrapeCity.QuaveRen.Win.Services.RichTextService", "Instance", BindingFlags.Static | BindingFlags.Public);
			gdiChartRenderer = GetService<IGdiChartRenderer>("GrapeCity.QuaveRen.Win.Services.GdiChartRenderer", "Instance", BindingFlags.Static | BindingFlags.Public);
			oleRenderer = GetService<IOleObjectRenderer>("GrapeCity.QuaveRen.Win.Services.OleObjectRenderer", "Instance", BindingFlags.Static | BindingFlags.Public);
			customControl = GetService<ICustomControlRenderer>("GrapeCity.QuaveRen.Win.Services.CustomControlRenderer", "Instance", BindingFlags.Static | BindingFlags.Public);
		}

		/// <summary>
		/// By default a missing type does not throw, the type name is matched ignoring case, and
		/// the target is null, which suits static fields.
		/// </summary>
		private static T GetService<T>(string type, string name, BindingFlags flags, bool throwOnError = false, bool ignoreCase = true, object valueObj = null) where T : class
		{
			try
			{
				var t = WinCoreAssembly.GetType(type, throwOnError, ignoreCase);
				// Only fields are read, so an Instance exposed as a property would not be found
				// and null would be returned.
				var valField = t?.GetField(name, flags)?.GetValue(valueObj);
				return valField as T;
			}
			catch (Exception)
			{
				//ignore ex.
			}
			return default(T);
		}
	}
}

namespace GrapeCity.QuaveRen.Win.Printing
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class WinPrinterExtensions
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static IWinPrinter GetWinPrinter(this GrapeCity.QuaveRen.Printing.Printer printer)
		{
			// Returns the printer's WinPrinter property unchanged.
			return printer.WinPrinter;
		}
	}
}
