namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
	internal partial class PresetGeometryFactory
	{
        /// <summary>
        /// Builds a four-adjust outline whose guides chain one into the next, so adj2 limits adj1
        /// and the computed bs limits adj4; reordering SecondaryItems would make a formula read a
        /// name before it is defined.
        /// </summary>
        private ChartModel CreateGeometryWithFourAdjustments2()
		{
			return new ChartModel
			{
				Items = new NameValueList
				{
					Items = new List<NameValuePair>
					{
						new NameValuePair
						{
							// Defaults are in the same 100000-based units that the guide formulas
							// later scale by ss.
							Name = "adj1",
							Value = "val 25000"
						},
						new NameValuePair
						{
							Name = "adj2",
							Value = "val 25000"
						},
						new NameValuePair
						{
							Name = "adj3",
							Value = "val 25000"
						},
						new NameValuePair
						{
							Name = "adj4",
							Value = "val 43750"
						}
					}
				},
				SecondaryItems = new NameValueList
				{
					Items = new List<NameValuePair>
					{
						new NameValuePair
						{
							// Traced for a 100 by 100 box with the defaults: a2 = 25000 and
							// maxAdj1 = 25000*2 = 50000, so a1 stays 25000. Then th = 25, aw2 =
							// 25, th2 = 12.5, dh2 = 12.5 and ah = 25.
							Name = "a2",
							Value = "pin 0 adj2 50000"
						},
						new NameValuePair
						{
							Name = "maxAdj1",
							Value = "*/ a2 2 1"
						},
						new NameValuePair
						{
							Name = "a1",
							Value = "pin 0 adj1 maxAdj1"
						},
						new NameValuePair
						{
							Name = "a3",
							Value = "pin 0 adj3 50000"
						},
						new NameValuePair
						{
							Name = "th",
							Value = "*/ ss a1 100000"
						},
						new NameValuePair
						{
							Name = "aw2",
							Value = "*/ ss a2 100000"
						},
						new NameValuePair
						{
							Name = "th2",
							Value = "*/ th 1 2"
						},
						new NameValuePair
						{
							Name = "dh2",
							Value = "+- aw2 0 th2"
						},
						new NameValuePair
						{
							Name = "ah",
							Value = "*/ ss a3 100000"
						},
						new NameValuePair
						{
							Name = "bw",
							Value = "+- r 0 ah"
						},
						new NameValuePair
						{
							Name = "bh",
							Value = "+- b 0 dh2"
						},
						new NameValuePair
						{
							Name = "bs",
							Value = "min bw bh"
						},
						new NameValuePair
						{
							Name = "maxAdj4",
							Value = "*/ 100000 bs ss"
						},
						new NameValuePair
						{
							Name = "a4",
							Value = "pin 0 adj4 maxAdj4"
						},
						new NameValuePair
						{
							Name = "bd",
							Value = "*/ ss a4 100000"
						},
						new NameValuePair
						{
							Name = "bd3",
							Value = "+- bd 0 th"
						},
						new NameValuePair
						{
							Name = "bd2",
							Value = "max bd3 0"
						},
						new NameValuePair
						{
							Name = "x3",
							Value = "+- th bd2 0"
						},
						new NameValuePair
						{
							Name = "x4",
							Value = "+- r 0 ah"
						},
						new NameValuePair
						{
							Name = "y3",
							Value = "+- dh2 th 0"
						},
						new NameValuePair
						{
							Name = "y4",
							Value = "+- y3 dh2 0"
						},
						new NameValuePair
						{
							Name = "y5",
							Value = "+- dh2 bd 0"
						},
						new NameValuePair
						{
							Name = "y6",
							Value = "+- y3 bd2 0"
						}
					}
				},
				PlotDetails = new StyleList
				{
					TextStyles = new List<TextStyle>
					{
						new TextStyle
						{
							// Each entry pairs an adjust name with a lower bound, an upper bound
							// and a point built from guide names; here the upper bounds are the
							// computed maxAdj1 and maxAdj4, not constants.
							FontFamily = "adj1",
							FontSize = "0",
							FontColor = "maxAdj1",
							Link = new LinkTarget
							{
								Address = "th",
								DisplayText = "b"
							}
						},
						new TextStyle
						{
							FontStyle = "adj2",
							Alignment = "0",
							Spacing = "50000",
							Link = new LinkTarget
							{
								Address = "r",
								DisplayText = "y4"
							}
						},
						new TextStyle
						{
							FontFamily = "adj3",
							FontSize = "0",
							FontColor = "50000",
							Link = new LinkTarget
							{
								Address = "x4",
								DisplayText = "t"
							}
						},
						new TextStyle
						{
							FontFamily = "adj4",
							FontSize = "0",
							FontColor = "maxAdj4",
							Link = new LinkTarget
							{
								Address = "bd",
								DisplayText = "t"
							}
						}
					},
					ParagraphStyles = new List<ParagraphStyle>()
				},
				LegendDetails = new StyleSet
				{
					LinkedStyles = new List<LinkedStyle>
					{
						new LinkedStyle
						{
							// Four named entries, each tied to a point; two of them share the name
							// cd4 and are still kept as separate list items.
							Name = "3cd4",
							Link = new LinkTarget
							{
								Address = "x4",
								DisplayText = "t"
							}
						},
						new LinkedStyle
						{
							Name = "cd4",
							Link = new LinkTarget
							{
								Address = "x4",
								DisplayText = "y4"
							}
						},
						new LinkedStyle
						{
							Name = "cd4",
							Link = new LinkTarget
							{
								Address = "th2",
								DisplayText = "b"
							}
						},
						new LinkedStyle
						{
							Name = "0",
							Link = new LinkTarget
							{
								Address = "r",
								DisplayText = "aw2"
							}
						}
					}
				},
				TitleText = new FontSettings
				{
					Family = "l",
					Size = "t",
					Color = "r",
					Style = "b"
				},
				Entries = new List<SeriesEntry>
				{
					new SeriesEntry
					{
						// Steps run in list order, starting at the bottom-left corner and climbing
						// the left edge to y5.
						Items = new List<CloneableBase>
						{
							new DataSeries2
							{
								Range = PathSegmentType.PathMove,
								Values = 
								{
									new LinkTarget
									{
										Address = "l",
										DisplayText = "b"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										Address = "l",
										DisplayText = "y5"
									}
								}
							},
							new CellTextStyle
							{
								FontName = "bd",
								FontSize = "bd",
								FontColor = "cd2",
								FontStyle = "cd4"
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										// From here the outline reaches the top point (x4, t), the
										// tip at (r, aw2) and back in to (x4, y4). In the trace
										// these are (75, 0), (100, 25) and (75, 50).
										Address = "x4",
										DisplayText = "dh2"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										Address = "x4",
										DisplayText = "t"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										Address = "r",
										DisplayText = "aw2"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										Address = "x4",
										DisplayText = "y4"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										Address = "x4",
										DisplayText = "y3"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										// The step below uses bd2 for both radii and a negative
										// last value, so it turns the opposite way from the
										// earlier step.
										Address = "x3",
										DisplayText = "y3"
									}
								}
							},
							new CellTextStyle
							{
								FontName = "bd2",
								FontSize = "bd2",
								FontColor = "3cd4",
								FontStyle = "-5400000"
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										// The outline finishes at (th, b), which is (25, 100) in
										// the trace. The OptionalExtension after it carries no
										// point of its own.
										Address = "th",
										DisplayText = "b"
									}
								}
							},
							new OptionalExtension()
						}
					}
				}
			};
		}

		/// <summary>
		/// Builds an outline with no adjusts and no guide formulas: an open path across the top
		/// edge and down the right edge.
		/// </summary>
		private ChartModel CreateGeometryWithNoAdjustments()
		{
			return new ChartModel
			{
				TitleText = new FontSettings
				{
					Family = "l",
					Size = "t",
					Color = "r",
					Style = "b"
				},
				Entries = new List<SeriesEntry>
				{
					new SeriesEntry
					{
						// Enum.Parse is case-sensitive and runs on every call; it throws if
						// ColorModification has no member spelled none. The four-adjust builder
						// leaves Kind at its default instead.
						Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none"),
						Items = new List<CloneableBase>
						{
							new DataSeries2
							{
								Range = PathSegmentType.PathMove,
								Values = 
								{
									new LinkTarget
									{
										Address = "l",
										DisplayText = "t"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										Address = "r",
										DisplayText = "t"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										Address = "r",
										DisplayText = "b"
									}
								}
							}
						}
					}
				}
			};
		}

		/// <summary>
		/// Builds a three-segment outline whose vertical middle segment sits at a horizontal
		/// position set by a single adjust.
		/// </summary>
		private ChartModel CreateGeometryWithOneAdjustment()
		{
			return new ChartModel
			{
				Items = new NameValueList
				{
					Items = new List<NameValuePair>
					{
						new NameValuePair
						{
							Name = "adj1",
							Value = "val 50000"
						}
					}
				},
				SecondaryItems = new NameValueList
				{
					Items = new List<NameValuePair>
					{
						new NameValuePair
						{
							// x1 = w*adj1/100000, so the default 50000 puts the middle segment at
							// half the width, for example x1 = 100 when w = 200.
							Name = "x1",
							Value = "*/ w adj1 100000"
						}
					}
				},
				PlotDetails = new StyleList
				{
					TextStyles = new List<TextStyle>
					{
						new TextStyle
						{
							// The bounds are the extremes of a signed 32-bit range, so adj1 is
							// effectively unlimited. x1 can therefore fall left of l or right of
							// r.
							FontFamily = "adj1",
							FontSize = "-2147483647",
							FontColor = "2147483647",
							Link = new LinkTarget
							{
								Address = "x1",
								DisplayText = "vc"
							}
						}
					},
					ParagraphStyles = new List<ParagraphStyle>()
				},
				TitleText = new FontSettings
				{
					Family = "l",
					Size = "t",
					Color = "r",
					Style = "b"
				},
				Entries = new List<SeriesEntry>
				{
					new SeriesEntry
					{
						Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none"),
						Items = new List<CloneableBase>
						{
							new DataSeries2
							{
								// The path runs from the top-left corner to (x1, t), then down to
								// (x1, b) and along to the bottom-right corner, with no closing
								// step.
								Range = PathSegmentType.PathMove,
								Values = 
								{
									new LinkTarget
									{
										Address = "l",
										DisplayText = "t"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										Address = "x1",
										DisplayText = "t"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										Address = "x1",
										DisplayText = "b"
									}
								}
							},
							new DataSeries2
							{
								Range = PathSegmentType.PathLine,
								Values = 
								{
									new LinkTarget
									{
										Address = "r",
										DisplayText = "b"
									}
								}
							}
						}
					}
				}
			};
		}
	}
}
