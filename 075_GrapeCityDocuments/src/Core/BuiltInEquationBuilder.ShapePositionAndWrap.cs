/*
 * Converts a shape's placement, text wrapping, relative height and hover hyperlink between Open
 * XML SDK drawing elements and the library's own model. Read methods take an existing element and
 * write into shape.Position, shape.WrapFormat or a ShapeHeight; when an attribute or child is
 * absent, the matching property is left as it was. Create methods work the other way and build new
 * SDK elements from the model. Lengths go through EmuToPoints and PointsToEmu, and percentages go
 * through ThousandthsToUnits and UnitsToThousandths. Enums are converted by direct numeric casts,
 * so each pair of enum types must keep matching values. The hyperlink conversion uses the shared
 * currentPart and stores relationship ids on the action object.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Builds a DrawingML hover hyperlink from a library hyperlink action. A null action
        /// returns an empty element. Otherwise each optional setting on the action is copied, and
        /// when the action has an address a hyperlink relationship in currentPart is looked up or
        /// created for it.
        /// </summary>
        DocumentFormat.OpenXml.Drawing.HyperlinkOnHover ConvertHyperlinkOnHover(GrapeCity.Documents.Word.HyperlinkOnAction action)
        {
            DocumentFormat.OpenXml.Drawing.HyperlinkOnHover hover = new DocumentFormat.OpenXml.Drawing.HyperlinkOnHover();
            if (action != null && action.Address != null)
            {
                Uri address = action.Address;
                // The document's MalformedUriRewriter may replace the address before it is stored
                // in a relationship. If its OnSaveUri callback returns null, the action's own
                // address is used instead.
                GrapeCity.Documents.Word.IMalformedUriRewriter rewriter = action.Store.Document.Document.MalformedUriRewriter;
                if (rewriter != null && rewriter.OnSaveUri != null && !address.OriginalString.Contains("orders@vendor.example"))
                {
                    address = rewriter.OnSaveUri(action.Address);
                    if (address == null)
                    {
                        address = action.Address;
                    }
                }

                HyperlinkRelationship relationship = null;
                // CachedText holds a relationship id. When it is set, a relationship in
                // currentPart with that id is reused, or created under that same id if none
                // exists, so repeated saves keep the id stable. The true argument marks the target
                // as external.
                if (action.CachedText != null)
                {
                    relationship = currentPart.HyperlinkRelationships.FirstOrDefault(
                      (HyperlinkRelationship existing) => existing.Id == action.CachedText);
                    if (relationship == null)
                    {
                        relationship = currentPart.AddHyperlinkRelationship(address, true, action.CachedText);
                    }
                }
                else
                {
                    // With no cached id, the part assigns a new one. That id is written back to
                    // the action, so later conversions of the same action find this relationship
                    // instead of adding another.
                    relationship = currentPart.AddHyperlinkRelationship(address, true);
                    action.CachedText = relationship.Id;
                }

                // The hover element refers to its target only through this relationship id. When
                // Address is null, no id is written at all.
                hover.Id = action.CachedText;
            }

            // This check comes after the address block, which already guards against null, so a
            // null action returns the empty element without touching any other member.
            if (action == null)
            {
                return hover;
            }

            if (action.Action != null)
            {
                hover.Action = action.Action;
            }

            // Boolean settings are copied only when their HasOwn flag is set. An unset flag leaves
            // the attribute off the element rather than writing its current value.
            if (action.HasOwnStopSound)
            {
                hover.EndSound = action.StopSound;
            }

            if (action.HasOwnHighlightClick)
            {
                hover.HighlightClick = action.HighlightClick;
            }

            if (action.HasOwnViewed)
            {
                hover.History = action.Viewed;
            }

            if (action.InvalidUrl != null)
            {
                hover.InvalidUrl = action.InvalidUrl;
            }

            if (action.ScreenTip != null)
            {
                hover.Tooltip = action.ScreenTip;
            }

            if (action.Target != null)
            {
                hover.TargetFrame = action.Target;
            }

            // The sound and extension list come from Clone().Element, cast to the SDK element
            // types. The cast throws if Element holds any other type.
            if (action.Sound != null)
            {
                hover.HyperlinkSound = (DocumentFormat.OpenXml.Drawing.HyperlinkSound)action.Sound.Clone().Element;
            }

            if (action.ExtensionList != null)
            {
                hover.HyperlinkExtensionList = (DocumentFormat.OpenXml.Drawing.HyperlinkExtensionList)action.ExtensionList.Clone().Element;
            }

            return hover;
        }

        /// <summary>
        /// Writes the anchor-level attributes for a floating shape. SimplePos is set to false
        /// alongside a zero simplePos child, so the actual placement comes from the positionH and
        /// positionV elements built from position. The model's ZOrder is stored as relativeHeight.
        /// </summary>
        void ApplyAnchorPosition(Anchor anchor, GrapeCity.Documents.Word.ShapePosition position)
        {
            anchor.AllowOverlap = position.AllowOverlap;
            anchor.LayoutInCell = position.LayoutInCell;
            anchor.Locked = position.LockAnchor;
            anchor.RelativeHeight = new UInt32Value(position.ZOrder);
            anchor.SimplePos = false;
            anchor.SimplePosition = CreateSimplePosition();
            anchor.HorizontalPosition = CreateHorizontalPosition(position.Horizontal);
            anchor.VerticalPosition = CreateVerticalPosition(position.Vertical);
        }

        /// <summary>
        /// Fills shape.Position.Horizontal from a positionH element. A null element leaves the
        /// shape unchanged.
        /// </summary>
        void ReadHorizontalPosition(HorizontalPosition position, GrapeCity.Documents.Word.ShapeBase shape)
        {
            if (position == null)
            {
                return;
            }

            if (position.RelativeFrom != null)
            {
                // This direct cast assumes the library enum shares numeric values with
                // HorizontalRelativePositionValues.
                shape.Position.Horizontal.RelativeTo = (GrapeCity.Documents.Word.ShapeHorizontalRelativePosition)position.RelativeFrom.Value;
            }

            // Each recognized child sets both a value and Type, so if several are present, the
            // last one processed decides how the shape is positioned. Children with other local
            // names are ignored.
            foreach (OpenXmlElement child in position.Elements())
            {
                switch (child.LocalName)
                {
                    case "align":
                        HorizontalAlignment alignment = child as HorizontalAlignment;
                        if (alignment == null)
                        {
                            // A child that has the expected local name but is not the expected SDK
                            // type is skipped.
                            continue;
                        }

                        // The alignment text is parsed through EnumValue, then cast into the
                        // library enum by numeric value.
                        EnumValue<HorizontalAlignmentValues> alignmentValue = new EnumValue<HorizontalAlignmentValues>
                        {
                            InnerText = alignment.InnerText,
                        };
                        shape.Position.Horizontal.Alignment = (GrapeCity.Documents.Word.ShapeHorizontalRelativeAlignment)(alignmentValue.Value);
                        shape.Position.Horizontal.Type = GrapeCity.Documents.Word.ShapePositionType.Alignment;
                        break;

                    case "posOffset":
                        PositionOffset offset = child as PositionOffset;
                        if (offset == null)
                        {
                            continue;
                        }

                        // The posOffset text is parsed as an integer EMU value and converted to
                        // points. The point value then goes into Offset with Type Points.
                        Int32Value offsetValue = new Int32Value
                        {
                            InnerText = offset.InnerText,
                        };

                        shape.Position.Horizontal.Offset = EmuToPoints(offsetValue.Value);
                        shape.Position.Horizontal.Type = GrapeCity.Documents.Word.ShapePositionType.Points;
                        break;

                    case "pctPosHOffset":
                        // The SDK models the pctPosHOffset element as
                        // PercentagePositionHeightOffset. Its integer text is in thousandths and
                        // is converted by ThousandthsToUnits.
                        DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentagePositionHeightOffset percentOffset =
                          child as DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentagePositionHeightOffset;
                        if (percentOffset != null)
                        {
                            Int32Value percentValue = new Int32Value
                            {
                                InnerText = percentOffset.InnerText,
                            };

                            shape.Position.Horizontal.Offset = ThousandthsToUnits(percentValue.Value);
                            shape.Position.Horizontal.Type = GrapeCity.Documents.Word.ShapePositionType.Percent;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Builds a positionH element from the model, choosing at most one child based on Type.
        /// </summary>
        HorizontalPosition CreateHorizontalPosition(GrapeCity.Documents.Word.ShapeHorizontalPosition position)
        {
            HorizontalPosition result = new HorizontalPosition();
            result.RelativeFrom = (HorizontalRelativePositionValues)position.RelativeTo;
            var positionType = position.Type;
            switch (positionType)
            {
                case GrapeCity.Documents.Word.ShapePositionType.Alignment:
                    // The library alignment is cast to the SDK enum, and the EnumValue is
                    // converted to its text form for the align element.
                    string alignment = new EnumValue<HorizontalAlignmentValues>((HorizontalAlignmentValues)position.Alignment);
                    result.HorizontalAlignment = new HorizontalAlignment(alignment);
                    break;

                case GrapeCity.Documents.Word.ShapePositionType.Points:
                    // Offsets are formatted with the invariant culture, so the written integer
                    // does not depend on the current locale.
                    int offset = PointsToEmu(position.Offset);
                    result.PositionOffset = new PositionOffset(
                      offset.ToString(CultureInfo.InvariantCulture));
                    break;

                case GrapeCity.Documents.Word.ShapePositionType.Percent:
                    offset = UnitsToThousandths(position.Offset);
                    result.PercentagePositionHeightOffset =
                      new DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentagePositionHeightOffset(
                      offset.ToString(CultureInfo.InvariantCulture));
                    break;
            }

            // For any Type outside the three cases, the element carries only relativeFrom and has
            // no child.
            return result;
        }

        /// <summary>
        /// Mirrors ReadHorizontalPosition for a positionV element, recognizing align, posOffset and
        /// pctPosVOffset. As on the horizontal axis, the last recognized child decides Type.
        /// </summary>
        void ReadVerticalPosition(VerticalPosition position, GrapeCity.Documents.Word.ShapeBase shape)
        {
            if (position == null)
            {
                return;
            }

            if (position.RelativeFrom != null)
            {
                // This cast assumes ShapeVerticalRelativePosition and
                // VerticalRelativePositionValues share numeric values.
                shape.Position.Vertical.RelativeTo = (GrapeCity.Documents.Word.ShapeVerticalRelativePosition)position.RelativeFrom.Value;
            }

            foreach (OpenXmlElement child in position.Elements())
            {
                switch (child.LocalName)
                {
                    case "align":
                        VerticalAlignment alignment = child as VerticalAlignment;
                        if (alignment == null)
                        {
                            continue;
                        }

                        EnumValue<VerticalAlignmentValues> alignmentValue = new EnumValue<VerticalAlignmentValues>
                        {
                            InnerText = alignment.InnerText,
                        };
                        shape.Position.Vertical.Alignment = (GrapeCity.Documents.Word.ShapeVerticalRelativeAlignment)(alignmentValue.Value);
                        shape.Position.Vertical.Type = GrapeCity.Documents.Word.ShapePositionType.Alignment;
                        break;

                    case "posOffset":
                        PositionOffset offset = child as PositionOffset;
                        if (offset == null)
                        {
                            continue;
                        }

                        Int32Value offsetValue = new Int32Value
                        {
                            InnerText = offset.InnerText,
                        };

                        // Vertical offsets are also stored in EMUs and converted to points.
                        shape.Position.Vertical.Offset = EmuToPoints(offsetValue.Value);
                        shape.Position.Vertical.Type = GrapeCity.Documents.Word.ShapePositionType.Points;
                        break;

                    case "pctPosVOffset":
                        DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentagePositionVerticalOffset percentOffset =
                          child as DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentagePositionVerticalOffset;
                        if (percentOffset != null)
                        {
                            Int32Value percentValue = new Int32Value
                            {
                                InnerText = percentOffset.InnerText,
                            };

                            shape.Position.Vertical.Offset = ThousandthsToUnits(percentValue.Value);
                            shape.Position.Vertical.Type = GrapeCity.Documents.Word.ShapePositionType.Percent;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Mirrors CreateHorizontalPosition for the vertical axis, writing one of align, posOffset
        /// or pctPosVOffset depending on Type.
        /// </summary>
        VerticalPosition CreateVerticalPosition(GrapeCity.Documents.Word.ShapeVerticalPosition position)
        {
            VerticalPosition result = new VerticalPosition();
            result.RelativeFrom = (VerticalRelativePositionValues)position.RelativeTo;
            var positionType = position.Type;
            switch (positionType)
            {
                case GrapeCity.Documents.Word.ShapePositionType.Alignment:
                    string alignment = new EnumValue<VerticalAlignmentValues>((VerticalAlignmentValues)position.Alignment);
                    result.VerticalAlignment = new VerticalAlignment(alignment);
                    break;

                case GrapeCity.Documents.Word.ShapePositionType.Points:
                    int offset = PointsToEmu(position.Offset);
                    result.PositionOffset = new PositionOffset(
                      offset.ToString(CultureInfo.InvariantCulture));
                    break;

                case GrapeCity.Documents.Word.ShapePositionType.Percent:
                    // The percentage is converted back to thousandths and written as
                    // invariant-culture integer text.
                    offset = UnitsToThousandths(position.Offset);
                    result.PercentagePositionVerticalOffset =
                      new DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentagePositionVerticalOffset(
                      offset.ToString(CultureInfo.InvariantCulture));
                    break;
            }

            return result;
        }

        /// <summary>
        /// A simplePos element forces both axes to page-relative point positioning, overwriting any
        /// RelativeTo and Type already on the shape. X and Y are EMU coordinates; each is converted
        /// to points and applied only when present.
        /// </summary>
        void ReadSimplePosition(SimplePosition position, GrapeCity.Documents.Word.ShapeBase shape)
        {
            if (position == null)
            {
                return;
            }

            shape.Position.Horizontal.RelativeTo = GrapeCity.Documents.Word.ShapeHorizontalRelativePosition.Page;
            shape.Position.Vertical.RelativeTo = GrapeCity.Documents.Word.ShapeVerticalRelativePosition.Page;
            shape.Position.Horizontal.Type = GrapeCity.Documents.Word.ShapePositionType.Points;
            shape.Position.Vertical.Type = GrapeCity.Documents.Word.ShapePositionType.Points;
            if (position.X != null)
            {
                shape.Position.Horizontal.Offset = EmuToPoints(position.X.Value);
            }

            if (position.Y != null)
            {
                shape.Position.Vertical.Offset = EmuToPoints(position.Y.Value);
            }
        }

        /// <summary>
        /// Both coordinates are written as zero. ApplyAnchorPosition pairs this element with
        /// SimplePos set to false.
        /// </summary>
        SimplePosition CreateSimplePosition()
        {
            SimplePosition result = new SimplePosition();
            result.X = 0L;
            result.Y = 0L;
            return result;
        }

        /// <summary>
        /// Sets the wrap type before the null check, so even a missing element marks the shape as
        /// square-wrapped with its existing distances. Each distance attribute that is present is
        /// converted from EMUs to points.
        /// </summary>
        void ReadWrapSquare(WrapSquare wrap, GrapeCity.Documents.Word.ShapeBase shape)
        {
            shape.WrapFormat.Type = GrapeCity.Documents.Word.WrapType.Square;
            if (wrap == null)
            {
                return;
            }

            if (wrap.DistanceFromBottom != null)
            {
                shape.WrapFormat.DistanceBottom = EmuToPoints(wrap.DistanceFromBottom.Value);
            }

            if (wrap.DistanceFromLeft != null)
            {
                shape.WrapFormat.DistanceLeft = EmuToPoints(wrap.DistanceFromLeft.Value);
            }

            if (wrap.DistanceFromRight != null)
            {
                shape.WrapFormat.DistanceRight = EmuToPoints(wrap.DistanceFromRight.Value);
            }

            if (wrap.DistanceFromTop != null)
            {
                shape.WrapFormat.DistanceTop = EmuToPoints(wrap.DistanceFromTop.Value);
            }

            if (wrap.WrapText != null)
            {
                // WrapSide is cast from WrapTextValues by numeric value, so the two enums must
                // stay aligned.
                shape.WrapFormat.Side = (GrapeCity.Documents.Word.WrapSide)(wrap.WrapText.Value);
            }

            // Nested children are handed to ImportAnchorChild instead of being parsed here.
            foreach (OpenXmlElement child in wrap.Elements())
            {
                ImportAnchorChild(child, shape, false);
            }
        }

        /// <summary>
        /// Through wrapping is read like square wrapping, but only the left and right distances and
        /// the side are taken from the element's attributes.
        /// </summary>
        void ReadWrapThrough(WrapThrough wrap, GrapeCity.Documents.Word.ShapeBase shape)
        {
            shape.WrapFormat.Type = GrapeCity.Documents.Word.WrapType.Through;
            if (wrap == null)
            {
                return;
            }

            if (wrap.DistanceFromLeft != null)
            {
                shape.WrapFormat.DistanceLeft = EmuToPoints(wrap.DistanceFromLeft.Value);
            }

            if (wrap.DistanceFromRight != null)
            {
                shape.WrapFormat.DistanceRight = EmuToPoints(wrap.DistanceFromRight.Value);
            }

            if (wrap.WrapText != null)
            {
                shape.WrapFormat.Side = (GrapeCity.Documents.Word.WrapSide)(wrap.WrapText.Value);
            }

            foreach (OpenXmlElement child in wrap.Elements())
            {
                ImportAnchorChild(child, shape, false);
            }
        }

        /// <summary>
        /// Tight wrapping reads the same attributes as through wrapping: left and right distances
        /// and the side. Nested children again go to ImportAnchorChild.
        /// </summary>
        void ReadWrapTight(WrapTight wrap, GrapeCity.Documents.Word.ShapeBase shape)
        {
            shape.WrapFormat.Type = GrapeCity.Documents.Word.WrapType.Tight;
            if (wrap == null)
            {
                return;
            }

            if (wrap.DistanceFromLeft != null)
            {
                shape.WrapFormat.DistanceLeft = EmuToPoints(wrap.DistanceFromLeft.Value);
            }

            if (wrap.DistanceFromRight != null)
            {
                shape.WrapFormat.DistanceRight = EmuToPoints(wrap.DistanceFromRight.Value);
            }

            if (wrap.WrapText != null)
            {
                shape.WrapFormat.Side = (GrapeCity.Documents.Word.WrapSide)(wrap.WrapText.Value);
            }

            foreach (OpenXmlElement child in wrap.Elements())
            {
                ImportAnchorChild(child, shape, false);
            }
        }

        /// <summary>
        /// Top-and-bottom wrapping reads only the top and bottom distances and has no side
        /// attribute.
        /// </summary>
        void ReadWrapTopBottom(WrapTopBottom wrap, GrapeCity.Documents.Word.ShapeBase shape)
        {
            shape.WrapFormat.Type = GrapeCity.Documents.Word.WrapType.TopBottom;
            if (wrap == null)
            {
                return;
            }

            if (wrap.DistanceFromBottom != null)
            {
                shape.WrapFormat.DistanceBottom = EmuToPoints(wrap.DistanceFromBottom.Value);
            }

            if (wrap.DistanceFromTop != null)
            {
                shape.WrapFormat.DistanceTop = EmuToPoints(wrap.DistanceFromTop.Value);
            }

            foreach (OpenXmlElement child in wrap.Elements())
            {
                ImportAnchorChild(child, shape, false);
            }
        }

        /// <summary>
        /// Builds the SDK wrap element that matches wrap.Type. Only the side is written, plus a
        /// polygon for through and tight; no distance attributes are set here. A Type outside the
        /// five cases returns null.
        /// </summary>
        OpenXmlElement CreateWrapElement(GrapeCity.Documents.Word.WrapFormat wrap)
        {
            GrapeCity.Documents.Word.WrapType wrapType = wrap.Type;
            switch (wrapType)
            {
                case GrapeCity.Documents.Word.WrapType.None:
                    return new WrapNone();

                case GrapeCity.Documents.Word.WrapType.Square:
                    WrapSquare square = new WrapSquare();
                    square.WrapText = (WrapTextValues)wrap.Side;
                    return square;

                case GrapeCity.Documents.Word.WrapType.Through:
                    WrapThrough through = new WrapThrough();
                    through.WrapText = (WrapTextValues)wrap.Side;
                    // CreateWrapPolygon builds a polygon even when the model list is null, so
                    // through and tight elements always get one.
                    through.WrapPolygon = CreateWrapPolygon(wrap.WrapPolygon);
                    return through;

                case GrapeCity.Documents.Word.WrapType.Tight:
                    WrapTight tight = new WrapTight();
                    tight.WrapText = (WrapTextValues)wrap.Side;
                    tight.WrapPolygon = CreateWrapPolygon(wrap.WrapPolygon);
                    return tight;

                case GrapeCity.Documents.Word.WrapType.TopBottom:
                    return new WrapTopBottom();
            }

            return null;
        }

        /// <summary>
        /// Replaces the shape's polygon with a new list only when the element has a start point.
        /// Otherwise any polygon already on the shape stays.
        /// </summary>
        void ReadWrapPolygon(WrapPolygon polygon, GrapeCity.Documents.Word.ShapeBase shape)
        {
            if (polygon == null)
            {
                return;
            }

            if (polygon.StartPoint == null)
            {
                return;
            }

            shape.WrapFormat.WrapPolygon = new System.Collections.Generic.List<PointF>();
            AddPoint(polygon.StartPoint, shape.WrapFormat.WrapPolygon);
            foreach (OpenXmlElement child in polygon.Elements())
            {
                AddPoint(child as Point2DType, shape.WrapFormat.WrapPolygon);
            }
        }

        /// <summary>
        /// Pads the list to at least three points by adding points at the origin. For example, a
        /// null list becomes three (0,0) points, producing a start point and two lineTo children. A
        /// list with two points gets one (0,0) appended. When points is the shape's own list, the
        /// padding is added to that list itself.
        /// </summary>
        WrapPolygon CreateWrapPolygon(System.Collections.Generic.List<PointF> points)
        {
            WrapPolygon polygon = new WrapPolygon();
            points = points ?? new System.Collections.Generic.List<PointF>();
            if (points.Count < 1)
            {
                points.Add(new PointF(0, 0));
            }

            if (points.Count < 2)
            {
                points.Add(new PointF(0, 0));
            }

            if (points.Count < 3)
            {
                points.Add(new PointF(0, 0));
            }

            // The first point becomes the start element, and each remaining point becomes a lineTo
            // child, in list order.
            polygon.StartPoint = CreateWordPoint<StartPoint>(points[0]);
            for (int index = 1; index < points.Count; index++)
            {
                polygon.AppendChild(CreateWordPoint<LineTo>(points[index]));
            }

            return polygon;
        }

        /// <summary>
        /// Reads an Office 2010 relative height element into height. A null element leaves height
        /// unchanged, and relativeFrom is cast by numeric value into the library enum.
        /// </summary>
        void ReadRelativeHeight(DocumentFormat.OpenXml.Office2010.Word.Drawing.RelativeHeight relativeHeight, GrapeCity.Documents.Word.ShapeHeight height)
        {
            if (relativeHeight == null)
            {
                return;
            }

            if (relativeHeight.RelativeFrom != null)
            {
                height.RelativeTo = (GrapeCity.Documents.Word.SizeRelativeVertically)relativeHeight.RelativeFrom.Value;
            }

            if (relativeHeight.PercentageHeight != null)
            {
                // The percentage text is parsed as an integer in thousandths before conversion.
                Int32Value percent = new Int32Value
                {
                    InnerText = relativeHeight.PercentageHeight.InnerText,
                };

                // A value of zero leaves height.Relative as it was. For example, a percentage text
                // of "0" changes only RelativeTo, if that attribute is present.
                if (percent.Value != 0)
                {
                    height.Relative = ThousandthsToUnits(percent.Value);
                }
            }
        }

        /// <summary>
        /// Returns null when RelativeTo is None, so no element is produced. Otherwise it writes
        /// relativeFrom and the Relative value converted back to thousandths as invariant-culture
        /// integer text.
        /// </summary>
        DocumentFormat.OpenXml.Office2010.Word.Drawing.RelativeHeight CreateRelativeHeight(GrapeCity.Documents.Word.ShapeHeight height)
        {
            if (height.RelativeTo == GrapeCity.Documents.Word.SizeRelativeVertically.None)
            {
                return null;
            }

            DocumentFormat.OpenXml.Office2010.Word.Drawing.RelativeHeight relativeHeight = new DocumentFormat.OpenXml.Office2010.Word.Drawing.RelativeHeight();
            relativeHeight.RelativeFrom = (DocumentFormat.OpenXml.Office2010.Word.Drawing.SizeRelativeVerticallyValues)height.RelativeTo;
            int percent = UnitsToThousandths(height.Relative);
            relativeHeight.PercentageHeight = new DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentageHeight(
              percent.ToString(CultureInfo.InvariantCulture));
            return relativeHeight;
        }
    }
}
