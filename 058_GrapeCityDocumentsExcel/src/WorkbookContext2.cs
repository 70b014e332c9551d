/*
 * Carries a workbook together with the value factory and scale factor used while paginating it,
 * and lazily owns the collection that gives each worksheet its print page.
 */
namespace GrapeCity.Documents.Excel
{
    internal class WorkbookContext2
    {
        private readonly double _scaleFactor;
        private readonly IValueFactory _settings;
        private readonly Workbook _workbook;
        private PrintSheetPageCollection _pages;

        public IValueFactory Settings
        {
            get
            {
                if (this._settings != null)
                    return this._settings;
                return null;
            }
        }

        public ExportFormat Format
        {
            get
            {
                return this.Settings.Metrics;
            }
        }

        public double ScaleFactor
        {
            get
            {
                return this._scaleFactor;
            }
        }

        public Workbook Workbook
        {
            get
            {
                return this._workbook;
            }
        }

        /// <summary>
        /// Without settings the workbook's DefaultFormat is used; width, 0.96 unless given, becomes
        /// ScaleFactor, which PageContentInfo divides row space by and multiplies page height by.
        /// </summary>
        public WorkbookContext2(Workbook workbook, IValueFactory settings = null, double width = 0.96)
        {
            this._workbook = workbook;
            this._settings = settings;
            if (this._settings == null)
                this._settings = this._workbook.DefaultFormat;
            this._scaleFactor = width;
        }

        /// <summary>
        /// Created on first read and handed this context, so every page it builds shares these
        /// settings and scale factor.
        /// </summary>
        public PrintSheetPageCollection Pages
        {
            get
            {
                if (this._pages == null)
                    this._pages = new PrintSheetPageCollection(this);
                return this._pages;
            }
        }

        internal double MeasureValue()
        {
            return this.Workbook.MeasureValue(this.Format);
        }
    }
}
