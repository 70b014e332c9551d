/*
 * Collects one PDF page's drawing operations as a list of element objects, then writes that page
 * as PDF objects. Drawing methods divide coordinates by the user unit set in SetPageSize and
 * append through AddNewElement, which may reorder elements around structure marks. The element
 * list can be serialized, cleared, and later restored from the region of a storage stream given by
 * TempFilePosition and TempFileSize. Writing takes two calls in a fixed order: WritePageInfo
 * writes the Page dictionary, reserves object numbers for images, patterns and annotations, and
 * returns a WriteState; WriteContent then writes the resources, the content stream and those
 * reserved objects in the same order. A static buffer, guarded by a lock, is shared by all pages
 * when records are reloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DataDynamics.GDI.Metafiles;
using DataDynamics.ZLib;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Export.Pdf.Enums;
using GrapeCity.QuaveRen.Export.Pdf.Section;
using GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Pdf;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Core.Drawing.Gc;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Export.Pdf.AR.PDFRender;

namespace DataDynamics.JaldaFen.PdfEngine
{
    /// <summary>
    /// Holds the page size, the user unit and the ordered element list for one page. The order of
    /// _elements is the order of drawing operators in the content stream, so the position where
    /// AddNewElement puts an element matters.
    /// </summary>
    internal sealed class PsPage : IDisposable
    {
        #region Public Types

        #endregion

        #region Constructors

        /// <summary>
        /// Starts as an 8.5 x 11 inch page with a user unit of 1 and an empty element list. Sizes
        /// are in inches, because WritePageInfo multiplies them by 72 to get points.
        /// </summary>
        public PsPage( Guid id, bool isPdfUa )
        {
            this.ID = id;
            IsPdfUa = isPdfUa;
            _size = new SizeF( 8.5f, 11 );
            _elements = new List< PdfElement >();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Passed to CanBeMissedInStructTree when AddNewElement decides whether an element may sit
        /// outside a structure mark.
        /// </summary>
        public bool IsPdfUa { get; private set; }

        #region ID

        public Guid ID { get; private set; }


        #endregion
        #region Size

        /// <summary>
        /// Page size in inches after SetPageSize, each side kept within 0.04166667 to 200 and
        /// already divided by UserUnit when that unit is above 1.
        /// </summary>
        public SizeF Size
        {
            get { return _size; }
        }

        #endregion
        #region UserUnit
       
        /// <summary>
        /// Scale factor that the drawing methods divide incoming coordinates by. It is written as
        /// /UserUnit only when it is greater than 1.
        /// </summary>
        public float UserUnit
        {
            get { return _userUnit; }
        }

        #endregion

        #region TempFilePosition
        /// <summary>
        /// Byte offset in the storage stream where this page's serialized elements begin;
        /// CreatePdfRecords seeks here before reading.
        /// </summary>
        public long TempFilePosition
        {
            get;
            set;
        }
        #endregion
        #region TempFileSize
        /// <summary>
        /// Number of bytes that CreatePdfRecords reads back from TempFilePosition. It also sets the
        /// capacity of the temporary MemoryStream.
        /// </summary>
        public int TempFileSize
        {
            get;
            set;
        }
        #endregion

        #endregion
        /// <summary>
        /// Fits the page into a 200-unit side by choosing a user unit. Example with PDF 1.5 or
        /// later: 300 x 150 inches gives unit max(1.5, 0.75) = 1.5, so the stored size is 200 x
        /// 100. WritePageInfo then writes MediaBox 14400 x 7200 and /UserUnit 1.5. A letter page,
        /// 8.5 x 11, gives 0.055, which is below 1, so the unit is reset to 1 and the size is kept
        /// as given.
        /// </summary>
        public void SetPageSize( SizeF size, PdfVersion version )
        {
            float w = size.Width;
            float h = size.Height;

            // The larger of the two ratios decides the unit, so both sides end up at 200 or less
            // after the division.
            _userUnit = Math.Max( w/200, h/200 );
            _userUnit = (float)Math.Round( _userUnit, 4 );
            // The unit is capped at 75000 before the sides are divided by it.
            _userUnit = Math.Min( 75000, _userUnit );
            if ( _userUnit > 1 )
            {
                w = (float)Math.Round( w / _userUnit, 4 );
                h = (float)Math.Round( h / _userUnit, 4 );
            }

            // Versions before 1.5 get no /UserUnit entry. The reset also covers small pages, whose
            // ratio falls below 1.
            if ( version < PdfVersion.Pdf15 || _userUnit < 1 )
            {
                _userUnit = 1;
            }

            // The lower bound of 0.04166667 inch is 3 points and the upper bound of 200 inches is
            // 14400 points once multiplied by 72.
            w = Math.Max( 0.04166667f, w );
            h = Math.Max( 0.04166667f, h );
            w = Math.Min( 200, w );
            h = Math.Min( 200, h );
            _size = new SizeF( w, h );
        }

        #region IDisposable Members
        /// <summary>
        /// Only the element list is released here; the class owns no unmanaged handle.
        /// </summary>
        public void Dispose()
        {
            _elements.Clear();

            GC.SuppressFinalize( this );
        }

        #endregion

        /// <summary>
        /// Appends the begin mark directly, without going through AddNewElement, so a begin mark
        /// always lands at the current end of the list.
        /// </summary>
        public void BeginMark( PdfStructureMarkElement pdfStructureElement )
        {
            _elements.Add( new PdfStructureMarkBegin( pdfStructureElement ) );
        }

        /// <summary>
        /// Goes through AddNewElement so that the end mark can be placed before trailing elements
        /// that may stay outside the structure tree.
        /// </summary>
        public void EndMark()
        {
            AddNewElement( new PdfStructureMarkEnd() );
        }

        /// <summary>
        /// Keeps elements that may be left out of the structure tree outside marked sections. An
        /// end mark is moved back past every trailing element for which CanBeMissedInStructTree is
        /// true. For example, if the last two elements of [Begin, Text, X, Y] are such elements,
        /// the list becomes [Begin, Text, End, X, Y]. If the last element is a begin mark, such an
        /// element is put before it instead. In every other case the element is appended.
        /// </summary>
        public void AddNewElement( PdfElement element )
        {
            var lastElem = _elements.Count == 0 ? null : _elements[ _elements.Count - 1 ];
            if ( element is PdfStructureMarkEnd && !( lastElem is PdfStructureMarkBegin ) )
            {
                var i = _elements.Count;
                // Walks back from the end while the elements can be left out. If it reaches the
                // start, i is 0 and the end mark is appended normally below.
                while ( i > 0 && _elements[ i - 1 ].CanBeMissedInStructTree(IsPdfUa) )
                {
                    --i;
                }
                if ( i > 0 )
                {
                    _elements.Insert( i, element );
                    return;
                }
            }
            else if ( lastElem is PdfStructureMarkBegin && element.CanBeMissedInStructTree( IsPdfUa ) )
            {
                _elements.Insert( _elements.Count - 1, element );
                return;
            }
            _elements.Add( element );
        }

        /// <summary>
        /// Serializes the current element list into a new MemoryStream. The caller owns the
        /// returned stream and decides where it is stored.
        /// </summary>
        internal Stream CreatePdfItemsStream()
        {
            var binary = new MemoryStream();
            new BinaryWriter( binary, Encoding.Unicode );

            PdfElementsSerializer.SerializeElements( binary, _elements );
            return binary;
        }

        /// <summary>
        /// Empties the in-memory list. CreatePdfRecords reloads the elements only when this list is
        /// empty.
        /// </summary>
        internal void ClearPdfItems()
        {
            _elements.Clear();
        }

        /// <summary>
        /// Restores the element list from storage. It does nothing when elements are already in
        /// memory or when no storage stream is given. The bytes are read under a lock into the
        /// shared static buffer, copied into a private MemoryStream, and deserialized with this
        /// page passed along.
        /// </summary>
        internal void CreatePdfRecords( Stream storageStream )
        {
            if ( _elements.Count > 0 )
                return;

            MemoryStream binary = null;
            if ( storageStream != null )
            {
                binary = new MemoryStream( TempFileSize );
                // The static buffer and the storage stream's position are shared by every page, so
                // seeking, reading and copying happen under one lock.
                lock ( _optimizeMemoryBufferLock )
                {
                    int len = _optimizeMemoryBuffer.Length;
                    // Rounds the needed length up in steps of DefaultSize. Example: buffer 16384
                    // and TempFileSize 40000 give 16384, 32768, 49152, so a 49152-byte buffer
                    // replaces it. The buffer only ever grows.
                    for ( ; len < TempFileSize; len += DefaultSize )
                    {
                    }
                    if ( len > _optimizeMemoryBuffer.Length )
                    {
                        _optimizeMemoryBuffer = new byte[ len ];
                    }
                    storageStream.Position = TempFilePosition;
                    storageStream.Read( _optimizeMemoryBuffer, 0, TempFileSize );
                    binary.Write( _optimizeMemoryBuffer, 0, TempFileSize );
                    // Rewinds the stream so that deserialization starts at the first record.
                    binary.Position = 0;
                }
            }

            if ( binary == null )
                return;

            _elements.Clear();
            _elements.AddRange( PdfElementsSerializer.DeSerializeElements( binary, this ) );
        }

        /// <summary>
        /// Assigns a pattern its object numbers the first time any page uses it, and adds it to
        /// this page's write list. A pattern takes the pattern object, its resources object, and,
        /// when monochrome, a [/Pattern /DeviceRGB] color space, matching what WriteContent writes.
        /// Example: contentID 10 and trailingObjectCount 4 give object 15; if monochrome, /Cs is 17
        /// and the count becomes 7. On every call a /P name is added to the page's pattern
        /// resources.
        /// </summary>
        private static void HandlePattern( PdfRenderContext context, int patternIndex, int contentID, StringBuilder patternResourceString, StringBuilder colorSpaceResourceString, ref int trailingObjectCount, ref int firstPatternResourceId, IList< PdfPatternCache.PatternInfo > pagePatterns )
        {
            var pattern  = context.PatternCache[ patternIndex ];

            // A value of -1 means no page has reserved this pattern yet. The cache is shared, so a
            // pattern reserved on an earlier page only gets its resource reference here.
            if ( pattern.PdfPatternObjectId == -1 )
            {
                var trailingObjectId = contentID + 1 + trailingObjectCount;
                pagePatterns.Add(pattern);
                pattern.PdfPatternObjectId = trailingObjectId;

                if ( pattern.MonoChrome )
                {
                    colorSpaceResourceString.AppendFormat( CultureInfo.InvariantCulture,"/Cs{0} {1} 0 R", patternIndex + 1, pattern.PdfPatternObjectId + 2 );
                    trailingObjectCount += 3;
                }
                else
                {
                    trailingObjectCount += 2;
                }
            }

            patternResourceString.AppendFormat( CultureInfo.InvariantCulture,"/P{0} {1} 0 R ", patternIndex + 1, pattern.PdfPatternObjectId );
        }

        /// <summary>
        /// Writes the Page dictionary and prepares everything WriteContent needs. Resources take
        /// object trailingObjectId and the content stream the next number. New images, then new
        /// patterns, then PDF/A or PDF/UA annotations take numbers from contentID + 1 +
        /// trailingObjectCount onward, and the count grows by each reservation. Fonts, images,
        /// patterns, color spaces and ExtGState entries are gathered into strings. Opacity graphics
        /// states are also assigned to elements, so this must run before those elements are
        /// rendered.
        /// </summary>
        public WriteState WritePageInfo( PdfStreamWriter writer, int parentID, int procSetObjectId, int firstFontObjectId, int firstPageId, int trailingObjectId, int pageIndex, Func<int,int> GetPageID, PdfRenderContext context, ref int trailingObjectCount )
        {
            var ws = new WriteState();
            var pageImages = new List< int >();
            var pagePatterns = new List< PdfPatternCache.PatternInfo >();

            int pageID = writer.StartObj();
            int resourceObjectID = trailingObjectId;
            int contentID = resourceObjectID + 1;
            context.CurrentPageId = pageID;
            context.CurrentPageIndex = pageIndex;
            writer.WriteLine( "<</Type /Page\n/Parent {0} 0 R", parentID );

            // /Tabs /S makes the tab order follow the structure tree for PDF/UA output.
            if ( context.IsPdfUA )
            {
                writer.WriteLine( "/Tabs/S" );
            }
            // pageIndex is this page's key into the structure parent tree.
            if ( context.StructureTreeRoot != null )
                writer.WriteLine( "/StructParents {0}", pageIndex );

            var fonts = new StringBuilder();
            var images = new StringBuilder();
            var patterns = new StringBuilder();
            var colorSpaces = new StringBuilder();
            var gStates = new StringBuilder();

            var fontsPool = context.FontPool;

            // Holds the base font ids already listed, so each base font appears once in /Font.
            // WriteContent checks it again when it adds the pool's other fonts.
            var uniqueFontIndex = new Hashtable();
            bool hasSmask = false;
            for ( int i = 0; i < _elements.Count; i++ )
            {
                var element = _elements[ i ];
                var txt = element as PdfText;
                if ( txt != null )
                {
                    var baseFontId = fontsPool.GetFontInfo(txt.FontIndex).BaseFontId;
                    var basefont = fontsPool.GetBaseFont( baseFontId);
                    // A base font without descriptors gets no /Font entry, and the rest of the
                    // loop body is skipped for this text element.
                    if ( basefont.GetDescriptorCount( context.WithCIDset ) == 0 ) continue;

                    if ( !uniqueFontIndex.Contains( baseFontId ) )
                    {
                        var fontObjectId = fontsPool.GetFontObjectId( baseFontId, context.WithCIDset );
                        // The resource name is the base font's ident plus 1. The object number is
                        // an offset from firstFontObjectId.
                        fonts.AppendFormat( CultureInfo.InvariantCulture, "/F{0} {1} 0 R", (ushort)(PdfFonts.Ident<ushort>)baseFontId + 1, firstFontObjectId + fontObjectId );
                        uniqueFontIndex[ baseFontId ] = true;
                    }
                }
                int imageIndex = -1;
                bool reqImage = false;
                PdfImage img = null;
                int patID = -1;
                // Pattern fills need the pattern's cached tile image as an object, so they share
                // the image reservation path below with PdfImage elements.
                if ( element is PdfPathPainting )
                {
                    PdfPathPainting pp = (PdfPathPainting)element;
                    if ( pp.PatternIndex != -1 )
                    {
                        reqImage = true;
                        patID = pp.PatternIndex;
                        imageIndex = context.PatternCache[ patID ].CacheImageIndex;
                    }
                }
                else if ( element is PdfFillRect )
                {
                    PdfFillRect fr = (PdfFillRect)element;
                    if ( fr.PatternIndex != -1 )
                    {
                        reqImage = true;
                        patID = fr.PatternIndex;
                        imageIndex = context.PatternCache[ patID ].CacheImageIndex;
                    }
                }
                else if ( element is PdfImage )
                {
                    img = (PdfImage) element;
                    imageIndex = img.CacheImageIndex;
                    if ( context.ImageCache[ imageIndex ].SoftMask != null )
                    {
                        // Any image with a soft mask makes the page declare a transparency group
                        // further down.
                        hasSmask = true;
                    }
                    
                    reqImage = true;
                }
                if ( reqImage )
                {
                    // Image object numbers live in the render context, so an image used on several
                    // pages is written only once. A page that reserves it first adds it to
                    // PageImages and advances the count by the cache entry's ObjectCount. Example:
                    // contentID 20 and count 0 give object 21; with an ObjectCount of 3 the count
                    // becomes 3.
                    var contentObjectId = context.GetImageResourceID( imageIndex );

                    if ( contentObjectId == -1 )
                    {
                        contentObjectId = contentID + 1 + trailingObjectCount;
                        context.SetImageResourceID( imageIndex, contentObjectId );
                        pageImages.Add( imageIndex );
                        var info = context.ImageCache[ imageIndex ];
                        trailingObjectCount += info.ObjectCount;
                    }
                    if ( img != null )
                    {
                        img.PdfObjectId = contentObjectId;
                        var info = context.ImageCache[ img.CacheImageIndex ];
                        if ( info.HasPalete )
                        {
                            // The palette follows the image, and the soft mask when present, which
                            // is the order WriteImageObject writes them in. So the palette is
                            // image + 1, or image + 2 with a soft mask.
                            img.PalettePdfObjectId = contentObjectId + 1;
                            if ( info.SoftMask != null )
                            {
                                img.PalettePdfObjectId++;
                            }
                        }
                        images.AppendFormat( CultureInfo.InvariantCulture, "{0} {1} 0 R ", img.Name, img.PdfObjectId );
                    }
                    if ( patID >= 0 )
                    {
                        // Records the tile image's object number so that the pattern's resources
                        // can point at it.
                        context.PatternCache[ patID ].PdfPatternImageObjectId = contentObjectId;
                    }
                }
            }

            // Patterns are reserved in a second pass, after every image of the page, so that their
            // numbers follow the images just as WriteContent writes images before patterns.
            var current = -1;
            for ( int i = 0; i < _elements.Count; i++ )
            {
                PdfElement element = _elements[ i ];

                if ( element is PdfPathPainting )
                {
                    var pp = ( PdfPathPainting ) element;
                    if ( pp.PatternIndex != -1 )
                    {
                        HandlePattern(context, pp.PatternIndex, contentID, patterns, colorSpaces, ref trailingObjectCount, ref current, pagePatterns);
                    }
                }
                if ( element is PdfFillRect )
                {
                    var fr = ( PdfFillRect ) element;
                    if ( fr.PatternIndex != -1 )
                    {
                        HandlePattern(context, fr.PatternIndex, contentID, patterns, colorSpaces, ref trailingObjectCount, ref current, pagePatterns);
                    }
                }
                
            }
            // Inches to points, rounded. Example: 8.5 x 11 gives MediaBox [0 0 612 792].
            var iWidth = (int)Math.Round(InchesToPoints(_size.Width));
            var iHeight = (int)Math.Round(InchesToPoints(_size.Height));
            var s = string.Format(CultureInfo.InvariantCulture,"/MediaBox [0 0 {0} {1}]", iWidth, iHeight );
            writer.Write(s);
            if (_userUnit > 1)
            {
                writer.Write(string.Format(CultureInfo.InvariantCulture, "\r\n/UserUnit {0}", _userUnit));
            }
            writer.Write("\r\n/Resources {0} 0 R\r\n", resourceObjectID);
            writer.Write("/Contents {0} 0 R\n", contentID);

            // PDF/A-1 does not allow transparency groups, so the group is only added for other
            // outputs.
            if (hasSmask && !context.IsPdfA1)
            {
                writer.Write("/Group << /S /Transparency /CS /DeviceRGB >>\n");
            }
           
            var stream = new PdfStreamWriter(new MemoryStream(), context.Version);
            var hasAnnotation = false;
            #region Annotation


            // For PDF/A and PDF/UA each annotation becomes its own object, and the /Annots array
            // is one more object after them. Example: contentID 10, count 3 and two annotations
            // reserve 14 and 15 for the annotations and 16 for the array, and the count becomes 6.
            // Otherwise the annotation dictionaries are written inline into a temporary writer and
            // copied into the array.
            if ( context.IsPdfA || context.IsPdfUA)
            {
                var annotationCount = _elements.Count( elm => elm is PdfAnnotation );
                if ( annotationCount > 0 )
                {
                    ws.AnnotsId = contentID + 1 + trailingObjectCount + annotationCount;
                    trailingObjectCount = trailingObjectCount + annotationCount + 1;
                    writer.WriteLine( " /Annots {0} 0 R", ws.AnnotsId );
                }
            }
            else
            {
                for ( int i = 0; i < _elements.Count; i++ )
                {
                    PdfElement element = _elements[ i ];
                    var annotation = element as PdfAnnotation;
                    if(annotation != null)
                    {
                        hasAnnotation = true;
                        annotation.WriteAnnotationDef(stream, context, GetPageID);
                    }
                }
                if ( hasAnnotation )
                {
                    writer.WriteLine( " /Annots [" );
                    writer.Append( stream );
                    writer.Write( "] " );
                }
            }
            #endregion
            // These outputs get no ExtGState opacity, so both opacity maps stay null and no /GS
            // names are assigned.
            bool isAExportVersion = context.Version == PdfVersion.Unknown ||
                      context.Version == PdfVersion.Pdf12 ||
                      context.Version == PdfVersion.Pdf13 ||
                      context.IsPdfA1;
            // Numbering starts at 3 because /GS1 and /GS2 are kept for opaque stroke and opaque
            // fill.
            int gsId = 3;
            Dictionary<byte, string> strokOpacity = null;
            Dictionary<byte, string> fillOpacity = null;
            foreach (var element in _elements)
            {
                if (context.Version == PdfVersion.Unknown)
                    continue;
                if (isAExportVersion)
                    break;
                var withStrokeColorElem = element as IPdfElementWithStrokeColor;
                
                // Each distinct alpha gets one state name per kind, and the counter is shared
                // between the two kinds. Example: stroke alpha 128 gives /GS3, fill alpha 128
                // gives /GS4, and fill alpha 64 gives /GS5.
                if (withStrokeColorElem != null && withStrokeColorElem.StrokeColor.A != 255)
                {
                    if (strokOpacity == null)
                        strokOpacity = new Dictionary<byte, string>();
                    if (!strokOpacity.ContainsKey(withStrokeColorElem.StrokeColor.A))
                        strokOpacity.Add(withStrokeColorElem.StrokeColor.A, "/GS" + (gsId++).ToString(CultureInfo.InvariantCulture));
                    withStrokeColorElem.StrokeGState = strokOpacity[withStrokeColorElem.StrokeColor.A];
                }
                var withFillColorElem = element as IPdfElementWithFillColor;
                if (withFillColorElem != null && withFillColorElem.FillColor.A != 255)
                {
                    if (fillOpacity == null)
                        fillOpacity = new Dictionary<byte, string>();
                    if (!fillOpacity.ContainsKey(withFillColorElem.FillColor.A))
                        fillOpacity.Add(withFillColorElem.FillColor.A, "/GS" + (gsId++).ToString(CultureInfo.InvariantCulture));
                    withFillColorElem.FillGState = fillOpacity[withFillColorElem.FillColor.A];
                }
            }
            // Once any stroke is translucent, every stroke element that has no state yet is given
            // /GS1, mapped to alpha 255. Every stroke element on the page then carries an explicit
            // opacity state.
            if (strokOpacity != null)
            {
                strokOpacity.Add(255, "/GS1");
                foreach (var element in _elements.OfType<IPdfElementWithStrokeColor>().Where(stroke => String.IsNullOrEmpty(stroke.StrokeGState)))
                {
                    element.StrokeGState = "/GS1";
                }
                foreach (var kvp in strokOpacity)
                {
                    // /CA sets stroking alpha in the ExtGState; the fill loop below uses /ca for
                    // non-stroking alpha.
                    gStates.AppendFormat(CultureInfo.InvariantCulture, "{0} << /Type /ExtGState /CA {1} >> ", kvp.Value, PdfUtil.AlphaToPS(kvp.Key));
                }
            }
            if (fillOpacity != null)
            {
                fillOpacity.Add(255, "/GS2");
                foreach (var element in _elements.OfType<IPdfElementWithFillColor>().Where(f => String.IsNullOrEmpty(f.FillGState)))
                {
                    element.FillGState = "/GS2";
                }
                foreach (var kvp in fillOpacity)
                {
                    gStates.AppendFormat(CultureInfo.InvariantCulture, "{0} << /Type /ExtGState /ca {1} >> ", kvp.Value, PdfUtil.AlphaToPS(kvp.Key));
                }
            }
            

            writer.WriteLine(">>" );
            writer.EndObj();

            // Hands the gathered resource strings and per-page lists to WriteContent, which
            // completes and writes them.
            ws.UniqueFontIndex=uniqueFontIndex;
            ws.FontResourceString=fonts;
            ws.ImageResourceString=images;
            ws.PatternResourceString=patterns;
            ws.ColorSpaceResourceString=colorSpaces;
            ws.GStateResourceString= gStates;
            ws.PageImages=pageImages;
            ws.PagePatterns=pagePatterns;
            return ws;
        }
        /// <summary>
        /// PDF user space has 72 points per inch.
        /// </summary>
        private static float InchesToPoints( float inches )
        {
            return inches * 72;
        }


        /// <summary>
        /// Writes the resources object, then the content stream, then the trailing objects. These
        /// are written in the order their numbers were reserved in WritePageInfo: images,
        /// patterns, then annotations with their array. WritePageInfo must have been run first for
        /// this page so that the WriteState and the object numbers are filled in.
        /// </summary>
        public void WriteContent( PdfStreamWriter writer, WriteState _ws, bool bFirstPage, int procSetObjectId, int firstFontObjectId, Func<int, int> GetPageID, PdfRenderContext context )
        {

            var fontsPool = context.FontPool;

            writer.StartObj();
            writer.Write( "<< " );
            // Every font id that GetAddFontIDs returns is also listed when WritePageInfo did not
            // already list its base font. This adds to the string held in the WriteState.
            foreach ( int usedFontId in fontsPool.GetAddFontIDs() )
            {
                var baseFontId = fontsPool.GetFontInfo(usedFontId).BaseFontId;
                if (_ws.UniqueFontIndex != null && !_ws.UniqueFontIndex.Contains(baseFontId))
                {
                    int fontObjectId = fontsPool.GetFontObjectId(baseFontId, context.WithCIDset);
                    _ws.FontResourceString.AppendFormat(CultureInfo.InvariantCulture, "/F{0} {1} 0 R", (ushort)(PdfFonts.Ident<ushort>)baseFontId + 1, firstFontObjectId + fontObjectId);
                }
            }

            string fonts = _ws.FontResourceString.ToString();
            if ( fonts.Length > 0 )
                writer.WriteLine( "/Font<<{0}>>", fonts );

            string resources = _ws.ImageResourceString.ToString();
            if ( resources.Length > 0 )
                writer.WriteLine( "/XObject<<{0}>>", resources );

            string patterns = _ws.PatternResourceString.ToString();
            if ( patterns.Length > 0 ) writer.WriteLine( "/Pattern << {0}>>", patterns );

            string colorSpaces = _ws.ColorSpaceResourceString.ToString();
            if ( colorSpaces.Length > 0 ) writer.WriteLine( "/ColorSpace << {0}>>", colorSpaces );

            var gStates = _ws.GStateResourceString.ToString();
            if (gStates.Length > 0)
                writer.WriteLine( "/ExtGState << {0}>>", gStates);

            // The first page points to the shared ProcSet object; the other pages write the array
            // inline.
            if ( bFirstPage )
                writer.WriteLine( "/ProcSet {0} 0 R", procSetObjectId );
            else
                writer.WriteLine( "/ProcSet[/PDF/Text/ImageC]" );
            writer.WriteLine( ">>" );
            writer.EndObj();

            // The content stream must be the object right after resources, because WritePageInfo
            // reserved contentID as resources + 1.
            writer.StartObj();
            var sb = new StringBuilder();
            // True from just after a structure begin mark until the next end mark. Elements in
            // that span are left as tagged content. Outside it, in PDF/UA, elements that allow it
            // are wrapped as artifacts. Example: [Line, Begin, Text, End, Line] wraps both lines,
            // leaves Text unwrapped, and wraps End only if End itself allows artifacts.
            var NOT_to_add_to_header = false;
            for ( int i = 0, count = _elements.Count; i < count; i++ )
            {
                int idx = sb.Length;
                // If an element throws while rendering, its partial output is cut off at idx and
                // the loop goes on. A failure drops only that element.
                try
                {
                    PdfElement element = _elements[ i ];
                    if ( element == null )
                        continue;

                    if ( NOT_to_add_to_header )
                    {
                        NOT_to_add_to_header = !( element is PdfStructureMarkEnd );
                    }

                    if ( context.IsPdfUA && element.AllowsArtifact && !NOT_to_add_to_header )
                        sb.Append( "/Artifact\nBMC\n" );

                    element.Render( context, sb );

                    if ( context.IsPdfUA && element.AllowsArtifact  && !NOT_to_add_to_header )
                        sb.Append( "EMC\n" );

                    if ( !NOT_to_add_to_header )
                    {
                        NOT_to_add_to_header = element is PdfStructureMarkBegin;
                    }
                }
                catch ( Exception )
                {
                    if ( sb.Length > idx )
                    {
                        sb.Remove( idx, sb.Length - idx );
                    }
                }
            }

            string temp = sb.ToString();
            bool compress = context.Compress;
            byte[] contentData = null;
            // Empty content is never compressed and falls through to the plain stream branch.
            if ( compress && !string.IsNullOrEmpty( temp ) )
            {
                contentData = CompressPDFContent( temp );
            }
            if ( contentData != null )
            {
                writer.WriteLine( "<<\n/Length {0} /Filter/FlateDecode", contentData.Length );
                writer.WriteLine( ">>" );
                writer.WriteLine( "stream" );
                writer.Write( contentData );
				writer.WriteEndStreamLine();
            }
            else
            {
                writer.WriteLine( "<<" );
                writer.WriteLine( "/Length {0}", temp.Length );
                writer.WriteLine( ">>" );
                writer.WriteLine( "stream" );
                writer.Write( temp );
				writer.WriteEndStreamLine();
            }
            writer.EndObj();

            // Writes only the images this page reserved first. Interpolation is turned on only
            // outside PDF/A and PDF/UA and when the mode is Auto.
            for ( int j = 0; j < _ws.PageImages.Count; j++ )
            {
                int index = _ws.PageImages[ j ];
                var interpolate = !context.IsPdfA && !context.IsPdfUA &&context.ImageInterpolation == ImageInterpolation.Auto;
                WriteImageObject( writer, context, index, interpolate );
            }
            // Writes one tiling pattern per reserved pattern at its reserved numbers: the pattern,
            // its resources at marker + 1, and, if monochrome, the color space at marker + 2. The
            // BBox is the unit square and the step is 1, so the Matrix scales one tile to the
            // image size. Example: an 8 x 8 image gives Matrix [8 0 0 8 0 0].
            for ( int j = 0; j < _ws.PagePatterns.Count; j++ )
            {
                var pattern = _ws.PagePatterns[ j ];

                int marker = pattern.PdfPatternObjectId;

                int cachedImage = pattern.CacheImageIndex;
                int contentObjectId = context.GetImageResourceID(cachedImage);
                var imageInfo = context.ImageCache[cachedImage];
                float w = imageInfo.Size.Width;
                float h = imageInfo.Size.Height;

                writer.StartObj();
                writer.WriteLine( "<</Type /Pattern" );
                writer.WriteLine( "/PatternType 1" );
                // PaintType 2 is an uncolored pattern whose color comes from the fill; monochrome
                // tiles use it, and the others are colored (1).
                writer.WriteLine( "/PaintType {0}", pattern.MonoChrome ? 2 : 1 );
                writer.WriteLine( "/Matrix [{0:0.##} 0 0 {1:0.##} 0 0 ]", w, h );
                writer.WriteLine( "/Resources {0} 0 R", marker + 1 );
                writer.WriteLine( "/TilingType 1" );
                writer.WriteLine( "/BBox [0 0 1 1]" );
                writer.WriteLine( "/XStep 1" );
                writer.WriteLine( "/YStep 1" );

                var content = new StringBuilder();
                content.Append( "q\r\n" );
                content.AppendFormat( "1 0 0 1 0 0 cm ");
                // The image name uses its object number, the same /im name that WriteImageObject
                // gives the image and that the resources object below maps.
                content.AppendFormat( CultureInfo.InvariantCulture, "/im{0} Do\r\n", contentObjectId );
                content.Append( "Q\r\n" );

                string patternContent = content.ToString();
                writer.WriteLine( "/Length {0}", patternContent.Length );
                writer.WriteLine( ">>" );
                writer.WriteLine( "stream" );
                byte[] patternData = null;
                if ( compress && patternData != null && patternData.Length > 0 )
                {
                    patternData = CompressPDFContent( content.ToString() );
                }
                else
                {
                    patternData = System.Text.Encoding.ASCII.GetBytes( patternContent );
                }
                writer.Write( patternData );
				writer.WriteEndStreamLine();
                writer.EndObj();

                writer.StartObj();
                writer.WriteLine( "<<" );
                writer.WriteLine( "/ProcSet [/PDF /ImageB]" );
                writer.WriteLine( "/XObject << /im{0} {1} 0 R >> >>", contentObjectId, contentObjectId );
                writer.EndObj();

                if ( pattern.MonoChrome )
                {
                    writer.StartObj();
                    writer.WriteLine( "[/Pattern /DeviceRGB]" );
                    writer.EndObj();
                }
            }
            #region Annotation
            // AnnotsId is above 0 only when WritePageInfo reserved separate annotation objects.
            // They are written here, after images and patterns, so that they land on the reserved
            // numbers, and the array object comes last.
            if (_ws.AnnotsId > 0)
            {
                var referenceBuilder = new StringBuilder();
                var annotaions = _elements.Where(elm => elm is PdfAnnotation);
                foreach (PdfAnnotation annotation in annotaions)
                {
                    var annotObd = writer.StartObj();
                    referenceBuilder.AppendFormat("{0} 0 R ", annotObd);
                    annotation.WriteAnnotationDef(writer, context, GetPageID);
                    // Stores each annotation's object number on the annotation.
                    annotation.SetAnnotationId(annotObd);
                    writer.EndObj();
                }
                writer.StartObj();
                writer.Write("[");
                writer.Write(referenceBuilder.ToString());
                writer.WriteLine("]");
                writer.EndObj();
            }
            #endregion
        }

        /// <summary>
        /// Writes a soft mask as an 8-bit DeviceGray image, deflated with the ZLib Compress
        /// extension. It is written right after its image, so its number is the image's + 1, the
        /// value /SMask refers to.
        /// </summary>
        private static void WriteSMask( PdfStreamWriter writer, byte[] data, int width, int height )
        {
            writer.StartObj();
            writer.WriteLine( "<</Type /XObject" );
            writer.WriteLine( "/Subtype /Image" );
            writer.WriteLine( "/Width {0}", width );
            writer.WriteLine( "/Height {0}", height );
            writer.WriteLine( "/ColorSpace /DeviceGray" );
            writer.WriteLine( "/BitsPerComponent 8" );
            writer.WriteLine("/Filter /FlateDecode");
            data = data.Compress();

            writer.WriteLine( "\n/Length {0}\n>>", data.Length );
            writer.WriteLine( "stream" );
            writer.Write( data );
            writer.WriteEndStreamLine();
            writer.EndObj();
        }

        /// <summary>
        /// Writes one cached image as an XObject, then its soft mask, then its palette, in that
        /// order. Palette-indexed formats are deflated and use an /Indexed DeviceRGB color space.
        /// Every other format is labeled /DCTDecode and its cached data is written unchanged. A
        /// 1-bit image flagged as a mask is written as /ImageMask and gets no palette object.
        /// </summary>
        private static void WriteImageObject( PdfStreamWriter writer, PdfRenderContext context, int targetImageIndex, bool setInterpolation )
        {
            int objId = writer.StartObj();

            var imageInfo = context.ImageCache[ targetImageIndex ];
            var format = imageInfo.PixelFormat;
            var mask = imageInfo.IsMask;
            bool useFlate =
                format == PixelFormat.Format1bppIndexed ||
                format == PixelFormat.Format4bppIndexed ||
                format == PixelFormat.Format8bppIndexed;

            writer.WriteLine( "<</Type /XObject");
            writer.WriteLine( "/Subtype /Image");
            // The /im name carries the image's object number, the same number that pattern content
            // refers to.
            writer.WriteLine( "/Name /im{0}", objId );

            if (setInterpolation)
            {
                writer.WriteLine("/Interpolate true");
            }

            if (useFlate)
                writer.WriteLine("/Filter /FlateDecode ");
            else
                writer.WriteLine("/Filter /DCTDecode ");

            var size = context.ImageCache.GetImageSize(targetImageIndex);
            writer.WriteLine( "/Width {0:0.#####}", size.Width );
            writer.WriteLine( "/Height {0:0.#####}", size.Height );

            int iBits;
            bool hasPalette = false;
            int paletteIndex = 0;
            if (useFlate)
                paletteIndex = context.ImageCache.Palette(targetImageIndex).Entries.Length - 1;

            // The palette follows the image, and the soft mask when there is one, matching the
            // order of the writes below.
            int paletteId = objId + 1;
            if (imageInfo.SoftMask != null)
                paletteId++;
            switch ( format )
            {
                case PixelFormat.Format1bppIndexed:
                    writer.WriteLine( "/BitsPerComponent 1" );
                    if ( mask )
                    {
                        writer.WriteLine( "/ImageMask true" );
                    }
                    else
                    {
                        writer.WriteLine( "/ColorSpace [ /Indexed /DeviceRGB {0} {1} 0 R ]", paletteIndex, paletteId );
                    }
                    hasPalette = true;
                    break;
                case PixelFormat.Format4bppIndexed:
                    writer.WriteLine( "/BitsPerComponent 4" );
                    writer.WriteLine( "/ColorSpace [ /Indexed /DeviceRGB {0} {1} 0 R ]", paletteIndex, paletteId );
                    hasPalette = true;
                    break;
                case PixelFormat.Format8bppIndexed:
                    writer.WriteLine( "/BitsPerComponent 8" );
                    writer.WriteLine( "/ColorSpace [ /Indexed /DeviceRGB {0} {1} 0 R ]", paletteIndex, paletteId );
                    hasPalette = true;
                    break;
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format16bppGrayScale:
                    iBits = 5; // 5-bit
                    writer.WriteLine( "/BitsPerComponent {0}", iBits );
                    writer.WriteLine( "/ColorSpace /DeviceRGB" );
                    break;
                case PixelFormat.Format24bppRgb:
                    iBits = 8; // 8-bit
                    writer.WriteLine( "/BitsPerComponent {0}", iBits );
                    writer.WriteLine( "/ColorSpace /DeviceRGB" );
                    break;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppArgb:
                    iBits = 8;
                    writer.WriteLine( "/BitsPerComponent {0}", iBits );
                    writer.WriteLine( "/ColorSpace /DeviceRGB" );
                    break;
                case PixelFormat.Format48bppRgb:
                    iBits = 16;
                    writer.WriteLine( "/BitsPerComponent {0}", iBits );
                    writer.WriteLine( "/ColorSpace /DeviceRGB" );
                    break;
                case PixelFormat.Format64bppPArgb:
                case PixelFormat.Format64bppArgb:
                    iBits = 16;
                    writer.WriteLine( "/BitsPerComponent {0}", iBits );
                    writer.WriteLine( "/ColorSpace /DeviceRGB" );
                    break;
                default:
                    iBits = 8;
                    writer.WriteLine( "/BitsPerComponent {0}", iBits );
                    writer.WriteLine( "/ColorSpace /DeviceRGB" );
                    break;
            }
            if (imageInfo.SoftMask != null)
            {
                writer.WriteLine("/SMask {0} 0 R", (objId + 1));
            }
            // Deflate is applied only to indexed data; JPEG data goes out as the cache holds it.
            byte[] data = context.ImageCache.GetImageData(targetImageIndex);

            if ( useFlate )
            {
                data = data.Compress();
            }

            writer.WriteLine("/Length {0}\n>>", data.Length);

            writer.WriteLine( "stream" );
            writer.Write( data );
            writer.WriteEndStreamLine();

            writer.EndObj();

            if (imageInfo.SoftMask != null)
            {
                WriteSMask(writer, imageInfo.SoftMask, imageInfo.SoftMaskSize.Width,
                    imageInfo.SoftMaskSize.Height);
            }
            // Flattens palette colors into R, G, B byte triples, dropping alpha. Example: 16
            // entries give a 48-byte lookup stream. Mask images skip this object.
            if ( hasPalette && !mask )
            {
                ColorPalette palette = context.ImageCache.Palette(targetImageIndex);
                int entryCount = palette.Entries.Length;
                byte[] pdfPalate = new byte[ entryCount * 3 ];
                int j = 0;
                for ( int i = 0; i < entryCount; i++ )
                {
                    pdfPalate[ j++ ] = palette.Entries[ i ].R;
                    pdfPalate[ j++ ] = palette.Entries[ i ].G;
                    pdfPalate[ j++ ] = palette.Entries[ i ].B;
                }

                writer.StartObj();
                var currDataSz = pdfPalate.Length;
                writer.WriteLine( "<</Length {0}>>", currDataSz );
                writer.WriteLine( "stream" );
                writer.Write( pdfPalate );
				writer.WriteEndStreamLine();
                writer.EndObj();
            }
        }

        #region Compress Data

        /// <summary>
        /// Turns each char into its low byte before deflating. Example: U+00E9 stays 0xE9, but
        /// U+0141 becomes 0x41. The content string is expected to hold single-byte characters only.
        /// </summary>
        private static byte[] CompressPDFContent( string content )
        {
            int nLen = content.Length;
            var data = new byte[ nLen ];
            for ( int i = 0; i < nLen; i++ )
            {
                data[ i ] = (byte)content[ i ];
            }
            return data.Compress();
        }

        #endregion

        /// <summary>
        /// Divides position and size by the user unit so that shapes match the page size stored by
        /// SetPageSize.
        /// </summary>
        public void DrawRect( Color color, float x, float y, float width, float height, DashStyle style, float thickness )
        {
            AddNewElement( new PdfRect(color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, style, thickness));
        }

        /// <summary>
        /// Scales the rectangle and the thickness by 1 / _userUnit. Example with unit 1.5: (30, 15,
        /// 60, 30) becomes (20, 10, 40, 20).
        /// </summary>
        public void DrawRect( Color color, RectangleF rectangle, DashStyle style, float thickness )
        {
            rectangle = PdfUtil.Scale( rectangle, 1f / _userUnit );
            AddNewElement( new PdfRect( color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, style, thickness / _userUnit ) );
        }

        public void DrawRoundRect( Color color, float x, float y, float width, float height, float radius1, float radius2, DashStyle style, float thickness )
        {
            AddNewElement( new PdfRoundRect( color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, radius1 / _userUnit, radius2 / _userUnit, style, thickness / _userUnit ) );
        }

        public void DrawRoundRect( Color color, RectangleF rectangle, float radius1, float radius2, DashStyle style,
                                   float thickness )
        {
            rectangle = PdfUtil.Scale( rectangle, 1f / _userUnit );
            AddNewElement(new PdfRoundRect(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, radius1 / _userUnit, radius2 / _userUnit, style, thickness / _userUnit));
        }

        public void DrawRoundRectEx( Color color, float x, float y, float width, float height, float tlhRadius, float tlwRadius, float trhRadius, float trwRadius, float brhRadius, float brwRadius, float blhRadius, float blwRadius, DashStyle style, float thickness )
        {
            AddNewElement( new PdfRoundRectEx( color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, style, thickness / _userUnit, tlhRadius/_userUnit,tlwRadius / _userUnit,trhRadius / _userUnit,trwRadius / _userUnit,brhRadius / _userUnit,brwRadius / _userUnit,blhRadius / _userUnit,blwRadius / _userUnit));
        }

        public void DrawRoundRectEx( Color color, RectangleF rectangle,
                                          float tlhRadius,
                                          float tlwRadius,
                                          float trhRadius,
                                          float trwRadius,
                                          float brhRadius,
                                          float brwRadius,
                                          float blhRadius,
                                          float blwRadius, DashStyle style,
                                   float thickness )
        {
            rectangle = PdfUtil.Scale( rectangle, 1f / _userUnit );
            AddNewElement(new PdfRoundRectEx(color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, style, thickness / _userUnit, tlhRadius / _userUnit, tlwRadius / _userUnit, trhRadius / _userUnit, trwRadius / _userUnit, brhRadius / _userUnit, brwRadius / _userUnit, blhRadius / _userUnit, blwRadius / _userUnit));
        }

        public void DrawEllipse( Color penColor, float x, float y, float width, float height, DashStyle style, float thickness )
        {
            AddNewElement( new PdfEllipse( penColor, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, style, thickness / _userUnit));
        }

        public void DrawEllipse( Color color, RectangleF rectangle, DashStyle style, float thickness )
        {
            rectangle = PdfUtil.Scale( rectangle, 1f / _userUnit );
            AddNewElement( new PdfEllipse( color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, style, thickness / _userUnit ) );
        }

        /// <summary>
        /// Passes coordinates unchanged and gives the element 1 / _userUnit as its last argument.
        /// FindBackgroundRect compares these stored values with the raw arguments of DrawImage.
        /// </summary>
        public void FillRect( Color color, float x, float y, float width, float height )
        {
            AddNewElement( new PdfFillRect( color, x, y, width, height, 1 / _userUnit ) );
        }

        /// <summary>
        /// Caches the tile image with its monochrome flag and registers a pattern for it. The
        /// element keeps only the pattern index, which WritePageInfo later resolves into pattern
        /// and image object numbers.
        /// </summary>
        public void FillRect(PdfRender render, Image patternImage,  Color color, float x, float y, float width, float height)
        {
            var cache = render.ImageCache;
            var monochrome = IsMonochromePalette(patternImage);
            var index = cache.Add(patternImage, render.ImageQuality, monochrome);
            var patIndex = render.GetPatternCache().Add(this, index, monochrome);
            AddNewElement( new PdfFillRect( patIndex, color, x, y, width, height, 1 / _userUnit ) );
        }

        public void FillRect( Color color, RectangleF rectangle )
        {
            FillRect( color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height );
        }

        #region FillRoundRect

        public void FillRoundRect( Color color, float x, float y, float width, float height, float radius1, float radius2 )
        {
            AddNewElement( new PdfFillRoundRect( color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit,
                                                 radius1 / _userUnit, radius2 / _userUnit ) );
        }

        public void FillRoundRect( Color color, RectangleF rectangle, float radius1, float radius2 )
        {
            rectangle = PdfUtil.Scale( rectangle, 1f / _userUnit );
            AddNewElement( new PdfFillRoundRect( color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height,
                                                 radius1 / _userUnit, radius2 / _userUnit ) );
        }
        #endregion
        #region DrawFillRoundRectEx
        public void DrawFillRoundRectEx( Color color, float x, float y, float width, float height, float tlhRadius, float tlwRadius, float trhRadius, float trwRadius, float brhRadius, float brwRadius, float blhRadius, float blwRadius )
        {
            AddNewElement( new PdfFillRoundRectEx( color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit, tlhRadius/_userUnit,tlwRadius / _userUnit,trhRadius / _userUnit,trwRadius / _userUnit,brhRadius / _userUnit,brwRadius / _userUnit,blhRadius / _userUnit,blwRadius / _userUnit));
        }

        public void DrawFillRoundRectEx( Color color, RectangleF rectangle, float tlhRadius, float tlwRadius, float trhRadius, float trwRadius, float brhRadius, float brwRadius, float blhRadius, float blwRadius )
        {
            rectangle = PdfUtil.Scale( rectangle, 1f / _userUnit );
            AddNewElement( new PdfFillRoundRectEx( color, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, tlhRadius/_userUnit,tlwRadius / _userUnit,trhRadius / _userUnit,trwRadius / _userUnit,brhRadius / _userUnit,brwRadius / _userUnit,blhRadius / _userUnit,blwRadius / _userUnit));
        }
        #endregion

        #region FillEllipse

        public void FillEllipse( Color color, float x, float y, float width, float height )
        {
            AddNewElement( new PdfFillEllipse( color, x / _userUnit, y / _userUnit, width / _userUnit, height / _userUnit ) );
        }

        public void FillEllipse( Color color, RectangleF rectangle )
        {
            rectangle = PdfUtil.Scale( rectangle, 1f / _userUnit );
            AddNewElement( new PdfFillEllipse( color, rectangle.X, rectangle.Y, rectangle.Width, 
                   rectangle.Height ) );
        }

        #endregion

        public void DrawLine( Color color, float x1, float y1, float x2, float y2, float thickness )
        {
            AddNewElement( new PdfLine( color, x1 / _userUnit, y1 / _userUnit, x2 / _userUnit, y2 / _userUnit, DashStyle.Solid, thickness / _userUnit )) ;
        }
        public void DrawLine( Color color, float x1, float y1, float x2, float y2, DashStyle dashStyle, float thickness )
        {
            AddNewElement( new PdfLine( color, x1 / _userUnit, y1 / _userUnit, x2 / _userUnit, y2 / _userUnit, dashStyle, thickness / _userUnit ) );
        }
        public void DrawLine( Color color, float x1, float y1, float x2, float y2, DashStyle dashStyle, float thickness, Boolean isMetafileLine )
        {
            AddNewElement( new PdfLine( color, x1 / _userUnit, y1 / _userUnit, x2 / _userUnit, y2 / _userUnit, dashStyle, thickness / _userUnit, isMetafileLine ) );
        }


        /// <summary>
        /// Adds a rotation element; the angle is not scaled by the user unit.
        /// </summary>
        public void Rotate( float angle )
        {
            AddNewElement(new PdfRotate(angle));
        }
        #region DrawText

        /// <summary>
        /// Vertical text is registered again through AddFont with the vertical flag set, so it gets
        /// its own font index. Spacing values are divided by the user unit like positions.
        /// </summary>
        public void DrawText( PdfFonts fonts, int fontIndex, string str, float x, float y, Color color, float characterSpacing, float wordSpacing, bool verticalText, float hScaling = 1, float vScaling = 1 )
        {
            if ( verticalText )
            {
                var fi = fonts.GetFontInfo(fontIndex);
                var font = fonts.GetBaseFont( fi.BaseFontId);
                fontIndex = fonts.AddFont(-1, font.Name, fi.FontStyle, fi.Size, true);
            }

            var txt = new PdfText(fontIndex, str, PdfUtil.Scale(new PointF(x, y), 1f/ _userUnit), 0, color, verticalText, hScaling, vScaling)
                      {
                          CharacterSpacing = characterSpacing / _userUnit,
                          WordSpacing = wordSpacing / _userUnit,
                      };
            DrawText( fonts, txt );
        }

        public void DrawText( PdfFonts fonts, int fontIndex, string str, float x, float y, int textAngle )
        {
            var txt = new PdfText(fontIndex, str, PdfUtil.Scale(new PointF(x, y), 1f/ _userUnit), textAngle);
            DrawText( fonts, txt );
        }

        public void DrawText( PdfFonts fonts, int fontIndex, string str, float x, float y, int textAngle, Color color )
        {
            var txt = new PdfText(fontIndex, str, PdfUtil.Scale(new PointF(x, y), 1f/ _userUnit), textAngle, color, false );
            DrawText( fonts, txt );
        }

        public void DrawText(PdfFonts fonts, int fontIndex, string str, float x, float y, int textAngle, Color color, float hScaling, float vScaling)
        {
            var txt = new PdfText(fontIndex, str, PdfUtil.Scale(new PointF(x, y), 1f / _userUnit), textAngle, color, false, hScaling, vScaling);
            DrawText(fonts, txt);
        }

        /// <summary>
        /// After the element is added, the font pool records which characters this font index
        /// needs.
        /// </summary>
        private void DrawText( PdfFonts fonts, PdfText txt )
        {
            AddNewElement( txt );
            fonts.AddCharUsage( txt.FontIndex, txt.Text );
        }
        #endregion
        /// <summary>
        /// The link rectangle is scaled to the page's units. WritePageInfo and WriteContent write
        /// the annotation either inline or as a separate object.
        /// </summary>
        public void PlaceHyperlink( PdfObjectReference objr, RectangleF rectangle, string uri, int pageIndex)
        {
            AddNewElement( new PdfAnnotation( objr, PdfUtil.Scale(rectangle, 1f/ _userUnit), uri, pageIndex) );
        }
        /// <summary>
        /// Image and SVG items go through the RawImageData overload, which also handles metafiles.
        /// Other items reuse the cache entry under their InnerKey and load the image only when it
        /// is not cached yet. A null image adds nothing.
        /// </summary>
        public void DrawImage( PdfRender render, ResourcedCanvasItem imageItem, RectangleF rectangle )
        {
            if (imageItem.Type == CanvasType.Image ||
                imageItem.Type == CanvasType.SVGImage)
            {
                using (var rawImage = imageItem.GetImage())
                {
                    var imageData = rawImage.Image;

                    if (imageData == null)
                        return;
                    DrawImage(render, RawImageData.FromImage(imageData), rectangle.X, rectangle.Y, rectangle.Width,
                        rectangle.Height);
                }
                return;
            }

            PdfImageCache cache = render.ImageCache;
            int index;
            if ( !cache.TryGetImageIndexByInnerKey( imageItem.InnerKey, out index ) )
            {

                using (var rawImage = imageItem.GetImage())
                {
                    var image = rawImage.Image;
                    if (image == null)
                        return;

                    index = cache.Add(image, render.ImageQuality, imageItem.InnerKey);
                }
            }


            AddNewElement( new PdfImage( index, PdfUtil.Scale( rectangle, 1f/ _userUnit ) ) );
        }

        /// <summary>
        /// Reuses the cached entry for key when there is one, so the same image is stored once
        /// across pages.
        /// </summary>
        public void DrawImage( PdfRender render, Image image, int key, RectangleF rectangle )
        {
            int index;
            if ( !render.ImageCache.TryGetImageIndexByInnerKey( key, out index ) )
            {
                index = render.ImageCache.Add( image, render.ImageQuality, key );
            }

            AddNewElement( new PdfImage( index, PdfUtil.Scale( rectangle, 1f / _userUnit ) ) );
        }

        /// <summary>
        /// Width and height must be positive. A metafile is drawn as vectors unless
        /// ConvertMetaToPng is set. Otherwise it becomes a PNG, and if a PdfFillRect with exactly
        /// the same rectangle exists, the PNG is painted onto that color and cached without a key.
        /// </summary>
        public void DrawImage( PdfRender render, RawImageData imageData, float x, float y, float width, float height )
        {
            if ( width <= 0 )
                throw new ArgumentOutOfRangeException( "width", width, "value must be greater than zero" );

            if ( height <= 0 )
                throw new ArgumentOutOfRangeException( "height", height, "value must be greater than zero" );

            if ( imageData.IsMetafile && !render.ConvertMetaToPng )
            {
                DrawMetafile( render, imageData.ImageData, x, y, width, height );
                return;
            }

            PdfImageCache cache = render.ImageCache;
            int index;
            if ( imageData.IsMetafile )
            {
                Image image = ConvertRawImageToPng( imageData.ImageData );
                IPdfColoredRect fillRect = FindBackgroundRect( x, y, width, height );
                if ( fillRect != null )
                {
                    Image newImage = MergeImageWithBackground( fillRect, image );
                    index = cache.Add( newImage, render.ImageQuality );
                }
                else
                {
                    index = cache.Add( image, render.ImageQuality, imageData.InnerResourceKey );
                }
            }
            else
            {
                index = cache.Add( imageData, render.ImageQuality );
            }

            AddNewElement( new PdfImage( index, PdfUtil.Scale( new RectangleF( x, y, width, height ), 1f / _userUnit ) ) );

        }

        /// <summary>
        /// The MemoryStream is left open because GDI+ needs the source stream for as long as an
        /// image loaded by Image.FromStream is in use.
        /// </summary>
        private static Image ConvertRawImageToPng( RawImageResourceData imageData )
        {
            var stream = new MemoryStream();
            using ( var image = imageData.CreateImage() )
            {
                image.Save( stream, ImageFormat.Png );
                return Image.FromStream( stream );
            }
        }

        /// <summary>
        /// Returns the first element whose exact type is PdfFillRect, so subclasses are not
        /// matched, and whose bounds equal the arguments. Floats are compared exactly, so a
        /// rectangle that differs in any digit is not matched.
        /// </summary>
        private IPdfColoredRect FindBackgroundRect( float x, float y, float width, float height )
        {
            return
                _elements.FirstOrDefault(
                    elem =>
                    {
                        var rect = elem as IPdfColoredRect;
                        return elem.GetType() == typeof( PdfFillRect ) && rect.X == x && rect.Y == y && rect.Width == width && rect.Height == height;
                    } ) as IPdfColoredRect;
        }

        /// <summary>
        /// Fills a bitmap of the same size and pixel format with the background color, then draws
        /// the image over it. Transparent areas take that color.
        /// </summary>
        private static Image MergeImageWithBackground( IPdfColoredRect fillRect, Image image )
        {
            var brush = new SolidBrush( fillRect.FillColor );
            var newImage = new Bitmap( image.Width, image.Height, image.PixelFormat );
            using ( Graphics graph = Graphics.FromImage( newImage ) )
            {
                graph.FillRectangle( brush, 0, 0, newImage.Width, newImage.Height );
                graph.DrawImage( image, 0, 0 );
            }
            return newImage;
        }

        /// <summary>
        /// Plays the metafile's records through a render device bound to this page, offset to (x,
        /// y), inside a save state and clip. The finally block adds RestoreState even when playback
        /// throws, so save and restore stay paired.
        /// </summary>
        private void DrawMetafile( PdfRender render, RawImageResourceData imageData, float x, float y, float width, float height )
        {
            using ( var device = new DataDynamics.GDI.PdfRenderDevice( this, render ) { LocationOffset = new PointF(x, y) } )
            {
                TextWriter textWriter = null;
                try
                {
                    // ensure we enable clip & restore it when operation is complete
                    SaveState();
                    IntersectClip( x, y, width, height );
                    using ( Stream stream = new MemoryStream( (byte[])imageData.Data ) )
                    {
                        using ( BinaryReader reader = new BinaryReader( stream, Encoding.Unicode ) )
                        {
                            MetafileReader.Render( reader, device, width, height, textWriter );
                        }
                    }
                }
                finally
                {
                    RestoreState();
                }
            }
        }

        /// <summary>
        /// Each SaveState should be matched by a later RestoreState in the element list.
        /// </summary>
        public void SaveState()
        {
            AddNewElement( new PdfSaveState() );
        }

        public void RestoreState()
        {
            AddNewElement( new PdfRestoreState() );
        }

        /// <summary>
        /// Coordinates are passed unscaled together with this page.
        /// </summary>
        public void IntersectClip( float x, float y, float width, float height )
        {
            AddNewElement( new PdfSetClip( x, y, width, height, this ) );
        }
        public void IntersectClip( RectangleF clippingRectangle )
        {
            AddNewElement(new PdfSetClip(clippingRectangle.X, clippingRectangle.Y, clippingRectangle.Width, clippingRectangle.Height, this));
        }
        public void IntersectClip( GraphicsPath path )
        {
            IntersectClip( GraphicsPathToPdfPath( path ) );
        }
        public void IntersectClip( PdfPath pdfPath )
        {
            AddNewElement( new PdfSetClip( pdfPath ) );
        }
        
        public float GetLineHeight( PdfFonts fonts, int fontIndex )
        {
            return fonts.GetLineHeight(fontIndex);
        }

        /// <summary>
        /// points must hold at least one point, because points[0] starts the path; an empty array
        /// throws. The path is closed back to the first point, and only the stroke thickness is
        /// divided by the user unit here.
        /// </summary>
        public void DrawPolygon(PointF[] points, Color fillColor, DataDynamics.GDI.GdiPolyFillMode polyFillMode, Color strokeColor, DashStyle strokeDashStyle, float strokeThickness)
        {
            var path = new PdfPath(points[0], this);
            int pointCount = points.Length;
            for ( int i = 1; i < pointCount; i++ )
            {
                PointF pf = points[ i ];
                path.LineTo( pf );
            }
            path.ClosePath();
            AddNewElement( new PdfPathPainting( path, fillColor, polyFillMode, strokeColor, strokeDashStyle, strokeThickness / _userUnit ) );
        }

        public void DrawPolygon( PdfRender render, PointF[] points, Image fillImage, DataDynamics.GDI.GdiPolyFillMode polyFillMode, Color monoChromeFillColor )
        {
            var path = new PdfPath( points[ 0 ], this );
            int pointCount = points.Length;
            for ( int i = 1; i < pointCount; i++ )
            {
                PointF pf = points[ i ];
                path.LineTo( pf );
            }
            path.ClosePath();
            PaintPath( render, path, fillImage, polyFillMode, monoChromeFillColor );
        }

        /// <summary>
        /// Throws on null. Any exception while reading the palette is treated as not monochrome.
        /// </summary>
        public static bool IsMonochromePalette(Image image)
        {
            if (image == null) throw new ArgumentNullException("image");
            try
            {
                return PdfImageCache.IsMonoPalette(image.Palette);
            }
            catch (Exception)
            {
                return false;
            }
        }


        public void PaintPath( PdfPath path, Color fillColor, DataDynamics.GDI.GdiPolyFillMode polyFillMode, Color strokeColor, DashStyle strokeDashStyle, float strokeThickness )
        {
            AddNewElement( new PdfPathPainting( path, fillColor,  polyFillMode, strokeColor, strokeDashStyle, strokeThickness/ _userUnit ) );
        }

        /// <summary>
        /// Caches the fill image and registers a pattern as FillRect does. The element stores the
        /// pattern index and the color used for monochrome tiles.
        /// </summary>
        public void PaintPath( PdfRender render, PdfPath path, Image fillImage, DataDynamics.GDI.GdiPolyFillMode polyFillMode, Color monoChromeFillColor )
        {
            var cache = render.ImageCache;
            var monochrome = IsMonochromePalette(fillImage);
            var index = cache.Add(fillImage, render.ImageQuality, monochrome);
            var patIndex = render.GetPatternCache().Add(this, index, monochrome);
            AddNewElement( new PdfPathPainting( path, patIndex, polyFillMode, monoChromeFillColor ) );
        }
        #region PaintPath GraphicsPath

        public void PaintPath( GraphicsPath gPath, Color fillColor, DataDynamics.GDI.GdiPolyFillMode polyFillMode, Color strokeColor, DashStyle strokeDashStyle, float strokeThickness )
        {
            var path = GraphicsPathToPdfPath( gPath );
            PaintPath( path, fillColor, polyFillMode, strokeColor, strokeDashStyle, strokeThickness );
        }

        /// <summary>
        /// Rebuilds a GDI+ path as a PdfPath from its point types. The low three bits select Start
        /// (0), Line (1) or Bezier (3), and a Bezier consumes three points. The CloseSubpath flag
        /// is checked on the last point used. Example: a rectangle with types [0, 1, 1, 129] gives
        /// a start, three LineTo calls and a ClosePath.
        /// </summary>
        private PdfPath GraphicsPathToPdfPath(GraphicsPath path)
        {
            int len = path.PointCount;
            if (len == 0)
                throw new ArgumentException("InvalidPath.", "path");
            var points = new PointF[len];
            var types  = new byte[len];

            var iter = new GraphicsPathIterator(path);
            // CopyData takes inclusive start and end indexes, so 0 to len - 1 copies every point.
            iter.CopyData(ref points, ref types, 0, len - 1);
            iter.Dispose();

            int j = 1;
            // The first point always starts the path, whatever its type byte says, so the loop
            // starts at index 1.
            PdfPath p = new PdfPath(points[0], this);

            while (j < len)
            {
                switch( types[j] & (byte)PathPointType.PathTypeMask )
                {
                    case (byte)PathPointType.Bezier:
                        p.BezierTo( points[j++], points[j++], points[j++] );
                        break;
                    case (byte)PathPointType.Line:
                        p.LineTo( points[j++] );
                        break;
                    case (byte)PathPointType.Start:
                        p.BeginNewSubPath( points[j++] );
                        break;
                }
                if ((types[j-1] & (byte)PathPointType.CloseSubpath) != 0)
                {
                    p.ClosePath();
                }
            }
            return p;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Drawing order: the content stream renders these elements in list order.
        /// </summary>
        private readonly List< PdfElement > _elements;
        private SizeF _size;
        private float _userUnit = 1;

        // The structure stores information needed for the object with the type equal to Page.
        internal class WriteState
        {
            /// <summary>
            /// Base font ids already listed in FontResourceString by WritePageInfo.
            /// </summary>
            public Hashtable UniqueFontIndex;
            public StringBuilder FontResourceString;
            public StringBuilder ImageResourceString;
            public StringBuilder PatternResourceString;
            public StringBuilder ColorSpaceResourceString;
            public StringBuilder GStateResourceString;
            /// <summary>
            /// Image cache indices whose objects this page writes because it reserved them first.
            /// </summary>
            public List<int> PageImages;
            public List<PdfPatternCache.PatternInfo> PagePatterns;
            /// <summary>
            /// Object number of the separate /Annots array; it stays -1 unless WritePageInfo
            /// reserved annotation objects.
            /// </summary>
            public float AnnotsId = -1;
        }
        /// <summary>
        /// Growth step for the shared read buffer: 16384 bytes.
        /// </summary>
        private const int DefaultSize = 128*128;
        /// <summary>
        /// Static, so one buffer serves every page's reload; access goes through
        /// _optimizeMemoryBufferLock.
        /// </summary>
        private static byte[] _optimizeMemoryBuffer = new byte[ DefaultSize ];
        private static readonly object _optimizeMemoryBufferLock = new object();
        #endregion
    }
}
