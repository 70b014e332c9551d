using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public abstract class PrinterSettings
    {
        IList<PaperSize> _paperSizes;
        private readonly string _printerName;

        /// <summary>
        /// A null or empty printer name is rejected, so PrinterName is never empty.
        /// </summary>
        protected PrinterSettings(string printerName)
        {
            if(string.IsNullOrEmpty(printerName))
                throw new ArgumentException();
            _printerName = printerName;
        }

        public IList<PaperSize> PaperSizes
        {
            // Populated once on first read and cached as a read-only list; later changes in
            // PopulatePaperSizes are not seen.
            get { return _paperSizes ?? (_paperSizes = PopulatePaperSizes().ToList().AsReadOnly()); }
        }

        /// <summary>
        /// returns paper/page size by name or <see cref="PaperSize.IsEmpty"/> if name is not known/supported by printer
        /// </summary>
        /// <param name="sizeName">the name of paper/page size or page size e.g "Letter"</param>
        /// <returns>the size or empty page size</returns>
        public PaperSize GetPaperSize(string sizeName)
        {
            // The match is case-sensitive; an unknown name yields default(PaperSize), whose
            // IsEmpty is true.
            return PaperSizes.FirstOrDefault(size => 0 == String.Compare(size.Name, sizeName, StringComparison.InvariantCulture));
        }

        public string PrinterName
        {
            get { return _printerName; }
        }

        protected abstract IEnumerable<PaperSize> PopulatePaperSizes();
    }
}
