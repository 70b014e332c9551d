/*
 * Builds, on each call, a fresh ChartModel whose lists hold the text of a preset shape in the
 * DrawingML geometry vocabulary rather than chart data. The pieces are four adjust defaults in
 * Items, a chain of guide formulas in SecondaryItems, adjust-handle records in PlotDetails, four
 * named edge points in LegendDetails, a band in TitleText, and the outline as a single
 * SeriesEntry. Every value is a string naming built-in names (l, r, t, b, hc, vc, w, h, ss, hd2),
 * adjust names or guides. Nothing here evaluates them.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System.Collections.Generic;

    internal partial class PresetGeometryFactory
    {

        /// <summary>
        /// Returns new objects on each call, so a caller can change the result without touching
        /// another call's model. The outline traced below is a closed figure of 18 vertices,
        /// mirror-symmetric about hc and vc. It has pointed tips at top and bottom centre and flat
        /// ends on the left and right edges.
        /// </summary>
        private ChartModel CreateRoundRectGeometry9()
        {
            ChartModel model = new ChartModel();
            // Items holds the adjust values with their defaults, written in the constant form "val
            // n". The guides below scale each one by dividing it by 100000 or 200000.
            model.Items = new NameValueList()
            {
                Items = new List<NameValuePair>()
            };
            model.Items.Items.Add(new NameValuePair()
            {
                Name = "adj1",
                Value = "val 25000"
            });
            model.Items.Items.Add(new NameValuePair()
            {
                Name = "adj2",
                Value = "val 25000"
            });
            model.Items.Items.Add(new NameValuePair()
            {
                Name = "adj3",
                Value = "val 25000"
            });
            model.Items.Items.Add(new NameValuePair()
            {
                Name = "adj4",
                Value = "val 48123"
            });
            model.SecondaryItems = new NameValueList()
            {
                Items = new List<NameValuePair>()
            };
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "maxAdj2",
                Value = "*/ 50000 w ss"
            });
            // a2 = pin(0, 25000, 100000) = 25000. A negative adj2 becomes 0, and a value above
            // maxAdj2 becomes maxAdj2.
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "a2",
                Value = "pin 0 adj2 maxAdj2"
            });
            // maxAdj1 is twice the clamped a2 (here 50000, leaving a1 at 25000). Since dx2 uses
            // a1/200000 and dx1 uses a2/100000, this keeps dx2 no larger than dx1, so x2..x3 stays
            // inside x1..x4.
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "maxAdj1",
                Value = "*/ a2 2 1"
            });
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "a1",
                Value = "pin 0 adj1 maxAdj1"
            });
            // maxAdj3 = 50000*100/100 = 50000, so a3 stays 25000.
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "maxAdj3",
                Value = "*/ 50000 h ss"
            });
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "a3",
                Value = "pin 0 adj3 maxAdj3"
            });
            // q2 rescales a3 against half the height: 25000*100/50 = 50000.
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "q2",
                Value = "*/ a3 ss hd2"
            });
            // maxAdj4 = 100000 - 50000 = 50000, and a4 = pin(0, 48123, 50000) = 48123. Capping a4
            // at 100000 - q2 is the same as requiring y1 <= y2 and y3 <= y4, so the band never
            // cuts into the tips.
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "maxAdj4",
                Value = "+- 100000 0 q2"
            });
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "a4",
                Value = "pin 0 adj4 maxAdj4"
            });
            // dx1 = 100*25000/100000 = 25 and dx2 = 100*25000/200000 = 12.5 are half-widths
            // measured from hc.
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "dx1",
                Value = "*/ ss a2 100000"
            });
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "dx2",
                Value = "*/ ss a1 200000"
            });
            // With hc = 100 the x guides come out as x1 = 75, x2 = 87.5, x3 = 112.5 and x4 = 125,
            // placed symmetrically about hc.
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "x1",
                Value = "+- hc 0 dx1"
            });
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "x2",
                Value = "+- hc 0 dx2"
            });
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "x3",
                Value = "+- hc dx2 0"
            });
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "x4",
                Value = "+- hc dx1 0"
            });
            // y1 = 100*25000/100000 = 25 is the tip depth from the top, and y4 = 100 - 25 = 75
            // mirrors it from the bottom.
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "y1",
                Value = "*/ ss a3 100000"
            });
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "y4",
                Value = "+- b 0 y1"
            });
            // dy2 scales with h rather than ss, so the band follows the full height. Here
            // 100*48123/200000 ≈ 24.06, giving y2 ≈ 25.94 and y3 ≈ 74.06 around vc = 50.
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "dy2",
                Value = "*/ h a4 200000"
            });
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "y2",
                Value = "+- vc 0 dy2"
            });
            model.SecondaryItems.Items.Add(new NameValuePair()
            {
                Name = "y3",
                Value = "+- vc dy2 0"
            });
            // Each handle record pairs an adjust name with a lower bound of 0, its max guide, and
            // a position in the link. The first two fill FontFamily/FontSize/FontColor and sit at
            // points whose x depends on that adjust (x2 from a1, x1 from a2). The last two fill
            // FontStyle/Alignment/Spacing and sit at points whose y depends on it (y1 from a3, y2
            // from a4).
            model.PlotDetails = new StyleList()
            {
                TextStyles = new List<TextStyle>(),
                ParagraphStyles = new List<ParagraphStyle>()
            };
            model.PlotDetails.TextStyles.Add(new TextStyle()
            {
                FontFamily = "adj1",
                FontSize = "0",
                FontColor = "maxAdj1",
                Link = new LinkTarget()
                {
                    Address = "x2",
                    DisplayText = "y1"
                }
            });
            model.PlotDetails.TextStyles.Add(new TextStyle()
            {
                FontFamily = "adj2",
                FontSize = "0",
                FontColor = "maxAdj2",
                Link = new LinkTarget()
                {
                    Address = "x1",
                    DisplayText = "t"
                }
            });
            // The upper bounds are max guides rather than constants, so each handle's allowed
            // range shifts with the other adjusts, as traced above.
            model.PlotDetails.TextStyles.Add(new TextStyle()
            {
                FontStyle = "adj3",
                Alignment = "0",
                Spacing = "maxAdj3",
                Link = new LinkTarget()
                {
                    Address = "r",
                    DisplayText = "y1"
                }
            });
            model.PlotDetails.TextStyles.Add(new TextStyle()
            {
                FontStyle = "adj4",
                Alignment = "0",
                Spacing = "maxAdj4",
                Link = new LinkTarget()
                {
                    Address = "l",
                    DisplayText = "y2"
                }
            });
            // Four named points at the outline's extremes. The top tip (hc, t) and bottom tip (hc,
            // b) are path vertices. (l, vc) and (r, vc) lie on the flat end edges, since y2 <= vc
            // <= y3 whenever a4 >= 0.
            model.LegendDetails = new StyleSet()
            {
                LinkedStyles = new List<LinkedStyle>(),
            };
            model.LegendDetails.LinkedStyles.Add(new LinkedStyle()
            {
                Name = "3cd4",
                Link = new LinkTarget()
                {
                    Address = "hc",
                    DisplayText = "t"
                }
            });
            model.LegendDetails.LinkedStyles.Add(new LinkedStyle()
            {
                Name = "cd2",
                Link = new LinkTarget()
                {
                    Address = "l",
                    DisplayText = "vc"
                }
            });
            model.LegendDetails.LinkedStyles.Add(new LinkedStyle()
            {
                Name = "cd4",
                Link = new LinkTarget()
                {
                    Address = "hc",
                    DisplayText = "b"
                }
            });
            model.LegendDetails.LinkedStyles.Add(new LinkedStyle()
            {
                Name = "0",
                Link = new LinkTarget()
                {
                    Address = "r",
                    DisplayText = "vc"
                }
            });
            // The four fields hold the corners (l, y2) and (r, y3), the full-width band between
            // the horizontal edges of the outline. In the trace it spans y ≈ 25.94 to 74.06.
            model.TitleText = new FontSettings()
            {
                Family = "l",
                Size = "y2",
                Color = "r",
                Style = "y3",
            };
            // A single entry holds the whole outline. Each DataSeries2 is one step whose Range
            // picks move or line and whose one link is its end point.
            model.Entries = new List<SeriesEntry>();
            SeriesEntry entry = new SeriesEntry();
            entry.Items = new List<CloneableBase>();
            // The figure starts at (l, y2) on the left end. It runs clockwise as seen with y
            // growing downward: along the top of the band, up around the top tip, down the right
            // side, and back along the bottom.
            DataSeries2 segment1 = new DataSeries2();
            segment1.Range = PathSegmentType.PathMove;
            segment1.Values.Add(new LinkTarget()
            {
                Address = "l",
                DisplayText = "y2"
            });
            entry.Items.Add(segment1);
            DataSeries2 segment2 = new DataSeries2();
            segment2.Range = PathSegmentType.PathLine;
            segment2.Values.Add(new LinkTarget()
            {
                Address = "x2",
                DisplayText = "y2"
            });
            entry.Items.Add(segment2);
            DataSeries2 segment3 = new DataSeries2();
            segment3.Range = PathSegmentType.PathLine;
            segment3.Values.Add(new LinkTarget()
            {
                Address = "x2",
                DisplayText = "y1"
            });
            entry.Items.Add(segment3);
            // (x1, y1), (hc, t) and (x4, y1) form the top tip. Its base is at least as wide as the
            // shaft x2..x3 because dx1 >= dx2.
            DataSeries2 segment4 = new DataSeries2();
            segment4.Range = PathSegmentType.PathLine;
            segment4.Values.Add(new LinkTarget()
            {
                Address = "x1",
                DisplayText = "y1"
            });
            entry.Items.Add(segment4);
            DataSeries2 segment5 = new DataSeries2();
            segment5.Range = PathSegmentType.PathLine;
            segment5.Values.Add(new LinkTarget()
            {
                Address = "hc",
                DisplayText = "t"
            });
            entry.Items.Add(segment5);
            DataSeries2 segment6 = new DataSeries2();
            segment6.Range = PathSegmentType.PathLine;
            segment6.Values.Add(new LinkTarget()
            {
                Address = "x4",
                DisplayText = "y1"
            });
            entry.Items.Add(segment6);
            DataSeries2 segment7 = new DataSeries2();
            segment7.Range = PathSegmentType.PathLine;
            segment7.Values.Add(new LinkTarget()
            {
                Address = "x3",
                DisplayText = "y1"
            });
            entry.Items.Add(segment7);
            DataSeries2 segment8 = new DataSeries2();
            segment8.Range = PathSegmentType.PathLine;
            segment8.Values.Add(new LinkTarget()
            {
                Address = "x3",
                DisplayText = "y2"
            });
            entry.Items.Add(segment8);
            DataSeries2 segment9 = new DataSeries2();
            segment9.Range = PathSegmentType.PathLine;
            segment9.Values.Add(new LinkTarget()
            {
                Address = "r",
                DisplayText = "y2"
            });
            entry.Items.Add(segment9);
            // The step from (r, y2) to (r, y3) is the flat right edge. In the trace that is x =
            // 200, from about 25.94 to 74.06.
            DataSeries2 segment10 = new DataSeries2();
            segment10.Range = PathSegmentType.PathLine;
            segment10.Values.Add(new LinkTarget()
            {
                Address = "r",
                DisplayText = "y3"
            });
            entry.Items.Add(segment10);
            DataSeries2 segment11 = new DataSeries2();
            segment11.Range = PathSegmentType.PathLine;
            segment11.Values.Add(new LinkTarget()
            {
                Address = "x3",
                DisplayText = "y3"
            });
            entry.Items.Add(segment11);
            DataSeries2 segment12 = new DataSeries2();
            segment12.Range = PathSegmentType.PathLine;
            segment12.Values.Add(new LinkTarget()
            {
                Address = "x3",
                DisplayText = "y4"
            });
            entry.Items.Add(segment12);
            // (x4, y4), (hc, b) and (x1, y4) mirror the top tip about vc.
            DataSeries2 segment13 = new DataSeries2();
            segment13.Range = PathSegmentType.PathLine;
            segment13.Values.Add(new LinkTarget()
            {
                Address = "x4",
                DisplayText = "y4"
            });
            entry.Items.Add(segment13);
            DataSeries2 segment14 = new DataSeries2();
            segment14.Range = PathSegmentType.PathLine;
            segment14.Values.Add(new LinkTarget()
            {
                Address = "hc",
                DisplayText = "b"
            });
            entry.Items.Add(segment14);
            DataSeries2 segment15 = new DataSeries2();
            segment15.Range = PathSegmentType.PathLine;
            segment15.Values.Add(new LinkTarget()
            {
                Address = "x1",
                DisplayText = "y4"
            });
            entry.Items.Add(segment15);
            DataSeries2 segment16 = new DataSeries2();
            segment16.Range = PathSegmentType.PathLine;
            segment16.Values.Add(new LinkTarget()
            {
                Address = "x2",
                DisplayText = "y4"
            });
            entry.Items.Add(segment16);
            // Last vertex of the outline. No line step back to (l, y2) follows it.
            DataSeries2 segment17 = new DataSeries2();
            segment17.Range = PathSegmentType.PathLine;
            segment17.Values.Add(new LinkTarget()
            {
                Address = "x2",
                DisplayText = "y3"
            });
            entry.Items.Add(segment17);
            DataSeries2 segment18 = new DataSeries2();
            segment18.Range = PathSegmentType.PathLine;
            segment18.Values.Add(new LinkTarget()
            {
                Address = "l",
                DisplayText = "y3"
            });
            entry.Items.Add(segment18);
            // Carries no point and is the final item in the entry, after all 18 vertices.
            OptionalExtension close = new OptionalExtension();
            entry.Items.Add(close);
            model.Entries.Add(entry);
            return model;
        }
    }
}
