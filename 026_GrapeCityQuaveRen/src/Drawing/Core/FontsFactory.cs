using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Drawing.Core
{
  /// <summary>
  /// The factory class to provide font collection. 
  /// </summary>
  public sealed partial class FontsFactory : IFontsFactory
  {
    private static readonly GrapeCity.Documents.Text.IFontCollection SystemFonts;
    private static readonly IEnumerable<string> DefaultFallbackFonts;
    private readonly Func<FontInfo, GrapeCity.Documents.Text.FontCollection> _getFontsFn;
    private readonly bool _withEudc;
    private readonly bool _enableFontCaching;
    private readonly IEnumerable<string> _fallbackFonts;
    private readonly Func<GrapeCity.Documents.Text.Font, bool> _allowFont;
    public static readonly FontsFactory Instance;
    private readonly System.Collections.Concurrent.ConcurrentDictionary<GrapeCity.Documents.Text.Font, GrapeCity.Documents.Text.FontTables> _fontTableCache = new System.Collections.Concurrent.ConcurrentDictionary<GrapeCity.Documents.Text.Font, GrapeCity.Documents.Text.FontTables>();

    static FontsFactory()
    {
      // Instance is created before DefaultFallbackFonts and SystemFonts are assigned. Any code the
      // constructor might run that read those fields would see null.
      FontsFactory.Instance = new FontsFactory(true);
      // Default fallback fonts are listed only on Windows NT platforms; other platforms get an
      // empty list.
      FontsFactory.DefaultFallbackFonts = Environment.OSVersion.Platform == PlatformID.Win32NT ? new string[2]{ "Microsoft Sans Serif", "MS UI Gothic" } : new string[0];
      // Font links are refreshed once, before SystemFonts is read for the first time.
      GrapeCity.Documents.Text.Windows.FontLinkHelper.UpdateFontLinks((GrapeCity.Documents.Text.FontCollection) null, true);
      FontsFactory.SystemFonts = GrapeCity.Documents.Text.FontCollection.SystemFonts;
    }

    /// <summary>Initializes a new instance of the FontsFactory class.</summary>
    /// <param name="withEudc">True to include EUDC (End User Defined Characters) fonts of Windows.</param>
    /// <param name="fallbackFonts">Optional list of fallback fonts to add to each font collection built.</param>
    /// <param name="allowFont">
    /// A delegate that will be used when enumerating the installed fonts and adding them as resources. 
    /// The font is added only when this method returns true.
    /// </param>
    /// <param name="enableFontCaching">True if you want to cache the fonts.</param>
    public FontsFactory(
      bool withEudc = false,
      IEnumerable<string> fallbackFonts = null,
      Func<GrapeCity.Documents.Text.Font, bool> allowFont = null,
      bool enableFontCaching = false)
    {
      this._withEudc = withEudc;
      this._fallbackFonts = fallbackFonts ?? Enumerable.Empty<string>();
      this._allowFont = allowFont ?? ((Func<GrapeCity.Documents.Text.Font, bool>) (_ => true));
      // Font collections are memoized per FontInfo, so each distinct font info builds its
      // collection only once.
      this._getFontsFn = new Func<FontInfo, GrapeCity.Documents.Text.FontCollection>(this.BuildFontCollection).Memoize<FontInfo, GrapeCity.Documents.Text.FontCollection>(true, null, null);
      this._enableFontCaching = enableFontCaching;
    }

    /// <summary>
    /// Retrieves the font collection using the font info with system font substitution for font support.
    /// </summary>
    /// <returns>The font collection.</returns>
    public GrapeCity.Documents.Text.FontCollection GetFonts(FontInfo fontInfo) => this._getFontsFn(fontInfo);

    private GrapeCity.Documents.Text.FontCollection BuildFontCollection(
      FontInfo fontInfo)
    {
      List<GrapeCity.Documents.Text.Font> fontList = new List<GrapeCity.Documents.Text.Font>();
      // Weights from SemiBold upward count as bold, since the lookup takes only a bold flag.
      bool isBold = fontInfo.Weight >= FontWeight.SemiBold;
      bool isItalic = fontInfo.Style == FontStyle.Italic;
      GrapeCity.Documents.Text.Font font1 = FontsFactory.SystemFonts.FindFamilyName(fontInfo.Family, isBold, isItalic);
      if (font1 != null && this._allowFont(font1))
      {
        fontList.Add(font1);
        if (this._enableFontCaching)
          AddFontToTable(font1);
      }
      // Union removes duplicates and keeps user fallbacks ahead of the defaults, and fallback
      // order decides glyph lookup order.
      List<string> list = this._fallbackFonts.Union<string>(FontsFactory.DefaultFallbackFonts).ToList<string>();
      foreach (string str in list)
      {
        GrapeCity.Documents.Text.Font font2 = FontsFactory.SystemFonts.FindFamilyName(str, isBold, isItalic);
        if (font2 != null && this._allowFont(font2))
        {
          fontList.Add(font2);
          if (this._enableFontCaching)
            AddFontToTable(font2);
        }
      }
      GrapeCity.Documents.Text.FontCollection fonts = new GrapeCity.Documents.Text.FontCollection();
      // The first font found, the requested one when it exists, becomes the primary font and also
      // leads the fallback list. With no fonts found the collection stays empty.
      if (fontList.Count > 0)
        fonts.Add(fontList[0]);
      fonts.AppendFallbackFonts(fontList.ToArray());
      if (this._withEudc)
      {
        // EUDC linking is best effort; a failure is swallowed so the collection is still returned
        // without it.
        try
        {
          UpdateEudcLinks(fonts);
        }
        catch
        {
        }
      }
      return fonts;
    }

    /// <summary>
    /// With font caching on, keeps one table set per font found, so a font's tables are made once.
    /// </summary>
    private void AddFontToTable(GrapeCity.Documents.Text.Font font)
    {
      this._fontTableCache.GetOrAdd(font, f => new GrapeCity.Documents.Text.FontTables(f));
    }

    private static void UpdateEudcLinks(GrapeCity.Documents.Text.FontCollection fonts)
    {
      GrapeCity.Documents.Text.Windows.FontLinkHelper.UpdateEudcLinks(fonts);
    }
  }
}
