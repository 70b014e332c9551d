/*
 * Holds the formatting of a paragraph mark and resolves its properties through a layered chain.
 * The layers are ordered from nearest to farthest: the mark's own direct-formatting dictionary,
 * then the resolved character style and its inheritance, then the first ancestor content object
 * that is itself a formatting chain, then the document-wide style defaults. Lookups either walk
 * this chain live through TryGetPropertyValue, or, when the document enables formatting caching,
 * scan a layer list that is rebuilt only when the document version changes. Character style and
 * font state are kept as entries in the same direct dictionary.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Contains formatting for a document mark (and end of paragraph marker) and the means for setting the font properties.
  /// </summary>
  public class FormattedMark : FormattingBag, IFormattingChain, IFormattingSource2, IStyleFormatting
  {
    /// <summary>
    /// Created lazily on first access to Font, so a non-null value is one of the conditions
    /// HasOwnFont reports.
    /// </summary>
    private Font _font;
    private ContentObject _content;
    /// <summary>
    /// Document version at which _cachedFormattings was last built; a mismatch triggers a rebuild.
    /// </summary>
    private ulong _docVersion;
    /// <summary>
    /// Layers ordered nearest first (index 0 is the closest), as produced by
    /// GetInheritedFormattingLayers.
    /// </summary>
    private List<Dictionary<string, object>> _cachedFormattings;
    /// <summary>
    /// Direct formatting, allocated on the first read of DirectFormatting, so even a read-only
    /// lookup creates it.
    /// </summary>
    private Dictionary<string, object> _bag;

    internal FormattedMark(ContentObject content)
    {
      _content = content;
    }

    /// <summary>
    /// Gets the font of the mark.
    /// </summary>
    [ApiMember]
    public Font Font
    {
      get
      {
        if (_font == null)
        {
          _font = new Font(Store, string.Empty);
        }
        return _font;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Style"/> of the mark.
    /// </summary>
    public Style Style
    {
      get
      {
        var s = ResolveCharacterStyle();

        // When linked character styles are hidden, the paragraph style linked to the resolved
        // character style is exposed instead, falling back to the character style itself.
        if (!Store.Document.Document.HideLinkedCharacterStyles)
          return s;

        return s?.LinkStyle ?? s;
      }
      // Only a character style's key is stored, and a null result removes the entry through the
      // StyleName setter.
      set { StyleName = Word.Style.ToCharacterStyle(value)?.StyleIdKey; }
    }

    /// <summary>
    /// Clears formatting for this object.
    /// </summary>
    public override void ClearFormatting()
    {
      base.ClearFormatting();
    }

    DocumentBase IFormattingSource2.Document => _content.Document;

    Dictionary<string, object> IFormattingSource2.DirectFormatting
    {
      get
      {
        if (_bag == null)
        {
          _bag = new Dictionary<string, object>();
        }
        return _bag;
      }
    }

    bool IFormattingSource2.HasDirectFormatting(string prefix)
    {
      // A bag that was allocated but left empty counts as having no direct formatting.
      if (_bag == null || _bag.Count == 0)
      {
        return false;
      }

      if (string.IsNullOrEmpty(prefix))
      {
        return true;
      }

      // Keys are stored in wrapped form, so the prefix is wrapped the same way before matching.
      prefix = FormattingBag.WrapKey(prefix);

      foreach (var key in _bag.Keys)
      {
        if (key.StartsWith(prefix))
        {
          return true;
        }
      }

      return false;
    }

    void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 source)
    {
      if (!((IFormattingSource2)this).HasDirectFormatting(null))
      {
        return;
      }

      var targetBag = ((IFormattingSource2)this).DirectFormatting;
      var sourceBag = source.DirectFormatting;
      // Each key of this mark's bag is passed, together with both bags, to CopyFormattingEntry.
      foreach (var key in targetBag.Keys)
      {
        FormattingBag.CopyFormattingEntry(targetBag, sourceBag, key);
      }
    }

    T IFormattingSource2.GetProperty<T>(string name, T defaultValue)
    {
      return ((IFormattingSource2)this).GetProperty(name, defaultValue, out int _);
    }

    T IFormattingSource2.GetProperty<T>(string name, T defaultValue, out int d)
    {
      // Without caching, d counts the chain steps taken by TryGetPropertyValue, and int.MaxValue
      // marks a miss.
      if (!((IFormattingSource2)this).Document.CacheFormatting)
      {
        d = 0;
        if (((IFormattingChain)this).TryGetPropertyValue(name, defaultValue, out T value, out _, ref d, true, true, TableStyleOverride.WholeTable))
          return value;
        d = int.MaxValue;
        return defaultValue;
      }

      d = int.MaxValue;
      var result = defaultValue;
      var formattings = GetCachedFormattings();
      // The scan runs from the farthest layer to the nearest and overwrites on every hit, so the
      // nearest layer wins. For example, if layers 1 and 3 both define the name, the result and d
      // come from layer 1.
      for (int i = formattings.Count - 1; i >= 0; i--)
      {
        var f = formattings[i];
        if (f.ContainsKey(name))
        {
          result = (T)f[name];
          d = i;
        }
      }

      return result;
    }

    Dictionary<string, object> IFormattingSource2.GetProperties(string prefix)
    {
      var result = new Dictionary<string, object>();
      var formattings = GetCachedFormattings();

      // Farther layers are written first, so nearer layers overwrite them and each returned name
      // carries its effective value.
      for (int i = formattings.Count - 1; i >= 0; i--)
      {
        var f = formattings[i];
        foreach (var name in f.Keys)
        {
          if (name.StartsWith(prefix))
            result[name] = f[name];
        }
      }

      return result;
    }

    void IFormattingSource2.SetDirectFormatting(string name, object value)
    {
      ((IFormattingSource2)this).DirectFormatting[name] = value;
    }

    void IFormattingSource2.RemoveDirectFormatting(string name)
    {
      ((IFormattingSource2)this).DirectFormatting.Remove(name);
    }

    int IFormattingSource2.GetFormattingLevel(string name)
    {
      if (!((IFormattingSource2)this).Document.CacheFormatting)
      {
        int d = 0;
        if (!((IFormattingChain)this).TryGetPropertyValue<object>(name, null, out _, out _, ref d, true, true, TableStyleOverride.WholeTable))
          return int.MaxValue;
        return d;
      }

      var formattings = GetCachedFormattings();

      // Scanning forward returns the index of the nearest layer that defines the name.
      for (int i = 0; i < formattings.Count; i++)
      {
        if (formattings[i].ContainsKey(name))
          return i;
      }

      return int.MaxValue;
    }

    IFormattingSource2 IFormattingSource2.GetFormattingSource(string name)
    {
      int d = 0;
      if (((IFormattingChain)this).TryGetPropertyValue<object>(name, null, out _, out var owner, ref d, true, true, TableStyleOverride.WholeTable))
        return owner;
      return null;
    }

    List<Dictionary<string, object>> IFormattingChain.GetInheritedFormattingLayers(bool includeDefaults, bool includeStyles, TableStyleOverride tableStyleOverride)
    {
      var formattings = new List<Dictionary<string, object>>();
      if (((IFormattingSource2)this).HasDirectFormatting(null))
        formattings.Add(((IFormattingSource2)this).DirectFormatting);

      ContentObject c;
      // Style layers are requested without defaults, so the document defaults appear only once, at
      // the end.
      if (includeStyles)
      {
        var s = ResolveCharacterStyle();
        if (s != null)
          formattings.AddRange(((IFormattingChain)s).GetInheritedFormattingLayers(false, true, tableStyleOverride));
      }

      // Only the first ancestor that implements the chain contributes, and its own recursion
      // supplies the layers above it. The walk also stops at a shape boundary.
      for (c = _content; c != null; c = c.ParentContent)
      {
        var f = c as IFormattingChain;
        if (f != null)
        {
          formattings.AddRange(f.GetInheritedFormattingLayers(false, includeStyles, tableStyleOverride));
          break;
        }

        if (c is ShapeBase)
          break;
      }

      if (includeDefaults && ((IFormattingSource2)_content.Document.Styles).HasDirectFormatting(null))
        formattings.Add(((IFormattingSource2)_content.Document.Styles).DirectFormatting);

      return formattings;
    }

    bool IFormattingChain.TryGetPropertyValue<T>(string name, T defaultValue, out T value, out IFormattingSource2 owner, ref int defaultLevelCounter, bool fDefaults, bool fStyles, TableStyleOverride tableStyleOverride)
    {
      // The counter is incremented once per chain step, and that count becomes the level reported
      // by GetProperty and GetFormattingLevel.
      defaultLevelCounter++;
      
      if (DirectFormatLookup.TryGetDirectValue(this, name, defaultValue, ref defaultLevelCounter, out value))
      {
        owner = this;
        return true;
      }

      owner = null;
      value = default(T);

      ContentObject content;
      if (fStyles)
      {
        var s = ResolveCharacterStyle();
        if (s != null && 
          ((IFormattingChain)s).TryGetPropertyValue(name, defaultValue, out value, out owner, ref defaultLevelCounter, false, true, tableStyleOverride))
        {
          return true;
        }
      }

      // Here the ancestor walk stops at a Table2 content kind, unlike the layer builder, which
      // stops at shapes. A miss in the first chain ancestor ends the walk without trying higher
      // ancestors.
      for (content= _content; content != null; content = content.ParentContent)
      {
        var f = content as IFormattingChain;
        if (f != null)
        {
          if (!f.TryGetPropertyValue(name, defaultValue, out value, out owner, ref defaultLevelCounter, false, fStyles, tableStyleOverride))
            break;
          else
            return true;
        }

        if (content.ContentKind == ContentKind.Table2)
          break;
      }

      if (fDefaults && ((IFormattingChain)_content.Document.Styles).TryGetPropertyValue(name, defaultValue, out value, out owner, ref defaultLevelCounter, false, true, TableStyleOverride.WholeTable))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Without caching, this clears the cached list and builds a fresh list on every call. With
    /// caching, the list is rebuilt only when the stored version differs from the document's
    /// version.
    /// </summary>
    private List<Dictionary<string, object>> GetCachedFormattings()
    {
      var doc = ((IFormattingSource2)this).Document;
      if (!doc.CacheFormatting)
      {
        _cachedFormattings = null;
        return ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
      }

      if (_docVersion != doc.Version)
      {
        _docVersion = ((IFormattingSource2)this).Document.Version;
        _cachedFormattings = ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
      }

      return _cachedFormattings;
    }

    internal Style ResolveCharacterStyle()
    {
      // A named style that is not a character style is discarded, so the result falls back to the
      // document's default character style.
      Style s = !string.IsNullOrEmpty(StyleName) ? Store.Document.Styles.FindStyle(StyleName) : null;
      if (s != null && s.Type != StyleType.Character)
        s = null;
      return s
        ?? Store.Document.Styles.GetDefaultStyle(StyleType.Character);
    }

    internal string StyleName
    {
      get
      {
        IFormattingSource2 f = this;
        // This read goes through DirectFormatting, which allocates the bag if it does not exist
        // yet.
        if (!f.DirectFormatting.ContainsKey(CharacterStyleKey))
          return null;
        return f.DirectFormatting[CharacterStyleKey] as string;
      }
      set
      {
        IFormattingSource2 f = this;
        // Setting null removes the key rather than storing a null entry, which keeps
        // HasDirectFormatting false when nothing else is set.
        if (value != null)
        {
          f.SetDirectFormatting(CharacterStyleKey, value);
          return;
        }
        if (f.DirectFormatting.ContainsKey(CharacterStyleKey))
          f.RemoveDirectFormatting(CharacterStyleKey);
      }
    }

    internal string CharacterStyleKey
    {
      get { return Word.Style.KeyForType(StyleType.Character); }
    }

    string IStyleFormatting.StyleName
    {
      get { return StyleName; }
      set { StyleName = value; }
    }

    internal FormattedMark CloneFor(ContentObject content)
    {
      // The clone is attached to the given content, so its inherited layers come from that
      // content's ancestors, while its direct formatting is copied from this mark.
      FormattedMark clone = new FormattedMark(content);
      CopyFormattingsTo(clone);
      return clone;
    }

    /// <summary>
    /// This is true once Font has been touched, even if nothing was set on it, or when direct font
    /// entries exist under the parent key.
    /// </summary>
    internal bool HasOwnFont => _font != null || HasDirectFormatting(ParentKey, FontBase.FontKey);

    bool IStyleFormatting.HasOwnFont => HasOwnFont;

    /// <inheritdoc/>
    protected internal override string BaseKey
    {
      get { return string.Empty; }
    }
  }
}
