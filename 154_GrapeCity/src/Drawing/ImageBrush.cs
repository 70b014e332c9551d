using System;
using System.IO;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Imaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// Represents a picture fill (a:blipFill). The brush's blip (_x) holds the picture and its
    /// content type, or only a link (file path or URL) that Load reads on demand, and the picture
    /// adjustments.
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

        private const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        // a:tile flip values in TileFlipMode order.
        private static readonly string[] FlipTexts = { "none", "x", "y", "xy" };

        internal ImageMetaInfo _MetaInfo = new ImageMetaInfo();

        /// <summary>
        /// The blip (a:blip): the picture (hyperlink: media data and content type), the link
        /// (fontName) and the picture adjustments. ExportContext caches the written picture under it.
        /// </summary>
        internal ChartTextStyle _x = ChartTextStyle.defaults;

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
            _x.hyperlink.ContentType = contentType;
            if (stream != null && copyData)
            {
                var ms = new MemoryStream();
                stream.CopyTo(ms);
                _x.hyperlink.Data = ms;
            }
            else
            {
                _x.hyperlink.Data = stream;
            }
        }

        public ImageBrush(byte[] data, string contentType)
        {
            _x.hyperlink.Data = data != null ? new MemoryStream(data, false) : null;
            _x.hyperlink.ContentType = contentType;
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
        public string Link
        {
            get => _x.fontName;
            set => _x.fontName = value;
        }

        public string ContentType
        {
            get => _x.hyperlink.ContentType;
            set => _x.hyperlink.ContentType = value;
        }

        /// <summary>
        /// The picture as a stream, or null while a linked picture is not loaded; setting it replaces the picture
        /// (the ribbon's previews put a smaller copy in).
        /// </summary>
        public Stream Data
        {
            get
            {
                var stream = _x.hyperlink.Data;
                if (stream != null && stream.CanSeek)
                    stream.Seek(0, SeekOrigin.Begin);
                return stream;
            }
            set => _x.hyperlink.Data = value;
        }

        /// <summary>
        /// Scales the picture by the factor in both directions (ScaleX and ScaleY).
        /// </summary>
        public void Scale(double factor)
        {
            ScaleX = (float)(ScaleX * factor);
            ScaleY = (float)(ScaleY * factor);
        }

        /// <summary>
        /// a:tile settings: offsets in EMU, ratios in 1/1000 percent, Flip -1 when not set.
        /// </summary>
        internal TileInfoProperties Tile = new TileInfoProperties { HorizontalRatio = 100000, VerticalRatio = 100000, Flip = (TileFlipMode)(-1), Alignment = RectAlignment.Unspecified };

        /// <summary>
        /// a:srcRect: the part of the picture cut off at each edge, in 1/1000 percent.
        /// </summary>
        internal Rectangle _y;

        public RectAlignment Alignment
        {
            get => Tile.Alignment;
            set => Tile.Alignment = value;
        }

        public float ScaleX
        {
            get => Tile.HorizontalRatio * 1e-05f;
            set => Tile.HorizontalRatio = (int)Math.Round(value * 100000d);
        }

        public float ScaleY
        {
            get => Tile.VerticalRatio * 1e-05f;
            set => Tile.VerticalRatio = (int)Math.Round(value * 100000d);
        }

        /// <summary>
        /// Tile offsets in points.
        /// </summary>
        public float HorizontalOffset
        {
            get => Tile.HorizontalOffset / 12700f;
            set => Tile.HorizontalOffset = (long)Math.Round(value * 12700d);
        }

        public float VerticalOffset
        {
            get => Tile.VerticalOffset / 12700f;
            set => Tile.VerticalOffset = (long)Math.Round(value * 12700d);
        }

        /// <summary>
        /// The cropped part at each edge as a fraction of the picture size.
        /// </summary>
        internal double LeftOffset => _y.Left * 1e-05;

        internal double TopOffset => _y.Top * 1e-05;

        internal double RightOffset => _y.Right * 1e-05;

        internal double BottomOffset => _y.Bottom * 1e-05;

        /// <summary>
        /// true tiles the picture (a:tile); false stretches it over the shape (a:stretch).
        /// </summary>
        public bool TitlePictureAsTexture { get; set; }

        /// <summary>How the picture keeps its ratio in the area it fills (a VML fill's aspect): Stretch (the default) fills it.</summary>
        public AspectRatio Aspect { get; set; }

        /// <summary>
        /// Reads a linked picture (file path or URL) into the brush. Pictures already held are
        /// kept.
        /// </summary>
        internal void Load()
        {
            if (_x.hyperlink.Data != null || string.IsNullOrEmpty(Link))
                return;
            byte[] data;
            if (Uri.TryCreate(Link, UriKind.Absolute, out var uri) && !uri.IsFile)
            {
                using (var client = new System.Net.Http.HttpClient())
                    data = client.GetByteArrayAsync(uri).Result;
            }
            else
            {
                data = File.ReadAllBytes(uri != null ? uri.LocalPath : Link);
            }
            _x.hyperlink.Data = new MemoryStream(data, false);
            if (_x.hyperlink.ContentType == null)
                _x.hyperlink.ContentType = ImagingHelper.GetContentType(_x.hyperlink.Data);
        }

        public override bool Equals(Brush other)
        {
            var brush = other as ImageBrush;
            return brush != null
                && _x.Equals(brush._x)
                && Tile.Equals(brush.Tile)
                && _y.Left == brush._y.Left
                && _y.Top == brush._y.Top
                && _y.Right == brush._y.Right
                && _y.Bottom == brush._y.Bottom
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
        /// The copy shares the picture stream with the source; the effect list is copied.
        /// </summary>
        public override Brush Clone()
        {
            var result = (ImageBrush)base.Clone();
            result._x = _x.Clone();
            result._MetaInfo._ImageUrl = _MetaInfo._ImageUrl;
            result.Tile = Tile;
            result._y = _y;
            result.TitlePictureAsTexture = TitlePictureAsTexture;
            return result;
        }

        /// <summary>
        /// Reads a:blipFill: the embedded picture (r:embed, through the import's media cache) or
        /// the linked one (r:link), a:srcRect and a:tile; a:stretch is the default.
        /// </summary>
        internal void Import(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            // A picture bullet (a:buBlip) hands over its a:blip child itself.
            if (reader.LocalName == "blip")
            {
                ReadBlip(reader, packagePart, context);
                return;
            }
            var value = reader.GetAttribute("rotWithShape");
            if (value != null)
                this.RotateWithShape = value == "1" || value == "true";
            if (reader.IsEmptyElement)
                return;

            int depth = reader.Depth;
            while (reader.Read() && reader.Depth > depth)
            {
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                    continue;
                switch (reader.LocalName)
                {
                    case "blip":
                        ReadBlip(reader, packagePart, context);
                        break;
                    case "srcRect":
                        _y.ReadXml(reader);
                        break;
                    case "tile":
                        TitlePictureAsTexture = true;
                        var invariant = System.Globalization.CultureInfo.InvariantCulture;
                        if ((value = reader.GetAttribute("tx")) != null)
                            Tile.HorizontalOffset = long.Parse(value, invariant);
                        if ((value = reader.GetAttribute("ty")) != null)
                            Tile.VerticalOffset = long.Parse(value, invariant);
                        if ((value = reader.GetAttribute("sx")) != null)
                            Tile.HorizontalRatio = int.Parse(value, invariant);
                        if ((value = reader.GetAttribute("sy")) != null)
                            Tile.VerticalRatio = int.Parse(value, invariant);
                        if ((value = reader.GetAttribute("flip")) != null && Array.IndexOf(FlipTexts, value) >= 0)
                            Tile.Flip = (TileFlipMode)Array.IndexOf(FlipTexts, value);
                        if ((value = reader.GetAttribute("algn")) != null && Array.IndexOf(AlignmentTexts, value) >= 0)
                            Tile.Alignment = (RectAlignment)Array.IndexOf(AlignmentTexts, value);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a:blip's picture: the embedded one (r:embed) or the linked one (r:link).
        /// </summary>
        private void ReadBlip(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            var embed = reader.GetAttribute("embed", RelationshipsNamespace);
            var link = reader.GetAttribute("link", RelationshipsNamespace);
            if (!string.IsNullOrEmpty(embed))
            {
                _x.hyperlink.Import(packagePart, context, embed);
                if (_x.hyperlink.Data != null)
                    _x.hyperlink.Data.Seek(0L, SeekOrigin.Begin);
            }
            if (!string.IsNullOrEmpty(link))
            {
                var rel = packagePart.GetRelationship(link);
                if (rel != null)
                    Link = rel.TargetUri;
            }
        }

        /// <summary>
        /// Writes the picture as a media part of the package and relates packagePart to it, unless
        /// rEmbed already holds this part's relationship id. rId is advanced for a new
        /// relationship; imageType and sourceUri receive the content type and media file name.
        /// A brush without data (a linked picture) writes no part.
        /// </summary>
        internal void WriteEmbedded(GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, bool hyperlink, ref string rEmbed, ref string imageType, ref int rId, ref string sourceUri)
        {
            if (rEmbed != null)
                return;
            if (this.Data == null)
                return;
            rEmbed = _x.hyperlink.Export(packagePart, context, null, rId++, "image", out string fileName);
            imageType = _x.hyperlink.ContentType;
            sourceUri = fileName;
        }

        /// <summary>
        /// Writes a:blip with the embedded picture (r:embed) and, for a linked picture, r:link.
        /// </summary>
        internal static void WriteEmbedded(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, ImageBrush brush, ref ChartTextStyle blipInfo, ref string rEmbed, ref string imageType, ref int rId, ref string sourceUri)
        {
            brush.WriteEmbedded(packagePart, context, false, ref rEmbed, ref imageType, ref rId, ref sourceUri);
            WriteBlipElement(writer, packagePart, rEmbed, brush.Link, ref rId);
        }

        /// <summary>
        /// Writes a picture bullet (a:buBlip): the blip's picture as a media part of packagePart
        /// (unless rEmbed is already set) and a:blip over it.
        /// </summary>
        internal static void WriteBlip(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, IMediaContainer container, ref ChartTextStyle blip, ref string rEmbed, ref string imageType, ref int rId, ref string sourceUri)
        {
            if (rEmbed == null && blip.hyperlink.Data != null)
            {
                rEmbed = blip.hyperlink.Export(packagePart, context, container, rId++, "image", out string fileName);
                imageType = blip.hyperlink.ContentType;
                sourceUri = fileName;
            }
            writer.WriteStartElement("a", "buBlip", null);
            WriteBlipElement(writer, packagePart, rEmbed, blip.fontName, ref rId);
            writer.WriteEndElement();
        }

        /// <summary>
        /// a:blip with r:embed and, for a linked picture, r:link (an external image relationship).
        /// </summary>
        private static void WriteBlipElement(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, string rEmbed, string link, ref int rId)
        {
            writer.WriteStartElement("a", "blip", null);
            if (rEmbed != null)
                writer.WriteAttributeString("r", "embed", RelationshipsNamespace, rEmbed);
            if (!string.IsNullOrEmpty(link))
            {
                var linkId = "rId" + (rId++).ToString(System.Globalization.CultureInfo.InvariantCulture);
                packagePart.CreateRelationship(link, GrapeCity.IO.Packaging.TargetMode.External, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", linkId);
                writer.WriteAttributeString("r", "link", RelationshipsNamespace, linkId);
            }
            writer.WriteEndElement();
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
            if (!_y.IsEmpty)
                _y.WriteXml(writer, "a", "srcRect");
            if (TitlePictureAsTexture)
            {
                writer.WriteStartElement("a", "tile", null);
                writer.WriteAttributeString("tx", Tile.HorizontalOffset.ToString(invariant));
                writer.WriteAttributeString("ty", Tile.VerticalOffset.ToString(invariant));
                writer.WriteAttributeString("sx", Tile.HorizontalRatio.ToString(invariant));
                writer.WriteAttributeString("sy", Tile.VerticalRatio.ToString(invariant));
                if (Tile.Flip >= TileFlipMode.None && Tile.Flip <= TileFlipMode.HorizontalAndVertical)
                    writer.WriteAttributeString("flip", FlipTexts[(int)Tile.Flip]);
                if (Tile.Alignment != RectAlignment.Unspecified)
                    writer.WriteAttributeString("algn", AlignmentTexts[(int)Tile.Alignment]);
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
