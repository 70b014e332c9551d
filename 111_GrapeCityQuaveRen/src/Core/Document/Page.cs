/*
 * Holds one rendered page of a report as an ordered list of canvas drawing records, plus its size
 * in inches, margins, fonts, bookmarks, annotations and a tag value, and reads and writes it in a
 * binary record format. A page can stand alone with its own fonts and resource manager, or join a
 * pages collection: MergeInto moves its resourced items into the shared resource manager, remaps
 * SelectFont indexes into the shared font list and then sets Pages. Evaluation state is kept in
 * one struct that rendering, saving and loading all use; Render draws the evaluation overlay after
 * the content, and formats below 3 get a temporary watermark block that Save appends and then
 * removes. Text search keeps a cursor into the items that SearchInit, SearchText and
 * ClearTextSelection move between calls. The nested persister writes a separate, simpler layout
 * for pages owned by a collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.ZLib;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using DocumentResources = GrapeCity.QuaveRen.Core.Document.Resources;

#nullable enable
namespace GrapeCity.QuaveRen.Core.Document
{
    /// <summary>
    /// Represents a page object. Contains read-only information about the page.
    /// </summary>
    public class Page :
      IDisposable,
      ICloneable,
      ICanvasItemsModifier
    {
        /// <summary>
        /// Line height in inches per evaluation message line; Save sizes the watermark for formats
        /// below 3 as line count times this, so a three-line message is 1.5 inches tall.
        /// </summary>
        private const float EvaluationStringHeight = 0.5f;
        private bool _disposed;
        /// <summary>
        /// Page size stored in inches whatever Units is; Width and Height convert through
        /// DeviceInfo on every get and set.
        /// </summary>
        private SizeF _sizePage = SizeF.Empty;
        private PageOrientation _orientation = PageOrientation.Default;
        private Margins _margins;
        private CanvasItemCollection? _canvasItems;
        private ArrayList _bookmarks;
        private VariantValue _objTag;
        private Guid _aGuid;
        /// <summary>
        /// Format version of the last Save, Load or CreateCanvasItemStream; CreateCanvasRecords
        /// parses items with it, so it must be set before records are read.
        /// </summary>
        private short _fileVersion;
        /// <summary>
        /// _compress asks Save to compress the record block, while _compressed holds the flag bit
        /// read by Load and tells CreateCanvasRecords to expand the block first.
        /// </summary>
        private bool _compress;
        private bool _compressed;
        /// <summary>
        /// Cursor into _canvasItems for text search; -1 means no search is in progress and makes
        /// the next SearchText start over through SearchInit.
        /// </summary>
        private int _searchCanvasItemsIndex;
        /// <summary>
        /// Load accepts a page record marked with either of these two identifiers, while Save
        /// always writes AGuidV2.
        /// </summary>
        private static readonly Guid AGuidV1 = new Guid(2451055472U, (ushort)1329, (ushort)4561, (byte)169, (byte)47, (byte)0, (byte)96, (byte)8, (byte)28, (byte)67, (byte)217);
        private static readonly Guid AGuidV2 = new Guid(1374208, (short)29873, (short)18087, (byte)144, (byte)96, (byte)221, (byte)217, (byte)101, (byte)51, (byte)6, (byte)249);
        /// <summary>
        /// Record format version written after the identifier; its high bit (32768) marks a
        /// compressed record block.
        /// </summary>
        private short _nVersion = 12;
        private ResourceManager? _resources;
        /// <summary>
        /// These sizes match the literals Save adds to the record block length when it writes the
        /// leading 32-bit size.
        /// </summary>
        private const short NGuidSize = 16;
        private const short NVersionSize = 16;
        private const short NPageDimensionSize = 4;
        private const short NFudgeSize = 128;
        /// <summary>
        /// Passed as the third formatting argument of the evaluation message.
        /// </summary>
        private const string SalesEmail = "sales@vendor.example";
        
        #region properties

        /// <summary>
        /// Gets or sets the collection of annotation objects on this page.
        /// </summary>
        public AnnotationCollection Annotations
        {
            get
            {
                // Built on first access, with PageRect in pixels taken from the inch page size at
                // that moment; Save writes annotation records only once this field exists.
                if (_annotations == null)
                    _annotations = new AnnotationCollection
                    {
                        PageRect = new RectangleF(
                            0, 0,
                            DeviceInfo.ConvertInchesToUnitsY(Units.Pixels, _sizePage.Width),
                            DeviceInfo.ConvertInchesToUnitsY(Units.Pixels, _sizePage.Height))
                    };
                return _annotations;
            }
            set { }
        }

        /// <summary>
        /// Collection of fonts that the page uses.
        /// </summary>
        public FontsCollection Fonts
        {
            get
            {
                // Created on demand, so the getter never returns null; after MergeInto or Overlay
                // it can refer to a font list shared with other pages.
                if (_fonts == null)
                    _fonts = new FontsCollection();
                return _fonts;
            }
            set { _fonts = value; }
        }

        /// <summary>
        /// Gets read-only CanvasItemCollection.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CanvasItemCollection? EvalItems
        {
            get
            {
                // Built lazily only for evaluation pages; for other pages it stays null unless
                // FillCloneCore copied a list in.
                if (IsEval && _evaluationItems == null)
                    SetEvalItemsCollection();
                return _evaluationItems;
            }
        }

        #endregion
        /// <summary>
        /// The container of information about presentation device.
        /// </summary>
        /// <remarks>
        /// Effectively the common instance of DeviceInfo class occurs (default) which
        /// is used for renderer devices. However for the page preview actual device size
        /// is known, therefore the protected derrived class can provide its own instance 
        /// of DeviceInfo class.
        /// </remarks>
        protected internal virtual DeviceInfo DeviceInfo { get; } = GrapeCity.QuaveRen.Core.Document.DeviceInfo.Default;

        /// <summary>
        /// Identity of the page: a new GUID for each constructed page, restored from the stream
        /// only by the nested persister.
        /// </summary>
        private Guid _innerIndex = Guid.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public Page()
        {
            // Defaults are an 8.5 x 11 inch page with one-inch margins, units in inches and no
            // evaluation message.
            _innerIndex = Guid.NewGuid();
            _sizePage.Width = 8.5f;
            _sizePage.Height = 11f;
            _margins = new Margins(1f, 1f, 1f, 1f);
            // The collection gets this page as owner; FillCloneCore and the loaders rely on
            // _canvasItems existing right after construction.
            _canvasItems = new CanvasItemCollection(this);
            _bookmarks = new ArrayList();
            _orientation = PageOrientation.Default;
            _objTag = new VariantValue();
            Units = Units.Inches;
            _evalMessageInfo = default;
        }

        /// <summary>
        /// Dispose the memory
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Mutation for clone
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FillCloneCore(Page clone)
        {
            // The clone gets a fresh resource manager, and resourced items below are cloned
            // against it rather than against this page's manager.
            clone._resources = new ResourceManager();
            if (_evaluationItems != null)
            {
                // Evaluation overlay items are copied one by one into a list owned by the clone.
                clone._evaluationItems = new CanvasItemCollection(clone);
                foreach (var item in _evaluationItems)
                    clone._evaluationItems.Add(item.Clone());
            }
            if (_canvasItems != null)
                foreach (var item in _canvasItems)
                {
                    if (item is ResourcedCanvasItem rci)
                        clone._canvasItems!.Add((CanvasItem)rci.Clone(clone.Resources));
                    else
                        clone._canvasItems!.Add(item.Clone());
                }
            // A new list holding the same Bookmark objects, so adding or removing bookmarks on one
            // page leaves the other's list unchanged while the bookmarks themselves are shared.
            clone._bookmarks = new ArrayList(_bookmarks);
            clone._compress = _compress;
            // Struct copy of level, bounds and message; the message array reference is the same in
            // both pages.
            clone._evalMessageInfo = _evalMessageInfo;
            clone._fileVersion = _fileVersion;
            clone._aGuid = _aGuid;
            clone._margins = _margins.Clone() as Margins;
            clone._searchCanvasItemsIndex = _searchCanvasItemsIndex;
            clone._nVersion = _nVersion;
            clone._objTag = _objTag.Clone() as VariantValue;
            clone._orientation = _orientation;
            // Fonts are re-added to a new collection so the clone has its own list, holding the
            // same font entries.
            if (_fonts != null)
            {
                clone._fonts = new FontsCollection();
                foreach (object item in _fonts)
                    ((IList)clone._fonts).Add(item);
            }
            // Identifier is not copied, so the clone keeps the new GUID from its own constructor.
            clone._sizePage = new SizeF(_sizePage.Width, _sizePage.Height);
        }

        /// <summary>
        /// Similar to MemberwiseClone()
        /// </summary>
        public virtual object Clone()
        {
            // Goes through the public constructor so the clone has a canvas item collection,
            // default state and its own Identifier before FillCloneCore overwrites the copied
            // fields.
            Page page = new Page();
            FillCloneCore(page);
            return page;
        }

        /// <summary>
        /// Builds the evaluation overlay that Render draws after the page content: reset context,
        /// red text, the message font, left alignment, the message in EvaluationBounds, then a
        /// final reset so later drawing starts from a clean context.
        /// </summary>
        internal void SetEvalItemsCollection()
        {
            if (!IsEval)
                return;
            var strMessage = DocumentResources.oa;
            _evaluationItems = new CanvasItemCollection(this);
            _evaluationItems.Add(new ResetContext());
            _evaluationItems.Add(new ForeColor(Color.Red));
            // Adds the message font to this page's font list; the returned index is what the
            // SelectFont record refers to.
            short num = (short)Fonts.Add(new Font(strMessage, 9f));
            _evaluationItems.Add(new SelectFont(num));
            _evaluationItems.Add(new Align(TextAlignment.Left));
            // EvaluationMessage returns a copy of the stored lines, or an empty array when no
            // message was set.
            _evaluationItems.Add(new DrawText2(EvaluationMessage!, EvaluationBounds.Left, EvaluationBounds.Top, EvaluationBounds.Width,
              EvaluationBounds.Height));
            _evaluationItems.Add(new ResetContext());
        }

        /// <summary>
        /// Refreshes this page in the pages cache.
        /// </summary>
        public void RefreshPageInTheCache()
        {
            // Looks this page up by Identifier in the owning collection and discards the result;
            // requires the page to belong to a collection.
            _pages!.GetPageByIdentifier(Identifier);
        }

        /// <summary>
        /// Assumes the collection assigned to Pages is a PageChangeNotifier; with no collection the
        /// cast yields null.
        /// </summary>
        private PageChangeNotifier PagesInternal => (PageChangeNotifier)_pages!;

        /// <summary>
        /// A collection of all pages in the report.
        /// </summary>
        public IPagesCollection<Page> Pages
        {
            get { return _pages!; }
            private set
            {
                // Assigning a collection reconciles evaluation levels both ways: a page with a
                // higher level raises the collection's level, and a page with a lower level gets
                // its watermark set up at the collection's level. For example, an Evaluation page
                // joining a collection at None lifts the collection to Evaluation, while a None
                // page joining an Evaluation collection calls PutCopyright(false).
                _pages = value;
                if (null == _pages)
                    return;
                if ((int)_evalMessageInfo.Level > (int)PagesInternal.Eval)
                {
                    PagesInternal.Eval = _evalMessageInfo.Level;
                }
                else
                {
                    if ((int)_evalMessageInfo.Level < (int)PagesInternal.Eval)
                        PutCopyright(PagesInternal.Eval == EvaluationLevel.ProfessionalEditionRequired);
                }
            }
        }

        /// <summary>
        /// Gets user preferences.
        /// </summary>
        public UserPreferences UserPreferences
        {
            // Falls back to the owning document's preferences on first read and caches them; while
            // no document is reachable the field stays null and later reads try again.
            get => (_userPreferences ??= Pages?.Document?.UserPreferences)!;
            set => _userPreferences = value;
        }

        private UserPreferences? _userPreferences;

        /// <summary>
        /// Attaches the page to a collection in a fixed order: resources are merged while the page
        /// still points at its own manager, fonts are remapped before the shared list replaces the
        /// page's list, and only then is Pages set, which also reconciles evaluation levels.
        /// </summary>
        internal void MergeInto(IPagesCollection<Page> pages)
        {
            if (pages == null)
            {
                throw new ArgumentNullException(nameof(pages));
            }

            // Requires the collection to be a PageChangeNotifier for its shared resource manager.
            MergeResourcesInto(((PageChangeNotifier)pages).Resources);
            RemapFontIndexes(pages.Fonts);
            Pages = pages;
        }

        [XmlIgnore]
        internal ResourceManager Resources
        {
            // Created on first access; assigning a different manager calls Clear on the previous
            // one before replacing it, and assigning the same instance does nothing.
            get => _resources ??= new ResourceManager();
            set
            {
                if (!ReferenceEquals(_resources, value))
                {
                    _resources?.Clear();
                    _resources = value;
                }
            }
        }

        /// <summary>
        /// Lets other classes in the assembly read and move the search cursor; -1 means no search
        /// in progress.
        /// </summary>
        internal int SearchCanvasItemsIndex
        {
            get => _searchCanvasItemsIndex;
            set => _searchCanvasItemsIndex = value;
        }

        /// <summary>
        /// Determines whether is is an evaluation copy.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsEval => _evalMessageInfo.Level > EvaluationLevel.None;

        /// <summary>
        /// Determines whether is is a professional copy.
        /// </summary>
        public bool IsPro => _evalMessageInfo.Level == EvaluationLevel.ProfessionalEditionRequired;

        /// <summary>
        /// Gets the evaluation message for the page.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string[] EvaluationMessage => (_evalMessageInfo.Message != null) ? (string[])_evalMessageInfo.Message.Clone() : new string[0];

        /// <summary>
        /// Gets the evaluation bounds for the page.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF EvaluationBounds => _evalMessageInfo.Bounds;

        /// <summary>
        /// Gets or sets the orientation of the page.
        /// </summary>
        public PageOrientation Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        /// <summary>
        /// Gets the page size.
        /// </summary>
        public SizeF Size => _sizePage;

        /// <summary>
        /// Returns this Page's margins.
        /// </summary>
        public Margins Margins => _margins ?? (_margins = new Margins(1f, 1f, 1f, 1f));

        /// <summary>
        /// Flags whether Page content should be compressed.
        /// </summary>
        public bool Compress
        {
            get { return _compress; }
            set { _compress = value; }
        }

        /// <summary>
        /// Measurement units.
        /// </summary>
        public Units Units { get; set; }

        /// <summary>
        /// Gets the width of the page in measurement units.
        /// </summary>
        public float Width
        {
            // Converts the stored inch width to the current Units on read and back to inches on
            // write; with Units in inches, 8.5 is returned unchanged.
            get => DeviceInfo.ConvertInchesToUnitsX(this.Units, this._sizePage.Width);
            set => this._sizePage.Width = this.DeviceInfo.ConvertUnitsToInchesX(this.Units, value);
        }

        /// <summary>
        /// Gets the height of the page in measurement units.
        /// </summary>
        public float Height
        {
            get => DeviceInfo.ConvertInchesToUnitsY(this.Units, this._sizePage.Height);
            set => this._sizePage.Height = this.DeviceInfo.ConvertUnitsToInchesY(this.Units, value);
        }

        /// <summary>
        /// A read-only collection of the CanvasItems in the page.
        /// </summary>
        public IList<CanvasItem> CanvasItems => _canvasItems!.GetReadOnlyList();

        /// <summary>
        /// A collection of the CanvasItems in the page.
        /// </summary>
        protected internal IList<CanvasItem> CanvasItemsInternal => _canvasItems!;

        /// <summary>
        /// A collection of the bookmarks of the page.
        /// </summary>
        public IList Bookmarks => _bookmarks;
        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are ignored once _disposed is set.
            if (_disposed)
                return;
            // With disposing false only the flag is set and managed state is left alone.
            if (disposing)
            {
                if (_canvasItems != null)
                {
                    _canvasItems.Dispose();
                    _canvasItems = null;
                }
                // The resource manager is disposed only for a standalone page; once attached to a
                // collection it is the shared manager and stays alive for the other pages.
                if (_resources != null && null == Pages)
                {
                    _resources.Dispose();
                    _resources = null;
                }
                if (_bookmarks != null)
                {
                    _bookmarks.Clear();
                    _bookmarks = null;
                }
                if (_margins != null)
                    _margins = null;
                if (_objTag != null)
                {
                    _objTag.Reset();
                    _objTag = null;
                }
            }
            // From here on Generation reports -1.
            _disposed = true;
        }

        /// <summary>
        /// Compares items position by position through their ToString text and returns the first
        /// index where they differ. Comparison stops at the shorter list, and when no difference is
        /// found the result is 0, the same as a difference at index 0. Lists whose texts match at 0
        /// and 1 but differ at 2 return 2.
        /// </summary>
        internal int GetDiffIndex(Page pageInput)
        {
            int num = 0;
            int count1 = _canvasItems!.Count;
            int count2 = pageInput._canvasItems!.Count;
            for (int index = 0; index < count1 && index < count2; ++index)
            {
                CanvasItem canvasItem1 = _canvasItems[index];
                CanvasItem canvasItem2 = pageInput._canvasItems[index];
                string str1 = canvasItem1.ToString();
                string str2 = canvasItem2.ToString();
                if (string.Compare(str1, str2) != 0)
                {
                    num = index;
                    break;
                }
            }
            return num;
        }

        /// <summary>
        /// Moves this page onto another font list: Merge returns an old-to-new index table and each
        /// SelectFont whose index lies inside the table is rewritten. With a table {3, 0}, a
        /// SelectFont using font 1 becomes font 0 and one using font 5 is left as is. Returns early
        /// when both lists are the same instance or Merge yields no table, and in the no-table case
        /// the page keeps its own list.
        /// </summary>
        internal void RemapFontIndexes(FontsCollection fontsPages)
        {
            if (ReferenceEquals(this.Fonts, fontsPages))
                return;
            if (this.Fonts == null)
            {
                this.Fonts = fontsPages;
            }
            else
            {
                if (null == fontsPages)
                    return;
                short[] numArray = fontsPages.Merge(this.Fonts);
                if (numArray == null)
                    return;
                foreach (CanvasItem canvasItem in _canvasItems!)
                {
                    if (CanvasType.SelectFont == canvasItem.Type)
                    {
                        SelectFont selectFont = (SelectFont)canvasItem;
                        if (numArray.Length > selectFont.FontIndex)
                            selectFont.FontIndex = numArray[(int)selectFont.FontIndex];
                    }
                }
                // The shared list replaces the page's own only after the indexes were rewritten,
                // so every remapped SelectFont points into fontsPages.
                this.Fonts = fontsPages;
            }
        }

        /// <summary>
        /// Moves resourced items into the collection's manager: each one is replaced by a clone
        /// bound to pagesResources and its resource is removed from this page's manager, then the
        /// page adopts the shared manager. A page with no manager of its own simply adopts the
        /// shared one; a null target or the same instance changes nothing.
        /// </summary>
        internal void MergeResourcesInto(
          ResourceManager? pagesResources)
        {
            if (ReferenceEquals(_resources, pagesResources))
                return;
            if (null == pagesResources)
                return;
            if (_resources == null)
            {
                _resources = pagesResources;
            }
            else
            {
                // Items are replaced in place by index so drawing order is kept.
                for (int index = 0; index < CanvasItemsInternal.Count; ++index)
                {
                    if (CanvasItemsInternal[index] is ResourcedCanvasItem canvasItem1)
                    {
                        ResourcedCanvasItem canvasItem2 = (ResourcedCanvasItem)canvasItem1.Clone(pagesResources);
                        CanvasItemsInternal[index] = canvasItem2;
                        _resources.Remove(canvasItem1.Resource);
                    }
                }
                this._resources = pagesResources;
            }
        }
        /// <summary>
        /// Adds a Bookmark to this Page.
        /// </summary>
        /// <param name="theBookmark">the Bookmark</param>
        /// <returns>The Page index</returns>
        public int AddBookmark(Bookmark theBookmark)
        {
            // ArrayList.Add returns the bookmark's position in this page's list; unlike the
            // overload taking a string, no bookmark event is raised.
            return _bookmarks.Add(theBookmark);
        }

        /// <summary>
        /// Clears the selection on the item under the cursor when the cursor is in range, then sets
        /// the cursor to -1 so the next SearchText restarts from the first or last item.
        /// </summary>
        internal void ClearTextSelection()
        {
            if (_searchCanvasItemsIndex > -1 &&
              _searchCanvasItemsIndex < this._canvasItems!.Count)
            {
                this._canvasItems[this._searchCanvasItemsIndex]?.ClearTextSelection();
            }
            _searchCanvasItemsIndex = -1;
        }
        #region search
        /// <summary>
        /// Places the cursor on the first item for a forward search or the last for a reverse one
        /// and prepares that item; an empty page leaves the cursor untouched.
        /// </summary>
        internal void SearchInit(bool reverse)
        {
            if (this._canvasItems == null)
                return;
            if (this._canvasItems.Count == 0)
                return;
            if (!reverse)
            {
                this._searchCanvasItemsIndex = 0;
            }
            else
            {
                this._searchCanvasItemsIndex = this._canvasItems.Count - 1;
            }
            this._canvasItems[this._searchCanvasItemsIndex]?.SearchInit(reverse);
        }

        /// <summary>
        /// Walks items from the cursor in the search direction, asking each searchable item for its
        /// next match. On a hit the cursor stays on that item and offset gets its page offset, so
        /// the next call continues inside the same item; each newly reached searchable item gets
        /// SearchInit first. When the items run out the cursor is set to 0 and false is returned.
        /// </summary>
        internal bool SearchText(string strSearchString, bool matchWholeWord, bool matchCase,
          bool reverse, ref float offset)
        {
            if (this._canvasItems == null)
                return false;
            if (this._canvasItems.Count == 0)
                return false;
            // A cursor of -1, as left by ClearTextSelection, means start over from the end that
            // matches the direction.
            if (-1 == _searchCanvasItemsIndex)
                SearchInit(reverse);
            var num = this._canvasItems.Count;
            var canvasItem = this._canvasItems[this._searchCanvasItemsIndex];
            while (!reverse ? this._searchCanvasItemsIndex < num : this._searchCanvasItemsIndex >= 0)
            {
                if (canvasItem != null)
                {
                    if (canvasItem.IsTextSearchable &&
                        canvasItem.SearchText(strSearchString, matchWholeWord, matchCase, reverse))
                    {
                        offset = canvasItem.PageOffset();
                        return true;
                    }

                    if (!reverse)
                        ++this._searchCanvasItemsIndex;
                    else
                        --this._searchCanvasItemsIndex;
                    // Only an in-range index is read; once the cursor leaves the range the while
                    // condition ends the loop.
                    if (this._searchCanvasItemsIndex > -1 &&
                        this._searchCanvasItemsIndex < num)
                    {
                        canvasItem = this._canvasItems[this._searchCanvasItemsIndex];
                        if (canvasItem != null && canvasItem.IsTextSearchable)
                            canvasItem.SearchInit(reverse);
                    }
                }
            }
            this._searchCanvasItemsIndex = 0;
            return false;
        }
        #endregion

        /// <summary>
        /// The result starts from the first item found and grows to enclose every later item.
        /// </summary>
        internal RectangleF CalculateBounds()
        {
            // Only items of the listed drawing types carry bounds here; every other item, such as
            // SelectFont or ForeColor, is skipped, and a page with none of them returns
            // RectangleF.Empty. Texts at (1,1,2,1) and (4,3,1,1) give the union (1,1,4,3).
            RectangleF empty = RectangleF.Empty;
            bool hasBounds = false;
            foreach (CanvasItem canvasItem in _canvasItems!)
            {
                RectangleF rectangleF;
                switch (canvasItem.Type)
                {
                    case CanvasType.DrawText:
                        rectangleF = ((DrawText)canvasItem).Bounds;
                        break;
                    case CanvasType.DrawText2:
                        rectangleF = ((DrawText2)canvasItem).Bounds;
                        break;
                    case CanvasType.DrawTextLink:
                        rectangleF = ((DrawTextLink)canvasItem).Bounds;
                        break;
                    case CanvasType.IntersectClip:
                        rectangleF = ((IntersectClip)canvasItem).Rectangle;
                        break;
                    case CanvasType.EnhMeta:
                        rectangleF = ((EnhMeta)canvasItem).Bounds;
                        break;
                    case CanvasType.EnhMetaLink:
                        rectangleF = ((EnhMetaLink)canvasItem).Bounds;
                        break;
                    case CanvasType.JPEG:
                        rectangleF = ((JPEGImage)canvasItem).Bounds;
                        break;
                    case CanvasType.JPEGLink:
                        rectangleF = ((JPEGLink)canvasItem).Bounds;
                        break;
                    case CanvasType.PING:
                        rectangleF = ((PngImage)canvasItem).Bounds;
                        break;
                    case CanvasType.PINGLink:
                        rectangleF = ((PngLink)canvasItem).Bounds;
                        break;
                    case CanvasType.Rect:
                        rectangleF = ((Rect)canvasItem).Bounds;
                        break;
                    case CanvasType.FillRect:
                        rectangleF = ((FillRect)canvasItem).Bounds;
                        break;
                    default:
                        continue;
                }
                // The first bounded item seeds the result instead of being unioned with the empty
                // rectangle, which would pull the origin to (0,0).
                empty = hasBounds ? RectangleF.Union(empty, rectangleF) : rectangleF;
                hasBounds = true;
            }
            return empty;
        }

        /// <summary>
        /// Shifts every item by the same amount; page size and margins are unchanged.
        /// </summary>
        internal void Offset(float x, float y)
        {
            foreach (CanvasItem canvasItem in _canvasItems!)
                canvasItem.Offset(x, y);
        }

        /// <summary>
        /// Writes resources first and then every item into a fresh stream, rewound to 0 for the
        /// caller to read, and records fileVersion as the page's current format version. Resources
        /// already listed in savedResources are not written again.
        /// </summary>
        internal MemoryStream CreateCanvasItemStream(short fileVersion
          , IDictionary<int, int> savedResources 
          )
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream, Encoding.Unicode);
            this._fileVersion = fileVersion;
            this.SaveResources2Stream(this._fileVersion, writer, savedResources);
            for (int index = 0; index < _canvasItems!.Count; ++index)
                _canvasItems[index].Write(writer, _fileVersion);
            memoryStream.Position = 0L;
            return memoryStream;
        }

        /// <summary>
        /// Reads size bytes of record data and parses them, expanding them first if the compression
        /// flag from the last Load is set.
        /// </summary>
        internal void ReadCanvasStream(BinaryReader reader, int size, IImageConverterService imageConverterService)
        {
            var bytes = ReadBlock(reader, size);
            CreateCanvasRecords(new MemoryStream(bytes), imageConverterService);
        }

        /// <summary>
        /// Reads a block of at most count bytes. Negative sizes or sizes beyond int range are
        /// rejected as a bad format; on a seekable stream the count is cut to the bytes left, so a
        /// size of 1000 with 600 bytes remaining reads 600.
        /// </summary>
        private static byte[] ReadBlock(BinaryReader reader, long count)
        {
            if (count < 0 || count > int.MaxValue)
                throw new InvalidDataException("Invalid File Format, the block size is out of range");
            Stream stream = reader.BaseStream;
            if (stream.CanSeek)
                count = Math.Min(count, Math.Max(0L, stream.Length - stream.Position));
            return reader.ReadBytes((int)count);
        }

        /// <summary>
        /// Writes the page record: a 32-bit size, for versions above 3 the owned and referenced
        /// resource id lists, the identifier, the version with its compression bit, the
        /// uncompressed length and, when compressing, the compressed length, then page size,
        /// margins, canvas data, the tag value and tagged records ending in tag 0. Load mirrors
        /// this order once the caller has read the size.
        /// </summary>
        internal bool Save(BinaryWriter writer, short fileVersion, IDictionary<int, int> savedResources)
        {
            // Formats below 3 have no evaluation record, so the watermark is appended to the items
            // as drawing records and removed again at the end of this method.
            if (IsEval && fileVersion < 3)
            {
                var strText = BuildEvalMessage();
                // The block starts 1 inch in and 1 inch above the page bottom and spans the width
                // less 2 inches; a two-line message on an 8.5 x 11 page gets (1, 10, 6.5, 1.0).
                float height = strText.Length * EvaluationStringHeight;
                CopyrightOld(strText, 1f, _sizePage.Height - 1f, _sizePage.Width - 2f, height);
            }

            List<int> ownedResourceIds = new List<int>();
            List<int> referencedResourceIds = new List<int>();
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer1 = new BinaryWriter(memoryStream, Encoding.Unicode);

            // Resource data goes into the same buffer ahead of the items, so it is part of the
            // compressed block and of the written length.
            if (fileVersion > 3)
            {
                SaveResources2Stream(fileVersion, writer1, savedResources, ownedResourceIds, referencedResourceIds);
            }

            IEnumerable<CanvasItem> canvasItems = _canvasItems!.AsEnumerable();
            // Formats below 3 get WrapMode items rewritten and newer item types dropped.
            if (fileVersion < 3)
            {
                canvasItems = FilterItemsForRdfFormat20(canvasItems);
            }

            foreach (CanvasItem canvasItem in canvasItems)
            {
                canvasItem.Write(writer1, fileVersion);
            }

            // Size of the record body: the uncompressed buffer length plus 16 + 16 + 4 + 128
            // bytes, the values of the size constants above; a 1000-byte buffer gives 1164.
            uint uint32 = (uint)(memoryStream.Length + (long)16 + (long)16 + (long)4 + (long)128);
            writer.Write(uint32);

            if (fileVersion > 3)
            {
                writer.Write(ownedResourceIds.Count);
                foreach (object obj in ownedResourceIds)
                    writer.Write((int)obj);

                writer.Write(referencedResourceIds.Count);
                foreach (object i in referencedResourceIds)
                    writer.Write((int)i);
            }

            GuidStorage.Save(writer, AGuidV2);

            // The version is reset to 12 on every save so a flag bit from an earlier save or load
            // does not linger; with compression on, bit 32768 is added.
            this._nVersion = 12;
            long num = this._nVersion;
            if (this._compress)
            {
                num |= 32768L;
                this._nVersion = (short)num;
            }

            writer.Write(_nVersion);
            // Length before compression; Load reads it always and reads the second length only
            // when the flag bit is set.
            writer.Write((uint)memoryStream.Length);

            if (_compress)
            {
                // Compress returns a new stream, whose length is written as the compressed size.
                memoryStream = memoryStream.Compress();
                var compressedLength = (int)memoryStream.Length;
                writer.Write(compressedLength);
            }

            // Versions below 3 store the size as integer twips; later ones store the inch values
            // as floats.
            if (fileVersion < 3)
            {
                writer.Write(Globals.InchesToTwipsX(this._sizePage.Width));
                writer.Write(Globals.InchesToTwipsY(this._sizePage.Height));
            }
            else
            {
                writer.Write(this._sizePage.Width);
                writer.Write(this._sizePage.Height);
            }
            this._margins.Save(writer, fileVersion);
            // The canvas bytes follow page size and margins, which is where Load expects the
            // block.
            writer.Write(memoryStream.ToArray());
            memoryStream.Close();
            writer1.Close();
            this._objTag.Save(writer, fileVersion);

            // Tagged records follow, each a short tag and its payload, and tag 0 ends the list;
            // tag 2 holds the bookmarks and is written only for versions above 2.
            short num1 = 2;
            if (fileVersion > 2)
            {
                writer.Write(num1);
                var count = this._bookmarks.Count;
                writer.Write(count);
                // Bookmark payload version, written once before the bookmarks; Load reads it back
                // and passes it to each Bookmark.Load.
                writer.Write((short)161);

                for (int index = 0; index < count; ++index)
                    ((Bookmark)this._bookmarks[index]).Save(writer, 161);
            }

            num1 = 1;
            writer.Write(num1);
            writer.Write((int)this._orientation);
            if (_annotations != null)
            {
                num1 = 3;
                writer.Write(num1);
                // Annotations get the record version including the compression bit, the same value
                // Load reads into _nVersion and passes to Annotations.Load.
                this._annotations.Save(writer, (short)num);
            }

            // Tag 4 stores the evaluation flag, the message lines joined by ';' and the bounds,
            // for versions above 6; Load splits on ';' to get the lines back.
            if (IsEval && fileVersion > 6)
            {
                num1 = 4;
                writer.Write(num1);
                writer.Write(IsEval);
                writer.Write(string.Join(";", _evalMessageInfo.Message));
                writer.Write(_evalMessageInfo.Bounds.Left);
                writer.Write(_evalMessageInfo.Bounds.Top);
                writer.Write(_evalMessageInfo.Bounds.Width);
                writer.Write(_evalMessageInfo.Bounds.Height);
            }

            num1 = 0;
            writer.Write(num1);

            // only for backward compatibility: need to remove evaluation message from the end before saving 
            if (IsEval && fileVersion < 3)
            {
                var i = false;
                for (int index = _canvasItems!.Count - 1; index >= 0; --index)
                {
                    CanvasItem obj = _canvasItems[index];
                    if (obj is EvaluationEnd)
                        i = true;
                    if (i)
                        _canvasItems.RemoveAt(index);
                    if (obj is EvaluationStart)
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Lazily rewrites items for formats below 3: WrapMode becomes a WordWrap set item, or a
        /// release item when the mode is NoWrap; other types whose numeric value is below 41 pass
        /// unchanged and the rest are left out.
        /// </summary>
        internal IEnumerable<CanvasItem> FilterItemsForRdfFormat20(IEnumerable<CanvasItem> items)
        {
            foreach (CanvasItem canvasItem in items)
            {
                if (canvasItem.Type == CanvasType.WrapMode)
                {
                    bool flag = ((WrapModeItem)canvasItem).Mode != WrapModeItem.WrapMode.NoWrap;
                    yield return new WordWrap(flag ? CanvasType.WordWrapSet : CanvasType.WordWrapRelease);
                }
                else if ((int)canvasItem.Type < 41)
                    yield return canvasItem;
            }
        }

        /// <summary>
        /// Reads the record body that Save wrote after its leading size, so the caller must have
        /// consumed that size. Existing items are cleared first; fonts are not touched here.
        /// </summary>
        internal bool Load(BinaryReader reader, short fileVersion, IImageConverterService imageConverterService)
        {
            _fileVersion = fileVersion;
            _canvasItems!.Clear();
            if (fileVersion > 3)
            {
                // The resource id lists are read and skipped; resource data itself sits inside the
                // canvas block and is read with the items.
                int numberOfResourceIds = reader.ReadInt32();
                ReadBlock(reader, numberOfResourceIds * 4L);

                numberOfResourceIds = reader.ReadInt32();
                ReadBlock(reader, numberOfResourceIds * 4L);
            }

            this._aGuid = GuidStorage.Load(reader);
            // Any other identifier means the stream is not positioned at a page record.
            if (_aGuid != AGuidV2 && _aGuid != AGuidV1)
                throw new ApplicationException("Invalid File Format, the guids do not match");
            this._nVersion = reader.ReadInt16();
            // The high bit of the version marks a compressed block, and the flag stays set for
            // CreateCanvasRecords.
            this._compressed = ((int)this._nVersion & 32768) != 0;
            var uint32_1 = reader.ReadUInt32();
            var uint32_2 = 0U;
            // The compressed length is present only when the flag bit is set, mirroring Save.
            if (_compressed)
                uint32_2 = reader.ReadUInt32();
            if (_fileVersion < 3)
            {
                this._sizePage.Width = Globals.TwipsToInchesX(reader.ReadInt32());
                this._sizePage.Height = Globals.TwipsToInchesY(reader.ReadInt32());
            }
            else
            {
                this._sizePage.Width = reader.ReadSingle();
                this._sizePage.Height = reader.ReadSingle();
            }
            this._margins.Load(reader, this._fileVersion);
            byte[] bytes;
            // A compressed block is read by its compressed length and expanded in
            // CreateCanvasRecords; otherwise the uncompressed length is used.
            if (_compressed)
            {
                bytes = ReadBlock(reader, uint32_2);
            }
            else
            {
                bytes = ReadBlock(reader, uint32_1);
            }

            // Items are parsed into this page's own manager first; for a page already attached to
            // a collection MergeInto then moves them into the shared manager and remaps fonts.
            CreateCanvasRecords(new MemoryStream(bytes), imageConverterService);
            // to initialize resource manager of this page
            if (_pages != null)
                MergeInto(_pages);
            // A failed tag value read ends the load with false, leaving the items read so far in
            // place.
            if (!_objTag.Load(reader, _fileVersion))
                return false;

            // Tagged record loop: 0 ends it, 1 is orientation, 2 bookmarks with their own version,
            // 3 annotations, 4 evaluation info for versions above 6; unknown tags are skipped by
            // their stated length, and a negative length throws since the next record cannot be
            // located.
            uint num1;
            do
            {
                TaggedItemIO.ReadTaggedItemType(reader, out num1, out var num2);
                switch (num1)
                {
                    case 0:
                        continue;
                    case 1:
                        this._orientation = (PageOrientation)reader.ReadInt32();
                        continue;
                    case 2:
                        this._bookmarks.Clear();
                        int num3 = reader.ReadInt32();
                        short fileVersion1 = reader.ReadInt16();
                        for (int index = 0; index < num3; ++index)
                        {
                            Bookmark bookmark = new Bookmark();
                            bookmark.Load(reader, fileVersion1);
                            this._bookmarks.Add(bookmark);
                        }
                        continue;
                    case 3:
                        this.Annotations.Load(reader, this._nVersion);
                        continue;
                    case 4:
                        if (fileVersion <= 6)
                            break;
                        // Only the flag is stored, so a page saved at the professional level loads
                        // back as Evaluation.
                        _evalMessageInfo.Level = reader.ReadBoolean() ? EvaluationLevel.Evaluation : EvaluationLevel.None;
                        _evalMessageInfo.Message = reader.ReadString().Split(';');
                        _evalMessageInfo.Bounds = new RectangleF(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                        continue;
                    default:
                        if (num2 < 0)
                            throw new Exception("Unknown record with unknown length");
                        if (num2 > 0)
                        {
                            ReadBlock(reader, num2);
                            continue;
                        }
                        continue;
                }
            }
            while (num1 > 0U);

            // only for backward compatibility: need to remove evaluation message from the end
            if (IsEval && fileVersion < 3)
            {
                // Same reverse removal as in Save, dropping a watermark block that files below
                // version 3 carry as drawing records.
                bool i = false;
                for (int index = _canvasItems!.Count - 1; index >= 0; --index)
                {
                    CanvasItem obj = _canvasItems[index];
                    if (obj is EvaluationEnd)
                        i = true;
                    if (i)
                        _canvasItems.RemoveAt(index);
                    if (obj is EvaluationStart)
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Parses canvas items until the stream ends, expanding it first when the last Load saw the
        /// compression bit. ReadCanvasItem receives the page's current evaluation state; when it
        /// returns true while the page is not yet in evaluation mode, the page becomes Evaluation
        /// and later items are read with IsEval true.
        /// </summary>
        private bool CreateCanvasRecords(MemoryStream stream, IImageConverterService imageConverterService)
        {
            if (_compressed)
            {
                stream = stream.DeCompress();
            }

            BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
            long num = reader.BaseStream.Length;
            Stream baseStream = reader.BaseStream;
            while (baseStream.Position < num)
            {
                if (CanvasItemReader.ReadCanvasItem(_canvasItems!, reader, _fileVersion, IsEval, imageConverterService) && !IsEval)
                    _evalMessageInfo.Level = EvaluationLevel.Evaluation;
            }

            return true;
        }

        /// <summary>
        /// Removes from the manager the resource of every resourced item while leaving the items in
        /// the list; Load(Stream) calls it before dropping the manager.
        /// </summary>
        internal void RemoveResources()
        {
            foreach (CanvasItem canvasItem in _canvasItems!)
            {
                if (canvasItem is ResourcedCanvasItem rc)
                {
                    this.Resources.Remove(rc.Resource);
                }
            }
        }
        /// <summary>
        /// Add a bookmark at an offset to this page
        /// </summary>
        public int AddBookmark(string strBookmark, float offset)
        {
            // Unlike AddBookmark(Bookmark), this raises the collection's bookmark event when the
            // page belongs to one.
            Bookmark theBookmark = new Bookmark(strBookmark, offset);
            var i = _bookmarks.Add(theBookmark);
            PagesInternal?.TriggerBookmarkEvent(this);
            return i;
        }
        /// <summary>
        /// Watermark
        /// </summary>
        /// <param name="strText">strText</param>
        /// <param name="left">Left position</param>
        /// <param name="top">Top position</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        private void CopyrightOld(string[] strText, float left, float top, float width, float height)
        {
            // Appends the watermark wrapped in EvaluationStart and EvaluationEnd markers so Save
            // and Load can find and remove it, resetting the context before and after so
            // surrounding drawing is unaffected.
            var strMessage = DocumentResources.oa;
            CanvasItemsInternal.Add(new EvaluationStart());
            CanvasItemsInternal.Add(new ResetContext());
            CanvasItemsInternal.Add(new ForeColor(Color.Red));
            var count = Fonts.Count;
            short num = (short)Fonts.Add(new Font(strMessage, 9f));
            if ((int)num >= count)
                num = (short)(count - 1);
            CanvasItemsInternal.Add(new SelectFont(num));
            CanvasItemsInternal.Add(new DrawText2(strText, left, top, width, height));
            CanvasItemsInternal.Add(new ResetContext());
            CanvasItemsInternal.Add(new EvaluationEnd());
        }

        /// <summary>
        /// Overload that discards the owned and referenced id lists.
        /// </summary>
        private void SaveResources2Stream(
            short version,
            BinaryWriter writer,
            IDictionary<int, int> hashtable)
        {
            this.SaveResources2Stream(version, writer, hashtable, new List<int>(), new List<int>());
        }

        /// <summary>
        /// Writes each resource used by this page once per save session. savedResources maps
        /// resource id to use count across the pages saved so far: the first use writes the data
        /// and lists the id as owned, later uses only raise the count and list the id as referenced
        /// once per page. Image 7 on pages 1 and 2 is written with page 1 (count 1, owned) and only
        /// referenced by page 2 (count 2).
        /// </summary>
        private void SaveResources2Stream(
            short fileVersion,
            BinaryWriter recordWriter,
            IDictionary<int, int> savedResources,
            IList<int> ownedResourceIds,
            IList<int> referencedResourceIds)
        {
            // Without a shared dictionary nothing is written and the caller's lists stay empty.
            if (savedResources == null)
                return;
            if (_canvasItems == null)
                return;

            foreach (CanvasItem canvasItem in _canvasItems)
            {
                ResourcedCanvasItem rci;
                if ((rci = canvasItem as ResourcedCanvasItem) == null)
                    continue;
                InnerKey innerKey = this.Resources.LocateInnerKey(rci.Resource);
                // Items whose resource is not found in the manager are skipped.
                if (innerKey.IsEmpty)
                    continue;

                int num;
                if (!savedResources.TryGetValue(innerKey.Id, out num))
                {
                    savedResources[innerKey.Id] = 1;
                    _resources!.WriteResourceData(recordWriter, fileVersion, innerKey);   
                    ownedResourceIds.Add(innerKey.Id);
                    continue;
                }

                num++;
                savedResources[innerKey.Id] = num;
                if (!referencedResourceIds.Contains(innerKey.Id))
                {
                    referencedResourceIds.Add(innerKey.Id);
                    continue;
                }
            }
        }

        /// <summary>
        /// For debug only
        /// </summary>
        public override string ToString()
        {
            // Lists each item's text on its own line, separated by CRLF.
            StringBuilder stringBuilder = new StringBuilder();
            foreach (CanvasItem canvasItem in _canvasItems!)
                stringBuilder.AppendFormat("{0}\r\n", new object[1]
                {
          canvasItem
                });
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the contents of the Page as an array of strings.
        /// </summary>
        /// <returns> string[]</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string[] ToStrings()
        {
            // Fonts come first, then items, each numbered from 0 within its own group; two fonts
            // and three items give five entries, the items starting at slot 2 with the prefix "0
            // ".
            int fontCnt = this.Fonts.Count;
            int itemCnt = this._canvasItems!.Count;
            string[] strArray = new string[itemCnt + fontCnt];
            for (int index = 0; index < fontCnt; ++index)
            {
                var font = Fonts[index];
                strArray[index] = index + " Font: " + font;
            }
            for (int index = 0; index < itemCnt; ++index)
            {
                var item = this._canvasItems[index];
                strArray[index + fontCnt] = index + " " + item;
            }
            return strArray;
        }

        /// <summary>
        /// Overlay another page onto this page.
        /// </summary>
        public void Overlay(Page page)
        {
            // Makes the other page use this page's font list and rewrites its SelectFont indexes
            // first, so the copied items select the right fonts here; the other page is changed by
            // this call.
            page.RemapFontIndexes(this.Fonts);
            // Resets the drawing context so state left by this page's items does not carry into
            // the overlaid items.
            this._canvasItems!.Add(new ResetContext());
            foreach (CanvasItem canvasItem in page.CanvasItemsInternal)
            {
                // Resourced items are cloned against this page's manager so the copies do not
                // depend on the other page's resources.
                if (canvasItem is ResourcedCanvasItem rci)
                    _canvasItems!.Add((CanvasItem)rci.Clone(this.Resources));
                else
                    _canvasItems!.Add(canvasItem.Clone());
            }

            // The page keeps the higher of the two evaluation levels, taking the other page's
            // message and bounds along with it.
            if ((int)_evalMessageInfo.Level < (int)page._evalMessageInfo.Level)
                this._evalMessageInfo = page._evalMessageInfo;
        }
        /// <summary>
        /// for notification
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void WriteTextInfo(TextInfoItem textInfo)
        {
            // Adds straight to the underlying list, which is writable unlike CanvasItems.
            CanvasItemsInternal.Add(textInfo);
        }

        ///<summary>
        /// for control info
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ControlInfoBegin(ControlType controlType, string controlName, RectangleF bounds)
        {
            // ControlInfoEnd adds the matching closing record for this region.
            CanvasItemsInternal.Add(new ControlInfo(controlType, controlName, bounds));
        }

        ///<summary>
        /// for control info
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ControlInfoEnd()
        {
            CanvasItemsInternal.Add(new ControlInfoEnd());
        }

        ///<summary>
        /// for control info
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SectionInfoBegin(SectionType sectionType, string name)
        {
            // SectionInfoEnd adds the matching closing record for this section.
            CanvasItemsInternal.Add(new SectionInfo(sectionType, name));
        }

        ///<summary>
        /// for control info
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SectionInfoEnd()
        {
            CanvasItemsInternal.Add(new SectionInfoEnd());
        }

        /// <summary>
        /// The banner position comes from a resource string: exactly "Top" places it at the top,
        /// any other value at the bottom.
        /// </summary>
        private static Page.EvalBannerPositionType EvalBannerPosition => DocumentResources.ny == "Top" ?
          Page.EvalBannerPositionType.Top :
          Page.EvalBannerPositionType.Bottom;

        private string[] BuildEvalMessage()
        {
            var assembly = typeof(Page).Assembly;
            var copyright = this.GetCopyright(assembly);
            var strFormat = IsPro ? DocumentResources.ob : DocumentResources.nz;
            var major =
                MajorVersion == assembly?.GetName().Version.Major ? MajorVersion.ToString() : "Document";
            return string.Format(strFormat, major, copyright, SalesEmail).Split('\n');
        }

        private string? GetCopyright(Assembly? assembly)
        {
            var location = assembly?.Location;
            if (string.IsNullOrEmpty(location))
            {
                return null;
            }
            var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(location);
            return versionInfo?.LegalCopyright;
        }

        /// <summary>
        /// Creates evaluation message.
        /// </summary>
        /// <param name="docWidth">Document width.</param>
        /// <returns>Array of strings.</returns>
        protected virtual string[] BuildEvalMessage(float docWidth) => BuildEvalMessage();

        /// <summary>
        /// Gets the major version that is shown in the evaluation message.
        /// </summary>
        protected virtual int MajorVersion => typeof(Page).Assembly.GetName().Version.Major;

        /// <summary>
        /// Sets up the evaluation watermark of the page.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PutCopyright(bool pro)
        {
            // Raises the level to Evaluation or ProfessionalEditionRequired but never lowers it,
            // then recomputes message and bounds.
            var level = pro
                ? EvaluationLevel.ProfessionalEditionRequired
                : EvaluationLevel.Evaluation;
            if ((int)_evalMessageInfo.Level < (int)level)
                _evalMessageInfo.Level = level;

            // position of the message
            float evaluationStringTop = (EvalBannerPosition == Page.EvalBannerPositionType.Bottom) ? Height - 1f : 0.25f;
            // At the bottom the banner starts one unit above the page bottom, at the top 0.25
            // units down; a page shorter than one unit clamps it to 0. For an 8.5 x 11 inch page
            // with the banner at the bottom the bounds are (1, 10, 6.5, 0.5).
            if (evaluationStringTop <= 0)
                evaluationStringTop = 0;

            float evaluationStringHeight = 0.5f;
            // One unit of margin on each side; a page narrower than 2 units uses its full width
            // and, below, starts at 0, so a width of 1.5 gives (0, top, 1.5, 0.5).
            float evaluationStringWidth = Width - 2f;
            if (evaluationStringWidth <= 0)
                evaluationStringWidth = Width;

            RectangleF bounds = new RectangleF(1f, evaluationStringTop, evaluationStringWidth, evaluationStringHeight);
            // The virtual overload lets derived classes shape the text for the banner width.
            _evalMessageInfo.Message = BuildEvalMessage(bounds.Width);

            float top = bounds.Top;
            float left = bounds.Left;
            if ((Width - 2f) < 0)
                left = 0f;

            _evalMessageInfo.Bounds = new RectangleF(left, top, bounds.Width, evaluationStringHeight);
        }
        /// <summary>
        /// Clear all items in the canvas
        /// </summary>
        [SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Local")]
        public void ClearCanvasItems()
        {
            // Removes each item's resource from the manager and disposes the item before the list
            // is cleared.
            if (_canvasItems != null)
            {
                foreach (CanvasItem canvasItem in _canvasItems)
                {
                    if (canvasItem is ResourcedCanvasItem)
                        this.Resources.Remove((canvasItem as ResourcedCanvasItem)!.Resource);
                    canvasItem.Dispose();
                }
                _canvasItems.Clear();
            }
        }

        /// <summary>
        /// Clear the canvas, release all resources
        /// </summary>
        public void Clear()
        {
            ClearCanvasItems();
            _bookmarks?.Clear();
            if (Fonts != null)
            {
                // Fonts are cleared only for a standalone page; an attached page shares its font
                // list with the collection.
                if (null == Pages)
                    Fonts.Clear();
            }
            _objTag?.Reset();
        }

        /// <summary>
        /// Saves the Page as a file to a path.
        /// </summary>
        /// <param name="strFileName">File name</param>
        /// <returns>bool</returns>
        public bool Save(string strFileName)
        {
            // Creates the file or overwrites an existing one, and closes it after Save returns.
            FileStream theStream = new FileStream(strFileName, FileMode.Create,
              FileAccess.Write, FileShare.Read);
            bool num = Save(theStream);
            theStream.Close();
            return num;
        }
        /// <summary>
        /// Saves the Page to a stream.
        /// </summary>
        /// <param name="stm">File stream</param>
        [SuppressMessage("ReSharper", "HeuristicUnreachableCode")]
        public bool Save(Stream stm)
        {
            BinaryWriter writer = new BinaryWriter(stm, Encoding.Unicode);
            // Uses the owning document's version, or 13 for a page with no document; that version
            // leads the stream, followed by the fonts and the page record.
            var defVersion = this._pages?.Document?.DocumentVersion ?? (short)13;
            writer.Write(defVersion);
            Fonts.Save(writer, defVersion);
            // A fresh dictionary, so every resource of this page is written in full.
            IDictionary<int, int> hashtable = new Dictionary<int, int>();
            return Save(writer, defVersion, hashtable);
        }
        /// <summary>
        /// Loads a Page from a file.
        /// </summary>
        /// <param name="strFileName">File name</param>
        /// <returns>bool</returns>
        public bool Load(string strFileName, IImageConverterService imageConverterService)
        {
            using (FileStream stm = new FileStream(strFileName, FileMode.Open, FileAccess.Read,
                                                   FileShare.Read))
            {
                return Load(stm, imageConverterService);
            }
        }

        /// <summary>
        /// Loads all the data from a stream.
        /// </summary>
        /// <param name="stm">File stream</param>
        public bool Load(Stream stm, IImageConverterService imageConverterService)
        {
            BinaryReader reader = new BinaryReader(stm, Encoding.Unicode);
            this._fileVersion = reader.ReadInt16();
            // Only versions 0 to 13 are accepted; anything else closes the reader, which also
            // closes the stream, and returns false.
            if (this._fileVersion > 13 || this._fileVersion < 0)
            {
                reader.Close();
                return false;
            }
            if (!Fonts.Load(reader))
            {
                reader.Close();
                return false;
            }
            // Skips the 32-bit record size that precedes the page body.
            if (this._fileVersion > 2)
                reader.ReadUInt32();

            // The page's old resources are removed and the manager dropped, so loaded items use a
            // new manager created on demand.
            RemoveResources();
            _resources = null;

            bool flag = Load(reader, _fileVersion, imageConverterService);
            reader.Close();
            return flag;
        }

        /// <summary>
        /// Renders this Page.
        /// </summary>
        /// <param name="renderer">the render</param>
        public void Render(ICanvasItemRenderer renderer)
        {
            // Frames the page with BeginPage and EndPage; the evaluation overlay is drawn after
            // the content so it lies on top.
            if (renderer == null)
                throw new ArgumentNullException(nameof(renderer));
            renderer.BeginPage(this);
            foreach (CanvasItem canvasItem in _canvasItems!)
            {
                // SVG items get InnerKey -1 before each render.
                if (canvasItem is SVG svg)
                    svg.InnerKey = -1;
                renderer.Render(canvasItem);
            }
            if (IsEval)
            {
                foreach (CanvasItem evalItem in EvalItems!)
                    renderer.Render(evalItem);
            }
            renderer.EndPage();
        }
        #region ICanvasItemsModifier
        /// <summary>
        /// Explicit implementation that inserts into the writable list at the given position, while
        /// CanvasItems stays read-only for ordinary callers.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void ICanvasItemsModifier.InsertCanvasItem(int index, CanvasItem item)
        {
            this._canvasItems!.Insert(index, item);
        }
        #endregion

        /// <summary>
        /// Gets the global unique identifier of this page. The value is preserved through the serialization
        /// </summary>
        public Guid Identifier => _innerIndex;

        /// <summary>
        /// -1 after disposal, otherwise the item count, which grows as items are added.
        /// </summary>
        internal int Generation => this._disposed || this._canvasItems == null ? -1 : this._canvasItems.Count;

        /// <summary>
        /// run-time rendering state
        /// </summary>
        protected internal RenderState State
        {
            // Created on first read; rendering code may replace it.
            get => _state ?? (_state = new RenderState());
            set => _state = value;
        }

        private RenderState? _state;
        private AnnotationCollection? _annotations;
        private FontsCollection? _fonts;
        private CanvasItemCollection? _evaluationItems;
        private IPagesCollection<Page>? _pages;
        private EvaluationMessageInfo _evalMessageInfo;

        private enum EvalBannerPositionType
        {
            Top,
            Bottom
        }

        /// <summary>
        /// Evaluation level
        /// </summary>
        internal enum EvaluationLevel
        {
            /// <summary>
            /// No evaluation message will be displayed.
            /// </summary>
            None,
            /// <summary>
            /// Evaluation message will be displayed.
            /// </summary>
            Evaluation,
            /// <summary>
            /// Evaluation message will be displayed.
            /// </summary>
            ProfessionalEditionRequired
        }

        /// <summary>
        /// Level, message lines and bounds travel together; being a struct, assignment copies all
        /// three, as FillCloneCore and Overlay do.
        /// </summary>
        private struct EvaluationMessageInfo
        {
            public EvaluationMessageInfo(string[] message, RectangleF bounds, Page.EvaluationLevel level)
            {
                this.Message = message;
                this.Bounds = bounds;
                this.Level = level;
            }

            public string[] Message { get; set; }
            public RectangleF Bounds { get; set; }
            public Page.EvaluationLevel Level { get; set; }
        }

        /// <summary>
        /// Factory for the persister a pages collection uses.
        /// </summary>
        internal static IBinaryPersist<T> CreatePersister<T>(PagesCollection<T> owner, IImageConverterService imageConverterService, short version)
            where T : Page, new()
        {
            return new BinaryPersister<T>(owner, imageConverterService, version);
        }

        /// <summary>
        /// Writes and reads pages in a collection layout: identifier, fonts, inch size, margins,
        /// tag value, bookmarks, orientation, optional annotations, optional evaluation info and
        /// the counted canvas items. Unlike Page.Save it has no identifier check, compression or
        /// resource records, and every part uses RecentVersion. Save and Load must keep the same
        /// field order.
        /// </summary>
        private sealed class BinaryPersister<T> : IBinaryPersist<T>
            where T : Page, new()
        {
            private readonly PagesCollection<T> _pages;
            private readonly IImageConverterService _imageConverterService;

            public BinaryPersister(PagesCollection<T> pages, IImageConverterService imageConverterService, short version)
            {
                _pages = pages ?? throw new ArgumentNullException(nameof(pages));
                _imageConverterService = imageConverterService ?? throw new ArgumentNullException(nameof(imageConverterService));
                RecentVersion = version;
            }
            private short RecentVersion { get; }
            public void Save(T page, BinaryWriter writer)
            {
                // The identifier is stored, so a reloaded page keeps the same Identifier.
                writer.Write(page._innerIndex.ToByteArray());
                page.Fonts.Save(writer, RecentVersion);
                writer.Write(page._sizePage.Width);
                writer.Write(page._sizePage.Height);
                page._margins.Save(writer, RecentVersion);
                page._objTag.Save(writer, RecentVersion);
                writer.Write(page._bookmarks.Count);
                foreach (var bookmark in page._bookmarks.Cast<Bookmark>())
                {
                    bookmark.Save(writer, 161);
                }

                writer.Write((int)page._orientation);
                // A flag tells Load whether annotation records follow.
                writer.Write(page._annotations != null);
                page._annotations?.Save(writer, RecentVersion);

                // Here the full level is stored as an int, so ProfessionalEditionRequired survives
                // a round trip.
                writer.Write(page.IsEval);
                if (page.IsEval)
                {
                    writer.Write((int)page._evalMessageInfo.Level);
                    writer.Write(string.Join(";", page._evalMessageInfo.Message));
                    writer.Write(page._evalMessageInfo.Bounds.Left);
                    writer.Write(page._evalMessageInfo.Bounds.Top);
                    writer.Write(page._evalMessageInfo.Bounds.Width);
                    writer.Write(page._evalMessageInfo.Bounds.Height);
                }
                // The item count comes before the items so Load knows how many to read.
                writer.Write(page.CanvasItems!.Count);
                foreach (var item in page.CanvasItems!)
                {
                    item.Write(writer, RecentVersion);
                }
            }

            public T Load(BinaryReader reader)
            {
                // The page is created already attached to the collection and its shared resource
                // manager, so loaded resourced items bind to the shared manager.
                var page = GetInitializer(_pages);

                // 16 bytes, the size of a Guid.
                page._innerIndex = new Guid(reader.ReadBytes(16));
                page.Fonts.Load(reader);
                page._sizePage.Width = reader.ReadSingle();
                page._sizePage.Height = reader.ReadSingle();
                page._margins.Load(reader, RecentVersion);
                page._objTag.Load(reader, RecentVersion);
                var bookmarkCount = reader.ReadInt32();
                page._bookmarks.Clear();
                for (var i = 0; i < bookmarkCount; i++)
                {
                    var bookmark = new Bookmark();
                    bookmark.Load(reader, 161);
                    page._bookmarks.Add(bookmark);
                }

                page._orientation = (PageOrientation)reader.ReadInt32();
                if (reader.ReadBoolean())
                {
                    page.Annotations.Load(reader, RecentVersion);
                }

                if (reader.ReadBoolean())
                {
                    // Loaded evaluation info overwrites whatever the Pages setter set up in
                    // GetInitializer.
                    page._evalMessageInfo.Level = (EvaluationLevel)reader.ReadInt32();
                    page._evalMessageInfo.Message = reader.ReadString().Split(';');
                    page._evalMessageInfo.Bounds = new RectangleF(reader.ReadSingle(),
                        reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                }
                var itemCount = reader.ReadInt32(); 
                for(var i = 0; i < itemCount; ++i)
                    CanvasItemReader.ReadCanvasItem((CanvasItemCollection)page.CanvasItemsInternal, reader, RecentVersion, page.IsEval, _imageConverterService);

                return page;
            }

            private static T GetInitializer(PagesCollection<T> owner)
            {
                // Pages is assigned before Resources in the initializer; the Pages setter
                // reconciles evaluation levels with the collection, so a new page joining an
                // evaluation collection gets its watermark at once.
                var page = new T { Pages = owner, Resources = owner.Resources };
                return page;
            }

        }
    }
}
#nullable restore
