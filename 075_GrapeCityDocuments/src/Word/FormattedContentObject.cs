/*
 * Resolves formatting properties for document content by stacking dictionaries of styling entries,
 * and walks marker lists to enumerate content. FormattedContentObject keeps a lazily created
 * direct-formatting dictionary. It answers property queries in one of two ways: by building an
 * ordered list of layers, which is cached against the document version, or by walking the same
 * chain step by step while counting a level. The layers are its own direct formatting, the
 * paragraph's list format, the base style, cell borders, the nearest formatting parent and the
 * document defaults. The enumerator classes each walk a linked list of Marker nodes, or of
 * ContentRange nodes, between a start bound and an end bound, and expose the reached object
 * through Current. Current can be read only after MoveNext or a Restart method has returned true,
 * and Reset clears the position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Thrown if a shape effect is not defined in the style.
    /// </summary>
    public class ShapeEffectAbsentColorException : System.Exception
    {
        /// <summary>
        /// initializes a new instance of the <see cref="ShapeEffectAbsentColorException"/> class.
        /// </summary>
        /// <param name="effectName">The missing effect's name.</param>
        public ShapeEffectAbsentColorException(string effectName) : base(string.Format(LocalizedMessages.Label100, effectName)) { }
    }
   

    /// <summary>
    /// Thrown when the block tags of a conditional template do not match.
    /// </summary>
    public class InvalidConditionalTemplateInTable : System.Exception
    {
        /// <summary>
        /// The message is built before the base constructor runs. Passing a kind outside the four
        /// handled cases therefore throws ArgumentOutOfRangeException from this constructor instead
        /// of producing this exception.
        /// </summary>
        internal InvalidConditionalTemplateInTable(TemplateNode template, StyleKind kind) : base(GetErrorMessage(template, kind)) { }
        private static string GetErrorMessage(TemplateNode template, StyleKind kind)
        {
            // All four listed style kinds share one message from ErrorMessages.ForNode, tied to
            // the template node. The kind only decides whether a message can be built at all.
            switch(kind)
            {
                case StyleKind.Character:
                case StyleKind.Paragraph:
                case StyleKind.Table:
                case StyleKind.Numbering:
                    return ErrorMessages.ForNode(template, LocalizedMessages.BlockTagsMismatchMessage);
            }
            throw new System.ArgumentOutOfRangeException(nameof(kind));
        }

    }

    /// <summary>
    /// Objects of this class are used to get and set direct formatting of document content.
    /// </summary>
    /// <remarks>
    /// <p>
    /// It encapsulates a collection of styling directives (such as paragraph alignment), and provides members
    /// for reading them inherited from related styles (such as the paragraph style).
    /// </p>
    /// </remarks>
    public class FormattedContentObject : ContentObject, IFormattingChain, IFormattingSource2
    {
        //cached GetInheritedFormatting() result
        private ulong _ufv;
        /// <summary>
        /// Layers from GetInheritedFormatting, nearest first. The list holds only while _ufv equals
        /// the document Version it was built under, and it is set to null whenever the document has
        /// formatting caching off.
        /// </summary>
        private List<Dictionary<string, object>> _inheritedFormatting;
        /// <summary>
        /// Direct formatting entries keyed by property name. The field stays null until
        /// DirectFormatting is first read, and HasDirectFormatting treats null and empty alike.
        /// </summary>
        private Dictionary<string, object> _dirFormat;

        internal FormattedContentObject(Body content) : base(content, false)
        { }

        internal FormattedContentObject(Body content, bool noEndMarker, bool noPropertyMarker) : base(content, noEndMarker,noPropertyMarker)
        { }

        /// <summary>
        /// The style this object's formatting inherits from. It is null here, so the style step of
        /// both lookups is skipped unless a subclass overrides it.
        /// </summary>
        internal virtual Style GetBaseStyle()
        {
            return null;
        }

        /// <summary>
        /// Reads and writes the style reference kept in direct formatting under StyleKey. The
        /// getter yields null when the key is absent or its value is not a string. Setting null
        /// removes the entry rather than storing null.
        /// </summary>
        internal string StyleName
        {
            get
            {
                IFormattingSource2 source = this;
                if (!source.DirectFormatting.ContainsKey(StyleKey))
                    return null;
                return source.DirectFormatting[StyleKey] as string;
            }
            set
            {
                IFormattingSource2 source = this;
                if (value != null)
                {
                    source.SetDirectFormatting(StyleKey, value);
                    return;
                }
                if (source.DirectFormatting.ContainsKey(StyleKey))
                    source.RemoveDirectFormatting(StyleKey);
            }
        }

        /// <summary>
        /// The key comes from the runtime type through Style.BuildStyleId, so different subclasses
        /// can keep their style reference under different keys.
        /// </summary>
        internal string StyleKey => Style.BuildStyleId(GetType());

        /// <summary>
        /// Two objects match when neither has direct formatting, or when both hold the same keys
        /// with values equal by object.Equals. The cast of other throws InvalidCastException if it
        /// does not implement IFormattingSource2. Example: {a:1,b:2} against {b:2,a:1} matches,
        /// while {a:1} against {a:1,b:2} fails on the count check.
        /// </summary>
        internal override bool MatchesStructure(ContentObject other)
        {
            IFormattingSource2 mine = this;
            IFormattingSource2 theirs = (IFormattingSource2)other;
            bool hasMine = mine.HasDirectFormatting(null);
            bool hasTheirs = theirs.HasDirectFormatting(null);
            if (hasMine != hasTheirs)
                return false;
            if (!hasMine)
                return true;

            Dictionary<string, object> myDir = mine.DirectFormatting;
            Dictionary<string, object> otherDir = theirs.DirectFormatting;
            if (myDir.Count != otherDir.Count)
                return false;
            foreach (string k in myDir.Keys)
            {
                if (!otherDir.ContainsKey(k))
                    return false;
                if (!object.Equals(otherDir[k], myDir[k]))
                    return false;
            }
            return true;
        }

        #region IFormattingSource2
        /// <summary>
        /// The dictionary is created on first read, so any caller of this getter allocates it,
        /// including the StyleName getter, even when nothing is stored.
        /// </summary>
        Dictionary<string, object> IFormattingSource2.DirectFormatting
        {
            get
            {
                if (_dirFormat == null)
                    _dirFormat = new Dictionary<string, object>();
                return _dirFormat;
            }
        }

        /// <summary>
        /// With a null or empty prefix, any entry counts. Otherwise the prefix is passed through
        /// FormattingBag.WrapKey and then matched against the start of each key.
        /// </summary>
        bool IFormattingSource2.HasDirectFormatting(string prefix)
        {
            if (_dirFormat == null || _dirFormat.Count == 0)
                return false;

            if (string.IsNullOrEmpty(prefix))
                return true;

            prefix = FormattingBag.WrapKey(prefix);
            foreach (string k in _dirFormat.Keys)
            {
                if (k.StartsWith(prefix))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Entries are copied key by key through FormattingBag.CopyFormattingEntry into the other
        /// object's direct formatting. The loop never clears the target first, so target keys that
        /// this object lacks are left in place.
        /// </summary>
        void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 other)
        {
            if (!((IFormattingSource2)this).HasDirectFormatting(null))
                return;

            Dictionary<string, object> dir = ((IFormattingSource2)this).DirectFormatting;
            Dictionary<string, object> otherDir = other.DirectFormatting;

            foreach (string k in dir.Keys)
            {
                FormattingBag.CopyFormattingEntry(dir, otherDir, k);
            }
        }

        T IFormattingSource2.GetProperty<T>(string name, T defaultValue)
        {
            int _;
            return ((IFormattingSource2)this).GetProperty(name, defaultValue, out _);
        }

        /// <summary>
        /// The strategy depends on Document.CacheFormatting. Without caching, the chain is walked
        /// and level is the count TryGetPropertyValue reached. With caching, level is the index of
        /// the layer in the cached list. A missing property returns defaultValue with level
        /// int.MaxValue in both modes.
        /// </summary>
        T IFormattingSource2.GetProperty<T>(string name, T defaultValue, out int level)
        {
            if(!Document.CacheFormatting)
            {
                level = 0;
                if (((IFormattingChain)this).TryGetPropertyValue(name, defaultValue, out T value1, out IFormattingSource2 _, ref level, true, true, TableStyleOverride.WholeTable))
                    return value1;
                else
                {
                    level = int.MaxValue;
                    return defaultValue;
                }
            }

            level = int.MaxValue;
            T val = defaultValue;
            List<Dictionary<string, object>> fmts = GetInheritedFormatting();
            // Scanning from the farthest layer to the nearest and overwriting on each hit leaves
            // the nearest value. Example: for layers [direct without the key, list format with
            // Center, defaults with Left], i=2 gives Left, then i=1 gives Center, so Center is
            // returned with level 1.
            for (int i = fmts.Count - 1; i >= 0; i--)
            {
                Dictionary<string, object> f = fmts[i];
                if (f.ContainsKey(name))
                {
                    // The cast throws InvalidCastException when the stored value's type does not
                    // fit T.
                    val = (T)f[name];
                    level = i;
                }
            }
            return val;
        }

        /// <summary>
        /// Merges the entries whose key starts with prefix from every layer. Iterating farthest
        /// first lets nearer layers overwrite, so each key ends with its nearest value. The prefix
        /// is compared as given, without WrapKey.
        /// </summary>
        Dictionary<string, object> IFormattingSource2.GetProperties(string prefix)
        {
            var result = new Dictionary<string, object>();
            List<Dictionary<string, object>> fmts = GetInheritedFormatting();
            for (int i = fmts.Count - 1; i >= 0; i--)
            {
                Dictionary<string, object> f = fmts[i];
                foreach (string k in f.Keys)
                {
                    if (k.StartsWith(prefix))
                        result[k] = f[k];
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

        /// <summary>
        /// Returns the index of the nearest cached layer holding name, or, without caching, the
        /// step count reached by the chain walk. int.MaxValue means the name is found nowhere in
        /// the chain.
        /// </summary>
        int IFormattingSource2.GetFormattingLevel(string name)
        {
            if (!Document.CacheFormatting)
            {
                int level = 0;
                if(((IFormattingChain)this).TryGetPropertyValue(name, (object)null, out object _, out IFormattingSource2 _, ref level, true, true, TableStyleOverride.WholeTable))
                {
                    return level;
                }
                else
                {
                    return int.MaxValue;
                }
            }

            List<Dictionary<string, object>> fmts = GetInheritedFormatting();
            for (int i = 0; i < fmts.Count; i++)
            {
                if (fmts[i].ContainsKey(name))
                {
                    return i;
                }
            }
            return int.MaxValue;
        }

        /// <summary>
        /// Always walks the chain, whatever CacheFormatting is set to. It returns the provider that
        /// held the value, or null when none did.
        /// </summary>
        IFormattingSource2 IFormattingSource2.GetFormattingSource(string name)
        {
            int level = 0;
            if(!((IFormattingChain)this).TryGetPropertyValue(name, (object)null, out object _, out IFormattingSource2 result, ref level, true, true, TableStyleOverride.WholeTable))
            {
                return null;
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Builds the layer list nearest first, and callers treat the lowest index as winning. The
        /// recursive calls for the style and the parent pass checkParas false, so the document
        /// defaults are appended once, by the outermost call.
        /// </summary>
        List<Dictionary<string, object>> IFormattingChain.GetInheritedFormattingLayers(bool checkParas, bool considerTableStyle, TableStyleOverride excludeTableStyleOverride)
        {
            var fmts = new List<Dictionary<string, object>>();
            // 1. my direct formatting 
            if (((IFormattingSource2)this).HasDirectFormatting(null))
                fmts.Add(_dirFormat);

            // 2. referenced paragraph style

            // Does the direct formatting of our paragraph contain a reference to a paragraph style?
            // If so, add the formatting of this referenced paragraph style to our collection of styling info.
            AddPara(this as Paragraph, fmts);

            // 3. my style

            if (considerTableStyle)
            {
                Style myStyle = GetBaseStyle();
                if (myStyle != null)
                {
                    // The style contributes its own inherited layers without document defaults.
                    fmts.AddRange(((IFormattingChain)myStyle).GetInheritedFormattingLayers(false, true, excludeTableStyleOverride));
                }
                // After the style layers, considerTableStyle decides whether the parent's style
                // layers are also gathered. Because the base IsFormattingComplete returns false,
                // it stays true unless a subclass says otherwise.
                considerTableStyle = !IsFormattingComplete(fmts);
            }


            // 4. cell border formatting
            if(ContentKind == ContentKind.Cell2)
                fmts.AddRange(((Cell)this).GetBorderFormats());

            // 5,6. parent's formatting 

            ContentObject c = ParentContent;
            // Only the first ancestor that implements IFormattingChain contributes, and it
            // recurses into its own ancestors. A ShapeBase ancestor stops the climb first.
            while (c != null)
            {
                if (c is IFormattingChain f)
                {
                    // A section never takes formatting from anything above it.
                    if (ContentKind == ContentKind.Section2)
                        break;

                    fmts.AddRange(((IFormattingChain)f).GetInheritedFormattingLayers(false, considerTableStyle, excludeTableStyleOverride));
                    break;
                }
                else if (c is ShapeBase) // don't look for the formatting outside the shape content
                    break;

                c = c.ParentContent;
            }

            // document defaults
            if(checkParas && ((IFormattingSource2)Document.Styles).HasDirectFormatting(null))
                fmts.Add(((IFormattingSource2)Document.Styles).DirectFormatting);

            return fmts;
        }

        /// <summary>
        /// Step-by-step counterpart of GetInheritedFormattingLayers that stops at the first source
        /// holding name. level is shared by ref through the recursion. It is incremented here and
        /// inside FindPara, so the returned number depends on how many steps were crossed,
        /// including steps that had nothing to look in. Returns false when no step holds the name.
        /// </summary>
        bool IFormattingChain.TryGetPropertyValue<T>(string name, T defaultValue, out T foundValue, 
            out IFormattingSource2 foundProvider, ref int level, bool checkParas, 
            bool considerTableStyle, TableStyleOverride excludeTableStyleOverride)
        {
            // 1. my direct formatting 
            if (DirectFormatLookup.TryGetDirectValue<T>(this, name, defaultValue, ref level, out foundValue))
            {
                foundProvider = this;
                return true;
            }

            // Example: starting from 0, if the direct lookup leaves level at 0, this line makes it
            // 1 and FindPara makes it 2 before the list formatting is tested.
            level++;

            // 2. referenced paragraph style

            // Does the direct formatting of our paragraph contain a reference to paragraph style?
            // If so, continue search in the found paragraph style formatting and so on.

            if (FindPara(name, this as Paragraph, out foundValue, out foundProvider, ref level))
                return true;

            // 3. my style

            if (considerTableStyle)
            {
                Style myStyle = GetBaseStyle();
                
                if(myStyle != null)
                {
                    if((myStyle as IFormattingChain).TryGetPropertyValue<T>(name, defaultValue, out foundValue, out foundProvider, ref level, false, true, excludeTableStyleOverride))
                    {
                        return true;
                    }
                }

                // TryFindTableFormatting also sets considerTableStyle, which then decides whether
                // the parent is searched with its style. The base version finds nothing and sets
                // it to true.
                if (TryFindTableFormatting(name, defaultValue, out foundValue, out foundProvider, ref level, out considerTableStyle))
                    return true;
                
                if(ContentKind == ContentKind.Cell2)
                {
                    if(((Cell)this).TryGetBorderByKey<T>(name, defaultValue, out foundValue, out foundProvider, ref level))
                    {
                        return true;
                    }
                }
            }

            // 4,5. parent's formatting 

            ContentObject c = ParentContent;
            // This climb stops at a table, as well as at a shape, when either is reached before
            // any formatting ancestor. The layer builder stops only at a shape.
            while (c != null)
            {
                if (c is IFormattingChain f)
                {
                    if (ContentKind == ContentKind.Section2)
                        break;

                    if(f.TryGetPropertyValue(name, defaultValue, out foundValue, out foundProvider, ref level, false, considerTableStyle, excludeTableStyleOverride))
                        return true;
                    break;
                }else if (c.ContentKind == ContentKind.Table2 || c is ShapeBase)
                    break;

                c = c.ParentContent;
            }

            // document defaults
            if (checkParas)
            {
                // Document defaults are searched through the document's Styles with checkParas
                // false, matching the single defaults layer the layer builder appends.
                if ((Document.Styles as IFormattingChain).TryGetPropertyValue(name, defaultValue, out foundValue, out foundProvider, ref level, 
                    false, true, TableStyleOverride.WholeTable))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the layer list whenever the document's Version differs from the value stored in
        /// _ufv. With caching off, it rebuilds on every call and drops the cached list.
        /// </summary>
        protected List<Dictionary<string, object>> GetInheritedFormatting()
        {
            DocumentBase doc = Document;

            if (!doc.CacheFormatting)
            {
                _inheritedFormatting = null;
                return ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
            }

            if (_ufv != doc.Version)
            {
                _ufv = Document.Version;
                _inheritedFormatting = ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
            }

            return _inheritedFormatting;
        }

        /// <summary>
        /// Hook for subclasses to report that the gathered layers already settle everything. The
        /// base answer, false, keeps the parent's style layers in play.
        /// </summary>
        internal virtual bool IsFormattingComplete(List<Dictionary<string, object>> fmts)
        {
            return false;
        }

        /// <summary>
        /// Base hook that finds nothing and tells callers to keep considering table styles.
        /// Subclasses can supply table-specific lookups here.
        /// </summary>
        internal virtual bool TryFindTableFormatting<T>(string name, T defaultValue, out T foundValue, 
            out IFormattingSource2 foundProvider, ref int level, out bool considerTableStyle)
        {
            foundProvider = null;
            foundValue = default(T);
            considerTableStyle = true;
            return false;
        }

        /// <summary>
        /// Adds the paragraph's list format dictionary as a layer. Non-paragraphs, paragraphs
        /// without formatting, and a list format that is not a Dictionary&lt;string, object&gt; add
        /// nothing.
        /// </summary>
        private void AddPara(Paragraph para, List<Dictionary<string, object>> fmts)
        {
            if (para == null || !para.HasFormatting)
                return;

            Dictionary<string, object> paraStyle = para.Format.listFormatDic as Dictionary<string, object>;
            if (paraStyle == null)
                return;

            fmts.Add(paraStyle);
        }

        /// <summary>
        /// Counterpart of AddPara for the step-by-step lookup. level is incremented before any
        /// check, so every call counts one step. The provider reported is the paragraph's
        /// DirectListLevel, not the paragraph itself.
        /// </summary>
        private bool FindPara<T>(string name, Paragraph para, out T foundValue, out IFormattingSource2 foundProvider, ref int level)
        {
            level++;

            foundProvider = null;
            foundValue = default(T);

            if (para == null || !para.HasFormatting)
                return false;

            Dictionary<string, object> paraStyle = para.Format.listFormatDic as Dictionary<string, object>;
            if (paraStyle == null)
                return false;

            if (!paraStyle.ContainsKey(name))
                return false;

            foundValue = (T)paraStyle[name];
            foundProvider = para.Format.DirectListLevel;
            return true;
        }
    }
}

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Enumerator for all the body items in a specified range.
    /// </summary>
    internal class ContentEnumerator<T> : ContentSource<T>, IEnumerator<T>
        where T : ContentObject
    {
        /// <summary>
        /// Content control level for T from ContentControlLevelDic, or Block when T is not listed.
        /// It selects which controls are entered.
        /// </summary>
        private ContentControlLevel _lvl;
        /// <summary>
        /// Node of the content control last entered. The next step resumes from it, so the rest of
        /// that control is passed over as one unit.
        /// </summary>
        private LinkedListNode<Marker> _skipped;
        /// <summary>
        /// Each constructor sets one of _range and _rcObj. The bound lookups fall back to _rcObj
        /// when _range is null.
        /// </summary>
        private Body _range;
        private ContentObject _rcObj;
        private LinkedListNode<Marker> _current;
        private bool _reverse;
        /// <summary>
        /// Type of the bound's End marker, or End when there is no bound. A bound whose marker is
        /// Whole has no interior, so MoveNext returns false at once.
        /// </summary>
        private MarkerType _markerType;

        public ContentEnumerator(Body body)
        {
            _range = body;
            _reverse = false;
            _markerType = _range == null ? (_reverse ? MarkerType.Start : MarkerType.End) : (_reverse ? _range.Start.Type : _range.End.Type);
            if(!ContentControlMarkers.TryGetLevel(typeof(T), out _lvl))
            {
                _lvl = ContentControlLevel.Block;
            }
        }
        public ContentEnumerator(ContentObject range)
        {
            _rcObj = range;
            _reverse = false;
            _markerType = _rcObj == null ? (_reverse ? MarkerType.Start : MarkerType.End) : (_reverse ? _rcObj.Start.Type : _rcObj.End.Type);
            if (!ContentControlMarkers.TryGetLevel(typeof(T), out _lvl))
            {
                _lvl = ContentControlLevel.Block;
            }
        }


        /// <summary>
        /// Reading this before a successful MoveNext or Restart call dereferences a null _current.
        /// </summary>
        public T Current => (T)(object)_current.Value.Content;

        object IEnumerator.Current => _current.Value.Content;

        public bool RestartForward()
        {
            Reset();
            return MoveNext();
        }

        public bool RestartBackward()
        {
            Reset();
            return MoveBackCore();
        }

        /// <summary>
        /// Walks sibling markers strictly between the bound's Start and End nodes. A Start marker
        /// jumps to the node after its content's End marker, so nested content is skipped. Example:
        /// Start(P1) Start(R) End(R) End(P1) Start(P2) yields P1 and then P2 for T = Paragraph,
        /// without visiting R.
        /// </summary>
        public bool MoveNext()
        {
            if (_markerType == MarkerType.Whole)
                return false;

            if (_reverse)
                return MoveBackCore();

            // After a content control was entered, _skipped holds the control's node. Restoring it
            // makes the step below continue after the control's End marker, so only the first
            // matching item in each control is yielded.
            _current = _skipped ?? _current;
            _skipped = null;
            _current = _current == null
                ? _range?.Start.ListNode.Next ?? _rcObj.Start.ListNode.Next
                : _current.Value.Content.End.ListNode.Next;
            while (_current != null && _current != (_range?.End.ListNode ?? _rcObj.End.ListNode))
            {
                // A matching content control yields the T inside it in place of the control
                // itself. Otherwise the node counts when its content is a T.
                if (ContentControlMarkers.TryMatchControl<T>(_lvl, ref _skipped, ref _current) || _current.Value.Content is T)
                    return true;
                _current = _current.Value.Type switch
                {
                    MarkerType.Start => _current.Value.Content.End.ListNode.Next,
                    MarkerType.End => _current.Next,
                    MarkerType.Whole => _current.Next,
                    _ => throw new InvalidOperationException(),
                };
            }
            return false;
        }

        public void Reset()
        {
            _current = null;
            _skipped = null;
        }

        public void Dispose()
        {
            _current = null;
            _skipped = null;
        }

        /// <summary>
        /// Mirror of the forward walk. An End marker jumps back to the node before its content's
        /// Start marker, while Start and Whole markers step back one node.
        /// </summary>
        private bool MoveBackCore()
        {
            _current = _skipped ?? _current;
            _skipped = null;
            _current = _current == null
                ? _range?.End.ListNode.Previous ?? _rcObj.End.ListNode.Previous
                : _current.Value.Content.Start.ListNode.Previous;
            while (_current != null && _current != (_range?.Start.ListNode ?? _rcObj.Start.ListNode))
            {
                if (ContentControlMarkers.TryMatchControl<T>(_lvl, ref _skipped, ref _current) || _current.Value.Content is T)
                    return true;
                _current = _current.Value.Type switch
                {
                    MarkerType.Start => _current.Previous,
                    MarkerType.End => _current.Value.Content.Start.ListNode.Previous,
                    MarkerType.Whole => _current.Previous,
                    _ => throw new InvalidOperationException(),
                };
            }
            return false;
        }
    }

    /// <summary>
    /// Enumerator for the content of a section or of a content range.
    /// </summary>
    internal class SectionContentEnumerator<T> : ContentSource<T>, IEnumerator<T>
        where T : ContentObject
    {
        private ContentControlLevel _lvl;
        private LinkedListNode<Marker> _skipped;
        /// <summary>
        /// _section bounds the walk in section mode. Otherwise _startMark and _endMark, taken from
        /// a ContentRange, bound it.
        /// </summary>
        private Section _section;
        private ContentMark _startMark;
        private ContentMark _endMark;
        private LinkedListNode<Marker> _current;
        private bool _reverse;
        private MarkerType _markerType;

        public SectionContentEnumerator(Section section)
        {
            _section = section;
            _reverse = false;
            _markerType = _reverse ? MarkerType.End : MarkerType.Start;
            if(!ContentControlMarkers.TryGetLevel(typeof(T), out _lvl))
            {
                _lvl = ContentControlLevel.Block;
            }
        }
        public SectionContentEnumerator(ContentRange range)
        {
            _startMark = range.Start;
            _endMark = range.End;
            _reverse = false;
            if (!_reverse && _startMark != null)
                _markerType = MarkerType.Start;
            else if (_reverse && _endMark != null)
                _markerType = MarkerType.End;
            else
                _markerType = _reverse ? MarkerType.Start : MarkerType.End;
            if (!ContentControlMarkers.TryGetLevel(typeof(T), out _lvl))
            {
                _lvl = ContentControlLevel.Block;
            }
        }


        public T Current => (T)(object)_current.Value.Content;

        object IEnumerator.Current => _current.Value.Content;

        public bool RestartForward()
        {
            Reset();
            return MoveNext();
        }

        public bool RestartBackward()
        {
            Reset();
            return MoveBackCore();
        }

        /// <summary>
        /// Unlike ContentEnumerator, this walk checks its bound by marker Position. It ends once a
        /// marker lies past the section's End position or the end mark's End position; that end
        /// position itself is included. MarkerOrder.ReportContentChange is called on the owning
        /// body before positions are compared.
        /// </summary>
        public bool MoveNext()
        {
            if (_markerType == MarkerType.Whole)
                return false;

            if (_reverse)
                return MoveBackCore();

            if (_section != null)
                _section.ParentBody.MarkerOrder.ReportContentChange();
            else
                _startMark.ParentBody.MarkerOrder.ReportContentChange();
            _current = _skipped ?? _current;
            _skipped = null;
            // Content?. yields null when the current marker carries no content, and a null node
            // ends the walk.
            _current = _current == null
                ? _section?.Start.ListNode.Next ?? _startMark.Start.ListNode.Next
                : _current.Value.Content?.End.ListNode.Next;
            while (_current != null && _current.Value.Position <= (_section?.End.Position ?? _endMark.End.Position))
            {
                //if the Type is Start, there may possibly be a contentcontrol;
                if (_current.Value.Type != MarkerType.End)
                    if (ContentControlMarkers.TryMatchControl<T>(_lvl, ref _skipped, ref _current) || _current.Value.Content is T) return true;
                // End markers are only passed over and never tested, so an object is yielded where
                // its Start or Whole marker is met.
                _current = _current.Value.Type switch
                {
                    MarkerType.Start => _current.Value.Content.End.ListNode.Next,
                    MarkerType.End => _current.Next,
                    MarkerType.Whole => _current.Next,
                    _ => throw new InvalidOperationException(),
                };
            }
            return false;
        }

        public void Reset()
        {
            _current = null;
            _skipped = null;
        }

        public void Dispose()
        {
            _current = null;
        }

        private bool MoveBackCore()
        {
            if (_section != null)
                _section.ParentBody.MarkerOrder.ReportContentChange();
            else
                _startMark.ParentBody.MarkerOrder.ReportContentChange();
            _current = _skipped ?? _current;
            _skipped = null;
            // From a ContentRange, the backward walk begins before the end mark's Start marker,
            // not its End marker.
            _current = _current == null
                ? _section?.End.ListNode.Previous ?? _endMark.Start.ListNode.Previous
                : _current.Value.Content?.Start.ListNode.Previous;
            // The lower bound is inclusive, so markers at the start position itself are still
            // visited.
            while (_current != null && _current.Value.Position >= (_section?.Start.Position ?? _startMark.Start.Position))
            {
                //if the Type is End, there may possibly be a contentcontrol;
                if (_current.Value.Type != MarkerType.Start)
                    if (ContentControlMarkers.TryMatchControl<T>(_lvl, ref _skipped, ref _current) || _current.Value.Content is T) return true;
                // This second test applies to Start markers too, which the test above skips.
                if (_current.Value.Content is T) return true;
                _current = _current.Value.Type switch
                {
                    MarkerType.Start => _current.Previous,
                    MarkerType.End => _current.Value.Content.Start.ListNode.Previous,
                    MarkerType.Whole => _current.Previous,
                    _ => throw new InvalidOperationException(),
                };
            }
            return false;
        }
    }

    /// <summary>
    /// Maps enumerated types to content control levels and recognises controls whose first
    /// paragraph starts with the wanted item.
    /// </summary>
    internal static class ContentControlMarkers
    {
        public static bool TryGetLevel(Type type, out ContentControlLevel cl)
        {
            return ContentControlLevelDic.TryGetValue(type, out cl);
        }

        /// <summary>
        /// Returns whether the node was moved past a matching content control.
        /// </summary>
        public static bool TryMatchControl<TResult>(ContentControlLevel lvl, ref LinkedListNode<Marker> skipMarker, ref LinkedListNode<Marker> current 
            )
        {
            // A level outside the enum's defined values never matches.
            if (!System.Enum.IsDefined(typeof(ContentControlLevel), lvl))
                return false;
            var (result, marker) = CheckConditionAndMoveToResult<TResult>(lvl, current);
            if (!result)
                return false;
            // The control's node goes to skipMarker so the caller can resume past the control, and
            // current moves to the found item.
            skipMarker = current;
            current = marker;
            return true;
        }

        /// <summary>
        /// if the result is true, move the node to the result
        /// </summary>
        private static (bool,LinkedListNode<Marker>) CheckConditionAndMoveToResult<TResult>(ContentControlLevel lvl, LinkedListNode<Marker> current)
        {
            // The accepted shape is a ContentControl of level lvl, whose Start marker is followed
            // by a marker with Paragraph2 content, which is followed right away by a marker
            // carrying a TResult. The check always starts from the control's Start marker, so
            // walking backward also lands on the first item. Example: control Start, paragraph
            // Start, run Start matches for Run at the Inline level.
            if (!(current.Value?.Content is ContentControl cc) || cc.Level != lvl) return (false, null);
            current = current.Value.Content.Start.ListNode.Next;
            if (current == null || current.Value.Content == null || current.Value.Content.ContentKind != ContentKind.Paragraph2) return (false, null);
            current = current.Next;
            if (current == null || current.Value.Content == null || !(current.Value.Content is TResult)) return (false, null);
            return (true, current);
        }

        /// <summary>
        /// Types not listed here fall back to Block in the enumerator constructors.
        /// </summary>
        private static Dictionary<Type, ContentControlLevel> ContentControlLevelDic = new Dictionary<Type, ContentControlLevel>()
        {
            {typeof(Run), ContentControlLevel.Inline},
            {typeof(Cell), ContentControlLevel.Cell},
            {typeof(Row), ContentControlLevel.Row}
        };
    }

    internal class RangeObjectEnumerator<T> : ContentSource<T>, IEnumerator<T>
        where T : ContentObject
    {
        /// <summary>
        /// Set once any item has been returned since the last Reset. While it is set, the fallback
        /// pass is skipped.
        /// </summary>
        private bool _found;
        private bool _reverse;
        private RangeBase _range;
        private LinkedListNode<Marker> _current;

        public RangeObjectEnumerator(RangeBase range)
        {
            _range = range;
            _reverse = false;
        }


        public T Current => (T)(object)_current.Value.Content;

        object IEnumerator.Current => _current.Value.Content;

        public bool RestartForward()
        {
            Reset();
            return MoveNext();
        }

        public bool RestartBackward()
        {
            Reset();
            return MoveBackCore();
        }

        /// <summary>
        /// The first pass runs from the range's Start node up to, but not including, its End node,
        /// and tests only Start and Whole markers. Through includeEdge, a Whole start marker is
        /// tested even when it is also the End node, but only on the first step.
        /// </summary>
        public bool MoveNext()
        {
            if (_reverse)
                return MoveBackCore();

            bool includeEdge = _current == null && _range.Start.Type == MarkerType.Whole;
            _current = _current == null
                ? _range.Start.ListNode
                : _range.Start != _range.End ? _current.Next : null;
            while (_current != null && (includeEdge || _current != _range.End.ListNode))
            {
                includeEdge = false;
                if (_current.Value.Type == MarkerType.Start || _current.Value.Type == MarkerType.Whole)
                {
                    if (IsMatch(_current.Value.Content))
                    {
                        _found = true;
                        return true;
                    }
                }
                _current = _current.Next;
            }
            // The fallback pass tests every marker, End markers included, but only while nothing
            // has been found since the last Reset.
            if (!_found)
            {
                _current = _range.Start.ListNode;
                while (_current != null && _current != _range.End.ListNode)
                {
                    if (IsMatch(_current.Value.Content))
                    {
                        _found = true;
                        return true;
                    }
                    _current = _current.Next;
                }
            }
            return false;
        }

        public void Reset()
        {
            _current = null;
            _found = false;
        }

        public void Dispose()
        {
            _range = null;
            _current = null;
        }

        /// <summary>
        /// Overridable test; by default any content of type T is accepted.
        /// </summary>
        protected virtual bool IsMatch(ContentObject content)
        {
            return content is T;
        }

        /// <summary>
        /// Mirror of MoveNext, running from the End node back toward the Start node, which is
        /// excluded. A Whole End marker is tested first through includeEdge.
        /// </summary>
        private bool MoveBackCore()
        {
            bool includeEdge = _current == null && _range.End.Type == MarkerType.Whole;
            _current = _current == null
                ? _range.End.ListNode
                : _range.Start != _range.End ? _current.Previous : null;
            while (_current != null && (includeEdge || _current != _range.Start.ListNode))
            {
                includeEdge = false;
                if (_current.Value.Type == MarkerType.Start || _current.Value.Type == MarkerType.Whole)
                {
                    if (IsMatch(_current.Value.Content))
                    {
                        _found = true;
                        return true;
                    }
                }
                _current = _current.Previous;
            }
            if (!_found)
            {
                _current = _range.End.ListNode;
                while (_current != null && _current != _range.Start.ListNode)
                {
                    if (IsMatch(_current.Value.Content))
                    {
                        _found = true;
                        return true;
                    }
                    _current = _current.Previous;
                }
            }
            return false;
        }
    }

    internal class RangeContentRangeEnumerator<T> : ContentSource<T>, IEnumerator<T>
    where T : ContentRange
    {
        private bool _reverse;
        private RangeBase _range;
        /// <summary>
        /// Node in MarkerOrder.AllRanges, the list of ranges, not in the marker list.
        /// </summary>
        private LinkedListNode<ContentRange> _current;

        public RangeContentRangeEnumerator(RangeBase range)
        {
            _range = range;
            _reverse = false;
        }


        public T Current => (T)(object)_current.Value;

        object IEnumerator.Current => _current.Value;

        public bool RestartForward()
        {
            Reset();
            return MoveNext();
        }

        public bool RestartBackward()
        {
            Reset();
            return MoveBackCore();
        }

        /// <summary>
        /// Yields ranges of type T that overlap the bound. A range counts when its End mark starts
        /// at or after the bound's Start position and its Start mark ends at or before the bound's
        /// End position. Example: for a bound from 10 to 20, a range from 5 to 12 counts (12 &gt;=
        /// 10 and 5 &lt;= 20), while a range starting at 25 ends the scan.
        /// </summary>
        public bool MoveNext()
        {
            if (_reverse)
                return MoveBackCore();

            _current = _current == null ? _range.MarkerOrder.AllRanges.First : _current.Next;
            while (_current != null && _current.Value.Start.End.Position <= _range.End.Position)
            {
                if (_current.Value.End.Start.Position >= _range.Start.Position && _current.Value is T)
                    return true;
                _current = _current.Next;
            }
            return false;
        }

        public void Reset()
        {
            _current = null;
        }

        public void Dispose()
        {
            _range = null;
            _current = null;
        }

        private bool MoveBackCore()
        {
            // Starts from the last range in AllRanges, or from the one before the range last
            // yielded.
            _current = _current == null ? _range.MarkerOrder.AllRanges.Last : _current.Previous;
            // Going backward, ranges are ordered by start, so every earlier range is checked for
            // overlap.
            while (_current != null)
            {
                if (_current.Value.End.Start.Position >= _range.Start.Position && _current.Value.Start.End.Position <= _range.End.Position && _current.Value is T)
                    return true;
                _current = _current.Previous;
            }
            return false;
        }
    }
}
