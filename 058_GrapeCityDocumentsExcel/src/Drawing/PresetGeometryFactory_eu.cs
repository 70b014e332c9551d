/*
 * Builds one preset shape definition as an object tree, using DrawingML guide formula syntax
 * stored in ChartModel's general-purpose properties. The outline rises from the bottom-left, bends
 * over the top through two quarter arcs, and ends in a downward arrowhead on the right. Items
 * holds the five adjust defaults. SecondaryItems holds the derived guides in dependency order.
 * PlotDetails holds the drag handles, LegendDetails the connection sites, TitleText the text box,
 * and Entries the single path. Every coordinate is a guide name or a built-in name such as l, t,
 * r, b, h or ss, so nothing is computed here; the consumer evaluates the strings later.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
	{	
		/// <summary>
		/// Returns a new model on every call, so callers may change it without affecting later
		/// calls. The worked numbers in the comments below assume a shape 800 wide and 400 high at
		/// the origin, so r is 800, b is 400 and ss (the shorter side) is 400, with every adjust at
		/// its default.
		/// </summary>
		private ChartModel CreateGeometry8()
		{
			ChartModel geometry = new ChartModel();
			geometry.Items = new NameValueList();
			geometry.Items.Items = new List<NameValuePair>();
			// Adjust defaults are in thousandths of a percent; "val 25000" means 25%. These are
			// only starting values, and each one is clamped by a pin guide further down.
			NameValuePair adj1 = new NameValuePair();
			adj1.Name = "adj1";
			adj1.Value = "val 25000";
			geometry.Items.Items.Add(adj1);
			NameValuePair adj2 = new NameValuePair();
			adj2.Name = "adj2";
			adj2.Value = "val 25000";
			geometry.Items.Items.Add(adj2);
			NameValuePair adj3 = new NameValuePair();
			adj3.Name = "adj3";
			adj3.Value = "val 25000";
			geometry.Items.Items.Add(adj3);
			NameValuePair adj4 = new NameValuePair();
			adj4.Name = "adj4";
			adj4.Value = "val 43750";
			geometry.Items.Items.Add(adj4);
			NameValuePair adj5 = new NameValuePair();
			adj5.Name = "adj5";
			adj5.Value = "val 75000";
			geometry.Items.Items.Add(adj5);
			geometry.SecondaryItems = new NameValueList();
			geometry.SecondaryItems.Items = new List<NameValuePair>();
			// a2 clamps adj2 to at most 25000, and maxAdj1 doubles it, so the shaft thickness a1
			// can be at most twice the arrowhead setting. With the defaults, a2 = 25000, maxAdj1 =
			// 50000 and a1 = 25000.
			NameValuePair guideA2 = new NameValuePair();
			guideA2.Name = "a2";
			guideA2.Value = "pin 0 adj2 25000";
			geometry.SecondaryItems.Items.Add(guideA2);
			NameValuePair guideMaxAdj1 = new NameValuePair();
			guideMaxAdj1.Name = "maxAdj1";
			guideMaxAdj1.Value = "*/ a2 2 1";
			geometry.SecondaryItems.Items.Add(guideMaxAdj1);
			NameValuePair guideA1 = new NameValuePair();
			guideA1.Name = "a1";
			guideA1.Value = "pin 0 adj1 maxAdj1";
			geometry.SecondaryItems.Items.Add(guideA1);
			// q2 rescales a1 from the short side to the height, and q3 is what is left of the
			// height. a3 is capped so that the arrowhead and shaft together fit vertically. Here
			// q2 = 25000, maxAdj3 = 75000 and a3 = 25000.
			NameValuePair guideQ2 = new NameValuePair();
			guideQ2.Name = "q2";
			guideQ2.Value = "*/ a1 ss h";
			geometry.SecondaryItems.Items.Add(guideQ2);
			NameValuePair guideQ3 = new NameValuePair();
			guideQ3.Name = "q3";
			guideQ3.Value = "+- 100000 0 q2";
			geometry.SecondaryItems.Items.Add(guideQ3);
			NameValuePair guideMaxAdj3 = new NameValuePair();
			guideMaxAdj3.Name = "maxAdj3";
			guideMaxAdj3.Value = "*/ q3 h ss";
			geometry.SecondaryItems.Items.Add(guideMaxAdj3);
			NameValuePair guideA3 = new NameValuePair();
			guideA3.Name = "a3";
			guideA3.Value = "pin 0 adj3 maxAdj3";
			geometry.SecondaryItems.Items.Add(guideA3);
			// The arrow's lower position a5 must be at least a3 + a1, measured against the height,
			// so the head cannot rise into the shaft. Here minAdj5 = 50000, and adj5's 75000
			// passes the pin unchanged.
			NameValuePair guideQ1 = new NameValuePair();
			guideQ1.Name = "q1";
			guideQ1.Value = "+- a3 a1 0";
			geometry.SecondaryItems.Items.Add(guideQ1);
			NameValuePair guideMinAdj5 = new NameValuePair();
			guideMinAdj5.Name = "minAdj5";
			guideMinAdj5.Value = "*/ q1 ss h";
			geometry.SecondaryItems.Items.Add(guideMinAdj5);
			NameValuePair guideA5 = new NameValuePair();
			guideA5.Name = "a5";
			guideA5.Value = "pin minAdj5 adj5 100000";
			geometry.SecondaryItems.Items.Add(guideA5);
			// These convert percentages to lengths. th is the shaft thickness, aw2 is half the
			// arrowhead width, and dh2 is how far the head overhangs each side of the shaft. Here
			// th = 100, aw2 = 100, th2 = 50 and dh2 = 50.
			NameValuePair guideTh = new NameValuePair();
			guideTh.Name = "th";
			guideTh.Value = "*/ ss a1 100000";
			geometry.SecondaryItems.Items.Add(guideTh);
			NameValuePair guideAw2 = new NameValuePair();
			guideAw2.Name = "aw2";
			guideAw2.Value = "*/ ss a2 100000";
			geometry.SecondaryItems.Items.Add(guideAw2);
			NameValuePair guideTh2 = new NameValuePair();
			guideTh2.Name = "th2";
			guideTh2.Value = "*/ th 1 2";
			geometry.SecondaryItems.Items.Add(guideTh2);
			NameValuePair guideDh2 = new NameValuePair();
			guideDh2.Name = "dh2";
			guideDh2.Value = "+- aw2 0 th2";
			geometry.SecondaryItems.Items.Add(guideDh2);
			// y5 is the arrow tip's y and y4 is the arrowhead base. Here y5 = 300, ah = 100 and y4
			// = 200.
			NameValuePair guideY5 = new NameValuePair();
			guideY5.Name = "y5";
			guideY5.Value = "*/ h a5 100000";
			geometry.SecondaryItems.Items.Add(guideY5);
			NameValuePair guideAh = new NameValuePair();
			guideAh.Name = "ah";
			guideAh.Value = "*/ ss a3 100000";
			geometry.SecondaryItems.Items.Add(guideAh);
			NameValuePair guideY4 = new NameValuePair();
			guideY4.Name = "y4";
			guideY4.Value = "+- y5 0 ah";
			geometry.SecondaryItems.Items.Add(guideY4);
			// The outer corner radius is capped by bs, the smaller of half the usable width and
			// the space above the arrowhead base. Here x9 = 750, bw = 375, bs = 200 and maxAdj4 =
			// 50000, so adj4's 43750 stays as a4.
			NameValuePair guideX9 = new NameValuePair();
			guideX9.Name = "x9";
			guideX9.Value = "+- r 0 dh2";
			geometry.SecondaryItems.Items.Add(guideX9);
			NameValuePair guideBw = new NameValuePair();
			guideBw.Name = "bw";
			guideBw.Value = "*/ x9 1 2";
			geometry.SecondaryItems.Items.Add(guideBw);
			NameValuePair guideBs = new NameValuePair();
			guideBs.Name = "bs";
			guideBs.Value = "min bw y4";
			geometry.SecondaryItems.Items.Add(guideBs);
			NameValuePair guideMaxAdj4 = new NameValuePair();
			guideMaxAdj4.Name = "maxAdj4";
			guideMaxAdj4.Value = "*/ bs 100000 ss";
			geometry.SecondaryItems.Items.Add(guideMaxAdj4);
			NameValuePair guideA4 = new NameValuePair();
			guideA4.Name = "a4";
			guideA4.Value = "pin 0 adj4 maxAdj4";
			geometry.SecondaryItems.Items.Add(guideA4);
			// bd is the outer bend radius and bd2 is the inner one. The max with 0 stops the inner
			// radius going negative when the shaft is thicker than the bend. Here bd = 175, bd3 =
			// 75, bd2 = 75 and x3 = 175.
			NameValuePair guideBd = new NameValuePair();
			guideBd.Name = "bd";
			guideBd.Value = "*/ ss a4 100000";
			geometry.SecondaryItems.Items.Add(guideBd);
			NameValuePair guideBd3 = new NameValuePair();
			guideBd3.Name = "bd3";
			guideBd3.Value = "+- bd 0 th";
			geometry.SecondaryItems.Items.Add(guideBd3);
			NameValuePair guideBd2 = new NameValuePair();
			guideBd2.Name = "bd2";
			guideBd2.Value = "max bd3 0";
			geometry.SecondaryItems.Items.Add(guideBd2);
			NameValuePair guideX3 = new NameValuePair();
			guideX3.Name = "x3";
			guideX3.Value = "+- th bd2 0";
			geometry.SecondaryItems.Items.Add(guideX3);
			// x8 is the arrow tip's x, and x6 and x9 are the left and right corners of the head.
			// x7 is the right edge of the descending shaft. Here x8 = 700, x6 = 600 and x7 = 650.
			NameValuePair guideX8 = new NameValuePair();
			guideX8.Name = "x8";
			guideX8.Value = "+- r 0 aw2";
			geometry.SecondaryItems.Items.Add(guideX8);
			NameValuePair guideX6 = new NameValuePair();
			guideX6.Name = "x6";
			guideX6.Value = "+- x8 0 aw2";
			geometry.SecondaryItems.Items.Add(guideX6);
			NameValuePair guideX7 = new NameValuePair();
			guideX7.Name = "x7";
			guideX7.Value = "+- x6 dh2 0";
			geometry.SecondaryItems.Items.Add(guideX7);
			// x4 is where the straight top edge meets the outer right arc. cx is midway between
			// the two vertical shafts and is used by the top connection site. Here x4 = 575, x5 =
			// 575 and cx = 375.
			NameValuePair guideX4 = new NameValuePair();
			guideX4.Name = "x4";
			guideX4.Value = "+- x9 0 bd";
			geometry.SecondaryItems.Items.Add(guideX4);
			NameValuePair guideX5 = new NameValuePair();
			guideX5.Name = "x5";
			guideX5.Value = "+- x7 0 bd2";
			geometry.SecondaryItems.Items.Add(guideX5);
			NameValuePair guideCx = new NameValuePair();
			guideCx.Name = "cx";
			guideCx.Value = "+/ th x7 2";
			geometry.SecondaryItems.Items.Add(guideCx);
			// Each TextStyle is a drag handle. Handles 1, 2 and 4 fill the
			// FontFamily/FontSize/FontColor triple, while handles 3 and 5 fill
			// FontStyle/Alignment/Spacing. Each triple names the adjust it drives, then its lower
			// bound, then its upper bound. Link holds the handle's position as x in Address and y
			// in DisplayText.
			geometry.PlotDetails = new StyleList();
			geometry.PlotDetails.TextStyles = new List<TextStyle>();
			geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
			TextStyle handle1 = new TextStyle();
			handle1.FontFamily = "adj1";
			handle1.FontSize = "0";
			handle1.FontColor = "maxAdj1";
			handle1.Link = new LinkTarget();
			handle1.Link.Address = "th";
			handle1.Link.DisplayText = "b";
			geometry.PlotDetails.TextStyles.Add(handle1);
			TextStyle handle2 = new TextStyle();
			handle2.FontFamily = "adj2";
			handle2.FontSize = "0";
			handle2.FontColor = "25000";
			handle2.Link = new LinkTarget();
			handle2.Link.Address = "x6";
			handle2.Link.DisplayText = "b";
			geometry.PlotDetails.TextStyles.Add(handle2);
			// The bounds may be guide names rather than numbers, so this handle's range shrinks as
			// maxAdj3 changes with adj1 and adj2.
			TextStyle handle3 = new TextStyle();
			handle3.FontStyle = "adj3";
			handle3.Alignment = "0";
			handle3.Spacing = "maxAdj3";
			handle3.Link = new LinkTarget();
			handle3.Link.Address = "x6";
			handle3.Link.DisplayText = "y4";
			geometry.PlotDetails.TextStyles.Add(handle3);
			TextStyle handle4 = new TextStyle();
			handle4.FontFamily = "adj4";
			handle4.FontSize = "0";
			handle4.FontColor = "maxAdj4";
			handle4.Link = new LinkTarget();
			handle4.Link.Address = "bd";
			handle4.Link.DisplayText = "t";
			geometry.PlotDetails.TextStyles.Add(handle4);
			TextStyle handle5 = new TextStyle();
			handle5.FontStyle = "adj5";
			handle5.Alignment = "minAdj5";
			handle5.Spacing = "100000";
			handle5.Link = new LinkTarget();
			handle5.Link.Address = "r";
			handle5.Link.DisplayText = "y5";
			geometry.PlotDetails.TextStyles.Add(handle5);
			// Each LinkedStyle is a connection site. Name is its angle in 60000ths of a degree,
			// where cd4 is 90°, 0 is 0° and 3cd4 is 270°. Link is its position.
			geometry.LegendDetails = new StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			LinkedStyle connection1 = new LinkedStyle();
			connection1.Name = "cd4";
			connection1.Link = new LinkTarget();
			connection1.Link.Address = "x6";
			connection1.Link.DisplayText = "y4";
			geometry.LegendDetails.LinkedStyles.Add(connection1);
			LinkedStyle connection2 = new LinkedStyle();
			connection2.Name = "cd4";
			connection2.Link = new LinkTarget();
			connection2.Link.Address = "x8";
			connection2.Link.DisplayText = "y5";
			geometry.LegendDetails.LinkedStyles.Add(connection2);
			LinkedStyle connection3 = new LinkedStyle();
			connection3.Name = "0";
			connection3.Link = new LinkTarget();
			connection3.Link.Address = "r";
			connection3.Link.DisplayText = "y4";
			geometry.LegendDetails.LinkedStyles.Add(connection3);
			LinkedStyle connection4 = new LinkedStyle();
			connection4.Name = "3cd4";
			connection4.Link = new LinkTarget();
			connection4.Link.Address = "cx";
			connection4.Link.DisplayText = "t";
			geometry.LegendDetails.LinkedStyles.Add(connection4);
			LinkedStyle connection5 = new LinkedStyle();
			connection5.Name = "cd4";
			connection5.Link = new LinkTarget();
			connection5.Link.Address = "th2";
			connection5.Link.DisplayText = "b";
			geometry.LegendDetails.LinkedStyles.Add(connection5);
			// Text box edges in the order left, top, right, bottom; here they are the full shape
			// bounds.
			geometry.TitleText = new FontSettings();
			geometry.TitleText.Family = "l";
			geometry.TitleText.Size = "t";
			geometry.TitleText.Color = "r";
			geometry.TitleText.Style = "b";
			// One closed path traced clockwise. Each DataSeries2 is a move or line to a point with
			// x in Address and y in DisplayText. Each CellTextStyle is an arc given as width
			// radius, height radius, start angle and sweep angle.
			geometry.Entries = new List<SeriesEntry>();
			SeriesEntry path = new SeriesEntry();
			path.Items = new List<CloneableBase>();
			// Starts at the bottom-left corner, (0, 400) in the example.
			DataSeries2 moveTo = new DataSeries2();
			moveTo.Range = PathSegmentType.PathMove;
			LinkTarget movePoint = new LinkTarget();
			movePoint.Address = "l";
			movePoint.DisplayText = "b";
			moveTo.Values.Add(movePoint);
			path.Items.Add(moveTo);
			DataSeries2 line1 = new DataSeries2();
			line1.Range = PathSegmentType.PathLine;
			LinkTarget line1Point = new LinkTarget();
			line1Point.Address = "l";
			line1Point.DisplayText = "bd";
			line1.Values.Add(line1Point);
			path.Items.Add(line1);
			// Outer bottom-left-to-top bend with radius bd. It starts at 180° (cd2) and sweeps
			// 90°, ending at (175, 0) in the example.
			CellTextStyle arc1 = new CellTextStyle();
			arc1.FontName = "bd";
			arc1.FontSize = "bd";
			arc1.FontColor = "cd2";
			arc1.FontStyle = "cd4";
			path.Items.Add(arc1);
			DataSeries2 line2 = new DataSeries2();
			line2.Range = PathSegmentType.PathLine;
			LinkTarget line2Point = new LinkTarget();
			line2Point.Address = "x4";
			line2Point.DisplayText = "t";
			line2.Values.Add(line2Point);
			path.Items.Add(line2);
			// Outer top-right bend with the same radius, from 270° through 90°. It ends at (750,
			// 175), directly above the right end of the arrowhead base.
			CellTextStyle arc2 = new CellTextStyle();
			arc2.FontName = "bd";
			arc2.FontSize = "bd";
			arc2.FontColor = "3cd4";
			arc2.FontStyle = "cd4";
			path.Items.Add(arc2);
			// Drops to the arrowhead base at (750, 200), goes out to the right head corner (800,
			// 200), down to the tip (700, 300), and back up to the left head corner (600, 200).
			DataSeries2 line3 = new DataSeries2();
			line3.Range = PathSegmentType.PathLine;
			LinkTarget line3Point = new LinkTarget();
			line3Point.Address = "x9";
			line3Point.DisplayText = "y4";
			line3.Values.Add(line3Point);
			path.Items.Add(line3);
			DataSeries2 line4 = new DataSeries2();
			line4.Range = PathSegmentType.PathLine;
			LinkTarget line4Point = new LinkTarget();
			line4Point.Address = "r";
			line4Point.DisplayText = "y4";
			line4.Values.Add(line4Point);
			path.Items.Add(line4);
			DataSeries2 line5 = new DataSeries2();
			line5.Range = PathSegmentType.PathLine;
			LinkTarget line5Point = new LinkTarget();
			line5Point.Address = "x8";
			line5Point.DisplayText = "y5";
			line5.Values.Add(line5Point);
			path.Items.Add(line5);
			DataSeries2 line6 = new DataSeries2();
			line6.Range = PathSegmentType.PathLine;
			LinkTarget line6Point = new LinkTarget();
			line6Point.Address = "x6";
			line6Point.DisplayText = "y4";
			line6.Values.Add(line6Point);
			path.Items.Add(line6);
			// Steps right to the inner shaft edge (650, 200), then up to (650, 175). The guide x3
			// is used there as a y-coordinate.
			DataSeries2 line7 = new DataSeries2();
			line7.Range = PathSegmentType.PathLine;
			LinkTarget line7Point = new LinkTarget();
			line7Point.Address = "x7";
			line7Point.DisplayText = "y4";
			line7.Values.Add(line7Point);
			path.Items.Add(line7);
			DataSeries2 line8 = new DataSeries2();
			line8.Range = PathSegmentType.PathLine;
			LinkTarget line8Point = new LinkTarget();
			line8Point.Address = "x7";
			line8Point.DisplayText = "x3";
			line8.Values.Add(line8Point);
			path.Items.Add(line8);
			// Inner right bend with radius bd2. It sweeps -90°, which is counter-clockwise, from
			// 0°, ending at (575, 100).
			CellTextStyle arc3 = new CellTextStyle();
			arc3.FontName = "bd2";
			arc3.FontSize = "bd2";
			arc3.FontColor = "0";
			arc3.FontStyle = "-5400000";
			path.Items.Add(arc3);
			DataSeries2 line9 = new DataSeries2();
			line9.Range = PathSegmentType.PathLine;
			LinkTarget line9Point = new LinkTarget();
			line9Point.Address = "x3";
			line9Point.DisplayText = "th";
			line9.Values.Add(line9Point);
			path.Items.Add(line9);
			// Inner left bend. It starts at 270° and sweeps -90°, from (175, 100) to (100, 175).
			CellTextStyle arc4 = new CellTextStyle();
			arc4.FontName = "bd2";
			arc4.FontSize = "bd2";
			arc4.FontColor = "3cd4";
			arc4.FontStyle = "-5400000";
			path.Items.Add(arc4);
			// Returns down the inside of the left shaft to (100, 400) on the bottom edge.
			DataSeries2 line10 = new DataSeries2();
			line10.Range = PathSegmentType.PathLine;
			LinkTarget line10Point = new LinkTarget();
			line10Point.Address = "th";
			line10Point.DisplayText = "b";
			line10.Values.Add(line10Point);
			path.Items.Add(line10);
			// Closes the path back to the starting move point.
			OptionalExtension close = new OptionalExtension();
			path.Items.Add(close);
			geometry.Entries.Add(path);
			return geometry;
		}
        
    }
}
