using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    public class BrabeVelDocument : DocumentBase
    {
        private GlossaryDocument _glossaryDocument = null;
        private RangeCopier _rangeCopier;
        IMalformedUriRewriter _malformedUriRewriter;
        private RelationshipErrorHandlerAdapter _rewriter;
        Body _body = null;
        Theme _theme = null;
        CustomXmlPartCollection _customXmlParts = null;
        private Templates.DataTemplate mDocTemplate;

        /// <summary>
        /// Gets a <see cref="Body"/> object that contains main document sections, comments, footnotes, and endnotes.
        /// </summary>
        public Body Body
        {
            get { return _body; }
            private set { _body = value; }
        }

        /// <summary>
        /// Gets the <see cref="Theme"/> object of the document.
        /// </summary>
        public Theme Theme
        {
            get { return _theme; }
            private set { _theme = value; }
        }

        /// <summary>
        /// Gets a <see cref="GlossaryDocument"/> object that contains AutoText objects.
        /// </summary>
        public GlossaryDocument GlossaryDocument
        {
            get
            {
                if (_glossaryDocument == null)
                {
                    _glossaryDocument = new GlossaryDocument(this);
                }
                return _glossaryDocument;
            }
        }

        /// <summary>
        /// Gets the collection of custom XML parts.
        /// </summary>
        public CustomXmlPartCollection CustomXmlParts
        {
            get { return _customXmlParts; }
            private set { _customXmlParts = value; }
        }

        /// <summary>
        /// Loads the document from a file.
        /// </summary>
        /// <param name="fileName">The file path of the document.</param>
        public void Load(string fileName)
        {
            // FileShare.ReadWrite lets the file stay open elsewhere, even for writing, while it is
            // read.
            using (Stream file = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Load(file);
            }
        }

        /// <summary>
        /// Loads the document from the specified stream.
        /// </summary>
        /// <param name="stream">The stream that contains data of the document.</param>
        public void Load(Stream stream)
        {
            // The body is cleared before Init replaces theme, styles and settings, so no old
            // content stays attached to replaced formatting.
            Body.Clear();

            // Initialize to default content
            Init(true);

            var reader = new BuiltInEquationBuilder();
            reader.Load(this, stream);
        }

        /// <summary>
        /// Saves the document to a file.
        /// </summary>
        /// <param name="fileName">The file path to which the document is saved.</param>
        /// <param name="type">The <see cref="DocumentType"/> of the document.</param>
        public void Save(string fileName, DocumentType type = DocumentType.Document)
        {
            // FileMode.Create truncates an existing file, and the target is changed even if saving
            // then fails.
            using (Stream file = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                Save(file, type);
            }
        }

        /// <summary>
        /// Saves the document to the specified stream.
        /// </summary>
        /// <param name="stream">The stream to which the document is saved.</param>
        /// <param name="type">The <see cref="DocumentType"/> of the document.</param>
        public void Save(Stream stream, DocumentType type = DocumentType.Document)
        {
            var writer = new BuiltInEquationBuilder();
            writer.Save(this, stream, type, true);
        }

        /// <summary>
        /// Gets or sets the <see cref="IMalformedUriRewriter" /> object used in the document.
        /// </summary>
        public IMalformedUriRewriter MalformedUriRewriter
        {
            get
            {
                return _malformedUriRewriter;
            }
            set
            {
                // Setting the same instance again keeps the existing adapter; any other value
                // rebuilds the adapter or clears it on null.
                if (value == _malformedUriRewriter)
                    return;
                _malformedUriRewriter = value;
                if (_malformedUriRewriter == null)
                    _rewriter = null;
                else
                    _rewriter = new RelationshipErrorHandlerAdapter(_malformedUriRewriter);
            }
        }

        bool _hideLinkedCharacterStyles = true;

        /// <summary>
        /// Gets or sets a value indicating whether to hide linked character styles in the UI.
        /// </summary>
        /// <remarks>
        /// The default value is True.
        /// </remarks>
        public bool HideLinkedCharacterStyles
        {
            get { return _hideLinkedCharacterStyles; }
            set
            {
                if (_hideLinkedCharacterStyles == value)
                    return;
                _hideLinkedCharacterStyles = value;
                // The glossary is checked through the field, because the GlossaryDocument getter
                // would create a glossary just to set this flag.
                Styles.HideLinkedCharacterStyles = value;

                // Apply the same setting to the glossary if it has already been loaded.
                if (_glossaryDocument != null)
                    _glossaryDocument.Styles.HideLinkedCharacterStyles = value;
            }
        }

        private bool _initializing;

        internal bool IsBuilding
        {
            get { return _initializing; }
            set { _initializing = value; }
        }

        internal override IEnumerable<Comment> AllComments
        {
            get { return Body.Comments; }
        }

        internal override IEnumerable<Footnote> AllFootnotes
        {
            get { return Body.Footnotes; }
        }

        internal override IEnumerable<Endnote> AllEndnotes
        {
            get { return Body.Endnotes; }
        }

        private static ulong _idCounter;
        private static string _licenseKey;
        private readonly WordLicenseNotice _licenseNotice;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrabeVelDocument"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BrabeVelDocument(string licenseKey = null)
        {
            // An explicit key wins; otherwise the key stored by SetLicenseKey is used, and it may
            // still be null.
            licenseKey = licenseKey ?? _licenseKey;

            // NoInlining on this constructor keeps its own stack frame, so
            // Assembly.GetCallingAssembly reports the caller's assembly and not one this
            // constructor was inlined into.
            var isCreatedFromClientCode = LicenseValidator.IsClientAssembly(Assembly.GetCallingAssembly(), true);
            LicenseValidator.Verify(isCreatedFromClientCode, licenseKey, true);

            // The notice keeps the key and origin and is shared by documents created through merge
            // and split.
            _licenseNotice = new WordLicenseNotice(licenseKey, isCreatedFromClientCode);
            base.Document = this;

            Init(false);

            // The body is created only after Init has set up theme, styles and settings, which it
            // may rely on.
            _body = new Body(this, BodyType.Main);
        }

        /// <summary>
        /// Used for the built-in template document. There is no license check and no Body, and
        /// collections start empty instead of being copied from BuiltInDocument.
        /// </summary>
        internal BrabeVelDocument(bool builtIn)
        {
            IsBuilding = true;
            base.Document = this;

            Theme = new Theme(this);

            Settings = new Settings(this);

            Styles = new StyleCollection(this);
            ListTemplates = new ListTemplateCollection(this);

            CustomXmlParts = new CustomXmlPartCollection();

            Fonts = new FontInfoCollection(this);

            IsBuilding = false;
        }

        /// <summary>
        /// Internal documents created by merge and split reuse an existing notice, so no new
        /// license check is run for them.
        /// </summary>
        internal BrabeVelDocument(WordLicenseNotice licenseNotice)
        {
            _licenseNotice = licenseNotice;
            base.Document = this;

            Init(false);

            _body = new Body(this, BodyType.Main);
        }

        internal List<DocumentNode> PendingNodes { get; set; }

        internal RelationshipErrorHandlerAdapter UriRewriterAdapterProperty
        {
            get { return _rewriter; }
        }

        internal void RemoveNode(DocumentNode node)
        {
            if (node == null)
                return;
            // Only nodes still listed as pending are removed; other nodes and repeated calls are
            // ignored.
            if (!PendingNodes.Contains(node))
                return;

            // Children are removed first, depth first. ToArray takes a snapshot because each
            // recursive call removes the child from node.Children during the loop.
            foreach (var i in node.Children.ToArray())
                RemoveNode(i);

            if (node.Parent != null)
                node.Parent.Children.Remove(node);

            PendingNodes.Remove(node);
        }

        internal override RangeBase[] GetAllRanges()
        {
            bool first = true;
            var ranges = new List<RangeBase>(base.GetAllRanges());
            foreach (Section section in Body.Sections)
            {
                ranges.Add(section.GetRange());
                foreach (HeaderFooterType type in Enum.GetValues(typeof(HeaderFooterType)))
                {
                    if (section.HasHeaders)
                    {
                        HeaderFooter header = section.Headers[type];
                        // The first section always contributes its headers and footers. Later
                        // sections add only those not linked to the previous section, so shared
                        // header content is not listed twice.
                        if (first || !header.LinkToPrevious)
                            ranges.Add(header.Body);
                    }
                    if (section.HasFooters)
                    {
                        HeaderFooter footer = section.Footers[type];
                        if (first || !footer.LinkToPrevious)
                            ranges.Add(footer.Body);
                    }
                }
                first = false;
            }
            return ranges.ToArray();
        }

        internal override HashSet<ThemeColorId> GetUsedThemeColors()
        {
            var colors = base.GetUsedThemeColors();
            // If the base finds no theme colors in use, page setups are not scanned.
            if (colors.Count == 0)
                return colors;
            foreach (Section section in Body.Sections)
                FormattingBag.ResolveThemeColors(section.PageSetup, Settings, colors);
            return colors;
        }

        internal bool HasBuildingBlocks
        {
            // The field is checked directly so that the lazy GlossaryDocument getter does not
            // create an empty glossary.
            get { return _glossaryDocument != null && _glossaryDocument.BuildingBlocks.Count > 0; }
        }

        internal bool HasExtraState
        {
            get { return _rangeCopier != null; }
        }

        internal RangeCopier ExtraState
        {
            get
            {
                // The copier is created lazily here; ApplySessionState checks HasExtraState and
                // throws rather than create it.
                if (!HasExtraState)
                    _rangeCopier = new RangeCopier();
                return _rangeCopier;
            }
        }

        private void Init(bool loadImplicitDocuments)
        {
            IsBuilding = true;

            // _idCounter is static, so this resets NextId numbering for every document in the
            // process, not just this one.
            _idCounter = 0;
            _glossaryDocument = null;
            _rangeCopier = null;
            base.UintIds.Clear();
            base.UshortIds.Clear();
            base.Version = 0;
            base.IsModified = false;

            // Each part is copied from the built-in template document, so a new or reloaded
            // document starts from the same defaults.
            Theme = new Theme(this, BuiltInDocument.Theme, loadImplicitDocuments);
            Settings = new Settings(this, BuiltInDocument.Settings);
            Styles = new StyleCollection(this, BuiltInDocument.Styles);
            ListTemplates = new ListTemplateCollection(this, BuiltInDocument.ListTemplates);
            ListTemplates.PictureBullets = new PictureBulletCollection(this, BuiltInDocument.ListTemplates.PictureBullets);
            CustomXmlParts = new CustomXmlPartCollection(BuiltInDocument.CustomXmlParts);

            base.CommentStore = new DocumentRegistry();
            base.FootnoteStore = new DocumentNotes();
            base.EndnoteStore = new NoteStore();
            // When loading, fonts start empty and are filled from the file; a new document copies
            // the built-in font list instead.
            Fonts = loadImplicitDocuments ? new FontInfoCollection(this) : new FontInfoCollection(this, BuiltInDocument.Fonts);
            IsBuilding = false;
        }
        #region Internal implementation

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void ApplySessionState(string name)
        {
            if (!HasExtraState)
                throw new InvalidOperationException(LocalizedMessages.Message160);
            _rangeCopier.Save(name);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal Range CopyRange(RangeBase range, FormattingCopyStrategy mergeStyle = FormattingCopyStrategy.Copy, bool includeOuterParagraphMarks = false)
        {
            ExtraState.CopyContent(range, mergeStyle);
            if (includeOuterParagraphMarks)
                return ExtraState.CurrentRange;
            // Start.Next and End.Previous exclude the paragraph marks that surround the copied
            // content.
            return new Range(ExtraState.CurrentRange.OwnerBody, ExtraState.CurrentRange.Start.Next, ExtraState.CurrentRange.End.Previous);
        }

        internal WordLicenseNotice LicenseContextProperty => _licenseNotice;

        #endregion

        /// <summary>
        /// Sets the license key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLicenseKey(string key)
        {
            LicenseValidator.Verify(LicenseValidator.IsClientAssembly(Assembly.GetCallingAssembly(), false), key, true);
            _licenseKey = key;
        }

        /// <summary>
        /// Returns whether the product is licensed or in the evaluation mode.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLicensed
        {
            get { return LicenseContextProperty.IsValid; }
        }

        /// <summary>
        /// Returns number which is greater than 0 if a license problem occurs.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int NotOK
        {
            get { return LicenseContextProperty.LicenseState; }
        }

        /// <summary>
        /// Gets the the source (inheritance level) of the specified property value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="property">The property to get the source.
        /// To specify the property, use expression like 'x => x.Font.Name'.</param>
        /// <returns>
        /// If the object holding the property is a <see cref="GrapeCity.Documents.Word.FormattingBag"/>,
        /// returns the object from which the property value is taken;
        /// otherwise returns the object holding the property.
        /// </returns>
        /// <example>
        /// <code>
        /// var src = doc.GetPropertyValueSource(x => x.ParagraphFormat.Alignment);
        /// System.Diagnostics.Debug.Print(src.GetType().ToString());
        /// </code>
        /// </example>
        public static object GetPropertyValueSource<T>(Expression<Func<T>> property)
        {
            var exp = property.Body as MemberExpression;
            if (exp == null)
                throw new ArgumentException(LocalizedMessages.Message081);
            if (exp.Member == null)
                throw new ArgumentException(LocalizedMessages.Message082);
            if (exp.Member.MemberType != MemberTypes.Property)
                throw new ArgumentException(LocalizedMessages.Message096);
            if (!((PropertyInfo)exp.Member).GetMethod.IsPublic)
                throw new ArgumentException(LocalizedMessages.Message097);

            object holder = null;
            try
            {
                // Compiling and invoking the holder expression runs the caller's code. Any
                // failure, including a holder that is not a FormattingBag, is reported as
                // ArgumentException.
                holder = Expression.Lambda<Func<FormattingBag>>(exp.Expression).Compile()();
            }
            catch (Exception ex)
            {
                throw new ArgumentException(string.Format(LocalizedMessages.Message098, ex.Message));
            }

            // Holders that are not formatting bags have no inheritance chain, so the holder itself
            // is the source.
            if (!(holder is FormattingBag format))
                return holder;
            var attrs = exp.Member.GetCustomAttributes(typeof(ApiMemberAttribute), false);
            // Properties marked with ApiMemberAttribute are reported as coming from the bag
            // itself, without resolving inheritance.
            if (attrs != null && attrs.Length > 0)
                return format;
            return format.GetFormattingSource(exp.Member.Name);
        }

        #region merging documents
        /// <summary>
        /// Merges specified documents.
        /// </summary>
        /// <param name="copyStrategy"></param>
        /// <param name="mergedDocuments"></param>
        /// <returns></returns>
        public static BrabeVelDocument MergeDocuments(FormattingCopyStrategy copyStrategy, params BrabeVelDocument[] mergedDocuments)
        {
            // A null or empty list gives null, not an empty document. The result takes the first
            // document's license notice.
            if (mergedDocuments == null || !mergedDocuments.Any())
                return null;

            BrabeVelDocument doc = new BrabeVelDocument(mergedDocuments[0].LicenseContextProperty);

            // Every document, including the first, is appended in array order into a new document;
            // the inputs are only read.
            foreach (var i in mergedDocuments)
                i.Body.CopyTo(doc.Body, InsertLocation.End, copyStrategy);

            return doc;
        }
        /// <summary>
        /// Merges specified documents.
        /// </summary>
        /// <param name="mergedDocuments"></param>
        /// <returns></returns>
        public static BrabeVelDocument MergeDocuments(params (BrabeVelDocument, FormattingCopyStrategy)[] mergedDocuments)
        {
            if (mergedDocuments == null || !mergedDocuments.Any())
                return null;

            BrabeVelDocument doc = new BrabeVelDocument(mergedDocuments[0].Item1.LicenseContextProperty);

            foreach (var (i, strategy) in mergedDocuments)
                i.Body.CopyTo(doc.Body, InsertLocation.End, strategy);

            return doc;
        }

        /// <summary>
        /// Merges specified documents.
        /// </summary>
        /// <param name="mergedDocuments"></param>
        /// <returns></returns>
        public static BrabeVelDocument MergeDocuments(params BrabeVelDocument[] mergedDocuments)
        {
            return MergeDocuments(FormattingCopyStrategy.Copy, mergedDocuments);
        }
        #endregion

        #region splitting documents
        /// <summary>
        /// Splits a document into multiple documents.
        /// </summary>
        /// <param name="splitRanges"></param>
        /// <returns>The collection of new documents.</returns>
        public IEnumerable<BrabeVelDocument> SplitDocument(params (RangeBase, FormattingCopyStrategy)[] splitRanges)
        {
            // This is an iterator, so nothing is copied until it is enumerated. Each enumeration
            // creates new documents again.
            if (splitRanges == null || !splitRanges.Any())
                yield break;
            foreach (var (range, strategy) in splitRanges)
            {
                // Each range gets its own new document that shares this document's license notice.
                var doc = new BrabeVelDocument(LicenseContextProperty);
                range.CopyTo(doc.Body, InsertLocation.End, strategy);
                yield return doc;
            }
        }

        /// <summary>
        /// Splits a document into multiple documents.
        /// </summary>
        /// <param name="copyStrategy"></param>
        /// <param name="splitRanges"></param>
        /// <returns>The collection of new documents.</returns>
        public IEnumerable<BrabeVelDocument> SplitDocument(FormattingCopyStrategy copyStrategy,
            params RangeBase[] splitRanges)
        {
            if (splitRanges == null || !splitRanges.Any())
                yield break;
            foreach (var i in splitRanges)
            {
                var doc = new BrabeVelDocument(LicenseContextProperty);
                i.CopyTo(doc.Body, InsertLocation.End, copyStrategy);
                yield return doc;
            }
        }

        /// <summary>
        /// Splits a document into multiple documents.
        /// </summary>
        /// <param name="splitRanges"></param>
        /// <returns>The collection of new documents.</returns>
        public IEnumerable<BrabeVelDocument> SplitDocument(params RangeBase[] splitRanges)
        {
            return SplitDocument(FormattingCopyStrategy.Copy, splitRanges);
        }
        #endregion

        /// <summary>
        /// This property is for the internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public static bool TestMode { get; set; }

        /// <summary>
        /// This property is for the internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public static bool TestStyles { get; set; }

        /// <summary>
        /// Resets the ID value.
        /// </summary>
        /// <param name="start">The start ID value.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public static void ResetId(int start = 0)
        {
            // The next NextId call in test mode returns start + 1, so ResetId(5) makes the next id
            // "6".
            _idCounter = (ulong)start;
        }

        /// <summary>
        /// This property is for the internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public static bool HideGuidsInPrint { get; set; }


        /// <summary>
        /// Prints the object as text that includes all the properties that you can access through the object model, so it is useful for debugging.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public static string PrintObject(object obj)
        {
            var sb = new StringBuilder();
            var info = obj.GetType().GetTypeInfo();
            sb.AppendFormat(CultureInfo.InvariantCulture, "=== {0} ===\r\n", obj.GetType().Name);
            // Properties are sorted by name so the output is stable and can be compared between
            // runs. Indexers and write-only properties are skipped.
            foreach (var i in info.GetProperties().OrderBy(a => a.Name))
            {
                if (i.GetGetMethod() != null && i.GetIndexParameters().Length == 0)
                {
                    // Properties marked with NavigationAttribute are never printed or followed.
                    if (i.GetCustomAttribute<NavigationAttribute>() != null)
                        continue;
                    var val = i.GetGetMethod().Invoke(obj, null);
                    var valinfo = i.PropertyType.GetTypeInfo();
                    // Non-null class values from the Word namespace are printed nested, by
                    // recursion, unless MapToAttribute names a single property to print instead.
                    if (valinfo.IsClass && valinfo.Namespace.StartsWith("GrapeCity.Documents.Word") && val != null)
                    {
                        var prop = i.GetCustomAttribute<MapToAttribute>()?.Name;
                        if (!string.IsNullOrEmpty(prop))
                        {
                            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", i.Name,
                                val.GetType().GetTypeInfo().GetProperty(prop).GetValue(val)));
                        }
                        else
                        {
                            sb.AppendFormat(CultureInfo.InvariantCulture, "{0}: \r\n{1}", i.Name,
                                PrintObject(val) + "\r\n");
                        }
                    }
                    else if (val != null && val.GetType() == typeof(Color))
                    {
                        var c = (Color)val;
                        if (c.IsEmpty)
                            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", i.Name, -1));
                        else
                        {
                            // Alpha is set to 0 so only RGB is printed. For example, opaque red
                            // prints 16711680 (0x00FF0000). An empty color prints -1, and 0xFFFFFE
                            // prints -2.
                            var v = Color.FromArgb(0, c).ToArgb();
                            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", i.Name, v == 0xFFFFFE ? -2 : v));
                        }
                    }
                    else
                    {
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", i.Name, val));
                    }
                }
            }
            var collection = obj as System.Collections.IEnumerable;
            // Items are listed only for types marked with CollectionAttribute, not for every
            // IEnumerable.
            if (collection != null && info.GetCustomAttribute<CollectionAttribute>() != null)
            {
                foreach (var item in collection)
                    sb.Append(PrintObject(item));
            }
            sb.AppendFormat(CultureInfo.InvariantCulture, "=== End of {0} ===\r\n", obj.GetType().Name);
            return sb.ToString();
        }

        /// <summary>
        /// Returns a new identifier: a sequential number in test mode, otherwise a new GUID.
        /// </summary>
        internal static string NextId()
        {
            // The counter is pre-incremented, so after a reset to 0 the first id is "1". Outside
            // test mode ids come from GUIDs and the counter is not used.
            if (TestMode)
                return (++_idCounter).ToString(CultureInfo.InvariantCulture);
            else
                return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Gets an object for managing document templates and data binding.
        /// </summary>
        public Templates.DataTemplate DataTemplate
        {
            get
            {
                // The template object is created on first access and then reused for the
                // document's lifetime.
                if (mDocTemplate == null)
                    mDocTemplate = new GrapeCity.Documents.Word.Templates.DataTemplate(this);
                return mDocTemplate;
            }
        }
    }
}
