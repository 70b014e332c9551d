/*
 * Wraps a PrintDocument as a paper size provider: page sizes in hundredths of an inch become
 * inches, and the printer-validity check and the converted size are each cached behind a dirty
 * flag.
 */
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal class PrintDocumentPaperSizeProvider : PaperSizeProvider
    {
        private readonly PrintDocument _printDocument;
        private bool _isPrinterSettingsValid;
        /// <summary>
        /// PaperWidth and PaperHeight return this 11 by 8.5 value while the printer settings are
        /// invalid.
        /// </summary>
        private System.Drawing.SizeF _paperSizeInch = new System.Drawing.SizeF(11, 8.5f);
        private bool _printerSettingsDirty = true;
        private bool _paperSizeDirty = true;

        public PrintDocumentPaperSizeProvider(PrintDocument printDocument)
        {
            _printDocument = printDocument;
        }

        public override PaperSize DefaultPaperSize
        {
            get
            {
                if (_defaultPaperSize == null)
                {
                    _defaultPaperSize = _printDocument.DefaultPageSettings.PaperSize;
                }

                return _defaultPaperSize;
            }
        }

        public override PrinterSettings.PaperSizeCollection PaperSizes { get { return _printDocument.PrinterSettings.PaperSizes; } }

        private void CalcPaperSizeInInch()
        {
            // Does nothing while the settings are unchecked or invalid. The PaperSize getter skips
            // that check, so before any PaperWidth or PaperHeight read it leaves the cache
            // unchanged.
            if (!_isPrinterSettingsValid || !_paperSizeDirty)
            {
                return;
            }

            // Example: 850 by 1100 becomes 8.5 by 11 inches.
            _paperSizeInch = new System.Drawing.SizeF(DefaultPaperSize.Width / 100f, DefaultPaperSize.Height / 100f);
            _paperSizeDirty = false;
        }

        public override float PaperWidth { get { EnsurePrinterSettingsValid(); CalcPaperSizeInInch(); return _paperSizeInch.Width; } }

        public override float PaperHeight { get { EnsurePrinterSettingsValid(); CalcPaperSizeInInch(); return _paperSizeInch.Height; } }

        public override PaperSize PaperSize
        {
            get { CalcPaperSizeInInch(); return DefaultPaperSize; }
            set
            {
                _paperSizeDirty = true;
                _printDocument.DefaultPageSettings.PaperSize = value;
                // Clearing the cache makes DefaultPaperSize reread the document's page settings on
                // its next access.
                _defaultPaperSize = null;
            }
        }

        private void EnsurePrinterSettingsValid()
        {
            if (!_printerSettingsDirty)
            {
                return;
            }

            // Runs once per instance, because nothing here sets the dirty flag back to true.
            _isPrinterSettingsValid = _printDocument.PrinterSettings.IsValid;
            _printerSettingsDirty = false;
        }
    }
}
