/*
 * Adapts a System.Drawing.Printing.PageSettings to IPageSettings: each property reads or writes
 * the wrapped object, converting margins and paper size through ToCommon and ToGdi, and the paper
 * source by hand.
 */
using System.Linq;
using GrapeCity.QuaveRen.Printing;

namespace GrapeCity.QuaveRen.Win.Printing
{
	internal class CommonPageSettings : IPageSettings
	{
		private readonly System.Drawing.Printing.PageSettings _pageSettings;
		private IPrinterSettings _printerSettings;

		public CommonPageSettings(System.Drawing.Printing.PageSettings pageSettings)
		{
			_pageSettings = pageSettings;
		}

		public System.Drawing.Rectangle Bounds => _pageSettings.Bounds;

		public bool Color
		{
			get => _pageSettings.Color;
			set => _pageSettings.Color = value;
		}

		public float HardMarginX => _pageSettings.HardMarginX;
		
		public float HardMarginY => _pageSettings.HardMarginY;
		
		public bool Landscape
		{
			get => _pageSettings.Landscape;
			set => _pageSettings.Landscape = value;
		}
		
		public Margins Margins
		{
			get => _pageSettings.Margins.ToCommon();
			set => _pageSettings.Margins = value.ToGdi();
		}
		
		public PaperSize PaperSize
		{
			get => _pageSettings.PaperSize.ToCommon();
			set => _pageSettings.PaperSize = value.ToGdi();
		}

		public System.Drawing.RectangleF PrintableArea => _pageSettings.PrintableArea;

		/// <summary>
		/// Created on first access and cached, so repeated reads return the same wrapper around the
		/// page's PrinterSettings.
		/// </summary>
		public IPrinterSettings PrinterSettings => _printerSettings ?? (_printerSettings = new CommonPrinterSettings(_pageSettings.PrinterSettings));

		public PaperSource PaperSource
		{
			get
			{
				var paperSource = _pageSettings.PaperSource;
				// RawKind is cast straight to PaperSourceKind, so a driver-specific kind keeps its
				// number.
				return new PaperSource((PaperSourceKind) paperSource.RawKind, paperSource.SourceName);
			}
			set
			{
				var commonSettings = _pageSettings;

				// Prefers the printer's own PaperSource whose RawKind and SourceName both match;
				// only when none matches is a new one built from the value's fields.
				var source = _pageSettings.PrinterSettings.PaperSources.Cast<System.Drawing.Printing.PaperSource>()
					.FirstOrDefault(ps => ps.RawKind == value.RawKind && ps.SourceName == value.SourceName);
				if (source == null)
				{
					source = new System.Drawing.Printing.PaperSource();
					source.RawKind = value.RawKind;
					source.SourceName = value.SourceName;
				}
				commonSettings.PaperSource = source;
			}
		}
	}
}
