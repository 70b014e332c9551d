/*
 * An indirect wrapper for PdfName, plus helpers that treat any IPdfName alike: one reads the
 * name's bytes as ASCII text, the other tests for a null reference or a zero-length name.
 */
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.OpenType;
using System;
using System.Linq;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal class PdfNameObject : PdfIndirectObject<PdfName>, IPdfName
  {
    public PdfNameObject(PdfName value) : base(value)
    {
    }

    public PdfName Name => this.Content;

    private protected override PdfIndirectObject<PdfName> CreateEmptyCopy(MergeDocumentsData mdd)
    {
      // Content starts null here and is filled by CopyContentFrom during CloneForMerge.
      return new PdfNameObject(null);
    }
  }

  internal static class IPdfNameExt
  {
    public static string AsString(this IPdfName pnm)
    {
      return BitFlags.ToAsciiString(pnm.Name.Data2);
    }

    public static bool IsNullOrEmpty(this IPdfName pnm)
    {
      return pnm == null || pnm.Name.Count <= 0;
    }
  }
}
