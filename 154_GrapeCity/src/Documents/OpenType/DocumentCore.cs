/*
 * Wraps the PDF document catalog dictionary and owns the wrappers for optional content, the
 * document security store, the AcroForm, the page tree and the structure tree, keeping each one
 * registered as its catalog entry. The object starts with an empty catalog. LoadFromDictionary
 * swaps in a parsed catalog, and Reset2 or ResetPreservingVersion swap in a fresh one; each path
 * re-registers the owned wrappers. Outlines, viewer preferences, the Names dictionary,
 * destinations and page labels are wrapped on first access and cached in fields that both reset
 * methods clear. Named destinations live in the catalog Dests dictionary and in the Dests tree of
 * the Names dictionary. NamedDestinationDictionary mirrors both by string key and routes edits
 * back to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.OpenType
{
    internal partial class DocumentCore : PdfDictWrapper
    {
        /// <summary>
        /// Owning document, used here for version bumps, object binding, decryption checks and as
        /// the context for lazily built wrappers.
        /// </summary>
        public readonly EldeRaDocument Document;

        /// <summary>
        /// Fallback returned by Version when the catalog has no Version entry; both reset methods
        /// set it back to null.
        /// </summary>
        public string CachedVersion;

        /// <summary>
        /// The five owned wrappers are built once in the constructor and never replaced. Loads and
        /// resets clear or reload them in place, so references to them held elsewhere stay valid.
        /// </summary>
        internal readonly OptionalContentProperties OptionalContents;
        internal readonly DocumentSecurityStore DocumentSecurity;
        internal readonly AcroForm AcroForm;
        internal readonly PdfLayerObject Pages;
        internal readonly StructTreeRoot StructTree;
        /// <summary>
        /// Selector passed with m_PdfFlags to back the StructTreeLoaded property.
        /// </summary>
        private protected const int LoadingFlag = 2;
        private protected const int ModifiedFlag = 2;

        /// <summary>
        /// The owned wrappers must be assigned before InitializeCatalog runs, because it stores
        /// them as entries of the new catalog.
        /// </summary>
        public DocumentCore(EldeRaDocument document) : base(new PdfDictObject())
        {
            Document = document;
            OptionalContents = new OptionalContentProperties(this);
            DocumentSecurity = new DocumentSecurityStore(this);
            AcroForm = new AcroForm(this);
            Pages = new PdfLayerObject(this);
            StructTree = new StructTreeRoot(this);
            // A brand-new catalog has no structure tree to read, so it is marked loaded and
            // UpdateStructTree will not try to load one.
            StructTreeLoaded = true;
            InitializeCatalog();
        }

        /// <summary>
        /// False only between LoadFromDictionary and the first UpdateStructTree call, while the
        /// parsed StructTreeRoot entry still waits to be read into StructTree.
        /// </summary>
        bool StructTreeLoaded
        {
            get { return BitFlags.f(m_PdfFlags, LoadingFlag); }
            set { BitFlags.g(ref m_PdfFlags, LoadingFlag, value); }
        }

        /// <summary>
        /// Adopts a parsed catalog. For OCProperties, DSS, AcroForm and Pages, any existing
        /// dictionary is loaded into the owned wrapper, and then the entry is overwritten with that
        /// wrapper. The catalog therefore refers to the wrapper even when the file had no such
        /// entry. The structure tree is left for UpdateStructTree.
        /// </summary>
        internal void LoadFromDictionary(IPdfDict catalog)
        {
            // Opens a parser log operation that the EndOperation call at the end of the method
            // closes.
            if(EldeRaDocument.ParserLog != null) EldeRaDocument.ParserLog.BeginParseValue(GetType(), catalog);
            m_PdfObject = catalog;

            // Perms is dropped from the adopted catalog, so it is not kept in the dictionary this
            // wrapper writes.
            catalog.Remove(PdfName.Std.Perms);

            IPdfDict value;
            if (catalog.TryGet(PdfName.Std.OCProperties, out value, true))
            {
                // Only optional content and the security store are handed the document's
                // IncrementalSource; AcroForm and Pages load from the dictionary alone.
                OptionalContents.Load(Document.IncrementalSource, value);
            }
            // Runs whether or not TryGet found a dictionary, so a missing entry is still replaced
            // with the empty owned wrapper.
            catalog.SetSilent(PdfName.Std.OCProperties, OptionalContents);

            if (catalog.TryGet(PdfName.Std.DSS, out value, true))
            {
                DocumentSecurity.Load(Document.IncrementalSource, value);
            }
            catalog.SetSilent(PdfName.Std.DSS, DocumentSecurity);

            if (catalog.TryGet(PdfName.Std.AcroForm, out value, true))
            {
                AcroForm.Load(value);
            }
            catalog.SetSilent(PdfName.Std.AcroForm, AcroForm);

            if (catalog.TryGet(PdfName.Std.Pages, out value, true))
            {
                Pages.Load(value);
            }
            catalog.SetSilent(PdfName.Std.Pages, Pages);

            // Clearing the flag defers reading StructTreeRoot; until StructureTree or
            // UpdateStructTree is used, the catalog still holds the raw parsed entry.
            StructTreeLoaded = false;

            IsLoaded = true;

            // Links the parsed catalog object to this wrapper in the owning document.
            Document.BindObjectId(catalog, this);

            if (EldeRaDocument.ParserLog != null) EldeRaDocument.ParserLog.EndOperation();
        }

        /// <summary>
        /// The catalog cannot take part in document merging: both merge overrides throw
        /// InvalidOperationException.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeDocData)
        {
            throw new InvalidOperationException();
        }

        private protected override void CopyFromForMerge(PdfWrapperBase sourceWrapper, MergeDocumentsData mergeDocData)
        { 
          throw new InvalidOperationException();
        }

        /// <summary>
        /// Writes the catalog dictionary through WriteObject with a false argument.
        /// </summary>
        internal override void WriteIndirectObject(PdfDocStreamWriter docWriter)
        {
            this.WriteObject(docWriter, false);
        }

        /// <summary>
        /// Returns the catalog AA dictionary. When it is missing, the result is null if create is
        /// false; if create is true, a new empty PdfDict is stored under AA and returned.
        /// </summary>
        IPdfDict GetAdditionalActions(bool create)
        {
            IPdfDict value;
            if (m_PdfObject.TryGet(PdfName.Std.AA, out value, true))
            {
                return value;
            }

            if (!create)
            {
                return null;
            }

            value = new PdfDict();
            m_PdfObject.Set(PdfName.Std.AA, value);

            return value;
        }

        /// <summary>
        /// Sets Type to Catalog and registers all five owned wrappers. It also stores PageMode
        /// Automatic, which EnsurePageMode later turns into UseOutlines or UseNone.
        /// </summary>
        void InitializeCatalog()
        {
            m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.Catalog);
            m_PdfObject.SetSilent(PdfName.Std.OCProperties, OptionalContents);
            m_PdfObject.SetSilent(PdfName.Std.DSS, DocumentSecurity);
            m_PdfObject.SetSilent(PdfName.Std.AcroForm, AcroForm);
            m_PdfObject.SetSilent(PdfName.Std.Pages, Pages);
            m_PdfObject.SetSilent(PdfName.Std.StructTreeRoot, StructTree);
            m_PdfObject.SetSilent(PdfName.Std.PageMode, PdfName.Std.Automatic);
        }

        /// <summary>
        /// Builds the named-destination wrapper and then the string-keyed destination map, once
        /// each.
        /// </summary>
        void EnsureDestinations()
        {
            if (namedDestinations != null)
            {
                return;
            }

            // Checked before the Dests entry is read, so it is not wrapped before decryption is
            // settled.
            Document.CheckDecryption();

            // namedDestinations must be assigned before the map is built.
            // NamedDestinationDictionary's constructor reads NamedDestinations and
            // NamesTree.DestinationTree, and both call back into this method; the non-null field
            // makes those calls return at once instead of recursing.
            namedDestinations = PdfResolveHelpers.GetDictWrapper<NamedDestinations2, IPdfDict>(m_PdfObject, PdfName.Std.Dests, Document, CreateNamedDestinations, NamedDestinations2.Load);

            destinationDictionary = new NamedDestinationDictionary(this);
        }

        /// <summary>
        /// Returns the catalog to the state of a new document. Flags and dictionary are replaced,
        /// the owned wrappers are cleared in place, every lazy cache is dropped and an empty
        /// Metadata is attached before the catalog entries are rebuilt.
        /// </summary>
        internal void Reset2()
        {
            // Zeroing the flags also clears StructTreeLoaded, which is why it is set to true again
            // below.
            m_PdfFlags = 0;

            m_PdfObject = new PdfDictObject();

            OptionalContents.Clear();
            DocumentSecurity.ClearVerificationData();
            AcroForm.Reset();
            Pages.InitializeEmpty();
            StructTree.Reset();

            StructTreeLoaded = true;
            CachedVersion = null;
            outlineTree = null;
            viewerPreferences = null;
            namedDestinations = null;
            namesDictionary = null;
            destinationDictionary = null;
            pageLabels = null;

            // Goes through the Metadata setter, which stores it in the new dictionary and binds it
            // to Document.
            Metadata = new Metadata();

            InitializeCatalog();
        }

        /// <summary>
        /// Same reset as Reset2, except that the catalog Version name and the current Metadata
        /// object are captured first and put back on the rebuilt catalog.
        /// </summary>
        internal void ResetPreservingVersion()
        {
            var version = m_PdfObject.Get<PdfName>(PdfName.Std.Version, true);
            var metadata = Metadata;

            m_PdfFlags = 0;

            m_PdfObject = new PdfDictObject();

            OptionalContents.Clear();
            DocumentSecurity.ClearVerificationData();
            AcroForm.Reset();
            Pages.InitializeEmpty();
            StructTree.Reset();

            StructTreeLoaded = true;
            CachedVersion = null;
            outlineTree = null;
            viewerPreferences = null;
            namedDestinations = null;
            namesDictionary = null;
            destinationDictionary = null;
            pageLabels = null;

            InitializeCatalog();

            // Put back after InitializeCatalog, because that method writes into the new dictionary
            // that replaced the old one.
            m_PdfObject.Set(PdfName.Std.Version, version);
            // The kept metadata already belongs to Document, so the setter's ownership check
            // passes and it is re-stored and re-bound.
            Metadata = metadata;
        }

        /// <summary>
        /// Performs the deferred structure tree load once. The flag is set before loading, so a
        /// re-entrant call during StructTree.Load returns immediately. Afterwards the
        /// StructTreeRoot entry holds the StructTree wrapper whether or not the catalog had one.
        /// </summary>
        internal void UpdateStructTree()
        {
            if (StructTreeLoaded)
            {
                return;
            }

            StructTreeLoaded = true;

            IPdfDict structTreeRoot;
            if (m_PdfObject.TryGet(PdfName.Std.StructTreeRoot, out structTreeRoot, true))
            {
                StructTree.Load(structTreeRoot);
            }

            m_PdfObject.SetSilent(PdfName.Std.StructTreeRoot, StructTree);
        }

        /// <summary>
        /// Resolves the Automatic placeholder before output. Example: Automatic with two outline
        /// nodes becomes UseOutlines; Automatic with an empty or absent outline becomes UseNone.
        /// Other modes are left unchanged.
        /// </summary>
        internal void EnsurePageMode()
        {
            if (PageDisplayMode == PageMode.Automatic)
            {
                if (HasOutlines())
                {
                    PageDisplayMode = PageMode.UseOutlines;
                }
                else
                {
                    PageDisplayMode = PageMode.UseNone;
                }
            }
        }

        /// <summary>
        /// Delegates to AcroForm.RefreshFields.
        /// </summary>
        internal void PrepareAcroForm()
        {
            AcroForm.RefreshFields();
        }

        public PageMode PageDisplayMode
        {
            get
            {
                // Reads UseNone when the catalog has no PageMode entry.
                return m_PdfObject.GetEnum(PdfName.Std.PageMode, PageMode.UseNone);
            }
            set
            {
                // Assigning the current value writes nothing and leaves the version alone.
                if (PageDisplayMode == value)
                {
                    return;
                }
                m_PdfObject.SetEnumName<PageMode>(PdfName.Std.PageMode, value, PageMode.UseNone);
                // UseOC raises the document version through SetVersionFromString("1.5"), and
                // UseAttachments through "1.6"; other modes do not touch the version.
                if (value == PageMode.UseOC)
                {
                    Document.SetVersionFromString("1.5");
                }
                else if (value == PageMode.UseAttachments)
                {
                    Document.SetVersionFromString("1.6");
                }
            }
        }

        public PageLayout? PageLayout
        {
            get
            {
                // Null means the catalog has no PageLayout entry.
                return m_PdfObject.GetEnum<PageLayout>(PdfName.Std.PageLayout, null);
            }
            set
            {
                if (PageLayout == value)
                {
                    return;
                }
                m_PdfObject.SetEnumName(PdfName.Std.PageLayout, value, null);
                // Only the two two-page layouts call SetVersionFromString("1.5").
                if (value == Pdf.PageLayout.TwoPageLeft || value == Pdf.PageLayout.TwoPageRight)
                {
                    Document.SetVersionFromString("1.5");
                }
            }
        }

        public AssociatedFiles AssociatedFileList
        {
            get
            {
                // Builds a new wrapper over the AF entry on every access, with no cache field.
                return AssociatedFiles.FromDict(Document, m_PdfObject, PdfName.Std.AF, true);
            }
        }

        /// <summary>
        /// Adds an sRGB output intent unless one with subtype GTS_PDFA1 is already present.
        /// Example: with a single GTS_PDFA1 intent nothing changes; with none or only other
        /// subtypes, one intent from OutputIntent.CreateSrgb is appended.
        /// </summary>
        public void EnsurePdfALinkage()
        {
            bool pdfA1 = false;
            foreach (var item in OutputIntents)
            {
                if (item.Subtype == OutputIntent.GTS_PDFA1)
                {
                    pdfA1 = true;
                    break;
                }
            }
            if (!pdfA1)
            {
                OutputIntents.Add(OutputIntent.CreateSrgb());
            }
        }

        public OutputIntentCollection OutputIntents
        {
            get
            {
                // Rebuilt from the OutputIntents entry on every access.
                return OutputIntentCollection.FromNamed(Document, m_PdfObject, PdfName.Std.OutputIntents, true);
            }
        }

        /// <summary>
        /// Returns the raw Outlines entry without creating or caching the ObjectGraph wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IPdfObject GetOutlinesObject()
        {
            return m_PdfObject.Get<IPdfObject>(PdfName.Std.Outlines, true);
        }
        /// <summary>
        /// Forwards objNum to the outline tree's SetDocId only if the tree has already been
        /// wrapped; otherwise it does nothing.
        /// </summary>
        public void ApplyOutlineLevel(int objNum)
        {
            if (outlineTree != null)
            {
                outlineTree.SetDocId(objNum);
            }
        }

        /// <summary>
        /// Must run before WriteOutlines. It first flushes the cached outline tree into its
        /// dictionary so the raw graph reflects any edits. It then gathers the outline dictionaries
        /// into a set, which removes duplicates, and hands the set to the document stream writer.
        /// </summary>
        public void CollectOutlineObjects()
        {
            if (outlineTree != null)
            {
                outlineTree.WriteToDict();
            }

            var outlines = GetOutlinesObject() as IPdfDict;
            if (outlines != null)
            {
                var outlinesAndContents = new HashSet<IPdfDict>();
                ObjectGraph.CollectFirstAndLast(outlines, outlinesAndContents);
                Document.streamWriter.WrittenDicts = outlinesAndContents;
            }
        }

        /// <summary>
        /// Writes every collected outline dictionary when a set was prepared. Without one, it
        /// writes only the Outlines root entry, if any.
        /// </summary>
        public void WriteOutlines(PdfDocStreamWriter docWriter)
        {
            if (docWriter.WrittenDicts != null)
            {
                foreach (IPdfDict indObj in docWriter.WrittenDicts)
                {
                    docWriter.WriteIndirectIfNeeded(indObj);
                }

                return;
            }

            IPdfObject outlines = GetOutlinesObject();
            if (outlines != null)
            {
                docWriter.WriteIndirectIfNeeded(outlines);
            }
        }

        /// <summary>
        /// Cache for Outlines; both reset methods null it.
        /// </summary>
        ObjectGraph outlineTree;
        public ObjectGraph Outlines
        {
            get
            {
                if (outlineTree == null)
                {
                    // The Outlines getter caches the wrapper after calling GetDictWrapper with
                    // CreateOutlines as the factory and ObjectGraph.Load as the loader.
                    outlineTree = PdfResolveHelpers.GetDictWrapper<ObjectGraph, IPdfDict>(m_PdfObject, PdfName.Std.Outlines, Document, CreateOutlines, ObjectGraph.Load);
                }
                return outlineTree;
            }
        }
        /// <summary>
        /// The key check comes first, so a catalog without Outlines gives false without touching
        /// the Outlines property. Otherwise an outline root with zero nodes also counts as no
        /// outlines.
        /// </summary>
        public bool HasOutlines()
        {
            if (!m_PdfObject.ContainsKey(PdfName.Std.Outlines))
            {
                return false;
            }

            return Outlines.Nodes.Count > 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IPdfObject GetViewerPreferencesObject()
        {
            return m_PdfObject.Get<IPdfObject>(PdfName.Std.ViewerPreferences, true);
        }

        /// <summary>
        /// Cache for Preferences; both reset methods null it.
        /// </summary>
        ViewerPreferences viewerPreferences;
        public ViewerPreferences Preferences
        {
            get
            {
                if (viewerPreferences == null)
                {
                    // Wrapped with ViewerPreferences.Wrap when present; the
                    // CreateViewerPreferences factory is also passed.
                    viewerPreferences = PdfResolveHelpers.GetDictWrapper<ViewerPreferences, IPdfDict>(m_PdfObject, PdfName.Std.ViewerPreferences, Document, CreateViewerPreferences, ViewerPreferences.Wrap);
                }
                return viewerPreferences;
            }
        }

        /// <summary>
        /// Raw Dests entry, read without building the destination wrappers.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IPdfObject GetDestsObject()
        {
            return m_PdfObject.Get<IPdfObject>(PdfName.Std.Dests, true);
        }

        /// <summary>
        /// Built only by EnsureDestinations, always together with destinationDictionary.
        /// </summary>
        NamedDestinations2 namedDestinations;
        public NamedDestinations2 NamedDestinations
        {
            get
            {
                EnsureDestinations();
                return namedDestinations;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IPdfObject GetNamesObject()
        {
            return m_PdfObject.Get<IPdfObject>(PdfName.Std.Names, true);
        }

        /// <summary>
        /// Cache for NamesTree; both reset methods null it.
        /// </summary>
        NamesDictionary namesDictionary;
        public NamesDictionary NamesTree
        {
            get
            {
                if (namesDictionary == null)
                {
                    namesDictionary = PdfResolveHelpers.GetDictWrapper<NamesDictionary, IPdfDict>(m_PdfObject, PdfName.Std.Names, Document, CreateNamesDictionary, NamesDictionary.Load);
                }
                return namesDictionary;
            }
        }

        /// <summary>
        /// Internal because NamedDestinations2.Destinations reads it to keep the string map in step
        /// with the PdfName-keyed map.
        /// </summary>
        internal NamedDestinationDictionary destinationDictionary;
        /// <summary>
        /// String-keyed view merging both destination stores; the first access builds it through
        /// EnsureDestinations.
        /// </summary>
        public IDictionary<string, IDestination> DestinationMap
        {
            get
            {
                EnsureDestinations();
                return destinationDictionary;
            }
        }

        public OwnerDocumentHolder Threads
        {
            get
            {
                // Builds a new holder over the Threads entry on every access.
                return OwnerDocumentHolder.b(Document, m_PdfObject, PdfName.Std.Threads, this, false);
            }
        }

        /// <summary>
        /// Goes through NamesTree, so the first access also wraps the Names dictionary.
        /// </summary>
        public IDictionary<string, FileSpecification> EmbeddedFileSpecs
        {
            get
            {
                return NamesTree.EmbeddedFiles.Type;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IPdfObject GetMarkInfoObject()
        {
            return m_PdfObject.Get<IPdfObject>(PdfName.Std.MarkInfo, true);
        }

        /// <summary>
        /// Not cached: each access wraps the MarkInfo entry again, and the factory supplies a new
        /// MarkInfo.
        /// </summary>
        public MarkInfo MarkInfo
        {
            get
            {
                return PdfResolveHelpers.GetDictWrapper<MarkInfo, IPdfDict>(m_PdfObject, PdfName.Std.MarkInfo, Document, static () => new MarkInfo(), MarkInfo.CreateFromDict);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IPdfObject GetPageLabelsObject()
        {
            return m_PdfObject.Get<IPdfObject>(PdfName.Std.PageLabels, true);
        }

        /// <summary>
        /// Cache for PageLabels, loaded from the PageLabels entry on first access; both reset
        /// methods null it.
        /// </summary>
        PageLabelingRangeCollection pageLabels;
        public PageLabelingRangeCollection PageLabels
        {
            get
            {
                if (pageLabels == null)
                {
                    pageLabels = PageLabelingRangeCollection.LoadByName(Document, m_PdfObject, PdfName.Std.PageLabels);
                }
                return pageLabels;
            }
        }

        /// <summary>
        /// Accessing this property is what triggers the deferred structure tree load.
        /// </summary>
        public StructTreeRoot StructureTree
        {
            get
            {
                UpdateStructTree();
                return StructTree;
            }
        }

        public Metadata Metadata
        {
            get
            {
                // Wraps the Metadata stream entry inline; there is no cache field, so it is read
                // from the catalog each time.
                return PdfResolveHelpers.GetDictWrapperInline<Metadata, DocumentStreamObject>(m_PdfObject, PdfName.Std.Metadata, Document, Metadata.Create);
            }
            // Assigning the current object does nothing. A value owned by another document throws
            // ArgumentException. Otherwise the old metadata is released, the entry is replaced,
            // and a non-null value is bound to Document. Assigning null releases the old object
            // and stores null.
            set
            {
                var metadata = Metadata;
                if (metadata != value)
                {
                    if (value != null && value.Doc != null && value.Doc != Document)
                    {
                        throw new ArgumentException("The object already belongs to the different document");
                    }
                    
                    if (metadata != null)
                    {
                        metadata.ReleaseDocument();
                    }

                    m_PdfObject.Set(PdfName.Std.Metadata, value);

                    if (value != null)
                    {
                        value.SetDocument(Document);
                    }
                }
            }
        }

        public PdfAConformanceLevel PdfAConformance
        {
            get
            {
                // After failed decryption this reports None without reading metadata.
                if (Document.Security.DecryptionStatus == DecryptionStatus.Failed)
                {
                    return PdfAConformanceLevel.None;
                }
                var metadata = Metadata;
                if (metadata != null)
                {
                    return metadata.PdfA;
                }
                return PdfAConformanceLevel.None;
            }
            // Creates and attaches an empty Metadata first when none exists, so the level always
            // has an object to live on.
            set
            {
                var metadata = Metadata;
                if (metadata == null)
                {
                    metadata = new Metadata();
                    Metadata = metadata;
                }
                metadata.PdfA = value;
            }
        }

        public DocAction OpenAction
        {
            get
            {
                // Converted inline through DocAction.FromPdfObject from whatever object the
                // OpenAction entry holds.
                return PdfResolveHelpers.GetDictWrapperInline<DocAction, IPdfObject>(m_PdfObject, PdfName.Std.OpenAction, Document, DocAction.FromPdfObject);
            }
            set
            {
                m_PdfObject.Set(PdfName.Std.OpenAction, value);
            }
        }
            
        public string Version
        {
            get
            {
                // Returns the catalog Version name if present, else CachedVersion. Example: no
                // Version entry and CachedVersion "1.4" gives "1.4".
                return m_PdfObject.GetName(PdfName.Std.Version, CachedVersion);
            }
            set
            {
                m_PdfObject.SetName(PdfName.Std.Version, value);
            }
        }
            
        public string Language
        {
            get
            {
                // Lang string, or null when the entry is absent.
                return m_PdfObject.GetString(PdfName.Std.Lang, null);
            }
            set
            {
                m_PdfObject.SetString(PdfName.Std.Lang, value);
            }
        }

        /// <summary>
        /// Looks up actionKey in the AA dictionary without creating AA; the result is null when
        /// either is missing.
        /// </summary>
        public ActionJavaScript GetJavaScriptAction(PdfName actionKey)
        {
            IPdfDict additionalActions = GetAdditionalActions(false);
            if (additionalActions == null)
            {
                return null;
            }

            return PdfResolveHelpers.GetDictWrapperInline<ActionJavaScript, IPdfDict>(additionalActions, actionKey, Document, ActionJavaScript.FromDictionary);
        }

        /// <summary>
        /// A null action removes actionKey. If that removal empties AA, the AA entry itself is
        /// taken off the catalog. A non-null action creates AA on demand and stores the action
        /// under actionKey.
        /// </summary>
        public void SetJavaScriptAction(PdfName actionKey, ActionJavaScript action)
        {
            if (action == null)
            {
                IPdfDict additionalActions = GetAdditionalActions(false);
                if (additionalActions == null)
                {
                    return;
                }

                // Example: AA holding only this key becomes empty after Remove and is dropped. If
                // the key was not there, Remove returns false and AA is kept even if it is empty.
                if (additionalActions.Remove(actionKey) && additionalActions.Count() <= 0)
                {
                    m_PdfObject.Remove(PdfName.Std.AA);
                }
            }
            else
            {
                IPdfDict additionalActions = GetAdditionalActions(true);
                additionalActions.Set(actionKey, action);
            }
        }

        /// <summary>
        /// Prefers the built wrapper and falls back to the raw Dests dictionary, so the check does
        /// not itself build the destination wrappers.
        /// </summary>
        public bool HasNamedDestinations()
        {
            if (namedDestinations != null && namedDestinations.Count() > 0)
            {
                return true;
            }

            IPdfDict dests;
            if (m_PdfObject.TryGet(PdfName.Std.Dests, out dests, true) && dests.Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Factories handed to GetDictWrapper for the lazily wrapped catalog entries.
        /// </summary>
        NamedDestinations2 CreateNamedDestinations()
        {
            return new NamedDestinations2(this);
        }

        ObjectGraph CreateOutlines()
        {
            return new ObjectGraph(Document);
        }

        ViewerPreferences CreateViewerPreferences()
        {
            return new ViewerPreferences(this);
        }

        NamesDictionary CreateNamesDictionary()
        {
            return new NamesDictionary(this);
        }

        /// <summary>
        /// Wrapper over the catalog Dests dictionary. It exposes the raw PdfName-keyed entries and
        /// a typed map whose edits are mirrored into the catalog's string-keyed
        /// NamedDestinationDictionary.
        /// </summary>
        internal class NamedDestinations2 : PdfDictWrapper
        {
            public readonly DocumentCore Catalog;
            private protected NamedDestinationMap destinationMap;

            /// <summary>
            /// Resolves every entry through DocAction.GetDestination before wrapping. The keys are
            /// copied to an array first so the dictionary can change while the loop runs. Later
            /// code casts raw values straight to IDestination.
            /// </summary>
            static internal NamedDestinations2 Load(EldeRaDocument doc, IPdfDict dest)
            {
                var keys = dest.Dict.Keys.ToArray();
                foreach (var key in keys)
                {
                    PdfResolveHelpers.GetDictObjectInline<IDestination, IPdfObject>(dest, key, doc, DocAction.GetDestination);
                }

                // The catalog is taken from doc.Core rather than passed in.
                return new NamedDestinations2(doc.Core, dest);
            }

            /// <summary>
            /// The map is bound to this wrapper, so it reads and writes the same dictionary.
            /// </summary>
            private NamedDestinations2(DocumentCore root, IPdfDict dict) : base(dict)
            {
                Catalog = root;
                destinationMap = new NamedDestinationMap(this);
            }

            /// <summary>
            /// Used as the factory result when the catalog has no Dests entry.
            /// </summary>
            public NamedDestinations2(DocumentCore root) : this(root, new PdfDictObject())
            {
            }

            private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeDocData)
            {
                throw new InvalidOperationException();
            }

            public EldeRaDocument Document
            {
                get
                {
                    return Catalog.Document;
                }
            }

            /// <summary>
            /// Live underlying dictionary. Writing to it directly skips the mirroring into the
            /// string map.
            /// </summary>
            public IDictionary<PdfName, IPdfObject> RawEntries
            {
                get
                {
                    return m_PdfObject.Dict;
                }
            }

            /// <summary>
            /// Null until EnsureDestinations finishes building the string map, so map edits that
            /// mirror into it need that map to exist.
            /// </summary>
            public NamedDestinationDictionary Destinations
            {
                get
                {
                    return Catalog.destinationDictionary;
                }
            }

            public IDictionary<PdfName, IDestination> Entries
            {
                get
                {
                    return destinationMap;
                }
            }

            /// <summary>
            /// Clears only the raw dictionary. NamedDestinationDictionary.ClearItems calls it after
            /// clearing its own items.
            /// </summary>
            public void ClearEntries()
            {
                m_PdfObject.Clear();
            }

            /// <summary>
            /// IDictionary adapter over RawEntries that casts each stored value to IDestination.
            /// Edits are mirrored into the string map through its NameEntry methods, which write
            /// its items directly and so do not write back here.
            /// </summary>
            private protected class NamedDestinationMap : IDictionary<PdfName, IDestination>
            {
                public readonly NamedDestinations2 Owner;

                public NamedDestinationMap(NamedDestinations2 dests)
                {
                    Owner = dests;
                }

                public IDestination this[PdfName key]
                {
                    get
                    {
                        // The stored value must implement IDestination, or this cast throws.
                        return (IDestination)Owner.RawEntries[key];
                    }
                    set
                    {
                        // The raw entry is written first, then the same key and value are mirrored
                        // into the string map.
                        Owner.RawEntries[key] = (IPdfObject)value;
                        Owner.Destinations.LoadNameEntry(key, value);
                    }
                }

                public ICollection<PdfName> Keys
                {
                    get
                    {
                        return Owner.RawEntries.Keys;
                    }
                }

                public ICollection<IDestination> Values
                {
                    get
                    {
                        // Returns a new list, so later edits to the dictionary are not reflected
                        // in it.
                        ICollection<IPdfObject> values = Owner.RawEntries.Values;
                        List<IDestination> list = new List<IDestination>(values.Count);
                        foreach (IPdfObject value in values)
                        {
                            list.Add((IDestination)value);
                        }
                        return list;
                    }
                }

                public int Count
                {
                    get
                    {
                        return Owner.RawEntries.Count;
                    }
                }

                public bool IsReadOnly
                {
                    get
                    {
                        return false;
                    }
                }

                /// <summary>
                /// Adds to the raw dictionary and then mirrors into the string map.
                /// </summary>
                public void Add(PdfName key, IDestination value)
                {
                    Owner.RawEntries.Add(key, (IPdfObject)value);
                    Owner.Destinations.AddNameEntry(key, value);
                }

                /// <summary>
                /// The KeyValuePair overloads of Add, Contains and Remove all throw
                /// NotSupportedException.
                /// </summary>
                public void Add(KeyValuePair<PdfName, IDestination> item)
                {
                    throw new NotSupportedException();
                }

                /// <summary>
                /// Mirrored names are removed while the raw keys still exist; clearing the raw
                /// dictionary first would leave no keys to remove.
                /// </summary>
                public void Clear()
                {
                    Owner.Destinations.RemoveNameEntries(Owner.RawEntries.Keys);
                    Owner.RawEntries.Clear();
                }

                public bool Contains(KeyValuePair<PdfName, IDestination> item)
                {
                    throw new NotSupportedException();
                }
 
                public bool ContainsKey(PdfName key)
                {
                    return Owner.RawEntries.ContainsKey(key);
                }
                  
                /// <summary>
                /// Writes one pair per entry starting at arrayIndex. Example: three entries with
                /// arrayIndex 2 fill slots 2, 3 and 4.
                /// </summary>
                public void CopyTo(KeyValuePair<PdfName, IDestination>[] array, int arrayIndex)
                {
                    foreach (var pair in Owner.RawEntries)
                    {
                        array[arrayIndex++] = new KeyValuePair<PdfName, IDestination>(pair.Key, (IDestination)pair.Value);
                    }
                }

                public IEnumerator<KeyValuePair<PdfName, IDestination>> GetEnumerator()
                {
                    return new DestinationEnumerator(Owner.RawEntries);
                }

                public bool Remove(PdfName key)
                {
                    // The string map is touched only when the raw dictionary actually held the
                    // key.
                    bool removed = Owner.RawEntries.Remove(key);
                    if (removed)
                    {
                        Owner.Destinations.RemoveNameEntry(key);
                    }
                    return removed;
                }

                public bool Remove(KeyValuePair<PdfName, IDestination> item)
                {
                    throw new NotSupportedException();
                }

                /// <summary>
                /// Outputs null and returns false for a missing key.
                /// </summary>
                public bool TryGetValue(PdfName key, out IDestination value)
                {
                    IPdfObject iValue;
                    if (Owner.RawEntries.TryGetValue(key, out iValue))
                    {
                        value = (IDestination)iValue;
                        return true;
                    }
                    value = null;
                    return false;
                }

                IEnumerator IEnumerable.GetEnumerator()
                {
                    return new DestinationEnumerator(Owner.RawEntries);
                }

                /// <summary>
                /// Enumerates the raw pairs and casts each value to IDestination as it advances.
                /// </summary>
                class DestinationEnumerator : IEnumerator<KeyValuePair<PdfName, IDestination>>
                {
                    IEnumerator<KeyValuePair<PdfName, IPdfObject>> source;
                    KeyValuePair<PdfName, IDestination> _current;

                    public DestinationEnumerator(IEnumerable<KeyValuePair<PdfName, IPdfObject>> dict)
                    {
                        source = dict.GetEnumerator();
                    }

                    public KeyValuePair<PdfName, IDestination> Current
                    {
                        get
                        {
                            return _current;
                        }
                    }

                    object IEnumerator.Current
                    {
                        get
                        {
                            return _current;
                        }
                    }

                    public void Dispose()
                    {
                    }

                    /// <summary>
                    /// After the last element, Current becomes a default pair with null key and
                    /// value.
                    /// </summary>
                    public bool MoveNext()
                    {
                        bool next = source.MoveNext();
                        if (next)
                        {
                            _current = new KeyValuePair<PdfName, IDestination>(source.Current.Key, (IDestination)source.Current.Value);
                        }
                        else
                        {
                            _current = new KeyValuePair<PdfName, IDestination>(); 
                        }
                        return next;
                    }

                    /// <summary>
                    /// Resets the source and clears Current.
                    /// </summary>
                    public void Reset()
                    {
                        source.Reset();
                        _current = new KeyValuePair<PdfName, IDestination>();
                    }
                }
            }
        }

        /// <summary>
        /// String-keyed observable map merging the catalog Dests dictionary and the Names Dests
        /// tree. The constructor copies both with IsLoading set, so the overrides do not write
        /// back. Tree entries come second and win on duplicate keys. Adds and sets go to one store,
        /// chosen by UseDestinationTree; removals and clears go to both.
        /// </summary>
        internal class NamedDestinationDictionary : ObservableDictionary<string, IDestination>
        {
            /// <summary>
            /// Selector used with m_Flags to back IsLoading.
            /// </summary>
            private protected const int BuildingFlag = 2;
            private protected const int SyncFlag = 2;

            public readonly DocumentCore Catalog;
            NamedDestinations2 destinations;
            NamedDestinations destinationTree;

            public NamedDestinationDictionary(DocumentCore catalog)
            {
                Catalog = catalog;
                // These property reads call EnsureDestinations again, which returns at once
                // because namedDestinations is already set.
                destinations = catalog.NamedDestinations;
                destinationTree = catalog.NamesTree.DestinationTree;

                BeginUpdate();
                IsLoading = true;
                foreach (var p in destinations.RawEntries)
                {
                    this[p.Key.AsString()] = (IDestination)p.Value;
                }
                // Loaded after the catalog Dests entries, so a key present in both ends up holding
                // the tree's value.
                foreach (var p in destinationTree.k)
                {
                    this[p.Key.AsString()] = p.Value;
                }
                IsLoading = false;
                EndUpdate();
            }

            private protected bool IsLoading
            {
                get { return BitFlags.f(m_Flags, BuildingFlag); }
                set { BitFlags.g(ref m_Flags, BuildingFlag, value); }
            }
        
            /// <summary>
            /// Picks where new entries go. A non-empty tree wins, then a non-empty Dests
            /// dictionary, then the document's WriteNamedDestinationsToNames setting. Example: both
            /// empty and the setting true means the tree is used.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            protected bool UseDestinationTree()
            {
                if (destinationTree.k.Count > 0)
                {
                    return true;
                }

                if (destinations.Count() > 0)
                {
                    return false;
                }

                return Document.WriteNamedDestinationsToNames;
            }

            /// <summary>
            /// Stores the item, then, unless loading, writes it to the chosen store: as a PdfString
            /// key in the tree or as a PdfName key in the Dests dictionary.
            /// </summary>
            protected override void AddItem(string key, IDestination value)
            {
                base.AddItem(key, value);

                if (!IsLoading)
                {
                    if (UseDestinationTree())
                    {
                        destinationTree.k[PdfString.FromString(key)] = value;
                    }
                    else
                    {
                        ((IPdfDict)destinations).Set(PdfName.GetOrCreate(key), (IPdfObject)value);
                    }
                }
            }

            /// <summary>
            /// Same write-through as AddItem, for replacing an existing key.
            /// </summary>
            protected override void SetItem(string key, IDestination value)
            {
                base.SetItem(key, value);

                if (!IsLoading)
                {
                    if (UseDestinationTree())
                    {
                        destinationTree.k[PdfString.FromString(key)] = value;
                    }
                    else
                    {
                        ((IPdfDict)destinations).Set(PdfName.GetOrCreate(key), (IPdfObject)value);
                    }
                }
            }

            /// <summary>
            /// Removes the key from both stores, since either may hold it, and only when this map
            /// actually had it.
            /// </summary>
            protected override bool RemoveItem(string key)
            {
                bool removed = base.RemoveItem(key);

                if (removed && !IsLoading)
                {
                    destinationTree.k.Remove(PdfString.FromString(key));
                    destinations.Remove(PdfName.GetOrCreate(key));
                }

                return removed;
            }

            /// <summary>
            /// Empties both stores as well, unless loading.
            /// </summary>
            protected override void ClearItems()
            {
                base.ClearItems();

                if (!IsLoading)
                {
                    destinationTree.k.Clear();
                    destinations.ClearEntries();
                }
            }

            /// <summary>
            /// The NameEntry and StringEntry methods edit m_Items directly and bypass the
            /// overrides, so updates from the store side do not loop back into the stores. Load and
            /// Add both overwrite an existing key.
            /// </summary>
            public void LoadNameEntry(PdfName key, IDestination value)
            {
                m_Items[key.AsString()] = value;
            }

            public void AddNameEntry(PdfName key, IDestination value)
            {
                m_Items[key.AsString()] = value;
            }

            public void RemoveNameEntry(PdfName key)
            {
                m_Items.Remove(key.AsString());
            }

            public void RemoveNameEntries(ICollection<PdfName> keys)
            {
                foreach (var key in keys)
                {
                    m_Items.Remove(key.AsString());
                }
            }

            /// <summary>
            /// Counterparts taking PdfString keys; the keys are converted to string the same way.
            /// </summary>
            public void LoadStringEntry(PdfString key, IDestination value)
            {
                m_Items[key.AsString()] = value;
            }

            public void AddStringEntry(PdfString key, IDestination value)
            {
                m_Items[key.AsString()] = value;
            }

            public void RemoveStringEntry(PdfString key)
            {
                m_Items.Remove(key.AsString());
            }

            public void RemoveStringEntries(ICollection<PdfString> keys)
            {
                foreach (var key in keys)
                {
                    m_Items.Remove(key.AsString());
                }
            }

            public EldeRaDocument Document
            {
                get
                {
                    return Catalog.Document;
                }
            }
        }

        /// <summary>
        /// Wrapper over the catalog Names dictionary, with the Dests tree and EmbeddedFiles wrapped
        /// on first access.
        /// </summary>
        internal class NamesDictionary : PdfDictWrapper
        {
            public readonly DocumentCore Catalog;

            /// <summary>
            /// The catalog is taken from doc.Core.
            /// </summary>
            static internal NamesDictionary Load(EldeRaDocument doc, IPdfDict names)
            {
                return new NamesDictionary(doc.Core, names);
            }

            private NamesDictionary(DocumentCore root, IPdfDict dict) : base(dict)
            {
                Catalog = root;
            }

            public NamesDictionary(DocumentCore root) : this(root, new PdfDictObject())
            {
            }

            private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeDocData)
            {
                throw new InvalidOperationException();
            }

            internal override bool Empty
            {
                get
                {
                    return base.Empty;
                }
            }

            public EldeRaDocument Document
            {
                get
                {
                    return Catalog.Document;
                }
            }

            NamedDestinations destinationTree;
            /// <summary>
            /// The field is assigned before EnsureDestinations runs. That call builds
            /// NamedDestinationDictionary, which reads this property again, and the set field makes
            /// the read return at once instead of recursing.
            /// </summary>
            public NamedDestinations DestinationTree
            {
                get
                {
                    if (destinationTree == null)
                    {
                        destinationTree = global::GrapeCity.Documents.OpenType.NamedDestinations.FromDictionaryEntry(Document, m_PdfObject, PdfName.Std.Dests);
                        Catalog.EnsureDestinations();
                    }
                    return destinationTree;
                }
            }

            AssetMap embeddedFiles;
            /// <summary>
            /// Cached after the first access, built from the EmbeddedFiles entry.
            /// </summary>
            public AssetMap EmbeddedFiles
            {
                get
                {
                    if (embeddedFiles == null)
                    {
                        embeddedFiles = AssetMap.FromNamedEntry(Document, m_PdfObject, PdfName.Std.EmbeddedFiles);
                    }
                    return embeddedFiles;
                }
            }

            /// <summary>
            /// True when the built tree has entries. Without one, this only checks that a Dests key
            /// exists, so an empty Dests entry still gives true.
            /// </summary>
            public bool HasDestinations()
            {
                if (destinationTree != null && destinationTree.k.Count > 0)
                {
                    return true;
                }

                return m_PdfObject.ContainsKey(PdfName.Std.Dests);
            }
        }
    }
}
