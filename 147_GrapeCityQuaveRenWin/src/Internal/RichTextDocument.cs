/*
 * Holds a rich-text document as one character buffer plus structures indexed by position and kept
 * in step with it: paragraph entries, character-format runs, a picture table, a table list and
 * field markers, along with font, color and hyperlink tables. RTF and HTML decoders fill it by
 * calling the External methods. These insert at the cursor m_curPos and then shift every structure
 * by the inserted count, so positions keep pointing at the same characters. Format setters express
 * changes as PropertyList modifications applied to runs or paragraphs, then call ResetCachedData.
 * RTF is regenerated lazily, and a LayoutEngine is rebuilt only when text, width or settings
 * changed before a render or measurement.
 */
namespace GrapeCity.QuaveRen.Win.Internal
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Summary description for RichTextDocument.
    /// </summary>
    internal class RichTextDocument : IRichText2, IRichText, IDisposable, IRichTextRenderer
	{
                #region *Auxiliary class
        /// <summary>
        /// Pictures are ordered by the position of the placeholder character each one occupies in
        /// the text. Insert and delete calls from the document move these positions in step with
        /// the buffer, and lookups scan the list in order. The table owns its images: Cleanup and
        /// DeleteData dispose them, and Clone copies them.
        /// </summary>
        internal sealed class PictureTable : ICloneable
        {
            #region Private Fields and Constructors
            /// <summary>
            /// Used when an image reports 0 dpi, so the pixel-to-inch division stays defined; a
            /// 192-pixel-wide image at 0 dpi then measures 2 inches.
            /// </summary>
            private const float DefaultResolution = 96f;
            /// <summary>
            /// Kept in ascending CharPos order. GetPictureIndex stops at the first larger position,
            /// and InsertItem inserts before the first position not below the new one, so both
            /// depend on that order.
            /// </summary>
            private readonly IList<PictureEntry> _pictures;

            #endregion

            #region Public Methods

            public PictureTable() : this(new List<PictureEntry>())
            {
            }

            /// <summary>
            /// Clone builds its copy through this constructor so the new table wraps its own list.
            /// </summary>
            private PictureTable(IList<PictureEntry> pictures)
            {
                if (pictures == null)
                    throw new ArgumentNullException(nameof(pictures));
                _pictures = pictures;
            }

            /// <summary>
            /// Disposes every image and empties the list, and the table stays usable afterwards;
            /// InitializeDocumentProperties and Dispose both call it.
            /// </summary>
            public void Cleanup()
            {
                foreach (var picture in _pictures)
                {
                    if (picture?.Image != null)
                        picture.Image.Dispose();
                }
                _pictures.Clear();
            }

            internal PictureEntry GetItem(int index) => _pictures[index];

            /// <summary>
            /// Linear scan that relies on ascending order. For entries at 3, 7 and 12, cp 7 returns
            /// 1. Cp 5 stops at the entry at 7 and returns -1, as does any cp beyond 12.
            /// </summary>
            public int GetPictureIndex(int cp)
            {
                for (int i = 0; i < _pictures.Count; ++i)
                {
                    PictureEntry item = _pictures[i];
                    if (item.CharPos > cp) break;
                    if (item.CharPos == cp) return i;
                }
                return -1;
            }

            internal PictureEntry GetItemAtCharPos(int cp)
            {
                int index = GetPictureIndex(cp);
                if (index == -1) return null;
                return GetItem(index);
            }

            /// <summary>
            /// Returns inches. Metafiles start from pixels divided by resolution; when both goal
            /// values are set that size is replaced by the goal in twips (1440 per inch), and then
            /// scaled by the percentages. A goal of 2880 by 1440 with scalex 50 gives 1 by 1 inch.
            /// Raster and None types use only the goal size, and without one the switch breaks out
            /// to the zero size at the end. A cp without a picture also gives zero.
            /// </summary>
            public SizeF GetPictureSize(int cp)
            {
                var picture = GetItemAtCharPos(cp);
                if (picture != null)
                {
                    switch (picture.Info.pictType)
                    {
                        case PictureInfo.PictureType.EMF:
                        case PictureInfo.PictureType.WMETAFILE:
                            {
                                SizeF size = new SizeF();
                                if (picture.Image == null)
                                    return size;
                                Size imageSize = picture.Image.Size;
                                float xres =
                                    picture.Image.HorizontalResolution == 0
                                    ? DefaultResolution
                                    : picture.Image.HorizontalResolution;
                                float yres =
                                    picture.Image.VerticalResolution == 0
                                    ? DefaultResolution
                                    : picture.Image.VerticalResolution;
                                size.Width = imageSize.Width / xres;
                                size.Height = imageSize.Height / yres;
                                // Both goal values must differ from -1; the goal then replaces the
                                // pixel-derived size rather than combining with it.
                                if (picture.Info.goalWidth != -1 && picture.Info.goalHeight != -1)
                                {
                                    size.Width = picture.Info.goalWidth / 1440f;
                                    size.Height = picture.Info.goalHeight / 1440f;
                                }
                                // Scaling applies to whichever size was chosen above; 100 in both
                                // directions leaves it unchanged.
                                if (picture.Info.scalex != 100 || picture.Info.scaley != 100)
                                {
                                    size.Width *= (picture.Info.scalex / 100f);
                                    size.Height *= (picture.Info.scaley / 100f);
                                }
                                return size;
                            }
                        case PictureInfo.PictureType.None:
                        case PictureInfo.PictureType.PNG:
                        case PictureInfo.PictureType.JPEG:
                        case PictureInfo.PictureType.DIBITMAP:
                            {
                                SizeF size = new SizeF();
                                if (picture.Image == null)
                                    return size;
                                if (picture.Info.goalWidth == -1 || picture.Info.goalHeight == -1)
                                    break;
                                size.Width = picture.Info.goalWidth / 1440f;
                                size.Height = picture.Info.goalHeight / 1440f;
                                return size;
                            }
                    }
                }
                return new SizeF(0f, 0f);
            }

            /// <summary>
            /// With a goal size, the inch-based DrawingSize is turned into pixels using the
            /// target's dpi, so 1.5 inches at 96 dpi draws 144 pixels wide. Without one, the image
            /// is drawn at its natural size. Coordinates and sizes are truncated to whole pixels.
            /// </summary>
            public void Render(Graphics graphics,
                               int index,
                               float x,
                               float y)
            {
                var picture = GetItem(index);
                if (picture.Info.goalWidth != -1
                    && picture.Info.goalHeight != -1
                    && picture.Image != null)
                {
                    graphics.DrawImage(picture.Image, (int)x, (int)y, (int)(picture.DrawingSize.Width * graphics.DpiX), (int)(picture.DrawingSize.Height * graphics.DpiY));
                    return;
                }
                if (picture.Image != null)
                    graphics.DrawImage(picture.Image, (int)x, (int)y);
            }

            /// <summary>
            /// Converts the image for the page canvas and passes DrawingSize unchanged, so the
            /// canvas receives width and height in the inch units that property produces. This path
            /// makes no goal-size check.
            /// </summary>
            public void RenderToPage(GrapeCity.QuaveRen.Document.Section.DrawCanvas page,
                                     int pictureIndex,
                                     float x,
                                     float y)
            {
                var picture = GetItem(pictureIndex);
                if (picture.Image != null)
                    page.DrawImage(GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility.ImageUtils.ToSection(picture.Image), x, y, picture.DrawingSize.Width, picture.DrawingSize.Height,  "",  "",  "");
            }

            /// <summary>
            /// Finds the first entry whose position is at or after cp, equal positions included.
            /// With entries at 3 and 7, cp 7 yields index 1 and true. Cp 8 yields index 2 and
            /// false, which InsertItem treats as appending.
            /// </summary>
            private bool TryGetIndexWithGreaterCharPos(int cp, out int index)
            {
                index = 0;
                while (index < _pictures.Count)
                {
                    int itemcp = GetItem(index).CharPos;
                    if (cp <= itemcp)
                        return true;
                    index++;
                }
                return false;
            }

            /// <summary>
            /// Shifts each picture at or after cp, so a picture sitting exactly at cp moves to the
            /// right of the inserted text: entries at 3 and 7 become 3 and 9 after inserting 2
            /// characters at 7. Negative arguments throw before anything changes.
            /// </summary>
            public void InsertData(int cp,
                                   int chars)
            {
                if (cp < 0)
                    throw new ArgumentOutOfRangeException(nameof(cp));
                if (chars < 0)
                    throw new ArgumentOutOfRangeException(nameof(chars));
                int index;
                if (TryGetIndexWithGreaterCharPos(cp, out index))
                {
                    while (index < _pictures.Count)
                    {
                        GetItem(index).CharPos += chars;
                        ++index;
                    }
                }
            }

            /// <summary>
            /// Removes pictures whose positions lie from cp up to, but not including, cp+chars,
            /// disposing their images. The survivors from that point are then moved back by chars.
            /// For entries at 2, 5 and 9 with cp 4 and chars 3, the entry at 5 is removed and 9
            /// becomes 6, while the entry at 2 is untouched.
            /// </summary>
            public void DeleteData(int cp,
                                   int chars)
            {
                if (cp < 0)
                    throw new ArgumentOutOfRangeException(nameof(cp));
                if (chars < 0)
                    throw new ArgumentOutOfRangeException(nameof(chars));
                int startindex;
                if (!TryGetIndexWithGreaterCharPos(cp, out startindex))
                {
                    return;
                }

                // The removal loop stops at the first picture at or beyond the deleted range,
                // which relies on ascending order.
                int range = startindex;
                while (range < _pictures.Count)
                {
                    var picture = GetItem(range);
                    if (picture != null)
                    {
                        if (picture.CharPos >= cp + chars)
                            break;
                        if (picture.Image != null)
                            picture.Image.Dispose();
                        _pictures.RemoveAt(range);
                        // RemoveAt moves the next entry into this slot; stepping back keeps the
                        // following increment from skipping it.
                        range--;
                    }
                    range++;
                }
                // Starting again from startindex covers exactly the entries that were at or after
                // cp and survived.
                var index = startindex;
                while (index < _pictures.Count)
                {
                    GetItem(index).CharPos -= chars;
                    ++index;
                }
            }

            /// <summary>
            /// Called after InsertData has already shifted existing entries. An older picture that
            /// was at cp now sits at cp+1, so the new entry lands in front of it and the order
            /// holds.
            /// </summary>
            public void InsertItem(int cp,
                                   Image image,
                                   PictureInfo pictInfo)
            {
                if (cp < 0)
                    throw new ArgumentOutOfRangeException(nameof(cp));
                int index;
                if (!TryGetIndexWithGreaterCharPos(cp, out index))
                    index = _pictures.Count;
                _pictures.Insert(index, new PictureEntry(cp, image, pictInfo));
            }

            #endregion

            #region Public Properties

            public IList<PictureEntry> Pictures => _pictures;

            #endregion

            #region Implementation of ICloneable
            /// <summary>
            /// Each entry is cloned, which copies its image, so disposing one table leaves the
            /// other's images intact; null slots are dropped.
            /// </summary>
            public object Clone()
                => new PictureTable(_pictures
                    .Where(item => item != null)
                    .Select(item => (PictureEntry)item.Clone()).ToList());

            #endregion

            #region Internal
            /// <summary>
            /// Puts the picture's bottom edge on the baseline: y 1.0, baseLinePos 0.25 and height
            /// 0.75 give a top of 0.5.
            /// </summary>
            internal float CalculateImageYOffset(int pictureIndex, float y, float baseLinePos)
            {
                var picture = GetItem(pictureIndex);
                return y + baseLinePos - picture.DrawingSize.Height;
            }

            /// <summary>
            /// One picture: its image, its PictureInfo, its current character position, which the
            /// table changes as text moves, and a size computed once on first read.
            /// </summary>
            internal sealed class PictureEntry : ICloneable
            {
                #region Private Fields and Constructors
                private readonly Image _image;

                private readonly PictureInfo _info;

                private int _charPos;

                /// <summary>
                /// Null until DrawingSize is first read; nothing in this class clears it
                /// afterwards.
                /// </summary>
                private SizeF? _drawingSize;

                public PictureEntry(int cp,
                                   Image image,
                                   PictureInfo pictInfo)
                {
                    _charPos = cp;
                    _image = image;
                    _info = pictInfo;
                }

                #endregion
                #region Public Properties

                public int CharPos
                {
                    get { return _charPos; }
                    set { _charPos = value; }
                }

                public Image Image => _image;

                public PictureInfo Info => _info;

                /// <summary>
                /// With both goal values set, the size is the goal in twips divided by 1440, times
                /// the scale percentages, so 2880 by 1440 at scalex 50 gives 1 by 1 inch. Otherwise
                /// pixels are divided by resolution, with 96 standing in for 0, and the percentages
                /// are not applied; 300 by 150 pixels at 0 dpi gives 3.125 by 1.5625 inches. That
                /// path reads Image, so an entry without a goal size needs an image.
                /// </summary>
                public SizeF DrawingSize
                {
                    get
                    {
                        if (_drawingSize == null)
                        {
                            if (_info.goalWidth != -1 && _info.goalHeight != -1)
                            {
                                _drawingSize = new SizeF(_info.goalWidth / 1440f * _info.scalex / 100f,
                                                         _info.goalHeight / 1440f * _info.scaley / 100f);
                            }
                            else
                            {
                                float xres = Image.HorizontalResolution == 0 ? DefaultResolution : Image.HorizontalResolution;
                                float yres = Image.VerticalResolution == 0 ? DefaultResolution : Image.VerticalResolution;
                                _drawingSize = new SizeF(Image.Width / xres, Image.Height / yres);
                            }
                        }
                        return (SizeF)_drawingSize;
                    }
                }

                #endregion
                #region Implementation of ICloneable
                /// <summary>
                /// The image is cloned and the info reference is passed on. The cached drawing size
                /// is not carried over and is recomputed on first use.
                /// </summary>
                public object Clone()
                    => new PictureEntry(_charPos, _image != null ? (Image)_image.Clone() : null, _info);

                #endregion
            }
            #endregion
        }

        /// <summary>
        /// The effective format of one paragraph: a copy of its style's properties with the
        /// paragraph's modification list applied, plus two sets of flags telling which properties
        /// that list set. The indent, spacing, justify, overflow, direction and tab queries read
        /// the second flag set. The numbering-text and start queries read the first. The rest
        /// return a fixed false.
        /// </summary>
        internal sealed class ParaFormatDiff
        {
            private readonly PropertyList.OverrideFlag overrideFlags1;
            private readonly PropertyList.FormatOverrideFlag overrideFlags2;
            public readonly ParagraphProperties ParaFormat;

            public ParaFormatDiff(RichTextDocument doc, int styleIndex,
                                                       PropertyList list)
            {
                ParaFormat = new ParagraphProperties();

                // Copying keeps ApplyParaFormat below from changing the style sheet entry that
                // every paragraph of this style shares.
                doc.m_styleSheet[styleIndex].m_pap.CopyTo(ParaFormat);
                if (list != null)
                {
                    list.ApplyParaFormat(ParaFormat);
                    list.GetOverrideFlags(ref overrideFlags1, ref overrideFlags2);
                }
                else
                {
                    // Without a list only the first flag set is zeroed here. The second keeps its
                    // default of zero, so every query returns false.
                    overrideFlags1 = 0;
                }
                ParaFormat.styleIndex = styleIndex;
            }

            public bool OverridesLeftIndent()
            {
                return ((overrideFlags2 & PropertyList.FormatOverrideFlag.LeftIndent) != 0);
            }

            public bool OverridesRightIndent()
            {
                return ((overrideFlags2 & PropertyList.FormatOverrideFlag.RightIndent) != 0);
            }

            public bool OverrideHangingIndent()
            {
                return ((overrideFlags2 & PropertyList.FormatOverrideFlag.HangIndent) != 0);
            }

            public bool OverridesJustify()
            {
                return ((overrideFlags2 & PropertyList.FormatOverrideFlag.Justify) != 0);
            }

            public bool OverridesSpaceBefore()
            {
                return ((overrideFlags2 & PropertyList.FormatOverrideFlag.SpaceBefore) != 0);
            }

            public bool OverridesSpaceAfter()
            {
                return ((overrideFlags2 & PropertyList.FormatOverrideFlag.SpaceAfter) != 0);
            }

            public bool OverridesLineSpacing()
            {
                return ((overrideFlags2 & PropertyList.FormatOverrideFlag.LineSpacing) != 0);
            }

            public bool OverridesOverflowPunc()
            {
                return ((overrideFlags2 & PropertyList.FormatOverrideFlag.Overflow) != 0);
            }

            public bool OverridesRightToLeft()
            {
                return ((overrideFlags2 & PropertyList.FormatOverrideFlag.RightToLeft) != 0);
            }

            public bool OverridesTabs()
            {
                return((overrideFlags2 & PropertyList.FormatOverrideFlag.Tabs) != 0);
            }

            /// <summary>
            /// These properties are never reported as overridden, whatever the list holds.
            /// </summary>
            public bool OverridesParaFontAlignment()
            {
                return false;
            }

            public bool OverridesLanguage()
            {
                return false;
            }

            public bool OverridesKeepTogether()
            {
                return false;
            }

            public bool OverridesAutoSpaceAlpha()
            {
                return false;
            }

            public bool OverridesAutoSpaceNum()
            {
                return false;
            }

            public bool OverridesWordBreak()
            {
                return false;
            }

            public bool OverridesWordWrap()
            {
                return false;
            }

            public bool OverridePnTxta()
            {
                return((overrideFlags1 & PropertyList.OverrideFlag.PnTxta) != 0);
            }

            public bool OverridePnTxtb()
            {
                return((overrideFlags1 & PropertyList.OverrideFlag.PnTxtb) != 0);
            }

            public bool OverridePnText()
            {
                return ((overrideFlags1 & PropertyList.OverrideFlag.PnText) != 0);
            }

            public bool OverridePnStart()
            {
                return ((overrideFlags1 & PropertyList.OverrideFlag.PnStart) != 0);
            }
        }

        /// <summary>
        /// Filled by GetTextRunDiff for each run of a paragraph. CharFormat is the resolved format:
        /// either the style's own properties or a copy with the run's modifications applied. The
        /// two flag sets record which properties the run overrides, and only FSpec is read from the
        /// second set.
        /// </summary>
        internal sealed class CharFormatDiff
        {
            public CharacterProperties CharFormat;
            public PropertyList.OverrideFlag OverrideFlags;
            public PropertyList.FormatOverrideFlag FormatOverrideFlags;
            public bool OverridesBold()
            {
                return ((OverrideFlags & PropertyList.OverrideFlag.Bold) != 0);
            }

            public bool OverridesItalic()
            {
                return ((OverrideFlags & PropertyList.OverrideFlag.Italic) != 0);
            }

            public bool OverridesCaps()
            {
                return ((OverrideFlags & PropertyList.OverrideFlag.Caps) != 0);
            }

            public bool OverridesTextColor()
            {
                return ((OverrideFlags & PropertyList.OverrideFlag.TextColor) != 0);
            }

            public bool OverridesBackColor()
            {
                return ((OverrideFlags & PropertyList.OverrideFlag.BackColor) != 0);
            }

            public bool OverridesHidden()
            {
                return ((OverrideFlags & PropertyList.OverrideFlag.Hidden) != 0);
            }

            public bool OverridesRevisionMarkDel()
            {
                return ((OverrideFlags & PropertyList.OverrideFlag.RevisionMarkDel) != 0);
            }

            public bool OverridesProtected()
            {
                return((OverrideFlags & PropertyList.OverrideFlag.Protected)!= 0);
            }

            public bool OverridesStrike()
            {
                return((OverrideFlags & PropertyList.OverrideFlag.Strike)!= 0);
            }

            public bool OverridesSuperSubScript()
            {
                return ((OverrideFlags & PropertyList.OverrideFlag.SuperSubScript) != 0);
            }

            public bool OverridesVPosition()
            {
                return ((OverrideFlags & PropertyList.OverrideFlag.VPosition) != 0);
            }

            public bool OverridesUnderline()
            {
                return((OverrideFlags & PropertyList.OverrideFlag.Underline)!= 0);
            }

            public bool OverridesFontSize()
            {
                return((OverrideFlags & PropertyList.OverrideFlag.FontSize)!= 0);
            }

            public bool OverridesFontIndex()
            {
                return((OverrideFlags & PropertyList.OverrideFlag.FontIndex)!= 0);
            }

            public bool OverridesFSpec()
            {
                return((FormatOverrideFlags & PropertyList.FormatOverrideFlag.FSpec)!= 0);
            }
        }

        /// <summary>
        /// Three parallel arrays indexed by run number, covering one paragraph. m_startPos and
        /// m_length give each run's slice of the text buffer, already clipped to the paragraph, and
        /// m_charFormatDiff gives its format. Count reads the length of the format array.
        /// </summary>
        internal sealed class TextRunDiffs
        {
            public CharFormatDiff[] m_charFormatDiff;
            public RichTextDocument m_doc;
            public int[] m_length;
            public int[] m_startPos;

            #region public methods
            public int Count
            {
                get { return (m_charFormatDiff.Length); }
            }

            public CharFormatDiff GetFormatDiff(int textRunIndex)
            {
                return (m_charFormatDiff[textRunIndex]);
            }

            public string GetText(int textRunIndex)
            {
                return (m_doc.m_text.GetChars(m_startPos[textRunIndex], m_length[textRunIndex]));
            }

            /// <summary>
            /// Looks for a picture exactly at the run's start and reports its size in twips, so 1.5
            /// by 0.5 inches becomes 2160 by 720. An index past the array, or a run start without a
            /// picture, returns null and leaves pictSize empty.
            /// </summary>
            public PictureTable.PictureEntry GetPictureItem(int textRunIndex, out Size pictSize)
            {
                Size empty = Size.Empty;
                pictSize = empty;
                if (m_startPos.Length <= textRunIndex)
                    return(null);
                int startPos = m_startPos[textRunIndex];
                PictureTable.PictureEntry var = m_doc.m_pictureTable.GetItemAtCharPos(startPos);
                if (var == null)
                    return(null);
                SizeF size= m_doc.m_pictureTable.GetPictureSize(startPos);
                pictSize.Height = (int)(size.Height * 1440);
                pictSize.Width = (int)(size.Width * 1440);
                return var;
            }

            /// <summary>
            /// The lookup uses the first run's start position, and a start of -1 gives null before
            /// the table list is asked.
            /// </summary>
            public ReportTable GetTable(int tablePos)
            {
                int startPos = m_startPos[0];
                if (startPos == -1) return null;
                return m_doc.m_TableList.GetTableAtPos(startPos);
            }
            #endregion
        }

        /// <summary>
        /// One [!name] marker in the text. StartPos is the position of the opening bracket. len is
        /// the whole marker length including brackets, until ReplaceField sets it to the
        /// replacement's length. replaceValue is the text put in.
        /// </summary>
        internal sealed class FieldEntry : ICloneable
        {
            internal bool alreadyReplaced;
            public long StartPos;
            public int len;
            public readonly string Name;
            internal readonly object Parent;
            internal string replaceValue;

            internal FieldEntry(string name, long startPos, int len, object parent)
            {
                Name = name;
                StartPos = startPos;
                this.len = len;
                Parent = parent;
            }

            /// <summary>
            /// Only name, position, length and parent are copied, so the copy starts with
            /// alreadyReplaced false and no replaceValue.
            /// </summary>
            public object Clone()
            {
                return new FieldEntry(Name, StartPos, len, Parent);
            }
        }
        #endregion

        #region *Fields
        /// <summary>
        /// Charset that SetFontName assigns to the font entries it creates, and that GetCodePage
        /// maps the same way as charset 1.
        /// </summary>
        private const int SYMBOL_CHARSET = 0x2;
        /// <summary>
        /// Upper bound in inches for SetIndent. 20 inches is 28800 twips, which still fits the
        /// short the indent is stored in, whose largest value is 32767.
        /// </summary>
        private const float RIGHTINDENT_LIMIT = 20f;
        /// <summary>
        /// Null until PrepareFields runs with EnableFields set; SyncFields and ReplaceField do
        /// nothing while it is null.
        /// </summary>
        private IList<FieldEntry> m_fields;
        /// <summary>
        /// HTML kept from the last HTML load. The RTF and Text setters clear it, after which Html
        /// returns an empty string.
        /// </summary>
        private string m_htmlText;
        /// <summary>
        /// Null until the first font is merged. FontCount, GetFont(cp, len), GetFontName and
        /// GetCodePage check for null before indexing.
        /// </summary>
        private List<FontInfo2> m_fontTable;
        /// <summary>
        /// ARGB values. Character formats store indexes into this list, and GetTextColor and
        /// GetTextBackColor treat an index outside it as no color.
        /// </summary>
        private IList<int> m_colors;
        private PictureTable m_pictureTable;
        private IList<string> m_hyperlinks;

		/// <summary>
		/// Every character position in the document indexes this buffer. Paragraph ends are stored
		/// as character 13, pictures as '\0', and table structure as the control characters 1 to 6.
		/// </summary>
		private TextBuffer m_text;
		private StyleSheet m_styleSheet;
		/// <summary>
		/// Width of the last layout; ReformatOnDemand lays out again when a different width is
		/// asked for.
		/// </summary>
		private float m_prevFormatWidth;
		/// <summary>
		/// Set by the character, string and paragraph insertions, by deletions and by
		/// ResetCachedData; only ReformatOnDemand clears it, after a new layout.
		/// </summary>
		private bool m_bNeedFormatting;
		private LayoutEngine m_formatter;
		/// <summary>
		/// True while m_selMod holds modifications not yet applied to text. The next formatted
		/// insertion applies them and clears both.
		/// </summary>
		private bool m_bCharFormatPending;
		/// <summary>
		/// The character format in effect at the insertion point; SyncCharFormat compares incoming
		/// formats against it to build m_selMod.
		/// </summary>
		private CharacterProperties m_selCharFormat;
		/// <summary>
		/// Pending character modifications for the next inserted text. CreateOptimizedModList and
		/// SetFontName also rebuild it in place.
		/// </summary>
		private PropertyList m_selMod;
		private TextRunList m_textRuns;
		private ParagraphList m_papList;
        /// <summary>
        /// Set true by Render and false by RenderToPage, and copied onto the table list when the
        /// document is laid out.
        /// </summary>
        private bool m_isDesignTime;
        /// <summary>
        /// Makes UpdateRtfFields run only once; only InitializeDocumentProperties sets it back to
        /// false.
        /// </summary>
        private bool _fieldsUpdated = false;
        /// <summary>
        /// The table being built by the External table calls. ExternalTableStart sets it, and the
        /// row-insert, cell and table-end calls return early while it is null.
        /// </summary>
        private ReportTable m_Table;
        private bool m_bMultiline = true;
        private TableList m_TableList = new TableList();
        /// <summary>
        /// Cursors for table building. curRowIndex is the row being filled, and curCellIndex counts
        /// down as cells are closed. cellStartPos is the position after a row's or cell's opening
        /// markers, and prevCellEndPos is the start computed for the cell being closed.
        /// </summary>
        private int curRowIndex = -1;
        private int curCellIndex = -1;
        private int cellStartPos = -1;
        private int prevCellEndPos = -1;

		#endregion

        #region *Properties
        /// <summary>
        /// Gets or sets the resource locator.
        /// </summary>
        public ResourceLocator ResourceLocator { get; set; }

        /// <summary>
        /// Gets or sets the width of the rich text box.
        /// </summary>
        public float RTBWidth { get; set; }

        /// <summary>
        /// Gets or sets whether field replacement is enabled.
        /// </summary>
        public bool EnableFields { get; set; }
        #endregion

		#region *Constructors
		/// <summary>
		/// Insertion point for the External methods. The cursor-based insert methods advance it by
		/// what they insert, and deletions pull it back.
		/// </summary>
		int m_curPos = 0;
		/// <summary>
		/// Null means stale; EnsureRtfIsCached regenerates it, and ResetCachedData clears it after
		/// any format change.
		/// </summary>
		string m_cachedRTF;
		DocumentSettings m_dop;
		/// <summary>
		/// EnableFields starts false, so field markers are neither collected nor tracked unless a
		/// caller sets it before loading.
		/// </summary>
		public RichTextDocument()
		{
			m_cachedRTF = null;
			
			m_styleSheet = new StyleSheet();
			m_styleSheet.BuildStandardStyleTable();
			InitializeDocumentProperties();
            EnableFields = false;
		}

		/// <summary>
		/// Returns the document to an empty state: page settings in twips, fresh text, run,
		/// paragraph and property lists, and the selection format taken from style 0. The font
		/// table is set to null, so the first merged font gets index 0. Existing pictures are
		/// disposed while the table object is kept, and the table list is cleared in place.
		/// </summary>
		private void InitializeDocumentProperties()
		{
			m_dop = new DocumentSettings();
			m_dop.dxPage = 12240;
			m_dop.dyPage = 15840;
			m_dop.dxLeft = 1800;
			m_dop.dxRight = 1800;
			m_dop.dyTop = 1440;
			m_dop.dyBottom = 1440;
			m_dop.defaultTabWidth = 720;
			m_dop.bShowHiddenText = false;
			m_dop.bWidowCtrl = false;
			m_dop.pgnStart = 0;

			m_textRuns = new TextRunList();
			m_papList = new ParagraphList();
			m_styleSheet = new StyleSheet();
			m_text = new TextBuffer();
			m_selMod = new PropertyList();

            if (m_pictureTable != null)
            {
                m_pictureTable.Cleanup();
            }
            else
            {
                m_pictureTable = new PictureTable();
            }
			
			m_styleSheet.BuildStandardStyleTable();
			m_selCharFormat = new CharacterProperties();

			m_styleSheet[0].m_pap.m_chp.CopyTo(m_selCharFormat);
			m_fontTable = null;
			m_colors = new List<int>();

			m_curPos = 0;
			m_bCharFormatPending = false;
			m_prevFormatWidth = 0;
            m_formatter = null;
            m_Table = null;
            if (m_TableList != null) m_TableList.Clear();
            else m_TableList = new TableList();
			// Seeds the paragraph list with one entry at position 0 using style 0, so paragraph
			// lookups find a paragraph even in an empty document.
			m_papList.InsertParagraph(0, 0, null);
		    _fieldsUpdated = false;
		    m_hyperlinks = new List<String>();
		}

        public int GetFieldsCount()
        {
            if (m_fields == null)
                return 0;
            return m_fields.Count;
        }

        #endregion

        #region *IRichText methods

        /// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			// ResetCachedData after the reset drops the old RTF and forces the next layout.
			InitializeDocumentProperties();
			ResetCachedData();
		}

        /// <summary>
        /// Loads from file.
        /// </summary>
        /// <param name="stream">Stream</param>
		public void LoadFile(Stream stream)
		{
            // The decoder fills this document through its External methods. Fields are then
            // collected and the RTF is regenerated at once, so a later RTF read returns the
            // encoder's output rather than the file's text.
            RtfDecoder decoder = new RtfDecoder();
			decoder.Decode(stream, this);
            PrepareFields();
            ResetCachedData();
            EnsureRtfIsCached();
        }

        /// <summary>
        /// Loads the html stream.
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="encoding">Encoding</param>
        public void LoadHtmlStream(Stream stream, Encoding encoding)
        {
            // The decoder receives RTBWidth, and the document is formatted at that width
            // immediately afterwards. The RTF cache is then rebuilt from the decoded content.
            using (HtmlDecoder td = new HtmlDecoder(stream, encoding))
            {
                td.Decode(this, RTBWidth);
                m_htmlText = td.HtmlText;
            }
            // reformat RTB
            ReformatOnDemand(RTBWidth);
            PrepareFields();
            // The RTF must be properly cached when loading a document
            ResetCachedData();
            EnsureRtfIsCached();
        }

        /// <summary>
        /// Encodes only when the cache is stale and the text is not empty; for empty text the cache
        /// stays null and the RTF getter returns an empty string. NUL characters in the result
        /// become spaces before the substring removal.
        /// </summary>
        private void EnsureRtfIsCached()
        {
            if (m_cachedRTF == null && m_text.Length > 0)
            {
                RtfWriter docEncoder = new RtfWriter();
                docEncoder.Encode(out m_cachedRTF, this);

                if (m_cachedRTF != null)
                    m_cachedRTF = m_cachedRTF.Replace('\0', ' ');
                // remove \\t "_blank" substring from RTF
                if (m_cachedRTF != null)
                    m_cachedRTF = m_cachedRTF.Replace(" \\\\t \"_blank\"", "");
            }
        }

        /// <summary>
        /// Resets the cached data.
        /// </summary>
		private void ResetCachedData()
		{
            m_bNeedFormatting = true;
		    m_cachedRTF = null;
		}
		
        /// <summary>
        /// Gets/Sets RTF encoded text.
        /// </summary>
		public string RTF
		{
			get
			{
			    EnsureRtfIsCached();
                return m_cachedRTF ?? "";
			}
			// The cleaned input string becomes the cache in place of an encoder result. Reading
			// RTF right after setting it therefore returns the input with NULs replaced and the
			// substring removed, while the decoder itself receives the unmodified value.
			set
			{
				m_htmlText = null;
                m_cachedRTF = value;
                if (m_cachedRTF != null)
                {
                    m_cachedRTF = m_cachedRTF.Replace('\0', ' ');
                    // remove \\t "_blank" substring from RTF
                    m_cachedRTF = m_cachedRTF.Replace(" \\\\t \"_blank\"", "");
                }
				RtfDecoder decoder = new RtfDecoder();
				decoder.Decode(value, this);
                PrepareFields();
            }
		}
		/// <summary>
		/// Gets/Sets HTML encoded text.
		/// </summary>
		public string Html
		{
			get
			{
                return m_htmlText ?? "";
			}
			set
			{	
				// The resource locator reaches the loader before decoding starts. ResetCachedData
				// marks the layout done here stale again, so the next render or measurement lays
				// out once more. The RTF cache is left null and rebuilt on the next read.
				using (HtmlDecoder loader = new HtmlDecoder(value))
				{
					loader.ResourceLocator = this.ResourceLocator;
					loader.Decode(this, RTBWidth);
					m_htmlText = loader.HtmlText;
				}
				// reformat RTB
				ReformatOnDemand(RTBWidth);
                ResetCachedData();
                PrepareFields();
            }
		}

		#endregion

		// These three methods are called by RichTextBox Object Model
		#region *RichTextBox Object Model methods

		// all the changes to the various format properties should eventually
		// call this method to update the pending modification list.
        /// <summary>
        /// Syncs the char format.
        /// </summary>
        /// <param name="charFormat">Character Format</param>
		public void SyncCharFormat(CharacterProperties charFormat)
		{
			// Builds m_selMod with one entry for each property that differs from the current
			// selection format. Changing only bold therefore leaves a one-entry list, which the
			// next inserted character receives. The new format is adopted only when something was
			// recorded. An identical format changes nothing, not even an existing pending list.
			if (charFormat.Compare(m_selCharFormat) != 0)
			{
				m_selMod.Clear();
				if (charFormat.backColor != m_selCharFormat.backColor)
				{
					m_selMod.SetBackColor(charFormat.backColor);
				}
				if (charFormat.bBold != m_selCharFormat.bBold)
				{
					m_selMod.SetBold(charFormat.bBold);
				}

				if(charFormat.bCaps != m_selCharFormat.bCaps)
				{
					m_selMod.SetCaps(charFormat.bCaps);
				}

				if (charFormat.bHidden != m_selCharFormat.bHidden)
				{
					m_selMod.SetHidden(charFormat.bHidden);
				}

				if (charFormat.bItalic != m_selCharFormat.bItalic)
				{
					m_selMod.SetItalic(charFormat.bItalic);
				}

				if (charFormat.bProtect != m_selCharFormat.bProtect)
				{
					m_selMod.SetProtect(charFormat.bProtect);
				}
				
				if (charFormat.bRMarkDel != m_selCharFormat.bRMarkDel)
				{
					m_selMod.SetRevDeleted(charFormat.bRMarkDel);
				}

				if (charFormat.bStrike != m_selCharFormat.bStrike)
				{
					m_selMod.SetStrike(charFormat.bStrike);
				}

				if (charFormat.fontSizeH != m_selCharFormat.fontSizeH)
				{
					m_selMod.SetFontSize(charFormat.fontSizeH);
				}

				if (charFormat.fSpec != m_selCharFormat.fSpec)
				{
					m_selMod.SetFSpec(charFormat.fSpec != 0);
				}

				if ( charFormat.iFontIndex != m_selCharFormat.iFontIndex )
				{
					m_selMod.SetFontIndex(charFormat.iFontIndex);
				}

				if ( charFormat.supersubscript != m_selCharFormat.supersubscript )
				{
					m_selMod.SetSupersubscript(unchecked((byte)charFormat.supersubscript));
				}

				if ( charFormat.textColor != m_selCharFormat.textColor )
				{
					m_selMod.SetTextColor(charFormat.textColor);
				}

				if ( charFormat.underlineStyle != m_selCharFormat.underlineStyle )
				{
					m_selMod.SetUnderlineStyle(unchecked((byte)charFormat.underlineStyle));
				}

				if (charFormat.vPosition != m_selCharFormat.vPosition)
				{
					m_selMod.SetVPosition(unchecked((short)charFormat.vPosition));
				}
				if (charFormat.hrefIndex != m_selCharFormat.hrefIndex)
					m_selMod.SetHyperlink(charFormat.hrefIndex);
				m_bCharFormatPending = (m_selMod.Length != 0);

				if (m_bCharFormatPending)
					charFormat.CopyTo(m_selCharFormat);
			}
		}

		// all the changes to the various properties should eventually
		// call this method to update the pending modification list.

        /// <summary>
        /// Syncs the paragraph format.
        /// </summary>
        /// <param name="paragraphFormat">Paragraph Format</param>
		public void SyncParaFormat(ParagraphProperties paragraphFormat)
		{
			// Works on the paragraph at m_curPos: it takes the requested style index, then records
			// as a modification list each property where the requested format differs from that
			// style's properties. Each call compares against the style, not against earlier calls.
			// Tabs are compared separately and go through SetTabChange.
			ParagraphList.ParagraphEntry pap = m_papList.GetPap(m_curPos);
			{
				ParagraphProperties paraFormat;
				ParagraphList.ParagraphEntry para = pap;
				para.m_styleIndex = paragraphFormat.styleIndex;

				// Read after the style index was assigned, so the comparison is against the newly
				// chosen style.
				paraFormat = m_styleSheet[pap.m_styleIndex].m_pap;
				PropertyList mod = new PropertyList();
				bool dirty = false;
				if (paragraphFormat.dxaLeft != paraFormat.dxaLeft)
				{
					mod.SetIndent(unchecked((short)paragraphFormat.dxaLeft));
					dirty = true;
				}
				if (paragraphFormat.dxaRight != paraFormat.dxaRight)
				{
					mod.SetRightIndent(unchecked((short)paragraphFormat.dxaRight));
					dirty = true;
				}

				if (paragraphFormat.dxaFirst != paraFormat.dxaFirst)
				{
					mod.SetHangIndent(unchecked((short)paragraphFormat.dxaFirst));
					dirty = true;
				}
				if (paragraphFormat.dyaAfter != paraFormat.dyaAfter)
				{
					mod.SetParaSpaceAfter(unchecked((ushort)paragraphFormat.dyaAfter));
					dirty = true;
				}

				if (paragraphFormat.dyaBefore != paraFormat.dyaBefore)
				{
					mod.SetParaSpaceBefore(unchecked((ushort)paragraphFormat.dyaBefore));
					dirty = true;;
				}

				if (paragraphFormat.jc != paraFormat.jc)
				{
					mod.SetJustify(paragraphFormat.jc);
					dirty = true;;
				}

				if (paragraphFormat.nowordbreak != paraFormat.nowordbreak)
				{
					mod.SetWordBreak (!paragraphFormat.nowordbreak);
					dirty = true;;
				}

				if (paragraphFormat.nowordwrap != paraFormat.nowordwrap)
				{
					mod.SetWordWrap (!paragraphFormat.nowordwrap);
					dirty = true;;
				}

				if (paragraphFormat.overflowpunc != paraFormat.overflowpunc)
				{
					mod.SetOverflowPunc(paragraphFormat.overflowpunc);
					dirty = true;;
				}

				if (paragraphFormat.lineSpacing != paraFormat.lineSpacing)
				{
					mod.SetLineSpace(paragraphFormat.lineSpacing);
					dirty = true;
				}

				if (paragraphFormat.righttoleft != paraFormat.righttoleft)
				{
					mod.SetRightToLeft(paragraphFormat.righttoleft);
					dirty = true;
				}

				if (paragraphFormat.language != paraFormat.language)
				{
					mod.SetLanguage(unchecked((short)paragraphFormat.language));
					dirty = true;
				}
				SyncBulletFormat(paragraphFormat.m_bulletFormat, paraFormat.m_bulletFormat, mod, ref dirty);
				if (dirty)
				{
					// A length of 1 at m_curPos addresses the paragraph containing that position.
					m_papList.SetFormat(m_curPos, 1, mod);
				}

				// A null list on only one side counts as different, as does a different count;
				// equal counts are compared item by item.
				bool tabDealsDiffer = false;
				if (paragraphFormat.tabDesc != null || paraFormat.tabDesc != null)
				{
					if(paragraphFormat.tabDesc == null ||paraFormat.tabDesc == null || paragraphFormat.tabDesc.Count != paraFormat.tabDesc.Count)
						tabDealsDiffer = true;
					else
					{
						for (int i = 0; i < paragraphFormat.tabDesc.Count; i++)
						{
							if (paraFormat.tabDesc[i] != paragraphFormat.tabDesc[i])
							{
								tabDealsDiffer = true;
								break;
							}
						}
					}
				}
				if (tabDealsDiffer)
				{
					m_papList.SetTabChange(paraFormat, m_curPos, paragraphFormat.dxTab, paragraphFormat.tabDesc);
				}
			}
		}

        /// <summary>
        /// Adds a numbering modification for each field that differs, and sets dirty. The three
        /// text values are stored as UTF-16 bytes prefixed by one byte holding the byte count: "1."
        /// becomes 4 bytes, giving a 5-byte buffer that starts with 4. The prefix keeps only the
        /// low 8 bits, so the count is exact for texts of up to 127 UTF-16 code units.
        /// </summary>
        internal void SyncBulletFormat(ParagraphNumbering bulletFormat, ParagraphNumbering pCurPnp, PropertyList mod, ref bool dirty)
        {
            if (bulletFormat.pn != pCurPnp.pn)
            {
                mod.SetPnStatus(bulletFormat.pn);
                dirty = true;
            }

            if (bulletFormat.pnlevel != pCurPnp.pnlevel)
            {
                mod.SetPnLevel(unchecked((short)bulletFormat.pnlevel));
                dirty = true;
            }

            if (bulletFormat.pnnumbering != pCurPnp.pnnumbering)
            {
                mod.SetPnNumberingStyle(unchecked((short)bulletFormat.pnnumbering));
                dirty = true;
            }

            if (bulletFormat.m_pn_chp.iFontIndex != pCurPnp.m_pn_chp.iFontIndex)
            {
                mod.SetPnFontIndex(bulletFormat.m_pn_chp.iFontIndex);
                dirty = true;
            }

            if (bulletFormat.m_pn_chp.fontSizeH != pCurPnp.m_pn_chp.fontSizeH)
            {
                mod.SetPnFontSize(bulletFormat.m_pn_chp.fontSizeH);
                dirty = true;
            }

            if (bulletFormat.pnindent != pCurPnp.pnindent)
            {
                mod.SetPnIndent(unchecked((short)bulletFormat.pnindent));
                dirty = true;
            }

            if (bulletFormat.pnstart != pCurPnp.pnstart)
            {
                mod.SetPnStart(unchecked((short)bulletFormat.pnstart));
                dirty = true;
            }

            if (bulletFormat.pntxtb != pCurPnp.pntxtb)
            {
                byte[] buffer = System.Text.Encoding.Unicode.GetBytes(bulletFormat.pntxtb);
                byte[] _buffer = new byte[buffer.Length + 1];
                _buffer[0] = (byte)buffer.Length;
                buffer.CopyTo(_buffer, 1);
                mod.SetPnTextb(_buffer);
                dirty = true;
            }

            if (bulletFormat.pntxta != pCurPnp.pntxta)
            {
                byte[] buffer = System.Text.Encoding.Unicode.GetBytes(bulletFormat.pntxta);
                byte[] _buffer = new byte[buffer.Length + 1];
                _buffer[0] = (byte)buffer.Length;
                buffer.CopyTo(_buffer, 1);
                mod.SetPnTexta(_buffer);
                dirty = true;
            }
            if (bulletFormat.pntext != pCurPnp.pntext)
            {
                byte[] buffer = System.Text.Encoding.Unicode.GetBytes(bulletFormat.pntext);
                byte[] _buffer = new byte[buffer.Length + 1];
                _buffer[0] = (byte)buffer.Length;
                buffer.CopyTo(_buffer, 1);
                mod.SetPnText(_buffer);
                dirty = true;
            }
        }
        #endregion

        #region *Private methods
        // creates a modification which has all mods that differ from the
        // character format of the paragraph style at the given position
        private void CreateOptimizedModList(int pos, PropertyList mods)
		{
			// The list is rebuilt against the character properties of the paragraph style at pos,
			// not against neighbouring runs. If the style is bold and the selection is bold and
			// italic, only italic is recorded. The insert methods call this when Format refuses
			// the pending list, before calling FormatEx.
			mods.Clear();
            ParagraphList.ParagraphEntry para = m_papList.GetPap(pos);
            int styleIndex = para.m_styleIndex;
            CharacterProperties charFormat = m_styleSheet[styleIndex].m_pap.m_chp;
			if ( charFormat.backColor != m_selCharFormat.backColor )
			{
				mods.SetBackColor(m_selCharFormat.backColor);
			}

			if (charFormat.bBold != m_selCharFormat.bBold)
			{
				mods.SetBold(m_selCharFormat.bBold);
			}

			if (charFormat.bCaps != m_selCharFormat.bCaps)
			{
				mods.SetCaps(m_selCharFormat.bCaps);
			}

			if (charFormat.bHidden != m_selCharFormat.bHidden)
			{
				mods.SetHidden(m_selCharFormat.bHidden);
			}

			if (charFormat.bItalic != m_selCharFormat.bItalic)
			{
				mods.SetItalic(m_selCharFormat.bItalic);
			}

			if (charFormat.bProtect != m_selCharFormat.bProtect)
			{
				mods.SetProtect(m_selCharFormat.bProtect);
			}

			if (charFormat.bRMarkDel != m_selCharFormat.bRMarkDel)
			{
				mods.SetRevDeleted(m_selCharFormat.bRMarkDel);
			}

			if (charFormat.bStrike != m_selCharFormat.bStrike)
			{
				mods.SetStrike(m_selCharFormat.bStrike);
			}

			if (charFormat.fontSizeH != m_selCharFormat.fontSizeH)
			{
				mods.SetFontSize(m_selCharFormat.fontSizeH);
			}

			if (charFormat.fSpec != m_selCharFormat.fSpec)
			{
				mods.SetFSpec(m_selCharFormat.fSpec != 0);
			}

			if (charFormat.iFontIndex != m_selCharFormat.iFontIndex)
			{
				mods.SetFontIndex(m_selCharFormat.iFontIndex);
			}

			if (charFormat.supersubscript != m_selCharFormat.supersubscript)
			{
				mods.SetSupersubscript(unchecked ((byte)m_selCharFormat.supersubscript));
			}

			if (charFormat.textColor != m_selCharFormat.textColor)
			{mods.SetTextColor(m_selCharFormat.textColor); }

			if (charFormat.underlineStyle != m_selCharFormat.underlineStyle)
			{
				mods.SetUnderlineStyle(unchecked ((byte)m_selCharFormat.underlineStyle));
			}

			if (charFormat.vPosition != m_selCharFormat.vPosition)
			{
				mods.SetVPosition(unchecked((short)m_selCharFormat.vPosition));
			}
        
			if( charFormat.hrefIndex != m_selCharFormat.hrefIndex )
				mods.SetHyperlink( m_selCharFormat.hrefIndex );
		}
        

		#endregion

		// properties

		#region *Text property
		///<summary>Gets or Sets plain text.</summary>
		public string Text
		{
			get
			{
				if (m_text.Length == 0)
					return ("");
				return (m_text.GetChars(0, (int)m_text.Length));
			}
			// Rebuilds the document as plain text in Arial with default formats. Each '\r', '\n' or
			// "\r\n" ends a paragraph.
			set
			{
				m_htmlText = null;
                ResetCachedData();
                Clear();
                m_styleSheet.Clear();
                m_styleSheet.BuildStandardStyleTable();
                int fontIndex;
                FontInfo2 fontEntry = new FontInfo2
                                               {
                                                   m_faceName = "Arial",
                                                   charSet = 0,
                                                   fontfamily = 0,
                                                   m_id = 0,
                                                   pitch = 0
                                               };
                // Clear has set the font table to null, so Arial becomes index 0. The two Sync
                // calls that follow put the paragraph and selection formats back to style 0 before
                // any text goes in.
                ExternalMergeFont(fontEntry, out fontIndex);
                SyncParaFormat(m_styleSheet[0].m_pap); // reset the character and para formatting to default
                SyncCharFormat(m_styleSheet[0].m_pap.m_chp);

                string text = value;
                // Carriage return is searched first. In "a\nb\rc" the first piece is therefore
                // "a\nb", and only the "\r" ends a paragraph there. Text without either character
                // is inserted as one piece.
                int idx = text.IndexOf('\r');
                if (idx == -1)
                    idx = text.IndexOf('\n');
                if (idx == -1)
                {
                    ExternalInsertString(text);
                    return;
                }
                while (text.Length > 0)
                {
                    if (idx == -1)
                    {
                        ExternalInsertString(text);
                        return;
                    }
                    ExternalInsertString(text.Substring(0, idx));
                    bool afterCr = text[idx] == '\r';
                    text = text.Substring(idx + 1);
                    ExternalEndParagraph();
                    // A trailing break still ends a paragraph: "abc\r" inserts abc, ends the
                    // paragraph and stops here with nothing after it.
                    if (text.Length == 0)
                        break;
                    // A '\n' straight after a '\r' belongs to the same break, so "a\r\nb"
                    // yields one paragraph end between a and b.
                    if (afterCr && text[0] == '\n')
                    {
                        text = text.Substring(1);
                    }
                    idx = text.IndexOf('\r');
                    if (idx == -1)
                        idx = text.IndexOf('\n');
                }
            }
		}
        #endregion

        #region Implementation of IRichTextRenderer
        
		/// <summary>
		/// text can be inserted only one character at a time
		/// </summary>
        /// <param name="ch">Character</param>
		public void ExternalInsertChar(char ch)
		{
			ExternalInsertChar(m_curPos, ch);
			++m_curPos;
		}

        /// <summary>
        /// Externals the insert char.
        /// </summary>
        /// <param name="pos">Position</param>
        /// <param name="ch">Character</param>
        public void ExternalInsertChar(int pos, char ch)
		{
			// The buffer changes first, then each list is shifted by one at pos. Run handling
			// depends on state. With pending modifications, or no runs yet, the new character gets
			// a run formatted from m_selMod. Otherwise it just widens the run it falls in.
			m_bNeedFormatting = true;

			m_text.InsChar(pos, ch);
			// notify each list individually
			m_papList.InsertData(pos, 1);
		    m_pictureTable.InsertData(pos, 1);
		    if (EnableFields)
		        SyncFields(pos, 1);

			// o.w., decrement by one because the data has been inserted
			int index = ((pos-1)<0?0:pos-1);
			if (m_bCharFormatPending || m_textRuns.Count == 0)
			{
				// Pos equals the new length minus one only when inserting at the end: in "ab",
				// inserting at 2 makes the length 3 with pos 2.
				if (pos==m_text.Length -1)
				{
					// insertion at end of text
					if (m_selMod.Length != 0)
					{
						CreateOptimizedModList(pos, m_selMod);
						m_textRuns.FormatEx(pos, 1, m_selMod, m_textRuns.Count);
					}
					else
					{
						// The very first character, with nothing pending, still gets a run with an
						// empty list, so later run lookups find one.
						if (m_textRuns.Count == 0)
						{
							m_textRuns.FormatEx(pos, 1, new PropertyList(), 0);
						}
					}
				}
				else
				{
					m_textRuns.InsertData(index, 1);
					// we can't apply the format changes immediately
					// The format changes will be full length of the run
					// and we don't need them, so we implement FormatEx
					// that always splits and expands existing run

					// Apply the full length modifications pending first,
					// then create optimizing modifications for other neighboring text
					int styleIndex;
					if (!m_textRuns.Format(pos, 1, m_selMod, out styleIndex))
					{
						CreateOptimizedModList (pos, m_selMod);
						m_textRuns.FormatEx(pos, 1, m_selMod, styleIndex);
					}
				}
				// Pending modifications apply to one insertion only.
				m_selMod.Clear();
				m_bCharFormatPending = false;
			}
			else
			{
				// With nothing pending, the new character extends the run it lands in.
				if (pos == m_text.Length - 1)
					m_textRuns.AppendData(1);
				else
					m_textRuns.InsertData(index, 1);
			}
		}

        /// <summary>
        /// Externals the delete chars.
        /// </summary>
        /// <param name="pos">Poition</param>
        /// <param name="len">Length</param>
        public void ExternalDeleteChars(int pos, int len)
		{
			// Deletion stops at the end of the buffer, and len is reduced to the count actually
			// removed, so every list shifts by that amount: in a 5-character text, pos 3 with len
			// 10 deletes 2. If the cursor lay inside the deleted span or at its end, it moves to
			// pos; if it lay beyond, it moves back by len. With pos 2 and len 3, a cursor at 8
			// becomes 5 and one at 4 becomes 2.
			m_bNeedFormatting = true;

			// remove actual chars from the string store.
			int initLength = (int)m_text.Length;
			int i;
			for (i = 0; i < len; ++i)
				if (initLength > pos + i)
				{
					m_text.DelChar(pos);
				}
				else
				{
					break;
				}
			len = i;

			// notify each list individually.
			m_papList.DeleteData(pos, len);
		    m_pictureTable.DeleteData(pos, len);
		    m_textRuns.DeleteData(pos, len);
		    if (EnableFields)
		        SyncFields(pos, -len);

			if( m_curPos >= pos && pos + len >= m_curPos )
				m_curPos = pos;
			else if( m_curPos >= pos )
				m_curPos -= len;

			if( m_curPos < 0 )
				m_curPos = 0;
		}

        /// <summary>
        /// Externals the insert string.
        /// </summary>
        /// <param name="s">String</param>
        public void ExternalInsertString(string s)
		{
			ExternalInsertString(m_curPos, s);
			m_curPos += s.Length;
		}

		// represents a single insertion
		private void ExternalInsertString(int InsertPos, string s)
		{
			// Inserts at an explicit position without touching m_curPos; the public overload moves
			// the cursor, while ReplaceField calls this one directly. The preceding run is widened
			// by the whole length. Pending modifications, if any, are applied across all inserted
			// characters.
			int len = s.Length;

			// notify man object
			m_bNeedFormatting = true;

			// insert the chars
			m_text.InsString(InsertPos, s);

			// notify each list individually
			m_papList.InsertData(InsertPos, len);
		    m_pictureTable.InsertData(InsertPos, len);
		    if (EnableFields)
		        SyncFields(InsertPos, len);
			int index = ((InsertPos-1)<0?0:InsertPos-1);
			m_textRuns.InsertData(index, len);

			// can't apply the format changes immediately
			if (m_bCharFormatPending)
			{
				// The format changes will be full length of the run
				// and we don't need them, so we implement FormatEx
				// that always splits and expands existing run

				// Apply the full length modifications pending first,
				// then create optimizing modifications for other neighboring text
				int styleIndex;
				if (!m_textRuns.Format(InsertPos, len, m_selMod, out styleIndex))
				{
                    CreateOptimizedModList(InsertPos, m_selMod);
                    m_textRuns.FormatEx(InsertPos, len, m_selMod, styleIndex);
				}
				m_selMod.Clear();
				m_bCharFormatPending = false;
			}
			InsertPos += len;
		}

		// endparagraph represents a single insertion
        /// <summary>
        /// Ends the paragraph.
        /// </summary>
		public void ExternalEndParagraph()
		{
			// Inserts character 13 at the cursor, then adds a paragraph entry there with the
			// current paragraph's style and modification list, so the paragraph after the break
			// starts with the same formatting. The lists are shifted before InsertParagraph, so
			// that shift applies only to entries that already existed.
			m_bNeedFormatting = true;

			// insert the chars
			m_text.InsChar(m_curPos, (char)13);
			// notify each list individually
			m_papList.InsertData(m_curPos, 1);
		    m_pictureTable.InsertData(m_curPos, 1);
		    if (EnableFields)
		        SyncFields(m_curPos, 1);

		    // o.w., decrement by one because the data has been inserted
		    int index = ((m_curPos - 1) < 0 ? 0 : m_curPos - 1);
			m_textRuns.InsertData(index, 1);
			// Copy the pap forward
			ParagraphList.ParagraphEntry para = m_papList.GetPap(m_curPos);
			m_papList.InsertParagraph(m_curPos, para.m_styleIndex, para.m_papmod);

			// can't apply the format changes immediately
			if (m_bCharFormatPending)
			{
				// The format changes will be full length of the run
				// and we don't need them, so we implement FormatEx
				// that always splits and expands existing run

				// Apply the full length modifications pending first,
				// then create optimizing modifications for other neighboring text
				int styleIndex;
				if (!m_textRuns.Format(m_curPos, 1, m_selMod, out styleIndex))
				{
					CreateOptimizedModList(m_curPos, m_selMod);
					m_textRuns.FormatEx(m_curPos, 1, m_selMod, styleIndex);
				}
				m_selMod.Clear();
				m_bCharFormatPending = false;
			}
			m_curPos ++;
		}

		internal int FontCount
		{
			get
			{
				if (m_fontTable != null)
					return (m_fontTable.Count);
				return 0;
			}
		}

		internal int ColorCount
		{
			get
			{
				if (m_colors != null)
					return (m_colors.Count);
				return 0;
			}
		}

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Return Value</returns>
		internal Color GetColor(int index)
		{
			// Construct a suitable Color object from argb and return it.
			return Color.FromArgb(m_colors[index]);
		}

        /// <summary>
        /// Gets the font.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Return Value</returns>
		internal FontInfo2 GetFont(int index)
		{
			return (m_fontTable[index]);
		}

        /// <summary>
        /// Gets the font table.
        /// </summary>
        /// <returns>Return Value</returns>
		internal IList<FontInfo2> GetFontTable()
		{
			return m_fontTable;
		}

        /// <summary>
        /// Externals the merge font.
        /// </summary>
        /// <param name="fontEntry">Font</param>
        /// <param name="destIndex">Destination Index</param>
		public void ExternalMergeFont(FontInfo2 fontEntry, out int destIndex)
		{
			// Appends without looking for a match, so merging the same font twice gives two
			// entries. destIndex is the new last index, which is 0 for the first font.
			if (m_fontTable == null)
			{
				m_fontTable = new List<FontInfo2>();
			}

			m_fontTable.Add(fontEntry);
			destIndex = m_fontTable.Count - 1;
		}

        /// <summary>
        /// Externals the merge style.
        /// </summary>
        /// <param name="styleName">Style Name</param>
        /// <param name="styleid">Style Identifier</param>
        /// <param name="paraFormat">Paragraph Format</param>
        /// <param name="destIndex">Destination Index</param>
		public void ExternalMergeStyle(string styleName, int styleid, ParagraphProperties paraFormat,
			out int destIndex )
		{
			int unnamedStyle = -1;

			// An unknown name creates a style. Either way, the style's paragraph properties are
			// replaced wholesale by paraFormat.
			int i = m_styleSheet.FindStyle(styleName);
			if (i == unnamedStyle)
			{
				// create a new style entry here.
				int newStyleEntry = m_styleSheet.CreateStyle(styleName, styleid);
				i = newStyleEntry;
			}
			m_styleSheet[i].m_pap = paraFormat;
			destIndex = i;

			// for the default style, the current character format
			// is replaced by the default properties.
			if (i == 0)
			{
				m_styleSheet[0].m_pap.m_chp.CopyTo(m_selCharFormat);
			}
		}

        /// <summary>
        /// Externals the merge color.
        /// </summary>
        /// <param name="color">Color</param>
        /// <param name="destIndex">Destination Index</param>
		public void ExternalMergeColor(Color color, out int destIndex)
		{
			// Colors are deduplicated by ARGB value. With Black at index 0, merging Red gives 1,
			// and merging Black again gives 0.
			int index = m_colors.IndexOf(color.ToArgb());
			if (index != -1)
			{
				destIndex = index;
			}
			else
			{
				m_colors.Add(color.ToArgb());
				destIndex = m_colors.Count - 1;
			}
		}

        /// <summary>
        /// Gets whether document is right to left reading order.
        /// </summary>
		internal bool RightToLeft
		{
			get { return (false); }
		}

        /// <summary>
        /// Gets the pictures.
        /// </summary>
		internal PictureTable Pictures
		{
			get
			{
				return m_pictureTable;
			}
		}

        /// <summary>
        /// Sets the default tab width.
        /// </summary>
        /// <param name="val">Value</param>
		public void SetDefaultTabWidth(int val)
		{
			m_dop.defaultTabWidth = val;
		}

        /// <summary>
        /// Sets the widow control.
        /// </summary>
        /// <param name="val">Value</param>
		public void SetWidowCtrl(bool val)
		{
			m_dop.bWidowCtrl = val;
		}

        /// <summary>
        /// Sets the left margin.
        /// </summary>
        /// <param name="val">Value</param>
		public void SetLeftMargin(int val)
		{
			m_dop.dxLeft = val;
		}

        /// <summary>
        /// Sets the right margin.
        /// </summary>
        /// <param name="val">Value</param>
		public void SetRightMargin(int val)
		{
			m_dop.dxRight = val;
		}

        /// <summary>
        /// Sets the width of the paper.
        /// </summary>
        /// <param name="val">Value</param>
		public void SetPaperWidth(int val)
		{
			m_dop.dxPage = val;
		}

        /// <summary>
        /// Sets the height of the paper.
        /// </summary>
        /// <param name="val">Value</param>
		public void SetPaperHeight(int val)
		{
			m_dop.dyPage = val;
		}

        /// <summary>
        /// Inserts a picture.
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="pictInfo">Picture Info</param>
		public void InsertPicture(Image image, PictureInfo pictInfo)
		{
			// Stores the picture as a '\0' character at the cursor. The run, paragraph and picture
			// lists are shifted before InsertItem, so the new entry is placed at m_curPos without
			// being moved by that shift. Any pending modifications are applied to the placeholder
			// and then cleared.
			m_text.InsChar(m_curPos, '\0');
			int index = ((m_curPos - 1) < 0 ? 0 : m_curPos - 1);
			m_textRuns.InsertData(index, 1);
			m_papList.InsertData(m_curPos, 1);
			m_pictureTable.InsertData(m_curPos, 1);
			int iStyle;
			if (!(m_textRuns.Format(m_curPos, 1, m_selMod, out iStyle)))
			{
				m_textRuns.FormatEx(m_curPos, 1, m_selMod, iStyle);
			}
			m_selMod.Clear();
			m_bCharFormatPending = false;

		    m_pictureTable.InsertItem(m_curPos, image, pictInfo);
			m_curPos++;
		}

        /// <summary>
        /// Adds the hyperlink.
        /// </summary>
        /// <param name="url">URL</param>
        /// <returns>Result</returns>
		public short AddHyperlink(string url)
		{
			// Each URL is stored once and its index returned; GetHyperlink reads the URL back by
			// that index.
			if (!m_hyperlinks.Contains(url))
				m_hyperlinks.Add(url);
			return unchecked((short)(m_hyperlinks.IndexOf(url)));
		}

        /// <summary>
        /// Gets the specified hyperlink.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Hyperlink</returns>
		public String GetHyperlink(int index)
		{
			if (index >= m_hyperlinks.Count)
				return (null);
			return (m_hyperlinks[index]);
		}

        /// <summary>
        /// Gets the paragraph count.
        /// </summary>
        /// <value>The paragraph count.</value>
        public int ParagraphCount
        {
            get
            {
                if (m_papList != null && m_papList.GetParaCount() != 0)
                    return m_papList.GetParaCount();
                return (0);
            }
        }

        /// <summary>
        /// Returns the text length.
        /// </summary>
        /// <returns>Text Length</returns>
		public int GetTextLength()
		{
			return ((int)(m_text.Length));
		}
		/// <summary>
		/// input and output lenghts are in characters
		/// </summary>
		/// <remarks>returns what has been set</remarks>
        /// <param name="start">Start</param>
        /// <param name="len">Length</param>
        /// <returns>Selected Text</returns>
        public string GetText(int start, int len)
		{
			// Clamps to the buffer. In a 10-character text, start 8 with len 5 returns 2
			// characters, and start 10 returns an empty string.
			if (start > m_text.Length)
				return (String.Empty);
			if (start + len > m_text.Length)
				len = (int)(m_text.Length - start);
			if (len == 0)
				return (String.Empty);
			return m_text.GetChars(start, len);
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="pos">Position</param>
        public void SetPosition(int pos)
        {
            // Not clamped; the next External insertion happens at this position.
            this.m_curPos = pos;
        }

        /// <summary>
        /// Gets the text run diff.
        /// </summary>
        /// <param name="paraIndex">Para Index</param>
        /// <returns>Text RunDiff</returns>
        internal TextRunDiffs GetTextRunDiff(int paraIndex)
        {
            // A paragraph spans from the character after the previous paragraph's end position up
            // to, but not including, its own end position; an empty paragraph returns null. A
            // first pass counts the runs touching that span, and a second fills the arrays. For
            // paragraph ends at 9 and 20, paragraph 1 covers 10 to 19, and runs 10–14 and 15–25
            // give two entries of length 5 each.
            ParagraphList.ParagraphEntry para = m_papList.GetParagraphEntry(paraIndex);
            int start = 0;
            if (paraIndex != 0)
                start = m_papList.GetParagraphEntry(paraIndex - 1).CharPosition + 1;
            int length = para.CharPosition - start;
            if (length == 0)
                return null;
            TextRun firstRun = m_textRuns.FindTextRun(start);
            TextRun textRun = firstRun;
            int count = 0;
            if (firstRun == null)
                count = 1;
            else
            {
                while (textRun.Start + textRun.Len - 1 < start + length)
                {
                    ++count;
                    textRun = m_textRuns.FindTextRun(textRun.Start + textRun.Len + 1);
                    if (textRun == null)
                        break;
                }
                if (textRun != null && (textRun.Start + textRun.Len - 1 <= start + length || textRun.Start < start + length))
                    ++count;
            }
            TextRunDiffs diffs = new TextRunDiffs
            {
                m_doc = this,
                m_charFormatDiff = new CharFormatDiff[count],
                m_startPos = new int[count],
                m_length = new int[count]
            };
            textRun = firstRun;
            int pos = start;
            int textRunIndex = 0;
            // When no run is found at the paragraph start, the whole paragraph becomes one entry
            // with the style's properties and no override flags.
            if (firstRun == null)
            {
                diffs.m_charFormatDiff[0] = new CharFormatDiff();
                diffs.m_charFormatDiff[0].CharFormat = m_styleSheet[para.m_styleIndex].m_pap.m_chp;
                diffs.m_charFormatDiff[0].OverrideFlags = 0;
                diffs.m_charFormatDiff[0].FormatOverrideFlags = 0;
                diffs.m_startPos[0] = pos;
                diffs.m_length[0] = length;
                return diffs;
            }
            while (textRun.Start + textRun.Len - 1 < start + length)
            {
                diffs.m_charFormatDiff[textRunIndex] = new CharFormatDiff();
                if (textRun.m_mods == null)
                {
                    diffs.m_charFormatDiff[textRunIndex].OverrideFlags = 0;
                    diffs.m_charFormatDiff[textRunIndex].FormatOverrideFlags = 0;
                    diffs.m_charFormatDiff[textRunIndex].CharFormat = m_styleSheet[para.m_styleIndex].m_pap.m_chp;
                }
                else
                {
                    textRun.m_mods.GetOverrideFlags(ref diffs.m_charFormatDiff[textRunIndex].OverrideFlags, ref diffs.m_charFormatDiff[textRunIndex].FormatOverrideFlags);
                    CharacterProperties charFormat = new CharacterProperties();
                    diffs.m_charFormatDiff[textRunIndex].CharFormat = charFormat;
                    m_styleSheet[para.m_styleIndex].m_pap.m_chp.CopyTo(charFormat);
                    textRun.m_mods.ApplyCharFormat(charFormat);
                }
                // Each entry starts where the previous one ended. Its length is clipped at the
                // paragraph end when the run extends past it.
                diffs.m_startPos[textRunIndex] = pos;
                if (textRun.Start + textRun.Len > start + length)
                    diffs.m_length[textRunIndex] = start + length - pos;
                else
                    diffs.m_length[textRunIndex] = textRun.Start + textRun.Len - pos;
                pos = textRun.Start + textRun.Len;
                ++textRunIndex;
                textRun = m_textRuns.FindTextRun(textRun.Start + textRun.Len + 1);
                if (textRun == null)
                    break;
            }
            // A run that starts at or after the paragraph end belongs to the next paragraph and is
            // left out.
            if (textRun == null || (textRun.Start + textRun.Len - 1 > start + length && textRun.Start >= start + length))
                return diffs;
            diffs.m_charFormatDiff[textRunIndex] = new CharFormatDiff();
            if (textRun.m_mods == null)
            {
                diffs.m_charFormatDiff[textRunIndex].OverrideFlags = 0;
                diffs.m_charFormatDiff[textRunIndex].FormatOverrideFlags = 0;
                diffs.m_charFormatDiff[textRunIndex].CharFormat = m_styleSheet[para.m_styleIndex].m_pap.m_chp;
            }
            else
            {
                textRun.m_mods.GetOverrideFlags(ref diffs.m_charFormatDiff[textRunIndex].OverrideFlags, ref diffs.m_charFormatDiff[textRunIndex].FormatOverrideFlags);
                CharacterProperties charFormat = new CharacterProperties();
                diffs.m_charFormatDiff[textRunIndex].CharFormat = charFormat;
                m_styleSheet[para.m_styleIndex].m_pap.m_chp.CopyTo(charFormat);
                textRun.m_mods.ApplyCharFormat(charFormat);
            }
            diffs.m_startPos[textRunIndex] = pos;
            // The last entry takes whatever remains up to the paragraph end.
            diffs.m_length[textRunIndex] = start + length - pos;
            return diffs;
        }

        /// <summary>
        /// Pairs the paragraph's style index with its own modification list; ParaFormatDiff
        /// resolves the two into one format.
        /// </summary>
        internal ParaFormatDiff GetParagraphFormatDiff(int paraIndex)
        {
            ParagraphList.ParagraphEntry para = m_papList.GetParagraphEntry(paraIndex);
            int styleIndex = para.m_styleIndex;
            PropertyList mod = para.m_papmod;
            return new ParaFormatDiff(this, styleIndex, mod);
        }

        /// <summary>
        /// Gets the raw data from this instance.
        /// </summary>
        /// <returns>The <see cref="T:System.String"/>.</returns>
		public string GetRawData()
		{
			// Returns the whole buffer, including paragraph ends, picture placeholders and table
			// marker characters.
			return m_text.GetChars(0, (int)m_text.Length);
		}

		/// <summary>
		/// Gets the style sheet
		/// </summary>
		internal StyleSheet StyleSheet
		{
			get
			{
				return m_styleSheet;
			}
		}
        #endregion

        #region *Layout and rendering
        /// <summary>
        /// Gets or sets whether the document is laid out on multiple lines.
        /// </summary>
        public bool Multiline
        {
            get { return m_bMultiline; }
            set
            {
                // Only an actual change marks the layout and the RTF stale.
                if (m_bMultiline == value)
                    return;
                m_bMultiline = value;
                ResetCachedData();
            }
        }

        /// <summary>
        /// Tables are laid out to the width first, because the engine receives the table list along
        /// with every other document structure. If VerifyTableWidths reports true, the tables are
        /// laid out again and a second engine formats the document once more. There is no further
        /// repetition.
        /// </summary>
        private void ReFormatDocument(GrapeCity.QuaveRen.Core.Document.DeviceInfo info, float width)
        {
            m_prevFormatWidth = width;
            if (m_formatter != null)
                m_formatter.Dispose();
            m_TableList.IsDesignTime = m_isDesignTime;
            m_TableList.LayoutTables(width);
            m_formatter = new LayoutEngine(info, m_styleSheet, m_fontTable, m_papList, m_textRuns, m_text, m_pictureTable, m_colors, m_TableList, m_hyperlinks);
            m_formatter.Format(width, Multiline);
            if (m_TableList.VerifyTableWidths(width))
            {
                m_TableList.ReLayoutTables(width);
                m_formatter = new LayoutEngine(info, m_styleSheet, m_fontTable, m_papList, m_textRuns, m_text, m_pictureTable, m_colors, m_TableList, m_hyperlinks);
                m_formatter.Format(width, Multiline);
            }
        }

        /// <summary>
        /// Renders the document to the specified graphics.
        /// </summary>
        public void Render(Graphics g, PointF Location, float width, float startPosY, float endPosY)
        {
            // The design-time flag is set before formatting because ReFormatDocument copies it to
            // the table list; changing the flag alone does not trigger a new layout.
            m_isDesignTime = true;
            ReformatOnDemand(width);
            RectangleF bounds = new RectangleF(Location.X, Location.Y, width, 100f);
            m_formatter.Render(g, bounds, startPosY, endPosY);
        }

        private void ReformatOnDemand(float docWidth)
        {
            // Any of three conditions causes a reformat: a content change, a width that differs
            // exactly from the last one, or no engine yet. The flag is cleared only after
            // formatting.
            if (m_bNeedFormatting || m_prevFormatWidth != docWidth || m_formatter == null)
            {
                ReFormatDocument(GrapeCity.QuaveRen.Core.Document.DeviceInfo.Default, docWidth);
                m_bNeedFormatting = false;
            }
        }

        /// <summary>
        /// Gets the formatted height.
        /// </summary>
        public float GetFormattedHeight(float docWidth)
        {
            // Layout is brought up to date for docWidth before the engine's height is read.
            ReformatOnDemand(docWidth);
            return m_formatter.DocumentHeight;
        }

        /// <summary>
        /// Calculates the cut.
        /// </summary>
        public float CalcCut(float docWidth, float pos)
        {
            // The cut position comes from the engine's FindLinePositionLessEqual, once the layout
            // matches docWidth.
            ReformatOnDemand(docWidth);
            return m_formatter.FindLinePositionLessEqual(pos);
        }

        /// <summary>
        /// Renders the document to the page.
        /// </summary>
        public void RenderToPage(GrapeCity.QuaveRen.Document.Section.DrawCanvas page, PointF pageOffset, float docWidth, float startOffset, float endOffset)
        {
            // Clears the design-time flag before formatting, for the same reason Render sets it.
            m_isDesignTime = false;
            ReformatOnDemand(docWidth);
            m_formatter.RenderToPage(page, pageOffset, docWidth, startOffset, endOffset);
        }
        #endregion

        #region *Table methods
        /// <summary>
        /// Starts a new table.
        /// </summary>
        public void ExternalTableStart()
        {
            m_Table = new ReportTable();
            m_Table.SuspendLayout();
            m_Table.CharPosition = m_curPos;
            m_TableList.Add(m_Table);
            curRowIndex = -1;
            curCellIndex = -1;
            ExternalInsertChar('\u0001');
        }

        /// <summary>
        /// Starts the specified table.
        /// </summary>
        public void ExternalTableStart(ReportTable table)
        {
            // m_Table is read back as the last list entry, which is the table just added when Add
            // appends.
            table.SuspendLayout();
            table.CharPosition = m_curPos;
            m_TableList.Add(table);
            m_Table = m_TableList[m_TableList.Count - 1];
            curRowIndex = -1;
            curCellIndex = -1;
            ExternalInsertChar('\u0001');
        }

        /// <summary>
        /// Inserts a table row.
        /// </summary>
        public void ExternalInsertTableRow(SplitTableRow tableRow)
        {
            if (m_Table == null)
                return;
            if (m_Table.IsHTMLTable)
            {
                curRowIndex = m_Table.Rows.Add(tableRow);
                ExternalInsertChar('\u0002');
                return;
            }
            if (tableRow == null)
            {
                if (curRowIndex == -1)
                    tableRow = new SplitTableRow();
                else
                    tableRow = m_Table.GetRowAt(curRowIndex);
                curCellIndex = tableRow.Cells.Count - 1;
            }
            curRowIndex = m_Table.Rows.Add(tableRow);
            ExternalInsertChar('\u0002');
            ExternalInsertChar('\u0003');
            cellStartPos = m_curPos;
        }

        /// <summary>
        /// Ends the current table row.
        /// </summary>
        public void ExternalTableRowEnd()
        {
            ExternalInsertChar('\u0005');
        }

        /// <summary>
        /// Inserts a table cell.
        /// </summary>
        public void ExternalInsertTableCell(ReportTableCell tableCell)
        {
            if (m_Table == null || curRowIndex < 0)
                return;
            if (m_Table.IsHTMLTable)
            {
                tableCell.Parent = this;
                tableCell.ParentRow = (SplitTableRow)m_Table.Rows[curRowIndex];
                m_Table.Rows[curRowIndex].Cells.Add(tableCell);
                ExternalInsertChar('\u0003');
                cellStartPos = m_curPos;
                tableCell.CurrentPosition = m_curPos;
                return;
            }
            tableCell.Parent = this;
            if (cellStartPos != -1)
                tableCell.CurrentPosition = cellStartPos;
            tableCell.ParentRow = (SplitTableRow)m_Table.Rows[curRowIndex];
            curCellIndex = m_Table.Rows[curRowIndex].Cells.Add(tableCell);
            if (tableCell.TableCellInfo.bVMergeStart)
                m_Table.CellPositions.Add(new ReportTable.CellPosition(curRowIndex, curCellIndex));
        }

        /// <summary>
        /// Ends the current table cell.
        /// </summary>
        public void ExternalTableCellEnd()
        {
            if (m_Table == null || curRowIndex < 0)
                return;
            if (m_Table.IsHTMLTable)
            {
                int cellCount = m_Table.Rows[curRowIndex].Cells.Count;
                ((ReportTableCell)m_Table.Rows[curRowIndex].Cells[cellCount - 1]).EndPosition = m_curPos;
                ExternalInsertChar('\u0004');
                return;
            }
            // Other tables close cells in insertion order while curCellIndex counts down, so count
            // minus current minus one picks the cell being closed. When Add returns the new index,
            // three cells leave curCellIndex at 2. The first end then closes cell 0, which starts
            // at cellStartPos. The next closes cell 1, and the third closes cell 2, each starting
            // two characters after the previous cell's end.
            int cellIndex = m_Table.Rows[curRowIndex].Cells.Count;
            int current = curCellIndex;
            if (current < 0)
                current = 0;
            cellIndex = cellIndex - current - 1;
            if (cellIndex > 0)
            {
                prevCellEndPos = ((ReportTableCell)m_Table.Rows[curRowIndex].Cells[cellIndex - 1]).EndPosition;
                prevCellEndPos += 2;
            }
            else
            {
                prevCellEndPos = cellStartPos;
            }
            if (cellIndex < 0 || cellIndex > m_Table.Rows[curRowIndex].Cells.Count)
                return;
            ReportTableCell cell = (ReportTableCell)m_Table.Rows[curRowIndex].Cells[cellIndex];
            cell.CurrentPosition = prevCellEndPos;
            cell.EndPosition = m_curPos;
            curCellIndex--;
            ExternalInsertChar('\u0004');
            if (curCellIndex >= 0)
                ExternalInsertChar('\u0003');
        }

        /// <summary>
        /// Ends the current table.
        /// </summary>
        public void ExternalTableEnd()
        {
            if (m_Table == null)
                return;
            m_Table.endPos = m_curPos;
            ExternalInsertChar('\u0006');
            ExternalEndParagraph();
            m_Table.ResumeLayout();
        }

        /// <summary>
        /// Uses the same count-down mapping as ExternalTableCellEnd to find the cell in the current
        /// row. It copies jc and maps 0, 1 and 2 to left, center and right alignment, and any other
        /// value to left. Exceptions raised while indexing or assigning are caught and ignored.
        /// </summary>
        internal void UpdateAlignmentForCell(ReportTableCell cell, int cellIndex)
        {
            if (cell == null || curRowIndex < 0)
                return;
            int count = m_Table.Rows[curRowIndex].Cells.Count;
            int current = curCellIndex;
            if (current < 0)
                current = 0;
            int index = count - current - 1;
            if (index > count)
                return;
            try
            {
                ((ReportTableCell)m_Table.Rows[curRowIndex].Cells[index]).TableCellInfo.jc = cell.TableCellInfo.jc;
                GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellAlignmentTypes align = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellAlignmentTypes.Left;
                switch (cell.TableCellInfo.jc)
                {
                    case 0:
                        align = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellAlignmentTypes.Left;
                        break;
                    case 1:
                        align = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellAlignmentTypes.Center;
                        break;
                    case 2:
                        align = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellAlignmentTypes.Right;
                        break;
                    default:
                        align = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellAlignmentTypes.Left;
                        break;
                }
                ((ReportTableCell)m_Table.Rows[curRowIndex].Cells[index]).Attributes.Align = align;
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region *Field methods
        /// <summary>
        /// Collects the [!name] field markers of the text.
        /// </summary>
        public void PrepareFields()
        {
            // Rebuilds the field list from scratch on each call by scanning for "[!" and the next
            // ']'. In "ab[!Name]c" the marker starts at 2 and ends at 8, giving the name "Name",
            // StartPos 2 and len 7. A "[!" with no closing bracket is not recorded.
            if (!EnableFields)
                return;
            m_fields = new List<FieldEntry>();
            long length = m_text.Length;
            int pos = 0;
            // A marker needs at least "[!", so the scan stops one character before the end.
            while (pos < length - 1)
            {
                int found = m_text.FindNext('[', pos);
                if (found == -1 || found >= length - 1)
                    break;
                pos = found;
                if (m_text.GetChar(pos) == '[' && m_text.GetChar(pos + 1) == '!')
                {
                    int end = pos + 2;
                    for (; end < length; end++)
                    {
                        if (m_text.GetChar(end) == ']')
                            break;
                    }
                    if (end != length)
                    {
                        // The name leaves out "[!" and "]": it is end - pos - 2 characters from
                        // pos + 2, while the length covers the whole marker.
                        FieldEntry field = new FieldEntry(m_text.GetChars(pos + 2, end - pos - 2), pos, end - pos + 1, this);
                        m_fields.Add(field);
                    }
                }
                pos++;
            }
        }

        /// <summary>
        /// Replaces the field markers with the values of the given field collection.
        /// </summary>
        public void UpdateRtfFields(object obj)
        {
            // Runs once per document: after the first pass the flag blocks later calls, even when
            // every lookup failed. A lookup that throws skips only that field. Null or empty
            // values become a single space, so a replaced marker always keeps at least one
            // character.
            if (m_fields == null)
                return;
            if (_fieldsUpdated)
                return;
            // An argument that is not a FieldCollection yields null here; every lookup then throws
            // and is skipped by the catch.
            GrapeCity.QuaveRen.Data.FieldCollection fields = obj as GrapeCity.QuaveRen.Data.FieldCollection;
            foreach (FieldEntry field in m_fields)
            {
                try
                {
                    GrapeCity.QuaveRen.Data.Field dataField = fields[field.Name];
                    if (dataField != null)
                    {
                        if (dataField.Value != null)
                        {
                            string value = dataField.Value.ToString();
                            field.replaceValue = !string.IsNullOrEmpty(value) ? value : " ";
                        }
                        else
                        {
                            field.replaceValue = " ";
                        }
                        ReplaceField(field.Name, field.replaceValue);
                    }
                }
                catch (Exception)
                {
                }
            }
            _fieldsUpdated = true;
        }

        /// <summary>
        /// Fields ending before pos are untouched, and fields starting after pos move by delta. A
        /// field starting at or before pos that does not end before it keeps both its position and
        /// its length. For a field at 5 with len 7, inserting 2 characters at 3 moves it to 7,
        /// while inserting at 5 leaves it at 5.
        /// </summary>
        private void SyncFields(int pos, int delta)
        {
            if (m_fields == null)
                return;
            foreach (FieldEntry field in m_fields)
            {
                if (field.StartPos + field.len < pos)
                    continue;
                if (field.StartPos > pos)
                    field.StartPos += delta;
            }
        }

        /// <summary>
        /// Replaces the text of the named field.
        /// </summary>
        public void ReplaceField(string fieldName, string replaceString)
        {
            // Every field whose name matches case-insensitively is replaced. The marker's length
            // is adjusted first: a longer value inserts spaces after its first character, and a
            // shorter one deletes from its start. The characters are then overwritten. Replacing
            // the 7-character "[!Name]" with "12345" deletes 2 characters, while a 10-character
            // value inserts 3 spaces at StartPos+1. Those edits shift other fields through
            // SyncFields.
            if (!EnableFields || m_fields == null)
                return;
            foreach (FieldEntry field in m_fields)
            {
                if (string.Equals(fieldName, field.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    int newLength = replaceString.Length;
                    int delta = newLength - field.len;
                    int pos = (int)field.StartPos;
                    if (delta > 0)
                        ExternalInsertString(pos + 1, new string(' ', delta));
                    else if (delta < 0)
                        ExternalDeleteChars(pos, -delta);
                    m_text.SetChars(pos, replaceString);
                    field.len = newLength;
                    field.alreadyReplaced = true;
                    // Table positions move by the length change, measured from the field's start.
                    m_TableList.UpdateTablePositions(pos, delta);
                }
            }
            ResetCachedData();
        }
        #endregion

        #region *Text find methods
		/// <summary>
		/// Searches from position 0.
		/// </summary>
		public int Find(char[] characterSet)
		{
			return (Find(characterSet, 0));
		}

		/// <summary>
		/// Returns the earliest position of any character in the set, or -1 when none occurs: for
		/// ',' and ';' in "a;b,c" it returns 1.
		/// </summary>
		internal int Find(char[] characterSet, int start)
		{
			int foundToken = -1;

			int enteries = characterSet.Length;
			for(int j = 0; j < enteries; j++)
			{	
				int foundLoc = m_text.FindNext(characterSet[j], start);
				if(foundLoc != -1)
				{
					if(foundToken == -1)
						foundToken = foundLoc;
					else if(foundLoc < foundToken)
						foundToken = foundLoc;
				}
			}
			return foundToken;
		}

		public int Find(string str, int start)
		{
			return m_text.FindNext(str, start);
		}

        /// <summary>
        /// finds the next occurrance of the given string in the total text stored
        /// </summary>
        /// <param name="str">Search Text</param>
        /// <param name="start">Starting location of the text</param>
        /// <param name="findOptions">Options</param>
        /// <returns>Return Value</returns>
        public int Find(string str, int start, GrapeCity.QuaveRen.SectionReportModel.RichTextBox.FindOptions findOptions)
		{
			return m_text.FindNext(str, start, findOptions);
		}
		#endregion
        /// <summary>
        /// Gets the paragraph start position.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <returns>Result</returns>
        public int GetParagraphStartPosition(int cp)
		{
			// A paragraph starts one character after the previous paragraph's end position; the
			// first paragraph starts at 0.
			int paraIndex = m_papList.GetPapIndex(cp);
            if (paraIndex == 0)
                return (0);
            return (m_papList.GetParagraphEntry(paraIndex - 1).CharPosition + 1);
		}

		/// <summary>
		/// Matches the name exactly, case included, together with the charset. Returns -1 when the
		/// table is null or has no match.
		/// </summary>
		private int FindFontEntry(string fontName, int charSet)
		{
			if (m_fontTable != null)
			{
				int length = m_fontTable.Count;
				for (int i = 0; i < length; ++i)
				{
					FontInfo2 font = m_fontTable[i];
					if (font.charSet == charSet &&
						font.m_faceName == fontName)
						return (i);
				}
			}
			return (-1);
		}

		private void GetCharFormatAndTextRun(int cp, int len, out TextRun textRun, out CharacterProperties charFormat)
		{
			// When no run starts at or before cp, the style's properties are copied. Otherwise the
			// run list's cached resolved format is used.
			textRun = m_textRuns.FindTextRun(cp);
			ParagraphList.ParagraphEntry para = m_papList.GetPap(cp);
			CharacterProperties fileDefaultCHP = m_styleSheet[para.m_styleIndex].m_pap.m_chp;
			if (textRun == null || textRun.Start > cp)
			{
				charFormat = new CharacterProperties();
				fileDefaultCHP.CopyTo(charFormat);
			}
			else
			{
				charFormat = m_textRuns.GetCachedChp(fileDefaultCHP, textRun);
			}
		}

		private void GetParaFormatAndTextRun(int cp, out TextRun textRun, out ParagraphProperties paraFormat)
		{
			// Starts from a copy of the style's paragraph properties, then overlays the paragraph
			// properties carried by the run's modification list when a run covers cp.
			textRun = m_textRuns.FindTextRun(cp);
			ParagraphList.ParagraphEntry para = m_papList.GetPap(cp);
			ParagraphProperties fileDefaultPAP = m_styleSheet[para.m_styleIndex].m_pap;

			paraFormat = new ParagraphProperties();
			fileDefaultPAP.CopyTo(paraFormat);

			if (textRun != null && textRun.m_mods != null && textRun.Start <= cp)
				textRun.m_mods.ApplyParaFormat(paraFormat);
		}

        #region *IRichTextRenderer method
        /// <summary>
        /// Gets the font.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <returns>Font</returns>
		public GrapeCity.QuaveRen.Document.Drawing.Font GetFont(int cp, int len)
		{
			TextRun textRun;
			CharacterProperties charFormat;
			GetCharFormatAndTextRun (cp, len, out textRun, out charFormat);

			// Returns null when the font table is missing or the index falls outside it.
			if (m_fontTable != null && charFormat.iFontIndex >= 0 &&
				charFormat.iFontIndex < m_fontTable.Count)
			{
				FontInfo2 fontEntry = m_fontTable[charFormat.iFontIndex];

				FontStyle fontStyle = 0;
				if (charFormat.bBold) fontStyle |= FontStyle.Bold;
				if (charFormat.bItalic) fontStyle |= FontStyle.Italic;
				if (charFormat.underlineStyle != 0) fontStyle |= FontStyle.Underline;
				if (charFormat.bStrike) fontStyle |= FontStyle.Strikeout;

				// The stored size is in half-points, so 24 becomes a 12-point font. Any non-zero
				// underline style maps to Underline.
				Font result = new Font(fontEntry.m_faceName, charFormat.fontSizeH/2.0f, fontStyle);
                return ToSection(result);
			}
			return (null);
        }

        private GrapeCity.QuaveRen.Document.Drawing.Font ToSection(Font font)
        {
            // Copies name, size, style, unit, GDI charset and the vertical flag into the drawing
            // library's font type.
            return new GrapeCity.QuaveRen.Document.Drawing.Font(font.Name, font.Size, (FontStyle)font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
        }

        /// <summary>
        /// Document model modifier
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <param name="docFont">Document Font</param>
        public void SetFont(int cp, int len, GrapeCity.QuaveRen.Document.Drawing.Font docFont)
		{
            // A GDI font is built first, so its Name and GdiCharSet are what the font table lookup
            // uses; a missing name and charset pair is appended. Size goes back into half-points,
            // so 10.5 points becomes 21. Underline is stored as style 1 or 0.
            Font font = new Font(
                new FontFamily(docFont.Name), 
                docFont.Size, 
                (FontStyle)docFont.Style, 
                docFont.Unit, 
                docFont.GdiCharSet, 
                docFont.GdiVerticalFont);
			PropertyList mod = new PropertyList();

			int fontIndex = FindFontEntry(font.Name, font.GdiCharSet);
			if (fontIndex == -1)
			{
				FontInfo2 fontEntry = new FontInfo2
				    {
				        charSet = font.GdiCharSet,
				        fontfamily = 0,
				        m_faceName = font.Name,
				        pitch = 0
				    };
				ExternalMergeFont(fontEntry, out fontIndex);
			}
			mod.SetFontIndex(Convert.ToInt16(fontIndex));
            mod.SetFontSize(unchecked((short)(font.SizeInPoints * 2)));
			mod.SetBold(font.Bold);
			mod.SetItalic(font.Italic);
			mod.SetStrike(font.Strikeout);
			mod.SetUnderlineStyle(unchecked((byte)(font.Underline ? 1 : 0)));

			int styleIndex;
		    // The formatting goes through FormatEx in both cases.
		    if( m_textRuns.Format(cp, len, mod, out styleIndex ) )
                m_textRuns.FormatEx(cp, len, mod, styleIndex);		    
			else
			{
                m_textRuns.FormatEx(cp, len, mod, styleIndex);
			}
            ResetCachedData();
		}
        #endregion

        #region *IRichText method
        /// <summary>
        /// Gets the indent.
        /// </summary>
        /// <param name="iType">Type</param>
        /// <param name="cp">CP</param>
        /// <returns>Indent</returns>
        public float GetIndent(IndentType iType, int cp)
		{
			TextRun textRun;
			ParagraphProperties paraFormat;
			GetParaFormatAndTextRun (cp, out textRun, out paraFormat);
            switch (iType)
            {
                case IndentType.Left:
                    // Indents are stored in twips, so 720 reads as 0.5 inch.
                    return paraFormat.dxaLeft / 1440f;
                case IndentType.Right:
                    return paraFormat.dxaRight / 1440f;
                case IndentType.FirstLine:
                    return paraFormat.dxaFirst / 1440f;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Sets the indent.
        /// </summary>
        /// <param name="iType">Type</param>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <param name="indent">Indent</param>
        public void SetIndent(IndentType iType, int cp, int len, float indent)
        {
            // Only values at or above 20 inches are clamped, and inches become twips, so 0.5 gives
            // 720. An IndentType outside the three cases leaves the list empty. The change goes to
            // the paragraph list's MergeFormat for cp and len.
            if (indent >= RIGHTINDENT_LIMIT) indent = RIGHTINDENT_LIMIT;
            short dxa = unchecked((short)(indent * 1440f));
			PropertyList mod = new PropertyList();
			switch(iType)
			{
			case IndentType.Left:
				mod.SetIndent(dxa);
				break;
			case IndentType.Right:
				mod.SetRightIndent(dxa);
				break;
			case IndentType.FirstLine:
				mod.SetHangIndent(dxa);
				break;
			}
			// Call format on paplist.
			m_papList.MergeFormat (cp, len, mod);
            ResetCachedData();
		}

        /// <summary>
        /// Sets the justification.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <param name="jc">Jc</param>
        public void SetJustify(int cp, int len, byte jc)
		{
			PropertyList mod = new PropertyList();
			mod.SetJustify(jc);
            m_papList.MergeFormat(cp, len, mod);
            ResetCachedData();
		}

        /// <summary>
        /// Gets the color of the text.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <returns>Text Color</returns>
        public Color GetTextColor(int cp, int len)
		{
			TextRun textRun;
			CharacterProperties charFormat;
			GetCharFormatAndTextRun (cp, len, out textRun, out charFormat);

			// An index outside the table, negative ones included, gives Color.Empty.
			if (charFormat.textColor >= 0 && charFormat.textColor < m_colors.Count)
				return (Color.FromArgb(m_colors[charFormat.textColor]));
			return (Color.Empty);
		}

        /// <summary>
        /// Sets the text color.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <param name="color">Color</param>
        public void SetTextColor(int cp, int len, Color color)
		{
			int styleIndex;
			PropertyList mod = new PropertyList();
			int count = m_colors.Count;
			Color noColor = Color.Black;
			// An empty table first receives black at index 0. The requested color is then merged,
			// reusing any existing entry. From an empty table, Red ends up at index 1, while Black
			// reuses index 0.
			if (count == 0) ExternalMergeColor(noColor, out styleIndex);

			ExternalMergeColor(color, out styleIndex);
			mod.SetTextColor(unchecked((short)styleIndex));

			if (!m_textRuns.Format(cp, len, mod, out styleIndex))
            {
			    m_textRuns.FormatEx(cp, len, mod, styleIndex);
            }
            ResetCachedData();
		}

        /// <summary>
        /// Sets the character offset.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <param name="offset">Offset</param>
        public void SetCharOffset(int cp, int len, float offset)
        {
            const float min_position = -20f;
            const float max_position = 20f;
            if (offset < min_position) offset = min_position;
            if (offset > max_position) offset = max_position;
            int styleIndex;
			PropertyList mod = new PropertyList();
            // The offset is clamped to ±20 and stored multiplied by 72, so 1.5 becomes 108;
            // GetCharOffset divides by 72 and returns 1.5.
            mod.SetVPosition(unchecked((short)(offset * 72)));
			
			// Apart from absolutes we can just provide a pointer to mods, thus
			// Saving the trouble of having to merge in the form actually.
			if (!m_textRuns.Format(cp, len, mod, out styleIndex))
            {
			    m_textRuns.FormatEx(cp, len, mod, styleIndex);
            }
            ResetCachedData();
		}

        /// <summary>
        /// Gets the character offset.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <returns>Result</returns>
        public float GetCharOffset(int cp, int len)
        {
            TextRun textRun;
			CharacterProperties charFormat;
			GetCharFormatAndTextRun (cp, len, out textRun, out charFormat);
			return unchecked ((float)charFormat.vPosition / 72);
		}

        /// <summary>
        /// Sets the protected.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <param name="bProtect">B Protect</param>
        public void SetProtected(int cp, int len, bool bProtect)
        {
            int styleIndex;
			PropertyList mod = new PropertyList();
			mod.SetProtect(bProtect);
			// Apart from absolutes we can just provide a pointer to mods, thus
			// Saving the trouble of having to merge in the form actually.
			if (!m_textRuns.Format(cp, len, mod, out styleIndex))
            {
                m_textRuns.FormatEx(cp, len, mod, styleIndex);
            }
            ResetCachedData();
        }

        /// <summary>
        /// Gets the protected.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <returns>Result</returns>
        public bool GetProtected(int cp, int len)
        {
            TextRun textRun;
			CharacterProperties charFormat;
			GetCharFormatAndTextRun (cp, len, out textRun, out charFormat);

			return (charFormat.bProtect);
        }

        /// <summary>
        /// Gets the color of the text back.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <returns>Text Color</returns>
        public Color GetTextBackColor(int cp, int len)
		{
			TextRun textRun;
			CharacterProperties charFormat;
			GetCharFormatAndTextRun (cp, len, out textRun, out charFormat);

			if (charFormat.backColor >= 0 && charFormat.backColor < m_colors.Count)
				return (Color.FromArgb(m_colors[charFormat.backColor]));
			return (Color.Empty);
		}

        /// <summary>
        /// Sets the color of the text back.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <param name="color">Color</param>
        public void SetTextBackColor(int cp, int len, Color color)
		{
			int styleIndex;
			PropertyList mod = new PropertyList();
			int count = m_colors.Count;
			Color noColor = Color.Black;

			if (count == 0) ExternalMergeColor (noColor, out styleIndex);
			// Black is swapped for ARGB(1,1,1) before merging. From an empty table, black itself
			// lands at index 0 and the background gets index 1 with that near-black value.
			if (color == Color.Black)
			{
				// documentation says we set to red=1 to indicate no-color
				color = Color.FromArgb(1, 1, 1);
			}
			ExternalMergeColor (color, out styleIndex);
			mod.SetBackColor(unchecked((short)styleIndex));
			// Apart from absolutes we can just provide a pointer to mods, thus
			// Saving the trouble of having to merge in the form actually.
			if (!m_textRuns.Format(cp, len, mod, out styleIndex))
            {
			    m_textRuns.FormatEx(cp, len, mod, styleIndex);
            }
            ResetCachedData();
		}

        /// <summary>
        /// Gets the name of the font.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <returns>Font Name</returns>
        public string GetFontName(int cp, int len)
		{
			TextRun textRun;
			CharacterProperties charFormat;
			GetCharFormatAndTextRun (cp, len, out textRun, out charFormat);

			if (m_fontTable != null && charFormat.iFontIndex >= 0 &&
				charFormat.iFontIndex < m_fontTable.Count)
			{
				FontInfo2 fontEntry = m_fontTable[charFormat.iFontIndex];
				return (fontEntry.m_faceName);
			}
			return (null);
        }

        /// <summary>
        /// Sets the name of the font.
        /// </summary>
        /// <param name="cp">CP</param>
        /// <param name="len">Length</param>
        /// <param name="fontName">Font Name</param>
        public void SetFontName(int cp, int len, string fontName)
		{
			// Resolves the format at cp and points it at a font with this name and SYMBOL_CHARSET,
			// creating that entry if needed. The format then goes through SyncCharFormat, which
			// records in m_selMod only the differences from the selection format and adopts the
			// new one as the selection format. That list is then applied to cp..cp+len.
			TextRun textRun = m_textRuns.FindTextRun(cp);
			ParagraphList.ParagraphEntry para = m_papList.GetPap(cp);
			CharacterProperties fileDefaultCHP = m_styleSheet[para.m_styleIndex].m_pap.m_chp;
			CharacterProperties charFormat;
			if (textRun == null || cp < textRun.Start)
			{
				charFormat = new CharacterProperties();
				fileDefaultCHP.CopyTo(charFormat);
			}
			else
			{
				charFormat = m_textRuns.GetCachedChp(fileDefaultCHP, textRun);
			}
            //replace by the given symbol font since current one doesn’t support required symbol
			int fontIndex = FindFontEntry(fontName, SYMBOL_CHARSET);
			if (fontIndex == -1)
			{
                //create new font entry
				FontInfo2 fontEntry = new FontInfo2
				{
					charSet = SYMBOL_CHARSET,
					fontfamily = 0,
					m_faceName = fontName,
					pitch = 0
				};
				if (m_fontTable == null)
					m_fontTable = new List<FontInfo2>();
				m_fontTable.Add(fontEntry);
				fontIndex = m_fontTable.Count -1;
            }

            charFormat.iFontIndex = unchecked((short)fontIndex);
			// now apply this to selection
			
			SyncCharFormat (charFormat);
			int styleIndex;
			// When Format refuses the list, it is rebuilt relative to the paragraph style at cp
			// before FormatEx.
			if (!m_textRuns.Format(cp, len, m_selMod, out styleIndex))
            {
                CreateOptimizedModList(cp, m_selMod);
                m_textRuns.FormatEx(cp, len, m_selMod, styleIndex);
            }
            ResetCachedData();
        }

        #endregion

        /// <summary>
        /// Gets the text run count.
        /// </summary>
        /// <returns>Result</returns>
        internal int T_GetTextRunCount()
        {
            return m_textRuns.Count;
        }

        /// <summary>
        /// Gets the lines.
        /// </summary>
        /// <returns>Lines</returns>
        internal ArrayList T_GetLines()
        {
            // The lines are copied into a new ArrayList; the result is null before the first
            // layout.
            if (m_formatter != null)
                return new ArrayList(m_formatter.Lines);
            return null;
        }

		/// <summary>
		/// This method is used internally by the unit tests only.
		/// </summary>
		internal void T_Format(float documentWidth)
		{
			// Lays out at once without clearing m_bNeedFormatting, so the next ReformatOnDemand
			// still formats again if content had changed.
			ReFormatDocument(GrapeCity.QuaveRen.Core.Document.DeviceInfo.Default, documentWidth);
		}

		/// <summary>
		/// This method is used internally by the unit tests only. This method is
		/// excluded from the standard document interface used to provide consistency across 
		/// different product specific document implementations.
		/// </summary>
		/// <returns></returns>
		internal TableList T_GetTableList()
		{
			return m_TableList;
		}

		/// <summary>
		/// This method is used internally by the unit tests only. This method is
		/// excluded from the standard document interface used to provide consistency across 
		/// different product specific document implementations.
		/// </summary>
		/// <returns></returns>
		internal PropertyList T_GetTextRunModifierList(int textRunIndex)
		{
			return (m_textRuns[textRunIndex].m_mods);
		}

		/// <summary>
		/// This method is used internally by the unit tests only. This method is
		/// excluded from the standard document interface used to provide consistency across 
		/// different product specific document implementations.
		/// </summary>
		/// <returns></returns>
		internal string T_GetTextRunText(int textRunIndex)
		{
			TextRun textRun = m_textRuns[textRunIndex];
			return(GetText(textRun.Start, textRun.Len));
        }

        #region *Dispose method
        /// <summary>
        /// Clone this instance
        /// </summary>        
        public IRichText Clone()
        {
            // The constructor builds a fresh empty document, and each structure is then replaced
            // by a copy of this one's, with pictures and fonts copied item by item. The RTF cache
            // is not copied, so the clone regenerates RTF on its first read.
            RichTextDocument clone = new RichTextDocument();
            clone.m_dop = (DocumentSettings)this.m_dop.Clone();
            clone.m_textRuns = (TextRunList)this.m_textRuns.Clone();
            clone.m_papList = (ParagraphList)this.m_papList.Clone();
            clone.m_styleSheet = (StyleSheet)this.m_styleSheet.Clone();
            clone.m_text = (TextBuffer)this.m_text.Clone();
            clone.m_selMod = (PropertyList)this.m_selMod.Clone();
            clone.m_pictureTable = (PictureTable)this.m_pictureTable.Clone();
            clone.m_selCharFormat = (CharacterProperties)this.m_selCharFormat.Clone();
            clone.m_colors = new List<int>(this.m_colors);
            clone.m_curPos = this.m_curPos;
            clone.m_bCharFormatPending = this.m_bCharFormatPending;
            clone.m_fontTable = CloneList(this.m_fontTable);
            clone.m_Table = this.m_Table != null ? (ReportTable)this.m_Table.Clone() : null;
            clone.m_TableList = this.m_TableList != null ? (TableList)this.m_TableList.Clone() : null;
            clone._fieldsUpdated = this._fieldsUpdated;
            clone.EnableFields = this.EnableFields;
            clone.m_prevFormatWidth = this.m_prevFormatWidth;
            // Because the previous width is copied and m_bNeedFormatting starts false in the
            // clone, the clone renders with this engine copy until something marks it stale.
            clone.m_formatter = this.m_formatter != null ? (LayoutEngine)this.m_formatter.Clone() : null;
            clone.m_fields = CloneList(this.m_fields);
            clone.m_hyperlinks = new List<string>(this.m_hyperlinks);
            return clone;
        }

        private static List<T> CloneList<T>(IList<T> list) where T : ICloneable
        {
            // A null list stays null; each item is copied through its own Clone.
            if (list == null)
                return null;
            var items = new List<T>(list.Count);
            foreach (var item in list)
            {
                items.Add((T)item.Clone());
            }
            return items;
        }

        /// <summary>
        /// Determine Codepage from FontIndex
        /// </summary>
        /// <param name="fontIndex"></param>
        internal int GetCodePage(int fontIndex)
        {
            if(m_fontTable != null)
            {
                if (m_fontTable.Count != 0)
                {
                    if (fontIndex >= 0 && fontIndex < m_fontTable.Count)
                    {
                        FontInfo2 entry = m_fontTable[fontIndex];
                        // Charset 1 and SYMBOL_CHARSET return the same fixed code page that serves
                        // as the fallback for a missing table, an empty one or an out-of-range
                        // index. Other charsets go through the decoder's mapping.
                        if (entry.charSet == 1)
                        {
                            return 932;
                        }
                        if (entry.charSet == SYMBOL_CHARSET)
                        {
                            return 932;
                        }
                        return (RtfDecoder.GetCodePageFromCharSet(entry.charSet));
                    }
                    return 932;
                }
            }
            return 932;
        }

        public void Dispose()
        {
            // Disposes the picture images and clears the table list; the text and the other lists
            // remain as they are.
            if (m_pictureTable != null)
            {
                m_pictureTable.Cleanup();
            }
			if (this.m_TableList != null)
			{
				this.m_TableList.Clear();
			}
        }
		#endregion
    }
}
