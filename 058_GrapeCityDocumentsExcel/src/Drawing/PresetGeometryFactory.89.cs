/*
 * Builds two preset shape outlines as in-memory geometry models. The first is an ellipse holding
 * two small ellipses and a curve whose bend follows one adjust value. The second is a rectangle
 * whose top-right corner is cut off diagonally. Both methods fill the same ChartModel slots in the
 * same order: the adjust value in Items, derived guides in SecondaryItems, a drag handle in
 * PlotDetails, connection sites in LegendDetails, a text rectangle in TitleText and drawing paths
 * in Entries. Values are DrawingML shape-guide formula strings that reference earlier guides or
 * built-in names such as w, h, hc, vc, wd2 and ss, so a guide must follow the guides it names.
 * Nothing is evaluated here, and each call returns a new model with no shared state.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a face-like geometry: a full ellipse filling the bounds, two small ellipses near
        /// the top, and a quadratic curve whose vertical bend is set by adj, with the big ellipse
        /// repeated last as an outline pass.
        /// </summary>
        private OOModels.ChartModel CreateVariantOneGeometry()
        {
            OOModels.ChartModel geometry = new OOModels.ChartModel();
            geometry.Items = new OOModels.NameValueList();
            geometry.Items.Items = new List<OOModels.NameValuePair>();
            // Default adjust value; guide a clamps it to -4653..4653, so positive values bend the
            // curve one way and negative values the other.
            OOModels.NameValuePair adjustValue = new OOModels.NameValuePair();
            adjustValue.Name = "adj";
            adjustValue.Value = "val 4653";
            geometry.Items.Items.Add(adjustValue);
            geometry.SecondaryItems = new OOModels.NameValueList();
            geometry.SecondaryItems.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair guideA = new OOModels.NameValuePair();
            guideA.Name = "a";
            // Every later guide reads a rather than adj, so the derived positions only ever see
            // the clamped value.
            guideA.Value = "pin -4653 adj 4653";
            geometry.SecondaryItems.Items.Add(guideA);
            OOModels.NameValuePair guideX1 = new OOModels.NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "*/ w 4969 21699";
            geometry.SecondaryItems.Items.Add(guideX1);
            OOModels.NameValuePair guideX2 = new OOModels.NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "*/ w 6215 21600";
            geometry.SecondaryItems.Items.Add(guideX2);
            OOModels.NameValuePair guideX3 = new OOModels.NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "*/ w 13135 21600";
            geometry.SecondaryItems.Items.Add(guideX3);
            OOModels.NameValuePair guideX4 = new OOModels.NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "*/ w 16640 21600";
            geometry.SecondaryItems.Items.Add(guideX4);
            OOModels.NameValuePair guideY1 = new OOModels.NameValuePair();
            guideY1.Name = "y1";
            guideY1.Value = "*/ h 7570 21600";
            geometry.SecondaryItems.Items.Add(guideY1);
            OOModels.NameValuePair guideY3 = new OOModels.NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "*/ h 16515 21600";
            geometry.SecondaryItems.Items.Add(guideY3);
            // dy2 = h*a/100000 is the half-spread around y3. With h = 21600 and a = 4653, dy2 ≈
            // 1005, so y2 ≈ 15510 and y4 ≈ 17520.
            OOModels.NameValuePair guideDy2 = new OOModels.NameValuePair();
            guideDy2.Name = "dy2";
            guideDy2.Value = "*/ h a 100000";
            geometry.SecondaryItems.Items.Add(guideDy2);
            OOModels.NameValuePair guideY2 = new OOModels.NameValuePair();
            guideY2.Name = "y2";
            // The form '+- x y z' computes x+y-z. y2 lies dy2 above y3 and marks the curve's end
            // height; y4 mirrors it below and anchors the handle.
            guideY2.Value = "+- y3 0 dy2";
            geometry.SecondaryItems.Items.Add(guideY2);
            OOModels.NameValuePair guideY4 = new OOModels.NameValuePair();
            guideY4.Name = "y4";
            guideY4.Value = "+- y3 dy2 0";
            geometry.SecondaryItems.Items.Add(guideY4);
            // The divisor 50000 makes dy3 twice dy2, so y5 = y3 + 3*dy2. In the example y5 ≈
            // 19530, below the end points at 15510, so the curve dips down. At a = -4653 it rises
            // instead, and at a = 0 y2, y4 and y5 all equal y3, which gives a straight line.
            OOModels.NameValuePair guideDy3 = new OOModels.NameValuePair();
            guideDy3.Name = "dy3";
            guideDy3.Value = "*/ h a 50000";
            geometry.SecondaryItems.Items.Add(guideDy3);
            OOModels.NameValuePair guideY5 = new OOModels.NameValuePair();
            guideY5.Name = "y5";
            guideY5.Value = "+- y4 dy3 0";
            geometry.SecondaryItems.Items.Add(guideY5);
            // Angles are in 60000ths of a degree, so 2700000 is 45°. idx and idy are the half-axes
            // times cos and sin 45°. With w = 21600, idx ≈ 7637, so il ≈ 3163 and ir ≈ 18437.
            OOModels.NameValuePair guideIdx = new OOModels.NameValuePair();
            guideIdx.Name = "idx";
            guideIdx.Value = "cos wd2 2700000";
            geometry.SecondaryItems.Items.Add(guideIdx);
            OOModels.NameValuePair guideIdy = new OOModels.NameValuePair();
            guideIdy.Name = "idy";
            guideIdy.Value = "sin hd2 2700000";
            geometry.SecondaryItems.Items.Add(guideIdy);
            // il, ir, it and ib bound the largest axis-aligned box inside the ellipse; they serve
            // both as the diagonal connection points and as the text rectangle.
            OOModels.NameValuePair guideIl = new OOModels.NameValuePair();
            guideIl.Name = "il";
            guideIl.Value = "+- hc 0 idx";
            geometry.SecondaryItems.Items.Add(guideIl);
            OOModels.NameValuePair guideIr = new OOModels.NameValuePair();
            guideIr.Name = "ir";
            guideIr.Value = "+- hc idx 0";
            geometry.SecondaryItems.Items.Add(guideIr);
            OOModels.NameValuePair guideIt = new OOModels.NameValuePair();
            guideIt.Name = "it";
            guideIt.Value = "+- vc 0 idy";
            geometry.SecondaryItems.Items.Add(guideIt);
            OOModels.NameValuePair guideIb = new OOModels.NameValuePair();
            guideIb.Name = "ib";
            guideIb.Value = "+- vc idy 0";
            geometry.SecondaryItems.Items.Add(guideIb);
            // wR and hR are the radii of the small ellipses, 1125/21600 (about 5.2%) of the width
            // and height.
            OOModels.NameValuePair guideWR = new OOModels.NameValuePair();
            guideWR.Name = "wR";
            guideWR.Value = "*/ w 1125 21600";
            geometry.SecondaryItems.Items.Add(guideWR);
            OOModels.NameValuePair guideHR = new OOModels.NameValuePair();
            guideHR.Name = "hR";
            guideHR.Value = "*/ h 1125 21600";
            geometry.SecondaryItems.Items.Add(guideHR);
            geometry.PlotDetails = new OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
            // The handle references adj with the same bounds as the pin in guide a, so the two
            // must be changed together. It sits at (hc, y4), so dragging it vertically moves y4 =
            // y3 + dy2 and therefore adj.
            OOModels.TextStyle handle = new OOModels.TextStyle();
            handle.FontStyle = "adj";
            handle.Alignment = "-4653";
            handle.Spacing = "4653";
            handle.Link = new OOModels.LinkTarget();
            handle.Link.Address = "hc";
            handle.Link.DisplayText = "y4";
            geometry.PlotDetails.TextStyles.Add(handle);
            // Eight connection sites, each an angle constant and a point on the ellipse: 3cd4 is
            // 270°, cd2 180° and cd4 90°. They run top, top-left, left, bottom-left, bottom,
            // bottom-right, right and top-right.
            geometry.LegendDetails = new OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
            OOModels.LinkedStyle connectionTop = new OOModels.LinkedStyle();
            connectionTop.Name = "3cd4";
            connectionTop.Link = new OOModels.LinkTarget();
            connectionTop.Link.Address = "hc";
            connectionTop.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(connectionTop);
            OOModels.LinkedStyle connectionTopLeft = new OOModels.LinkedStyle();
            connectionTopLeft.Name = "3cd4";
            connectionTopLeft.Link = new OOModels.LinkTarget();
            connectionTopLeft.Link.Address = "il";
            connectionTopLeft.Link.DisplayText = "it";
            geometry.LegendDetails.LinkedStyles.Add(connectionTopLeft);
            OOModels.LinkedStyle connectionLeft = new OOModels.LinkedStyle();
            connectionLeft.Name = "cd2";
            connectionLeft.Link = new OOModels.LinkTarget();
            connectionLeft.Link.Address = "l";
            connectionLeft.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connectionLeft);
            OOModels.LinkedStyle connectionBottomLeft = new OOModels.LinkedStyle();
            connectionBottomLeft.Name = "cd4";
            connectionBottomLeft.Link = new OOModels.LinkTarget();
            connectionBottomLeft.Link.Address = "il";
            connectionBottomLeft.Link.DisplayText = "ib";
            geometry.LegendDetails.LinkedStyles.Add(connectionBottomLeft);
            OOModels.LinkedStyle connectionBottom = new OOModels.LinkedStyle();
            connectionBottom.Name = "cd4";
            connectionBottom.Link = new OOModels.LinkTarget();
            connectionBottom.Link.Address = "hc";
            connectionBottom.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(connectionBottom);
            OOModels.LinkedStyle connectionBottomRight = new OOModels.LinkedStyle();
            connectionBottomRight.Name = "cd4";
            connectionBottomRight.Link = new OOModels.LinkTarget();
            connectionBottomRight.Link.Address = "ir";
            connectionBottomRight.Link.DisplayText = "ib";
            geometry.LegendDetails.LinkedStyles.Add(connectionBottomRight);
            OOModels.LinkedStyle connectionRight = new OOModels.LinkedStyle();
            connectionRight.Name = "0";
            connectionRight.Link = new OOModels.LinkTarget();
            connectionRight.Link.Address = "r";
            connectionRight.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connectionRight);
            OOModels.LinkedStyle connectionTopRight = new OOModels.LinkedStyle();
            connectionTopRight.Name = "3cd4";
            connectionTopRight.Link = new OOModels.LinkTarget();
            connectionTopRight.Link.Address = "ir";
            connectionTopRight.Link.DisplayText = "it";
            geometry.LegendDetails.LinkedStyles.Add(connectionTopRight);
            // The text rectangle takes its left, top, right and bottom from the inscribed box
            // il/it/ir/ib, which keeps text inside the ellipse.
            geometry.TitleText = new OOModels.FontSettings();
            geometry.TitleText.Family = "il";
            geometry.TitleText.Size = "it";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "ib";
            // Paths are added as face fill, eyes, mouth and outline. The big ellipse appears
            // twice: once with IsVisible false and once, last, with Kind "none".
            geometry.Entries = new List<OOModels.SeriesEntry>();
            OOModels.SeriesEntry facePath = new OOModels.SeriesEntry();
            facePath.IsVisible = false;
            facePath.IsLocked = false;
            facePath.Items = new List<OOModels.CloneableBase>();
            // Moves to the left middle of the bounds, where the following arc must begin.
            OOModels.DataSeries2 faceMove = new OOModels.DataSeries2();
            faceMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget faceStart = new OOModels.LinkTarget();
            faceStart.Address = "l";
            faceStart.DisplayText = "vc";
            faceMove.Values.Add(faceStart);
            facePath.Items.Add(faceMove);
            // Gives radii wd2 and hd2, start angle cd2 (180°) and sweep 21600000 (a full turn). An
            // arc starting at 180° sits at its own leftmost point, so from (l, vc) it traces an
            // ellipse that exactly fills the bounds.
            OOModels.CellTextStyle faceArc = new OOModels.CellTextStyle();
            faceArc.FontName = "wd2";
            faceArc.FontSize = "hd2";
            faceArc.FontColor = "cd2";
            faceArc.FontStyle = "21600000";
            facePath.Items.Add(faceArc);
            OOModels.OptionalExtension faceClose = new OOModels.OptionalExtension();
            facePath.Items.Add(faceClose);
            geometry.Entries.Add(facePath);
            OOModels.SeriesEntry eyesPath = new OOModels.SeriesEntry();
            // Enum.Parse is case-sensitive and throws ArgumentException if ColorModification has
            // no member with this exact name.
            eyesPath.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "darkenLess");
            eyesPath.IsLocked = false;
            eyesPath.Items = new List<OOModels.CloneableBase>();
            // Each eye is a move followed by a full-turn arc. Starting at 180° puts the eye's
            // center wR to the right of x2 (or x3), at height y1. The separate moves keep any line
            // from joining the two eyes.
            OOModels.DataSeries2 leftEyeMove = new OOModels.DataSeries2();
            leftEyeMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget leftEyeStart = new OOModels.LinkTarget();
            leftEyeStart.Address = "x2";
            leftEyeStart.DisplayText = "y1";
            leftEyeMove.Values.Add(leftEyeStart);
            eyesPath.Items.Add(leftEyeMove);
            OOModels.CellTextStyle leftEyeArc = new OOModels.CellTextStyle();
            leftEyeArc.FontName = "wR";
            leftEyeArc.FontSize = "hR";
            leftEyeArc.FontColor = "cd2";
            leftEyeArc.FontStyle = "21600000";
            eyesPath.Items.Add(leftEyeArc);
            OOModels.DataSeries2 rightEyeMove = new OOModels.DataSeries2();
            rightEyeMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget rightEyeStart = new OOModels.LinkTarget();
            rightEyeStart.Address = "x3";
            rightEyeStart.DisplayText = "y1";
            rightEyeMove.Values.Add(rightEyeStart);
            eyesPath.Items.Add(rightEyeMove);
            OOModels.CellTextStyle rightEyeArc = new OOModels.CellTextStyle();
            rightEyeArc.FontName = "wR";
            rightEyeArc.FontSize = "hR";
            rightEyeArc.FontColor = "cd2";
            rightEyeArc.FontStyle = "21600000";
            eyesPath.Items.Add(rightEyeArc);
            OOModels.OptionalExtension eyesClose = new OOModels.OptionalExtension();
            eyesPath.Items.Add(eyesClose);
            geometry.Entries.Add(eyesPath);
            // The mouth has a move and one quadratic curve but no closing item, so it stays an
            // open stroke from (x1, y2) through control point (hc, y5) to (x4, y2).
            OOModels.SeriesEntry mouthPath = new OOModels.SeriesEntry();
            mouthPath.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "none");
            mouthPath.IsLocked = false;
            mouthPath.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 mouthMove = new OOModels.DataSeries2();
            mouthMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget mouthStart = new OOModels.LinkTarget();
            mouthStart.Address = "x1";
            mouthStart.DisplayText = "y2";
            mouthMove.Values.Add(mouthStart);
            mouthPath.Items.Add(mouthMove);
            OOModels.DataSeries2 mouthCurve = new OOModels.DataSeries2();
            mouthCurve.Range = OOModels.PathSegmentType.PathQuadBez;
            OOModels.LinkTarget mouthControl = new OOModels.LinkTarget();
            mouthControl.Address = "hc";
            mouthControl.DisplayText = "y5";
            mouthCurve.Values.Add(mouthControl);
            OOModels.LinkTarget mouthEnd = new OOModels.LinkTarget();
            mouthEnd.Address = "x4";
            mouthEnd.DisplayText = "y2";
            mouthCurve.Values.Add(mouthEnd);
            mouthPath.Items.Add(mouthCurve);
            geometry.Entries.Add(mouthPath);
            // Repeats the face ellipse with Kind "none" after the eyes and mouth, so this pass of
            // the big ellipse comes last in Entries.
            OOModels.SeriesEntry outlinePath = new OOModels.SeriesEntry();
            outlinePath.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "none");
            outlinePath.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 outlineMove = new OOModels.DataSeries2();
            outlineMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget outlineStart = new OOModels.LinkTarget();
            outlineStart.Address = "l";
            outlineStart.DisplayText = "vc";
            outlineMove.Values.Add(outlineStart);
            outlinePath.Items.Add(outlineMove);
            OOModels.CellTextStyle outlineArc = new OOModels.CellTextStyle();
            outlineArc.FontName = "wd2";
            outlineArc.FontSize = "hd2";
            outlineArc.FontColor = "cd2";
            outlineArc.FontStyle = "21600000";
            outlinePath.Items.Add(outlineArc);
            OOModels.OptionalExtension outlineClose = new OOModels.OptionalExtension();
            outlinePath.Items.Add(outlineClose);
            geometry.Entries.Add(outlinePath);
            return geometry;
        }

        /// <summary>
        /// Returns a rectangle with its top-right corner cut diagonally; the size of the cut
        /// follows adj as a fraction of the shorter side.
        /// </summary>
        private OOModels.ChartModel CreateVariantTwoGeometry()
        {
            OOModels.ChartModel geometry = new OOModels.ChartModel();
            geometry.Items = new OOModels.NameValueList();
            geometry.Items.Items = new List<OOModels.NameValuePair>();
            // Default adjust value; guide a clamps it to 0..50000.
            OOModels.NameValuePair adjustValue = new OOModels.NameValuePair();
            adjustValue.Name = "adj";
            adjustValue.Value = "val 16667";
            geometry.Items.Items.Add(adjustValue);
            geometry.SecondaryItems = new OOModels.NameValueList();
            geometry.SecondaryItems.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair guideA = new OOModels.NameValuePair();
            guideA.Name = "a";
            guideA.Value = "pin 0 adj 50000";
            geometry.SecondaryItems.Items.Add(guideA);
            // dx1 = ss*a/100000, where ss is the shorter side, so the cut runs the same distance
            // along both edges. For a 200×100 shape, ss = 100, dx1 ≈ 16.67, x1 ≈ 183.33, it ≈ 8.33
            // and ir ≈ 191.67. At a = 0, x1 = r and the shape is a plain rectangle.
            OOModels.NameValuePair guideDx1 = new OOModels.NameValuePair();
            guideDx1.Name = "dx1";
            guideDx1.Value = "*/ ss a 100000";
            geometry.SecondaryItems.Items.Add(guideDx1);
            OOModels.NameValuePair guideX1 = new OOModels.NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "+- r 0 dx1";
            geometry.SecondaryItems.Items.Add(guideX1);
            OOModels.NameValuePair guideIt = new OOModels.NameValuePair();
            guideIt.Name = "it";
            guideIt.Value = "*/ dx1 1 2";
            geometry.SecondaryItems.Items.Add(guideIt);
            // The form '+/ x y z' computes (x+y)/z, so ir is the midpoint of the cut's horizontal
            // span. Together with it = dx1/2, it moves the text rectangle's top-right corner
            // inward by half the cut.
            OOModels.NameValuePair guideIr = new OOModels.NameValuePair();
            guideIr.Name = "ir";
            guideIr.Value = "+/ x1 r 2";
            geometry.SecondaryItems.Items.Add(guideIr);
            geometry.PlotDetails = new OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
            // The handle is anchored at (x1, t) on the top edge, so dragging it horizontally
            // changes dx1 and adj; its bounds 0 and 50000 must match guide a. Its bounds go on
            // FontFamily, FontSize and FontColor, where the first method's vertically moving
            // handle uses FontStyle, Alignment and Spacing.
            OOModels.TextStyle handle = new OOModels.TextStyle();
            handle.FontFamily = "adj";
            handle.FontSize = "0";
            handle.FontColor = "50000";
            handle.Link = new OOModels.LinkTarget();
            handle.Link.Address = "x1";
            handle.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(handle);
            // Four sites, ordered right, bottom, left, top, at the edge midpoints. Because dx1 is
            // at most ss/2, which is at most w/2, x1 never goes left of hc, so the top site always
            // lies on the remaining top edge.
            geometry.LegendDetails = new OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
            OOModels.LinkedStyle connectionRight = new OOModels.LinkedStyle();
            connectionRight.Name = "0";
            connectionRight.Link = new OOModels.LinkTarget();
            connectionRight.Link.Address = "r";
            connectionRight.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connectionRight);
            OOModels.LinkedStyle connectionBottom = new OOModels.LinkedStyle();
            connectionBottom.Name = "cd4";
            connectionBottom.Link = new OOModels.LinkTarget();
            connectionBottom.Link.Address = "hc";
            connectionBottom.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(connectionBottom);
            OOModels.LinkedStyle connectionLeft = new OOModels.LinkedStyle();
            connectionLeft.Name = "cd2";
            connectionLeft.Link = new OOModels.LinkTarget();
            connectionLeft.Link.Address = "l";
            connectionLeft.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connectionLeft);
            OOModels.LinkedStyle connectionTop = new OOModels.LinkedStyle();
            connectionTop.Name = "3cd4";
            connectionTop.Link = new OOModels.LinkTarget();
            connectionTop.Link.Address = "hc";
            connectionTop.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(connectionTop);
            // The text rectangle runs from l, it to ir, b; its top-right corner is pulled in
            // halfway toward the cut.
            geometry.TitleText = new OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "it";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "b";
            geometry.Entries = new List<OOModels.SeriesEntry>();
            OOModels.SeriesEntry path = new OOModels.SeriesEntry();
            path.Items = new List<OOModels.CloneableBase>();
            // The outline runs clockwise from the top-left corner: along the top to x1, diagonally
            // down to (r, dx1), down the right edge and back along the bottom.
            OOModels.DataSeries2 moveTo = new OOModels.DataSeries2();
            moveTo.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget start = new OOModels.LinkTarget();
            start.Address = "l";
            start.DisplayText = "t";
            moveTo.Values.Add(start);
            path.Items.Add(moveTo);
            OOModels.DataSeries2 lineTop = new OOModels.DataSeries2();
            lineTop.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget topPoint = new OOModels.LinkTarget();
            topPoint.Address = "x1";
            topPoint.DisplayText = "t";
            lineTop.Values.Add(topPoint);
            path.Items.Add(lineTop);
            OOModels.DataSeries2 lineCorner = new OOModels.DataSeries2();
            lineCorner.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget cornerPoint = new OOModels.LinkTarget();
            cornerPoint.Address = "r";
            cornerPoint.DisplayText = "dx1";
            lineCorner.Values.Add(cornerPoint);
            path.Items.Add(lineCorner);
            OOModels.DataSeries2 lineBottomRight = new OOModels.DataSeries2();
            lineBottomRight.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget bottomRightPoint = new OOModels.LinkTarget();
            bottomRightPoint.Address = "r";
            bottomRightPoint.DisplayText = "b";
            lineBottomRight.Values.Add(bottomRightPoint);
            path.Items.Add(lineBottomRight);
            OOModels.DataSeries2 lineBottomLeft = new OOModels.DataSeries2();
            lineBottomLeft.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget bottomLeftPoint = new OOModels.LinkTarget();
            bottomLeftPoint.Address = "l";
            bottomLeftPoint.DisplayText = "b";
            lineBottomLeft.Values.Add(bottomLeftPoint);
            path.Items.Add(lineBottomLeft);
            // The closing item joins (l, b) back to (l, t), drawing the left edge.
            OOModels.OptionalExtension close = new OOModels.OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
