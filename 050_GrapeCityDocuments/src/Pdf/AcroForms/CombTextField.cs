using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.AcroForms
{
    public class CombTextField : TextField
    {
        #region ctor
        internal CombTextField(IPdfDict pdfFieldDict) : base(pdfFieldDict)
        {
        }

        //If the Comb flag is set, the DoNotScroll flag shall also be set in the Ff field,
        //the Multiline, Password, and FileSelect flags shall be clear,
        //and the MaxLen property shall be present.

        public CombTextField() : base()
        {
            flag = FieldFlags.Comb;
            // Comb fields need MaxLen, which sets the number of character cells; 10 is the
            // default.
            MaxLen = 10;
        }
        #endregion

        private protected override PdfWrapperBase CreateWrapperForMerge(MergeDocumentsData docsMergeObj) => new CombTextField(null);
    }
}
