/*
 * Gathers printer, page, layout and watermark settings with the document being set up, and keeps
 * CurrentPageIndex valid for that document. The private constructor listens to the document's page
 * count and re-checks the index whenever it changes. Assigning new printer settings calls
 * OnChangePrinter, which keeps the chosen paper size if the printer offers it and otherwise picks
 * a replacement from the printer's sizes. Clone copies the settings objects except the printer
 * settings.
 */
using System;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public sealed class PageSetupModel : ActiveModel
    {
        /// <summary>
        /// Uses the plain constructors, not the CreateDefault values, so page settings are left at
        /// their type defaults.
        /// </summary>
        public PageSetupModel() : this(new VirtualPrinterSettings(), 
                                       new PageSettingsModel(),
                                       new LayoutSettingsModel(),
                                       new WatermarkSettingsModel()
                                      ) { }

        public static PageSetupModel CreateDefault()
        {
            var model = new PageSetupModel(new VirtualPrinterSettings(), 
                                           PageSettingsModel.CreateDefault(),
                                           LayoutSettingsModel.CreateDefault(),
                                           WatermarkSettingsModel.CreateDefault());
            return model;
        }

        private PageSetupModel(PrinterSettings printerSettings,
                                PageSettingsModel pageSettings,
                                LayoutSettingsModel layoutSettings,
                                WatermarkSettingsModel watermarkSettings)
        {
            _printerSettings = printerSettings;
            _printerPageSettings = pageSettings;
            _layoutSettings = layoutSettings;
            _watermark = watermarkSettings;

            // Example: when a document grows from 0 to 5 pages, a null index becomes 0; when it
            // shrinks from 10 to 3 pages, index 7 is reset to 0. If PageCount is null, neither
            // condition holds and the index stays as it is.
            Action validateCurrentPageIndex = () =>
                {
                    var pageCount = Document.PageCount;
                    if (pageCount > 0 && CurrentPageIndex == null)
                        CurrentPageIndex = 0;
                    if (CurrentPageIndex != null && CurrentPageIndex >= pageCount)
                        CurrentPageIndex = 0;
                };

            // Listens along Document and then PageCount, so a new document or a new page count
            // both re-run the check.
            this.Listen(model => model.Document, doc => doc.PageCount,
                            validateCurrentPageIndex);

            // First run: Document still holds DocumentModel.NullInstance with 0 pages, so the
            // index stays null.
            validateCurrentPageIndex();
        }

        public DocumentModel Document
        {
            get { return _document; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                this.SetProperty(() => Document, ref _document, value);
            }
        }

        public int? CurrentPageIndex
        {
            get { return _currentPageIndex; }
            set
            {
                // Null is always accepted; a non-null index needs a known page count.
                if (value != null)
                {
                    var pageCount = Document.PageCount;
                    if (pageCount == null)
                        throw new ArgumentOutOfRangeException("Invalid page index: " + value);

                    // An out-of-range index is reset to 0 rather than rejected: with 5 pages, both
                    // 7 and -1 become 0.
                    if (value < 0 || value >= Document.PageCount)
                        value = 0;
                }
                this.SetProperty(() => CurrentPageIndex, ref _currentPageIndex, value);
            }
        }

        public LayoutSettingsModel LayoutSettings
        {
            get { return _layoutSettings; }
        }

        public WatermarkSettingsModel Watermark
        {
            get { return _watermark; }
        }

        public PageSettingsModel PageSettings
        {
            get { return _printerPageSettings; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                this.SetProperty(() => PageSettings, ref _printerPageSettings, value);
            }
        }

        public PrinterSettings PrinterSettings
        {
            get { return _printerSettings; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                this.SetProperty(() => PrinterSettings, ref _printerSettings, value, OnChangePrinter);
            }
        }

        public PageSetupModel Clone()
        {
            // The clone shares the printer settings but gets its own copies of the page, layout
            // and watermark settings. Document and CurrentPageIndex are not copied, so the clone
            // starts on DocumentModel.NullInstance.
            return new PageSetupModel(_printerSettings,
                                        _printerPageSettings.Clone(),
                                        _layoutSettings.Clone(),
                                        _watermark.Clone());
        }

        private void OnChangePrinter(PrinterSettings newPrinter)
        {
            var oldPaperSize = PageSettings.PaperSize;
            // A printer with no paper sizes is rejected before any paper size is chosen.
            if (newPrinter.PaperSizes.Count == 0)
                throw new ArgumentException("Printer does not contain paper sizes defined");
            if (newPrinter.PaperSizes.Contains(oldPaperSize))
                return;

            // Candidates are the sizes whose CompareTo against the old size is zero or greater.
            var newPaperSize = newPrinter.PaperSizes.Where(size => size.CompareTo(oldPaperSize) >= 0)
                .OrderBy(size => size.Size.Width + size.Size.Height) // выбрать самый маленький из подходящих
                .FirstOrDefault();
            // With no paper large enough, the fallback ordering by width plus height descending and
            // taking the first picks the largest size.
            if (newPaperSize.IsEmpty)   // если не найден ни одной размера, который может вместить старый
            {                           // исользуется максмально подходящий из размеров принтера
                var biggestPaper = newPrinter.PaperSizes.OrderByDescending(size => size.Size.Width + size.Size.Height).FirstOrDefault();
                // The new size is written onto the current PageSettings object instead of
                // replacing that object.
                PageSettings.PaperSize = biggestPaper;
                return;
            }

            PageSettings.PaperSize = newPaperSize;
        }

        #region Backing properties

        /// <summary>
        /// The field starts as DocumentModel.NullInstance, and the setter rejects null, so Document
        /// is never null.
        /// </summary>
        private DocumentModel _document = DocumentModel.NullInstance;
        private int? _currentPageIndex;
        private readonly LayoutSettingsModel _layoutSettings;
        private PageSettingsModel _printerPageSettings;
        private readonly WatermarkSettingsModel _watermark;
        private PrinterSettings _printerSettings;

        #endregion
    }
}
