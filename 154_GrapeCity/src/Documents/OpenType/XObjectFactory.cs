/*
 * Chooses a wrapper for an XObject stream by its Subtype: Image and Alpha become PdfImage, Form
 * becomes FormXObject, and a missing or other subtype yields null.
 */
using System.Drawing;

using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	static class XObjectFactory
	{
		public static PdfWrapperBase CreateXObject(EldeRaDocument document, PdfStreamObjectBase o)
		{
			if (!o.TryGet(PdfName.Std.Subtype, out PdfName sub, true))
				return null;

			if (sub == PdfName.Std.Image || sub == PdfName.Std.Alpha)
				return new PdfImage(document, o);

			if (sub == PdfName.Std.Form)
				return new FormXObject(document, o);
			
			return null;
		}
	}
}
