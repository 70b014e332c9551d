/*
 * Presents a System.Drawing.Printing.PageSettings through the IPageSettings interface, so callers
 * work against one wrapped GDI object. Most properties read and write the wrapped instance
 * directly. Margins and paper size are translated by GdiConverter on every get and set, so each
 * read returns a freshly converted value. Printer settings are wrapped lazily once and then
 * cached, and an assigned paper source is matched against the printer's own list of sources.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Printing;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal class PageSettingsAdapter : IPageSettings
    {
        private readonly System.Drawing.Printing.PageSettings _pageSettings;
        /// <summary>
        /// Created on the first read of PrinterSettings and reused afterwards, so repeated reads
        /// return the same adapter object.
        /// </summary>
        private IPrinterSettings _printerSettings;

        public PageSettingsAdapter(System.Drawing.Printing.PageSettings pageSettings)
        {
            _pageSettings = pageSettings;
        }

        public Rectangle Bounds => _pageSettings.Bounds;

        public bool Color
        {
            get { return _pageSettings.Color; }
            set { _pageSettings.Color = value; }
        }

        public float HardMarginX => _pageSettings.HardMarginX;

        public float HardMarginY => _pageSettings.HardMarginY;

        public bool Landscape
        {
            get { return _pageSettings.Landscape; }
            set { _pageSettings.Landscape = value; }
        }

        public Margins Margins
        {
            get { return GdiConverter.ToCommon(_pageSettings.Margins); }
            set { _pageSettings.Margins = GdiConverter.ToGdi(value); }
        }

        public PaperSize PaperSize
        {
            get { return GdiConverter.ToCommon(_pageSettings.PaperSize); }
            set { _pageSettings.PaperSize = GdiConverter.ToGdi(value); }
        }

        public RectangleF PrintableArea => _pageSettings.PrintableArea;

        public IPrinterSettings PrinterSettings => _printerSettings ?? (_printerSettings = new PrinterSettingsAdapter(_pageSettings.PrinterSettings));

        public PaperSource PaperSource
        {
            get
            {
                var ps = _pageSettings.PaperSource;
                // RawKind is cast straight to PaperSourceKind, so a value with no matching enum
                // name passes through unchanged.
                return new PaperSource((PaperSourceKind)ps.RawKind, ps.SourceName);
            }
            set
            {
                // Prefers the printer's own PaperSource whose RawKind and SourceName both match,
                // so the assigned object is one the printer reported; when nothing matches, a new
                // PaperSource carrying the same two values is assigned instead.
                _pageSettings.PaperSource = _pageSettings.PrinterSettings.PaperSources.Cast<System.Drawing.Printing.PaperSource>().FirstOrDefault(ps => ps.RawKind == value.RawKind && ps.SourceName == value.SourceName) ?? new System.Drawing.Printing.PaperSource { RawKind = value.RawKind, SourceName = value.SourceName };
            }
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override bool Equals(object obj)
        {
            // A raw GDI PageSettings is compared through the wrapped object's Equals; anything
            // else, including another adapter, falls back to object reference equality.
            var other = obj as System.Drawing.Printing.PageSettings;
            if (other != null)
                return _pageSettings.Equals(other);
            return base.Equals(obj);
        }
    }
}
