using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using FontStyle = System.Drawing.FontStyle;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.CanvasRenderers;
using GrapeCity.QuaveRen.Document.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section.Annotations;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Page.
	/// </summary>
	public class Page : IDrawCanvas, System.IDisposable, ICloneable, ICanvasItemsModifier
	{
		private readonly DrawCanvas _drawCanvas;
		private SizeF _sizePage = SizeF.Empty;
		private PageOrientation _orientation = PageOrientation.Default;
		private static readonly Guid AGuidV1 = new Guid("92182370-0531-11D1-A92F-0060081C43D9");
		private static readonly Guid AGuidV2 = new Guid("0014F800-74B1-46A7-9060-DDD9653306F9");
		private bool _disposed;
		private Margins _margins;
		private CanvasItemCollection _canvasItems;
		private CanvasItemCollection _evaluationItems;
		private ArrayList _bookmarks;
		private DataDynamics.QuaveRen.ObjectTag _objTag;
		private Guid _aGuid = Guid.Empty;
		private Guid _innerIndex = Guid.Empty;
		private short _fileVersion;
		private short _nVersion = 12;
		private bool _compress = false;
		private bool _compressed  = false;
		private int _searchCanvasItemsIndex = 0;
		private const short NGuidSize = 16; // size of guid.tobytearray
		private const short NVersionSize = 16;
		private const short NPageDimensionSize = 4;
		private const short NFudgeSize = 128; //size of padding
		private ResourceStorage.ResourceManager _resources;
#pragma warning disable 612
		private AnnotationCollection _annotations;
#pragma warning restore 612
		private PagesCollection _pages;
		private EvaluationLevel _eval = EvaluationLevel.None;
		private string[] _evalMessage;
		private RectangleF _evalBounds;
		private UserPreferences _userPreferences;

		/// <summary>
		/// Create a clone of a page.
		/// </summary>
		/// <returns>Clone of the page.</returns>
		public object Clone()
		{
			// The clone gets its own fonts, resource manager and items. Bookmarks and evaluation
			// message arrays are shared with the source.
			Page newPage = new Page();

			if (Canvas.Fonts != null) 
			{
				newPage.Canvas.Fonts = new FontsCollection();
				foreach(Font font in Canvas.Fonts) 
				{
					newPage.Canvas.Fonts.Add(font.Clone() as Font);
				}
			}

			int count = 0;
			foreach(CanvasItem item in _canvasItems) 
			{
				if(item is ResourcedCanvasItem) 
				{
					count++;
				}
			}
#pragma warning disable 612
			ResourceStorageOptions options = PagesCollection.GetStorageOptions(_pages == null ? null : _pages.Document);
#pragma warning restore 612
			// The capacity allows one slot per resourced item, plus one.
			newPage._resources = new ResourceStorage.ResourceManager(count + 1, options.MemoryPoolCapacity);
			if(_canvasItems != null) 
			{
				foreach(CanvasItem item in _canvasItems) 
				{					
					ResourcedCanvasItem resourcedItem = item as ResourcedCanvasItem;
					if(resourcedItem != null ) 
					{						
						// Resourced items are re-created against the clone's own resource manager,
						// so disposing one page never frees the other's resources.
						newPage._canvasItems.Add((CanvasItem)resourcedItem.Clone(newPage.Resources));
					}
					else
					{
						newPage._canvasItems.Add(item.Clone());
						
					}					
				}
			}

			if(_evaluationItems != null) 
			{
				newPage._evaluationItems = new CanvasItemCollection(newPage);
				foreach(CanvasItem item in _evaluationItems) 
				{
					newPage._evaluationItems.Add(item.Clone());
				}
			}			
			
			newPage._bookmarks = _bookmarks;

			newPage.Canvas.BackgroundStyle = Canvas.BackgroundStyle;
			
			newPage._compress = _compress;
			newPage._eval = _eval;
			newPage._evalBounds = new RectangleF(_evalBounds.Location, _evalBounds.Size);
			newPage._evalMessage = _evalMessage;
			newPage._fileVersion = _fileVersion;
			newPage._aGuid = _aGuid;

			newPage._margins = _margins.Clone() as Margins;
			newPage._searchCanvasItemsIndex = _searchCanvasItemsIndex;
			newPage._nVersion = _nVersion;
			newPage._objTag = _objTag.Clone() as DataDynamics.QuaveRen.ObjectTag;
			newPage._orientation = _orientation;

			newPage.Canvas.Units = Canvas.Units;
			newPage.Canvas.Context.BackColor = Canvas.BackColor;
			newPage.Canvas.Context.SetFont(Canvas.Font);
			newPage.Canvas.Context.ForeColor = Canvas.ForeColor;
			newPage.Canvas.Context.PenStyle = Canvas.PenStyle;
			newPage.Canvas.Context.PenThickness = Canvas.PenWidth;
			newPage.Canvas.Context.TextAlignment = Canvas.TextAlignment;
			newPage.Canvas.Context.TextAngle = Canvas.TextAngle;
			newPage.Canvas.Context.VerticalText = Canvas.VerticalText;
			newPage.Canvas.Context.VerticalTextAlignment = Canvas.VerticalTextAlignment;
			newPage.Canvas.Context.WrapMode = Canvas.WrapMode;
			// Kinsoku line breaking is enabled for every wrap mode except character wrap.
			newPage.Canvas.Context.EnableKinsoku = (Canvas.WrapMode == GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap) ? false : true;
			newPage._sizePage = new SizeF(_sizePage.Width, _sizePage.Height);
			return newPage;
		}

		/// <summary>
		/// Refreshes the page in the pages collection.
		/// </summary>
		public void RefreshPageInTheCache()
		{
			Pages.GetPageByIdentifierInternal(Identifier);
		}

		#region internal properties
		internal PagesCollection Pages
		{
			get { return _pages; }
			private set
			{
				_pages = value;
				if(_pages == null)
					return;
				// Evaluation levels are ordered None < Evaluation < ProfessionalEditionRequired,
				// so a collection holds the highest level of its pages.
				if(_eval > _pages._eval)
					_pages._eval = _eval;
				else if(_eval < _pages._eval)
				{
					PutCopyright(_pages._eval == EvaluationLevel.ProfessionalEditionRequired);
				}
			}
		}

		internal UserPreferences UserPreferences
		{
			get
			{
				if(_userPreferences == null && Pages != null && Pages.Document != null)
				{
					_userPreferences = Pages.Document.UserPreferences;
				}
				return _userPreferences;
			}
			set
			{
				_userPreferences = value;
			}
		}

		#endregion

		#region internal methods
		internal void MergeInto(PagesCollection pages)
		{
			if(pages == null) throw new ArgumentNullException("pages");

			MergeResourcesInto(pages.Resources);
			RemapFontIndexes(pages.Fonts);

			// Setting the property rather than the field also reconciles evaluation levels: the
			// collection's level is raised to this page's, or a banner is put on this page when
			// the collection's level is higher.
			Pages = pages;	// Don't use member variable here in order to use the writing logic in Pages property.
		}
		#endregion

		#region public properties
		[XmlIgnore]
		internal ResourceStorage.ResourceManager Resources
		{
			get
			{
				if(_resources == null)
				{
#pragma warning disable 612
					ResourceStorageOptions options = PagesCollection.GetStorageOptions(_pages == null ? null : _pages.Document);
#pragma warning restore 612
					_resources = new ResourceStorage.ResourceManager(options);
				}

				return _resources;
			}

			set
			{
				if(this._resources != value)
				{
					if(_resources != null)
						_resources.Clear();

					_resources = value;
				}
			}
		}

		
		internal int SearchCanvasItemsIndex 
		{
			get 
			{
				return _searchCanvasItemsIndex;
			}
			set 
			{
				_searchCanvasItemsIndex = value;
			}
		}

		/// <summary>
		/// Whether this page has evaluation annotation
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsEval
		{
			get { return _eval > EvaluationLevel.None; }
		}

		internal bool IsPro
		{
			get { return _eval == EvaluationLevel.ProfessionalEditionRequired; }
		}

		/// <summary>
		/// Evaluation annotation message to be shown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string[] EvaluationMessage
		{
			get
			{
				if(_evalMessage != null)
					return (string[])_evalMessage.Clone();
				return new string[0];
			}
		}

		/// <summary>
		/// Evaluation annotation bounds
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public System.Drawing.RectangleF EvaluationBounds
		{
			get { return _evalBounds; }
		}

		internal DrawCanvas Canvas
		{
			get { return _drawCanvas; }
		}

		/// <summary>
		/// Gets/sets a collection of annotations available on the page.
		/// </summary>
		public AnnotationCollection Annotations
		{
			get
			{
				if(_annotations == null)
				{
					_annotations = new AnnotationCollection();
					// Both dimensions are converted with the Y conversion.
					_annotations.PageRect = new RectangleF(0, 0, DrawCanvas.ConvertInchesToUnitsY(Units.Pixels, _sizePage.Width),
						DrawCanvas.ConvertInchesToUnitsY(Units.Pixels, _sizePage.Height));
				}

				return _annotations;
			}
			// Assignments are ignored; the collection is only created on demand by the getter.
			set { }
		}



		// Property

		/// <summary>
		/// Gets / Sets the page's orientation.
		/// </summary>
		public PageOrientation Orientation
		{
			get { return _orientation; }
			set { _orientation = value; }
		}

		/// <summary>
		/// Get the width of the page's physical inch, this always measured in inches unless
		/// the canvas for this page has been scaled.
		/// </summary>
		public SizeF Size { get { return _sizePage; } }

		/// <summary>
		/// Get for set the margins of the page, this always measured in inches unless the 
		/// canvas for this page has been scaled.
		/// </summary>
		public Margins Margins { get { return _margins ?? (_margins = new Margins(1f, 1f, 1f, 1f)); } }

		/// <summary>Get/set whether the page format in the report document 
		/// should be compressed or not when saving the document</summary>
		public bool Compress
		{
			get { return _compress; }
			set { _compress = value; }
		}
		/// <summary>Get/set the page width in currently used units</summary>
		public float Width
		{
			get { return DrawCanvas.ConvertInchesToUnitsX(Canvas.Units, _sizePage.Width); }
			// The size is stored in inches whatever the current units are, so changing Units later
			// does not change the page size.
			set { _sizePage.Width = DrawCanvas.ConvertUnitsToInchesX(Canvas.Units, value); }
		}
		/// <summary>Get/set the page height in currently used units</summary>
		public float Height
		{
			get { return DrawCanvas.ConvertInchesToUnitsY(Canvas.Units, _sizePage.Height); }
			set { _sizePage.Height = DrawCanvas.ConvertUnitsToInchesY(Canvas.Units, value); }
		}
		/// <summary>Get an IList of each CanvasItem in each Page</summary>
		public IList CanvasItems { get { return _canvasItems.GetReadOnlyList(); } }
		internal IList<CanvasItem> CanvasItemsInternal { get { return _canvasItems; } }

		/// <summary>Get bookmarks on this page as an IList of Strings</summary>
		public IList Bookmarks { get { return _bookmarks; } }
		#endregion property

		#region internal methods

		#endregion internal methods
		#region protected implementation methods
		/// <summary>Dispose of the Page</summary>
		/// <param name="disposing">Has Dispose already been called?</param>
		protected virtual void Dispose(bool disposing)
		{
			if(!_disposed)
			{
				if(disposing) //managed code
				{
					if(_canvasItems != null)
					{
						_canvasItems.Dispose();
						_canvasItems = null;
					}

					if(_evaluationItems != null)
					{
						_evaluationItems.Dispose();
						_evaluationItems = null;
					}

					// A page that belongs to a collection shares its resource manager with it, so
					// only a standalone page disposes its own.
					if(_resources != null && Pages == null)
					{
						_resources.Dispose();
						_resources = null;
					}

					if(_bookmarks != null)
					{
						_bookmarks.Clear();
						_bookmarks = null;
					}
					if(_margins != null)
					{
						_margins = null;
					}

					if(_objTag != null)
					{
						_objTag.Clear();
						_objTag = null;
					}
				}
			}
			// This is set even on the finalizer path, so a second Dispose does nothing.
			_disposed = true;
		}
		#endregion protected implementation methods

		#region internal implementation methods
		/// <summary>
		/// Returns the index of the first item whose text form differs. 0 means either that item 0
		/// differs or no difference was found in the shared length.
		/// </summary>
		internal int GetDiffIndex(Page pageInput)
		{
			int nDiffPageItems = 0;
			int nSource1PageItems = _canvasItems.Count;
			int nSource2PageItems = pageInput._canvasItems.Count;
			for(int i = 0;i < nSource1PageItems && i < nSource2PageItems;i++)
			{
				var item1 = _canvasItems[i];
				var item2 = pageInput._canvasItems[i];
				string str1 = item1.ToString();
				string str2 = item2.ToString();

				if(str1.CompareTo(str2) != 0)
				{
					nDiffPageItems = i;
					break;
				}
			}

			return nDiffPageItems;
		}
		/// <summary>Provide multi rdf support </summary>
		/// <param name="fontsPages"></param>
		internal void RemapFontIndexes(FontsCollection fontsPages)
		{
			if(Canvas.Fonts == fontsPages) return;

			if(Canvas.Fonts == null)
			{
				Canvas.Fonts = fontsPages;
				return;
			}

			if(fontsPages == null) return;

			// Merge returns, per local font index, the index of that font in the shared
			// collection. Null means no font needs renumbering.
			short[] remaps = fontsPages.Merge(Canvas.Fonts);
			if(remaps == null) return;
				
			foreach(CanvasItem item in _canvasItems) 
			{					
				if(CanvasType.SelectFont == item.Type) 
				{
					SelectFont selectFont = (SelectFont)item;
					// Font indexes beyond the remap table are left unchanged.
					if(remaps.Length > selectFont.FontIndex) 
					{
						selectFont.FontIndex = remaps[selectFont.FontIndex];
					}
				}
			}
			// The shared collection is adopted only after the items are renumbered, because the
			// old indexes refer to the local font list.
			Canvas.Fonts = fontsPages;
		}				
	
		
		internal void MergeResourcesInto(ResourceStorage.ResourceManager pagesResources)
		{
			if(_resources == pagesResources) return;
				
			if(pagesResources == null) return;

			if(_resources == null)
			{
				_resources = pagesResources;
				return;
			}
				
				#region Replaces _resources.
			for(int i = 0; i < this.CanvasItemsInternal.Count; i++)
			{
				ResourcedCanvasItem resItem = this.CanvasItemsInternal[i] as ResourcedCanvasItem;
				if(resItem == null)
					continue;

				// Each resourced item is re-created against the shared manager, and its copy in
				// the local manager is then removed. After the loop no item refers to the old
				// manager.
				ResourcedCanvasItem newResItem = (ResourcedCanvasItem)resItem.Clone(pagesResources);
				this.CanvasItemsInternal[i] = newResItem;
				_resources.Remove(resItem.Resource);
			}

			_resources = pagesResources;

			#endregion
		}

		internal int AddBookmark(Bookmark theBookmark)
		{
			int bookmarkIndex = _bookmarks.Add(theBookmark);
			return bookmarkIndex;
		}
		
		internal void ClearTextSelection() 
		{
			// -1 means no item currently holds a selection, and out-of-range values are ignored.
			if(_searchCanvasItemsIndex > -1 && _searchCanvasItemsIndex < _canvasItems.Count) 
			{
				CanvasItem item = _canvasItems[_searchCanvasItemsIndex];
				if (item != null) 
				{
					item.ClearTextSelection();
				}
			}
			_searchCanvasItemsIndex = -1;
		}

		internal void SearchInit(bool reverse)
		{
			if(_canvasItems == null || _canvasItems.Count == 0)
				return;

			if(!reverse)
				_searchCanvasItemsIndex = 0;
			else 
				_searchCanvasItemsIndex = _canvasItems.Count -1;

			var item = _canvasItems[_searchCanvasItemsIndex];
			if(item != null)
				item.SearchInit(reverse);
		}

		internal bool SearchText(string strSearchString, bool matchWholeWord, bool matchCase, bool reverse, ref float offset)
		{  
			if(_canvasItems == null || _canvasItems.Count == 0)
				return false;

			// -1 is left by ClearTextSelection and means the search must start over from the first
			// or last item, depending on direction.
			if (-1 == _searchCanvasItemsIndex) 
			{
				SearchInit(reverse);
			}

			int itemSize = _canvasItems.Count;

			CanvasItem item = _canvasItems[_searchCanvasItemsIndex];

			// Forward searches run while the index is below the count; reverse searches run while
			// it is at least 0.
			while(!reverse ? _searchCanvasItemsIndex < itemSize : _searchCanvasItemsIndex >= 0)
			{
				if (item != null) 
				{
					if(item.IsTextSearchable && item.SearchText(strSearchString, matchWholeWord, matchCase, reverse)) 
					{
						// The index is left on the matching item, so the next call continues from
						// that item's own search position.
						offset = item.PageOffset();
						return true;
					}
					else 
					{
						if(!reverse) 
						{
							_searchCanvasItemsIndex++;
						}
						else 
						{
							_searchCanvasItemsIndex --;
						}
						
						//Prepare for the next item bound checking.
						if(_searchCanvasItemsIndex > -1 && _searchCanvasItemsIndex < itemSize) 
						{
							item = _canvasItems[_searchCanvasItemsIndex];
							if (item != null && item.IsTextSearchable)
							{
								item.SearchInit(reverse);
							}
						}
					}
				}
				
			}
			
			// After a search that finds nothing, the index goes back to 0 rather than -1, so the
			// next call does not re-initialise the items.
			_searchCanvasItemsIndex = 0;
			return false;
		}
		#endregion internal implementation methods
		#region protected implementation methods

		#endregion protected implementation methods
		#region public implementation methods
		#endregion public implementation methods
		internal void SetEvalItemsCollection()
		{
			if(!IsEval)
				return;
			// -1 means no font is selected yet. A default font is added and selected before the
			// evaluation items are built.
			if(-1 == Canvas.Context.renderState.currentFontIndex) 
			{
                Font font = new Font("Arial", 8F, FontStyle.Regular); 
				Canvas.Fonts.Add(font);
				Canvas.Font = font;	
			}

            string fontName = GrapeCity.QuaveRen.Document.Section.Resources.EvaluationNoticeFontName;
			_evaluationItems = new CanvasItemCollection(this);			
			_evaluationItems.Add(new ResetContext());
			_evaluationItems.Add(new ForeColor(Color.Red));
            short nFontIndex = (short)Canvas.Fonts.Add(new Font(fontName, (float)9));
			_evaluationItems.Add(new SelectFont(nFontIndex));

			_evaluationItems.Add(new DrawText2(_evalMessage, _evalBounds.Left, _evalBounds.Top, _evalBounds.Width, _evalBounds.Height));
			_evaluationItems.Add(new ResetContext());

			// Building the items changes the canvas context, so it is reset before normal drawing
			// goes on.
			Canvas.Context.Reset();
		}

		internal RectangleF CalculateBounds()
		{
			RectangleF rect = RectangleF.Empty;
			bool hasBounds = false;
			foreach(CanvasItem item in _canvasItems)
			{
				RectangleF itemBounds;
				switch(item.Type)
				{
					case CanvasType.DrawText:
						itemBounds = ((DrawText)item).Bounds;
						break;
					case CanvasType.DrawText2:
						itemBounds = ((DrawText2)item).Bounds;
						break;
					case CanvasType.DrawTextLink:
						itemBounds = ((DrawTextLink)item).Bounds;
						break;
					case CanvasType.IntersectClip:
						itemBounds = ((IntersectClip)item).Rectangle;
						break;
					case CanvasType.EnhMeta:
						itemBounds = ((EnhMeta)item).Bounds;
						break;
					case CanvasType.EnhMetaLink:
						itemBounds = ((EnhMetaLink)item).Bounds;
						break;
					case CanvasType.JPEG:
						itemBounds = ((JPEGImage)item).Bounds;
						break;
					case CanvasType.JPEGLink:
						itemBounds = ((JPEGLink)item).Bounds;
						break;
					case CanvasType.PING:
						itemBounds = ((PngImage)item).Bounds;
						break;
					case CanvasType.PINGLink:
						itemBounds = ((PngLink)item).Bounds;
						break;
					case CanvasType.Rect:
						itemBounds = ((Rect)item).Bounds;
						break;
					case CanvasType.FillRect:
						itemBounds = ((FillRect)item).Bounds;
						break;
					default:
						continue;
				}
				// Bounds start from the first item found and grow to enclose every later item.
				rect = hasBounds ? RectangleF.Union(rect, itemBounds) : itemBounds;
				hasBounds = true;
			}
			return rect;
		}

		internal void Offset(float x, float y)
		{
			foreach(var i in _canvasItems)
			{
				i.Offset(x, y);
			}
		}
		#region File Reading and Writing internal methods

		internal MemoryStream CreateCanvasItemStream(short fileVersion, IDictionary<int, int> savedResources)
		{
			MemoryStream itemStream = new MemoryStream();
			BinaryWriter recordWriter = new BinaryWriter(itemStream, System.Text.Encoding.Unicode);
			this._fileVersion = fileVersion;
			SaveResources2Stream(this._fileVersion, recordWriter, savedResources);
			for(int i = 0; i < _canvasItems.Count; i++)
			{
				_canvasItems[i].Write(recordWriter, this._fileVersion);
			}
			itemStream.Position = 0;
			
			return itemStream;
		}

		internal void ReadCanvasStream(BinaryReader reader, int size)
		{
			byte[] baCanvasItems = reader.ReadBytes(size);
			CreateCanvasRecords(new MemoryStream(baCanvasItems));
		}

		internal bool Save(BinaryWriter writer, short fileVersion, IDictionary<int, int> savedResources)
		{
			#region 
			// Formats before 3 cannot carry the evaluation record, so the banner is written into
			// the item stream as ordinary drawing items instead. The block at the end of Save
			// removes them again.
			if(IsEval && fileVersion < 3)
			{
				string strEval;
				if(IsPro)
				{
					strEval = GrapeCity.QuaveRen.Document.Section.Resources.EvaluationNoticePro;
				}
				else
				{
					strEval = GrapeCity.QuaveRen.Document.Section.Resources.EvaluationNotice;
				}
                Font font = new Font("Arial", 9);
				var ht = new RText(strEval, font, Color.Red);

				ht.Alignment = TextAlignment.Left;
				ht.MultiLine = true;
				ht.TextAngle = 0;
				// The banner is 1 inch in from each side, so it is 2 inches narrower than the
				// page; an 8.5 inch page gives a 6.5 inch wide notice.
				RectangleF bounds = new RectangleF(1F, 0, _sizePage.Width - 2F, 1F);
				string[] lines;
				using(GraphicsCache gcache = new GraphicsCache(SafeGraphics.ReferenceGraphics))
				{
					ht.FormatText(gcache, bounds.Width);
				}
				lines = ht.GetLines() ?? new string[0];
				CopyrightOld(lines, 1F, this._sizePage.Height - 1F, this._sizePage.Width - 2F, ht.m_outputSize.Height);
			}
			#endregion
			List<int> ownedIds = new List<int>();
			List<int> referencedIds = new List<int>();

			MemoryStream ms = new MemoryStream();
			BinaryWriter recordWriter = new BinaryWriter(ms, System.Text.Encoding.Unicode);

			#region Format 3 save resources.
			// Resource data is written into the record stream only for formats after 3. Only those
			// formats also write the owned and referenced id lists before the guid.
			if(fileVersion > 3)
			{
				this.SaveResources2Stream(fileVersion, recordWriter, savedResources, ownedIds, referencedIds);
			}
			#endregion

			#region Write each item to stream.
			var rdfFormat20items = _canvasItems.AsEnumerable();
			// Formats before 3 cannot read newer item types, so items are filtered and converted
			// before they are written.
			if(fileVersion < 3)
			{
				rdfFormat20items = FilterItemsForRdfFormat20(rdfFormat20items);
			}
			foreach(CanvasItem ci in rdfFormat20items)
			{
				ci.Write(recordWriter, fileVersion);
			}
			#endregion
            // The header length counts the guid, version, page dimensions and a fixed padding
            // block: 16 + 16 + 4 + 128 = 164 bytes, added to the record stream length to give the
            // stored page length.
            var headerSize = NGuidSize + NVersionSize + NPageDimensionSize + NFudgeSize;
			// The page length is written before the resource id lists and the guid, so a reader
			// can learn the size of this page before parsing any of it.
			UInt32 pageLength = (UInt32)(ms.Length + headerSize);
			writer.Write(pageLength);

			#region Format 3 write resource ids.
			if(fileVersion > 3)
			{
				writer.Write(ownedIds.Count);
				foreach(int id in ownedIds)
				{
					writer.Write(id);
				}

				writer.Write(referencedIds.Count);
				foreach(int id in referencedIds)
				{
					writer.Write(id);
				}
			}
			#endregion

			DataDynamics.QuaveRen.DDGuid.Save(writer, AGuidV2);

			_nVersion = 12;

			long nNewVersion = _nVersion;
			if(_compress)
			{
				// The high bit of the version word marks a compressed record stream. Load tests
				// the same bit (0x8000) to decide whether to read a compressed size and
				// decompress.
				nNewVersion |= 0x8000; // extend the bit to compression bit.
				// Casting 12 | 0x8000 to short gives a negative value. Only the bit pattern
				// matters, because Load masks the word with 0x8000 rather than comparing it.
				_nVersion = (short)nNewVersion;
			}
			writer.Write(_nVersion);

			// The uncompressed length is always written. The compressed length follows only when
			// compression is on, and Load reads these fields in the same order.
			writer.Write((UInt32)ms.Length);

			if(_compress)
			{
				// Compression replaces the stream object, so the length and ToArray below describe
				// the compressed bytes.
				ms = ms.Compress();
				var iDestLen = (int)ms.Length;
				writer.Write(iDestLen);
			}

			// Formats before 3 store page size as integer twips; later formats store inches as
			// floats. Load converts back with the matching branch.
			if(fileVersion < 3)
			{
				writer.Write(Globals.InchesToTwipsX(_sizePage.Width));
				writer.Write(Globals.InchesToTwipsY(_sizePage.Height));
			}
			else
			{
				writer.Write(_sizePage.Width);
				writer.Write(_sizePage.Height);
			}

			_margins.Save(writer, fileVersion);
			writer.Write(ms.ToArray());
			ms.Close();
			recordWriter.Close();
			_objTag.Save(writer, fileVersion);

			short nItemType;

			#region record Bookmarks
			// Tagged records follow the object tag: 1 orientation, 2 bookmarks, 3 annotations, 4
			// evaluation data, and 0 ends the list. Load loops until it reads type 0.
			nItemType = 2;
			// Bookmarks are written only for formats after 2, so reading a format 2 file never
			// sees record type 2.
			if(fileVersion > 2)
			{
				writer.Write(nItemType);

				int nBookmarkNum = _bookmarks.Count;
				writer.Write(nBookmarkNum);
				// Bookmarks are always written with version 161. Load reads this version back and
				// passes it to each Bookmark.Load.
				writer.Write((short)161); //Save in last version

				for(int i = 0; i < nBookmarkNum; i++)
				{
					((Bookmark)_bookmarks[i]).Save(writer, 161);
				}
			}
			#endregion

			#region record page orientation
			nItemType = 1; //1 is Orientation
			writer.Write(nItemType);
			writer.Write((Int32)_orientation);
			#endregion

			#region record Annotations
			if(_annotations != null)
			{
				nItemType = 3;
				writer.Write(nItemType);
				// Annotations are saved with the page version word, including the compression bit.
				// Load passes its own version word, which carries the same bit, to
				// Annotations.Load.
				_annotations.Save(writer, (short)nNewVersion);
			}
			#endregion

			#region record evaluation message
			// Evaluation data is written only for formats after 6, and Load reads record 4 only
			// under the same condition. Both sides must agree, or the record bytes are misread.
			if(IsEval && fileVersion > 6)
			{
				nItemType = 4;
				writer.Write(nItemType);
				writer.Write(IsEval);
				// The message lines are joined with ';' and split on ';' when loaded. A line that
				// itself contains ';' comes back as two lines.
				writer.Write(string.Join(";", _evalMessage));
				writer.Write(_evalBounds.Left);
				writer.Write(_evalBounds.Top);
				writer.Write(_evalBounds.Width);
				writer.Write(_evalBounds.Height);
			}
			#endregion

			nItemType = 0;
			writer.Write(nItemType);

			#region this is hack version
			// Save appended the old-format banner between EvaluationStart and EvaluationEnd items.
			// Scanning from the end, this removes everything from the last EvaluationEnd back to
			// its EvaluationStart, so the page keeps its items unchanged after Save returns.
			if(IsEval && fileVersion < 3)
			{
				bool bFoundEnd = false;
				for(int i = _canvasItems.Count - 1; i >= 0; i--)
				{
					CanvasItem ci = _canvasItems[i];
					if(ci is EvaluationEnd)
						bFoundEnd = true;

					if(bFoundEnd)
						_canvasItems.RemoveAt(i);

					if(ci is EvaluationStart)
						break;
				}
			}
			#endregion
			return true;
		}

		internal IEnumerable<CanvasItem> FilterItemsForRdfFormat20(IEnumerable<CanvasItem> items)
		{
			foreach(var i in items)
			{
				if(i.Type == CanvasType.WrapMode)
				{
					// A non-zero wrap mode becomes the old word-wrap item type 31, and zero
					// becomes type 32.
					bool wordWrap = (byte)((WrapModeItem)i).Mode != 0;
					yield return new WordWrap((CanvasType)(wordWrap ? 31 : 32));
				}
				else if((int)i.Type < 41)
				{
					yield return i;
				}
			}
		}

		internal bool Load(BinaryReader reader, short fileVersion)
		{
			if(_evaluationItems != null)
			{
				_evaluationItems.Dispose();	// fix memory leak
			}
			_evaluationItems = null;

			_fileVersion = fileVersion;
			_canvasItems.Clear();

			UInt32 nRecordType;
			byte[] arrayByte = null;
			UInt32 pageLength;

			// Formats after 3 start with two id lists, each an Int32 count followed by that many
			// 4-byte ids. The page only skips them here; the ids matter to the owning collection.
			if(fileVersion > 3)
			{
				Int32 owndedIdCount = reader.ReadInt32();
				reader.ReadBytes(owndedIdCount * 4);
				owndedIdCount = reader.ReadInt32();
				reader.ReadBytes(owndedIdCount * 4);
			}

			_aGuid = DataDynamics.QuaveRen.DDGuid.Load(reader);
			// Both the older and the current page guid are accepted. Any other value means the
			// bytes are not a page record, and loading stops with an exception.
			if(_aGuid != AGuidV2 && _aGuid != AGuidV1)
			{
				throw new ApplicationException(GrapeCity.QuaveRen.Document.Section.Resources.InvalidFileFormat);
			}

			_nVersion = reader.ReadInt16();
			// The same high bit that Save sets on the version word signals a compressed record
			// stream.
			_compressed = ((_nVersion & 0x8000) != 0);
			pageLength = reader.ReadUInt32();
			UInt32 uCompressSize = 0;
			if(_compressed)
				uCompressSize = reader.ReadUInt32();
			if(_fileVersion < 3)
			{
				_sizePage.Width = Globals.TwipsToInchesX(reader.ReadInt32());
				_sizePage.Height = Globals.TwipsToInchesY(reader.ReadInt32());
			}
			else
			{
				_sizePage.Width = reader.ReadSingle();
				_sizePage.Height = reader.ReadSingle();
			}

			_margins.Load(reader, _fileVersion);
			// Exactly the stored byte count is consumed, either the compressed size or the page
			// length, so the reader lands on the object tag that follows.
			if(_compressed)
			{
				arrayByte = reader.ReadBytes((int)uCompressSize);
			}
			else
			{
				arrayByte = reader.ReadBytes((int)pageLength);
			}
			// CreateCanvasRecords reads _compressed, which must already be set from the version
			// word above.
			CreateCanvasRecords(new MemoryStream(arrayByte));

			// Items read from the stream carry font and resource indexes local to this page.
			// Merging maps them onto the shared collection's fonts and resources.
			if(_pages != null)
			{
				MergeInto(_pages);
			}

			if(!_objTag.Load(reader, _fileVersion))
				return false;

			const UInt32 null_item = 0;
			do
			{
				Int32 iLength;
				PersistImpl.ReadTaggedItemType(reader, out nRecordType, out iLength);

				switch(nRecordType)
				{
					case 1: // orientation
						_orientation = (PageOrientation)reader.ReadInt32();
						break;
					case 2: // bookmarks
						{
							_bookmarks.Clear();
							int iNumBookmarks = reader.ReadInt32();
							short nVersion = reader.ReadInt16(); // Want to know what version created it in case export bug is fixed
							for(int i = 0; i < iNumBookmarks; i++)
							{
								Bookmark tempBookmark = new Bookmark();
								tempBookmark.Load(reader, nVersion);
								_bookmarks.Add(tempBookmark);
							}
							break;
						}
					case 3: // annotations
						Annotations.Load(reader, _nVersion);
						break;
					case 4: // evaluation data
						if(fileVersion > 6)
						{
							_eval = reader.ReadBoolean() ? EvaluationLevel.Evaluation : EvaluationLevel.None;
							_evalMessage = reader.ReadString().Split(';');
							_evalBounds = new RectangleF(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
						}
						break;
					case null_item:
						break;
					// An unknown record with a known length is skipped, so files with newer record
					// types still load. A negative length cannot be skipped, so loading fails.
					default:
						if(iLength < 0)
							throw new System.Exception("Unknown record with unknown length");
						if(iLength > 0)
						{
							reader.ReadBytes(iLength);
						}
						break;
				}
			}
			while(nRecordType != null_item);

			// Pages from formats before 3 may hold the banner as drawing items. Removing them from
			// the last EvaluationEnd back to its EvaluationStart leaves only the real content, and
			// the banner is drawn separately through the evaluation items.
			if(IsEval && fileVersion < 3)
			{
				bool bFoundEnd = false;
				for(int i = _canvasItems.Count - 1; i >= 0; i--)
				{
					CanvasItem ci = _canvasItems[i];
					if(ci is EvaluationEnd)
						bFoundEnd = true;

					if(bFoundEnd)
						_canvasItems.RemoveAt(i);

					if(ci is EvaluationStart)
						break;
				}
			}
			return true;
		}

		internal bool CreateCanvasRecords(MemoryStream stream)
		{
			// A compressed stream is replaced by its decompressed copy before the item records are
			// read.
			if(_compressed)
				stream = stream.DeCompress();
			BinaryReader binaryReader = new BinaryReader(stream, System.Text.Encoding.Unicode);
			long totalStreamLength = binaryReader.BaseStream.Length;
			Stream datastream = binaryReader.BaseStream;
			while(datastream.Position < totalStreamLength)
			{
				// Each call reads one item and appends it. A true result marks the page as
				// evaluation, and the level is only raised when it is still None.
				if(CanvasItem.ReadAndCreateCanvasItem(binaryReader, _fileVersion, _canvasItems, IsEval, this))
				{
					if(!IsEval)
						_eval = EvaluationLevel.Evaluation;
				}
			}
			return true;
		}

		/// <summary>
		/// Hands the page's canvas items, then its evaluation items, to <paramref name="renderer"/> between BeginPage and
		/// EndPage (the section PDF export draws a page so).
		/// </summary>
		public void Render(ICanvasItemRenderer renderer)
		{
			if(renderer == null)
				throw new ArgumentNullException("renderer");
			renderer.BeginPage(this);
			foreach(CanvasItem canvasItem in CanvasItemsInternal)
				renderer.Render(canvasItem);
			if(IsEval)
			{
				if(_evaluationItems == null)
					SetEvalItemsCollection();
				foreach(CanvasItem evalItem in _evaluationItems)
				{
					evalItem.Page = this;
					renderer.Render(evalItem);
				}
			}
			renderer.EndPage();
		}

		internal void RenderEvalItems()
		{
			if(IsEval)
			{
				if(_evaluationItems == null)
					SetEvalItemsCollection();
				var rendererFactory = CanvasRendererFactoryCreator.GetFactory();
				foreach(var item in _evaluationItems)
				{
					item.Page = this;
					try
					{
						rendererFactory.GetRenderer(item.Type).Render(Canvas.Context, item);
					}
					catch(Exception)
					{
					}
				}
			}
		}

		internal void Draw(RenderContext context)
		{
			// This path draws only the page items, into a context that the caller has already set
			// up, with no clipping or scaling of its own.
			Canvas.Context.origin.X = context.origin.X;
			Canvas.Context.origin.Y = context.origin.Y;
			Canvas.Context.fonts = Canvas.Fonts;
			Canvas.Context.Printing = context.Printing;
			Canvas.Context.graphicsCache = context.graphicsCache;

			int count = CanvasItemsInternal.Count;
			var rendererFactory = CanvasRendererFactoryCreator.GetFactory();
			for(int i = 0; i < count; ++i)
			{
				CanvasItem item = _canvasItems[i];
				rendererFactory.GetRenderer(item.Type).Render(Canvas.Context, item);
			}
		}

		#endregion File Reading and Writing internal methods

		#region File public Reading and Writing methods
		internal void RemoveResources()
		{
			foreach(var ci in _canvasItems)
			{
				var resourcedCanvasItem = ci as ResourcedCanvasItem;
				if(resourcedCanvasItem != null)
				{
					Resources.Remove(resourcedCanvasItem.Resource);
				}
			}
		}
		#endregion
		#region public implementation methods

		/// <summary>Add a bookmark to the report, at the given page offset</summary>
		/// <param name="strBookmark">The String to use as this bookmarks internal text</param>
		/// <param name="offset">The offset for this Bookmarks heading, ie Y-Value for TOC</param>
		/// <returns>Bookmark index</returns>
		public int AddBookmark(string strBookmark, float offset)
		{
			Bookmark theBookmark = new Bookmark(strBookmark, offset);
			int bookmarkIndex = _bookmarks.Add(theBookmark);
			// A page that is not in a collection has no _pages to notify.
			_pages?.TriggerBookmarkEvent(this);
			return bookmarkIndex;
		}

		private void CopyrightOld(string[] strText, float left, float top, float width, float height)
		{
            string fontName = GrapeCity.QuaveRen.Document.Section.Resources.EvaluationNoticeFontName;
			CanvasItemsInternal.Add(new EvaluationStart());
			CanvasItemsInternal.Add(new ResetContext());
			CanvasItemsInternal.Add(new ForeColor(Color.Red));
			int tempIndex = Canvas.Fonts.Count;
            short fontIndex = (short)Canvas.Fonts.Add(new Font(fontName, 9));
			int count = Canvas.Fonts.Count;

			// When the font is appended at or past the old count, the index is set to tempIndex -
			// 1, the last font that existed before the add; on an empty collection this gives -1.
			// A lower index means an existing entry was returned and is kept.
			fontIndex = (fontIndex >= tempIndex) ? (short)(tempIndex - 1) : fontIndex;
			CanvasItemsInternal.Add(new SelectFont(fontIndex));
			CanvasItemsInternal.Add(new DrawText2(strText, left, top, width, height));
			CanvasItemsInternal.Add(new ResetContext());
			CanvasItemsInternal.Add(new EvaluationEnd());
		}

		private void SaveResources2Stream(short version, BinaryWriter writer, IDictionary<int, int> savedResources)
		{
			SaveResources2Stream(version, writer, savedResources, new List<int>(), new List<int>());
		}

		/// <summary>
		/// savedResources is shared across all pages of one save. Passing null writes no resources
		/// at all.
		/// </summary>
		private void SaveResources2Stream(short fileVersion, BinaryWriter recordWriter, IDictionary<int, int> savedResources, IList<int> ownedResourceIds, IList<int> referencedResourceIds)
		{
			if(savedResources == null)
				return;
			if(_canvasItems == null)
				return;

			foreach(CanvasItem item in _canvasItems)
			{
				ResourcedCanvasItem resItem = item as ResourcedCanvasItem;
				if(resItem == null)
					continue;

				// The resource is prepared before its key is looked up. Items whose key is empty
				// have nothing to write and are skipped.
				Resources.PrepareToSave(resItem.Resource);
				ResourceStorage.InnerKey key = Resources.LocateInnerKey(resItem.Resource);
				if(key.IsEmpty)
					continue;

				int refCount;
				// The first page to meet a resource id writes its data and records it as owned.
				// Later pages only raise the shared count and list the id as referenced, so each
				// resource's bytes appear once in a document.
				if(!savedResources.TryGetValue(key.Id, out refCount))
				{
					savedResources[key.Id] = 1;
					_resources.WriteResourceData(recordWriter, fileVersion, key);
					ownedResourceIds.Add(key.Id);
				}
				else
				{
					refCount++;
					savedResources[key.Id] = refCount;
					if(!referencedResourceIds.Contains(key.Id))
					{
						referencedResourceIds.Add(key.Id);
					}
				}
			}
		}

		/// <summary>
		/// Creates an empty letter-sized page.
		/// </summary>
		public Page()
		{
			_innerIndex = Guid.NewGuid();
			_sizePage.Width = 8.5f;
			_sizePage.Height = 11f;
			_margins = new Margins(1f, 1f, 1f, 1f);
			_canvasItems = new CanvasItemCollection(this);
			_bookmarks = new ArrayList();
			_orientation = PageOrientation.Default;
			_objTag = new DataDynamics.QuaveRen.ObjectTag();
			_drawCanvas = new DrawCanvas(this, _canvasItems);
		}

		/// <summary>Dispose of the Page</summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>Lists the canvas items of the page, one per line.</summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach(CanvasItem item in _canvasItems)
			{
				sb.AppendFormat("{0}\r\n", item);
			}
			return sb.ToString();
		}

		internal string[] ToStrings()
		{
			int fontCount = Canvas.Fonts.Count;
			int itemCount = _canvasItems.Count;
			string[] result = new string[itemCount + fontCount];
			for(int i = 0; i < fontCount; i++)
			{
				Font font = Canvas.Fonts[i];
				result[i] = i.ToString() + " Font: " + (font == null ? null : font.ToString());
			}
			for(int i = 0; i < itemCount; i++)
			{
				CanvasItem item = _canvasItems[i];
				result[i + fontCount] = i.ToString() + " " + (item == null ? null : item.ToString());
			}
			return result;
		}

		/// <summary>Add another page to the end of this one</summary>
		/// <param name="page">The Page to be added on the end of This Page</param>
		public void Overlay(Page page)
		{
			// The other page's font indexes are first remapped into this page's fonts, so its
			// copied SelectFont items refer to the right entries.
			page.RemapFontIndexes(this.Canvas.Fonts);

			// The context is reset before the copied items, so this page's last settings do not
			// carry into them.
			CanvasItemsInternal.Add(new ResetContext());

			foreach(CanvasItem item in page.CanvasItemsInternal)
			{
				ResourcedCanvasItem resItem = item as ResourcedCanvasItem;
				if(resItem != null)
				{
					CanvasItemsInternal.Add((CanvasItem)resItem.Clone(this.Resources));
				}
				else
				{
					CanvasItemsInternal.Add(item.Clone());
				}
			}

			// The page takes the higher evaluation level, together with that page's banner text
			// and bounds.
			if(_eval < page._eval)
			{
				_eval = page._eval;
				_evalBounds = page._evalBounds;
				_evalMessage = page._evalMessage;
			}
		}

		/// <summary>Measures the size of the specified string with format</summary>
		/// <param name="strText">String to measure</param>
		/// <returns>A SizeF structure</returns>
		public SizeF MeasureText(string strText)
		{
			return MeasureText(strText, Font);
		}

		/// <summary>Measures the size of the specified string with format</summary>
		/// <param name="strText">String to measure</param>
		/// <param name="font"></param>
		/// <returns>A SizeF structure</returns>
		public SizeF MeasureText(string strText, Font font)
		{
			using(StringFormat strFormat = Canvas.Context.graphicsCache != null ?
				(StringFormat)Canvas.Context.graphicsCache.StringFormat.Clone() : StringFormatProvider.GetGenericDefault())
			{
				switch(Canvas.TextAlignment)
				{
					case TextAlignment.Center:
						strFormat.Alignment |= StringAlignment.Center;
						break;
					case TextAlignment.Right:
						strFormat.Alignment |= StringAlignment.Far;
						break;
				}
				strFormat.FormatFlags |= StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces
										 | StringFormatFlags.LineLimit;
				var g = SafeGraphics.ReferenceGraphics;
				// The layout width is 48 inches in device pixels, wide enough that normal text is
				// not wrapped while it is measured.
				var sz = g.MeasureString(strText, font, (int)(48f * g.DpiX), strFormat);
				// Pixel sizes are divided by the reference DPI to give inches; 192 px at 96 DPI is
				// 2 inches.
				sz.Width = sz.Width / g.DpiX;
				sz.Height = sz.Height / g.DpiY;
				return sz;
			}
		}

		public SizeF MeasureParagraphHeight(string strText, float width)
		{
			return MeasureParagraphHeight(strText, width, Font, null);
		}

		public SizeF MeasureParagraphHeight(string strText, float width, Font textFont, StringFormat strFormat)
		{
			var gcache = Canvas.Context.graphicsCache;
			// When no graphics cache is in use, a temporary one is created on a new reference
			// graphics. Both are disposed below.
			var gcacheCreated = gcache == null ? new GraphicsCache(SafeGraphics.CreateReferenceGraphics()) : null;
			var rtext = new RText(strText, textFont, Color.Empty)
			{
				Text = RText.NormalizeLineFeeds(strText),
				Alignment = TextAlignment,
				TextJustify = TextJustify,
				TextAngle = TextAngle,
				WrapMode = WrapMode,
				Kinsoku = Canvas.Context.EnableKinsoku,
				CharacterSpacing = CharacterSpacing,
				LineSpacing = LineSpacing,
				Font = textFont
			};
			// 2/72 inch is taken from the width before measuring, so the text wraps slightly
			// earlier than the full width.
			SizeF size = rtext.GetParagraphSize(gcache ?? gcacheCreated, width - 2f / 72f);
			if(gcacheCreated != null)
			{
				gcacheCreated.Graphics.Dispose();
				gcacheCreated.Dispose();
			}
			return size;
		}
		#endregion public implementation methods
		#region public implementation fields

		/// <summary>Write a formated text paragraph</summary>
		/// <param name="textInfo">The formatted text information</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void WriteTextInfo(TextInfoItem textInfo)
		{
			CanvasItemsInternal.Add(textInfo);
		}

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
		/// The banner goes to the top only when the resource string is exactly "Top"; any other
		/// value gives the bottom.
		/// </summary>
		private static EvalBannerPositionType EvalBannerPosition
		{
			get
			{
				if(GrapeCity.QuaveRen.Document.Section.Resources.EvalBannerPosition.CompareTo("Top") == 0)
					return EvalBannerPositionType.Top;
				else
					return EvalBannerPositionType.Bottom;
			}
		}
		enum EvalBannerPositionType
		{
			Top,
			Bottom
		}

		/// <summary>Write a copyright notice to the page</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void PutCopyright(bool pro)
		{
			EvaluationLevel eval = pro ? EvaluationLevel.ProfessionalEditionRequired : EvaluationLevel.Evaluation;
			if(_eval < eval)
				_eval = eval;
			float top;
			switch(EvalBannerPosition)
			{
				case EvalBannerPositionType.Top:
					top = 0.25F;
					break;
				default:
					// A bottom banner starts 1 inch above the page bottom; a top banner starts
					// 0.25 inch down. Negative values are clamped to 0.
					top = Height - 1F;
					break;
			}
			if(top <= 0)
				top = 0;
			float height = 0.5F;
			// The banner has a 1 inch inset on each side. When the page is 2 inches wide or less,
			// the full width is used instead and the left edge is set to 0.
			float width = Width - 2F;
			if(width <= 0)
				width = Width;
			var ht = new RText(IsPro ? GrapeCity.QuaveRen.Document.Section.Resources.EvaluationNoticePro : GrapeCity.QuaveRen.Document.Section.Resources.EvaluationNotice, new Font(GrapeCity.QuaveRen.Document.Section.Resources.EvaluationNoticeFontName, 9), Color.Red);
			ht.Alignment = TextAlignment.Left;
			ht.MultiLine = true;
			ht.TextAngle = 0;
			RectangleF bounds = new RectangleF(1F, top, width, height);

			string[] aEvalMessage;
			float evalY;
			float evalX;
			using(var font = new Font(GrapeCity.QuaveRen.Document.Section.Resources.EvaluationNoticeFontName, 9))
			{
				ht.Font = font;
				using(var gcache = new GraphicsCache(SafeGraphics.ReferenceGraphics))
				{
					ht.FormatText(gcache, bounds.Width);
				}
			}
			aEvalMessage = ht.GetLines() ?? new string[0];

			evalY = bounds.Top;
			evalX = bounds.Left;

			// When the formatted text is taller than 0.5 inch, the box grows upward by the text
			// height, without going above the page top.
			if(ht.m_outputSize.Height > height)
			{
				height = ht.m_outputSize.Height;
				evalY = evalY - height;
				if(evalY <= 0) evalY = 0;
			}
			if(Width - 2F < 0) evalX = 0;
			_evalMessage = aEvalMessage;
			_evalBounds = new RectangleF(evalX, evalY, bounds.Width, height);
		}

		/// <summary>Clears canvas items from the page.</summary>
		public void ClearCanvasItems()
		{
			if(_canvasItems != null)
			{
				foreach(CanvasItem item in _canvasItems)
				{
					if(item is ResourcedCanvasItem)
					{
						Resources.Remove(((ResourcedCanvasItem)item).Resource);
					}
					item.Dispose();
				}
				_canvasItems.Clear();
			}
			if(Canvas.Context != null)
				Canvas.Context.Reset();
			// Clearing drops the items but not the evaluation state, so the banner items are
			// rebuilt.
			if(IsEval && _evaluationItems == null)
			{
				SetEvalItemsCollection();
			}
		}

		/// <summary>Clean up a little for future use</summary>
		public void Clear()
		{
			ClearCanvasItems();
			if(_bookmarks != null)
				_bookmarks.Clear();
			// Fonts shared with a collection are kept; only a standalone page clears its own.
			if(Canvas.Fonts != null && Pages == null)
				Canvas.Fonts.Clear();
			if(_objTag != null)
				_objTag.Clear();
		}
		#region public save and reading methods
		public bool Save(string strFileName)
		{
			FileStream stmReport = new FileStream(strFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read);
			bool bFlag = Save(stmReport);
			stmReport.Close();
			return bFlag;
		}

		public bool Save(Stream stm)
		{
			var writer = new System.IO.BinaryWriter(stm, System.Text.Encoding.Unicode);
			writer.Write((short)12);
			Canvas.Fonts.Save(writer, 12);
			return Save(writer, 12, new Dictionary<int, int>());
		}

		public bool Load(string strFileName)
		{
			using(var stmRDF = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return Load(stmRDF);
			}
		}

		public bool Load(Stream stm)
		{
			var reader = new BinaryReader(stm, System.Text.Encoding.Unicode);
			// The stand-alone layout is: format version, fonts, a 4-byte value skipped for formats
			// after 2, then the page record. Save(Stream) writes version 12 in the same order.
			_fileVersion = reader.ReadInt16();

			// Only versions 0 to 12 are accepted. For anything else the reader is closed and false
			// is returned.
			if(_fileVersion > 12 || _fileVersion < 0)
			{
				reader.Close();
				return false;
			}

			if(!Canvas.Fonts.Load(reader))
			{
				reader.Close();
				return false;
			}
			if(_fileVersion > 2)
			{
				// This is the GUID location
                reader.ReadUInt32();
			}

			// Old resources are dropped and the manager is cleared, so loaded items get a fresh
			// manager created lazily by Resources.
			RemoveResources();
			this._resources = null;
			var bFlag = Load(reader, _fileVersion);
			reader.Close();
			return bFlag;
		}

		#endregion
		#region public implementation new render methods
		private void Draw(Graphics graphics, RectangleF bounds, TextRenderingHint textRenderHint, SizeF scale, bool printing, DrawOptions options)
		{
			printing |= graphics.IsPrinter();

			// Scales at or below 0.01 draw nothing. This also keeps the bounds division below away
			// from zero.
			if(scale.Width <= 0.01f || scale.Height <= 0.01f)
				return;

			// Drawing changes the shared canvas context and graphics state, so it is serialized on
			// the page.
			lock(this)
			{
				// Graphics.DpiX constant: 96 but must be changed into resolutions use in Print job
				// that is always 100.

				if(scale.Width < 1 || scale.Height < 1)
				{
					graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
				}
				else
				{
					graphics.TextRenderingHint = textRenderHint;
					graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
				}
				graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				var aaMode = ("2" == Globals.FontSmoothing()) ? System.Drawing.Drawing2D.SmoothingMode.HighQuality :
					System.Drawing.Drawing2D.SmoothingMode.Default;

				Region oldRegion = graphics.Clip;

				// Printing uses 100 units per inch; screens use the graphics DPI. The clip is the
				// bounds divided by the scale, so after scaling it covers the requested area. For
				// example, 4 inches at scale 0.5 on a 96 DPI screen gives a clip 768 px wide.
				RectangleF prect = new RectangleF(
					bounds.X * (printing ? 100f : graphics.DpiX ),
					bounds.Y * (printing ? 100f : graphics.DpiY ),
					(bounds.Width / scale.Width) * (printing ? 100f : graphics.DpiX ),
					(bounds.Height / scale.Height) * (printing ? 100f : graphics.DpiY ));

				Region clipRegion = new Region(prect);
				graphics.Clip = clipRegion;

				System.Drawing.Drawing2D.Matrix oldMatix = null;
				if(scale.Width != 1 || scale.Height != 1)
				{
					oldMatix = graphics.Transform.Clone();
					// Scaling would also move the clip origin. Translating by the origin times (1
					// - scale) keeps the top-left corner fixed; 96 px at scale 0.5 gives dx = 48.
					float dx = prect.X * (1 - scale.Width);
					float dy = prect.Y * (1 - scale.Height);
					graphics.TranslateTransform(dx, dy);
					graphics.ScaleTransform(scale.Width, scale.Height);
				}
				Canvas.Context.Graphics = graphics;
				Canvas.Context.Reset(clipRegion);
				Canvas.Context.origin.X = bounds.Left;
				Canvas.Context.origin.Y = bounds.Top;
				Canvas.Context.fonts = Canvas.Fonts;
				Canvas.Context.Printing = printing;

				var rendererFactory = CanvasRendererFactoryCreator.GetFactory();

				if((options & DrawOptions.DrawPageItems) != 0)
				{
					var smoothingStack = new Stack<System.Drawing.Drawing2D.SmoothingMode>();
					var textRenderingStack = new Stack<TextRenderingHint>();
					foreach(CanvasItem item in CanvasItemsInternal.Where(i => i != null))
					{
						try
						{
							// first change rendering options accordingly
							var controlInfo = item as ControlInfo;
							// The hints are changed only on screen. Each ControlInfo pushes the
							// old values, and the matching ControlInfoEnd pops them, so nested
							// controls restore in order.
							if(controlInfo != null && !printing)
							{
								if(controlInfo.ControlType == ControlType.RichText)
								{
									textRenderingStack.Push(graphics.TextRenderingHint);
									graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
								}
								// Do not apply antialias to barcodes because some fonts used there
								// might be just too small for smoothing to look good.
								if(controlInfo.ControlType != ControlType.Barcode)
								{
									smoothingStack.Push(graphics.SmoothingMode);
									graphics.SmoothingMode = aaMode;
								}
							}
							// then, render the item
							rendererFactory.GetRenderer(item.Type).Render(Canvas.Context, item);
							// restore everything in the ControlInfoEnd item
							if(item is ControlInfoEnd)
							{
								if(textRenderingStack.Count > 0)
								{
									graphics.TextRenderingHint = textRenderingStack.Pop();
								}
								if(smoothingStack.Count > 0)
								{
									graphics.SmoothingMode = smoothingStack.Pop();
								}
							}
						}
						catch(Exception)
						{
						}
					}
				}

				if((options & DrawOptions.DrawAnno) != 0 && Annotations != null && Annotations.Count > 0)
				{
					// The clip is set again because annotations draw outside the canvas context,
					// which may have narrowed the clip.
					graphics.Clip = clipRegion;
					Annotations.Draw(graphics, bounds.Location, printing, IsEval);
				}

				RenderEvalItems();

				if(oldMatix != null)
					graphics.Transform = oldMatix;

				graphics.Clip = oldRegion;
				// graphics.Clip returns a copy, so the saved region is disposed after it has been
				// put back.
				oldRegion.Dispose();
				clipRegion.Dispose();
			}
		}
		#endregion public implementation new render methods
		#endregion public implementation methods
		#region IDrawCanvas members

		/// <summary>
		/// Draw page on the specified graphics.
		/// </summary>
		/// <param name="graphics">Graphics object.</param>
		/// <param name="bounds">Bounds.</param>
		public void Draw(Graphics graphics, RectangleF bounds)
		{
			// The scale is the target size over the page size in current units; 4 units into an 8
			// unit wide page gives 0.5.
			float scaleX = bounds.Width / Width;
			float scaleY = bounds.Height / Height;
			Draw(graphics, bounds, scaleX, scaleY);
		}

		/// <summary>
		/// Draw page on the specified graphics.
		/// </summary>
		/// <param name="graphics">Graphics object.</param>
		/// <param name="bounds">Bounds.</param>
		/// <param name="scaleFactorX"></param>
		/// <param name="scaleFactorY"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Draw(Graphics graphics, RectangleF bounds, float scaleFactorX, float scaleFactorY)
		{
			Draw(graphics, bounds, TextRenderingHint.SystemDefault, new SizeF(scaleFactorX, scaleFactorY), false, DrawOptions.DrawAll);
		}

		/// <summary>
		/// Draw page on the specified graphics.
		/// </summary>
		/// <param name="graphics">Graphics object.</param>
		/// <param name="bounds">Bounds.</param>
		/// <param name="scaleFactorX"></param>
		/// <param name="scaleFactorY"></param>
		/// <param name="printing"></param>
		public void Draw(Graphics graphics, RectangleF bounds, float scaleFactorX, float scaleFactorY, bool printing)
		{
			Draw(graphics, bounds, TextRenderingHint.SystemDefault, new SizeF(scaleFactorX, scaleFactorY), printing, DrawOptions.DrawAll);
		}

		/// <summary>
		/// Draw page on the specified graphics with given options.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="bounds"></param>
		/// <param name="textRenderHint"></param>
		/// <param name="scaleFactorX"></param>
		/// <param name="scaleFactorY"></param>
		/// <param name="options"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Draw(Graphics graphics, RectangleF bounds, TextRenderingHint textRenderHint, float scaleFactorX, float scaleFactorY, DrawOptions options)
		{
			Draw(graphics, bounds, textRenderHint, new SizeF(scaleFactorX, scaleFactorY), false, options);
		}

		/// <summary>
		/// Sets bounds of text in canvas
		/// </summary>
		/// <param name="startPos"></param>
		/// <param name="endPos"></param>
		public void SetTextBoundsRange(float startPos, float endPos)
		{
			Canvas.SetTextBoundsRange(startPos, endPos);
		}
		/// <summary>
		/// Draw rectangle.
		/// </summary>
		/// <param name="left"></param>
		/// <param name="top"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void DrawRect(float left, float top, float width, float height)
		{
			Canvas.DrawRect(left, top, width, height);
		}

		/// <summary>
		/// Draw rectangle
		/// </summary>
		/// <param name="rc"></param>
		public void DrawRect(RectangleF rc)
		{
			Canvas.DrawRect(rc);
		}

		public void FillRect(float left, float top, float width, float height)
		{
			Canvas.FillRect(left, top, width, height);
		}

		public void FillRect(RectangleF rc)
		{
			Canvas.FillRect(rc);
		}
        #region DrawRoundRect
        /// <summary>
        /// Draws a round rectangle.
        /// </summary>
        /// <param name="left">Left position</param>
        /// <param name="top">Top position</param>
        /// <param name="width">Rectangle width</param>
        /// <param name="height">Rectangle height</param>
        /// <param name="edgeWidth">Edge width</param>
        /// <param name="edgeHeight">Edge height</param>
        public void DrawRoundRect(float left, float top, float width, float height, float edgeWidth, float edgeHeight)
        {
            Canvas.DrawRoundRect(left, top, width, height, edgeWidth, edgeHeight);
        }

        /// <summary>
        /// Draw round rectangle.
        /// </summary>
        /// <param name="left">Left position</param>
        /// <param name="top">Top position</param>
        /// <param name="width">Rectangle width</param>
        /// <param name="height">Rectangle height</param>
        /// <param name="topLeftEdge">Top left edge</param>
        /// <param name="topRightEdge">Top right edge</param>
        /// <param name="bottomLeftEdge">Bottom left eadge</param>
        /// <param name="bottomRightEdge">Bottom right edge</param>
        /// <param name="precision">The number of segments used to approximate the rectangle</param>
        public void DrawRoundRect(float left, float top, float width, float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision)
        {
            Canvas.DrawRoundRect(left, top, width, height, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge, precision);
        }
        #endregion

		/// <summary>
		/// Draw ellipse.
		/// </summary>
		/// <param name="left"></param>
		/// <param name="top"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void DrawEllipse(float left, float top, float width, float height)
		{
			Canvas.DrawEllipse(left, top, width, height);
		}

		/// <summary>Draw the given text with the given properties</summary>
		/// <param name="strText">The text to draw </param>
		/// <param name="left">The left coordinate</param>
		/// <param name="top">The top coordinate</param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void DrawText(string strText, float left, float top, float width, float height)
		{
			Canvas.DrawText(strText, left, top, width, height);
		}

		/// <summary>
		/// Draw the given text with the given properties
		/// </summary>
		/// <param name="strText"></param>
		/// <param name="text"></param>
		public void DrawText(string strText, RectangleF text)
		{
			Canvas.DrawText(strText, text);
		}
		
		/// <summary>Draws the given text with the given properties (including better text fallback)</summary>
		/// <param name="astrText">The text to draw.</param>
		/// <param name="left">The left coordinate.</param>
		/// <param name="top">The top coordinate.</param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="astrTextFallback"></param>
		public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string[] astrTextFallback)
		{
			Canvas.DrawTextFallback(astrText, left, top, width, height, astrTextFallback);
		}

		/// <summary>Draws the given text with the given properties</summary>
		/// <param name="astrText">The text to draw.</param>
		/// <param name="left">The left coordinate.</param>
		/// <param name="top">The top coordinate.</param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void DrawText(string[] astrText, float left, float top, float width, float height)
		{
			Canvas.DrawText(astrText, left, top, width, height);
		}

		/// <summary>
		/// Draws the given text with the given properties
		/// </summary>
		/// <param name="astrText"></param>
		/// <param name="text"></param>
		public void DrawText(string[] astrText, RectangleF text)
		{
			Canvas.DrawText(astrText, text);
		}

		/// <summary>Draws the given text with the given properties</summary>
		/// <param name="strText">The text to draw.</param>
		/// <param name="left">The left coordinate.</param>
		/// <param name="top">The top coordinate.</param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="strLink">The link to the page wished to be gone to</param>
		public void DrawText(string strText, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawText(strText, left, top, width, height, strLink);
		}

		/// <summary>
		/// Draws the given text with the given properties
		/// </summary>
		/// <param name="strText"></param>
		/// <param name="text"></param>
		/// <param name="strLink"></param>
		public void DrawText(string strText, RectangleF text, string strLink)
		{
			Canvas.DrawText(strText, text, strLink);
		}

		/// <summary>Draws the given text with the given properties</summary>
		/// <param name="astrText">The text to draw.</param>
		/// <param name="left">The left coordinate.</param>
		/// <param name="top">The top coordinate.</param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="strLink">The link to the page wished to be gone to</param>
		/// <param name="astrTextFallback"></param>
		public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string strLink, string[] astrTextFallback)
		{
			Canvas.DrawTextFallback(astrText, left, top, width, height, strLink, astrTextFallback);
		}

		/// <summary>Draws the given text with the given properties</summary>
		/// <param name="astrText">The text to draw.</param>
		/// <param name="left">The left coordinate.</param>
		/// <param name="top">The top coordinate.</param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="strLink">The link to the page wished to be gone to</param>
		public void DrawText(string[] astrText, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawText(astrText, left, top, width, height, strLink);
		}

		/// <summary>
		/// Draws the given text with the given properties
		/// </summary>
		/// <param name="astrText"></param>
		/// <param name="text"></param>
		/// <param name="strLink"></param>
		public void DrawText(string[] astrText, RectangleF text, string strLink)
		{
			Canvas.DrawText(astrText, text, strLink);
		}


		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void DrawEvaluationTextLink(string text, string link, RectangleF bounds)
		{
			Canvas.DrawEvaluationTextLink(text, link, bounds);
		}

		/// <summary>Draw an image.</summary>
		/// <param name="image">A Image of the picture to draw.</param>
		/// <param name="left">The left coordinate</param>
		/// <param name="top">The top coordinate</param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void DrawImage(System.Drawing.Image image, float left, float top, float width, float height)
		{
			Canvas.DrawImage(image, left, top, width, height);
		}

		public void DrawImage(Image image, float left, float top, float width, float height, string title, string description)
		{
			Canvas.DrawImage(image, left, top, width, height, title, description);
		}

		/// <summary>
		/// Draws the given image within the given bound
		/// </summary>
		/// <param name="image"></param>
		/// <param name="managedImage"></param>
		/// <param name="left"></param>
		/// <param name="top"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void DrawImage(Image image, bool managedImage, float left, float top, float width, float height)
		{
			Canvas.DrawImage(image, managedImage, left, top, width, height);
		}

		/// <summary>
		/// Draws the given image within the given bound
		/// </summary>
		/// <param name="image"></param>
		/// <param name="bounds"></param>
		public void DrawImage(Image image, RectangleF bounds)
		{
			Canvas.DrawImage(image, bounds);
		}

		/// <summary>
		/// Draws the given image within the given bound
		/// </summary>
		/// <param name="image"></param>
		/// <param name="managedImage"></param>
		/// <param name="bounds"></param>
		public void DrawImage(Image image, bool managedImage, RectangleF bounds)
		{
			Canvas.DrawImage(image, managedImage, bounds);
		}

		/// <summary>Draw an image.</summary>
		/// <param name="image">A Image of the picture to draw.</param>
		/// <param name="left">The left coordinate</param>
		/// <param name="top">The top coordinate</param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="strLink">The link to a url wished to go to</param>
		public void DrawImage(Image image, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawImage(image, left, top, width, height, strLink);
		}

		public void DrawImage(Image image, float left, float top, float width, float height, string strLink, string title, string description)
		{
			Canvas.DrawImage(image, left, top, width, height, strLink, title, description);
		}

		/// <summary>
		/// Draws the given image within the given bound
		/// </summary>
		/// <param name="image"></param>
		/// <param name="managedImage"></param>
		/// <param name="left"></param>
		/// <param name="top"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="strLink"></param>
		public void DrawImage(Image image, bool managedImage, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawImage(image, managedImage, left, top, width, height, strLink);
		}

		/// <summary>
		/// Draws the given image within the given bound
		/// </summary>
		/// <param name="image"></param>
		/// <param name="bounds"></param>
		/// <param name="strLink"></param>
		public void DrawImage(Image image, RectangleF bounds, string strLink)
		{
			Canvas.DrawImage(image, bounds, strLink);
		}

		public void DrawImage(Image image, bool imageChanged, RectangleF text, string strLink)
		{
			Canvas.DrawImage(image, imageChanged, text, strLink);
		}

		/// <summary>
		/// Create a PageTable instance.
		/// </summary>
		/// <param name="bounds"></param>
		/// <returns>PageTable instance.</returns>
		public PageTable DrawTable(RectangleF bounds)
		{
			return Canvas.DrawTable(bounds);
		}

		/// <summary>
		/// Save current clip
		/// </summary>
		public void SaveClip()
		{
			Canvas.SaveClip();
		}

		/// <summary>
		/// Restore last saved clip.
		/// </summary>
		public void RestoreClip()
		{
			Canvas.RestoreClip();
		}

		/// <summary>
		/// Intersect clip on the specified rectangle.
		/// </summary>
		/// <param name="clip"></param>
		public void IntersectClip(RectangleF clip)
		{
			Canvas.IntersectClip(clip);
		}

		/// <summary>
		/// Intersect clip on the specified rectangle.
		/// </summary>
		/// <param name="left"></param>
		/// <param name="top"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void IntersectClip(float left, float top, float width, float height)
		{
			Canvas.IntersectClip(left, top, width, height);
		}

		/// <summary>Draws a boundary line.</summary>
		/// <param name="x1">The first x coordinate.</param>
		/// <param name="y1">The first y coordinate.</param>
		/// <param name="x2">The last x coordinate.</param>
		/// <param name="y2">The last y coordinate.</param>
		public void DrawLine(float x1, float y1, float x2, float y2)
		{
			Canvas.DrawLine(x1, y1, x2, y2);
		}

		// The double-line drawing of the section report's line and shape controls (068's Page holds
		// these; the drawing is PageDoubleLineExtensions on the canvas).
		public void DrawDoubleLine(float x1, float y1, float x2, float y2)
			=> PageDoubleLineExtensions.DrawDoubleLine(Canvas, x1, y1, x2, y2);

		public void DrawEllipseDoubleLine(float left, float top, float width, float height)
			=> PageDoubleLineExtensions.DrawEllipseDoubleLine(Canvas, left, top, width, height);

		public void DrawRoundRectDoubleLine(float left, float top, float width, float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision)
			=> PageDoubleLineExtensions.DrawRoundRectDoubleLine(Canvas, left, top, width, height, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge, precision);

		/// <summary>
		/// Draws a border
		/// </summary>
		/// <param name="border"></param>
		/// <param name="left"></param>
		/// <param name="top"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void DrawBorder(Border border, float left, float top, float width, float height)
		{
			Canvas.DrawBorder(border, left, top, width, height);
		}

		/// <summary>
		/// Draws a border
		/// </summary>
		/// <param name="border"></param>
		/// <param name="bounds"></param>
		public void DrawBorder(Border border, RectangleF bounds)
		{
			Canvas.DrawBorder(border, bounds);
		}

		/// <summary>
		/// Draws a border
		/// </summary>
		/// <param name="border"></param>
		/// <param name="bounds"></param>
		/// <param name="bWidthT"></param>
		/// <param name="bWidthL"></param>
		/// <param name="bWidthB"></param>
		/// <param name="bWidthR"></param>
		public void DrawBorder(Border border, RectangleF bounds, float bWidthT, float bWidthL, float bWidthB, float bWidthR)
		{
			Canvas.DrawBorder(border, bounds, bWidthT, bWidthL, bWidthB, bWidthR);
		}

		#region "   Property " 
		/// <summary>
		/// Gets/sets the current font collection.
		/// </summary>
		public FontsCollection Fonts
		{
			get { return Canvas.Fonts; }
			set { Canvas.Fonts = value; }
		}

		/// <summary>Gets or sets the type of font used for printing.</summary>
		/// <value>A Font that represents the type of font used for printing. 
		/// The default value is a font named Times New Roman size 10.</value>
		/// <remarks>At design time this property accepts a System.Drawing.Font object 
		/// such as a font named Microsoft Sans Serif of size 10. At run time, use aFont.CreateFont 
		/// to create a new System.Drawing.Font with the desired font name and size.</remarks>
		/// <example>The following example creates a new font, myFont, with the name Arial.
		/// <code lang="VB">
		/// Private myFont;
		/// myFont.CreateFont("Arial") 'note: Arial is a typeface 
		/// </code>
		/// The following example prints with true bold.
		/// <code lang="VB">
		/// aFont = System.Drawing.Font'
		/// aFont.Bold = True
		/// Report.Printer.FontName = afont'
		/// Report.Printer.FontBold = true'
		/// </code>
		/// </example>
		public Font Font
		{
			get { return Canvas.Font; }
			set { Canvas.Font = value; }
		}

		/// <summary>Gets or sets the foreground color used for drawing.</summary>
		/// <value>A System.Drawing.Color that represents the foreground color used for drawing.</value>
		/// <remarks>The Color enumeration includes the basic colors Red, Brown, Blue, Cyan, Gray, 
		/// Green, LightGray, Magenta, Orange, BlueViolet, Violet, White, Fuschia,
		/// Yellow, Lime and Black. These are repeated in shorthand as VbBlack, VbRed and so forth.</remarks>
		/// <example>The following example changes the foreground color to blue.
		/// <code lang="VB">
		/// Report.Printer.ForeColor = VbBlue
		/// </code>
		/// The example below uses specific RGB coordinates to select green foreground color.
		/// <code lang="VB">
		/// Report.Printer.ForeColor = RGB(0,255,0) </code>
		/// </example>
		public Color ForeColor
		{
			get { return Canvas.ForeColor; }
			set { Canvas.ForeColor = value; }
		}
		

		/// <summary>Gets or sets the TextAlignment for subsequent text draws.</summary>
		/// <value>The alignment to use for subsequent text draws</value>
		public TextAlignment TextAlignment
		{
			get { return Canvas.TextAlignment; }
			set { Canvas.TextAlignment = value; }
		}

		/// <summary>Gets or sets the TextJustify for subsequent text draws.</summary>
		/// <value>The justification to use for subsequent text draws</value>
		public TextJustify TextJustify
		{
			get { return Canvas.TextJustify; }
			set { Canvas.TextJustify = value; }
		}

		/// <summary>Gets or sets the VerticalTextAlignment for subsequent text draws.</summary>
		/// <value>The vertical alignment to use for subsequent text draws</value>
		public VerticalTextAlignment VerticalTextAlignment
		{
			get { return Canvas.VerticalTextAlignment; }
			set { Canvas.VerticalTextAlignment = value; }
		}
		/// <summary>Gets/sets the current Units for the Page.</summary>
		public Units Units
		{
			get { return Canvas.Units; }
			set { Canvas.Units = value; }
		}

		/// <summary>Gets or sets WordWrap for subsequent text draws.</summary>
		/// <value> Boolean value indicating if lines should be wrapped</value>
		/// <remarks>True indicates the text will be wrapped to the draw boundary.
		/// False indicates lines will not be wrapped and will extend past the boundary
		/// wrapped.</remarks>
		[Obsolete("Do not use this property, use WrapMode instead"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool WordWrap
		{
			get { return Canvas.WordWrap; }
			set { Canvas.WordWrap = value; }
		}

		/// <summary>
		/// Advanced word wrap options for rich text controls.
		/// </summary>
		public WrapMode WrapMode
		{
			get { return Canvas.WrapMode; }
			set { Canvas.WrapMode = value; }
		}

		public float CharacterSpacing
		{
			get { return Canvas.CharacterSpacing; }
			set { Canvas.CharacterSpacing = value; }
		}
		public float ScaleX
		{
			get { return Canvas.ScaleX; }
			set { Canvas.ScaleX = value; }
		}
		public float LineSpacing
		{
			get { return Canvas.LineSpacing; }
			set { Canvas.LineSpacing = value; }
		}

		/// <summary>Gets or sets the color for the space between dashes in a line.</summary>
		/// <value>A System.Drawing.Color value that indicates the color for the space 
		/// between dashes in a line.</value>
		/// <remarks>To set the color for space between dashes in a line, first set the 
		/// DrawMode property of the Printer object to True.</remarks>
		public Color BackColor
		{
			get { return Canvas.BackColor; }
			set { Canvas.BackColor = value; }
		}

		/// <summary>Gets or sets whether printing will be done with vertical text.</summary>
		/// <value>True or False</value>
		/// <remarks>True indicates that future printing will be vertical. False indicates 
		/// that future printing will be horizontal.
		/// The ForeColor is used to print the vertical text</remarks>
		public bool VerticalText
		{
			get { return Canvas.VerticalText; }
			set { Canvas.VerticalText = value; }
		}

		/// <summary>Gets or sets the width for border around objects.</summary>
		/// <value>An integer from 1 to 3 that represents the width for borders around objects</value>
		/// Valid values (in twips) are as follows:		
		/// Width	Value (in Twips)	
		/// Thin	1				
		/// Medium	2				
		/// Thick	3				
		public short PenWidth
		{
			get { return Canvas.PenWidth; }
			set { Canvas.PenWidth = value; }
		}

		/// <summary>Gets or sets the border type.</summary>
		/// <value>A PenStyle enumeration that represents the border type.</value>
		public PenStyles PenStyle
		{
			get { return Canvas.PenStyle; }
			set { Canvas.PenStyle = value; }
		}

		/// <summary>Gets/sets the font rotation in degrees.</summary>
		public int TextAngle
		{
			get { return Canvas.TextAngle; }
			set { Canvas.TextAngle = value; }
		}
		public TextRenderHint TextRenderHint
		{
			get { return Canvas.TextRenderHint; }
			set { Canvas.TextRenderHint = value; }
		}
		/// <summary>
		/// Gets/sets the tab stops.
		/// </summary>
		public TabStopsItem.TabStop[] TabStops
		{
			get { return Canvas.TabStops; }
			set { Canvas.TabStops = value; }
		}
		/// <summary>
		/// Gets/sets whether the page uses right to left.
		/// </summary>
		public bool RightToLeft
		{
			get { return Canvas.RightToLeft; }
			set { Canvas.RightToLeft = value; }
		}
		public PaddingEx Padding
		{
			get { return Canvas.Padding; }
			set { Canvas.Padding = value; }
		}

		internal CanvasItemCollection EvalItemsForTests
		{
			get 
			{
				if(IsEval && _evaluationItems == null)
					SetEvalItemsCollection();
				return _evaluationItems; 
			}
		}
		#endregion

		[EditorBrowsable(EditorBrowsableState.Never)]
		void ICanvasItemsModifier.InsertCanvasItem(int index, CanvasItem item)
		{
			_canvasItems.Insert(index, item);
		}
		#endregion public implementation fields
		#region public properties
		/// <summary>
		/// Gets the identifier of this page.
		/// </summary>
		public Guid Identifier { get { return _innerIndex; } }
		#endregion public properties

		internal int Generation
		{
			get
			{
				// -1 marks a disposed page. Otherwise the value is the item count, which changes
				// as items are added or removed.
				if(_disposed || _canvasItems == null) return -1;
				return _canvasItems.Count;
			}
		}

		#region pagespersist
		internal static ResourceStorage.IBinaryPersist<Page> CreatePersister(PagesCollection owner)
		{
			return new BinaryPersister(owner);
		}

		private sealed class BinaryPersister : ResourceStorage.IBinaryPersist<Page>
		{
			private const int RecentVersion = 12;
			private readonly PagesCollection _pages;

			public BinaryPersister(PagesCollection pages)
			{
				if(pages == null) throw new ArgumentNullException("pages");
				_pages = pages;
			}

			public void Save(Page page, BinaryWriter writer)
			{
				// The cache layout starts with the 16-byte identifier, so a loaded page keeps the
				// same identity. Load reads every field in this same order.
				writer.Write(page._innerIndex.ToByteArray());
				page.Canvas.Fonts.Save(writer, RecentVersion);
				writer.Write(page._sizePage.Width);
				writer.Write(page._sizePage.Height);
				page._margins.Save(writer, RecentVersion);
				page._objTag.Save(writer, RecentVersion);

				writer.Write(page._bookmarks.Count);
				foreach(var bm in page._bookmarks.Cast<Bookmark>())
				{
					bm.Save(writer, 161);
				}
				writer.Write((Int32)page._orientation);
				writer.Write(page._annotations != null);
				if(page._annotations != null)
				{
					page._annotations.Save(writer, RecentVersion);
				}
				writer.Write(page.IsEval);
				if(page.IsEval)
				{
					writer.Write((int)page._eval);
					writer.Write(string.Join(";", page._evalMessage));
					writer.Write(page._evalBounds.Left);
					writer.Write(page._evalBounds.Top);
					writer.Write(page._evalBounds.Width);
					writer.Write(page._evalBounds.Height);
				}

				#region Write each item to stream.
				writer.Write(page.CanvasItems.Count);
				foreach(CanvasItem ci in page.CanvasItems)
				{
					var resourcedItem = ci as ResourcedCanvasItem;
					if(resourcedItem != null)
					{
						// Each resource is prepared before its item is written. The resource data
						// itself stays in the shared manager.
						page.Resources.PrepareToSave(resourcedItem.Resource);
					}
					ci.Write(writer, RecentVersion);
				}
				#endregion
			}

			public Page Load(BinaryReader reader)
			{
				// The page is joined to the collection and its resources before items are read, so
				// resourced items resolve against the shared manager.
				var page = new Page { Pages = _pages, Resources = _pages.Resources };
				page._innerIndex = new Guid(reader.ReadBytes(16));
				page.Canvas.Fonts.Load(reader);
				page._sizePage.Width = reader.ReadSingle();
				page._sizePage.Height = reader.ReadSingle();
				page._margins.Load(reader, RecentVersion);
				page._objTag.Load(reader, RecentVersion);

				var bookmarkCount = reader.ReadInt32();
				page._bookmarks.Clear();
				for(var i = 0; i < bookmarkCount; i++)
				{
					var bookmark = new Bookmark();
					bookmark.Load(reader, 161);
					page._bookmarks.Add(bookmark);
				}
				page._orientation = (PageOrientation)reader.ReadInt32();
				if(reader.ReadBoolean())
				{
					page.Annotations.Load(reader, RecentVersion);
				}
				if(reader.ReadBoolean())
				{
					page._eval = (EvaluationLevel)reader.ReadInt32();
					page._evalMessage = reader.ReadString().Split(';');
					page._evalBounds = new RectangleF(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
				}
				var itemCount = reader.ReadInt32();
				for(var i = 0; i < itemCount; i++)
				{
					// IsEval is read after the evaluation fields above have been loaded, so it
					// reflects the saved level.
					CanvasItem.ReadAndCreateCanvasItem(reader, RecentVersion, (CanvasItemCollection)page.CanvasItemsInternal, page.IsEval, page);
				}
				return page;
			}
		}
		#endregion

		/// <summary>
		/// Parts of the page to draw.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Flags]
		public enum DrawOptions
		{
			None = 0,
			DrawPageItems = 1,
			DrawAnno = 2,
			/// <summary>
			/// DrawAll is DrawPageItems | DrawAnno.
			/// </summary>
			DrawAll = 3
		}

		internal enum EvaluationLevel
		{
			None = 0,
			Evaluation = 1,
			ProfessionalEditionRequired = 2
		}
	}
}
