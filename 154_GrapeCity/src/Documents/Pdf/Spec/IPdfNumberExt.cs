/*
 * Extension conversions that read a number through IPdfNumber, so the same calls work on a direct
 * PdfNumber and on an indirect wrapper whose Number is its content.
 */
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal static class IPdfNumberExt
  {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int AsInt(this IPdfNumber pn) => (int)(long)pn.Number.Amount;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint AsUInt(this IPdfNumber pn) => (uint)(long)pn.Number.Amount;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static long AsLong(this IPdfNumber pn) => (long)pn.Number.Amount;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float AsFloat(this IPdfNumber pn) => (float)pn.Number.Amount;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static double AsDouble(this IPdfNumber pn) => pn.Number.Amount;
  }
}
