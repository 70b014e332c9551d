/*
 * Models cell formatting and named-style inheritance for a spreadsheet. It holds per-cell format
 * state as nullable values, an image that round-trips between raw bytes and a base64 data URL, a
 * set of cell-control overrides, and named styles. StyleOverride keeps a features bitmask that
 * records which of its values are set, and every merge and comparison reads that mask.
 * NamedStyle.Resolve gathers a style's basedOn chain from a shared dictionary and fills its own
 * format, number format and overrides from each base in turn. ImageSource2 serves as an override's
 * background image and takes part in that override's equality by content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Stores cell formatting as nullable values, where null means the value is not specified. The
    /// properties are plain pass-throughs with no validation, so any range rules live with callers.
    /// </summary>
    internal class CellFormatState
    {
        private int? outlineLevel;

        private int? indentLevel;

        private CellAlignment2 formatStyle;

        private CellProtection borderInfo;

        private int? textRotation;

        private bool? isBold;

        private bool? isItalic;

        private bool? isUnderline;

        private bool? isStrikethrough;

        private bool? isWrapText;

        private bool? isShrinkToFit;

        private bool? isLocked;

        private bool? isHidden;

        private bool? isMerged;

        private bool? isQuotePrefix;

        private bool? isJustified;

        private bool? isDistributed;

        private int? fontWeight;

        private double? fontScale;

        private int? leftBorderStyle;

        private int? rightBorderStyle;

        private int? topBorderStyle;

        private int? bottomBorderStyle;

        private int? diagonalBorderStyle;

        private int? horizontalAlignment;

        private int? verticalAlignment;

        private int? readingOrder;

        private int? patternType;

        private int? fillPattern;

        private int? leftBorderColor;

        private int? rightBorderColor;

        private int? topBorderColor;

        private int? bottomBorderColor;

        private int? diagonalBorderColor;

        private int? indentOffset;

        private readonly bool isReadOnly;

        public int? OutlineLevel
        {
            get { return outlineLevel; }
            set { outlineLevel = value; }
        }

        public int? IndentLevel
        {
            get { return indentLevel; }
            set { indentLevel = value; }
        }

        public CellAlignment2 FormatStyle
        {
            get { return formatStyle; }
            set { formatStyle = value; }
        }

        /// <summary>
        /// Returns a reference to the field rather than a copy, so callers can change it in place
        /// or assign through it. There is no setter.
        /// </summary>
        public ref CellProtection BorderInfo
        {
            get { return ref borderInfo; }
        }

        public int? TextRotation
        {
            get { return textRotation; }
            set { textRotation = value; }
        }

        public bool? IsBold
        {
            get { return isBold; }
            set { isBold = value; }
        }

        public bool? IsItalic
        {
            get { return isItalic; }
            set { isItalic = value; }
        }

        public bool? IsUnderline
        {
            get { return isUnderline; }
            set { isUnderline = value; }
        }

        public bool? IsStrikethrough
        {
            get { return isStrikethrough; }
            set { isStrikethrough = value; }
        }

        public bool? IsWrapText
        {
            get { return isWrapText; }
            set { isWrapText = value; }
        }

        public bool? IsShrinkToFit
        {
            get { return isShrinkToFit; }
            set { isShrinkToFit = value; }
        }

        public bool? IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        public bool? IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }

        public bool? IsMerged
        {
            get { return isMerged; }
            set { isMerged = value; }
        }

        public bool? IsQuotePrefix
        {
            get { return isQuotePrefix; }
            set { isQuotePrefix = value; }
        }

        public bool? IsJustified
        {
            get { return isJustified; }
            set { isJustified = value; }
        }

        public bool? IsDistributed
        {
            get { return isDistributed; }
            set { isDistributed = value; }
        }

        public int? FontWeight
        {
            get { return fontWeight; }
            set { fontWeight = value; }
        }

        public double? FontScale
        {
            get { return fontScale; }
            set { fontScale = value; }
        }

        public int? LeftBorderStyle
        {
            get { return leftBorderStyle; }
            set { leftBorderStyle = value; }
        }

        public int? RightBorderStyle
        {
            get { return rightBorderStyle; }
            set { rightBorderStyle = value; }
        }

        public int? TopBorderStyle
        {
            get { return topBorderStyle; }
            set { topBorderStyle = value; }
        }

        public int? BottomBorderStyle
        {
            get { return bottomBorderStyle; }
            set { bottomBorderStyle = value; }
        }

        public int? DiagonalBorderStyle
        {
            get { return diagonalBorderStyle; }
            set { diagonalBorderStyle = value; }
        }

        public int? HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set { horizontalAlignment = value; }
        }

        public int? VerticalAlignment
        {
            get { return verticalAlignment; }
            set { verticalAlignment = value; }
        }

        public int? ReadingOrder
        {
            get { return readingOrder; }
            set { readingOrder = value; }
        }

        public int? PatternType
        {
            get { return patternType; }
            set { patternType = value; }
        }

        public int? FillPattern
        {
            get { return fillPattern; }
            set { fillPattern = value; }
        }

        public int? LeftBorderColor
        {
            get { return leftBorderColor; }
            set { leftBorderColor = value; }
        }

        public int? RightBorderColor
        {
            get { return rightBorderColor; }
            set { rightBorderColor = value; }
        }

        public int? TopBorderColor
        {
            get { return topBorderColor; }
            set { topBorderColor = value; }
        }

        public int? BottomBorderColor
        {
            get { return bottomBorderColor; }
            set { bottomBorderColor = value; }
        }

        public int? DiagonalBorderColor
        {
            get { return diagonalBorderColor; }
            set { diagonalBorderColor = value; }
        }

        public int? IndentOffset
        {
            get { return indentOffset; }
            set { indentOffset = value; }
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        /// <summary>
        /// Returns false only when all of these hold: the format style is null or has no applied
        /// flags; merged, quote prefix, hidden, locked, distributed, justified and strikethrough
        /// are not true; text rotation, outline level, indent level and left border colour are null
        /// or zero; BorderInfo.Modified is zero; and the diagonal border colour is null or zero.
        /// Any one of them set gives true. Bold, italic, underline, wrap, shrink, font, alignment,
        /// fill and the other border fields are not examined.
        /// </summary>
        public bool IsDefaultFormat()
        {
            if (this.FormatStyle == null || this.FormatStyle.AppliedFlags == 0)
            {
                if (this.IsMerged != true)
                {
                    if (this.IsQuotePrefix != true)
                    {
                        if (this.IsHidden != true)
                        {
                            if (this.IsLocked != true)
                            {
                                if (this.IsDistributed != true)
                                {
                                    if (this.IsJustified != true)
                                    {
                                        // GetValueOrDefault maps null to 0, so an unset rotation
                                        // and an explicit 0 are treated alike here. The same holds
                                        // for the similar checks below.
                                        if (this.TextRotation.GetValueOrDefault() == 0)
                                        {
                                            if (this.OutlineLevel.GetValueOrDefault() == 0)
                                            {
                                                if (this.IndentLevel.GetValueOrDefault() == 0)
                                                {
                                                    if (this.LeftBorderColor.GetValueOrDefault() == 0 && this.BorderInfo.Modified == 0)
                                                    {
                                                        if (this.IsStrikethrough != true)
                                                        {
                                                            // This is reached only when every earlier check
                                                            // passed, so the result rests on this one field. A
                                                            // DiagonalBorderColor of 5 gives true; null or 0
                                                            // gives false.
                                                            return this.DiagonalBorderColor.GetValueOrDefault() != 0;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        public CellFormatState()
        {
        }
    }

    /// <summary>
    /// Holds an image either as a raw source string or as bytes. The format and MIME type are
    /// recomputed from the bytes on each access rather than stored.
    /// </summary>
    internal class ImageSource2 : ICloneable, IEquatable<ImageSource2>
    {
        private string rawSource;

        private byte[] bytes;

        public string RawSource
        {
            get { return rawSource; }
            set { rawSource = value; }
        }

        /// <summary>
        /// Runs signature detection on every read, so replacing Bytes changes the reported format
        /// at once.
        /// </summary>
        public PictureFormat Format
        {
            get { return this.DetectFormat(); }
        }

        public byte[] Bytes
        {
            get { return bytes; }
            set { bytes = value; }
        }

        /// <summary>
        /// When only bytes are present, the getter builds a base64 data URL. When a raw source
        /// exists it wins, even if bytes are also set. The setter goes through ParseSource, so
        /// depending on the string it sets either rawSource or bytes, not both.
        /// </summary>
        public string Source
        {
            get
            {
                if (rawSource == null && Bytes != null)
                {
                    return GetUrl();
                }

                return rawSource;
            }
            set { ParseSource(value); }
        }

        /// <summary>
        /// Compares the leading bytes against one signature per format in a fixed order, and the
        /// first match wins. Null, or fewer than five bytes, is reported as unsupported before any
        /// check. Only when no signature matches is the whole buffer parsed as XML to look for an
        /// SVG root.
        /// </summary>
        private PictureFormat DetectFormat()
        {
            if (bytes == null || bytes.Length < 5)
            {
                return PictureFormat.NOTSUPPORT;
            }

            byte[] b = bytes;
            //png
            if (b[0] == 137 && b[1] == 80 && b[2] == 78 && b[3] == 71)
            {
                return PictureFormat.PNG;
            }
            //jpg
            if (b[0] == 255 && b[1] == 216)
            {
                // Both JPEG results share the same two-byte prefix; the third byte decides which
                // one is returned.
                if (b[2] == 255)
                {
                    return PictureFormat.JPEG;
                }
                else
                {
                    return PictureFormat.JPG;
                }
            }

            //gif
            if (b[0] == 71 && b[1] == 73 && b[2] == 70 && b[3] == 56)
            {
                return PictureFormat.GIF;
            }
            //ico
            if (b[0] == 0 && b[1] == 0 && b[2] == 1 && b[3] == 0)
            {
                return PictureFormat.ICO;
            }
            //emf
            if (b[0] == 1 && b[1] == 0)
            {
                return PictureFormat.EMF;
            }
            //wmf
            if (b[0] == 215 && b[1] == 205)
            {
                return PictureFormat.WMF;
            }

            // Parsing is the costliest check, so it runs last and only for buffers that matched
            // none of the signatures above.
            if (IsSvgImage(b))
            {
                return PictureFormat.SVG;
            }

            return PictureFormat.NOTSUPPORT;
        }

        /// <summary>
        /// Decodes the whole buffer as UTF-8 and loads it as XML; the root element's name,
        /// lowercased, must be exactly "svg". Name includes any prefix, so a root written as
        /// "x:svg" does not match. Any exception from decoding or parsing, including a document
        /// with no root element, yields false.
        /// </summary>
        private static bool IsSvgImage(byte[] buffer)
        {
            try
            {
                string s = System.Text.Encoding.UTF8.GetString(buffer);
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With the resolver set to null, LoadXml does not resolve external entities or
                // DTDs that the content refers to.
                doc.XmlResolver = null;
                doc.LoadXml(s);
                return "svg".Equals(doc.DocumentElement.Name.ToLower());
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Unrecognised formats map to an empty string, which leaves the data URL with an empty
        /// media type.
        /// </summary>
        private string GetMimeType()
        {
            switch (Format)
            {
                case PictureFormat.PNG:
                    return "image/png";
                case PictureFormat.JPEG:
                    return "image/jpeg";
                case PictureFormat.JPG:
                    return "image/jpg";
                case PictureFormat.GIF:
                    return "image/gif";
                case PictureFormat.SVG:
                    return "image/svg+xml";
                case PictureFormat.ICO:
                    return "image/x-icon";
                case PictureFormat.EMF:
                    return "image/x-emf";
                case PictureFormat.WMF:
                    return "image/x-wmf";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Example: Bytes {1, 2, 3} is shorter than five bytes, so the format is unsupported and
        /// the result is "data:;base64,AQID". Source calls this only when rawSource is null and
        /// bytes are set.
        /// </summary>
        private string GetUrl()
        {
            string type = GetMimeType();
            return "data:" + type + ";" + "base64," + Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Only EMF, WMF and unrecognised bytes are excluded. An image with a raw source but no
        /// bytes reports unsupported, so it is not renderable.
        /// </summary>
        public bool IsRenderable()
        {
            PictureFormat format = this.Format;
            if (format == PictureFormat.EMF || format == PictureFormat.WMF || format == PictureFormat.NOTSUPPORT)
            {
                return false;
            }

            return true;
        }

        public bool HasRawSource
        {
            get { return rawSource != null; }
        }

        /// <summary>
        /// Null or empty input returns without touching either field.
        /// </summary>
        public void ParseSource(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // A value with no comma, or without "base64", is kept as a plain raw source. Anything
            // else is decoded as base64 after the last comma: "data:image/png;base64,iVBO" decodes
            // "iVBO". In that case rawSource is left unchanged. An invalid payload makes Convert
            // throw FormatException.
            if (url.LastIndexOf(",", StringComparison.Ordinal) == -1 || !url.Contains("base64"))
            {
                rawSource = url;
                return;
            }

            // The test above is a plain substring search, so any string containing both a comma
            // and "base64" anywhere takes this decode path, not only a data URL. The decoded array
            // replaces bytes wholesale.
            int i = url.LastIndexOf(",", StringComparison.Ordinal);
            bytes = Convert.FromBase64String(url.Substring(i + 1));
        }

        /// <summary>
        /// The clone gets its own copy of the byte array, so changing bytes in either object leaves
        /// the other alone. The string is shared, which is harmless because strings are immutable.
        /// </summary>
        public object Clone()
        {
            ImageSource2 img = (ImageSource2) this.MemberwiseClone();
            if (this.bytes != null)
            {
                img.bytes = (byte[]) this.bytes.Clone();
            }

            if (this.rawSource != null)
            {
                img.rawSource = (string) this.rawSource;
            }

            return img;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ImageSource2);
        }

        /// <summary>
        /// Both the raw source and the byte contents must match. Two null arrays are equal, but
        /// null and an empty array are not.
        /// </summary>
        public bool Equals(ImageSource2 other)
        {
            if (other == null || rawSource != other.rawSource)
            {
                return false;
            }

            if (bytes == null || other.bytes == null)
            {
                return bytes == other.bytes;
            }

            return bytes.SequenceEqual(other.bytes);
        }

        public override int GetHashCode()
        {
            var hashCode = 735081210;
            // The byte array is hashed by content, so two equal-content copies hash alike, as
            // Equals requires.
            hashCode = hashCode * -1521134295 + (bytes == null ? 0 : ((System.Collections.IStructuralEquatable) bytes).GetHashCode(EqualityComparer<byte>.Default));
            // Only whether a raw source exists feeds the hash, not its text. Objects that are
            // equal under Equals have the same raw source, so they get the same flag.
            return hashCode * -1521134295 + HasRawSource.GetHashCode();
        }
    }

    internal partial class StyleOverride : ICloneable, ICollectionList<StyleOverride>, IEquatable<StyleOverride>
    {
        /// <summary>
        /// Each value field below counts as set only when its CellControlFlags bit is on in
        /// features; isEnabled is paired with the ShowEllipsis bit. Merge, the fill and overwrite
        /// paths, Intersects and Subsumes all consult that mask rather than the field values.
        /// </summary>
        private bool isEnabled;

        private List<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> cellButtons;

        private List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2> dropDowns;

        private string waterMark;

        private string cellPadding;

        private GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect labelData;

        private GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.IWorksheetStyleData worksheetOverlay;

        private List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule> decorations;

        private List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags> masks;

        private ImageSource2 backgroundImage;

        private BackgroundImageLayout imageLayout;

        /// <summary>
        /// Bitmask of which properties this override actually specifies. ApplyDefaults rebuilds it
        /// from the fields, and ClearFeatures or SetAllFeatures replace it wholesale.
        /// </summary>
        private CellControlFlags features;

        public GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.IWorksheetStyleData WorksheetOverlay
        {
            get { return worksheetOverlay; }
            set { worksheetOverlay = value; }
        }

        public List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule> Decorations
        {
            get { return decorations; }
            set { decorations = value; }
        }

        public List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags> Masks
        {
            get { return masks; }
            set { masks = value; }
        }

        public BackgroundImageLayout ImageLayout
        {
            get { return imageLayout; }
            set { imageLayout = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public bool ShowTip
        {
            get { return showTip; }
            set { showTip = value; }
        }

        public bool TabStop
        {
            get { return this.tabStop; }
            set { this.tabStop = value; }
        }

        public CellControlFlags Features
        {
            get { return features; }
            set { features = value; }
        }

        public List<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> CellButtons
        {
            get { return this.cellButtons; }
            set { this.cellButtons = value; }
        }

        public List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2> DropDowns
        {
            get { return dropDowns; }
            set { dropDowns = value; }
        }

        public string WaterMark
        {
            get { return waterMark; }
            set { waterMark = value; }
        }

        public string CellPadding
        {
            get { return cellPadding; }
            set { cellPadding = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect LabelData
        {
            get { return labelData; }
            set { labelData = value; }
        }

        internal ImageSource2 BackgroundImage
        {
            get { return backgroundImage; }
            set { backgroundImage = value; }
        }

        /// <summary>
        /// Buttons, drop-downs and label data are deep-cloned. The background image is shared by
        /// reference. Decorations and masks are copied into new lists; features, showTip, tabStop
        /// and worksheetOverlay are copied as they are.
        /// </summary>
        public object Clone()
        {
            StyleOverride a = new StyleOverride();
            a.isEnabled = this.isEnabled;
            if (this.cellButtons != null)
            {
                a.cellButtons = this.cellButtons.ConvertAll((b) => b.Clone());
            }

            if (this.dropDowns != null)
            {
                a.dropDowns = this.dropDowns.ConvertAll((b) => b.Clone());
            }

            if (!String.IsNullOrEmpty(waterMark))
            {
                a.waterMark = this.waterMark;
            }

            if (!String.IsNullOrEmpty(cellPadding))
            {
                a.cellPadding = this.cellPadding;
            }

            if (this.labelData != null)
            {
                a.labelData = this.labelData.Clone();
            }

            if (this.backgroundImage != null)
            {
                a.backgroundImage = this.backgroundImage;
            }

            a.imageLayout = this.imageLayout;
            a.showTip = this.showTip;
            a.tabStop = this.tabStop;
            a.features = this.features;
            a.worksheetOverlay = this.worksheetOverlay;
            if (this.decorations != null)
            {
                a.decorations = new List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule>(this.decorations);
            }

            if (this.masks != null)
            {
                a.masks = new List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags>(this.masks);
            }

            return a;
        }

        /// <summary>
        /// Compares the values but not the features mask. worksheetOverlay is compared by
        /// reference, and the background image through ImageSource2.Equals. The typed Equals
        /// overload adds the mask check.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is StyleOverride))
            {
                return false;
            }

            var other = (StyleOverride) obj;
            return isEnabled == other.isEnabled
                   && showTip == other.showTip
                   && worksheetOverlay == other.worksheetOverlay
                   && this.tabStop == other.tabStop
                   && SequenceComparison.SequenceEqual<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData>(this.cellButtons, other.cellButtons)
                   && SequenceComparison.SequenceEqual<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2>(dropDowns, other.dropDowns)
                   && (cellPadding == other.cellPadding || cellPadding != null && cellPadding.Equals(other.cellPadding))
                   && (waterMark == other.waterMark || waterMark != null && waterMark.Equals(other.waterMark))
                   && (labelData == other.labelData || labelData != null && labelData.Equals(other.labelData))
                   && object.Equals(backgroundImage, other.backgroundImage)
                   && SequenceComparison.SequenceEqual<GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule>(decorations, other.decorations)
                   && SequenceComparison.SequenceEqual<GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags>(masks, other.masks)
                   && imageLayout == other.imageLayout;
        }

        /// <summary>
        /// Each list contributes only its Count, or -1 when null, and worksheetOverlay contributes
        /// its identity hash to match the reference comparison in Equals. Element contents are left
        /// to Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 31 + isEnabled.GetHashCode();
            hash = hash * 31 + showTip.GetHashCode();
            hash = hash * 31 + this.tabStop.GetHashCode();
            hash = hash * 31 + (this.cellButtons == null ? -1 : this.cellButtons.Count);
            hash = hash * 31 + (dropDowns == null ? -1 : dropDowns.Count);
            hash = hash * 31 + (labelData == null ? 0 : labelData.GetHashCode());
            hash = hash * 31 + (waterMark == null ? 0 : waterMark.GetHashCode());
            hash = hash * 31 + (cellPadding == null ? 0 : cellPadding.GetHashCode());
            hash = hash * 31 + (decorations == null ? -1 : decorations.Count);
            hash = hash * 31 + (masks == null ? -1 : masks.Count);
            hash = hash * 31 + (backgroundImage == null ? 0 : backgroundImage.GetHashCode());
            hash = hash * 31 + imageLayout.GetHashCode();
            hash = hash * 31 + RuntimeHelpers.GetHashCode(worksheetOverlay);
            return hash;
        }

        public void ClearFeatures()
        {
            features = CellControlFlags.None;
        }

        public void SetAllFeatures()
        {
            features = CellControlFlags.All;
        }

        public bool HasAllFeatures()
        {
            return features == CellControlFlags.All;
        }

        /// <summary>
        /// Trims this override to what it holds beyond other: features that other sets to the same
        /// value are dropped.
        /// </summary>
        public bool Intersects(StyleOverride other)
        {
            return CompareFeatures(other, false);
        }

        /// <summary>
        /// Trims this override to the features other also sets with the same value; everything else
        /// is dropped.
        /// </summary>
        public bool Subsumes(StyleOverride other)
        {
            return CompareFeatures(other, true);
        }

        /// <summary>
        /// As the other styles' Intersects/Subsumes: only features set here are examined; a feature
        /// "differs" when other does not set it or holds another value (compared as Equals does);
        /// subsume clears differing features, intersect clears matching ones. Returns true if any
        /// feature was cleared.
        /// </summary>
        private bool CompareFeatures(StyleOverride other, bool subsume)
        {
            bool changed = false;
            // Steps through single-bit values by doubling, from ShowEllipsis up to ImageLayout, so
            // the loop visits every bit between them. Example: this override sets ShowTip and
            // TabStop, and other sets only ShowTip with the same value. Subsumes clears TabStop,
            // Intersects clears ShowTip, and both return true.
            for (var flag = CellControlFlags.ShowEllipsis; flag <= CellControlFlags.ImageLayout; flag = (CellControlFlags)((int)flag << 1))
            {
                if ((features & flag) != flag)
                {
                    continue;
                }

                // The flag check short-circuits, so values are compared only when other has the
                // feature.
                bool differs = (other.features & flag) != flag || !HasSameValue(other, flag);
                if (subsume ? differs : !differs)
                {
                    features &= ~flag;
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Any flag not listed falls to the default branch and compares imageLayout. The two
        /// strings use string ==, which compares their text.
        /// </summary>
        private bool HasSameValue(StyleOverride other, CellControlFlags flag)
        {
            switch (flag)
            {
                case CellControlFlags.ShowEllipsis: return isEnabled == other.isEnabled;
                case CellControlFlags.ShowTip: return showTip == other.showTip;
                case CellControlFlags.TabStop: return tabStop == other.tabStop;
                case CellControlFlags.CellButtons: return SequenceComparison.SequenceEqual<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData>(cellButtons, other.cellButtons);
                case CellControlFlags.DropDowns: return SequenceComparison.SequenceEqual<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2>(dropDowns, other.dropDowns);
                case CellControlFlags.LableData: return labelData == other.labelData || labelData != null && labelData.Equals(other.labelData);
                case CellControlFlags.WaterMark: return waterMark == other.waterMark;
                case CellControlFlags.CellPadding: return cellPadding == other.cellPadding;
                case CellControlFlags.Decoration: return SequenceComparison.SequenceEqual<GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule>(decorations, other.decorations);
                case CellControlFlags.BackgroundImage: return object.Equals(backgroundImage, other.backgroundImage);
                case CellControlFlags.Mask: return SequenceComparison.SequenceEqual<GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags>(masks, other.masks);
                default: return imageLayout == other.imageLayout;
            }
        }

        /// <summary>
        /// A null other, or one that specifies nothing, changes nothing, not even the mask. With
        /// overwrite true, other's set values replace this override's; with false, only gaps in
        /// this override are filled.
        /// </summary>
        public void Merge(StyleOverride other, bool overwrite = true)
        {
            if (other == null || other.features == CellControlFlags.None)
            {
                return;
            }

            if (overwrite)
            {
                this.MergeFrom(other);
            }
            else
            {
                this.FillMissingFrom(other);
            }
        }

        /// <summary>
        /// Discards the current mask and rebuilds it. The three booleans and the image layout are
        /// always marked set, and each reference-typed property only when its field is non-null, so
        /// an empty list or empty string still counts as set. Example: an override with only
        /// waterMark assigned ends with ShowEllipsis, ShowTip, TabStop, WaterMark and ImageLayout.
        /// </summary>
        public void ApplyDefaults()
        {
            features = CellControlFlags.None;
            features |= CellControlFlags.ShowEllipsis;
            features |= CellControlFlags.ShowTip;
            features |= CellControlFlags.TabStop;

            if (this.cellButtons != null)
            {
                features |= CellControlFlags.CellButtons;
            }

            if (this.dropDowns != null)
            {
                features |= CellControlFlags.DropDowns;
            }

            if (this.cellPadding != null)
            {
                features |= CellControlFlags.CellPadding;
            }

            if (this.waterMark != null)
            {
                features |= CellControlFlags.WaterMark;
            }

            if (this.labelData != null)
            {
                features |= CellControlFlags.LableData;
            }

            if (this.decorations != null)
            {
                features |= CellControlFlags.Decoration;
            }

            if (this.backgroundImage != null)
            {
                features |= CellControlFlags.BackgroundImage;
            }

            if (this.masks != null)
            {
                features |= CellControlFlags.Mask;
            }

            features |= CellControlFlags.ImageLayout;
        }

        public void ResetDefaults()
        {
            this.ApplyDefaults();
        }

        /// <summary>
        /// The masks must match exactly before the value comparison runs. So two overrides with
        /// equal values but different masks are unequal here, though Equals(object) accepts them.
        /// EqualityComparer&lt;StyleOverride&gt;.Default, which NamedStyle uses, goes through this
        /// overload.
        /// </summary>
        public bool Equals(StyleOverride other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.features != other.features)
            {
                return false;
            }

            return this.Equals((object) other);
        }

        /// <summary>
        /// Copies each value that other marks as set, then ORs other's mask into this one. Lists,
        /// label data and the background image are assigned by reference, so the two overrides then
        /// share those objects. Example: if other's mask is WaterMark and its waterMark is "x",
        /// this.waterMark becomes "x" and WaterMark joins this mask, leaving everything else.
        /// </summary>
        public void MergeFrom(StyleOverride other)
        {
            if ((other.features & CellControlFlags.CellPadding) == CellControlFlags.CellPadding)
            {
                this.cellPadding = other.cellPadding;
            }

            if ((other.features & CellControlFlags.ShowEllipsis) == CellControlFlags.ShowEllipsis)
            {
                this.isEnabled = other.isEnabled;
            }

            if ((other.features & CellControlFlags.ShowTip) == CellControlFlags.ShowTip)
            {
                this.showTip = other.showTip;
            }

            if ((other.features & CellControlFlags.LableData) == CellControlFlags.LableData)
            {
                this.labelData = other.labelData;
            }

            if ((other.features & CellControlFlags.CellButtons) == CellControlFlags.CellButtons)
            {
                this.cellButtons = other.cellButtons;
            }

            if ((other.features & CellControlFlags.TabStop) == CellControlFlags.TabStop)
            {
                this.tabStop = other.tabStop;
            }

            if ((other.features & CellControlFlags.DropDowns) == CellControlFlags.DropDowns)
            {
                this.dropDowns = other.dropDowns;
            }

            if ((other.features & CellControlFlags.WaterMark) == CellControlFlags.WaterMark)
            {
                this.waterMark = other.waterMark;
            }

            if ((other.features & CellControlFlags.Decoration) == CellControlFlags.Decoration)
            {
                this.decorations = other.decorations;
            }

            if ((other.features & CellControlFlags.BackgroundImage) == CellControlFlags.BackgroundImage)
            {
                this.backgroundImage = other.backgroundImage;
            }

            if ((other.features & CellControlFlags.Mask) == CellControlFlags.Mask)
            {
                this.masks = other.masks;
            }

            this.features |= other.features;
        }

        /// <summary>
        /// Copies each value this override does not mark as set, whether or not other marks it,
        /// then ORs other's mask in. A gap can therefore take other's unset value: if neither sets
        /// ShowTip, this.showTip takes other's value and ShowTip stays clear. References are shared
        /// as in MergeFrom.
        /// </summary>
        public void FillMissingFrom(StyleOverride other)
        {
            if ((this.features & CellControlFlags.CellPadding) != CellControlFlags.CellPadding)
            {
                this.cellPadding = other.cellPadding;
            }

            if ((this.features & CellControlFlags.ShowEllipsis) != CellControlFlags.ShowEllipsis)
            {
                this.isEnabled = other.isEnabled;
            }

            if ((this.features & CellControlFlags.ShowTip) != CellControlFlags.ShowTip)
            {
                this.showTip = other.showTip;
            }

            if ((this.features & CellControlFlags.LableData) != CellControlFlags.LableData)
            {
                this.labelData = other.labelData;
            }

            if ((this.features & CellControlFlags.CellButtons) != CellControlFlags.CellButtons)
            {
                this.cellButtons = other.cellButtons;
            }

            if ((this.features & CellControlFlags.TabStop) != CellControlFlags.TabStop)
            {
                this.tabStop = other.tabStop;
            }

            if ((this.features & CellControlFlags.DropDowns) != CellControlFlags.DropDowns)
            {
                this.dropDowns = other.dropDowns;
            }

            if ((this.features & CellControlFlags.WaterMark) != CellControlFlags.WaterMark)
            {
                this.waterMark = other.waterMark;
            }

            if ((this.features & CellControlFlags.Decoration) != CellControlFlags.Decoration)
            {
                this.decorations = other.decorations;
            }

            if ((this.features & CellControlFlags.BackgroundImage) != CellControlFlags.BackgroundImage)
            {
                this.backgroundImage = other.backgroundImage;
            }

            if ((this.features & CellControlFlags.Mask) != CellControlFlags.Mask)
            {
                this.masks = other.masks;
            }

            this.features |= other.features;
        }

        /// <summary>
        /// showTip and tabStop start true, so a fresh override reports true for both before
        /// anything is assigned.
        /// </summary>
        private bool showTip = true;

        private bool tabStop = true;

        public StyleOverride()
        {
        }
    }

    /// <summary>
    /// A style entry keyed by name in a dictionary, with an optional parent named by basedOnName.
    /// Resolve folds the parent chain into this entry's own fields.
    /// </summary>
    internal class NamedStyle
    {
        public StyleScope styleType;

        public CellFormat3 styleResult;

        public string styleName;

        public string basedOnName;

        public GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec numberFormat;

        public object userData;

        public StyleOverride overrides;

        /// <summary>
        /// Compares field by field. The overrides go through StyleOverride's typed Equals, so their
        /// feature masks must match too, and userData uses its own Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as NamedStyle;
            return other != null &&
                   styleType == other.styleType &&
                   EqualityComparer<CellFormat3>.Default.Equals(styleResult, other.styleResult) &&
                   styleName == other.styleName &&
                   basedOnName == other.basedOnName &&
                   EqualityComparer<GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec>.Default.Equals(numberFormat, other.numberFormat) &&
                   EqualityComparer<object>.Default.Equals(userData, other.userData) &&
                   EqualityComparer<StyleOverride>.Default.Equals(overrides, other.overrides);
        }

        public override int GetHashCode()
        {
            // Uses the same fields as Equals with their default comparers, so equal entries hash
            // alike.
            var hashCode = 167886438;
            hashCode = hashCode * -1521134295 + styleType.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<CellFormat3>.Default.GetHashCode(styleResult);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(styleName);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(basedOnName);
            hashCode =
                hashCode * -1521134295 + EqualityComparer<GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec>.Default.GetHashCode(numberFormat);
            hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(userData);
            hashCode = hashCode * -1521134295 + EqualityComparer<StyleOverride>.Default.GetHashCode(overrides);
            return hashCode;
        }

        /// <summary>
        /// Walks the collected bases in the order the dictionary enumerates them, merging each
        /// base's format into this one with overwrite false. styleResult, numberFormat and
        /// overrides are changed in place, so calling Resolve again merges into already resolved
        /// state. styleResult must be non-null, and the object returned is this entry's own
        /// styleResult.
        /// </summary>
        public CellFormat3 Resolve(Dictionary<string, NamedStyle> dic)
        {
            // Null means there is no base, and merging is skipped. An empty dictionary, which
            // results when the first parent is missing, has the same effect.
            Dictionary<string, NamedStyle> baseDic = GetBaseOnStyleDic(dic);
            if (baseDic != null)
            {
                foreach (var item in baseDic)
                {
                    styleResult.Merge(item.Value.styleResult, false);
                    // The first base that has a number format supplies it; later bases cannot
                    // replace it.
                    if (this.numberFormat == null)
                    {
                        this.numberFormat = item.Value.numberFormat;
                    }

                    // With no overrides of its own, the style takes a clone of the base's, which
                    // may be null. Once a clone is set, later bases take the else path.
                    if (this.overrides == null)
                    {
                        this.overrides = (StyleOverride) item.Value.overrides?.Clone();
                    }
                    else
                    {
                        // ApplyDefaults runs on both sides so the fill step knows which values are
                        // set. It also rewrites the base style's mask inside the shared
                        // dictionary.
                        this.overrides.ApplyDefaults();
                        item.Value.overrides?.ApplyDefaults();
                        this.overrides.Merge(item.Value.overrides, false);
                    }
                }
            }

            // Runs whether or not any base was merged.
            styleResult.ResetDefaults();
            return styleResult;
        }

        /// <summary>
        /// Follows basedOnName links through dic and collects each base under its styleName. It
        /// stops at a missing name, a base whose styleType is not NameStyle, a self-reference, a
        /// name already collected, or once the count exceeds 64, so at most 65 entries are
        /// gathered. Example: A based on B, B on C and C on B gives {B, C}, stopping when B comes
        /// round again.
        /// </summary>
        private Dictionary<string, NamedStyle> GetBaseOnStyleDic(Dictionary<string, NamedStyle> dic)
        {
            // Null here, unlike the empty dictionary below, tells Resolve there is no base at all.
            if (String.IsNullOrEmpty(this.basedOnName) || this.basedOnName == this.styleName)
            {
                return null;
            }

            Dictionary<string, NamedStyle> baseOnStyleDic = new Dictionary<string, NamedStyle>();
            NamedStyle current = this;
            while (baseOnStyleDic.Count <= 64
                   && !String.IsNullOrEmpty(current.basedOnName)
                   && current.basedOnName != current.styleName)
            {
                NamedStyle baseStyle;
                // A base of any other StyleScope ends the chain, even if it has its own
                // basedOnName.
                if (!dic.TryGetValue(current.basedOnName, out baseStyle) || baseStyle.styleType != StyleScope.NameStyle)
                {
                    break;
                }

                // A name seen before ends the walk instead of looping round the cycle.
                if (baseOnStyleDic.ContainsKey(baseStyle.styleName))
                {
                    break;
                }

                // Keyed by the base's own styleName, which is the name the cycle check above
                // tests.
                baseOnStyleDic.Add(baseStyle.styleName, baseStyle);
                current = baseStyle;
            }

            return baseOnStyleDic;
        }
    }
}
