/*
 * Builds a preset shape as OOModels.ChartModel objects whose values are all formula strings in
 * DrawingML preset-geometry notation. The model holds three adjust values, an ordered guide list
 * computed from them and from built-in frame names such as w, h, ss, hc, vc, wd2 and wd32, three
 * drag handles, six connection sites, a text rectangle and three paths. Nothing is evaluated here.
 * The handles, connection sites, text box and paths reach the guides only through the names
 * spelled in these strings, so the guide order and every name's spelling must be kept exactly.
 * Each call builds a new object graph and reads or writes no fields.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Takes no input and returns a new ChartModel on every call, so a caller may change the
        /// returned graph without affecting later calls. Every value set below is a text token
        /// rather than a number. Renaming a guide in SecondaryItems without renaming every use in
        /// the handles, connection sites, TitleText and paths leaves those uses pointing at a name
        /// that is never defined.
        /// </summary>
        private OOModels.ChartModel CreateShapeGeometry2()
        {
            OOModels.ChartModel geometry = new OOModels.ChartModel();
                // Items holds the adjust values in "val N" form. The guides treat N as a fraction
                // of 100000: dy1 divides h*a1 by 200000, so adj1=50000 becomes a quarter of the
                // height.
                geometry.Items = new OOModels.NameValueList();
                        geometry.Items.Items = new List<OOModels.NameValuePair>();
                            // Default for adj1. It only reaches the drawing through a1, which
                            // feeds the vertical offset dy1.
                            OOModels.NameValuePair adjust1 = new OOModels.NameValuePair();
                            adjust1.Name = "adj1";
                            adjust1.Value = "val 50000";
                            geometry.Items.Items.Add(adjust1);
                            // Default for adj2. It reaches the drawing through a2, which sets x1,
                            // a horizontal distance from the left edge.
                            OOModels.NameValuePair adjust2 = new OOModels.NameValuePair();
                            adjust2.Name = "adj2";
                            adjust2.Value = "val 50000";
                            geometry.Items.Items.Add(adjust2);
                            // Default for adj3. After clamping by a3 it feeds both the vertical
                            // offset dy2 and the curl radius hR.
                            OOModels.NameValuePair adjust3 = new OOModels.NameValuePair();
                            adjust3.Name = "adj3";
                            adjust3.Value = "val 16667";
                            geometry.Items.Items.Add(adjust3);
                geometry.SecondaryItems = new OOModels.NameValueList();
                        geometry.SecondaryItems.Items = new List<OOModels.NameValuePair>();
                            // a3 = pin(0, 16667, 33333) = 16667. The same 33333 limit appears as
                            // the third handle's maximum.
                            OOModels.NameValuePair guideA3 = new OOModels.NameValuePair();
                            guideA3.Name = "a3";
                            guideA3.Value = "pin 0 adj3 33333";
                            geometry.SecondaryItems.Items.Add(guideA3);
                            // maxAdj1 = 100000 - a3 = 83333, which keeps a1 + a3 within 100000. a3
                            // must stay above this guide because the first handle's range depends
                            // on it.
                            OOModels.NameValuePair guideMaxAdj1 = new OOModels.NameValuePair();
                            guideMaxAdj1.Name = "maxAdj1";
                            guideMaxAdj1.Value = "+- 100000 0 a3";
                            geometry.SecondaryItems.Items.Add(guideMaxAdj1);
                            // a1 = pin(0, 50000, 83333) = 50000. An adj1 of 90000 would be cut to
                            // 83333 here.
                            OOModels.NameValuePair guideA1 = new OOModels.NameValuePair();
                            guideA1.Name = "a1";
                            guideA1.Value = "pin 0 adj1 maxAdj1";
                            geometry.SecondaryItems.Items.Add(guideA1);
                            // w1 = wd2 - wd32 = 1600 - 100 = 1500, which is half the width minus
                            // the horizontal radius of the central curl arcs.
                            OOModels.NameValuePair guideW1 = new OOModels.NameValuePair();
                            guideW1.Name = "w1";
                            guideW1.Value = "+- wd2 0 wd32";
                            geometry.SecondaryItems.Items.Add(guideW1);
                            // maxAdj2 = 100000*1500/1600 = 93750. This is the largest a2 for which
                            // x1 = ss*a2/100000 stays within w1, so x1 cannot pass x2, the left
                            // side of the curl.
                            OOModels.NameValuePair guideMaxAdj2 = new OOModels.NameValuePair();
                            guideMaxAdj2.Name = "maxAdj2";
                            guideMaxAdj2.Value = "*/ 100000 w1 ss";
                            geometry.SecondaryItems.Items.Add(guideMaxAdj2);
                            // a2 = pin(0, 50000, 93750) = 50000.
                            OOModels.NameValuePair guideA2 = new OOModels.NameValuePair();
                            guideA2.Name = "a2";
                            guideA2.Value = "pin 0 adj2 maxAdj2";
                            geometry.SecondaryItems.Items.Add(guideA2);
                            // x1 = 1600*50000/100000 = 800, the inner edge of the left end. It
                            // scales with ss, not w, so a wide frame keeps the ends proportioned
                            // to the short side.
                            OOModels.NameValuePair guideX1 = new OOModels.NameValuePair();
                            guideX1.Name = "x1";
                            guideX1.Value = "*/ ss a2 100000";
                            geometry.SecondaryItems.Items.Add(guideX1);
                            // x4 = r - x1 = 3200 - 800 = 2400, the mirror of x1 measured from the
                            // right edge.
                            OOModels.NameValuePair guideX4 = new OOModels.NameValuePair();
                            guideX4.Name = "x4";
                            guideX4.Value = "+- r 0 x1";
                            geometry.SecondaryItems.Items.Add(guideX4);
                            // dy1 = h*a1/200000 = 1600*50000/200000 = 400.
                            OOModels.NameValuePair guideDy1 = new OOModels.NameValuePair();
                            guideDy1.Name = "dy1";
                            guideDy1.Value = "*/ h a1 200000";
                            geometry.SecondaryItems.Items.Add(guideDy1);
                            // The negative divisor makes dy2 negative, 1600*16667/-200000 ≈
                            // -133.3, so the "+-" guides below add it where it is subtracted and
                            // subtract it where it is added.
                            OOModels.NameValuePair guideDy2 = new OOModels.NameValuePair();
                            guideDy2.Name = "dy2";
                            guideDy2.Value = "*/ h a3 -200000";
                            geometry.SecondaryItems.Items.Add(guideDy2);
                            // ly1 = vc + dy2 - dy1 ≈ 800 - 133.3 - 400 = 266.7. This is the top
                            // edge of the left band, where the path runs from x1 to hc.
                            OOModels.NameValuePair guideLy1 = new OOModels.NameValuePair();
                            guideLy1.Name = "ly1";
                            guideLy1.Value = "+- vc dy2 dy1";
                            geometry.SecondaryItems.Items.Add(guideLy1);
                            // ry4 = vc + dy1 - dy2 ≈ 800 + 400 + 133.3 = 1333.3. That is as far
                            // below vc as ly1 is above it.
                            OOModels.NameValuePair guideRy4 = new OOModels.NameValuePair();
                            guideRy4.Name = "ry4";
                            guideRy4.Value = "+- vc dy1 dy2";
                            geometry.SecondaryItems.Items.Add(guideRy4);
                            // ly2 = ly1 + dy1 ≈ 666.7, the height of the left tip at l.
                            OOModels.NameValuePair guideLy2 = new OOModels.NameValuePair();
                            guideLy2.Name = "ly2";
                            guideLy2.Value = "+- ly1 dy1 0";
                            geometry.SecondaryItems.Items.Add(guideLy2);
                            // ry3 = b - ly2 ≈ 933.3, the height of the right tip at r, reflecting
                            // ly2 through the bottom edge.
                            OOModels.NameValuePair guideRy3 = new OOModels.NameValuePair();
                            guideRy3.Name = "ry3";
                            guideRy3.Value = "+- b 0 ly2";
                            geometry.SecondaryItems.Items.Add(guideRy3);
                            // ly4 = ly2*2/1 ≈ 1333.3. With these defaults it equals ry4, but only
                            // because 2*dy2 + 2*dy1 happens to cancel; other adjust values
                            // separate them.
                            OOModels.NameValuePair guideLy4 = new OOModels.NameValuePair();
                            guideLy4.Name = "ly4";
                            guideLy4.Value = "*/ ly2 2 1";
                            geometry.SecondaryItems.Items.Add(guideLy4);
                            // ry1 = b - ly4 ≈ 266.7.
                            OOModels.NameValuePair guideRy1 = new OOModels.NameValuePair();
                            guideRy1.Name = "ry1";
                            guideRy1.Value = "+- b 0 ly4";
                            geometry.SecondaryItems.Items.Add(guideRy1);
                            // ly3 = ly4 - ly1 ≈ 1066.7, the top of the lower band on the left
                            // side.
                            OOModels.NameValuePair guideLy3 = new OOModels.NameValuePair();
                            guideLy3.Name = "ly3";
                            guideLy3.Value = "+- ly4 0 ly1";
                            geometry.SecondaryItems.Items.Add(guideLy3);
                            // ry2 = b - ly3 ≈ 533.3, the top of the right band. Both the first and
                            // third handles sit at this height.
                            OOModels.NameValuePair guideRy2 = new OOModels.NameValuePair();
                            guideRy2.Name = "ry2";
                            guideRy2.Value = "+- b 0 ly3";
                            geometry.SecondaryItems.Items.Add(guideRy2);
                            // hR = a3*ss/400000 ≈ 66.7, the vertical radius of every arc. Two
                            // half-turns span 4*hR ≈ 266.7, which here runs exactly from ly1 down
                            // to ry2.
                            OOModels.NameValuePair guideHR = new OOModels.NameValuePair();
                            guideHR.Name = "hR";
                            guideHR.Value = "*/ a3 ss 400000";
                            geometry.SecondaryItems.Items.Add(guideHR);
                            // x2 = hc - wd32 = 1500. An arc of horizontal radius wd32 centred on
                            // hc reaches exactly this x on its left side.
                            OOModels.NameValuePair guideX2 = new OOModels.NameValuePair();
                            guideX2.Name = "x2";
                            guideX2.Value = "+- hc 0 wd32";
                            geometry.SecondaryItems.Items.Add(guideX2);
                            // x3 = hc + wd32 = 1700, the matching x on the arc's right side.
                            OOModels.NameValuePair guideX3 = new OOModels.NameValuePair();
                            guideX3.Name = "x3";
                            guideX3.Value = "+- hc wd32 0";
                            geometry.SecondaryItems.Items.Add(guideX3);
                            // y1 = ly1 + hR ≈ 333.3, the centre height of the first curl arc,
                            // where the shade subpath and a fold line start.
                            OOModels.NameValuePair guideY1 = new OOModels.NameValuePair();
                            guideY1.Name = "y1";
                            guideY1.Value = "+- ly1 hR 0";
                            geometry.SecondaryItems.Items.Add(guideY1);
                            // y2 = ry2 - hR ≈ 466.7, the centre height of the second curl arc,
                            // where the other fold line starts.
                            OOModels.NameValuePair guideY2 = new OOModels.NameValuePair();
                            guideY2.Name = "y2";
                            guideY2.Value = "+- ry2 0 hR";
                            geometry.SecondaryItems.Items.Add(guideY2);
                // PlotDetails holds the drag handles. Each TextStyle names the adjust value it
                // edits, its minimum and maximum as tokens, and its position in Link. Throughout
                // this method every LinkTarget holds an x token in Address and a y token in
                // DisplayText.
                geometry.PlotDetails = new OOModels.StyleList();
                        geometry.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
                        geometry.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
                            // Handle for adj1 with range 0 to maxAdj1, placed at (x4, ry2) =
                            // (2400, 533.3). adj1 only moves dy1, a vertical offset, and this
                            // handle stores its name and limits in FontStyle, Alignment and
                            // Spacing, the same fields the adj3 handle uses.
                            OOModels.TextStyle handleAdj1 = new OOModels.TextStyle();
                            handleAdj1.FontStyle = "adj1";
                            handleAdj1.Alignment = "0";
                            handleAdj1.Spacing = "maxAdj1";
                            handleAdj1.Link = new OOModels.LinkTarget();
                            handleAdj1.Link.Address = "x4";
                            handleAdj1.Link.DisplayText = "ry2";
                            geometry.PlotDetails.TextStyles.Add(handleAdj1);
                            // Handle for adj2 with range 0 to maxAdj2, stored in FontFamily,
                            // FontSize and FontColor instead. adj2 only moves x1, a horizontal
                            // position. The handle sits at (x1, t) = (800, 0), the vertex the main
                            // path reaches right after the left tip.
                            OOModels.TextStyle handleAdj2 = new OOModels.TextStyle();
                            handleAdj2.FontFamily = "adj2";
                            handleAdj2.FontSize = "0";
                            handleAdj2.FontColor = "maxAdj2";
                            handleAdj2.Link = new OOModels.LinkTarget();
                            handleAdj2.Link.Address = "x1";
                            handleAdj2.Link.DisplayText = "t";
                            geometry.PlotDetails.TextStyles.Add(handleAdj2);
                            // Handle for adj3 with a literal maximum of 33333, matching the upper
                            // bound in guide a3's pin; if only one is changed, the handle can go
                            // past the value a3 clamps to. It sits at (x3, ry2) = (1700, 533.3).
                            OOModels.TextStyle handleAdj3 = new OOModels.TextStyle();
                            handleAdj3.FontStyle = "adj3";
                            handleAdj3.Alignment = "0";
                            handleAdj3.Spacing = "33333";
                            handleAdj3.Link = new OOModels.LinkTarget();
                            handleAdj3.Link.Address = "x3";
                            handleAdj3.Link.DisplayText = "ry2";
                            geometry.PlotDetails.TextStyles.Add(handleAdj3);
                // Six connection sites. Name holds the direction as an angle token (0, cd4 = 90°,
                // cd2 = 180°, 3cd4 = 270°) and Link holds the point. Every point is also a vertex
                // of the main path.
                geometry.LegendDetails = new OOModels.StyleSet();
                        geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
                            // Right tip (r, ry3) = (3200, 933.3), facing angle 0.
                            OOModels.LinkedStyle connection1 = new OOModels.LinkedStyle();
                            connection1.Name = "0";
                                connection1.Link = new OOModels.LinkTarget();
                                connection1.Link.Address = "r";
                                connection1.Link.DisplayText = "ry3";
                            geometry.LegendDetails.LinkedStyles.Add(connection1);
                            // Bottom of the right end (x4, b) = (2400, 1600), facing cd4.
                            OOModels.LinkedStyle connection2 = new OOModels.LinkedStyle();
                            connection2.Name = "cd4";
                                connection2.Link = new OOModels.LinkTarget();
                                connection2.Link.Address = "x4";
                                connection2.Link.DisplayText = "b";
                            geometry.LegendDetails.LinkedStyles.Add(connection2);
                            // Bottom of the left end (x1, ly4) = (800, 1333.3), also facing cd4.
                            OOModels.LinkedStyle connection3 = new OOModels.LinkedStyle();
                            connection3.Name = "cd4";
                                connection3.Link = new OOModels.LinkTarget();
                                connection3.Link.Address = "x1";
                                connection3.Link.DisplayText = "ly4";
                            geometry.LegendDetails.LinkedStyles.Add(connection3);
                            // Left tip (l, ly2) = (0, 666.7), facing cd2, which is also where the
                            // main path starts.
                            OOModels.LinkedStyle connection4 = new OOModels.LinkedStyle();
                            connection4.Name = "cd2";
                                connection4.Link = new OOModels.LinkTarget();
                                connection4.Link.Address = "l";
                                connection4.Link.DisplayText = "ly2";
                            geometry.LegendDetails.LinkedStyles.Add(connection4);
                            // Top of the left end (x1, t) = (800, 0), facing 3cd4, the same point
                            // as the adj2 handle.
                            OOModels.LinkedStyle connection5 = new OOModels.LinkedStyle();
                            connection5.Name = "3cd4";
                                connection5.Link = new OOModels.LinkTarget();
                                connection5.Link.Address = "x1";
                                connection5.Link.DisplayText = "t";
                            geometry.LegendDetails.LinkedStyles.Add(connection5);
                            // Top of the right end (x4, ry1) = (2400, 266.7), facing 3cd4.
                            OOModels.LinkedStyle connection6 = new OOModels.LinkedStyle();
                            connection6.Name = "3cd4";
                                connection6.Link = new OOModels.LinkTarget();
                                connection6.Link.Address = "x4";
                                connection6.Link.DisplayText = "ry1";
                            geometry.LegendDetails.LinkedStyles.Add(connection6);
                // TitleText holds the text rectangle as four tokens. Family and Size give the
                // top-left corner (x1, ly1), and Color and Style give the bottom-right corner (x4,
                // ry4), which is (800, 266.7) to (2400, 1333.3) in the example.
                geometry.TitleText = new OOModels.FontSettings();
                    geometry.TitleText.Family = "x1";
                    geometry.TitleText.Size = "ly1";
                    geometry.TitleText.Color = "x4";
                    geometry.TitleText.Style = "ry4";
                // Entries holds three paths built from the same guides. In Items, a DataSeries2
                // with PathMove or PathLine carries one point and an OptionalExtension closes the
                // current subpath. A CellTextStyle is an arc: FontName is the horizontal radius,
                // FontSize the vertical radius, FontColor the start angle and FontStyle the sweep,
                // in 60000ths of a degree, so -10800000 is a 180° turn the other way.
                geometry.Entries = new List<OOModels.SeriesEntry>();
                    // Main path, with IsVisible false and Kind not set. In the example it runs (0,
                    // 666.7), (800, 0), (800, 266.7), (1600, 266.7), then two curl arcs, then
                    // round the right end and back along the lower band.
                    OOModels.SeriesEntry mainPath = new OOModels.SeriesEntry();
                    mainPath.IsVisible = false;
                    mainPath.IsLocked = false;
                        mainPath.Items = new List<OOModels.CloneableBase>();
                            // Starts at the left tip (l, ly2), the vertex the close at the end
                            // returns to.
                            OOModels.DataSeries2 mainMove = new OOModels.DataSeries2();
                            mainMove.Range = OOModels.PathSegmentType.PathMove;
                                OOModels.LinkTarget mainMovePoint = new OOModels.LinkTarget();
                                mainMovePoint.Address = "l";
                                mainMovePoint.DisplayText = "ly2";
                                mainMove.Values.Add(mainMovePoint);
                            mainPath.Items.Add(mainMove);
                            // Up to the top of the left end (x1, t) = (800, 0).
                            OOModels.DataSeries2 mainLine1 = new OOModels.DataSeries2();
                            mainLine1.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint1 = new OOModels.LinkTarget();
                                mainLinePoint1.Address = "x1";
                                mainLinePoint1.DisplayText = "t";
                                mainLine1.Values.Add(mainLinePoint1);
                            mainPath.Items.Add(mainLine1);
                            // Down the inner edge of the left end to the band's top (x1, ly1) =
                            // (800, 266.7).
                            OOModels.DataSeries2 mainLine2 = new OOModels.DataSeries2();
                            mainLine2.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint2 = new OOModels.LinkTarget();
                                mainLinePoint2.Address = "x1";
                                mainLinePoint2.DisplayText = "ly1";
                                mainLine2.Values.Add(mainLinePoint2);
                            mainPath.Items.Add(mainLine2);
                            // Along the band's top to (hc, ly1) = (1600, 266.7). An arc starts
                            // from the current point, so the first curl begins here.
                            OOModels.DataSeries2 mainLine3 = new OOModels.DataSeries2();
                            mainLine3.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint3 = new OOModels.LinkTarget();
                                mainLinePoint3.Address = "hc";
                                mainLinePoint3.DisplayText = "ly1";
                                mainLine3.Values.Add(mainLinePoint3);
                            mainPath.Items.Add(mainLine3);
                            // The current point sits at 270°, the top of an ellipse with radii
                            // wd32 and hR, so the centre is (hc, ly1+hR). Sweeping +180° passes
                            // through x3 and ends at (hc, ly1+2hR) ≈ (1600, 400).
                            OOModels.CellTextStyle mainArc1 = new OOModels.CellTextStyle();
                            mainArc1.FontName = "wd32";
                            mainArc1.FontSize = "hR";
                            mainArc1.FontColor = "3cd4";
                            mainArc1.FontStyle = "cd2";
                            mainPath.Items.Add(mainArc1);
                            // Starts again at 270°, now from (1600, 400), so the centre moves down
                            // to (hc, ly1+3hR). Sweeping -180° turns the other way through x2 and
                            // ends at (hc, ly1+4hR) ≈ (1600, 533.3), which equals ry2 in the
                            // example.
                            OOModels.CellTextStyle mainArc2 = new OOModels.CellTextStyle();
                            mainArc2.FontName = "wd32";
                            mainArc2.FontSize = "hR";
                            mainArc2.FontColor = "3cd4";
                            mainArc2.FontStyle = "-10800000";
                            mainPath.Items.Add(mainArc2);
                            // To (x4, ry2) = (2400, 533.3), the top of the right band. In the
                            // example this line is horizontal because the curl ended at ry2.
                            OOModels.DataSeries2 mainLine4 = new OOModels.DataSeries2();
                            mainLine4.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint4 = new OOModels.LinkTarget();
                                mainLinePoint4.Address = "x4";
                                mainLinePoint4.DisplayText = "ry2";
                                mainLine4.Values.Add(mainLinePoint4);
                            mainPath.Items.Add(mainLine4);
                            // Up the inner edge of the right end to (x4, ry1) = (2400, 266.7).
                            OOModels.DataSeries2 mainLine5 = new OOModels.DataSeries2();
                            mainLine5.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint5 = new OOModels.LinkTarget();
                                mainLinePoint5.Address = "x4";
                                mainLinePoint5.DisplayText = "ry1";
                                mainLine5.Values.Add(mainLinePoint5);
                            mainPath.Items.Add(mainLine5);
                            // Out to the right tip (r, ry3) = (3200, 933.3).
                            OOModels.DataSeries2 mainLine6 = new OOModels.DataSeries2();
                            mainLine6.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint6 = new OOModels.LinkTarget();
                                mainLinePoint6.Address = "r";
                                mainLinePoint6.DisplayText = "ry3";
                                mainLine6.Values.Add(mainLinePoint6);
                            mainPath.Items.Add(mainLine6);
                            // Back in to the bottom of the right end (x4, b) = (2400, 1600).
                            OOModels.DataSeries2 mainLine7 = new OOModels.DataSeries2();
                            mainLine7.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint7 = new OOModels.LinkTarget();
                                mainLinePoint7.Address = "x4";
                                mainLinePoint7.DisplayText = "b";
                                mainLine7.Values.Add(mainLinePoint7);
                            mainPath.Items.Add(mainLine7);
                            // Up to the lower band's bottom edge (x4, ry4) = (2400, 1333.3).
                            OOModels.DataSeries2 mainLine8 = new OOModels.DataSeries2();
                            mainLine8.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint8 = new OOModels.LinkTarget();
                                mainLinePoint8.Address = "x4";
                                mainLinePoint8.DisplayText = "ry4";
                                mainLine8.Values.Add(mainLinePoint8);
                            mainPath.Items.Add(mainLine8);
                            // Along that edge to (hc, ry4) = (1600, 1333.3), where the lower curl
                            // arc begins.
                            OOModels.DataSeries2 mainLine9 = new OOModels.DataSeries2();
                            mainLine9.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint9 = new OOModels.LinkTarget();
                                mainLinePoint9.Address = "hc";
                                mainLinePoint9.DisplayText = "ry4";
                                mainLine9.Values.Add(mainLinePoint9);
                            mainPath.Items.Add(mainLine9);
                            // The current point sits at 90°, the bottom of the ellipse, so the
                            // centre is (hc, ry4-hR). Sweeping +90° ends at the ellipse's left
                            // point (x2, ry4-hR) ≈ (1500, 1266.7).
                            OOModels.CellTextStyle mainArc3 = new OOModels.CellTextStyle();
                            mainArc3.FontName = "wd32";
                            mainArc3.FontSize = "hR";
                            mainArc3.FontColor = "cd4";
                            mainArc3.FontStyle = "cd4";
                            mainPath.Items.Add(mainArc3);
                            // Up the line x2 to (x2, ly3) = (1500, 1066.7), where the fold's
                            // vertical edge meets the lower band's top.
                            OOModels.DataSeries2 mainLine10 = new OOModels.DataSeries2();
                            mainLine10.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint10 = new OOModels.LinkTarget();
                                mainLinePoint10.Address = "x2";
                                mainLinePoint10.DisplayText = "ly3";
                                mainLine10.Values.Add(mainLinePoint10);
                            mainPath.Items.Add(mainLine10);
                            // Left along ly3 to (x1, ly3) = (800, 1066.7).
                            OOModels.DataSeries2 mainLine11 = new OOModels.DataSeries2();
                            mainLine11.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint11 = new OOModels.LinkTarget();
                                mainLinePoint11.Address = "x1";
                                mainLinePoint11.DisplayText = "ly3";
                                mainLine11.Values.Add(mainLinePoint11);
                            mainPath.Items.Add(mainLine11);
                            // Down to (x1, ly4) = (800, 1333.3), the bottom of the left end. The
                            // close then returns to the left tip.
                            OOModels.DataSeries2 mainLine12 = new OOModels.DataSeries2();
                            mainLine12.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget mainLinePoint12 = new OOModels.LinkTarget();
                                mainLinePoint12.Address = "x1";
                                mainLinePoint12.DisplayText = "ly4";
                                mainLine12.Values.Add(mainLinePoint12);
                            mainPath.Items.Add(mainLine12);
                            // Closes the subpath back to (l, ly2).
                            OOModels.OptionalExtension mainClose = new OOModels.OptionalExtension();
                            mainPath.Items.Add(mainClose);
                    geometry.Entries.Add(mainPath);
                    // Shade path, also with IsVisible false. It covers only the small region
                    // between the first curl and the line x3.
                    OOModels.SeriesEntry shadePath = new OOModels.SeriesEntry();
                    shadePath.IsVisible = false;
                    // Enum.Parse(Type, string) matches the exact member name and throws
                    // ArgumentException when ColorModification has no such member. It runs on
                    // every call.
                    shadePath.Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification), "darkenLess");
                    shadePath.IsLocked = false;
                        shadePath.Items = new List<OOModels.CloneableBase>();
                            // Starts at (x3, y1) = (1700, 333.3), the 0° point of the same ellipse
                            // that mainArc1 traces, centred at (hc, y1).
                            OOModels.DataSeries2 shadeMove = new OOModels.DataSeries2();
                            shadeMove.Range = OOModels.PathSegmentType.PathMove;
                                OOModels.LinkTarget shadeMovePoint = new OOModels.LinkTarget();
                                shadeMovePoint.Address = "x3";
                                shadeMovePoint.DisplayText = "y1";
                                shadeMove.Values.Add(shadeMovePoint);
                            shadePath.Items.Add(shadeMove);
                            // Sweeps +90° from 0°, which is the lower right quarter of mainArc1's
                            // ellipse, and ends at (hc, y1+hR) ≈ (1600, 400), the same point where
                            // mainArc1 ends.
                            OOModels.CellTextStyle shadeArc1 = new OOModels.CellTextStyle();
                            shadeArc1.FontName = "wd32";
                            shadeArc1.FontSize = "hR";
                            shadeArc1.FontColor = "0";
                            shadeArc1.FontStyle = "cd4";
                            shadePath.Items.Add(shadeArc1);
                            // Repeats mainArc2 from the same point, ending at (hc, ry2) ≈ (1600,
                            // 533.3) in the example.
                            OOModels.CellTextStyle shadeArc2 = new OOModels.CellTextStyle();
                            shadeArc2.FontName = "wd32";
                            shadeArc2.FontSize = "hR";
                            shadeArc2.FontColor = "3cd4";
                            shadeArc2.FontStyle = "-10800000";
                            shadePath.Items.Add(shadeArc2);
                            // Across to (x3, ry2) = (1700, 533.3). The close then runs straight up
                            // x3 back to the start.
                            OOModels.DataSeries2 shadeLine = new OOModels.DataSeries2();
                            shadeLine.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget shadeLinePoint = new OOModels.LinkTarget();
                                shadeLinePoint.Address = "x3";
                                shadeLinePoint.DisplayText = "ry2";
                                shadeLine.Values.Add(shadeLinePoint);
                            shadePath.Items.Add(shadeLine);
                            // Closes the shade along x3, the same line that the fold stroke in the
                            // outline path draws.
                            OOModels.OptionalExtension shadeClose = new OOModels.OptionalExtension();
                            shadePath.Items.Add(shadeClose);
                    geometry.Entries.Add(shadePath);
                    // Outline path, with Kind "none" and IsVisible not set. Its first subpath
                    // copies mainPath segment for segment, so any change to the main path must be
                    // copied here. Two open subpaths then draw the fold lines.
                    OOModels.SeriesEntry outlinePath = new OOModels.SeriesEntry();
                    // Parsed by name like the shade path's Kind, with the same ArgumentException
                    // if the member is absent.
                    outlinePath.Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification), "none");
                    outlinePath.IsLocked = false;
                        outlinePath.Items = new List<OOModels.CloneableBase>();
                            // From here to the close, each move, line and arc copies mainPath in
                            // the same order, with the same tokens.
                            OOModels.DataSeries2 outlineMove1 = new OOModels.DataSeries2();
                            outlineMove1.Range = OOModels.PathSegmentType.PathMove;
                                OOModels.LinkTarget outlineMovePoint1 = new OOModels.LinkTarget();
                                outlineMovePoint1.Address = "l";
                                outlineMovePoint1.DisplayText = "ly2";
                                outlineMove1.Values.Add(outlineMovePoint1);
                            outlinePath.Items.Add(outlineMove1);
                            OOModels.DataSeries2 outlineLine1 = new OOModels.DataSeries2();
                            outlineLine1.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint1 = new OOModels.LinkTarget();
                                outlineLinePoint1.Address = "x1";
                                outlineLinePoint1.DisplayText = "t";
                                outlineLine1.Values.Add(outlineLinePoint1);
                            outlinePath.Items.Add(outlineLine1);
                            OOModels.DataSeries2 outlineLine2 = new OOModels.DataSeries2();
                            outlineLine2.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint2 = new OOModels.LinkTarget();
                                outlineLinePoint2.Address = "x1";
                                outlineLinePoint2.DisplayText = "ly1";
                                outlineLine2.Values.Add(outlineLinePoint2);
                            outlinePath.Items.Add(outlineLine2);
                            OOModels.DataSeries2 outlineLine3 = new OOModels.DataSeries2();
                            outlineLine3.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint3 = new OOModels.LinkTarget();
                                outlineLinePoint3.Address = "hc";
                                outlineLinePoint3.DisplayText = "ly1";
                                outlineLine3.Values.Add(outlineLinePoint3);
                            outlinePath.Items.Add(outlineLine3);
                            OOModels.CellTextStyle outlineArc1 = new OOModels.CellTextStyle();
                            outlineArc1.FontName = "wd32";
                            outlineArc1.FontSize = "hR";
                            outlineArc1.FontColor = "3cd4";
                            outlineArc1.FontStyle = "cd2";
                            outlinePath.Items.Add(outlineArc1);
                            OOModels.CellTextStyle outlineArc2 = new OOModels.CellTextStyle();
                            outlineArc2.FontName = "wd32";
                            outlineArc2.FontSize = "hR";
                            outlineArc2.FontColor = "3cd4";
                            outlineArc2.FontStyle = "-10800000";
                            outlinePath.Items.Add(outlineArc2);
                            OOModels.DataSeries2 outlineLine4 = new OOModels.DataSeries2();
                            outlineLine4.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint4 = new OOModels.LinkTarget();
                                outlineLinePoint4.Address = "x4";
                                outlineLinePoint4.DisplayText = "ry2";
                                outlineLine4.Values.Add(outlineLinePoint4);
                            outlinePath.Items.Add(outlineLine4);
                            OOModels.DataSeries2 outlineLine5 = new OOModels.DataSeries2();
                            outlineLine5.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint5 = new OOModels.LinkTarget();
                                outlineLinePoint5.Address = "x4";
                                outlineLinePoint5.DisplayText = "ry1";
                                outlineLine5.Values.Add(outlineLinePoint5);
                            outlinePath.Items.Add(outlineLine5);
                            OOModels.DataSeries2 outlineLine6 = new OOModels.DataSeries2();
                            outlineLine6.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint6 = new OOModels.LinkTarget();
                                outlineLinePoint6.Address = "r";
                                outlineLinePoint6.DisplayText = "ry3";
                                outlineLine6.Values.Add(outlineLinePoint6);
                            outlinePath.Items.Add(outlineLine6);
                            OOModels.DataSeries2 outlineLine7 = new OOModels.DataSeries2();
                            outlineLine7.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint7 = new OOModels.LinkTarget();
                                outlineLinePoint7.Address = "x4";
                                outlineLinePoint7.DisplayText = "b";
                                outlineLine7.Values.Add(outlineLinePoint7);
                            outlinePath.Items.Add(outlineLine7);
                            OOModels.DataSeries2 outlineLine8 = new OOModels.DataSeries2();
                            outlineLine8.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint8 = new OOModels.LinkTarget();
                                outlineLinePoint8.Address = "x4";
                                outlineLinePoint8.DisplayText = "ry4";
                                outlineLine8.Values.Add(outlineLinePoint8);
                            outlinePath.Items.Add(outlineLine8);
                            OOModels.DataSeries2 outlineLine9 = new OOModels.DataSeries2();
                            outlineLine9.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint9 = new OOModels.LinkTarget();
                                outlineLinePoint9.Address = "hc";
                                outlineLinePoint9.DisplayText = "ry4";
                                outlineLine9.Values.Add(outlineLinePoint9);
                            outlinePath.Items.Add(outlineLine9);
                            OOModels.CellTextStyle outlineArc3 = new OOModels.CellTextStyle();
                            outlineArc3.FontName = "wd32";
                            outlineArc3.FontSize = "hR";
                            outlineArc3.FontColor = "cd4";
                            outlineArc3.FontStyle = "cd4";
                            outlinePath.Items.Add(outlineArc3);
                            OOModels.DataSeries2 outlineLine10 = new OOModels.DataSeries2();
                            outlineLine10.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint10 = new OOModels.LinkTarget();
                                outlineLinePoint10.Address = "x2";
                                outlineLinePoint10.DisplayText = "ly3";
                                outlineLine10.Values.Add(outlineLinePoint10);
                            outlinePath.Items.Add(outlineLine10);
                            OOModels.DataSeries2 outlineLine11 = new OOModels.DataSeries2();
                            outlineLine11.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint11 = new OOModels.LinkTarget();
                                outlineLinePoint11.Address = "x1";
                                outlineLinePoint11.DisplayText = "ly3";
                                outlineLine11.Values.Add(outlineLinePoint11);
                            outlinePath.Items.Add(outlineLine11);
                            OOModels.DataSeries2 outlineLine12 = new OOModels.DataSeries2();
                            outlineLine12.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint12 = new OOModels.LinkTarget();
                                outlineLinePoint12.Address = "x1";
                                outlineLinePoint12.DisplayText = "ly4";
                                outlineLine12.Values.Add(outlineLinePoint12);
                            outlinePath.Items.Add(outlineLine12);
                            // Closes only the copied outline subpath. The two moves that follow
                            // start separate strokes, and neither is closed.
                            OOModels.OptionalExtension outlineClose = new OOModels.OptionalExtension();
                            outlinePath.Items.Add(outlineClose);
                            // The first fold stroke starts at (x3, y1) = (1700, 333.3).
                            OOModels.DataSeries2 outlineMove2 = new OOModels.DataSeries2();
                            outlineMove2.Range = OOModels.PathSegmentType.PathMove;
                                OOModels.LinkTarget outlineMovePoint2 = new OOModels.LinkTarget();
                                outlineMovePoint2.Address = "x3";
                                outlineMovePoint2.DisplayText = "y1";
                                outlineMove2.Values.Add(outlineMovePoint2);
                            outlinePath.Items.Add(outlineMove2);
                            // Runs down x3 to ry2, ending at (1700, 533.3). This is the same edge
                            // that closes the shade path.
                            OOModels.DataSeries2 outlineLine13 = new OOModels.DataSeries2();
                            outlineLine13.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint13 = new OOModels.LinkTarget();
                                outlineLinePoint13.Address = "x3";
                                outlineLinePoint13.DisplayText = "ry2";
                                outlineLine13.Values.Add(outlineLinePoint13);
                            outlinePath.Items.Add(outlineLine13);
                            // The second fold stroke starts at (x2, y2) ≈ (1500, 466.7), the
                            // centre height of the second curl arc.
                            OOModels.DataSeries2 outlineMove3 = new OOModels.DataSeries2();
                            outlineMove3.Range = OOModels.PathSegmentType.PathMove;
                                OOModels.LinkTarget outlineMovePoint3 = new OOModels.LinkTarget();
                                outlineMovePoint3.Address = "x2";
                                outlineMovePoint3.DisplayText = "y2";
                                outlineMove3.Values.Add(outlineMovePoint3);
                            outlinePath.Items.Add(outlineMove3);
                            // Runs down x2 to (x2, ly3) = (1500, 1066.7), the point the main path
                            // reaches after its lower arc and line.
                            OOModels.DataSeries2 outlineLine14 = new OOModels.DataSeries2();
                            outlineLine14.Range = OOModels.PathSegmentType.PathLine;
                                OOModels.LinkTarget outlineLinePoint14 = new OOModels.LinkTarget();
                                outlineLinePoint14.Address = "x2";
                                outlineLinePoint14.DisplayText = "ly3";
                                outlineLine14.Values.Add(outlineLinePoint14);
                            outlinePath.Items.Add(outlineLine14);
                    geometry.Entries.Add(outlinePath);
            return geometry;
        }
    }
}
