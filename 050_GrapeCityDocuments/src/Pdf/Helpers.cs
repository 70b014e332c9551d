using System;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Represents a collection of <see cref="GrapeCity.Documents.Pdf.FontHandler"/> objects.
  /// The collection does not allow duplicates.
  /// </summary>
  public class FontHandlerCollection : KeyedCollection<Font, FontHandler>
  {
    EldeRaDocument _doc;

    internal FontHandlerCollection(EldeRaDocument doc)
    {
      _doc = doc;
    }

    protected override Font GetKeyForItem(FontHandler item)
    {
      return item.Font;
    }

    protected override void ClearItems()
    {
      // Clearing is refused only after saving has started and some handler already has a wrapper;
      // before that, used handlers may still be cleared.
      if (Doc.SaveStage != 0 && HasUsedFonts)
      {
        throw new InvalidOperationException(GrapeCity.Documents.Pdf.Localization.Strings.cannotClearFontHandlers);
      }

      // Owners are released first so the handlers can be added to another collection afterwards.
      foreach(var fh in this)
      {
        fh.Owner = null;
      }

      base.ClearItems();
    }

    protected override void InsertItem(int index, FontHandler item)
    {
      // A handler belongs to at most one collection; one that already has an owner is rejected.
      if (item.Owner != null)
      {
        throw new ArgumentException(string.Format(GrapeCity.Documents.Pdf.Localization.Strings.ownedObjectCannotBeAddedToAnotherCollection, nameof(FontHandler)));
      }

      // Any wrapper built for an earlier owner is dropped, so the handler starts unused here.
      item.ClearFontCache();

      item.Owner = this;

      base.InsertItem(index, item);
    }

    protected override void RemoveItem(int index)
    {
      // A handler with a wrapper may be referenced by written content, so it cannot be removed.
      if (this[index].UsedInDocument)
      {
        throw new InvalidOperationException(string.Format(GrapeCity.Documents.Pdf.Localization.Strings.fontHandlerCannotBeRemoved, this[index].Font.FullFontName));
      }

      this[index].Owner = null;

      base.RemoveItem(index);
    }

    protected override void SetItem(int index, FontHandler item)
    {
      // Replacement follows the same rules as removal for the old item and insertion for the new
      // one; both checks run before either owner changes.
      if (this[index].UsedInDocument)
      {
        throw new InvalidOperationException(string.Format(GrapeCity.Documents.Pdf.Localization.Strings.fontHandlerCannotBeRemoved, this[index].Font.FullFontName));
      }

      if (item.Owner != null)
      {
        throw new ArgumentException(string.Format(GrapeCity.Documents.Pdf.Localization.Strings.ownedObjectCannotBeAddedToAnotherCollection, nameof(FontHandler)));
      }

      this[index].Owner = null;

      item.ClearFontCache();

      item.Owner = this;

      base.SetItem(index, item);
    }

    /// <summary>
    /// Gets the FontHandler associated with specified <see cref="Font"/>.
    /// </summary>
    /// <param name="font">The Font to find.</param>
    /// <param name="pdfFont">When this method returns, if the Font is found, contains the FontHandler
    /// that is associated with the Font; otherwise, <see langword="null"/>.</param>
    /// <returns><see langword="True"/> if the Font exists; otherwise, <see langword="false"/></returns>
    public bool TryGetFontHandler(Font font, out FontHandler pdfFont)
    {
      // KeyedCollection builds its lookup dictionary only once items are added, so it may be null
      // while the collection is empty.
      if (Dictionary == null)
      {
        pdfFont = null;
        return false;
      }
      else
      {
        return Dictionary.TryGetValue(font, out pdfFont);
      }
    }

    /// <summary>
    /// Gets or adds a font handler for a font
    /// </summary>
    /// <param name="font">The font.</param>
    /// <returns></returns>
    public FontHandler GetFontHandler(Font font)
    {
      FontHandler fontHandler;
      // A missing handler is created and added, so repeated calls for the same font return one
      // handler.
      if (Dictionary == null || !Dictionary.TryGetValue(font, out fontHandler))
      {
        fontHandler = new FontHandler(font);
        Add(fontHandler);
      }
      return fontHandler;
    }

    /// <summary>
    /// A handler counts as used once its wrapper exists.
    /// </summary>
    public bool HasUsedFonts => this.FirstOrDefault(f => f.UsedInDocument) != null;

    public EldeRaDocument Doc => _doc;
  }

  /// <summary>
  /// Represents a font used in a PDF document
  /// </summary>
  public partial class FontHandler
  {
    internal void ClearFontCache()
    {
      _pdfFont = null;
    }

    FontHandlerCollection _owner;
    Font _font;
    FontRendererBase _pdfFont;
    FontEmbedMode? _embedMode;
    FontTables _fontTables;
    Utf32CodeSet _utf32CodeSet;
    FontSubsetFlags? _fontCollector;

    internal PdfName GetResourceName()
    {
      PdfName pdfFontName;

      // The resource name depends on the effective mode, so it must be read before choosing a
      // naming path.
      var mode = EffectiveEmbedMode;
      if (mode == FontEmbedMode.EmbedSubsetNoForms
        || mode == FontEmbedMode.NotEmbed)
      {
        // Standard font entries carry their own PDF name; other fonts fall back to a base font
        // name built from the font.
        var sf = Font.Tag as StandardFonts.StandardFontEntry;
        if (sf != null)
        {
          pdfFontName = new PdfName(sf.PdfFontName);
        }
        else
        {
          pdfFontName = new PdfName(FontRendererBase.GetBaseFontName(_font, out _));
        }
      }
      else
      {
        // Creating the wrapper here marks the handler as used, which then blocks removal and, once
        // saving has started, clearing.
        var shadow = Wrapper.GetFont();
        var acroform = Doc.AcroForm.DoAcroForm;
        // The form's resource dictionary is created on first need, so the font can be registered
        // there under a "DF" prefixed name.
        if (acroform == null)
        {
          acroform = new PageResources(new PdfDict());
          Doc.AcroForm.DoAcroForm = acroform;
        }
        pdfFontName = acroform.MapFont(shadow, "DF");
      }

      return pdfFontName;
    }

    /// <summary>
    /// Built-in and standard entries get their own renderers, other standard entries use Type1, and
    /// all remaining fonts are rendered as CID fonts.
    /// </summary>
    internal FontRendererBase CreateFontWrapper()
    {
      var sf = Font.Tag as StandardFonts.StandardFontEntry;
      if (sf != null)
      {
        if (sf == StandardFonts.BuiltInEntry)
        {
          return BuiltInFont.Create(this);
        }
        if (sf == StandardFonts.StandardEntry)
        {
          return StandardFontRenderer.Create(this);
        }
        return Type1FontRenderer.Create(this);
      }
      return new CidFontRenderer(this);
    }

    internal bool UsesFont(GrapeCity.Documents.Pdf.Text.Font font)
    {
      return _pdfFont != null && _pdfFont.OwnsFont(font);
    }

    /// <summary>
    /// Gets the document that owns this font handler.
    /// </summary>
    public EldeRaDocument Doc => _owner.Doc;

    /// <summary>
    /// Gets the owner font handler collection.
    /// </summary>
    /// <value>
    /// The owner.
    /// </value>
    public FontHandlerCollection Owner
    {
      get { return _owner; }
      internal set { _owner = value; }
    }

    /// <summary>
    /// Gets a Font used in PDF doucment.
    /// </summary>
    public Font Font => _font;

    internal void ReleaseFontData()
    {
      if (_pdfFont != null)
      {
        _pdfFont.Prepare();
      }
    }

    /// <summary>
    /// False when no wrapper exists yet or the form has no fonts; otherwise true if the wrapper
    /// owns any of the form's fonts.
    /// </summary>
    internal bool IsUsedByForm()
    {
      if(_pdfFont == null)
      {
        return false;
      }

      var acroForm = Doc.AcroForm.DoAcroForm;

      if (acroForm == null)
      {
        return false;
      }

      if(acroForm.Fonts.Count <= 0)
      {
        return false;
      }

      foreach (var f in acroForm.Fonts.Values)
      {
        if(_pdfFont.OwnsFont(f))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Order matters: an explicit EmbedMode wins, then the standard-font setting, then the form
    /// rule, then the document default. After that, a font that cannot be embedded always yields
    /// NotEmbed, even under PDF/A; PDF/A turns NotEmbed into EmbedSubset; a subset request on a
    /// font that cannot be subset becomes EmbedFullFont.
    /// </summary>
    internal FontEmbedMode EffectiveEmbedMode
    {
      get
      {
        FontEmbedMode mode;

        if (_embedMode.HasValue)
        {
          mode = _embedMode.Value;
        }
        else if (this.Font.Tag is StandardFonts.StandardFontEntry)
        {
          mode = Doc.StandardFontEmbedMode;
        }
        else if (IsUsedByForm() && 
          Doc.FontEmbedMode == FontEmbedMode.EmbedSubset && _utf32CodeSet == null && Doc.FormEmbedUtf32CodeSet == null)
        {
          mode = FontEmbedMode.EmbedFullFont;
        }
        else
        {
          mode = Doc.FontEmbedMode;
        }

        if (!Font.CanEmbed)
        {
          return FontEmbedMode.NotEmbed;
        }
        if (Doc.ConformanceLevel != PdfAConformanceLevel.None && mode == FontEmbedMode.NotEmbed)
        {
          mode = FontEmbedMode.EmbedSubset;
        }
        if (mode == FontEmbedMode.NotEmbed)
        {
          return mode;
        }
        if (mode == FontEmbedMode.EmbedSubset && !Font.CanSubset)
        {
          mode = FontEmbedMode.EmbedFullFont;
        }
        return mode;
      }
    }

    /// <summary>
    /// The wrapper is created lazily on first access, and that access is what makes UsedInDocument
    /// true.
    /// </summary>
    internal FontRendererBase Wrapper => _pdfFont ?? (_pdfFont = CreateFontWrapper());

    internal FontTables Tables => _fontTables;

    /// <summary>
    /// Gets a value indicating whether this font is used in the document.
    /// </summary>
    public bool UsedInDocument => _pdfFont != null;

    /// <summary>
    /// Gets or sets the font embed mode. 
    /// By default it is <see langword="null"/>, which means document's setting will be used.
    /// If this setting is <see langword="null"/> and the document's font embed mode is <see cref="FontEmbedMode.EmbedSubset"/>,
    /// the setting will be <see cref="FontEmbedMode.EmbedFullFont"/> if the font is already used by the document's form.
    /// This is useful to avoid creating an extra new subset font when updating a form of an imported PDF document.
    /// </summary>
    public FontEmbedMode? EmbedMode
    {
      get { return _embedMode; }
      set { _embedMode = value; }
    }

    /// <summary>
    /// Gets or sets the UTF-32 character codes of the text that will be drawn by this font.
    /// This is only valid when EmbedMode is <see cref="FontEmbedMode.EmbedSubset"/>.
    /// </summary>
    public Utf32CodeSet Utf32CodeSet
    {
      get { return _utf32CodeSet; }
      set { _utf32CodeSet = value; }
    }

    /// <summary>
    /// Gets or sets the font subsetting flags for PostScript paths.
    /// </summary>
    public FontSubsetFlags? FontSubsetFlags
    {
      get { return _fontCollector; }
      set { _fontCollector = value; }
    }
  }
}
