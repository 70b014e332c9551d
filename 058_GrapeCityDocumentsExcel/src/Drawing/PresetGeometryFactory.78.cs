/*
 * Builds three preset shapes as ChartModel objects whose geometry is held as DrawingML shape-guide
 * formula strings, not numbers, so the formulas are evaluated later against the shape box (l, t,
 * r, b, w, h, hc, vc, ss, wd2, hd2 and the cd angle guides). In each method, Items holds default
 * adjust values and SecondaryItems holds guides, each referring only to earlier guides or
 * built-ins. PlotDetails ties adjust names to bounds and points, LegendDetails lists angle-keyed
 * edge points, TitleText names four rectangle guides, and Entries holds a single path. Angles are
 * in 60000ths of a degree, so 21600000 is a full turn.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Describes a wedge: a curve on the ellipse of radii wd2,hd2 about hc,vc, from the stAng
		/// point through swAng, closed by a line to the centre.
		/// </summary>
		private ChartModel BuildArcGeometry2()
		{
			var model = new ChartModel();
			model.Items = new NameValueList
			{
				Items = new List<NameValuePair>
				{
					new NameValuePair { Name = "adj1", Value = "val 0" },
					new NameValuePair { Name = "adj2", Value = "val 16200000" },
				}
			};
			// The cat2/sat2 pairs scale wd2 along atan2(wt, ht) to give ellipse points at stAng
			// (x1,y1) and enAng (x2,y2). sw1 is enAng minus stAng, and ?: keeps it when positive,
			// else takes sw2 = sw1 + 21600000. With the defaults 0 and 16200000, swAng is
			// 16200000. With stAng 16200000 and enAng 0, sw1 is -16200000 and swAng becomes
			// 5400000. Equal angles give a full 21600000 sweep.
			model.SecondaryItems = new NameValueList
			{
				Items = new List<NameValuePair>
				{
					new NameValuePair { Name = "stAng", Value = "pin 0 adj1 21599999" },
					new NameValuePair { Name = "enAng", Value = "pin 0 adj2 21599999" },
					new NameValuePair { Name = "sw1", Value = "+- enAng 0 stAng" },
					new NameValuePair { Name = "sw2", Value = "+- sw1 21600000 0" },
					new NameValuePair { Name = "swAng", Value = "?: sw1 sw1 sw2" },
					new NameValuePair { Name = "wt1", Value = "sin wd2 stAng" },
					new NameValuePair { Name = "ht1", Value = "cos hd2 stAng" },
					new NameValuePair { Name = "dx1", Value = "cat2 wd2 ht1 wt1" },
					new NameValuePair { Name = "dy1", Value = "sat2 hd2 ht1 wt1" },
					new NameValuePair { Name = "x1", Value = "+- hc dx1 0" },
					new NameValuePair { Name = "y1", Value = "+- vc dy1 0" },
					new NameValuePair { Name = "wt2", Value = "sin wd2 enAng" },
					new NameValuePair { Name = "ht2", Value = "cos hd2 enAng" },
					new NameValuePair { Name = "dx2", Value = "cat2 wd2 ht2 wt2" },
					new NameValuePair { Name = "dy2", Value = "sat2 hd2 ht2 wt2" },
					new NameValuePair { Name = "x2", Value = "+- hc dx2 0" },
					new NameValuePair { Name = "y2", Value = "+- vc dy2 0" },
					new NameValuePair { Name = "idx", Value = "cos wd2 2700000" },
					new NameValuePair { Name = "idy", Value = "sin hd2 2700000" },
					new NameValuePair { Name = "il", Value = "+- hc 0 idx" },
					new NameValuePair { Name = "ir", Value = "+- hc idx 0" },
					new NameValuePair { Name = "it", Value = "+- vc 0 idy" },
					new NameValuePair { Name = "ib", Value = "+- vc idy 0" },
				}
			};
			// Each entry pairs an adjust name with 0 and 21599999, the same bounds its pin guide
			// uses, and with the ellipse point that angle produces.
			model.PlotDetails = new StyleList
			{
				TextStyles = new List<TextStyle>(),
				ParagraphStyles = new List<ParagraphStyle>
				{
					new ParagraphStyle
					{
						FontStyle = "adj1",
						Alignment = "0",
						Spacing = "21599999",
						Link = new LinkTarget { Address = "x1", DisplayText = "y1" }
					},
					new ParagraphStyle
					{
						FontStyle = "adj2",
						Alignment = "0",
						Spacing = "21599999",
						Link = new LinkTarget { Address = "x2", DisplayText = "y2" }
					},
				}
			};
			// Keys 0, cd4, cd2 and 3cd4 mark the right middle, bottom centre, left middle and top
			// centre of the box.
			model.LegendDetails = new StyleSet
			{
				LinkedStyles = new List<LinkedStyle>
				{
					new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "vc" } },
					new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "hc", DisplayText = "b" } },
					new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "vc" } },
					new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "hc", DisplayText = "t" } },
				}
			};
			// il, it, ir, ib come from the 2700000 projections of wd2 and hd2, so the rectangle
			// sits inside the ellipse.
			model.TitleText = new FontSettings { Family = "il", Size = "it", Color = "ir", Style = "ib" };

			var moveTo = new DataSeries2 { Range = PathSegmentType.PathMove };
			moveTo.Values.Add(new LinkTarget { Address = "x1", DisplayText = "y1" });
			var lineTo = new DataSeries2 { Range = PathSegmentType.PathLine };
			lineTo.Values.Add(new LinkTarget { Address = "hc", DisplayText = "vc" });

			// Order matters: the curve item continues from the point set by moveTo, and lineTo
			// then runs from the curve's end point to hc,vc.
			var path = new SeriesEntry
			{
				Items = new List<CloneableBase>
				{
					moveTo,
					new CellTextStyle { FontName = "wd2", FontSize = "hd2", FontColor = "stAng", FontStyle = "swAng" },
					lineTo,
					new OptionalExtension(),
				}
			};
			model.Entries = new List<SeriesEntry> { path };
			return model;
		}

		private ChartModel BuildEllipseArcGeometry()
		{
			var model = new ChartModel();
			// 13500000 lies in the quadrant where both cos and sin are negative. So x1,y1 lies up
			// and left of r,b, at about 0.707 of w and h.
			model.SecondaryItems = new NameValueList
			{
				Items = new List<NameValuePair>
				{
					new NameValuePair { Name = "g1", Value = "cos w 13500000" },
					new NameValuePair { Name = "g2", Value = "sin h 13500000" },
					new NameValuePair { Name = "x1", Value = "+- r g1 0" },
					new NameValuePair { Name = "y1", Value = "+- b g2 0" },
				}
			};
			model.LegendDetails = new StyleSet
			{
				LinkedStyles = new List<LinkedStyle>
				{
					new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "vc" } },
					new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "hc", DisplayText = "b" } },
				}
			};
			// The rectangle runs from the 13500000 point on the curve to the bottom-right corner.
			model.TitleText = new FontSettings { Family = "x1", Size = "y1", Color = "r", Style = "b" };

			var moveTo = new DataSeries2 { Range = PathSegmentType.PathMove };
			moveTo.Values.Add(new LinkTarget { Address = "l", DisplayText = "b" });
			var lineTo = new DataSeries2 { Range = PathSegmentType.PathLine };
			lineTo.Values.Add(new LinkTarget { Address = "r", DisplayText = "b" });

			// Read as a curve from l,b with radii w,h, start angle cd2 and sweep cd4, its centre
			// falls at r,b and it ends at r,t. The line then drops back to r,b.
			var path = new SeriesEntry
			{
				Items = new List<CloneableBase>
				{
					moveTo,
					new CellTextStyle { FontName = "w", FontSize = "h", FontColor = "cd2", FontStyle = "cd4" },
					lineTo,
					new OptionalExtension(),
				}
			};
			model.Entries = new List<SeriesEntry> { path };
			return model;
		}

		private ChartModel BuildDiagonalCornerGeometry()
		{
			var model = new ChartModel();
			model.Items = new NameValueList
			{
				Items = new List<NameValuePair>
				{
					new NameValuePair { Name = "adj", Value = "val 16667" },
				}
			};
			// With the default adj of 16667, a is 16667 and x1 is ss*16667/100000, about a sixth
			// of the shorter side. For ss = 600, x1 is about 100 and il is about 70.7, since it
			// scales x1 by 70711/100000.
			model.SecondaryItems = new NameValueList
			{
				Items = new List<NameValuePair>
				{
					new NameValuePair { Name = "a", Value = "pin 0 adj 50000" },
					new NameValuePair { Name = "x1", Value = "*/ ss a 100000" },
					new NameValuePair { Name = "x2", Value = "+- r 0 x1" },
					new NameValuePair { Name = "y2", Value = "+- b 0 x1" },
					new NameValuePair { Name = "il", Value = "*/ x1 70711 100000" },
					new NameValuePair { Name = "ir", Value = "+- r 0 il" },
					new NameValuePair { Name = "ib", Value = "+- b 0 il" },
				}
			};
			// Links adj to the same 0 to 50000 bounds as its pin guide, at the point x1 on the top
			// edge.
			model.PlotDetails = new StyleList
			{
				TextStyles = new List<TextStyle>
				{
					new TextStyle
					{
						FontFamily = "adj",
						FontSize = "0",
						FontColor = "50000",
						Link = new LinkTarget { Address = "x1", DisplayText = "t" }
					},
				},
				ParagraphStyles = new List<ParagraphStyle>()
			};
			model.LegendDetails = new StyleSet
			{
				LinkedStyles = new List<LinkedStyle>
				{
					new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "hc", DisplayText = "t" } },
					new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "vc" } },
					new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "hc", DisplayText = "b" } },
					new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "vc" } },
				}
			};
			// il serves as both the left and the top inset; right and bottom are inset by il from
			// r and b.
			model.TitleText = new FontSettings { Family = "il", Size = "il", Color = "ir", Style = "ib" };

			var moveTo = new DataSeries2 { Range = PathSegmentType.PathMove };
			moveTo.Values.Add(new LinkTarget { Address = "l", DisplayText = "x1" });
			var topLine = new DataSeries2 { Range = PathSegmentType.PathLine };
			topLine.Values.Add(new LinkTarget { Address = "x2", DisplayText = "t" });
			var rightLine = new DataSeries2 { Range = PathSegmentType.PathLine };
			rightLine.Values.Add(new LinkTarget { Address = "r", DisplayText = "y2" });
			var bottomLine = new DataSeries2 { Range = PathSegmentType.PathLine };
			bottomLine.Values.Add(new LinkTarget { Address = "x1", DisplayText = "b" });

			// Each curve has radius x1 and sweep -5400000. The first starts at l,x1 with start
			// angle cd4, so its centre is l,t and it ends at x1,t. The next three likewise end at
			// r,x1, at x2,b and at l,y2. Each corner is therefore cut by a concave quarter circle
			// centred on that corner, and il,il lies on the first of them.
			var path = new SeriesEntry
			{
				Items = new List<CloneableBase>
				{
					moveTo,
					new CellTextStyle { FontName = "x1", FontSize = "x1", FontColor = "cd4", FontStyle = "-5400000" },
					topLine,
					new CellTextStyle { FontName = "x1", FontSize = "x1", FontColor = "cd2", FontStyle = "-5400000" },
					rightLine,
					new CellTextStyle { FontName = "x1", FontSize = "x1", FontColor = "3cd4", FontStyle = "-5400000" },
					bottomLine,
					new CellTextStyle { FontName = "x1", FontSize = "x1", FontColor = "0", FontStyle = "-5400000" },
					new OptionalExtension(),
				}
			};
			model.Entries = new List<SeriesEntry> { path };
			return model;
		}
	}
}
