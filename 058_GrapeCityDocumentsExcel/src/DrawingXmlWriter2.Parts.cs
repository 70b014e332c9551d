/*
 * Writes the drawing parts of a spreadsheet package and every part they depend on. For each sheet
 * that has shapes, a shape collection is built, its relationship targets are numbered, the drawing
 * XML is written, and then its .rels part. Writing a .rels part first writes each dependent part
 * (chart, chartEx, image, chart user shapes, colour style, chart style) and then lists them. Chart
 * and user-shape parts go through the same path again, so each one gets its own .rels when it has
 * dependencies. Relationship ids come from positions in the list that a collect method returns, so
 * the assign step and the write step must call the same collect method in the same order. Part
 * file names are numbered from static counts and lists on the class, and each written part's path
 * is appended to one of those lists.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using ShapeCollection = GrapeCity.Documents.Excel.Drawing.OOModels.ShapeCollection; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter2
    {
        /// <summary>
        /// The static state is reset once for the whole run. Then, for each enumerated sheet whose
        /// drawing objects report shapes, the chart items are copied in as groups and the shape
        /// items are copied into a new collection, ids are assigned, and one drawing part is
        /// written. Sheets without shapes produce no drawing part.
        /// </summary>
        public static void WriteSheetDrawing(IPackageArchive pdfOutputter, WorkbookDocument sheet, StyleRegistry imageDataManager)
        {
            // Runs before any sheet is handled, so values left by an earlier write do not carry
            // into this one.
            ResetThreadLists();
            foreach (Worksheet3 worksheet in sheet.EnumerateSheets(false))
            {
                // This is a direct cast, so a DrawingObjects value of any other type throws
                // InvalidCastException here.
                var picture = (DrawingChangeNotifier)worksheet.DrawingObjects;
                if (picture.HasShapes)
                {
                    var drawing = new ShapeCollection();
                    drawing.Groups = picture.ChartItems;
                    foreach (var shape in picture.ShapeItems)
                    {
                        drawing.Shapes.Add(shape);
                    }
                    // Ids must be in place before WriteDrawingPart, because the .rels writer reads
                    // the Label, Text, Name and Description values that are set here.
                    AssignDrawingRelationIds(drawing);
                    // Entries are keyed by the sheet's Scale, so sheets with equal Scale reuse one
                    // entry instead of adding a second.
                    if (!imageDataManager.Entries.TryGetValue(worksheet.Scale, out FormatEntry imgData))
                    {
                        imgData = imageDataManager.AddEntry(worksheet.Scale);
                    }
                    WriteDrawingPart(pdfOutputter, drawing, imgData);
                }
            }
        }

        /// <summary>
        /// Uses the same collector as WriteDrawingRelationshipsPart, so the id stored on each item
        /// matches its position in the list that the .rels writer walks later.
        /// </summary>
        public static void AssignDrawingRelationIds(ShapeCollection drawing)
        {
            AssignRelationshipIds(CollectDrawingItems(drawing));
        }

        private static void AssignUserShapeRelationIds(SegmentCollection chart)
        {
            AssignRelationshipIds(CollectUserShapeItems(chart));
        }

        /// <summary>
        /// Numbers the items from 1 in list order and stores "rId" plus the number on the item.
        /// Which property receives it depends on the kind and type: Label for chart bindings, Text
        /// or Description for the two image types, and Name for hyperlinks. For example, [Chart,
        /// Blip, Hyperlink] gives rId1, rId2 and rId3.
        /// </summary>
        private static void AssignRelationshipIds(List<DrawingRelation> list)
        {
            var rid = 1;
            foreach (var item in list)
            {
                switch (item.Kind)
                {
                    case ChartPartKind.Chart:
                        ((ChartDataBinding)item.Item).Label = "rId" + rid.ToString();
                        break;
                    // A Blip item of neither type gets no id but still uses up a number.
                    case ChartPartKind.Blip:
                        if (item.Item is ChartFormatting)
                        {
                            ((ChartFormatting)item.Item).Text = "rId" + rid.ToString();
                        }
                        else if (item.Item is OoStyledModel)
                        {
                            ((OoStyledModel)item.Item).Description = "rId" + rid.ToString();
                        }
                        break;
                    case ChartPartKind.Hyperlink:
                        ((TextBodyProperties)item.Item).Name = "rId" + rid.ToString();
                        break;
                    case ChartPartKind.ChartEx:
                        ((ChartDataBinding)item.Item).Label = "rId" + rid.ToString();
                        break;
                }
                // Increments for every item, including kinds the switch ignores, so the id always
                // equals the item's 1-based position.
                rid++;
            }
        }

        /// <summary>
        /// The part name comes from CombinedScratchCount: a count of 2 gives "drawing2.xml", stored
        /// at xl/drawings/drawing2.xml. The XML is written first, the path is recorded, and then
        /// the relationships part is written. Only the bare file name is returned.
        /// </summary>
        private static string WriteDrawingPart(IPackageArchive pdfOutputter, ShapeCollection drawing, FormatEntry dataPart)
        {
            var name = "drawing" + CombinedScratchCount.ToString() + ".xml";
            var target = $"xl/drawings/{name}";
            var part = pdfOutputter.GetEntry(target);
            var settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding();

            using (var stream = part.OpenStream())
            using (var writer = XmlWriter.Create(stream, settings))
            {
                // Passing true writes standalone="yes" in the XML declaration.
                writer.WriteStartDocument(true);

                WriteWorksheetDrawing(writer, drawing, dataPart);

                writer.WriteEndDocument();
            }
            // The path is recorded after the drawing XML is complete and before the relationships
            // are written, because writing them can add further chart and user-shape paths.
            ScratchListB.Add(target);
            WriteDrawingRelationshipsPart(pdfOutputter, drawing, name, "drawings");
            return name;
        }

        /// <summary>
        /// Returns without creating a file when the drawing has no charts, images or links.
        /// Otherwise it writes xl/drawings/_rels/&lt;name&gt;.rels from the same collector that the
        /// ids came from.
        /// </summary>
        private static void WriteDrawingRelationshipsPart(IPackageArchive pdfOutputter, ShapeCollection drawing, string targetName, string reldir)
        {
            var list = CollectDrawingItems(drawing);
            if (list.Count == 0)
            {
                return;
            }
            WriteRelationshipsXml(pdfOutputter, list, reldir, targetName);
        }

        /// <summary>
        /// This is the counterpart for a chart's user shapes. It uses CollectUserShapeItems, which
        /// is also what AssignUserShapeRelationIds numbered from.
        /// </summary>
        private static void WriteUserShapeRelationshipsPart(IPackageArchive pdfOutputter, SegmentCollection userShape, string targetName, string reldir)
        {
            var list = CollectUserShapeItems(userShape);
            if (list.Count == 0)
            {
                return;
            }
            WriteRelationshipsXml(pdfOutputter, list, reldir, targetName);
        }

        /// <summary>
        /// This public entry takes a list the caller has already collected, so the caller is
        /// responsible for having assigned ids in that same order.
        /// </summary>
        public static void WriteRelationshipsPart(IPackageArchive pdfOutputter, List<DrawingRelation> list, string reldir, string targetName)
        {
            WriteRelationshipsXml(pdfOutputter, list, reldir, targetName);
        }

        /// <summary>
        /// Works in two passes. The first pass writes every dependent part and keeps each relation,
        /// keyed by the file name it got. The second pass writes the .rels XML in fixed groups:
        /// charts, images, user shapes, hyperlinks, colour styles, chart styles. The dictionaries
        /// throw ArgumentException if two parts come back with the same file name.
        /// </summary>
        private static void WriteRelationshipsXml(IPackageArchive pdfOutputter, List<DrawingRelation> list, string reldir, string targetName)
        {
            var charts = new Dictionary<string, ChartDataBinding>();
            var images = new List<Tuple<string, object>>();
            var shapexmls = new Dictionary<string, RichText>();
            var xmls = new List<TextBodyProperties>();
            var chartStyleXmls = new Dictionary<string, Drawing.OOModels.ChartOptions>();
            var chartColorStyleXmls = new Dictionary<string, RichText2>();
            foreach (var item in list)
            {
                switch (item.Kind)
                {
                    case ChartPartKind.Chart:
                        var chart = (ChartDataBinding)item.Item;
                        // A chart's own ids are assigned before its part is written, so its XML
                        // and its nested .rels both see them.
                        AssignChartRelationIds(chart.Value as ChartPartModel);
                        // AssignChartRelationIds collects without style items, while the chart's
                        // .rels may include them. Style items are appended last, so the positions
                        // of the earlier items, and so their ids, are the same in both lists.
                        var name = WriteChartPart(pdfOutputter, chart.Value as ChartPartModel, false);
                        charts.Add(name, chart);
                        break;
                    case ChartPartKind.ChartEx:
                        var chartEx = (ChartDataBinding)item.Item;
                        AssignChartRelationIds(chartEx.Value as ChartPartModel);
                        var nameEx = WriteChartPart(pdfOutputter, chartEx.Value as ChartPartModel, true);
                        charts.Add(nameEx, chartEx);
                        break;
                    case ChartPartKind.Blip:
                        if (item.Item is ChartFormatting)
                        {
                            var blip = item.Item as ChartFormatting;
                            // Images with no bytes produce no media file and no Relationship, even
                            // though they were given an id.
                            if (blip.Image != null && blip.Image.Bytes != null)
                            {
                                // The returned name is relative to the media folder and is later
                                // written as "../media/" plus this name.
                                var target = ImageStore.SaveImage(pdfOutputter, blip.Image);
                                images.Add(new Tuple<string, object>(target, blip));
                            }
                        }
                        else if(item.Item is OoStyledModel)
                        {
                            var vector = item.Item as OoStyledModel;
                            if (vector.Style != null && vector.Style.Bytes != null)
                            {
                                var target = ImageStore.SaveImage(pdfOutputter, vector.Style);
                                images.Add(new Tuple<string, object>(target, vector));
                            }
                        }
                        break;
                    // The Runs are numbered and written as a separate drawing part. That part's
                    // name keys the entry, and its id is the one AssignChartRelationIds stored in
                    // the RichText's Text.
                    case ChartPartKind.ChartUserShape:
                        var userShape = (RichText)item.Item;
                        AssignUserShapeRelationIds(userShape.Runs);
                        var shapexml = WriteUserShapesPart(pdfOutputter, userShape.Runs);
                        shapexmls.Add(shapexml, userShape);
                        break;
                    // Hyperlinks have no part of their own; they only get an entry in the .rels
                    // file.
                    case ChartPartKind.Hyperlink:
                        xmls.Add(item.Item as TextBodyProperties);
                        break;
                    case ChartPartKind.ChartColorStyle:
                        var colors = item.Item as RichText2;
                        var colorFile = WriteColorStylePart(pdfOutputter, colors);
                        chartColorStyleXmls.Add(colorFile, colors);
                        break;
                    case ChartPartKind.ChartStyle:
                        var style = item.Item as Drawing.OOModels.ChartOptions;
                        var styleFile = WriteChartStylePart(pdfOutputter, style);
                        chartStyleXmls.Add(styleFile, style);
                        break;
                }
            }

            // For example, reldir "charts" and targetName "chart3.xml" give
            // "xl/charts/_rels/chart3.xml.rels".
            var relationshipSrc = "xl/" + reldir + "/_rels/" + targetName + ".rels";
            var relationshipPart = pdfOutputter.GetEntry(relationshipSrc);
            var settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding();
            var hyperlinks = new List<string>();
            using (var stream = relationshipPart.OpenStream())
            using (var writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
                foreach (var chart in charts)
                {
                    writer.WriteStartElement("Relationship");
                    var val = chart.Value;
                    writer.WriteAttributeString("Id", val.Label);
                    // The relationship type is chosen from the file name: "chartEx3.xml" contains
                    // "Ex" and takes the chartEx type, while "chart3.xml" takes the standard chart
                    // type.
                    if (chart.Key.Contains("Ex"))
                    {
                        writer.WriteAttributeString("Type", "http://schemas.microsoft.com/office/2014/relationships/chartEx");
                    }
                    else
                    {
                        writer.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart");
                    }
                    // Targets are relative to the folder of the part that owns this .rels, so from
                    // xl/drawings this resolves to xl/charts.
                    writer.WriteAttributeString("Target", "../charts/" + chart.Key);
                    writer.WriteEndElement();
                }
                foreach (var image in images)
                {
                    writer.WriteStartElement("Relationship");
                    var rId = "";
                    // Reads back whichever property the assign step wrote for this image type.
                    if(image.Item2 is ChartFormatting)
                    {
                        rId = (image.Item2 as ChartFormatting).Text;
                    }
                    else if(image.Item2 is OoStyledModel)
                    {
                        rId = (image.Item2 as OoStyledModel).Description;
                    }
                    writer.WriteAttributeString("Id", rId);
                    writer.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
                    writer.WriteAttributeString("Target", "../media/" + image.Item1);
                    writer.WriteEndElement();
                }
                foreach (var shapexml in shapexmls)
                {
                    writer.WriteStartElement("Relationship");
                    var val = shapexml.Value;
                    writer.WriteAttributeString("Id", val.Text);
                    writer.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes");
                    writer.WriteAttributeString("Target", "../drawings/" + shapexml.Key);
                    writer.WriteEndElement();
                }
                foreach (var xml in xmls)
                {
                    // Hyperlinks are deduplicated by id. When several items share a Name, only the
                    // first one's Caption becomes the Target.
                    if (!hyperlinks.Contains(xml.Name))
                    {
                        writer.WriteStartElement("Relationship");
                        writer.WriteAttributeString("Id", xml.Name);
                        writer.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink");
                        writer.WriteAttributeString("Target", xml.Caption);
                        // A target that starts with '#' is a location inside the workbook and
                        // stays internal. Any other non-empty target is marked External, and an
                        // empty one gets no mode at all.
                        if (xml.Caption.Length > 0 && xml.Caption[0] != '#')
                        {
                            writer.WriteAttributeString("TargetMode", "External");
                        }
                        writer.WriteEndElement();
                    }
                    hyperlinks.Add(xml.Name);
                }
                // Style entries use ids past the list length for colours and "rid1" for the chart
                // style, instead of the counter. Chart XML has no reference to them, and the names in the
                // rels file only need to be unique within that file.
                foreach (var style in chartColorStyleXmls)
                {
                    writer.WriteStartElement("Relationship");
                    // With four collected items, for example, this writes "rId5".
                    writer.WriteAttributeString("Id", "rId" + (list.Count + 1).ToString());
                    writer.WriteAttributeString("Type", "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle");
                    writer.WriteAttributeString("Target", style.Key);
                    writer.WriteEndElement();
                }
                foreach (var style in chartStyleXmls)
                {
                    writer.WriteStartElement("Relationship");
                    writer.WriteAttributeString("Id", "rid1");
                    writer.WriteAttributeString("Type", "http://schemas.microsoft.com/office/2011/relationships/chartStyle");
                    writer.WriteAttributeString("Target", style.Key);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Numbers the relations of one chart by their position in CollectChartItems(chart, false).
        /// The id goes into ChartFormatting.Text for Blip items and into RichText.Text for
        /// ChartUserShape items. For example, [ChartUserShape, Blip, Blip] gives rId1, rId2 and
        /// rId3.
        /// </summary>
        public static void AssignChartRelationIds(ChartPartModel chart)
        {
            var rid = 1;
            foreach (var item in CollectChartItems(chart, false))
            {
                switch (item.Kind)
                {
                    case ChartPartKind.Chart:
                        // continue skips the increment below, so a Chart item uses up no number.
                        continue;
                    case ChartPartKind.Blip:
                        ((ChartFormatting)item.Item).Text = "rId" + rid.ToString();
                        break;
                    case ChartPartKind.ChartUserShape:
                        ((RichText)item.Item).Text = "rId" + rid.ToString();
                        break;
                }
                rid++;
            }
        }

        /// <summary>
        /// Adds a Blip relation for the shape's fill details only when the whole chain down to
        /// Image is non-null, so callers may pass null objects. Bytes are not checked here;
        /// WriteRelationshipsXml skips images without bytes when it writes.
        /// </summary>
        private static void CollectBlipFromShape(ChartOptions3 obj, List<DrawingRelation> deps)
        {
            if (obj != null && obj.Format != null && obj.Format.Details != null && obj.Format.Details.Image != null)
            {
                deps.Add(new DrawingRelation(ChartPartKind.Blip, obj.Format.Details));
            }
        }

        /// <summary>
        /// This is the same check as CollectBlipFromShape, applied to picture options.
        /// </summary>
        private static void CollectBlipFromPicture(DrawingObjectOptions obj, List<DrawingRelation> deps)
        {
            if (obj != null && obj.Format != null && obj.Format.Details != null && obj.Format.Details.Image != null)
            {
                deps.Add(new DrawingRelation(ChartPartKind.Blip, obj.Format.Details));
            }
        }

        /// <summary>
        /// The name depends on isEx: with SecondScratchCount 3 it is "chartEx3.xml" or
        /// "chart3.xml". The "Ex" in the name is what later selects the chartEx relationship type.
        /// After writing, the path is recorded in ScratchListC and then the chart's own .rels is
        /// written.
        /// </summary>
        private static string WriteChartPart(IPackageArchive pdfOutputter, ChartPartModel chart, bool isEx)
        {
            string ret = "";
            if (isEx)
            {
                ret = "chartEx" + SecondScratchCount.ToString() + ".xml";
            }
            else
            {
                ret = "chart" + SecondScratchCount.ToString() + ".xml";
            }
            var target = $"xl/charts/{ret}";
            var part = pdfOutputter.GetEntry(target);
            var settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding();

            using (var stream = part.OpenStream())
            using (var writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument(true);
                if (isEx)
                {
                    ChartXmlWriter.WriteChartExSpace(writer, "", "chartSpace", "", chart);
                }
                else
                {
                    WriteChartSpace(writer, "", "chartSpace", "", chart);
                }
                writer.WriteEndDocument();
            }
            ScratchListC.Add(target);
            // isEx also serves as includeStyle, so style and colour-style parts are only written
            // for chartEx charts.
            WriteChartRelationshipsPart(pdfOutputter, chart, ret, isEx);
            return ret;
        }

        /// <summary>
        /// The name is numbered from ScratchListC.Count. The owning chart was added to that list
        /// before its .rels was written, so if it is the only chart recorded the name is
        /// "colors1.xml". Fragment conformance without WriteStartDocument means no XML declaration
        /// is written.
        /// </summary>
        private static string WriteColorStylePart(IPackageArchive pdfOutputter, RichText2 colors)
        {
            // Only the bare name is returned, which matches a .rels Target relative to xl/charts,
            // where the owning chart also lives.
            string ret = "colors" + ScratchListC.Count.ToString() + ".xml";
            var target = "xl/charts/" + ret;
            var part = pdfOutputter.GetEntry(target);
            var settings = new XmlWriterSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.Encoding = new UTF8Encoding();

            using (var stream = part.OpenStream())
            using (var writer = XmlWriter.Create(stream, settings))
            {
                ChartXmlWriter.WriteColorStyle(writer, "", "colorStyle", "", colors);
            }
            ScratchListE.Add(target);
            return ret;
        }

        /// <summary>
        /// Numbered from ScratchListC.Count like the colour style, so a chart's style and colour
        /// parts share its number, for example "style1.xml". The element is written with the "cs"
        /// prefix in ChartStyleNamespace.
        /// </summary>
        private static string WriteChartStylePart(IPackageArchive pdfOutputter, GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions style)
        {
            string ret = "style" + ScratchListC.Count.ToString() + ".xml";
            var target = "xl/charts/" + ret;
            var part = pdfOutputter.GetEntry(target);
            var settings = new XmlWriterSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.Encoding = new UTF8Encoding();

            using (var stream = part.OpenStream())
            using (var writer = XmlWriter.Create(stream, settings))
            {
                WriteChartStyle2(writer, "cs", "chartStyle", ChartStyleNamespace, style);
            }
            ScratchListD.Add(target);
            return ret;
        }

        /// <summary>
        /// Returns without creating a file when the list is empty. isEx decides whether style and
        /// colour-style relations are collected.
        /// </summary>
        private static void WriteChartRelationshipsPart(IPackageArchive pdfOutputter, ChartPartModel chart, string targetName, bool isEx)
        {
            var list = CollectChartItems(chart, isEx);
            if (list.Count == 0)
            {
                return;
            }
            WriteRelationshipsXml(pdfOutputter, list, "charts", targetName);
        }

        /// <summary>
        /// Named from CombinedScratchCount in xl/drawings like a sheet drawing. OmitXmlDeclaration
        /// suppresses the declaration even though WriteStartDocument is called. The path is
        /// recorded in ScratchListF, then the user shapes' own .rels is written.
        /// </summary>
        private static string WriteUserShapesPart(IPackageArchive pdfOutputter, SegmentCollection shape)
        {
            string name = "drawing" + CombinedScratchCount.ToString() + ".xml";
            string target = $"xl/drawings/{name}";
            var part = pdfOutputter.GetEntry(target);
            var settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Encoding = new UTF8Encoding();

            using (var stream = part.OpenStream())
            using (var writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                WriteDrawing(writer, "", "userShapes", "", shape);
                writer.WriteEndDocument();
            }
            ScratchListF.Add(target);
            WriteUserShapeRelationshipsPart(pdfOutputter, shape, name, "drawings");
            return name;
        }

        /// <summary>
        /// Returns an empty list for a null group. The group's own image fill and hyperlink come
        /// first, then each child in order, with nested groups walked recursively. That order sets
        /// the ids. Image relations here are only added when the image bytes are present.
        /// </summary>
        private static List<DrawingRelation> CollectGroupItems(GroupedShape grid)
        {
            var deps = new List<DrawingRelation>();
            if (grid == null)
            {
                return deps;
            }
            if (grid.ShapeData != null && grid.ShapeData.Effects != null && grid.ShapeData.Effects.Details != null && grid.ShapeData.Effects.Details.Image != null && grid.ShapeData.Effects.Details.Image.Bytes != null)
            {
                deps.Add(new DrawingRelation(ChartPartKind.Blip, grid.ShapeData.Effects.Details));
            }
            // An empty Crop.Name counts as no hyperlink.
            if (grid.Margin != null && grid.Margin.Margin != null && grid.Margin.Margin.Crop != null && grid.Margin.Margin.Crop.Name != string.Empty)
            {
                deps.Add(new DrawingRelation(ChartPartKind.Hyperlink, grid.Margin.Margin.Crop));
            }
            foreach (ShapeBase3 kid in grid.Children)
            {
                if (kid is ShapeDefinition)
                {
                    var pict = kid as ShapeDefinition;
                    if (pict != null && pict.LayoutInfo.Format != null && pict.LayoutInfo.Format.Details != null && pict.LayoutInfo.Format.Details.Image != null && pict.LayoutInfo.Format.Details.Image.Bytes != null)
                    {
                        deps.Add(new DrawingRelation(ChartPartKind.Blip, pict.LayoutInfo.Format.Details));
                    }
                    if (pict != null && pict.TextBoxInfo != null && pict.TextBoxInfo.TextBox != null && pict.TextBoxInfo.TextBox.Crop != null && pict.TextBoxInfo.TextBox.Crop.Name != string.Empty)
                    {
                        deps.Add(new DrawingRelation(ChartPartKind.Hyperlink, pict.TextBoxInfo.TextBox.Crop));
                    }
                }
                else if (kid is ShapeChart)
                {
                    var shape = kid as ShapeChart;
                    if (shape != null && shape.Effects != null && shape.Effects.Details != null && shape.Effects.Details.Image != null && shape.Effects.Details.Image.Bytes != null)
                    {
                        deps.Add(new DrawingRelation(ChartPartKind.Blip, shape.Effects.Details));
                        // Only the first OoStyledModel with bytes in Font.Items is added; break
                        // stops the search.
                        if (shape.Effects.Details.Font != null && shape.Effects.Details.Font.Items != null)
                        {
                            OoStyledModel svgFill = null;
                            foreach (OoModelBase extension in shape.Effects.Details.Font.Items)
                            {
                                svgFill = extension as OoStyledModel;
                                if (svgFill != null && svgFill.Style != null && svgFill.Style.Bytes != null)
                                {
                                    deps.Add(new DrawingRelation(ChartPartKind.Blip, svgFill));
                                    break;
                                }
                            }
                        }
                    }
                    if (shape != null && shape.Effect != null && shape.Effect.EffectBase != null && shape.Effect.EffectBase.Crop != null && shape.Effect.EffectBase.Crop.Name != string.Empty)
                    {
                        deps.Add(new DrawingRelation(ChartPartKind.Hyperlink, shape.Effect.EffectBase.Crop));
                    }
                    if (shape != null && shape.LayoutInfo != null && shape.LayoutInfo.Format != null && shape.LayoutInfo.Format.Details != null && shape.LayoutInfo.Format.Details.Image != null && shape.LayoutInfo.Format.Details.Image.Bytes != null)
                    {
                        deps.Add(new DrawingRelation(ChartPartKind.Blip, shape.LayoutInfo.Format.Details));
                    }
                }
                else if (kid is GroupedShape)
                {
                    deps.AddRange(CollectGroupItems(kid as GroupedShape));
                }
                else if (kid is ShapeGeometry)
                {
                    var chartFrame = kid as ShapeGeometry;
                    if (chartFrame != null && chartFrame.Content != null && chartFrame.Content.Series != null && chartFrame.Content.Series.Binding != null)
                    {
                        deps.Add(new DrawingRelation(ChartPartKind.Chart, chartFrame.Content.Series.Binding));
                    }
                    // The graphic-frame hyperlink is added without checking its Name, unlike the
                    // other child kinds.
                    if (chartFrame != null && chartFrame.Transform != null && chartFrame.Transform.Transform != null && chartFrame.Transform.Transform.Crop != null)
                    {
                        deps.Add(new DrawingRelation(ChartPartKind.Hyperlink, chartFrame.Transform.Transform.Crop));
                    }
                }
                else if (kid is ShapeConnector)
                {
                    var connector = kid as ShapeConnector;
                    if (connector != null && connector.Line != null && connector.Line.Line != null && connector.Line.Line.Crop != null && connector.Line.Line.Crop.Name != string.Empty)
                    {
                        deps.Add(new DrawingRelation(ChartPartKind.Hyperlink, connector.Line.Line.Crop));
                    }
                }
            }
            return deps;
        }

        /// <summary>
        /// The foreach cast throws InvalidCastException if any element of Shapes is not an
        /// AnchoredShape.
        /// </summary>
        public static List<DrawingRelation> CollectDrawingItems(ShapeCollection drawing)
        {
            var picts = new List<AnchoredShape>();
            foreach (AnchoredShape kid in drawing.Shapes)
            {
                picts.Add(kid);
            }
            return CollectAnchorItems(picts);
        }

        /// <summary>
        /// Sized segments are listed before range segments, and that order decides the ids.
        /// </summary>
        private static List<DrawingRelation> CollectUserShapeItems(SegmentCollection shape)
        {
            var picts = new List<AnchoredShape>();
            foreach (SizedSegment kid in shape.SizedSegments)
            {
                picts.Add(kid);
            }
            foreach (RangeSegment kid in shape.RangeSegments)
            {
                picts.Add(kid);
            }
            return CollectAnchorItems(picts);
        }

        /// <summary>
        /// Each anchor adds at most one content branch (chart frame, chartEx frame, shape image,
        /// picture image, or group, whichever matches first) and then at most one hyperlink branch.
        /// Distinct then drops repeated relations according to DrawingRelation's equality. Ids are
        /// positions in the deduplicated list, so assign and write must both go through this
        /// method.
        /// </summary>
        private static List<DrawingRelation> CollectAnchorItems(List<AnchoredShape> picts)
        {
            var deps = new List<DrawingRelation>();
            foreach (AnchoredShape kid in picts)
            {
                // A graphic frame bound to a chart takes precedence over every other content check
                // for this anchor.
                if (kid.Geometry != null && kid.Geometry.Content != null && kid.Geometry.Content.Series != null && kid.Geometry.Content.Series.Binding != null)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.Chart, kid.Geometry.Content.Series.Binding));
                }
                else if (kid.Grouping != null && kid.Grouping.Reference != null && kid.Grouping.Reference.Geometry != null && kid.Grouping.Reference.Geometry.Content != null && kid.Grouping.Reference.Geometry.Content.Series != null && kid.Grouping.Reference.Geometry.Content.Series.Binding != null)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.ChartEx, kid.Grouping.Reference.Geometry.Content.Series.Binding));
                }
                else if (kid.Chart != null && kid.Chart.Effects != null && kid.Chart.Effects.Details != null && kid.Chart.Effects.Details.Image != null)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.Blip, kid.Chart.Effects.Details));
                    // Every OoStyledModel fill with a Style is added, not only the first as in the
                    // group path.
                    if (kid.Chart.Effects.Details.Font != null)
                    {
                        foreach (OoModelBase asub in kid.Chart.Effects.Details.Font.Items)
                        {
                            OoStyledModel fill = asub as OoStyledModel;
                            if (fill != null && fill.Style != null)
                                deps.Add(new DrawingRelation(ChartPartKind.Blip, fill));
                        }
                    }
                    if (kid.Chart.LayoutInfo != null && kid.Chart.LayoutInfo.Format != null && kid.Chart.LayoutInfo.Format.Details != null && kid.Chart.LayoutInfo.Format.Details.Image != null)
                    {
                        deps.Add(new DrawingRelation(ChartPartKind.Blip, kid.Chart.LayoutInfo.Format.Details));
                    }
                }
                else if (kid.Definition != null && kid.Definition.LayoutInfo != null && kid.Definition.LayoutInfo.Format != null && kid.Definition.LayoutInfo.Format.Details != null && kid.Definition.LayoutInfo.Format.Details.Image != null)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.Blip, kid.Definition.LayoutInfo.Format.Details));
                    if (kid.Definition.LayoutInfo.Format.Details.Font != null)
                    {
                        foreach (OoModelBase asub in kid.Definition.LayoutInfo.Format.Details.Font.Items)
                        {
                            OoStyledModel fill = asub as OoStyledModel;
                            if (fill != null && fill.Style != null)
                                deps.Add(new DrawingRelation(ChartPartKind.Blip, fill));
                        }
                    }
                }
                else if (kid.Group != null)
                {
                    deps.AddRange(CollectGroupItems(kid.Group));
                }
                // Only the first matching hyperlink source is taken for each anchor; the else
                // chain stops at the first hit.
                if (kid.Definition != null && kid.Definition.TextBoxInfo != null && kid.Definition.TextBoxInfo.TextBox != null && kid.Definition.TextBoxInfo.TextBox.Crop != null && kid.Definition.TextBoxInfo.TextBox.Crop.Name != string.Empty)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.Hyperlink, kid.Definition.TextBoxInfo.TextBox.Crop));
                }
                else if (kid.Geometry != null && kid.Geometry.Transform != null && kid.Geometry.Transform.Transform != null && kid.Geometry.Transform.Transform.Crop != null)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.Hyperlink, kid.Geometry.Transform.Transform.Crop));
                }
                else if (kid.Grouping != null && kid.Grouping.Reference != null && kid.Grouping.Reference.Geometry != null && kid.Grouping.Reference.Geometry.Transform != null && kid.Grouping.Reference.Geometry.Transform.Transform != null && kid.Grouping.Reference.Geometry.Transform.Transform.Crop != null)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.Hyperlink, kid.Grouping.Reference.Geometry.Transform.Transform.Crop));
                }
                else if (kid.Chart != null && kid.Chart.Effect != null && kid.Chart.Effect.EffectBase != null && kid.Chart.Effect.EffectBase.Crop != null)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.Hyperlink, kid.Chart.Effect.EffectBase.Crop));
                }
                else if (kid.Connector != null && kid.Connector.Line != null && kid.Connector.Line.Line != null && kid.Connector.Line.Line.Crop != null)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.Hyperlink, kid.Connector.Line.Line.Crop));
                }
            }
            return deps.Distinct().ToList();
        }

        /// <summary>
        /// The order is user shapes, chart fill, title, axes, plot-area items, backgrounds, and
        /// finally the style and colour scheme when includeStyle is set. Background and
        /// Background.Container are dereferenced without null checks, so they must be set. For
        /// example, a chart with user shapes and an image chart fill yields [ChartUserShape, Blip],
        /// which gives rId1 and rId2.
        /// </summary>
        public static List<DrawingRelation> CollectChartItems(ChartPartModel chart, bool includeStyle = false)
        {
            var deps = new List<DrawingRelation>();
            if (chart.Text != null && chart.Text.Runs != null)
            {
                deps.Add(new DrawingRelation(ChartPartKind.ChartUserShape, chart.Text));
            }
            CollectBlipFromShape(chart.Fill, deps);
            if (chart.Background.Layout != null)
            {
                CollectSeriesItems(chart.Background.Layout, deps);
            }
            CollectBlipFromShape(chart.Background.Container.Theme, deps);
            foreach (SeriesFormatDetail lbl in chart.Background.Container.Links)
            {
                CollectLabelItems(lbl, deps);
            }
            if (chart.Background.Container.Items != null)
            {
                foreach (ChartGroupBase group in chart.Background.Container.Items)
                {
                    if (group != null && group.Children != null)
                    {
                        foreach (PlotAreaModel pnt in group.Children)
                        {
                            CollectShapeItems(pnt, deps);
                        }
                    }
                }
            }
            if (chart.Background.Fill != null)
            {
                CollectBlipFromShape(chart.Background.Fill.Transform, deps);
            }
            if (chart.Background.Line != null)
            {
                CollectBlipFromShape(chart.Background.Line.Transform, deps);
            }
            if (chart.Background.Shadow != null)
            {
                CollectBlipFromShape(chart.Background.Shadow.Transform, deps);
            }
            if (chart.Background.Container.Style != null)
            {
                CollectBlipFromShape(chart.Background.Container.Style.Transform, deps);
            }
            // Style items are added last, so including them leaves the positions of the earlier
            // items unchanged.
            if (includeStyle)
            {
                if (chart.ChartArea != null)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.ChartStyle, chart.ChartArea));
                }
                if (chart.ColorScheme != null)
                {
                    deps.Add(new DrawingRelation(ChartPartKind.ChartColorStyle, chart.ColorScheme));
                }
            }
            return deps;
        }

        /// <summary>
        /// Collects image fills from a plot-area child: its fill, each chart group's transform and
        /// line, the frame and each of its children, and the layout.
        /// </summary>
        private static void CollectShapeItems(PlotAreaModel point, List<DrawingRelation> deps)
        {
            CollectBlipFromShape(point.Fill, deps);
            foreach (ComplexShape bub in point.ChartGroups)
            {
                CollectBlipFromShape(bub.Transform, deps);
                if (bub.Line != null)
                {
                    CollectBlipFromShape(bub.Line.Transform, deps);
                }
            }
            if (point.Frame != null)
            {
                CollectBlipFromShape(point.Frame.Transform, deps);
                foreach (Drawing.OOModels.GroupShape item in point.Frame.Children)
                {
                    CollectBlipFromShape(item.Transform, deps);
                }
            }
            if (point.Layout != null)
            {
                CollectBlipFromShape(point.Layout.Transform, deps);
            }
        }

        /// <summary>
        /// Adds the title's image fill and the image fills found in its outline and in its position
        /// font.
        /// </summary>
        private static void CollectSeriesItems(DataSeries title, List<DrawingRelation> deps)
        {
            CollectBlipFromShape(title.Transform, deps);
            CollectImageFillItems(title.Outline, deps);
            if (title.Position != null)
            {
                CollectImageFillItems(title.Position.Font, deps);
            }
        }

        /// <summary>
        /// Adds a label's image fill and the image fills in its shadow container.
        /// </summary>
        private static void CollectLabelItems(SeriesFormatDetail label, List<DrawingRelation> deps)
        {
            CollectBlipFromShape(label.Style, deps);
            CollectImageFillItems(label.Shadow, deps);
        }

        /// <summary>
        /// Tolerates a null or empty container. For each layer whose primary target is set, that
        /// target is checked for an image fill.
        /// </summary>
        private static void CollectImageFillItems(ShapeContainer rich, List<DrawingRelation> deps)
        {
            if (rich != null && rich.Items != null && rich.Items.Count > 0)
            {
                foreach (ShapeLayers p in rich.Items)
                {
                    if (p.PrimaryLayer != null && p.PrimaryLayer.Target != null)
                    {
                        CollectBlipFromPicture(p.PrimaryLayer.Target, deps);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the five static fields to null. WriteSheetDrawing calls this before it processes
        /// any sheet.
        /// </summary>
        public static void ResetThreadLists()
        {
            DrawingPartNames = null;
            ChartPartNames = null;
            SharedStringList = null;
            ColorStylePartNames = null;
            ChartStylePartNames = null;
        }
    }
}
