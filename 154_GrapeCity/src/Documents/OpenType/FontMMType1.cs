/*
 * Wraps a PDF font dictionary of the MMType1 subtype and reuses all of FontType1's behaviour. The
 * parameterless constructor builds a new dictionary with /Type /Font and /Subtype /MMType1.
 */
using System;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using w = GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal class FontMMType1 : FontType1
	{
		#region object model

		internal FontMMType1(IPdfDict obj): base(obj)
		{
		}

		internal FontMMType1(): this(new PdfDictObject())
		{
			m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.Font);
			m_PdfObject.Set(PdfName.Std.Subtype, PdfName.Std.MMType1);
		}

		private protected override w.PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
		{
			return new FontMMType1(null);
		}
		#endregion
	}
}
