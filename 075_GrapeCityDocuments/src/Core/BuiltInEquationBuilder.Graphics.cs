/*
 * Converts Office Open XML drawing markup (a:graphic, plus the Word 2010 shape, group, canvas,
 * picture and ink content-part elements inside it) to and from the document model's shape objects.
 * Reading goes down by element local name: ReadGraphicIntoShape hands each graphicData child to
 * DispatchGraphicChild, which routes it to the Read method for its kind. Children that no switch
 * recognizes fall through to ConvertElement. Writing goes the other way: BuildGraphic picks a
 * Create method from the shape's ContentKind, and each one wraps its content in a new graphicData
 * with the matching URI, while groups and canvases recurse through BuildShapeElement for their
 * children. Parts the model does not interpret, such as extension lists and locks, are kept as
 * cloned copies when read and cloned back out when written.
 */
using DocumentFormat.OpenXml;
using GrapeCity.Documents.Word;
using System.Globalization;
using A = DocumentFormat.OpenXml.Drawing;
using DSP = DocumentFormat.OpenXml.Office2010.Word.DrawingShape;
using DW = DocumentFormat.OpenXml.Office2010.Word;
using WPG = DocumentFormat.OpenXml.Office2010.Word.DrawingGroup;
using WPC = DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas;
using WP14 = DocumentFormat.OpenXml.Office2010.Word.Drawing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using CDPZ = DocumentFormat.OpenXml.Office2010.Drawing;
using GcShape = GrapeCity.Documents.Word.Shape;
using GcPicture = GrapeCity.Documents.Word.Picture;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Copies the wp14 relative-width anchor and percentage onto width, and a null element
        /// leaves width untouched. The ObjectId cast is a plain numeric enum conversion, so it
        /// relies on both enums keeping the same underlying values.
        /// </summary>
        private void ReadRelativeWidth(WP14.RelativeWidth relativeWidth, ShapeWidth width)
        {
            if (relativeWidth == null) return;

            if (relativeWidth.ObjectId != null)
                width.RelativeTo = (GrapeCity.Documents.Word.SizeRelativeHorizontally)(relativeWidth.ObjectId.Value);
            if (relativeWidth.PercentageWidth != null)
            {
                // The percentage is re-parsed from its text as an integer. A value of 0 is treated
                // as unset and leaves width.Relative unchanged.
                var rpw=new Int32Value { InnerText = relativeWidth.PercentageWidth.InnerText };
                if (rpw.Value != 0)
                    width.Relative = ThousandthsToUnits(rpw.Value);
            }
        }
        /// <summary>
        /// Does the reverse of ReadRelativeWidth. When RelativeTo is None it returns null, so no
        /// relative-width element is written at all. Otherwise it casts the anchor enum back
        /// numerically and converts Relative with UnitsToThousandths.
        /// </summary>
        private WP14.RelativeWidth CreateRelativeWidth(ShapeWidth width)
        {
            if (width.RelativeTo == SizeRelativeHorizontally.None)
                return null;
            var rw = new WP14.RelativeWidth();
            rw.ObjectId = (DocumentFormat.OpenXml.Office2010.Word.Drawing.SizeRelativeHorizontallyValues)(width.RelativeTo);
            var b= UnitsToThousandths(width.Relative);
            // The invariant culture keeps the written number independent of the current thread's
            // culture settings.
            rw.PercentageWidth = new WP14.PercentageWidth(b.ToString(CultureInfo.InvariantCulture));
            return rw;
        }

        /// <summary>
        /// Returns at once on a null graphic. Every child element is then passed to
        /// ReadGraphicElement, which only acts on graphicData.
        /// </summary>
        private void ReadGraphicIntoShape(A.Graphic graphic,ShapeBase shape)
        {
            if (graphic == null)
                return;
            // Uses an exact type test rather than "is", so subclasses such as shapes, pictures and
            // groups do not store the raw graphic. Only a plain ShapeBase keeps the full clone,
            // which the default branch of BuildGraphic clones back out on write.
            if (shape.GetType() == typeof(ShapeBase))
                shape.Graphic = new AdjustValueCollection(graphic.CloneNode(true));
            foreach (var item in graphic.Elements())
            {
                ReadGraphicElement(item, shape);
            }
        }

        /// <summary>
        /// Chooses the builder from ContentKind and casts the shape to the type that builder
        /// expects.
        /// </summary>
        private A.Graphic BuildGraphic(ShapeBase shape)
        {
            switch (shape.ContentKind)
            {
                case ContentKind.Picture2:
                    return CreatePictureGraphic(shape as GcPicture);
                case ContentKind.Shape2:
                    return CreateShapeGraphic(shape as GcShape);
                case ContentKind.Group2:
                    return CreateGroupGraphic(shape as GroupShape);
                case ContentKind.Canvas:
                    return CreateCanvasGraphic(shape as CanvasShape);
                case ContentKind.Ink:
                    return CreateInkGraphic(shape as InkShape);
                case ContentKind.GraphicFrame2:
                default:
                    // GraphicFrame2 and any unlisted kind write a clone of the stored graphic.
                    // When nothing was stored, the null-conditional makes the result null.
                    return (A.Graphic)shape.Graphic?.Clone().Element;
            }
        }

        private A.Graphic CreateShapeGraphic(GcShape shape)
        {
            var graphic=new A.Graphic();
            var graphicData=graphic.GraphicData=new A.GraphicData();
            // The URI tells readers which element graphicData carries, here a wps shape; each
            // Create method below pairs its URI with the child it appends.
            graphicData.Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingShape";
            graphicData.AppendChild(CreateWordprocessingShape(shape));
            return graphic;
        }

        private A.Graphic CreatePictureGraphic(GcPicture picture)
        {
            var graphic = new A.Graphic();
            var graphicData = graphic.GraphicData = new A.GraphicData();
            graphicData.Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture";
            // Without image data the pic element is skipped, and the graphicData is written with
            // only its URI.
            if (picture.ImageData.HasImage)
            {
                CreatePicture(graphicData, picture);
            }
            return graphic;
        }

        private A.Graphic CreateGroupGraphic(GroupShape group)
        {
            var graphic = new A.Graphic();
            var graphicData = graphic.GraphicData = new A.GraphicData();
            graphicData.Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup";
            // Instantiates the generic builder with the top-level wgp element type.
            graphicData.AppendChild(CreateWordprocessingGroup<WPG.WordprocessingGroup>(group));
            return graphic;
        }
        private A.Graphic CreateCanvasGraphic(CanvasShape canvas)
        {
            var graphic = new A.Graphic();
            var graphicData = graphic.GraphicData = new A.GraphicData();
            graphicData.Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas";
            graphicData.AppendChild(CreateWordprocessingCanvas(canvas));
            return graphic;
        }
        private A.Graphic CreateInkGraphic(InkShape ink)
        {
            var graphic = new A.Graphic();
            var graphicData = graphic.GraphicData = new A.GraphicData();
            graphicData.Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingInk";
            // The ink's content is not inlined. The content part refers to it by relationship id,
            // which is supplied in CreateContentPart.
            graphicData.AppendChild(CreateContentPart(ink));
            return graphic;
        }

        /// <summary>
        /// Only graphicData is interpreted. Any other child of a:graphic is ignored here, although
        /// a plain ShapeBase still holds it in its cloned Graphic.
        /// </summary>
        private void ReadGraphicElement(OpenXmlElement element, ShapeBase shape)
        {
            switch (element.LocalName)
            {
                case "graphicData":
                    ReadGraphicDataChildren(element as A.GraphicData, shape);
                    break;
                default:
                    break;
            }
        }

        private void ReadGraphicDataChildren(A.GraphicData graphicData, ShapeBase shape)
        {
            if (graphicData == null)
                return;
            foreach (var item in graphicData.Elements())
            {
                DispatchGraphicChild(item, shape);
            }
        }

        /// <summary>
        /// Matching uses the local name only, not the namespace. The target shape is cast with "as"
        /// to the model type that matches the element. Unrecognized children are skipped.
        /// </summary>
        private void DispatchGraphicChild(OpenXmlElement element, ShapeBase shape)
        {
            switch (element.LocalName)
            {
                case "pic":
                    ApplyPictureElements(element as PIC.Picture, shape as GcPicture);
                    break;
                case "wsp":
                    ReadWordprocessingShape(element as DSP.WordprocessingShape, shape as GcShape);
                    break;
                case "wgp":
                    ReadWordprocessingGroup(element as WPG.WordprocessingGroup, shape as GroupShape);
                    break;
                case "wpc":
                    ReadWordprocessingCanvas(element as WPC.WordprocessingCanvas, shape as CanvasShape);
                    break;
                case "contentPart":
                    ReadContentPart(element as DW.ContentPart, shape as InkShape);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads every child first, then the NormalEastAsianFlow attribute. If the attribute is
        /// absent, the current TextBodyFormat value stays as it is.
        /// </summary>
        private void ReadWordprocessingShape(DSP.WordprocessingShape wordprocessingShape, GcShape shape)
        {
            if (wordprocessingShape == null)
                return;
            foreach (var item in wordprocessingShape.Elements())
            {
                ReadShapeChild(item, shape);
            }
            if(wordprocessingShape.NormalEastAsianFlow!= null)
            {
                shape.TextBodyFormat.NormalEastAsianFlow = wordprocessingShape.NormalEastAsianFlow.Value;
            }
        }

        /// <summary>
        /// Appends children in the wps:wsp schema order: cNvPr, then cNvSpPr or cNvCnPr, spPr,
        /// style, extLst, text box content and bodyPr. Moving an append would produce out-of-order
        /// markup.
        /// </summary>
        private DSP.WordprocessingShape CreateWordprocessingShape(GcShape shape)
        {
            var wordprocessingShape = new DSP.WordprocessingShape();
            // Only true is written. False leaves the attribute out.
            if (shape.TextBodyFormat.NormalEastAsianFlow)
            {
                wordprocessingShape.NormalEastAsianFlow = true;
            }
            // cNvPr is written here only for a shape nested in another ShapeBase, such as a group
            // or canvas member. For other shapes it is omitted from the wsp element.
            if (shape.ParentContent is ShapeBase)
                wordprocessingShape.NonVisualDrawingProperties =
                    BuildNonVisualProperties<DSP.NonVisualDrawingProperties>(shape);
            // A stored connector element, cloned from markup read by ReadShapeChild, is written in
            // place of cNvSpPr, because the two are alternatives at this position.
            if (shape.ConnectorProperties != null)
                wordprocessingShape.AppendChild((DSP.NonVisualConnectorProperties)shape.ConnectorProperties.Clone().Element);
            else
            {
                var nonVisualDrawingShapeProperties = wordprocessingShape.AppendChild(new DSP.NonVisualDrawingShapeProperties());
                // Either kind of text frame marks the shape as a text box.
                if (shape.TextFrame != null || shape.LinkedTextFrame != null)
                {
                    nonVisualDrawingShapeProperties.TextBox = true;
                }
                nonVisualDrawingShapeProperties.ExtensionList = (A.ExtensionList)shape.DrawingShapeExtensionList?.Clone().Element;
                nonVisualDrawingShapeProperties.ShapeLocks = (A.ShapeLocks)shape.ShapeLocks?.Clone().Element;
            }

            wordprocessingShape.AppendChild(CreateShapeProperties<DSP.ShapeProperties>(shape));
            IShapeFormat shapeFormat = shape;
            // The style element is written only when the shape's IShapeFormat reports IsClosed.
            if (shapeFormat != null && shapeFormat.IsClosed)
                wordprocessingShape.AppendChild(CreateShapeStyle<DSP.ShapeStyle>(shape.Style));
            wordprocessingShape.AppendChild((DSP.OfficeArtExtensionList)shape.OfficeArtExtensionList?.Clone().Element);
            // A linked text frame wins over a local one, so at most one text content element is
            // written.
            if (shape.LinkedTextFrame != null)
                ConvertContent(wordprocessingShape, shape.LinkedTextFrame);
            else if (shape.TextFrame != null)
                ConvertContent(wordprocessingShape, shape.TextFrame);
            // Appended last, because bodyPr closes the wsp element in the schema.
            wordprocessingShape.AppendChild(WriteTextBodyProperties(shape.TextBodyFormat));
            return wordprocessingShape;
        }

        /// <summary>
        /// cNvCnPr and extLst are not interpreted; they are stored as cloned nodes so they can be
        /// written back unchanged. Any other child, including text box content, goes to
        /// ConvertElement with this shape as parent and its body.
        /// </summary>
        private void ReadShapeChild(OpenXmlElement element, GcShape shape)
        {
            switch (element.LocalName)
            {
                case "spPr":
                    ApplyShapeProperties(element as DSP.ShapeProperties, shape);
                    break;
                case "bodyPr":
                    ReadTextBodyProperties(element as DSP.TextBodyProperties, shape.TextBodyFormat);
                    break;
                case "cNvSpPr":
                    ApplyShapeDrawingProperties(element as DSP.NonVisualDrawingShapeProperties, shape);
                    break;
                case "cNvPr":
                    ApplyNonVisualDrawingProperties(element as DSP.NonVisualDrawingProperties, shape);
                    break;
                case "cNvCnPr":
                    shape.ConnectorProperties = new AdjustValueCollection(element.CloneNode(true));
                    break;
                case "extLst":
                    shape.OfficeArtExtensionList = new AdjustValueCollection(element.CloneNode(true));
                    break;
                case "style":
                    ApplyShapeStyle(element as DSP.ShapeStyle, shape.Style);
                    break;
                default:
                    ConvertElement(element, shape, shape.ParentBody);
                    break;
            }
        }

        /// <summary>
        /// Accepts the base WordprocessingGroupType rather than only the wgp element class, and
        /// returns on null input.
        /// </summary>
        private void ReadWordprocessingGroup(WPG.WordprocessingGroupType wordprocessingGroup, GroupShape group)
        {
            if (wordprocessingGroup == null)
                return;
            foreach (var item in wordprocessingGroup.Elements())
            {
                ReadGroupChild(item, group);
            }
        }

        /// <summary>
        /// Builds cNvPr (only for nested groups), cNvGrpSpPr with cloned extension list and locks,
        /// grpSpPr, then one element per child through BuildShapeElement, and finally extLst.
        /// Nested groups are built by that recursion. The new() constraint lets the same code
        /// create any WordprocessingGroupType subclass.
        /// </summary>
        private T CreateWordprocessingGroup<T>(GroupShape group) where T : WPG.WordprocessingGroupType,new()
        {
            var wordprocessingGroup = new T();
            if (group.ParentContent is ShapeBase)
                wordprocessingGroup.NonVisualDrawingProperties =
                    BuildNonVisualProperties<WPG.NonVisualDrawingProperties>(group);
            var nonVisualGroupDrawingShapeProperties=wordprocessingGroup.AppendChild(new WPG.NonVisualGroupDrawingShapeProperties());
            nonVisualGroupDrawingShapeProperties.NonVisualGroupDrawingShapePropsExtensionList= 
                (A.NonVisualGroupDrawingShapePropsExtensionList)group.NonVisualGroupDrawingShapePropsExtensionList?.Clone().Element;
            nonVisualGroupDrawingShapeProperties.GroupShapeLocks = (A.GroupShapeLocks)group.GroupShapeLocks?.Clone().Element;

            wordprocessingGroup.GroupShapeProperties = CreateGroupShapeProperties(group);

            foreach (var item in group.Children)
            {
                // Each child is passed as ShapeBase, and BuildShapeElement appends whatever it
                // builds into this group element.
                BuildShapeElement(wordprocessingGroup, item as ShapeBase);
            }

            // The extension list must come after all member shapes, so it is appended after the
            // loop.
            wordprocessingGroup.AppendChild((WPG.OfficeArtExtensionList)group.OfficeArtExtensionList?.Clone().Element);
            return wordprocessingGroup;
        }

        /// <summary>
        /// Group properties, drawing properties and cNvPr are applied to the group, and extLst is
        /// kept as a clone. Member shapes and nested groups are not listed, so they reach
        /// ConvertElement with the group as parent.
        /// </summary>
        private void ReadGroupChild(OpenXmlElement element, GroupShape group)
        {
            switch (element.LocalName)
            {
                case "grpSpPr":
                    ApplyGroupShapeProperties(element as WPG.GroupShapeProperties, group);
                    break;
                case "cNvGrpSpPr":
                    ApplyGroupDrawingProperties(element as WPG.NonVisualGroupDrawingShapeProperties, group);
                    break;
                case "cNvPr":
                    ApplyNonVisualDrawingProperties(element as WPG.NonVisualDrawingProperties, group);
                    break;
                case "extLst":
                    group.OfficeArtExtensionList = new AdjustValueCollection(element.CloneNode(true));
                    break;
                default:
                    ConvertElement(element, group, group.ParentBody);
                    break;
            }
        }

        /// <summary>
        /// Returns on null input, otherwise reads each canvas child in document order.
        /// </summary>
        private void ReadWordprocessingCanvas(WPC.WordprocessingCanvas wordprocessingCanvas, CanvasShape canvas)
        {
            if (wordprocessingCanvas == null) return;
            foreach (var item in wordprocessingCanvas.Elements())
            {
                ReadCanvasChild(item, canvas);
            }
        }

        /// <summary>
        /// Writes bg and whole first, then each child shape, then extLst, following the canvas
        /// schema order.
        /// </summary>
        private WPC.WordprocessingCanvas CreateWordprocessingCanvas(CanvasShape canvas)
        {
            var wordprocessingCanvas = new WPC.WordprocessingCanvas();
            wordprocessingCanvas.BackgroundFormatting = CreateBackgroundFormatting(canvas);
            wordprocessingCanvas.WholeFormatting = CreateWholeFormatting(canvas);

            foreach (var item in canvas.Children)
            {
                BuildShapeElement(wordprocessingCanvas, item as ShapeBase);
            }
            wordprocessingCanvas.AppendChild(
                (WPC.OfficeArtExtensionList)canvas.OfficeArtExtensionList?.Clone().Element);
            return wordprocessingCanvas;
        }

        /// <summary>
        /// Unlike ReadGroupChild, a group on a canvas is handled here directly. InsertGroup
        /// attaches it under the canvas. Other members go to ConvertElement.
        /// </summary>
        private void ReadCanvasChild(OpenXmlElement element, CanvasShape canvas)
        {
            switch (element.LocalName)
            {
                case "bg":
                    ApplyBackgroundFormatting(element as WPC.BackgroundFormatting, canvas);
                    break;
                case "whole":
                    ApplyWholeFormatting(element as WPC.WholeFormatting, canvas);
                    break;
                case "extLst":
                    canvas.OfficeArtExtensionList = new AdjustValueCollection(element.CloneNode(true));
                    break;
                case "wgp":
                    InsertGroup(element as WPG.WordprocessingGroup, canvas, canvas.ParentBody);
                    break;
                default:
                    ConvertElement(element, canvas, canvas.ParentBody);
                    break;
            }
        }

        /// <summary>
        /// Each attribute is copied only when present, so absent ones keep the ink's current
        /// values. BlackWhiteMode is converted by a numeric enum cast, just as in
        /// ReadRelativeWidth.
        /// </summary>
        private void ReadContentPart(DW.ContentPart contentPart, InkShape ink)
        {
            if (contentPart == null) return;
            if(contentPart.RelationshipId != null)
            {
                ink.ContentPartId = contentPart.RelationshipId.Value;
            }
            if(contentPart.BlackWhiteMode != null)
            {
                ink.BlackWhiteMode = (GrapeCity.Documents.Word.BlackWhiteMode)(contentPart.BlackWhiteMode.Value);
            }
            if(contentPart.Transform2D != null)
            {
                ApplyTransform(contentPart.Transform2D, ink);
            }
            ApplyInkShapeProperties(contentPart.WordNonVisualContentPartShapeProperties,ink);
            if (contentPart.OfficeArtExtensionList != null)
                ink.OfficeArtExtensionList = new AdjustValueCollection(contentPart.OfficeArtExtensionList.CloneNode(true));
        }

        /// <summary>
        /// Returns null when FindAncestor finds nothing. The relationship id written is the
        /// ExplicitId of that ancestor, not ink.ContentPartId.
        /// </summary>
        private DW.ContentPart CreateContentPart(InkShape ink)
        {
            var ci = ink.FindAncestor();
            if (ci == null)
                return null;

            DW.ContentPart reall=new DW.ContentPart
            {
                RelationshipId = ci.ExplicitId,
                BlackWhiteMode = (DocumentFormat.OpenXml.Drawing.BlackWhiteModeValues)(ink.BlackWhiteMode),
                Transform2D = CreateTransform<DW.Transform2D>(ink),
                WordNonVisualContentPartShapeProperties = new DW.WordNonVisualContentPartShapeProperties
                {
                    NonVisualDrawingProperties = 
                    ink.ParentContent is ShapeBase?BuildNonVisualProperties<DW.NonVisualDrawingProperties>(ink):null,
                    NonVisualInkContentPartProperties = new DW.NonVisualInkContentPartProperties
                    {
                        IsComment = !ink.IsComment? (BooleanValue)ink.IsComment:null,
                        ContentPartLocks = (CDPZ.ContentPartLocks)ink.ContentPartLocks?.Clone().Element,
                        OfficeArtExtensionList = (CDPZ.OfficeArtExtensionList)ink.NonVisualInkContentPartPropertiesExtensionList?.Clone().Element
                    }
                },
                OfficeArtExtensionList= (DW.OfficeArtExtensionList)ink.OfficeArtExtensionList?.Clone().Element
            };
            return reall;
        }
        

        /// <summary>
        /// The new object is inserted under parent before any markup is read. Copying stays true only
        /// while the markup is applied, and the same pattern is repeated in the Insert methods
        /// below.
        /// </summary>
        private GcShape InsertShape(DSP.WordprocessingShape wordprocessingShape, ContentObject parent, Body body, InsertLocation? location=null)
        {
            // The shape needs its body at construction, and it is attached to parent before
            // reading, so the readers below see it already in place.
            GcShape ret = new GcShape(body);
            ret.Insert(parent, location);
            ret.Copying = true;
            ReadWordprocessingShape(wordprocessingShape, ret);
            ret.Copying = false;
            return ret;
        }

        private GcPicture InsertPicture(PIC.Picture picture, ContentObject parent, Body body, InsertLocation? location=null)
        {
            // Same order as InsertShape: create with the body, insert under parent, then apply the
            // pic markup while Copying is true.
            GcPicture ret = new GcPicture(body);
            ret.Insert(parent, location);
            ret.Copying = true;
            ApplyPictureElements(picture, ret);
            ret.Copying = false;
            return ret;
        }
        
        private GroupShape InsertGroup(WPG.WordprocessingGroupType wordprocessingGroup, ContentObject parent, Body body, InsertLocation? location=null)
        {
            // Inserting the group before reading lets ConvertElement attach member shapes under a
            // group that already has a parent.
            GroupShape ret =new GroupShape(body);
            ret.Insert(parent, location);
            ret.Copying = true;
            ReadWordprocessingGroup(wordprocessingGroup, ret);
            ret.Copying = false;
            return ret;
        }

        private InkShape InsertInk(DW.ContentPart contentPart,ContentObject parent,Body body, InsertLocation? location = null)
        {
            // Same create, insert, then read sequence, applied to an ink content part.
            InkShape ret = new InkShape(body);
            ret.Insert(parent, location);
            ret.Copying = true;
            ReadContentPart(contentPart, ret);
            ret.Copying = false;
            return ret;
        }

        /// <summary>
        /// Used for graphic frames with no specific model type. The result is a plain ShapeBase,
        /// which ReadShapeBaseProperties fills from the raw element.
        /// </summary>
        private ShapeBase InsertShapeBase(OpenXmlElement element, ContentObject parent, Body body, InsertLocation? location = null)
        {
            ShapeBase ret = new ShapeBase(body);
            ret.Insert(parent, location);
            ret.Copying = true;
            ReadShapeBaseProperties(element, ret);
            ret.Copying = false;
            return ret;
        }

        /// <summary>
        /// The whole element is cloned into GraphicFrame first, so RefreshGraphicProperties can
        /// later write it back. Of its direct children, only xfrm and cNvPr are interpreted;
        /// everything else is kept only inside the clone.
        /// </summary>
        private void ReadShapeBaseProperties(OpenXmlElement element, ShapeBase shape)
        {
            if (element == null)
                return;
            shape.GraphicFrame = new AdjustValueCollection(element.CloneNode(true));
            foreach (var item in element)
            {
                switch (item.LocalName)
                {
                    case "xfrm":
                        ApplyTransform(item as WPG.Transform2D, shape);
                        break;
                    case "cNvPr":
                        ApplyNonVisualDrawingProperties(item as WPG.NonVisualDrawingProperties, shape);
                        break;
                }
            }
        }

        /// <summary>
        /// Starts from a clone of the stored frame and swaps in a freshly built xfrm and cNvPr.
        /// Position, size and naming changes made in the model are therefore written, while all
        /// other content stays as it was read.
        /// </summary>
        private T RefreshGraphicProperties<T>(ShapeBase shape) where T:OpenXmlElement,new()
        {
            var ret = (T)shape.GraphicFrame.Clone().Element;
            ret.ReplaceChild(CreateTransform<WPG.Transform2D>(shape), ret.GetFirstChild<WPG.Transform2D> ());
            ret.ReplaceChild(BuildNonVisualProperties<WPG.NonVisualDrawingProperties>(shape),ret.GetFirstChild<WPG.NonVisualDrawingProperties>());
            return ret;
        }
    }
}
