/*
 * Holds a document's lazily created settings, styles, list templates, fonts, and comment and note
 * stores; the first four are seeded from one static built-in document that the static constructor
 * loads. The Has properties report whether a part exists without creating it. IsModified bumps
 * Version on each change of its value, and IsLoading and IsReadOnly read the building state of the
 * owner document. GetUsedThemeColors collects customized theme colors and resolves that set
 * through the document defaults, styles, table conditionals and list levels. It then resolves it
 * through every formattable object in the comment, footnote and endnote bodies.
 */
using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies a base class for the document object.
    /// </summary>
    public abstract class DocumentBase
    {
        /// <summary>
        /// Backing flag of IsModified, whose setter bumps Version on each change.
        /// </summary>
        private bool _capitalized;

        private Settings _settings;
        private StyleCollection _styles;
        private FontInfoCollection _fonts;
        private ListTemplateCollection _listTemplates;
        private DocumentRegistry _commentStore;
        private DocumentNotes _footnoteStore;
        private NoteStore _endnoteStore;

        private HashSet<uint> _chartIds;
        private HashSet<ushort> _upgradeIds;

        /// <summary>
        /// Built once and shared by every document as the base for lazily created settings, styles,
        /// list templates and fonts.
        /// </summary>
        private static readonly BrabeVelDocument _builtInDocument = new BrabeVelDocument(true);

        private BrabeVelDocument _document;
        private string _name;
        private AdjustValueCollection _extensionList;
        private ulong _version;

        internal abstract IEnumerable<Comment> AllComments { get; }
        internal abstract IEnumerable<Footnote> AllFootnotes { get; }
        internal abstract IEnumerable<Endnote> AllEndnotes { get; }

        /// <summary>
        /// Loads the built-in formatting while the built-in document is marked as building. The
        /// finally block clears the mark even if loading throws, so the shared document is not left
        /// in its building state.
        /// </summary>
        static DocumentBase()
        {
            try
            {
                BuiltInDocument.IsBuilding = true;
                new BuiltInEquationBuilder().LoadBuiltInFormatting(BuiltInDocument);
            }
            finally
            {
                BuiltInDocument.IsBuilding = false;
            }
        }
        
        #region public
        
        public Settings Settings
        {
            get
            {
                // Created on first read from the built-in settings. HasSettings reports false
                // until then, and the setter can replace the instance or set it back to null.
                if (_settings == null)
                    _settings = new Settings(this, BuiltInDocument.Settings);
                return _settings;
            }
            protected internal set { _settings = value; }
        }
        public StyleCollection Styles
        {
            get
            {
                if (_styles == null)
                    _styles = new StyleCollection(this, BuiltInDocument.Styles);
                return _styles;
            }
            protected internal set { _styles = value; }
        }
        public ListTemplateCollection ListTemplates
        {
            get
            {
                if (_listTemplates == null)
                    _listTemplates = new ListTemplateCollection(this, BuiltInDocument.ListTemplates);
                return _listTemplates;
            }
            protected internal set { _listTemplates = value; }
        }
        public FontInfoCollection Fonts
        {
            get
            {
                if (_fonts == null)
                    _fonts = new FontInfoCollection(this, BuiltInDocument.Fonts);
                return _fonts;
            }
            protected internal set { _fonts = value; }
        }
        #endregion
        #region internal
        /// <summary>
        /// Static, so every DocumentBase sees the same instance.
        /// </summary>
        protected internal static BrabeVelDocument BuiltInDocument
        {
            get { return _builtInDocument; }
        }

        /// <summary>
        /// Specifies the owner Word BrabeVelDocument.
        /// </summary>
        internal BrabeVelDocument Document
        {
            get { return _document; }
            // IsLoading and IsReadOnly are derived from this owner; with no owner, both are false.
            set { _document = value; }
        }
        internal string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal DocumentRegistry CommentStore
        {
            get
            {
                // Created empty on first read, and again after a null was set, so the getter never
                // returns null; HasCommentStore tells whether one exists.
                if (_commentStore == null)
                    _commentStore = new DocumentRegistry();
                return _commentStore;
            }
            set { _commentStore = value; }
        }
        internal DocumentNotes FootnoteStore
        {
            get
            {
                if (_footnoteStore == null)
                    _footnoteStore = new DocumentNotes();
                return _footnoteStore;
            }
            set { _footnoteStore = value; }
        }
        internal NoteStore EndnoteStore
        {
            get
            {
                if (_endnoteStore == null)
                    _endnoteStore = new NoteStore();
                return _endnoteStore;
            }
            set { _endnoteStore = value; }
        }
        internal AdjustValueCollection ExtensionList
        {
            get { return _extensionList; }
            set { _extensionList = value; }
        }

        internal bool HasSettings
        {
            get { return _settings != null; }
        }
        internal bool HasStyles
        {
            get { return _styles != null; }
        }
        internal bool HasListTemplates
        {
            get { return _listTemplates != null; }
        }
        internal bool HasCommentStore
        {
            get { return _commentStore != null; }
        }
        internal bool HasFootnoteStore
        {
            get { return _footnoteStore != null; }
        }
        internal bool HasEndnoteStore
        {
            get { return _endnoteStore != null; }
        }
        internal bool HasFonts
        {
            // An empty font collection counts as absent, unlike the other Has checks, which only
            // test for null.
            get { return _fonts != null && _fonts.Count > 0; }
        }

        /// <summary>
        /// While set, formatting resolved from styles and parents is cached; it is set while the
        /// document is read as a whole (find, save), when the formatting cannot change.
        /// </summary>
        internal bool CacheFormatting { get; set; }

        /// <summary>
        /// True while the document is being built (loaded or initialized); changes made then are
        /// taken as they are, without the follow-up updates an edit makes.
        /// </summary>
        internal bool IsLoading => _document != null && _document.IsBuilding;

        /// <summary>
        /// The built-in document (the source of default styles, fonts and settings) cannot be
        /// changed once built.
        /// </summary>
        internal bool IsReadOnly => ReferenceEquals(_document, _builtInDocument) && !IsLoading;

        /// <summary>
        /// Counts changes of IsModified; here it only grows through that setter, though the
        /// internal setter allows any value.
        /// </summary>
        internal ulong Version
        {
            get { return _version; }
            set { _version = value; }
        }
        internal bool IsModified
        {
            get { return _capitalized; }
            set
            {
                // Only real changes count. Setting true on a clean document moves Version from 4
                // to 5, setting true again leaves it at 5, and setting false then makes it 6.
                if (value == _capitalized)
                    return;
                Version++;
                _capitalized = value;
            }
        }
     
        internal HashSet<uint> UintIds
        {
            get
            {
                // Created empty on first read and reused afterwards.
                if (_chartIds == null)
                    _chartIds = new HashSet<uint>();
                return _chartIds;
            }
        }
        internal HashSet<ushort> UshortIds
        {
            get
            {
                if (_upgradeIds == null)
                    _upgradeIds = new HashSet<ushort>();
                return _upgradeIds;
            }
        }

        /// <summary>
        /// Returns the bodies of all comments, footnotes and endnotes of this document.
        /// </summary>
        /// <returns>An array with the bodies of all comments, footnotes and endnotes.</returns>
        internal virtual RangeBase[] GetAllRanges()
        {
            // Reading the three stores creates any that were missing. Bodies come in the order
            // comments, footnotes, endnotes, and null note entries are skipped.
            var ranges = new List<RangeBase>();

            foreach (Comment comment in CommentStore.Comments.Values)
            {
                ranges.Add(comment.Body);
            }

            foreach (var note in FootnoteStore.NotesById.Values)
            {
                if (note != null)
                    ranges.Add(note.Body);
            }

            foreach (var note in EndnoteStore.NotesById.Values)
            {
                if (note != null)
                    ranges.Add(note.Body);
            }

            return ranges.ToArray();
        }

        internal virtual HashSet<ThemeColorId> GetUsedThemeColors()
        {
            var sets = new HashSet<ThemeColorId>();

            // note: we may find additional theme color use below

            foreach (ThemeColorId id in Enum.GetValues(typeof(ThemeColorId)))
            {
                if (id == ThemeColorId.None)
                    continue;
                // Reading Settings creates it from the built-in settings if it did not exist yet.
                var c = Settings.GetThemeColor(id);
                if (!c.IsCustomized)
                    continue;
                sets.Add(id);
                // The customized flag is cleared as the id is collected, so a second call finds
                // nothing and returns an empty set unless a color is customized again in between.
                c.IsCustomized = false;
            }

            // With no customized color there is nothing to resolve, so the walk over styles, lists
            // and content is skipped.
            if (sets.Count == 0)
                return sets;

            // The style collection itself is resolved first, then each style; table styles add
            // their conditional formats, but only those that exist.
            FormattingBag.ResolveThemeColors(Styles, Settings, sets);

            foreach (var style in Styles.EnumerateStyles())
            {
                FormattingBag.ResolveThemeColors(style, Settings, sets);

                // Styles without table formatting have no conditional formats to check.
                if (!style.HasTableFormatting)
                    continue;

                var ts = style.Table;
                foreach (TableStyleOverride id in Enum.GetValues(typeof(TableStyleOverride)))
                {
                    if (!ts.HasConditional(id))
                        continue;

                    FormattingBag.ResolveThemeColors(ts.Conditionals[id], Settings, sets);
                }
            }

            // List levels are visited from four sources: the templates, the definition templates,
            // the read-only built-in templates and the keyed templates.
            foreach (var lt in ListTemplates)
            {
                foreach (var ll in lt.ListLevels)
                {
                    FormattingBag.ResolveThemeColors(ll, Settings, sets);
                }
            }

            foreach (var lt in ListTemplates.DefinitionTemplates)
            {
                foreach (var ll in lt.ListLevels)
                {
                    FormattingBag.ResolveThemeColors(ll, Settings, sets);
                }
            }

            foreach (var lt in ListTemplates.ReadOnlyBuiltInTemplates.Values)
            {
                foreach (var ll in lt.ListLevels)
                {
                    FormattingBag.ResolveThemeColors(ll, Settings, sets);
                }
            }

            foreach (var lt in ListTemplates.AllKeyedTemplates)
            {
                foreach (var ll in lt.ListLevels)
                {
                    FormattingBag.ResolveThemeColors(ll, Settings, sets);
                }
            }

            // Content of the comment, footnote and endnote bodies is walked object by object, and
            // only objects that implement IFormattingSource2 are resolved.
            foreach (var range in GetAllRanges())
            {
                foreach (var co in range)
                {
                    var fm = co as IFormattingSource2;
                    if (fm != null)
                    {
                        FormattingBag.ResolveThemeColors(fm, Settings, sets);
                    }
                }
            }

            return sets;
        }
        #endregion
    }
}
