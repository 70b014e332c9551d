/*
 * Converts between Open XML text-box, canvas-formatting and text-body markup and the model objects
 * TextFrame, LinkedTextFrame, TextFrameFormat and CanvasShape, and records the package's parts and
 * relationships as a graph of DocumentNode objects that is later written back. Read methods copy
 * each attribute only when it is present, and they keep child elements that have no model property
 * as cloned nodes in an AdjustValueCollection. Write methods rebuild the elements from the model.
 * For the part graph, CollectRelationships must run before BuildPartGraph, because it fills the
 * pendingParts, externalRelationships and hyperlinkRelationships lists that BuildPartGraph
 * consumes and then empties; ApplyPartGraph later writes document.PendingNodes back into
 * wordDocument.
 */
using System;
using System.Collections.Generic;
using Wps = DocumentFormat.OpenXml.Office2010.Word.DrawingShape;
using wpsc = DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas;
using System.Linq;
using GrapeCity.Documents.Word;
using DocumentFormat.OpenXml.Packaging;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        #region Import

        #region Drawing Object

        /// <summary>
        /// Builds a non-visual drawing properties element of any type T. The id and name attributes
        /// are always written, with a null name becoming an empty string. Title, descr and hidden
        /// are written only when set, so default values leave no attribute. Children are appended
        /// in this order: click hyperlink, hover hyperlink, then the element held by Parent.
        /// </summary>
        private T BuildNonVisualProperties<T>(IDrawingProperties properties) where T : DocumentFormat.OpenXml.OpenXmlElement, new()
        {
            var element = new T();
            element.SetAttribute(new DocumentFormat.OpenXml.OpenXmlAttribute("id", null, properties.ID.ToString()));
            element.SetAttribute(new DocumentFormat.OpenXml.OpenXmlAttribute("name", null, properties.Name ?? string.Empty));
            if (!string.IsNullOrEmpty(properties.Title))
                element.SetAttribute(new DocumentFormat.OpenXml.OpenXmlAttribute("title", null, properties.Title));
            if (!string.IsNullOrEmpty(properties.AlternativeText))
                element.SetAttribute(new DocumentFormat.OpenXml.OpenXmlAttribute("descr", null, properties.AlternativeText));
            if (properties.Hidden)
                element.SetAttribute(new DocumentFormat.OpenXml.OpenXmlAttribute("hidden", null, BoolToOnOffString(properties.Hidden)));
            if (properties.HasHyperlinkOnClick)
                element.AppendChild(ExportHyperlinkOnClick(properties.HyperlinkOnClick));
            if (properties.HasHyperlinkOnHover)
                element.AppendChild(ConvertHyperlinkOnHover(properties.HyperlinkOnHover));
            element.AppendChild(properties.Parent?.Clone().Element);
            return element;
        }

        #endregion

        #region Canvas Shape

        private void ApplyWholeFormatting(wpsc.WholeFormatting formatting, CanvasShape shape)
        {
            if (formatting == null) return;

            // Dispatches on the child's local name. ln is parsed into shape.Line, effectLst and
            // effectDag are kept whole as cloned nodes, and any other child is ignored.
            foreach (var child in formatting.Elements())
            {
                switch (child.LocalName)
                {
                    case "ln": ReadLineProperties(child as DocumentFormat.OpenXml.Drawing.Outline, shape.Line); break;
                    case "effectLst": shape.WholeFormattingEffectList = new AdjustValueCollection(child.CloneNode(true)); break;
                    case "effectDag": shape.WholeFormattingEffectDag = new AdjustValueCollection(child.CloneNode(true)); break;
                }
            }
        }

        /// <summary>
        /// Creates the container lazily, so it returns null when the shape has no line format and
        /// neither effect collection is set; callers can use that null to leave the element out.
        /// When several parts are present, the outline is set first, then the effect list and then
        /// the effect DAG are appended.
        /// </summary>
        private wpsc.WholeFormatting CreateWholeFormatting(CanvasShape shape)
        {
            wpsc.WholeFormatting formatting = null;
            if (shape.HasLineFormat)
            {
                formatting = formatting ?? new wpsc.WholeFormatting();
                formatting.Outline = BuildLineProperties<DocumentFormat.OpenXml.Drawing.Outline>(shape.Line);
            }
            if (shape.WholeFormattingEffectList != null)
            {
                formatting = formatting ?? new wpsc.WholeFormatting();
                formatting.AppendChild(shape.WholeFormattingEffectList.Clone().Element);
            }
            if (shape.WholeFormattingEffectDag != null)
            {
                formatting = formatting ?? new wpsc.WholeFormatting();
                formatting.AppendChild(shape.WholeFormattingEffectDag.Clone().Element);
            }
            return formatting;
        }

        #endregion Canvas Shape

        #region Text Frame

        /// <summary>
        /// Creates the frame, attaches it to parent at the optional location, and then converts
        /// each element of the text-box content into the frame. The frame's own ParentBody is
        /// passed on, so nested paragraphs land in the frame's body.
        /// </summary>
        private TextFrame ReadTextFrame(Wps.TextBoxInfo2 textBox, GrapeCity.Documents.Word.ContentObject parent, Body body, InsertLocation? location = null)
        {
            var frame = new TextFrame(body);
            frame.Insert(parent, location);
            // Registers the frame's body at most once, so the same body passed for several frames
            // is listed only once.
            if (!bodies.Contains(body))
                bodies.Add(body);
            if (textBox.Id != null) frame.ID = textBox.Id.Value;
            if (textBox.TextBoxContent != null)
            {
                foreach (var element in textBox.TextBoxContent.Elements())
                    ConvertElement(element, frame, frame.ParentBody);
            }
            // The extension list has no model properties, so the whole node is kept and restored
            // by WriteTextBoxInfo.
            if (textBox.OfficeArtExtensionList != null)
                frame.Formatting = new AdjustValueCollection(textBox.OfficeArtExtensionList.CloneNode(true));

            return frame;
        }

        /// <summary>
        /// Appends the new text box to parent before filling it, so the element is already in the
        /// tree while the frame's children are converted into its content.
        /// </summary>
        private Wps.TextBoxInfo2 WriteTextBoxInfo(DocumentFormat.OpenXml.OpenXmlElement parent, TextFrame frame)
        {
            var textBox = new Wps.TextBoxInfo2();
            parent.AppendChild(textBox);

            // The markup id is an unsigned 16-bit value, so the frame ID is narrowed to ushort
            // here; ReadTextFrame widens it back.
            textBox.Id = (ushort)frame.ID;
            var content = textBox.TextBoxContent = new DocumentFormat.OpenXml.Wordprocessing.TextBoxContent();
            foreach (var child in frame.Children)
                ConvertContent(content, child);
            textBox.AppendChild(frame.Formatting?.Clone().Element);

            return textBox;
        }

        #endregion Text Frame

        #region TextFrameFormat

        /// <summary>
        /// Every attribute overrides the format only when it is present, so any attribute missing
        /// from the markup leaves the format's existing value in place. Insets, column spacing and
        /// flat-text depth are EMUs in the markup and points in the model; rotation is stored in
        /// sixtieths of a thousandth of a degree.
        /// </summary>
        private void ReadTextBodyProperties(Wps.TextBodyProperties properties, TextFrameFormat format)
        {
            if (properties == null) return;

            if (properties.BottomInset != null)
                format.Margin.BottomEdge = EmuToPoints(properties.BottomInset.Value);
            if (properties.LeftInset != null)
                format.Margin.LeftEdge = EmuToPoints(properties.LeftInset.Value);
            if (properties.RightInset != null)
                format.Margin.RightEdge = EmuToPoints(properties.RightInset.Value);
            if (properties.TopInset != null)
                format.Margin.TopEdge = EmuToPoints(properties.TopInset.Value);
            if (properties.Wrap != null)
                format.WordWrap = Convert.ToBoolean(properties.Wrap.Value);
            if (properties.UpRight != null)
                format.NoTextRotation = properties.UpRight.Value;
            // Both enum casts map by numeric value, so the model's TextOrientation and
            // TextVerticalAnchor must keep the same member values as the SDK's vertical-text and
            // anchoring enums.
            if (properties.Vertical != null)
                format.Orientation = (GrapeCity.Documents.Word.TextOrientation)(properties.Vertical.Value);
            if (properties.Anchor != null)
                format.VerticalAnchor = (GrapeCity.Documents.Word.TextVerticalAnchor)(properties.Anchor.Value);
            // A centred anchor maps to Flexible and an uncentred one to Fixed;
            // WriteTextBodyProperties uses the same pairing in reverse.
            if (properties.AnchorCenter != null)
                format.HorizontalAnchor = properties.AnchorCenter.Value ? LayoutMode2.Flexible : LayoutMode2.Fixed;
            if (properties.ColumnCount != null)
                format.TextBody.ColumnCount = properties.ColumnCount.Value;
            if (properties.ColumnSpacing != null)
                format.TextBody.ColumnSpacing = EmuToPoints(properties.ColumnSpacing.Value);
            if (properties.RightToLeftColumns != null)
                format.TextBody.RightToLeftColumns = properties.RightToLeftColumns.Value;
            if (properties.HorizontalOverflow != null)
                format.HorizontalOverflow = properties.HorizontalOverflow.Value;
            if (properties.VerticalOverflow != null)
                format.VerticalOverflow = properties.VerticalOverflow.Value;
            if (properties.CompatibleLineSpacing != null)
                format.CompatibleLineSpacing = properties.CompatibleLineSpacing.Value;
            if (properties.ForceAntiAlias != null)
                format.ForceAntiAlias = properties.ForceAntiAlias.Value;
            if (properties.FromWordArt != null)
                format.FromWordArt = properties.FromWordArt.Value;
            if (properties.UseParagraphSpacing != null)
                format.UseFirstLastParagraphSpacing = properties.UseParagraphSpacing.Value;
            if (properties.Rotation != null)
                format.Rotation = SixtyThousandthsToUnits(properties.Rotation.Value);
            // Child elements such as autofit, 3-D, flat text, warp and extensions are handled
            // after the attributes by name.
            foreach (var child in properties.Elements())
                ReadTextBodyExtension(child, format);
        }

        /// <summary>
        /// Unlike the reader, it writes every attribute, including defaults. For example, WordWrap
        /// false is written as wrap None rather than being omitted. The child elements are appended
        /// in the order the DrawingML bodyPr sequence expects: warp, autofit, scene, 3-D or flat
        /// text, then extensions.
        /// </summary>
        private Wps.TextBodyProperties WriteTextBodyProperties(TextFrameFormat format)
        {
            var properties = new Wps.TextBodyProperties()
            {
                BottomInset = PointsToEmu(format.Margin.BottomEdge),
                LeftInset = PointsToEmu(format.Margin.LeftEdge),
                RightInset = PointsToEmu(format.Margin.RightEdge),
                TopInset = PointsToEmu(format.Margin.TopEdge),
                Wrap = format.WordWrap ? DocumentFormat.OpenXml.Drawing.TextWrappingValues.Square : DocumentFormat.OpenXml.Drawing.TextWrappingValues.None,
                UpRight = format.NoTextRotation,
                Vertical = (DocumentFormat.OpenXml.Drawing.TextVerticalValues)(format.Orientation),
                Anchor = (DocumentFormat.OpenXml.Drawing.TextAnchoringTypeValues)(format.VerticalAnchor),
                AnchorCenter = format.HorizontalAnchor == LayoutMode2.Flexible,
                ColumnCount = format.TextBody.ColumnCount,
                ColumnSpacing = PointsToEmu(format.TextBody.ColumnSpacing),
                RightToLeftColumns = format.TextBody.RightToLeftColumns,
                HorizontalOverflow = format.HorizontalOverflow,
                VerticalOverflow = format.VerticalOverflow,
                CompatibleLineSpacing = format.CompatibleLineSpacing,
                ForceAntiAlias = format.ForceAntiAlias,
                FromWordArt = format.FromWordArt,
                UseParagraphSpacing = format.UseFirstLastParagraphSpacing,
                Rotation = UnitsToSixtyThousandths(format.Rotation)
            };
            // A preset warp element is always written, even when the format has no
            // AdjustValueList.
            properties.AppendChild(WritePresetTextWrap(format));
            // Only one autofit child is allowed. FitShapeToText wins over NoAutoFit, which wins
            // over the kept NormalAutoFit node, so a format read with both spAutoFit and noAutofit
            // writes back only spAutoFit.
            if (format.FitShapeToText)
                properties.AppendChild(new DocumentFormat.OpenXml.Drawing.ShapeAutoFit());
            else if (format.NoAutoFit)
                properties.AppendChild(new DocumentFormat.OpenXml.Drawing.NoAutoFit());
            else if (format.NormalAutoFit != null)
                properties.AppendChild(format.NormalAutoFit.Clone().Element);
            if (format.HasThreeDScene)
                properties.AppendChild(this.BuildScene3D(format.ThreeDScene));
            // Flat text and a 3-D shape are alternatives. When FlatText is set, any ThreeDFormat
            // is not written.
            if (format.FlatText)
                properties.AppendChild(WriteFlatText(format));
            else if (format.HasThreeDFormat)
                properties.AppendChild(this.BuildShape3D(format.ThreeDFormat));
            properties.AppendChild(format.ExtensionList?.Clone().Element);
            return properties;
        }

        /// <summary>
        /// Dispatches one bodyPr child by its local name. Unlisted names are skipped, and extLst
        /// and normAutofit are kept as cloned nodes for the writer.
        /// </summary>
        private void ReadTextBodyExtension(DocumentFormat.OpenXml.OpenXmlElement element, TextFrameFormat format)
        {
            switch (element.LocalName)
            {
                case "extLst": format.ExtensionList = new AdjustValueCollection(element.CloneNode(true)); break;

                case "scene3d": this.ReadThreeDScene(element as DocumentFormat.OpenXml.Drawing.Scene3DType, format.ThreeDScene); break;
                case "sp3d": this.ReadThreeDFormat(element as DocumentFormat.OpenXml.Drawing.Shape3DType, format.ThreeDFormat); break;
                case "flatTx": ReadFlatText(element as DocumentFormat.OpenXml.Drawing.FlatText, format); break;

                case "normAutofit": format.NormalAutoFit = new AdjustValueCollection(element.CloneNode(true)); break;
                case "spAutoFit": format.FitShapeToText = true; break;
                case "noAutofit": format.NoAutoFit = true; break;

                case "prstTxWarp": ReadPresetTextWrap(element as DocumentFormat.OpenXml.Drawing.PresetTextWrap, format); break;
            }
        }

        /// <summary>
        /// A null wrap, which can come from the as-cast in ReadTextBodyExtension, leaves the format
        /// unchanged.
        /// </summary>
        private void ReadPresetTextWrap(DocumentFormat.OpenXml.Drawing.PresetTextWrap wrap, TextFrameFormat format)
        {
            if (wrap == null) return;

            if (wrap.Preset != null)
                format.WrapFormat = wrap.Preset.Value;
            if (wrap.AdjustValueList != null)
                format.AdjustValueList = new AdjustValueCollection(wrap.AdjustValueList.CloneNode(true));
        }

        private DocumentFormat.OpenXml.Drawing.PresetTextWrap WritePresetTextWrap(TextFrameFormat format)
        {
            var wrap = new DocumentFormat.OpenXml.Drawing.PresetTextWrap()
            {
                Preset = format.WrapFormat,
                AdjustValueList = (DocumentFormat.OpenXml.Drawing.AdjustValueList)format.AdjustValueList?.Clone().Element
            };
            return wrap;
        }

        /// <summary>
        /// FlatText is set before the null check, so the element's presence alone marks the format
        /// as flat text, even when the cast yielded null and no depth can be read.
        /// </summary>
        private void ReadFlatText(DocumentFormat.OpenXml.Drawing.FlatText flatText, TextFrameFormat format)
        {
            format.FlatText = true;
            if (flatText == null) return;

            if (flatText.Z != null)
                format.FlatTextZ = EmuToPoints(flatText.Z);
        }

        /// <summary>
        /// The z attribute is written only for a non-zero depth. For example, a FlatTextZ of 0
        /// gives an empty flatTx element, which ReadFlatText reads back as flat text with its depth
        /// left unchanged.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.FlatText WriteFlatText(TextFrameFormat format)
        {
            var flatText = new DocumentFormat.OpenXml.Drawing.FlatText();
            if (format.FlatTextZ != 0)
                flatText.Z = (long)PointsToEmu(format.FlatTextZ);
            return flatText;
        }
        #endregion

        #region Linked Text Frame

        /// <summary>
        /// Maps the markup id to LinkIndex and the sequence to Index, and keeps the extension list
        /// whole. No text content is converted here.
        /// </summary>
        private LinkedTextFrame ReadLinkedTextFrame(Wps.LinkedTextBox textBox, ContentObject parent, Body body, InsertLocation? location = null)
        {
            var frame = new LinkedTextFrame(body);
            frame.Insert(parent, location);
            if (textBox.Id != null) frame.LinkIndex = textBox.Id.Value;
            if (textBox.Sequence != null) frame.Index = textBox.Sequence.Value;
            if (textBox.OfficeArtExtensionList != null)
                frame.Formatting = new AdjustValueCollection(textBox.OfficeArtExtensionList.CloneNode(true));

            return frame;
        }

        /// <summary>
        /// Reverses ReadLinkedTextFrame. Index is narrowed to ushort for the sequence attribute,
        /// and the kept extension list is cast back to its typed element.
        /// </summary>
        private Wps.LinkedTextBox WriteLinkedTextBox(DocumentFormat.OpenXml.OpenXmlElement parent, LinkedTextFrame frame)
        {
            var textBox = new Wps.LinkedTextBox();
            parent.AppendChild(textBox);

            textBox.Id = frame.LinkIndex;
            textBox.Sequence = (ushort)frame.Index;
            textBox.OfficeArtExtensionList = (Wps.OfficeArtExtensionList)frame.Formatting?.Clone().Element;

            return textBox;
        }

        #endregion

        #region Part&Relationship

        /// <summary>
        /// Resets the three buffers, then gathers the relationships declared on the package itself
        /// before walking every part reachable from the package's direct parts.
        /// </summary>
        private void CollectRelationships(BrabeVelDocument document)
        {
            pendingParts.Clear();
            externalRelationships.Clear();
            hyperlinkRelationships.Clear();

            foreach (var relationship in wordDocument.ExternalRelationships)
                externalRelationships.Add(relationship);
            foreach (var hyperlink in wordDocument.HyperlinkRelationships)
                hyperlinkRelationships.Add(hyperlink);

            foreach (var pair in wordDocument.Parts)
                CollectPartRelationships(pair.OpenXmlPart);
        }

        /// <summary>
        /// Depth-first walk: the part is queued before its own relationships and then its child
        /// parts are visited.
        /// </summary>
        private void CollectPartRelationships(OpenXmlPart part)
        {
            pendingParts.Add(part);

            foreach (var relationship in part.ExternalRelationships)
                externalRelationships.Add(relationship);
            foreach (var hyperlink in part.HyperlinkRelationships)
                hyperlinkRelationships.Add(hyperlink);

            foreach (var pair in part.Parts)
                CollectPartRelationships(pair.OpenXmlPart);
        }

        /// <summary>
        /// Turns the collected buffers into DocumentNode objects and stores them on the document.
        /// It then clears the buffers, so a second call without a new CollectRelationships builds
        /// an empty list.
        /// </summary>
        private void BuildPartGraph(BrabeVelDocument document)
        {
            var nodes = new List<DocumentNode>();
            // The first pass creates nodes for all queued parts with copyData true, so their
            // stream bytes are captured while the parts are still open.
            foreach (var part in pendingParts)
                GetOrAddPartNode(part, nodes, true);
            // A relationship whose container is the package rather than a part makes the as-cast
            // yield null, and GetOrAddPartNode maps null to the part-less root node.
            foreach (var relationship in externalRelationships)
                GetOrAddPartNode(relationship.Container as OpenXmlPart, nodes, false).ExternalRelationships.Add(new ExternalRelationship2(relationship.Id, relationship.RelationshipType, relationship.Uri));
            foreach (var hyperlink in hyperlinkRelationships)
                GetOrAddPartNode(hyperlink.Container as OpenXmlPart, nodes, false).HyperlinkRelationships.Add(new HyperlinkRelationship2(hyperlink.Id, hyperlink.IsExternal, hyperlink.Uri));
            // Once the bytes are captured, each node's link to the live part is released.
            nodes.ForEach(node => node.ReleasePart());
            document.PendingNodes = nodes;

            pendingParts.Clear();
            externalRelationships.Clear();
            hyperlinkRelationships.Clear();
        }

        /// <summary>
        /// A null part returns the single node that has no part, creating it on first use. For a
        /// real part, the node is hung under the node of each parent part, with the relationship id
        /// taken from that parent; a parent that has no node yet is created recursively. The
        /// parent's data is copied only if that parent was queued by the collection pass.
        /// </summary>
        private DocumentNode GetOrAddPartNode(OpenXmlPart part, List<DocumentNode> nodes, bool copyData)
        {
            DocumentNode node = null;
            if (part == null)
            {
                node = nodes.FirstOrDefault(n => n.HasNoPart());
                if (node == null)
                {
                    node = new DocumentNode(null, null, null, null);
                    nodes.Add(node);
                }
                return node;
            }

            foreach (var parentPart in part.GetParentParts())
            {
                var parentNode = nodes.FirstOrDefault(n => n.IsForPart(parentPart));
                if (parentNode == null)
                    parentNode = GetOrAddPartNode(parentPart, nodes, pendingParts.Contains(parentPart));
                node = GetOrAddRelationNode(parentPart.GetIdOfPart(part), part, nodes, copyData);
                parentNode.Children.Add(node);
                node.Parent = parentNode;
                // The part's node is created on the first parent at most, so later parents must
                // not ask for another copy of its data.
                copyData = false;
            }
            // A part with no parent parts is related from the package itself. For example, the
            // main document part gets its id from wordDocument and is placed under the root node.
            if (node == null)
            {
                var rootNode = nodes.FirstOrDefault(n => n.IsRoot());
                if (rootNode == null)
                    rootNode = GetOrAddPartNode(null, nodes, false);
                node = GetOrAddRelationNode(wordDocument.GetIdOfPart(part), part, nodes, copyData);
                rootNode.Children.Add(node);
                node.Parent = rootNode;
            }

            return node;
        }

        /// <summary>
        /// Reuses an existing node for the part. Otherwise it creates one with the given
        /// relationship id, which keeps one node per part across several parents.
        /// </summary>
        private DocumentNode GetOrAddRelationNode(string id, OpenXmlPart part, List<DocumentNode> nodes, bool copyData)
        {
            var node = nodes.FirstOrDefault(n => n.IsForPart(part));
            if (node == null)
                node = CreatePartNode(id, part, nodes, copyData);
            return node;
        }

        /// <summary>
        /// The node records the id, content type and relationship type. When copyData is set, it
        /// also stores the part's whole stream as a byte array in Data.
        /// </summary>
        private DocumentNode CreatePartNode(string id, OpenXmlPart part, List<DocumentNode> nodes, bool copyData)
        {
            var node = new DocumentNode(id, part.ContentType, part.RelationshipType, part);
            nodes.Add(node);
            if (copyData)
            {
                using (var stream = new System.IO.MemoryStream())
                {
                    part.GetStream().CopyTo(stream);
                    node.Data = stream.ToArray();
                }
            }
            return node;
        }

        #endregion

        #region Docpkg

        /// <summary>
        /// A null PendingNodes is treated as empty, and without a package-root node nothing is
        /// written. The root's relationships are written first, then its child parts recursively
        /// into wordDocument; afterwards each node's part link is reset.
        /// </summary>
        private void ApplyPartGraph(BrabeVelDocument document)
        {
            var root = (document.PendingNodes as IEnumerable<DocumentNode> ?? Array.Empty<DocumentNode>()).FirstOrDefault(n => n.IsPackageRoot());
            if (root == null) return;
            WriteRelationships(root, wordDocument);
            WriteParts(root.Children, wordDocument);
            document.PendingNodes.ForEach(n => n.ResetPart());
        }
        #endregion

        #endregion Import
    }
}
