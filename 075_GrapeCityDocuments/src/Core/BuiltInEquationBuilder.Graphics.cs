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
        private void ReadRelativeWidth(WP14.RelativeWidth a, ShapeWidth b)
        {
            if (a == null) return;

            if (a.ObjectId != null)
                b.RelativeTo = (GrapeCity.Documents.Word.SizeRelativeHorizontally)(a.ObjectId.Value);
            if (a.PercentageWidth != null)
            {
                // The percentage is re-parsed from its text as an integer. A value of 0 is treated
                // as unset and leaves b.Relative unchanged.
                var rpw=new Int32Value { InnerText = a.PercentageWidth.InnerText };
                if (rpw.Value != 0)
                    b.Relative = ThousandthsToUnits(rpw.Value);
            }
        }
        private WP14.RelativeWidth CreateRelativeWidth(ShapeWidth a)
        {
            // With no reference object no element is produced, so the caller omits relative sizing
            // entirely.
            if (a.RelativeTo == SizeRelativeHorizontally.None)
                return null;
            var rw = new WP14.RelativeWidth();
            rw.ObjectId = (DocumentFormat.OpenXml.Office2010.Word.Drawing.SizeRelativeHorizontallyValues)(a.RelativeTo);
            var b= UnitsToThousandths(a.Relative);
            // Invariant culture keeps the number free of locale-specific separators in the XML.
            rw.PercentageWidth = new WP14.PercentageWidth(b.ToString(CultureInfo.InvariantCulture));
            return rw;
        }

        private void ReadGraphicIntoShape(A.Graphic a,ShapeBase b)
        {
            if (a == null)
                return;
            // Only an object whose runtime type is exactly ShapeBase keeps a deep clone of the
            // whole graphic. Subclasses are rebuilt from their model by BuildGraphic, so they
            // don't need the clone. A plain ShapeBase is written back from this clone through the
            // default branch there.
            if (b.GetType() == typeof(ShapeBase))
                b.Graphic = new AdjustValueCollection(a.CloneNode(true));
            foreach (var item in a.Elements())
            {
                ReadGraphicElement(item, b);
            }
        }

        private A.Graphic BuildGraphic(ShapeBase a)
        {
            switch (a.ContentKind)
            {
                case ContentKind.Picture2:
                    return CreatePictureGraphic(a as GcPicture);
                case ContentKind.Shape2:
                    return CreateShapeGraphic(a as GcShape);
                case ContentKind.Group2:
                    return CreateGroupGraphic(a as GroupShape);
                case ContentKind.Canvas:
                    return CreateCanvasGraphic(a as CanvasShape);
                case ContentKind.Ink:
                    return CreateInkGraphic(a as InkShape);
                case ContentKind.GraphicFrame2:
                default:
                    // Graphic frames and unknown kinds are written from the stored clone. The
                    // result is null when nothing was stored.
                    return (A.Graphic)a.Graphic?.Clone().Element;
            }
        }

        private A.Graphic CreateShapeGraphic(GcShape a)
        {
            var graphic=new A.Graphic();
            var graphicData=graphic.GraphicData=new A.GraphicData();
            // Readers dispatch on this URI, so it must match the child element appended below.
            graphicData.Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingShape";
            graphicData.AppendChild(CreateWordprocessingShape(a));
            return graphic;
        }

        private A.Graphic CreatePictureGraphic(GcPicture a)
        {
            var graphic = new A.Graphic();
            var graphicData = graphic.GraphicData = new A.GraphicData();
            graphicData.Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture";
            // A picture with no image data still gets a graphicData with the picture URI, but no
            // pic child.
            if (a.ImageData.HasImage)
            {
                CreatePicture(graphicData, a);
            }
            return graphic;
        }

        private A.Graphic CreateGroupGraphic(GroupShape a)
        {
            var graphic = new A.Graphic();
            var graphicData = graphic.GraphicData = new A.GraphicData();
            graphicData.Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup";
            graphicData.AppendChild(CreateWordprocessingGroup<WPG.WordprocessingGroup>(a));
            return graphic;
        }
        private A.Graphic CreateCanvasGraphic(CanvasShape a)
        {
            var graphic = new A.Graphic();
            var graphicData = graphic.GraphicData = new A.GraphicData();
            graphicData.Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas";
            graphicData.AppendChild(CreateWordprocessingCanvas(a));
            return graphic;
        }
        private A.Graphic CreateInkGraphic(InkShape a)
        {
            var graphic = new A.Graphic();
            var graphicData = graphic.GraphicData = new A.GraphicData();
            graphicData.Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingInk";
            graphicData.AppendChild(CreateContentPart(a));
            return graphic;
        }

        private void ReadGraphicElement(OpenXmlElement a, ShapeBase b)
        {
            // Only graphicData is interpreted; other children of the graphic are ignored when
            // reading.
            switch (a.LocalName)
            {
                case "graphicData":
                    ReadGraphicDataChildren(a as A.GraphicData, b);
                    break;
                default:
                    break;
            }
        }

        private void ReadGraphicDataChildren(A.GraphicData a, ShapeBase b)
        {
            if (a == null)
                return;
            foreach (var item in a.Elements())
            {
                DispatchGraphicChild(item, b);
            }
        }

        private void DispatchGraphicChild(OpenXmlElement a, ShapeBase b)
        {
            // Dispatch is by local name only, and the namespace is not checked. If the model
            // object is of a different type, the cast yields null.
            switch (a.LocalName)
            {
                case "pic":
                    ApplyPictureElements(a as PIC.Picture, b as GcPicture);
                    break;
                case "wsp":
                    ReadWordprocessingShape(a as DSP.WordprocessingShape, b as GcShape);
                    break;
                case "wgp":
                    ReadWordprocessingGroup(a as WPG.WordprocessingGroup, b as GroupShape);
                    break;
                case "wpc":
                    ReadWordprocessingCanvas(a as WPC.WordprocessingCanvas, b as CanvasShape);
                    break;
                case "contentPart":
                    ReadContentPart(a as DW.ContentPart, b as InkShape);
                    break;
                default:
                    break;
            }
        }

        private void ReadWordprocessingShape(DSP.WordprocessingShape a, GcShape b)
        {
            if (a == null)
                return;
            foreach (var item in a.Elements())
            {
                ReadShapeChild(item, b);
            }
            // Read after the children so that a value from the attribute always wins over anything
            // the child handlers set.
            if(a.NormalEastAsianFlow!= null)
            {
                b.TextBodyFormat.NormalEastAsianFlow = a.NormalEastAsianFlow.Value;
            }
        }

        private DSP.WordprocessingShape CreateWordprocessingShape(GcShape a)
        {
            var wordprocessingShape = new DSP.WordprocessingShape();
            // The attribute is written only when true; false leaves it absent.
            if (a.TextBodyFormat.NormalEastAsianFlow)
            {
                wordprocessingShape.NormalEastAsianFlow = true;
            }
            // cNvPr is emitted here only for shapes nested inside another ShapeBase, such as a
            // group or canvas member. Otherwise the shape gets no cNvPr from this method.
            if (a.ParentContent is ShapeBase)
                wordprocessingShape.NonVisualDrawingProperties =
                    BuildNonVisualProperties<DSP.NonVisualDrawingProperties>(a);
            // Connector and plain-shape non-visual properties are mutually exclusive. A
            // connector's cNvCnPr is written back verbatim, and no cNvSpPr is built for it.
            if (a.ConnectorProperties != null)
                wordprocessingShape.AppendChild((DSP.NonVisualConnectorProperties)a.ConnectorProperties.Clone().Element);
            else
            {
                var nonVisualDrawingShapeProperties = wordprocessingShape.AppendChild(new DSP.NonVisualDrawingShapeProperties());
                if (a.TextFrame != null || a.LinkedTextFrame != null)
                {
                    nonVisualDrawingShapeProperties.TextBox = true;
                }
                nonVisualDrawingShapeProperties.ExtensionList = (A.ExtensionList)a.DrawingShapeExtensionList?.Clone().Element;
                nonVisualDrawingShapeProperties.ShapeLocks = (A.ShapeLocks)a.ShapeLocks?.Clone().Element;
            }

            // Children are appended in schema order: cNvPr, cNvSpPr or cNvCnPr, spPr, style,
            // extLst, text box content, then bodyPr. Reordering these calls changes the element
            // order in the output.
            wordprocessingShape.AppendChild(CreateShapeProperties<DSP.ShapeProperties>(a));
            IShapeFormat shapeFormat = a;
            // A shape style is written only for closed shapes.
            if (shapeFormat != null && shapeFormat.IsClosed)
                wordprocessingShape.AppendChild(CreateShapeStyle<DSP.ShapeStyle>(a.Style));
            wordprocessingShape.AppendChild((DSP.OfficeArtExtensionList)a.OfficeArtExtensionList?.Clone().Element);
            // A linked text frame takes precedence when both frames are set.
            if (a.LinkedTextFrame != null)
                ConvertContent(wordprocessingShape, a.LinkedTextFrame);
            else if (a.TextFrame != null)
                ConvertContent(wordprocessingShape, a.TextFrame);
            wordprocessingShape.AppendChild(WriteTextBodyProperties(a.TextBodyFormat));
            return wordprocessingShape;
        }

        private void ReadShapeChild(OpenXmlElement a, GcShape b)
        {
            switch (a.LocalName)
            {
                case "spPr":
                    ApplyShapeProperties(a as DSP.ShapeProperties, b);
                    break;
                case "bodyPr":
                    ReadTextBodyProperties(a as DSP.TextBodyProperties, b.TextBodyFormat);
                    break;
                case "cNvSpPr":
                    ApplyShapeDrawingProperties(a as DSP.NonVisualDrawingShapeProperties, b);
                    break;
                case "cNvPr":
                    ApplyNonVisualDrawingProperties(a as DSP.NonVisualDrawingProperties, b);
                    break;
                case "cNvCnPr":
                    // Connector properties are kept verbatim; they are not mapped onto the model.
                    b.ConnectorProperties = new AdjustValueCollection(a.CloneNode(true));
                    break;
                case "extLst":
                    b.OfficeArtExtensionList = new AdjustValueCollection(a.CloneNode(true));
                    break;
                case "style":
                    ApplyShapeStyle(a as DSP.ShapeStyle, b.Style);
                    break;
                default:
                    // Any child not handled above, including text box content, is passed to the
                    // general converter with the shape as parent.
                    ConvertElement(a, b, b.ParentBody);
                    break;
            }
        }

        private void ReadWordprocessingGroup(WPG.WordprocessingGroupType a, GroupShape b)
        {
            if (a == null)
                return;
            foreach (var item in a.Elements())
            {
                ReadGroupChild(item, b);
            }
        }

        /// <summary>
        /// Generic so the same writer can build any WordprocessingGroupType element, such as a
        /// top-level group or a nested one.
        /// </summary>
        private T CreateWordprocessingGroup<T>(GroupShape a) where T : WPG.WordprocessingGroupType,new()
        {
            var wordprocessingGroup = new T();
            if (a.ParentContent is ShapeBase)
                wordprocessingGroup.NonVisualDrawingProperties =
                    BuildNonVisualProperties<WPG.NonVisualDrawingProperties>(a);
            var nonVisualGroupDrawingShapeProperties=wordprocessingGroup.AppendChild(new WPG.NonVisualGroupDrawingShapeProperties());
            nonVisualGroupDrawingShapeProperties.NonVisualGroupDrawingShapePropsExtensionList= 
                (A.NonVisualGroupDrawingShapePropsExtensionList)a.NonVisualGroupDrawingShapePropsExtensionList?.Clone().Element;
            nonVisualGroupDrawingShapeProperties.GroupShapeLocks = (A.GroupShapeLocks)a.GroupShapeLocks?.Clone().Element;

            wordprocessingGroup.GroupShapeProperties = CreateGroupShapeProperties(a);

            // Children are written in model order. Anything that is not a ShapeBase reaches
            // BuildShapeElement as null.
            foreach (var item in a.Children)
            {
                BuildShapeElement(wordprocessingGroup, item as ShapeBase);
            }

            // The extension list is appended last, after the group members.
            wordprocessingGroup.AppendChild((WPG.OfficeArtExtensionList)a.OfficeArtExtensionList?.Clone().Element);
            return wordprocessingGroup;
        }

        private void ReadGroupChild(OpenXmlElement a, GroupShape b)
        {
            switch (a.LocalName)
            {
                case "grpSpPr":
                    ApplyGroupShapeProperties(a as WPG.GroupShapeProperties, b);
                    break;
                case "cNvGrpSpPr":
                    ApplyGroupDrawingProperties(a as WPG.NonVisualGroupDrawingShapeProperties, b);
                    break;
                case "cNvPr":
                    ApplyNonVisualDrawingProperties(a as WPG.NonVisualDrawingProperties, b);
                    break;
                case "extLst":
                    b.OfficeArtExtensionList = new AdjustValueCollection(a.CloneNode(true));
                    break;
                default:
                    ConvertElement(a, b, b.ParentBody);
                    break;
            }
        }

        private void ReadWordprocessingCanvas(WPC.WordprocessingCanvas a, CanvasShape b)
        {
            if (a == null) return;
            foreach (var item in a.Elements())
            {
                ReadCanvasChild(item, b);
            }
        }

        private WPC.WordprocessingCanvas CreateWordprocessingCanvas(CanvasShape a)
        {
            var wordprocessingCanvas = new WPC.WordprocessingCanvas();
            // bg and whole are set before the child shapes are appended, so they come first in the
            // canvas.
            wordprocessingCanvas.BackgroundFormatting = CreateBackgroundFormatting(a);
            wordprocessingCanvas.WholeFormatting = CreateWholeFormatting(a);

            foreach (var item in a.Children)
            {
                BuildShapeElement(wordprocessingCanvas, item as ShapeBase);
            }
            wordprocessingCanvas.AppendChild(
                (WPC.OfficeArtExtensionList)a.OfficeArtExtensionList?.Clone().Element);
            return wordprocessingCanvas;
        }

        private void ReadCanvasChild(OpenXmlElement a, CanvasShape b)
        {
            switch (a.LocalName)
            {
                case "bg":
                    ApplyBackgroundFormatting(a as WPC.BackgroundFormatting, b);
                    break;
                case "whole":
                    ApplyWholeFormatting(a as WPC.WholeFormatting, b);
                    break;
                case "extLst":
                    b.OfficeArtExtensionList = new AdjustValueCollection(a.CloneNode(true));
                    break;
                case "wgp":
                    // A group inside a canvas becomes a new GroupShape child of the canvas rather
                    // than being read into the canvas itself.
                    InsertGroup(a as WPG.WordprocessingGroup, b, b.ParentBody);
                    break;
                default:
                    ConvertElement(a, b, b.ParentBody);
                    break;
            }
        }

        private void ReadContentPart(DW.ContentPart a, InkShape b)
        {
            if (a == null) return;
            if(a.RelationshipId != null)
            {
                b.ContentPartId = a.RelationshipId.Value;
            }
            if(a.BlackWhiteMode != null)
            {
                b.BlackWhiteMode = (GrapeCity.Documents.Word.BlackWhiteMode)(a.BlackWhiteMode.Value);
            }
            if(a.Transform2D != null)
            {
                ApplyTransform(a.Transform2D, b);
            }
            // Called even when the element is absent, so any null handling happens in the callee.
            ApplyInkShapeProperties(a.WordNonVisualContentPartShapeProperties,b);
            if (a.OfficeArtExtensionList != null)
                b.OfficeArtExtensionList = new AdjustValueCollection(a.OfficeArtExtensionList.CloneNode(true));
        }

        private DW.ContentPart CreateContentPart(InkShape a)
        {
            // Without an ancestor there is no ExplicitId to use as the relationship id, so no
            // contentPart is produced.
            var ci = a.FindAncestor();
            if (ci == null)
                return null;

            // IsComment is written only when it is false; a true value leaves the attribute
            // absent.
            DW.ContentPart reall=new DW.ContentPart
            {
                RelationshipId = ci.ExplicitId,
                BlackWhiteMode = (DocumentFormat.OpenXml.Drawing.BlackWhiteModeValues)(a.BlackWhiteMode),
                Transform2D = CreateTransform<DW.Transform2D>(a),
                WordNonVisualContentPartShapeProperties = new DW.WordNonVisualContentPartShapeProperties
                {
                    NonVisualDrawingProperties = 
                    a.ParentContent is ShapeBase?BuildNonVisualProperties<DW.NonVisualDrawingProperties>(a):null,
                    NonVisualInkContentPartProperties = new DW.NonVisualInkContentPartProperties
                    {
                        IsComment = !a.IsComment? (BooleanValue)a.IsComment:null,
                        ContentPartLocks = (CDPZ.ContentPartLocks)a.ContentPartLocks?.Clone().Element,
                        OfficeArtExtensionList = (CDPZ.OfficeArtExtensionList)a.NonVisualInkContentPartPropertiesExtensionList?.Clone().Element
                    }
                },
                OfficeArtExtensionList= (DW.OfficeArtExtensionList)a.OfficeArtExtensionList?.Clone().Element
            };
            return reall;
        }
        

        /// <summary>
        /// The new object is inserted under b before any markup is read. Copying stays true only
        /// while the markup is applied, and the same pattern is repeated in the Insert methods
        /// below.
        /// </summary>
        private GcShape InsertShape(DSP.WordprocessingShape a, ContentObject b, Body c, InsertLocation? d=null)
        {
            GcShape ret = new GcShape(c);
            ret.Insert(b, d);
            ret.Copying = true;
            ReadWordprocessingShape(a, ret);
            ret.Copying = false;
            return ret;
        }

        private GcPicture InsertPicture(PIC.Picture a, ContentObject b, Body c, InsertLocation? d=null)
        {
            GcPicture ret = new GcPicture(c);
            ret.Insert(b, d);
            ret.Copying = true;
            ApplyPictureElements(a, ret);
            ret.Copying = false;
            return ret;
        }
        
        private GroupShape InsertGroup(WPG.WordprocessingGroupType a, ContentObject b, Body c, InsertLocation? d=null)
        {
            GroupShape ret =new GroupShape(c);
            ret.Insert(b, d);
            ret.Copying = true;
            ReadWordprocessingGroup(a, ret);
            ret.Copying = false;
            return ret;
        }

        private InkShape InsertInk(DW.ContentPart a,ContentObject b,Body c, InsertLocation? d = null)
        {
            InkShape ret = new InkShape(c);
            ret.Insert(b, d);
            ret.Copying = true;
            ReadContentPart(a, ret);
            ret.Copying = false;
            return ret;
        }

        private ShapeBase InsertShapeBase(OpenXmlElement a, ContentObject b, Body c, InsertLocation? d = null)
        {
            ShapeBase ret = new ShapeBase(c);
            ret.Insert(b, d);
            ret.Copying = true;
            ReadShapeBaseProperties(a, ret);
            ret.Copying = false;
            return ret;
        }

        private void ReadShapeBaseProperties(OpenXmlElement a, ShapeBase b)
        {
            if (a == null)
                return;
            // The whole element is kept so that children this method does not interpret still
            // survive a round trip. Only xfrm and cNvPr are mapped onto the model below.
            b.GraphicFrame = new AdjustValueCollection(a.CloneNode(true));
            foreach (var item in a)
            {
                switch (item.LocalName)
                {
                    case "xfrm":
                        ApplyTransform(item as WPG.Transform2D, b);
                        break;
                    case "cNvPr":
                        ApplyNonVisualDrawingProperties(item as WPG.NonVisualDrawingProperties, b);
                        break;
                }
            }
        }

        /// <summary>
        /// Starts from the stored GraphicFrame clone and replaces only xfrm and cNvPr with current
        /// values; every other child is written back exactly as it was read. GraphicFrame must
        /// already be set, as ReadShapeBaseProperties does.
        /// </summary>
        private T RefreshGraphicProperties<T>(ShapeBase a) where T:OpenXmlElement,new()
        {
            var ret = (T)a.GraphicFrame.Clone().Element;
            ret.ReplaceChild(CreateTransform<WPG.Transform2D>(a), ret.GetFirstChild<WPG.Transform2D> ());
            ret.ReplaceChild(BuildNonVisualProperties<WPG.NonVisualDrawingProperties>(a),ret.GetFirstChild<WPG.NonVisualDrawingProperties>());
            return ret;
        }
    }
}
