/*
 * Builds, as an in-memory object tree, an adjustable preset shape written in DrawingML-style guide
 * formulas. One adjust value feeds a chain of guides that become shape coordinates. Those
 * coordinates are used by a drag handle, four connection sites, a corner pair and a single path.
 * Local helpers turn name strings into the model objects. No values are computed here: the formula
 * text is stored as-is for evaluation elsewhere.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Returns a new object graph on each call, so callers may change the result without
		/// affecting later calls.
		/// </summary>
		private ChartModel CreateAdjustableGeometry4()
		{
			NameValuePair Pair(string name, string value)
			{
				var pair = new NameValuePair();
				pair.Name = name;
				pair.Value = value;
				return pair;
			}

			// Stores x in Address and y in DisplayText; both are guide or built-in names such as
			// "hc" or "vc", not numbers.
			LinkTarget Point(string x, string y)
			{
				var point = new LinkTarget();
				point.Address = x;
				point.DisplayText = y;
				return point;
			}

			// Each segment carries its kind in Range and exactly one point, which is enough for
			// both moves and lines.
			DataSeries2 Segment(PathSegmentType type, string x, string y)
			{
				var segment = new DataSeries2();
				segment.Range = type;
				segment.Values.Add(Point(x, y));
				return segment;
			}

			// The first argument is an angle expression such as "cd4", kept in Name next to the
			// site's point.
			LinkedStyle Connection(string angle, string x, string y)
			{
				var connection = new LinkedStyle();
				connection.Name = angle;
				connection.Link = Point(x, y);
				return connection;
			}

			var geometry = new ChartModel();
			geometry.Items = new NameValueList();
			geometry.Items.Items = new List<NameValuePair>();
			// The adjust value defaults to 25000 and is read by name ("adj") by the first guide
			// below.
			geometry.Items.Items.Add(Pair("adj", "val 25000"));

			geometry.SecondaryItems = new NameValueList();
			geometry.SecondaryItems.Items = new List<NameValuePair>();
			var guides = geometry.SecondaryItems.Items;
			// With the default adj of 25000, a = 25000 and g0 = 25000. A value of 60000 would be
			// clamped down to 46875, which keeps g0 at 3125 or more.
			guides.Add(Pair("a", "pin 12500 adj 46875"));
			guides.Add(Pair("g0", "+- 50000 0 a"));
			// The 30274/32768 and 12540/32768 ratios scale g0. For example, g1 = 25000*30274/32768
			// ≈ 23097 and g2 ≈ 9567.
			guides.Add(Pair("g1", "*/ g0 30274 32768"));
			guides.Add(Pair("g2", "*/ g0 12540 32768"));
			guides.Add(Pair("g3", "+- g1 50000 0"));
			guides.Add(Pair("g4", "+- g2 50000 0"));
			guides.Add(Pair("g5", "+- 50000 0 g1"));
			guides.Add(Pair("g6", "+- 50000 0 g2"));
			guides.Add(Pair("g7", "*/ g0 23170 32768"));
			guides.Add(Pair("g8", "+- 50000 g7 0"));
			guides.Add(Pair("g9", "+- 50000 0 g7"));
			// Example: g5 = 50000-23097 = 26903, g10 = 20177, g12 = 23839 and g15 = 79823. These
			// are then scaled to w or h below.
			guides.Add(Pair("g10", "*/ g5 3 4"));
			guides.Add(Pair("g11", "*/ g6 3 4"));
			guides.Add(Pair("g12", "+- g10 3662 0"));
			guides.Add(Pair("g13", "+- g11 3662 0"));
			guides.Add(Pair("g14", "+- g11 12500 0"));
			guides.Add(Pair("g15", "+- 100000 0 g10"));
			guides.Add(Pair("g16", "+- 100000 0 g12"));
			guides.Add(Pair("g17", "+- 100000 0 g13"));
			guides.Add(Pair("g18", "+- 100000 0 g14"));
			guides.Add(Pair("ox1", "*/ w 18436 21600"));
			guides.Add(Pair("oy1", "*/ h 3163 21600"));
			guides.Add(Pair("ox2", "*/ w 3163 21600"));
			guides.Add(Pair("oy2", "*/ h 18436 21600"));
			// Each x/y guide converts a 0..100000 fraction to shape units. For example, x10 =
			// w*20177/100000 ≈ 0.2w.
			guides.Add(Pair("x8", "*/ w g8 100000"));
			guides.Add(Pair("x9", "*/ w g9 100000"));
			guides.Add(Pair("x10", "*/ w g10 100000"));
			guides.Add(Pair("x12", "*/ w g12 100000"));
			guides.Add(Pair("x13", "*/ w g13 100000"));
			guides.Add(Pair("x14", "*/ w g14 100000"));
			guides.Add(Pair("x15", "*/ w g15 100000"));
			guides.Add(Pair("x16", "*/ w g16 100000"));
			guides.Add(Pair("x17", "*/ w g17 100000"));
			guides.Add(Pair("x18", "*/ w g18 100000"));
			guides.Add(Pair("x19", "*/ w a 100000"));
			// With the default adj, x19 = w/4 and wR = w/4. A path starting at x19 with radius wR
			// is therefore centred on hc.
			guides.Add(Pair("wR", "*/ w g0 100000"));
			guides.Add(Pair("hR", "*/ h g0 100000"));
			guides.Add(Pair("y8", "*/ h g8 100000"));
			guides.Add(Pair("y9", "*/ h g9 100000"));
			guides.Add(Pair("y10", "*/ h g10 100000"));
			guides.Add(Pair("y12", "*/ h g12 100000"));
			guides.Add(Pair("y13", "*/ h g13 100000"));
			guides.Add(Pair("y14", "*/ h g14 100000"));
			guides.Add(Pair("y15", "*/ h g15 100000"));
			guides.Add(Pair("y16", "*/ h g16 100000"));
			guides.Add(Pair("y17", "*/ h g17 100000"));
			guides.Add(Pair("y18", "*/ h g18 100000"));

			geometry.PlotDetails = new StyleList();
			geometry.PlotDetails.TextStyles = new List<TextStyle>();
			geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
			// The handle names the adjust guide and the same 12500..46875 bounds as the pin in
			// guide "a". It sits at (x19, vc), so it moves horizontally as adj changes.
			var handle = new TextStyle();
			handle.FontFamily = "adj";
			handle.FontSize = "12500";
			handle.FontColor = "46875";
			handle.Link = Point("x19", "vc");
			geometry.PlotDetails.TextStyles.Add(handle);

			geometry.LegendDetails = new StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			// Each connection site pairs an angle with a top, left, bottom or right midpoint.
			geometry.LegendDetails.LinkedStyles.Add(Connection("3cd4", "hc", "t"));
			geometry.LegendDetails.LinkedStyles.Add(Connection("cd2", "l", "vc"));
			geometry.LegendDetails.LinkedStyles.Add(Connection("cd4", "hc", "b"));
			geometry.LegendDetails.LinkedStyles.Add(Connection("0", "r", "vc"));

			geometry.TitleText = new FontSettings();
			// Holds x9,y9 and x8,y8. Since g9 = 50000-g7 and g8 = 50000+g7 with g7 ≥ 0, the first
			// corner is never right of or below the second.
			geometry.TitleText.Family = "x9";
			geometry.TitleText.Size = "y9";
			geometry.TitleText.Color = "x8";
			geometry.TitleText.Style = "y8";

			geometry.Entries = new List<SeriesEntry>();
			var path = new SeriesEntry();
			path.Items = new List<CloneableBase>();
			// Eight groups follow, each a move and two lines forming a three-point figure. Each
			// group is followed by an OptionalExtension item before the next move.
			path.Items.Add(Segment(PathSegmentType.PathMove, "r", "vc"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x15", "y18"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x15", "y14"));
			path.Items.Add(new OptionalExtension());
			path.Items.Add(Segment(PathSegmentType.PathMove, "ox1", "oy1"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x16", "y13"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x17", "y12"));
			path.Items.Add(new OptionalExtension());
			path.Items.Add(Segment(PathSegmentType.PathMove, "hc", "t"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x18", "y10"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x14", "y10"));
			path.Items.Add(new OptionalExtension());
			path.Items.Add(Segment(PathSegmentType.PathMove, "ox2", "oy1"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x13", "y12"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x12", "y13"));
			path.Items.Add(new OptionalExtension());
			path.Items.Add(Segment(PathSegmentType.PathMove, "l", "vc"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x10", "y14"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x10", "y18"));
			path.Items.Add(new OptionalExtension());
			path.Items.Add(Segment(PathSegmentType.PathMove, "ox2", "oy2"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x12", "y17"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x13", "y16"));
			path.Items.Add(new OptionalExtension());
			path.Items.Add(Segment(PathSegmentType.PathMove, "hc", "b"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x14", "y15"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x18", "y15"));
			path.Items.Add(new OptionalExtension());
			path.Items.Add(Segment(PathSegmentType.PathMove, "ox1", "oy2"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x17", "y16"));
			path.Items.Add(Segment(PathSegmentType.PathLine, "x16", "y17"));
			path.Items.Add(new OptionalExtension());
			// The final figure starts at the left edge of the circle, then adds an arc with radii
			// wR and hR. It starts at angle cd2 and sweeps 21600000, a full turn in 60000ths of a
			// degree.
			path.Items.Add(Segment(PathSegmentType.PathMove, "x19", "vc"));
			var arc = new CellTextStyle();
			arc.FontName = "wR";
			arc.FontSize = "hR";
			arc.FontColor = "cd2";
			arc.FontStyle = "21600000";
			path.Items.Add(arc);
			path.Items.Add(new OptionalExtension());
			geometry.Entries.Add(path);
			return geometry;
		}
	}
}
