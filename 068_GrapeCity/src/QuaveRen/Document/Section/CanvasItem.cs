/*
 * Defines the abstract base for the drawing records that make up a section page, and turns a
 * binary record stream back into those records. ReadAndCreateCanvasItem reads one record header
 * through ReadCanvasItemType, picks the concrete type's reader by the decoded CanvasType, adds the
 * result to the collection and returns the evaluation flag that the caller passes into the next
 * call. Write puts the type in front of each subclass's own fields, and subclasses override Read,
 * Clone and the search hooks. Text search keeps its position in protected fields between calls:
 * SearchText gets the text through SearchInit on first use, continues from the kept offset on
 * later calls and resets itself when no match remains, while ClearTextSelection resets it from
 * outside.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Base class of the graphics objects in the <see cref="Page"/> property of a section.
    /// </summary>
    public abstract class CanvasItem : System.IDisposable, System.ICloneable
    {
        #region Fields (5)

        protected bool _disposed;
        /// <summary>
        /// Position in _searchText where the next search continues; SearchText advances it through
        /// the helper calls and sets it back to 0 when no match is left.
        /// </summary>
        protected int _searchOffset;
        /// <summary>
        /// Text being searched, or null when no search is in progress; a null value makes the next
        /// SearchText call run SearchInit first.
        /// </summary>
        protected string _searchText;
        /// <summary>
        /// -1 means there is no current selection; after a forward match it equals the start of the
        /// match.
        /// </summary>
        protected int _selectionOffset = -1;
        protected int _selectionLength = -1;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Internal, so only types in this assembly can derive; the type given here can be replaced
        /// later by Read.
        /// </summary>
        internal CanvasItem(CanvasType ctType)
        {
            Type = ctType;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <returns>Copied <see cref="CanvasItem"></see>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract CanvasItem Clone();

        /// <summary>
        /// Releases the resources used by the object.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Gets the page offset of the graphics object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual float PageOffset()
        {
            // Default for items with no page offset of their own; subclasses override it.
            return 0f;
        }

        /// <summary>
        /// Does nothing by default; items that hold coordinates override it to shift them by x and
        /// y.
        /// </summary>
        internal virtual void Offset(float x, float y)
        {
        }

        /// <summary>
        /// Returns a string that describes the specified object.
        /// </summary>
        /// <returns>A string that describes the object.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string ToString()
        {
            // The resource string is the format and Type is its only argument; no format provider
            // is passed, so the current culture applies.
            return string.Format(ResourceStrings.GetString(40538), Type);
        }

        /// <summary>
        /// Puts every search field back to its starting state, so the next SearchText call runs
        /// SearchInit again and starts at offset 0.
        /// </summary>
        internal void ClearTextSelection()
        {
            _searchOffset = 0;
            _selectionOffset = -1;
            _selectionLength = -1;
            _searchText = null;
        }

        /// <summary>
        /// Hook for subclasses to fill _searchText; the base leaves it null, so SearchText returns
        /// false for items that do not override it.
        /// </summary>
        internal virtual void SearchInit(bool reverse)
        {
        }

        /// <summary>
        /// Finds the next match of searchString in this item's text, continuing from the offset
        /// kept by the previous call, and stores the hit in SelectionOffset and SelectionLength.
        /// Returns true on a match; on no match it clears the search state so the following call
        /// starts over.
        /// </summary>
        internal virtual bool SearchText(string searchString, bool matchWholeWord, bool matchCase, bool reverse)
        {
            int matchStart = 0;
            // First call of a search, or the first after a reset: let the subclass supply the
            // text.
            if (_searchText == null)
            {
                SearchInit(reverse);
                if (_searchText == null)
                    return false;
            }

            string text = _searchText;
            string pattern = searchString;
            // Both the text and the pattern are upper-cased with the invariant culture, so the
            // comparison ignores case without depending on the current culture.
            if (!matchCase)
            {
                text = text.ToUpper(CultureInfo.InvariantCulture);
                pattern = searchString.ToUpper(CultureInfo.InvariantCulture);
            }

            if (!reverse)
            {
                while (TextSearchHelpers.FindNext(pattern, text, ref matchStart, ref _searchOffset))
                {
                    if (matchWholeWord)
                    {
                        // If the match is not a whole word, the loop goes on to the next match.
                        // Control reaches the reset below only once no whole word is left.
                        if (TextSearchHelpers.IsWholeWordAfter(pattern, text, _searchOffset))
                        {
                            // Example: with matchStart 4 and the offset now at 9, the length is 9
                            // - 4 = 5 and the offset 9 - 5 = 4, which equals matchStart.
                            _selectionLength = _searchOffset - matchStart;
                            _selectionOffset = _searchOffset - _selectionLength;
                            return true;
                        }
                        // An empty pattern does not move the offset, so it gets one try.
                        if (pattern.Length == 0)
                            break;
                    }
                    else
                    {
                        _selectionLength = _searchOffset - matchStart;
                        _selectionOffset = _searchOffset - _selectionLength;
                        return true;
                    }
                }
            }
            else if (TextSearchHelpers.FindPrevious(pattern, text, ref matchStart, ref _searchOffset))
            {
                if (matchWholeWord)
                {
                    if (TextSearchHelpers.IsWholeWordBefore(pattern, text, _searchOffset))
                    {
                        // A whole-word hit takes the pattern length; for example _searchOffset 3
                        // and a three-letter pattern select positions 4 through 6.
                        _selectionLength = pattern.Length;
                        _selectionOffset = _searchOffset + 1;
                        return true;
                    }
                }
                else
                {
                    // Example: _searchOffset 3 and matchStart 8 give a length of 8 - 3 = 5
                    // starting at 4.
                    _selectionLength = matchStart - _searchOffset;
                    _selectionOffset = _searchOffset + 1;
                    return true;
                }
            }

            // No match: clear the state as ClearTextSelection does, so the next call runs
            // SearchInit again from the beginning.
            _searchText = null;
            _searchOffset = 0;
            _selectionLength = -1;
            _selectionOffset = -1;
            return false;
        }

        /// <summary>
        /// Reads the item content from a BinaryReader in the supplied file version number.
        /// </summary>
        /// <param name="reader">BinaryReader to read the data from.</param>
        /// <param name="fileVersion">File version number that is to be used to read the data in.</param>
        internal virtual void Read(BinaryReader reader, short fileVersion)
        {
            // The base reader takes the type as a 16-bit value, the same form Write produces.
            Type = (CanvasType)reader.ReadInt16();
        }

        /// <summary>
        /// Writes the item content to a BinaryWriter in the supplied file version number.
        /// </summary>
        /// <param name="writer">BinaryWriter to write the data to.</param>
        /// <param name="fileVersion">File version number that is to be used to write the data in.</param>
        internal virtual void Write(BinaryWriter writer, short fileVersion)
        {
            // Writes only the type as a 16-bit value; subclasses call this first and then add
            // their own fields.
            writer.Write((short)Type);
        }

        /// <summary>
        /// Reads one record and adds what it decodes to canvasItems. currentEvalMode comes from the
        /// previous record and the return value is the flag for the next one; it turns true at an
        /// evaluation marker and is never set back to false here.
        /// </summary>
        internal static bool ReadAndCreateCanvasItem(BinaryReader reader, short fileVersion, CanvasItemCollection canvasItems, bool currentEvalMode, GrapeCity.QuaveRen.Core.Document.Page pageObj, IImagePersistenceService imageService)
        {
            bool evalMode = currentEvalMode;
            CanvasType canvasItemType;
            int length;
            // The header gives the record type and its length; of the cases below, only TextInfo
            // and the unknown-type case use the length.
            ReadCanvasItemType(reader, out canvasItemType, out length);

            CanvasItem item;
            switch (canvasItemType)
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
                // EnhMeta, EnhMetaLink and the JPEG and PNG records receive pageObj as well as the
                // reader, and all of them except EnhMetaLink also receive imageService.
                case CanvasType.EnhMeta:
                    item = EnhMeta.CreateRead(reader, fileVersion, pageObj, imageService);
                    canvasItems.Add(item);
                    break;
                case CanvasType.TextAngle:
                    canvasItems.Add(TextAngle.CreateRead(reader, fileVersion));
                    break;
                // All alignment values share one reader, which is given the type to tell them
                // apart; the other paired types below are handled the same way.
                case CanvasType.AlignLeft:
                case CanvasType.AlignRight:
                case CanvasType.AlignCenter:
                case CanvasType.AlignTop:
                case CanvasType.AlignMiddle:
                case CanvasType.AlignBottom:
                case CanvasType.AlignJustify:
                case CanvasType.JustifyDistribute:
                case CanvasType.JustifyDistributeAllLines:
                    canvasItems.Add(Align.Read(reader, canvasItemType, fileVersion));
                    break;
                case CanvasType.LeftToRight:
                case CanvasType.RightToLeft:
                    canvasItems.Add(RTL.Read(reader, canvasItemType, fileVersion));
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
                    canvasItems.Add(BackStyle.Read(reader, canvasItemType, fileVersion));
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
                    canvasItems.Add(ClipRect.Read(reader, canvasItemType, fileVersion));
                    break;
                case CanvasType.ResetContext:
                    canvasItems.Add(ResetContext.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.Extension:
                    canvasItems.Add(ExtensionItem.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.DrawTextLink:
                    DrawTextLink link = DrawTextLink.CreateRead(reader, fileVersion);
                    // The TextInfoItem built from the link is stored when ReadSafe returns one;
                    // otherwise the link itself is stored.
                    CanvasItem textInfo = TextInfoItem.ReadSafe(link, fileVersion);
                    canvasItems.Add(textInfo ?? link);
                    break;
                case CanvasType.EnhMetaLink:
                    item = EnhMetaLink.CreateRead(reader, fileVersion, pageObj);
                    canvasItems.Add(item);
                    break;
                case CanvasType.WordWrapOn:
                case CanvasType.WordWrapOff:
                    canvasItems.Add(WordWrap.Read(reader, canvasItemType, fileVersion));
                    break;
                case CanvasType.JPEG:
                    item = JPEGImage.CreateRead(imageService, reader, fileVersion, pageObj);
                    canvasItems.Add(item);
                    break;
                case CanvasType.JPEGLink:
                    item = JPEGLink.CreateRead(imageService, reader, fileVersion, pageObj);
                    canvasItems.Add(item);
                    break;
                case CanvasType.PING:
                    item = PngImage.CreateRead(imageService, reader, fileVersion, pageObj);
                    canvasItems.Add(item);
                    break;
                case CanvasType.PINGLink:
                    item = PngLink.CreateRead(imageService, reader, fileVersion, pageObj);
                    canvasItems.Add(item);
                    break;
                case CanvasType.Resource:
                    // Resource records add no item; their data goes into the resources of the
                    // collection's page instead.
                    canvasItems.Page.Resources.ReadResourceData(reader, fileVersion);
                    break;
                case CanvasType.Table:
                    canvasItems.Add(Table.ReadTable(imageService, reader, fileVersion));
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
                    // Either evaluation marker makes the result true; when the flag is already set
                    // the assignment is skipped and the value stays true.
                    if (!evalMode)
                        evalMode = true;
                    break;
                case CanvasType.EvaluationEnd:
                    canvasItems.Add(EvaluationEnd.CreateRead(reader, fileVersion));
                    if (!evalMode)
                        evalMode = true;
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
                    canvasItems.Add(TextRenderHintItem.ReadContents(reader));
                    break;
                case CanvasType.TabStops:
                    canvasItems.Add(TabStopsItem.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.WrapMode:
                    canvasItems.Add(WrapModeItem.ReadContents(reader));
                    break;
                case CanvasType.TextInfo:
                    // TextInfo is the one known type whose reader is given the record length from
                    // the header.
                    canvasItems.Add(TextInfoItem.ReadSized(reader, fileVersion, length));
                    break;
                case CanvasType.RoundRectEx:
                    canvasItems.Add(RoundRectEx.CreateRead(reader, fileVersion));
                    break;
                case CanvasType.TextBoundsRange:
                    canvasItems.Add(TextBoundsRange.CreateRead(reader, fileVersion));
                    break;
                default:
                    // Unknown types are skipped by reading their length in bytes, so the following
                    // records stay aligned; a negative length cannot be skipped and ends the read
                    // with an exception.
                    if (length < 0)
                        throw new System.ApplicationException(ResourceStrings.GetString(40532));
                    reader.ReadBytes(length);
                    break;
            }
            return evalMode;
        }

        /// <summary>
        /// Decodes the variable-length header into the raw type value and the record length; the
        /// value is cast without a range check, so an unknown value reaches the default case of
        /// ReadAndCreateCanvasItem.
        /// </summary>
        internal static void ReadCanvasItemType(BinaryReader reader, out CanvasType canvasItemType, out int length)
        {
            uint value;
            VariableLengthCodec.ReadVariableLength(reader, out value, out length);
            canvasItemType = (CanvasType)value;
        }

        /// <summary>
        /// Counterpart of ReadCanvasItemType for subclasses that write a header with a record
        /// length.
        /// </summary>
        protected static void WriteCanvasItemType(BinaryWriter writer, CanvasType canvasItemType, int recordLength)
        {
            VariableLengthCodec.WriteVariableLength(writer, (uint)canvasItemType, recordLength);
        }

        /// <summary>
        /// Explicit ICloneable implementation that forwards to the typed Clone, so both return the
        /// same kind of copy.
        /// </summary>
        object System.ICloneable.Clone()
        {
            return Clone();
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets the offset of the selected text.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int SelectionOffset
        {
            // -1 until a search has matched, and again after a failed search or
            // ClearTextSelection.
            get { return _selectionOffset; }
        }

        /// <summary>
        /// Gets the length of the selected text.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int SelectionLength
        {
            get { return _selectionLength; }
        }

        /// <summary>
        /// Gets the page that holds the graphics object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GrapeCity.QuaveRen.Core.Document.Page Page
        {
            get;
            // Set within the assembly; the base class itself never assigns it.
            internal set;
        }

        /// <summary>
        /// Gets the type of the graphics object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CanvasType Type
        {
            get;
            // Changed only by the constructor and by Read.
            private set;
        }

        /// <summary>
        /// Base items report that they cannot be searched; subclasses that carry text override it.
        /// </summary>
        internal virtual bool IsTextSearchable
        {
            get { return false; }
        }

        #endregion Properties
    }
}
