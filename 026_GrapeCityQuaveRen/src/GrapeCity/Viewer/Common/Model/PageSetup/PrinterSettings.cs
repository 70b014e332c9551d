/*
 * Base for one printer's settings. It requires a non-empty printer name and builds the list of
 * paper sizes once, on first access, from the subclass's PopulatePaperSizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public abstract class PrinterSettings
    {
        private IList<PaperSize> _paperSizes;
        private readonly string _printerName;

        protected PrinterSettings(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
            {
                throw new ArgumentException();
            }
            _printerName = printerName;
        }

        public IList<PaperSize> PaperSizes
        {
            get
            {
                if (_paperSizes == null)
                {
                    // The list is cached as read-only, so the subclass's sequence is enumerated
                    // only once and callers cannot add sizes.
                    _paperSizes = PopulatePaperSizes().ToList().AsReadOnly();
                }
                return _paperSizes;
            }
        }

        protected abstract IEnumerable<PaperSize> PopulatePaperSizes();

        public PaperSize GetPaperSize(string sizeName)
        {
            // Matching is exact and case-sensitive; the first match wins, and an unknown name
            // returns the default value.
            return PaperSizes.FirstOrDefault(size => string.Compare(size.Name, sizeName, StringComparison.InvariantCulture) == 0);
        }

        public string PrinterName
        {
            get
            {
                return _printerName;
            }
        }
    }
}
