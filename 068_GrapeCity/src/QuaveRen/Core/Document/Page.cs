/*
 * Holds one report page as an ordered list of canvas drawing items, with its fonts, bookmarks,
 * margins, size, orientation, annotations and evaluation-banner state, and moves it between memory
 * and two binary layouts. The legacy layout is written by Save(BinaryWriter, ...) and read by
 * Load(BinaryReader, ...), with optionally compressed canvas records and sections that depend on
 * the format version; the nested BinaryPersister writes and reads a flat layout for a
 * PagesCollection. When a page joins a collection through MergeInto, its resourced items are
 * re-cloned into the collection's ResourceManager and its SelectFont indexes are remapped into the
 * collection's fonts, so page and collection then share both. Text search keeps a cursor in
 * _searchCanvasItemsIndex that SearchInit, SearchText and ClearTextSelection all read and move.
 * The evaluation level passes between page and collection so that whichever side is lower is
 * raised to the other's level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;
using ResourceManager = GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceManager;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.ZLib;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Document.Support;
using DocumentResources = GrapeCity.QuaveRen.Core.Document.Resources;

namespace GrapeCity.QuaveRen.Core.Document
{
  /// <summary>
  /// Represents a report page in the QuaveRen definition format (RDF).
  /// </summary>
  public class Page : IDisposable, ICloneable, ICanvasItemsModifier
  {
    /// <summary>
    /// Inner structure for holding evaluation message info, including message, bounds and evaluation level.
    /// </summary>
    private struct EvaluationMessageInfo
    {
      /// <summary>
      /// Lines of banner text, one line per element; null on a fresh page until PutCopyright, a
      /// load or an overlay fills it.
      /// </summary>
      public string[] Message { get; set; }
      /// <summary>
      /// Rectangle for the banner, in the page's Units as they were when PutCopyright ran.
      /// </summary>
      public RectangleF Bounds { get; set; }
      /// <summary>
      /// The comparisons in the Pages setter, Overlay and PutCopyright depend on the enum order
      /// None &lt; Evaluation &lt; ProfessionalEditionRequired.
      /// </summary>
      public EvaluationLevel Level { get; set; }

      /// <summary>
      /// Chaining to this() assigns the auto-property backing fields, so the struct is fully
      /// assigned before the setters below run.
      /// </summary>
      public EvaluationMessageInfo(string[] message, RectangleF bounds, EvaluationLevel level) : this()
      {
        Message = message;
        Bounds = bounds;
        Level = level;
      }
    }

    /// <summary>
    /// Set by Dispose(bool) so that a second disposal does nothing; Generation reports -1 once it
    /// is set.
    /// </summary>
    private bool _disposed;
    private GrapeCity.QuaveRen.Document.Section.Margins _margins;
    private GrapeCity.QuaveRen.Document.Section.CanvasItemCollection _canvasItems;
    private ArrayList _bookmarks;
    private PageObjectTag _objTag;
    private Guid _aGuid;
    /// <summary>
    /// Version of the last stream read or written; CreateCanvasRecords passes it to every item
    /// reader, so Load sets it before parsing records.
    /// </summary>
    private short _fileVersion;
    /// <summary>
    /// _compress asks the next Save to compress; _compressed describes the data being loaded and
    /// comes from bit 0x8000 of the stored page version.
    /// </summary>
    private bool _compress;
    private bool _compressed;
    /// <summary>
    /// Cursor into _canvasItems for text search; -1 means no search is in progress, and SearchText
    /// then calls SearchInit first.
    /// </summary>
    private int _searchCanvasItemsIndex;
    /// <summary>
    /// Stored in inches; Width and Height convert to and from Units through DeviceInfo.
    /// </summary>
    private SizeF _sizePage = SizeF.Empty;
    private PageOrientation _orientation = PageOrientation.Default;
    /// <summary>
    /// Save resets this to 12 and may OR in the compression bit, so after a compressed save it
    /// holds a negative short.
    /// </summary>
    private short _nVersion = 12;
    /// <summary>
    /// Save adds these four sizes to the record stream length to form the page size; NGuidSize also
    /// sets how many bytes BinaryPersister reads for the identifier.
    /// </summary>
    private const short NGuidSize = 16;
    private const short NVersionSize = 16;
    private const short NPageDimensionSize = 4;
    private const short NFudgeSize = 128;
    /// <summary>
    /// Written ahead of the legacy bookmark list and passed to every Bookmark read and write in
    /// BinaryPersister.
    /// </summary>
    private const short BookmarkVersion = 161;
    /// <summary>
    /// Created lazily; after MergeInto it is the collection's shared manager, which is why Dispose
    /// releases it only when Pages is null.
    /// </summary>
    private ResourceManager _resources;
    private IPagesCollection<Page> _pages;
    /// <summary>
    /// Height of one banner line; the legacy save multiplies it by the line count, so a three-line
    /// message gets a height of 1.5.
    /// </summary>
    private const float EvaluationStringHeight = 0.5f;
    private EvaluationMessageInfo _evalMessageInfo;
    private AnnotationCollection _annotations;
    private FontsCollection _fonts;
    /// <summary>
    /// Built on demand by SetEvalItemsCollection and drawn after the page's own items; it is kept
    /// outside _canvasItems, so these items are not written with the saved canvas records.
    /// </summary>
    private GrapeCity.QuaveRen.Document.Section.CanvasItemCollection _evaluationItems;
    private UserPreferences _userPreferences;
    private RenderState _state;
    /// <summary>
    /// Backs Identifier; FillCloneCore does not copy it, so a clone keeps the fresh Guid its
    /// constructor gave it.
    /// </summary>
    private Guid _innerIndex = Guid.Empty;
    /// <summary>
    /// Load accepts either marker and throws on anything else; Save writes AGuidV2 unconditionally.
    /// </summary>
    private static readonly Guid AGuidV1 = new Guid("92182370-0531-11D1-A92F-0060081C43D9");
    private static readonly Guid AGuidV2 = new Guid("0014F800-74B1-46A7-9060-DDD9653306F9");

    /// <summary>
    /// Initializes a new page with the default size, margins and units.
    /// </summary>
    public Page()
    {
      // A fresh Guid per page keeps Identifier distinct for collection lookups such as
      // RefreshPageInTheCache.
      _innerIndex = Guid.NewGuid();
      // Sizes are set in inches whatever the Units; Units is only set to Inches a few lines below.
      _sizePage.Width = 8.5f;
      _sizePage.Height = 11f;
      _margins = new GrapeCity.QuaveRen.Document.Section.Margins(1, 1, 1, 1);
      _canvasItems = new CanvasItemCollection(this);
      _bookmarks = new ArrayList();
      _orientation = PageOrientation.Default;
      _objTag = new PageObjectTag();
      Units = Units.Inches;
      // The default leaves Level at None and Message null, so IsEval stays false until
      // PutCopyright, Overlay, a load or joining a collection raises it.
      _evalMessageInfo = default(EvaluationMessageInfo);
    }

    /// <summary>
    /// Gets or sets the annotation collection for the particular page.
    /// </summary>
    public AnnotationCollection Annotations
    {
      get
      {
        // Created on first access with a pixel PageRect taken from the inch size at that moment.
        // Save writes annotation record 3 only once this getter has created the collection.
        if (_annotations == null)
          _annotations = new AnnotationCollection()
          {
            PageRect = new RectangleF(0, 0, this.DeviceInfo.FromInchesY(Units.Pixels, _sizePage.Width),
              this.DeviceInfo.FromInchesY(Units.Pixels, _sizePage.Height))
          };
        return _annotations;
      }
      // Assignments are discarded; callers change annotations through the collection the getter
      // returns.
      set
      {
        //Ignore
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="FontsCollection">fonts collection</see>.
    /// </summary>
    public FontsCollection Fonts
    {
      get
      {
        // The getter never returns null: a null assigned through the setter is replaced by an
        // empty collection on the next read.
        if (_fonts == null)
          _fonts = new FontsCollection();
        return _fonts;
      }
      set => _fonts = value;
    }

    /// <summary>
    /// Gets or sets the collection of <see cref="CanvasItem">items that draw a strings of evaluation message.</see>
    /// <remarks>This property is only for internal use in rendering.</remarks>
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public CanvasItemCollection EvalItems
    {
      get
      {
        // Returns null for a page that is not in evaluation; Render reads it only after checking
        // IsEval.
        if (IsEval && _evaluationItems == null)
          SetEvalItemsCollection();
        return _evaluationItems;
      }
    }

    /// <summary>
    /// A device information object that is used to create the page.
    /// </summary>
    protected internal virtual DeviceInfo DeviceInfo { get; } = Core.Document.DeviceInfo.Default;

    /// <summary>
    /// Releases the resources used by the page.
    /// </summary>
    public void Dispose()
    {
      // Runs the managed cleanup and then tells the garbage collector that this instance needs no
      // finalization.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Copies the content of this page into the specified clone.
    /// </summary>
    /// <param name="clone">The page that receives the copy.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FillCloneCore(Page clone)
    {
      // Counts resourced items; the clone's manager is created with that count plus one, so three
      // image items give 4, alongside the document's memory-pool capacity.
      int resourceCount = 0;
      foreach (CanvasItem item in _canvasItems)
      {
        if (item is ResourcedCanvasItem)
          resourceCount++;
      }
      // For a standalone page with no collection, null is passed as the document.
      ResourceStorageOptions options = DocumentCacheExtensions.GetResourceStorageOptions(_pages?.Document);
      // The clone gets a separate manager, and resourced items are cloned against it below through
      // clone.Resources.
      clone._resources = new ResourceManager(resourceCount + 1, options.MemoryPoolCapacity);
      if (_evaluationItems != null)
      {
        // Evaluation items are cloned one at a time into a collection owned by the clone.
        clone._evaluationItems = new CanvasItemCollection(clone);
        foreach (CanvasItem item in _evaluationItems)
          clone._evaluationItems.Add(item.Clone());
      }
      // ResourcedCanvasItem.Clone takes the target manager so that the copy refers to the clone's
      // resources; other items use their plain Clone.
      if (_canvasItems != null)
      {
        foreach (CanvasItem item in _canvasItems)
        {
          ResourcedCanvasItem rci = item as ResourcedCanvasItem;
          if (rci != null)
            clone._canvasItems.Add(rci.Clone(clone.Resources));
          else
            clone._canvasItems.Add(item.Clone());
        }
      }
      // The ArrayList constructor copies the list but not the Bookmark objects, so both pages
      // share the same bookmark instances.
      clone._bookmarks = new ArrayList(_bookmarks);
      clone._compress = _compress;
      // The struct is copied by value, but both pages then refer to the same Message array.
      clone._evalMessageInfo = _evalMessageInfo;
      clone._fileVersion = _fileVersion;
      clone._aGuid = _aGuid;
      clone._margins = _margins.Clone() as GrapeCity.QuaveRen.Document.Section.Margins;
      clone._searchCanvasItemsIndex = _searchCanvasItemsIndex;
      clone._nVersion = _nVersion;
      clone._objTag = _objTag.Clone() as PageObjectTag;
      clone._orientation = _orientation;
      // The clone gets its own FontsCollection, filled through the non-generic IList.Add with the
      // same entry objects.
      if (_fonts != null)
      {
        clone._fonts = new FontsCollection();
        foreach (object font in _fonts)
          ((IList)clone._fonts).Add(font);
      }
      clone._sizePage = new SizeF(_sizePage.Width, _sizePage.Height);
    }

    /// <summary>
    /// Creates a copy of the page.
    /// </summary>
    /// <returns>The copy of the page.</returns>
    public virtual object Clone()
    {
      // The new Page supplies a fresh Identifier and default state, which FillCloneCore then
      // overwrites; Units, annotations, user preferences and the owning collection are not carried
      // over.
      Page clone = new Page();
      FillCloneCore(clone);
      return clone;
    }

    #region Private Methods
    /// <summary>
    /// Builds the banner as a self-contained sequence: reset, red fore color, a banner font, the
    /// text, then another reset, so the banner's drawing state does not carry into anything
    /// rendered after it.
    /// </summary>
    internal void SetEvalItemsCollection()
    {
      if (!IsEval)
        return;
      // The Evaluation resource string is used below as the family name of the banner font.
      var strEvalMessage = DocumentResources.Evaluation;
      _evaluationItems = new CanvasItemCollection(this);
      _evaluationItems.Add(new ResetContext());
      _evaluationItems.Add(new ForeColor(Color.Red));
      // Each call adds another font to the page's Fonts; the returned index is cast to short for
      // SelectFont.
      short nEvalFont = (short)Fonts.Add(new Font(strEvalMessage, 9));
      _evaluationItems.Add(new SelectFont(nEvalFont));
      // Text and rectangle come from the stored evaluation info; with no message set,
      // EvaluationMessage gives an empty array.
      _evaluationItems.Add(new DrawText2(EvaluationMessage, EvaluationBounds.Left, EvaluationBounds.Top, EvaluationBounds.Width, EvaluationBounds.Height));
      _evaluationItems.Add(new ResetContext());
    }

    /// <summary>
    /// Executes a call to re-insert a page in a cache.
    /// </summary>
    public void RefreshPageInTheCache()
    {
      // The lookup result is discarded, and the call needs _pages to be set because there is no
      // null check.
      _pages.GetPageByIdentifier(this.Identifier);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Assumes that the assigned collection also implements IPageContext; the cast throws
    /// otherwise.
    /// </summary>
    private IPageContext PagesInternal => (IPageContext)_pages;

    /// <summary>
    /// Gets or sets the pages of the page.
    /// </summary>
    public IPagesCollection<Page> Pages
    {
      get => _pages;
      private set
      {
        // Syncs the evaluation level in both directions. A page above the collection raises it, so
        // an evaluation page joining a None collection sets it to Evaluation. A page below it
        // calls PutCopyright, which raises the page to the collection's level and lays out the
        // banner. Equal levels change nothing.
        _pages = value;
        if (_pages == null)
          return;

        if (_evalMessageInfo.Level > PagesInternal.Eval)
          PagesInternal.Eval = _evalMessageInfo.Level;
        else if (_evalMessageInfo.Level < PagesInternal.Eval)
          PutCopyright(PagesInternal.Eval == EvaluationLevel.ProfessionalEditionRequired);
      }
    }
    /// <summary>
    /// Gets or sets UserPreferences.
    /// <remarks>This property is only for internal use in rendering.</remarks>
    /// </summary>
    public UserPreferences UserPreferences
    {
      get
      {
        // Falls back to the owning document's preferences on first read and caches them; with no
        // collection or document, null is returned and the lookup is retried on the next read.
        if (_userPreferences == null)
        {
          var pages = Pages;
          if (pages != null)
          {
            if (Pages.Document != null)
              _userPreferences = Pages.Document.UserPreferences;
          }
        }
        return _userPreferences;
      }
      set => _userPreferences = value;
    }

    /// <summary>
    /// Merges this page into another <see cref="PagesCollection"/>.
    /// </summary>
    /// <param name="pages">A <see cref="PagesCollection"/> where this page should be merged.</param>
    internal void MergeInto(IPagesCollection<Page> pages)
    {
      // The collection must also implement IPageContext, since its Resources are read through that
      // cast.
      if (pages == null)
        throw new ArgumentNullException(ResourceStrings.GetString(35129));
      // Order matters: resourced items move into the collection's manager first, then font indexes
      // are remapped, and only then is Pages set, which runs the evaluation-level sync.
      MergeResourcesInto(((IPageContext)pages).Resources);
      RemapFontIndexes(pages.Fonts);
      Pages = pages;
    }

    /// <summary>
    /// Gets or sets the <see cref="ResourceStorage.ResourceManager"/>.
    /// </summary>
    [XmlIgnore]
    internal ResourceManager Resources
    {
      get
      {
        // Created on first read with the owning document's storage options, or with null as the
        // document when the page has no collection.
        if (_resources == null)
        {
          ResourceStorageOptions opt = DocumentCacheExtensions.GetResourceStorageOptions(_pages?.Document);
          _resources = new ResourceManager(opt);
        }
        return _resources;
      }
      set
      {
        // Replacing the manager clears the old one first, and assigning the same instance leaves
        // it intact; BinaryPersister.Load assigns the collection's shared manager here.
        if (_resources != value)
          _resources?.Clear();
        _resources = value;
      }
    }

    internal int SearchCanvasItemsIndex
    {
      get => _searchCanvasItemsIndex;
      set => _searchCanvasItemsIndex = value;
    }

    /// <summary>
    /// True for both Evaluation and ProfessionalEditionRequired, because the test is Level above
    /// None.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool IsEval => _evalMessageInfo.Level > EvaluationLevel.None;

    /// <summary>
    /// Gets a value indicating whether build of the report is professional.
    /// </summary>
    public bool IsPro => _evalMessageInfo.Level == EvaluationLevel.ProfessionalEditionRequired;

    /// <summary>
    /// Strings of evaluation message.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string[] EvaluationMessage => _evalMessageInfo.Message != null
      ? (string[])_evalMessageInfo.Message.Clone()
      : new string[0];


    /// <summary>
    /// Bounds of the rectangle where evaluation message is drawn.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RectangleF EvaluationBounds => _evalMessageInfo.Bounds;

    /// <summary>
    /// Gets or sets the page orientation.
    /// </summary>
    public PageOrientation Orientation
    {
      get => _orientation;
      set => _orientation = value;
    }

    /// <summary>
    /// Gets the page size.
    /// </summary>
    public SizeF Size => _sizePage;

    /// <summary>
    /// Gets the page margins.
    /// </summary>
    public GrapeCity.QuaveRen.Document.Section.Margins Margins => _margins ?? (_margins = new GrapeCity.QuaveRen.Document.Section.Margins(1, 1, 1, 1));
    /// <summary>
    /// Indicates if page should be compressed during saving.
    /// </summary>
    public bool Compress
    {
      get => _compress;
      set => _compress = value;
    }
    /// <summary>
    /// Gets or sets <see cref="GrapeCity.QuaveRen.Document.Section.Units"/> for page.
    /// </summary>
    public Units Units { get; set; }

    /// <summary>
    /// Gets or sets width of page.
    /// </summary>
    public float Width
    {
      // Reads convert the stored inches to Units and writes convert back, so changing Units
      // changes the reported value but not the stored size.
      get => DeviceInfo.FromInchesX(Units, _sizePage.Width);
      set => _sizePage.Width = DeviceInfo.ToInchesX(Units, value);
    }

    /// <summary>
    /// Same conversion on the vertical axis, through DeviceInfo's Y methods.
    /// </summary>
    public float Height
    {
      get => DeviceInfo.FromInchesY(Units, _sizePage.Height);
      set => _sizePage.Height = DeviceInfo.ToInchesY(Units, value);
    }

    /// <summary>
    /// Gets canvas items of page.
    /// </summary>
    public IList<CanvasItem> CanvasItems => _canvasItems.GetReadOnlyList();

    /// <summary>
    /// Gets a canvas items of a page.
    /// </summary>
    protected internal IList<CanvasItem> CanvasItemsInternal => _canvasItems;

    /// <summary>
    /// Gets the document bookmarks.
    /// </summary>
    public IList Bookmarks => _bookmarks;
    #endregion
    /// <summary>
    /// Disposes of the page.
    /// </summary>
    /// <param name="disposing">Indicates on disposing.</param>
    protected virtual void Dispose(bool disposing)
    {
      // Check to see if Dispose has already been called.
      if (!_disposed)
      {
        // Managed members are released only when called from Dispose(); _disposed is set either
        // way, so a second call does nothing.
        if (disposing)
        {
          if (_canvasItems != null)
          {
            _canvasItems.Dispose();
            _canvasItems = null;
          }
          // A page inside a collection shares the collection's manager, so the manager is disposed
          // only when the page stands alone.
          if (_resources != null && Pages == null)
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
          {
            _margins = null;
          }
          // The tag's image is released before the tag reference is dropped.
          if (_objTag != null)
          {
            _objTag.DisposeImage();
            _objTag = null;
          }
        }
        _disposed = true;
      }
    }

    /// <summary>
    /// Returns index of first item of collection which differ from item of parameter.
    /// </summary>
    /// <param name="pageInput">Page.</param>
    /// <returns>Index</returns>
    internal int GetDiffIndex(Page pageInput)
    {
      // Compares items pairwise by their ToString text and returns the first index where they
      // differ; if one list is a prefix of the other, the shorter length is returned. For example,
      // lists of 5 and 3 items whose first 3 match return 3, and two matching lists of 4 return 4.
      var minIterations = Math.Min(_canvasItems.Count, pageInput._canvasItems.Count);

      var i = 0;
      for (; i < minIterations; i++)
      {
        var canvasItem1 = this._canvasItems[i];
        var canvasItem2 = pageInput._canvasItems[i];
        var canvasItemString1 = canvasItem1.ToString();
        var canvasItemString2 = canvasItem2.ToString();

        if (canvasItemString1.CompareTo(canvasItemString2) != 0)
          return i;
      }
      return i;
    }

    internal void RemapFontIndexes(FontsCollection fontsPages)
    {
      // Nothing to do when the page already uses the target collection.
      if (Fonts == fontsPages)
        return;

      FontsCollection fonts = Fonts;
      if (fonts == null)
      {
        Fonts = fontsPages;
        return;
      }

      // A null target leaves the page's fonts and indexes unchanged.
      if (fontsPages == null)
        return;

      // The result is used as a table from old font index to new index, so {2,0,1} turns
      // SelectFont 1 into 0; a null table leaves the page untouched, including its Fonts.
      short[] remmaping = fontsPages.GetFontIndices(Fonts);
      if (remmaping == null)
        return;

      foreach (CanvasItem canvasItem in _canvasItems)
      {
        if (canvasItem.Type != CanvasType.SelectFont)
          continue;

        SelectFont fontItem = (SelectFont)canvasItem;
        // Indexes beyond the end of the table are left as they are.
        if (remmaping.Length <= fontItem.FontIndex)
          continue;
        fontItem.FontIndex = remmaping[fontItem.FontIndex];
      }
      // After remapping, the page adopts the target collection in place of its own font list.
      Fonts = fontsPages;
    }

    internal void MergeResourcesInto(ResourceManager pagesResources)
    {
      // When the manager is the same or there is no target, nothing moves.
      if (_resources == pagesResources)
        return;
      if (pagesResources == null)
        return;

      // A page without its own manager simply adopts the target; its items are not re-cloned.
      if (_resources == null)
      {
        _resources = pagesResources;
        return;
      }

      // Each resourced item is replaced in place by a clone bound to the target manager, and its
      // entry is removed from the old manager. The list length never changes, so the index loop
      // stays valid.
      for (int i = 0; i < CanvasItemsInternal.Count; i++)
      {
        ResourcedCanvasItem rci = CanvasItemsInternal[i] as ResourcedCanvasItem;
        if (rci != null)
        {
          ResourcedCanvasItem rciClone = rci.Clone(pagesResources);
          CanvasItemsInternal[i] = rciClone;
          _resources.Remove(rci.Resource);
        }
      }
      // The page drops its old manager and switches to the shared one.
      _resources = pagesResources;
    }

    /// <summary>
    /// Adds a bookmark to the document.
    /// </summary>
    /// <param name="theBookmark">Bookmark to add.</param>
    /// <returns>The position at which added bookmarks.</returns>
    public int AddBookmark(Bookmark theBookmark)
    {
      // Returns the index from ArrayList.Add; unlike the string overload, this raises no bookmark
      // event.
      return _bookmarks.Add(theBookmark);
    }

    internal void ClearTextSelection()
    {
      // Clears only the item under the cursor, after checking it against the current count; the
      // cursor is reset to -1 in every case.
      if (_searchCanvasItemsIndex > -1)
      {
        int continueToIndex2 = _searchCanvasItemsIndex;
        int count = _canvasItems.Count;
        if (continueToIndex2 < count)
        {
          var item = _canvasItems[_searchCanvasItemsIndex];
          item?.ClearTextSelection();
        }
      }
      _searchCanvasItemsIndex = -1;
    }

    internal void SearchInit(bool reverse)
    {
      // A missing or empty list leaves the cursor unchanged.
      if (_canvasItems == null)
        return;
      if (_canvasItems.Count == 0)
        return;
      // A forward search starts at the first item and a reverse search at the last; only that
      // starting item gets SearchInit here, and later items get it as SearchText advances.
      if (!reverse)
        _searchCanvasItemsIndex = 0;
      else
        _searchCanvasItemsIndex = _canvasItems.Count - 1;
      CanvasItem ci = _canvasItems[_searchCanvasItemsIndex];
      if (ci != null)
        ci.SearchInit(reverse);
    }

    internal bool SearchText(string strSearchString, bool matchWholeWord, bool matchCase, bool reverse, ref float offset)
    {
      if (_canvasItems == null)
        return false;
      if (_canvasItems.Count == 0)
        return false;
      // -1 marks a fresh search, so the first call positions the cursor through SearchInit.
      int maskLastIndex = -1;
      int currentIndex = _searchCanvasItemsIndex;

      if (currentIndex == maskLastIndex)
        SearchInit(reverse);
      int count = _canvasItems.Count;
      CanvasItem ci = _canvasItems[_searchCanvasItemsIndex];
      // Walks from the cursor in the chosen direction. An item that matches keeps the cursor on
      // itself, so the next call asks that same item again first.
      while ((!reverse && _searchCanvasItemsIndex < count) || (reverse && _searchCanvasItemsIndex >= 0))
      {
        if (ci != null)
        {
          if (ci.IsTextSearchable && ci.SearchText(strSearchString, matchWholeWord, matchCase, reverse))
          {
            // offset receives the matching item's PageOffset().
            offset = ci.PageOffset();
            return true;
          }
          if (!reverse)
            _searchCanvasItemsIndex++;
          else
            _searchCanvasItemsIndex--;
          // Each newly reached searchable item is primed with SearchInit in the same direction
          // before it is searched.
          if (_searchCanvasItemsIndex > -1 && _searchCanvasItemsIndex < count)
          {
            ci = _canvasItems[_searchCanvasItemsIndex];
            if (ci != null && ci.IsTextSearchable)
              ci.SearchInit(reverse);
          }
        }
      }
      // When nothing matches, the cursor is set to 0 rather than -1, so the next call does not
      // rerun SearchInit.
      _searchCanvasItemsIndex = 0;
      return false;
    }

    internal RectangleF CalculateBounds()
    {
      // Only text, clip, metafile, JPEG, PngImage/PngLink and rectangle items contribute; with
      // none of them the result is RectangleF.Empty. For example, items at (1,1,2,1) and (0,3,1,1)
      // give (0,1,3,3).
      RectangleF pageBounds = RectangleF.Empty;
      bool hasBounds = false;
      foreach (CanvasItem ci in _canvasItems)
      {
        RectangleF bounds;
        switch (ci.Type)
        {
          case CanvasType.DrawText:
            bounds = ((DrawText)ci).Bounds;
            break;
          case CanvasType.DrawText2:
            bounds = ((DrawText2)ci).Bounds;
            break;
          case CanvasType.DrawTextLink:
            bounds = ((DrawTextLink)ci).Bounds;
            break;
          case CanvasType.IntersectClip:
            bounds = ((IntersectClip)ci).Rectangle;
            break;
          case CanvasType.EnhMeta:
            bounds = ((EnhMeta)ci).Bounds;
            break;
          case CanvasType.EnhMetaLink:
            bounds = ((EnhMetaLink)ci).Bounds;
            break;
          case CanvasType.JPEG:
            bounds = ((JPEGImage)ci).Bounds;
            break;
          case CanvasType.JPEGLink:
            bounds = ((JPEGLink)ci).Bounds;
            break;
          case CanvasType.PING:
            bounds = ((PngImage)ci).Bounds;
            break;
          case CanvasType.PINGLink:
            bounds = ((PngLink)ci).Bounds;
            break;
          case CanvasType.Rect:
            bounds = ((Rect)ci).Bounds;
            break;
          case CanvasType.FillRect:
            bounds = ((FillRect)ci).Bounds;
            break;
          default: continue;
        }
        // Bounds start from the first item found and grow to enclose every later item.
        pageBounds = hasBounds ? RectangleF.Union(pageBounds, bounds) : bounds;
        hasBounds = true;
      }
      return pageBounds;
    }

    /// <summary>
    /// Shifts every item by the same amount; bookmarks and annotations are not moved here.
    /// </summary>
    internal void Offset(float x, float y)
    {
      foreach (CanvasItem ci in _canvasItems)
        ci.Offset(x, y);
    }

    internal MemoryStream CreateCanvasItemStream(short fileVersion, IDictionary<int, int> savedResources)
    {
      // Writes resources and then every canvas item, with no header or compression, and rewinds
      // the stream for the caller. The writer is not disposed, so the MemoryStream stays open for
      // whoever reads it.
      MemoryStream stream = new MemoryStream();
      BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
      // Records the requested version on the page as a side effect.
      _fileVersion = fileVersion;
      SaveResources2Stream(_fileVersion, writer, savedResources);
      for (int j = 0; j < _canvasItems.Count; j++)
        _canvasItems[j].Write(writer, _fileVersion);
      stream.Position = 0;
      return stream;
    }

    internal void ReadCanvasStream(BinaryReader reader, int size, IImagePersistenceService imageService)
    {
      // Reads exactly size bytes and parses them as records; if _compressed was set by an earlier
      // load, CreateCanvasRecords decompresses them first.
      byte[] data = reader.ReadBytes(size);
      CreateCanvasRecords(new MemoryStream(data), imageService);
    }

    internal bool Save(BinaryWriter writer, short fileVersion, IDictionary<int, int> savedResources)
    {
      // For formats below 3 the banner is written as ordinary canvas items, 1 inch in from the
      // left, 1 inch above the bottom, and 2 inches narrower than the page. A two-line message on
      // an 8.5 x 11 page gets the rectangle (1, 10, 6.5, 1).
      if (IsEval && fileVersion < 3)
      {
        string[] evalMessage = BuildEvalMessage();
        float docHeight = evalMessage.Length * EvaluationStringHeight;
        CopyrightOld(evalMessage, 1, _sizePage.Height - 1, _sizePage.Width - (2), docHeight);
      }
      // resourceIds collects resources whose data this page writes; resourceRefs lists resources
      // already saved elsewhere that the page only refers to.
      var resourceIds = new List<int>();
      var resourceRefs = new List<int>(); // protection from saving of the same InnerKey twice
      // storing a contents of page
      MemoryStream stream = new MemoryStream();
      BinaryWriter recordWriter = new BinaryWriter(stream, Encoding.Unicode);
      // Resource data precede the canvas records only for formats above 3; a savedResources
      // dictionary reused across pages makes each resource's data be written once.
      if (fileVersion > 3)
        SaveResources2Stream(fileVersion, recordWriter, savedResources, resourceIds, resourceRefs);
      var items = _canvasItems.AsEnumerable();
      // Formats below 3 get their items converted or dropped by FilterItemsForRdfFormat20.
      if (fileVersion < 3)
        items = FilterItemsForRdfFormat20(items);
      foreach (CanvasItem ci in items)
        ci.Write(recordWriter, fileVersion);
      // storing the page internals
      uint pageSize = (uint)(stream.Length + NGuidSize + NVersionSize + NPageDimensionSize + NFudgeSize);
      writer.Write(pageSize);
      // Each id list is a count followed by Int32 ids; Load skips them by reading count * 4 bytes.
      if (fileVersion > 3)
      {
        // a list of index including resources
        writer.Write(resourceIds.Count);
        foreach (int id in resourceIds)
          writer.Write(id);

        // a list of index those being referenced on page
        writer.Write(resourceRefs.Count);
        foreach (int id in resourceRefs)
          writer.Write(id);
      }
      GuidPersistence.WriteGuid(writer, AGuidV2);
      // Reset to 12 on every save, then bit 0x8000 is added when compressing: 12 becomes 0x800C,
      // which stored as a short is -32756.
      _nVersion = 12;
      long buffer = _nVersion;
      if (_compress)
      {
        buffer = buffer | 0x8000;
        _nVersion = (short)buffer;
      }
      writer.Write(_nVersion);
      // The uncompressed length is always written; the compressed length follows only when
      // compressing, matching the reads in Load.
      writer.Write((uint)stream.Length);
      int compressSize = 0;
      if (_compress)
      {
        // From here on, the compressed bytes are what gets written.
        stream = stream.Compress();
        compressSize = (int)stream.Length;
        writer.Write(compressSize);
      }
      // Formats below 3 store the size as integer twips with the height rounded; later formats
      // store the inch floats directly.
      if (fileVersion < 3)
      {
        // now we record the page dimensions properly
        writer.Write(Globals.InchesToTwips(_sizePage.Width));
        writer.Write(Globals.RoundedInchesToTwips(_sizePage.Height));
      }
      else
      {
        writer.Write(_sizePage.Width);
        writer.Write(_sizePage.Height);
      }
      // Margins go before the record bytes, matching the read order in Load.
      _margins.WriteBinary(writer, fileVersion);
      writer.Write(stream.ToArray());
      stream.Close();
      recordWriter.Close();

      // After the records come the object tag and then the tagged records, ended by type 0; Save
      // writes each type as a short, while Load decodes it through VariableLengthCodec.
      _objTag.Write(writer, fileVersion);
      short recordType = 2;
      // Bookmarks (type 2) are written only for formats above 2.
      if (fileVersion > 2)
      {
        writer.Write(recordType); //Store Recordtype
        int nBookmarkCount = _bookmarks.Count;
        writer.Write(nBookmarkCount);
        writer.Write(BookmarkVersion);
        for (int nIndex = 0; nIndex < nBookmarkCount; nIndex++)
          ((Bookmark)_bookmarks[nIndex]).WriteBinary(writer, BookmarkVersion);
      }
      recordType = 1;
      writer.Write(recordType); //Store Recordtype
      writer.Write((int)_orientation);
      // Annotations (type 3) are saved only if the Annotations getter was used at some point; they
      // receive buffer, the page version including any compression bit.
      if (_annotations != null)
      {
        recordType = 3;
        writer.Write(recordType);
        _annotations.Save(writer, (short)buffer);
      }
      // Record type 4 stores a bool flag, the joined message lines and the four bound values; Load
      // rebuilds the level from the flag only, as Evaluation or None.
      if (IsEval && fileVersion > 6)
      {
        recordType = 4;
        writer.Write(recordType);
        writer.Write(IsEval);
        writer.Write(String.Join(ResourceStrings.GetString(35135), _evalMessageInfo.Message));
        writer.Write(_evalMessageInfo.Bounds.Left);
        writer.Write(_evalMessageInfo.Bounds.Top);
        writer.Write(_evalMessageInfo.Bounds.Width);
        writer.Write(_evalMessageInfo.Bounds.Height);
      }


      recordType = 0;
      writer.Write(recordType); //Store Recordtype
      // The banner items added for formats below 3 are removed again, from EvaluationEnd back to
      // and including EvaluationStart, so the page in memory keeps only its own items.
      if (IsEval && fileVersion < 3)
      {
        //Remove duplicate inserted evaluation strings
        bool bFound = false;
        for (int i = _canvasItems.Count - 1; i >= 0; i--) // search from the end, much faster.
        {
          CanvasItem k = _canvasItems[i];
          if (k is EvaluationEnd)
            bFound = true;
          if (bFound)
            _canvasItems.RemoveAt(i);
          if (k is EvaluationStart)
            break;
        }
      }
      // Returns true unconditionally; failures surface as exceptions from the writers.
      return true;
    }

    /// <summary>
    /// Runs lazily, so items are converted while Save writes them.
    /// </summary>
    internal IEnumerable<CanvasItem> FilterItemsForRdfFormat20(IEnumerable<CanvasItem> items)
    {
      foreach (var item in items)
      {
        // WrapMode items become WordWrapOn, unless their mode is NoWrap, in which case they become
        // WordWrapOff.
        if (item.Type == CanvasType.WrapMode)
        {
          var isWrapEnabled = ((WrapModeItem)item).Mode != ReportWrapMode.NoWrap;
          yield return new WordWrap(isWrapEnabled ? CanvasType.WordWrapOn : CanvasType.WordWrapOff);
          continue;
        }

        // Other items pass only when their type is at or below MapPointLink in the CanvasType
        // order; any type after it is dropped.
        if (item.Type <= CanvasType.MapPointLink)
          yield return item;
      }
    }

    internal bool Load(BinaryReader reader, short fileVersion, IImagePersistenceService imageService)
    {
      // Must be set before CreateCanvasRecords runs, since that method passes it to every item
      // reader.
      _fileVersion = fileVersion;
      _canvasItems.Clear();
      // Skips the two resource-id lists that Save writes, each an Int32 count followed by
      // four-byte ids; a count of 3 skips 12 bytes.
      if (fileVersion > 3)
      {
        int count = reader.ReadInt32();
        reader.ReadBytes(count * 4);
        count = reader.ReadInt32();
        reader.ReadBytes(count * 4);
      }
      _aGuid = GuidPersistence.ReadGuid(reader);
      // Either marker is accepted; anything else throws ApplicationException.
      if (_aGuid != AGuidV2 && _aGuid != AGuidV1)
        throw new ApplicationException(ResourceStrings.GetString(35121));
      _nVersion = reader.ReadInt16();
      // Bit 0x8000 of the stored version says whether the record bytes are compressed, and
      // _compressed then steers CreateCanvasRecords.
      _compressed = (_nVersion & 0x8000) != 0;
      int uncompressSize = (int)reader.ReadUInt32();
      int compressSize = 0;
      if (_compressed)
        compressSize = (int)reader.ReadUInt32();
      // Formats below 3 store twips, which are converted back to inches here.
      if (_fileVersion < 3)
      {
        _sizePage.Width = Globals.TwipsToInches(reader.ReadInt32());
        _sizePage.Height = Globals.RoundedTwipsToInches(reader.ReadInt32());
      }
      else
      {
        _sizePage.Width = reader.ReadSingle();
        _sizePage.Height = reader.ReadSingle();
      }
      _margins.ReadBinary(reader, _fileVersion);
      byte[] data;
      // For compressed data the compressed length sets how many bytes to read; otherwise the
      // uncompressed length does.
      if (_compressed)
        data = reader.ReadBytes(compressSize);
      else
        data = reader.ReadBytes(uncompressSize);
      CreateCanvasRecords(new MemoryStream(data), imageService);
      // A page already attached to a collection moves its freshly read resources and fonts into
      // that collection at once.
      if (_pages != null)
        MergeInto(_pages);

      // A false from the object tag ends the load before any tagged record is read.
      if (!_objTag.Read(reader, _fileVersion))
        return false;

      UInt32 nRecordType;
      int nSizeOfFollowingData;
      // Records are read until type 0. Types 1 to 4 are parsed field by field, unknown types are
      // skipped using the size that precedes them, and a negative size throws.
      do
      {
        VariableLengthCodec.ReadVariableLength(reader, out nRecordType, out nSizeOfFollowingData);
        switch (nRecordType)
        {
          case 1:
            _orientation = (PageOrientation)reader.ReadInt32();
            break;
          case 2:
            _bookmarks.Clear();
            int nBookmarkCount = reader.ReadInt32();
            short nBmVersion = reader.ReadInt16();
            for (int nIndex = 0; nIndex < nBookmarkCount; nIndex++)
            {
              Bookmark bm = new Bookmark();
              bm.ReadBinary(reader, nBmVersion);
              _bookmarks.Add(bm);
            }
            break;
          case 3:
            // The getter creates Annotations if needed, and the load gets the page version, which
            // may include the compression bit.
            Annotations.Load(reader, _nVersion, imageService);
            break;
          case 4:
            // Parsed only for formats above 6, matching Save, which writes this record only for
            // those formats.
            if (fileVersion > 6)
            {
              _evalMessageInfo.Level = reader.ReadBoolean() ? EvaluationLevel.Evaluation : EvaluationLevel.None;
              // The message is split on ';', so "A;B" becomes two banner lines.
              _evalMessageInfo.Message = reader.ReadString().Split(';');
              _evalMessageInfo.Bounds = new RectangleF(reader.ReadSingle(),
                  reader.ReadSingle(),
                  reader.ReadSingle(),
                  reader.ReadSingle());
            }
            break;
          case 0:
            break;
          default:
            // skip record
            if (nSizeOfFollowingData < 0)
              throw new Exception(ResourceStrings.GetString(35085));
            if (nSizeOfFollowingData > 0)
              reader.ReadBytes(nSizeOfFollowingData);
            break;
        }
      }
      while (nRecordType != 0);

      //After loading page that contains text items: Remove all duplicate inserted evaluation strings.
      if (IsEval && fileVersion < 3)
      {
        // Same backward removal as in Save: everything from the last EvaluationEnd back to its
        // EvaluationStart is removed, so Render does not draw both the stored banner items and
        // EvalItems.
        bool bFound = false;
        for (int i = _canvasItems.Count - 1; i >= 0; i--)
        {
          CanvasItem k = _canvasItems[i];
          if (k is EvaluationEnd)
            bFound = true;
          if (bFound)
            _canvasItems.RemoveAt(i);
          if (k is EvaluationStart)
            break;
        }
      }

      return true;
    }

    internal bool CreateCanvasRecords(MemoryStream stream, IImagePersistenceService imageService)
    {
      // Decompression happens here, so every caller depends on the _compressed flag set by the
      // last Load.
      if (_compressed)
      {
        MemoryStream zStream = stream.DeCompress();
        stream = zStream;
      }
      BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
      long streamLength = reader.BaseStream.Length;
      Stream rs = reader.BaseStream;
      while (rs.Position < streamLength)
      {
        // A true result from the item reader raises the level from None to Evaluation; a page
        // already in evaluation keeps its current level.
        if (CanvasItem.ReadAndCreateCanvasItem(reader, _fileVersion, _canvasItems, IsEval, this, imageService))
          if (!IsEval)
            _evalMessageInfo.Level = EvaluationLevel.Evaluation;
      }

      return true;
    }

    internal void RemoveResources()
    {
      // Removes every resourced item's entry from Resources but leaves the items in the list; the
      // getter creates a manager if none exists.
      foreach (CanvasItem ci in _canvasItems)
      {
        ResourcedCanvasItem rci = ci as ResourcedCanvasItem;
        if (rci == null)
          continue;
        Resources.Remove(rci.Resource);
      }
    }

    /// <summary>
    /// Adds a bookmark to the document.
    /// </summary>
    /// <param name="strBookmark">The bookmark to add.</param>
    /// <param name="offset">The offset to use for the bookmark.</param>
    /// <returns>The position at which added bookmarks.</returns>
    public int AddBookmark(string strBookmark, float offset)
    {
      Bookmark newBookmark = new Bookmark(strBookmark, offset);
      int retval = _bookmarks.Add(newBookmark);

      // Unlike the Bookmark overload, this notifies the owning collection, when there is one,
      // after adding.
      PagesInternal?.TriggerBookmarkEvent(this);

      return retval;
    }

    /// <summary>
    /// Calculates the page's copyright notice parameters.
    /// </summary>
    /// <param name="strText">The notice string to display.</param>
    /// <param name="left">The left edge of the rectangle in which to display.</param>
    /// <param name="top">The top edge of the rectangle in which to display.</param>
    /// <param name="width">The width of the rectangle in which to display.</param>
    /// <param name="height">The height of the rectangle in which to display.</param>
    private void CopyrightOld(string[] strText, float left, float top, float width, float height)
    {
      // The resource text serves as the font family name, as it does in SetEvalItemsCollection.
      var sCopyright = DocumentResources.Evaluation;
      // The start and end markers bracket the block so that Save and Load can find it and remove
      // it.
      CanvasItemsInternal.Add(new EvaluationStart());
      CanvasItemsInternal.Add(new ResetContext());
      CanvasItemsInternal.Add(new ForeColor(Color.Red));
      short nEvalFont = (short)Fonts.Add(new Font(sCopyright, 9));
      int cnt = Fonts.Count;
      // Clamps the index to the last font; with 4 fonts, a returned index of 4 becomes 3.
      if (nEvalFont >= cnt)
        nEvalFont = (short)(cnt - 1);
      CanvasItemsInternal.Add(new SelectFont(nEvalFont));
      CanvasItemsInternal.Add(new DrawText2(strText, left, top, width, height));
      CanvasItemsInternal.Add(new ResetContext());
      CanvasItemsInternal.Add(new EvaluationEnd());
    }

    #region Private Methods
    /// <summary>
    /// Overload for callers that don't need the id lists; the lists it passes in are thrown away
    /// afterwards.
    /// </summary>
    private void SaveResources2Stream(short version, BinaryWriter writer, IDictionary<int, int> hashtable)
    {
      SaveResources2Stream(version, writer, hashtable, new List<int>(), new List<int>());
    }

    private void SaveResources2Stream(short fileVersion, BinaryWriter recordWriter, IDictionary<int, int> savedResources, IList<int> ownedResourceIds, IList<int> referencedResourceIds)
    {
      // A null dictionary turns off resource writing entirely.
      if (savedResources == null)
        return;
      if (_canvasItems == null)
        return;

      foreach (CanvasItem ci in _canvasItems)
      {
        ResourcedCanvasItem rci = ci as ResourcedCanvasItem;
        if (rci == null)
          continue;
        // PrepareToSave runs for each resourced item before its key is looked up; items whose key
        // is empty are skipped.
        Resources.PrepareToSave(rci.Resource);
        InnerKey ik = Resources.LocateInnerKey(rci.Resource);
        if (ik.IsEmpty)
          continue;
        int referenceCount;
        // The first time a key is seen, its data are written, it is recorded as owned, and its
        // count is set to 1. Later sightings raise the count and list the id once as referenced.
        // For example, two items sharing key 7 on an empty dictionary write the data once, leave a
        // count of 2, and list 7 as both owned and referenced.
        if (!savedResources.TryGetValue(ik.Id, out referenceCount))
        {
          savedResources[ik.Id] = 1;
          _resources.WriteResourceData(recordWriter, fileVersion, ik);
          ownedResourceIds.Add(ik.Id);
          continue;
        }
        else
        {
          savedResources[ik.Id] = ++referenceCount;
        }
        if (referencedResourceIds.Contains(ik.Id))
          continue;
        referencedResourceIds.Add(ik.Id);
      }
    }
    #endregion

    [SuppressMessage("Microsoft.Performance", "CA1809:AvoidExcessiveLocals", Justification = "Requested."),
     SuppressMessage("Microsoft.Usage","CA2216:DisposableTypesShouldDeclareFinalizer", Justification = "Requested.")]
    public override string ToString()
    {
      // One formatted entry per canvas item, built with a resource format string.
      var ss = new StringBuilder();
      foreach (CanvasItem item in _canvasItems)
        ss.AppendFormat(ResourceStrings.GetString(35182), item);
      return ss.ToString();
    }

    /// <summary>
    /// Returns string representations of the fonts and canvas items of the page.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string[] ToStrings()
    {
      // Fonts come first and then items, each prefixed with its index within its own group: 2
      // fonts and 3 items give 5 strings, and the third string is prefixed with item index 0.
      int i;
      int numberOfFonts = Fonts.Count;
      int numberOfItems = _canvasItems.Count;
      string[] retval = new string[numberOfFonts + numberOfItems];
      for (i = 0; i < numberOfFonts; i++)
      {
        Font curfont = Fonts[i];
        retval[i] = i + ResourceStrings.GetString(35172) + curfont?.ToString();
      }
      for (i = 0; i < numberOfItems; i++)
      {
        CanvasItem item = _canvasItems[i];
        retval[i + numberOfFonts] = i + ResourceStrings.GetString(35164) + item?.ToString();
      }
      return retval;
    }

    /// <summary>
    /// Overlays a page onto this page.
    /// </summary>
    /// <remarks>
    /// This method is commonly used to print with letterhead. 
    /// You create the page with the information that you want to print on all pages, 
    /// such as the letterhead, and call the <see cref="Overlay"/> method to overlay it 
    /// onto each finished report page.
    /// </remarks>
    /// <param name="page"><see cref="Page"/> to overlay onto this page.</param>
    public void Overlay(Page page)
    {
      // Remaps the argument page's SelectFont indexes in place against this page's fonts, so the
      // argument page is changed as well.
      FontsCollection pFonts = Fonts;
      page.RemapFontIndexes(pFonts);
      // A ResetContext separates the overlay from the drawing state left by this page's own items.
      _canvasItems.Add(new ResetContext());
      // Resourced items are cloned against this page's manager and others with Clone, then
      // appended after the existing items so they are rendered later.
      foreach (CanvasItem item in page.CanvasItemsInternal)
      {
        ResourcedCanvasItem rci = item as ResourcedCanvasItem;
        if (rci != null)
          _canvasItems.Add(rci.Clone(Resources));
        else
          _canvasItems.Add(item.Clone());
      }
      // The page takes the overlay's whole evaluation info when the overlay's level is higher.
      if (_evalMessageInfo.Level < page._evalMessageInfo.Level)
        _evalMessageInfo = page._evalMessageInfo;
    }

    /// <summary>
    /// These helpers each append one item at the end of the page's list, in call order.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void WriteTextInfo(TextInfoItem textInfo)
    {
      CanvasItemsInternal.Add(textInfo);
    }

    /// <summary>
    /// Begin and end are separate items, so items written between the two calls sit between the
    /// markers.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ControlInfoBegin(ControlType controlType, string controlName, RectangleF bounds)
    {
      CanvasItemsInternal.Add(new ControlInfo(controlType, controlName, bounds));
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ControlInfoEnd()
    {
      CanvasItemsInternal.Add(new ControlInfoEnd());
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SectionInfoBegin(SectionType sectionType, string name)
    {
      CanvasItemsInternal.Add(new SectionInfo(sectionType, name));
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SectionInfoEnd()
    {
      CanvasItemsInternal.Add(new SectionInfoEnd());
    }

    /// <summary>
    /// Locates the position of the evaluation message.
    /// </summary>
    private enum EvalBannerPositionType
    {
      Top,
      Bottom
    }

    internal enum EvaluationLevel
    {
      None,
      Evaluation,
      ProfessionalEditionRequired,
    }

    /// <summary>
    /// Compares one resource string with another; a match means Top and anything else means Bottom.
    /// </summary>
    private static EvalBannerPositionType EvalBannerPosition =>
      DocumentResources.EvaluationBannerPosition == ResourceStrings.GetString(35166) ? EvalBannerPositionType.Top : EvalBannerPositionType.Bottom;

    /// <summary>
    /// Picks one of two format strings by IsPro, fills in the major version when MajorVersion
    /// equals the assembly's and a resource placeholder otherwise, then splits the result on
    /// newlines into banner lines.
    /// </summary>
    private string[] BuildEvalMessage()
      => string.Format(IsPro ? DocumentResources.EvaluationEdition0xYzForQuaveRen12
        : DocumentResources.EvaluationEdition1xYzForQuaveRen12,
          (MajorVersion == typeof(Page).Assembly.GetName().Version.Major ? MajorVersion.ToString() : ResourceStrings.GetString(35154)))
        .Split('\n');

    /// <summary>
    /// Derived pages can override this to build lines for a given width; here it returns the same
    /// lines as the parameterless version.
    /// </summary>
    protected virtual string[] BuildEvalMessage(float docWidth) => BuildEvalMessage();

    /// <summary>
    /// Overridable, so a derived page can report a different major version, which makes
    /// BuildEvalMessage use the placeholder.
    /// </summary>
    protected virtual int MajorVersion => typeof(Page).Assembly.GetName().Version.Major;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void PutCopyright(bool pro)
    {
      // The level only rises here: pro selects ProfessionalEditionRequired, otherwise Evaluation,
      // and a higher existing level is kept.
      var level = pro ? EvaluationLevel.ProfessionalEditionRequired : EvaluationLevel.Evaluation;
      if (_evalMessageInfo.Level < level)
        _evalMessageInfo.Level = level;
      
      // Bottom places the banner 1 unit above the bottom edge and Top places it 0.25 from the top,
      // both in the current Units; an 11-inch page in inches gets a top of 10.
      float top = EvalBannerPosition == EvalBannerPositionType.Bottom ? Height - 1 : 0.25f;
      if (top <= 0) top = 0;

      float evalHeight = EvaluationStringHeight;
      // Leaves 1 unit on each side, falling back to the full width when the page is 2 units wide
      // or less: 8.5 gives 6.5, and 1.5 gives 1.5.
      float evalWidth = Width - 2;
      if (evalWidth <= 0) evalWidth = Width;
      RectangleF evalBounds = new RectangleF(1, top, evalWidth, evalHeight);
      _evalMessageInfo.Message = BuildEvalMessage(evalBounds.Width);

      float y = evalBounds.Top;
      float x = evalBounds.Left;
      // x falls back to 0 only when the width is below 2 units, so a full-width banner starts at
      // the left edge.
      if (Width - 2 < 0)
        x = 0;
      // The height stays one banner line however many lines BuildEvalMessage produced.
      _evalMessageInfo.Bounds = new RectangleF(x, y, evalBounds.Width, evalHeight);
    }

    #region Fix Bad Code Smells

    /// <summary>
    /// Clears canvas items.
    /// </summary>
    public void ClearCanvasItems()
    {
      // Each resourced item's entry is removed from Resources and each item is disposed before the
      // list is emptied; for a merged page this removes the entries from the collection's shared
      // manager.
      if (_canvasItems != null)
      {
        foreach (var item in _canvasItems)
        {
          if (item is ResourcedCanvasItem)
            Resources.Remove((item as ResourcedCanvasItem).Resource);
          item.Dispose();
        }
        _canvasItems.Clear();
      }        
    }
    
    /// <summary>
    /// Clears the document.
    /// </summary>
    public void Clear()
    {
      // Fonts are cleared only for a standalone page, because after MergeInto a page's Fonts is
      // the collection's shared list.
      ClearCanvasItems();
      if (_bookmarks != null)
        _bookmarks.Clear();
      if (Fonts != null && Pages == null)
        Fonts.Clear();
      // The tag's image is released, but the tag itself is kept.
      if (_objTag != null)
        _objTag.DisposeImage();
    }

    /// <summary>
    /// Saves the document.
    /// </summary>
    /// <param name="strFileName">The name of file.</param>
    /// <returns>True if saved successfully.</returns>
    public bool Save(string strFileName)
    {
      // FileMode.Create replaces an existing file, and FileShare.Read lets others read it while it
      // is being written.
      FileStream fileStream = new FileStream(strFileName, FileMode.Create, FileAccess.Write, FileShare.Read);
      bool result = Save(fileStream);
      fileStream.Close();
      return result;
    }

    /// <summary>
    /// Saves the document.
    /// </summary>
    /// <param name="stm">Stream to be saved.</param>
    /// <returns>True if saved successfully.</returns>
    public bool Save(Stream stm)
    {
      //Save fonts
      BinaryWriter writer = new BinaryWriter(stm, Encoding.Unicode);
      // Uses the owning document's version, or 13 for a standalone page, and writes it ahead of
      // the fonts, matching what Load(Stream) reads; the writer is left open along with the
      // caller's stream.
      short version = _pages?.Document?.DocumentVersion ?? (short)13;
      writer.Write(version);
      Fonts.WriteFonts(writer, version);
      // A fresh dictionary treats every resource as first seen, so all resource data go into this
      // stream.
      return Save(writer, version, new Dictionary<int, int>());
    }

    /// <summary>
    /// Loads the document from the specified file.
    /// </summary>
    /// <param name="strFileName">The name of file to be loaded.</param>
    /// <param name="imagePersistenceService">The service to be used for persisting images.</param>
    /// <returns>True if loaded successfully.</returns>
    public bool Load(string strFileName, IImagePersistenceService imagePersistenceService)
    {
      // The using block closes the file stream even if loading throws.
      using (FileStream fileStream = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
        return Load(fileStream, imagePersistenceService);
    }

    /// <summary>
    /// Loads the document.
    /// </summary>
    /// <param name="stm">The stream to be loaded.</param>
    /// <param name="imagePersistenceService">The Service updating references</param>
    /// <returns>True if loaded successfully.</returns>
    public bool Load(Stream stm, IImagePersistenceService imagePersistenceService)
    {
      //Load Fonts
      BinaryReader reader = new BinaryReader(stm, Encoding.Unicode);
      // Versions outside 0 to 13 are rejected with false; closing the reader first also closes
      // stm.
      short version = reader.ReadInt16();
      _fileVersion = version;
      if (_fileVersion > 13 || _fileVersion < 0)
      {
        reader.Close();
        return false;
      }
      if (!Fonts.ReadFonts(reader))
      {
        reader.Close();
        return false;
      }

      // The total size field present from format 3 on is read and not used.
      if (_fileVersion > 2)
        reader.ReadUInt32(); //Size in Bytes
      // Existing resources are removed and the manager is dropped, so the load builds a fresh one
      // lazily.
      RemoveResources();
      _resources = null;
      bool bRetVal = Load(reader, _fileVersion, imagePersistenceService);

      reader.Close();
      return bRetVal;
    }
    #endregion

    /// <summary>
    /// Renders page.
    /// </summary>
    /// <param name="renderer">Canvas items renderer.</param>
    public void Render(ICanvasItemRenderer renderer)
    {
      if (renderer == null)
        throw new ArgumentNullException(ResourceStrings.GetString(35149));
      // BeginPage and EndPage bracket the page's items, and the banner items are drawn last so
      // they sit above the content.
      renderer.BeginPage(this);
      foreach (CanvasItem ci in _canvasItems)
        renderer.Render(ci);
      if (IsEval)
      {
        foreach (var itt in EvalItems)
          renderer.Render(itt);
      }
      renderer.EndPage();
    }

    public SyncImage CreateSyncImage(ResourcedCanvasItem rci, IImagePersistenceService imageService)
    {
      // Looks up the item's resource in this page's manager, creating the manager first if needed.
      return Resources.Get(rci.Resource, imageService);
    }

    /// <summary>
    /// Inserts a canvas item.
    /// </summary>
    /// <param name="index">Index of inserting item.</param>
    /// <param name="item">Canvas item.</param>
    /// <remarks>
    /// This is an internal method for highlighting text.
    /// Do not use it. Modifying page internals can cause unexpected behavior.
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    void ICanvasItemsModifier.InsertCanvasItem(int index, CanvasItem item)
    {
      // Inserts without moving the search cursor, so an insert before the cursor shifts which item
      // it refers to.
      _canvasItems.Insert(index, item);
    }

    /// <summary>
    /// Gets the document identifier.
    /// </summary>
    /// <value>
    /// The identifier.
    /// </value>
    public Guid Identifier => _innerIndex;

    /// <summary>
    /// -1 after disposal or once the item list is gone, otherwise the item count: a page of 12
    /// items reports 12, and an Overlay of a 4-item page adds a ResetContext plus 4 clones, giving
    /// 17.
    /// </summary>
    internal int Generation => _disposed || _canvasItems == null ? -1 : _canvasItems.Count;

    protected internal RenderState State
    {
      // Created on first access; renderers can replace it.
      get => _state ?? (_state = new RenderState());
      set => _state = value;
    }

    /// <summary>
    /// Factory for the private persister; T needs a parameterless constructor because Load creates
    /// pages with new T.
    /// </summary>
    internal static IBinaryPersist<T> CreatePersister<T>(PagesCollection<T> owner, IImagePersistenceService imageService, short version)
      where T : Page, new() => new BinaryPersister<T>(owner, imageService, version);

    /// <summary>
    /// Provides methods to save and load a page.
    /// </summary>
    /// <typeparam name="T">The type of a page.</typeparam>
    private sealed class BinaryPersister<T> : IBinaryPersist<T> where T : Page, new()
    {
      /// <summary>
      /// Every page this persister loads joins this collection and shares its resource manager.
      /// </summary>
      private readonly PagesCollection<T> _pages;
      private readonly IImagePersistenceService _imageService;

      /// <summary>
      /// A null collection or image service throws here; the version given is used for every write
      /// and read instead of a version stored in the stream.
      /// </summary>
      public BinaryPersister(PagesCollection<T> pages, IImagePersistenceService imageService, short version)
      {
        _pages = pages ?? throw new ArgumentNullException(ResourceStrings.GetString(35140));
        _imageService = imageService ?? throw new ArgumentNullException(ResourceStrings.GetString(35258));
        RecentVersion = version;
      }

      private short RecentVersion { get; }

      public void Save(T page, BinaryWriter writer)
      {
        // The field order must match Load exactly because no record tags or sizes are written:
        // identifier, fonts, size, margins, tag, bookmarks, orientation, annotation flag and data,
        // evaluation flag and data, then the item count and the items.
        writer.Write(page._innerIndex.ToByteArray());
        page.Fonts.WriteFonts(writer, RecentVersion);
        writer.Write(page._sizePage.Width);
        writer.Write(page._sizePage.Height);
        page._margins.WriteBinary(writer, RecentVersion);
        page._objTag.Write(writer, RecentVersion);
        writer.Write(page._bookmarks.Count);
        foreach (Bookmark bookmark in page._bookmarks.Cast<Bookmark>())
          bookmark.WriteBinary(writer, BookmarkVersion);
        writer.Write((int)page._orientation);
        writer.Write(page._annotations != null);
        if (page._annotations != null)
          page._annotations.Save(writer, RecentVersion);
        // The full level is stored as an Int32, so ProfessionalEditionRequired survives here,
        // while the legacy record 4 keeps only a flag.
        writer.Write(page.IsEval);
        if (page.IsEval)
        {
          writer.Write((int)page._evalMessageInfo.Level);
          writer.Write(String.Join(ResourceStrings.GetString(35241), page._evalMessageInfo.Message));
          writer.Write(page._evalMessageInfo.Bounds.Left);
          writer.Write(page._evalMessageInfo.Bounds.Top);
          writer.Write(page._evalMessageInfo.Bounds.Width);
          writer.Write(page._evalMessageInfo.Bounds.Height);
        }
        // Resource data are not written into this stream; only PrepareToSave runs for each
        // resourced item.
        writer.Write(page.CanvasItems.Count);
        foreach (var item in page.CanvasItems)
        {
          if (item is ResourcedCanvasItem rci)
            page.Resources.PrepareToSave(rci.Resource);
          item.Write(writer, RecentVersion);
        }
      }

      public T Load(BinaryReader reader)
      {
        // The initializer sets Pages first, while the new page is still at None, so in an
        // evaluation collection PutCopyright runs here against the default 8.5 x 11 size, before
        // the stored size is read. Resources is then set to the collection's shared manager.
        T page = new T { Pages = _pages, Resources = _pages.Resources };
        // The stored Guid replaces the one from the constructor, so a page keeps its identity
        // across a save and load.
        page._innerIndex = new Guid(reader.ReadBytes(NGuidSize));
        page.Fonts.ReadFonts(reader);
        page._sizePage.Width = reader.ReadSingle();
        page._sizePage.Height = reader.ReadSingle();
        page._margins.ReadBinary(reader, RecentVersion);
        page._objTag.Read(reader, RecentVersion);
        int bookmarks = reader.ReadInt32();
        page._bookmarks.Clear();
        for (int i = 0; i < bookmarks; i++)
        {
          var bookmark = new Bookmark();
          bookmark.ReadBinary(reader, BookmarkVersion);
          page._bookmarks.Add(bookmark);
        }
        page._orientation = (PageOrientation)reader.ReadInt32();
        if (reader.ReadBoolean())
          page.Annotations.Load(reader, RecentVersion, _imageService);
        // Evaluation data are read only when the saved flag is set; otherwise whatever the Pages
        // setter applied is kept.
        if (reader.ReadBoolean())
        {
          page._evalMessageInfo.Level = (EvaluationLevel)reader.ReadInt32();
          page._evalMessageInfo.Message = reader.ReadString().Split(';');
          page._evalMessageInfo.Bounds = new RectangleF(reader.ReadSingle(), reader.ReadSingle(),
            reader.ReadSingle(), reader.ReadSingle());
        }
        int items = reader.ReadInt32();
        // Each item is read with the persister's version and the page's current IsEval; the
        // reader's return value is not used here.
        for (int i = 0; i < items; i++)
          CanvasItem.ReadAndCreateCanvasItem(reader, RecentVersion, page._canvasItems, page.IsEval, page, _imageService);
        return page;
      }
    }
  }
}
