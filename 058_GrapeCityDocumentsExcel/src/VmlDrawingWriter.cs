/*
 * Writes the VML drawing parts of a workbook package. For each sheet it gathers comment, control,
 * anchored-graphic, picture and layout shape groups into one drawing. It renumbers shape
 * identifiers through a shared StyleRegistry. It then writes each drawing as
 * xl/drawings/vmlDrawingN.vml, with a matching relationships part for its images. Relationship ids
 * are stamped onto the shape objects before any XML is written, and both the VML writer and the
 * rels writer read those fields back, so the stamping must come first.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using GrapeCity.Documents.Excel.Forms;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Xml;
    using LineDashStyle2 = GrapeCity.Documents.Excel.Drawing.LineDashStyle2; // two imported namespaces hold this name: the one this file means
    using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means
    using ShapeImageData = GrapeCity.Documents.Excel.Drawing.ShapeImageData; // two imported namespaces hold this name: the one this file means
    using ShapeOptions = GrapeCity.Documents.Excel.Drawing.ShapeOptions; // two imported namespaces hold this name: the one this file means

    /// <summary>
    /// Static and without fields: all state travels in the arguments and in the drawing objects
    /// being written.
    /// </summary>
    internal static class VmlDrawingWriter
    {
        /// <summary>
        /// Returns the registry that BuildSheetVmlPart filled with each part's renumbered shape
        /// ids, in the Names and ReverseMap of its entries.
        /// </summary>
        public static StyleRegistry BuildVmlDrawings(IPackageArchive archive, WorkbookDocument workbook)
        {
            List<VmlDrawing2> list = new List<VmlDrawing2>();
            StyleRegistry registry = new StyleRegistry();
            // Each sheet can add up to two drawings: its merged shape drawing and, when the page
            // setup holds a picture with graphics, that picture's own drawing.
            foreach (Worksheet3 sheet in workbook.EnumerateSheets(false))
            {
                PageLayout pageLayout = sheet.PageSetup as PageLayout;
                VmlDrawing2 drawing = BuildSheetVmlPart(sheet, registry);
                if (drawing != null)
                {
                    list.Add(drawing);
                }
                // The picture's Format is itself a VmlDrawing2 and is added only when HasGraphics
                // is true, right after its sheet's drawing.
                if (pageLayout.Picture != null && pageLayout.Picture.Format.HasGraphics)
                {
                    list.Add(pageLayout.Picture.Format);
                }
            }
            // Parts are numbered 1, 2, 3 ... in collection order, so the second drawing collected
            // becomes vmlDrawing2.vml with vmlDrawing2.vml.rels.
            int num = 1;
            foreach (VmlDrawing2 vmlDrawing in list)
            {
                // Ids must be stamped before the VML is written, because the writer emits o:relid
                // from the same fields. CollectBlipReferences walks the shapes in the same order
                // each time, so the rId numbers in the .vml and the .rels agree.
                AssignBlipRelationIds(vmlDrawing);
                SavePartDrawings(archive, vmlDrawing, num);
                SaveVmlDrawingRels(archive, CollectBlipReferences(vmlDrawing), num);
                num++;
            }
            return registry;
        }

        /// <summary>
        /// Merges one sheet's shape sources into one drawing, or returns null when none of them
        /// yields a group. Groups appear in this order: comments, controls, anchored graphics,
        /// pictures, then the first layout group. SavedrawingParams writes them in that same order.
        /// </summary>
        public static VmlDrawing2 BuildSheetVmlPart(Worksheet3 sheet, StyleRegistry registry)
        {
            List<VmlDrawing3> list = new List<VmlDrawing3>();
            SheetCommentManager comments = sheet.Pictures as SheetCommentManager;
            SheetThreadedCommentManager threads = sheet.Groups as SheetThreadedCommentManager;
            IShapeContainer controls = sheet.Events;
            IAnchored anchored = sheet.Charts;
            IDrawingSession session = sheet.DrawingObjects;
            // Holds the shapelayout XML taken from a source drawing; SavePartVmlDrawingParts
            // replaces it only while it is null.
            string text = string.Empty;
            // Comment shapes from the comments manager and the threaded comments manager are
            // pooled into a single group of this drawing.
            VmlDrawing2 commentsDrawing = new VmlDrawing2();
            for (int i = 0; i < comments.Drawings.ShapeGroups.Count; i++)
            {
                if (comments.Drawings.ShapeGroups[i].DrawingKind != VmlDrawingKind.CommentsVmlDrawing)
                {
                    continue;
                }
                // The inner loop runs only for groups that have shapes, so an empty group never
                // seeds the pool.
                foreach (VmlShape item in comments.Drawings.ShapeGroups[i].Shapes)
                {
                    // The first matching group is added through its own Clone, and the inner loop
                    // ends. After that, every shape of a later matching group is cloned into that
                    // first group, so the pool never holds more than one group.
                    if (commentsDrawing.ShapeGroups.Count > 0)
                    {
                        commentsDrawing.ShapeGroups[0].Shapes.Add(item.Clone());
                        continue;
                    }
                    commentsDrawing.ShapeGroups.Add(comments.Drawings.ShapeGroups[i].Clone());
                    break;
                }
            }
            // Threaded comment groups feed the same pool: their shapes are appended when plain
            // comments already seeded it; otherwise the first threaded group seeds it.
            for (int j = 0; j < threads.Drawings.ShapeGroups.Count; j++)
            {
                if (threads.Drawings.ShapeGroups[j].DrawingKind != VmlDrawingKind.CommentsVmlDrawing)
                {
                    continue;
                }
                foreach (VmlShape item2 in threads.Drawings.ShapeGroups[j].Shapes)
                {
                    if (commentsDrawing.ShapeGroups.Count > 0)
                    {
                        commentsDrawing.ShapeGroups[0].Shapes.Add(item2.Clone());
                        continue;
                    }
                    commentsDrawing.ShapeGroups.Add(threads.Drawings.ShapeGroups[j].Clone());
                    break;
                }
            }
            if (commentsDrawing.ShapeGroups.Count > 0)
            {
                // The overload with a kind argument adds every group of the drawing whose
                // DrawingKind matches that kind.
                text = SavePartVmlDrawingParts(list, text, commentsDrawing, VmlDrawingKind.CommentsVmlDrawing);
            }
            if (controls.VmlDrawing != null)
            {
                VmlDrawing2 controlDrawing = controls.VmlDrawing;
                // Control groups are added as they are, without Clone.
                text = SavePartVmlDrawingParts(list, text, controlDrawing, VmlDrawingKind.ControlVmlDrawing);
            }
            if (anchored.DrawingPart != null)
            {
                VmlDrawing2 anchoredDrawing = anchored.DrawingPart;
                // For anchored drawings the three-argument overload keeps only graphic groups, and
                // only those of their shapes that have no Identity.
                text = SavePartVmlDrawingParts(list, text, anchoredDrawing);
            }
            if (sheet.Shapes.HasVmlPictures)
            {
                // Builds a fresh graphic group from the sheet's picture shapes.
                SavePartGraphicVmlDrawingParts(sheet, list);
            }
            if (session.Layout.ShapeGroups.Count > 0)
            {
                // Only the first layout group is appended, after all the others.
                list.Add(session.Layout.ShapeGroups[0]);
            }
            if (list.Count > 0)
            {
                VmlDrawing2 result = new VmlDrawing2();
                // Stored only when non-empty. It is written verbatim only when ShapeIds stay null.
                if (!string.IsNullOrEmpty(text))
                {
                    result.ShapeLayoutXml = text;
                }
                result.ShapeGroups = list;
                // sheet.Scale is passed as the key under which this part's numbering is recorded.
                UpdateDrawingLinksByPartIndex(result, registry, sheet.Scale);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Renumbers the shape ids of one drawing against counters shared through linkMap. For each
        /// shape a numeric index is parsed from Name first, then from Id. The counter hands out the
        /// next shared index, and when it differs from the parsed one the string is rewritten with
        /// the new number and the change is recorded. A null linkMap leaves the drawing untouched
        /// and ShapeIds null, so the writer falls back to the raw shapelayout XML.
        /// </summary>
        private static void UpdateDrawingLinksByPartIndex(VmlDrawing2 drawing, StyleRegistry linkMap, int partIndex)
        {
            if (linkMap == null)
            {
                return;
            }
            // One entry per part key; its Counters, ReverseMap and Names gather this part's
            // numbering.
            FormatEntry entry = linkMap.AddEntry(partIndex);
            StyleCounter counter = entry.Counters;
            foreach (VmlDrawing3 group in drawing.ShapeGroups)
            {
                foreach (VmlShape shape in group.Shapes)
                {
                    string text;
                    string suffix;
                    int val;
                    bool isID2;
                    // isID2 records whether a rewrite goes back to Name (true) or to Id (false).
                    if (shape.Name != null && StyleIdResolver.TryParseIndex(shape.Name, out suffix, out val))
                    {
                        isID2 = true;
                        text = shape.Name;
                    }
                    else if (shape.Id != null && StyleIdResolver.TryParseIndex(shape.Id, out suffix, out val))
                    {
                        isID2 = false;
                        text = shape.Id;
                    }
                    else
                    {
                        // Neither field parsed. A shape with an Id but no Name gets a generated
                        // name; a shape with no Id, or with a Name that did not parse, is left
                        // alone.
                        if (shape.Id == null || shape.Name != null)
                        {
                            continue;
                        }
                        int num = counter.NextSharedIndex(linkMap.Slots);
                        // Zero-padded to four digits, so index 7 gives _x0000_s0007; an index of
                        // five or more digits is written in full.
                        shape.Name = $"_x0000_s{num:0000}";
                        continue;
                    }
                    // The counter advances for every parsed shape, even when the number is kept or
                    // the rewrite below is skipped.
                    int num2 = counter.NextSharedIndex(linkMap.Slots);
                    if (num2 != val)
                    {
                        // An old index that was already remapped in this part is not remapped
                        // again, and this shape keeps its string.
                        if (entry.ReverseMap.ContainsKey(val))
                        {
                            continue;
                        }
                        // Keeps the text before the parsed suffix and appends the new number. If
                        // the string is "ab12" with suffix "12" and num2 is 30, the result is
                        // "ab30".
                        string text2 = text.Substring(0, text.Length - suffix.Length) + num2.ToString(CultureInfo.InvariantCulture);
                        // Records the old index against the new one, and the old string against
                        // the new string, in this part's entry.
                        entry.ReverseMap.Add(val, num2);
                        entry.Names.Add(text, text2);
                        if (isID2)
                        {
                            shape.Name = text2;
                        }
                        else
                        {
                            shape.Id = text2;
                        }
                    }
                }
            }
            // SavePartDrawings writes these ids into the o:idmap data list instead of the raw
            // ShapeLayoutXml.
            drawing.ShapeIds = entry.Counters.SharedIds;
        }

        /// <summary>
        /// Builds one graphic group from every PictureShape2 on the sheet. The group is added even
        /// when empty, and SavedrawingParams later skips empty groups.
        /// </summary>
        private static void SavePartGraphicVmlDrawingParts(Worksheet3 ws, List<VmlDrawing3> parts)
        {
            VmlDrawing3 part = new VmlDrawing3();
            part.DrawingKind = VmlDrawingKind.GraphicVmlDrawing;
            int num = 1;
            foreach (ShapeBase shape in ws.Shapes)
            {
                if (shape is PictureShape2)
                {
                    // Incremented before use, so the pictures receive 2, 3, 4 ... in sheet order.
                    num++;
                    PictureShape2 picture = (PictureShape2)shape;
                    part.Shapes.Add(picture.ToVmlShape(num, part));
                }
            }
            parts.Add(part);
        }

        /// <summary>
        /// Puts each graphic group of drawingParams into a new group that keeps the template and
        /// only the shapes whose Identity is null; groups left empty are dropped. Returns
        /// commentsId unchanged, unless it is null and at least one graphic group was seen; then it
        /// returns the drawing's ShapeLayoutXml.
        /// </summary>
        private static string SavePartVmlDrawingParts(List<VmlDrawing3> parts, string commentsId, VmlDrawing2 drawingParams)
        {
            bool flag = false;
            foreach (VmlDrawing3 part in drawingParams.ShapeGroups)
            {
                if (part.DrawingKind == VmlDrawingKind.GraphicVmlDrawing)
                {
                    flag = true;
                    VmlDrawing3 graphicPart = new VmlDrawing3();
                    graphicPart.DrawingKind = VmlDrawingKind.GraphicVmlDrawing;
                    graphicPart.Template = part.Template;
                    foreach (VmlShape item in part.Shapes)
                    {
                        // Shapes with an Identity are left out here; Identity is what
                        // SaveSignatureLine writes as o:signatureline.
                        if (item.Identity == null)
                        {
                            graphicPart.Shapes.Add(item);
                        }
                    }
                    if (graphicPart.Shapes.Count > 0)
                    {
                        parts.Add(graphicPart);
                    }
                }
            }
            if (flag && commentsId == null)
            {
                commentsId = drawingParams.ShapeLayoutXml;
            }
            return commentsId;
        }

        /// <summary>
        /// Adds every group of vmlDrawing whose kind equals vmlDrawingPartType. It follows the same
        /// shapelayout rule as the other overload: ShapeLayoutXml replaces commentId only when
        /// commentId is null and a group matched.
        /// </summary>
        private static string SavePartVmlDrawingParts(List<VmlDrawing3> parts, string commentId, VmlDrawing2 vmlDrawing, VmlDrawingKind vmlDrawingPartType)
        {
            bool flag = false;
            foreach (VmlDrawing3 part in vmlDrawing.ShapeGroups)
            {
                if (part.DrawingKind == vmlDrawingPartType)
                {
                    flag = true;
                    parts.Add(part);
                }
            }
            if (flag && commentId == null)
            {
                commentId = vmlDrawing.ShapeLayoutXml;
            }
            return commentId;
        }

        /// <summary>
        /// Stamps sequential rId values onto every image reference in the drawing. Must run before
        /// SavePartDrawings and SaveVmlDrawingRels, which both read the stamped fields.
        /// </summary>
        public static void AssignBlipRelationIds(VmlDrawing2 drawing)
        {
            SaveVmlDrawingsLinks(CollectBlipReferences(drawing));
        }

        /// <summary>
        /// Walks groups and shapes in order. For each shape it lists its Protection options when
        /// their Comment is already non-null, then its ImageData, so a shape with both yields two
        /// entries, options first. The same unchanged drawing always gives the same order.
        /// </summary>
        public static List<DrawingRelation> CollectBlipReferences(VmlDrawing2 drawing)
        {
            List<DrawingRelation> list = new List<DrawingRelation>();
            foreach (VmlDrawing3 group in drawing.ShapeGroups)
            {
                foreach (VmlShape shape in group.Shapes)
                {
                    if (shape.Protection != null && shape.Protection.Comment != null)
                    {
                        // The same Comment field that gates this entry is overwritten with the new
                        // rId by SaveVmlDrawingsLinks.
                        list.Add(new DrawingRelation(ChartPartKind.Blip, shape.Protection));
                    }
                    if (shape.ImageData != null)
                    {
                        list.Add(new DrawingRelation(ChartPartKind.Blip, shape.ImageData));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Numbers the entries from rId1 in list order, and the counter advances for every entry:
        /// three references give rId1, rId2 and rId3. ShapeOptions keep their id in Comment, and
        /// ShapeImageData keeps it in encoding.
        /// </summary>
        private static void SaveVmlDrawingsLinks(List<DrawingRelation> imageRelationshipList)
        {
            int num = 1;
            foreach (DrawingRelation imageRelationship in imageRelationshipList)
            {
                if (imageRelationship.Kind == ChartPartKind.Blip)
                {
                    if (imageRelationship.Item is ShapeOptions)
                    {
                        ((ShapeOptions)imageRelationship.Item).Comment = "rId" + num;
                    }
                    if (imageRelationship.Item is ShapeImageData)
                    {
                        ((ShapeImageData)imageRelationship.Item).encoding = "rId" + num;
                    }
                }
                num++;
            }
        }

        /// <summary>
        /// Writes the .vml part for one drawing: a root xml element that declares the v, o and x
        /// prefixes, then the shapelayout, then every non-empty group. The entry's stream is
        /// disposed together with the writer.
        /// </summary>
        private static void SavePartDrawings(IPackageArchive xfdoc, VmlDrawing2 drawingParams, int vmlFileCounter)
        {
            string entryname = "xl/drawings/vmlDrawing" + vmlFileCounter + ".vml";
            IPackageEntry n = xfdoc.GetEntry(entryname);
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            // The parameterless UTF8Encoding emits no byte order mark.
            xmlWriterSettings.Encoding = new UTF8Encoding();
            using (System.IO.Stream stream = n.OpenStream())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stream, xmlWriterSettings))
                {
                    xmlWriter.WriteStartElement("xml");
                    xmlWriter.WriteAttributeString("xmlns", "v", null, "urn:schemas-microsoft-com:vml");
                    xmlWriter.WriteAttributeString("xmlns", "o", null, "urn:schemas-microsoft-com:office:office");
                    xmlWriter.WriteAttributeString("xmlns", "x", null, "urn:schemas-microsoft-com:office:excel");
                    // When UpdateDrawingLinksByPartIndex set ShapeIds, a fresh idmap is generated;
                    // otherwise the collected ShapeLayoutXml is copied verbatim.
                    if (drawingParams.ShapeIds == null)
                    {
                        xmlWriter.WriteRaw(drawingParams.ShapeLayoutXml);
                    }
                    else
                    {
                        SavePartShapeLayout(xmlWriter, drawingParams.ShapeIds);
                    }
                    SavedrawingParams(xmlWriter, drawingParams);
                    xmlWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Builds the shapelayout block as raw text, so ids 1 and 3 give data="1,3". Because it is
        /// written raw, it depends on the o and v prefixes declared on the root element.
        /// </summary>
        private static void SavePartShapeLayout(XmlWriter xmlWriter, IReadOnlyCollection<int> idMaps)
        {
            string arg = string.Join(",", idMaps);
            string text = "<o:shapelayout v:ext=\"edit\">\n<o:idmap v:ext=\"edit\" data=\"" + arg + "\"/>\n</o:shapelayout>";
            xmlWriter.WriteRaw(text);
        }

        /// <summary>
        /// For each group that has shapes, writes the group's template raw, then one v:shape per
        /// shape, with its children chosen by shape kind.
        /// </summary>
        private static void SavedrawingParams(XmlWriter xmlWriter, VmlDrawing2 drawingParams)
        {
            foreach (VmlDrawing3 part in drawingParams.ShapeGroups)
            {
                if (part.Shapes.Count <= 0)
                {
                    continue;
                }
                xmlWriter.WriteRaw(part.Template);
                // Fallback spid counter, restarted for each group and advanced only after graphic
                // and control shapes. If all earlier shapes in the group are graphic, the third
                // graphic shape without a Name gets _x0000_s1027.
                int num = 1025;
                foreach (VmlShape item in part.Shapes)
                {
                    xmlWriter.WriteStartElement("v", "shape", null);
                    xmlWriter.WriteAttributeString("id", item.Id);
                    // A Name is always used when present. Only graphic shapes get a generated spid
                    // when the Name is missing; other kinds are written without o:spid.
                    if (item.Name != null)
                    {
                        xmlWriter.WriteAttributeString("o", "spid", null, item.Name);
                    }
                    else if (item.Name == null && item.ShapeKind == VmlDrawingKind.GraphicVmlDrawing)
                    {
                        xmlWriter.WriteAttributeString("o", "spid", null, "_x0000_s" + num);
                    }
                    // A kind with no mapping gets an empty type attribute.
                    xmlWriter.WriteAttributeString("type", GetVmlDrawingTypeValue(item.ShapeKind));
                    if (item.Title != null)
                    {
                        xmlWriter.WriteAttributeString("alt", item.Title);
                    }
                    // A null style string leaves out the attribute.
                    string text = item.Style.ToStyleString(InvariantFormats.e);
                    if (text != null)
                    {
                        xmlWriter.WriteAttributeString("style", text);
                    }
                    // Any kind not listed, such as AutoShapeVmlDrawing, gets only the common
                    // attributes above and an empty v:shape.
                    switch (item.ShapeKind)
                    {
                        // Children come in a fixed order: fill (from Protection, if set), stroke,
                        // shadow, path, lock, textbox, then client data.
                        case VmlDrawingKind.CommentsVmlDrawing:
                            // fillcolor is always written; a null value comes out as an empty
                            // attribute.
                            xmlWriter.WriteAttributeString("fillcolor", item.FillColor);
                            if (item.StrokeColor != null)
                            {
                                xmlWriter.WriteAttributeString("strokecolor", item.StrokeColor);
                            }
                            if (item.Size != null && item.Size.Value != 0.0)
                            {
                                xmlWriter.WriteAttributeString("strokeweight", item.Size.Format(InvariantFormats.e));
                            }
                            // o:Preferrelative="f" is written only for unlocked shapes; locked
                            // shapes omit it.
                            if (!item.IsLocked)
                            {
                                xmlWriter.WriteAttributeString("o", "Preferrelative", null, "f");
                            }
                            if (item.PositioningMode != null)
                            {
                                xmlWriter.WriteAttributeString("o", "insetmode", null, item.PositioningMode);
                            }
                            SaveLockProperties(xmlWriter, item.Protection);
                            SaveStroke(xmlWriter, item);
                            SaveShadow(xmlWriter, item);
                            SavePath(xmlWriter, item);
                            SaveLockProperties(xmlWriter, item);
                            SaveTextBox(xmlWriter, item);
                            WriteClientData(xmlWriter, item);
                            break;
                        case VmlDrawingKind.GraphicVmlDrawing:
                            // filled and stroked are always present, set to t or f from IsVisible
                            // and IsEnabled.
                            xmlWriter.WriteAttributeString("filled", null, item.IsVisible ? "t" : "f");
                            xmlWriter.WriteAttributeString("stroked", null, item.IsEnabled ? "t" : "f");
                            SaveLockProperties(xmlWriter, item.Protection);
                            SaveImageData(xmlWriter, item);
                            SaveLockProperties(xmlWriter, item);
                            SaveSignatureLine(xmlWriter, item);
                            WriteClientData(xmlWriter, item);
                            // Advances the fallback spid counter for the next graphic shape in
                            // this group.
                            num++;
                            break;
                        // Takes the same leading attributes as comments, then writes filled and
                        // stroked only when false. Its children follow a different order: optional
                        // image data, shadow, lock, textbox, fill, path, stroke, then client data.
                        case VmlDrawingKind.ControlVmlDrawing:
                            xmlWriter.WriteAttributeString("fillcolor", item.FillColor);
                            if (item.StrokeColor != null)
                            {
                                xmlWriter.WriteAttributeString("strokecolor", item.StrokeColor);
                            }
                            if (item.Size != null && item.Size.Value != 0.0)
                            {
                                xmlWriter.WriteAttributeString("strokeweight", item.Size.Format(InvariantFormats.e));
                            }
                            if (!item.IsLocked)
                            {
                                xmlWriter.WriteAttributeString("o", "Preferrelative", null, "f");
                            }
                            if (item.PositioningMode != null)
                            {
                                xmlWriter.WriteAttributeString("o", "insetmode", null, item.PositioningMode);
                            }
                            if (!item.IsVisible)
                            {
                                xmlWriter.WriteAttributeString("filled", null, "f");
                            }
                            if (!item.IsEnabled)
                            {
                                xmlWriter.WriteAttributeString("stroked", null, "f");
                            }
                            if (item.ImageData != null)
                            {
                                SaveImageData(xmlWriter, item);
                            }
                            SaveShadow(xmlWriter, item);
                            SaveLockProperties(xmlWriter, item);
                            SaveTextBox(xmlWriter, item);
                            SaveLockProperties(xmlWriter, item.Protection);
                            SavePath(xmlWriter, item);
                            SaveStroke(xmlWriter, item);
                            WriteClientData(xmlWriter, item);
                            num++;
                            break;
                        // Only image data and client data are written, and the spid counter is not
                        // advanced.
                        case VmlDrawingKind.LinkedPictureVmlDrawing:
                            SaveImageData(xmlWriter, item);
                            WriteClientData(xmlWriter, item);
                            break;
                    }
                    xmlWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Emits o:signatureline only when the shape has an Identity. Both GUIDs go through
        /// SaveSignatureLineGuidValue, and the four flags become t or f through
        /// SaveSignatureLineBoolValue.
        /// </summary>
        private static void SaveSignatureLine(XmlWriter xmlWriter, VmlShape shape)
        {
            ShapeIdentity2 identity = shape.Identity;
            if (identity != null)
            {
                xmlWriter.WriteStartElement("o", "signatureline", null);
                xmlWriter.WriteAttributeString("v", "ext", null, identity.Name);
                xmlWriter.WriteAttributeString("id", SaveSignatureLineGuidValue(identity.ShapeGuid));
                xmlWriter.WriteAttributeString("provid", SaveSignatureLineGuidValue(identity.ParentGuid));
                xmlWriter.WriteAttributeString("o", "suggestedsigner", null, identity.Caption);
                xmlWriter.WriteAttributeString("o", "suggestedsigner2", null, identity.Description);
                xmlWriter.WriteAttributeString("o", "suggestedsigneremail", null, identity.Tag);
                xmlWriter.WriteAttributeString("o", "signinginstructions", null, identity.Group);
                xmlWriter.WriteAttributeString("showsigndate", SaveSignatureLineBoolValue(identity.IsSelectable));
                xmlWriter.WriteAttributeString("allowcomments", SaveSignatureLineBoolValue(identity.IsPrintable));
                xmlWriter.WriteAttributeString("signinginstructionsset", SaveSignatureLineBoolValue(identity.IsMovable));
                xmlWriter.WriteAttributeString("issignatureline", SaveSignatureLineBoolValue(identity.IsResizable));
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Format "B" gives the hyphenated form in braces, which is then upper-cased.
        /// </summary>
        private static string SaveSignatureLineGuidValue(Guid guidValue)
        {
            return guidValue.ToString("B").ToUpperInvariant();
        }

        private static string SaveSignatureLineBoolValue(bool boolValue)
        {
            if (!boolValue)
            {
                return "f";
            }
            return "t";
        }

        /// <summary>
        /// Maps a kind to the shape type reference written in the type attribute. Graphic and
        /// linked-picture kinds share one value, and any other kind yields an empty string.
        /// </summary>
        private static string GetVmlDrawingTypeValue(VmlDrawingKind vmlDrawingType)
        {
            switch (vmlDrawingType)
            {
                case VmlDrawingKind.AutoShapeVmlDrawing:
                    return "#_x0000_t59";
                case VmlDrawingKind.CommentsVmlDrawing:
                    return "#_x0000_t202";
                case VmlDrawingKind.GraphicVmlDrawing:
                case VmlDrawingKind.LinkedPictureVmlDrawing:
                    return "#_x0000_t75";
                case VmlDrawingKind.ControlVmlDrawing:
                    return "#_x0000_t201";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// This VmlShape overload writes an o:lock element from the shape's Anchor options, not a
        /// fill. rotation is always present, aspectratio appears only as f, and the remaining flags
        /// appear only as t.
        /// </summary>
        private static void SaveLockProperties(XmlWriter xmlWriter, VmlShape shape)
        {
            xmlWriter.WriteStartElement("o", "lock", null);
            DisplayOptions options = shape.Anchor;
            if (options.editMode != null)
            {
                xmlWriter.WriteAttributeString("v", "ext", null, options.editMode);
            }
            if (!options.AllowResize)
            {
                xmlWriter.WriteAttributeString("aspectratio", "f");
            }
            xmlWriter.WriteAttributeString("rotation", options.AllowMove ? "t" : "f");
            if (options.ShowGrid)
            {
                xmlWriter.WriteAttributeString("ungrouping", "t");
            }
            if (options.ShowHeaders)
            {
                xmlWriter.WriteAttributeString("cropping", "t");
            }
            if (options.ShowBorders)
            {
                xmlWriter.WriteAttributeString("verticies", "t");
            }
            if (options.ShowFormulas)
            {
                xmlWriter.WriteAttributeString("text", "t");
            }
            if (options.ShowComments)
            {
                xmlWriter.WriteAttributeString("grouping", "t");
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes v:path only when at least one of its attributes would be written. A WrapMode of
        /// "none" counts as absent and yields no connecttype.
        /// </summary>
        private static void SavePath(XmlWriter xmlWriter, VmlShape shape)
        {
            TextBoxOptions path = shape.TextBox;
            if (!(path.WrapMode == "none") || path.AutoSize || path.WordWrap || path.Locked)
            {
                xmlWriter.WriteStartElement("v", "path", null);
                if (path.WrapMode != "none")
                {
                    xmlWriter.WriteAttributeString("o", "connecttype", null, path.WrapMode);
                }
                if (path.AutoSize)
                {
                    xmlWriter.WriteAttributeString("shadowok", "t");
                }
                if (path.WordWrap)
                {
                    xmlWriter.WriteAttributeString("strokeok", "t");
                }
                if (path.Locked)
                {
                    xmlWriter.WriteAttributeString("fillok", "t");
                }
                xmlWriter.WriteEndElement();
            }
        }

        private static void SaveStroke(XmlWriter xmlWriter, VmlShape shape)
        {
            // Writes v:stroke only when the dash style, compound style or weight differ from their
            // zero defaults.
            if (shape.Hyperlink.DashStyle != 0 || shape.Hyperlink.CompoundStyle != 0 || shape.Hyperlink.Weight > 0)
            {
                xmlWriter.WriteStartElement("v", "stroke", null);
                if (shape.Hyperlink.Weight > 0)
                {
                    // The weight gets an f suffix, so a weight of 2 becomes "2f".
                    xmlWriter.WriteAttributeString("opacity", shape.Hyperlink.Weight + "f");
                }
                if (shape.Hyperlink.DashStyle != 0)
                {
                    // Both dot styles use DefaultStyleValues.DashPattern, and roundDot also adds
                    // an endcap; any other style is written by its enum name.
                    if (shape.Hyperlink.DashStyle == LineDashStyle2.squareDot)
                    {
                        xmlWriter.WriteAttributeString("dashstyle", DefaultStyleValues.DashPattern);
                    }
                    else if (shape.Hyperlink.DashStyle == LineDashStyle2.roundDot)
                    {
                        xmlWriter.WriteAttributeString("dashstyle", DefaultStyleValues.DashPattern);
                        xmlWriter.WriteAttributeString("endcap", DefaultStyleValues.LineJoinStyle);
                    }
                    else
                    {
                        xmlWriter.WriteAttributeString("dashstyle", shape.Hyperlink.DashStyle.ToString());
                    }
                }
                if (shape.Hyperlink.CompoundStyle != 0)
                {
                    xmlWriter.WriteAttributeString("linestyle", shape.Hyperlink.CompoundStyle.ToString());
                }
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes x:ClientData. It is skipped when the shape has no client info, or when a
        /// non-comment shape's object type is "Note". Most children appear only when a value
        /// differs from its default, and flag-like ones are written as empty elements. The order of
        /// children follows the order of the checks below.
        /// </summary>
        internal static void WriteClientData(XmlWriter xmlWriter, VmlShape shape)
        {
            if (!shape.HasClientInfo || (shape.ShapeKind != VmlDrawingKind.CommentsVmlDrawing && "Note".Equals(shape.ClientInfo.Text)))
            {
                return;
            }
            xmlWriter.WriteStartElement("x", "ClientData", null);
            xmlWriter.WriteAttributeString("ObjectType", shape.ClientInfo.Text);
            // Resizable false yields an empty MoveWithCells, and Movable false yields an empty
            // SizeWithCells.
            if (!shape.ClientInfo.Resizable)
            {
                xmlWriter.WriteStartElement("x", "MoveWithCells", null);
                xmlWriter.WriteEndElement();
            }
            if (!shape.ClientInfo.Movable)
            {
                xmlWriter.WriteStartElement("x", "SizeWithCells", null);
                xmlWriter.WriteEndElement();
            }
            // Reached only when HasFrame is false, so ToString writes "False"; AutoLine below
            // works the same way with IsReadOnly.
            if (!shape.ClientInfo.HasFrame)
            {
                xmlWriter.WriteStartElement("x", "PrintObject", null);
                xmlWriter.WriteString(shape.ClientInfo.HasFrame.ToString());
                xmlWriter.WriteEndElement();
            }
            if (!shape.ClientInfo.IsReadOnly)
            {
                xmlWriter.WriteStartElement("x", "AutoLine", null);
                xmlWriter.WriteString(shape.ClientInfo.IsReadOnly.ToString());
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Border != null)
            {
                xmlWriter.WriteStartElement("x", "Anchor", null);
                // Border serializes itself into the Anchor text.
                xmlWriter.WriteString(shape.ClientInfo.Border.Serialize());
                xmlWriter.WriteEndElement();
            }
            if (!string.IsNullOrEmpty(shape.ClientInfo.Title))
            {
                xmlWriter.WriteStartElement("x", "FmlaPict", null);
                xmlWriter.WriteString(shape.ClientInfo.Title);
                xmlWriter.WriteEndElement();
            }
            if (!shape.ClientInfo.Visible)
            {
                xmlWriter.WriteStartElement("x", "Locked", null);
                xmlWriter.WriteString("False");
                xmlWriter.WriteEndElement();
            }
            // When AutoSize is null no element is written; true and false are spelled True and
            // False.
            if (shape.ClientInfo.AutoSize.HasValue)
            {
                xmlWriter.WriteStartElement("x", "AutoFill", null);
                if (shape.ClientInfo.AutoSize == true)
                {
                    xmlWriter.WriteString("True");
                }
                else
                {
                    xmlWriter.WriteString("False");
                }
                xmlWriter.WriteEndElement();
            }
            if (!shape.ClientInfo.IsEnabled)
            {
                xmlWriter.WriteStartElement("x", "LockText", null);
                xmlWriter.WriteString("False");
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.HorizontalAlign != 0)
            {
                xmlWriter.WriteStartElement("x", "TextHAlign", null);
                xmlWriter.WriteString(shape.ClientInfo.HorizontalAlign.ToString());
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.VerticalAlign != 0)
            {
                xmlWriter.WriteStartElement("x", "TextVAlign", null);
                xmlWriter.WriteString(shape.ClientInfo.VerticalAlign.ToString());
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Tag != null)
            {
                xmlWriter.WriteStartElement("x", "FmlaMacro", null);
                xmlWriter.WriteString(shape.ClientInfo.Tag);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Width.HasValue)
            {
                xmlWriter.WriteStartElement("x", "DropLines", null);
                xmlWriter.WriteValue(shape.ClientInfo.Width.Value);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.FontName != null)
            {
                xmlWriter.WriteStartElement("x", "DropStyle", null);
                xmlWriter.WriteValue(shape.ClientInfo.FontName);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.FontColor != null)
            {
                xmlWriter.WriteStartElement("x", "LCT", null);
                xmlWriter.WriteValue(shape.ClientInfo.FontColor);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Format != null)
            {
                xmlWriter.WriteStartElement("x", "FmlaLink", null);
                xmlWriter.WriteValue(shape.ClientInfo.Format);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Suffix != null)
            {
                xmlWriter.WriteStartElement("x", "FmlaRange", null);
                xmlWriter.WriteValue(shape.ClientInfo.Suffix);
                xmlWriter.WriteEndElement();
            }
            // A non-zero selection mode writes SelType. Extended is spelled "Extend", and a value
            // outside the three cases leaves the element empty.
            if (shape.ClientInfo.Font != 0)
            {
                xmlWriter.WriteStartElement("x", "SelType", null);
                switch (shape.ClientInfo.Font)
                {
                    case ListSelectionMode.Single:
                        xmlWriter.WriteValue("Single");
                        break;
                    case ListSelectionMode.Multi:
                        xmlWriter.WriteValue("Multi");
                        break;
                    case ListSelectionMode.Extended:
                        xmlWriter.WriteValue("Extend");
                        break;
                }
                xmlWriter.WriteEndElement();
            }
            // ShowBorder false gives NoThreeD2, while Wrap true gives NoThreeD.
            if (!shape.ClientInfo.ShowBorder)
            {
                xmlWriter.WriteStartElement("x", "NoThreeD2", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Wrap)
            {
                xmlWriter.WriteStartElement("x", "NoThreeD", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Italic)
            {
                xmlWriter.WriteStartElement("x", "FirstButton", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Underline)
            {
                xmlWriter.WriteStartElement("x", "Horiz", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Row.HasValue)
            {
                xmlWriter.WriteStartElement("x", "Sel", null);
                xmlWriter.WriteValue(shape.ClientInfo.Row.Value);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Column.HasValue)
            {
                xmlWriter.WriteStartElement("x", "Dx", null);
                xmlWriter.WriteValue(shape.ClientInfo.Column.Value);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.RowSpan.HasValue)
            {
                xmlWriter.WriteStartElement("x", "Page", null);
                xmlWriter.WriteValue(shape.ClientInfo.RowSpan.Value);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.ColumnSpan.HasValue)
            {
                xmlWriter.WriteStartElement("x", "Inc", null);
                xmlWriter.WriteValue(shape.ClientInfo.ColumnSpan.Value);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.MarginLeft.HasValue)
            {
                xmlWriter.WriteStartElement("x", "Val", null);
                xmlWriter.WriteValue(shape.ClientInfo.MarginLeft.Value);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.MarginTop.HasValue)
            {
                xmlWriter.WriteStartElement("x", "Min", null);
                xmlWriter.WriteValue(shape.ClientInfo.MarginTop.Value);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.MarginRight.HasValue)
            {
                xmlWriter.WriteStartElement("x", "Max", null);
                xmlWriter.WriteValue(shape.ClientInfo.MarginRight.Value);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Opacity != 0)
            {
                xmlWriter.WriteStartElement("x", "Checked", null);
                xmlWriter.WriteValue(shape.ClientInfo.Opacity);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Hint != null)
            {
                xmlWriter.WriteStartElement("x", "CF", null);
                xmlWriter.WriteValue(shape.ClientInfo.Hint);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Rotated)
            {
                xmlWriter.WriteStartElement("x", "AutoPict", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Selected)
            {
                xmlWriter.WriteStartElement("x", "DDE", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Focused)
            {
                xmlWriter.WriteStartElement("x", "Camera", null);
                xmlWriter.WriteEndElement();
            }
            // Left and Top are formatted with the shared invariant format and written as Row and
            // Column.
            if (shape.ClientInfo.Left.HasValue)
            {
                xmlWriter.WriteStartElement("x", "Row", null);
                xmlWriter.WriteString(shape.ClientInfo.Left.Value.ToString(InvariantFormats.e));
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Top.HasValue)
            {
                xmlWriter.WriteStartElement("x", "Column", null);
                xmlWriter.WriteString(shape.ClientInfo.Top.Value.ToString(InvariantFormats.e));
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Bold)
            {
                xmlWriter.WriteStartElement("x", "Visible", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Active)
            {
                xmlWriter.WriteStartElement("x", "Disabled", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.ShowHeader)
            {
                xmlWriter.WriteStartElement("x", "Cancel", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.ShowFooter)
            {
                xmlWriter.WriteStartElement("x", "Default", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Snap)
            {
                xmlWriter.WriteStartElement("x", "Dismiss", null);
                xmlWriter.WriteEndElement();
            }
            if (shape.ClientInfo.Grouped)
            {
                xmlWriter.WriteStartElement("x", "Help", null);
                xmlWriter.WriteEndElement();
            }
            // Indexes are joined with commas, so 1, 4 and 5 give "1,4,5".
            if (shape.ClientInfo.Indexes.Count > 0)
            {
                xmlWriter.WriteStartElement("x", "MultiSel", null);
                xmlWriter.WriteValue(string.Join(",", shape.ClientInfo.Indexes));
                xmlWriter.WriteEndElement();
            }
            // One ListItem per line, in list order, after all the other children.
            foreach (string item in shape.ClientInfo.Lines)
            {
                xmlWriter.WriteStartElement("x", "ListItem", null);
                xmlWriter.WriteValue(item);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes v:textbox around one div; it is skipped when TextStyle is null or reports
        /// IsEmpty.
        /// </summary>
        private static void SaveTextBox(XmlWriter xmlWriter, VmlShape shape)
        {
            if (shape.TextStyle == null || shape.TextStyle.IsEmpty)
            {
                return;
            }
            xmlWriter.WriteStartElement("v", "textbox", null);
            if (shape.TextStyle.Address != null)
            {
                xmlWriter.WriteAttributeString("style", shape.TextStyle.Address);
            }
            if (shape.TextStyle.Notes != null)
            {
                xmlWriter.WriteAttributeString("singleclick", shape.TextStyle.Notes);
            }
            // inset needs all four parts, joined with commas, so a, b, c and d give "a,b,c,d". If
            // any part is null the attribute is left out.
            if (shape.TextStyle.ScreenTip != null && shape.TextStyle.TargetFrame != null && shape.TextStyle.Text != null && shape.TextStyle.Label != null)
            {
                string value = shape.TextStyle.ScreenTip + "," + shape.TextStyle.TargetFrame + "," + shape.TextStyle.Text + "," + shape.TextStyle.Label;
                xmlWriter.WriteAttributeString("inset", value);
            }
            // The div and its style attribute are always written inside the textbox.
            xmlWriter.WriteStartElement("div");
            xmlWriter.WriteAttributeString("style", shape.TextStyle.SubAddress);
            // font is written only when Target and its Kind exist. Suffix is copied raw as the
            // font's content, so it must already be well-formed markup for the output to stay
            // valid XML.
            if (shape.TextStyle.Target != null && shape.TextStyle.Target.Kind != null)
            {
                xmlWriter.WriteStartElement("font");
                xmlWriter.WriteAttributeString("face", shape.TextStyle.Target.Kind);
                xmlWriter.WriteAttributeString("size", shape.TextStyle.Target.Index.ToString());
                xmlWriter.WriteAttributeString("color", shape.TextStyle.Target.Prefix);
                xmlWriter.WriteRaw(shape.TextStyle.Target.Suffix);
                xmlWriter.WriteEndElement();
            }
            // Closes the div, then the textbox.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        private static void SaveShadow(XmlWriter xmlWriter, VmlShape shape)
        {
            // v:shadow is written unless the color is exactly an empty string. on="t" comes from
            // IsItalic, and obscured comes from Mode.
            if (!(shape.TextSettings.Color == ""))
            {
                xmlWriter.WriteStartElement("v", "shadow", null);
                if (shape.TextSettings.IsItalic)
                {
                    xmlWriter.WriteAttributeString("on", "t");
                }
                xmlWriter.WriteAttributeString("color", shape.TextSettings.Color);
                xmlWriter.WriteAttributeString("obscured", shape.TextSettings.Mode);
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// This ShapeOptions overload writes a v:fill element, unlike the VmlShape overload, which
        /// writes o:lock. A null options object writes nothing.
        /// </summary>
        private static void SaveLockProperties(XmlWriter xmlWriter, ShapeOptions shape)
        {
            if (shape == null)
            {
                return;
            }
            xmlWriter.WriteStartElement("v", "fill", null);
            if (shape.Title != null)
            {
                xmlWriter.WriteAttributeString("id", shape.Title);
            }
            if (shape.Anchor != 0)
            {
                xmlWriter.WriteAttributeString("type", shape.Anchor.ToString());
            }
            if (shape.IsHidden)
            {
                xmlWriter.WriteAttributeString("on", "t");
            }
            if (shape.AltText != null)
            {
                xmlWriter.WriteAttributeString("color", shape.AltText);
            }
            if (shape.ZOrder > 0)
            {
                // ZOrder becomes opacity with an f suffix, so 3 gives "3f".
                xmlWriter.WriteAttributeString("opacity", shape.ZOrder + "f");
            }
            if (shape.Name != null)
            {
                xmlWriter.WriteAttributeString("color2", shape.Name);
            }
            if (shape.Description != null)
            {
                xmlWriter.WriteAttributeString("src", shape.Description);
            }
            if (shape.Hyperlink != null)
            {
                xmlWriter.WriteAttributeString("o", "hHref", null, shape.Hyperlink);
            }
            if (shape.Tooltip != null)
            {
                xmlWriter.WriteAttributeString("o", "althref", null, shape.Tooltip);
            }
            if (shape.Macro != null)
            {
                xmlWriter.WriteAttributeString("size", shape.Macro);
            }
            if (shape.Placeholder != null)
            {
                xmlWriter.WriteAttributeString("origin", shape.Placeholder);
            }
            if (shape.Caption != null)
            {
                xmlWriter.WriteAttributeString("position", shape.Caption);
            }
            if (shape.Formula != null)
            {
                xmlWriter.WriteAttributeString("colors", shape.Formula);
            }
            // A rotation of 0 is omitted.
            if (shape.Rotation != 0.0)
            {
                xmlWriter.WriteAttributeString("angle", shape.Rotation.ToString(InvariantFormats.e));
            }
            if (shape.IsFlipped)
            {
                xmlWriter.WriteAttributeString("alignshape", "t");
            }
            if (shape.Fill != null)
            {
                xmlWriter.WriteAttributeString("focus", shape.Fill);
            }
            if (shape.LineColor != null)
            {
                xmlWriter.WriteAttributeString("focussize", shape.LineColor);
            }
            if (shape.Shadow != null)
            {
                xmlWriter.WriteAttributeString("focusposition", shape.Shadow);
            }
            if (shape.TextFrame != 0)
            {
                xmlWriter.WriteAttributeString("method", shape.TextFrame.ToString());
            }
            if (shape.IsVisible)
            {
                xmlWriter.WriteAttributeString("o", "detectmouseclick", null, "t");
            }
            if (shape.Style != null)
            {
                xmlWriter.WriteAttributeString("o", "title", null, shape.Style);
            }
            if (shape.Theme != null)
            {
                xmlWriter.WriteAttributeString("o", "opacity2", null, shape.Theme);
            }
            if (shape.IsLocked)
            {
                xmlWriter.WriteAttributeString("recolor", "t");
            }
            if (shape.IsPrintable)
            {
                xmlWriter.WriteAttributeString("rotate", "t");
            }
            if (shape.Comment != null)
            {
                // Comment holds the rId stamped by SaveVmlDrawingsLinks, which the rels part uses
                // as this image's relationship Id.
                xmlWriter.WriteAttributeString("o", "relid", null, shape.Comment);
            }
            if (shape.Connector != null)
            {
                // Connector nests an o:fill child inside this v:fill.
                SaveSignatureLine(xmlWriter, shape.Connector);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes an empty o:fill element whose type is the string form of Title.
        /// </summary>
        private static void SaveSignatureLine(XmlWriter xmlWriter, ChartTitleHolder opacityFill)
        {
            xmlWriter.WriteStartElement("o", "fill", null);
            xmlWriter.WriteAttributeString("type", opacityFill.Title.ToString());
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Always writes v:imagedata; without ImageData it is an empty element.
        /// </summary>
        private static void SaveImageData(XmlWriter xmlWriter, VmlShape shape)
        {
            xmlWriter.WriteStartElement("v", "imagedata", null);
            ShapeImageData imageData = shape.ImageData;
            if (imageData != null)
            {
                // encoding carries the rId stamped by SaveVmlDrawingsLinks, the same value written
                // as the Relationship Id in the rels part.
                xmlWriter.WriteAttributeString("o", "relid", null, imageData.encoding);
                if (imageData.fileName != null)
                {
                    xmlWriter.WriteAttributeString("o", "title", null, imageData.fileName);
                }
                if (imageData.source != null)
                {
                    xmlWriter.WriteAttributeString("croptop", imageData.source);
                }
                if (imageData.sourceType != null)
                {
                    xmlWriter.WriteAttributeString("cropbottom", imageData.sourceType);
                }
                if (imageData.description != null)
                {
                    xmlWriter.WriteAttributeString("cropleft", imageData.description);
                }
                if (imageData.relationId != null)
                {
                    xmlWriter.WriteAttributeString("cropright", imageData.relationId);
                }
                string text = imageData.target;
                // These two attributes also skip empty strings, while the ones above skip only
                // null.
                if (!string.IsNullOrEmpty(text))
                {
                    xmlWriter.WriteAttributeString("blacklevel", text);
                }
                string text2 = imageData.altText;
                if (!string.IsNullOrEmpty(text2))
                {
                    xmlWriter.WriteAttributeString("gain", text2);
                }
                if (imageData.isCompressed)
                {
                    xmlWriter.WriteAttributeString("grayscale", "t");
                }
                if (imageData.isCropped)
                {
                    xmlWriter.WriteAttributeString("bilevel", "t");
                }
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the rels part for one drawing, storing each referenced image in the package
        /// first. An empty reference list writes nothing. A list whose items carry no image bytes
        /// still produces a Relationships element with no children.
        /// </summary>
        private static void SaveVmlDrawingRels(IPackageArchive xfdoc, List<DrawingRelation> imageRelationshipList, int vmlFileCounter)
        {
            if (imageRelationshipList.Count <= 0)
            {
                return;
            }
            List<Tuple<string, ShapeOptions>> list = new List<Tuple<string, ShapeOptions>>();
            List<Tuple<string, ShapeImageData>> list2 = new List<Tuple<string, ShapeImageData>>();
            foreach (DrawingRelation imageRelationship in imageRelationshipList)
            {
                if (imageRelationship.Kind == ChartPartKind.Blip)
                {
                    ShapeOptions fill = imageRelationship.Item as ShapeOptions;
                    // Only references with actual bytes get a stored image and a relationship;
                    // ImageStore.SaveImage returns the file name used in Target.
                    if (fill != null && fill.Geometry != null && fill.Geometry.Bytes != null)
                    {
                        string item = ImageStore.SaveImage(xfdoc, fill.Geometry);
                        list.Add(new Tuple<string, ShapeOptions>(item, fill));
                    }
                    ShapeImageData imageData = imageRelationship.Item as ShapeImageData;
                    if (imageData != null && imageData.picture != null && imageData.picture.Bytes != null)
                    {
                        string item2 = ImageStore.SaveImage(xfdoc, imageData.picture);
                        list2.Add(new Tuple<string, ShapeImageData>(item2, imageData));
                    }
                }
            }
            // The same counter value pairs this file with the vmlDrawingN.vml written by
            // SavePartDrawings.
            string entryname = "xl/drawings/_rels/vmlDrawing" + vmlFileCounter++ + ".vml.rels";
            IPackageEntry n = xfdoc.GetEntry(entryname);
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = new UTF8Encoding();
            using (System.IO.Stream stream = n.OpenStream())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stream, xmlWriterSettings))
                {
                    // standalone: true writes standalone="yes" into the XML declaration.
                    xmlWriter.WriteStartDocument(standalone: true);
                    xmlWriter.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
                    foreach (Tuple<string, ShapeOptions> item3 in list)
                    {
                        xmlWriter.WriteStartElement("Relationship");
                        ShapeOptions item4 = item3.Item2;
                        // The Id is the rId stamped earlier, so it matches the o:relid written in
                        // the .vml part.
                        xmlWriter.WriteAttributeString("Id", item4.Comment);
                        xmlWriter.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
                        // Package relationship targets resolve against the source part in
                        // xl/drawings, so this points into xl/media.
                        xmlWriter.WriteAttributeString("Target", "../media/" + item3.Item1);
                        xmlWriter.WriteEndElement();
                    }
                    // Image-data relationships follow the fill ones, each with the Id stored in
                    // its encoding field.
                    foreach (Tuple<string, ShapeImageData> item5 in list2)
                    {
                        xmlWriter.WriteStartElement("Relationship");
                        ShapeImageData item6 = item5.Item2;
                        xmlWriter.WriteAttributeString("Id", item6.encoding);
                        xmlWriter.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
                        xmlWriter.WriteAttributeString("Target", "../media/" + item5.Item1);
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                }
            }
        }
    }
}
