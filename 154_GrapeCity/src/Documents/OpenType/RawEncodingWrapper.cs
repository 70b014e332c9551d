/*
 * Holds an arbitrary PDF object as an encoding source that supplies no table, since GetTable
 * always returns null.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal class RawEncodingWrapper : EncodingSource
	{
		internal RawEncodingWrapper(IPdfObject pdfObject)
		{
			this.pdfObject = pdfObject;
		}

		/// <summary>
		/// Merging yields a wrapper with no PDF object.
		/// </summary>
		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			return new RawEncodingWrapper(null);
		}

		public override IPdfObject PdfObject
		{
			get
			{
				return this.pdfObject;
			}
			internal set
			{
				this.pdfObject = value;
			}
		}

		public override EncodingTable GetTable()
		{
			return null;
		}

		private IPdfObject pdfObject;
	}
}
