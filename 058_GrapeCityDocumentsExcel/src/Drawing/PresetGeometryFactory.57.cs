/*
 * Builds two preset shape geometries as ChartModel objects whose members serve as containers for
 * geometry parts written in DrawingML guide syntax. Items holds named adjust values and
 * SecondaryItems holds guides computed from those values and from built-in names such as w, h, ss,
 * hc, vc, l, t, r, b, hd3, hd4, cd2, cd4 and 3cd4. PlotDetails holds drag handles, LegendDetails
 * holds connection sites, TitleText holds the text rectangle and Entries holds the drawing paths.
 * Every coordinate is kept as a name or formula string, to be resolved later against a concrete
 * width and height. Each method builds a fresh model per call, and the two share no state.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds an adjustable outline with two adjust values. adj1 sets how deep the top band is
        /// and adj2 sets how wide the left band is, both as fractions of ss in units of 1/100000.
        /// The path traces an L-like polygon whose two inner diagonals run parallel to the line
        /// from top-right to bottom-left.
        /// </summary>
        private ChartModel CreateAdjustableShape()
        {
            ChartModel shape = new ChartModel();

            // Both adjust values default to 33333, a third of ss; with w=200 and h=100, ss=100 and
            // each band starts 33.333 units thick.
            shape.Items = new NameValueList();
            shape.Items.Items = new List<NameValuePair>();
            {
                NameValuePair adjust = new NameValuePair();
                adjust.Name = "adj1";
                adjust.Value = "val 33333";
                shape.Items.Items.Add(adjust);
            }
            {
                NameValuePair adjust = new NameValuePair();
                adjust.Name = "adj2";
                adjust.Value = "val 33333";
                shape.Items.Items.Add(adjust);
            }

            shape.SecondaryItems = new NameValueList();
            shape.SecondaryItems.Items = new List<NameValuePair>();
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "maxAdj2";
                // maxAdj2 = 100000*200/100 = 200000, so adj2 can widen the left band to the full
                // width (x1 = 100*200000/100000 = 200 = w).
                guide.Value = "*/ 100000 w ss";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "a2";
                // pin keeps a2 in [0, maxAdj2], so a negative or oversized adj2 cannot push x1
                // outside the shape; with the default, a2 = 33333.
                guide.Value = "pin 0 adj2 maxAdj2";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "x1";
                // x1 = 100*33333/100000 = 33.333.
                guide.Value = "*/ ss a2 100000";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "g1";
                // g1 = 100*33.333/200 = 16.667 is the vertical drop of a slope h/w across the
                // horizontal run x1, and g2 = 100 - 16.667 = 83.333.
                guide.Value = "*/ h x1 w";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "g2";
                guide.Value = "+- h 0 g1";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "maxAdj1";
                // maxAdj1 = 100000*83.333/100 = 83333, which caps y1 at g2. Since g2 equals y2
                // below, the inner vertical edge from (x1, y1) to (x1, y2) can shrink to zero
                // length but never inverts as adj2 grows.
                guide.Value = "*/ 100000 g2 ss";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "a1";
                // With the default, a1 = 33333, giving y1 = 100*33333/100000 = 33.333.
                guide.Value = "pin 0 adj1 maxAdj1";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "y1";
                guide.Value = "*/ ss a1 100000";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "dx2";
                // dx2 = 33.333*200/100 = 66.667, so x2 = 200 - 66.667 = 133.333. The edge from (r,
                // t) to (x2, y1) therefore has the same h/w slope as the edge from (x1, y2) to (l,
                // b).
                guide.Value = "*/ y1 w h";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "x2";
                guide.Value = "+- r 0 dx2";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "dy2";
                // dy2 = 33.333*100/200 = 16.667, so y2 = 100 - 16.667 = 83.333, which matches g2.
                guide.Value = "*/ x1 h w";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "y2";
                guide.Value = "+- b 0 dy2";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "cx1";
                // These are the midpoints used as connection sites. cx1 = 16.667 and cy1 =
                // (83.333+100)/2 = 91.667 lie on the lower diagonal, while cx2 = (133.333+200)/2 =
                // 166.667 and cy2 = 16.667 lie on the upper one.
                guide.Value = "*/ x1 1 2";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "cy1";
                guide.Value = "+/ y2 b 2";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "cx2";
                guide.Value = "+/ x2 r 2";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "cy2";
                guide.Value = "*/ y1 1 2";
                shape.SecondaryItems.Items.Add(guide);
            }

            // Each handle is tied to one adjust value, with a range from 0 to its max guide and a
            // position in Link, where Address is x and DisplayText is y. The two handles fill
            // different sets of TextStyle members, which is what separates the adj1 handle from
            // the adj2 handle.
            shape.PlotDetails = new StyleList();
            shape.PlotDetails.TextStyles = new List<TextStyle>();
            shape.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            {
                // This handle sits at (l, y1); changing adj1 moves y1, so the handle travels down
                // the left edge.
                TextStyle handle = new TextStyle();
                handle.FontStyle = "adj1";
                handle.Alignment = "0";
                handle.Spacing = "maxAdj1";
                handle.Link = new LinkTarget();
                handle.Link.Address = "l";
                handle.Link.DisplayText = "y1";
                shape.PlotDetails.TextStyles.Add(handle);
            }
            {
                // This handle sits at (x1, t) and follows adj2 along the top edge, bounded by
                // maxAdj2.
                TextStyle handle = new TextStyle();
                handle.FontFamily = "adj2";
                handle.FontSize = "0";
                handle.FontColor = "maxAdj2";
                handle.Link = new LinkTarget();
                handle.Link.Address = "x1";
                handle.Link.DisplayText = "t";
                shape.PlotDetails.TextStyles.Add(handle);
            }


            // Each connection site holds an angle name in Name and a point in Link: angle 0 at the
            // upper diagonal midpoint, cd4 (90 degrees) at the lower diagonal midpoint, cd2 (180)
            // at mid-left and 3cd4 (270) at mid-top.
            shape.LegendDetails = new StyleSet();
            shape.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            {
                LinkedStyle site = new LinkedStyle();
                site.Name = "0";
                site.Link = new LinkTarget();
                site.Link.Address = "cx2";
                site.Link.DisplayText = "cy2";
                shape.LegendDetails.LinkedStyles.Add(site);
            }
            {
                LinkedStyle site = new LinkedStyle();
                site.Name = "cd4";
                site.Link = new LinkTarget();
                site.Link.Address = "cx1";
                site.Link.DisplayText = "cy1";
                shape.LegendDetails.LinkedStyles.Add(site);
            }
            {
                LinkedStyle site = new LinkedStyle();
                site.Name = "cd2";
                site.Link = new LinkTarget();
                site.Link.Address = "l";
                site.Link.DisplayText = "vc";
                shape.LegendDetails.LinkedStyles.Add(site);
            }
            {
                LinkedStyle site = new LinkedStyle();
                site.Name = "3cd4";
                site.Link = new LinkTarget();
                site.Link.Address = "hc";
                site.Link.DisplayText = "t";
                shape.LegendDetails.LinkedStyles.Add(site);
            }

            // The text rectangle is stored as left, top, right and bottom in Family, Size, Color
            // and Style; here it covers the whole bounding box.
            shape.TitleText = new FontSettings();
            shape.TitleText.Family = "l";
            shape.TitleText.Size = "t";
            shape.TitleText.Color = "r";
            shape.TitleText.Style = "b";

            // Each DataSeries2 takes its segment type from Range and its points from Values, with
            // LinkTarget.Address naming x and DisplayText naming y.
            shape.Entries = new List<SeriesEntry>();

            {
                SeriesEntry path = new SeriesEntry();
                path.Items = new List<CloneableBase>();

                {
                    DataSeries2 segment = new DataSeries2();
                    // The path visits (l,t), (r,t), (x2,y1), (x1,y1), (x1,y2) and (l,b); at the
                    // sample size these are (0,0), (200,0), (133.3,33.3), (33.3,33.3), (33.3,83.3)
                    // and (0,100).
                    segment.Range = PathSegmentType.PathMove;

                    LinkTarget point = new LinkTarget();
                    point.Address = "l";
                    point.DisplayText = "t";
                    segment.Values.Add(point);

                    path.Items.Add(segment);
                }

                {
                    DataSeries2 segment = new DataSeries2();
                    segment.Range = PathSegmentType.PathLine;

                    LinkTarget point = new LinkTarget();
                    point.Address = "r";
                    point.DisplayText = "t";

                    segment.Values.Add(point);

                    path.Items.Add(segment);
                }
                {
                    DataSeries2 segment = new DataSeries2();
                    segment.Range = PathSegmentType.PathLine;

                    LinkTarget point = new LinkTarget();
                    point.Address = "x2";
                    point.DisplayText = "y1";

                    segment.Values.Add(point);

                    path.Items.Add(segment);
                }
                {
                    DataSeries2 segment = new DataSeries2();
                    segment.Range = PathSegmentType.PathLine;

                    LinkTarget point = new LinkTarget();
                    point.Address = "x1";
                    point.DisplayText = "y1";

                    segment.Values.Add(point);

                    path.Items.Add(segment);
                }
                {
                    DataSeries2 segment = new DataSeries2();
                    segment.Range = PathSegmentType.PathLine;

                    LinkTarget point = new LinkTarget();
                    point.Address = "x1";
                    point.DisplayText = "y2";

                    segment.Values.Add(point);

                    path.Items.Add(segment);
                }
                {
                    DataSeries2 segment = new DataSeries2();
                    segment.Range = PathSegmentType.PathLine;

                    LinkTarget point = new LinkTarget();
                    point.Address = "l";
                    point.DisplayText = "b";

                    segment.Values.Add(point);

                    path.Items.Add(segment);
                }
                {
                    // The OptionalExtension carries no points and follows the last line to (l, b);
                    // no segment leads from there back to (l, t).
                    OptionalExtension close = new OptionalExtension();

                    path.Items.Add(close);
                }
                shape.Entries.Add(path);
            }

            return shape;
        }

        /// <summary>
        /// Builds a shape with no adjust values or handles, so every guide is a fixed fraction of w
        /// or h and the outline only scales with the box. The path is two cubic Bezier curves
        /// joining (hc, hd4) and (hc, b), mirror images about the vertical centre line.
        /// </summary>
        private ChartModel CreateFixedShape()
        {
            ChartModel shape = new ChartModel();

            shape.SecondaryItems = new NameValueList();
            shape.SecondaryItems.Items = new List<NameValuePair>();
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "dx1";
                // The worked numbers assume w=480 and h=240, so hc=240; dx1 = 480*49/48 = 490 and
                // dx2 = 480*10/48 = 100.
                guide.Value = "*/ w 49 48";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "dx2";
                guide.Value = "*/ w 10 48";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "x1";
                // x1 = 240-490 = -250, x2 = 140, x3 = 340 and x4 = 730; x1 and x4 lie outside the
                // box because dx1 exceeds hc.
                guide.Value = "+- hc 0 dx1";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "x2";
                guide.Value = "+- hc 0 dx2";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "x3";
                guide.Value = "+- hc dx2 0";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "x4";
                guide.Value = "+- hc dx1 0";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "y1";
                // hd3 is h/3 = 80, so y1 = 0 - 80 = -80, placing a control point above the top
                // edge.
                guide.Value = "+- t 0 hd3";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "il";
                // il = 80, ir = 400 and ib = 160 are used only by the text rectangle.
                guide.Value = "*/ w 1 6";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "ir";
                guide.Value = "*/ w 5 6";
                shape.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "ib";
                guide.Value = "*/ h 2 3";
                shape.SecondaryItems.Items.Add(guide);
            }

            // 3cd4 (270 degrees) sits at the top notch (hc, hd4) = (240, 60), and cd4 (90 degrees)
            // sits at the bottom point (hc, b) = (240, 240).
            shape.LegendDetails = new StyleSet();
            shape.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            {
                LinkedStyle site = new LinkedStyle();
                site.Name = "3cd4";
                site.Link = new LinkTarget();
                site.Link.Address = "hc";
                site.Link.DisplayText = "hd4";
                shape.LegendDetails.LinkedStyles.Add(site);
            }
            {
                LinkedStyle site = new LinkedStyle();
                site.Name = "cd4";
                site.Link = new LinkTarget();
                site.Link.Address = "hc";
                site.Link.DisplayText = "b";
                shape.LegendDetails.LinkedStyles.Add(site);
            }

            // The text rectangle (il, hd4, ir, ib) = (80, 60, 400, 160) spans the middle two
            // thirds of the width, from the notch height down to two thirds of the height.
            shape.TitleText = new FontSettings();
            shape.TitleText.Family = "il";
            shape.TitleText.Size = "hd4";
            shape.TitleText.Color = "ir";
            shape.TitleText.Style = "ib";

            shape.Entries = new List<SeriesEntry>();

            {
                SeriesEntry path = new SeriesEntry();
                path.Items = new List<CloneableBase>();


                {
                    DataSeries2 segment = new DataSeries2();
                    segment.Range = PathSegmentType.PathMove;

                    LinkTarget point = new LinkTarget();
                    point.Address = "hc";
                    point.DisplayText = "hd4";

                    segment.Values.Add(point);

                    path.Items.Add(segment);
                }

                {
                    DataSeries2 segment = new DataSeries2();
                    // The right half runs from (240, 60) through controls (340, -80) and (730, 60)
                    // to (240, 240); at t = 0.5 it passes (461.25, 30).
                    segment.Range = PathSegmentType.PathCubicBez;

                    LinkTarget control1 = new LinkTarget();
                    control1.Address = "x3";
                    control1.DisplayText = "y1";
                    segment.Values.Add(control1);

                    LinkTarget control2 = new LinkTarget();
                    control2.Address = "x4";
                    control2.DisplayText = "hd4";
                    segment.Values.Add(control2);

                    LinkTarget end = new LinkTarget();
                    end.Address = "hc";
                    end.DisplayText = "b";
                    segment.Values.Add(end);

                    path.Items.Add(segment);
                }

                {
                    // The left half mirrors it with controls (x1, hd4) = (-250, 60) and (x2, y1) =
                    // (140, -80), listed in reverse order so the curve runs from (hc, b) back up
                    // to the starting point (hc, hd4).
                    DataSeries2 segment = new DataSeries2();
                    segment.Range = PathSegmentType.PathCubicBez;

                    LinkTarget control1 = new LinkTarget();
                    control1.Address = "x1";
                    control1.DisplayText = "hd4";
                    segment.Values.Add(control1);

                    LinkTarget control2 = new LinkTarget();
                    control2.Address = "x2";
                    control2.DisplayText = "y1";
                    segment.Values.Add(control2);

                    LinkTarget end = new LinkTarget();
                    end.Address = "hc";
                    end.DisplayText = "hd4";
                    segment.Values.Add(end);

                    path.Items.Add(segment);
                }

                {
                    // As in the first shape, a point-less OptionalExtension follows the final
                    // segment, which already ends where the path began.
                    OptionalExtension close = new OptionalExtension();

                    path.Items.Add(close);
                }
                shape.Entries.Add(path);
            }

            return shape;
        }
    }
}
