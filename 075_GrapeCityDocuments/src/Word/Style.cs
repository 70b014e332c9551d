/*
 * Represents one paragraph, character, table or list style in a document's style collection. The
 * style's own settings, including its id key, live in one flat dictionary of wrapped keys. The
 * Font, ParagraphFormat and TableStyle wrappers are created lazily over that dictionary. A
 * property lookup walks from near to far: a conditional table layer, the paragraph list-format
 * dictionary, the style's own dictionary, each base style in turn, and last the collection
 * defaults. When the document caches formatting, the flattened layer list is kept per style and
 * rebuilt only when the document version changes. Font edits on a paragraph style, and priority or
 * visibility edits, are copied to linked styles unless the document is loading.
 */
#pragma warning disable 1591
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
  public class Style: Core.IFormattingChain, Core.IFormattingSource2
  {
    /// <summary>
    /// Explicit name. When it is null, Name falls back to StyleIdKey.
    /// </summary>
    private string _name;
    /// <summary>
    /// These nullable fields, down to visibility, mean "not set" when null. The public getters then
    /// supply defaults: false, int.MaxValue for priority, 0 for revision and Visible.
    /// </summary>
    private bool? automaticallyUpdate;
    private bool? quickStyle;
    private bool? unhideWhenUsed;
    private bool? locked;
    private int? priority;
    private int? revisionId;
    private int? visibility;
    /// <summary>
    /// Created on first access to Aliases. HasAliases tests it without creating it.
    /// </summary>
    private AliasCollection aliasCollection;

    private Font font;

    private ParagraphFormat paragraphFormat;
    private TableStyle table;

    /// <summary>
    /// managerVersion and managerLayers cache the result of GetInheritedFormattingLayers, keyed on
    /// Document.Version. See GetCachedLayers.
    /// </summary>
    private ulong managerVersion;
    private List<Dictionary<string, object>> managerLayers;

    /// <summary>
    /// Created on demand through the interface DirectFormatting property. It also holds the style's
    /// own id under the key chosen by KeyForType.
    /// </summary>
    private Dictionary<string, object> directFormatting;

    private BuiltInStyleId builtInId;

    private StyleType type;

    /// <summary>
    /// Owner and Type must be set before StyleIdKey. The setter picks its dictionary key from Type,
    /// and SetDirectFormatting reaches Document through Owner for name validation.
    /// </summary>
    internal Style(string wordName, StyleType type, BuiltInStyleId builtInId, StyleCollection col)
    {
      this.Owner = col;
      this.Type = type;
      StyleIdKey = wordName;
      BuiltInId = builtInId;
    }

    /// <summary>
    /// Copies into collection col. The direct-formatting copy also carries the id entry, so the
    /// value written by the chained constructor is replaced with the same string. Font and
    /// paragraph wrappers are not copied; they are created again on first access over the copied
    /// entries.
    /// </summary>
    internal Style(Style x, StyleCollection col):this(x.StyleIdKey, x.Type, x.BuiltInId, col)
    {
      _name = x._name;
      automaticallyUpdate = x.automaticallyUpdate;
      quickStyle = x.quickStyle;
      unhideWhenUsed = x.unhideWhenUsed;
      locked = x.locked;
      priority = x.priority;
      visibility = x.visibility;
      // A new alias collection is built only when the source already had one, so the copy does not
      // gain an empty collection.
      aliasCollection = x.aliasCollection != null ? new AliasCollection(x, x.aliasCollection) : null;

      SortIndex = x.SortIndex;
      BaseStyleKey = x.BaseStyleKey;
      LinkStyleKey = x.LinkStyleKey;
      NextStyleKey = x.NextStyleKey;

      FontLinkValue = x.FontLinkValue?.Clone();
      ParagraphLinkValue = x.ParagraphLinkValue?.Clone();
      TableLinkValue = x.TableLinkValue?.Clone();
      
      ((Core.IFormattingSource2)x).CopyDirectFormattingTo(this);

      // The table wrapper is copied only when the source is a table style with a wrapper or table,
      // row or cell entries. Otherwise it stays null and is created lazily.
      if (x.HasTableFormatting)
        table = x.Table.CreateCopy(this, string.Empty);
    }

    [Core.Navigation]
    public DocumentBase Document => Owner.Document;

    [Core.Navigation]
    public AliasCollection Aliases
    {
      get
      {
        if (aliasCollection == null)
          aliasCollection = new AliasCollection(this);
        return aliasCollection;
      }
    }

    public bool AutomaticallyUpdate
    {
      get { return automaticallyUpdate ?? false; }
      set { automaticallyUpdate = value; }
    }

    [Core.MapTo("WordName")] public Style BaseStyle
    {
      get
      {
        // List styles other than NoList always report NoList as their base, whatever BaseStyleKey
        // holds. Any other style resolves BaseStyleKey through the collection.
        if (Type == StyleType.List && BuiltInId != BuiltInStyleId.NoList)
          return Owner[BuiltInStyleId.NoList];
        return Owner.FindStyle(BaseStyleKey);
      }
      set
      {
        // The value must not be a list style and must match this style's type, so a list style can
        // only be given null. The loop walks up from the value to reject cycles. For example, with
        // A based on B, setting B.BaseStyle = A walks A, then B, finds this style and throws.
        if (value != null)
        {
          if (value.Type == StyleType.List)
            throw new ArgumentException(Core.LocalizedMessages.Message025);
          if (value.Type != Type)
            throw new ArgumentException(Core.LocalizedMessages.Message024);
          for (var bs = value; bs != null; bs = bs.BaseStyle)
            if (bs == this)
              throw new ArgumentException(string.Format(Core.LocalizedMessages.Message023, value.Name, this.Name));
        }
        BaseStyleKey = value?.StyleIdKey;
      }
    }

    public bool BuiltIn => BuiltInId != BuiltInStyleId.User;

    [Core.Navigation]
    public BuiltInStyleId BuiltInId
    {
      get { return builtInId; }
      private set { builtInId = value; }
    }

    public Font Font
    {
      get
      {
        // List styles carry no font and return null. Other types get a wrapper created on first
        // use.
        if (Type == StyleType.List)
          return null;
        if (font == null)
          font = new Font(this, string.Empty);
        return font;
      }
    }

    public bool QuickStyle
    {
      get { return quickStyle ?? false; }
      set { quickStyle = value; }
    }

    [Core.Navigation]
    public bool InUse
    {
      // User styles always count as in use. A built-in style is in use only if some paragraph, run
      // or table in any range names it by StyleIdKey. A built-in list style matches no case and so
      // reports false.
      get
      {
        if (!BuiltIn)
          return true;

        foreach (var range in Document.GetAllRanges())
        {
          switch (Type)
          {
            case StyleType.Paragraph:
              {
                foreach (var paragraph in range.Paragraphs)
                  if (paragraph.StyleName == StyleIdKey)
                    return true;
              }
              break;
            case StyleType.Character:
              {
                foreach (var r in range.Runs)
                  if (r.StyleName == StyleIdKey)
                    return true;
              }
              break;
            case StyleType.Table:
              {
                foreach (var table in range.Tables)
                  if (table.StyleName == StyleIdKey)
                    return true;
              }
              break;
          }
        }

        return false;
      }
    }

    public bool Linked => LinkStyle != null;

    [Core.MapTo("WordName")] public Style LinkStyle => Owner.FindStyle(LinkStyleKey);

    public ListTemplate ListTemplate
    {
      get
      {
        // Reads the template id through EnsureParagraphFormat, which creates the paragraph format
        // for a list style even though ParagraphFormat returns null for it. An id of 0 means no
        // template.
        if (Type != StyleType.List)
          return null;
        var tid = EnsureParagraphFormat().ListFormatInternal.TemplateId;
        return tid == 0 ? null : Document.ListTemplates.FindTemplateById(tid);
      }
    }

    /// <summary>
    /// Only paragraph styles expose a list format. Every other type returns null.
    /// </summary>
    public ListFormat ListFormat => Type != StyleType.Paragraph ? null : ParagraphFormat.ListFormatInternal;

    public bool Locked
    {
      get { return locked ?? false; }
      set { locked = value; }
    }

    [Core.Navigation]
    public string Name
    {
      // Uses the explicit name if set, otherwise the id key.
      get { return _name ?? StyleIdKey; }
      set
      {
        // A style not yet in the collection just stores the name, with no checks.
        if (!Enumerable.Contains(Owner, this))
        {
          _name = value;
          return;
        }

        // In the collection, built-in styles cannot be renamed. TryValidateName may return a
        // uniqueName that differs from value, and a rejected name throws. The style is removed and
        // registered again so the collection's lookup sees the new name. While _name is still
        // null, the equality short-circuit never fires.
        if (BuiltIn)
          throw new ArgumentException(Core.LocalizedMessages.Message022);
        string uniqueName = null;
        if (!Owner.TryValidateName(value, out uniqueName))
          throw new ArgumentException(string.Format(Core.LocalizedMessages.Message015, value));
        if (_name == uniqueName)
          return;
        Owner.RemoveStyle(this);
        _name = uniqueName;
        Owner.Register(this, false);
      }
    }

    [Core.MapTo("WordName")] public Style NextParagraphStyle
    {
      get
      {
        // A paragraph style whose next style is unset or not found returns itself. Other types
        // return null in that case.
        var style = Owner.FindStyle(NextStyleKey);
        if (style == null && Type == StyleType.Paragraph)
          return this;
        return style;
      }
      set
      {
        // Only paragraph styles or null are accepted; null clears the key.
        if (value != null && value.Type != StyleType.Paragraph)
          throw new ArgumentException(
            Core.LocalizedMessages.FormatMessage(Core.LocalizedMessages.Message020, "Paragraph", null, "NextParagraphStyle"));
        NextStyleKey = value?.StyleIdKey;
      }
    }

    public ParagraphFormat ParagraphFormat
    {
      // Character and list styles have no paragraph format. Paragraph and table styles get one
      // created on demand.
      get { return Type == StyleType.Character || Type == StyleType.List ? null : EnsureParagraphFormat(); }
    }

    public int Priority
    {
      // An unset priority reads as int.MaxValue.
      get { return priority ?? int.MaxValue; }
      set
      {
        // Outside loading, the value is mirrored onto the linked style. It writes the field
        // directly rather than the setter, so the partner does not mirror back in turn.
        priority = value;
        if (Document.IsLoading)
          return;
        var linkSyle = LinkStyle;
        if (linkSyle == null)
          return;
        if (linkSyle.priority != value)
          linkSyle.priority = value;
      }
    }

    [Core.Navigation] public int RevisionId
    {
      get { return revisionId ?? 0; }
      set { revisionId = value; }
    }

    public TableStyle Table
    {
      get
      {
        if (Type != StyleType.Table)
          return null;
        if (table == null)
          table = new TableStyle(this, string.Empty);
        return table;
      }
    }

    public StyleType Type
    {
      get { return type; }
      private set { type = value; }
    }

    [Core.Navigation]
    public StyleVisibility Visibility
    {
      // Stored as an int. It defaults to Visible and is mirrored to the linked style exactly as
      // Priority is.
      get { return visibility == null ? StyleVisibility.Visible : (StyleVisibility)visibility.Value; }
      set
      {
        visibility = (int)value;
        if (Document.IsLoading)
          return;
        var linkSyle = LinkStyle;
        if (linkSyle == null)
          return;
        if (linkSyle.visibility != (int)value)
          linkSyle.visibility = (int)value;
      }
    }

    public bool UnhideWhenUsed
    {
      get { return unhideWhenUsed ?? false; }
      set { unhideWhenUsed = value; }
    }

    public void Delete()
    {
      // Only user styles can be deleted. Paragraphs, runs or tables naming this style by
      // StyleIdKey have their style name cleared to null first. Then the style leaves the
      // collection.
      if (BuiltIn)
        throw new InvalidOperationException(Core.LocalizedMessages.Message019);

      // The linked partner is looked up before removal and deleted afterwards, so deleting either
      // half of a linked pair removes both.
      var ls = LinkStyle;

      foreach (var r in Document.GetAllRanges())
      {
        switch (Type)
        {
          case StyleType.Paragraph:
            {
              foreach (var p in r.Paragraphs)
                if (p.StyleName == StyleIdKey)
                  p.StyleName = null;
            }
            break;
          case StyleType.Character:
            {
              foreach (var rr in r.Runs)
                if (rr.StyleName == StyleIdKey)
                  rr.StyleName = null;
            }
            break;
          case StyleType.Table:
            {
              foreach (var table in r.Tables)
                if (table.StyleName == StyleIdKey)
                  table.StyleName = null;
            }
            break;
        }
      }

      Owner.RemoveStyle(this);
      
      if (ls != null)
        ls.Delete();
    }

    public string WordName => StyleCollection.GetDisplayName(this);

    /// <summary>
    /// The id is not a field. It is the direct-formatting entry under KeyForType(Type), and null if
    /// absent. Writing it goes through SetDirectFormatting, so it is subject to ValidateBaseName.
    /// </summary>
    internal string StyleIdKey
    {
      get
      {
        var key = KeyForType(Type);
        Core.IFormattingSource2 source = this;
        if (!source.DirectFormatting.ContainsKey(key))
          return null;
        return (string)source.DirectFormatting[key];
      }
      set { ((Core.IFormattingSource2) this).SetDirectFormatting(KeyForType(Type), value); }
    }

    /// <summary>
    /// Character, table and list styles key their id by Run, Table and ListTemplate. Paragraph and
    /// any other type fall to the Paragraph key.
    /// </summary>
    internal static string KeyForType(StyleType type)
    {
      switch (type)
      {
        case StyleType.Character:
          return BuildStyleId(typeof(Run));
        case StyleType.Table:
          return BuildStyleId(typeof(Table));
        case StyleType.List:
          return BuildStyleId(typeof (ListTemplate));
        default:
          return BuildStyleId(typeof(Paragraph));
      }
    }

    /// <summary>
    /// For Table this gives WrapKey("Table") followed by "StyleId". That suffix is in
    /// ignoredKeySuffixes, so IsEquivalentTo skips these entries.
    /// </summary>
    internal static string BuildStyleId(Type objecType)
    {
      return FormattingBag.WrapKey(objecType.Name) + "StyleId";
    }

    /// <summary>
    /// These three keys name other styles by their id. They are resolved through Owner.FindStyle on
    /// every access to BaseStyle, LinkStyle or NextParagraphStyle.
    /// </summary>
    internal string BaseStyleKey { get; set; }
    internal string LinkStyleKey { get; set; }
    internal string NextStyleKey { get; set; }
    internal StyleCollection Owner { get; private set; }
    internal int SortIndex { get; set; }


    internal bool IsLinkedCharacterStyle => BuiltIn && Type == StyleType.Character && LinkStyleKey != null;

    /// <summary>
    /// Unlike the ParagraphFormat property, this creates the wrapper for any style type.
    /// </summary>
    internal ParagraphFormat EnsureParagraphFormat()
    {
      return paragraphFormat ?? (paragraphFormat = new ParagraphFormat(this, string.Empty));
    }

    /// <summary>
    /// Styles match when type, link presence, table values, direct formatting apart from id
    /// entries, and list templates agree. Name and base-key checks are optional.
    /// </summary>
    internal bool IsEquivalentTo(Style style, bool checkName = false, bool checkBaseStyleId = false)
    {
      if (this == style)
        return true;
      if (style == null)
        return false;
      if (style.Type != Type)
        return false;
      if (style.Linked != Linked)
        return false;
      if (checkName)
      {
        if (style.Name != Name || style.StyleIdKey != StyleIdKey)
          return false;

      }
      // Fails only when exactly one base key is null. For example, "A" against null fails, while
      // "A" against "B" passes this check.
      if (checkBaseStyleId)
      {
        if ((style.BaseStyleKey == null || BaseStyleKey == null) && style.BaseStyleKey != BaseStyleKey)
          return false;
      }

      // The raw fields are compared first, so the lazy Table getter is never forced into creating
      // a wrapper.
      if (style.table == null != (table == null))
        return false;

      if (style.table != null)
      {
        if ((style.Table == null != (Table == null)) || (style.Table != null && !style.Table.ValueEquals(Table)))
          return false;
      }

      // A never-created dictionary differs from a created one, even an empty one. Reading
      // DirectFormatting through the interface creates it.
      if (style.directFormatting == null != (directFormatting == null))
        return false;

      if (style.Type != StyleType.List)
      {
        // Counts must match. Every entry of the other style that is missing from this one (same
        // key and equal value) must be an id entry. For example, two 3-entry dictionaries that
        // differ only in their StyleId value are equivalent.
        if ((style.directFormatting != null) &&
            ((style.directFormatting.Count != directFormatting.Count) ||
             !ExcludesIdKeys(style.directFormatting.Except(directFormatting))))
        {
          return false;
        }
      }
      else
      {
        if (!ReferenceEquals(style.ListFormat, ListFormat))
          return false;
        if (style.ListFormat != null && !style.ListFormat.ValueEquals(ListFormat))
          return false;

        // List styles use the difference in both directions before ignoring id entries.
        if (style.directFormatting != null &&
            ((style.directFormatting.Count != directFormatting.Count) ||
             !ExcludesIdKeys(
               style.directFormatting.Except(directFormatting)
                 .Concat(directFormatting.Except(style.directFormatting)))))
        {
          return false;
        }
      }

      // Both templates must be absent, or present and equivalent. Only list styles can have one.
      if ((style.ListTemplate == null != (ListTemplate == null)))
        return false;
      return style.ListTemplate == null || style.ListTemplate.IsEquivalentTo(ListTemplate);
    }

    internal static Style ToCharacterStyle(Style style)
    {
      // Null passes through unchanged. A paragraph style is replaced by its linked character style
      // and throws if it has none. A character style is returned as is, and any other type throws.
      if (style != null)
      {
        if (style.Type == StyleType.Paragraph)
        {
          style = style.LinkStyle;
          if (style == null)
            throw new ArgumentException(Core.LocalizedMessages.Message129);
        }
        else
        {
          if (style.Type != StyleType.Character)
            throw new ArgumentException(Core.LocalizedMessages.Message129);
        }
      }
      return style;
    }

    internal Style CreateLinkedCharacterStyle()
    {
      // The new character style's base is the linked style of this style's base, created
      // recursively if missing. That applies only when that base has a base of its own; otherwise
      // the base is DefaultParagraphFont. For example, with Heading 2 based on Heading 1 based on
      // Normal, Heading 2 gets Heading 1's link. With Heading 1 based on a root Normal, it gets
      // DefaultParagraphFont.
      Style ploc = null;
      var pst = BaseStyle;
      if (pst != null && pst.BaseStyle != null)
      {
        ploc = pst.LinkStyle;

        if (ploc == null)
          ploc = pst.CreateLinkedCharacterStyle();
      }
      if (ploc == null)
        ploc = Owner[BuiltInStyleId.DefaultParagraphFont];

      // The name is this style's name plus " Char". A unique name is generated if validation
      // rejects it.
      var cSName = Name + " Char";

      if (!Owner.TryValidateName(cSName, out var wordName))
        wordName = Owner.GenerateUniqueName(cSName);
      var cstyle = Owner.CreateStyle(wordName, StyleType.Character);
      cstyle.BaseStyle = ploc;
      // Priority and Visibility are set while the new style has no link key yet, so their
      // mirroring setters find no partner.
      cstyle.Priority = Priority;
      cstyle.Visibility = Visibility;
      // The link keys are set in both directions before the style is added to the collections.
      LinkStyleKey = cstyle.StyleIdKey;
      cstyle.LinkStyleKey = StyleIdKey;
      Owner.AddToCollections(cstyle);

      // The font from this style's whole base chain is copied in. Entries matching the new style's
      // own base chain are then removed.
      cstyle.ApplyFontFrom(this);
      cstyle.ApplyBaseFonts();

      return cstyle;
    }

    internal void ApplyFontFrom(Style pstyle)
    {
      // Recurses to the root first, so the nearest style's font is copied last.
      if (pstyle.BaseStyle != null)
        ApplyFontFrom(pstyle.BaseStyle);
      pstyle.Font.CopyFormattingsTo(this);
    }

    internal void ApplyBaseFonts()
    {
      // Calls RemoveMatchingFormatting on the font once for each style up the base chain.
      for (var ost = BaseStyle; ost != null; ost = ost.BaseStyle)
      {
        this.Font.RemoveMatchingFormatting(ost);
      }
    }

    internal bool HasAliases => aliasCollection != null;
    /// <summary>
    /// These checks avoid creating wrappers. They look for an existing wrapper or any direct entry
    /// under the matching root key.
    /// </summary>
    internal bool HasFontFormatting => font != null || ((Core.IFormattingSource2)this).HasDirectFormatting(FontBase.FontKey);

    internal bool HasParagraphFormatting => paragraphFormat != null || ((Core.IFormattingSource2)this).HasDirectFormatting("ParagraphFormat");
    internal bool HasTableFormatting
    {
      get
      {
        // Non-table styles are false and an existing wrapper is true. Otherwise any direct entry
        // under the table style, table format, row or cell roots counts.
        if (Type != StyleType.Table)
          return false;
        if (table == null)
        {
          Core.IFormattingSource2 source = this;
          var sData = Convert.ToBoolean(table?.HasRowFormat, CultureInfo.InvariantCulture);
          if (!sData && !source.HasDirectFormatting(TableStyleBase.TableStyleKey) && !source.HasDirectFormatting(TableFormatBase.TableFormatKey) && !source.HasDirectFormatting("RowFormat") && !source.HasDirectFormatting("CellFormat"))
            return false;
        }
        return true;
      }
    }

    internal int NumberingLevel
    {
      get
      {
        // Returns 0 unless the paragraph format carries a direct list format. Then it returns
        // DirectTemplateId.
        if (!HasParagraphFormatting)
          return 0;
        var pFmt = EnsureParagraphFormat();
        if (!pFmt.IsListFormatDirect)
          return 0;
        return pFmt.ListFormatInternal.DirectTemplateId;
      }
    }

    /// <summary>
    /// Cloned by the copy constructor, so a copied style does not take the source's collections.
    /// </summary>
    internal Core.AdjustValueCollection FontLinkValue
    {
      get;
      set;
    }

    internal Core.AdjustValueCollection ParagraphLinkValue
    {
      get;
      set;
    }

    internal Core.AdjustValueCollection TableLinkValue
    {
      get;
      set;
    }

    Dictionary<string, object> Core.IFormattingSource2.DirectFormatting => directFormatting ?? (directFormatting = new Dictionary<string, object>());

    /// <summary>
    /// A null or empty root asks whether any entry exists. Otherwise the root is wrapped and
    /// matched as a key prefix. The method never creates the dictionary.
    /// </summary>
    bool Core.IFormattingSource2.HasDirectFormatting(string rootKey)
    {
      if (directFormatting == null || directFormatting.Count == 0)
        return false;
      if (string.IsNullOrEmpty(rootKey))
        return true;
      rootKey = FormattingBag.WrapKey(rootKey);
      foreach (var key in directFormatting.Keys)
        if (key.StartsWith(rootKey))
          return true;
      return false;
    }

    void Core.IFormattingSource2.CopyDirectFormattingTo(Core.IFormattingSource2 other)
    {
      // Returns early when there is nothing to copy, so neither dictionary is created. Each key is
      // copied with CopyFormattingEntry.
      if (!((Core.IFormattingSource2)this).HasDirectFormatting(null))
        return;
      var tFm = ((Core.IFormattingSource2)this).DirectFormatting;
      var oFm = other.DirectFormatting;
      foreach (var key in tFm.Keys)
        FormattingBag.CopyFormattingEntry(tFm, oFm, key);
    }

    T Core.IFormattingSource2.GetProperty<T>(string rootKey, T defaultValue)
    {
      int layer;
      return ((Core.IFormattingSource2)this).GetProperty(rootKey, defaultValue, out layer);
    }

    T Core.IFormattingSource2.GetProperty<T>(string rootKey, T defaultValue, out int layer)
    {
      // Without caching, layer counts the steps TryGetPropertyValue took. With caching, it is the
      // 1-based index of the first cached layer holding the key. A miss gives int.MaxValue and the
      // default.
      layer = 0;
      if (!((Core.IFormattingSource2)this).Document.CacheFormatting)
      {
        if (((Core.IFormattingChain)this).TryGetPropertyValue(rootKey, defaultValue, out T value, out Core.IFormattingSource2 parent, ref layer,
          true, true, TableStyleOverride.WholeTable))
          return value;
      }
      else
      {
        var allLayers = GetCachedLayers();
        foreach (var layer1 in allLayers)
        {
          layer++;
          if (layer1.TryGetValue(rootKey, out object v))
            return (T)v;
        }
      }
      layer = int.MaxValue;
      return defaultValue;
    }

    Dictionary<string, object> Core.IFormattingSource2.GetProperties(string rootKey)
    {
      // Layers are ordered nearest first, and a key is taken only from the first layer that has
      // it. So this style's own entry shadows the same key in a base style or the collection
      // defaults.
      var dic = new Dictionary<string, object>();
      foreach (var layer in GetCachedLayers())
      {
        foreach (var key in layer.Keys)
        {
          if (key.StartsWith(rootKey) && !dic.ContainsKey(key))
            dic[key] = layer[key];
        }
      }
      return dic;
    }

    void Core.IFormattingSource2.SetDirectFormatting(string rootKey, object value)
    {
      // Name validation runs before the write, so the three default styles reject direct changes
      // outside loading. A missing key leaves oldValue null before the change is passed to linked
      // styles.
      ValidateBaseName(Name);
      object oldValue;
      ((Core.IFormattingSource2)this).DirectFormatting.TryGetValue(rootKey, out oldValue);
      ((Core.IFormattingSource2)this).DirectFormatting[rootKey] = value;
      NotifyLinkStyleValueChange(rootKey, value, oldValue);
    }

    void Core.IFormattingSource2.RemoveDirectFormatting(string rootKey)
    {
      // Removal skips name validation. A missing key reports oldValue as null to the propagation.
      var style = this;
      object oldValue;
      ((Core.IFormattingSource2)style).DirectFormatting.TryGetValue(rootKey, out oldValue);
      ((Core.IFormattingSource2)style).DirectFormatting.Remove(rootKey);
      NotifyLinkStyleValueRemoval(rootKey, oldValue);
    }

    int Core.IFormattingSource2.GetFormattingLevel(string key)
    {
      // Without caching, this returns the step count from the chain walk, which is at least 1.
      // With caching, it returns the 0-based index of the first layer holding the key. A miss is
      // int.MaxValue.
      if (!((Core.IFormattingSource2)this).Document.CacheFormatting)
      {
        var idx = 0;
        if (!((Core.IFormattingChain)this).TryGetPropertyValue(key, null as object, out object v, out Core.IFormattingSource2 a, ref idx,
          true, true, TableStyleOverride.WholeTable))
          return int.MaxValue;
        return idx;
      }
      var layers = GetCachedLayers();
      for(var i = 0; i<layers.Count; i++) 
        if (layers[i].ContainsKey(key))
          return i;
      return int.MaxValue;
    }

    Core.IFormattingSource2 Core.IFormattingSource2.GetFormattingSource(string key)
    {
      // Always walks the chain without the cache. It returns whichever source supplied the key, or
      // null.
      var idx = 0;
      if (!((Core.IFormattingChain)this).TryGetPropertyValue(key, null as object, out object val, out Core.IFormattingSource2 parent, ref idx,
        true, true, TableStyleOverride.WholeTable))
        return null;
      return parent;
    }

    List<Dictionary<string, object>> Core.IFormattingChain.GetInheritedFormattingLayers(bool includeDefaultStyle, bool includeParentStyle, TableStyleOverride tableOverride)
    {
      // Builds the layers nearest first: the conditional table layer when the override is not
      // WholeTable, the paragraph list-format dictionary, the table resolver and this style's
      // dictionary. The base chain comes next. Base styles are asked with includeDefaultStyle
      // false, so the collection defaults are appended once, at the end.
      var list = new List<Dictionary<string, object>>();

      if (tableOverride != TableStyleOverride.WholeTable && HasTableFormatting && Table.HasConditional(tableOverride))
        list.Add(((Core.IFormattingSource2)Table.Conditionals[tableOverride]).DirectFormatting);
      
      InsertParagraphFormatting(this, list);

      if (HasTableFormatting)
        list.Add(((Core.IFormattingSource2)Table.Resolver).DirectFormatting);

      if (((Core.IFormattingSource2)this).HasDirectFormatting(null))
        list.Add(((Core.IFormattingSource2)this).DirectFormatting);

      var bs = BaseStyle;
      if (bs != null)
        list.AddRange(((Core.IFormattingChain)bs).GetInheritedFormattingLayers(false, includeParentStyle, tableOverride));

      if (includeDefaultStyle && ((Core.IFormattingSource2)Owner).HasDirectFormatting(null))
        list.Add(((Core.IFormattingSource2)Owner).DirectFormatting);

      return list;
    }

    bool Core.IFormattingChain.TryGetPropertyValue<T>(string rootKey, T defaultValue, out T value, out Core.IFormattingSource2 parent, ref int layer, bool includeDefaultStyle, bool includeParentStyle, TableStyleOverride tableOverride)
    {
      // Follows the same order as GetInheritedFormattingLayers. Layer is shared by reference
      // across the whole walk, so a key found in a base style's dictionary reports the steps taken
      // through both styles.
      layer++;

      if(tableOverride != TableStyleOverride.WholeTable && HasTableFormatting && Table.HasConditional(tableOverride))
        if (Core.DirectFormatLookup.TryGetDirectValue(Table.Conditionals[tableOverride], rootKey, defaultValue, ref layer, out value))
        {
          parent = Table.Conditionals[tableOverride];
          return true;
        }

      if(TryGetParagraphFormatting(rootKey, this, out value, out parent, ref layer))
        return true;

      if (Core.DirectFormatLookup.TryGetDirectValue(this, rootKey, defaultValue, ref layer, out value))
      {
        parent = this;
        return true;
      }

      // Recursion passes includeDefaultStyle false. Only the outermost call consults the
      // collection defaults, after the whole base chain misses.
      var bs = BaseStyle;
      if (bs != null && ((Core.IFormattingChain)bs).TryGetPropertyValue(rootKey, defaultValue, out value, out parent, ref layer, false, includeParentStyle, tableOverride))
        return true;
      if (includeDefaultStyle && ((Core.IFormattingChain) Owner).TryGetPropertyValue(rootKey, defaultValue, out value, out parent,
          ref layer, false, true, TableStyleOverride.WholeTable))
        return true;
      
      return false;
    }

    internal bool TryGetTableDirectValue<T>(string rootKey, out T value, out Core.IFormattingSource2 parent, ref int layer)
    {
      // Looks for an exact key in this style's own dictionary. For padding and shading keys it
      // also tries the same suffix under the other root: a cell-format key falls back to the table
      // format, and a table-format key to the cell format.
      value = default(T);
      parent = null;
      if (! ((Core.IFormattingSource2)this).HasDirectFormatting(null))
        return false;
      string k;
      // Cell-format keys are tested before table-format keys.
      if (rootKey.StartsWith(Table.CellFormat.TableFormat.RootKey))
      {
        if (((Core.IFormattingSource2)this).DirectFormatting.ContainsKey(rootKey))
        {
          value = (T) ((Core.IFormattingSource2)this).DirectFormatting[rootKey];
          parent = this;
          return true;
        }
        var (gTaL, tableFormatFF) = GotoTableFormatting(rootKey);
        k = gTaL;
        if (!tableFormatFF)
          return false;
        if (((Core.IFormattingSource2)this).DirectFormatting.ContainsKey(k))
        {
          value = (T) ((Core.IFormattingSource2)this).DirectFormatting[k];
          parent = this;
          return true;
        }
        return false;
      }
      if (!rootKey.StartsWith(Table.TableFormat.RootKey))
        return false;
      if (((Core.IFormattingSource2)this).DirectFormatting.ContainsKey(rootKey))
      {
        value = (T) ((Core.IFormattingSource2)this).DirectFormatting[rootKey];
        parent = this;
        return true;
      }
      var (leTClE, tableFormatFPt) = GotoCellFormatting(rootKey);
       k = leTClE;
      if (!tableFormatFPt)
        return false;
      if (((Core.IFormattingSource2)this).DirectFormatting.ContainsKey(k))
      {
        value = (T) ((Core.IFormattingSource2)this).DirectFormatting[k];
        parent = this;
        return true;
      }
      return false;
    }

    (string rootKey, bool isTableFormat) GotoTableFormatting(string key)
    {
      // Swaps a cell padding or shading prefix for the table one and keeps the suffix. Cell
      // padding root plus S becomes table padding root plus S. Other keys return (null, false).
      if (key.StartsWith(Table.CellFormat.TableFormat.Padding.RootKey))
      {
        key = key.Remove(0, Table.CellFormat.TableFormat.Padding.RootKey.Length);
        key = key.Insert(0, Table.TableFormat.Padding.RootKey);
        return (key, true);
      }
      if (key.StartsWith(Table.CellFormat.TableFormat.Shading.RootKey))
      {
        key = key.Remove(0, Table.CellFormat.TableFormat.Shading.RootKey.Length);
        key = key.Insert(0, Table.TableFormat.Shading.RootKey);
        return (key, true);
      }
      return (null, false);
    }

    (string rootKey, bool isCellFormat) GotoCellFormatting(string key)
    {
      // The mirror of GotoTableFormatting: a table padding or shading prefix is swapped for the
      // cell one, keeping the suffix.
      if (key.StartsWith(Table.TableFormat.Padding.RootKey))
      {
        key = key.Remove(0, Table.TableFormat.Padding.RootKey.Length);
        key = key.Insert(0, Table.CellFormat.TableFormat.Padding.RootKey);
        return (key, true);
      }
      if (key.StartsWith(Table.TableFormat.Shading.RootKey))
      {
        key = key.Remove(0, Table.TableFormat.Shading.RootKey.Length);
        key = key.Insert(0, Table.CellFormat.TableFormat.Shading.RootKey);
        return (key, true);
      }
      return (null, false);
    }



    /// <summary>
    /// Keys ending in these suffixes hold style and template id references. ExcludesIdKeys lets
    /// them differ between otherwise equivalent styles.
    /// </summary>
    private static string[] ignoredKeySuffixes = { "StyleId", "TemplateId" };
    /// <summary>
    /// With caching off, the cache is dropped and the layers are built fresh on each call. With
    /// caching on, the stored list is reused until Document.Version differs from the version
    /// recorded when it was built.
    /// </summary>
    private List<Dictionary<string, object>> GetCachedLayers()
    {
      var updated = ((Core.IFormattingSource2) this).Document;
      if (!updated.CacheFormatting)
      {
        managerLayers = null;
        return ((Core.IFormattingChain) this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
      }
      if (managerVersion != updated.Version)
      {
        managerVersion = ((Core.IFormattingSource2) this).Document.Version;
        managerLayers = ((Core.IFormattingChain) this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
      }
      return managerLayers;
    }

    /// <summary>
    /// Only a paragraph style with an existing list-format dictionary adds a layer.
    /// </summary>
    private void InsertParagraphFormatting(Style style, List<Dictionary<string, object>> queue)
    {
      if (style.Type != StyleType.Paragraph)
        return;
      if (!style.HasParagraphFormatting)
        return;
      var pFmt = style.ParagraphFormat;
      var directFormatting = pFmt.listFormatDic;
      if (directFormatting == null)
        return;
      queue.Add(directFormatting);
    }

    private bool TryGetParagraphFormatting<T>(string key, Style style, out T value, out Core.IFormattingSource2 parent, ref int layerPosition)
    {
      // The position advances even on a miss, so this step always counts once per style in the
      // chain. A hit reports the direct list level as its source.
      layerPosition++;
      parent = null;
      value = default(T);
      if (style.Type != StyleType.Paragraph)
        return false;
      if (!style.HasParagraphFormatting)
        return false;
      var directFormatting = style.paragraphFormat?.listFormatDic;
      if (directFormatting == null)
        return false;
      if (!directFormatting.ContainsKey(key))
        return false;
      value = (T)directFormatting[key];
      parent = style.paragraphFormat.DirectListLevel;
      return true;
    }

    private void ValidateBaseName(string styleName)
    {
      // Skipped while loading. Outside loading, any direct write to the styles named Default
      // Paragraph Font, Normal Table or No List throws its own exception type.
      if (Document.IsLoading)
        return;
      if (string.IsNullOrEmpty(styleName))
        return;
      if (styleName.Equals("Default Paragraph Font"))
        throw new DefaultParagraphStyleChangeException(Core.LocalizedMessages.Message109);
      if (styleName.Equals("Normal Table"))
        throw new DefaultTableStyleChangeException(Core.LocalizedMessages.Message110);
      if (styleName.Equals("No List"))
        throw new DefaultListStyleChangeException(Core.LocalizedMessages.Message111);
    }

    private void NotifyLinkStyleValueChange(string key, object newValue, object oldValue)
    {
      // Only font keys propagate. Styles linked through this one are updated first. The linked
      // partner is then written only if its value differs.
      if (Document.IsLoading)
        return;
      if (!key.StartsWith(FormattingBag.WrapKey(FontBase.FontKey)))
        return;

      UpdateValueInRelatedStyles(key, newValue, oldValue);

      Core.IFormattingSource2 csf = LinkStyle;
      if (csf == null)
        return;
      if (csf.DirectFormatting.TryGetValue(key, out object v))
        if (Equals(newValue, v))
          return;
      csf.DirectFormatting[key] = newValue;
    }

    private void NotifyLinkStyleValueRemoval(string key, object oldValue)
    {
      // The partner loses the entry only if it still holds the removed value. A partner that had
      // diverged keeps its own.
      if (Document.IsLoading)
        return;
      if (!key.StartsWith(FormattingBag.WrapKey(FontBase.FontKey)))
        return;

      UpdateValueInRelatedStylesRemoval(key, oldValue);

      Core.IFormattingSource2 csf = LinkStyle;
      if (csf == null)
        return;
      if (csf.DirectFormatting.TryGetValue(key, out object v))
        if (Equals(oldValue, v))
          csf.DirectFormatting.Remove(key);
    }

    private void UpdateValueInRelatedStyles(string key, object newValue, object oldValue)
    {
      var styles = GetStylesLinkedByThisOne();
      if (styles == null)
        return;
      foreach (Core.IFormattingSource2 style in styles)
      {
        object directFormatting;
        // A related style takes the new value when it lacks the key or still holds the old one.
        // For example, with an old value of 22, a style holding 22 gets the new value, while one
        // holding 24 is left alone.
        if (!style.DirectFormatting.TryGetValue(key, out directFormatting) || Equals(oldValue, directFormatting))
          style.DirectFormatting[key] = newValue;
      }
    }

    private void UpdateValueInRelatedStylesRemoval(string key, object oldValue)
    {
      var styles = GetStylesLinkedByThisOne();
      if (styles == null)
        return;
      foreach (Core.IFormattingSource2 style in styles)
      {
        object directFormatting;
        if (style.DirectFormatting.TryGetValue(key, out directFormatting) && Equals(oldValue, directFormatting))
          style.DirectFormatting.Remove(key);
      }
    }

    private List<Style> GetStylesLinkedByThisOne()
    {
      // Only paragraph styles without a link collect anything; otherwise null. The list holds
      // hidden character styles whose linked paragraph style is based on this style.
      if (Type != StyleType.Paragraph || LinkStyleKey != null)
        return null;
      var list = new List<Style>();
      var styles = Owner.EnumerateHiddenCharacterStyles();
      foreach (var style in styles)
      {
        var lsyle = style.LinkStyle;
        if (lsyle != null && lsyle.BaseStyleKey == StyleIdKey)
          list.Add(style);
      }
      return list;
    }

    internal static bool ExcludesIdKeys(IEnumerable<KeyValuePair<string, object>> enumerable)
    {
      // True when every pair's key ends in an ignored suffix, including when the sequence is
      // empty. A single pair with any other key makes it false.
      return !enumerable.Where(a =>
      {
        foreach (var id in ignoredKeySuffixes)
        {
          if (a.Key.EndsWith(id))
            return false;
        }
        return true;
      }).Any();
    }
  }
}
