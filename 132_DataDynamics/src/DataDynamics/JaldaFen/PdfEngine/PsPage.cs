/*
 * Collects one PDF page's drawing operations as an ordered list of PdfElement objects and later
 * writes them out as PDF objects. Drawing calls divide caller coordinates by the page's user unit
 * and append through AddNewElement, which moves elements that can stay out of the structure tree
 * outside structure begin/end marks. The element list can be serialized to a stream and reloaded
 * from a shared storage stream by position and size. Writing has two steps: WritePageInfo writes
 * the /Page dictionary, reserves object ids for resources, content, images, patterns and
 * annotations, and returns a WriteState. WriteContent then writes those objects in the order the
 * reserved ids assume, using the render context's image and pattern caches so objects are shared
 * across pages.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.IO.Compression;
using System.Collections;
using System.Globalization;
using System.Linq;
using DataDynamics.GDI;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using DataDynamics.ZLib;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using GrapeCity.QuaveRen.Export.Pdf.AR.PDFRender;
using GrapeCity.QuaveRen.Core.Document;
using SectionCanvasItem = GrapeCity.QuaveRen.Document.Section.CanvasItem;
using SectionCanvasType = GrapeCity.QuaveRen.Document.Section.CanvasType;
using ResourcedCanvasItem = GrapeCity.QuaveRen.Document.Section.ResourcedCanvasItem;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using ColorPalette = System.Drawing.Imaging.ColorPalette;
using GrapeCity.QuaveRen.Export.Pdf.Enums;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// PDF writer
	/// </summary>
	internal sealed class PsPage : IDisposable
	{
		/// <summary>
		/// The list order is the painting order of the content stream; structure begin/end elements
		/// inside it decide which operations are marked content. Dispose and ClearPdfItems empty
		/// it, and CreatePdfRecords refills it.
		/// </summary>
		private readonly List<PdfElement> _elements;
		#region PageSize
		/// <summary>
		/// Page size in inches, already divided by _userUnit; InchesToPoints turns it into the
		/// MediaBox, so the default 8.5 x 11 becomes 612 x 792 points.
		/// </summary>
		private SizeF _size;
		/// <summary>
		/// Every drawing coordinate is divided by this value so it matches the scaled MediaBox; it
		/// stays 1 unless SetPageSize picks a larger unit for a version that allows one.
		/// </summary>
		private float _userUnit = 1f;
		/// <summary>
		/// Step, in bytes, by which the shared read buffer grows; also its starting size.
		/// </summary>
		private const int DefaultSize = 16384;
        /// <summary>
        /// Static and shared by every page, so one buffer serves all reloads; it only ever grows
        /// and is touched only under _optimizeMemoryBufferLock.
        /// </summary>
        static byte[] _optimizeMemoryBuffer = new byte[DefaultSize];
        /// <summary>
        /// Serializes CreatePdfRecords calls, since they share the static buffer and may share the
        /// storage stream's position.
        /// </summary>
        static readonly object _optimizeMemoryBufferLock = new object();

		public PsPage(Guid id, bool isPdfUa)
		{
			this.ID = id;
			this.IsPdfUa = isPdfUa;
			// Defaults to a letter page in inches with a user unit of 1 until SetPageSize is
			// called.
			_size = new SizeF(8.5f, 11);
			_elements = new List<PdfElement>();
		}

		/// <summary>
		/// Passed to CanBeMissedInStructTree when AddNewElement decides whether an element belongs
		/// inside a structure mark.
		/// </summary>
		public bool IsPdfUa { get; private set; }
				
		/// <summary>
		/// Page ID
		/// </summary>
		public Guid ID { get; private set; }

		public SizeF Size
		{
			get { return _size; }
		}

		public float UserUnit
		{
			get { return _userUnit; }
		}

		/// <summary>
		/// Byte offset of this page's serialized elements in the storage stream that
		/// CreatePdfRecords reads; set by the caller.
		/// </summary>
		public long TempFilePosition { get; set; }

		/// <summary>
		/// Number of bytes CreatePdfRecords reads at TempFilePosition; also the initial capacity of
		/// the stream it fills.
		/// </summary>
		public int TempFileSize { get; set; }

		/// <summary>
		/// Picks a user unit so that neither side exceeds 200 inches in default units, then stores
		/// the divided size. Example: 300 x 100 inches gives max(1.5, 0.5) = 1.5, so the size
		/// becomes 200 x 66.6667 and, at AcrobatVersion7 or later, /UserUnit 1.5 is written. A
		/// letter page gives max(0.0425, 0.055) = 0.055, which is below 1, so no division happens
		/// and the unit is set to 1.
		/// </summary>
		public void SetPageSize(SizeF size,PdfVersion version)
		{
			float width = size.Width;
			float height = size.Height;
			//
			// calc user unit
			//
			_userUnit = Math.Max(width / 200, height / 200);
			// Rounds the unit to four decimals so the value written as /UserUnit matches the one
			// used for dividing coordinates.
			_userUnit = (float)Math.Round(_userUnit, 4);
			// Caps the unit at 75000.
			_userUnit = Math.Min(75000f, _userUnit);
			//
			// scale page size
			//
			if (_userUnit > 1)
			{
				// Only scales down when the unit exceeds 1; smaller pages keep their real size.
				width = (float)Math.Round(width / _userUnit, 4);
				height = (float)Math.Round(height / _userUnit, 4);
			}
			//
			// if version < 1.6 user unit must be 1
			//
			if (version < PdfVersion.AcrobatVersion7 || _userUnit < 1)
				_userUnit = 1;
			//
			width = Math.Max(1f / 24, width);
			// Clamps each side to the range from 1/24 inch (3 points) to 200 inches (14400
			// points).
			height = Math.Max(1f / 24, height);
			//
			width = Math.Min(200, width);
			height = Math.Min(200, height);
			//
			_size = new SizeF(width, height);
		}

		#endregion

		#region IDisposable Members
		/// <summary>
		/// Only clears the element list; there is no finalizer work, so SuppressFinalize just skips
		/// finalization.
		/// </summary>
		public void Dispose()
		{
            _elements.Clear();
			GC.SuppressFinalize(this);
		}
		#endregion

		/// <summary>
		/// Appends directly instead of through AddNewElement, so a begin mark is never moved; it
		/// then becomes the "previous" element that AddNewElement inspects for the next call.
		/// </summary>
		public void BeginMark(PdfStructureMarkElement pdfStructureElement)
		{
			_elements.Add(new PdfStructureMarkBegin(pdfStructureElement));
		}

		/// <summary>
		/// Goes through AddNewElement so the end mark can be placed before trailing elements that
		/// need no structure.
		/// </summary>
		public void EndMark()
		{
			AddNewElement(new PdfStructureMarkEnd());
		}

		/// <summary>
		/// Keeps structure marks tight around elements that need them. Example: with [A, Begin],
		/// adding an element X that can be missed gives [A, X, Begin], so the begin mark still
		/// waits for the next element. With [Begin, T, X1, X2], where only X1 and X2 can be missed,
		/// EndMark walks back from 4 to 2 and gives [Begin, T, End, X1, X2]. Everything else is
		/// appended.
		/// </summary>
		public void AddNewElement(PdfElement element)
		{
			// The previous element is null on an empty list, so neither of the mark checks below
			// matches and the element is simply appended.
			PdfElement prev = _elements.Count == 0 ? null : _elements[_elements.Count - 1];
			if (element is PdfStructureMarkEnd && !(prev is PdfStructureMarkBegin))
			{
				int i = _elements.Count;
				// The loop body is empty; it only moves i back past the trailing elements that can
				// be left out of the structure tree.
				for (; i > 0 && _elements[i - 1].CanBeMissedInStructTree(IsPdfUa); --i);
				if (i > 0)
				{
					_elements.Insert(i, element);
					return;
				}
				// When every element before it can be missed, i reaches 0 and the end mark is not
				// added at all.
				return;
			}
			else if (prev is PdfStructureMarkBegin)
			{
				if (element.CanBeMissedInStructTree(IsPdfUa))
				{
					// Inserts just before the trailing begin mark, which stays last so the next
					// element that needs structure goes inside the mark.
					_elements.Insert(_elements.Count - 1, element);
					return;
				}
			}
			_elements.Add(element);
		}

        /// <summary>
        /// Serializes the current element list into a new memory stream and returns that stream to
        /// the caller.
        /// </summary>
        internal Stream CreatePdfItemsStream()
        {
            MemoryStream stream = new MemoryStream();
            new BinaryWriter(stream, Encoding.Unicode);
            PdfElementsSerializer.SerializeElements(stream, _elements);
            return stream;
        }

        /// <summary>
        /// After this, CreatePdfRecords can reload the page, because it only reads from storage
        /// while the list is empty.
        /// </summary>
        internal void ClearPdfItems()
        {
            _elements.Clear();
        }

        /// <summary>
        /// Rebuilds the element list from TempFileSize bytes at TempFilePosition in storageStream,
        /// passing this page to the deserializer. It does nothing when the list already has
        /// elements or when storageStream is null.
        /// </summary>
        internal void CreatePdfRecords(Stream storageStream)
        {
            // Elements already in memory are kept as they are and nothing is read.
            if (_elements.Count > 0)
                return;

            MemoryStream ms = null;
            if (storageStream != null)
            {
                ms = new MemoryStream(TempFileSize);
                // The shared buffer is grown, filled and copied out within one lock, so another
                // page cannot overwrite it between the read and the copy.
                lock (_optimizeMemoryBufferLock)
                {
                    int optimalBuffLen = _optimizeMemoryBuffer.Length;
                    // Rounds the buffer up in DefaultSize steps. Example: a 16384-byte buffer and
                    // TempFileSize 40000 step to 32768 and then 49152, so a 49152-byte buffer
                    // replaces it.
                    for (; optimalBuffLen < TempFileSize; optimalBuffLen += DefaultSize) { }

                    if (optimalBuffLen > _optimizeMemoryBuffer.Length)
                        _optimizeMemoryBuffer = new byte[optimalBuffLen];

                    // Pages share one storage stream, so each reload must seek to its own block
                    // first.
                    storageStream.Position = TempFilePosition;
                    storageStream.Read(_optimizeMemoryBuffer, 0, TempFileSize);

                    // dump all pages stream into memory stream and de serialize it
                    ms.Write(_optimizeMemoryBuffer, 0, TempFileSize);
                    // Rewinds so that deserialization starts at the first byte that was copied.
                    ms.Position = 0;
                }
            }
            if (ms == null)
                return;

            _elements.Clear();
            // The list was empty when the method began, so clearing it here only makes sure the
            // deserialized elements are the only content.
            _elements.AddRange(PdfElementsSerializer.DeSerializeElements(ms, this));
        }

		#region Image
        /// <summary>
        /// Carries what WritePageInfo computed to WriteContent: resource dictionary fragments,
        /// fonts already listed, images and patterns whose objects were reserved on this page, and
        /// the id of the annotation array object.
        /// </summary>
        internal class WriteState
        {
            /// <summary>
            /// Base font ids already written into FontResourceString, so WriteContent appends only
            /// the remaining fonts.
            /// </summary>
            public Hashtable UniqueFontIndex;
            public StringBuilder FontResourceString;
            public StringBuilder ImageResourceString;
            public StringBuilder PatternResourceString;
            public StringBuilder ColorSpaceResourceString;
            public StringBuilder GStateResourceString;
            /// <summary>
            /// Image cache indices that received their object ids while this page was being
            /// written; WriteContent writes them in this order.
            /// </summary>
            public List<int> PageImages;
            /// <summary>
            /// Patterns first reserved on this page, in reservation order, which WriteContent
            /// follows when writing them.
            /// </summary>
            public List<PdfPatternCache.PatternInfo> PagePatterns;
            /// <summary>
            /// Stays -1 unless WritePageInfo reserved an annotation array in PDF/A or PDF/UA mode;
            /// WriteContent tests it for a value above 0.
            /// </summary>
            public float AnnotsId = -1;
        }

        /// <summary>
        /// Casts each character to a byte, which keeps only its low 8 bits, so content characters
        /// above 255 lose their high byte. The bytes are then passed to Compress, and WriteContent
        /// labels the result /FlateDecode.
        /// </summary>
        private static byte[] CompressPDFContent(string content)
        {
            int len = content.Length;
            byte[] buffer = new byte[len];
            for (int i = 0; i < len; ++i)
            {
                buffer[i] = (byte)content[i];
            }
            return buffer.Compress();
        }

        /// <summary>
        /// Reserves object ids the first time a pattern is seen and adds its /P entry to the page's
        /// pattern resources. Patterns that already have an id from an earlier page or element
        /// reuse it and are not queued for writing again.
        /// </summary>
        private static void HandlePattern(PdfRenderContext context, int patternIndex, int contentID
            , StringBuilder patternResourceString, StringBuilder colorSpaceResourceString
            , ref int trailingObjectCount, ref int firstPatternResourceId
            , IList<PdfPatternCache.PatternInfo> pagePatterns)
        {
            PdfPatternCache.PatternInfo pInfo = context.PatternCache[patternIndex];
            if (pInfo.PdfPatternObjectId == -1)
            {
                // Numbers new objects after the content stream and everything reserved so far.
                // Example: contentID 20 and trailingObjectCount 3 give pattern id 24, its
                // resources 25 and, if it is monochrome, its color space 26, and the count becomes
                // 6.
                int patternImageResourceId = contentID + 1 + trailingObjectCount;
                
                // Queues the pattern so that WriteContent writes its objects in exactly the order
                // reserved here.
                pagePatterns.Add(pInfo);
                pInfo.PdfPatternObjectId = patternImageResourceId;
                // A monochrome pattern also needs an object holding [/Pattern /DeviceRGB], which
                // is named /Cs{index+1} and sits two ids after the pattern.
                if (pInfo.MonoChrome)
                {
                    colorSpaceResourceString.AppendFormat(
                        CultureInfo.InvariantCulture, "/Cs{0} {1} 0 R",
                        patternIndex + 1, pInfo.PdfPatternObjectId + 2);

                    trailingObjectCount += 3;
                }
                else
                {
                    trailingObjectCount += 2;
                }
            }
            // Pattern names are the cache index plus one, so cache index 0 is /P1.
            patternResourceString.AppendFormat(
                CultureInfo.InvariantCulture, "/P{0} {1} 0 R ",
                patternIndex + 1, pInfo.PdfPatternObjectId);
        }


        /// <summary>
        /// Writes the /Page dictionary and reserves ids for the page's other objects. The caller's
        /// trailingObjectId becomes the resources object and the next id is the content stream;
        /// WriteContent must open those two objects first, then write the reserved images, patterns
        /// and annotations. New objects are numbered nextResourceId + 1 + trailingObjectCount, and
        /// the count grows with each reservation, so images come before patterns and patterns
        /// before annotations.
        /// </summary>
        public WriteState WritePageInfo(PdfStreamWriter writer, 
            int parentID, int procSetObjectId, int firstFontObjectId, 
            int firstPageId, int trailingObjectId,
            int pageIndex, Func<int, int> GetPageID, PdfRenderContext context,
            ref int trailingObjectCount)
        {
            WriteState ws = new WriteState();
            List<int> pageImages = new List<int>();
            List<PdfPatternCache.PatternInfo> pagePatterns = new List<PdfPatternCache.PatternInfo>();
            // The id returned for the page object is stored on the context as the current page id
            // while elements are prepared.
            int contentId = writer.StartObj();
            // Reserved as the resources object, which WriteContent opens first.
            int resourceId = trailingObjectId;
            // Reserved as the content stream, which WriteContent opens second.
            int nextResourceId = resourceId + 1;
            context.CurrentPageId = contentId;
            context.CurrentPageIndex = pageIndex;
            writer.WriteLine("<</Type /Page\n/Parent {0} 0 R", parentID);
            // Under PDF/UA the tab order follows the structure (/Tabs /S).
            if (context.IsPdfUA)
                writer.WriteLine("/Tabs/S");
            // Ties the page to the structure parent tree, using the page index as its key.
            if (context.StructureTreeRoot != null)
                writer.WriteLine("/StructParents {0}", pageIndex);
            #region Resourses
            StringBuilder fontResourceString = new StringBuilder();
            StringBuilder imageResourceString = new StringBuilder();
            StringBuilder patternResourceString = new StringBuilder();
            StringBuilder colorSpaceResourceString = new StringBuilder();
            StringBuilder gStateResourceString = new StringBuilder();

            PdfFonts fonts = context.FontPool;
            Hashtable uniqueFontIndex = new Hashtable();
            bool smask = false;

            // Lists each base font that this page's text uses once, skipping fonts that report no
            // descriptors. Example: base font id 2, font object offset 5 and firstFontObjectId 10
            // give "/F3 15 0 R".
            for (int i = 0; i < _elements.Count; ++i)
            {
                PdfElement elem = _elements[i] as PdfElement;

                PdfText text = elem as PdfText;
                if (text != null)
                {
                    PdfFonts.BaseFontId baseFontId = fonts.GetFontInfo(text.FontIndex).BaseFontId;
                    if (fonts.GetBaseFont(baseFontId).GetDescriptorCount(context.WithCIDset) == 0)
                        continue;
                    //учитываем все фонты
                    if (!uniqueFontIndex.Contains(baseFontId))
                    {
                        int fontId = fonts.GetFontObjectId(baseFontId, context.WithCIDset);
                        fontResourceString.AppendFormat(
                            CultureInfo.InvariantCulture, "/F{0} {1} 0 R",
                            (ushort)baseFontId + 1, firstFontObjectId + fontId);
                        uniqueFontIndex[baseFontId] = true;
                    }
                }
            }

            // Assigns object ids to images and to the images behind pattern fills. Pattern paths
            // and rectangles use their pattern's cache image, while PdfImage uses its own cache
            // index and also notes whether it has a soft mask.
            for (int i = 0; i < _elements.Count; ++i)
			{
				int index = -1;
				bool handleAsImage = false;
				PdfImage img = null;
                int idIndexImage = -1;

                if (_elements[i] is PdfPathPainting)
                {
                    PdfPathPainting path = (PdfPathPainting)_elements[i];
                    if (path.PatternIndex != -1)
                    {
                        idIndexImage = path.PatternIndex;
                        index = context.PatternCache[idIndexImage].CacheImageIndex;
                        handleAsImage = true;
                    }
                }
                else if (_elements[i] is PdfFillRect)
                {
                    PdfFillRect fillRect = (PdfFillRect)_elements[i];
                    if (fillRect.PatternIndex != -1)
                    {
                        idIndexImage = fillRect.PatternIndex;
                        index = context.PatternCache[idIndexImage].CacheImageIndex;
                        handleAsImage = true;
                    }
                }
                else if (_elements[i] is PdfImage)
                {
                    img = (PdfImage)_elements[i];
                    index = img.CacheImageIndex;
                    if (context.ImageCache[index].SoftMask != null)
                        smask = true;
                    handleAsImage = true;
				}

				if (handleAsImage)
				{
					// -1 means no page has reserved this image yet; otherwise the earlier id is
					// reused and no new object is written.
					int imgRid = context.GetImageResourceID(index);
					if (imgRid == -1)
					{
						// Example: nextResourceId 20 with a count of 0 puts the image at 21; an
						// ObjectCount of 3 moves the next new object to 24.
						imgRid = nextResourceId + 1 + trailingObjectCount;
						context.SetImageResourceID(index, imgRid);
						pageImages.Add(index);

						PdfImageCache.ImageInfo imgInfo = context.ImageCache[index];
						// ObjectCount must cover every object WriteImageObject writes for this
						// image (the image, its soft mask and its palette) or later ids would
						// shift.
						trailingObjectCount += imgInfo.ObjectCount;
					}
					if (img != null)
					{
						img.PdfObjectId = imgRid;
						PdfImageCache.ImageInfo imgInfo = context.ImageCache[img.CacheImageIndex];
						if (imgInfo.HasPalete)
						{
							// The palette follows the image, one id further when a soft mask comes
							// between them, matching WriteImageObject's order. Example: image 30
							// with a soft mask puts the mask at 31 and the palette at 32.
							img.PalettePdfObjectId = imgRid + 1;
							if (imgInfo.SoftMask != null) ++img.PalettePdfObjectId;
						}
						// Each PdfImage element adds its own XObject entry under its name and the
						// shared object id.
						imageResourceString.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} 0 R ",
							img.Name, img.PdfObjectId);
					}
					// Pattern elements record the id of their tile image in the pattern cache.
					if (idIndexImage >= 0)
						context.PatternCache[idIndexImage].PdfPatternImageObjectId = imgRid;
				}
			}
            // Patterns are reserved after all images, so their ids follow the image ids, in the
            // same order WriteContent writes images and then patterns.
            int firstPatternResourceId = -1;
            for (int i = 0; i < _elements.Count; ++i)
            {
                if (_elements[i] is PdfPathPainting)
                {
                    PdfPathPainting path = (PdfPathPainting)_elements[i];
                    if (path.PatternIndex != -1)
                    {
                        HandlePattern(context, path.PatternIndex, nextResourceId, 
                            patternResourceString, colorSpaceResourceString,
                            ref trailingObjectCount, ref firstPatternResourceId, pagePatterns);
                    }
                }
                if (_elements[i] is PdfFillRect)
                {
                    PdfFillRect fillRect = (PdfFillRect)_elements[i];
                    if (fillRect.PatternIndex != -1)
                    {
                        HandlePattern(context, fillRect.PatternIndex, nextResourceId,
                            patternResourceString, colorSpaceResourceString,
                            ref trailingObjectCount, ref firstPatternResourceId, pagePatterns);
                    }
                }
            }

            // Converts inches to whole points. Example: 8.5 x 11 gives /MediaBox [0 0 612 792].
            int ch = (int)Math.Round(InchesToPoints(_size.Width));
            int cv = (int)Math.Round(InchesToPoints(_size.Height));
            string media = string.Format(CultureInfo.InvariantCulture, "/MediaBox [0 0 {0} {1}]", ch, cv);
            writer.Write(media);
            // /UserUnit appears only when SetPageSize kept a unit above 1; otherwise the default
            // of 1 applies.
            if (_userUnit > 1)
            {
                writer.Write(string.Format(CultureInfo.InvariantCulture, "\r\n/UserUnit {0}", _userUnit));
            }
            writer.Write("\r\n/Resources {0} 0 R\r\n", resourceId);
            #endregion
            writer.Write("/Contents {0} 0 R\n", nextResourceId);
            // A page with a soft-masked image gets a transparency group, except in PDF/A-1 mode.
            if (smask && !context.IsPdfA1)
                writer.Write("/Group << /S /Transparency /CS /DeviceRGB >>\n");
            #region Annotations
            // Scratch writer that collects inline annotation dictionaries for the non-PDF/A branch
            // below.
            PdfStreamWriter dictionaries = new PdfStreamWriter(new MemoryStream(), context.Version);

            bool annotsDefined = false;
            // PDF/A and PDF/UA pages get each annotation as its own object plus one array object,
            // all reserved here and written last by WriteContent.
            if (context.IsPdfA || context.IsPdfUA)
            {
                //Add all annotations is one reference.
                var annotsNumber = _elements.Count(elm => elm is PdfAnnotation);
                if (annotsNumber > 0)
                {
                    // Reserves annotsNumber objects and then the array. Example: nextResourceId
                    // 20, a count of 5 and 3 annotations give annotations 26 to 28 and the array
                    // 29, and the count becomes 9.
                    ws.AnnotsId = nextResourceId + 1 + trailingObjectCount + annotsNumber;
                    trailingObjectCount += annotsNumber + 1;
                    writer.WriteLine(" /Annots {0} 0 R", ws.AnnotsId);
                }
            }
            else
            {
                // Otherwise each annotation dictionary is written inline into the /Annots array.
                for (int i = 0; i < _elements.Count; ++i)
                {
                    PdfElement elem = _elements[i] as PdfElement;
                    if (!(elem is PdfAnnotation))
                        continue;
                    annotsDefined = true;
                    ((PdfAnnotation)elem).WriteAnnotationDef(dictionaries, context, GetPageID);
                }
                if (annotsDefined)
                {
                    writer.WriteLine(" /Annots [");
                    writer.Append(dictionaries);
                    writer.Write("] ");
                }
            }
            #endregion
            #region Transparency
            // When this is true the loop below stops at once, so alpha graphics states are only
            // assigned for other versions and never in PDF/A-1 mode.
            bool supportTransparency = context.Version == PdfVersion.Acrobat4 ||
                                     context.Version == PdfVersion.Acrobat5 ||
                                     context.Version == PdfVersion.AcrobatVersion6 ||
                                     context.IsPdfA1;
            // Starts at 3 because /GS1 and /GS2 are kept for the opaque stroke and fill states
            // added after the loop.
            int extCurrentNum = 3;
            Dictionary<byte, string> strokeExtDict = null;
            Dictionary<byte, string> fillExtDict = null;
            foreach (PdfElement pdfElem in _elements)
            {
                if (context.Version == PdfVersion.Acrobat4)
                    break;

                //Optimization
                if (supportTransparency)
                    break;

                IPdfElementWithStrokeColor withStrokeColor = pdfElem as IPdfElementWithStrokeColor;
                //Handling stroke transparency
                if (withStrokeColor != null && withStrokeColor.StrokeColor.A != 255)
                {
                    if (strokeExtDict == null)
                        strokeExtDict = new Dictionary<byte, string>();

                    // Each distinct alpha gets one name, and the counter is shared with fill
                    // states so names never clash. Example: stroke alpha 128 becomes /GS3, fill
                    // alpha 128 becomes /GS4, and stroke alpha 64 becomes /GS5.
                    if (!strokeExtDict.ContainsKey(withStrokeColor.StrokeColor.A))
                        strokeExtDict.Add(withStrokeColor.StrokeColor.A, "/GS" + extCurrentNum++.ToString(CultureInfo.InvariantCulture));

                    withStrokeColor.StrokeGState = strokeExtDict[withStrokeColor.StrokeColor.A];
                }
                IPdfElementWithFillColor withFillColor = pdfElem as IPdfElementWithFillColor;
                //Handling fill transparency
                if (withFillColor != null && withFillColor.FillColor.A != 255)
                {
                    if (fillExtDict == null)
                        fillExtDict = new Dictionary<byte, string>();

                    if (!fillExtDict.ContainsKey(withFillColor.FillColor.A))
                        fillExtDict.Add(withFillColor.FillColor.A, "/GS" + extCurrentNum++.ToString(CultureInfo.InvariantCulture));

                    withFillColor.FillGState = fillExtDict[withFillColor.FillColor.A];
                }
            }
            // Once any stroke is translucent, opaque stroking elements without a state get /GS1
            // (alpha 255), so every stroking element names a graphics state.
            if (strokeExtDict != null)
            {
                strokeExtDict.Add(255, "/GS1");
                foreach (IPdfElementWithStrokeColor extElement in _elements.OfType<IPdfElementWithStrokeColor>().Where(s => string.IsNullOrEmpty(s.StrokeGState)))
                {
                    extElement.StrokeGState = "/GS1";
                }
                foreach (KeyValuePair<byte, string> ext in strokeExtDict)
                {
                    // /CA sets the stroking alpha; /ca below sets the non-stroking (fill) alpha.
                    gStateResourceString.AppendFormat(CultureInfo.InvariantCulture,
                        "{0} << /Type /ExtGState /CA {1} >> ", ext.Value, PdfUtil.AlphaToPS(ext.Key));
                }
            }
            // The same rule applies to fills, with /GS2 as the opaque state.
            if (fillExtDict != null)
            {
                fillExtDict.Add(255, "/GS2");
                foreach (IPdfElementWithFillColor extElement in _elements.OfType<IPdfElementWithFillColor>().Where(f => string.IsNullOrEmpty(f.FillGState)))
                {
                    extElement.FillGState = "/GS2";
                }
                foreach (KeyValuePair<byte, string> ext in fillExtDict)
                {
                    gStateResourceString.AppendFormat(CultureInfo.InvariantCulture,
                        "{0} << /Type /ExtGState /ca {1} >> ", ext.Value, PdfUtil.AlphaToPS(ext.Key));
                }
            }
            #endregion
            // Closes the /Page dictionary; the resources and content objects are written later by
            // WriteContent.
            writer.WriteLine(">>");
            writer.EndObj();    // end /Type /Page

            // Hands every fragment over to WriteContent, which needs them to write the resources
            // object.
            ws.UniqueFontIndex = uniqueFontIndex;
            ws.FontResourceString = fontResourceString;
            ws.ImageResourceString = imageResourceString;
            ws.PatternResourceString = patternResourceString;
            ws.ColorSpaceResourceString = colorSpaceResourceString;
            ws.GStateResourceString = gStateResourceString;
            ws.PageImages = pageImages;
            ws.PagePatterns = pagePatterns;
            return ws;
        }

        /// <summary>
        /// PDF default user space has 72 points per inch, so 8.5 inches gives 612 points.
        /// </summary>
        private static float InchesToPoints(float inches)
        {
            return inches * (72 / 1f);
        }

        /// <summary>
        /// Writes, in order: the resources object, the content stream, new images, pattern
        /// objects, and annotation objects. The ids match what WritePageInfo reserved.
        /// </summary>
        public void WriteContent(PdfStreamWriter writer, WriteState _ws, bool bFirstPage,
            int procSetObjectId, int firstFontObjectId, Func<int, int> GetPageID, PdfRenderContext context)
        {
            PdfFonts fonts = context.FontPool;
            writer.StartObj();
            writer.Write("<< ");
            // Also lists fonts from GetAddFontIDs that this page's text did not list, so the
            // resource dictionary can name fonts that this page does not draw with.
            foreach (int fontIndex in fonts.GetAddFontIDs())
            {
                PdfFonts.BaseFontId baseFontId = fonts.GetFontInfo(fontIndex).BaseFontId;
                if (_ws.UniqueFontIndex != null && !_ws.UniqueFontIndex.Contains(baseFontId))
                {
                    int fontId = fonts.GetFontObjectId(baseFontId, context.WithCIDset);
                    _ws.FontResourceString.AppendFormat(
                        CultureInfo.InvariantCulture, "/F{0} {1} 0 R",
                        (ushort)baseFontId + 1, firstFontObjectId + fontId);
                }
            }
            // Each resource category is written only when it has entries.
            string fontResources = _ws.FontResourceString.ToString();
            if (fontResources.Length != 0)
                writer.WriteLine("/Font<<{0}>>", fontResources);
            string imageResources = _ws.ImageResourceString.ToString();
            if (imageResources.Length != 0)
                writer.WriteLine("/XObject<<{0}>>", imageResources);
            string patternResources = _ws.PatternResourceString.ToString();
            if (patternResources.Length != 0)
                writer.WriteLine("/Pattern << {0}>>", patternResources);
            string colorSpaceResources = _ws.ColorSpaceResourceString.ToString();
            if (colorSpaceResources.Length != 0)
                writer.WriteLine("/ColorSpace << {0}>>", colorSpaceResources);
            string gStateResources = _ws.GStateResourceString.ToString();
            if (gStateResources.Length != 0)
                writer.WriteLine("/ExtGState << {0}>>", gStateResources);
            // The first page points to the shared ProcSet object; later pages write the array
            // inline.
            if (bFirstPage)
                writer.WriteLine("/ProcSet {0} 0 R", procSetObjectId);
            else
                writer.WriteLine("/ProcSet[/PDF/Text/ImageC]");
            writer.WriteLine(">>");
            writer.EndObj();

            // The content stream, which takes the id WritePageInfo reserved as nextResourceId.
            writer.StartObj();
            StringBuilder content = new StringBuilder();
            // True between a structure begin mark and its end mark; elements in that range are
            // marked content and are not wrapped as artifacts.
            bool insideMark = false;
            int count = _elements.Count;
            for (int i = 0; i < count; ++i)
            {
                int startLength = content.Length;
                try
                {
                    PdfElement elem = _elements[i];
                    if (elem == null)
                        continue;
                    // The end mark itself is treated as outside, so under PDF/UA it can be wrapped
                    // as an artifact if it allows that.
                    if (insideMark)
                        insideMark = !(elem is PdfStructureMarkEnd);
                    // Under PDF/UA, an element outside marked content that allows artifacts is
                    // wrapped in /Artifact BMC ... EMC. Example: for [Begin, T, End, X], T is not
                    // wrapped and X is.
                    if (context.IsPdfUA && elem.AllowsArtifact && !insideMark)
                        content.Append("/Artifact\nBMC\n");
                    elem.Render(context, content);
                    if (context.IsPdfUA && elem.AllowsArtifact && !insideMark)
                        content.Append("EMC\n");
                    // The begin mark is rendered before the flag is set, so it is not counted as
                    // inside its own range.
                    if (!insideMark)
                        insideMark = elem is PdfStructureMarkBegin;
                }
                catch (Exception)
                {
                    // Drops whatever the failing element had appended, so no partial operators
                    // remain; later elements still render.
                    if (content.Length > startLength)
                        content.Remove(startLength, content.Length - startLength);
                }
            }
            string contentString = content.ToString();
            bool compress = context.Compress;
            byte[] compressed = null;
            // Empty content is never compressed and is written as a plain stream of length 0.
            if (compress && !string.IsNullOrEmpty(contentString))
                compressed = CompressPDFContent(contentString);
            if (compressed != null)
            {
                writer.WriteLine("<<\n/Length {0} /Filter/FlateDecode", compressed.Length);
                writer.WriteLine(">>");
                writer.WriteLine("stream");
                writer.Write(compressed);
                writer.WriteEndStreamLine();
            }
            else
            {
                writer.WriteLine("<<");
                writer.WriteLine("/Length {0}", contentString.Length);
                writer.WriteLine(">>");
                writer.WriteLine("stream");
                writer.Write(contentString);
                writer.WriteEndStreamLine();
            }
            writer.EndObj();

            // Writes only the images first reserved on this page, in reservation order, so their
            // object ids match.
            for (int i = 0; i < _ws.PageImages.Count; ++i)
            {
                int imageIndex = _ws.PageImages[i];
                // /Interpolate is never set in PDF/A or PDF/UA mode, and otherwise only for
                // ImageInterpolation.Auto.
                bool setInterpolation = !context.IsPdfA && !context.IsPdfUA && context.ImageInterpolation == ImageInterpolation.Auto;
                WriteImageObject(writer, context, imageIndex, setInterpolation);
            }

            // Each queued pattern writes its pattern stream, then its resources object and, for
            // monochrome, its color space, in the order HandlePattern reserved.
            for (int i = 0; i < _ws.PagePatterns.Count; ++i)
            {
                PdfPatternCache.PatternInfo pInfo = _ws.PagePatterns[i];
                int patternObjectId = pInfo.PdfPatternObjectId;
                int cacheImageIndex = pInfo.CacheImageIndex;
                int imageResourceId = context.GetImageResourceID(cacheImageIndex);
                PdfImageCache.ImageInfo imgInfo = context.ImageCache[cacheImageIndex];
                float width = imgInfo.Size.Width;
                float height = imgInfo.Size.Height;
                writer.StartObj();
                writer.WriteLine("<</Type /Pattern");
                writer.WriteLine("/PatternType 1");
                // PaintType 2 is an uncolored tile whose color comes from where it is used; 1 is a
                // colored tile.
                writer.WriteLine("/PaintType {0}", pInfo.MonoChrome ? 2 : 1);
                // Scales the 1 x 1 cell to the image size. Example: a 16 x 8 image gives /Matrix
                // [16 0 0 8 0 0], repeating the tile every 16 by 8 units.
                writer.WriteLine("/Matrix [{0:0.##} 0 0 {1:0.##} 0 0 ]", width, height);
                writer.WriteLine("/Resources {0} 0 R", patternObjectId + 1);
                writer.WriteLine("/TilingType 1");
                // Unit box and step match an image XObject, which paints into the unit square.
                writer.WriteLine("/BBox [0 0 1 1]");
                writer.WriteLine("/XStep 1");
                writer.WriteLine("/YStep 1");
                StringBuilder patternContent = new StringBuilder();
                patternContent.Append("q\r\n");
                patternContent.Append("1 0 0 1 0 0 cm ");
                // The name /im{id} matches the /Name that WriteImageObject gives the image object.
                patternContent.AppendFormat(CultureInfo.InvariantCulture, "/im{0} Do\r\n", imageResourceId);
                patternContent.Append("Q\r\n");
                string patternStream = patternContent.ToString();
                writer.WriteLine("/Length {0}", patternStream.Length);
                writer.WriteLine(">>");
                writer.WriteLine("stream");
                byte[] patternData = Encoding.ASCII.GetBytes(patternStream);
                writer.Write(patternData);
                writer.WriteEndStreamLine();
                writer.EndObj();

                // The pattern's resources object, which HandlePattern reserved at the pattern id
                // plus 1.
                writer.StartObj();
                writer.WriteLine("<<");
                writer.WriteLine("/ProcSet [/PDF /ImageB]");
                writer.WriteLine("/XObject << /im{0} {1} 0 R >> >>", imageResourceId, imageResourceId);
                writer.EndObj();
                // The color space object at the pattern id plus 2, used only by monochrome
                // patterns.
                if (pInfo.MonoChrome)
                {
                    writer.StartObj();
                    writer.WriteLine("[/Pattern /DeviceRGB]");
                    writer.EndObj();
                }
            }

            // Only the PDF/A or PDF/UA branch of WritePageInfo sets AnnotsId, so inline
            // annotations add nothing here.
            if (_ws.AnnotsId > 0)
            {
                StringBuilder annotReferences = new StringBuilder();
                foreach (PdfAnnotation annotation in _elements.Where(elm => elm is PdfAnnotation))
                {
                    // Annotation objects come last, so their ids are the ones WritePageInfo
                    // reserved, and the array object that follows takes AnnotsId.
                    int annotId = writer.StartObj();
                    annotReferences.AppendFormat("{0} 0 R ", annotId);
                    annotation.WriteAnnotationDef(writer, context, GetPageID);
                    annotation.SetAnnotationId(annotId);
                    writer.EndObj();
                }
                writer.StartObj();
                writer.Write("[");
                writer.Write(annotReferences.ToString());
                writer.WriteLine("]");
                writer.EndObj();
            }
        }


        /// <summary>
        /// Writes an 8-bit grayscale alpha image, compressed with Compress. It is written right
        /// after its image, so its id is the image id plus 1, as the image's /SMask entry expects.
        /// </summary>
        private static void WriteSMask(PdfStreamWriter writer, byte[] data, int width, int height)
        {
            writer.StartObj();

            writer.WriteLine("<</Type /XObject");
            writer.WriteLine("/Subtype /Image");
            writer.WriteLine("/Width {0}", width);
            writer.WriteLine("/Height {0}", height);
            writer.WriteLine("/ColorSpace /DeviceGray");
            writer.WriteLine("/BitsPerComponent 8");
            writer.WriteLine("/Filter /FlateDecode");
            data = data.Compress();
            writer.WriteLine("\n/Length {0}\n>>", data.Length);
            writer.WriteLine("stream");

            writer.Write(data);
            writer.WriteEndStreamLine();
            writer.EndObj();
        }

        /// <summary>
        /// Writes the image object, then its soft mask if there is one, then its palette for
        /// indexed non-mask images, matching the ids WritePageInfo reserved.
        /// </summary>
        private static void WriteImageObject(PdfStreamWriter writer, PdfRenderContext context, int targetImageIndex, bool setInterpolation)
        {
            int imageResourceId = writer.StartObj();
            PdfImageCache.ImageInfo imgInfo = context.ImageCache[targetImageIndex];
            PixelFormat pixelFormat = imgInfo.PixelFormat;
            bool image_IsMask = imgInfo.IsMask;
            // Indexed formats are deflated here; all other formats are labelled /DCTDecode and
            // their cached data is written unchanged.
            bool deflateFilter = pixelFormat == PixelFormat.Format1bppIndexed
                || pixelFormat == PixelFormat.Format4bppIndexed
                || pixelFormat == PixelFormat.Format8bppIndexed;

            writer.WriteLine("<</Type /XObject");
            writer.WriteLine("/Subtype /Image");
            writer.WriteLine("/Name /im{0}", imageResourceId);
            if (setInterpolation)
                writer.WriteLine("/Interpolate true");

            if (deflateFilter)
            {
                writer.WriteLine("/Filter /FlateDecode ");
            }
            else
            {
                writer.WriteLine("/Filter /DCTDecode ");
            }
            SizeF size = context.ImageCache.GetImageSize(targetImageIndex);
            writer.WriteLine("/Width {0:0.#####}", size.Width);
            writer.WriteLine("/Height {0:0.#####}", size.Height);

            int bitsPerComponent;
            bool hasPalette = false;
            int colorTableLen = 0;
            if (deflateFilter)
            {
                // The highest palette index, as Indexed color spaces require. Example: 256 entries
                // give 255.
                colorTableLen = context.ImageCache.Palette(targetImageIndex).Entries.Length - 1;
            }

            // The palette id follows the soft mask when there is one.
            int paletteResourceID = imageResourceId + 1;
            if (imgInfo.SoftMask != null)
                ++paletteResourceID;

            switch (pixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    writer.WriteLine("/BitsPerComponent 1");
                    // A 1-bit mask is written as /ImageMask true. It still counts as having a
                    // palette, so its data is compressed, but no palette object is written.
                    if (image_IsMask)
                    {
                        writer.WriteLine("/ImageMask true");
                    }
                    else
                    {
                        writer.WriteLine("/ColorSpace [ /Indexed /DeviceRGB {0} {1} 0 R ]", colorTableLen, paletteResourceID);
                    }
                    hasPalette = true;
                    break;
                case PixelFormat.Format4bppIndexed:
                    writer.WriteLine("/BitsPerComponent 4");
                    writer.WriteLine("/ColorSpace [ /Indexed /DeviceRGB {0} {1} 0 R ]", colorTableLen, paletteResourceID);
                    hasPalette = true;
                    break;
                case PixelFormat.Format8bppIndexed:
                    writer.WriteLine("/BitsPerComponent 8");
                    writer.WriteLine("/ColorSpace [ /Indexed /DeviceRGB {0} {1} 0 R ]", colorTableLen, paletteResourceID);
                    hasPalette = true;
                    break;
                // The 16-bit formats declare 5 bits per component; the other non-indexed formats
                // declare 8 or 16 bits with DeviceRGB.
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format16bppGrayScale:
                    bitsPerComponent = 5;
                    writer.WriteLine("/BitsPerComponent {0}", bitsPerComponent);
                    writer.WriteLine("/ColorSpace /DeviceRGB");
                    break;
                case PixelFormat.Format24bppRgb:
                    bitsPerComponent = 8;
                    writer.WriteLine("/BitsPerComponent {0}", bitsPerComponent);
                    writer.WriteLine("/ColorSpace /DeviceRGB");
                    break;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppArgb:
                    bitsPerComponent = 8;
                    writer.WriteLine("/BitsPerComponent {0}", bitsPerComponent);
                    writer.WriteLine("/ColorSpace /DeviceRGB");
                    break;
                case PixelFormat.Format48bppRgb:
                    bitsPerComponent = 16;
                    writer.WriteLine("/BitsPerComponent {0}", bitsPerComponent);
                    writer.WriteLine("/ColorSpace /DeviceRGB");
                    break;
                case PixelFormat.Format64bppPArgb:
                case PixelFormat.Format64bppArgb:
                    bitsPerComponent = 16;
                    writer.WriteLine("/BitsPerComponent {0}", bitsPerComponent);
                    writer.WriteLine("/ColorSpace /DeviceRGB");
                    break;
                default:
                    bitsPerComponent = 8;
                    writer.WriteLine("/BitsPerComponent {0}", bitsPerComponent);
                    writer.WriteLine("/ColorSpace /DeviceRGB");
                    break;
            }

            if (imgInfo.SoftMask != null)
                writer.WriteLine("/SMask {0} 0 R", imageResourceId + 1);

            byte[] buffer = context.ImageCache.GetImageData(targetImageIndex);
            // Indexed data is compressed here to match the /FlateDecode filter written above.
            if (hasPalette)
                buffer = buffer.Compress();
            writer.WriteLine("/Length {0}\n>>", buffer.Length);
            writer.WriteLine("stream");
            writer.Write(buffer);
            writer.WriteEndStreamLine();
            writer.EndObj();
            if (imgInfo.SoftMask != null)
                WriteSMask(writer, imgInfo.SoftMask, imgInfo.SoftMaskSize.Width, imgInfo.SoftMaskSize.Height);

            // Palette data is packed as RGB triplets. Example: 256 entries make 768 uncompressed
            // bytes.
            if (hasPalette)
            {
                if (!image_IsMask)
                {
                    ColorPalette pal = context.ImageCache.Palette(targetImageIndex);
                    int paletteSize = pal.Entries.Length;
                    byte[] colors = new byte[paletteSize * 3];
                    int ppos = 0;
                    for (int i = 0; i < paletteSize; ++i)
                    {
                        colors[ppos++] = pal.Entries[i].R;
                        colors[ppos++] = pal.Entries[i].G;
                        colors[ppos++] = pal.Entries[i].B;
                    }
                    writer.StartObj();
                    int palXobjLen = colors.Length;
                    writer.WriteLine("<</Length {0}>>", palXobjLen);
                    writer.WriteLine("stream");
                    writer.Write(colors);
                    writer.WriteEndStreamLine();
                    writer.EndObj();
                }
            }
        }


        #endregion

        #region Draw

        #region Rect

        /// <summary>
        /// Coordinates are divided by _userUnit so they line up with the MediaBox. Example: a unit
        /// of 1.5 turns x = 300 into 200.
        /// </summary>
        public void DrawRect(Color color, float x, float y, float width, float height, DashStyle style, float thickness)
        {
            AddNewElement(new PdfRect(color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, style, thickness));
        }

        /// <summary>
        /// PdfUtil.Scale applies the 1/_userUnit factor to the whole rectangle.
        /// </summary>
        public void DrawRect(Color color, RectangleF rectangle, DashStyle style, float thickness)
        {
            rectangle = PdfUtil.Scale(rectangle, 1 / _userUnit);
            AddNewElement(new PdfRect(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, style, thickness / _userUnit));
        }
        #endregion

        #region RoundRect

        public void DrawRoundRect(Color color, float x, float y, float width, float height, float radius1, float radius2, DashStyle style, float thickness)
        {
            AddNewElement(new PdfRoundRect(color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, radius1 / _userUnit, radius2 / _userUnit, style, thickness / _userUnit));
        }

        public void DrawRoundRect(Color color, RectangleF rectangle, float radius1, float radius2, DashStyle style, float thickness)
        {
            rectangle = PdfUtil.Scale(rectangle, 1 / _userUnit);
            AddNewElement(new PdfRoundRect(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, radius1 / _userUnit, radius2 / _userUnit, style, thickness / _userUnit));
        }

        #endregion

        #region RoundRectEx
        public void DrawRoundRectEx(Color color, float x, float y, float width, float height, float tlhRadius, float tlwRadius, float trhRadius, float trwRadius, float brhRadius, float brwRadius, float blhRadius, float blwRadius, DashStyle style, float thickness)
        {
            AddNewElement(new PdfRoundRectEx(color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, style, thickness / _userUnit, tlhRadius / _userUnit, tlwRadius / _userUnit, trhRadius / _userUnit, trwRadius / _userUnit, brhRadius / _userUnit, brwRadius / _userUnit, blhRadius / _userUnit, blwRadius / _userUnit));
        }

        public void DrawRoundRectEx(Color color, RectangleF rectangle, float tlhRadius, float tlwRadius, float trhRadius, float trwRadius, float brhRadius, float brwRadius, float blhRadius, float blwRadius, DashStyle style, float thickness)
        {
            rectangle = PdfUtil.Scale(rectangle, 1 / _userUnit);
            AddNewElement(new PdfRoundRectEx(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, style, thickness / _userUnit, tlhRadius / _userUnit, tlwRadius / _userUnit, trhRadius / _userUnit, trwRadius / _userUnit, brhRadius / _userUnit, brwRadius / _userUnit, blhRadius / _userUnit, blwRadius / _userUnit));
        }
        #endregion
        #region Ellipse
        public void DrawEllipse(Color penColor, float x, float y, float width, float height, DashStyle style, float thickness)
        {
            AddNewElement(new PdfEllipse(penColor, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, style, thickness / _userUnit));

        }

        public void DrawEllipse(Color color, RectangleF rectangle, DashStyle style, float thickness)
        {
            rectangle = PdfUtil.Scale(rectangle, 1 / _userUnit);
            AddNewElement(new PdfEllipse(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, style, thickness / _userUnit));
        }

        #endregion


        #region FillRect

        /// <summary>
        /// Passes the coordinates unscaled along with 1/_userUnit as a separate argument, unlike
        /// most drawing methods here, which divide first.
        /// </summary>
        public void FillRect(Color color, float x, float y, float width, float height)
        {
            AddNewElement(new PdfFillRect(color, x, y, width, height, 1 / _userUnit));
        }

		/// <summary>
		/// Draws a pattern fill for the specified rectangle.
		/// </summary>
		/// <param name="render"></param>
		/// <param name="patternImage">The image to be used as a fill pattern.</param>
		/// <param name="color">
		/// Used only if the <paramref name="patternImage"/> is monochromatic. Specifies the color to paint with the bits that are set to 0.
		/// </param>
		/// <param name="x">The x-coordinate of the upper-left corner of the rectangle to fill. PdfUnits.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the rectangle to fill. PdfUnits.</param>
		/// <param name="width">The width of the rectangle to fill. PdfUnits.</param>
		/// <param name="height">The height of the rectangle to fill. PdfUnits.</param>
		public void FillRect(PdfRender render, Image patternImage, Color color, float x, float y, float width, float height)
		{
			// Adds the image to the image cache, links it to this page in the pattern cache and
			// stores only the pattern index; WritePageInfo later reserves the image and pattern
			// objects.
			PdfImageCache imageCache = render.ImageCache;
			// The monochrome flag decides whether the pattern becomes uncolored and uses the color
			// argument.
			bool isMonochrome = IsMonochromePalette(patternImage);
			int imageIndex = imageCache.Add(patternImage, render.ImageQuality, isMonochrome);
			int patternIndex = render.GetPatternCache().Add(this, imageIndex, isMonochrome);
			AddNewElement(new PdfFillRect(patternIndex, color, x, y, width, height, 1 / _userUnit));
		}

        /// <summary>
        /// Delegates to the four-value overload, so coordinates stay unscaled there too.
        /// </summary>
        public void FillRect(Color color, RectangleF rectangle)
		{
			FillRect(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		}
        #endregion 

        #region FillRoundRect
        public void FillRoundRect(Color color, float x, float y, float width, float height, float radius1, float radius2)
        {
            AddNewElement(new PdfFillRoundRect(color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, radius1 / _userUnit, radius2 / _userUnit));

        }

        public void FillRoundRect(Color color, RectangleF rectangle, float radius1, float radius2)
        {
            rectangle = PdfUtil.Scale(rectangle, 1 / _userUnit);
            AddNewElement(new PdfFillRoundRect(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, radius1 / _userUnit, radius2 / _userUnit));
        }

        #endregion

        #region FillRoundRectEx
        public void DrawFillRoundRectEx(Color color, float x, float y, float width, float height, float tlhRadius, float tlwRadius, float trhRadius, float trwRadius, float brhRadius, float brwRadius, float blhRadius, float blwRadius)
        {
            AddNewElement(new PdfFillRoundRectEx(color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, tlhRadius / _userUnit, tlwRadius / _userUnit, trhRadius / _userUnit, trwRadius / _userUnit, brhRadius / _userUnit, brwRadius / _userUnit, blhRadius / _userUnit, blwRadius / _userUnit));
        }

        public void DrawFillRoundRectEx(Color color, RectangleF rectangle, float tlhRadius, float tlwRadius, float trhRadius, float trwRadius, float brhRadius, float brwRadius, float blhRadius, float blwRadius)
        {
            rectangle = PdfUtil.Scale(rectangle, 1 / _userUnit);
            AddNewElement(new PdfFillRoundRectEx(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, tlhRadius / _userUnit, tlwRadius / _userUnit, trhRadius / _userUnit, trwRadius / _userUnit, brhRadius / _userUnit, brwRadius / _userUnit, blhRadius / _userUnit, blwRadius / _userUnit));
        }
        #endregion

        #region FillEllipse
        public void FillEllipse(Color color, float x, float y, float width, float height)
        {
            AddNewElement(new PdfFillEllipse(color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit));
        }

        public void FillEllipse(Color color, RectangleF rectangle)
        {
            rectangle = PdfUtil.Scale(rectangle, 1 / _userUnit);
            AddNewElement(new PdfFillEllipse(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));
        }
        #endregion

        #region Line
        /// <summary>
        /// This overload always draws solid.
        /// </summary>
        public void DrawLine(Color color, float x1, float y1, float x2, float y2, float thickness)
        {
            AddNewElement(new PdfLine(color, x1 / _userUnit, y1 / _userUnit, x2 / _userUnit, y2 / _userUnit, DashStyle.Solid, thickness / _userUnit));            
        }
        public void DrawLine(Color color, float x1, float y1, float x2, float y2, DashStyle dashStyle, float thickness)
        {
            AddNewElement(new PdfLine(color, x1 / _userUnit, y1 / _userUnit, x2 / _userUnit, y2 / _userUnit, dashStyle, thickness / _userUnit));
        }
        public void DrawLine(Color color, float x1, float y1, float x2, float y2, DashStyle dashStyle, float thickness, bool isMetafileLine)
        {
            AddNewElement(new PdfLine(color, x1 / _userUnit, y1 / _userUnit, x2 / _userUnit, y2 / _userUnit, dashStyle, thickness / _userUnit, isMetafileLine));
        }
        #endregion

        #endregion

        #region Text

        /// <summary>
        /// Appends a rotation element that becomes part of the content stream like any drawing.
        /// </summary>
        public void Rotate(float angle)
        {
            AddNewElement(new PdfRotate(angle));
        }

        public void DrawText(PdfFonts fonts, int fontIndex, string str,
            float x, float y, Color color, float characterSpacing, float wordSpacing, 
            bool verticalText, float hScaling = 1, float vScaling = 1)
        {
            // Vertical text registers the same font name, style and size again with the vertical
            // flag, giving the text a separate font index.
            if (verticalText)
            {
                PdfFonts.FontInfo info = fonts.GetFontInfo(fontIndex);
                PdfFonts.PdfFont font = fonts.GetBaseFont(info.BaseFontId);
                fontIndex = fonts.AddFont(-1, font.Name, info.FontStyle, info.Size, true);
            }
            // Character and word spacing are divided by the user unit like coordinates.
            PdfText txt = new PdfText(fontIndex, str, PdfUtil.Scale(new PointF(x, y), 1 / _userUnit), 0, color, verticalText, hScaling, vScaling);
            txt.CharacterSpacing = characterSpacing / _userUnit;
            txt.WordSpacing = wordSpacing / _userUnit;
            DrawText(fonts, txt);
        }
        public void DrawText(PdfFonts fonts, int fontIndex, string str,
            float x, float y, int textAngle)
        {
            DrawText(fonts, new PdfText(fontIndex, str, PdfUtil.Scale(new PointF(x, y), 1 / _userUnit), textAngle));
        }

        public void DrawText(PdfFonts fonts, int fontIndex, string str,
            float x, float y, int textAngle, Color color)
        {
            DrawText(fonts, new PdfText(fontIndex, str, PdfUtil.Scale(new PointF(x, y), 1 / _userUnit), textAngle, color, false));
        }

        public void DrawText(PdfFonts fonts, int fontIndex, string str,
            float x, float y, int textAngle, Color color, float hScaling, float vScaling)
        {
            DrawText(fonts, new PdfText(fontIndex, str, PdfUtil.Scale(new PointF(x, y), 1 / _userUnit), textAngle, color, false, hScaling, vScaling));
        }

        /// <summary>
        /// Records the characters that this text uses with the font pool, under the font index the
        /// element holds.
        /// </summary>
        private void DrawText(PdfFonts fonts, PdfText txt)
        {
            AddNewElement(txt);
            fonts.AddCharUsage(txt.FontIndex, txt.Text);
        }
        #endregion

        #region Link
        /// <summary>
        /// The link rectangle is scaled like other geometry, and the annotation is later written
        /// inline or as its own object by the page writers.
        /// </summary>
        public void PlaceHyperlink(PdfObjectReference objr, RectangleF rectangle, string uri, int pageIndex)
        {
            AddNewElement(new PdfAnnotation(objr, PdfUtil.Scale(rectangle, 1 / _userUnit), uri, pageIndex));
        }

        #endregion

        #region Image

		/// <summary>
		/// Metafiles either play back as vector elements through DrawMetafile or, when
		/// render.ConvertMetaToPng is set, become a raster image. A raster from a metafile is drawn
		/// over the fill color of a fill rectangle with exactly the same bounds, if one exists. The
		/// cache key InnerKey means the conversion happens only once per key.
		/// </summary>
		public void DrawImage(PdfRender render, ResourcedCanvasItem imageItem, RectangleF rectangle)
		{
			bool convertMetaToPng = false;
			// Asking for Wmf, Emf or Png and getting something other than Png shows that the item
			// is a metafile.
			if (imageItem.Type == SectionCanvasType.Image || imageItem.Type == SectionCanvasType.Metafile)
			{
				//png support IsMask
				if (imageItem.ConvertImageData(new[] { ImageFormat.Wmf, ImageFormat.Emf, ImageFormat.Png }, false).ImageFormat.Guid != ImageFormat.Png.Guid)
					convertMetaToPng = true;
			}

			if (convertMetaToPng && !render.ConvertMetaToPng)
			{
				DrawMetafile(render, imageItem.GetImageStream(), rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				return;
			}
			PdfImageCache imageCache = render.ImageCache;
			// An image already cached under this key is reused without decoding it again.
			if (!imageCache.TryGetImageIndexByInnerKey(imageItem.InnerKey, out var imageIndex))
			{
				ImageData imageData = imageItem.ConvertImageData(new[] { ImageFormat.Png }, false);
				Image image;
				if (convertMetaToPng)
				{
					Image tmp = Image.FromStream(imageData.MemoryStream);
					// Exact float equality is required, so the fill must have been drawn with the
					// very same rectangle.
					IPdfColoredRect fillRect = FindBackgroundRect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
					image = fillRect != null
						? MergeImageWithBackground(fillRect, tmp)
						: tmp;
				}
				else
				{
					image = Image.FromStream(imageData.MemoryStream);
				}
				imageIndex = imageCache.Add(image, render.ImageQuality, imageItem.InnerKey);				
			}
			AddNewElement(new PdfImage(imageIndex, PdfUtil.Scale(rectangle, 1 / _userUnit)));
		}

		/// <summary>
		/// Adds the image only when its key is new, so repeated keys share one image object.
		/// </summary>
		public void DrawImage(PdfRender render, Image image, int key, RectangleF rectangle)
		{
			if (!render.ImageCache.TryGetImageIndexByInnerKey(key, out int imageIndex))
			{
				imageIndex = render.ImageCache.Add(image, render.ImageQuality, key);
			}

			AddNewElement(new PdfImage(imageIndex, PdfUtil.Scale(rectangle, 1 / _userUnit)));
		}

		/// <summary>
		/// Width and height must be positive. This overload has no key, so each call adds a new
		/// cache entry.
		/// </summary>
		public void DrawImage(PdfRender render, Bitmap bitmap, float x, float y, float width, float height)
		{
			if (width <= 0)
				throw new ArgumentOutOfRangeException("width", width, "value must be greater than zero");
			if (height <= 0)
				throw new ArgumentOutOfRangeException("height", height, "value must be greater than zero");
			int imageIndex = render.ImageCache.Add(bitmap, render.ImageQuality);
			AddNewElement(new PdfImage(imageIndex, PdfUtil.Scale(new RectangleF(x, y, width, height), 1 / _userUnit)));
		}

        /// <summary>
        /// Returns the first element, in drawing order, whose type is exactly PdfFillRect and whose
        /// bounds equal the arguments; subclasses are not matched.
        /// </summary>
        private IPdfColoredRect FindBackgroundRect(float x, float y, float width, float height)
        {
            return _elements.FirstOrDefault(
                elem =>
                {
                    var fillRect = elem as IPdfColoredRect;
                    return elem.GetType() == typeof(PdfFillRect) &&
                           fillRect.X == x && fillRect.Y == y && fillRect.Width == width && fillRect.Height == height;
                })
                    as IPdfColoredRect;
        }

        /// <summary>
        /// Builds a bitmap of the same size and pixel format, filled with the fill color and with
        /// the image drawn on top, so transparent areas take the background color.
        /// </summary>
        private static Image MergeImageWithBackground(IPdfColoredRect fillRect, Image image)
        {
            var backgroundColor = new SolidBrush(fillRect.FillColor);
            var bitmapToDraw = new Bitmap(image.Width, image.Height, image.PixelFormat);
            using (var gr = Graphics.FromImage(bitmapToDraw))
            {
                gr.FillRectangle(backgroundColor, 0, 0, bitmapToDraw.Width, bitmapToDraw.Height);
                gr.DrawImage(image, 0, 0);
            }

            return bitmapToDraw;
        }

		/// <summary>
		/// Plays the metafile into a device that adds elements to this page, clipped to the target
		/// rectangle and offset to (x, y).
		/// </summary>
		private void DrawMetafile(PdfRender render, Stream imageStream, float x, float y, float width, float height)
		{			
            using (var device = new PdfRenderDevice(this, render))
            {
		        device.LocationOffset = new PointF(x, y);
		        TextWriter tw = null;
                try
                {
                    // The save state comes before the clip so that RestoreState removes the clip
                    // again after playback.
                    SaveState();
                    //Clip by image rect
                    IntersectClip(x, y, width, height);
                    imageStream.Position = 0;
                    using (var br = new BinaryReader(imageStream, Encoding.Unicode, true))
                    {
                        DataDynamics.GDI.Metafiles.MetafileReader.Render(br, device, width, height, tw);
                    }
                }
                finally
                {
                    // The finally block always adds RestoreState, even when playback throws, which
                    // keeps save and restore balanced.
                    RestoreState();
                }
            }
		}
        #endregion

        #region State
        /// <summary>
        /// Each SaveState needs a matching RestoreState later in the element list.
        /// </summary>
        public void SaveState()
        {
            AddNewElement(new PdfSaveState());
        }

        public void RestoreState()
        {
            AddNewElement(new PdfRestoreState());
        }
        #endregion

        #region Clip
		/// <summary>
		/// Coordinates are passed unscaled together with this page to the clip element.
		/// </summary>
		public void IntersectClip(float x, float y, float width, float height)
		{
			AddNewElement(new PdfSetClip(x, y, width, height, this));
		}

		public void IntersectClip(RectangleF clippingRectangle)
		{
			AddNewElement(new PdfSetClip(clippingRectangle.X, clippingRectangle.Y, clippingRectangle.Width, clippingRectangle.Height, this));
		}

		/// <summary>
		/// Converts the GDI+ path first and throws on an empty path.
		/// </summary>
		public void IntersectClip(GraphicsPath path)
		{
			IntersectClip(GraphicsPathToPdfPath(path));
		}

		public void IntersectClip(PdfPath pdfPath)
		{
			AddNewElement(new PdfSetClip(pdfPath));
		}
		#endregion

        public float GetLineHeight(PdfFonts fonts, int fontIndex)
        {
            return fonts.GetLineHeight(fontIndex);
        }

		#region Path & polygon
		/// <summary>
		/// points[0] starts the path, so an empty array throws; the remaining points are joined by
		/// lines and the path is closed. Only the stroke thickness is divided by _userUnit here.
		/// </summary>
		public void DrawPolygon(PointF[] points, Color fillColor, GdiPolyFillMode polyFillMode, Color strokeColor, DashStyle strokeDashStyle, float strokeThickness)
		{
			PdfPath path = new PdfPath(points[0], this);
			int i = points.Length;
			for (int j = 1; j < i; ++j)
			{
				PointF p = points[j];
				path.LineTo(p);
			}
			path.ClosePath();
			AddNewElement(new PdfPathPainting(path, fillColor, polyFillMode, strokeColor, strokeDashStyle, strokeThickness / _userUnit));
		}

		/// <summary>
		/// Builds the same closed path and fills it with an image pattern through PaintPath.
		/// </summary>
		public void DrawPolygon(PdfRender render, PointF[] points, Image fillImage, GdiPolyFillMode polyFillMode, Color monoChromeFillColor)
		{
			PdfPath path = new PdfPath(points[0], this);
			int i = points.Length;
			for (int j = 1; j < i; ++j)
			{
				PointF p = points[j];
				path.LineTo(p);
			}
			path.ClosePath();
			PaintPath(render, path, fillImage, polyFillMode, monoChromeFillColor);
		}

        /// <summary>
        /// Throws on null and returns false when reading the palette fails.
        /// </summary>
        public static bool IsMonochromePalette(Image image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            else
            {
                try
                {
                    return PdfImageCache.IsMonoPalette(image.Palette);
                }
                catch (Exception)
                {
                    //FBParser can't handle wmf images, so it throws exception
                    return false;
                }
            }
        }

		public void PaintPath(PdfPath path, Color fillColor, GdiPolyFillMode polyFillMode, Color strokeColor, DashStyle strokeDashStyle, float strokeThickness)
		{
			AddNewElement(new PdfPathPainting(path, fillColor, polyFillMode, strokeColor, strokeDashStyle, strokeThickness / _userUnit));
		}

        /// <summary>
        /// Registers the image and a pattern for this page; the element keeps only the pattern
        /// index and the monochrome fill color.
        /// </summary>
        public void PaintPath(PdfRender render, PdfPath path, Image fillImage, GdiPolyFillMode polyFillMode, Color monoChromeFillColor)
		{
			PdfImageCache imageCache = render.ImageCache;
            bool isMonochrome = IsMonochromePalette(fillImage);
			int imageIndex = imageCache.Add(fillImage, render.ImageQuality, isMonochrome);
            int patternIndex = render.GetPatternCache().Add(this, imageIndex, isMonochrome);
            AddNewElement(new PdfPathPainting(path, patternIndex, polyFillMode, monoChromeFillColor));
		}

		public void PaintPath(GraphicsPath gPath, Color fillColor, GdiPolyFillMode polyFillMode, Color strokeColor, DashStyle strokeDashStyle, float strokeThickness)
		{
			PdfPath path = GraphicsPathToPdfPath(gPath);
			PaintPath(path, fillColor, polyFillMode, strokeColor, strokeDashStyle, strokeThickness);
		}

		/// <summary>
		/// Converts GDI+ path data into a PdfPath and throws on a path with no points.
		/// </summary>
		private PdfPath GraphicsPathToPdfPath(GraphicsPath path)
		{
			int length = path.PointCount;
			if (length == 0)
				throw new ArgumentException("InvalidPath.", "path");
			PointF[] pathPoints = new PointF[length];
			byte[] pathTypes = new byte[length];
			GraphicsPathIterator iterator = new GraphicsPathIterator(path);
			// The end index is inclusive, so length - 1 copies every point.
			iterator.CopyData(ref pathPoints, ref pathTypes, 0, length - 1);
			iterator.Dispose();

			int j = 1;
			// The first point always starts the path, whatever its type.
			PdfPath pdfPath = new PdfPath(pathPoints[0], this);
			while (j < length)
			{
				switch ((PathPointType)(pathTypes[j] & 0x7))
				{
					case PathPointType.Bezier:
						// A Bezier uses three points in order, since C# evaluates arguments left
						// to right.
						pdfPath.BezierTo(pathPoints[j++], pathPoints[j++], pathPoints[j++]);
						break;
					case PathPointType.Line:
						pdfPath.LineTo(pathPoints[j++]);
						break;
					case PathPointType.Start:
						pdfPath.BeginNewSubPath(pathPoints[j++]);
						break;
				}
				// Checks the close flag on the last point used. Example: types [0, 1, 1, 0x81]
				// give a start, lines to points 1, 2 and 3, and then a close.
				if ((pathTypes[j - 1] & (byte)PathPointType.CloseSubpath) != 0)
					pdfPath.ClosePath();
			}
			return pdfPath;
		}
		#endregion
	}
}
