/*
 * Wraps a PDF dictionary without reading or typing any of its entries; merging starts from a
 * wrapper holding a null dictionary.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal class PassthroughDictWrapper : PdfDictWrapper
	{
		internal PassthroughDictWrapper(IPdfDict pdf)
			: base(pdf)
		{
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mdd)
		{
			return new PassthroughDictWrapper(null);
		}
	}
}
