/*
 * Turns an in-memory worksheet drawing model into SpreadsheetDrawing and DrawingML XML through an
 * XmlWriter, covering the anchors and the whole text layer of shapes. WriteWorksheetDrawing writes
 * the root and sends each shape to an anchor writer by its runtime type. The anchor writers call
 * the shape, group, frame and picture writers, and text goes through WriteTextBody down to list
 * styles, paragraphs, runs, run properties and fonts. Each writer opens its element, writes its
 * attributes, writes its children in a fixed order and closes the element, and XmlWriter only
 * accepts attributes before the first child. The rels argument is handed down unchanged, and the
 * lazily created static name lists at the end are shared by every caller of the class.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;
    using ShapeCollection = GrapeCity.Documents.Excel.Drawing.OOModels.ShapeCollection; // two imported namespaces hold this name: the one this file means
    using ShapeImageData = GrapeCity.Documents.Excel.Drawing.OOModels.ShapeImageData; // two imported namespaces hold this name: the one this file means
    using TwoCellAnchor = GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor; // two imported namespaces hold this name: the one this file means

    internal partial class DrawingXmlWriter2
    {
        /// <summary>
        /// Always writes an xdr:oneCellAnchor element in the SpreadsheetDrawing namespace, so
        /// unlike WriteAbsoluteAnchor the caller cannot pick the name. The order of the if-blocks
        /// is the order of the children in the output: from, ext, the content elements, then
        /// clientData. Moving a block reorders the XML. A null member writes nothing. Pictures go
        /// through WriteSpreadsheetPictureWithDrawingMlStyle here, while the absolute anchor uses
        /// WriteSpreadsheetPicture.
        /// </summary>
        public static void WriteOneCellAnchor(XmlWriter writer, OneCellAnchor model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, "xdr", "oneCellAnchor", SpreadsheetDrawingNamespace);
            // model.Group, read through the OneCellAnchor type, becomes the xdr:from cell marker.
            if (model.Group != null)
                WriteAnchorMarker(writer, "xdr", "from", SpreadsheetDrawingNamespace, model.Group);
            if (model.Connector != null)
                WriteExtent(writer, "xdr", "ext", SpreadsheetDrawingNamespace, model.Connector);
            if (model.Definition != null)
                WriteShape(writer, "xdr", "sp", SpreadsheetDrawingNamespace, model.Definition, rels, false);
            // The cast reads the member named Group as AnchoredShape exposes it, and that one goes
            // to the grpSp writer. model.Group above went to the from marker, so the two reads are
            // not interchangeable.
            if (((AnchoredShape)model).Group != null)
                WriteGroup(writer, "xdr", "grpSp", SpreadsheetDrawingNamespace, ((AnchoredShape)model).Group, rels);
            if (model.Geometry != null)
                WriteSpreadsheetGraphicFrame(writer, "xdr", "graphicFrame", SpreadsheetDrawingNamespace, model.Geometry, rels, false);
            // Same pattern for Connector: read through AnchoredShape it is written as cxnSp, while
            // model.Connector above supplied the ext extent.
            if (((AnchoredShape)model).Connector != null)
                WriteSpreadsheetConnector(writer, "xdr", "cxnSp", SpreadsheetDrawingNamespace, ((AnchoredShape)model).Connector, rels);
            if (model.Chart != null)
                WriteSpreadsheetPictureWithDrawingMlStyle(writer, "xdr", "pic", SpreadsheetDrawingNamespace, model.Chart, rels);
            if (model.Grouping != null)
                WriteAlternateContent(writer, "mc", "AlternateContent", MarkupCompatibilityNamespace, model.Grouping, rels, false);
            if (model.Visibility != null)
                WriteClientData(writer, "xdr", "clientData", SpreadsheetDrawingNamespace, model.Visibility);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an absolute anchor under a name the caller chooses: position point, extent, the
        /// content elements, then clientData, each only when its member is non-null. As in the
        /// one-cell writer, the order of the blocks fixes the order of the children.
        /// </summary>
        public static void WriteAbsoluteAnchor(XmlWriter writer, string prefix, string localName, string ns, AbsoluteAnchor model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            // model.Definition, read through AbsoluteAnchor, is the pos point. The AnchoredShape
            // view of Definition below supplies the sp shape.
            if (model.Definition != null)
                WritePoint(writer, "xdr", "pos", SpreadsheetDrawingNamespace, model.Definition);
            if (model.Group != null)
                WriteExtent(writer, "xdr", "ext", SpreadsheetDrawingNamespace, model.Group);
            if (((AnchoredShape)model).Definition != null)
                WriteShape(writer, "xdr", "sp", SpreadsheetDrawingNamespace, ((AnchoredShape)model).Definition, rels, false);
            if (((AnchoredShape)model).Group != null)
                WriteGroup(writer, "xdr", "grpSp", SpreadsheetDrawingNamespace, ((AnchoredShape)model).Group, rels);
            if (model.Geometry != null)
                WriteSpreadsheetGraphicFrame(writer, "xdr", "graphicFrame", SpreadsheetDrawingNamespace, model.Geometry, rels, false);
            if (model.Connector != null)
                WriteSpreadsheetConnector(writer, "xdr", "cxnSp", SpreadsheetDrawingNamespace, model.Connector, rels);
            if (model.Chart != null)
                WriteSpreadsheetPicture(writer, "xdr", "pic", SpreadsheetDrawingNamespace, model.Chart, rels);
            if (model.Grouping != null)
                WriteAlternateContent(writer, "mc", "AlternateContent", MarkupCompatibilityNamespace, model.Grouping, rels, false);
            if (model.Visibility != null)
                WriteClientData(writer, "xdr", "clientData", SpreadsheetDrawingNamespace, model.Visibility);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the xdr:wsDr root and declares the a prefix for DrawingML on it. Nested elements
        /// in that namespace can then reuse the prefix instead of repeating the declaration. Groups
        /// are written first, then the anchored shapes in collection order. A shape that is none of
        /// the three anchor types writes nothing.
        /// </summary>
        public static void WriteWorksheetDrawing(XmlWriter writer, ShapeCollection drawing, FormatEntry rels)
        {
            writer.WriteStartElement("xdr", "wsDr", SpreadsheetDrawingNamespace);
            writer.WriteAttributeString("xmlns", "a", null, DrawingMlNamespace);
            // When Groups is null this step is skipped. Otherwise each group becomes an
            // mc:AlternateContent element ahead of every anchored shape.
            if (drawing.Groups != null)
            {
                foreach (ShapeGroup2 group in drawing.Groups)
                    WriteAlternateContent(writer, "mc", "AlternateContent", MarkupCompatibilityNamespace, group, rels, false);
            }
            // Holds the parents already written. HashSet.Add returns false for a parent already
            // present, by the parent's Equals and GetHashCode. Example: shapes A and B with parent
            // P, then C with no parent: P is written at A, nothing is written at B, and C goes on
            // to the type checks.
            HashSet<object> writtenParents = new HashSet<object>();
            foreach (AnchoredShape shape in drawing.Shapes)
            {
                // A shape that has a parent is written through its parent's alternate content and
                // skipped here. Each parent is written only once in this loop, for its first child.
                if (shape.HasParent)
                {
                    if (writtenParents.Add(shape.Parent))
                        WriteAlternateContent(writer, "mc", "AlternateContent", MarkupCompatibilityNamespace, shape.Parent, rels, false);
                    continue;
                }
                // Dispatch by runtime type. Each branch ends in continue, so a shape is written at
                // most once.
                if (shape is OneCellAnchor)
                {
                    WriteOneCellAnchor(writer, shape as OneCellAnchor, rels);
                    continue;
                }
                if (shape is TwoCellAnchor)
                {
                    // A DefaultTwoCellAnchor that reaches here also passed the TwoCellAnchor test.
                    // It is written through WriteTwoCellAnchorAlternateContent with the
                    // xdr:twoCellAnchor name, and the continue keeps it out of WriteTwoCellAnchor.
                    // Testing the general case first would send it down the plain writer.
                    if (shape is DefaultTwoCellAnchor)
                    {
                        WriteTwoCellAnchorAlternateContent(writer, "xdr", "twoCellAnchor", SpreadsheetDrawingNamespace, shape as TwoCellAnchor, rels);
                        continue;
                    }
                    WriteTwoCellAnchor(writer, shape as TwoCellAnchor, rels);

                    continue;
                }
                if (shape is AbsoluteAnchor)
                {
                    WriteAbsoluteAnchor(writer, "xdr", "absoluteAnchor", SpreadsheetDrawingNamespace, shape as AbsoluteAnchor, rels);
                    continue;
                }
            }
            // Closes wsDr. Every writer called above closed its own element, so the root is the
            // one still open.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a paragraph: optional pPr, then the items in list order, then optional
        /// endParaRPr. The caller's prefix and namespace go to pPr, the runs, the breaks, the
        /// fields and endParaRPr.
        /// </summary>
        public static void WriteParagraph(XmlWriter writer, string prefix, string localName, string ns, ShapeLayers model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.PrimaryLayer != null)
                WriteParagraphProperties(writer, prefix, "pPr", ns, model.PrimaryLayer, rels);
            // A null item list writes a paragraph with no runs.
            if (model.Items != null)
            {
                foreach (DrawingBaseOptions item in model.Items)
                {
                    // Items are dispatched by runtime type: DrawingNamedOptions becomes r,
                    // ShapeTextBody becomes br, ChartSeriesData becomes fld. A null entry or any
                    // other type fails every is test and is skipped.
                    if (item is DrawingNamedOptions)
                        WriteTextRun(writer, prefix, "r", ns, item as DrawingNamedOptions, rels);
                    else if (item is ShapeTextBody)
                        WriteLineBreak(writer, prefix, "br", ns, item as ShapeTextBody, rels);
                    else if (item is ChartSeriesData)
                        WriteTextField(writer, prefix, "fld", ns, item as ChartSeriesData, rels);

                }
            }
            // endParaRPr goes through the same writer as run properties and must come after all
            // items to stay last in the paragraph.
            if (model.SecondaryLayer != null)
                WriteRunProperties(writer, prefix, "endParaRPr", ns, model.SecondaryLayer, rels);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Layer1 becomes defPPr, and Layer2 through Layer10 become lvl1pPr through lvl9pPr, one
        /// level below the layer number. extLst comes last. Only the outer element follows the
        /// caller's prefix and namespace; every child is always written as a in the DrawingML
        /// namespace.
        /// </summary>
        public static void WriteListStyle(XmlWriter writer, string prefix, string localName, string ns, ShapeStyleSet model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Layer1 != null)
                WriteParagraphProperties(writer, "a", "defPPr", DrawingMlNamespace, model.Layer1, rels);
            if (model.Layer2 != null)
                WriteParagraphProperties(writer, "a", "lvl1pPr", DrawingMlNamespace, model.Layer2, rels);
            if (model.Layer3 != null)
                WriteParagraphProperties(writer, "a", "lvl2pPr", DrawingMlNamespace, model.Layer3, rels);
            if (model.Layer4 != null)
                WriteParagraphProperties(writer, "a", "lvl3pPr", DrawingMlNamespace, model.Layer4, rels);
            if (model.Layer5 != null)
                WriteParagraphProperties(writer, "a", "lvl4pPr", DrawingMlNamespace, model.Layer5, rels);
            if (model.Layer6 != null)
                WriteParagraphProperties(writer, "a", "lvl5pPr", DrawingMlNamespace, model.Layer6, rels);
            if (model.Layer7 != null)
                WriteParagraphProperties(writer, "a", "lvl6pPr", DrawingMlNamespace, model.Layer7, rels);
            if (model.Layer8 != null)
                WriteParagraphProperties(writer, "a", "lvl7pPr", DrawingMlNamespace, model.Layer8, rels);
            if (model.Layer9 != null)
                WriteParagraphProperties(writer, "a", "lvl8pPr", DrawingMlNamespace, model.Layer9, rels);
            if (model.Layer10 != null)
                WriteParagraphProperties(writer, "a", "lvl9pPr", DrawingMlNamespace, model.Layer10, rels);
            if (model.StyleRef != null)
                WriteExtensionList(writer, "a", "extLst", DrawingMlNamespace, model.StyleRef, rels);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Omits each attribute at its default, so a model with Maximum 100000 and Minimum 0 writes
        /// a bare element. Example: Maximum 62500 and Minimum 20000 write fontScale="62500" and
        /// lnSpcReduction="20000", each formatted with InvariantFormats.e.
        /// </summary>
        public static void WriteNormAutofit(XmlWriter writer, string prefix, string localName, string ns, PlotLimits model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Maximum.Value != 100000)
                writer.WriteAttributeString("fontScale", model.Maximum.Value.ToString(InvariantFormats.e));
            if (model.Minimum.Value != 0)
                writer.WriteAttributeString("lnSpcReduction", model.Minimum.Value.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an empty element with no attributes or children. The caller writes it only when
        /// its model member is non-null, so the element's presence is the whole message.
        /// </summary>
        public static void WriteSpAutoFit(XmlWriter writer, string prefix, string localName, string ns, SimpleCloneable model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Same as WriteSpAutoFit: an empty element whose presence alone carries the setting.
        /// </summary>
        public static void WriteNoAutofit(XmlWriter writer, string prefix, string localName, string ns, OtherCloneable model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes bodyPr: attributes first, then children in a fixed order. The attribute names,
        /// not the member names, say what lands in the XML. For example, HorizontalOverflow feeds
        /// vertOverflow, VerticalOverflow feeds horzOverflow, HorizontalAlignment feeds vert and
        /// Capitalization feeds wrap. Values of nullable enums are written with ToString, so the
        /// enum member names are the attribute text.
        /// </summary>
        public static void WriteBodyProperties(XmlWriter writer, string prefix, string localName, string ns, ShapeTextProperties model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Rotation != null)
                writer.WriteAttributeString("rot", model.Rotation.Value.ToString(InvariantFormats.e));
            // AutoSize, Kerning, Strikethrough, SmallCaps and Superscript are plain flags written
            // only when true, so they can only appear as "1". The nullable Rtl and Italic below
            // write "1" or "0" whenever they hold a value.
            if (model.AutoSize)
                writer.WriteAttributeString("spcFirstLastPara", model.AutoSize ? "1" : "0");
            if (model.HorizontalOverflow.HasValue)
                writer.WriteAttributeString("vertOverflow", model.HorizontalOverflow.Value.ToString());
            if (model.VerticalOverflow.HasValue)
                writer.WriteAttributeString("horzOverflow", model.VerticalOverflow.Value.ToString());
            if (model.HorizontalAlignment.HasValue)
                writer.WriteAttributeString("vert", model.HorizontalAlignment.Value.ToString());
            if (model.Capitalization.HasValue)
                writer.WriteAttributeString("wrap", model.Capitalization.Value.ToString());
            // Each inset is skipped when null or equal to 91440 (left and right) or 45720 (top and
            // bottom). Example: a LeftInset of 91440 writes nothing, and a LeftInset of 0 writes
            // lIns="0".
            if (model.LeftInset != null && model.LeftInset != 91440)
                writer.WriteAttributeString("lIns", model.LeftInset.Value.ToString());
            if (model.TopInset != null && model.TopInset != 45720)
                writer.WriteAttributeString("tIns", model.TopInset.Value.ToString());
            if (model.RightInset != null && model.RightInset != 91440)
                writer.WriteAttributeString("rIns", model.RightInset.Value.ToString());
            if (model.BottomInset != null && model.BottomInset != 45720)
                writer.WriteAttributeString("bIns", model.BottomInset.Value.ToString());
            // numCol and spcCol are omitted when the value is 0.
            if (model.Columns != 0)
                writer.WriteAttributeString("numCol", model.Columns.ToString(InvariantFormats.e));
            if (model.ColumnSpacing != 0)
                writer.WriteAttributeString("spcCol", model.ColumnSpacing.ToString(InvariantFormats.e));
            if (model.Rtl != null)
                writer.WriteAttributeString("rtlCol", model.Rtl.Value ? "1" : "0");
            if (model.Kerning)
                writer.WriteAttributeString("fromWordArt", model.Kerning ? "1" : "0");
            if (model.Anchor != null)
                writer.WriteAttributeString("anchor", model.Anchor.Value.ToString());
            if (model.Italic != null)
                writer.WriteAttributeString("anchorCtr", model.Italic.Value ? "1" : "0");
            if (model.Strikethrough)
                writer.WriteAttributeString("forceAA", model.Strikethrough ? "1" : "0");
            if (model.SmallCaps)
                writer.WriteAttributeString("upright", model.SmallCaps ? "1" : "0");
            if (model.Superscript)
                writer.WriteAttributeString("compatLnSpc", model.Superscript ? "1" : "0");
            // Child order: prstTxWarp, then the autofit elements (Fill gives noAutofit, Line gives
            // normAutofit, Effects gives spAutoFit), then scene3d, sp3d, flatTx and extLst. Each
            // autofit element is written on its own whenever its member is non-null.
            if (model.ShapeStyle != null)
                WritePresetShape(writer, "a", "prstTxWarp", DrawingMlNamespace, model.ShapeStyle);
            if (model.Fill != null)
                WriteNoAutofit(writer, "a", "noAutofit", DrawingMlNamespace, model.Fill);
            if (model.Line != null)
                WriteNormAutofit(writer, "a", "normAutofit", DrawingMlNamespace, model.Line);
            if (model.Effects != null)
                WriteSpAutoFit(writer, "a", "spAutoFit", DrawingMlNamespace, model.Effects);
            if (model.Geometry != null)
                WriteScene3D(writer, "a", "scene3d", DrawingMlNamespace, model.Geometry, rels);
            if (model.Transform != null)
                WriteShape3D(writer, "a", "sp3d", DrawingMlNamespace, model.Transform, rels);
            if (model.Text != null)
                WriteDepthOffset(writer, "a", "flatTx", DrawingMlNamespace, model.Text);
            if (model.Layout != null)
                WriteExtensionList(writer, "a", "extLst", DrawingMlNamespace, model.Layout, rels);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a text body: bodyPr, lstStyle, then one a:p per non-null entry of Items. Items is
        /// read without a null check, so it must be present; an empty list writes no paragraphs.
        /// The children always use the a prefix and the DrawingML namespace.
        /// </summary>
        public static void WriteTextBody(XmlWriter writer, string prefix, string localName, string ns, ShapeContainer model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Shape != null)
                WriteBodyProperties(writer, "a", "bodyPr", DrawingMlNamespace, model.Shape, rels);
            if (model.Binding != null)
                WriteListStyle(writer, "a", "lstStyle", DrawingMlNamespace, model.Binding, rels);
            for (int i = 0; i < model.Items.Count; i++)
            {
                if (model.Items[i] != null)
                    WriteParagraph(writer, "a", "p", DrawingMlNamespace, model.Items[i], rels);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// buClrTx, like the other parameterless bullet and underline markers below (buSzTx,
        /// buFontTx, buNone, uLnTx, uFillTx), is an empty element. Its presence, chosen by the
        /// caller's null check, is the setting.
        /// </summary>
        public static void WriteBulletColorFollowText(XmlWriter writer, string prefix, string localName, string ns, ShapeOutlineOptions model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        public static void WriteBulletSizeFollowText(XmlWriter writer, string prefix, string localName, string ns, ShapeEffectOptions2 model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The val attribute is always written. model.Value.Value is formatted with
        /// InvariantFormats.e without a check of its own.
        /// </summary>
        public static void WriteBulletSizePercent(XmlWriter writer, string prefix, string localName, string ns, FlaggedEvfValue model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", model.Value.Value.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// The val attribute is always written from Number, with no default omitted.
        /// </summary>
        public static void WriteBulletSizePoints(XmlWriter writer, string prefix, string localName, string ns, FlaggedIntValue model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", model.Number.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        public static void WriteBulletFontFollowText(XmlWriter writer, string prefix, string localName, string ns, ShapeMargins model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// type is always written from the name of LineStyle. startAt is omitted when Weight is 1;
        /// a Weight of 3 writes startAt="3".
        /// </summary>
        public static void WriteBulletAutoNumber(XmlWriter writer, string prefix, string localName, string ns, ShapeLine2 model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("type", model.LineStyle.ToString());
            if (model.Weight != 1)
                writer.WriteAttributeString("startAt", model.Weight.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// char is written whenever AlternativeText is non-null, so an empty string still produces
        /// char="".
        /// </summary>
        public static void WriteBulletChar(XmlWriter writer, string prefix, string localName, string ns, ShapeAltText2 model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.AlternativeText != null)
                writer.WriteAttributeString("char", model.AlternativeText);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Wraps at most one a:blip and passes rels on to WriteBlip.
        /// </summary>
        public static void WriteBulletBlip(XmlWriter writer, string prefix, string localName, string ns, ShapeBorder model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Border != null)
                WriteBlip(writer, "a", "blip", DrawingMlNamespace, model.Border, rels);
            writer.WriteEndElement();
        }

        public static void WriteBulletNone(XmlWriter writer, string prefix, string localName, string ns, ShapeShadow model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Shared by the latin, ea, cs, sym and buFont elements. typeface comes from ImageName.
        /// panose is the ImageBytes array read as UTF-8 text and written as-is. pitchFamily is
        /// omitted at 0 and charset at 1, so a Level of 0 writes charset="0".
        /// </summary>
        public static void WriteTextFont(XmlWriter writer, string prefix, string localName, string ns, ShapeImageData model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.ImageName != null)
                writer.WriteAttributeString("typeface", model.ImageName);
            if (model.ImageBytes != null)
                writer.WriteAttributeString("panose", Encoding.UTF8.GetString(model.ImageBytes, 0, model.ImageBytes.Length));
            if (model.Compression != 0)
                writer.WriteAttributeString("pitchFamily", model.Compression.ToString(InvariantFormats.e));
            if (model.Level != 1)
                writer.WriteAttributeString("charset", model.Level.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        public static void WriteUnderlineFollowText(XmlWriter writer, string prefix, string localName, string ns, ShapeGlow model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        public static void WriteUnderlineFillFollowText(XmlWriter writer, string prefix, string localName, string ns, ShapeReflection model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes uFill with any of noFill, solidFill, gradFill, blipFill, pattFill and grpFill in
        /// that order. Each one is written independently whenever its member is non-null.
        /// </summary>
        public static void WriteUnderlineFill(XmlWriter writer, string prefix, string localName, string ns, ShapeRunFormatting model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Font != null)
                WriteNoFill(writer, "a", "noFill", DrawingMlNamespace, model.Font);
            if (model.Color != null)
                WriteFillColors(writer, "a", "solidFill", DrawingMlNamespace, model.Color);
            if (model.Highlight != null)
                WriteGradientFill(writer, "a", "gradFill", DrawingMlNamespace, model.Highlight);
            if (model.Spacing != null)
                WriteBlipFill(writer, "a", "blipFill", DrawingMlNamespace, model.Spacing, rels);
            if (model.Outline != null)
                WritePatternFill(writer, "a", "pattFill", DrawingMlNamespace, model.Outline);
            if (model.Shadow != null)
                WriteGroupFill(writer, "a", "grpFill", DrawingMlNamespace, model.Shadow);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes run properties under the name the caller gives: rPr for runs, breaks and fields,
        /// defRPr in paragraph properties, endParaRPr in paragraphs. kumimoji, normalizeH, noProof
        /// and err are flags written only when true, so they can only be "1".
        /// </summary>
        public static void WriteRunProperties(XmlWriter writer, string prefix, string localName, string ns, DrawingObjectOptions model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Visible)
                writer.WriteAttributeString("kumimoji", model.Visible ? "1" : "0");
            if (model.Title != null)
                writer.WriteAttributeString("lang", model.Title);
            if (model.Description != null)
                writer.WriteAttributeString("altLang", model.Description);
            // sz is omitted at 0. A ZOrder of 1100 writes sz="1100".
            if (model.ZOrder != 0)
                writer.WriteAttributeString("sz", model.ZOrder.ToString(InvariantFormats.e));
            // b and i are guarded by the LockedSet and HiddenSet companions rather than by their
            // own value. An explicitly false Locked still writes b="0", while an unset one writes
            // no attribute.
            if (model.LockedSet)
                writer.WriteAttributeString("b", model.Locked ? "1" : "0");
            if (model.HiddenSet)
                writer.WriteAttributeString("i", model.Hidden ? "1" : "0");
            // u and strike also depend on companion flags and are written as enum member names.
            if (model.TransformSet)
                writer.WriteAttributeString("u", model.Transform.ToString());
            if (model.CropSet)
                writer.WriteAttributeString("strike", model.Crop.ToString());
            if (model.Rotation != null)
                writer.WriteAttributeString("kern", model.Rotation.Value.ToString(InvariantFormats.e));
            // A value of CapsStyle.none omits cap.
            if (model.Alignment != CapsStyle.none)
                writer.WriteAttributeString("cap", model.Alignment.ToString());
            if (model.Margin != null)
                writer.WriteAttributeString("spc", model.Margin.Value.ToString(InvariantFormats.e));
            if (model.Bordered)
                writer.WriteAttributeString("normalizeH", model.Bordered ? "1" : "0");
            if (model.Data != null)
                writer.WriteAttributeString("baseline", model.Data.Value.ToString(InvariantFormats.e));
            if (model.Selected)
                writer.WriteAttributeString("noProof", model.Selected ? "1" : "0");
            // dirty is written only when Enabled is false, so it always appears as "0". smtClean
            // below works the same way with Resizable.
            if (!model.Enabled)
                writer.WriteAttributeString("dirty", model.Enabled ? "1" : "0");
            if (model.Printable)
                writer.WriteAttributeString("err", model.Printable ? "1" : "0");
            if (!model.Resizable)
                writer.WriteAttributeString("smtClean", model.Resizable ? "1" : "0");
            // smtId is omitted when Version is 0.
            if (model.Version != 0u)
                writer.WriteAttributeString("smtId", model.Version.ToString(InvariantFormats.e));
            if (model.Tag != null)
                writer.WriteAttributeString("bmk", model.Tag);
            // Child order: ln, the fill choices, effectLst and effectDag, highlight, the underline
            // line and fill elements, the four font slots, the two hyperlink elements, then
            // extLst. Keep this sequence when adding a child.
            if (model.ParentLink != null)
                WriteLine(writer, "a", "ln", DrawingMlNamespace, model.ParentLink, rels);
            if (model.FillFormat != null)
                WriteNoFill(writer, "a", "noFill", DrawingMlNamespace, model.FillFormat);
            if (model.LineFormat != null)
                WriteFillColors(writer, "a", "solidFill", DrawingMlNamespace, model.LineFormat);
            if (model.EffectFormat != null)
                WriteGradientFill(writer, "a", "gradFill", DrawingMlNamespace, model.EffectFormat);
            if (model.Format != null)
                WriteBlipFill(writer, "a", "blipFill", DrawingMlNamespace, model.Format, rels);
            if (model.TextFormat != null)
                WritePatternFill(writer, "a", "pattFill", DrawingMlNamespace, model.TextFormat);
            if (model.TextBodyFormat != null)
                WriteGroupFill(writer, "a", "grpFill", DrawingMlNamespace, model.TextBodyFormat);
            if (model.HyperlinkInfo != null)
                WriteEffectList(writer, "a", "effectLst", DrawingMlNamespace, model.HyperlinkInfo, rels);
            if (model.AlternativeInfo != null)
                WriteEffectContainer(writer, "a", "effectDag", DrawingMlNamespace, model.AlternativeInfo, rels);
            if (model.Size != null)
                WriteColorChoice(writer, "a", "highlight", DrawingMlNamespace, model.Size);
            if (model.GlowInfo != null)
                WriteUnderlineFollowText(writer, "a", "uLnTx", DrawingMlNamespace, model.GlowInfo);
            if (model.SourceLink != null)
                WriteLine(writer, "a", "uLn", DrawingMlNamespace, model.SourceLink, rels);
            if (model.ReflectionInfo != null)
                WriteUnderlineFillFollowText(writer, "a", "uFillTx", DrawingMlNamespace, model.ReflectionInfo);
            if (model.RunFormatting != null)
                WriteUnderlineFill(writer, "a", "uFill", DrawingMlNamespace, model.RunFormatting, rels);
            // The four font slots latin, ea, cs and sym all go through WriteTextFont and differ
            // only in element name.
            if (model.PrimaryImage != null)
                WriteTextFont(writer, "a", "latin", DrawingMlNamespace, model.PrimaryImage);
            if (model.SecondaryImage != null)
                WriteTextFont(writer, "a", "ea", DrawingMlNamespace, model.SecondaryImage);
            if (model.TertiaryImage != null)
                WriteTextFont(writer, "a", "cs", DrawingMlNamespace, model.TertiaryImage);
            if (model.QuaternaryImage != null)
                WriteTextFont(writer, "a", "sym", DrawingMlNamespace, model.QuaternaryImage);
            // The element name and namespace each hyperlink element gets come from these arguments.
            if (model.LeftAnchor != null)
                WriteHyperlink(writer, "a", "hlinkClick", DrawingMlNamespace, model.LeftAnchor, rels);
            if (model.RightAnchor != null)
                WriteHyperlink(writer, "a", "hlinkMouseOver", DrawingMlNamespace, model.RightAnchor, rels);
            if (model.Placement != null)
                WriteExtensionList(writer, "a", "extLst", DrawingMlNamespace, model.Placement, rels);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The val attribute is always written from Payload.Value.
        /// </summary>
        public static void WriteSpacingPercent(XmlWriter writer, string prefix, string localName, string ns, ShapeDataHolder model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", model.Payload.Value.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// The val attribute is always written from Index.
        /// </summary>
        public static void WriteSpacingPoints(XmlWriter writer, string prefix, string localName, string ns, ShapeIndex2 model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", model.Index.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// pos and algn are always written. algn uses the enum member name of Format.
        /// </summary>
        public static void WriteTabStop(XmlWriter writer, string prefix, string localName, string ns, ListLevelItem model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("pos", model.Level.ToString(InvariantFormats.e));
            writer.WriteAttributeString("algn", model.Format.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Levels is read without a null check and must be present. Null entries are skipped, and
        /// each other entry becomes an a:tab.
        /// </summary>
        public static void WriteTabList(XmlWriter writer, string prefix, string localName, string ns, ListLevelCollection model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            for (int i = 0; i < model.Levels.Count; i++)
            {
                if (model.Levels[i] != null)
                    WriteTabStop(writer, "a", "tab", DrawingMlNamespace, model.Levels[i]);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a line break whose only child is the optional rPr.
        /// </summary>
        public static void WriteLineBreak(XmlWriter writer, string prefix, string localName, string ns, ShapeTextBody model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Options != null)
                WriteRunProperties(writer, "a", "rPr", DrawingMlNamespace, model.Options, rels);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Shared by lnSpc, spcBef and spcAft. It writes spcPct, spcPts or both, depending on which
        /// members are non-null.
        /// </summary>
        public static void WriteParagraphSpacing(XmlWriter writer, string prefix, string localName, string ns, ShapeGeometryInfo model)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Geometry != null)
                WriteSpacingPercent(writer, "a", "spcPct", DrawingMlNamespace, model.Geometry);
            if (model.Index != null)
                WriteSpacingPoints(writer, "a", "spcPts", DrawingMlNamespace, model.Index);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes paragraph properties under the caller's name (pPr, defPPr, or lvl1pPr to
        /// lvl9pPr). marL and indent are written whenever they hold a value, even 0. marR, lvl and
        /// defTabSz are omitted at 0, so a Height of 2 writes lvl="2".
        /// </summary>
        public static void WriteParagraphProperties(XmlWriter writer, string prefix, string localName, string ns, ChartElementOptions model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Count != null)
                writer.WriteAttributeString("marL", model.Count.Value.ToString(InvariantFormats.e));
            if (model.Width != 0)
                writer.WriteAttributeString("marR", model.Width.ToString(InvariantFormats.e));
            if (model.Height != 0)
                writer.WriteAttributeString("lvl", model.Height.ToString(InvariantFormats.e));
            if (model.Offset != null)
                writer.WriteAttributeString("indent", model.Offset.Value.ToString(InvariantFormats.e));
            if (model.Kind != null)
                writer.WriteAttributeString("algn", model.Kind.Value.ToString());
            if (model.Depth != 0)
                writer.WriteAttributeString("defTabSz", model.Depth.ToString(InvariantFormats.e));
            // rtl is the one attribute here written unconditionally, as "1" or "0", so every
            // paragraph properties element carries it.
            writer.WriteAttributeString("rtl", model.Visible ? "1" : "0");
            if (model.Enabled)
                writer.WriteAttributeString("eaLnBrk", model.Enabled ? "1" : "0");
            // The default value (auto) omits fontAlgn.
            if (model.Mode != FontBaseline.auto)
                writer.WriteAttributeString("fontAlgn", model.Mode.ToString());
            // latinLnBrk and hangingPunct, like eaLnBrk above, are written only when true and so
            // only ever as "1".
            if (model.Locked)
                writer.WriteAttributeString("latinLnBrk", model.Locked ? "1" : "0");
            if (model.IsDefault)
                writer.WriteAttributeString("hangingPunct", model.IsDefault ? "1" : "0");
            // Child order: lnSpc, spcBef, spcAft, then the bullet color, size and font elements,
            // the bullet kind, tabLst, defRPr, and extLst last.
            if (model.Primary != null)
                WriteParagraphSpacing(writer, "a", "lnSpc", DrawingMlNamespace, model.Primary);
            if (model.Secondary != null)
                WriteParagraphSpacing(writer, "a", "spcBef", DrawingMlNamespace, model.Secondary);
            if (model.Tertiary != null)
                WriteParagraphSpacing(writer, "a", "spcAft", DrawingMlNamespace, model.Tertiary);
            if (model.Cap != null)
                WriteBulletColorFollowText(writer, "a", "buClrTx", DrawingMlNamespace, model.Cap);
            if (model.Size != null)
                WriteColorChoice(writer, "a", "buClr", DrawingMlNamespace, model.Size);
            if (model.Effects != null)
                WriteBulletSizeFollowText(writer, "a", "buSzTx", DrawingMlNamespace, model.Effects);
            if (model.Paint != null)
                WriteBulletSizePercent(writer, "a", "buSzPct", DrawingMlNamespace, model.Paint);
            if (model.Stroke != null)
                WriteBulletSizePoints(writer, "a", "buSzPts", DrawingMlNamespace, model.Stroke);
            if (model.Fill != null)
                WriteBulletFontFollowText(writer, "a", "buFontTx", DrawingMlNamespace, model.Fill);
            if (model.Symbol != null)
                WriteTextFont(writer, "a", "buFont", DrawingMlNamespace, model.Symbol);
            if (model.Marker != null)
                WriteBulletNone(writer, "a", "buNone", DrawingMlNamespace, model.Marker);
            if (model.LineSettings != null)
                WriteBulletAutoNumber(writer, "a", "buAutoNum", DrawingMlNamespace, model.LineSettings);
            if (model.Label != null)
                WriteBulletChar(writer, "a", "buChar", DrawingMlNamespace, model.Label);
            if (model.Caption != null)
                WriteBulletBlip(writer, "a", "buBlip", DrawingMlNamespace, model.Caption, rels);
            if (model.Options != null)
                WriteTabList(writer, "a", "tabLst", DrawingMlNamespace, model.Options);
            // defRPr takes the caller's prefix and namespace, while every sibling here is fixed to
            // a in the DrawingML namespace.
            if (model.Target != null)
                WriteRunProperties(writer, prefix, "defRPr", ns, model.Target, rels);
            if (model.Source != null)
                WriteExtensionList(writer, "a", "extLst", DrawingMlNamespace, model.Source, rels);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a text field: id and type when non-null, then rPr, pPr and the t element. t is
        /// always written in the DrawingML namespace, where XmlWriter reuses a prefix already
        /// declared in scope, such as the a declared on wsDr.
        /// </summary>
        public static void WriteTextField(XmlWriter writer, string prefix, string localName, string ns, ChartSeriesData model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Label != null)
                writer.WriteAttributeString("id", model.Label);
            if (model.Description != null)
                writer.WriteAttributeString("type", model.Description);
            if (model.Options != null)
                WriteRunProperties(writer, "a", "rPr", DrawingMlNamespace, model.Options, rels);
            if (model.ChartOptions != null)
                WriteParagraphProperties(writer, "a", "pPr", DrawingMlNamespace, model.ChartOptions, rels);
            if (model.Name != null)
                writer.WriteElementString("t", DrawingMlNamespace, model.Name);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a run: rPr with the caller's prefix and namespace, then t with the text.
        /// </summary>
        public static void WriteTextRun(XmlWriter writer, string prefix, string localName, string ns, DrawingNamedOptions model, FormatEntry rels)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (model.Options != null)
                WriteRunProperties(writer, prefix, "rPr", ns, model.Options, rels);
            if (model.Name != null)
            {
                // When the caller's namespace is null or empty, t is written unqualified;
                // otherwise it goes in the caller's namespace.
                if (string.IsNullOrEmpty(ns))
                    writer.WriteElementString("t", model.Name);
                else
                    writer.WriteElementString("t", ns, model.Name);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads both lists through their lazy getters, so a list never created counts as 0. Both
        /// empty gives 1; two entries in ScratchListB and three in ScratchListF give 6.
        /// </summary>
        private static int CombinedScratchCount
        {
            get
            {
                return ScratchListB.Count + ScratchListF.Count + 1;
            }
        }

        /// <summary>
        /// Adds one to the size of ScratchListC, so an empty list gives 1 and four names give 5.
        /// </summary>
        private static int SecondScratchCount
        {
            get
            {
                return ScratchListC.Count + 1;
            }
        }

        /// <summary>
        /// Creates the static DrawingPartNames list on first access and returns that same instance
        /// afterwards. Its contents are therefore shared by every caller of this class.
        /// </summary>
        internal static List<string> ScratchListB
        {
            get
            {
                if (DrawingPartNames == null)
                    DrawingPartNames = new List<string>();
                return DrawingPartNames;
            }
        }

        /// <summary>
        /// Same lazy creation for ChartPartNames. Its count feeds SecondScratchCount.
        /// </summary>
        internal static List<string> ScratchListC
        {
            get
            {
                if (ChartPartNames == null)
                    ChartPartNames = new List<string>();
                return ChartPartNames;
            }
        }

        /// <summary>
        /// Same lazy creation for ChartStylePartNames, shared through its static field.
        /// </summary>
        internal static List<string> ScratchListD
        {
            get
            {
                if (ChartStylePartNames == null)
                    ChartStylePartNames = new List<string>();
                return ChartStylePartNames;
            }
        }

        /// <summary>
        /// Same lazy creation for ColorStylePartNames, shared through its static field.
        /// </summary>
        internal static List<string> ScratchListE
        {
            get
            {
                if (ColorStylePartNames == null)
                    ColorStylePartNames = new List<string>();
                return  ColorStylePartNames;
            }
        }

        /// <summary>
        /// Same lazy creation for SharedStringList. Its count is part of CombinedScratchCount.
        /// </summary>
        internal static List<string> ScratchListF
        {
            get
            {
                if (SharedStringList == null)
                    SharedStringList = new List<string>();
                return SharedStringList;
            }
        }
    }
}
