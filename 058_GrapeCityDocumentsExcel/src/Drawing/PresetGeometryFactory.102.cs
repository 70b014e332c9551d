/*
 * Builds two preset shape geometries as ChartModel objects whose strings are DrawingML-style guide
 * formulas, evaluated by other code when the shape is sized. Both methods fill the same slots in
 * the same order. Items holds the adjust values with their defaults, and SecondaryItems holds the
 * derived guides. PlotDetails holds the handles, LegendDetails pairs angle names with points,
 * TitleText names a rectangle by four guides, and Entries holds one path of segment items. The
 * methods share no state, and each call returns a new model.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Returns a new model for an adjustable outline with two adjust values. The outline runs
		/// from the bottom-left corner up a curve, across a notched top-right region and back down
		/// a second curve.
		/// </summary>
		private ChartModel CreateAdjustableGeometry5()
		{
			var geometry = new ChartModel();
			geometry.Items = new NameValueList();
			geometry.Items.Items = new List<NameValuePair>();
			NameValuePair guide;

			// The defaults are in 100000ths, so adj1 = 25000 later becomes a quarter of h in ad1.
			guide = new NameValuePair(); guide.Name = "adj1"; guide.Value = "val 25000"; geometry.Items.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "adj2"; guide.Value = "val 16667"; geometry.Items.Items.Add(guide);

			geometry.SecondaryItems = new NameValueList();
			geometry.SecondaryItems.Items = new List<NameValuePair>();

			// Each SecondaryItems guide uses only built-in names such as w, h, ss, t, r or guides
			// added before it, so this order must be kept. The pin clamps adj1 into 1..75000; an
			// input of 90000 becomes 75000.
			guide = new NameValuePair(); guide.Name = "a1"; guide.Value = "pin 1 adj1 75000"; geometry.SecondaryItems.Items.Add(guide);
			// With w = 1000 and h = 800 (ss = 800), maxAdj2 = 70000*1000/800 = 87500, so wider
			// shapes allow a larger adj2.
			guide = new NameValuePair(); guide.Name = "maxAdj2"; guide.Value = "*/ 70000 w ss"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "a2"; guide.Value = "pin 0 adj2 maxAdj2"; geometry.SecondaryItems.Items.Add(guide);
			// ad1 scales by h, while ad2 scales by ss: ad1 = 800*25000/100000 = 200, and ad2 =
			// 800*16667/100000 ≈ 133.
			guide = new NameValuePair(); guide.Name = "ad1"; guide.Value = "*/ h a1 100000"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "ad2"; guide.Value = "*/ ss a2 100000"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "xB"; guide.Value = "+- r 0 ad2"; geometry.SecondaryItems.Items.Add(guide);
			// ssd8 is ss/8, giving 100 in the example, so B sits about 133 in from the right edge
			// and 100 below the top.
			guide = new NameValuePair(); guide.Name = "yB"; guide.Value = "+- t ssd8 0"; geometry.SecondaryItems.Items.Add(guide);
			// alfa is a quarter turn divided by 14, about 6.4 degrees. The tan guides below
			// multiply their first argument by tan(alfa): dx0 ≈ 100*0.113 ≈ 11.
			guide = new NameValuePair(); guide.Name = "alfa"; guide.Value = "*/ cd4 1 14"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "dx0"; guide.Value = "tan ssd8 alfa"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "xC"; guide.Value = "+- xB 0 dx0"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "dx1"; guide.Value = "tan ad1 alfa"; geometry.SecondaryItems.Items.Add(guide);
			// In the example, yF = 100 + 200 = 300 and xF ≈ 867 + 23 = 890. xE ≈ 901 and yE = 400,
			// so E lies one ssd8 below F.
			guide = new NameValuePair(); guide.Name = "yF"; guide.Value = "+- yB ad1 0"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "xF"; guide.Value = "+- xB dx1 0"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "xE"; guide.Value = "+- xF dx0 0"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "yE"; guide.Value = "+- yF ssd8 0"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "dy2"; guide.Value = "+- yE 0 t"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "dy22"; guide.Value = "*/ dy2 1 2"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "dy3"; guide.Value = "*/ h 1 20"; geometry.SecondaryItems.Items.Add(guide);
			// yD is half the height of E above t, less h/20: 200 - 40 = 160 in the example.
			guide = new NameValuePair(); guide.Name = "yD"; guide.Value = "+- t dy22 dy3"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "dy4"; guide.Value = "*/ hd6 1 1"; geometry.SecondaryItems.Items.Add(guide);
			// yP1 has no t term, so it is h/3 from the coordinate origin. xP1 is w/6, and the two
			// form the control point of the first curve.
			guide = new NameValuePair(); guide.Name = "yP1"; guide.Value = "+- hd6 dy4 0"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "xP1"; guide.Value = "val wd6"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "dy5"; guide.Value = "*/ hd6 1 2"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "yP2"; guide.Value = "+- yF dy5 0"; geometry.SecondaryItems.Items.Add(guide);
			guide = new NameValuePair(); guide.Name = "xP2"; guide.Value = "val wd4"; geometry.SecondaryItems.Items.Add(guide);

			// Each handle repeats the guide name and bounds of the matching pin formula, so
			// changing a pin range needs the same change here. handle1 (adj1, 1, 75000) sits at F,
			// and handle2 (adj2, 0, maxAdj2) sits at B.
			geometry.PlotDetails = new StyleList();
			geometry.PlotDetails.TextStyles = new List<TextStyle>();
			geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();

			var handle1 = new TextStyle();
			handle1.FontStyle = "adj1"; handle1.Alignment = "1"; handle1.Spacing = "75000";
			handle1.Link = new LinkTarget(); handle1.Link.Address = "xF"; handle1.Link.DisplayText = "yF";

			var handle2 = new TextStyle();
			handle2.FontFamily = "adj2"; handle2.FontSize = "0"; handle2.FontColor = "maxAdj2";
			handle2.Link = new LinkTarget(); handle2.Link.Address = "xB"; handle2.Link.DisplayText = "yB";
			geometry.PlotDetails.TextStyles.Add(handle1);
			geometry.PlotDetails.TextStyles.Add(handle2);

			// Each entry pairs an angle guide with a point on the path: the start (l,b), the top
			// point (xC,t), the right point (r,yD) and E.
			geometry.LegendDetails = new StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			var site0 = new LinkedStyle(); site0.Name = "cd4"; site0.Link = new LinkTarget(); site0.Link.Address = "l"; site0.Link.DisplayText = "b";
			var site1 = new LinkedStyle(); site1.Name = "3cd4"; site1.Link = new LinkTarget(); site1.Link.Address = "xC"; site1.Link.DisplayText = "t";
			var site2 = new LinkedStyle(); site2.Name = "0"; site2.Link = new LinkTarget(); site2.Link.Address = "r"; site2.Link.DisplayText = "yD";
			var site3 = new LinkedStyle(); site3.Name = "cd4"; site3.Link = new LinkTarget(); site3.Link.Address = "xE"; site3.Link.DisplayText = "yE";
			geometry.LegendDetails.LinkedStyles.Add(site0);
			geometry.LegendDetails.LinkedStyles.Add(site1);
			geometry.LegendDetails.LinkedStyles.Add(site2);
			geometry.LegendDetails.LinkedStyles.Add(site3);

			// The four strings name the full bounds l, t, r, b.
			geometry.TitleText = new FontSettings();
			geometry.TitleText.Family = "l";
			geometry.TitleText.Size = "t";
			geometry.TitleText.Color = "r";
			geometry.TitleText.Style = "b";

			geometry.Entries = new List<SeriesEntry>();
			SeriesEntry path = new SeriesEntry();
			path.Items = new List<CloneableBase>();

			//0-1
			var apath0 = new DataSeries2();
			apath0.Range = PathSegmentType.PathMove;
			var pt0 = new LinkTarget(); pt0.Address = "l"; pt0.DisplayText = "b";
			apath0.Values.Add(pt0);
			path.Items.Add(apath0);

			//1-2
			var apath1 = new DataSeries2();
			apath1.Range = PathSegmentType.PathQuadBez;
			var pt1 = new LinkTarget(); pt1.Address = "xP1"; pt1.DisplayText = "yP1";
			var pt2 = new LinkTarget(); pt2.Address = "xB"; pt2.DisplayText = "yB";
			apath1.Values.Add(pt1);
			apath1.Values.Add(pt2);
			path.Items.Add(apath1);

			//2-3
			var apath2 = new DataSeries2();
			apath2.Range = PathSegmentType.PathLine;
			var pt3 = new LinkTarget(); pt3.Address = "xC"; pt3.DisplayText = "t";
			apath2.Values.Add(pt3);
			path.Items.Add(apath2);

			//3-4
			var apath3 = new DataSeries2();
			apath3.Range = PathSegmentType.PathLine;
			var pt4 = new LinkTarget(); pt4.Address = "r"; pt4.DisplayText = "yD";
			apath3.Values.Add(pt4);
			path.Items.Add(apath3);

			//4-5
			var apath4 = new DataSeries2();
			apath4.Range = PathSegmentType.PathLine;
			var pt5 = new LinkTarget(); pt5.Address = "xE"; pt5.DisplayText = "yE";
			apath4.Values.Add(pt5);
			path.Items.Add(apath4);

			//5-6
			var apath5 = new DataSeries2();
			apath5.Range = PathSegmentType.PathLine;
			var pt6 = new LinkTarget(); pt6.Address = "xF"; pt6.DisplayText = "yF";
			apath5.Values.Add(pt6);
			path.Items.Add(apath5);

			//6-7
			var apath6 = new DataSeries2();
			apath6.Range = PathSegmentType.PathQuadBez;
			var pt7 = new LinkTarget(); pt7.Address = "xP2"; pt7.DisplayText = "yP2";
			var pt8 = new LinkTarget(); pt8.Address = "l"; pt8.DisplayText = "b";
			apath6.Values.Add(pt7);
			apath6.Values.Add(pt8);
			path.Items.Add(apath6);

			//7-8
			var ap6 = new OptionalExtension();
			path.Items.Add(ap6);

			geometry.Entries.Add(path);

			return geometry;
		}

		/// <summary>
		/// Returns a new model with one adjust value. The model draws an outline whose top-right
		/// point moves along the 45-degree diagonal from the centre as adj changes.
		/// </summary>
		private ChartModel CreateSimpleGeometry()
		{
			var geometry = new ChartModel();

			geometry.Items = new NameValueList();
			geometry.Items.Items = new List<NameValuePair>();
			var avGuide = new NameValuePair();
			avGuide.Name = "adj"; avGuide.Value = "val 100000";
			geometry.Items.Items.Add(avGuide);

			geometry.SecondaryItems = new NameValueList();
			geometry.SecondaryItems.Items = new List<NameValuePair>();
			NameValuePair guide;

			// Override default parameter value
			guide = new NameValuePair();
			guide.Name = "a";
			// Example with w = h = 200: the default adj gives a = 100000, and an input of 250000
			// would be clamped to 200000.
			guide.Value = "pin 0 adj 200000";
			geometry.SecondaryItems.Items.Add(guide);

			// Calculated values
			guide = new NameValuePair();
			guide.Name = "r2";
			// r2 is the square root of 2, so tw = wd2*r2 ≈ 141 is the half-diagonal of a square
			// with 100 half-sides.
			guide.Value = "sqrt 2";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair();
			guide.Name = "tw";
			guide.Value = "*/ wd2 r2 1";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair();
			guide.Name = "th";
			guide.Value = "*/ hd2 r2 1";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair();
			guide.Name = "sw";
			// sw and sh scale that distance by a/100000, so a = 0 shrinks it to nothing and a =
			// 200000 doubles it.
			guide.Value = "*/ tw a 100000";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair();
			guide.Name = "sh";
			guide.Value = "*/ th a 100000";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair();
			guide.Name = "dx1";
			// The angle constant is in the standard's 60000ths of a degree, so it is 45 degrees.
			// dx1 = 141*cos 45 ≈ 100, which puts (x1,y1) at (200,0), the top-right corner, for the
			// default adj.
			guide.Value = "cos sw 2700000";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair();
			guide.Name = "dy1";
			guide.Value = "sin sh 2700000";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair();
			guide.Name = "x1";
			guide.Value = "+- hc dx1 0";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair();
			guide.Name = "y1";
			guide.Value = "+- vc 0 dy1";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair();
			guide.Name = "x2";
			// The +/ formula gives (hc + x1)/2, so x2 = 150 and y2 = 50 in the example. These
			// serve as the curve control points.
			guide.Value = "+/ hc x1 2";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair(); guide.Name = "y2"; guide.Value = "+/ vc y1 2";
			geometry.SecondaryItems.Items.Add(guide);

			// idx and idy are the 45-degree offsets of the ellipse itself, ≈ 71. il = 29, ir =
			// 171, it = 29 and ib = 171 bound a box inside the ellipse.
			guide = new NameValuePair(); guide.Name = "idx"; guide.Value = "cos wd2 2700000";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair(); guide.Name = "idy"; guide.Value = "sin hd2 2700000";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair(); guide.Name = "il"; guide.Value = "+- hc 0 idx";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair(); guide.Name = "ir"; guide.Value = "+- hc idx 0";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair(); guide.Name = "it"; guide.Value = "+- vc 0 idy";
			geometry.SecondaryItems.Items.Add(guide);

			guide = new NameValuePair(); guide.Name = "ib"; guide.Value = "+- vc idy 0";
			geometry.SecondaryItems.Items.Add(guide);

			geometry.PlotDetails = new StyleList();
			geometry.PlotDetails.TextStyles = new List<TextStyle>();
			geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();

			// The handle repeats the pin bounds 0..200000 of guide a and sits at (x1,t), so
			// changing one range needs the same change in the other.
			var adj = new TextStyle();
			adj.FontFamily = "adj";
			adj.FontSize = "0";
			adj.FontColor = "200000";
			adj.Link = new LinkTarget(); adj.Link.Address = "x1"; adj.Link.DisplayText = "t";
			geometry.PlotDetails.TextStyles.Add(adj);

			geometry.LegendDetails = new StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();

			// Eight angle and point pairs are placed around the outline, including the adjustable
			// point (x1,y1).
			LinkedStyle site = new LinkedStyle();
			site.Name = "0"; site.Link = new LinkTarget(); site.Link.Address = "r"; site.Link.DisplayText = "vc"; geometry.LegendDetails.LinkedStyles.Add(site);
			site = new LinkedStyle();
			site.Name = "cd4"; site.Link = new LinkTarget(); site.Link.Address = "ir"; site.Link.DisplayText = "ib"; geometry.LegendDetails.LinkedStyles.Add(site);
			site = new LinkedStyle();
			site.Name = "cd4"; site.Link = new LinkTarget(); site.Link.Address = "hc"; site.Link.DisplayText = "b"; geometry.LegendDetails.LinkedStyles.Add(site);
			site = new LinkedStyle();
			site.Name = "cd4"; site.Link = new LinkTarget(); site.Link.Address = "il"; site.Link.DisplayText = "ib"; geometry.LegendDetails.LinkedStyles.Add(site);
			site = new LinkedStyle();
			site.Name = "cd2"; site.Link = new LinkTarget(); site.Link.Address = "l"; site.Link.DisplayText = "vc"; geometry.LegendDetails.LinkedStyles.Add(site);
			site = new LinkedStyle();
			site.Name = "3cd4"; site.Link = new LinkTarget(); site.Link.Address = "il"; site.Link.DisplayText = "it"; geometry.LegendDetails.LinkedStyles.Add(site);
			site = new LinkedStyle();
			site.Name = "3cd4"; site.Link = new LinkTarget(); site.Link.Address = "hc"; site.Link.DisplayText = "t"; geometry.LegendDetails.LinkedStyles.Add(site);
			site = new LinkedStyle();
			site.Name = "3cd4"; site.Link = new LinkTarget(); site.Link.Address = "x1"; site.Link.DisplayText = "y1"; geometry.LegendDetails.LinkedStyles.Add(site);

			// The rectangle uses the inner box il, it, ir, ib, not the full bounds.
			geometry.TitleText = new FontSettings();
			geometry.TitleText.Family = "il";
			geometry.TitleText.Size = "it";
			geometry.TitleText.Color = "ir";
			geometry.TitleText.Style = "ib";

			geometry.Entries = new List<SeriesEntry>();
			SeriesEntry path = new SeriesEntry();
			path.Items = new List<CloneableBase>();

			//0-1
			var apath0 = new DataSeries2();
			// The path starts at the left middle (l,vc).
			apath0.Range = PathSegmentType.PathMove;
			var pt0 = new LinkTarget(); pt0.Address = "l"; pt0.DisplayText = "vc";
			apath0.Values.Add(pt0);
			path.Items.Add(apath0);

			//1-2
			var ap1 = new CellTextStyle();
			ap1.FontName = "wd2";
			ap1.FontSize = "hd2";
			ap1.FontColor = "cd2";
			ap1.FontStyle = "cd4";
			path.Items.Add(ap1);

			//2-3
			var apath2 = new DataSeries2();
			// From the end of the previous item, the path curves through (x2,t) to the adjustable
			// point and then through (r,y2) to (r,vc).
			apath2.Range = PathSegmentType.PathQuadBez;
			var pt20 = new LinkTarget(); pt20.Address = "x2"; pt20.DisplayText = "t";
			var pt21 = new LinkTarget(); pt21.Address = "x1"; pt21.DisplayText = "y1";
			apath2.Values.Add(pt20);
			apath2.Values.Add(pt21);
			path.Items.Add(apath2);

			//3-4
			var apath3 = new DataSeries2();
			apath3.Range = PathSegmentType.PathQuadBez;
			var pt30 = new LinkTarget(); pt30.Address = "r"; pt30.DisplayText = "y2";
			var pt31 = new LinkTarget(); pt31.Address = "r"; pt31.DisplayText = "vc";
			apath3.Values.Add(pt30);
			apath3.Values.Add(pt31);
			path.Items.Add(apath3);

			//4-5
			var ap41 = new CellTextStyle();
			ap41.FontName = "wd2";
			ap41.FontSize = "hd2";
			ap41.FontColor = "0";
			ap41.FontStyle = "cd4";
			path.Items.Add(ap41);

			//5-6
			var ap42 = new CellTextStyle();
			ap42.FontName = "wd2";
			ap42.FontSize = "hd2";
			ap42.FontColor = "cd4";
			ap42.FontStyle = "cd4";
			path.Items.Add(ap42);

			//6-7
			var ap6 = new OptionalExtension();
			path.Items.Add(ap6);

			geometry.Entries.Add(path);

			return geometry;
		}
	}//class
}//ns
