/*
 * Builds four shape geometry descriptions, each returned as a new ChartModel with the same four
 * parts. SecondaryItems holds named formula strings: the first token is an operator and the later
 * tokens are numbers or other names. LegendDetails holds named point pairs, and TitleText holds
 * four names. Entries holds one path that starts with a move segment, continues with line
 * segments, CellTextStyle items or both, and ends with an OptionalExtension. The methods share no
 * state, and every call builds a new object graph, so editing one result does not affect another.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Produces a path that starts at (l, ssd6) and places a CellTextStyle after each of its
		/// four segments. Its line endpoints x2 and y2 and its TitleText names come from the
		/// formulas listed first.
		/// </summary>
		private ChartModel CreateGuideDrivenGeometry()
		{
			ChartModel fng = new ChartModel();
			fng.SecondaryItems = new NameValueList();
			// Later formulas use names defined earlier in the list: ir and ib both refer to il.
			// Keep this order if you add or reorder entries.
			fng.SecondaryItems.Items = new List<NameValuePair>
			{
				new NameValuePair
				{
					Name = "x2",
					Value = "+- r 0 ssd6"
				},
				new NameValuePair
				{
					Name = "y2",
					Value = "+- b 0 ssd6"
				},
				new NameValuePair
				{
					Name = "il",
					Value = "*/ ssd6 29289 100000"
				},
				new NameValuePair
				{
					Name = "ir",
					Value = "+- r 0 il"
				},
				new NameValuePair
				{
					Name = "ib",
					Value = "+- b 0 il"
				}
			};
			// Each LegendDetails name comes from the set 3cd4, cd2, cd4 and 0. The path's
			// CellTextStyle FontColor values reuse the same names.
			fng.LegendDetails = new StyleSet();
			fng.LegendDetails.LinkedStyles = new List<LinkedStyle>
			{
				new LinkedStyle
				{
					// In every pair, Address takes a name from l, r or hc, and DisplayText takes
					// one from t, b or vc.
					Name = "3cd4",
					Link = new LinkTarget { Address = "hc", DisplayText = "t" }
				},
				new LinkedStyle
				{
					Name = "cd2",
					Link = new LinkTarget { Address = "l", DisplayText = "vc" }
				},
				new LinkedStyle
				{
					Name = "cd4",
					Link = new LinkTarget { Address = "hc", DisplayText = "b" }
				},
				new LinkedStyle
				{
					Name = "0",
					Link = new LinkTarget { Address = "r", DisplayText = "vc" }
				}
			};
			// Family, Size, Color and Style receive il, il, ir and ib, so they follow the formulas
			// above. If you change ssd6 handling there, these values move too.
			fng.TitleText = new FontSettings();
			fng.TitleText.Family = "il";
			fng.TitleText.Size = "il";
			fng.TitleText.Color = "ir";
			fng.TitleText.Style = "ib";
			fng.Entries = new List<SeriesEntry>
			{
				new SeriesEntry
				{
					// Segment order is move, then three lines, with a CellTextStyle after each
					// segment. Every CellTextStyle repeats ssd6 for FontName and FontSize and
					// changes only FontColor, stepping through cd2, 3cd4, 0 and cd4.
					Items = new List<CloneableBase>
					{
						new DataSeries2
						{
							// Only the first DataSeries2 uses PathMove. Every later one uses
							// PathLine and continues from the previous point.
							Range = PathSegmentType.PathMove,
							Values = 
							{
								new LinkTarget { Address = "l", DisplayText = "ssd6" }
							}
						},
						new CellTextStyle
						{
							FontName = "ssd6",
							FontSize = "ssd6",
							FontColor = "cd2",
							FontStyle = "cd4"
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "x2", DisplayText = "t" }
							}
						},
						new CellTextStyle
						{
							FontName = "ssd6",
							FontSize = "ssd6",
							FontColor = "3cd4",
							FontStyle = "cd4"
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "r", DisplayText = "y2" }
							}
						},
						new CellTextStyle
						{
							FontName = "ssd6",
							FontSize = "ssd6",
							FontColor = "0",
							FontStyle = "cd4"
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "ssd6", DisplayText = "b" }
							}
						},
						new CellTextStyle
						{
							FontName = "ssd6",
							FontSize = "ssd6",
							FontColor = "cd4",
							FontStyle = "cd4"
						},
						new OptionalExtension()
					}
				}
			};
			return fng;
		}
		/// <summary>
		/// Builds a six-point outline on a 2-by-2 grid of numeric literals, plus two formulas that
		/// scale the shape's size by three quarters.
		/// </summary>
		private ChartModel CreateCornerGeometry()
		{
			ChartModel fng = new ChartModel();
			fng.SecondaryItems = new NameValueList();
			fng.SecondaryItems.Items = new List<NameValuePair>
			{
				new NameValuePair
				{
					Name = "ir",
					Value = "*/ w 3 4"
				},
				new NameValuePair
				{
					Name = "ib",
					Value = "*/ h 3 4"
				}
			};
			fng.LegendDetails = new StyleSet();
			fng.LegendDetails.LinkedStyles = new List<LinkedStyle>
			{
				new LinkedStyle
				{
					// Names may repeat here: 3cd4 appears twice, with different points.
					Name = "3cd4",
					Link = new LinkTarget { Address = "hc", DisplayText = "t" }
				},
				new LinkedStyle
				{
					Name = "3cd4",
					Link = new LinkTarget { Address = "hc", DisplayText = "vc" }
				},
				new LinkedStyle
				{
					Name = "cd4",
					Link = new LinkTarget { Address = "hc", DisplayText = "b" }
				}
			};
			fng.TitleText = new FontSettings();
			// TitleText combines the names wd4 and hd4 with the two formulas above, ir and ib.
			fng.TitleText.Family = "wd4";
			fng.TitleText.Size = "hd4";
			fng.TitleText.Color = "ir";
			fng.TitleText.Style = "ib";
			fng.Entries = new List<SeriesEntry>
			{
				new SeriesEntry
				{
					// Offset and Length are both 2L. The path points below use only the literals
					// 0, 1 and 2.
					Offset = 2L,
					Length = 2L,
					Items = new List<CloneableBase>
					{
						new DataSeries2
						{
							// The path visits (0,0), (2,0), (1,1), (2,2), (0,2) and back to (1,1),
							// so it crosses the grid centre twice.
							Range = PathSegmentType.PathMove,
							Values = 
							{
								new LinkTarget { Address = "0", DisplayText = "0" }
							}
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "2", DisplayText = "0" }
							}
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "1", DisplayText = "1" }
							}
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "2", DisplayText = "2" }
							}
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "0", DisplayText = "2" }
							}
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "1", DisplayText = "1" }
							}
						},
						new OptionalExtension()
					}
				}
			};
			return fng;
		}
		/// <summary>
		/// Derives four offsets from the centre using trigonometric formulas, then draws a path
		/// made of a single move followed only by CellTextStyle items.
		/// </summary>
		private ChartModel CreateRotatedArcGeometry()
		{
			ChartModel fng = new ChartModel();
			fng.SecondaryItems = new NameValueList();
			fng.SecondaryItems.Items = new List<NameValuePair>
			{
				new NameValuePair
				{
					// "cos a b" multiplies a by the cosine of angle b, and "sin" does the same
					// with the sine. Both use the same angle argument 2700000. The +- formulas
					// then place il and ir at hc minus and plus idx: with hc = 500 and idx = 300,
					// il = 200 and ir = 800.
					Name = "idx",
					Value = "cos wd2 2700000"
				},
				new NameValuePair
				{
					Name = "idy",
					Value = "sin hd2 2700000"
				},
				new NameValuePair
				{
					Name = "il",
					Value = "+- hc 0 idx"
				},
				new NameValuePair
				{
					Name = "ir",
					Value = "+- hc idx 0"
				},
				new NameValuePair
				{
					Name = "it",
					Value = "+- vc 0 idy"
				},
				new NameValuePair
				{
					Name = "ib",
					Value = "+- vc idy 0"
				}
			};
			fng.LegendDetails = new StyleSet();
			fng.LegendDetails.LinkedStyles = new List<LinkedStyle>
			{
				new LinkedStyle
				{
					// Eight pairs combine hc, l, r, il and ir with t, vc, it and ib. The pairs
					// whose Address is il or ir reuse the offsets computed above.
					Name = "3cd4",
					Link = new LinkTarget { Address = "hc", DisplayText = "t" }
				},
				new LinkedStyle
				{
					Name = "3cd4",
					Link = new LinkTarget { Address = "il", DisplayText = "it" }
				},
				new LinkedStyle
				{
					Name = "cd2",
					Link = new LinkTarget { Address = "l", DisplayText = "vc" }
				},
				new LinkedStyle
				{
					Name = "cd4",
					Link = new LinkTarget { Address = "il", DisplayText = "ib" }
				},
				new LinkedStyle
				{
					Name = "cd4",
					Link = new LinkTarget { Address = "hc", DisplayText = "b" }
				},
				new LinkedStyle
				{
					Name = "cd4",
					Link = new LinkTarget { Address = "ir", DisplayText = "ib" }
				},
				new LinkedStyle
				{
					Name = "0",
					Link = new LinkTarget { Address = "r", DisplayText = "vc" }
				},
				new LinkedStyle
				{
					Name = "3cd4",
					Link = new LinkTarget { Address = "ir", DisplayText = "it" }
				}
			};
			// Family, Size, Color and Style receive il, it, ir and ib, all of which depend on idx
			// and idy.
			fng.TitleText = new FontSettings();
			fng.TitleText.Family = "il";
			fng.TitleText.Size = "it";
			fng.TitleText.Color = "ir";
			fng.TitleText.Style = "ib";
			fng.Entries = new List<SeriesEntry>
			{
				new SeriesEntry
				{
					Items = new List<CloneableBase>
					{
						new DataSeries2
						{
							// After this move there is no line segment. Four CellTextStyle items
							// with wd2 and hd2 follow, and their FontColor names run cd2, 3cd4, 0,
							// cd4.
							Range = PathSegmentType.PathMove,
							Values = 
							{
								new LinkTarget { Address = "l", DisplayText = "vc" }
							}
						},
						new CellTextStyle
						{
							FontName = "wd2",
							FontSize = "hd2",
							FontColor = "cd2",
							FontStyle = "cd4"
						},
						new CellTextStyle
						{
							FontName = "wd2",
							FontSize = "hd2",
							FontColor = "3cd4",
							FontStyle = "cd4"
						},
						new CellTextStyle
						{
							FontName = "wd2",
							FontSize = "hd2",
							FontColor = "0",
							FontStyle = "cd4"
						},
						new CellTextStyle
						{
							FontName = "wd2",
							FontSize = "hd2",
							FontColor = "cd4",
							FontStyle = "cd4"
						},
						new OptionalExtension()
					}
				}
			};
			return fng;
		}
		/// <summary>
		/// Builds a four-point outline on the same 2-by-2 literal grid as CreateCornerGeometry,
		/// with the same two three-quarter formulas.
		/// </summary>
		private ChartModel CreateFramedGeometry()
		{
			ChartModel fng = new ChartModel();
			fng.SecondaryItems = new NameValueList();
			fng.SecondaryItems.Items = new List<NameValuePair>
			{
				new NameValuePair
				{
					Name = "ir",
					Value = "*/ w 3 4"
				},
				new NameValuePair
				{
					Name = "ib",
					Value = "*/ h 3 4"
				}
			};
			fng.LegendDetails = new StyleSet();
			fng.LegendDetails.LinkedStyles = new List<LinkedStyle>
			{
				new LinkedStyle
				{
					Name = "3cd4",
					Link = new LinkTarget { Address = "hc", DisplayText = "t" }
				},
				new LinkedStyle
				{
					Name = "cd2",
					Link = new LinkTarget { Address = "l", DisplayText = "vc" }
				},
				new LinkedStyle
				{
					Name = "cd4",
					Link = new LinkTarget { Address = "hc", DisplayText = "b" }
				},
				new LinkedStyle
				{
					Name = "0",
					Link = new LinkTarget { Address = "r", DisplayText = "vc" }
				}
			};
			// Same TitleText names as CreateCornerGeometry, so wd4 and hd4 are paired with ir and
			// ib here too.
			fng.TitleText = new FontSettings();
			fng.TitleText.Family = "wd4";
			fng.TitleText.Size = "hd4";
			fng.TitleText.Color = "ir";
			fng.TitleText.Style = "ib";
			fng.Entries = new List<SeriesEntry>
			{
				new SeriesEntry
				{
					Offset = 2L,
					Length = 2L,
					Items = new List<CloneableBase>
					{
						new DataSeries2
						{
							// The points run (0,1), (1,0), (2,1), (1,2). Each one is the midpoint
							// of an edge of the 2-by-2 grid.
							Range = PathSegmentType.PathMove,
							Values = 
							{
								new LinkTarget { Address = "0", DisplayText = "1" }
							}
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "1", DisplayText = "0" }
							}
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "2", DisplayText = "1" }
							}
						},
						new DataSeries2
						{
							Range = PathSegmentType.PathLine,
							Values = 
							{
								new LinkTarget { Address = "1", DisplayText = "2" }
							}
						},
						new OptionalExtension()
					}
				}
			};
			return fng;
		}
	}
}
