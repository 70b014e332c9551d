/*
 * Collects the set of PDF fonts that a content stream selects. CollectUsedFonts replays the stream
 * with a UsedFontCollector. Its SetFontState override first lets the base class update the
 * graphics state, then adds each non-null font to a shared HashSet.
 */
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
  internal class UsedFontCollector : ContentStreamRenderer
  {
    private HashSet<Pdf.Text.Font> m_fonts;
    public UsedFontCollector(ContentStreamParser reader, PageResources docDefaults, 
      HashSet<GrapeCity.Documents.Pdf.Text.Font> fonts
      )
      : base(reader, System.Numerics.Matrix3x2.Identity, docDefaults, ErrorMode.Default, null)
    {
      m_fonts = fonts;
    }

    protected override void SetFontState(
      GrapeCity.Documents.Pdf.Spec.PdfName name, GrapeCity.Documents.Pdf.Text.Font font, float size)
    {
      // The base call keeps the graphics state tracking the selected font.
      base.SetFontState(name, font, size);
      // A null font is not recorded.
      if (font != null)
      {
        if (!m_fonts.Contains(font))
          m_fonts.Add(font);
      }
    }

    public static HashSet<GrapeCity.Documents.Pdf.Text.Font> 
      CollectUsedFonts(
        GrapeCity.Documents.Pdf.EldeRaDocument document, System.IO.Stream content, PageResources defs)
    {
      var reader = new ContentStreamParser2(document, content, false, defs);
      var fonts = new HashSet<GrapeCity.Documents.Pdf.Text.Font>();
      var translator = new UsedFontCollector(reader, defs, fonts);
      translator.Initialize();

      // The set is new on each call and holds each font once.
      return fonts;
    }
  }
}
