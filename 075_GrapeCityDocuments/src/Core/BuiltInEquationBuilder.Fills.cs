/*
 * Converts DrawingML fill and picture markup to and from the in-memory fill model. The readers
 * walk OpenXml elements by local name and write into existing model objects. The writers build
 * fresh OpenXml elements from the model. Coordinates and sizes pass through EmuToPoints and
 * PointsToEmu, ratios through ThousandthsToUnits, and angles through SixtyThousandthsToUnits. On
 * the read side, TryReadFill dispatches on the fill kind, and ReadBlipChild routes picture
 * children to the blip, crop, stretch and tile readers. On the write side, CreateFillElement picks
 * by FillLevel and then by Type, and CreateBlip resolves relationships through currentPart, so
 * currentPart must be the part being read or written.
 */
using GrapeCity.Documents.Word;
using System.Drawing;
using DocumentFormat.OpenXml;
using DrawingPoint2DType = DocumentFormat.OpenXml.Drawing.Point2DType;
using DrawingRelativeRectType = DocumentFormat.OpenXml.Drawing.RelativeRectangleType;
using DrawingPositiveSizeType = DocumentFormat.OpenXml.Drawing.PositiveSize2DType;
using DrawingTileRectangle = DocumentFormat.OpenXml.Drawing.TileRectangle;

namespace GrapeCity.Documents.Core
{
    using System.Xml;

    partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Returns (0,0) when the element is null. Each coordinate is converted independently, so a
        /// missing X or Y stays 0 while the other is still read.
        /// </summary>
        PointF ReadPoint(DocumentFormat.OpenXml.Drawing.Point2DType a)
        {
            PointF r = new PointF();
            if (a != null)
            {
                if (a.X != null)
                {
                    r.X = EmuToPoints(a.X.Value);
                }

                if (a.Y != null)
                {
                    r.Y = EmuToPoints(a.Y.Value);
                }
            }

            return r;
        }

        /// <summary>
        /// Converts points to EMU and truncates through the long cast, so fractional EMU are
        /// dropped toward zero. This overload exists because the wordprocessing Point2DType has a
        /// different base type from the drawing one that CreatePoint accepts.
        /// </summary>
        f CreateWordPoint<f>(PointF a)
            where f : DocumentFormat.OpenXml.Drawing.Wordprocessing.Point2DType, new()
        {
            var r = new f();
            r.X = (long)PointsToEmu(a.X);
            r.Y = (long)PointsToEmu(a.Y);
            return r;
        }

        f CreatePoint<f>(PointF a)
            where f : DrawingPoint2DType, new()
        {
            var r = new f();
            r.X = (long)PointsToEmu(a.X);
            r.Y = (long)PointsToEmu(a.Y);
            return r;
        }

        /// <summary>
        /// Mirrors ReadPoint for extents: a null element gives an empty size, and a missing Cx or
        /// Cy leaves that dimension at 0.
        /// </summary>
        SizeF ReadSize(DrawingPositiveSizeType a)
        {
            SizeF r = new SizeF();
            if (a != null)
            {
                if (a.Cx != null)
                {
                    r.Width = EmuToPoints(a.Cx.Value);
                }

                if (a.Cy != null)
                {
                    r.Height = EmuToPoints(a.Cy.Value);
                }
            }

            return r;
        }
        /// <summary>
        /// Truncates each dimension to whole EMU, like CreatePoint.
        /// </summary>
        f CreateSize<f>(SizeF a)
           where f : DrawingPositiveSizeType, new()
        {
            var r = new f();
            r.Cx = (long)PointsToEmu(a.Width);
            r.Cy = (long)PointsToEmu(a.Height);
            return r;
        }

        /// <summary>
        /// Reads the typed picture blipFill. A null element leaves the image unchanged. dpi and
        /// rotWithShape are copied only when present, so existing model values survive when the
        /// attributes are absent. Every child then goes through ReadBlipChild.
        /// </summary>
        void ReadBlipFill(DocumentFormat.OpenXml.Drawing.Pictures.BlipFill a, ImageData b)
        {
            if (a == null)
            {
                return;
            }

            if (a.Dpi != null)
            {
                b.Dpi = a.Dpi.Value;
            }

            if (a.RotateWithShape != null)
            {
                b.RotateWithObject = a.RotateWithShape.Value;
            }

            foreach (var c in a.Elements())
            {
                ReadBlipChild(c, b);
            }
        }

        /// <summary>
        /// Reads an untyped blipFill by attribute local name; TryReadFill uses it for a:blipFill.
        /// uint.Parse throws on a non-numeric or negative dpi. XmlConvert.ToBoolean accepts only
        /// "true", "false", "1" or "0" and throws on anything else.
        /// </summary>
        void ReadBlipAttributes(OpenXmlElement a, ImageData b)
        {
            foreach (var c in a.GetAttributes())
            {
                switch (c.LocalName)
                {
                    case "dpi":
                        b.Dpi = uint.Parse(c.Value);
                        break;
                    case "rotWithShape":
                        b.RotateWithObject = XmlConvert.ToBoolean(c.Value);
                        break;
                }
            }

            // Children are handled exactly as in ReadBlipFill, so both entry points share one
            // child dispatcher.
            foreach (var c in a.Elements())
            {
                ReadBlipChild(c, b);
            }
        }

        /// <summary>
        /// Unrecognised children are ignored. stretch and tile each overwrite FillType, so if both
        /// appear, the one later in document order decides the fill mode.
        /// </summary>
        void ReadBlipChild(OpenXmlElement a, ImageData b)
        {
            switch (a.LocalName)
            {
                case "blip":
                    ReadBlip(a as DocumentFormat.OpenXml.Drawing.Blip, b);
                    break;
                case "srcRect":
                    ReadEdgeExtent(a as DocumentFormat.OpenXml.Drawing.SourceRectangle, b.Crop);
                    break;
                case "stretch":
                    ReadStretch(a as DocumentFormat.OpenXml.Drawing.Stretch, b.Stretch);
                    b.FillType = ImageFillType.Stretch;
                    break;
                case "tile":
                    ReadTile(a as DocumentFormat.OpenXml.Drawing.Tile, b.Tile);
                    b.FillType = ImageFillType.Tile;
                    break;
            }
        }

        /// <summary>
        /// Generic so that both the picture and the drawing blipFill element types can be produced
        /// from the same ImageData. dpi and rotWithShape are written only when set directly on the
        /// image data.
        /// </summary>
        f CreateBlipFill<f>(ImageData a)
            where f : OpenXmlElement, new()
        {
            var r = new f();
            if (a.HasDirectDpi)
            {
                r.SetAttribute(new OpenXmlAttribute("dpi", null, a.Dpi.ToString()));
            }

            if (a.HasDirectRotateWithObject)
            {
                r.SetAttribute(new OpenXmlAttribute("rotWithShape", null, BoolToOnOffString(a.RotateWithObject)));
            }

            // blip and srcRect are appended on every call, before the fill-mode element, matching
            // the child order DrawingML expects for a blip fill.
            r.AppendChild(CreateBlip(a));
            r.AppendChild(CreateRelativeRectangle<DocumentFormat.OpenXml.Drawing.SourceRectangle>(a.Crop));

            // Any FillType other than Tile produces a stretch element, so the model has no way to
            // write a blipFill without a fill mode.
            if (a.FillType == ImageFillType.Tile)
            {
                r.AppendChild(CreateTile(a.Tile));
            }
            else
            {
                r.AppendChild(CreateStretch(a.Stretch));
            }

            return r;
        }

        /// <summary>
        /// Only fillRect is read. A stretch without fillRect leaves the edge extent unchanged.
        /// </summary>
        void ReadStretch(DocumentFormat.OpenXml.Drawing.Stretch a, EdgeExtent b)
        {
            if (a == null)
            {
                return;
            }

            if (a.FillRectangle != null)
            {
                ReadEdgeExtent(a.FillRectangle, b);
            }
        }

        /// <summary>
        /// Writes fillRect on every call, even when the extent holds default values.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.Stretch CreateStretch(EdgeExtent a)
        {
            DocumentFormat.OpenXml.Drawing.Stretch r = new DocumentFormat.OpenXml.Drawing.Stretch();
            r.AppendChild(CreateRelativeRectangle<DocumentFormat.OpenXml.Drawing.FillRectangle>(a));
            return r;
        }


        /// <summary>
        /// A null element leaves the tile settings unchanged, and each attribute is read only when
        /// present. Alignment and flip are converted by direct cast, so the model enums must stay
        /// in step with the OpenXml values.
        /// </summary>
        void ReadTile(DocumentFormat.OpenXml.Drawing.Tile a, TileFill b)
        {
            if (a == null)
            {
                return;
            }
            if (a.Alignment != null)
            {
                b.Alignment = (RectangleAlignment)a.Alignment.Value;
            }

            if (a.Flip != null)
            {
                b.Flip = (TileFlipMode)a.Flip.Value;
            }

            // The sx and sy ratios are stored in thousandths and converted to model scale units.
            if (a.HorizontalRatio != null)
            {
                b.HorizontalScale = ThousandthsToUnits(a.HorizontalRatio.Value);
            }

            if (a.VerticalRatio != null)
            {
                b.VerticalScale = ThousandthsToUnits(a.VerticalRatio.Value);
            }

            // tx and ty are EMU offsets and become points here; CreateTile converts them back.
            if (a.HorizontalOffset != null)
            {
                b.HorizontalOffset = EmuToPoints(a.HorizontalOffset.Value);
            }

            if (a.VerticalOffset != null)
            {
                b.VerticalOffset = EmuToPoints(a.VerticalOffset.Value);
            }
        }

        /// <summary>
        /// Writes all six attributes unconditionally, unlike ReadTile, which skips missing ones.
        /// The offsets are truncated to whole EMU.
        /// </summary>
        public DocumentFormat.OpenXml.Drawing.Tile CreateTile(TileFill tileFill)
        {
            DocumentFormat.OpenXml.Drawing.Tile r = new DocumentFormat.OpenXml.Drawing.Tile();
            r.Alignment = (DocumentFormat.OpenXml.Drawing.RectangleAlignmentValues)tileFill.Alignment;
            r.Flip = (DocumentFormat.OpenXml.Drawing.TileFlipValues)tileFill.Flip;
            r.HorizontalRatio = UnitsToThousandths(tileFill.HorizontalScale);
            r.VerticalRatio = UnitsToThousandths(tileFill.VerticalScale);
            r.HorizontalOffset = (long)PointsToEmu(tileFill.HorizontalOffset);
            r.VerticalOffset = (long)PointsToEmu(tileFill.VerticalOffset);
            return r;
        }

        /// <summary>
        /// An element is treated either as a fill or as an effect. When TryReadFill recognises it,
        /// ReadEffect never sees it.
        /// </summary>
        void ReadFillAndEffects(OpenXmlElement a, IShapeFormatBase b)
        {
            if (TryReadFill(a, b.Fill))
            {
                return;
            }

            ReadEffect(a, b.Effects);
        }

        /// <summary>
        /// The fill is written when the format is visible or uses the group-fill level, the same
        /// level TryReadFill sets for grpFill. The outline is written only for an IShapeFormat
        /// whose IsFilled is true, and effects only when IsLocked is true. Appending in this order
        /// keeps fill, line and effects in their expected sequence.
        /// </summary>
        void WriteFillAndOutline(OpenXmlElement a, IShapeFormatBase b)
        {
            if (b.IsVisible || b.Fill.FillLevel == ThemeDefaults.Landscape)
            {
                a.AppendChild(CreateFillElement(b.Fill));
            }

            IShapeFormat line = b as IShapeFormat;
            if (line != null && line.IsFilled)
            {
                a.AppendChild(BuildLineProperties<DocumentFormat.OpenXml.Drawing.Outline>(line.Line));
            }

            if (b.IsLocked)
            {
                WriteEffects(a, b.Effects);
            }
        }

        /// <summary>
        /// Returns false for names that are not fill kinds, so the caller can try them as effects.
        /// </summary>
        bool TryReadFill(OpenXmlElement a, FillFormat b)
        {
            var r = true;

            switch (a.LocalName)
            {
                case "noFill":
                    b.Type = FillType.NoFill;
                    break;
                // grpFill changes only FillLevel and leaves Type as it was.
                case "grpFill":
                    b.FillLevel = ThemeDefaults.Landscape;
                    break;
                // For each concrete fill kind, the sub-fill's formatting is cleared before
                // reading, so values from an earlier fill cannot leak in. Type is recorded as
                // directly set through SetFormatting.
                case "solidFill":
                    b.Type = FillType.Solid;
                    b.SolidFill.ClearFormatting();
                    b.SetFormatting("Type", FillType.Solid, true);
                    ReadSolidColorChildren(a, b.SolidFill);
                    break;
                case "pattFill":
                    b.Type = FillType.Pattern;
                    b.PatternFill.ClearFormatting();
                    b.SetFormatting("Type", FillType.Pattern, true);
                    ReadPatternFill(a as DocumentFormat.OpenXml.Drawing.PatternFill, b.PatternFill);
                    break;
                case "gradFill":
                    b.Type = FillType.Gradient;
                    b.GradientFill.ClearFormatting();
                    b.SetFormatting("Type", FillType.Gradient, true);
                    ReadGradientFill(a, b.GradientFill);
                    break;
                case "blipFill":
                    b.Type = FillType.Image;
                    b.ImageFill.ClearFormatting();
                    b.SetFormatting("Type", FillType.Image, true);
                    ReadBlipAttributes(a as DocumentFormat.OpenXml.Drawing.BlipFill, b.ImageFill);
                    break;
                default:
                    r = false;
                    break;
            }
            return r;
        }

        /// <summary>
        /// Chooses by level first. At the Portrait level the element depends on Type. At the
        /// Landscape level a grpFill is written whatever the Type. Any other level or type returns
        /// null.
        /// </summary>
        OpenXmlElement CreateFillElement(FillFormat a)
        {
            switch (a.FillLevel)
            {
                case ThemeDefaults.Portrait:
                    switch (a.Type)
                    {
                        case FillType.NoFill:
                            return new DocumentFormat.OpenXml.Drawing.NoFill();
                        case FillType.Solid:
                            return CreateSolidColorElement<DocumentFormat.OpenXml.Drawing.SolidFill>(a.SolidFill);
                        case FillType.Pattern:
                            return CreatePatternFill(a.PatternFill);
                        case FillType.Gradient:
                            // The second argument of CreateGradientFill is passed as true here.
                            return CreateGradientFill(a.GradientFill, true);
                        case FillType.Image:
                            return CreateBlipFill<DocumentFormat.OpenXml.Drawing.BlipFill>(a.ImageFill);
                        default:
                            break;
                    }
                    break;
                case ThemeDefaults.Landscape:
                    return new DocumentFormat.OpenXml.Drawing.GroupFill();

                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// A null element is ignored. The preset is cast straight to the model's pattern enum, and
        /// the foreground and background colours are read only when present.
        /// </summary>
        void ReadPatternFill(DocumentFormat.OpenXml.Drawing.PatternFill a, PatternFill b)
        {
            if (a == null)
            {
                return;
            }

            if (a.Preset != null)
            {
                b.Type = (PatternFillType)a.Preset.Value;
            }

            if (a.ForegroundColor != null)
            {
                ReadSolidColorChildren(a.ForegroundColor, b.ForeColor);
            }

            if (a.BackgroundColor != null)
            {
                ReadSolidColorChildren(a.BackgroundColor, b.BackColor);
            }
        }

        /// <summary>
        /// Writes prst, fgClr and bgClr on every call, even for default values.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.PatternFill CreatePatternFill(PatternFill a)
        {
            DocumentFormat.OpenXml.Drawing.PatternFill r = new DocumentFormat.OpenXml.Drawing.PatternFill();
            r.Preset = (DocumentFormat.OpenXml.Drawing.PresetPatternValues)a.Type;
            r.ForegroundColor = CreateSolidColorElement<DocumentFormat.OpenXml.Drawing.ForegroundColor>(a.ForeColor);
            r.BackgroundColor = CreateSolidColorElement<DocumentFormat.OpenXml.Drawing.BackgroundColor>(a.BackColor);
            return r;
        }

        /// <summary>
        /// The rotWithShape and flip attributes are read only when the element is the typed
        /// GradientFill. The children are walked whatever its type. Both path and lin set Type, so
        /// the last of them in document order decides the gradient type.
        /// </summary>
        void ReadGradientFill(OpenXmlElement a, GradientFill b)
        {
            DocumentFormat.OpenXml.Drawing.GradientFill fill = a as DocumentFormat.OpenXml.Drawing.GradientFill;
            if (fill != null)
            {
                if (fill.RotateWithShape != null)
                {
                    b.RotateWithObject = fill.RotateWithShape.Value;
                }

                if (fill.Flip != null)
                {
                    b.TileFlip = (TileFlipMode)fill.Flip.Value;
                }
            }

            foreach (OpenXmlElement c in a.Elements())
            {
                switch (c.LocalName)
                {
                    case "gsLst":
                        ReadGradientStops(c, b.Stops);
                        break;
                    case "path":
                        ReadPathGradient(c, b);
                        break;
                    case "lin":
                        ReadLinearGradient(c, b);
                        break;
                    case "tileRect":
                        ReadEdgeExtent(c as DrawingRelativeRectType, b.TileRectangle);
                        break;
                }
            }
        }

        /// <summary>
        /// An editable fill writes rotWithShape and flip on every call, while a read-only fill
        /// writes them only when set directly. The stop list is written only when the stops were
        /// set directly.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.GradientFill CreateGradientFill(GradientFill a, bool b)
        {
            DocumentFormat.OpenXml.Drawing.GradientFill r = new DocumentFormat.OpenXml.Drawing.GradientFill();
            if (!a.IsReadOnly || a.HasDirectRotateWithObject)
            {
                r.RotateWithShape = a.RotateWithObject;
            }

            if (!a.IsReadOnly || a.HasDirectTileFlip)
            {
                r.Flip = (DocumentFormat.OpenXml.Drawing.TileFlipValues)a.TileFlip;
            }

            if (a.HasDirectStops)
            {
                r.GradientStopList = CreateGradientStopList(a.Stops);
            }

            // Shape writes an empty tileRect, while Circle and Rectangle write the model's
            // TileRectangle. Linear writes lin only when an angle or the scaled flag was set
            // directly. Read-only fills get no tileRect, and any other Type adds no children.
            switch (a.Type)
            {
                case GradientType.Shape:
                    r.AppendChild(CreatePathGradientFill(a));

                    if (!a.IsReadOnly)
                    {
                        r.AppendChild(new DrawingTileRectangle());
                    }

                    break;
                case GradientType.Circle:
                case GradientType.Rectangle:
                    r.AppendChild(CreatePathGradientFill(a));

                    if (!a.IsReadOnly)
                    {
                        r.AppendChild(CreateRelativeRectangle<DrawingTileRectangle>(a.TileRectangle));
                    }
                    break;
                case GradientType.Linear:
                    if (a.HasDirectAngle || a.HasDirectAngleScaled)
                    {
                        r.AppendChild(CreateLinearGradientFill(a));
                    }

                    if (!a.IsReadOnly)
                    {
                        r.AppendChild(new DrawingTileRectangle());
                    }
                    break;
            }

            return r;
        }

        /// <summary>
        /// Every child becomes a new stop, whatever its name. A stop without a readable pos keeps
        /// the default position from AddNew. pos is in thousandths and is converted to model units.
        /// </summary>
        void ReadGradientStops(OpenXmlElement a, GradientStopList b)
        {
            foreach (OpenXmlElement c in a.Elements())
            {
                GradientStop stop = b.AddNew();
                int j;
                if (TryGetIntAttribute(c, "pos", out j))
                {
                    stop.Position = ThousandthsToUnits(j);
                }

                ReadSolidColorChildren(c, stop.Color);
            }
        }

        /// <summary>
        /// Stops are written in list order. Each stop is first built as a colour element, then
        /// given its position.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.GradientStopList CreateGradientStopList(GradientStopList a)
        {
            DocumentFormat.OpenXml.Drawing.GradientStopList r = new DocumentFormat.OpenXml.Drawing.GradientStopList();

            foreach (GradientStop b in a)
            {
                DocumentFormat.OpenXml.Drawing.GradientStop c = CreateSolidColorElement<DocumentFormat.OpenXml.Drawing.GradientStop>(b.Color);
                c.Position = UnitsToThousandths(b.Position);
                r.AppendChild(c);
            }

            return r;
        }

        /// <summary>
        /// A missing or unparsable path attribute defaults the type to Circle. The cast maps the
        /// path value onto GradientType by number, and CreatePathGradientFill casts it back the
        /// same way.
        /// </summary>
        void ReadPathGradient(OpenXmlElement a, GradientFill b)
        {
            foreach (var c in a.Elements())
            {
                if (c.LocalName == "fillToRect")
                {
                    ReadEdgeExtent(c, b.FillRectangle);
                }
            }

            DocumentFormat.OpenXml.Drawing.PathShadeValues j;
            b.Type = TryGetEnumAttribute(a, "path", out j) ? (GradientType)j : GradientType.Circle;
        }

        /// <summary>
        /// CreateGradientFill calls this only for the Shape, Circle and Rectangle types, so Linear
        /// is never cast to a path value here.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.PathGradientFill CreatePathGradientFill(GradientFill a)
        {
            DocumentFormat.OpenXml.Drawing.PathGradientFill r = new DocumentFormat.OpenXml.Drawing.PathGradientFill();
            r.Path = (DocumentFormat.OpenXml.Drawing.PathShadeValues)a.Type;
            r.FillToRectangle = CreateRelativeRectangle<DocumentFormat.OpenXml.Drawing.FillToRectangle>(a.FillRectangle);
            return r;
        }

        /// <summary>
        /// DrawingML stores ang in 60000ths of a degree, so 5400000 in the file is a quarter turn,
        /// which SixtyThousandthsToUnits converts to model units. Type becomes Linear even when
        /// neither attribute is present.
        /// </summary>
        void ReadLinearGradient(OpenXmlElement a, GradientFill b)
        {
            int l;
            if (TryGetIntAttribute(a, "ang", out l))
            {
                b.Angle = SixtyThousandthsToUnits(l);
            }

            bool m;
            if (TryGetBoolAttribute(a, "scaled", out m))
            {
                b.AngleScaled = m;
            }

            b.Type = GradientType.Linear;
        }

        /// <summary>
        /// Writes only the values set directly, so a lin element can be empty. CreateGradientFill
        /// skips it entirely when neither value is set.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.LinearGradientFill CreateLinearGradientFill(GradientFill a)
        {
            DocumentFormat.OpenXml.Drawing.LinearGradientFill r = new DocumentFormat.OpenXml.Drawing.LinearGradientFill();
            if (a.HasDirectAngle)
            {
                r.Angle = UnitsToSixtyThousandths(a.Angle);
            }

            if (a.HasDirectAngleScaled)
            {
                r.Scaled = a.AngleScaled;
            }

            return r;
        }

        /// <summary>
        /// Reads a blip. A null element leaves the image unchanged.
        /// </summary>
        void ReadBlip(DocumentFormat.OpenXml.Drawing.Blip a, ImageData b)
        {
            if (a == null)
            {
                return;
            }

            if (a.CompressionState != null)
            {
                b.Compression = (ImageCompression)a.CompressionState.Value;
            }

            // An embedded image is resolved by relationship id through ResolveEmbeddedImage.
            if (a.Embed != null)
            {
                ResolveEmbeddedImage(a.Embed.Value, b);
            }

            // A linked image looks up the external relationship on currentPart. Any exception, for
            // example an id unknown to the part, is swallowed and leaves Source unchanged.
            if (a.Link != null)
            {
                try
                {
                    b.Source = currentPart.GetExternalRelationship(a.Link.Value).Uri;
                }
                catch
                {
                }
            }

            // Every child of the blip is passed on as a possible image effect.
            foreach (OpenXmlElement c in a.Elements())
            {
                ReadBlipEffect(c, b);
            }
        }
        /// <summary>
        /// Compression None is omitted rather than written. The embed id is the name held in the
        /// image store under BytesHash.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.Blip CreateBlip(ImageData a)
        {
            DocumentFormat.OpenXml.Drawing.Blip r = new DocumentFormat.OpenXml.Drawing.Blip();

            if (a.Compression != ImageCompression.None)
            {
                r.CompressionState = (DocumentFormat.OpenXml.Drawing.BlipCompressionValues)a.Compression;
            }

            if (a.BytesHash != null)
            {
                r.Embed = a.GetImageStore()[a.BytesHash].Name;
            }

            // Each call adds a new external relationship on currentPart, so writing the same
            // linked image twice creates two relationships.
            if (a.Source != null)
            {
                r.Link = currentPart.AddExternalRelationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", a.Source).Id;
            }

            foreach (ImageEffect b in a.Effects)
            {
                WriteBlipEffect(r, b);
            }

            // The extension list is appended after all effects, so it ends up as the last child of
            // the blip.
            r.AppendChild(BuildBlipExtensionList(a));
            return r;
        }
    }
}
