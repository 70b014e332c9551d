/*
 * Builds a GDI+ StringFormat from a GenericTypographic copy and casts the alignments, flags and
 * trimming across by numeric value, so the two sets of enums must agree. A null input stands for
 * the generic typographic format.
 */
using GrapeCity.QuaveRen.Drawing;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases
{
  internal static class StringFormatExtensions
  {
    /// <summary>Converts StringFormatEx to native StringFormat.</summary>
    public static StringFormat ToNative(this StringFormatEx sfex)
    {
      if (sfex == null)
        sfex = StringFormatEx.GetGenericTypographic;
      return new StringFormat(StringFormat.GenericTypographic)
      {
        Alignment = (StringAlignment) sfex.Alignment,
        FormatFlags = (StringFormatFlags) sfex.FormatFlags | (sfex.WrapMode == WrapMode.NoWrap ? StringFormatFlags.NoWrap : 0),
        LineAlignment = (StringAlignment) sfex.LineAlignment,
        Trimming = (StringTrimming) sfex.Trimming
      };
    }
  }
}
