/*
 * Represents an image report item at render time, reading its per-instance properties from a
 * shared ImageProgram against this item's data scope. Pixel data comes from the image locator
 * service on the parent report, so resolution properties trigger a real image load. That load runs
 * only on the first read, after which the DPI fields hold the result. The theme count read at
 * construction later decides whether clicks are handled at all.
 */
using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Renders through GraphicalRenderer for graphics output and defers other renderer types to the
	/// base item.
	/// </summary>
	[DoNotObfuscate]
	internal sealed class Image : ReportItem<PageReportModel.Image, ImageProgram>, IImageInternal
	{
		/// <summary>
		/// Number of themes in the owning page report, or 0 when no PageReport service is
		/// available; OnClick ignores clicks when it is above 1.
		/// </summary>
		int _themeCount;
		/// <summary>
		/// A negative value means the resolution has not been read yet; EnsureDpiInfoExists
		/// replaces it.
		/// </summary>
		float _dpiX = -1f;
		float _dpiY = -1f;

		public Image(ImageProgram program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
			var pageReport = GetService(typeof(PageReport)) as PageReport;
			_themeCount = (pageReport != null) ? pageReport.Report.Themes.Count : 0;
		}

		public override object GetRenderer(Type rendererType)
		{
			if (rendererType == typeof(IGraphicsRenderer)) return new GraphicalRenderer();
			return base.GetRenderer(rendererType);
		}

		public object Value
		{
			get
			{
				var value = Program.Value(this);
				// Visualizer objects pass through unchanged; any other value must be byte[] for
				// database images or string otherwise, and a mismatched type yields null.
				if (value is ReportsCore.CustomFunctions.ImageVisualizerBase) return value;
				return (Source == ImageSource.Database) ? value as byte[] : value as string;
			}
		}

		public ImageSource Source => Program.Source(DataScope);

		public string MimeType => Program.MimeType(DataScope);

		public string VerticalAlignment => Program.VerticalAlignment(DataScope);

		public float HorizontalResolution
		{
			get
			{
				EnsureDpiInfoExists();
				return _dpiX;
			}
		}

		public float VerticalResolution
		{
			get
			{
				EnsureDpiInfoExists();
				return _dpiY;
			}
		}

		public string HorizontalAlignment => Program.HorizontalAlignment(DataScope);

		public ImageSizing Sizing => ReportItemDefinition.Sizing;

		public Size<int> BitmapSize
		{
			get
			{
				// For a static image, the bitmap is measured once and cached by the program
				// (see ImageProgram.GetBitmapSize).
				// Otherwise we go through a slow way here.
				return Program.IsStatic ? Program.GetBitmapSize(this) : this.MeasureBitmap();
			}
		}

		/// <summary>
		/// Returns a new image from the locator service, which the caller owns and should dispose;
		/// returns null after a diagnostic failure when the service is missing.
		/// </summary>
		public System.Drawing.Image GetDrawImageCopy()
		{
			var locator = ((System.IServiceProvider)ParentReport).GetService(typeof(IInternalImageLocatorService)) as IInternalImageLocatorService;
			if (locator == null)
			{
				DiagContext.Data.Fail("Can't obtain image locator service");
				return null;
			}

			return ((IImageLocatorService)locator).GetImageData(this, false);
		}

		/// <summary>
		/// Same as the overload above, but asks the locator for an image of the requested width and
		/// height.
		/// </summary>
		public System.Drawing.Image GetDrawImageCopy(float width, float heigth)
		{
			var locator = ((System.IServiceProvider)ParentReport).GetService(typeof(IInternalImageLocatorService)) as IInternalImageLocatorService;
			if (locator == null)
			{
				DiagContext.Data.Fail("Can't obtain image locator service");
				return null;
			}

			return locator.GetImageData(this, false, width, heigth);
		}

		void EnsureDpiInfoExists()
		{
			// Once both resolutions are non-negative, no further image loads happen.
			if (_dpiX >= 0 && _dpiY >= 0) return;

			var bitmap = GetDrawImageCopy();
			if (bitmap != null)
			{
				// The image copy is only read for its resolution, so it is disposed right away.
				using (bitmap)
				{
					if (_dpiX <= 0) _dpiX = bitmap.HorizontalResolution;
					if (_dpiY <= 0) _dpiY = bitmap.VerticalResolution;
				}
			}
			else
			{
				// With no image available, the default layout DPI is used instead.
				if (_dpiX <= 0) _dpiX = GrapeCity.QuaveRen.Layout.Utils.DefaultDpi.HorizontalResolution;
				if (_dpiY <= 0) _dpiY = GrapeCity.QuaveRen.Layout.Utils.DefaultDpi.VerticalResolution;
			}
		}

		/// <summary>
		/// Only AutoSize sizing lets the item grow or shrink to fit the bitmap.
		/// </summary>
		public bool CanGrow => ReportItemDefinition.Sizing == ImageSizing.AutoSize;

		public bool CanShrink => ReportItemDefinition.Sizing == ImageSizing.AutoSize;

		public override ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
		{
			if (_themeCount > 1) return ChangeResult.None;

			if (imageMapId == null) DiagContext.RaiseException("Invalid event ID", new ArgumentNullException("imageMapId"));
			// The map id is compared case-insensitively, so ".Action" also matches; any other id
			// produces no change.
			if (String.Compare(imageMapId, ".action", true, CultureInfo.InvariantCulture) == 0)
			{
				DiagContext.Data.Assert(Action != null, "Unexcpected Action event for this Image item");
				return new ChangeResult(Action, ChangeType.Action);
			}
			return ChangeResult.None;
		}
	}
}
