/*
 * Measures text for the workbook by forwarding every call to a PdfFormWriter built on a blank PDF
 * page with the current font collection. Each thread gets its own TextMeasurer through Instance,
 * and the writer is rebuilt whenever the workbook's fonts folder path no longer matches the one
 * cached when it was built.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.PDF;
using GrapeCity.Documents.Pdf;
using System;

namespace GrapeCity.Documents.Excel
{
    internal class TextMeasurer : IValueFactory
    {
        [ThreadStatic]
        static TextMeasurer _instance;

        private static readonly object lck = new object();
        private IValueFactory measureStringImpl;
        private string fontsFolderPath;

        public static TextMeasurer Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (lck)
                    {
                        if (_instance == null)
                        {
                            _instance = new TextMeasurer();
                        }
                    }
                }
                return _instance;
            }
        }

        private IValueFactory Measurer
        {
            get
            {
                if (measureStringImpl == null || !IsFontsFolderUnchanged())
                {
                    var page = new EldeRaDocument(PdfExportHelper.LicenseKey).Pages.Add();
                    measureStringImpl = new PdfFormWriter(page, PdfExportHelper.GetFontCollection(), null, null, false);
                    fontsFolderPath = PdfExportHelper.FontsFolder;
                }
                return measureStringImpl;
            }
        }

        public ExportFormat Metrics
        {
            get
            {
                return this.Measurer.Metrics;
            }
        }

        private TextMeasurer()
        {
        }

        /// <summary>
        /// A null cache counts as unchanged only when the workbook path is null or empty; otherwise
        /// the strings must be equal, so a cached "fonts" against a current "Fonts" forces a
        /// rebuild.
        /// </summary>
        private bool IsFontsFolderUnchanged()
        {
            if (fontsFolderPath == null)
            {
                if (String.IsNullOrEmpty(Workbook.FontsFolderPath))
                {
                    return true;
                }
            }
            else if (fontsFolderPath == Workbook.FontsFolderPath)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Arguments pass through unchanged; the Measurer getter may rebuild the writer first.
        /// </summary>
        public DoubleSize CreateNumberValue(string a, double b, bool c, bool d)
        {
            return this.Measurer.CreateNumberValue(a, b, c, d);
        }

        public DoubleSize CreateTypedValue(string a, FontStyle2 b, object c = null, bool d = false, double e = 0.0)
        {
            return this.Measurer.CreateTypedValue(a, b, c, d, e);
        }
    }
}
