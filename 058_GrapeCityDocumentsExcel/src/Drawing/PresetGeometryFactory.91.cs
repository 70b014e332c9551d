/*
 * Builds two preset shape definitions as ChartModel objects, each filled entirely with constant
 * strings and returned as a new instance on every call. The string values follow DrawingML
 * shape-guide syntax. Adjust values sit in Items and derived formulas in SecondaryItems.
 * Handle-like entries go in PlotDetails, labelled points in LegendDetails, an inner box in
 * TitleText, and drawing paths in Entries. Later parts refer to earlier ones only by name (x1, dx,
 * il and so on), so renaming a guide in one place means renaming every string that uses it.
 * Nothing is shared between the two methods and no call order is needed.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System.IO.Compression;
    internal partial class PresetGeometryFactory
    {
        #region CreateRoundRectGeometry7
        /// <summary>
        /// Returns a rectangle outline with its top-left corner closed by a curved final step and
        /// its top-right corner cut by a straight diagonal, both sized from the shorter side.
        /// Worked case: with ss = 1000 and r = 1000, x1 and dx2 both come out at about 166.67, so
        /// the diagonal runs from about (833.33, t) down to (r, 166.67). The caller receives a
        /// fresh model and can change it freely.
        /// </summary>
        private ChartModel CreateRoundRectGeometry7()
        {
            var model = new ChartModel();
            // The two adjust values both start at 16667, that is 16.667 percent when read against
            // the 100000 scale that the formulas below divide by.
            model.Items = new NameValueList();
            model.Items.Items = new List<NameValuePair>();
            var pair = new NameValuePair();
            pair.Name = "adj1";
            pair.Value = "val 16667";
            model.Items.Items.Add(pair);
            var pair2 = new NameValuePair();
            pair2.Name = "adj2";
            pair2.Value = "val 16667";
            model.Items.Items.Add(pair2);
            // Each formula names only adj values or guides defined above it: a1 before x1, a2
            // before dx2, and dx2 before x2. Reading the list top to bottom therefore resolves
            // every reference; moving an entry above the one it uses breaks that.
            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            var pair3 = new NameValuePair();
            pair3.Name = "a1";
            // pin 0 adj1 50000 clamps adj1 into 0..50000, so an adjust value of 70000 is read as
            // 50000 and -5 as 0. The cut can then take at most half of the shorter side.
            pair3.Value = "pin 0 adj1 50000";
            model.SecondaryItems.Items.Add(pair3);
            var pair4 = new NameValuePair();
            pair4.Name = "a2";
            pair4.Value = "pin 0 adj2 50000";
            model.SecondaryItems.Items.Add(pair4);
            var pair5 = new NameValuePair();
            pair5.Name = "x1";
            pair5.Value = "*/ ss a1 100000";
            model.SecondaryItems.Items.Add(pair5);
            var pair6 = new NameValuePair();
            pair6.Name = "dx2";
            pair6.Value = "*/ ss a2 100000";
            model.SecondaryItems.Items.Add(pair6);
            var pair7 = new NameValuePair();
            pair7.Name = "x2";
            // The +- operator adds the first two operands and subtracts the third, so x2 sits dx2
            // to the left of r. With r = 1000 and dx2 about 166.67, x2 is about 833.33.
            pair7.Value = "+- r 0 dx2";
            model.SecondaryItems.Items.Add(pair7);
            var pair8 = new NameValuePair();
            pair8.Name = "il";
            // Scales x1 by 29289/100000; with x1 about 166.67 this gives il about 48.81, which
            // later serves as the left and top inset of the inner box.
            pair8.Value = "*/ x1 29289 100000";
            model.SecondaryItems.Items.Add(pair8);
            var pair9 = new NameValuePair();
            pair9.Name = "ir";
            // The +/ operator adds the first two operands and divides by the third, giving the
            // midpoint between x2 and r. With the numbers above that is (833.33 + 1000) / 2, about
            // 916.67.
            pair9.Value = "+/ x2 r 2";
            model.SecondaryItems.Items.Add(pair9);
            // ParagraphStyles is created but left empty; only the two TextStyles carry data.
            model.PlotDetails = new StyleList();
            model.PlotDetails.TextStyles = new List<TextStyle>();
            model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Holds the first handle: FontFamily names the adjust value adj1, FontSize and
            // FontColor hold the same 0 and 50000 bounds used by the pin for a1, and Link places
            // the handle at (x1, t). A handle tied to adj2 follows with the matching position (x2,
            // t).
            var textStyle = new TextStyle();
            textStyle.FontFamily = "adj1";
            textStyle.FontSize = "0";
            textStyle.FontColor = "50000";
            textStyle.Link = new LinkTarget();
            textStyle.Link.Address = "x1";
            textStyle.Link.DisplayText = "t";
            model.PlotDetails.TextStyles.Add(textStyle);
            var textStyle2 = new TextStyle();
            textStyle2.FontFamily = "adj2";
            textStyle2.FontSize = "0";
            textStyle2.FontColor = "50000";
            textStyle2.Link = new LinkTarget();
            textStyle2.Link.Address = "x2";
            textStyle2.Link.DisplayText = "t";
            model.PlotDetails.TextStyles.Add(textStyle2);
            // Four labelled points, one per side: (r, vc), (hc, b), (l, vc) and (hc, t). The Name
            // strings 0, cd4, cd2 and 3cd4 go with right, bottom, left and top in turn, and
            // CreateArcGeometry4 pairs them with sides the same way.
            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var linkedStyle = new LinkedStyle();
            linkedStyle.Name = "0";
            linkedStyle.Link = new LinkTarget();
            linkedStyle.Link.Address = "r";
            linkedStyle.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(linkedStyle);
            var linkedStyle2 = new LinkedStyle();
            linkedStyle2.Name = "cd4";
            linkedStyle2.Link = new LinkTarget();
            linkedStyle2.Link.Address = "hc";
            linkedStyle2.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(linkedStyle2);
            var linkedStyle3 = new LinkedStyle();
            linkedStyle3.Name = "cd2";
            linkedStyle3.Link = new LinkTarget();
            linkedStyle3.Link.Address = "l";
            linkedStyle3.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(linkedStyle3);
            var linkedStyle4 = new LinkedStyle();
            linkedStyle4.Name = "3cd4";
            linkedStyle4.Link = new LinkTarget();
            linkedStyle4.Link.Address = "hc";
            linkedStyle4.Link.DisplayText = "t";
            model.LegendDetails.LinkedStyles.Add(linkedStyle4);
            // Family, Size, Color and Style carry il, il, ir and b, so the box starts il in from
            // the left and top and ends at ir and at the bottom edge.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "il";
            model.TitleText.Size = "il";
            model.TitleText.Color = "ir";
            model.TitleText.Style = "b";
            // A single path entry. Each DataSeries2 holds one LinkTarget whose Address is the
            // horizontal value and DisplayText the vertical one, as in (x1, t).
            model.Entries = new List<SeriesEntry>();
            var entry = new SeriesEntry();
            entry.Items = new List<CloneableBase>();
            // The path starts at (x1, t), where the curved top-left corner meets the top edge.
            var segment = new DataSeries2();
            segment.Range = PathSegmentType.PathMove;
            var target = new LinkTarget();
            target.Address = "x1";
            target.DisplayText = "t";
            segment.Values.Add(target);
            entry.Items.Add(segment);
            var segment2 = new DataSeries2();
            segment2.Range = PathSegmentType.PathLine;
            var target2 = new LinkTarget();
            target2.Address = "x2";
            target2.DisplayText = "t";
            segment2.Values.Add(target2);
            entry.Items.Add(segment2);
            // Goes diagonally from (x2, t) to (r, dx2); dx2 is used as both the horizontal and the
            // vertical offset, so the cut is equal on both legs.
            var segment3 = new DataSeries2();
            segment3.Range = PathSegmentType.PathLine;
            var target3 = new LinkTarget();
            target3.Address = "r";
            target3.DisplayText = "dx2";
            segment3.Values.Add(target3);
            entry.Items.Add(segment3);
            var segment4 = new DataSeries2();
            segment4.Range = PathSegmentType.PathLine;
            var target4 = new LinkTarget();
            target4.Address = "r";
            target4.DisplayText = "b";
            segment4.Values.Add(target4);
            entry.Items.Add(segment4);
            // Bottom and left edges run to (l, b) and then up to (l, x1), stopping x1 below the
            // top so the final step can curve back to the start.
            var segment5 = new DataSeries2();
            segment5.Range = PathSegmentType.PathLine;
            var target5 = new LinkTarget();
            target5.Address = "l";
            target5.DisplayText = "b";
            segment5.Values.Add(target5);
            entry.Items.Add(segment5);
            var segment6 = new DataSeries2();
            segment6.Range = PathSegmentType.PathLine;
            var target6 = new LinkTarget();
            target6.Address = "l";
            target6.DisplayText = "x1";
            segment6.Values.Add(target6);
            entry.Items.Add(segment6);
            // Unlike the point segments, this item holds four values: x1 twice, then cd2 and cd4.
            // It takes the outline from (l, x1) back to the starting point (x1, t).
            var cellTextStyle = new CellTextStyle();
            cellTextStyle.FontName = "x1";
            cellTextStyle.FontSize = "x1";
            cellTextStyle.FontColor = "cd2";
            cellTextStyle.FontStyle = "cd4";
            entry.Items.Add(cellTextStyle);
            // An OptionalExtension is appended as the last item of the entry, the same as at the
            // end of each of the four entries in CreateArcGeometry4.
            var extension = new OptionalExtension();
            entry.Items.Add(extension);
            model.Entries.Add(entry);
            return model;
        }
        #endregion			//CreateRoundRectGeometry7

        #region CreateArcGeometry4
        /// <summary>
        /// Returns a shape made of four squares, one per corner, each of side dx. Worked case: for
        /// w = 300 and h = 400, md is 500, dx is 25, y1 is b - 25 and x1 is r - 25. No Items or
        /// PlotDetails are set, so those properties keep whatever value ChartModel gives them by
        /// default.
        /// </summary>
        private ChartModel CreateArcGeometry4()
        {
            var model = new ChartModel();
            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            var pair = new NameValuePair();
            pair.Name = "md";
            // The mod operator takes the square root of the sum of the squares of its operands,
            // here the diagonal of w and h with the third operand 0. For w = 300 and h = 400 it
            // gives 500.
            pair.Value = "mod w h 0";
            model.SecondaryItems.Items.Add(pair);
            var pair2 = new NameValuePair();
            pair2.Name = "dx";
            // One twentieth of the diagonal: 1 * 500 / 20 = 25 for the case above. Every square
            // and inset in this shape uses this single size.
            pair2.Value = "*/ 1 md 20";
            model.SecondaryItems.Items.Add(pair2);
            var pair3 = new NameValuePair();
            pair3.Name = "y1";
            // y1 and x1 are dx in from the bottom and right edges; for b = 400 and r = 300 they
            // are 375 and 275.
            pair3.Value = "+- 0 b dx";
            model.SecondaryItems.Items.Add(pair3);
            var pair4 = new NameValuePair();
            pair4.Name = "x1";
            pair4.Value = "+- 0 r dx";
            model.SecondaryItems.Items.Add(pair4);
            // Sixteen labelled points lie on the edges of the four squares. Name follows the side:
            // cd2 with points on l or at dx, 0 with points on r or at x1, 3cd4 with points on t
            // and cd4 with points on b.
            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var linkedStyle = new LinkedStyle();
            linkedStyle.Name = "cd2";
            linkedStyle.Link = new LinkTarget();
            linkedStyle.Link.Address = "l";
            linkedStyle.Link.DisplayText = "t";
            model.LegendDetails.LinkedStyles.Add(linkedStyle);
            var linkedStyle2 = new LinkedStyle();
            linkedStyle2.Name = "cd2";
            linkedStyle2.Link = new LinkTarget();
            linkedStyle2.Link.Address = "l";
            linkedStyle2.Link.DisplayText = "dx";
            model.LegendDetails.LinkedStyles.Add(linkedStyle2);
            var linkedStyle3 = new LinkedStyle();
            linkedStyle3.Name = "cd2";
            linkedStyle3.Link = new LinkTarget();
            linkedStyle3.Link.Address = "l";
            linkedStyle3.Link.DisplayText = "y1";
            model.LegendDetails.LinkedStyles.Add(linkedStyle3);
            var linkedStyle4 = new LinkedStyle();
            linkedStyle4.Name = "cd2";
            linkedStyle4.Link = new LinkTarget();
            linkedStyle4.Link.Address = "l";
            linkedStyle4.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(linkedStyle4);
            var linkedStyle5 = new LinkedStyle();
            linkedStyle5.Name = "cd2";
            linkedStyle5.Link = new LinkTarget();
            linkedStyle5.Link.Address = "dx";
            linkedStyle5.Link.DisplayText = "dx";
            model.LegendDetails.LinkedStyles.Add(linkedStyle5);
            var linkedStyle6 = new LinkedStyle();
            linkedStyle6.Name = "cd2";
            linkedStyle6.Link = new LinkTarget();
            linkedStyle6.Link.Address = "dx";
            linkedStyle6.Link.DisplayText = "x1";
            model.LegendDetails.LinkedStyles.Add(linkedStyle6);
            var linkedStyle7 = new LinkedStyle();
            linkedStyle7.Name = "3cd4";
            linkedStyle7.Link = new LinkTarget();
            linkedStyle7.Link.Address = "dx";
            linkedStyle7.Link.DisplayText = "t";
            model.LegendDetails.LinkedStyles.Add(linkedStyle7);
            var linkedStyle8 = new LinkedStyle();
            linkedStyle8.Name = "3cd4";
            linkedStyle8.Link = new LinkTarget();
            linkedStyle8.Link.Address = "x1";
            linkedStyle8.Link.DisplayText = "t";
            model.LegendDetails.LinkedStyles.Add(linkedStyle8);
            var linkedStyle9 = new LinkedStyle();
            linkedStyle9.Name = "cd4";
            linkedStyle9.Link = new LinkTarget();
            linkedStyle9.Link.Address = "dx";
            linkedStyle9.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(linkedStyle9);
            var linkedStyle10 = new LinkedStyle();
            linkedStyle10.Name = "cd4";
            linkedStyle10.Link = new LinkTarget();
            linkedStyle10.Link.Address = "x1";
            linkedStyle10.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(linkedStyle10);
            var linkedStyle11 = new LinkedStyle();
            linkedStyle11.Name = "0";
            linkedStyle11.Link = new LinkTarget();
            linkedStyle11.Link.Address = "r";
            linkedStyle11.Link.DisplayText = "t";
            model.LegendDetails.LinkedStyles.Add(linkedStyle11);
            var linkedStyle12 = new LinkedStyle();
            linkedStyle12.Name = "0";
            linkedStyle12.Link = new LinkTarget();
            linkedStyle12.Link.Address = "r";
            linkedStyle12.Link.DisplayText = "dx";
            model.LegendDetails.LinkedStyles.Add(linkedStyle12);
            var linkedStyle13 = new LinkedStyle();
            linkedStyle13.Name = "0";
            linkedStyle13.Link = new LinkTarget();
            linkedStyle13.Link.Address = "r";
            linkedStyle13.Link.DisplayText = "y1";
            model.LegendDetails.LinkedStyles.Add(linkedStyle13);
            var linkedStyle14 = new LinkedStyle();
            linkedStyle14.Name = "0";
            linkedStyle14.Link = new LinkTarget();
            linkedStyle14.Link.Address = "r";
            linkedStyle14.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(linkedStyle14);
            var linkedStyle15 = new LinkedStyle();
            linkedStyle15.Name = "0";
            linkedStyle15.Link = new LinkTarget();
            linkedStyle15.Link.Address = "x1";
            linkedStyle15.Link.DisplayText = "dx";
            model.LegendDetails.LinkedStyles.Add(linkedStyle15);
            var linkedStyle16 = new LinkedStyle();
            linkedStyle16.Name = "0";
            linkedStyle16.Link = new LinkTarget();
            linkedStyle16.Link.Address = "x1";
            linkedStyle16.Link.DisplayText = "y1";
            model.LegendDetails.LinkedStyles.Add(linkedStyle16);
            // The inner box runs from (dx, dx) to (x1, y1), which is the area left between the
            // four corner squares.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "dx";
            model.TitleText.Size = "dx";
            model.TitleText.Color = "x1";
            model.TitleText.Style = "y1";
            // The first entry traces the top-left square through (l, t), (dx, t), (dx, dx) and (l,
            // dx).
            model.Entries = new List<SeriesEntry>();
            var entry = new SeriesEntry();
            entry.Items = new List<CloneableBase>();
            var segment = new DataSeries2();
            segment.Range = PathSegmentType.PathMove;
            var target = new LinkTarget();
            target.Address = "l";
            target.DisplayText = "t";
            segment.Values.Add(target);
            entry.Items.Add(segment);
            var segment2 = new DataSeries2();
            segment2.Range = PathSegmentType.PathLine;
            var target2 = new LinkTarget();
            target2.Address = "dx";
            target2.DisplayText = "t";
            segment2.Values.Add(target2);
            entry.Items.Add(segment2);
            var segment3 = new DataSeries2();
            segment3.Range = PathSegmentType.PathLine;
            var target3 = new LinkTarget();
            target3.Address = "dx";
            target3.DisplayText = "dx";
            segment3.Values.Add(target3);
            entry.Items.Add(segment3);
            var segment4 = new DataSeries2();
            segment4.Range = PathSegmentType.PathLine;
            var target4 = new LinkTarget();
            target4.Address = "l";
            target4.DisplayText = "dx";
            segment4.Values.Add(target4);
            entry.Items.Add(segment4);
            var extension = new OptionalExtension();
            entry.Items.Add(extension);
            model.Entries.Add(entry);
            // Bottom-left square: (l, y1), (dx, y1), (dx, b), (l, b). It is a separate entry, so
            // it begins with its own PathMove rather than joining the previous square.
            var entry2 = new SeriesEntry();
            entry2.Items = new List<CloneableBase>();
            var segment5 = new DataSeries2();
            segment5.Range = PathSegmentType.PathMove;
            var target5 = new LinkTarget();
            target5.Address = "l";
            target5.DisplayText = "y1";
            segment5.Values.Add(target5);
            entry2.Items.Add(segment5);
            var segment6 = new DataSeries2();
            segment6.Range = PathSegmentType.PathLine;
            var target6 = new LinkTarget();
            target6.Address = "dx";
            target6.DisplayText = "y1";
            segment6.Values.Add(target6);
            entry2.Items.Add(segment6);
            var segment7 = new DataSeries2();
            segment7.Range = PathSegmentType.PathLine;
            var target7 = new LinkTarget();
            target7.Address = "dx";
            target7.DisplayText = "b";
            segment7.Values.Add(target7);
            entry2.Items.Add(segment7);
            var segment8 = new DataSeries2();
            segment8.Range = PathSegmentType.PathLine;
            var target8 = new LinkTarget();
            target8.Address = "l";
            target8.DisplayText = "b";
            segment8.Values.Add(target8);
            entry2.Items.Add(segment8);
            var extension2 = new OptionalExtension();
            entry2.Items.Add(extension2);
            model.Entries.Add(entry2);
            // Top-right square: (x1, t), (r, t), (r, dx), (x1, dx).
            var entry3 = new SeriesEntry();
            entry3.Items = new List<CloneableBase>();
            var segment9 = new DataSeries2();
            segment9.Range = PathSegmentType.PathMove;
            var target9 = new LinkTarget();
            target9.Address = "x1";
            target9.DisplayText = "t";
            segment9.Values.Add(target9);
            entry3.Items.Add(segment9);
            var segment10 = new DataSeries2();
            segment10.Range = PathSegmentType.PathLine;
            var target10 = new LinkTarget();
            target10.Address = "r";
            target10.DisplayText = "t";
            segment10.Values.Add(target10);
            entry3.Items.Add(segment10);
            var segment11 = new DataSeries2();
            segment11.Range = PathSegmentType.PathLine;
            var target11 = new LinkTarget();
            target11.Address = "r";
            target11.DisplayText = "dx";
            segment11.Values.Add(target11);
            entry3.Items.Add(segment11);
            var segment12 = new DataSeries2();
            segment12.Range = PathSegmentType.PathLine;
            var target12 = new LinkTarget();
            target12.Address = "x1";
            target12.DisplayText = "dx";
            segment12.Values.Add(target12);
            entry3.Items.Add(segment12);
            var extension3 = new OptionalExtension();
            entry3.Items.Add(extension3);
            model.Entries.Add(entry3);
            // Bottom-right square: (x1, y1), (r, y1), (r, b), (x1, b), with the same four-segment
            // layout as the other three entries.
            var entry4 = new SeriesEntry();
            entry4.Items = new List<CloneableBase>();
            var segment13 = new DataSeries2();
            segment13.Range = PathSegmentType.PathMove;
            var target13 = new LinkTarget();
            target13.Address = "x1";
            target13.DisplayText = "y1";
            segment13.Values.Add(target13);
            entry4.Items.Add(segment13);
            var segment14 = new DataSeries2();
            segment14.Range = PathSegmentType.PathLine;
            var target14 = new LinkTarget();
            target14.Address = "r";
            target14.DisplayText = "y1";
            segment14.Values.Add(target14);
            entry4.Items.Add(segment14);
            var segment15 = new DataSeries2();
            segment15.Range = PathSegmentType.PathLine;
            var target15 = new LinkTarget();
            target15.Address = "r";
            target15.DisplayText = "b";
            segment15.Values.Add(target15);
            entry4.Items.Add(segment15);
            var segment16 = new DataSeries2();
            segment16.Range = PathSegmentType.PathLine;
            var target16 = new LinkTarget();
            target16.Address = "x1";
            target16.DisplayText = "b";
            segment16.Values.Add(target16);
            entry4.Items.Add(segment16);
            var extension4 = new OptionalExtension();
            entry4.Items.Add(extension4);
            model.Entries.Add(entry4);
            // All four entries are in the list at this point, in the order top-left, bottom-left,
            // top-right, bottom-right.
            return model;
        }		//CreateArcGeometry4
        #endregion
    }
}
