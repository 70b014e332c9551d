using System;
using System.IO;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Imaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// Represents a picture fill (a:blipFill). The brush holds the picture bytes and their content
    /// type, or only a link (file path or URL) that Load reads on demand.
    /// </summary>
    public sealed class ImageBrush : Brush, IMedia
    {
        /// <summary>
        /// Extra facts about where the picture came from; a web image keeps its address here.
        /// </summary>
        internal sealed class ImageMetaInfo
        {
            internal string _ImageUrl;
        }

        // a:tile algn values in RectAlignment order (Unspecified writes none).
        private static readonly string[] AlignmentTexts = { "b", "bl", "br", "ctr", "l", "r", "t", "tl", "tr" };

        private byte[] _data;
        private Stream _stream;
        private string _contentType;

        internal ImageMetaInfo _MetaInfo = new ImageMetaInfo();

        /// <summary>
        /// Key under which ExportContext caches the written picture of this brush.
        /// </summary>
        internal ChartTextStyle blipInfo;

        public ImageBrush()
        {
        }

        public ImageBrush(Stream stream) : this(stream, null)
        {
        }

        /// <summary>
        /// The stream is kept as given and read when the picture is needed. A null contentType is
        /// taken from the stream's signature.
        /// </summary>
        public ImageBrush(Stream stream, string contentType) : this(stream, contentType, false)
        {
        }

        /// <summary>
        /// copyData reads the stream into the brush now, for callers that dispose the stream
        /// right after.
        /// </summary>
        public ImageBrush(Stream stream, string contentType, bool copyData)
        {
            if (stream != null && contentType == null && stream.CanSeek)
                contentType = ImagingHelper.GetContentType(stream);
            _contentType = contentType;
            if (stream != null && copyData)
            {
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    _data = ms.ToArray();
                }
            }
            else
            {
                _stream = stream;
            }
        }

        public ImageBrush(byte[] data, string contentType)
        {
            _data = data;
            _contentType = contentType;
        }

        /// <summary>
        /// A linked picture: the file path or URL is kept in Link and read by Load.
        /// </summary>
        public ImageBrush(string fileOrUrl)
        {
            Link = fileOrUrl;
        }

        /// <summary>
        /// The path or URL of a linked picture (r:link).
        /// </summary>
        public string Link { get; set; }

        public string ContentType => _contentType;

        /// <summary>
        /// The picture as a stream, or null while a linked picture is not loaded.
        /// </summary>
        public Stream Data
        {
            get
            {
                if (_data != null)
                    return new MemoryStream(_data, false);
                if (_stream != null && _stream.CanSeek)
                    _stream.Seek(0, SeekOrigin.Begin);
                return _stream;
            }
        }

        public RectAlignment Alignment { get; set; } = RectAlignment.Unspecified;

        public float ScaleX { get; set; } = 1;

        public float ScaleY { get; set; } = 1;

        public float HorizontalOffset { get; set; }

        public float VerticalOffset { get; set; }

        /// <summary>
        /// true tiles the picture (a:tile); false stretches it over the shape (a:stretch).
        /// </summary>
        public bool TitlePictureAsTexture { get; set; }

        /// <summary>
        /// Reads a linked picture (file path or URL) into the brush. Pictures already held are
        /// kept.
        /// </summary>
        internal void Load()
        {
            if (_data != null || _stream != null || string.IsNullOrEmpty(Link))
                return;
            if (Uri.TryCreate(Link, UriKind.Absolute, out var uri) && !uri.IsFile)
            {
                using (var client = new System.Net.Http.HttpClient())
                    _data = client.GetByteArrayAsync(uri).Result;
            }
            else
            {
                _data = File.ReadAllBytes(uri != null ? uri.LocalPath : Link);
            }
            if (_contentType == null)
            {
                using (var ms = new MemoryStream(_data, false))
                    _contentType = ImagingHelper.GetContentType(ms);
            }
        }

        public override bool Equals(Brush other)
        {
            var brush = other as ImageBrush;
            return brush != null
                && ReferenceEquals(_data, brush._data)
                && ReferenceEquals(_stream, brush._stream)
                && Link == brush.Link
                && Alignment == brush.Alignment
                && ScaleX == brush.ScaleX
                && ScaleY == brush.ScaleY
                && HorizontalOffset == brush.HorizontalOffset
                && VerticalOffset == brush.VerticalOffset
                && TitlePictureAsTexture == brush.TitlePictureAsTexture
                && _flag == brush._flag;
        }

        internal override bool IsSameKind(Brush brush)
            => (brush is ImageBrush);

        internal override Brush WithSchemeColor(ref SchemeColor color)
        {
            return this;
        }

        /// <summary>
        /// A picture fill is replaced as a whole: the other picture wins.
        /// </summary>
        internal override Brush Union(Brush brush)
        {
            return brush is ImageBrush ? brush.Clone() : this;
        }

        private protected override Brush CreateInstance()
        {
            return new ImageBrush();
        }

        /// <summary>
        /// The copy shares the picture bytes or stream with the source.
        /// </summary>
        public override Brush Clone()
        {
            var result = (ImageBrush)base.Clone();
            result._data = _data;
            result._stream = _stream;
            result._contentType = _contentType;
            result.Link = Link;
            result._MetaInfo._ImageUrl = _MetaInfo._ImageUrl;
            result.blipInfo = blipInfo;
            result.Alignment = Alignment;
            result.ScaleX = ScaleX;
            result.ScaleY = ScaleY;
            result.HorizontalOffset = HorizontalOffset;
            result.VerticalOffset = VerticalOffset;
            result.TitlePictureAsTexture = TitlePictureAsTexture;
            return result;
        }

        // CT_BlipFillProperties
        internal override void WriteXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context, bool v8Scope, ref int drawingIdCounter, string tag = "a", bool forced = false)
        {
            if (!forced && this.Visible == false)
            {
                Brush.Empty.WriteXml(writer, part, context, v8Scope, ref drawingIdCounter);
                return;
            }

            var invariant = System.Globalization.CultureInfo.InvariantCulture;
            writer.WriteStartElement(tag, "blipFill", null);
            if (this._rotatedWithShape.HasValue)
                writer.WriteAttributeString("rotWithShape", this._rotatedWithShape.Value ? "1" : "0");
            context.ExportImageBrush(writer, part, false, this, false, ref drawingIdCounter, out _);
            if (TitlePictureAsTexture)
            {
                // Offsets are in EMU and scales in 1/1000 percent.
                writer.WriteStartElement("a", "tile", null);
                writer.WriteAttributeString("tx", ((long)Math.Round(HorizontalOffset * 12700d)).ToString(invariant));
                writer.WriteAttributeString("ty", ((long)Math.Round(VerticalOffset * 12700d)).ToString(invariant));
                writer.WriteAttributeString("sx", ((int)Math.Round(ScaleX * 100000d)).ToString(invariant));
                writer.WriteAttributeString("sy", ((int)Math.Round(ScaleY * 100000d)).ToString(invariant));
                if (Alignment != RectAlignment.Unspecified)
                    writer.WriteAttributeString("algn", AlignmentTexts[(int)Alignment]);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("a", "stretch", null);
                writer.WriteStartElement("a", "fillRect", null);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
