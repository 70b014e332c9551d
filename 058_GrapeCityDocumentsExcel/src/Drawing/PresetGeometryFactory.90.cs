using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
internal partial class PresetGeometryFactory
{

    /// <summary>
    /// Cuts the top-left and bottom-right corners by lx1, which comes from adj1, and the top-right
    /// and bottom-left corners by rx1, which comes from adj2. With the defaults adj1 0 and adj2
    /// 16667, only the top-right and bottom-left corners are cut.
    /// </summary>
    private ChartModel CreateVariantOneGeometry2()
    {
        var model = new ChartModel();
        // Items holds the default adjust values as "val n" entries, in the units that the pin
        // formulas below clamp.
        model.Items = new NameValueList();
        model.Items.Items = new List<NameValuePair>();
        var pair1 = new NameValuePair();
        pair1.Name = "adj1";
        pair1.Value = "val 0";
        model.Items.Items.Add(pair1);
        var pair2 = new NameValuePair();
        pair2.Name = "adj2";
        pair2.Value = "val 16667";
        model.Items.Items.Add(pair2);
        // Each formula refers only to adjust values, built-in guides or formulas listed above it.
        // a1 and a2 clamp the adjust values into 0..50000, so a cut never exceeds half of ss.
        model.SecondaryItems = new NameValueList();
        model.SecondaryItems.Items = new List<NameValuePair>();
        var pair3 = new NameValuePair();
        pair3.Name = "a1";
        pair3.Value = "pin 0 adj1 50000";
        model.SecondaryItems.Items.Add(pair3);
        var pair4 = new NameValuePair();
        pair4.Name = "a2";
        pair4.Value = "pin 0 adj2 50000";
        model.SecondaryItems.Items.Add(pair4);
        // lx1 = ss*a1/100000. For a 200x100 shape, ss is 100 and the default adj1 of 0 gives lx1 =
        // 0, so lx2 equals r and ly1 equals b.
        var pair5 = new NameValuePair();
        pair5.Name = "lx1";
        pair5.Value = "*/ ss a1 100000";
        model.SecondaryItems.Items.Add(pair5);
        var pair6 = new NameValuePair();
        pair6.Name = "lx2";
        pair6.Value = "+- r 0 lx1";
        model.SecondaryItems.Items.Add(pair6);
        var pair7 = new NameValuePair();
        pair7.Name = "ly1";
        pair7.Value = "+- b 0 lx1";
        model.SecondaryItems.Items.Add(pair7);
        // rx1 for the same 200x100 shape is 100*16667/100000 ≈ 16.667, giving rx2 ≈ 183.333 and
        // ry1 ≈ 83.333.
        var pair8 = new NameValuePair();
        pair8.Name = "rx1";
        pair8.Value = "*/ ss a2 100000";
        model.SecondaryItems.Items.Add(pair8);
        var pair9 = new NameValuePair();
        pair9.Name = "rx2";
        pair9.Value = "+- r 0 rx1";
        model.SecondaryItems.Items.Add(pair9);
        var pair10 = new NameValuePair();
        pair10.Name = "ry1";
        pair10.Value = "+- b 0 rx1";
        model.SecondaryItems.Items.Add(pair10);
        // d is lx1 - rx1, and "?:" returns lx1 when d > 0 and rx1 otherwise, so dx is the larger
        // cut. In the example d ≈ -16.667, so dx ≈ 16.667; equal cuts pick rx1, which has the same
        // value.
        var pair11 = new NameValuePair();
        pair11.Name = "d";
        pair11.Value = "+- lx1 0 rx1";
        model.SecondaryItems.Items.Add(pair11);
        var pair12 = new NameValuePair();
        pair12.Name = "dx";
        pair12.Value = "?: d lx1 rx1";
        model.SecondaryItems.Items.Add(pair12);
        // il is half the larger cut (≈ 8.333 in the example). ir and ib take the same inset from
        // the right and bottom edges, so the text area is inset evenly on all sides.
        var pair13 = new NameValuePair();
        pair13.Name = "il";
        pair13.Value = "*/ dx 1 2";
        model.SecondaryItems.Items.Add(pair13);
        var pair14 = new NameValuePair();
        pair14.Name = "ir";
        pair14.Value = "+- r 0 il";
        model.SecondaryItems.Items.Add(pair14);
        var pair15 = new NameValuePair();
        pair15.Name = "ib";
        pair15.Value = "+- b 0 il";
        model.SecondaryItems.Items.Add(pair15);
        // Each TextStyle here stores a guide name, a minimum and a maximum in FontFamily, FontSize
        // and FontColor, and a handle position in Link. The 0 and 50000 bounds match the pin
        // range, and the first handle sits at (lx1, t) on the top edge.
        model.PlotDetails = new StyleList();
        model.PlotDetails.TextStyles = new List<TextStyle>();
        model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
        var style1 = new TextStyle();
        style1.FontFamily = "adj1";
        style1.FontSize = "0";
        style1.FontColor = "50000";
        style1.Link = new LinkTarget();
        style1.Link.Address = "lx1";
        style1.Link.DisplayText = "t";
        model.PlotDetails.TextStyles.Add(style1);
        // The second handle sits at (rx2, t), the start of the top-right cut, so it moves with
        // adj2.
        var style2 = new TextStyle();
        style2.FontFamily = "adj2";
        style2.FontSize = "0";
        style2.FontColor = "50000";
        style2.Link = new LinkTarget();
        style2.Link.Address = "rx2";
        style2.Link.DisplayText = "t";
        model.PlotDetails.TextStyles.Add(style2);
        // Connection sites are named by the angle constants 0, cd4, cd2 and 3cd4. They sit at
        // mid-right (r, vc), mid-bottom (hc, b), mid-left (l, vc) and mid-top (hc, t).
        model.LegendDetails = new StyleSet();
        model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
        var linked1 = new LinkedStyle();
        linked1.Name = "0";
        linked1.Link = new LinkTarget();
        linked1.Link.Address = "r";
        linked1.Link.DisplayText = "vc";
        model.LegendDetails.LinkedStyles.Add(linked1);
        var linked2 = new LinkedStyle();
        linked2.Name = "cd4";
        linked2.Link = new LinkTarget();
        linked2.Link.Address = "hc";
        linked2.Link.DisplayText = "b";
        model.LegendDetails.LinkedStyles.Add(linked2);
        var linked3 = new LinkedStyle();
        linked3.Name = "cd2";
        linked3.Link = new LinkTarget();
        linked3.Link.Address = "l";
        linked3.Link.DisplayText = "vc";
        model.LegendDetails.LinkedStyles.Add(linked3);
        var linked4 = new LinkedStyle();
        linked4.Name = "3cd4";
        linked4.Link = new LinkTarget();
        linked4.Link.Address = "hc";
        linked4.Link.DisplayText = "t";
        model.LegendDetails.LinkedStyles.Add(linked4);
        // The text rectangle's left, top, right and bottom go into Family, Size, Color and Style.
        // Both left and top use il, so the inset is the same on every side.
        model.TitleText = new FontSettings();
        model.TitleText.Family = "il";
        model.TitleText.Size = "il";
        model.TitleText.Color = "ir";
        model.TitleText.Style = "ib";
        // Path points hold the horizontal guide in Address and the vertical guide in DisplayText.
        // The walk starts at the end of the top-left cut and goes clockwise through each corner's
        // two cut ends.
        model.Entries = new List<SeriesEntry>();
        var entry1 = new SeriesEntry();
        entry1.Items = new List<CloneableBase>();
        var segment1 = new DataSeries2();
        segment1.Range = PathSegmentType.PathMove;
        var point1 = new LinkTarget();
        point1.Address = "lx1";
        point1.DisplayText = "t";
        segment1.Values.Add(point1);
        entry1.Items.Add(segment1);
        var segment2 = new DataSeries2();
        segment2.Range = PathSegmentType.PathLine;
        var point2 = new LinkTarget();
        point2.Address = "rx2";
        point2.DisplayText = "t";
        segment2.Values.Add(point2);
        entry1.Items.Add(segment2);
        var segment3 = new DataSeries2();
        segment3.Range = PathSegmentType.PathLine;
        var point3 = new LinkTarget();
        point3.Address = "r";
        point3.DisplayText = "rx1";
        segment3.Values.Add(point3);
        entry1.Items.Add(segment3);
        var segment4 = new DataSeries2();
        segment4.Range = PathSegmentType.PathLine;
        var point4 = new LinkTarget();
        point4.Address = "r";
        point4.DisplayText = "ly1";
        segment4.Values.Add(point4);
        entry1.Items.Add(segment4);
        // With the default adj1 0, lx2 is r and ly1 is b, so this point equals the previous one at
        // (r, b) and the segment has zero length. The cut collapses but its points are still
        // emitted.
        var segment5 = new DataSeries2();
        segment5.Range = PathSegmentType.PathLine;
        var point5 = new LinkTarget();
        point5.Address = "lx2";
        point5.DisplayText = "b";
        segment5.Values.Add(point5);
        entry1.Items.Add(segment5);
        var segment6 = new DataSeries2();
        segment6.Range = PathSegmentType.PathLine;
        var point6 = new LinkTarget();
        point6.Address = "rx1";
        point6.DisplayText = "b";
        segment6.Values.Add(point6);
        entry1.Items.Add(segment6);
        var segment7 = new DataSeries2();
        segment7.Range = PathSegmentType.PathLine;
        // Goes up the left edge to (l, lx1), the last point before the top-left cut back to the
        // start.
        var point7 = new LinkTarget();
        point7.Address = "l";
        point7.DisplayText = "ry1";
        segment7.Values.Add(point7);
        entry1.Items.Add(segment7);
        var segment8 = new DataSeries2();
        segment8.Range = PathSegmentType.PathLine;
        var point8 = new LinkTarget();
        point8.Address = "l";
        point8.DisplayText = "lx1";
        segment8.Values.Add(point8);
        entry1.Items.Add(segment8);
        // Added after the last line segment as the final item of the path entry.
        var extension1 = new OptionalExtension();
        entry1.Items.Add(extension1);
        model.Entries.Add(entry1);
        return model;
    }

    /// <summary>
    /// Cuts both top corners by tx1, which comes from adj1, and both bottom corners by bx1, which
    /// comes from adj2. With the defaults adj1 16667 and adj2 0, only the top corners are cut.
    /// </summary>
    private ChartModel CreateVariantTwoGeometry2()
    {
        var model = new ChartModel();
        model.Items = new NameValueList();
        model.Items.Items = new List<NameValuePair>();
        var pair1 = new NameValuePair();
        pair1.Name = "adj1";
        pair1.Value = "val 16667";
        model.Items.Items.Add(pair1);
        var pair2 = new NameValuePair();
        pair2.Name = "adj2";
        pair2.Value = "val 0";
        model.Items.Items.Add(pair2);
        model.SecondaryItems = new NameValueList();
        model.SecondaryItems.Items = new List<NameValuePair>();
        var pair3 = new NameValuePair();
        pair3.Name = "a1";
        pair3.Value = "pin 0 adj1 50000";
        model.SecondaryItems.Items.Add(pair3);
        var pair4 = new NameValuePair();
        pair4.Name = "a2";
        pair4.Value = "pin 0 adj2 50000";
        model.SecondaryItems.Items.Add(pair4);
        // For a 200x100 shape, tx1 = 100*16667/100000 ≈ 16.667, giving tx2 ≈ 183.333.
        var pair5 = new NameValuePair();
        pair5.Name = "tx1";
        pair5.Value = "*/ ss a1 100000";
        model.SecondaryItems.Items.Add(pair5);
        var pair6 = new NameValuePair();
        pair6.Name = "tx2";
        pair6.Value = "+- r 0 tx1";
        model.SecondaryItems.Items.Add(pair6);
        // The default adj2 of 0 gives bx1 = 0, so bx2 equals r and by1 equals b.
        var pair7 = new NameValuePair();
        pair7.Name = "bx1";
        pair7.Value = "*/ ss a2 100000";
        model.SecondaryItems.Items.Add(pair7);
        var pair8 = new NameValuePair();
        pair8.Name = "bx2";
        pair8.Value = "+- r 0 bx1";
        model.SecondaryItems.Items.Add(pair8);
        var pair9 = new NameValuePair();
        pair9.Name = "by1";
        pair9.Value = "+- b 0 bx1";
        model.SecondaryItems.Items.Add(pair9);
        var pair10 = new NameValuePair();
        pair10.Name = "d";
        pair10.Value = "+- tx1 0 bx1";
        model.SecondaryItems.Items.Add(pair10);
        // dx is the larger of tx1 and bx1, because "?:" returns tx1 only when d = tx1 - bx1 is
        // positive. In the example d ≈ 16.667, so dx is tx1.
        var pair11 = new NameValuePair();
        pair11.Name = "dx";
        pair11.Value = "?: d tx1 bx1";
        model.SecondaryItems.Items.Add(pair11);
        var pair12 = new NameValuePair();
        pair12.Name = "il";
        pair12.Value = "*/ dx 1 2";
        model.SecondaryItems.Items.Add(pair12);
        var pair13 = new NameValuePair();
        pair13.Name = "ir";
        pair13.Value = "+- r 0 il";
        model.SecondaryItems.Items.Add(pair13);
        // it depends only on the top cut: it = tx1/2 ≈ 8.333. ib is (by1 + b)/2, the midpoint of
        // the bottom cut's vertical span; in the example it is (100 + 100)/2 = 100, so there is no
        // bottom inset.
        var pair14 = new NameValuePair();
        pair14.Name = "it";
        pair14.Value = "*/ tx1 1 2";
        model.SecondaryItems.Items.Add(pair14);
        var pair15 = new NameValuePair();
        pair15.Name = "ib";
        pair15.Value = "+/ by1 b 2";
        model.SecondaryItems.Items.Add(pair15);
        model.PlotDetails = new StyleList();
        model.PlotDetails.TextStyles = new List<TextStyle>();
        model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
        // The first handle is bounded 0..50000 on adj1 and sits at (tx2, t), the start of the
        // top-right cut.
        var style1 = new TextStyle();
        style1.FontFamily = "adj1";
        style1.FontSize = "0";
        style1.FontColor = "50000";
        style1.Link = new LinkTarget();
        style1.Link.Address = "tx2";
        style1.Link.DisplayText = "t";
        model.PlotDetails.TextStyles.Add(style1);
        // The second handle controls adj2 and sits at (bx1, b) on the bottom edge, at the end of
        // the bottom-left cut.
        var style2 = new TextStyle();
        style2.FontFamily = "adj2";
        style2.FontSize = "0";
        style2.FontColor = "50000";
        style2.Link = new LinkTarget();
        style2.Link.Address = "bx1";
        style2.Link.DisplayText = "b";
        model.PlotDetails.TextStyles.Add(style2);
        model.LegendDetails = new StyleSet();
        model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
        var linked1 = new LinkedStyle();
        linked1.Name = "0";
        linked1.Link = new LinkTarget();
        linked1.Link.Address = "r";
        linked1.Link.DisplayText = "vc";
        model.LegendDetails.LinkedStyles.Add(linked1);
        var linked2 = new LinkedStyle();
        linked2.Name = "cd4";
        linked2.Link = new LinkTarget();
        linked2.Link.Address = "hc";
        linked2.Link.DisplayText = "b";
        model.LegendDetails.LinkedStyles.Add(linked2);
        var linked3 = new LinkedStyle();
        linked3.Name = "cd2";
        linked3.Link = new LinkTarget();
        linked3.Link.Address = "l";
        linked3.Link.DisplayText = "vc";
        model.LegendDetails.LinkedStyles.Add(linked3);
        var linked4 = new LinkedStyle();
        linked4.Name = "3cd4";
        linked4.Link = new LinkTarget();
        linked4.Link.Address = "hc";
        linked4.Link.DisplayText = "t";
        model.LegendDetails.LinkedStyles.Add(linked4);
        // Unlike variant one, the top inset uses it rather than il. The example rectangle is left
        // 8.333, top 8.333, right 191.667, bottom 100.
        model.TitleText = new FontSettings();
        model.TitleText.Family = "il";
        model.TitleText.Size = "it";
        model.TitleText.Color = "ir";
        model.TitleText.Style = "ib";
        model.Entries = new List<SeriesEntry>();
        var entry1 = new SeriesEntry();
        entry1.Items = new List<CloneableBase>();
        // The path runs from (tx1, t) across the top to (tx2, t), cuts down to (r, tx1), then goes
        // down to (r, by1). It cuts to (bx2, b), runs along the bottom to (bx1, b), cuts to (l,
        // by1) and goes up to (l, tx1).
        var segment1 = new DataSeries2();
        segment1.Range = PathSegmentType.PathMove;
        var point1 = new LinkTarget();
        point1.Address = "tx1";
        point1.DisplayText = "t";
        segment1.Values.Add(point1);
        entry1.Items.Add(segment1);
        var segment2 = new DataSeries2();
        segment2.Range = PathSegmentType.PathLine;
        var point2 = new LinkTarget();
        point2.Address = "tx2";
        point2.DisplayText = "t";
        segment2.Values.Add(point2);
        entry1.Items.Add(segment2);
        var segment3 = new DataSeries2();
        segment3.Range = PathSegmentType.PathLine;
        var point3 = new LinkTarget();
        point3.Address = "r";
        point3.DisplayText = "tx1";
        segment3.Values.Add(point3);
        entry1.Items.Add(segment3);
        var segment4 = new DataSeries2();
        segment4.Range = PathSegmentType.PathLine;
        var point4 = new LinkTarget();
        point4.Address = "r";
        point4.DisplayText = "by1";
        segment4.Values.Add(point4);
        entry1.Items.Add(segment4);
        // With adj2 0, (r, by1) and (bx2, b) are both (r, b), so this segment has zero length. The
        // same happens at the bottom-left corner, where (bx1, b) and (l, by1) are both (l, b).
        var segment5 = new DataSeries2();
        segment5.Range = PathSegmentType.PathLine;
        var point5 = new LinkTarget();
        point5.Address = "bx2";
        point5.DisplayText = "b";
        segment5.Values.Add(point5);
        entry1.Items.Add(segment5);
        var segment6 = new DataSeries2();
        segment6.Range = PathSegmentType.PathLine;
        var point6 = new LinkTarget();
        point6.Address = "bx1";
        point6.DisplayText = "b";
        segment6.Values.Add(point6);
        entry1.Items.Add(segment6);
        var segment7 = new DataSeries2();
        segment7.Range = PathSegmentType.PathLine;
        var point7 = new LinkTarget();
        point7.Address = "l";
        point7.DisplayText = "by1";
        segment7.Values.Add(point7);
        entry1.Items.Add(segment7);
        var segment8 = new DataSeries2();
        segment8.Range = PathSegmentType.PathLine;
        var point8 = new LinkTarget();
        point8.Address = "l";
        point8.DisplayText = "tx1";
        segment8.Values.Add(point8);
        entry1.Items.Add(segment8);
        // Added after the last line segment as the final item of the path entry.
        var extension1 = new OptionalExtension();
        entry1.Items.Add(extension1);
        model.Entries.Add(entry1);
        return model;
    }
}
