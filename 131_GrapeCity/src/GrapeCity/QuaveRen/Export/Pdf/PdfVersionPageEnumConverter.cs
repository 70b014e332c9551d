/*
 * Supplies a localized enum converter for PDF versions that orders standard values by their text
 * instead of by the base comparer.
 */
using System.Collections;
using GrapeCity.QuaveRen.Core.Export.Pdf;
using GrapeCity.QuaveRen.Export.Pdf.Page;

namespace GrapeCity.QuaveRen.Export.Pdf
{
    internal class PdfVersionComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // Null sorts before any value, and non-null values compare by their ToString text with
            // culture-sensitive string comparison. That order decides which member the base lookup
            // table keeps for a shared text.
            if (x == null && y == null) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            return x.ToString().CompareTo(y.ToString());
        }
    }

    internal class PdfVersionPageEnumConverter : RedorraVioumConverter
    {
        private PdfVersionComparer _comparer = new PdfVersionComparer();

        public PdfVersionPageEnumConverter(System.Type type) : base(type)
        {
        }

        protected override IComparer Comparer
        {
            get { return _comparer; }
        }
    }
}
