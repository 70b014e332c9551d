/*
 * Serializes the drawing and text object model into JSON through a JsonStreamWriter2, using
 * DrawingML element and attribute names such as sp, bodyPr, pPr and rPr as keys. Each writer opens
 * an object, adds a key only for the members that are set, and closes the object, so a null
 * argument yields an empty object. Nesting works by pairing WritePropertyName and EndProperty
 * around a call to the next writer. Control runs downward: anchors and anchor lists pass shapes to
 * the shape writers, and WriteTextBody passes body properties, list style and paragraphs on.
 * Paragraphs reach WriteParagraphProperties and WriteParagraphElement, and both end in
 * WriteRunProperties and the font and fill writers. No writer keeps state of its own, and all
 * output goes through the writer passed in.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter
    {
        private static readonly string ChartStyleNamespace = "http://schemas.microsoft.com/office/drawing/2012/chartStyle";
        private static readonly string DrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";
        private static readonly Microsoft.Extensions.Logging.ILogger logger = LogHelper.GetLogger<ChartJsonReader>();

        /// <summary>
        /// Writes a one-cell anchor as a single object whose keys appear in a fixed order: from,
        /// ext, sp, cxnSp, graphicFrame, grpSp, pic, AlternateContent, clientData. Every key is
        /// optional, and a null anchor still produces an empty object, so the caller's property or
        /// array slot stays balanced.
        /// </summary>
        public static void WriteOneCellAnchor(JsonStreamWriter2 a, OneCellAnchor b)
        {
            a.StartObject();
            if (b != null)
            {
                // The position keys come from the members declared on OneCellAnchor: Group becomes
                // the from marker and Connector becomes the ext size.
                if (b.Group != null)
                {
                    a.WritePropertyName("from");
                    WriteAnchorMarker(a, b.Group);
                    a.EndProperty();
                }

                if (b.Connector != null)
                {
                    a.WritePropertyName("ext");
                    WriteExtentSize(a, b.Connector);
                    a.EndProperty();
                }

                // The cast reaches the member as declared on AnchoredShape, which is a different
                // member from the Group and Connector read above. Removing the casts would send
                // the anchor's marker and size data into the shape writers.
                if (((AnchoredShape) b).Definition != null)
                {
                    a.WritePropertyName("sp");
                    WriteShape(a, ((AnchoredShape) b).Definition);
                    a.EndProperty();
                }

                // The keys follow the output format, not the member names: AnchoredShape.Group is
                // written as cxnSp through WriteGroupShape, and AnchoredShape.Connector is written
                // as grpSp through WriteConnectorShape below.
                if (((AnchoredShape) b).Group != null)
                {
                    a.WritePropertyName("cxnSp");
                    WriteGroupShape(a, ((AnchoredShape) b).Group);
                    a.EndProperty();
                }

                if (b.Geometry != null)
                {
                    a.WritePropertyName("graphicFrame");
                    WriteGraphicFrame(a, b.Geometry);
                    a.EndProperty();
                }

                if (((AnchoredShape) b).Connector != null)
                {
                    a.WritePropertyName("grpSp");
                    WriteConnectorShape(a, ((AnchoredShape) b).Connector);
                    a.EndProperty();
                }

                if (b.Chart != null)
                {
                    a.WritePropertyName("pic");
                    WritePicture(a, b.Chart);
                    a.EndProperty();
                }

                if (b.Grouping != null)
                {
                    a.WritePropertyName("AlternateContent");
                    WriteAlternateContent(a, b.Grouping);
                    a.EndProperty();
                }

                // Visibility becomes the clientData object through WriteShapeProperties2, and it
                // is always the last key of the anchor.
                if (b.Visibility != null)
                {
                    a.WritePropertyName("clientData");
                    WriteShapeProperties2(a, b.Visibility);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes an absolute anchor in the same layout as WriteOneCellAnchor, except that the
        /// position is a pos offset point instead of a from cell marker. The shape keys that follow
        /// have the same names and order.
        /// </summary>
        public static void WriteAbsoluteAnchor(JsonStreamWriter2 a, AbsoluteAnchor b)
        {
            a.StartObject();
            if (b != null)
            {
                // Definition and Group of the AbsoluteAnchor itself supply pos and ext. The cast
                // reads below then reach the AnchoredShape members of the same names.
                if (b.Definition != null)
                {
                    a.WritePropertyName("pos");
                    WriteOffsetPoint(a, b.Definition);
                    a.EndProperty();
                }

                if (b.Group != null)
                {
                    a.WritePropertyName("ext");
                    WriteExtentSize(a, b.Group);
                    a.EndProperty();
                }

                if (((AnchoredShape) b).Definition != null)
                {
                    a.WritePropertyName("sp");
                    WriteShape(a, ((AnchoredShape) b).Definition);
                    a.EndProperty();
                }

                if (((AnchoredShape) b).Group != null)
                {
                    a.WritePropertyName("cxnSp");
                    WriteGroupShape(a, ((AnchoredShape) b).Group);
                    a.EndProperty();
                }

                if (b.Geometry != null)
                {
                    a.WritePropertyName("graphicFrame");
                    WriteGraphicFrame(a, b.Geometry);
                    a.EndProperty();
                }

                if (b.Connector != null)
                {
                    a.WritePropertyName("grpSp");
                    WriteConnectorShape(a, b.Connector);
                    a.EndProperty();
                }

                if (b.Chart != null)
                {
                    a.WritePropertyName("pic");
                    WritePicture(a, b.Chart);
                    a.EndProperty();
                }

                if (b.Grouping != null)
                {
                    a.WritePropertyName("AlternateContent");
                    WriteAlternateContent(a, b.Grouping);
                    a.EndProperty();
                }

                if (b.Visibility != null)
                {
                    a.WritePropertyName("clientData");
                    WriteShapeProperties2(a, b.Visibility);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Wraps a shape collection in an object whose single AnchorBaseList key holds one object
        /// per shape. An empty collection writes no key at all, so a reader must treat a missing
        /// AnchorBaseList as an empty list. b.Shapes is dereferenced without a null check, so a
        /// non-null collection must carry a non-null Shapes.
        /// </summary>
        public static void WriteAnchorList(JsonStreamWriter2 a, ShapeCollection b)
        {
            a.StartObject();
            if (b != null && b.Shapes.Count > 0)
            {
                a.WritePropertyName("AnchorBaseList");
                a.StartArray();
                // Each item goes through WriteAnchorBase, which writes an empty object for a null
                // item, so the array length always equals Shapes.Count.
                foreach (var c in b.Shapes)
                {
                    WriteAnchorBase(a, c);
                }

                a.EndArray();
                a.EndProperty();
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes only the shape content of an anchor, with no position or size keys. The keys and
        /// their order match the shape section of the two anchor writers.
        /// </summary>
        public static void WriteAnchorBase(JsonStreamWriter2 a, AnchoredShape b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Definition != null)
                {
                    a.WritePropertyName("sp");
                    WriteShape(a, b.Definition);
                    a.EndProperty();
                }

                if (b.Group != null)
                {
                    a.WritePropertyName("cxnSp");
                    WriteGroupShape(a, b.Group);
                    a.EndProperty();
                }

                if (b.Geometry != null)
                {
                    a.WritePropertyName("graphicFrame");
                    WriteGraphicFrame(a, b.Geometry);
                    a.EndProperty();
                }

                if (b.Connector != null)
                {
                    a.WritePropertyName("grpSp");
                    WriteConnectorShape(a, b.Connector);
                    a.EndProperty();
                }

                if (b.Chart != null)
                {
                    a.WritePropertyName("pic");
                    WritePicture(a, b.Chart);
                    a.EndProperty();
                }

                if (b.Grouping != null)
                {
                    a.WritePropertyName("AlternateContent");
                    WriteAlternateContent(a, b.Grouping);
                    a.EndProperty();
                }

                if (b.Visibility != null)
                {
                    a.WritePropertyName("clientData");
                    WriteShapeProperties2(a, b.Visibility);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes a paragraph as pPr, then an elements array, then endParaRPr. The elements key is
        /// omitted when Items is null or empty, never written as an empty array.
        /// </summary>
        public static void WriteParagraph(JsonStreamWriter2 a, ShapeLayers b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.PrimaryLayer != null)
                {
                    a.WritePropertyName("pPr");
                    WriteParagraphProperties(a, b.PrimaryLayer);
                    a.EndProperty();
                }

                if (b.Items != null && b.Items.Count > 0)
                {
                    a.WritePropertyName("elements");
                    a.StartArray();
                    foreach (var c in b.Items)
                    {
                        // Each element is dispatched on its runtime type inside
                        // WriteParagraphElement, which adds an elementType discriminator.
                        WriteParagraphElement(a, c);
                    }

                    a.EndArray();
                    a.EndProperty();
                }

                if (b.SecondaryLayer != null)
                {
                    a.WritePropertyName("endParaRPr");
                    WriteRunProperties(a, b.SecondaryLayer);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes an empty object whatever b holds, because the value itself is never serialized.
        /// The other WriteEmptyPart writers below follow the same pattern for their own argument
        /// types.
        /// </summary>
        public static void WriteEmptyPartOne(JsonStreamWriter2 a, VerticalAnchor2 b)
        {
            a.StartObject();
            a.EndObject();
        }

        public static void WriteEmptyPartTwo(JsonStreamWriter2 a, TextOverflowMode b)
        {
            a.StartObject();
            a.EndObject();
        }

        public static void WriteEmptyPartThree(JsonStreamWriter2 a, TextClipMode b)
        {
            a.StartObject();
            a.EndObject();
        }

        public static void WriteEmptyPartFour(JsonStreamWriter2 a, TextDirection2 b)
        {
            a.StartObject();
            a.EndObject();
        }

        public static void WriteEmptyPartFive(JsonStreamWriter2 a, TextWrapMode b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes list-level paragraph properties. Layer1 feeds defPPr, and Layer2 through Layer10
        /// feed lvl1pPr through lvl9pPr, so the level number is one less than the layer number; for
        /// example, Layer4 becomes lvl3pPr.
        /// </summary>
        public static void WriteListStyle(JsonStreamWriter2 a, ShapeStyleSet b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Layer1 != null)
                {
                    a.WritePropertyName("defPPr");
                    WriteParagraphProperties(a, b.Layer1);
                    a.EndProperty();
                }

                if (b.Layer2 != null)
                {
                    a.WritePropertyName("lvl1pPr");
                    WriteParagraphProperties(a, b.Layer2);
                    a.EndProperty();
                }

                if (b.Layer3 != null)
                {
                    a.WritePropertyName("lvl2pPr");
                    WriteParagraphProperties(a, b.Layer3);
                    a.EndProperty();
                }

                if (b.Layer4 != null)
                {
                    a.WritePropertyName("lvl3pPr");
                    WriteParagraphProperties(a, b.Layer4);
                    a.EndProperty();
                }

                if (b.Layer5 != null)
                {
                    a.WritePropertyName("lvl4pPr");
                    WriteParagraphProperties(a, b.Layer5);
                    a.EndProperty();
                }

                if (b.Layer6 != null)
                {
                    a.WritePropertyName("lvl5pPr");
                    WriteParagraphProperties(a, b.Layer6);
                    a.EndProperty();
                }

                if (b.Layer7 != null)
                {
                    a.WritePropertyName("lvl6pPr");
                    WriteParagraphProperties(a, b.Layer7);
                    a.EndProperty();
                }

                if (b.Layer8 != null)
                {
                    a.WritePropertyName("lvl7pPr");
                    WriteParagraphProperties(a, b.Layer8);
                    a.EndProperty();
                }

                if (b.Layer9 != null)
                {
                    a.WritePropertyName("lvl8pPr");
                    WriteParagraphProperties(a, b.Layer9);
                    a.EndProperty();
                }

                if (b.Layer10 != null)
                {
                    a.WritePropertyName("lvl9pPr");
                    WriteParagraphProperties(a, b.Layer10);
                    a.EndProperty();
                }

                // StyleRef, not a paragraph layer, supplies the extension list and is written
                // last.
                if (b.StyleRef != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionList(a, b.StyleRef);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes fontScale from Maximum and lnSpcReduction from Minimum. Both are written
        /// unconditionally whenever b is non-null, so callers must supply both values.
        /// </summary>
        public static void WriteNormalAutofit(JsonStreamWriter2 a, PlotLimits b)
        {
            a.StartObject();
            if (b != null)
            {
                a.WriteProperty("fontScale", b.Maximum.Value);
                a.WriteProperty("lnSpcReduction", b.Minimum.Value);
            }

            a.EndObject();
        }

        /// <summary>
        /// Empty object whose presence under spAutoFit in WriteBodyProperties is the whole message;
        /// the argument's contents are not written.
        /// </summary>
        public static void WriteShapeAutofit(JsonStreamWriter2 a, SimpleCloneable b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Empty object used for the noAutofit key of WriteBodyProperties; only its presence
        /// carries meaning.
        /// </summary>
        public static void WriteNoAutofit(JsonStreamWriter2 a, OtherCloneable b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes text body properties: nested objects (warp, autofit choice, 3D scene and shape,
        /// flat text, extensions) first, then scalar attributes. Absent or default members are left
        /// out, so the reader supplies defaults.
        /// </summary>
        public static void WriteBodyProperties(JsonStreamWriter2 a, ShapeTextProperties b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.ShapeStyle != null)
                {
                    a.WritePropertyName("prstTxWarp");
                    WritePresetGeometryBase(a, b.ShapeStyle);
                    a.EndProperty();
                }

                // Fill, Line and Effects map to noAutofit, normAutofit and spAutoFit. Each is
                // checked on its own, so more than one autofit key appears when more than one
                // member is set.
                if (b.Fill != null)
                {
                    a.WritePropertyName("noAutofit");
                    WriteNoAutofit(a, b.Fill);
                    a.EndProperty();
                }

                if (b.Line != null)
                {
                    a.WritePropertyName("normAutofit");
                    WriteNormalAutofit(a, b.Line);
                    a.EndProperty();
                }

                if (b.Effects != null)
                {
                    a.WritePropertyName("spAutoFit");
                    WriteShapeAutofit(a, b.Effects);
                    a.EndProperty();
                }

                if (b.Geometry != null)
                {
                    a.WritePropertyName("scene3d");
                    WriteScene3D(a, b.Geometry);
                    a.EndProperty();
                }

                if (b.Transform != null)
                {
                    a.WritePropertyName("sp3d");
                    WriteShape3D(a, b.Transform);
                    a.EndProperty();
                }

                if (b.Text != null)
                {
                    a.WritePropertyName("flatTx");
                    WriteShapeDepth(a, b.Text);
                    a.EndProperty();
                }

                if (b.Layout != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionList(a, b.Layout);
                    a.EndProperty();
                }
                if (b.Rotation.HasValue)
                {
                    // A rotation of -60000000 is never written. Any other value is divided by
                    // 60000 before it is written; for example, 5400000 becomes 90.
                    if(b.Rotation.Value != -60000000)
                        a.WriteProperty("rot", b.Rotation.Value / 60000);
                }
                
                // Boolean flags in this method are written only when true, so false and "not set"
                // give the same output.
                if (b.AutoSize)
                    a.WriteProperty("spcFirstLastPara", b.AutoSize);
                // The overflow, alignment and wrap members are written under these keys:
                // HorizontalOverflow as vertOverflow, VerticalOverflow as horzOverflow,
                // HorizontalAlignment as vert, and Capitalization as wrap. Each enum is cast to
                // int, so the reader must share the same numeric enum values.
                if (b.HorizontalOverflow != null)
                    a.WriteProperty("vertOverflow", (int) b.HorizontalOverflow.Value);
                if (b.VerticalOverflow != null)
                    a.WriteProperty("horzOverflow", (int) b.VerticalOverflow.Value);
                if (b.HorizontalAlignment != null)
                    a.WriteProperty("vert", (int) b.HorizontalAlignment.Value);
                if (b.Capitalization != null)
                    a.WriteProperty("wrap", (int) b.Capitalization.Value);
                // The insets are nullable, so an explicit inset of 0 is still written. Only a
                // missing inset is left out.
                if (b.LeftInset != null)
                    a.WriteProperty("lIns", b.LeftInset.Value);
                if (b.TopInset != null)
                    a.WriteProperty("tIns", b.TopInset.Value);
                if (b.RightInset != null)
                    a.WriteProperty("rIns", b.RightInset.Value);
                if (b.BottomInset != null)
                    a.WriteProperty("bIns", b.BottomInset.Value);
                // Columns and ColumnSpacing treat 0 as "not set", so a value of 0 can never appear
                // in the output.
                if(b.Columns != 0)
                    a.WriteProperty("numCol",b.Columns);
                if (b.ColumnSpacing != 0)
                    a.WriteProperty("spcCol", b.ColumnSpacing);
                // Rtl is nullable, so an explicit false is still written as rtlCol.
                if (b.Rtl != null)
                    a.WriteProperty("rtlCol", b.Rtl.Value);
                if(b.Kerning)
                    a.WriteProperty("fromWordArt", b.Kerning);
                if (b.Anchor != null)
                    a.WriteProperty("anchor", (int) b.Anchor.Value);
                // Italic supplies the anchorCtr flag, and because it is nullable, false is written
                // whenever it is set.
                if (b.Italic != null)
                    a.WriteProperty("anchorCtr", b.Italic.Value);
                if(b.Strikethrough)
                    a.WriteProperty("forceAA", b.Strikethrough);
                if (b.SmallCaps)
                    a.WriteProperty("upright", b.SmallCaps);
                if (b.Superscript)
                    a.WriteProperty("compatLnSpc", b.Superscript);
            }

            a.EndObject();
        }

        /// <summary>
        /// Entry point of the text chain: writes bodyPr, lstStyle, and a p array of paragraphs. The
        /// array is omitted when Items is null or empty.
        /// </summary>
        public static void WriteTextBody(JsonStreamWriter2 a, ShapeContainer b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Shape != null)
                {
                    a.WritePropertyName("bodyPr");
                    WriteBodyProperties(a, b.Shape);
                    a.EndProperty();
                }

                if (b.Binding != null)
                {
                    a.WritePropertyName("lstStyle");
                    WriteListStyle(a, b.Binding);
                    a.EndProperty();
                }

                if (b.Items != null && b.Items.Count > 0)
                {
                    a.WritePropertyName("p");
                    a.StartArray();
                    foreach (var c in b.Items)
                    {
                        WriteParagraph(a, c);
                    }

                    a.EndArray();
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        public static void WriteEmptyPartSix(JsonStreamWriter2 a, AutoNumberScheme b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Empty object written for buClrTx by WriteParagraphProperties; only its presence is
        /// meaningful.
        /// </summary>
        public static void WriteEmptyPartSeven(JsonStreamWriter2 a, ShapeOutlineOptions b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Empty object written for buSzTx by WriteParagraphProperties; only its presence is
        /// meaningful.
        /// </summary>
        public static void WriteEmptyPartEight(JsonStreamWriter2 a, ShapeEffectOptions2 b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes a bare scalar rather than an object, so buSzPct carries the number directly. It
        /// reads b.Value.Value with no check, which is why the caller first tests b.Paint for null
        /// and HasValue.
        /// </summary>
        public static void WriteBulletColorValue(JsonStreamWriter2 a, FlaggedEvfValue b)
        {
            a.WriteValue(b.Value.Value);
        }

        /// <summary>
        /// Writes the bare Number as the buSzPts value. The caller first checks HasNumber, and
        /// nothing here guards against a missing value.
        /// </summary>
        public static void WriteBulletSizeValue(JsonStreamWriter2 a, FlaggedIntValue b)
        {
            a.WriteValue(b.Number);
        }

        /// <summary>
        /// Empty object written for buFontTx; only its presence is meaningful.
        /// </summary>
        public static void WriteBulletFontFollowText(JsonStreamWriter2 a, ShapeMargins b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes an auto-numbered bullet: LineStyle is cast to int for type, and Weight becomes
        /// startAt. Both are always written when b is non-null.
        /// </summary>
        public static void WriteAutoNumberBullet(JsonStreamWriter2 a, ShapeLine2 b)
        {
            a.StartObject();
            if (b != null)
            {
                a.WriteProperty("type", (int) b.LineStyle);
                a.WriteProperty("startAt", b.Weight);
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes the bullet character from AlternativeText. A null text leaves the object empty,
        /// while an empty string is still written.
        /// </summary>
        public static void WriteCharBullet(JsonStreamWriter2 a, ShapeAltText2 b)
        {
            a.StartObject();
            if (b != null)
            {
                if(b.AlternativeText != null)
                    a.WriteProperty("char", b.AlternativeText);
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes a picture bullet whose only content is the blip from Border, serialized by
        /// WriteBlipEffects.
        /// </summary>
        public static void WritePictureBullet(JsonStreamWriter2 a, ShapeBorder b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Border != null)
                {
                    a.WritePropertyName("blip");
                    WriteBlipEffects(a,b.Border);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Empty object written for buNone; only its presence is meaningful.
        /// </summary>
        public static void WriteNoBullet(JsonStreamWriter2 a, ShapeShadow b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes a font reference. typeface comes from ImageName, and panose is ImageBytes decoded
        /// as UTF-8 over the whole array. pitchFamily and charset are cast to int and always
        /// written when b is non-null, so a zero value still appears. WriteRunProperties uses this
        /// for the latin, ea, cs and sym fonts, and WriteParagraphProperties uses it for buFont.
        /// </summary>
        public static void WriteTextFont(JsonStreamWriter2 a, ShapeImageData b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.ImageName != null)
                {
                    a.WriteProperty("typeface", b.ImageName);
                }

                if (b.ImageBytes != null)
                {
                    a.WriteProperty("panose", Encoding.UTF8.GetString(b.ImageBytes, 0, b.ImageBytes.Length));
                }

                a.WriteProperty("pitchFamily", (int)b.Compression);
                a.WriteProperty("charset", (int)b.Level);
            }

            a.EndObject();
        }

        public static void WriteEmptyPartEleven(JsonStreamWriter2 a, UnderlineStyle b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Empty object used for uLnTx in WriteRunProperties; only its presence is meaningful.
        /// </summary>
        public static void WriteEmptyPartTwelve(JsonStreamWriter2 a, ShapeGlow b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Empty object used for uFillTx in WriteRunProperties; only its presence is meaningful.
        /// </summary>
        public static void WriteEmptyPartThirteen(JsonStreamWriter2 a, ShapeReflection b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes a fill choice as up to six keys: noFill, solidFill, gradFill, blipFill, pattFill
        /// and grpFill. Each member is tested on its own, so several fill keys can coexist.
        /// WriteRunProperties uses this for the uFill key.
        /// </summary>
        public static void WriteFillProperties(JsonStreamWriter2 a, ShapeRunFormatting b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Font != null)
                {
                    a.WritePropertyName("noFill");
                    WriteNoFill(a, b.Font);
                    a.EndProperty();
                }

                if (b.Color != null)
                {
                    a.WritePropertyName("solidFill");
                    WriteSolidFill(a, b.Color);
                    a.EndProperty();
                }

                if (b.Highlight != null)
                {
                    a.WritePropertyName("gradFill");
                    WriteGradientFill(a, b.Highlight);
                    a.EndProperty();
                }

                if (b.Spacing != null)
                {
                    a.WritePropertyName("blipFill");
                    WriteBlipFill(a, b.Spacing);
                    a.EndProperty();
                }

                if (b.Outline != null)
                {
                    a.WritePropertyName("pattFill");
                    WritePatternFill(a, b.Outline);
                    a.EndProperty();
                }

                if (b.Shadow != null)
                {
                    a.WritePropertyName("grpFill");
                    WriteGroupFill(a, b.Shadow);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        public static void WriteEmptyPartFourteen(JsonStreamWriter2 a, StrikeStyle b)
        {
            a.StartObject();
            a.EndObject();
        }

        public static void WriteEmptyPartFifteen(JsonStreamWriter2 a, CapsStyle b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes character run properties and is shared by rPr, defRPr and endParaRPr. Nested
        /// objects come first: line, fills, effects, highlight, underline, fonts, hyperlinks and
        /// extensions. The scalar attributes follow, and every key is optional.
        /// </summary>
        public static void WriteRunProperties(JsonStreamWriter2 a, DrawingObjectOptions b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.ParentLink != null)
                {
                    a.WritePropertyName("ln");
                    WriteLineProperties(a, b.ParentLink);
                    a.EndProperty();
                }

                // These fill keys match those of WriteFillProperties, but they are read straight
                // from this object's own members rather than through a nested fill object.
                if (b.FillFormat != null)
                {
                    a.WritePropertyName("noFill");
                    WriteNoFill(a, b.FillFormat);
                    a.EndProperty();
                }

                if (b.LineFormat != null)
                {
                    a.WritePropertyName("solidFill");
                    WriteSolidFill(a, b.LineFormat);
                    a.EndProperty();
                }

                if (b.EffectFormat != null)
                {
                    a.WritePropertyName("gradFill");
                    WriteGradientFill(a, b.EffectFormat);
                    a.EndProperty();
                }

                if (b.Format != null)
                {
                    a.WritePropertyName("blipFill");
                    WriteBlipFill(a, b.Format);
                    a.EndProperty();
                }

                if (b.TextFormat != null)
                {
                    a.WritePropertyName("pattFill");
                    WritePatternFill(a, b.TextFormat);
                    a.EndProperty();
                }

                if (b.TextBodyFormat != null)
                {
                    a.WritePropertyName("grpFill");
                    WriteGroupFill(a, b.TextBodyFormat);
                    a.EndProperty();
                }

                if (b.HyperlinkInfo != null)
                {
                    a.WritePropertyName("effectLst");
                    WriteEffectListItems(a, b.HyperlinkInfo);
                    a.EndProperty();
                }

                if (b.AlternativeInfo != null)
                {
                    a.WritePropertyName("effectDag");
                    WriteEffectContainer(a, b.AlternativeInfo);
                    a.EndProperty();
                }

                if (b.Size != null)
                {
                    a.WritePropertyName("highlight");
                    WriteColorChoice(a, b.Size);
                    a.EndProperty();
                }

                if (b.GlowInfo != null)
                {
                    a.WritePropertyName("uLnTx");
                    WriteEmptyPartTwelve(a, b.GlowInfo);
                    a.EndProperty();
                }

                // The underline line reuses WriteLineProperties, so uLn has the same structure as
                // ln.
                if (b.SourceLink != null)
                {
                    a.WritePropertyName("uLn");
                    WriteLineProperties(a, b.SourceLink);
                    a.EndProperty();
                }

                if (b.ReflectionInfo != null)
                {
                    a.WritePropertyName("uFillTx");
                    WriteEmptyPartThirteen(a, b.ReflectionInfo);
                    a.EndProperty();
                }

                if (b.RunFormatting != null)
                {
                    a.WritePropertyName("uFill");
                    WriteFillProperties(a, b.RunFormatting);
                    a.EndProperty();
                }

                // The four script font slots (latin, ea, cs, sym) each go through WriteTextFont,
                // and any missing slot is omitted.
                if (b.PrimaryImage != null)
                {
                    a.WritePropertyName("latin");
                    WriteTextFont(a, b.PrimaryImage);
                    a.EndProperty();
                }

                if (b.SecondaryImage != null)
                {
                    a.WritePropertyName("ea");
                    WriteTextFont(a, b.SecondaryImage);
                    a.EndProperty();
                }

                if (b.TertiaryImage != null)
                {
                    a.WritePropertyName("cs");
                    WriteTextFont(a, b.TertiaryImage);
                    a.EndProperty();
                }

                if (b.QuaternaryImage != null)
                {
                    a.WritePropertyName("sym");
                    WriteTextFont(a, b.QuaternaryImage);
                    a.EndProperty();
                }

                // LeftAnchor and RightAnchor supply the click and mouse-over hyperlinks, both
                // through WriteHyperlinkSettings.
                if (b.LeftAnchor != null)
                {
                    a.WritePropertyName("hlinkClick");
                    WriteHyperlinkSettings(a, b.LeftAnchor);
                    a.EndProperty();
                }

                if (b.RightAnchor != null)
                {
                    a.WritePropertyName("hlinkMouseOver");
                    WriteHyperlinkSettings(a, b.RightAnchor);
                    a.EndProperty();
                }

                if (b.Placement != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionList(a, b.Placement);
                    a.EndProperty();
                }

                if (b.Visible)
                {
                    a.WriteProperty("kumimoji", b.Visible);
                }

                if (b.Title != null)
                {
                    a.WriteProperty("lang", b.Title);
                }

                if (b.Description != null)
                {
                    a.WriteProperty("altLang", b.Description);
                }

                // Each attribute from here on is gated by its own presence test, such as a *Set
                // flag, null, zero, or a true/false check. Because the gate is separate from the
                // value, a LockedSet with Locked false is still written as b: false.
                if (b.ZOrderSet)
                {
                    // The font size is ZOrder divided by 100.0, then passed to PixelsToPoints,
                    // then rounded to two decimals. For example, a ZOrder of 1100 enters the
                    // conversion as 11.0.
                    a.WriteProperty("sz", System.Math.Round(FormulaUtil.PixelsToPoints(b.ZOrder / 100.0), 2));
                }

                if (b.LockedSet)
                {
                    a.WriteProperty("b", b.Locked);
                }

                if (b.HiddenSet)
                {
                    a.WriteProperty("i", b.Hidden);
                }

                if (b.TransformSet)
                {
                    a.WriteProperty("u", (int) b.Transform);
                }

                if (b.CropSet)
                {
                    a.WriteProperty("strike", (int) b.Crop);
                }

                if (b.Rotation != null)
                {
                    a.WriteProperty("kern", b.Rotation.Value);
                }

                // Alignment is an enum compared with 0, so its zero-valued member is never written
                // as cap.
                if (b.Alignment != 0)
                {
                    a.WriteProperty("cap", (int) b.Alignment);
                }

                if (b.Margin != null)
                {
                    a.WriteProperty("spc", b.Margin.Value);
                }

                if (b.Bordered)
                {
                    a.WriteProperty("normalizeH", b.Bordered);
                }

                if (b.Data != null)
                {
                    a.WriteProperty("baseline", b.Data.Value);
                }

                if (b.Selected)
                {
                    a.WriteProperty("noProof", b.Selected);
                }

                // This flag is inverted: dirty is written only when Enabled is false, so the key,
                // when present, always holds false.
                if (!b.Enabled)
                {
                    a.WriteProperty("dirty", b.Enabled);
                }

                if (b.Printable)
                {
                    a.WriteProperty("err", b.Printable);
                }

                // This flag is also inverted: smtClean is written only when Resizable is false.
                if (!b.Resizable)
                {
                    a.WriteProperty("smtClean", b.Resizable);
                }

                // A Version of 0 means "not set" and leaves out smtId.
                if (b.Version != 0)
                {
                    a.WriteProperty("smtId", b.Version);
                }

                if (b.Tag != null)
                {
                    a.WriteProperty("bmk", b.Tag);
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes Payload.Value as a bare scalar for spcPct. b itself must be non-null, because the
        /// caller checks only for null before calling.
        /// </summary>
        public static void WriteSpacingPercent(JsonStreamWriter2 a, ShapeDataHolder b)
        {
            a.WriteValue(b.Payload.Value);
        }

        /// <summary>
        /// Writes Index as a bare scalar for spcPts, with the same non-null precondition on b.
        /// </summary>
        public static void WriteSpacingPoints(JsonStreamWriter2 a, ShapeIndex2 b)
        {
            a.WriteValue(b.Index);
        }

        public static void WriteEmptyPartSixteen(JsonStreamWriter2 a, TabAlignment b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes one tab stop: pos only when IsBulleted, and algn (cast to int) only when
        /// IsNumbered. When both flags are false, the result is an empty object.
        /// </summary>
        public static void WriteTabStop(JsonStreamWriter2 a, ListLevelItem b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.IsBulleted)
                {
                    a.WriteProperty("pos", b.Level);
                }

                if (b.IsNumbered)
                {
                    a.WriteProperty("algn", (int)b.Format);
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes the tab array under tab, omitted when Levels is null or empty. It always adds the
        /// dumy flag when b is non-null, so even a list with no stops produces at least one key.
        /// </summary>
        public static void WriteTabList(JsonStreamWriter2 a, ListLevelCollection b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Levels != null && b.Levels.Count > 0)
                {
                    a.WritePropertyName("tab");
                    a.StartArray();
                    foreach (var c in b.Levels)
                    {
                        WriteTabStop(a, c);
                    }

                    a.EndArray();
                    a.EndProperty();
                }

                a.WriteProperty("dumy", b.IsSet);
            }

            a.EndObject();
        }

        /// <summary>
        /// Wraps run properties under a single rPr key and writes nothing else from ShapeTextBody.
        /// </summary>
        public static void WriteRunPropertiesWrapper(JsonStreamWriter2 a, ShapeTextBody b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Options != null)
                {
                    a.WritePropertyName("rPr");
                    WriteRunProperties(a, b.Options);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes a spacing value as spcPct, spcPts, or both; each member is checked independently.
        /// </summary>
        public static void WriteParagraphSpacing(JsonStreamWriter2 a, ShapeGeometryInfo b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Geometry != null)
                {
                    a.WritePropertyName("spcPct");
                    WriteSpacingPercent(a, b.Geometry);
                    a.EndProperty();
                }

                if (b.Index != null)
                {
                    a.WritePropertyName("spcPts");
                    WriteSpacingPoints(a, b.Index);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        public static void WriteEmptyPartSeventeen(JsonStreamWriter2 a, ParagraphAlignment2 b)
        {
            a.StartObject();
            a.EndObject();
        }

        public static void WriteEmptyPartEighteen(JsonStreamWriter2 a, FontBaseline b)
        {
            a.StartObject();
            a.EndObject();
        }

        /// <summary>
        /// Writes paragraph properties: line and paragraph spacing, then bullet color, size, font
        /// and type, then tabs, default run properties and extensions, and finally the scalar
        /// attributes. WriteListStyle, WriteParagraph and WriteTextField all reuse it.
        /// </summary>
        public static void WriteParagraphProperties(JsonStreamWriter2 a, ChartElementOptions b)
        {
            a.StartObject();
            if (b != null)
            {
                // lnSpc, spcBef and spcAft share WriteParagraphSpacing, so all three have the same
                // shape.
                if (b.Primary != null)
                {
                    a.WritePropertyName("lnSpc");
                    WriteParagraphSpacing(a, b.Primary);
                    a.EndProperty();
                }

                if (b.Secondary != null)
                {
                    a.WritePropertyName("spcBef");
                    WriteParagraphSpacing(a, b.Secondary);
                    a.EndProperty();
                }

                if (b.Tertiary != null)
                {
                    a.WritePropertyName("spcAft");
                    WriteParagraphSpacing(a, b.Tertiary);
                    a.EndProperty();
                }

                if (b.Cap != null)
                {
                    a.WritePropertyName("buClrTx");
                    WriteEmptyPartSeven(a, b.Cap);
                    a.EndProperty();
                }

                if (b.Size != null)
                {
                    a.WritePropertyName("buClr");
                    WriteColorChoice(a, b.Size);
                    a.EndProperty();
                }

                if (b.Effects != null)
                {
                    a.WritePropertyName("buSzTx");
                    WriteEmptyPartEight(a, b.Effects);
                    a.EndProperty();
                }

                // Both checks are needed because WriteBulletColorValue reads the value with no
                // guard of its own.
                if (b.Paint != null && b.Paint.HasValue)
                {
                    a.WritePropertyName("buSzPct");
                    WriteBulletColorValue(a, b.Paint);
                    a.EndProperty();
                }

                if (b.Stroke != null && b.Stroke.HasNumber)
                {
                    a.WritePropertyName("buSzPts");
                    WriteBulletSizeValue(a, b.Stroke);
                    a.EndProperty();
                }

                if (b.Fill != null)
                {
                    a.WritePropertyName("buFontTx");
                    WriteBulletFontFollowText(a, b.Fill);
                    a.EndProperty();
                }

                if (b.Symbol != null)
                {
                    a.WritePropertyName("buFont");
                    WriteTextFont(a, b.Symbol);
                    a.EndProperty();
                }

                // The bullet-type keys buNone, buAutoNum, buChar and buBlip are tested
                // independently, so more than one can appear if several members are set.
                if (b.Marker != null)
                {
                    a.WritePropertyName("buNone");
                    WriteNoBullet(a, b.Marker);
                    a.EndProperty();
                }

                if (b.LineSettings != null)
                {
                    a.WritePropertyName("buAutoNum");
                    WriteAutoNumberBullet(a, b.LineSettings);
                    a.EndProperty();
                }

                if (b.Label != null)
                {
                    a.WritePropertyName("buChar");
                    WriteCharBullet(a, b.Label);
                    a.EndProperty();
                }

                if (b.Caption != null)
                {
                    a.WritePropertyName("buBlip");
                    WritePictureBullet(a, b.Caption);
                    a.EndProperty();
                }

                if (b.Options != null)
                {
                    a.WritePropertyName("tabLst");
                    WriteTabList(a, b.Options);
                    a.EndProperty();
                }

                if (b.Target != null)
                {
                    a.WritePropertyName("defRPr");
                    WriteRunProperties(a, b.Target);
                    a.EndProperty();
                }

                if (b.Source != null)
                {
                    a.WritePropertyName("extLst");
                    WriteExtensionList(a, b.Source);
                    a.EndProperty();
                }

                // Count and Offset are nullable, so an explicit 0 is still written for marL and
                // indent. Width, Height and Depth treat 0 as absent for marR, lvl and defTabSz.
                if (b.Count != null)
                {
                    a.WriteProperty("marL", b.Count.Value);
                }

                if (b.Width != 0)
                {
                    a.WriteProperty("marR", b.Width);
                }

                if (b.Height != 0)
                {
                    a.WriteProperty("lvl", b.Height);
                }

                if (b.Offset != null)
                {
                    a.WriteProperty("indent", b.Offset.Value);
                }

                // Kind is a nullable enum, so it is cast to int and written whenever it has a
                // value, including its zero member.
                if (b.Kind.HasValue)
                {
                    a.WriteProperty("algn", (int)b.Kind.Value);
                }

                if (b.Depth != 0)
                {
                    a.WriteProperty("defTabSz", b.Depth);
                }

                if (b.Visible)
                {
                    a.WriteProperty("rtl", b.Visible);
                }

                if (b.Enabled)
                {
                    a.WriteProperty("eaLnBrk", b.Enabled);
                }

                // Mode is compared with 0, so its zero-valued member is never written as fontAlgn.
                if (b.Mode != 0)
                {
                    a.WriteProperty("fontAlgn", (int)b.Mode);
                }

                if (b.Locked)
                {
                    a.WriteProperty("latinLnBrk", b.Locked);
                }

                if (b.IsDefault)
                {
                    a.WriteProperty("hangingPunct", b.IsDefault);
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes a text field as pPr, then the t, id and type strings, then rPr. Each key is
        /// present only when its member is non-null.
        /// </summary>
        public static void WriteTextField(JsonStreamWriter2 a, ChartSeriesData b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.ChartOptions != null)
                {
                    a.WritePropertyName("pPr");
                    WriteParagraphProperties(a, b.ChartOptions);
                    a.EndProperty();
                }

                if (b.Name != null)
                {
                    a.WriteProperty("t", b.Name);
                }

                if (b.Label != null)
                {
                    a.WriteProperty("id", b.Label);
                }

                if (b.Description != null)
                {
                    a.WriteProperty("type", b.Description);
                }

                if (b.Options != null)
                {
                    a.WritePropertyName("rPr");
                    WriteRunProperties(a, b.Options);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes a paragraph element with an elementType discriminator chosen from b's runtime
        /// type: 0 for DrawingNamedOptions with its text, 1 for ShapeTextBody with no text, and 2
        /// for ChartSeriesData with its id, type and text. The checks run in order and the first
        /// match wins, and any other type writes no discriminator.
        /// </summary>
        public static void WriteParagraphElement(JsonStreamWriter2 a, DrawingBaseOptions b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b is DrawingNamedOptions)
                {
                    a.WriteProperty("elementType", 0);
                    a.WriteProperty("t", ((DrawingNamedOptions) b).Name);
                }
                else if (b is ShapeTextBody)
                {
                    a.WriteProperty("elementType", 1);
                }
                else if (b is ChartSeriesData)
                {
                    // Unlike WriteTextField, this branch writes id, type and t without null
                    // checks.
                    a.WriteProperty("elementType", 2);
                    a.WriteProperty("id", ((ChartSeriesData) b).Label);
                    a.WriteProperty("type", ((ChartSeriesData) b).Description);
                    a.WriteProperty("t", ((ChartSeriesData) b).Name);
                }

                // Options is read from the base type, so every kind of element, including an
                // unmatched one, can carry rPr after the discriminator.
                if (b.Options != null)
                {
                    a.WritePropertyName("rPr");
                    WriteRunProperties(a, b.Options);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }

        /// <summary>
        /// Writes a standalone text run as t and rPr. It matches the elementType 0 case of
        /// WriteParagraphElement, except that it has no discriminator and omits t when Name is
        /// null.
        /// </summary>
        public static void WriteTextRun(JsonStreamWriter2 a, DrawingNamedOptions b)
        {
            a.StartObject();
            if (b != null)
            {
                if (b.Name != null)
                {
                    a.WriteProperty("t", b.Name);
                }

                if (b.Options != null)
                {
                    a.WritePropertyName("rPr");
                    WriteRunProperties(a, b.Options);
                    a.EndProperty();
                }
            }

            a.EndObject();
        }
    }
}
