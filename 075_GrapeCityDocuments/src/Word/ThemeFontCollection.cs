/*
 * Holds a theme's complex-script, East Asian and Latin typefaces plus a supplemental map from
 * script tags to font names, and resolves the font name for a language and theme font slot. The
 * first constructor picks Major or Minor kinds for the complex-script and East Asian fonts
 * depending on whether the given type is MajorAscii. The second constructor copies another
 * collection into a document. ResolveFontName first maps the language to a script tag and checks
 * Supplemental, then uses the slot's own typeface, then the Latin slot, and finally a fixed
 * default name.
 */
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents a collection of <see cref="ThemeFont"/> items.
  /// </summary>
  public class ThemeFontCollection
  {
    /// <summary>
    /// Any value other than MajorAscii yields Minor kinds for the bidi and East Asian fonts, while
    /// Latin takes majorThemeFontType as given.
    /// </summary>
    internal ThemeFontCollection(DocumentBase document, ThemeFontType majorThemeFontType)
    {
      this._document = document;
      this._complexScript = new ThemeFont(document, 
        (majorThemeFontType == ThemeFontType.MajorAscii) 
          ? ThemeFontType.MajorBidi : ThemeFontType.MinorBidi);

      this._eastAsian = new ThemeFont(document, 
        (majorThemeFontType == ThemeFontType.MajorAscii)
          ? ThemeFontType.MajorEastAsia : ThemeFontType.MinorEastAsia);

      this._latin = new ThemeFont(document, majorThemeFontType);
      _supplemental = new FontNameDictionary(this);
    }

    internal ThemeFontCollection(DocumentBase document, ThemeFontCollection fontsToClone)
    {
      this._document = document;
      this._complexScript = new ThemeFont(document, fontsToClone.ComplexScript);
      this._eastAsian = new ThemeFont(document, fontsToClone.EastAsian);
      this._latin = new ThemeFont(document, fontsToClone.Latin);
      // Both constructors store a FontNameDictionary in _supplemental, so this cast holds for any
      // source built by them.
      var sup = (FontNameDictionary)fontsToClone.Supplemental;
      _supplemental = new FontNameDictionary(this, sup);
      // A source with null Extras leaves this copy's Extras null too.
      Extras = fontsToClone.Extras?.Clone();
    }

    /// <summary>
    /// Returns the parent document.
    /// </summary>
    public DocumentBase Document => _document;

    /// <summary>
    /// Indicates whether the document is in read-only mode.
    /// </summary>
    public bool IsReadOnly => Document.IsReadOnly;

    /// <summary>
    /// Returns the complex script typeface definition.
    /// </summary>
    public ThemeFont ComplexScript => _complexScript;

    /// <summary>
    /// Returns the East Asian script typeface definition.
    /// </summary>
    public ThemeFont EastAsian => _eastAsian;

    /// <summary>
    /// Returns the Latin script typeface definition.
    /// </summary>
    public ThemeFont Latin => _latin;

    /// <summary>
    /// Returns a dictionary mapping scripts not covered by the Latin,
    /// EastAsian, and ComplexScript fonts to the fonts to be used
    /// for displaying and printing that script.
    /// </summary>
    public IDictionary<string, string> Supplemental => _supplemental;

    internal string ResolveFontName(string lang, ThemeFontType fontType)
    {
      string result = null;
      // A null or unlisted language gives a null tag, which skips the supplemental lookup.
      string language = GetCultureTag(lang);

      // A supplemental entry wins even over a named slot typeface; for example "ja-JP" looks up
      // the key "Jpan".
      if (language != null)
        if (Supplemental.TryGetValue(language, out result))
          return result;

      // A fontType not matched by any case returns null.
      switch (fontType)
      {
        case ThemeFontType.MajorAscii:
        case ThemeFontType.MajorHighAnsi:
          result = Latin.Name;
          // An empty Latin name falls back to "Arial" for the major slots and "Times New Roman"
          // for the minor ones.
          if (string.IsNullOrEmpty(result))
            result = "Arial";
          break;

        case ThemeFontType.MinorAscii:
        case ThemeFontType.MinorHighAnsi:
          result = Latin.Name;
          if (string.IsNullOrEmpty(result))
            result = "Times New Roman";
          break;

        case ThemeFontType.MajorBidi:
          result = ComplexScript.Name;
          // The recursion is one level deep because the Ascii cases never recurse. Its
          // supplemental check repeats one that already failed, so it effectively yields
          // Latin.Name or the default. For example, MajorBidi with no complex-script or Latin name
          // resolves to "Arial".
          if (string.IsNullOrEmpty(result))
            result = ResolveFontName(lang, ThemeFontType.MajorAscii);
          break;

        case ThemeFontType.MinorBidi:
          result = ComplexScript.Name;
          if (string.IsNullOrEmpty(result))
            result = ResolveFontName(lang, ThemeFontType.MinorAscii);
          break;

        case ThemeFontType.MajorEastAsia:
          result = EastAsian.Name;
          if (string.IsNullOrEmpty(result))
            result = ResolveFontName(lang, ThemeFontType.MajorAscii);
          break;

        case ThemeFontType.MinorEastAsia:
          result = EastAsian.Name;
          if (string.IsNullOrEmpty(result))
            result = ResolveFontName(lang, ThemeFontType.MinorAscii);
          break;
      }

      return result;
    }

    private string GetCultureTag(string lang)
    {
      // Lowercasing makes matching case-insensitive, so "zh-TW" becomes "zh-tw" and maps to
      // "Hant".
      lang = lang?.ToLower();

      switch (lang)
      {
        case "ar-ae":
        case "ar-bh":
        case "ar-dz":
        case "ar-eg":
        case "ar-iq":
        case "ar-jo":
        case "ar-kw":
        case "ar-lb":
        case "ar-ly":
        case "ar-ma":
        case "ar-om":
        case "ar-qa":
        case "ar-sy":
        case "ar-sa":
        case "ar-tn":
        case "ar-ye":
        case "fa-ir":
        case "ks-arab":
        case "ps-af":
        case "sd-arab-pk":
        case "tzm-arab-ma":
        case "ur-pk":
          // Tags are ScriptCode member names from ToString, so Supplemental keys must use the same
          // spellings; for example "fa-IR" gives "Arab".
          return ScriptCode.Arab.ToString();
        case "hi-in":
        case "kok-in":
        case "mr-in":
        case "ne-np":
        case "sa-in":
        case "sd-deva-in":
          return ScriptCode.Deva.ToString();
        case "zh-hk":
        case "zh-mo":
        case "zh-tw":
          return ScriptCode.Hant.ToString();
        case "am-et":
        case "ti-er":
        case "ti-et":
          return ScriptCode.Ethi.ToString();
        case "as-in":
        case "bn-in":
        case "mni-in":
          return ScriptCode.Beng.ToString();

        case "he-il":
        case "yi-hebr":
          return ScriptCode.Hebr.ToString();

        case "zh-cn":
        case "zh-sg":
          return ScriptCode.Hans.ToString();

        case "th-th":
          return ScriptCode.Thai.ToString();

        case "gu-in":
          return ScriptCode.Gujr.ToString();

        case "km-kh":
          return ScriptCode.Khmr.ToString();

        case "kn-in":
          return ScriptCode.Knda.ToString();

        case "pa-in":
          return ScriptCode.Guru.ToString();

        case "iu-cans-ca":
          return ScriptCode.Cans.ToString();

        case "chr-cher-us":
          return ScriptCode.Cher.ToString();

        case "ii-cn":
          return ScriptCode.Yiii.ToString();

        case "bo-cn":
          return ScriptCode.Tibt.ToString();

        case "dv-mv":
          return ScriptCode.Thaa.ToString();

        case "hy-am":
          return ScriptCode.Armn.ToString();

        case "te-in":
          return ScriptCode.Telu.ToString();

        case "ta-in":
          return ScriptCode.Taml.ToString();

        case "syr-sy":
          return ScriptCode.Syrc.ToString();

        case "or-in":
          return ScriptCode.Orya.ToString();

        case "ml-in":
          return ScriptCode.Mlym.ToString();

        case "lo-la":
          return ScriptCode.Laoo.ToString();

        case "si-lk":
          return ScriptCode.Sinh.ToString();

        case "ka-ge":
          return ScriptCode.Geor.ToString();

        case "my-mm":
          return ScriptCode.Mymr.ToString();

        case "ko-kr":
          return ScriptCode.Hang.ToString();

        case "ja-jp":
          return ScriptCode.Jpan.ToString();

        // Vietnamese returns a literal tag rather than a ScriptCode name.
        case "vi-vn":
          return "Viet";

        // Bare or unlisted tags such as "ar" or "en-us" get null, so only the theme typefaces
        // apply.
        default:
          return null;
      }
    }

    /// <summary>
    /// Set only by the cloning constructor, or by later assignment; it is null after the first
    /// constructor.
    /// </summary>
    internal AdjustValueCollection Extras { get; set; }

    private readonly DocumentBase _document;
    private readonly ThemeFont _complexScript;
    private readonly ThemeFont _eastAsian;
    private readonly ThemeFont _latin;
    private readonly IDictionary<string, string> _supplemental;
  }
}
