/*
 * Wrapper for CIDFont dictionaries whose Subtype is CIDFontType0, the class CIDFont.Create picks
 * for that Subtype.
 */
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using OpenType = GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Text
{
    class CIDFontType0 : CIDFont
    {
        internal CIDFontType0(IPdfDict d) : base(d)
        {
        }

        internal CIDFontType0() 
        {
            m_PdfObject.Set(PdfName.Std.Subtype, PdfName.Std.CIDFontType0);
        }

        /// <summary>
        /// Empty copy for a merge; CopyFromForMerge then fills in its dictionary.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
        {
            return new CIDFontType0(null);
        }
    }
}
