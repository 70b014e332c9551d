/*
 * Models an inline run of text inside a Word document body, plus the collection used to create
 * runs at a range position. The Add methods on a run build a range over that run and hand the work
 * to that range's shape, picture, ink and text collections. Formatting lookups take one of two
 * paths. Keys listed in FieldRecord.KnownFontFlags are toggle flags: values from the run style,
 * paragraph style and cell are combined by XOR, and the document-level value is then ORed in. All
 * other keys are read from inherited formatting layers. When the document's CacheFormatting is on,
 * toggle lookups use a FieldRecord snapshot that is rebuilt whenever Document.Version changes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// An inline content object carrying character formatting. It accepts only the parents listed
    /// in _allowedParentTypes and only the inline content-control level.
    /// </summary>
    public class Run : FormattedContentObject, IFormattingChain, IFormattingSource2, IToggleFormatting, IFlagFormattable, IBrowsable<Run>, IStyleFormatting
    {
        /// <summary>
        /// Returned by AllowedParentTypes. These are the container kinds a Run may be placed under,
        /// covering ordinary paragraphs, fields, links and OMath structures.
        /// </summary>
        static readonly Type[] _allowedParentTypes = new[]
        {
            typeof(Paragraph),
            typeof(SimpleField),
            typeof(Hyperlink),
            typeof(ControlContent),
            typeof(BidirectionalOverride),
            typeof(OMathParagraph),
            typeof(OMath),
            typeof(OMathElement)
        };

        /// <summary>
        /// Runs are created only inside the library, either by RunCollection.Insert or by Clone,
        /// with the body that owns them.
        /// </summary>
        internal Run(Body parentBody)
            : base(parentBody)
        {
        }

        /// <summary>
        /// Walks the body's linked marker list backward from this run's Start marker to the nearest
        /// Run. Next does the mirror walk forward from the End marker.
        /// </summary>
        public Run Previous => ParentBody.findPreviousContentByDoubleLinkedList<Run>(Start, null, MarkerType.End);
        public Run Next => ParentBody.findNextContentByDoubleLinkedList<Run>(End, null, MarkerType.Start);

        /// <summary>
        /// Created lazily by the Font getter. Its existence alone makes HasLocalFormatting true.
        /// </summary>
        Font _f;

        /// <summary>
        /// The character Font of this Run. Never <c>null</c>.
        /// </summary>
        /// <see cref="Font"/>
        public Font Font
        {
            // The first read allocates the Font. From then on HasLocalFormatting reports true,
            // even if no property was ever set on it.
            get { return _f ?? (_f = new Font(this, "")); }
        }

        /// <summary>
        /// Allocated on first access to RevisionId. HasRevisionId tests this field so that callers
        /// can check it without creating one.
        /// </summary>
        RunRevisionId _revisionId;

        /// <summary>
        /// A null value means the answer has not been computed yet. Once computed, the value stays
        /// until the internal setter assigns a new one.
        /// </summary>
        bool? _isOMathRun;

        /// <summary>
        /// Snapshot of the formatting layers used for toggle flags. It is reused only while its Id
        /// equals Document.Version.
        /// </summary>
        FieldRecord _toggleCache;

        /// <summary>
        /// Whether this Run is an OMath Run or not. An OMath Run is one whose parent is
        /// an OMath or an OMath paragraph.
        /// </summary>
        public bool IsOMathRun
        {
            get
            {
                // Only the direct parent's kind is inspected. A run nested deeper inside an
                // OMathElement, for example, counts as non-OMath.
                if (_isOMathRun == null)
                {
                    var rt = ParentContent.ContentKind;

                    if (rt == ContentKind.OMath || rt == ContentKind.OMathParagraph)
                        _isOMathRun = true;
                    else
                    {
                        _isOMathRun = false;
                    }
                }

                return _isOMathRun.Value;
            }
            internal set => _isOMathRun = value;
        }

        OMathFormat _oMathFormat;

        /// <summary>
        /// The OMath formatting options of this Run, affecting how OMath's are displayed in Word.
        /// This is only applicable to Runs which are OMath Runs.
        /// </summary>
        /// <see cref="OMath"/>
        public OMathFormat OMathFormat
        {
            get
            {
                // For a non-OMath run this returns null, unless Clone has already copied a format
                // in from the source run.
                if (IsOMathRun && _oMathFormat == null)
                    _oMathFormat = new OMathFormat();
                return _oMathFormat;
            }
        }

        /// <summary>
        /// Gets or sets the Style applied to this object.
        /// <see cref="Style"/>
        /// </summary>
        [MapTo("WordName")]
        public Style Style
        {
            get
            {
                // The base style is the resolved character style, falling back to the document
                // default character style.
                var style = GetBaseStyle();
                // When linked character styles are hidden, the linked style is returned instead
                // whenever one exists. For example, a run whose base style has a LinkStyle reports
                // that linked style rather than the base style.
                if (!Document.Document.HideLinkedCharacterStyles)
                    return style;
                var linkStyle = style?.LinkStyle;
                return linkStyle ?? style;
            }
            set
            {
                // The value is converted to a character style and only its id key is stored. A
                // null result clears StyleName, so GetBaseStyle falls back to the default
                // character style.
                StyleName = Style.ToCharacterStyle(value)?.StyleIdKey;
            }
        }

        /// <summary>
        /// Gets the revision identifiers of this Run.
        /// </summary>
        public RunRevisionId RevisionId
        {
            get
            {
                if (_revisionId == null)
                    _revisionId = new RunRevisionId();
                return _revisionId;
            }
        }

        /// <summary>
        /// Splits this Run at the specified child object.
        /// </summary>
        /// <param name="child">The child object at which to split.</param>
        /// <param name="location">A value that specifies where the split occurs relative to the child.</param>
        public virtual Run Split(ContentObject child, InsertLocation location)
        {
            // The body does the split and returns the run produced on the far side of the split
            // point.
            return ParentBody.splitRight<Run>(this, child, location);
        }

        /// <summary>
        /// Each Add method below builds a fresh range over this run and appends the new object at
        /// that range's end through the matching collection.
        /// </summary>
        public GroupShape AddGroupShape()
        {
            return GetRange().GroupShapes.Add();
        }

        public GroupShape AddGroupShape(float width, float height)
        {
            return GetRange().GroupShapes.Add(width, height);
        }

        public CanvasShape AddCanvasShape()
        {
            return GetRange().CanvasShapes.Add();
        }

        public CanvasShape AddCanvasShape(float width, float height)
        {
            return GetRange().CanvasShapes.Add(width, height);
        }

        public Shape AddShape()
        {
            return GetRange().Shapes.Add();
        }

        public Shape AddShape(float width, float height, string text = null)
        {
            return GetRange().Shapes.Add(width, height, text);
        }

        public Shape AddShape(float width, float height, string text, GeometryType type)
        {
            // Inserts at InsertLocation.End, so the effect matches the other Add overloads.
            return GetRange().Shapes.Insert(width, height, text, type, InsertLocation.End);
        }

        public Shape AddShape(float width, float height, GeometryType type)
        {
            return GetRange().Shapes.Add(width, height, type);
        }

        public Picture AddPicture()
        {
            return GetRange().Pictures.Add();
        }

        public Picture AddPicture(byte[] imageBytes, string contentType)
        {
            return GetRange().Pictures.Add(imageBytes, contentType);
        }

        public Picture AddPicture(GrapeCity.Documents.Drawing.Image image)
        {
            return GetRange().Pictures.Add(image);
        }

        public Picture AddPicture(byte[] imageBytes, string contentType, float width, float height)
        {
            return GetRange().Pictures.Add(imageBytes, contentType, width, height);
        }

        public InkShape AddInkShape(XmlDocument content)
        {
            return GetRange().InkShapes.Add(content);
        }

        public InkShape AddInkShape(XmlDocument content, float width, float height)
        {
            return GetRange().InkShapes.Add(content, width, height);
        }

        /// <summary>
        /// Text, breaks, tabs, symbols and last-rendered page breaks all go through the range's
        /// Texts collection.
        /// </summary>
        public Text AddText(string value)
        {
            return GetRange().Texts.Add(value);
        }

        public Break AddBreak()
        {
            return GetRange().Texts.AddBreak();
        }

        public Break AddBreak(BreakType type)
        {
            return GetRange().Texts.AddBreak(type);
        }

        public Break AddBreak(BreakType type, BreakClear clear)
        {
            return GetRange().Texts.AddBreak(type, clear);
        }

        public Tab AddTab()
        {
            return GetRange().Texts.AddTab();
        }

        public Tab AddTab(TabAlignment alignment)
        {
            return GetRange().Texts.AddTab(alignment);
        }

        public Tab AddTab(TabAlignment alignment, TabLeader leader)
        {
            return GetRange().Texts.AddTab(alignment, leader);
        }

        public Tab AddTab(TabAlignment alignment, TabLeader leader, TabRelativeTo relativeTo)
        {
            return GetRange().Texts.AddTab(alignment, leader, relativeTo);
        }

        public Symbol AddSymbol(char character, string fontName)
        {
            return GetRange().Texts.AddSymbol(character, fontName);
        }

        public LastRenderedPageBreak AddLastRenderedPageBreak()
        {
            return GetRange().Texts.AddLastRenderedPageBreak();
        }

        internal override bool CanMerge => true;

        internal override ContentKind ContentKind => ContentKind.Run;

        string IStyleFormatting.StyleName
        {
            get { return StyleName; }
            set { StyleName = value; }
        }

        /// <summary>
        /// Produces the new run needed by a split. It carries the same style, OMath format and
        /// direct formatting as this run.
        /// </summary>
        internal override ContentObject Split2()
        {
            return Clone(ParentBody);
        }

        internal override ContentCategory ParentRelation => ContentCategory.Inline;

        /// <summary>
        /// Returns a ContentObject that is a deep clone of this ContentObject except that its Document property returns <c>document</c>.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        internal override ContentObject Clone(Body document)
        {
            // Only the style name, OMath format and direct formatting are transferred. _isOMathRun
            // is left unset, so it is recomputed from the clone's own parent.
            var clone = new Run(document);
            clone.StyleName = StyleName;
            if (_oMathFormat != null)
                clone._oMathFormat = new OMathFormat(_oMathFormat);
            ((IFormattingSource2)this).CopyDirectFormattingTo(clone);
            return clone;
        }

        internal override Type[] AllowedParentTypes => _allowedParentTypes;

        /// <summary>
        /// Runs may appear only inside inline-level content controls.
        /// </summary>
        internal override ContentControlLevel[] AllowedControlLevels => _contentControlLevels;
        static readonly ContentControlLevel[] _contentControlLevels =
        {
            ContentControlLevel.Inline,
        };

        internal override Style GetBaseStyle()
        {
            // A StyleName that names a non-character style (for example a paragraph style) is
            // treated as if it were absent. The run then gets the default character style instead
            // of an exception.
            Style s = StyleName != null ? Document.Styles.FindStyle(StyleName) : null;
            if (s != null && s.Type != StyleType.Character)
                s = null; // don't throw here
            return s ?? Document.Styles.GetDefaultStyle(StyleType.Character);
        }

        internal bool HasRevisionId => _revisionId != null;

        /// <summary>
        /// Two runs match when their style names and OMath formats are equal. The base comparison
        /// then decides the rest.
        /// </summary>
        internal override bool MatchesStructure(ContentObject other)
        {
            var otherRun = other as Run;
            if (otherRun.StyleName != StyleName)
                return false;
            if (!object.Equals(_oMathFormat, otherRun._oMathFormat))
                return false;
            return base.MatchesStructure(otherRun);
        }

        /// <summary>
        /// True when the Font object has been created or direct formatting holds the font key.
        /// </summary>
        internal bool HasLocalFormatting => _f != null || ((IFormattingSource2)this).HasDirectFormatting(FontBase.FontKey);
        bool IStyleFormatting.HasOwnFont => HasLocalFormatting;

        /// <summary>
        /// Returns the effective value of a property, with foundInLevel set to the layer it came
        /// from, or int.MaxValue when the property is not found.
        /// </summary>
        T IFormattingSource2.GetProperty<T>(string propertyKey, T defaultValue, out int foundInLevel)
        {
            // Without caching, toggle flags are tried first. If the toggle lookup fails, the key
            // falls through to the general chain lookup.
            if (!Document.CacheFormatting)
            {
                foundInLevel = 0;
                if (FieldRecord.KnownFontFlags.Contains(propertyKey) && ((IToggleFormatting)this).TryGetToggleValue<T>(propertyKey, defaultValue, out T toggleValue, out _, ref foundInLevel))
                    return toggleValue;
                if (((IFormattingChain)this).TryGetPropertyValue<T>(propertyKey, defaultValue, out T valueFound, out _, ref foundInLevel, true, true, TableStyleOverride.WholeTable))
                    return valueFound;
                foundInLevel = int.MaxValue;
                return defaultValue;
            }
            // Starting at int.MaxValue with the default value means an absent key returns
            // defaultValue at level int.MaxValue.
            foundInLevel = int.MaxValue;
            T valueFound2 = defaultValue;
            if (FieldRecord.KnownFontFlags.Contains(propertyKey))
            {
                var cache = GetToggleCache();
                // Cached toggle values are bools, so T must be bool or object for this cast to
                // succeed.
                if (TryGetCachedToggle(cache, propertyKey, out var result, ref foundInLevel))
                    valueFound2 = (T)(object)result;
            }
            else
            {
                var inheritedFormatting = GetInheritedFormatting();
                // The loop scans from the last layer to the first and overwrites on each hit, so
                // the lowest-index layer wins. Example: a key present in layers 1 and 3 yields
                // layer 1's value and foundInLevel 1.
                for (int level2 = inheritedFormatting.Count - 1; level2 >= 0; level2--)
                {
                    var dictionary = inheritedFormatting[level2];
                    if (dictionary.ContainsKey(propertyKey))
                    {
                        valueFound2 = (T)dictionary[propertyKey];
                        foundInLevel = level2;
                    }
                }
            }
            return valueFound2;
        }

        /// <summary>
        /// Toggle flags come from the toggle cache first. Non-flag keys with the prefix are then
        /// filled in from the layers.
        /// </summary>
        Dictionary<string, object> IFormattingSource2.GetProperties(string prefix)
        {
            var dictionary = new Dictionary<string, object>();
            List<Dictionary<string, object>> inheritedFormatting = GetInheritedFormatting();
            foreach (KeyValuePair<string, object> item in ((IFlagFormattable)this).GetFlagsWithPrefix(prefix))
                dictionary[item.Key] = item.Value;
            // Iterating from the highest index down lets lower-index layers overwrite higher ones.
            // Flag keys are skipped so that they do not replace the combined toggle results.
            for (var num = inheritedFormatting.Count - 1; num >= 0; num--)
            {
                var dictionary2 = inheritedFormatting[num];
                foreach (string key in dictionary2.Keys)
                {
                    if (key.StartsWith(prefix) && !FieldRecord.KnownFontFlags.Contains(key))
                        dictionary[key] = dictionary2[key];
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Reports the index of the layer supplying a property, or int.MaxValue when no layer has
        /// it.
        /// </summary>
        int IFormattingSource2.GetFormattingLevel(string propertyKey)
        {
            if (!Document.CacheFormatting)
            {
                var foundInLevel = 0;
                if (FieldRecord.KnownFontFlags.Contains(propertyKey))
                {
                    if (!((IToggleFormatting)this).TryGetToggleValue<object>(propertyKey, null, out _, out _, ref foundInLevel))
                        return int.MaxValue;
                    return foundInLevel;
                }
                if (!((IFormattingChain)this).TryGetPropertyValue<object>(propertyKey, null, out _, out _, ref foundInLevel, true, true, TableStyleOverride.WholeTable))
                    return int.MaxValue;
                return foundInLevel;
            }
            if (FieldRecord.KnownFontFlags.Contains(propertyKey))
            {
                var foundInLevel2 = int.MaxValue;
                var cache = GetToggleCache();
                TryGetCachedToggle(cache, propertyKey, out _, ref foundInLevel2);
                return foundInLevel2;
            }
            var inheritedFormatting = GetInheritedFormatting();
            // The forward scan returns the first layer that holds the key, which is the same layer
            // GetProperty's cached path takes its value from.
            for (var i = 0; i < inheritedFormatting.Count; i++)
            {
                if (inheritedFormatting[i].ContainsKey(propertyKey))
                    return i;
            }
            return int.MaxValue;
        }

        /// <summary>
        /// Returns the formatting object that supplied a property, or null when the lookup fails.
        /// This path does not use the cache.
        /// </summary>
        IFormattingSource2 IFormattingSource2.GetFormattingSource(string propertyKey)
        {
            var foundInLevel = 0;
            if (FieldRecord.KnownFontFlags.Contains(propertyKey))
            {
                if (!((IToggleFormatting)this).TryGetToggleValue<object>(propertyKey, null, out _, out var source, ref foundInLevel))
                    return null;
                return source;
            }
            if (!((IFormattingChain)this).TryGetPropertyValue<object>(propertyKey, null, out _, out var source2, ref foundInLevel, true, true, TableStyleOverride.WholeTable))
                return null;
            return source2;
        }

        bool IFlagFormattable.GetFlag(string propertyKey, bool defaultValue)
        {
            return ((IFlagFormattable)this).GetFlag(propertyKey, defaultValue, out var _);
        }

        /// <summary>
        /// On a miss the level is set to int.MaxValue and defaultValue is returned unchanged.
        /// </summary>
        bool IFlagFormattable.GetFlag(string propertyKey, bool defaultValue, out int foundInLevel)
        {
            foundInLevel = 0;
            if (((IToggleFormatting)this).TryGetToggleValue<bool>(propertyKey, defaultValue, out var valueFound, out var _, ref foundInLevel))
                return valueFound;
            foundInLevel = int.MaxValue;
            return defaultValue;
        }

        /// <summary>
        /// Direct formatting on the run wins outright and bumps the level by one. Otherwise
        /// style-derived values are combined. Example: bold is true in both the run style and the
        /// paragraph style, so XOR gives false. If the document level also says true, the OR makes
        /// the result true.
        /// </summary>
        bool IToggleFormatting.TryGetToggleValue<T>(string propertyKey, T defaultValue, out T valueFound, out IFormattingSource2 source, ref int foundInLevel)
        {
            var formatting = (IFormattingSource2)this;
            // The HasDirectFormatting check comes first so that DirectFormatting is only read when
            // it exists.
            if (formatting.HasDirectFormatting(null) && formatting.DirectFormatting.ContainsKey(propertyKey))
            {
                foundInLevel = foundInLevel + 1;
                valueFound = (T)formatting.DirectFormatting[propertyKey];
                source = this;
                return true;
            }
            // Each source is looked up separately with its own level and found flag, so the
            // sources can be combined afterwards.
            var documentLevel = int.MaxValue;
            var foundInDocument = ((IFormattingChain)Document.Styles).TryGetPropertyValue<T>(propertyKey, defaultValue, out T documentValue, out source, ref documentLevel, false, true, TableStyleOverride.WholeTable);
            var cell = FindAncestor<Cell>();
            var cellLevel = int.MaxValue;
            T cellValue = default(T);
            var foundInCell = cell != null && ((IFormattingChain)cell).TryGetPropertyValue<T>(propertyKey, defaultValue, out cellValue, out source, ref cellLevel, false, true, TableStyleOverride.WholeTable);
            var paragraph = FindAncestor<Paragraph>();
            var paragraphLevel = int.MaxValue;
            T paragraphValue = default(T);
            // Only the paragraph's style chain is consulted here, not the paragraph's own direct
            // formatting.
            var foundInParagraph = paragraph != null && ((IFormattingChain)paragraph.Style).TryGetPropertyValue<T>(propertyKey, defaultValue, out paragraphValue, out source, ref paragraphLevel, false, true, TableStyleOverride.WholeTable);
            var runStyleLevel = int.MaxValue;
            T runStyleValue = default(T);
            var foundInRunStyle = ((IFormattingChain)GetBaseStyle()).TryGetPropertyValue<T>(propertyKey, defaultValue, out runStyleValue, out source, ref runStyleLevel, false, true, TableStyleOverride.WholeTable);
            // The three XOR steps run before the OR. A true document value therefore always forces
            // the result to true.
            var result = false;
            if (foundInRunStyle)
                result ^= (bool)(object)runStyleValue;
            if (foundInParagraph)
                result ^= (bool)(object)paragraphValue;
            if (foundInCell)
                result ^= (bool)(object)cellValue;
            if (foundInDocument)
                result |= (bool)(object)documentValue;
            valueFound = (T)(object)result;
            // The reported level comes from GetFormattingLevel, not from any of the individual
            // lookups above.
            foundInLevel = ((IFormattingSource2)this).GetFormattingLevel(propertyKey);
            var found = foundInRunStyle | foundInParagraph | foundInCell | foundInDocument;
            // When no source has the key, all outputs are reset, so callers see default(T), a null
            // source and level int.MaxValue.
            if (!found)
            {
                valueFound = default(T);
                source = null;
                foundInLevel = int.MaxValue;
            }
            return found;
        }

        /// <summary>
        /// Lists every known toggle flag that starts with the prefix and resolves in the cache.
        /// Flags found in no layer are omitted.
        /// </summary>
        Dictionary<string, object> IFlagFormattable.GetFlagsWithPrefix(string prefix)
        {
            var cache = GetToggleCache();
            var dictionary = new Dictionary<string, object>();
            foreach (var key in FieldRecord.KnownFontFlags)
            {
                if (!key.StartsWith(prefix))
                    continue;
                var foundInLevel = 0;
                if (TryGetCachedToggle(cache, key, out var value, ref foundInLevel))
                    dictionary[key] = value;
            }
            return dictionary;
        }

        /// <summary>
        /// Collects the run's direct formatting and four layer lists: run style, paragraph style,
        /// cell and document. It stamps them with Document.Version. A missing paragraph or cell
        /// gives an empty list, so lookups in it simply miss.
        /// </summary>
        FieldRecord IToggleFormatting.BuildToggleCache()
        {
            var documentFormatting = ((IFormattingChain)Document.Styles).GetInheritedFormattingLayers(false, true, TableStyleOverride.WholeTable);
            var paragraph = FindAncestor<Paragraph>();
            List<Dictionary<string, object>> paragraphFormatting;
            if (paragraph != null)
                paragraphFormatting = ((IFormattingChain)paragraph.Style).GetInheritedFormattingLayers(false, true, TableStyleOverride.WholeTable);
            else
                paragraphFormatting = new List<Dictionary<string, object>>();
            var cell = FindAncestor<Cell>();
            List<Dictionary<string, object>> cellFormatting;
            if (cell != null)
                cellFormatting = ((IFormattingChain)cell).GetInheritedFormattingLayers(false, true, TableStyleOverride.WholeTable);
            else
                cellFormatting = new List<Dictionary<string, object>>();
            var runStyleFormatting = ((IFormattingChain)GetBaseStyle()).GetInheritedFormattingLayers(false, true, TableStyleOverride.WholeTable);
            return new FieldRecord(((IFormattingSource2)this).DirectFormatting, runStyleFormatting, paragraphFormatting, cellFormatting, documentFormatting, Document.Version);
        }

        /// <summary>
        /// With caching off, a fresh snapshot is built on every call and the stored one is dropped.
        /// With caching on, the snapshot is rebuilt only when the document version differs from the
        /// cache Id.
        /// </summary>
        FieldRecord GetToggleCache()
        {
            var document = Document;
            if (!document.CacheFormatting)
            {
                _toggleCache = null;
                return ((IToggleFormatting)this).BuildToggleCache();
            }
            if (_toggleCache == null || _toggleCache.Id != document.Version)
                _toggleCache = ((IToggleFormatting)this).BuildToggleCache();
            return _toggleCache;
        }

        /// <summary>
        /// A key in the cache's direct properties returns level 0. Otherwise the first three layer
        /// lists are combined by XOR and the fourth by OR, the same rule TryGetToggleValue uses.
        /// </summary>
        bool TryGetCachedToggle(FieldRecord cache, string propertyKey, out bool value, ref int foundInLevel)
        {
            if (cache.Properties.ContainsKey(propertyKey))
            {
                value = (bool)cache.Properties[propertyKey];
                foundInLevel = 0;
                return true;
            }
            var (runflag, flag, num) = FindFormattingLayer(cache.Parameters, propertyKey);
            var (paraflag, flag2, num2) = FindFormattingLayer(cache.Instructions, propertyKey);
            var (stylesflag, flag3, num3) = FindFormattingLayer(cache.Entries, propertyKey);
            var (contentflag, flag4, num4) = FindFormattingLayer(cache.Results, propertyKey);
            var flag5 = false;
            if (runflag)
                flag5 ^= flag;
            if (paraflag)
                flag5 ^= flag2;
            if (stylesflag)
                flag5 ^= flag3;
            if (contentflag)
                flag5 |= flag4;
            value = flag5;
            // The level points to the first list, in order, that holds the key, offset by the
            // sizes of the lists before it. Example: with 2 layers in Parameters and a hit at
            // index 1 of Instructions, the level is 2+1+1=4. If no list has the key, foundInLevel
            // is left as passed in.
            if (runflag)
            {
                foundInLevel = num + 1;
            }
            else if (paraflag)
            {
                foundInLevel = cache.Parameters.Count + num2 + 1;
            }
            else if (stylesflag)
            {
                foundInLevel = cache.Parameters.Count + cache.Instructions.Count + num3 + 1;
            }
            else if (contentflag)
            {
                foundInLevel = cache.Parameters.Count + cache.Instructions.Count + cache.Entries.Count + num4 + 1;
            }
            return runflag | paraflag | stylesflag | contentflag;
        }

        /// <summary>
        /// Returns the first layer containing the key together with its index. A miss gives (false,
        /// false, int.MaxValue). The stored value must be a bool for the cast to succeed.
        /// </summary>
        internal static (bool found, bool result, int level) FindFormattingLayer(List<Dictionary<string, object>> formattings, string propertyKey)
        {
            var num = 0;
            foreach (var item in formattings)
            {
                if (item.ContainsKey(propertyKey))
                    return (true, (bool)item[propertyKey], num);
                num++;
            }
            return (false, false, int.MaxValue);
        }
    }

    /// <summary>
    /// A class for manipulating a collection of Run objects.
    /// </summary>
    public class RunCollection : ContentObjectCollection<Run>
    {
        internal RunCollection(RangeBase range)
            : base(range)
        {
        }

        /// <summary>
        /// The delegate supplies the content source that the collection enumerates instead of the
        /// default one.
        /// </summary>
        internal RunCollection(RangeBase range, Func<ContentSource<Run>> getCollectionAction)
            : base(range, getCollectionAction)
        {
        }

        /// <summary>
        /// Inserts new empty Run at the end of the content, and returns it.
        /// </summary>
        /// <returns></returns>
        public Run Add()
        {
            return Insert(InsertLocation.End);
        }

        /// <summary>
        /// Inserts new empty Run at the specified location of the content, and returns it.
        /// </summary>
        /// <param name="location">A value that specifies where to insert the new Run</param> 
        public Run Insert(InsertLocation location)
        {
            // The new run belongs to the range's owner body and is placed by Insert4 at the
            // requested location.
            return Insert4(new Run(Range.OwnerBody), location);
        }

        /// <summary>
        /// Inserts text at the end of the collection contents, and returns the new run.
        /// </summary>
        /// <param name="text">The Text string to add.</param>
        public Run Add(string text)
        {
            return Insert(text, InsertLocation.End);
        }

        /// <summary>
        /// Inserts text  at the specified location within the collection contents,
        /// and returns the new run.
        /// </summary>
        /// <param name="text">The Text string to add.</param>
        /// <param name="location">A value that specifies where to insert the new Run.</param>
        public Run Insert(string text, InsertLocation location)
        {
            return Insert(text, null, location);
        }

        /// <summary>
        /// Adds an empty Run object at the end of the collection contents, and returns it.
        /// </summary>
        /// <param name="style"></param> The <see cref="Word.Style">Style</see>
        /// to use to format the Run.
        /// <returns></returns>
        public Run Add(Style style)
        {
            return Insert(style, InsertLocation.End);
        }

        /// <summary>
        /// Inserts an empty Run with the Style <paramref name="style"/> at the specified location of the Collection contents, and returns the new run.
        /// </summary>
        /// <param name="style"></param> The <see cref="Word.Style">Style</see>
        /// to use to format the Run.
        /// <param name="location">A value that specifies where to insert the new Run.</param>
        /// <returns></returns>
        public Run Insert(Style style, InsertLocation location)
        {
            return Insert(null, style, location);
        }

        /// <summary>
        /// Inserts text at the end of the collection contents and applies the Style <paramref name="style"/>  to it.
        /// </summary>
        /// <param name="text">The Text string to add.</param>
        /// <param name="style"> The <see cref="Word.Style">Style</see> to use to format the Run.
        /// </param>
        public Run Add(string text, Style style)
        {
            return Insert(text, style, InsertLocation.End);
        }

        /// <summary>
        /// Inserts text and apply the Style <paramref name="style"/> at the specified location of the Collection contents, and returns the new run.
        /// </summary>
        /// <param name="text">Text to be inserted</param>
        /// <param name="style"> The <see cref="Word.Style">Style</see>
        /// to use to format the Run.
        /// </param>
        /// <param name="location">A value that specifies where to insert the new Run.</param>
        public Run Insert(string text, Style style, InsertLocation location)
        {
            // The style is converted to a character style before the run is created.
            style = Style.ToCharacterStyle(style);
            // The empty run is inserted first, then text is placed at its start, and only then is
            // the style applied.
            var run = Insert(location);

            // A null text leaves the run empty, which is how the style-only overloads create an
            // empty styled run.
            if (text != null)
                new Text(Range.OwnerBody, text).Insert(run, InsertLocation.Start, true, false);

            // Assigning through Run.Style stores only the style's id key on the run.
            if (style != null)
                run.Style = style;

            return run;
        }

        /// <summary>
        /// Inserts a new empty run without the Insert overloads. Success comes back as the return
        /// value, and the exception comes from the base TryInsert through ex.
        /// </summary>
        internal bool TryInsert(InsertLocation location, out Exception ex)
        {
            return TryInsert(new Run(Range.OwnerBody), location, out ex);
        }
    }
}
