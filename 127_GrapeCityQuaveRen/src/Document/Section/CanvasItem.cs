/*
 * Represents page drawing records as objects: an abstract base holds the record type, per-item
 * text search and selection state, and the binary read/write of the type code, while derived items
 * add their own fields. ReadAndCreateCanvasItem is the loading entry point: it reads a tagged type
 * and length, hands the reader to the matching derived CreateRead, and appends the result to the
 * page's item collection, skipping records whose type it does not recognize. ImageToStream turns
 * an image into a stream and re-records metafiles under a shared lock. Line, filled rectangle and
 * rectangle items follow, each storing coordinates as floats and converting from twips when the
 * file version is below 3.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Document.Internal;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Canvas drawing items
    /// </summary>
    public abstract class CanvasItem : IDisposable, ICloneable
    {
        /// <summary>
        /// True if object is disposed already
        /// </summary>
        protected bool _disposed;

        /// <summary>
        /// Only code in this assembly can construct items. The type passed here is what Write emits
        /// and what ToString reports, and the base Read can overwrite it.
        /// </summary>
        internal CanvasItem(CanvasType ctType)
        {
            Type = ctType;
        }

        #region for search and selection

        /// <summary>
        /// Reading pointer into _searchText where the next search resumes. The search helpers
        /// advance it, and it returns to 0 when a search fails or the selection is cleared.
        /// </summary>
        protected int _searchOffset;
        /// <summary>
        /// Start index of the last match in _searchText, or -1 when nothing is selected; only
        /// SearchText sets it to a match position.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal int SelectionOffset => _selectionOffset;

        /// <summary>
        /// This field and _selectionLength both start at -1, meaning no selection. They return to
        /// -1 whenever a search fails or ClearTextSelection runs.
        /// </summary>
        protected int _selectionOffset = -1;
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal int SelectionLength =>_selectionLength;

        protected int _selectionLength = -1;
        /// <summary>
        /// Text the item exposes to searching. Null means the search is not initialized, so the
        /// next SearchText call first asks SearchInit to fill it; an item whose SearchInit leaves
        /// it null never matches.
        /// </summary>
        protected string _searchText;

        #endregion

        /// <summary>
        /// Clone an item
        /// </summary>
        /// <returns>Cloned item</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract CanvasItem Clone();

        /// <summary>
        /// Dispose the item
        /// </summary>
        public virtual void Dispose()
        {

        }

        /// <summary>
        /// Gets the page on which Item is located
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Page Page { get; internal set; }

        /// <summary>
        /// Type of item
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CanvasType Type { get; private set; }

        /// <summary>
        /// Returns 0 unless a derived item overrides it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual float PageOffset()
        {
            return 0.0f;
        }

        /// <summary>
        /// Items that do not override this ignore the shift.
        /// </summary>
        internal virtual void Offset(float x, float y)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string ToString()
        {
            // The base description shows only the item type; the derived items below override it
            // to add their coordinates.
            return string.Format("Type: {0}", Type);
        }

        #region Text Searching API

        /// <summary>
        /// Gets if this item is searchable
        /// </summary>
        internal virtual bool IsTextSearchable => false;

        /// <summary>
        /// Clear selection
        /// </summary>
        internal void ClearTextSelection()
        {
            // Restores the not-initialized state, so the next SearchText starts over through
            // SearchInit instead of resuming partway through the text.
            _searchOffset = 0;
            _selectionLength = _selectionOffset = -1;
            _searchText = null;
        }

        /// <summary>
        /// Reset the search reading pointer
        /// </summary>
        /// <param name="reverse">If the search direction is reversing.</param>
        internal virtual void SearchInit(bool reverse)
        {

        }

        /// <summary>
        /// Search the string
        /// </summary>
        /// <param name="searchString">Search String</param>
        /// <param name="matchWholeWord">Match Whole Word</param>
        /// <param name="matchCase">Match Case</param>
        /// <param name="reverse">Search Backward</param>
        /// <returns><b>true</b> if the string is found, otherwise <b>false</b></returns>
        internal virtual bool SearchText(string searchString, bool matchWholeWord, bool matchCase, bool reverse)
        {
            // Receives the start index of a forward match from the helper. It is local, so it
            // starts at 0 on every call, while _searchOffset carries over between calls.
            int strOffset = 0;
            // Loads the searchable text lazily on the first call or after a failed search. The
            // direction is passed so that SearchInit can position _searchOffset for a forward or
            // backward scan.
            if (_searchText == null)
            {
                SearchInit(reverse);
                if (_searchText == null)
                    return false;
            }

            string strTemp1 = _searchText;
            string strTemp2 = searchString;

            // Case-insensitive matching upper-cases both the text and the pattern with the
            // invariant culture, so results do not depend on the current thread culture.
            if (matchCase == false)
            {
                strTemp1 = strTemp1.ToUpper(CultureInfo.InvariantCulture);
                strTemp2 = searchString.ToUpper(CultureInfo.InvariantCulture);
            }

            // The forward search loops so that a match rejected by the whole-word test is passed
            // over. The helper has already moved _searchOffset past that match, and the scan
            // resumes from there.
            if (reverse == false)
            {
                while (TextSearchHelper.ForwardSearch(strTemp2, strTemp1, ref strOffset, ref _searchOffset))
                {
                    if (matchWholeWord == true)
                    {
                        if (TextSearchHelper.ForwardMatchWholeWord(strTemp2, strTemp1, _searchOffset))
                        {
                            // After a forward hit, strOffset holds the match start and
                            // _searchOffset its end, so the length is end minus start and the
                            // offset works back to strOffset. For example, strOffset 4 and
                            // _searchOffset 9 give length 5 at offset 4, and _searchOffset stays
                            // at 9 so the next call continues after this match.
                            _selectionLength = _searchOffset - strOffset;
                            _selectionOffset = _searchOffset - _selectionLength;
                            return true;
                        }
                        // An empty pattern does not move the offset, so it gets one try.
                        if (strTemp2.Length == 0)
                            break;
                    }
                    else
                    {
                        // Uses the same arithmetic as the whole-word branch, but makes no
                        // word-boundary check.
                        _selectionLength = _searchOffset - strOffset;
                        _selectionOffset = _searchOffset - _selectionLength;
                        return true;
                    }
                }
            }
            else
            {
                // The backward direction makes a single helper call per SearchText call.
                if (TextSearchHelper.BackwardSearch(strTemp2, strTemp1, ref strOffset, ref _searchOffset))
                {
                    if (matchWholeWord == true)
                    {
                        if (TextSearchHelper.BackwardMatchWholeWord(strTemp2, strTemp1, _searchOffset))
                        {
                            // The helper leaves _searchOffset one position before the match, so
                            // the selection starts at _searchOffset + 1; for example,
                            // _searchOffset 3 gives offset 4. A whole-word match takes the
                            // pattern's length as its selection length.
                            _selectionLength = strTemp2.Length;
                            _selectionOffset = _searchOffset + 1;
                            return true;
                        }
                    }
                    else
                    {
                        // Without the whole-word test, the length is the distance from
                        // _searchOffset to the helper's strOffset rather than the pattern length.
                        _selectionLength = strOffset - _searchOffset;
                        _selectionOffset = _searchOffset + 1;
                        return true;
                    }
                }
            }

            // No match was found in this direction, so the text, pointer and selection are
            // dropped. The item then reports no selection, and the next call reloads the text
            // through SearchInit and starts over.
            _searchText = null;
            _searchOffset = 0;
            _selectionLength = -1;

            _selectionOffset = -1;
            return false;
        }

        #endregion

        /// <summary>
        /// Reads the type as a 16-bit value. The derived items below override Read without calling
        /// this method, so their CreateRead paths start at the fields; ReadCanvasItemType has
        /// already consumed the tag.
        /// </summary>
        internal virtual void Read(BinaryReader reader, short fileVersion)
        {
            Type = (CanvasType)reader.ReadInt16();
        }

        /// <summary>
        /// The derived Write overrides call this first, so each item they write begins with its
        /// type as a 16-bit value ahead of its own fields.
        /// </summary>
        internal virtual void Write(BinaryWriter writer, short fileVersion)
        {
            writer.Write((short)Type);
        }

        /// <summary>
        /// JPEG images are saved as JPEG, EMF and WMF images are re-recorded as a metafile, and
        /// every other format is re-encoded as PNG. The caller owns the returned MemoryStream,
        /// which is not rewound here.
        /// </summary>
        internal static MemoryStream ImageToStream(Image image)
        {
            MemoryStream ms = new MemoryStream();
            // The format is identified by comparing RawFormat GUIDs, so an in-memory bitmap whose
            // RawFormat is none of JPEG, EMF or WMF lands in the PNG branch.
            Guid format = image.RawFormat.Guid;
            if (format.CompareTo(ImageFormat.Jpeg.Guid) == 0)
            {
                image.Save(ms, ImageFormat.Jpeg);
            }
            else if (format.CompareTo(ImageFormat.Emf.Guid) == 0 || format.CompareTo(ImageFormat.Wmf.Guid) == 0)
            {
                MetafileToStream(image, ms);
            }
            else
            {
                image.Save(ms, ImageFormat.Png);
            }
            return ms;
        }

        /// <summary>
        /// Records the image into a new metafile written into the stream. Building the metafile
        /// needs a device context, which is taken from a reference graphics and released as soon as
        /// the metafile exists. The image is then drawn at the origin without scaling, so its
        /// recorded size is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void MetafileToStream(Image image, MemoryStream stream)
        {
            // Each conversion through this method takes the document-wide metafile lock, so
            // concurrent conversions run one at a time.
            lock (SectionDocument.MetafileLockObject)
            {
                using (var graphics = SafeGraphics.CreateReferenceGraphics())
                {
                    // An EMF source gets an explicit frame sized to its physical dimensions in
                    // GDI-compatible units, while a WMF source leaves the frame to GDI+. Both are
                    // recorded as dual EMF+ with GDI records, so readers that understand only GDI
                    // records still get a picture.
                    using (var metafile = image.RawFormat.Guid.CompareTo(ImageFormat.Emf.Guid) == 0 ?
                        new Metafile(stream, graphics.GetHdc(), new RectangleF(PointF.Empty, image.PhysicalDimension),
                            MetafileFrameUnit.GdiCompatible, EmfType.EmfPlusDual) :
                        new Metafile(stream, graphics.GetHdc(), EmfType.EmfPlusDual)
                        )
                    {
                        // The HDC is needed only to create the metafile. It is released before
                        // another Graphics draws, because a Graphics cannot be used while its HDC
                        // is held.
                        graphics.ReleaseHdc();
                        // Disposing this Graphics ends recording and flushes the records into the
                        // metafile and its stream.
                        using (var metaGraphics = Graphics.FromImage(metafile))
                        {
                            metaGraphics.DrawImageUnscaled(image, 0, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one tagged record, builds the matching item and appends it to canvasItems. The
        /// return value is the evaluation mode after this record. A Resource record adds no item;
        /// its data goes into the page's resource table instead.
        /// </summary>
        internal static bool ReadAndCreateCanvasItem(BinaryReader reader, short fileVersion, CanvasItems canvasItems, bool currentEvalMode, Page pageObj)
        {
            // We will remember our evaluation mode state.
            var returnEvalMode = currentEvalMode;

            CanvasType item;
            int length;
            // The length from the tag is used only by TextInfo and by the skip for unknown types.
            // Every other reader must consume exactly its record's bytes, or the following record
            // will be misread.
            ReadCanvasItemType(reader, out item, out length);
            switch (item)
            {
                case CanvasType.LineItem:
                    canvasItems.Add(LineItem.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.Rect:
                    canvasItems.Add(Rect.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.ForeColor:
                    canvasItems.Add(ForeColor.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.BackColor:
                    canvasItems.Add(BackColor.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.TextOut:
                    canvasItems.Add(TextOut.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.DrawText:
                    canvasItems.Add(DrawText.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.DrawText2:
                    canvasItems.Add(DrawText2.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.SelectFont:
                    canvasItems.Add(SelectFont.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.EnhMeta:
                    // The image and metafile readers also receive pageObj; the other item readers
                    // do not.
                    var enhMeta = EnhMeta.CreateRead(reader, fileVersion, pageObj);
                    canvasItems.Add(enhMeta);
                    break;
                case CanvasType.TextAngle:
                    canvasItems.Add(TextAngle.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.AlignLeft:
                case CanvasType.AlignRight:
                case CanvasType.AlignCenter:
                case CanvasType.AlignTop:
                case CanvasType.AlignMiddle:
                case CanvasType.AlignBottom:
                case CanvasType.AlignJustify:
                case CanvasType.JustifyDistribute:
                case CanvasType.JustifyDistributeAllLines:
                    // One class covers several related type codes here, so the tag is passed along
                    // to select which one. Right-to-left, back style, clip push/pop and word wrap
                    // records are handled the same way.
                    canvasItems.Add(Align.Read(reader, item, fileVersion));
                    break;
                case CanvasType.LeftToRight:
                case CanvasType.RightToLeft:
                    canvasItems.Add(RTL.Read(reader, item, fileVersion));
                    break;
                case CanvasType.PenStyle:
                    canvasItems.Add(PenStyle.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.Border:
                    canvasItems.Add(BorderItem.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.PenWidth:
                    canvasItems.Add(PenWidth.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.BackStyleTransparent:
                case CanvasType.BackStyleOpaque:
                    canvasItems.Add(BackStyle.Read(reader, item, fileVersion));
                    break;
                case CanvasType.Ellipse:
                    canvasItems.Add(Ellipse.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.RoundRect:
                    canvasItems.Add(RoundRect.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.FillRect:
                    canvasItems.Add(FillRect.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.IntersectClip:
                    canvasItems.Add(IntersectClip.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.PushClipRect:
                case CanvasType.PopClipRect:
                    canvasItems.Add(ClipRect.Read(reader, item, fileVersion));
                    break;
                case CanvasType.ResetContext:
                    canvasItems.Add(ResetContext.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.Extension:
                    canvasItems.Add(CanvasExtension.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.DrawTextLink:
                    var link = DrawTextLink.CreateRead(reader, fileVersion);
                    // ReadSafe may produce a replacement item from the link. When it returns null,
                    // the link itself is added.
                    var old = TextInfoItem.ReadSafe(link, fileVersion);
                    canvasItems.Add(old ?? link);
                    break;
                case CanvasType.EnhMetaLink:
                    var linkEnhMeta = EnhMetaLink.CreateRead(reader, fileVersion, pageObj);
                    canvasItems.Add(linkEnhMeta);
                    break;
                case CanvasType.WordWrapOn:
                case CanvasType.WordWrapOff:
                    canvasItems.Add(WordWrap.Read(reader, item, fileVersion));
                    break;
                case CanvasType.JPEG:
                    var jpegImage = JPEGImage.CreateRead(reader, fileVersion, pageObj);
                    canvasItems.Add(jpegImage);
                    break;
                case CanvasType.JPEGLink:
                    var jpegLink = JPEGLink.CreateRead(reader, fileVersion, pageObj);
                    canvasItems.Add(jpegLink);
                    break;
                case CanvasType.PING:
                    var pngImage = PngImage.CreateRead(reader, fileVersion, pageObj);
                    canvasItems.Add(pngImage);
                    break;
                case CanvasType.PINGLink:
                    var pngLink = PngLink.CreateRead(reader, fileVersion, pageObj);
                    canvasItems.Add(pngLink);
                    break;
                case CanvasType.Resource:
                    canvasItems.Page.Resources.ReadResourceData(reader, fileVersion);
                    break;
                case CanvasType.Table:
                    canvasItems.Add(Table.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.ControlInfo:
                    canvasItems.Add(ControlInfo.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.ControlInfoEnd:
                    canvasItems.Add(ControlInfoEnd.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.SectionInfo:
                    canvasItems.Add(SectionInfo.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.SectionInfoEnd:
                    canvasItems.Add(SectionInfoEnd.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.VerticalText:
                    canvasItems.Add(VerticalText.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.EvaluationStart:
                    canvasItems.Add(EvaluationStart.CreateRead(reader, fileVersion));

                    // This is the starting evaluation item. We'll mark the current
                    // mode as true indicating that we're evaluating.
                    returnEvalMode = true;
                    break;
                case CanvasType.EvaluationEnd:
                    canvasItems.Add(EvaluationEnd.CreateRead(reader, fileVersion));

                    if (!currentEvalMode)
                        returnEvalMode = true;
                    break;
                case CanvasType.SetCharacterSpacing:
                    canvasItems.Add(SetCharacterSpacing.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.SetScaleX:
                    canvasItems.Add(SetScaleX.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.SetLineSpacing:
                    canvasItems.Add(SetLineSpacing.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.SetPadding:
                    canvasItems.Add(SetPadding.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.TextRenderHint:
                    // The text render hint and wrap mode readers take only the reader, not the
                    // file version.
                    canvasItems.Add(TextRenderHintItem.ReadContents(reader));
                    break;
                case CanvasType.TabStops:
                    canvasItems.Add(TabStopsItem.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.WrapMode:
                    canvasItems.Add(WrapModeItem.ReadContents(reader));
                    break;
                case CanvasType.TextInfo:
                    // TextInfo is the only known type whose reader receives the record length from
                    // the tag.
                    canvasItems.Add(TextInfoItem.CreateRead(reader, fileVersion, length));
                    break;
                case CanvasType.RoundRectEx:
                    canvasItems.Add(RoundRectEx.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.TextBoundsRange:
                    canvasItems.Add(TextBoundsRange.CreateRead(reader, fileVersion));
                    break;
                default:
                    // An unrecognized type is skipped by reading its declared length. A negative
                    // length means the size is unknown and the stream cannot be resynchronized, so
                    // loading stops with an exception.
                    if (length < 0) throw new ApplicationException("Unknown canvas item with unknown length");
                    reader.ReadBytes(length);
                    break;
            }

            // Records other than EvaluationStart and EvaluationEnd return currentEvalMode
            // unchanged.
            return returnEvalMode;
        }

        internal static void ReadCanvasItemType(BinaryReader reader, out CanvasType canvasItemType, out int length)
        {
            // The tagged type arrives as an unsigned value and is cast straight to CanvasType.
            // Values with no matching case reach the default branch of the dispatcher.
            uint itemType;
            reader.ReadTaggedItemType(out itemType, out length);
            canvasItemType = (CanvasType)itemType;
        }

        /// <summary>
        /// Writes the same tag form that ReadCanvasItemType reads. The dispatcher uses recordLength
        /// to skip records whose type it does not know.
        /// </summary>
        protected static void WriteCanvasItemType(BinaryWriter writer, CanvasType canvasItemType, int recordLength)
        {
            writer.WriteTaggedItem((uint)canvasItemType, recordLength);
        }

        /// <summary>
        /// Explicit ICloneable implementation that forwards to the strongly typed Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }

    /// <summary>
    /// A straight line between two points, with coordinates stored as floats in inches; data from
    /// file versions below 3 is converted from twips on read.
    /// </summary>
    public class LineItem : CanvasItem
    {
        private float m_fX1;
        private float m_fY1;
        private float m_fX2;
        private float m_fY2;

        
        /// <summary>
        /// Used only by CreateRead, which fills the fields from the stream.
        /// </summary>
        private LineItem()
            : base(CanvasType.LineItem)
        {
        }
       
        [EditorBrowsable(EditorBrowsableState.Never)]
        public LineItem(float x1, float y1, float x2, float y2)
            : base(CanvasType.LineItem)
        {
            m_fX1 = x1;
            m_fY1 = y1;
            m_fX2 = x2;
            m_fY2 = y2;
        }

        /// <summary>
        /// The clone gets the same coordinates, but not the Page or any search state; those stay at
        /// their defaults.
        /// </summary>
        public override  CanvasItem Clone()
        {
            return new LineItem(m_fX1, m_fY1,
                m_fX2, m_fY2);
        }

        public override  string ToString()
        {
            // Uses the invariant culture and four decimals, so the text does not change with the
            // current locale.
            return string.Format(
                CultureInfo.InvariantCulture,
                "LineItem X1: {0:0.0000} Y1: {1:0.0000} X2: {2:0.0000} Y2: {3:0.0000}",
                m_fX1, m_fY1, m_fX2, m_fY2);
        }

        /// <summary>
        /// Reads the record body that follows the tag; the dispatcher has already consumed the tag
        /// itself.
        /// </summary>
        public static LineItem CreateRead(BinaryReader reader, short fileVersion)
        {
            LineItem l = new LineItem();
            l.Read(reader, fileVersion);
            return l;
        }

        internal override void Read(BinaryReader reader, short fileVersion)
        {
            // Version 3 and later store four floats. Earlier versions store a 16-bit value that is
            // discarded, followed by four 32-bit twips values converted to inches per axis.
            if (fileVersion >= 3)
            {
                m_fX1 = reader.ReadSingle();
                m_fY1 = reader.ReadSingle();
                m_fX2 = reader.ReadSingle();
                m_fY2 = reader.ReadSingle();
            }
            else
            {
                reader.ReadInt16();
                m_fX1 = TwipsConverter.TwipsToInchesX(reader.ReadInt32());
                m_fY1 = TwipsConverter.TwipsToInchesY(reader.ReadInt32());
                m_fX2 = TwipsConverter.TwipsToInchesX(reader.ReadInt32());
                m_fY2 = TwipsConverter.TwipsToInchesY(reader.ReadInt32());
            }
        }

        /// <summary>
        /// Writes the layout that Read expects for the same version, with 0 filling the 16-bit slot
        /// that Read discards.
        /// </summary>
        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
            if (fileVersion >= 3)
            {
                writer.Write(m_fX1);
                writer.Write(m_fY1);
                writer.Write(m_fX2);
                writer.Write(m_fY2);
            }
            else
            {
                writer.Write((short)0);
                writer.Write(TwipsConverter.InchesToTwipsX(m_fX1));
                writer.Write(TwipsConverter.InchesToTwipsY(m_fY1));
                writer.Write(TwipsConverter.InchesToTwipsX(m_fX2));
                writer.Write(TwipsConverter.InchesToTwipsY(m_fY2));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public float X1
        {
            get { return m_fX1; }
            set { m_fX1 = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public float Y1
        {
            get { return m_fY1; }
            set { m_fY1 = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public float X2
        {
            get { return m_fX2; }
            set { m_fX2 = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public float Y2
        {
            get { return m_fY2; }
            set { m_fY2 = value; }
        }

        /// <summary>
        /// Normalizes the endpoints so the rectangle is never inverted. For example, a line from
        /// (3, 2) to (1, 5) gives left 1, top 2, right 3 and bottom 5, so width 2 and height 3. A
        /// horizontal or vertical line yields zero height or width.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF Bounds => RectangleF.FromLTRB(Math.Min(m_fX1, m_fX2), Math.Min(m_fY1, m_fY2),
            Math.Max(m_fX1, m_fX2), Math.Max(m_fY1, m_fY2));
    }

    /// <summary>
    /// An axis-aligned filled rectangle stored as left, top, width and height. Its serialized
    /// layout matches Rect; the two records differ only in the type code written by base.Write.
    /// </summary>
    public class FillRect : CanvasItem, IBordered
    {
        private float _left;
        private float _top;
        private float _width;
        private float _height;

        
        /// <summary>
        /// Used only by CreateRead.
        /// </summary>
        private FillRect()
            : base(CanvasType.FillRect)
        {
        }
        
        /// <summary>
        /// Unlike Rect's public constructor, this one is internal, so only code in this assembly
        /// can create filled rectangles directly.
        /// </summary>
        internal FillRect(float left, float top, float width, float height)
            : base(CanvasType.FillRect)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
        }

        public override  CanvasItem Clone()
        {
            return new FillRect(_left, _top,
            _width, _height);
        }

        public override  string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "FillRect Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}",
            _left, _top, _width, _height);
        }

        /// <summary>
        /// Reads the body only; the dispatcher has already consumed the tag.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static FillRect CreateRead(BinaryReader reader, short fileVersion)
        {
            FillRect fr = new FillRect();
            fr.Read(reader, fileVersion);
            return fr;
        }

        internal override void Read(BinaryReader reader, short fileVersion)
        {
            // Follows the same version rules as LineItem. In old files, width and height also pass
            // through the X and Y twips conversions, as sizes rather than positions.
            if (fileVersion >= 3)
            {
                _left = reader.ReadSingle();
                _top = reader.ReadSingle();
                _width = reader.ReadSingle();
                _height = reader.ReadSingle();
            }
            else
            {
                reader.ReadInt16();
                _left = TwipsConverter.TwipsToInchesX(reader.ReadInt32());
                _top = TwipsConverter.TwipsToInchesY(reader.ReadInt32());
                _width = TwipsConverter.TwipsToInchesX(reader.ReadInt32());
                _height = TwipsConverter.TwipsToInchesY(reader.ReadInt32());
            }
        }

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
            if (fileVersion >= 3)
            {
                writer.Write(_left);
                writer.Write(_top);
                writer.Write(_width);
                writer.Write(_height);
            }
            else
            {
                writer.Write((short)0);
                writer.Write(TwipsConverter.InchesToTwipsX(_left));
                writer.Write(TwipsConverter.InchesToTwipsY(_top));
                writer.Write(TwipsConverter.InchesToTwipsX(_width));
                writer.Write(TwipsConverter.InchesToTwipsY(_height));
            }
        }

        /// <summary>
        /// Built directly from the stored values without normalizing, so a negative width or height
        /// stays negative.
        /// </summary>
        public RectangleF Bounds => new RectangleF(_left, _top, _width, _height);
    }

    /// <summary>
    /// Outlined counterpart of FillRect, with the same fields, serialization and bounds, but a
    /// different type code.
    /// </summary>
    public class Rect : CanvasItem, IBordered
    {
        private float _left;
        private float _top;
        private float _width;
        private float _height;

        
        private Rect()
            : base(CanvasType.Rect)
        {
        }
        
        /// <summary>
        /// Public constructor; the private parameterless one exists only for CreateRead.
        /// </summary>
        public Rect(float left, float top, float width, float height)
            : base(CanvasType.Rect)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
        }

        public override  CanvasItem Clone()
        {
            return new Rect(_left, _top,
            _width, _height);
        }

        public override  string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Rect Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}",
            _left, _top, _width, _height);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Rect CreateRead(BinaryReader reader, short fileVersion)
        {
            Rect r = new Rect();
            r.Read(reader, fileVersion);
            return r;
        }

        /// <summary>
        /// Uses the same per-version layout as FillRect.Read: four floats from version 3 onward,
        /// otherwise a skipped 16-bit value and four twips values.
        /// </summary>
        internal override void Read(BinaryReader reader, short fileVersion)
        {
            if (fileVersion >= 3)
            {
                _left = reader.ReadSingle();
                _top = reader.ReadSingle();
                _width = reader.ReadSingle();
                _height = reader.ReadSingle();
            }
            else
            {
                reader.ReadInt16();
                _left = TwipsConverter.TwipsToInchesX(reader.ReadInt32());
                _top = TwipsConverter.TwipsToInchesY(reader.ReadInt32());
                _width = TwipsConverter.TwipsToInchesX(reader.ReadInt32());
                _height = TwipsConverter.TwipsToInchesY(reader.ReadInt32());
            }
        }

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
            if (fileVersion >= 3)
            {
                writer.Write(_left);
                writer.Write(_top);
                writer.Write(_width);
                writer.Write(_height);
            }
            else
            {
                writer.Write((short)0);
                writer.Write(TwipsConverter.InchesToTwipsX(_left));
                writer.Write(TwipsConverter.InchesToTwipsY(_top));
                writer.Write(TwipsConverter.InchesToTwipsX(_width));
                writer.Write(TwipsConverter.InchesToTwipsY(_height));
            }
        }

        /// <summary>
        /// Like FillRect.Bounds, this applies no normalization, so a negative size is kept as
        /// stored.
        /// </summary>
        public RectangleF Bounds => new RectangleF(_left, _top, _width, _height);
    }
}
