/*
 * Supplies a lazily created GDI reference device context and its DPI, which CreateMetafile uses as
 * the reference device. The first read of Hdc or Dpi tries, when allowed, the default printer and
 * then each installed printer. It keeps one that is raster-capable, whose square default
 * resolution is at least 300 dpi and matches what the device reports. Otherwise it falls back to a
 * display information context. Dispose deletes the handle except when the instance was built from
 * a supplied handle.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.IO;

namespace C1.Util
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class ReferenceDC : IDisposable
	{
		private bool _needToRelease;
		private IntPtr _hdc;
		private PointF _dpi;
		private bool _tryPrinter;
		
		public ReferenceDC(bool tryPrinter)
		{
			_tryPrinter = tryPrinter;
			_hdc = IntPtr.Zero;
			_dpi = PointF.Empty;
		}
		public ReferenceDC()
			: this(true)
		{
		}
		/// <summary>
		/// With a non-zero handle the lazy lookup never runs; with a zero one it runs but skips
		/// printers, since _tryPrinter stays false.
		/// </summary>
		public ReferenceDC(IntPtr hdc, PointF dpi)
		{
			_needToRelease = true;
			_hdc = hdc;
			_dpi = dpi;
		}
		public void Dispose()
		{
			if (_needToRelease)
				return;
			try
			{
				ReleaseReferenceDC();
			}
			catch
			{
			}
		}
		public IntPtr Hdc
		{
			get
			{
				if (_hdc == IntPtr.Zero)
				{
					ObtainReferenceDC();
				}
				return _hdc;
			}
		}
		public PointF Dpi
		{
			get
			{
				if (_hdc == IntPtr.Zero)
				{
					ObtainReferenceDC();
				}
				return _dpi;
			}
		}

        public Metafile CreateMetafile(SizeF sz)
		{
			return CreateMetafile(null, sz, MetafileFrameUnit.Point, EmfType.EmfOnly);
		}
		public Metafile CreateMetafile(SizeF sz, MetafileFrameUnit unit, EmfType type)
		{
			return CreateMetafile(null, sz, unit, type);
		}
		public Metafile CreateMetafile(Stream stream, SizeF sz, MetafileFrameUnit unit, EmfType type)
		{
			// Reading Hdc here may trigger the lazy device lookup.
			RectangleF rc = new RectangleF(Point.Empty, sz);
			if (stream == null)
			{
				return new Metafile(Hdc, rc, unit, type);
			}
			else
			{
				return new Metafile(stream, Hdc, rc, unit, type);
			}
		}

		const int LOGPIXELSX = 88;
		const int LOGPIXELSY = 90;
		const int HORZSIZE = 4;
		const int VERTSIZE = 6;
		const int HORZRES = 8;
		const int VERTRES = 10;
		const int PHYSICALWIDTH = 110;
		const int PHYSICALHEIGHT = 111;
		const int TEXTCAPS = 38;
		const int RASTERIZER = 1;

        [DllImport("gdi32.dll")]
		static extern IntPtr CreateIC(string lpszDriver, string lpszDevice, IntPtr lpszOutput, IntPtr lpInitData);
		[DllImport("gdi32.dll")]
        static extern IntPtr DeleteDC(IntPtr hDC);
		[DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hDC, int nIndex);

		private void ObtainReferenceDC()
		{
			try
			{
				// Exceptions from enumerating or probing printers are swallowed so the display
				// fallback still runs.
				if(_tryPrinter && PrinterSettings.InstalledPrinters.Count > 0)
				{
					TryPrinter();
				}
			}
			catch{}
			if(_hdc == IntPtr.Zero)
			{
				GetDisplayDC();	// GDIv1ではディスプレイの場合本物のHDCでないと遅くて困る
			}
		}

		private void ReleaseReferenceDC()
		{
			if(_hdc != IntPtr.Zero)
			{
				DeleteDC(_hdc);
				_hdc = IntPtr.Zero;
			}
		}
		
		private void GetDisplayDC()
		{
		    _hdc = CreateIC("DISPLAY", null, IntPtr.Zero, IntPtr.Zero);
			_dpi.X = (float)GetDeviceCaps(_hdc, LOGPIXELSX);
			_dpi.Y = (float)GetDeviceCaps(_hdc, LOGPIXELSY);
		}

		private void TryPrinter()
		{
			PrinterSettings doc = new PrinterSettings();
			if (doc != null)
			{
				// New settings name the default printer, so it is tried first; the loop may probe
				// it again.
				if (TryOnePrinter(doc, doc.PrinterName))
				{
					return;
				}
				foreach (string printerName in PrinterSettings.InstalledPrinters)
				{
					if (TryOnePrinter(doc, printerName))
						return;
				}
			}
		}

		private bool TryOnePrinter(PrinterSettings doc, string printerName)
		{
			doc.PrinterName = printerName;
			if (!doc.IsValid)
				return false;
			// Example: a 600x600 default resolution passes the check below, while 300x600 or
			// 200x200 is rejected before any context is created.
			PrinterResolution pr = doc.DefaultPageSettings.PrinterResolution;
			// not reference if the dimensions are not valid
			if ((pr.X != pr.Y) || (pr.X < 300))
				return false;
			
			IntPtr hdc = CreateIC("WINSPOOL", printerName, IntPtr.Zero, IntPtr.Zero);
			PointF dpi = new PointF(GetDeviceCaps(hdc, LOGPIXELSX), GetDeviceCaps(hdc, LOGPIXELSY));
			// A rejected information context is deleted here, so only an accepted handle is stored
			// in the fields.
			if (((GetDeviceCaps(hdc, TEXTCAPS) & RASTERIZER) == 0) || (dpi.X != pr.X) || (dpi.Y != pr.Y))
			{
				// illegal for reference
				DeleteDC(hdc);
				return false;
			}
			_dpi = dpi;
			_hdc = hdc;
			return true;
		}
    }
}
