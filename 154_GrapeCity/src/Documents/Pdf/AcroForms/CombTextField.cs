/*
 * Text field created with the Comb flag and a maximum length of 10, which the merge recreates as
 * the same type.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	internal class CombTextField : TextField
	{
		internal CombTextField(IPdfDict pdfObject) : base(pdfObject)
		{
		}

		public CombTextField()
		{
			OwnFlags = FieldFlags.Comb;
			MaxLen = 10;
		}
        #region PdfMerge
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
        {
            return new CombTextField(null);
        }
        #endregion PdfMerge
    }
}
