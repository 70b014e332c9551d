using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies document settings.
    /// </summary>
    public class Settings : FormattingBag, IFormattingSource2
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class with the specified document.
        /// </summary>
        /// <param name="doc">The document belonging to this settings.</param>
        internal Settings(DocumentBase doc)
        {
            // _doc is assigned first because the built-in property collection below is built from
            // doc.
            _doc = doc;
            _compatibilityOptions = new CompatibilityOptions(this, BaseKey);
            _builtInProperties = new BuiltInPropertyCollection(doc);
            // This is the default theme colour map. Text and background ids point to the Dark and
            // Light scheme slots; accent and hyperlink ids map to slots of the same name.
            // NormalizeThemeColorId relies on Text1/Text2/Background1/Background2 being the only
            // keys for those slots.
            _colorScheme = new Dictionary<ThemeColorId, ThemeColorSchemeId>();
            _colorScheme.Add(ThemeColorId.Accent1, ThemeColorSchemeId.Accent1);
            _colorScheme.Add(ThemeColorId.Accent2, ThemeColorSchemeId.Accent2);
            _colorScheme.Add(ThemeColorId.Accent3, ThemeColorSchemeId.Accent3);
            _colorScheme.Add(ThemeColorId.Accent4, ThemeColorSchemeId.Accent4);
            _colorScheme.Add(ThemeColorId.Accent5, ThemeColorSchemeId.Accent5);
            _colorScheme.Add(ThemeColorId.Accent6, ThemeColorSchemeId.Accent6);
            _colorScheme.Add(ThemeColorId.Hyperlink, ThemeColorSchemeId.Hyperlink);
            _colorScheme.Add(ThemeColorId.FollowedHyperlink, ThemeColorSchemeId.FollowedHyperlink);
            _colorScheme.Add(ThemeColorId.Text1, ThemeColorSchemeId.Dark1);
            _colorScheme.Add(ThemeColorId.Text2, ThemeColorSchemeId.Dark2);
            _colorScheme.Add(ThemeColorId.Background1, ThemeColorSchemeId.Light1);
            _colorScheme.Add(ThemeColorId.Background2, ThemeColorSchemeId.Light2);
        }

        /// <summary>
        /// Clone constructor. Chaining to this(doc) first builds default members, which the
        /// following steps then replace with copies of the source values.
        /// </summary>
        internal Settings(DocumentBase doc, Settings opt): this(doc)
        {
            ((IFormattingSource2)opt).CopyDirectFormattingTo(this);
            // Sub-objects are copied only if the source has already created them. Ones never
            // created stay null here too, so the Has* checks keep giving the same answers as for
            // the source.
            if (opt._endnoteOptions != null)
            {
                _endnoteOptions = new EndnoteOptions(doc);
                opt._endnoteOptions.CopyTo(_endnoteOptions);
            }
            if (opt._footnoteOptions!=null)
            {
                _footnoteOptions = new FootnoteOptions(doc);
                opt._footnoteOptions.CopyTo(_footnoteOptions);
            }
            if (opt._attachedXmlSchemas != null)
            {
                _attachedXmlSchemas = opt._attachedXmlSchemas.ToList();
            }
            // A new dictionary is built, so remapping a colour in the copy does not change the
            // source.
            _colorScheme = opt._colorScheme.ToDictionary(a => a.Key, a => a.Value);
            if (opt._protection != null)
            {
                // Protection and save options are rebuilt with this object as owner, so their
                // stored values belong to the copy.
                _protection = new DocumentProtection(this, opt._protection);
            }
            if (opt._saveOptions != null)
            {
                _saveOptions = new SaveOptions(this, opt._saveOptions);
            }
        }

        /// <summary>
        /// Gets or sets the URI that specifies the location of the document template associated with this document.
        /// </summary>
        public System.Uri AttachedTemplate
        {
            get
            {
                // Null is returned when no template has been set.
                return GetPropertyFormatting<System.Uri>(null, nameof(AttachedTemplate));
            }
            set
            {
                SetPropertyFormatting(value, nameof(AttachedTemplate));
            }
        }

        private List<string> _attachedXmlSchemas;

        /// <summary>
        /// Gets the list of attached XML schemas.
        /// </summary>
        [ApiMember]
        public List<string> AttachedXmlSchemas
        {
            get
            {
                if (_attachedXmlSchemas == null)
                {
                    _attachedXmlSchemas = new List<string>();
                }
                return _attachedXmlSchemas;
            }
        }

        /// <summary>
        /// Gets or sets whether to automatically update styles when applying templates.
        /// </summary>
        public bool AutomaticallyUpdateSyles
        {
            get
            {
                return GetPropertyFormatting(false, nameof(AutomaticallyUpdateSyles));
            }
            set
            {
                SetPropertyFormatting(value, nameof(AutomaticallyUpdateSyles));
            }
        }

        /// <summary>
        /// Gets or sets a locale name. This property is localizable and uses the locale name.
        /// It is specified as Locale Names (short), from the Microsoft website.
        /// </summary>
        [Navigation]
        public string LocaleName
        {
            get
            {
                return GetPropertyFormatting(string.Empty, nameof(LocaleName));
            }
            set
            {
                // Setting the value also refreshes the theme font scheme, because the fonts it
                // picks depend on the locale. The internal SetLocaleName helpers skip this
                // refresh.
                SetPropertyFormattingEx<string>(value, null, nameof(LocaleName));
                (Document as BrabeVelDocument)?.Theme.FontScheme.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets a locale name in bi-directional mode. This property is localizable and uses the locale name.
        /// It is specified as Locale Names (short), from the Microsoft website.
        /// </summary>
        [Navigation]
        public string LocaleNameBi
        {
            get
            {
                return GetPropertyFormatting(string.Empty, nameof(LocaleNameBi));
            }
            set
            {
                SetPropertyFormattingEx<string>(value, null, nameof(LocaleNameBi));
                (Document as BrabeVelDocument)?.Theme.FontScheme.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets a locale name in Far East. This property is localizable and uses the locale name.
        /// It is specified as Locale Names (short), from the Microsoft website.
        /// </summary>
        [Navigation]
        public string LocaleNameFarEast
        {
            get
            {
                return GetPropertyFormatting(string.Empty, nameof(LocaleNameFarEast));
            }
            set
            {
                SetPropertyFormattingEx<string>(value, null, nameof(LocaleNameFarEast));
                (Document as BrabeVelDocument)?.Theme.FontScheme.Refresh();
            }
        }

        private ImageData _imageData;

        [ApiMember]
        internal ImageData BackgroundImage
        {
            get
            {
                return _imageData;
            }
            set
            {
                _imageData = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="BuiltInPropertyCollection"/> that represents built-in properties of the document.
        /// </summary>
        [ApiMember]
        public BuiltInPropertyCollection BuiltinProperties
        {
            get
            {
                return _builtInProperties;
            }
        }

        /// <summary>
        /// Gets the <see cref="CustomPropertyCollection"/> that represents user-defined document properties.
        /// </summary>
        [ApiMember]
        public CustomPropertyCollection CustomProperties
        {
            get
            {
                if (_customProperties == null)
                {
                    _customProperties = new CustomPropertyCollection();
                }
                return _customProperties;
            }
        }

        /// <summary>
        /// Gets the object that represents legacy compatibility settings of the document.
        /// </summary>
        [ApiMember]
        public CompatibilityOptions CompatibilityOptions
        {
            get
            {
                return _compatibilityOptions;
            }
        }

        /// <summary>
        /// Gets the object that specifies endnote settings.
        /// </summary>
        [ApiMember]
        public EndnoteOptions EndnoteOptions
        {
            get
            {
                if (_endnoteOptions == null)
                {
                    _endnoteOptions = new EndnoteOptions(_doc);
                }
                return _endnoteOptions;
            }
        }

        /// <summary>
        /// Gets the object that specifies footnote settings.
        /// </summary>
        [ApiMember]
        public FootnoteOptions FootnoteOptions
        {
            get
            {
                if (_footnoteOptions == null)
                {
                    _footnoteOptions = new FootnoteOptions(_doc);
                }
                return _footnoteOptions;
            }
        }

        /// <summary>
        /// Gets the object that specifies hyphenation settings.
        /// </summary>
        [ApiMember]
        public HyphenationOptions HyphenationOptions
        {
            get
            {
                if (_hyphenationOptions == null)
                {
                    _hyphenationOptions = new HyphenationOptions(this, BaseKey);
                }
                return _hyphenationOptions;
            }
        }

        /// <summary>
        /// Gets the object that specifies east asian typography settings.
        /// </summary>
        [ApiMember]
        public EastAsianTypography EastAsianTypography
        {
            get
            {
                if (_eastAsianTypography == null)
                {
                    _eastAsianTypography = new EastAsianTypography(this, BaseKey);
                }
                return _eastAsianTypography;
            }
        }

        /// <summary>
        /// Gets the object that represents the protection settings of the document.
        /// </summary>
        [ApiMember]
        public DocumentProtection DocumentProtection
        {
            get
            {
                if(_protection==null)
                {
                    _protection = new DocumentProtection(this);
                }
                return _protection;
            }
        }

        /// <summary>
        /// Gets the object that specifies the view settings for a document.
        /// </summary>
        [ApiMember]
        public ViewOptions ViewOptions
        {
            get
            {
                if (_viewOptions == null)
                {
                    _viewOptions = new ViewOptions(this, BaseKey);
                }
                return _viewOptions;
            }
        }

        /// <summary>
        /// Gets the object that specifies options used when saving the document.
        /// </summary>
        [ApiMember]
        public SaveOptions SaveOptions
        {
            get
            {
                if (_saveOptions == null)
                {
                    _saveOptions = new SaveOptions(this, BaseKey);
                }
                return _saveOptions;
            }
        }

        /// <summary>
        /// Gets the object that specifies the mathematical formula settings for a document.
        /// </summary>
        [ApiMember]
        public OMathOptions OMathOptions
        {
            get
            {
                if (_oMathOptions == null)
                {
                    _oMathOptions = new OMathOptions(this, BaseKey);
                }
                return _oMathOptions;
            }
        }

        private readonly Dictionary<ThemeColorId, ThemeColorSchemeId> _colorScheme;

        /// <summary>
        /// Gets the collection of variables stored in the document.
        /// </summary>
        [ApiMember]
        public VariableCollection Variables
        {
            get
            {
                if (_variables == null)
                {
                    _variables = new VariableCollection();
                }
                return _variables;
            }
        }

        /// <summary>
        /// Gets an RGB color of the theme for the specified theme color.
        /// </summary>
        /// <param name="id">The identifier of the theme color.</param>
        /// <returns>An RGB color of the theme.</returns>
        public ThemeColor GetThemeColor(ThemeColorId id)
        {
            // Ids are normalised before lookup, so Dark1/Dark2/Light1/Light2 read the same entries
            // as Text1/Text2/Background1/Background2. Every normalised id is present from
            // construction, so the indexer does not throw for the ids covered by the map.
            var spId = _colorScheme[NormalizeThemeColorId(id)];
            return _doc.Document.Theme.ColorScheme[spId];
        }

        /// <summary>
        /// Remaps the theme color of the document.
        /// </summary>
        /// <param name="themeColorId">The identifier of the theme color.</param>
        /// <param name="themeColorSchemeId">The identifier of the theme color scheme.</param>
        public void RemapColor(ThemeColorId themeColorId, ThemeColorSchemeId themeColorSchemeId)
        {
            // The mapping is changed first, so the colour fetched next is the newly mapped scheme
            // colour. That colour is then flagged as customised.
            SetThemeColorMapping(themeColorId, themeColorSchemeId);
            var tc = GetThemeColor(themeColorId);
            tc.IsCustomized = true;
        }

        /// <summary>
        /// Gets a value indicating whether the document created as macro-enabled.
        /// </summary>
        [ApiMember]
        public bool HasMacros
        {
            get
            {
                // Macros are detected only by the presence of a pending part with the VBA project
                // content type.
                return VbaProjectPart != null;
            }
        }

        /// <summary>
        /// Removes all macros and user forms from the current document.
        /// </summary>
        public void RemoveMacros()
        {
            // VbaProjectPart can be null here when the document has no macros.
            _doc.Document.RemoveNode(VbaProjectPart);
        }

        DocumentBase IFormattingSource2.Document => _doc;

        Dictionary<string, object> IFormattingSource2.DirectFormatting
        {
            get
            {
                if (_formatting == null)
                {
                    _formatting = new Dictionary<string, object>();
                }
                return _formatting;
            }
        }

        /// <summary>
        /// A null or empty childKey means any direct value at all. Otherwise the key is wrapped and
        /// matched as a prefix, so any nested entry under the child counts.
        /// </summary>
        bool IFormattingSource2.HasDirectFormatting(string childKey)
        {
            if (_formatting == null || _formatting.Count == 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(childKey))
            {
                return true;
            }
            childKey = FormattingBag.WrapKey(childKey);
            foreach (var key in _formatting.Keys)
            {
                if (key.StartsWith(childKey))
                {
                    return true;
                }
            }
            return false;
        }

        void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 dest)
        {
            // Returning early avoids creating the destination's dictionary when there is nothing
            // to copy.
            if (!((IFormattingSource2)this).HasDirectFormatting(null))
            {
                return;
            }
            var src = ((IFormattingSource2)this).DirectFormatting;
            var destFmt = dest.DirectFormatting;
            foreach (var key in src.Keys)
            {
                CopyFormattingEntry(src, destFmt, key);
            }
        }

        T IFormattingSource2.GetProperty<T>(string key, T defaultValue)
        {
            int expDirLevel;
            return ((IFormattingSource2)this).GetProperty(key, defaultValue, out expDirLevel);
        }

        /// <summary>
        /// Level 0 means the value is stored directly on this object. int.MaxValue means it is not
        /// set, so the default was returned.
        /// </summary>
        T IFormattingSource2.GetProperty<T>(string key, T defaultValue, out int expDirLevel)
        {
            if (_formatting != null)
            {
                if (_formatting.ContainsKey(key))
                {
                    expDirLevel = 0;
                    // The cast throws if the stored value is of a different type than T.
                    return (T)_formatting[key];
                }
            }
            expDirLevel = int.MaxValue;
            return defaultValue;
        }

        Dictionary<string, object> IFormattingSource2.GetProperties(string keyPrefix)
        {
            var ret = new Dictionary<string, object>();
            if (_formatting != null)
            {
                foreach (string key in _formatting.Keys)
                {
                    // An empty prefix matches every key.
                    if (key.StartsWith(keyPrefix))
                    {
                        ret[key] = _formatting[key];
                    }
                }
            }
            return ret;
        }

        void IFormattingSource2.SetDirectFormatting(string key, object value)
        {
            ((IFormattingSource2)this).DirectFormatting[key] = value;
        }

        void IFormattingSource2.RemoveDirectFormatting(string key)
        {
            ((IFormattingSource2)this).DirectFormatting.Remove(key);
        }

        int IFormattingSource2.GetFormattingLevel(string key)
        {
            if (_formatting != null)
            {
                if (_formatting.ContainsKey(key))
                {
                    return 0;
                }
            }
            return int.MaxValue;
        }

        IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
        {
            if(_formatting==null || !_formatting.ContainsKey(key))
            {
                return null;
            }
            return this;
        }

        internal DocumentBase Document
        {
            get
            {
                return _doc;
            }
        }

        /// <summary>
        /// This property is backed by _startupGuid.
        /// </summary>
        internal string CachedName
        {
            get
            {
                return _startupGuid;
            }
            set
            {
                _startupGuid = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the page gutter is placed at the top of the page.
        /// </summary>
        internal bool PageMargineGutterOnTop
        {
            get
            {
                return GetPropertyFormatting(false, nameof(PageMargineGutterOnTop));
            }
            set
            {
                SetPropertyFormatting(value, nameof(PageMargineGutterOnTop));
            }
        }

        internal bool BordersSurroundsFooter
        {
            get
            {
                return GetPropertyFormatting(true, nameof(BordersSurroundsFooter));
            }
            set
            {
                SetPropertyFormatting(value, nameof(BordersSurroundsFooter));
            }
        }

        internal bool BordersSurroundsHeader
        {
            get
            {
                return GetPropertyFormatting(true, nameof(BordersSurroundsHeader));
            }
            set
            {
                SetPropertyFormatting(value, nameof(BordersSurroundsHeader));
            }
        }

        internal bool OddAndEvenPagesHeaderFooter
        {
            get
            {
                return GetPropertyFormatting(false, nameof(OddAndEvenPagesHeaderFooter));
            }
            set
            {
                SetPropertyFormatting(value, nameof(OddAndEvenPagesHeaderFooter));
            }
        }

        internal MultiPagePrinting MultiPageOptions
        {
            get
            {
                if (_multiPageLayout == null)
                {
                    _multiPageLayout = new MultiPagePrinting(this, BaseKey);
                }
                return _multiPageLayout;
            }
        }

        internal IReadOnlyDictionary<ThemeColorId, ThemeColorSchemeId> ThemeColorMapping => _colorScheme;

        internal void SetThemeColorMapping(ThemeColorId themeColorId, ThemeColorSchemeId themeColorSchemeId)
        {
            _colorScheme[NormalizeThemeColorId(themeColorId)] = themeColorSchemeId;
        }

        internal DocumentNode VbaProjectPart
        {
            get
            {
                // PendingNodes can be null; that is treated the same as having no VBA part.
                var parts = _doc.Document.PendingNodes;
                if (parts == null)
                {
                    return null;
                }
                return parts.FirstOrDefault(p => p.ContentType == "application/vnd.ms-office.vbaProject");
            }
        }

        private string _parsedClsid;

        /// <summary>
        /// This property is backed by _parsedClsid.
        /// </summary>
        internal string LocaleNameStore { get { return _parsedClsid; } set { _parsedClsid = value; } }

        internal bool HasAttachedXmlSchemas => _attachedXmlSchemas != null && _attachedXmlSchemas.Count > 0;

        /// <summary>
        /// Options count as present once created, or when the document's note collection holds
        /// direct formatting.
        /// </summary>
        /// <summary>
        /// A setting value by its name (the page border options are held here for every
        /// section).
        /// </summary>
        internal object ReadFormatting(string name)
        {
            switch (name)
            {
                case "SurroundsFooter":
                    return BordersSurroundsFooter;
                case "SurroundsHeader":
                    return BordersSurroundsHeader;
                default:
                    return GetFormatting<object>(name, null);
            }
        }

        internal bool HasEndnotes => _endnoteOptions != null || _doc.EndnoteStore.HasSeparators;

        internal bool HasFootnotes => _footnoteOptions != null || _doc.FootnoteStore.HasNotes;

        internal bool HasMultiPagePrinting => _multiPageLayout != null || HasDirectFormatting(BaseKey, nameof(MultiPagePrinting));

        /// <summary>
        /// This is true when at least one built-in property has a non-null raw value.
        /// </summary>
        internal bool HasAnyBuiltinProperty => BuiltinProperties.FirstOrDefault(p => p.RawValue != null) != null;

        internal bool HasCustomProperties => _customProperties != null && _customProperties.Count > 0;

        internal bool HasVariables => _variables != null && _variables.Count > 0;

        internal bool HasHyphenation => _hyphenationOptions != null || HasDirectFormatting(BaseKey, nameof(HyphenationOptions));

        internal bool HasViewOptions => _viewOptions != null || HasDirectFormatting(BaseKey, nameof(ViewOptions));

        internal bool HasEastAsianTypography => _eastAsianTypography != null || HasDirectFormatting(BaseKey, nameof(EastAsianTypography));

        /// <summary>
        /// The key checked here is "HasDirectUnparsedXml", while the dictionary below is stored
        /// under "UnparsedXml".
        /// </summary>
        internal bool HasUnparsedXml => HasDirectPropertyFormatting("HasDirectUnparsedXml");

        internal bool HasDocumentProtection => _protection != null;

        internal Dictionary<string, AdjustValueCollection> UnparsedXmlParts
        {
            get
            {
                // An empty dictionary is created on first access so that callers can add parts
                // directly.
                if (!HasUnparsedXml)
                {
                    SetPropertyFormatting(new Dictionary<string, AdjustValueCollection>(), "UnparsedXml");
                }
                return GetDirectFormatting<Dictionary<string, AdjustValueCollection>>("UnparsedXml", null);
            }
        }

        /// <summary>
        /// Sets the locale name without refreshing the theme fonts.
        /// </summary>
        internal void SetLocaleName(string value)
        {
            SetFormatting<string>(nameof(LocaleName), value, null, true);
        }

        internal void SetLocaleNameBi(string value)
        {
            SetFormatting<string>(nameof(LocaleNameBi), value, null, true);
        }

        internal void SetLocaleNameFarEast(string value)
        {
            SetFormatting<string>(nameof(LocaleNameFarEast), value, null, true);
        }

        /// <summary>
        /// The empty base key puts Settings at the root of the key space; child option objects are
        /// keyed under it.
        /// </summary>
        protected internal override string BaseKey => "";

        /// <summary>
        /// Following theme colors can not be remapped in a document.
        /// Dark1, Dark2, Light1, Light2
        /// </summary>
        static ThemeColorId NormalizeThemeColorId(ThemeColorId id)
        {
            // Dark1, Dark2, Light1 and Light2 cannot be remapped on their own. They share map
            // entries with the Text and Background ids, so for example RemapColor(Dark1, x)
            // changes Text1.
            switch (id)
            {
                case ThemeColorId.Dark1:
                    return ThemeColorId.Text1;
                case ThemeColorId.Dark2:
                    return ThemeColorId.Text2;
                case ThemeColorId.Light1:
                    return ThemeColorId.Background1;
                case ThemeColorId.Light2:
                    return ThemeColorId.Background2;
                default:
                    return id;
            }
        }

        private EndnoteOptions _endnoteOptions;
        private FootnoteOptions _footnoteOptions;
        private MultiPagePrinting _multiPageLayout;
        private ViewOptions _viewOptions;
        private SaveOptions _saveOptions;
        private HyphenationOptions _hyphenationOptions;
        private CustomPropertyCollection _customProperties;
        private VariableCollection _variables;
        private EastAsianTypography _eastAsianTypography;
        private DocumentProtection _protection;
        private OMathOptions _oMathOptions;
        private Dictionary<string, object> _formatting;
        private readonly BuiltInPropertyCollection _builtInProperties;
        private readonly CompatibilityOptions _compatibilityOptions;
        private readonly DocumentBase _doc;
        private string _startupGuid;
    }
}
