/*
 * Wraps one reference target used by SVG content: an element ID, a URI, a bitmap or a nested SVG
 * document, all kept in a single object field. A packed flags integer holds the kind, ownership,
 * format hints and disposed state. The typed getters check the kind before casting, so a
 * wrong-kind query returns null instead of throwing. Parse turns attribute text into a reference;
 * when that text is a data URI, ParseDataUri decodes it into an owned bitmap or document. ToString
 * reverses this, writing IDs with '#' and embedded images as base64 data URIs.
 */
using System;
using System.IO;
using System.Text;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Dithering;

namespace GrapeCity.Documents.Svg
{
    public class SvgReference : IEquatable<SvgReference>, IDisposable
    {
        /// <summary>
        /// The low four bits (TypeMask) hold exactly one of these kind values; the higher bits are
        /// independent flags that can be combined with any kind.
        /// </summary>
        private const int TypeNone = 0x00000000;
        private const int TypeId = 0x00000001;
        private const int TypeBitmap = 0x00000002;
        private const int TypeSvg = 0x00000003;
        private const int TypeUri = 0x00000004;
        private const int TypeMask = 0x0000000f;
        /// <summary>
        /// Set only for bitmap or SVG kinds; Dispose uses it to decide whether the wrapped object
        /// is disposed along with this reference.
        /// </summary>
        private const int OwnDataFlag = 0x00000010;
        /// <summary>
        /// Format hints that change how ToString re-encodes embedded data; they do not change the
        /// kind.
        /// </summary>
        private const int JpegFlag = 0x00000100;
        private const int SvgzFlag = 0x00000200;
        private const int DisposedFlag = 0x00001000;

        /// <summary>
        /// Shared empty reference whose _data is null; equality treats every TypeNone instance as
        /// equal to it.
        /// </summary>
        public static readonly SvgReference None = new SvgReference();
        private readonly object _data;
        private readonly string _source;
        /// <summary>
        /// Not readonly because Dispose and the format-hint setters change it after construction.
        /// </summary>
        private int _flags;

        private SvgReference()
        {
            _flags = TypeNone;
        }

        public SvgReference(string id)
        {
            if (String.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));
            _data = id;
            _flags = TypeId;
        }

        public SvgReference(GcBitmap bitmap, bool ownData)
        {
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            _data = bitmap;
            _flags = TypeBitmap;
            if (ownData)
                _flags |= OwnDataFlag;
        }

        /// <summary>
        /// Used only by ParseDataUri: it keeps the original data URI text so ToString can return it
        /// without re-encoding, and it always owns the decoded bitmap.
        /// </summary>
        private SvgReference(GcBitmap bitmap, string source)
        {
            _data = bitmap;
            _source = source;
            _flags = TypeBitmap | OwnDataFlag;
        }

        public SvgReference(GcSvgDocument svgDocument, bool ownData)
        {
            if (svgDocument == null)
                throw new ArgumentNullException(nameof(svgDocument));
            _data = svgDocument;
            _flags = TypeSvg;

            if (ownData)
                _flags |= OwnDataFlag;
        }

        public SvgReference(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            _data = uri;
            _flags = TypeUri;
        }

        /// <summary>
        /// The disposed bit is set before the wrapped object is released, so a second call does
        /// nothing and non-owned data is never disposed.
        /// </summary>
        public void Dispose()
        {
            int flags = _flags;
            if ((flags & DisposedFlag) == 0)
            {
                _flags = flags | DisposedFlag;
                if ((flags & OwnDataFlag) != 0)
                {
                    // Only the kind bits are compared here, so format hints or ownership bits
                    // cannot hide a bitmap or SVG match.
                    flags = flags & TypeMask;
                    if (flags == TypeBitmap)
                        ((GcBitmap) _data).Dispose();
                    else if (flags == TypeSvg)
                        ((GcSvgDocument) _data).Dispose();
                }
                GC.SuppressFinalize(this);
            }
        }

        public bool IsDisposed => (_flags & DisposedFlag) != 0;

        /// <summary>
        /// The kind bits are cast straight to the enum, so its values must match the Type
        /// constants.
        /// </summary>
        public SvgReferenceType ReferenceType => (SvgReferenceType) (_flags & TypeMask);

        public string ID
        {
            get { return (_flags & TypeMask) == TypeId ? (string) _data : null; }
        }

        public Uri Uri
        {
            get { return (_flags & TypeMask) == TypeUri ? (Uri) _data : null; }
        }

        public GcBitmap Bitmap
        {
            get { return (_flags & TypeMask) == TypeBitmap ? (GcBitmap) _data : null; }
        }

        public GcSvgDocument Svg
        {
            get { return (_flags & TypeMask) == TypeSvg ? (GcSvgDocument) _data : null; }
        }

        public bool OwnData => (_flags & OwnDataFlag) != 0;

        /// <summary>
        /// Only ToString reads this flag: when set, an embedded bitmap without stored source is
        /// written as JPEG instead of PNG.
        /// </summary>
        public bool InJpegFormat
        {
            get { return (_flags & JpegFlag) != 0; }
            set
            {
                if (value)
                    _flags |= JpegFlag;
                else
                    _flags &= ~JpegFlag;
            }
        }

        /// <summary>
        /// When set, ToString writes an SVG document as compressed SVGZ bytes instead of plain XML.
        /// </summary>
        public bool InSvgzFormat
        {
            get { return (_flags & SvgzFlag) != 0; }
            set
            {
                if (value)
                    _flags |= SvgzFlag;
                else
                    _flags &= ~SvgzFlag;
            }
        }

        /// <summary>
        /// Blank text or 'none' (any casing) gives the shared None. With urlFunction, the url(...)
        /// contents are taken out first, and a missing, empty or 'none' result also gives None.
        /// </summary>
        internal static SvgReference Parse(
            string value, 
            bool urlFunction)
        {
            value = value.Trim();
            if (value.Length == 0 || value.Equals("none", StringComparison.OrdinalIgnoreCase))
                return None;

            if (urlFunction)
            {
                 if (!SvgReferenceParser.s(value, out var url) || (url.Length == 0 || url.Equals("none", StringComparison.OrdinalIgnoreCase)))
                     return None;
                 value = url;
            }

            // An ID match wins over every other form, whether or not the text came from a url()
            // wrapper.
            if (SvgReferenceParser.r(value, out var id))
                return new SvgReference(id);

            // Only text outside a url() wrapper can become a data URI or plain URI; wrapped text
            // that is not an ID gives null.
            if (!urlFunction)
            {
                if (value.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
                    return ParseDataUri(value);
                return new SvgReference(new Uri(value, UriKind.RelativeOrAbsolute));
            }

            return null;
        }

        private static SvgReference ParseDataUri(string value)
        {
            // The search starts at index 5, just past the five characters of "data:"; a comma
            // right there means the media type is empty.
            int commaIndex = value.IndexOf(',', 5);
            if (commaIndex < 0 || commaIndex == 5)
                throw SvgException.ao(value);

            string header = value.Substring(5, commaIndex - 5).ToLowerInvariant();
            string[] parts = SvgReferenceParser.m(header);
            int count = parts.Length;
            // For example, if the parts were "image/png" and "base64", count drops to 1 below and
            // the charset loop is skipped.
            if (count == 0)
                throw SvgException.ao(value);

            bool isBase64 = false;
            if (parts[count - 1].Trim() == "base64")
            {
                isBase64 = true;
                count--;
            }

            string charset = string.Empty;
            string data;
            // Part 0 is the media type, so the search for charset begins at 1. The index check
            // needs at least seven characters, the length of "charset", before '='. Only the first
            // match is used.
            for (int idx = 1; idx < count; idx++)
            {
                header = parts[idx];
                int eqIndex = header.IndexOf('=');
                if (eqIndex >= 7 && header.Substring(0, eqIndex).Trim() == "charset")
                {
                    charset = header.Substring(eqIndex + 1).Trim();
                    break;
                }
            }
            // Both "image/" and "img/" prefixes are accepted; the remaining subtype, such as "png"
            // or "svg+xml", picks the branch below.
            header = parts[0].Trim();
            if (header.StartsWith("image/"))
                header = header.Substring(6).Trim();
            else if (header.StartsWith("img/"))
                header = header.Substring(4).Trim();
            else
                throw SvgException.ao(value);

            data = value.Substring(commaIndex + 1);
            if (header == "svg+xml")
            {
                GcSvgDocument svg = null;
                bool isSvgz = false;

                if (isBase64)
                {
                    byte[] bytes = Convert.FromBase64String(data);

                    // Decoded bytes longer than 14 that start with these three values are loaded
                    // as SVGZ; the flag also keeps ToString writing SVGZ later.
                    if (bytes.Length > 14 && bytes[0] == 0x1F && bytes[1] == 0x8B && bytes[2] == 0x08)
                    {
                        svg = GcSvgDocument.FromSvgz(bytes);
                        isSvgz = true;
                    }
                    else
                    {
                        int start = 0, length = bytes.Length;
                        // With no charset the bytes are read as UTF-8. A leading preamble (BOM)
                        // that matches the chosen encoding is skipped so it does not reach the XML
                        // parser.
                        var encoding = charset.Length == 0 ? Encoding.UTF8 : Encoding.GetEncoding(charset);
                        byte[] preamble = encoding.GetPreamble();
                        int preambleLength = preamble.Length;
                        if (preambleLength > 0 && length >= preambleLength)
                        {
                            bool matches = true;
                            for (int k = 0; k < preambleLength; k++)
                            {
                                if (bytes[k] != preamble[k])
                                {
                                    matches = false;
                                    break;
                                }
                            }
                            if (matches)
                            {
                                start = preambleLength;
                                length -= preambleLength;
                            }
                        }
                        data = encoding.GetString(bytes, start, length);
                    }
                }
                // Non-base64 SVG data is parsed as the raw text after the comma, without
                // percent-decoding.
                if (!isSvgz)
                {
                    svg = GcSvgDocument.FromString(data);
                }

                // The new document is owned, so disposing the reference also disposes it.
                return new SvgReference(svg, true)
                {
                    InSvgzFormat = isSvgz
                };
            }

            // Raster images are accepted only in base64 form; any other subtype, or non-base64
            // raster data, raises the exception.
            if (isBase64)
            {
                // JPEG, WebP and JPEG 2000 all set the JPEG hint. This hint matters to ToString
                // only when no source text is stored, and this path always stores it.
                if (header == "jpeg" || header == "webp" || header == "jp2")
                {
                    var bitmap = new GcBitmap(Convert.FromBase64String(data), 0, null, false);
                    return new SvgReference(bitmap, value)
                    {
                        InJpegFormat = true
                    };
                }
                if (header == "png" || header == "tiff" || header == "gif" || header == "bmp" || header == "x-icon")
                {
                    var bitmap = new GcBitmap(Convert.FromBase64String(data), 0, null, false);
                    return new SvgReference(bitmap, value);
                }
            }
            throw SvgException.ao(value);
        }

        /// <summary>
        /// Hashing follows the wrapped object; the None reference has no data and falls back to a
        /// fixed constant.
        /// </summary>
        public override int GetHashCode() => _data?.GetHashCode() ?? 0x6EB34503;

        /// <summary>
        /// References of different kinds are never equal. Bitmaps must also agree on the JPEG hint,
        /// while ownership, the SVGZ hint and disposal are not compared.
        /// </summary>
        public bool Equals(SvgReference other)
        {
            int type = _flags & TypeMask;
            if (other == null || type != (other._flags & TypeMask))
                return false;
            switch (type)
            {
                case TypeId: return ((string) _data).Equals((string) other._data);
                case TypeBitmap: return ((GcBitmap) _data).Equals((GcBitmap) other._data) && InJpegFormat == other.InJpegFormat;
                case TypeSvg: return ((GcSvgDocument) _data).Equals((GcSvgDocument) other._data);
                case TypeUri: return ((Uri) _data).Equals((Uri) other._data);
                case TypeNone: return true;
            }

            return false;
        }

        public override bool Equals(object value) => Equals(value as SvgReference);

        /// <summary>
        /// Gives the text form used when the reference is written back out: "#id", the URI string,
        /// a base64 data URI or "none".
        /// </summary>
        public override string ToString()
        {
            int type = _flags & TypeMask;
            switch (type)
            {
                case TypeId: return "#" + (string) _data;
                case TypeBitmap:
                    // A bitmap parsed from a data URI returns its original text unchanged, so
                    // ownership or format changes made later are not reflected.
                    if (_source != null)
                        return _source;
                    var bitmap = (GcBitmap) _data;
                    byte[] bytes;
                    string prefix;
                    using (var ms = new MemoryStream())
                    {
                        // JPEG output uses quality 95, and every other bitmap is written as PNG,
                        // so a WebP or GIF source without stored text is re-encoded.
                        if ((_flags & JpegFlag) != 0)
                        {
                            prefix = "data:image/jpeg;base64,";
                            bitmap.SaveAsJpeg(ms, null, 95);
                        }
                        else
                        {
                            prefix = "data:image/png;base64,";
                            bitmap.SaveAsPng(ms, null);
                        }
                        bytes = ms.ToArray();
                    }
                    return prefix + Convert.ToBase64String(bytes);
                case TypeSvg:
                    string base64;
                    if ((_flags & SvgzFlag) != 0)
                    {
                        base64 = Convert.ToBase64String(((GcSvgDocument) _data).ToSvgz());
                    }
                    else
                    {
                        // The XML is written as UTF-8 without a BOM and without an XML declaration
                        // before base64 encoding. ms.ToArray still works after the writer closes
                        // the stream.
                        using (var ms = new MemoryStream())
                        {
                            ((GcSvgDocument) _data).Save(ms, new System.Xml.XmlWriterSettings
                            {
                                Encoding = new UTF8Encoding(false),
                                OmitXmlDeclaration = true,
                                CloseOutput = true
                            });
                            base64 = Convert.ToBase64String(ms.ToArray());
                        }
                    }
                    return "data:image/svg+xml;base64," + base64;
                case TypeUri:
                    return ((Uri) _data).ToString();
                // TypeNone and any unknown kind value both print as "none", which Parse reads back
                // as None.
                default: return "none";
            }
        }
    }
}
