/*
 * Builds the data for one preset shape: a closed outline of twenty points that alternate between
 * an outer ring and an inner ring, so the outline has ten tips. Two adjust values feed a chain of
 * guide formulas written in DrawingML guide syntax. Every later part of the model names those
 * guides instead of holding numbers. The model is filled in this order: adjust values, guides, one
 * handle, connection sites, a text box, and the path. Nothing is computed here; only names and
 * formula strings are stored.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Creates a new ChartModel on every call and reads or writes no factory fields, so no two
		/// calls share any mutable object.
		/// </summary>
		private ChartModel BuildGeometry10()
		{
			ChartModel model = new ChartModel();
			model.Items = new NameValueList();
			model.Items.Items = new List<NameValuePair>();
			// Default for the adjust value that sets the inner ring's size; guide "a" clamps it
			// before any other guide uses it.
			NameValuePair adjust1 = new NameValuePair();
			adjust1.Name = "adj";
			adjust1.Value = "val 42533";
			model.Items.Items.Add(adjust1);
			// Horizontal stretch factor in 1/100000 units; "val 105146" makes swd2 about 1.05
			// times wd2, so the outer ring reaches past the plain half-width before the fixed
			// ratios below pull it back.
			NameValuePair adjust2 = new NameValuePair();
			adjust2.Name = "hf";
			adjust2.Value = "val 105146";
			model.Items.Items.Add(adjust2);
			// Each guide refers only to built-in names (wd2, hd2, hc, vc) or to guides added above
			// it. Keep this order so the guides can be evaluated top to bottom in one pass.
			model.SecondaryItems = new NameValueList();
			model.SecondaryItems.Items = new List<NameValuePair>();
			NameValuePair guide1 = new NameValuePair();
			guide1.Name = "a";
			// Clamps adj to the range 0..50000. With the default 42533, a stays 42533. A stored
			// 60000 would give a = 50000, and a negative value would give 0.
			guide1.Value = "pin 0 adj 50000";
			model.SecondaryItems.Items.Add(guide1);
			NameValuePair guide2 = new NameValuePair();
			guide2.Name = "swd2";
			guide2.Value = "*/ wd2 hf 100000";
			model.SecondaryItems.Items.Add(guide2);
			NameValuePair guide3 = new NameValuePair();
			guide3.Name = "dx1";
			// Outer-ring horizontal offset. With swd2 = 105146, dx1 = 105146*95106/100000, about
			// 100000, so x1 lands near the left edge and x4 near the right.
			guide3.Value = "*/ swd2 95106 100000";
			model.SecondaryItems.Items.Add(guide3);
			NameValuePair guide4 = new NameValuePair();
			guide4.Name = "dx2";
			guide4.Value = "*/ swd2 58779 100000";
			model.SecondaryItems.Items.Add(guide4);
			NameValuePair guide5 = new NameValuePair();
			guide5.Name = "x1";
			// "+- x y z" means x+y-z. So x1 = hc - dx1 and x3 = hc + dx2. The four x guides are
			// mirror pairs about the horizontal centre.
			guide5.Value = "+- hc 0 dx1";
			model.SecondaryItems.Items.Add(guide5);
			NameValuePair guide6 = new NameValuePair();
			guide6.Name = "x2";
			guide6.Value = "+- hc 0 dx2";
			model.SecondaryItems.Items.Add(guide6);
			NameValuePair guide7 = new NameValuePair();
			guide7.Name = "x3";
			guide7.Value = "+- hc dx2 0";
			model.SecondaryItems.Items.Add(guide7);
			NameValuePair guide8 = new NameValuePair();
			guide8.Name = "x4";
			guide8.Value = "+- hc dx1 0";
			model.SecondaryItems.Items.Add(guide8);
			NameValuePair guide9 = new NameValuePair();
			guide9.Name = "dy1";
			// The vertical offsets scale hd2 directly, not a stretched value, because only the
			// width carries the hf factor.
			guide9.Value = "*/ hd2 80902 100000";
			model.SecondaryItems.Items.Add(guide9);
			NameValuePair guide10 = new NameValuePair();
			guide10.Name = "dy2";
			guide10.Value = "*/ hd2 30902 100000";
			model.SecondaryItems.Items.Add(guide10);
			NameValuePair guide11 = new NameValuePair();
			guide11.Name = "y1";
			guide11.Value = "+- vc 0 dy1";
			model.SecondaryItems.Items.Add(guide11);
			NameValuePair guide12 = new NameValuePair();
			guide12.Name = "y2";
			guide12.Value = "+- vc 0 dy2";
			model.SecondaryItems.Items.Add(guide12);
			NameValuePair guide13 = new NameValuePair();
			guide13.Name = "y3";
			guide13.Value = "+- vc dy2 0";
			model.SecondaryItems.Items.Add(guide13);
			NameValuePair guide14 = new NameValuePair();
			guide14.Name = "y4";
			guide14.Value = "+- vc dy1 0";
			model.SecondaryItems.Items.Add(guide14);
			NameValuePair guide15 = new NameValuePair();
			guide15.Name = "iwd2";
			// Inner half-width grows with a. At the default a = 42533 and swd2 = 105146, iwd2 =
			// 105146*42533/50000, about 89443. At a = 50000 the inner ring reaches the full
			// stretched half-width, and at a = 0 it collapses to the centre.
			guide15.Value = "*/ swd2 a 50000";
			model.SecondaryItems.Items.Add(guide15);
			NameValuePair guide16 = new NameValuePair();
			guide16.Name = "ihd2";
			// Inner half-height uses the same a ratio. With hd2 = 100000 and a = 42533, ihd2 =
			// 85066.
			guide16.Value = "*/ hd2 a 50000";
			model.SecondaryItems.Items.Add(guide16);
			NameValuePair guide17 = new NameValuePair();
			guide17.Name = "sdx1";
			// The inner offsets pair the ratios the other way round from the outer ones. The x
			// offsets use the ratios that the outer y offsets use, and the y offsets use the outer
			// x ratios. This places each inner point between two outer tips instead of on the same
			// spoke.
			guide17.Value = "*/ iwd2 80902 100000";
			model.SecondaryItems.Items.Add(guide17);
			NameValuePair guide18 = new NameValuePair();
			guide18.Name = "sdx2";
			guide18.Value = "*/ iwd2 30902 100000";
			model.SecondaryItems.Items.Add(guide18);
			NameValuePair guide19 = new NameValuePair();
			guide19.Name = "sdy1";
			guide19.Value = "*/ ihd2 95106 100000";
			model.SecondaryItems.Items.Add(guide19);
			NameValuePair guide20 = new NameValuePair();
			guide20.Name = "sdy2";
			guide20.Value = "*/ ihd2 58779 100000";
			model.SecondaryItems.Items.Add(guide20);
			NameValuePair guide21 = new NameValuePair();
			guide21.Name = "sx1";
			// sx1 and sx6 lie at the full inner half-width on the centre line. The path uses them
			// with vc for the two inner points level with the centre.
			guide21.Value = "+- hc 0 iwd2";
			model.SecondaryItems.Items.Add(guide21);
			NameValuePair guide22 = new NameValuePair();
			guide22.Name = "sx2";
			guide22.Value = "+- hc 0 sdx1";
			model.SecondaryItems.Items.Add(guide22);
			NameValuePair guide23 = new NameValuePair();
			guide23.Name = "sx3";
			guide23.Value = "+- hc 0 sdx2";
			model.SecondaryItems.Items.Add(guide23);
			NameValuePair guide24 = new NameValuePair();
			guide24.Name = "sx4";
			guide24.Value = "+- hc sdx2 0";
			model.SecondaryItems.Items.Add(guide24);
			NameValuePair guide25 = new NameValuePair();
			guide25.Name = "sx5";
			guide25.Value = "+- hc sdx1 0";
			model.SecondaryItems.Items.Add(guide25);
			NameValuePair guide26 = new NameValuePair();
			guide26.Name = "sx6";
			guide26.Value = "+- hc iwd2 0";
			model.SecondaryItems.Items.Add(guide26);
			NameValuePair guide27 = new NameValuePair();
			guide27.Name = "sy1";
			guide27.Value = "+- vc 0 sdy1";
			model.SecondaryItems.Items.Add(guide27);
			NameValuePair guide28 = new NameValuePair();
			guide28.Name = "sy2";
			guide28.Value = "+- vc 0 sdy2";
			model.SecondaryItems.Items.Add(guide28);
			NameValuePair guide29 = new NameValuePair();
			guide29.Name = "sy3";
			guide29.Value = "+- vc sdy2 0";
			model.SecondaryItems.Items.Add(guide29);
			NameValuePair guide30 = new NameValuePair();
			guide30.Name = "sy4";
			guide30.Value = "+- vc sdy1 0";
			model.SecondaryItems.Items.Add(guide30);
			NameValuePair guide31 = new NameValuePair();
			guide31.Name = "yAdj";
			// The handle position sits above vc by ihd2. Dragging it therefore moves straight up
			// and down as a changes. At a = 0 it sits at vc.
			guide31.Value = "+- vc 0 ihd2";
			model.SecondaryItems.Items.Add(guide31);
			// The single handle entry names adj with bounds 0 and 50000, which match the pin in
			// guide a. It is placed at (hc, yAdj), so it moves vertically with the adjust value.
			model.PlotDetails = new StyleList();
			model.PlotDetails.TextStyles = new List<TextStyle>();
			model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
			TextStyle handle = new TextStyle();
			handle.FontStyle = "adj";
			handle.Alignment = "0";
			handle.Spacing = "50000";
			handle.Link = new LinkTarget();
			handle.Link.Address = "hc";
			handle.Link.DisplayText = "yAdj";
			model.PlotDetails.TextStyles.Add(handle);
			// Connection sites. Each entry pairs a direction name (0, cd4, cd2 or 3cd4) with an
			// outer-ring point built from the guides.
			model.LegendDetails = new StyleSet();
			model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			// Sites 1 and 2 use direction 0 and sit at the two outer points on the right side (x4
			// with y2 and y3).
			LinkedStyle site1 = new LinkedStyle();
			site1.Name = "0";
			site1.Link = new LinkTarget();
			site1.Link.Address = "x4";
			site1.Link.DisplayText = "y2";
			model.LegendDetails.LinkedStyles.Add(site1);
			LinkedStyle site2 = new LinkedStyle();
			site2.Name = "0";
			site2.Link = new LinkTarget();
			site2.Link.Address = "x4";
			site2.Link.DisplayText = "y3";
			model.LegendDetails.LinkedStyles.Add(site2);
			LinkedStyle site3 = new LinkedStyle();
			site3.Name = "cd4";
			site3.Link = new LinkTarget();
			site3.Link.Address = "x3";
			site3.Link.DisplayText = "y4";
			model.LegendDetails.LinkedStyles.Add(site3);
			// Sites 3 to 5 use cd4 and cover the lower side: two outer points and the
			// bottom-centre point (hc, b). Sites 6 to 10 then cover the left side and top in the
			// same way.
			LinkedStyle site4 = new LinkedStyle();
			site4.Name = "cd4";
			site4.Link = new LinkTarget();
			site4.Link.Address = "hc";
			site4.Link.DisplayText = "b";
			model.LegendDetails.LinkedStyles.Add(site4);
			LinkedStyle site5 = new LinkedStyle();
			site5.Name = "cd4";
			site5.Link = new LinkTarget();
			site5.Link.Address = "x2";
			site5.Link.DisplayText = "y4";
			model.LegendDetails.LinkedStyles.Add(site5);
			LinkedStyle site6 = new LinkedStyle();
			site6.Name = "cd2";
			site6.Link = new LinkTarget();
			site6.Link.Address = "x1";
			site6.Link.DisplayText = "y3";
			model.LegendDetails.LinkedStyles.Add(site6);
			LinkedStyle site7 = new LinkedStyle();
			site7.Name = "cd2";
			site7.Link = new LinkTarget();
			site7.Link.Address = "x1";
			site7.Link.DisplayText = "y2";
			model.LegendDetails.LinkedStyles.Add(site7);
			LinkedStyle site8 = new LinkedStyle();
			site8.Name = "3cd4";
			site8.Link = new LinkTarget();
			site8.Link.Address = "x2";
			site8.Link.DisplayText = "y1";
			model.LegendDetails.LinkedStyles.Add(site8);
			LinkedStyle site9 = new LinkedStyle();
			site9.Name = "3cd4";
			site9.Link = new LinkTarget();
			site9.Link.Address = "hc";
			site9.Link.DisplayText = "t";
			model.LegendDetails.LinkedStyles.Add(site9);
			LinkedStyle site10 = new LinkedStyle();
			site10.Name = "3cd4";
			site10.Link = new LinkTarget();
			site10.Link.Address = "x3";
			site10.Link.DisplayText = "y1";
			model.LegendDetails.LinkedStyles.Add(site10);
			// Text box corners stored as guide names: left sx2, top sy2, right sx5, bottom sy3.
			// The box spans inner points, so text stays inside the inner ring and shrinks as a
			// decreases.
			model.TitleText = new FontSettings();
			model.TitleText.Family = "sx2";
			model.TitleText.Size = "sy2";
			model.TitleText.Color = "sx5";
			model.TitleText.Style = "sy3";
			// A single path. It starts with one move, follows with nineteen line steps, and ends
			// with a closing item, so it yields one filled outline.
			model.Entries = new List<SeriesEntry>();
			SeriesEntry path = new SeriesEntry();
			path.Items = new List<CloneableBase>();
			// The path starts at the upper-left outer point (x1, y2). The points then alternate,
			// outer guide then inner s-guide, around the shape clockwise.
			DataSeries2 segment1 = new DataSeries2();
			segment1.Range = PathSegmentType.PathMove;
			LinkTarget point1 = new LinkTarget();
			point1.Address = "x1";
			point1.DisplayText = "y2";
			segment1.Values.Add(point1);
			path.Items.Add(segment1);
			DataSeries2 segment2 = new DataSeries2();
			segment2.Range = PathSegmentType.PathLine;
			LinkTarget point2 = new LinkTarget();
			point2.Address = "sx2";
			point2.DisplayText = "sy2";
			segment2.Values.Add(point2);
			path.Items.Add(segment2);
			DataSeries2 segment3 = new DataSeries2();
			segment3.Range = PathSegmentType.PathLine;
			LinkTarget point3 = new LinkTarget();
			point3.Address = "x2";
			point3.DisplayText = "y1";
			segment3.Values.Add(point3);
			path.Items.Add(segment3);
			DataSeries2 segment4 = new DataSeries2();
			segment4.Range = PathSegmentType.PathLine;
			LinkTarget point4 = new LinkTarget();
			point4.Address = "sx3";
			point4.DisplayText = "sy1";
			segment4.Values.Add(point4);
			path.Items.Add(segment4);
			DataSeries2 segment5 = new DataSeries2();
			segment5.Range = PathSegmentType.PathLine;
			LinkTarget point5 = new LinkTarget();
			point5.Address = "hc";
			point5.DisplayText = "t";
			segment5.Values.Add(point5);
			// (hc, t) is the top tip. Outer points use plain x/y guides, and their inner
			// neighbours use the s-guides.
			path.Items.Add(segment5);
			DataSeries2 segment6 = new DataSeries2();
			segment6.Range = PathSegmentType.PathLine;
			LinkTarget point6 = new LinkTarget();
			point6.Address = "sx4";
			point6.DisplayText = "sy1";
			segment6.Values.Add(point6);
			path.Items.Add(segment6);
			DataSeries2 segment7 = new DataSeries2();
			segment7.Range = PathSegmentType.PathLine;
			LinkTarget point7 = new LinkTarget();
			point7.Address = "x3";
			point7.DisplayText = "y1";
			segment7.Values.Add(point7);
			path.Items.Add(segment7);
			DataSeries2 segment8 = new DataSeries2();
			segment8.Range = PathSegmentType.PathLine;
			LinkTarget point8 = new LinkTarget();
			point8.Address = "sx5";
			point8.DisplayText = "sy2";
			segment8.Values.Add(point8);
			path.Items.Add(segment8);
			DataSeries2 segment9 = new DataSeries2();
			segment9.Range = PathSegmentType.PathLine;
			LinkTarget point9 = new LinkTarget();
			point9.Address = "x4";
			point9.DisplayText = "y2";
			segment9.Values.Add(point9);
			path.Items.Add(segment9);
			// (sx6, vc) is the inner point level with the centre on the right. The matching left
			// one is (sx1, vc) at the end of the path.
			DataSeries2 segment10 = new DataSeries2();
			segment10.Range = PathSegmentType.PathLine;
			LinkTarget point10 = new LinkTarget();
			point10.Address = "sx6";
			point10.DisplayText = "vc";
			segment10.Values.Add(point10);
			path.Items.Add(segment10);
			DataSeries2 segment11 = new DataSeries2();
			segment11.Range = PathSegmentType.PathLine;
			LinkTarget point11 = new LinkTarget();
			point11.Address = "x4";
			point11.DisplayText = "y3";
			segment11.Values.Add(point11);
			path.Items.Add(segment11);
			DataSeries2 segment12 = new DataSeries2();
			segment12.Range = PathSegmentType.PathLine;
			LinkTarget point12 = new LinkTarget();
			point12.Address = "sx5";
			point12.DisplayText = "sy3";
			segment12.Values.Add(point12);
			path.Items.Add(segment12);
			DataSeries2 segment13 = new DataSeries2();
			segment13.Range = PathSegmentType.PathLine;
			LinkTarget point13 = new LinkTarget();
			point13.Address = "x3";
			point13.DisplayText = "y4";
			segment13.Values.Add(point13);
			path.Items.Add(segment13);
			DataSeries2 segment14 = new DataSeries2();
			segment14.Range = PathSegmentType.PathLine;
			LinkTarget point14 = new LinkTarget();
			point14.Address = "sx4";
			point14.DisplayText = "sy4";
			segment14.Values.Add(point14);
			path.Items.Add(segment14);
			DataSeries2 segment15 = new DataSeries2();
			segment15.Range = PathSegmentType.PathLine;
			LinkTarget point15 = new LinkTarget();
			point15.Address = "hc";
			point15.DisplayText = "b";
			segment15.Values.Add(point15);
			path.Items.Add(segment15);
			DataSeries2 segment16 = new DataSeries2();
			segment16.Range = PathSegmentType.PathLine;
			LinkTarget point16 = new LinkTarget();
			point16.Address = "sx3";
			point16.DisplayText = "sy4";
			segment16.Values.Add(point16);
			path.Items.Add(segment16);
			DataSeries2 segment17 = new DataSeries2();
			segment17.Range = PathSegmentType.PathLine;
			LinkTarget point17 = new LinkTarget();
			point17.Address = "x2";
			point17.DisplayText = "y4";
			segment17.Values.Add(point17);
			path.Items.Add(segment17);
			DataSeries2 segment18 = new DataSeries2();
			segment18.Range = PathSegmentType.PathLine;
			LinkTarget point18 = new LinkTarget();
			point18.Address = "sx2";
			point18.DisplayText = "sy3";
			segment18.Values.Add(point18);
			path.Items.Add(segment18);
			DataSeries2 segment19 = new DataSeries2();
			segment19.Range = PathSegmentType.PathLine;
			LinkTarget point19 = new LinkTarget();
			point19.Address = "x1";
			point19.DisplayText = "y3";
			segment19.Values.Add(point19);
			path.Items.Add(segment19);
			// Last line target before closing. The next item returns to the starting point (x1,
			// y2), so no explicit line back is added.
			DataSeries2 segment20 = new DataSeries2();
			segment20.Range = PathSegmentType.PathLine;
			LinkTarget point20 = new LinkTarget();
			point20.Address = "sx1";
			point20.DisplayText = "vc";
			segment20.Values.Add(point20);
			path.Items.Add(segment20);
			// The closing marker is added with no settings. It must stay the last item in the path
			// so it follows every point.
			OptionalExtension close = new OptionalExtension();
			path.Items.Add(close);
			model.Entries.Add(path);
			// Returns the model without checking or evaluating any formula string. Misspelled
			// guide names are not caught here.
			return model;
		}
	}
}
