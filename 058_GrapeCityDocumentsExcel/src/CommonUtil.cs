/*
 * Builds the pieces of a workbook package as nested parts: images, tree-shaped parts and package
 * entries, color and font text, and typed property values. MediaRegistry stores each distinct
 * image once, as a MediaPart inside a PackageEntry, and returns a "media/" link for it.
 * XmlPart.WriteXml writes a part in a fixed order: attributes, children, extras, then
 * relationships. While the children are written, one relationship id counter is passed from each
 * child to the next. ColorWriter and XmlWriterHelpers turn colors, fonts, cell ranges and
 * arbitrary values into strings or writer calls, which the parts use as they write themselves.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Reader;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Stores images by their content, so that the same bytes added twice share one link and one
    /// package entry.
    /// </summary>
    internal class MediaRegistry
    {
        /// <summary>
        /// Counts distinct images only, so the file names run image1, image2, and so on without
        /// gaps; an image that is already stored does not advance it.
        /// </summary>
        private int _imageCount = 0;
        /// <summary>
        /// Finding an image by content depends on the dictionary's ByteArrayComparer; a dictionary
        /// assigned through this setter without that comparer matches keys by array reference
        /// instead.
        /// </summary>
        public Dictionary<byte[], string> MediaPaths
        {
            get
            {
                return _Bytes2LinkMap;
            }
            set
            {
                _Bytes2LinkMap = value;
            }
        }

        public List<PackageEntry> Entries
        {
            get
            {
                return _Media;
            }
            set
            {
                _Media = value;
            }
        }

        /// <summary>
        /// The map and the entry list grow together in AddImage: each new link has exactly one
        /// PackageEntry, whose name is the link without the "media/" prefix.
        /// </summary>
        private Dictionary<byte[], string> _Bytes2LinkMap = new Dictionary<byte[], string>(new ByteArrayComparer());
        private List<PackageEntry> _Media = new List<PackageEntry>();

        /// <summary>
        /// Returns null for missing data, the stored link for bytes seen before, and otherwise a
        /// new link. For example, the first new image yields "media/image1." followed by its Format
        /// text, and an entry is added under the name without the folder.
        /// </summary>
        public string AddImage(GrapeCity.Documents.Excel.Drawing.OOModels.ImageData iImageData)
        {
            if (null == iImageData || iImageData.Bytes == null)
            {
                return null;
            }

            string link = this.FindMediaPath(iImageData.Bytes);
            if (!string.IsNullOrEmpty(link))
            {
                return link;
            }

            string name = "image";
            // The prefix increment means numbering starts at 1, not 0.
            string mediaName = name + (++_imageCount).ToString() + "." + iImageData.Format.ToString();
            string mediaLink = @"media/" + mediaName;
            // Registers the bytes before the entry is added, so the same content passed again
            // later returns this link.
            MediaPaths.Add(iImageData.Bytes, mediaLink);        // cache  
            Entries.Add(new PackageEntry(mediaName, new MediaPart(iImageData.Bytes), null));
            
            return mediaLink;
        }

        /// <summary>
        /// Looks up by content through the comparer, so a separate array with equal bytes finds the
        /// same link; null bytes give null.
        /// </summary>
        public string FindMediaPath(byte[] bytes)
        {
            if(bytes == null)
            {
                return null;
            }

            string link;
            if (MediaPaths.TryGetValue(bytes, out link))
            {
                return link;
            }
            return null;
        }

        /// <summary>
        /// Compares byte arrays by content; the hash is only the array length, and equal-length
        /// arrays are told apart by Equals.
        /// </summary>
        internal class ByteArrayComparer : IEqualityComparer<byte[]>
        {
            public static ByteArrayComparer Instance => _instance;
            private static readonly ByteArrayComparer _instance = new ByteArrayComparer();

            public bool Equals(byte[] x, byte[] y)
            {
                // Covers the same reference and two nulls at once, with no element-by-element
                // comparison.
                if (x == y)
                {
                    return true;
                }

                if(x == null || y == null)
                {
                    return false;
                }

                // Compares lengths and every byte through spans.
                return x.AsSpan().SequenceEqual(y);
            }

            /// <summary>
            /// Arrays with equal content always have equal length, so they hash the same, which the
            /// dictionary contract requires. Different arrays of the same length also collide and
            /// are then compared in full.
            /// </summary>
            public int GetHashCode(byte[] obj)
            {
                if(obj == null)
                {
                    return -1;
                }
                return obj.Length;
            }
        }
    }

    /// <summary>
    /// A package part that holds raw image bytes; its output is those bytes as written, not
    /// generated text.
    /// </summary>
    internal class MediaPart : XmlPart
    {
        private byte[] _bytes;

        /// <summary>
        /// Marks this part as binary for code that chooses between the stream output and the text
        /// output.
        /// </summary>
        public override bool IsBinary
        {
            get
            {
                return true;
            }
        }
        public MediaPart(byte[] bytes) : base("media")
        {
            _bytes = bytes;
        }

        /// <summary>
        /// Writes the whole array unchanged.
        /// </summary>
        public override void WriteTo(Stream stream)
        {
            stream.Write(_bytes, 0, _bytes.Length);
        }

        /// <summary>
        /// Returns the bytes as one base64 string inside double quotes, for example "\"AQID\"" for
        /// the bytes 1, 2, 3.
        /// </summary>
        public override string RenderText()
        {
            return "\"" + Convert.ToBase64String(_bytes) + "\"";
        }
    }

    /// <summary>
    /// Groups int-to-int maps for fonts, fills, borders, colors and styles. The first three exist
    /// from construction on; ColorMap and StyleMap stay null until they are assigned.
    /// </summary>
    internal class IdMaps
    {
        private readonly Dictionary<int, int> _fontMap = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _fillMap = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _borderMap = new Dictionary<int, int>();
        private Dictionary<int, int> _colorMap;
        private Dictionary<int, int> _styleMap;

        public Dictionary<int, int> FontMap
        {
            get
            {
                return _fontMap;
            }
        }

        public Dictionary<int, int> FillMap
        {
            get
            {
                return _fillMap;
            }
        }

        public Dictionary<int, int> BorderMap
        {
            get
            {
                return _borderMap;
            }
        }

        public Dictionary<int, int> ColorMap
        {
            get
            {
                return _colorMap;
            }

            set
            {
                _colorMap = value;
            }
        }

        public Dictionary<int, int> StyleMap
        {
            get
            {
                return _styleMap;
            }

            set
            {
                _styleMap = value;
            }
        }
    }

    /// <summary>
    /// Base class for tree-shaped output parts. Subclasses add content by overriding the attribute,
    /// relationship and before/after hooks; child parts and extras are written by the base.
    /// </summary>
    internal abstract class XmlPart : IChildPart
    {
        private string _Name;
        /// <summary>
        /// Created lazily by the Children getter, so a part with no children never allocates a
        /// list.
        /// </summary>
        private List<IChildPart> _Children;
        private WriteContext _Link;
        private List<IChildPart> _Extras;
        /// <summary>
        /// Visible by default; WriteXml passes this value on as the writer's inline setting, and
        /// WriteExtras sets it to false on each extra.
        /// </summary>
        private bool _isVisible = true;

        public XmlPart(string name)
        {
            Name = name;
        }

        public XmlPart(string name, WriteContext link)
        {
            Name = name;
            Link = link;
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public List<IChildPart> Children
        {
            get
            {
                if (_Children == null)
                {
                    _Children = new List<IChildPart>();
                }
                return _Children;
            }
        }

        public virtual bool IsBinary
        {
            get
            {
                return false;
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
            }
        }

        public WriteContext Link
        {
            get
            {
                return _Link;
            }
            set
            {
                _Link = value;
            }
        }

        /// <summary>
        /// Writes one element in a fixed order. Children and the relationships block are written
        /// with the writer's inline setting taken from IsVisible, extras always with inline off.
        /// The writer is left with inline on for the parent's next sibling.
        /// </summary>
        public virtual void WriteXml(XmlWriterBase writer)
        {
            this.BeforeWrite();

            writer.IsInline = this.IsVisible;
            writer.WriteStartElement();
            // The part's Name is always the first attribute, written before any attributes a
            // subclass adds.
            writer.WriteAttribute(XmlNames.NumberPrefix, this._Name);
            WriteAttributes(writer);
            WriteChildren(writer);
            // Extras are written with inline off whatever the part's visibility, and inline is put
            // back before the relationships block.
            writer.IsInline = false;
            WriteExtras(writer);
            writer.IsInline = this.IsVisible;
            WriteRelationships(writer);
            writer.WriteEndElement();
            writer.IsInline = true;

            this.AfterWrite();
        }

        public virtual void BeforeWrite() { }
        public virtual void AfterWrite() { }

        /// <summary>
        /// Writes the children as a list. When parts and children implement IPartWriter, one
        /// relationship id counter runs through them in order. For example, a parent at NextRelId 3
        /// whose first child uses two ids passes 5 to the second child, and the final value is
        /// copied back to the parent.
        /// </summary>
        public virtual void WriteChildren(XmlWriterBase writer)
        {
            // With no children, nothing is written, not even an empty list.
            if (this.Children.Count == 0)
            {
                return;
            }

            writer.WriteStartPart(XmlNames.ColorPrefix);
            writer.WriteStartChildren();
            // Stays 0 for a parent that is not an IPartWriter, so its IPartWriter children then
            // start counting from 0.
            int nextRelId = 0;
            bool isPartWriter = this is IPartWriter;
            if (isPartWriter)
            {
                nextRelId = (this as IPartWriter).NextRelId;
            }
            foreach (IChildPart child in this.Children)
            {
                bool childIsPartWriter = child is IPartWriter;
                if (childIsPartWriter)
                {
                    (child as IPartWriter).NextRelId = nextRelId;
                }
                child.WriteXml(writer);
                if (childIsPartWriter)
                {
                    // Reads back how far the child, and any of its own children, moved the
                    // counter.
                    nextRelId = (child as IPartWriter).NextRelId;
                }
            }
            if (isPartWriter)
            {
                (this as IPartWriter).NextRelId = nextRelId;
            }
            writer.WriteEndChildren();
        }

        public virtual void WriteAttributes(XmlWriterBase writer)
        {
        }

        /// <summary>
        /// Created lazily like Children; extras are written as a separate object after the
        /// children.
        /// </summary>
        public List<IChildPart> Extras
        {
            get
            {
                if (_Extras == null)
                {
                    _Extras = new List<IChildPart>();
                }
                return _Extras;
            }
        }

        public virtual bool HasRelationships
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Writes every extra inside one object under its own property name. Each extra is marked
        /// invisible first; this change stays on the extra after the write.
        /// </summary>
        public virtual void WriteExtras(XmlWriterBase writer)
        {
            if (this.Extras.Count == 0)
            {
                return;
            }

            writer.WriteStartPart(XmlNames.LosslessMode);
            writer.WriteStartElement();
            foreach (IChildPart extra in this.Extras)
            {
                extra.IsVisible = false;
                extra.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing unless a subclass overrides HasRelationships to return true. It then
        /// writes a Relationships element with the package relationships namespace, and the
        /// subclass supplies the entries through WriteRelationshipEntries.
        /// </summary>
        public virtual void WriteRelationships(XmlWriterBase writer)
        {
            if (!this.HasRelationships)
            {
                return;
            }

            writer.WriteStartPart(XmlNames.RelsFolder);
            writer.WriteStartElement();
            writer.WriteAttribute(XmlNames.NumberPrefix, "Relationships");
            writer.WriteAttribute(XmlNames.XmlNamespaceAttr, "http://schemas.openxmlformats.org/package/2006/relationships");
            writer.WriteStartPart(XmlNames.ColorPrefix);
            writer.WriteStartChildren();
            this.WriteRelationshipEntries(writer);
            writer.WriteEndChildren();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The base class has no stream output; only subclasses that override this, such as
        /// MediaPart, can be written to a stream.
        /// </summary>
        public virtual void WriteTo(Stream stream)
        {
            throw new NotSupportedException("Use 'Write(JsonWriterBase)' instead.");
        }

        public virtual void WriteRelationshipEntries(XmlWriterBase writer)
        {
        }

        /// <summary>
        /// Renders the stream output as UTF-8 text, so it fails for any part whose WriteTo is not
        /// overridden.
        /// </summary>
        public virtual string RenderText()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                this.WriteTo(ms);
                var ba = new ArraySegment<byte>();
                // A MemoryStream made by the parameterless constructor exposes its buffer, so the
                // text is usually decoded in place. The copy from ToArray is only the fallback.
                var rt = ms.TryGetBuffer(out ba);
                // Decodes only the Count bytes written; bytes past Count in the buffer are left
                // out.
                return (rt)? Encoding.UTF8.GetString(ba.Array, ba.Offset, ba.Count) : Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }

    /// <summary>
    /// One named node in the package: either a leaf that holds a part, or a folder that holds child
    /// entries.
    /// </summary>
    internal class PackageEntry
    {
        private readonly string path;
        private readonly XmlPart content;
        private readonly List<PackageEntry> children;
        /// <summary>
        /// Defaults to the XmlNames.JsonExtension value. The constructors replace it with an empty
        /// string when the path contains a dot, since the name then already carries its extension.
        /// </summary>
        private readonly string contentType = XmlNames.JsonExtension;

        /// <summary>
        /// For "image1.png" the content type becomes "" unless a contentType argument is given; a
        /// non-null argument always wins. The path must not be null, because Contains is called on
        /// it.
        /// </summary>
        public PackageEntry(string path, XmlPart content, string contentType = null)
        {
            if (path.Contains("."))
            {
                this.contentType = "";
            }
            if (contentType != null)
            {
                this.contentType = contentType;
            }

            this.path = path;
            this.content = content;
        }

        /// <summary>
        /// Folder form: there is no content part, and the content type follows only the dot rule.
        /// </summary>
        public PackageEntry(string path, List<PackageEntry> children)
        {
            if (path.Contains("."))
            {
                this.contentType = "";
            }

            this.path = path;
            this.children = children;
        }

        public string Name
        {
            get
            {
                return this.path;
            }
        }

        public string ContentType
        {
            get
            {
                return this.contentType;
            }
        }

        internal XmlPart Part
        {
            get
            {
                return this.content;
            }
        }

        internal List<PackageEntry> Children
        {
            get
            {
                return this.children;
            }
        }
    }

    internal class ColorWriter
    {
        /// <summary>
        /// Returns color text for the color's kind, or null for any kind other than Theme, RGB or
        /// Index. isARGB chooses CSS rgb text over hex text, and the tint is passed to that
        /// conversion.
        /// </summary>
        public static string GetColorValue(WorkbookDocument workbook, ExcelColor info, bool isTheme = false, bool isThemeColor = true, bool isARGB = true)
        {
            string ret = null;
            ISheetCore sheetCore = workbook.RenderContext.Layout;
            if (info.Kind == ColorKind.Theme)
            {
                // With isTheme, the theme color is resolved to its actual value through the
                // workbook's color scheme. Without it, a theme color name that includes the tint
                // is returned, so it can be resolved later.
                if (isTheme)
                {
                    var themeColor = workbook.RenderContext.Styles.ThemeSettings.ColorScheme[(ThemeColor)info.Value];
                    if (isARGB)
                    {
                        ret = StyleWriter.ToCssRgb(themeColor, info.Tint);
                    }
                    else
                    {
                        ret = StyleWriter.ToHexColor(themeColor, info.Tint);
                    }
                }
                else
                {
                    ret = StyleWriter.GetThemeColorName(info.Value, info.Tint);
                }
            }
            else if (info.Kind == ColorKind.RGB)
            {
                if (isARGB)
                {
                    // The stored int is read as an ARGB value before the tint is applied.
                    ret = StyleWriter.ToCssRgb(Color2.FromArgb(info.Value), info.Tint);
                }
                else
                {
                    ret = StyleWriter.ToHexColor(Color2.FromArgb(info.Value), info.Tint);
                }
            }
            else if (info.Kind == ColorKind.Index)
            {
                // The tint is applied only by the conversion that follows, not by the indexed
                // lookup.
                var indexedColor = sheetCore.GetIndexedColor(info.Value, 0d);
                if (isARGB)
                {
                    ret = StyleWriter.ToCssRgb(indexedColor, info.Tint);
                }
                else
                {
                    ret = StyleWriter.ToHexColor(indexedColor, info.Tint);
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes exactly one color attribute for the kind: rgb as hex, indexed, or theme. Any
        /// other kind writes nothing.
        /// </summary>
        public static void WriteColor(XmlWriterBase writer, ExcelColor info)
        {
            switch (info.Kind)
            {
                case ColorKind.RGB:
                    writer.WriteAttribute("rgb", ExcelColor.ToHexString(info.Value));
                    break;
                case ColorKind.Index:
                    writer.WriteAttribute("indexed", info.Value.ToString());
                    break;
                case ColorKind.Theme:
                    writer.WriteAttribute("theme", info.Value.ToString());
                    // Only theme colors carry a tint here, and a tint of zero is left out.
                    if (info.Tint != 0.0)
                    {
                        // The invariant culture keeps the decimal point a dot, for example
                        // "-0.25", under any current culture.
                        writer.WriteAttribute("tint", info.Tint.ToString(CultureInfo.InvariantCulture));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Property-name constants and static helpers that write values, fonts, ranges and serialized
    /// objects through an XmlWriterBase.
    /// </summary>
    internal class XmlWriterHelpers
    {
        public const string BorderStyle = "borderStyle";
        public const string BorderColor = "borderColor";
        public const string BorderWidth = "borderWidth";
        public const string Style = "style";
        public const string BackColor = "backColor";
        public const string ForeColor = "foreColor";
        public const string HAlign = "hAlign";
        public const string VAlign = "vAlign";
        public const string Font = "font";
        public const string ThemeFont = "themeFont";
        public const string QuotePrefix = "quotePrefix";
        public const string Formatter = "formatter";
        public const string BorderLeft = "borderLeft";
        public const string BorderTop = "borderTop";
        public const string BorderRight = "borderRight";
        public const string BorderBottom = "borderBottom";
        public const string BorderHorizontal = "borderHorizontal";
        public const string BorderVertical = "borderVertical";
        public const string Locked = "locked";
        public const string TextIndent = "textIndent";
        public const string IsVerticalText = "isVerticalText";
        public const string WordWrap = "wordWrap";
        public const string ShrinkToFit = "shrinkToFit";
        public const string Validator = "validator";
        public const string TabStop = "tabStop";
        public const string TextDecoration = "textDecoration";
        public const string Color = "color";
        public const string ThemeFontKey = "themeFont";
        public const string DefaultDataNode = "defaultDataNode";
        public const string TextOrientation = "textOrientation";
        public const string NamedStyles = "namedStyles";

        private const string TagName = "tag";
        private const string COLTagName = "colTag";
        public const string SlicerNamespaceUri = "http://schemas.microsoft.com/office/drawing/2010/slicer";

        /// <summary>
        /// Writes the property name "tag", or "colTag" when isCol is set, and then a value whose
        /// form depends on its runtime type. The checks run in order and the first match wins.
        /// </summary>
        public static void WriteValue(XmlWriterBase writer, object value, bool isCol = false)
        {
            if (isCol)
            {
                writer.WriteStartPart(COLTagName);
            }
            else
            {
                writer.WriteStartPart(TagName);
            }

            // Strings and single characters are written as string values, formatted with the
            // invariant provider.
            if (value is string || value is char)
            {
                writer.WriteValue6(System.Convert.ToString(value, InvariantFormats.DefaultFormatProvider));
                return;
            }
            else if (value is Int32 ||
                value is Double ||
                value is Int16 ||
                value is SByte ||
                value is Int64 ||
                value is UInt32 ||
                value is UInt16 ||
                value is Byte ||
                value is UInt64 ||
                value is Single ||
                value is Decimal ||
                value is long)
            {
                // Every numeric type is widened to double. For example, an Int64 of 5 and a
                // Decimal of 2.5 are written as the numbers 5 and 2.5.
                writer.WriteValue3(System.Convert.ToDouble(value));
                return;
            }
            else if (value is DateTime)
            {
                // Dates become a string holding a spreadsheet date serial, in the form
                // "/OADate(serial)/". The serial comes from DateSerial.DateTimeToSerialRounded and
                // is formatted invariantly.
                writer.WriteValue6(string.Format(CultureInfo.InvariantCulture, "/OADate({0})/", ((double)DateSerial.DateTimeToSerialRounded((DateTime)value)).ToString(InvariantFormats.DefaultFormatProvider)));
                return;
            }
            else if (value is TimeSpan)
            {
                // Durations use the same wrapper with their total days, so 36 hours gives
                // "/OADate(1.5)/".
                writer.WriteValue6(string.Format(CultureInfo.InvariantCulture, "/OADate({0})/", ((double)((TimeSpan)value).TotalDays).ToString(InvariantFormats.DefaultFormatProvider)));
                return;
            }
            else if (value is Boolean)
            {
                writer.WriteValue2(((bool)value));
                return;
            }
            else if (value is StringBuilder)
            {
                // A StringBuilder's text is passed to the raw-value writer as it is, without being
                // wrapped as a string.
                writer.WriteRawValue2(((StringBuilder)value).ToString());
                return;
            }
            else if (WorkbookDocument.JsonSerializer != null)
            {
                // Only when a serializer is set on WorkbookDocument is another object written as
                // that serializer's output; otherwise its ToString text is written as a string.
                writer.WriteRawValue2(WorkbookDocument.JsonSerializer.Serialize(value));
                return;
            }

            writer.WriteValue6(value.ToString());
        }

        /// <summary>
        /// Writes the property name "altText", and then a value only when the argument is a string.
        /// </summary>
        public static void WriteAltText(XmlWriterBase writer, object value)
        {
            writer.WriteStartPart("altText");

            if (value is string)
            {
                writer.WriteRawValue2(value as string);
            }
        }

        /// <summary>
        /// Writes a JSON-like value tree recursively. Only string, bool, Int32 and Double are
        /// written as scalars. A TableJsonNode becomes an object of its key/value pairs, and a
        /// JsonArray becomes an array. Anything else, including null, a long or a decimal, is
        /// written as null.
        /// </summary>
        public static void WriteObject(XmlWriterBase writer, object value)
        {
            if (value is string)
            {
                writer.WriteValue6((string)value);
                return;
            }
            else if (value is bool)
            {
                bool g = (bool)value;
                writer.WriteValue2(g);
                return;
            }
            else if (value is Int32)
            {
                Int32 g = (Int32)value;
                writer.WriteValue5(g);
                return;
            }
            else if (value is Double)
            {
                double g = (Double)value;
                writer.WriteValue3(g);
                return;
            }
            else if (value is TableJsonNode)
            {
                TableJsonNode g = (TableJsonNode)value;
                writer.WriteStartElement();
                foreach (KeyValuePair<string, object> kv in g)
                {
                    writer.WriteStartPart(kv.Key);
                    // Each value goes through the same method, so nested nodes and arrays are
                    // written to any depth.
                    WriteObject(writer, kv.Value);
                }
                writer.WriteEndElement();
                return;
            }
            else if (value is JsonArray)
            {
                JsonArray g = (JsonArray)value;
                writer.WriteStartChildren();
                foreach (object val in g)
                {
                    WriteObject(writer, val);
                }
                writer.WriteEndChildren();
                return;
            }
            writer.WriteNull2();
        }

        /// <summary>
        /// Writes a range as an object with row, col, rowCount and colCount properties.
        /// </summary>
        public static void WriteCellRange(CellRange4 row, XmlWriterBase writer)
        {
            writer.WriteStartElement();
            writer.WriteProperty("row", row.Row);
            writer.WriteProperty("col", row.Column);
            writer.WriteProperty("rowCount", row.RowCount);
            writer.WriteProperty("colCount", row.ColumnCount);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds CSS font shorthand text and a textDecoration bit mask from a font style. The
        /// input is cloned, so merging never changes the caller's font. For example, Italic and
        /// Bold both flagged, italic true, bold false, size 11, name "Calibri Light" gives "italic
        /// normal 11pt 'Calibri Light'".
        /// </summary>
        public static void WriteFont(ISheetCore sheetCore, FontStyle2 rf, XmlWriterBase writer, bool writeWithScaleThemeMajor = false, bool writeWithScaleThemeMinor = false, FontStyle2 fontsRecordFont = null, bool isTransformFont = false, bool isH5 = false)
        {
            FontStyle2 f = rf.Clone();
            // Merges a base font into the clone only when both theme flags are set. The base font
            // is the one given or, when none is given and the font is not a transform font, the
            // font of cell style 0.
            if (writeWithScaleThemeMajor && writeWithScaleThemeMinor)
            {
                var fontInfo = fontsRecordFont;
                if (!isTransformFont && fontInfo == null)
                {
                    fontInfo = sheetCore.GetCellStyle(0).Font;
                }

                f.Merge(fontInfo, false);
            }

            string v = "";

            // Style and weight are written only when their flag bits are set. When Italic is not
            // flagged the text starts with a space, as in " bold 11pt Arial".
            if ((f.Flags & FontParts.Italic) == FontParts.Italic)
            {
                if (f.Italic)
                {
                    v += "italic";
                }
                else
                {
                    v += "normal";
                }
            }

            if ((f.Flags & FontParts.Bold) == FontParts.Bold)
            {
                if (f.Bold)
                {
                    v += " bold";
                }
                else
                {
                    v += " normal";
                }
            }

            // The size is left out only when writeWithScaleThemeMajor is set and the merged size
            // is not positive.
            if (!writeWithScaleThemeMajor || f.Size > 0d)
            {
                if (isH5)
                {
                    // In the isH5 form the size is taken from the original rf, not from the merged
                    // clone, passed through FormulaUtil.PixelsToPoints and given a "px" unit.
                    v += " " + FormulaUtil.PixelsToPoints(rf.Size).ToString(InvariantFormats.DefaultFormatProvider) + "px";
                }
                else
                {
                    v += " " + f.Size.ToString(InvariantFormats.DefaultFormatProvider) + "pt";
                }
            }

            if (!string.IsNullOrEmpty(f.Name))
            {
                // Names with a space after the first character are put in single quotes, as CSS
                // needs for family names with spaces.
                v += " " + (f.Name.IndexOf(" ", StringComparison.Ordinal) > 0 ? "'" + f.Name + "'" : f.Name);
            }
            else if (!writeWithScaleThemeMajor && !isTransformFont)
            {
                var fontRec = sheetCore.GetCellStyle(0);
                v += " " + (fontRec.Font.Name.IndexOf(" ", StringComparison.Ordinal) > 0 ? "'" + fontRec.Font.Name + "'" : fontRec.Font.Name);
            }

            if ((f.Flags & FontParts.Family) == FontParts.Family)
            {
                string familyType = GetFontFamilyName(f.Family);
                if (familyType != null)
                {
                    // The generic family is added after a comma, so family 2 gives "...,
                    // Arial,sans-serif" style output; codes outside 1 to 5 add nothing.
                    v = v + "," + familyType;
                }
            }

            writer.WriteAttribute(XmlWriterHelpers.Font, v);

            int underLineStatus = 0;
            if (f.Underline != UnderlineType.None)
            {
                // Bit 1 marks underline for the single and both accounting kinds, bit 8 marks
                // double underline, and bit 2 marks strike. Single underline with strike gives 3.
                if (f.Underline == UnderlineType.Single || f.Underline == UnderlineType.SingleAccounting || f.Underline == UnderlineType.DoubleAccounting)
                {
                    underLineStatus |= 0x01;
                }
                else if (f.Underline == UnderlineType.Double)
                {
                    underLineStatus |= 0x08;
                }
            }
            if (f.Strike)
            {
                underLineStatus |= 0x02;
            }

            // Writes 0 as well when only the Underline flag is set, so an explicit "no underline"
            // still appears in the output.
            if ((underLineStatus > 0) || ((f.Flags & FontParts.Underline) == FontParts.Underline))
            {
                writer.WriteProperty(XmlWriterHelpers.TextDecoration, underLineStatus);
            }
        }

        /// <summary>
        /// Maps the generic family codes 1 to 5 to CSS generic names; any other code gives null.
        /// </summary>
        public static string GetFontFamilyName(int type)
        {
            string typeString = null;
            switch (type)
            {
                case 1:
                    typeString = "serif";
                    break;
                case 2:
                    typeString = "sans-serif";
                    break;
                case 3:
                    typeString = "monospace";
                    break;
                case 4:
                    typeString = "cursive";
                    break;
                case 5:
                    typeString = "fantasy";
                    break;
            }
            return typeString;
        }

        /// <summary>
        /// Replaces known object types with their serializable wrapper types, then writes the
        /// output of the serializer chosen for the final type.
        /// </summary>
        public static void WriteSerialized(Worksheet3 sheet, XmlWriterBase writer, object oleObject)
        {
            if (oleObject is BarcodeOptions2)
            {
                oleObject = new BarcodeInfo(oleObject as BarcodeOptions2);
            }
            else if (oleObject is CascadeSparkline)
            {
                oleObject = new CascadeSparklineWrapper(oleObject as CascadeSparkline);
            }
            else if (oleObject is Sparkline3)
            {
                var sparkline = oleObject as Sparkline3;
                // The sparkline is also read through SparklineExValueInfo, and the text of its
                // Owner becomes the item's name.
                oleObject = new SparklineExItem(((SparklineExValueInfo)sparkline).Owner.ToString(), sparkline);
            }
            else if (oleObject is RangeKey)
            {
                RangeKey rangeKey = oleObject as RangeKey;
                // A range key is resolved through the sheet to its image sparkline, which is
                // stored under the name "IMAGE".
                ImageSparkline imageSparkline = sheet.LoadImageData(rangeKey);
                oleObject = new SparklineExItem("IMAGE", imageSparkline);
            }

            var oleString = SheetSerializer2.GetSerializer(oleObject).Serialize(oleObject);
            if (oleString != null)
            {
                // The serializer output is written raw; a null result is written as an empty
                // string value instead.
                writer.WriteRawValue2(oleString);
            }
            else
            {
                writer.WriteValue6("");
            }
        }
    }
}
