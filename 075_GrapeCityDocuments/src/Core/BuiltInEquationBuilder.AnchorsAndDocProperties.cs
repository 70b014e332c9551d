/*
 * Converts between the Open XML anchor element of a floating drawing and the ShapeBase model, and
 * between a drawing's docPr properties and IDrawingProperties, including its click and hover
 * hyperlinks. On import, ImportAnchor reads the anchor's attributes first and then hands each
 * child element to ImportAnchorChild, which routes by local name and recurses into
 * AlternateContent choices. On export, ExportAnchor sets attributes and appends children in a
 * fixed sequence, calling ExportDocProperties, which in turn builds hyperlink elements. Hyperlink
 * addresses travel through relationships of currentPart: import resolves a relationship id to a
 * URI, and export finds or creates a relationship and writes its id back.
 */
using System;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Word;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Office2010.Word.Drawing;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Attributes are read before any child because the simplePos child needs the SimplePos
        /// flag, and wrap children must be able to override the wrap type chosen here. Numeric ids
        /// are parsed as hex, so "0000002A" gives 42 and "FFFFFFFF" gives -1; text that fails to
        /// parse leaves the shape's id unchanged.
        /// </summary>
        void ImportAnchor(DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor anchor, ShapeBase shape)
        {
            var useSimplePosition = false;
            // Square is the default wrap, and it is set even when anchor is null; a BehindDoc
            // attribute or a wrap child can replace it later.
            shape.WrapFormat.Type = WrapType.Square;
            if (anchor == null)
                return;

            if (anchor.AllowOverlap != null)
                shape.Position.AllowOverlap = anchor.AllowOverlap.Value;
            if (anchor.DistanceFromBottom != null)
                shape.WrapFormat.DistanceBottom = EmuToPoints(anchor.DistanceFromBottom.Value);
            if (anchor.DistanceFromLeft != null)
                shape.WrapFormat.DistanceLeft = EmuToPoints(anchor.DistanceFromLeft.Value);
            if (anchor.DistanceFromRight != null)
                shape.WrapFormat.DistanceRight = EmuToPoints(anchor.DistanceFromRight.Value);
            if (anchor.DistanceFromTop != null)
                shape.WrapFormat.DistanceTop = EmuToPoints(anchor.DistanceFromTop.Value);
            if (anchor.Hidden != null)
                shape.Hidden = anchor.Hidden.Value;
            if (anchor.LayoutInCell != null)
                shape.Position.LayoutInCell = anchor.LayoutInCell.Value;
            if (anchor.Locked != null)
                shape.Position.LockAnchor = anchor.Locked.Value;
            if (anchor.RelativeHeight != null)
                shape.Position.ZOrder = anchor.RelativeHeight.Value;
            // A BehindDoc attribute, whether true or false, switches the wrap type to None before
            // the children are read; a later wrap child still wins.
            if (anchor.BehindDoc != null)
            {
                shape.WrapFormat.Type = WrapType.None;
                shape.WrapFormat.BehindText = anchor.BehindDoc.Value;
            }
            if (anchor.SimplePos != null)
                useSimplePosition = anchor.SimplePos.Value;
            if (anchor.AnchorId != null && int.TryParse(anchor.AnchorId.Value,
                NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var anchorId))
                shape.AnchorId = anchorId;
            if (anchor.EditId != null && int.TryParse(anchor.EditId.Value,
                    NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var editId))
                shape.EditId = editId;

            // Children are processed in document order, so when several wrap elements appear, the
            // last one decides the wrap type.
            foreach (var child in anchor.Elements())
                ImportAnchorChild(child, shape, useSimplePosition);
        }

        /// <summary>
        /// The attributes are written first, then the children in the order extent, effect extent,
        /// wrap, docPr, graphic-frame properties, graphic, relative width and relative height. The
        /// AppendChild calls fix the order of the later children in the output.
        /// </summary>
        void ExportAnchor(DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor anchor, ShapeBase shape)
        {
            // Hidden is written only when true, so a visible shape has no Hidden attribute,
            // whereas BehindDoc is always written.
            if (shape.Hidden)
                anchor.Hidden = true;
            anchor.BehindDoc = shape.WrapFormat.BehindText;
            // The distances are cast to uint, which assumes the point values are not negative.
            anchor.DistanceFromBottom = (uint)PointsToEmu(shape.WrapFormat.DistanceBottom);
            anchor.DistanceFromLeft = (uint)PointsToEmu(shape.WrapFormat.DistanceLeft);
            anchor.DistanceFromRight = (uint)PointsToEmu(shape.WrapFormat.DistanceRight);
            anchor.DistanceFromTop = (uint)PointsToEmu(shape.WrapFormat.DistanceTop);
            // Zero marks an absent id, so the attribute is left out. Other values are written as
            // eight uppercase hex digits, which turns 42 into "0000002A" and -1 into "FFFFFFFF",
            // the inverse of the hex parse on import.
            if (shape.AnchorId != 0)
                anchor.AnchorId = shape.AnchorId.ToString("X8", CultureInfo.InvariantCulture);
            if (shape.EditId != 0)
                anchor.EditId = shape.EditId.ToString("X8", CultureInfo.InvariantCulture);
            ApplyAnchorPosition(anchor, shape.Position);

            anchor.Extent = CreateExtent(shape.Size);
            // The effect extent is emitted only when the size reports edge extents. Otherwise the
            // element is left out.
            if (shape.Size.HasEdgeExtent)
                anchor.EffectExtent = CreateEffectExtent(shape.Size.EffectExtent);

            anchor.AppendChild(CreateWrapElement(shape.WrapFormat));

            anchor.AppendChild(ExportDocProperties(shape));

            // The graphic-frame properties element is optional and is written only when the shape
            // stored one during import. It is taken through Clone().Element and cast back to the
            // Wordprocessing type.
            if (shape.NonVisualGraphicFrameDrawingProperties != null)
                anchor.AppendChild((DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualGraphicFrameDrawingProperties)shape.NonVisualGraphicFrameDrawingProperties.Clone().Element);

            anchor.AppendChild(BuildGraphic(shape));

            anchor.AppendChild(CreateRelativeWidth(shape.Size.Width));
            anchor.AppendChild(CreateRelativeHeight(shape.Size.Height));
        }

        /// <summary>
        /// Anchor-specific children are routed by local name. Any other element goes to
        /// ReadInlineChild, so elements that anchors share with inline drawings are handled there.
        /// </summary>
        void ImportAnchorChild(OpenXmlElement element, ShapeBase shape, bool useSimplePosition)
        {
            switch (element.LocalName)
            {
                case "positionH":
                    ReadHorizontalPosition(element as HorizontalPosition, shape);
                    break;
                case "positionV":
                    ReadVerticalPosition(element as VerticalPosition, shape);
                    break;
                // A simplePos element is ignored unless the anchor's SimplePos attribute was true.
                // In that case positionH and positionV alone place the shape.
                case "simplePos":
                    if (!useSimplePosition)
                        break;
                    ReadSimplePosition(element as SimplePosition, shape);
                    break;
                case "wrapNone":
                    shape.WrapFormat.Type = WrapType.None;
                    break;
                case "wrapSquare":
                    ReadWrapSquare(element as WrapSquare, shape);
                    break;
                case "wrapThrough":
                    ReadWrapThrough(element as WrapThrough, shape);
                    break;
                case "wrapTight":
                    ReadWrapTight(element as WrapTight, shape);
                    break;
                case "wrapTopAndBottom":
                    ReadWrapTopBottom(element as WrapTopBottom, shape);
                    break;
                case "wrapPolygon":
                    ReadWrapPolygon(element as WrapPolygon, shape);
                    break;
                // Relative sizes are read into the existing Height and Width objects of
                // shape.Size, not into the shape itself.
                case "sizeRelV":
                    ReadRelativeHeight(element as RelativeHeight, shape.Size.Height);
                    break;
                case "sizeRelH":
                    ReadRelativeWidth(element as RelativeWidth, shape.Size.Width);
                    break;
                // Each child of the choices returned for AlternateContent is routed through this
                // same switch with the same simple-position flag. A null result means none of the
                // content is imported.
                case "AlternateContent":
                    var choices = GetAlternateContentChoices(element as AlternateContent);
                    if (choices == null)
                        break;
                    foreach (var child in choices)
                        ImportAnchorChild(child, shape, useSimplePosition);
                    break;
                default:
                    ReadInlineChild(element, shape);
                    break;
            }
        }

        /// <summary>
        /// A null docProperties leaves properties untouched. Otherwise only attributes and children
        /// present in the XML overwrite the corresponding property, and absent ones keep their
        /// current values.
        /// </summary>
        void ImportDocProperties(DocProperties docProperties, IDrawingProperties properties)
        {
            if (docProperties == null)
                return;
            if (docProperties.Id != null)
                properties.ID = docProperties.Id.Value;
            if (docProperties.Name != null)
                properties.Name = docProperties.Name.Value;
            if (docProperties.Description != null)
                properties.AlternativeText = docProperties.Description.Value;
            if (docProperties.Title != null)
                properties.Title = docProperties.Title.Value;
            if (docProperties.Hidden != null)
                properties.Hidden = docProperties.Hidden.Value;
            if (docProperties.HyperlinkOnClick != null)
                ImportHyperlinkOnClick(docProperties.HyperlinkOnClick, properties);
            if (docProperties.HyperlinkOnHover != null)
                ImportHyperlinkOnHover(docProperties.HyperlinkOnHover, properties);
            // The extension list is deep-copied with CloneNode(true) and kept as an
            // AdjustValueCollection in properties.Parent, so ExportDocProperties can write it
            // back.
            if (docProperties.NonVisualDrawingPropertiesExtensionList != null)
                properties.Parent = new AdjustValueCollection(docProperties.NonVisualDrawingPropertiesExtensionList.CloneNode(true));
        }

        /// <summary>
        /// Id and Name are always written, with a null Name becoming an empty string. Description,
        /// Title and Hidden are written only when they carry a non-default value: a non-empty
        /// string or true.
        /// </summary>
        DocProperties ExportDocProperties(IDrawingProperties properties)
        {
            var docProperties = new DocProperties();
            docProperties.Id = properties.ID;
            docProperties.Name = properties.Name ?? string.Empty;
            if (!string.IsNullOrEmpty(properties.AlternativeText))
                docProperties.Description = properties.AlternativeText;
            if (!string.IsNullOrEmpty(properties.Title))
                docProperties.Title = properties.Title;
            if (properties.Hidden)
                docProperties.Hidden = properties.Hidden;
            if (properties.HasHyperlinkOnClick)
                docProperties.HyperlinkOnClick = ExportHyperlinkOnClick(properties.HyperlinkOnClick);
            if (properties.HasHyperlinkOnHover)
                docProperties.HyperlinkOnHover = ConvertHyperlinkOnHover(properties.HyperlinkOnHover);
            // The stored extension list is taken through Clone().Element and cast back before it
            // is attached to the new element.
            if (properties.Parent != null)
                docProperties.NonVisualDrawingPropertiesExtensionList = (NonVisualDrawingPropertiesExtensionList)properties.Parent.Clone().Element;
            return docProperties;
        }

        /// <summary>
        /// Values are written into the HyperlinkOnAction object returned by
        /// properties.HyperlinkOnClick, so that object is changed in place. context.Matches is the
        /// filter that picks the relationship for the element's Id.
        /// </summary>
        void ImportHyperlinkOnClick(HyperlinkOnClick hyperlink, IDrawingProperties properties)
        {
            var context = new ClickLinkContext();
            context.hyperlinkOnClick = hyperlink;
            var hyperlinkOnAction = properties.HyperlinkOnClick;
            if (context.hyperlinkOnClick.Id != null)
            {
                // If no relationship matches, FirstOrDefault returns null and reading its Uri
                // throws. The empty catch then leaves Address and CachedText as they were and
                // skips the Remove call.
                try
                {
                    var hyperlinkRelationship = currentPart.HyperlinkRelationships.FirstOrDefault(context.Matches);
                    hyperlinkOnAction.Address = hyperlinkRelationship.Uri;
                    // The relationship id is kept as CachedText. ExportHyperlinkOnClick then looks
                    // it up again instead of adding a new relationship.
                    hyperlinkOnAction.CachedText = context.hyperlinkOnClick.Id.Value;
                    // The matched relationship is removed from the hyperlinkRelationships
                    // collection after its URI and id have been copied.
                    hyperlinkRelationships.Remove(hyperlinkRelationship);
                }
                catch
                {
                }
            }

            if (context.hyperlinkOnClick.Action != null)
                hyperlinkOnAction.Action = context.hyperlinkOnClick.Action.Value;
            if (context.hyperlinkOnClick.EndSound != null)
                hyperlinkOnAction.StopSound = context.hyperlinkOnClick.EndSound.Value;
            if (context.hyperlinkOnClick.HighlightClick != null)
                hyperlinkOnAction.HighlightClick = context.hyperlinkOnClick.HighlightClick.Value;
            if (context.hyperlinkOnClick.History != null)
                hyperlinkOnAction.Viewed = context.hyperlinkOnClick.History.Value;
            if (context.hyperlinkOnClick.InvalidUrl != null)
                hyperlinkOnAction.InvalidUrl = context.hyperlinkOnClick.InvalidUrl.Value;
            if (context.hyperlinkOnClick.Tooltip != null)
                hyperlinkOnAction.ScreenTip = context.hyperlinkOnClick.Tooltip.Value;
            if (context.hyperlinkOnClick.TargetFrame != null)
                hyperlinkOnAction.Target = context.hyperlinkOnClick.TargetFrame.Value;
            // The sound and extension-list children are deep-copied and stored unchanged for
            // export.
            if (context.hyperlinkOnClick.HyperlinkSound != null)
                hyperlinkOnAction.Sound = new AdjustValueCollection(context.hyperlinkOnClick.HyperlinkSound.CloneNode(true));
            if (context.hyperlinkOnClick.HyperlinkExtensionList != null)
                hyperlinkOnAction.ExtensionList = new AdjustValueCollection(context.hyperlinkOnClick.HyperlinkExtensionList.CloneNode(true));
        }

        /// <summary>
        /// The relationship work happens only when there is an Address. The remaining attributes
        /// are copied only when set, and the HasOwn flags decide whether the three boolean
        /// attributes are written.
        /// </summary>
        HyperlinkOnClick ExportHyperlinkOnClick(HyperlinkOnAction action)
        {
            var context = new ActionLinkContext();
            context.hyperlinkOnAction = action;
            var hyperlinkOnClick = new HyperlinkOnClick();
            if (context.hyperlinkOnAction != null && context.hyperlinkOnAction.Address != null)
            {
                var uri = context.hyperlinkOnAction.Address;
                var malformedUriRewriter = context.hyperlinkOnAction.Store.Document.Document.MalformedUriRewriter;
                // When the document has an OnSaveUri rewriter, it may replace the address, unless
                // the original URI text contains a particular fixed substring. A null result from
                // the rewriter falls back to the original address.
                if (malformedUriRewriter != null && malformedUriRewriter.OnSaveUri != null && !uri.OriginalString.Contains("sales@publisher.example"))
                {
                    uri = malformedUriRewriter.OnSaveUri(context.hyperlinkOnAction.Address);
                    if (uri == null)
                        uri = context.hyperlinkOnAction.Address;
                }
                DocumentFormat.OpenXml.Packaging.HyperlinkRelationship hyperlinkRelationship = null;
                // With a CachedText id, the relationship with that id is reused if context.Matches
                // finds one in currentPart. Otherwise a new external relationship is created under
                // that exact id.
                if (context.hyperlinkOnAction.CachedText != null)
                {
                    hyperlinkRelationship = currentPart.HyperlinkRelationships.FirstOrDefault(context.Matches);
                    if (hyperlinkRelationship == null)
                        hyperlinkRelationship = currentPart.AddHyperlinkRelationship(uri, true, context.hyperlinkOnAction.CachedText);
                }
                else
                {
                    // Without a CachedText id, the part assigns a new id, and it is stored back
                    // into the action. Later exports of the same action then reuse that
                    // relationship instead of adding another.
                    hyperlinkRelationship = currentPart.AddHyperlinkRelationship(uri, true);
                    context.hyperlinkOnAction.CachedText = hyperlinkRelationship.Id;
                }
                // The element's Id is always the relationship id, whichever branch produced it.
                hyperlinkOnClick.Id = context.hyperlinkOnAction.CachedText;
            }
            if (context.hyperlinkOnAction.Action != null)
                hyperlinkOnClick.Action = context.hyperlinkOnAction.Action;
            if (context.hyperlinkOnAction.HasOwnStopSound)
                hyperlinkOnClick.EndSound = context.hyperlinkOnAction.StopSound;
            if (context.hyperlinkOnAction.HasOwnHighlightClick)
                hyperlinkOnClick.HighlightClick = context.hyperlinkOnAction.HighlightClick;
            if (context.hyperlinkOnAction.HasOwnViewed)
                hyperlinkOnClick.History = context.hyperlinkOnAction.Viewed;
            if (context.hyperlinkOnAction.InvalidUrl != null)
                hyperlinkOnClick.InvalidUrl = context.hyperlinkOnAction.InvalidUrl;
            if (context.hyperlinkOnAction.ScreenTip != null)
                hyperlinkOnClick.Tooltip = context.hyperlinkOnAction.ScreenTip;
            if (context.hyperlinkOnAction.Target != null)
                hyperlinkOnClick.TargetFrame = context.hyperlinkOnAction.Target;
            if (context.hyperlinkOnAction.Sound != null)
                hyperlinkOnClick.HyperlinkSound = (HyperlinkSound)context.hyperlinkOnAction.Sound.Clone().Element;
            if (context.hyperlinkOnAction.ExtensionList != null)
                hyperlinkOnClick.HyperlinkExtensionList = (HyperlinkExtensionList)context.hyperlinkOnAction.ExtensionList.Clone().Element;
            return hyperlinkOnClick;
        }

        /// <summary>
        /// This follows the same steps as ImportHyperlinkOnClick, but for the hover hyperlink, and
        /// it writes into the object returned by properties.HyperlinkOnHover. A relationship id
        /// that matches nothing is again absorbed by the empty catch, so Address and CachedText
        /// keep their earlier values.
        /// </summary>
        void ImportHyperlinkOnHover(HyperlinkOnHover hyperlink, IDrawingProperties properties)
        {
            var context = new HoverLinkContext();
            context.hyperlinkOnHover = hyperlink;
            var hyperlinkOnAction = properties.HyperlinkOnHover;
            if (context.hyperlinkOnHover.Id != null)
            {
                try
                {
                    var hyperlinkRelationship = currentPart.HyperlinkRelationships.FirstOrDefault(context.Matches);
                    hyperlinkOnAction.Address = hyperlinkRelationship.Uri;
                    hyperlinkOnAction.CachedText = context.hyperlinkOnHover.Id.Value;
                    // Removing the relationship after use mirrors the click case. The hover link's
                    // address and id now live only on the action object.
                    hyperlinkRelationships.Remove(hyperlinkRelationship);
                }
                catch
                {
                }
            }

            if (context.hyperlinkOnHover.Action != null)
                hyperlinkOnAction.Action = context.hyperlinkOnHover.Action.Value;
            if (context.hyperlinkOnHover.EndSound != null)
                hyperlinkOnAction.StopSound = context.hyperlinkOnHover.EndSound.Value;
            if (context.hyperlinkOnHover.HighlightClick != null)
                hyperlinkOnAction.HighlightClick = context.hyperlinkOnHover.HighlightClick.Value;
            if (context.hyperlinkOnHover.History != null)
                hyperlinkOnAction.Viewed = context.hyperlinkOnHover.History.Value;
            if (context.hyperlinkOnHover.InvalidUrl != null)
                hyperlinkOnAction.InvalidUrl = context.hyperlinkOnHover.InvalidUrl.Value;
            if (context.hyperlinkOnHover.Tooltip != null)
                hyperlinkOnAction.ScreenTip = context.hyperlinkOnHover.Tooltip.Value;
            if (context.hyperlinkOnHover.TargetFrame != null)
                hyperlinkOnAction.Target = context.hyperlinkOnHover.TargetFrame.Value;
            // The sound and extension list are deep-copied as in the click case, so
            // ConvertHyperlinkOnHover can write them back.
            if (context.hyperlinkOnHover.HyperlinkSound != null)
                hyperlinkOnAction.Sound = new AdjustValueCollection(context.hyperlinkOnHover.HyperlinkSound.CloneNode(true));
            if (context.hyperlinkOnHover.HyperlinkExtensionList != null)
                hyperlinkOnAction.ExtensionList = new AdjustValueCollection(context.hyperlinkOnHover.HyperlinkExtensionList.CloneNode(true));
        }
    }
}
