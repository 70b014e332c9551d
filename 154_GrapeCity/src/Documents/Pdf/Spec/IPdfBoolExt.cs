/*
 * Reads a plain bool from an IPdfBool through its PdfBool and the implicit conversion.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal static class IPdfBoolExt
  {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AsBool(this IPdfBool pb) => pb.Bool;
  }
}
