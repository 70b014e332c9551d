/*
 * Turns a worksheet's VML drawing part into a VmlDrawing2 model and hands it to the worksheet.
 * LoadVmlDrawing parses the part, retrying on a normalized copy after an XmlException. It then
 * routes the model, by each group's kind, to comments, charts, page setup or events, and calls
 * GetImage to fill picture bytes from the part's relationships. ReadVmlDrawings groups shapetype
 * templates and shapes into VmlDrawing3 groups, and ReadShapeVmlDrawing and its helper readers map
 * attributes and child elements onto model properties. All readers share one forward-only
 * XmlReader and stop at their element's closing tag by comparing depths, so each caller continues
 * from where the callee left the reader.
 */
using System;
using TextFormat2 = GrapeCity.Documents.Excel.Drawing.TextFormat2; // two imported namespaces hold this name: the one this file means
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using LineDashStyle2 = GrapeCity.Documents.Excel.Drawing.LineDashStyle2; // two imported namespaces hold this name: the one this file means
using ShapeImageData = GrapeCity.Documents.Excel.Drawing.ShapeImageData; // two imported namespaces hold this name: the one this file means
using ShapeOptions = GrapeCity.Documents.Excel.Drawing.ShapeOptions; // two imported namespaces hold this name: the one this file means
using ShapeStyle = GrapeCity.Documents.Excel.Drawing.ShapeStyle; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{

    /// <summary>
    /// Stateless set of static readers. Every method works only on the XmlReader, package entries
    /// or model objects it is given, so calls from different worksheets share nothing here.
    /// </summary>
    internal class VmlDrawingLoader
    {
        /// <summary>
        /// Parses vmlFile and attaches the resulting model to ws according to the kinds of groups
        /// found. vmlPicPath is the name that the graphic branch looks up in ws.HiddenNames and
        /// ws.ExcludedNames to decide where the model is stored. package is used to resolve the
        /// part's relationships when images are loaded.
        /// </summary>
        public static void LoadVmlDrawing(IPackageEntry vmlFile, Worksheet3 ws, IPackageArchive package, string vmlPicPath)
        {
            VmlDrawing2 vml;
            // The first attempt parses the part stream as it is. Only an XmlException triggers the
            // retry, so any other exception raised while reading shapes leaves this method
            // unhandled.
            try
            {
                using (var xmlReader = System.Xml.XmlReader.Create(vmlFile.OpenStream()))
                {
                    xmlReader.MoveToContent();
                    vml = ReadVmlDrawings(xmlReader);
                }
            }
            catch (XmlException)
            {
                // The retry opens the entry a second time, so vmlFile must be able to hand out a
                // fresh stream; anything parsed by the failed first attempt is discarded. The
                // whole part is read into a string by XmlHelper.ReadNormalizedXml and parsed from
                // that string, and an XmlException thrown here propagates to the caller.
                string xmlStr;
                using (var xmlSrcStream = vmlFile.OpenStream())
                {
                    xmlStr = XmlHelper.ReadNormalizedXml(xmlSrcStream);
                }
                var srcReader = XmlReader.Create(new StringReader(xmlStr));
                srcReader.MoveToContent();
                vml = ReadVmlDrawings(srcReader);
            }

            // Each branch stores the whole vml model, not the single group item, so a part whose
            // groups have several kinds gets the same model attached in several places. GetImage
            // can also run once per matching group over the same part.
            foreach (VmlDrawing3 item in vml.ShapeGroups)
            {
                switch (item.DrawingKind)
                {
                    case VmlDrawingKind.CommentsVmlDrawing:
                        // Relies on ws.Pictures being a SheetCommentManager; the model becomes
                        // that manager's Drawings before the HasComments test, so it is attached
                        // even when no images are loaded.
                        var ws2 = (SheetCommentManager)ws.Pictures;
                        ws2.Drawings = vml;

                        // Image bytes are only fetched when the model reports comments, so picture
                        // fills on comment boxes stay empty otherwise.
                        if (ws2.Drawings.HasComments)
                        {
                            GetImage(vmlFile, package, ws2.Drawings);
                        }
                        break;
                    case VmlDrawingKind.GraphicVmlDrawing:
                        // The model is stored as the chart drawing part only for a protected sheet
                        // whose HiddenNames holds vmlPicPath; failing that, a filtered sheet whose
                        // ExcludedNames holds it gets the model as a page setup picture format.
                        // When neither holds, the model is attached nowhere but images are still
                        // loaded and picture shapes still queued below.
                        if (ws.IsProtected && ws.HiddenNames.Contains(vmlPicPath))
                        {
                            ws.Charts.DrawingPart = vml;
                        }
                        else if (ws.HasFilters && ws.ExcludedNames.Contains(vmlPicPath))
                        {
                            var pageLayout = (PageLayout)ws.PageSetup;
                            // A new PictureSettings object replaces whatever Picture the page
                            // layout had before, and its Format points at the shared model.
                            pageLayout.Picture = new PictureSettings();
                            pageLayout.Picture.Format = vml;
                        }

                        // GetImage must run before the loop: a shape's ImageData.picture is only
                        // created, and filled with bytes, inside GetImage through GetZipPictures,
                        // so without it no shape would pass the picture test below.
                        if (vml.HasGraphics)
                        {
                            GetImage(vmlFile, package, vml);

                            // Only shapes of this group are looked at. A shape qualifies when it
                            // carried a signatureline element (which sets Identity), had a valid
                            // relid on imagedata, and GetImage matched that relid to an image
                            // relationship.
                            foreach (var vmlDrawing in item.Shapes)
                            {
                                if (vmlDrawing.Identity != null && vmlDrawing.ImageData != null && vmlDrawing.ImageData.picture != null)
                                {
                                    // The bytes are taken now, but the shape is created later: the
                                    // lambda is stored in the workbook's PendingActions and runs
                                    // only when the workbook executes them. vmlDrawing is the
                                    // foreach variable, so each queued lambda captures its own
                                    // shape.
                                    byte[] imageByte = vmlDrawing.ImageData.picture.Bytes;
                                    ws.Workbook2.PendingActions.Add(
                                        () => ws.Shapes.AddShape(PictureShape2.FromVmlShape(ws, vmlDrawing, imageByte)));
                                }
                            }
                        }
                        break;
                    case VmlDrawingKind.ControlVmlDrawing:
                        // Control drawings are attached to the worksheet's events object before
                        // the HasControls test, so the model is kept even when no images are
                        // fetched.
                        ws.Events.VmlDrawing = vml;
                        if (vml.HasControls)
                        {
                            GetImage(vmlFile, package, vml);
                        }
                        break;
                    // Groups of this kind are parsed and kept in the model but get no handling
                    // here; the default branch also receives the (VmlDrawingKind)(-1) value
                    // ParseShapeType returns for unknown type references.
                    case VmlDrawingKind.AutoShapeVmlDrawing:
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves each relationship of the VML part against the part's own folder and, for image
        /// relationships, copies the target's bytes and format into every ImageData object in
        /// vmlCollection that refers to that relationship id. Shapes are linked through the relid
        /// attributes stored by ReadImageData and ReadParagraphFillStyles.
        /// </summary>
        private static void GetImage(IPackageEntry zipFormat, IPackageArchive wkbPackage, VmlDrawing2 vmlCollection)
        {
            // A null list means the part has no relationships to read, so no image can be resolved
            // and nothing in the model changes.
            var parts = XmlHelper.GetRelationships(wkbPackage, zipFormat);
            
            if (parts == null)
            {
                return;
            }

            var partUri = zipFormat.Name;
            // Remove keeps everything before the returned index, so for a name like
            // "xl/drawings/vmlDrawing1.vml" with the index of its last '/', the root folder is
            // "xl/drawings". A name with no separator gives -1 and the method returns without
            // touching the model.
            var pathSegmentPo = XmlHelper.FindLastSeparator(partUri, out _);
            if (pathSegmentPo == -1)
            {
                return;
            }
            
            var rootPathSegment = partUri.Remove(pathSegmentPo);

            foreach (var part in parts)
            {
                // Targets that cannot be resolved, or that name an entry missing from the package,
                // are skipped one by one, so one broken relationship does not stop the others from
                // loading.
                var target = XmlHelper.ResolveRelativePath(rootPathSegment, part.Target);
                if (target == null)
                {
                    continue;
                }
                // The entry is opened before the relationship type is checked, so non-image
                // relationships also cause an entry lookup even though they are ignored by the
                // switch.
                var partBase = wkbPackage.OpenEntry(target);
                if (partBase == null)
                {
                    continue;
                }

                switch (part.Type)
                {                   
                    // Only the image relationship type is handled; other types fall out of the
                    // switch with no effect.
                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image":
                        // GetZipPictures creates any missing ImageData holder on the shapes, so
                        // the list always holds live model objects and setting Bytes here updates
                        // the shapes directly.
                        var imageDatas = GetZipPictures(part.Id, vmlCollection);
                        foreach (var imageData in imageDatas)
                        {
                            if (imageData != null)
                            {
                                // GetPartBytes is called once per matching ImageData, so two
                                // shapes using the same relationship id get separate reads of the
                                // same entry. The format comes from the extension of the
                                // relationship target, for example ".png" from
                                // "../media/image1.png", passed to ChartXmlReader.GetImageFormat.
                                imageData.Bytes = XmlHelper.GetPartBytes(partBase, wkbPackage);
                                var partExtention = Path.GetExtension(part.Target);
                                imageData.Format = ChartXmlReader.GetImageFormat(partExtention);
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Collects, across every shape of every group, the ImageData objects that refer to
        /// ImageID. A fill relid (stored in Protection.Comment by ReadParagraphFillStyles) is
        /// checked first; only when it does not match is the imagedata relid (stored in
        /// ImageData.encoding) checked, so one shape adds at most one object. Comparison is ordinal
        /// and case-sensitive. No match returns an empty list.
        /// </summary>
        private static List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData> GetZipPictures(string ImageID, VmlDrawing2 vmlCollection)
        {
            var imageDatas = new List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData>();
            foreach (var vmlDrawing in vmlCollection.ShapeGroups)
            {
                foreach (var drawing in vmlDrawing.Shapes)
                {
                    if (drawing.Protection != null && drawing.Protection.Comment != null && drawing.Protection.Comment.Equals(ImageID))
                    {
                        // When the fill matched but has no holder yet, a new ImageData is created
                        // and stored on the shape, so the caller can fill it in place.
                        if (drawing.Protection.Geometry == null)
                        {
                            drawing.Protection.Geometry = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                        }
                        imageDatas.Add(drawing.Protection.Geometry);
                    }
                    else if (drawing.ImageData != null && drawing.ImageData.encoding != null && drawing.ImageData.encoding.Equals(ImageID))
                    {
                        // Same lazy creation for imagedata: ImageData.picture stays null after
                        // parsing, and is only created here when the relid matches, which is what
                        // LoadVmlDrawing later tests for.
                        if (drawing.ImageData.picture == null)
                        {
                            drawing.ImageData.picture = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                        }
                        imageDatas.Add(drawing.ImageData.picture);
                    }
                }
            }
            return imageDatas;
        }

        /// <summary>
        /// Reads the children of the root element the reader is positioned on. shapelayout markup
        /// is kept raw, each recognized shapetype opens a new group holding its raw markup as
        /// Template, and each shape is filed into the groups of its kind. An empty root returns an
        /// empty model.
        /// </summary>
        private static VmlDrawing2 ReadVmlDrawings(XmlReader xr)
        {
            VmlDrawing2 VmlDrawingCollection = new VmlDrawing2();

            // Both empty-element checks return the same empty model, so an empty root yields no
            // groups and no layout whether or not it has attributes.
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return VmlDrawingCollection;
            }
            if (xr.IsEmptyElement)
            {
                return VmlDrawingCollection;
            }
            int baseDepth = xr.Depth;
            // ReadOuterXml already leaves the reader on the node after the element it read;
            // innerReadFirst makes the next pass skip Read so that node, possibly the next
            // shapetype or shape, is not jumped over.
            bool innerReadFirst = false;
            while (innerReadFirst || xr.Read())
            {
                innerReadFirst = false;
                // Depth falls back to the root's depth only on the root's closing tag, which ends
                // the walk.
                if (xr.Depth <= baseDepth)
                {
                    break;
                }
                if (xr.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string name = xr.LocalName;

                    switch (name)
                    {
                        case "shapelayout":
                            // Only the last shapelayout element's markup is kept, since each one
                            // overwrites ShapeLayoutXml.
                            VmlDrawingCollection.ShapeLayoutXml = xr.ReadOuterXml();
                            innerReadFirst = true;
                            continue;
                        case "shapetype":
                            // The template's whole markup is searched for the ids in the order
                            // written and the first match picks the kind, so a template containing
                            // "_x0000_t202" always becomes a comments group. A new group is added
                            // for every recognized shapetype, even when a group of that kind
                            // already exists; unrecognized templates are dropped.
                            var syt = xr.ReadOuterXml();
                            innerReadFirst = true;
                            if (syt.Contains("_x0000_t202"))
                            {
                                VmlDrawingCollection.ShapeGroups.Add(new VmlDrawing3()
                                {
                                    DrawingKind = VmlDrawingKind.CommentsVmlDrawing,
                                    Template = syt
                                });
                                break;
                            }
                            if (syt.Contains("_x0000_t75"))
                            {
                                VmlDrawingCollection.ShapeGroups.Add(new VmlDrawing3()
                                {
                                    DrawingKind = VmlDrawingKind.GraphicVmlDrawing,
                                    Template = syt
                                });
                                break;
                            }
                            if (syt.Contains("_x0000_t201"))
                            {
                                VmlDrawingCollection.ShapeGroups.Add(new VmlDrawing3()
                                {
                                    DrawingKind = VmlDrawingKind.ControlVmlDrawing,
                                    Template = syt
                                });
                                break;
                            }
                            if (syt.Contains("_x0000_t59"))
                            {
                                VmlDrawingCollection.ShapeGroups.Add(new VmlDrawing3()
                                {
                                    DrawingKind = VmlDrawingKind.AutoShapeVmlDrawing,
                                    Template = syt
                                });
                                break;
                            }
                            break;

                        case "shape":
                            // ReadShapeVmlDrawing consumes the shape's whole subtree. A shape
                            // whose client data has a non-empty Title is not stored at all; bo is
                            // set for it only to stop a new group being created.
                            var TypeAttr = ReadShapeVmlDrawing(xr);
                            var bo = false;
                            bool canCommentBoxStyles;
                            if (TypeAttr.GetClientInfo() == null)
                            {
                                canCommentBoxStyles = false;
                            }
                            else
                            {
                                canCommentBoxStyles = !string.IsNullOrEmpty(TypeAttr.GetClientInfo().Title);
                            }
                            // A shape is added to every group of its kind, so two shapetype
                            // templates of the same kind each receive a reference to the same
                            // shape object.
                            foreach (var item in VmlDrawingCollection.ShapeGroups)
                            {
                                if (item.DrawingKind == TypeAttr.ShapeKind && canCommentBoxStyles == false)
                                {
                                    item.Shapes.Add(TypeAttr);
                                    bo = true;
                                }
                            }
                            if (canCommentBoxStyles)
                            {
                                bo = true;
                            }

                            // A shape with no group of its kind, for example one that appears
                            // before any matching shapetype, gets a new group with no Template;
                            // later shapes of that kind then join this group too.
                            if (!bo)
                            {
                                var anew = new VmlDrawing3() { DrawingKind = TypeAttr.ShapeKind };
                                VmlDrawingCollection.ShapeGroups.Add(anew);
                                anew.Shapes.Add(TypeAttr);
                            }
                            break;
                        default:
                            break;
                    }
                }
                // After ReadOuterXml or a shape read, the reader may already be on the root's
                // closing tag, so depth is checked again before the next Read would move past it.
                if (xr.Depth <= baseDepth)
                {
                    break;
                }
            }
            xr.MoveToElement();
            return VmlDrawingCollection;
        }

        /// <summary>
        /// Builds a VmlShape from a shape element: attributes are matched by local name, so
        /// prefixed and unprefixed forms land in the same property, and child elements are handed
        /// to the matching reader. The reader ends on the shape's closing tag, or on the shape
        /// element itself when it is empty.
        /// </summary>
        private static VmlShape ReadShapeVmlDrawing(XmlReader xr)
        {
            VmlShape vml = new VmlShape();
            // Only an empty element without attributes returns at once; an empty element with
            // attributes still has them read and returns after the MoveToElement below.
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return vml;
            }
            // PositioningMode ends null whenever the insetmode attribute is absent, whatever value
            // the VmlShape object held before.
            bool coordInherit = false;
            while (xr.MoveToNextAttribute())
            {
                string name = xr.LocalName;
                switch (name)
                {
                    case "id":
                        vml.Id = xr.ReadContentAsString();
                        break;
                    case "spid":
                        vml.Name = xr.ReadContentAsString();
                        break;
                    case "type":
                        // The type reference must match exactly, leading '#' included; anything
                        // else gives (VmlDrawingKind)(-1), which groups the shape with other
                        // unknown shapes in ReadVmlDrawings.
                        vml.ShapeKind = ParseShapeType(xr.ReadContentAsString());
                        break;
                    case "style":
                        vml.Style = ParseShapeStyle(xr.ReadContentAsString());
                        break;
                    case "fillcolor":
                        vml.FillColor = xr.ReadContentAsString();
                        break;
                    case "filled":
                        // filled and stroked use ParseVmlBool, so any value other than "f"
                        // (including "false" or "") counts as true.
                        vml.IsVisible = ParseVmlBool(xr.ReadContentAsString());
                        break;
                    case "stroked":
                        vml.IsEnabled = ParseVmlBool(xr.ReadContentAsString());
                        break;
                    case "insetmode":
                        coordInherit = true;
                        vml.PositioningMode = xr.ReadContentAsString();
                        break;
                    case "strokecolor":
                        vml.StrokeColor = xr.ReadContentAsString();
                        break;
                    case "strokeweight":
                        vml.Size = CssLength.Parse(xr.ReadContentAsString());
                        break;
                    case "alt":
                        vml.Title = xr.ReadContentAsString();
                        break;
                    case "preferrelative":
                        // preferrelative uses ParseTrueFalse instead, so only "t" or "true" give
                        // true.
                        vml.IsLocked = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                    case "button":
                        vml.Reference = xr.ReadContentAsString();
                        break;
                    default:
                        break;
                }
            }
            if (!coordInherit)
            {
                vml.PositioningMode = null;
            }
            // The reader is left on the last attribute after the loop; moving back to the element
            // makes IsEmptyElement and Depth refer to the shape itself.
            xr.MoveToElement();
            if (xr.IsEmptyElement)
            {
                return vml;
            }
            // Depth is taken from the shape element, so the loop stops on its closing tag; each
            // child reader returns with the reader on its own element or inside its subtree, which
            // keeps these depth checks valid.
            var elementDepth = xr.Depth;
            while (xr.Read())
            {
                if (xr.Depth <= elementDepth)
                {
                    break;
                }
                if (xr.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string name = xr.LocalName;
                    switch (name)
                    {
                        case "fill":
                            vml.Protection = ReadParagraphFillStyles(xr);
                            break;
                        case "shadow":
                            vml.TextSettings = ReadParagraphShadowStyles(xr);
                            break;
                        case "stroke":
                            vml.Hyperlink = ReadShapeStyle(xr);
                            break;
                        case "path":
                            // Path attributes are matched on the qualified name, so connecttype is
                            // only recognized with the "o" prefix, while the other three must be
                            // unprefixed. All three ok-flags write the same AutoSize, so the one
                            // read last wins; only "t" gives true.
                            while (xr.MoveToNextAttribute())
                            {
                                switch (xr.Name)
                                {
                                    case "o:connecttype":
                                        vml.TextBox.WrapMode = xr.ReadContentAsString();
                                        break;
                                    case "shadowok":
                                        vml.TextBox.AutoSize = (xr.ReadContentAsString() == "t");
                                        break;
                                    case "strokeok":
                                        vml.TextBox.AutoSize = (xr.ReadContentAsString() == "t");
                                        break;
                                    case "fillok":
                                        vml.TextBox.AutoSize = (xr.ReadContentAsString() == "t");
                                        break;
                                }
                            }
                            break;
                        case "imagedata":
                            // ReadImageData returns null when the relid is missing or not in "rId"
                            // form, leaving ImageData null so neither GetZipPictures nor
                            // LoadVmlDrawing will use it.
                            vml.ImageData = ReadImageData(xr);
                            break;
                        case "lock":
                            vml.Anchor = ReadLock(xr);
                            break;
                        case "textbox":
                            vml.TextStyle = ReadTextBoxStyle(xr);
                            break;
                        case "ClientData":
                            vml.ClientInfo = ReadClientData(xr);
                            break;
                        case "signatureline":
                            // A signatureline child is what sets Identity, which LoadVmlDrawing
                            // requires before it queues a picture shape.
                            vml.Identity = ReadSignatureLine(xr);
                            break;
                        default:
                            break;
                    }
                }
                if (xr.Depth <= elementDepth)
                {
                    break;
                }
            }
            xr.MoveToElement();
            return vml;
        }

        /// <summary>
        /// Reads a signatureline element's attributes only; it has no child handling and leaves the
        /// reader on the element.
        /// </summary>
        private static ShapeIdentity2 ReadSignatureLine(XmlReader xr)
        {
            var a = new ShapeIdentity2();
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return a;
            }
            while (xr.MoveToNextAttribute())
            {
                switch (xr.LocalName)
                {
                    case "ext":
                        a.Name = xr.ReadContentAsString();
                        break;
                    case "id":
                        // ParseExact with "B" accepts only the braced form of 32 hex digits with
                        // hyphens; any other form throws FormatException, which is not caught by
                        // LoadVmlDrawing.
                        a.ShapeGuid = Guid.ParseExact(xr.ReadContentAsString(), "B");
                        break;
                    case "provid":
                        a.ParentGuid = Guid.ParseExact(xr.ReadContentAsString(), "B");
                        break;
                    case "suggestedsigner":
                        a.Caption = xr.ReadContentAsString();
                        break;
                    case "suggestedsigner2":
                        a.Description = xr.ReadContentAsString();
                        break;
                    case "suggestedsigneremail":
                        a.Tag = xr.ReadContentAsString();
                        break;
                    case "signinginstructions":
                        a.Group = xr.ReadContentAsString();
                        break;
                    case "showsigndate":
                        a.IsSelectable = ParseVmlBool(xr.ReadContentAsString());
                        break;
                    case "allowcomments":
                        a.IsPrintable = ParseVmlBool(xr.ReadContentAsString());
                        break;
                    case "signinginstructionsset":
                        a.IsMovable = ParseVmlBool(xr.ReadContentAsString());
                        break;
                    case "issignatureline":
                        a.IsResizable = ParseVmlBool(xr.ReadContentAsString());
                        break;
                }
            }
            xr.MoveToElement();
            return a;
        }

        /// <summary>
        /// Only the exact string "f" is false. "false", "F", "0" and the empty string all return
        /// true; a null value also returns true.
        /// </summary>
        public static bool ParseVmlBool(string value)
        {
            return value != "f";
        }

        /// <summary>
        /// Exact string match including the leading '#', for example "#_x0000_t75" gives
        /// GraphicVmlDrawing, while "_x0000_t75" without '#' falls to the default.
        /// </summary>
        public static VmlDrawingKind ParseShapeType(string shapeType)
        {
            switch (shapeType)
            {
                case ("#_x0000_t202"):
                    return VmlDrawingKind.CommentsVmlDrawing;
                case ("#_x0000_t75"):
                    return VmlDrawingKind.GraphicVmlDrawing;
                case ("#_x0000_t201"):
                    return VmlDrawingKind.ControlVmlDrawing;
                case ("#_x0000_t59"):
                    return VmlDrawingKind.AutoShapeVmlDrawing;
                default:
                    return (VmlDrawingKind)(-1);
            }
        }

        //Read DrawingImage
        private static ShapeImageData ReadImageData(XmlReader xr)
        {
            // Attribute values are stored as they appear, matched by local name, so "o:relid" and
            // "r:relid" both end up in encoding.
            var iData = new ShapeImageData();
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return iData;
            }
            while (xr.MoveToNextAttribute())
            {
                switch (xr.LocalName)
                {
                    case "relid":
                        iData.encoding = xr.ReadContentAsString();
                        break;
                    case "title":
                        iData.fileName = xr.ReadContentAsString();
                        break;
                    case "croptop":
                        iData.source = xr.ReadContentAsString();
                        break;
                    case "cropbottom":
                        iData.sourceType = xr.ReadContentAsString();
                        break;
                    case "cropleft":
                        iData.description = xr.ReadContentAsString();
                        break;
                    case "cropright":
                        iData.relationId = xr.ReadContentAsString();
                        break;
                    case "gain":
                        iData.altText = xr.ReadContentAsString();
                        break;
                    case "blacklevel":
                        iData.target = xr.ReadContentAsString();
                        break;
                    case "grayscale":
                        iData.isCompressed = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                    case "bilevel":
                        iData.isCropped = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                }
            }
            xr.MoveToElement();
            // encoding is the relid that GetZipPictures compares with relationship ids, so a null
            // result here means this imagedata can never receive bytes.
            if (IsInvalid(iData.encoding))
            {
                //Sometimes the relattr is invalid.
                return null;
            }
            return iData;
        }
        /// <summary>
        /// True when the value is null, shorter than four characters, or does not begin with "rId"
        /// (ordinal, case-sensitive). "rId5" passes; "rId" (three characters), "RID5" and "image1"
        /// fail.
        /// </summary>
        private static bool IsInvalid(string relattr)
        {
            if (relattr == null)
            {
                return true;
            }
            if (relattr.Length < 4)
            {
                return true;
            }
            if (!relattr.StartsWith("rId", StringComparison.Ordinal))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a lock element's attributes by local name into a DisplayOptions object;
        /// aspectratio and rotation use ParseTrueFalse (false unless "t"/"true"), the rest use
        /// ParseVmlBool (true unless "f").
        /// </summary>
        private static DisplayOptions ReadLock(XmlReader xr)
        {
            var a = new DisplayOptions();
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return a;
            }
            while (xr.MoveToNextAttribute())
            {
                switch (xr.LocalName)
                {
                    case "ext":
                        a.editMode = xr.ReadContentAsString();
                        break;
                    case "aspectratio":
                        a.AllowResize = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                    case "rotation":
                        a.AllowMove = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                    case "ungrouping":
                        a.ShowGrid = ParseVmlBool(xr.ReadContentAsString());
                        break;
                    case "cropping":
                        a.ShowHeaders = ParseVmlBool(xr.ReadContentAsString());
                        break;
                    case "verticies":
                        a.ShowBorders = ParseVmlBool(xr.ReadContentAsString());
                        break;
                    case "text":
                        a.ShowFormulas = ParseVmlBool(xr.ReadContentAsString());
                        break;
                    case "grouping":
                        a.ShowComments = ParseVmlBool(xr.ReadContentAsString());
                        break;
                }
            }
            xr.MoveToElement();
            return a;
        }

        /// <summary>
        /// Case-sensitive: only "t" and "true" return true, so "True", "1", null and "" all return
        /// false. This is the opposite default from ParseVmlBool.
        /// </summary>
        public static bool ParseTrueFalse(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                if (input.Equals("t") || input.Equals("true"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads a stroke element into a LineFormat2. The round-cap adjustment is applied after all
        /// attributes are read, so it works whatever order dashstyle and endcap appear in.
        /// </summary>
        private static LineFormat2 ReadShapeStyle(XmlReader xr)
        {
            var a = new LineFormat2();
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return a;
            }
            bool roundCap = false;
            while (xr.MoveToNextAttribute())
            {               
                switch (xr.LocalName)
                {
                    case "dashstyle":
                        var dashstyle = xr.ReadContentAsString();
                        // A value equal to DefaultStyleValues.DashPattern becomes squareDot; other
                        // values are parsed case-insensitively as LineDashStyle2 names, and a name
                        // that does not parse falls back to solid.
                        if (dashstyle != DefaultStyleValues.DashPattern)
                        {                           
                            if (!Enum.TryParse(dashstyle, true, out a.DashStyle))
                            {
                                a.DashStyle = LineDashStyle2.solid;
                            }                                                     
                        }
                        else
                        {
                            a.DashStyle = LineDashStyle2.squareDot;
                        }
                        break;
                    case "linestyle":
                        // An unknown line style name falls back to single; matching ignores case.
                        if (!Enum.TryParse(xr.ReadContentAsString(), true, out a.CompoundStyle))
                        {
                            a.CompoundStyle = LineCompoundStyle.single;
                        }
                        break;
                    case "opacity":
                        var opacity = xr.ReadContentAsString();
                        // The last character is dropped before parsing, so "50f" stores 50 in
                        // Weight; a value whose remainder is not an integer leaves Weight
                        // unchanged.
                        if (!int.TryParse(opacity.Substring(0, opacity.Length - 1), out int result))
                        {
                            break;
                        }
                        a.Weight = result;
                        break;
                    case "endcap":
                        var endcap = xr.ReadContentAsString();
                        // An endcap equal to DefaultStyleValues.LineJoinStyle only marks the cap;
                        // the conversion below changes squareDot to roundDot and leaves other dash
                        // styles alone.
                        if (endcap == DefaultStyleValues.LineJoinStyle)
                        {
                            roundCap = true;
                        }
                        break;
                }
            }
            if (roundCap && a.DashStyle == LineDashStyle2.squareDot)
            {
                a.DashStyle = LineDashStyle2.roundDot;
            }
            xr.MoveToElement();
            return a;
        }

        /// <summary>
        /// Parses a CSS-like style string. Entries split on ';' and each must split on ':' into
        /// exactly two parts, so empty entries and values containing ':' are skipped. Names are
        /// trimmed, values are not. For
        /// "position:absolute;margin-left:59.25pt;z-index:1;visibility:hidden" it sets Position
        /// "absolute", MarginLeft from CssLength.Parse("59.25pt"), ZIndex 1 and Visible false.
        /// </summary>
        public static ShapeStyle ParseShapeStyle(string stylestr)
        {
            var vstyle = new ShapeStyle();
            var items = stylestr.Split(new[] { ';' });
            int count = items.Count();
            for (int i = 0; i < count; i++)
            {
                var styleEntry = items[i].Split(new[] { ':' });
                if (styleEntry.Count() != 2)
                {
                    continue;
                }
                var name = styleEntry[0].Trim();
                if (name == "position")
                {
                    vstyle.Position = styleEntry[1];
                    continue;
                }

                if (name == "margin-left")
                {
                    vstyle.MarginLeft = CssLength.Parse(styleEntry[1]);
                    continue;
                }


                if (name == "margin-top")
                {
                    vstyle.MarginTop = CssLength.Parse(styleEntry[1]);
                    continue;
                }

                if (name == "width")
                {
                    vstyle.Width = CssLength.Parse(styleEntry[1]);
                    continue;
                }

                if (name == "height")
                {
                    vstyle.Height = CssLength.Parse(styleEntry[1]);
                    continue;
                }

                if (name == "z-index")
                {
                    // A z-index that is not an integer is dropped without changing ZIndex;
                    // negative values parse normally.
                    if (int.TryParse(styleEntry[1], out int result))
                    {
                        vstyle.ZIndex = result;
                    }
                    continue;
                }

                if (name == "visibility")
                {
                    // Only "visible" and "hidden" are recognized; any other value, or a value with
                    // surrounding spaces, leaves Visible unchanged.
                    if (styleEntry[1] == "visible")
                    {
                        vstyle.Visible = true;
                    }
                    else if (styleEntry[1] == "hidden")
                    {
                        vstyle.Visible = false;
                    }
                    continue;
                }

                if (name == "mso-wrap-style")
                {
                    vstyle.WrapStyle = styleEntry[1];
                    continue;
                }

                if (name == "layout-flow")
                {
                    vstyle.LayoutFlow = styleEntry[1];
                    continue;
                }

                if (name == "mso-layout-flow-alt")
                {
                    vstyle.LayoutFlowAlt = styleEntry[1];
                    continue;
                }
                // Unrecognized entries are kept in their original text with a leading ';', so
                // "v-text-anchor:middle" adds ";v-text-anchor:middle" to ExtraStyle, and later
                // entries keep appending.
                vstyle.ExtraStyle += ";" + items[i];
            }
            return vstyle;
        }
        /// <summary>
        /// Reads a fill element into a ShapeOptions object, attributes first, then any nested fill
        /// element. The relid attribute is stored in Comment, which GetZipPictures matches against
        /// image relationship ids to attach picture bytes to the fill.
        /// </summary>
        private static ShapeOptions ReadParagraphFillStyles(XmlReader xr)
        {
            var fs = new ShapeOptions();
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return fs;
            }
            while (xr.MoveToNextAttribute())
            {
                switch (xr.LocalName)
                {
                    case "id":
                        fs.Title = xr.ReadContentAsString();
                        break;
                    case "type":
                        // Enum.Parse here is case-sensitive and throws ArgumentException for a
                        // type name that FillKind does not define.
                        fs.Anchor = (GrapeCity.Documents.Excel.Drawing.FillKind)Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.FillKind), xr.ReadContentAsString());
                        break;
                    case "on":
                        fs.IsHidden = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                    case "color":
                        fs.AltText = xr.ReadContentAsString();
                        break;
                    case "opacity":
                        var opacity = xr.ReadContentAsString();
                        // A value containing "f" has its last character dropped and the rest
                        // parsed as an integer, so "32768f" gives 32768. Otherwise the value is
                        // read as a double, scaled by 65536 and truncated, so "0.5" also gives
                        // 32768.
                        if (opacity.Contains("f"))
                        {
                            if (!int.TryParse(opacity.Substring(0, opacity.Length - 1), out int result))
                            {
                                break;
                            }
                            fs.ZOrder = result;
                        }
                        else
                        {
                            fs.ZOrder = (int)(xr.ReadContentAsDouble() * 65536);
                        }
                        break;
                    case "color2":
                        fs.Name = xr.ReadContentAsString();
                        break;
                    case "src":
                        fs.Description = xr.ReadContentAsString();
                        break;
                    case "href":
                        fs.Hyperlink = xr.ReadContentAsString();
                        break;
                    case "althref":
                        fs.Tooltip = xr.ReadContentAsString();
                        break;
                    case "size":
                        fs.Macro = xr.ReadContentAsString();
                        break;
                    case "origin":
                        fs.Placeholder = xr.ReadContentAsString();
                        break;
                    case "position":
                        fs.Caption = xr.ReadContentAsString();
                        break;
                    case "colors":
                        fs.Formula = xr.ReadContentAsString();
                        break;
                    case "angle":
                        // angle is read as a double; a value that is not a number throws from
                        // ReadContentAsDouble.
                        fs.Rotation = xr.ReadContentAsDouble();
                        break;
                    case "alignshape":
                        fs.IsFlipped = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                    case "focus":
                        fs.Fill = xr.ReadContentAsString();
                        break;
                    case "focussize":
                        fs.LineColor = xr.ReadContentAsString();
                        break;
                    case "focusposition":
                        fs.Shadow = xr.ReadContentAsString();
                        break;
                    case "method":
                        // ShadingMode names are matched case-sensitively; an unknown method name
                        // throws.
                        fs.TextFrame = (ShadingMode)Enum.Parse(typeof(ShadingMode), xr.ReadContentAsString());
                        break;                   
                    case "detectmouseclick":
                        fs.IsVisible = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                    case "title":
                        fs.Style = xr.ReadContentAsString();
                        break;
                    case "opacity2":
                        fs.Theme = xr.ReadContentAsString();
                        break;
                    case "recolor":
                        fs.IsLocked = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                    case "rotate":
                        fs.IsPrintable = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                    case "relid":
                        fs.Comment = xr.ReadContentAsString();
                        break;
                    default:
                        break;
                }
            }
            xr.MoveToElement();
            if (xr.IsEmptyElement)
            {
                return fs;
            }
            // The nested loop only looks for a fill child, whose type goes to Connector through
            // ReadFillType; the loop ends on this element's closing tag.
            var elementDepth = xr.Depth;
            while (xr.Read())
            {
                if (xr.Depth <= elementDepth)
                {
                    break;
                }
                if (xr.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string name = xr.LocalName;
                    switch (name)
                    {
                        case "fill":
                            fs.Connector = ReadFillType(xr);
                            break;
                        default:
                            break;
                    }
                }
                if (xr.Depth <= elementDepth)
                {
                    break;
                }
            }
            xr.MoveToElement();
            return fs;
        }
        /// <summary>
        /// Reads only the type attribute of a nested fill element, with the same case-sensitive
        /// FillKind parsing as the outer fill; other attributes are ignored.
        /// </summary>
        private static ChartTitleHolder ReadFillType(XmlReader xr)
        {
            var holder = new ChartTitleHolder();
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return holder;
            }
            while (xr.MoveToNextAttribute())
            {
                if (xr.LocalName == "type")
                {
                    holder.Title = (GrapeCity.Documents.Excel.Drawing.FillKind)Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.FillKind), xr.ReadContentAsString());
                }
            }
            xr.MoveToElement();
            return holder;
        }
        /// <summary>
        /// Reads a shadow element's on, color and obscured attributes; on uses ParseTrueFalse, so a
        /// missing or "f" value leaves IsItalic false.
        /// </summary>
        private static TextFormat2 ReadParagraphShadowStyles(XmlReader xr)
        {
            var a = new TextFormat2();
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return a;
            }
            while (xr.MoveToNextAttribute())
            {
                switch (xr.LocalName)
                {
                    case "on":
                        a.IsItalic = ParseTrueFalse(xr.ReadContentAsString());
                        break;
                    case "color":
                        a.Color = xr.ReadContentAsString();
                        break;
                    case "obscured":
                        a.Mode = xr.ReadContentAsString();
                        break;
                    default:
                        break;
                }
            }
            xr.MoveToElement();
            return a;
        }
        /// <summary>
        /// Reads a textbox element's style, inset and singleclick attributes, then looks for div
        /// children whose first attribute is style and reads their font content through ReadFont.
        /// </summary>
        private static LinkInfo ReadTextBoxStyle(XmlReader xr)
        {
            var a = new LinkInfo();
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return a;
            }
            while (xr.MoveToNextAttribute())
            {
                switch (xr.LocalName)
                {
                    case "style":
                        a.Address = xr.ReadContentAsString();
                        break;
                    case "inset":
                        // inset must split into exactly four comma-separated parts, otherwise all
                        // four targets stay unset. "1mm,2mm,3mm,4mm" sets ScreenTip "1mm",
                        // TargetFrame "2mm", Text "3mm" and Label "4mm"; parts are not trimmed.
                        var inset = xr.ReadContentAsString().Split(new[] { ',' });
                        if (inset.Count() != 4)
                        {
                            break;
                        }
                        a.ScreenTip = inset[0];
                        a.TargetFrame = inset[1];
                        a.Text = inset[2];
                        a.Label = inset[3];
                        break;
                    case "singleclick":
                        a.Notes = xr.ReadContentAsString();
                        break;
                    default:
                        break;
                }
            }
            xr.MoveToElement();
            if (xr.IsEmptyElement)
            {
                return a;
            }
            var elementDepth = xr.Depth;
            while (xr.Read())
            {
                if (xr.Depth <= elementDepth)
                {
                    break;
                }
                if (xr.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string name = xr.LocalName;
                    if (name == "div")
                    {
                        // Only the div's first attribute is examined; a div whose style attribute
                        // comes second, or that has none, is skipped. The reader is on that
                        // attribute when ReadFont is called, which first moves back to the div.
                        xr.MoveToNextAttribute();
                        if (xr.LocalName == "style")
                        {
                            a.SubAddress = xr.ReadContentAsString();
                            a.Target = ReadFont(xr);
                        }
                    }
                }
                if (xr.Depth <= elementDepth)
                {
                    break;
                }
            }
            xr.MoveToElement();
            return a;
        }

        /// <summary>
        /// Collects font data from the div the reader is on: each font element's face, size and
        /// color overwrite the previous ones, so the last font wins, while each font's inner markup
        /// is appended to Suffix. For a div holding font face "Tahoma" size "160" with text "Hi",
        /// Kind is "Tahoma", Index 160 and Suffix "Hi".
        /// </summary>
        private static LinkTarget2 ReadFont(XmlReader xr)
        {
            var a = new LinkTarget2();
            xr.MoveToElement();
            var elementDepth = xr.Depth;
            // Returns null only for an empty div without attributes; ReadTextBoxStyle calls this
            // only after finding a style attribute, so that branch is not reached from there.
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return null;
            }
            bool innerReadFirst = false;
            while (innerReadFirst || xr.Read())
            {
                innerReadFirst = false;
                if (xr.Depth <= elementDepth)
                {
                    break;
                }
                if (xr.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // Non-font elements are stepped into rather than skipped, so font elements
                    // nested inside other markup are still found; font elements nested inside a
                    // font are only part of that font's inner markup.
                    if (xr.LocalName != "font")
                    {
                        continue;
                    }
                    while (xr.MoveToNextAttribute())
                    {
                        switch (xr.LocalName)
                        {
                            case "face":
                                a.Kind = xr.ReadContentAsString();
                                break;
                            case "size":
                                // size must be an integer, since ReadContentAsInt is used.
                                a.Index = xr.ReadContentAsInt();
                                break;
                            case "color":
                                a.Prefix = xr.ReadContentAsString();
                                break;
                            default:
                                break;
                        }
                    }
                    xr.MoveToElement();
                    // ReadInnerXml moves the reader past the font's closing tag onto the next
                    // node, so innerReadFirst stops the loop from calling Read and skipping that
                    // node.
                    a.Suffix = a.Suffix + xr.ReadInnerXml();
                    innerReadFirst = true;
                }
            }
            xr.MoveToElement();
            return a;
        }

        /// <summary>
        /// Reads a ClientData element: the ObjectType attribute goes to Text, and each known child
        /// element sets one property of the NoteFormat. Value-bearing children are read by stepping
        /// onto their text node with Read; flag children set their property by presence alone,
        /// ignoring their content.
        /// </summary>
        internal static NoteFormat ReadClientData(XmlReader xr)
        {
            var data = new NoteFormat();
            if (xr.IsEmptyElement && !xr.HasAttributes)
            {
                return data;
            }
            while (xr.MoveToNextAttribute())
            {
                if (xr.LocalName == "ObjectType")
                {
                    data.Text = xr.ReadContentAsString();
                }
            }
            xr.MoveToElement();
            if (xr.IsEmptyElement)
            {
                return data;
            }
            int elementDepth = xr.Depth;
            bool firstSubNode = false;
            // The check at the end of the body stops the loop on the closing tag even before any
            // child element is seen, so firstSubNode only decides which of the two checks fires.
            while (xr.Read())
            {
                if (xr.Depth <= elementDepth & firstSubNode)
                {
                    break;
                }
                if (xr.NodeType == System.Xml.XmlNodeType.Element)
                {
                    firstSubNode = true;
                    switch (xr.LocalName)
                    {
                        // Presence alone sets these two flags: MoveWithCells makes Resizable false
                        // and SizeWithCells makes Movable false, whatever the element contains.
                        case "MoveWithCells":
                            data.Resizable = false;
                            break;
                        case "SizeWithCells":
                            data.Movable = false;
                            break;
                        case "Anchor":
                            xr.Read();
                            // The raw text of the Anchor element is handed to AnchorRecord.Parse
                            // unchanged.
                            data.Border = AnchorRecord.Parse(xr.Value);
                            break;
                        case "Locked":
                            xr.Read();
                            // Only the exact text "False" yields false for Locked, LockText and
                            // AutoFill; "false" or "0" yields true.
                            data.Visible = !(xr.Value == "False");
                            break;
                        case "LockText":
                            xr.Read();
                            data.IsEnabled = !(xr.Value == "False");
                            break;
                        case "AutoFill":
                            xr.Read();
                            data.AutoSize = !(xr.Value == "False");
                            break;
                        case "TextHAlign":
                            xr.Read();
                            // Alignment names are matched ignoring case; empty text leaves the
                            // alignment unchanged, while an unknown name throws.
                            if (xr.Value != String.Empty) data.HorizontalAlign = (GrapeCity.Documents.Excel.HorizontalAlignment)Enum.Parse(typeof(GrapeCity.Documents.Excel.HorizontalAlignment), xr.Value, true);
                            break;
                        case "TextVAlign":
                            xr.Read();
                            if (xr.Value != String.Empty) data.VerticalAlign = (GrapeCity.Documents.Excel.VerticalAlignment)Enum.Parse(typeof(GrapeCity.Documents.Excel.VerticalAlignment), xr.Value, true);
                            break;
                        case "Row":
                            xr.Read();
                            // ReadContentAsInt reads the text node and moves past it; for example
                            // a Row of 3 sets Left to 3 and a Column of 5 sets Top to 5.
                            data.Left = xr.ReadContentAsInt();
                            break;
                        case "Column":
                            xr.Read();
                            data.Top = xr.ReadContentAsInt();
                            break;

                        case "Visible":
                            // An empty Visible element sets Bold to true; otherwise bool.TryParse
                            // accepts "true" or "False" in any case, and text such as "t" leaves
                            // Bold unchanged.
                            if (!xr.IsEmptyElement)
                            {
                                xr.Read();
                                if (bool.TryParse(xr.Value, out bool result))
                                {
                                    data.Bold = result;
                                }
                            }
                            else
                            {
                                data.Bold = true;
                            }
                            break;
                        case "PrintObject":
                            xr.Read();
                            // Convert.ToBoolean accepts only "True" or "False" ignoring case;
                            // other text throws FormatException.
                            data.HasFrame = Convert.ToBoolean(xr.Value);
                            break;
                        case "FmlaMacro":
                            xr.Read();
                            data.Tag = xr.Value;
                            break;
                        case "AutoLine":
                            xr.Read();
                            data.IsReadOnly = Convert.ToBoolean(xr.Value);
                            break;
                        case "FmlaLink":
                            xr.Read();
                            data.Format = xr.Value;
                            break;
                        case "FmlaPict":
                            xr.Read();
                            data.Title = xr.Value;
                            break;
                        case "FmlaRange":
                            xr.Read();
                            data.Suffix = xr.Value;
                            break;
                        case "Checked":
                            xr.Read();
                            data.Opacity = xr.ReadContentAsInt();
                            break;
                        case "Val":
                            xr.Read();
                            // These numeric children use Convert.ToInt32 on the text, so
                            // non-numeric text throws FormatException.
                            data.MarginLeft = Convert.ToInt32(xr.Value);
                            break;
                        case "Min":
                            xr.Read();
                            data.MarginTop = Convert.ToInt32(xr.Value);
                            break;
                        case "Max":
                            xr.Read();
                            data.MarginRight = Convert.ToInt32(xr.Value);
                            break;
                        case "Inc":
                            xr.Read();
                            data.ColumnSpan = Convert.ToInt32(xr.Value);
                            break;
                        case "Page":
                            xr.Read();
                            data.RowSpan = Convert.ToInt32(xr.Value);
                            break;
                        case "Dx":
                            xr.Read();
                            data.Column = Convert.ToInt32(xr.Value);
                            break;
                        case "Sel":
                            xr.Read();
                            data.Row = Convert.ToInt32(xr.Value);
                            break;
                        case "NoThreeD2":
                            // Presence-only flags: each of these elements sets its property
                            // regardless of content, and the property is never cleared here.
                            data.ShowBorder = false;
                            break;
                        case "NoThreeD":
                            data.Wrap = true;
                            break;
                        case "FirstButton":
                            data.Italic = true;
                            break;
                        case "Horiz":
                            data.Underline = true;
                            break;
                        case "SelType":
                            xr.Read();

                            // SelType is parsed case-sensitively against Forms.ListSelectionMode
                            // names; an unknown name throws.
                            data.Font = (Forms.ListSelectionMode)Enum.Parse(typeof(Forms.ListSelectionMode), xr.Value);

                            break;
                        case "LCT":
                            xr.Read();
                            data.FontColor = xr.Value;
                            break;
                        case "DropStyle":
                            xr.Read();
                            data.FontName = xr.Value;
                            break;
                        case "DropLines":
                            xr.Read();
                            data.Width = Convert.ToInt32(xr.Value);
                            break;
                        case "CF":
                            xr.Read();
                            data.Hint = xr.Value;
                            break;
                        case "AutoPict":
                            data.Rotated = true;
                            break;
                        case "DDE":
                            data.Selected = true;
                            break;
                        case "Camera":
                            data.Focused = true;
                            break;
                        case "Disabled":
                            data.Active = true;
                            break;
                        case "Cancel":
                            data.ShowHeader = true;
                            break;
                        case "Default":
                            data.ShowFooter = true;
                            break;
                        case "Dismiss":
                            data.Snap = true;
                            break;
                        case "Help":
                            data.Grouped = true;
                            break;
                        case "MultiSel":
                            xr.Read();
                            // MultiSel holds comma-separated indexes, each appended to Indexes in
                            // order, so "1,3,4" adds 1, 3 and 4.
                            string[] values = xr.Value.Split(new char[] { ',' });
                            for (int i = 0; i < values.Length; i++)
                            {
                                string value = values[i];
                                data.Indexes.Add(Convert.ToInt32(value));
                            }
                            break;
                        case "ListItem":
                            xr.Read();
                            // Every ListItem element adds one entry to Lines, in document order.
                            data.Lines.Add(xr.Value);
                            break;
                        default:
                            break;
                    }
                }
                if (xr.Depth <= elementDepth)
                {
                    break;
                }
            }
            xr.MoveToElement();
            return data;
        }
    }
}
