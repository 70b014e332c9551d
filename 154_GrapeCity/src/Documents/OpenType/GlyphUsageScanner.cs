/*
 * Tallies which character codes of one PDF font a content stream shows, and how often.
 * CollectGlyphUsage replays the stream with a GlyphUsageScanner. Its OnTextArray decodes each
 * string shown in that font into codes. The first time a code appears it adds a FontGlyphInfo
 * holding the width in em and the Unicode text, and it raises the entry's Count on every
 * occurrence. FontMatcher scores candidate fonts from this map.
 */
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
  internal class GlyphUsageScanner : ContentStreamRenderer
  {
    public GlyphUsageScanner(ContentStreamParser reader, 
      PageResources docDefaults, Pdf.Text.Font font, Dictionary<uint, FontGlyphInfo> charWidths)
      : base(reader, System.Numerics.Matrix3x2.Identity, docDefaults, ErrorMode.Default, null)
    {
      m_font = font;
      m_charWidths = charWidths;
    }

    private Pdf.Text.Font m_font;
    private Dictionary<uint, FontGlyphInfo> m_charWidths;

    protected override void OnTextArray(Pdf.Spec.PdfArray array)
    {
      // Strings shown in any other font are ignored.
      if (graphicsState.Font != m_font)
        return;

      for (int i = 0; i < array.Count; i++)
      {
        if (!(array[i] is PdfString str))
          continue;

        int position = 0;
        while (m_font.TryReadCode(str, ref position,
          out uint ch, out int byteLength))
        {
          if (!m_charWidths.TryGetValue(ch, out var value))
          {
            value = new FontGlyphInfo();
            value.Code = ch;

            if (m_font.TryGetWidth(ch, out var width))
            {
              // PDF widths are in thousandths of text space, so 500 becomes 0.5 em, the unit
              // GetEmoScore compares against.
              value.Width = width / 1000f;
            }
            m_font.TryGetUnicode(ch, out value.Unicode);
            m_charWidths.Add(ch, value);

          }
          // Runs for both new and existing entries, so Count is the total number of occurrences.
          value.Count++;
        }
      }
    }

    public static void CollectGlyphUsage(
      GrapeCity.Documents.Pdf.EldeRaDocument document, 
      System.IO.Stream content, 
      PageResources defs, 
      Pdf.Text.Font fontDictionary,
      Dictionary<uint, FontGlyphInfo> charWidths)
    {
      // The scanner writes into the caller's charWidths map; nothing is returned.
      var reader = new ContentStreamParser2(document, content, false, defs);
      var translator = new GlyphUsageScanner(reader, defs, fontDictionary, charWidths);
      translator.Initialize();
    }
  }
}
