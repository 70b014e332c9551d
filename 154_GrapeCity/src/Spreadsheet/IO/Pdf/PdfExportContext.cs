/*
 * Holds the options a PDF export reads: a PDF/A conformance level, a page range in From and To,
 * and flags for ignoring print areas and for including document properties. The constructor hands
 * null to both base parameters and starts From and To at -1 rather than at the default zero.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    public sealed class PdfExportContext : ExportContext
    {
        public PdfExportContext() : base(null, null)
        {
            this.From = this.To = -1;
        }
        private PdfAConformanceLevel _level;
        public PdfAConformanceLevel ConformanceLevel { get { return _level; } set { _level = value; } }

        private int _from;
        public int From
        {
            get { return _from; }
            set { _from = value; }
        }
        private int _to;
        public int To
        {
            get { return _to; }
            set { _to = value; }
        }
        private bool _ignorePrintAreas;
        public bool IgnorePrintAreas
        {
            get { return _ignorePrintAreas; }
            set { _ignorePrintAreas = value; }
        }

        private bool _includeDocProperties;
        public bool IncludeDocProperties
        {
            get { return _includeDocProperties; }
            set { _includeDocProperties = value; }
        }
    }
}
