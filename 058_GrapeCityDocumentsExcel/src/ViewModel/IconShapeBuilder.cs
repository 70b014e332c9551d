/*
 * Builds the small vector drawings shown for icon-set cells, one icon at a time, from an icon-set
 * kind, a position within the set and a bounding rectangle. CreateIcon maps the set to a row of
 * the static Styles table through GetStyleIndex, then hands the row number, the position and the
 * rectangle to one shape builder per icon family (arrows, circles, stars, flags, bars, boxes and
 * so on). Each builder sizes its geometry from the smaller side of the rectangle, builds freeform
 * paths in EMU coordinates or uses ready-made fill, stroke and scaled shapes, and colours them
 * from the matching IconStyle. The result is always a DrawingContainer, possibly empty, whose
 * elements are added in the order they should be painted, later elements on top. Styles is
 * read-only shared state, and its row order must match the numbers GetStyleIndex returns and the
 * cases in CreateIcon.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
#region Using Directives

using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;
using System.Numerics;

#endregion


	/// <summary>
	/// Stateless static helper: every builder takes the same (styleIndex, index, bounds) triple,
	/// where styleIndex is a row of Styles, index is the icon's position inside that row, and
	/// bounds is the cell area in points; coordinates are turned into EMU with
	/// FormulaUtil.PointsToEmu only where a freeform path is built.
	/// </summary>
	internal class IconShapeBuilder
	{
		/// <summary>
		/// One entry of the style table: up to three colour strings and a rotation in radians.
		/// Builders read only the members their family needs, so an entry's meaning depends on
		/// which builder consumes it.
		/// </summary>
		internal class IconStyle
		{
			/// <summary>
			/// Hex colour such as "#326f5b", passed to ExcelColor.ParseHexColor; most builders use
			/// it for outlines and frames.
			/// </summary>
			private string primaryColor;
			/// <summary>
			/// Usually one hex colour used for fills, but for the rating and box sets it holds four
			/// space-separated hex colours that CreateRating and CreateBoxes split and apply part
			/// by part.
			/// </summary>
			private string secondaryColor;
			/// <summary>
			/// Only CreateFramedLight and the three circled-symbol builders read this, and only
			/// style rows 6 and 8 fill it in; the other rows leave it empty.
			/// </summary>
			private string tertiaryColor;
			/// <summary>
			/// Rotation in radians. Builders that honour it convert it to degrees (value * 180 / π)
			/// and store it in a rotation handle; builders that do not read it ignore it.
			/// </summary>
			private double angle;

			public string PrimaryColor
			{
				get
				{
					return this.primaryColor;
				}
				set
				{
					this.primaryColor = value;
				}
			}

			public string SecondaryColor
			{
				get
				{
					return this.secondaryColor;
				}
				set
				{
					this.secondaryColor = value;
				}
			}

			public string TertiaryColor
			{
				get
				{
					return this.tertiaryColor;
				}
				set
				{
					this.tertiaryColor = value;
				}
			}

			public double Angle
			{
				get
				{
					return this.angle;
				}
				set
				{
					this.angle = value;
				}
			}
		}

		/// <summary>
		/// Outer list index is the style row returned by GetStyleIndex (0 to 19, twenty rows);
		/// inner list index is the icon position within the set, so a three-icon set has three
		/// entries. Reordering rows or entries changes which colour and angle each icon gets,
		/// because every builder indexes this table directly.
		/// </summary>
		private static readonly List<List<IconStyle>> Styles = new List<List<IconStyle>>()
		{
			// 3 Arrows
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 0, three arrows. CreateArrow reads this row in reverse (entry lastIndex
					// - index), so icon position 0 takes the last entry (angle 0) and position 2
					// takes the first (angle π, i.e. 180 degrees).
					PrimaryColor = "#326f5b",
					SecondaryColor = "#76a797",
					TertiaryColor = "",
					Angle = Math.PI
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = -Math.PI / 2.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 1 has the same reversed angles as row 0, with one grey pair of colours
					// for every entry.
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = Math.PI
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = -Math.PI / 2.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 2 is consumed by CreateTriangle: entry 0 draws the downward triangle,
					// entry 1 the dash and entry 2 the upward triangle; angles stay 0, so the dash
					// handle carries 0 degrees.
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#326f5b",
					SecondaryColor = "#76a797",
					TertiaryColor = "",
					Angle = Math.PI
				}
			},
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 3 is consumed by CreateStar, which picks an empty, half or full star by
					// position; the empty star uses fixed white and grey instead of this row's
					// colours.
					PrimaryColor = "#A4802b",
					SecondaryColor = "#FFFFFF",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 4 feeds CreateFlag: SecondaryColor fills the pennant and PrimaryColor
					// outlines it; the pole colour is fixed in the builder.
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#326f5b",
					SecondaryColor = "#76a797",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 5 feeds CreateCircle, which fills a circle with SecondaryColor and
					// outlines it with PrimaryColor, using the entry at the same position (no
					// reversal).
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#326f5b",
					SecondaryColor = "#76a797",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 6 is the only row besides row 8 with TertiaryColor set:
					// CreateFramedLight uses Primary for the frame and light outline, Secondary
					// for the square background and Tertiary for the light itself.
					PrimaryColor = "#303030",
					SecondaryColor = "#505050",
					TertiaryColor = "#d86344",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#303030",
					SecondaryColor = "#505050",
					TertiaryColor = "#eac282",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#303030",
					SecondaryColor = "#505050",
					TertiaryColor = "#76a797",
					Angle = 0.0
				}
			},
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 7 feeds CreateSign: entry 0 becomes a diamond, entry 1 a triangle and
					// entry 2 a circle, all using Primary for lines and Secondary for fills.
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#326f5b",
					SecondaryColor = "#76a797",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 8 feeds the circled symbols; 0.7853981633974483 is π/4, so entry 0 turns
					// its bars by 45 degrees and entry 2 by -45, while TertiaryColor paints the
					// bars drawn over the circle.
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "#ffffff",
					Angle = 0.7853981633974483
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "#ffffff",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#326f5b",
					SecondaryColor = "#76a797",
					TertiaryColor = "#ffffff",
					Angle = -0.7853981633974483
				}
			},

			// 3 Symbols 2
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 9 uses the same ±π/4 angles as row 8 but no tertiary colour, since
					// CreateCheckMark, CreateExclamation and CreateCross paint with Secondary and
					// Primary only.
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "",
					Angle = 0.7853981633974483
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#326f5b",
					SecondaryColor = "#76a797",
					TertiaryColor = "",
					Angle = -0.7853981633974483
				}
			},
			// 4 Arrows
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 10, four arrows; 2.356194490192345 is 3π/4, so after the reversal in
					// CreateArrow positions 0 to 3 get 0, -45, -135 and 180 degrees.
					PrimaryColor = "#326f5b",
					SecondaryColor = "#76a797",
					TertiaryColor = "",
					Angle = Math.PI
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = -2.356194490192345
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = -0.7853981633974483
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			// 4 Arrows Gray
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 11 repeats row 10's angles with a single grey colour pair.
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = Math.PI
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = -2.356194490192345
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = -0.7853981633974483
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			// 4 Red To Black
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 12 goes to CreateCircle, so each of the four entries is one plain circle
					// with its own fill and outline.
					PrimaryColor = "#353535",
					SecondaryColor = "#505050",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#808080",
					SecondaryColor = "#b1b1b1",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#b28578",
					SecondaryColor = "#edb9ab",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			// 4 Rating
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 13, four-part rating: PrimaryColor outlines every bar and the four
					// tokens of SecondaryColor fill the bars left to right, shortest first.
					PrimaryColor = "#727272",
					SecondaryColor = "#4d82b8 #b3b3b3 #b3b3b3 #b3b3b3",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#4d82b8 #4d82b8 #b3b3b3 #b3b3b3",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#4d82b8 #4d82b8 #4d82b8 #b3b3b3",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#4d82b8 #4d82b8 #4d82b8 #4d82b8",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			// 4 Traffic Lights
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 14 also goes to CreateCircle; positions map straight onto these four
					// entries.
					PrimaryColor = "#353535",
					SecondaryColor = "#505050",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#326f5b",
					SecondaryColor = "#76a797",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			// 5 Arrows
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 15, five arrows; after reversal positions 0 to 4 get 0, -45, -90, -135
					// and 180 degrees (-1.5707963267948966 is -π/2).
					PrimaryColor = "#326f5b",
					SecondaryColor = "#76a797",
					TertiaryColor = "",
					Angle = Math.PI
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = -2.356194490192345
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = -1.5707963267948966
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#A4802b",
					SecondaryColor = "#EAC282",
					TertiaryColor = "",
					Angle = -0.7853981633974483
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#9E381C",
					SecondaryColor = "#D86344",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			// 5 Arrows Gray
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 16 repeats row 15's angles with a single grey colour pair.
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = Math.PI
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = -2.356194490192345
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = -1.5707963267948966
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = -0.7853981633974483
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#646262",
					SecondaryColor = "#808080",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			// 5 Rating
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 17 is handled by CreateRating exactly like row 13 but has five entries,
					// the first with all four tokens equal.
					PrimaryColor = "#727272",
					SecondaryColor = "#b3b3b3 #b3b3b3 #b3b3b3 #b3b3b3",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#4d82b8 #b3b3b3 #b3b3b3 #b3b3b3",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#4d82b8 #4d82b8 #b3b3b3 #b3b3b3",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#4d82b8 #4d82b8 #4d82b8 #b3b3b3",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#4d82b8 #4d82b8 #4d82b8 #4d82b8",
					TertiaryColor = "",
					Angle = 0.0
				}
			},
			// 5 Quarters
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 18 feeds CreateQuarter, which uses only the two colours; the shape of
					// each entry is chosen by position, not by the angle stored here.
					PrimaryColor = "#505050",
					SecondaryColor = "#505050",
					TertiaryColor = "",
					Angle = 6.283185307179586
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#505050",
					SecondaryColor = "#505050",
					TertiaryColor = "",
					Angle = Math.PI / 2.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#505050",
					SecondaryColor = "#505050",
					TertiaryColor = "",
					Angle = Math.PI / 2.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#505050",
					SecondaryColor = "#505050",
					TertiaryColor = "",
					Angle = Math.PI
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#505050",
					SecondaryColor = "#505050",
					TertiaryColor = "",
					Angle = 6.283185307179586
				}
			},
			// 5 Boxes
			new List<IconShapeBuilder.IconStyle>()
			{
				new IconShapeBuilder.IconStyle()
				{
					// Row 19 feeds CreateBoxes: the four tokens colour a 2×2 grid in the order
					// top-left, top-right, bottom-left, bottom-right.
					PrimaryColor = "#727272",
					SecondaryColor = "#b3b3b3 #b3b3b3 #b3b3b3 #b3b3b3",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#b3b3b3 #b3b3b3 #4d82b8 #b3b3b3",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#b3b3b3 #b3b3b3 #4d82b8 #4d82b8",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#4d82b8 #b3b3b3 #4d82b8 #4d82b8",
					TertiaryColor = "",
					Angle = 0.0
				},
				new IconShapeBuilder.IconStyle()
				{
					PrimaryColor = "#727272",
					SecondaryColor = "#4d82b8 #4d82b8 #4d82b8 #4d82b8",
					TertiaryColor = "",
					Angle = 0.0
				}
			}
		};

		/// <summary>
		/// Maps an icon-set kind to its row in Styles by a chain of equality tests. The returned
		/// numbers must stay aligned with the row order of Styles and with the case labels in
		/// CreateIcon.
		/// </summary>
		private static int GetStyleIndex(IconSetType2 iconSet)
		{
			if (iconSet == IconSetType2.Icon3Arrows)
			{
				return 0;
			}

			if (iconSet == IconSetType2.Icon3ArrowsGray)
			{
				return 1;
			}

			if (iconSet == IconSetType2.Icon3Triangles)
			{
				return 2;
			}

			if (iconSet == IconSetType2.Icon3Stars)
			{
				return 3;
			}

			if (iconSet == IconSetType2.Icon3Flags)
			{
				return 4;
			}

			if (iconSet == IconSetType2.Icon3TrafficLights1)
			{
				return 5;
			}

			if (iconSet == IconSetType2.Icon3TrafficLights2)
			{
				return 6;
			}

			if (iconSet == IconSetType2.Icon3Signs)
			{
				return 7;
			}

			if (iconSet == IconSetType2.Icon3Symbols)
			{
				return 8;
			}

			if (iconSet == IconSetType2.Icon3Symbols2)
			{
				return 9;
			}

			if (iconSet == IconSetType2.Icon4Arrows)
			{
				return 10;
			}

			if (iconSet == IconSetType2.Icon4ArrowsGray)
			{
				return 11;
			}

			if (iconSet == IconSetType2.Icon4RedToBlack)
			{
				return 12;
			}

			if (iconSet == IconSetType2.Icon4Rating)
			{
				return 13;
			}

			if (iconSet == IconSetType2.Icon4TrafficLights)
			{
				return 14;
			}

			if (iconSet == IconSetType2.Icon5Arrows)
			{
				return 15;
			}

			if (iconSet == IconSetType2.Icon5ArrowsGray)
			{
				return 16;
			}

			if (iconSet == IconSetType2.Icon5Rating)
			{
				return 17;
			}

			if (iconSet == IconSetType2.Icon5Quarters)
			{
				return 18;
			}

			if (iconSet == IconSetType2.Icon5Boxes)
			{
				return 19;
			}

			// Any kind not listed above gets 20, a value with no Styles row and no case in
			// CreateIcon, so CreateIcon returns an empty container for it and Styles is never
			// indexed with 20.
			return 20;
		}

		/// <summary>
		/// Public entry point: returns the drawing for the icon at position index of the given set,
		/// placed in bounds. Position is not range-checked here; builders either ignore positions
		/// they do not recognise (returning an empty container) or index Styles with it, in which
		/// case List indexing throws ArgumentOutOfRangeException for a position outside the row.
		/// </summary>
		public static DrawingContainer CreateIcon(IconSetType2 iconSet, int index, DoubleRect bounds)
		{
			// Starts as an empty container so that a style number with no matching case (only 20
			// from GetStyleIndex) still returns a valid, empty drawing.
			DrawingContainer container = new DrawingContainer();

			int styleIndex = IconShapeBuilder.GetStyleIndex(iconSet);
			// Several rows share a builder: the six arrow rows, and the three circle rows 5, 12
			// and 14. The inline comments on each case name the set that row number stands for.
			switch (styleIndex)
			{
				// Rows 0, 1, 10, 11, 15 and 16 all route to CreateArrow; the stacked case labels
				// fall through to the single call below.
				case 0:
				// 3 Arrows
				case 1:
				// 3 Arrows Gray
				case 10:
				// 4 Arrows
				case 11:
				// 4 Arrows Gray
				case 15:
				// 5 Arrows
				case 16:
					// Only the arrow builder reverses the position, so a set's ascending positions
					// walk its Styles row from last to first.
					container = IconShapeBuilder.CreateArrow(styleIndex, index, bounds); // 5 Arrows Gray
					break;
				case 2:
					container = CreateTriangle(styleIndex, index, bounds); // 3 Triangles
					break;
				case 3:
					container = CreateStar(styleIndex, index, bounds); // 3 Stars
					break;
				// Rows 5, 12 and 14 share the plain two-colour circle; row 7 also reaches
				// CreateCircle through CreateSign for position 2.
				case 5:
				// 3 Traffic Lights 1
				case 12:
				// 4 Red to Black
				case 14:
					container = CreateCircle(styleIndex, index, bounds); // 4 Traffic Lights
					break;
				case 4:
					container = CreateFlag(styleIndex, index, bounds); // 3 Flags
					break;
				case 6:
					container = CreateFramedLight(styleIndex, index, bounds); // 3 Traffic Lights 2
					break;
				case 7:
					container = CreateSign(styleIndex, index, bounds); // 3 Signs
					break;
				case 8:
					container = CreateSymbol(styleIndex, index, bounds); // 3 Symbols
					break;
				case 9:
					container = CreateSymbol2(styleIndex, index, bounds); // 3 Symbols 2
					break;
				case 18:
					container = CreateQuarter(styleIndex, index, bounds); // 5 Quarters
					break;
				// Rows 13 and 17 differ only in how many entries they have; CreateRating always
				// draws four bars whatever the count.
				case 13:
				// 4 Rating
				case 17:
					container = CreateRating(styleIndex, index, bounds); // 5 Rating
					break;
				case 19:
					container = CreateBoxes(styleIndex, index, bounds); // 5 Boxes
					break;
			}

			return container;
		}

		/// <summary>
		/// Draws one arrow as a single ten-point freeform polygon pointing toward larger Y, then
		/// attaches a rotation handle taken from the style's Angle so the same outline serves every
		/// direction in a set.
		/// </summary>
		private static DrawingContainer CreateArrow(int styleIndex, int index, DoubleRect bounds)
		{
			DrawingContainer container = new DrawingContainer();
			// size is one 3.5th of the shorter side, so 3.5 × size equals that side. For a 14×14
			// cell size is 4, and the outline's offsets (1, 3, 5 and 7 points) come from the
			// multipliers below.
			double size = Math.Min(bounds.Width, bounds.Height) / 3.5;
			// Used to read the row back to front: position 0 reads the last entry and position
			// lastIndex reads the first. For a three-arrow set, position 0 reads entry 2 and
			// position 2 reads entry 0.
			int lastIndex = IconShapeBuilder.Styles[styleIndex].Count - 1;
			FreeformScaler shape = new FreeformScaler();
			shape.Host = bounds;
			shape.IsLocked = true;
			StubDrawingHost host = new StubDrawingHost();
			shape.Fill = new FillFormat(host, null, null, null);
			shape.Line = new LineFormatImpl(host, null, null);
			shape.Angle = 0.75;
			shape.Line.Solid();
			// Outline colour from the reversed entry; the fill set two lines below comes from the
			// same entry so both colours always match the chosen angle.
			shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][lastIndex - index].PrimaryColor));
			shape.Fill.Solid();
			shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][lastIndex - index].SecondaryColor));
			// 1.75 × size is half of 3.5 × size, so the centre lands in the middle of the square
			// whose side is the cell's shorter side. With size 4 the centre is 7 points in from
			// bounds.X and bounds.Y.
			double centerX =
				size * 1.75 + bounds.X;
			double centerY = size * 1.75 + bounds.Y;
			// The handle stores the angle in degrees (radians × 180 / π, e.g. -π/2 becomes -90),
			// an integer 0 and a point. The point's X is centreX - 0.25 × size, which is the
			// middle of the shaft drawn below (shaft runs from centreX - 0.75·size to centreX +
			// 0.25·size).
			Tuple<double, int, Vector2> item
				= new Tuple<double, int, Vector2>(IconShapeBuilder.Styles[styleIndex][lastIndex - index].Angle * 180.0 / 3.141592653589793, 0,
					new Vector2((float)(centerX - size * 0.25), (float)centerY));
			shape.Handles.Add(item);

			// Named offsets for the outline. With size 4 they are small 1, middle 3, wide 5 and
			// full 7, so the arrow spans from centreX - 7 to centreX + 5 horizontally and from
			// centreY - 7 to centreY + 7 vertically.
			double small = size * 0.25;
			double wide = size * 1.25;
			double middle = size * 0.75;
			double full = size * 1.75;
			ShapePath path = new ShapePath();
			path.Commands = new List<PathCommand>()
			{
				new PathPointCommand()
				{
					// Traced with size 4: shaft top-left (cx-3, cy-7), top-right (cx+1, cy-7),
					// down the shaft to (cx+1, cy+1), out to the right wing (cx+5, cy-3) and
					// (cx+5, cy+1), to the tip (cx-1, cy+7), the left wing (cx-7, cy+1) and (cx-7,
					// cy-3), back in to (cx-3, cy+1) and up to the start. The tip's X equals the
					// handle point's X.
					X = FormulaUtil.PointsToEmu(centerX - middle),
					Y = FormulaUtil.PointsToEmu(centerY - full),
					Kind = PathCommand2.MoveTo
				},
				new PathPointCommand()
				{
					X = FormulaUtil.PointsToEmu(centerX + small),
					Y = FormulaUtil.PointsToEmu(centerY - full),
					Kind = PathCommand2.LnTo
				},
				new PathPointCommand()
				{
					X = FormulaUtil.PointsToEmu(centerX + small),
					Y = FormulaUtil.PointsToEmu(centerY + small),
					Kind = PathCommand2.LnTo
				},
				new PathPointCommand()
				{
					X = FormulaUtil.PointsToEmu(centerX + wide),
					Y = FormulaUtil.PointsToEmu(centerY - middle),
					Kind = PathCommand2.LnTo
				},
				new PathPointCommand()
				{
					X = FormulaUtil.PointsToEmu(centerX + wide),
					Y = FormulaUtil.PointsToEmu(centerY + small),
					Kind = PathCommand2.LnTo
				},
				new PathPointCommand()
				{
					X = FormulaUtil.PointsToEmu(centerX - small),
					Y = FormulaUtil.PointsToEmu(centerY + full),
					Kind = PathCommand2.LnTo
				},
				new PathPointCommand()
				{
					X = FormulaUtil.PointsToEmu(centerX - full),
					Y = FormulaUtil.PointsToEmu(centerY + small),
					Kind = PathCommand2.LnTo
				},
				new PathPointCommand()
				{
					X = FormulaUtil.PointsToEmu(centerX - full),
					Y = FormulaUtil.PointsToEmu(centerY - middle),
					Kind = PathCommand2.LnTo
				},
				new PathPointCommand()
				{
					X = FormulaUtil.PointsToEmu(centerX - middle),
					Y = FormulaUtil.PointsToEmu(centerY + small),
					Kind = PathCommand2.LnTo
				},
				new PathPointCommand()
				{
					X = FormulaUtil.PointsToEmu(centerX - middle),
					Y = FormulaUtil.PointsToEmu(centerY - full),
					Kind = PathCommand2.LnTo
				},
				new PathCloseCommand()
				{
					Kind = PathCommand2.Close
				}
			};
			// Replaces the Paths list outright rather than adding to it, so the arrow has exactly
			// this one path.
			shape.Paths = new List<ShapePath>()
			{
				path
			};
			container.Elements.Add(shape);
			return container;
		}

		/// <summary>
		/// Draws a circle twice over the whole bounds: first painted with SecondaryColor, then with
		/// PrimaryColor on top, reading the entry at the same position (no reversal). The extra
		/// true argument is passed to the first shape only, the pattern used elsewhere for the
		/// filled layer before its outline.
		/// </summary>
		private static DrawingContainer CreateCircle(int styleIndex, int index, DoubleRect bounds)
		{
			DrawingContainer container = new DrawingContainer();
			// Uses Color2.FromRgb here, while other builders use Color2.FromArgb on the same
			// parsed value; both take ExcelColor.ParseHexColor's result for the hex string.
			ScaledShape fill = new ScaledShape(bounds, 0.75, Color2.FromRgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor)),
				true);
			container.Elements.Add(fill);
			ScaledShape outline = new ScaledShape(bounds, 0.75, Color2.FromRgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)));
			container.Elements.Add(outline);
			return container;
		}

		/// <summary>
		/// Returns a bare five-pointed star outline with no fill, line, host or angle set; callers
		/// must assign those. Ten vertices alternate between outerRadius and innerRadius every 36
		/// degrees starting at 18 degrees, and a final point repeats the first before closing.
		/// </summary>
		private static FreeformScaler CreateStarShape(double outerRadius, double innerRadius, double centerX, double centerY)
		{
			FreeformScaler shape = new FreeformScaler();
			ShapePath path = new ShapePath();
			shape.Paths.Add(path);
			List<PathCommand> commands = path.Commands;
			// Angles used in order: 0.314… is π/10 (18°), then 54°, 90°, 126°, 162°, 198°, 234°,
			// 270°, 306° and 342°, outer points on the even steps and inner points on the odd
			// ones. Y subtracts the sine so increasing angle runs upward on a Y-down canvas.
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + Math.Cos(0.3141592653589793) * outerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(0.3141592653589793) * outerRadius),
				Kind = PathCommand2.MoveTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + Math.Cos(0.9424777960769379) * innerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(0.9424777960769379) * innerRadius),
				Kind = PathCommand2.LnTo
			});
			// At 90° the cosine is 0, so the X offset is written as 0 × radius; the sine of π/2 is
			// 1, so this outer tip sits exactly outerRadius above the centre.
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + 0.0 * outerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(Math.PI / 2.0) * outerRadius),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + Math.Cos(2.199114857512855) * innerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(2.199114857512855) * innerRadius),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + Math.Cos(2.827433388230814) * outerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(2.827433388230814) * outerRadius),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + Math.Cos(3.455751918948773) * innerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(3.455751918948773) * innerRadius),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + Math.Cos(4.084070449666731) * outerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(4.084070449666731) * outerRadius),
				Kind = PathCommand2.LnTo
			});
			// At 270° the inner point lies straight below the centre, innerRadius down, because
			// the sine of 3π/2 is -1 and it is subtracted.
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + 0.0 * innerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(Math.PI * 3.0 / 2.0) * innerRadius),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + Math.Cos(5.340707511102648) * outerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(5.340707511102648) * outerRadius),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + Math.Cos(5.969026041820607) * innerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(5.969026041820607) * innerRadius),
				Kind = PathCommand2.LnTo
			});
			// Repeats the 18° starting vertex so the outline closes on its first point before the
			// close command.
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + Math.Cos(0.3141592653589793) * outerRadius),
				Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(0.3141592653589793) * outerRadius),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathCloseCommand
			{
				Kind = PathCommand2.Close
			});
			return shape;
		}

		/// <summary>
		/// Draws one star by position: 2 gives a filled star, 0 an empty star, 1 a star filled on
		/// the left half only. Any other position falls through all three tests and returns an
		/// empty container.
		/// </summary>
		private static DrawingContainer CreateStar(int styleIndex, int index, DoubleRect bounds)
		{
			DrawingContainer container = new DrawingContainer();
			// size is the outer radius and the inner radius is size / 2.5. For an 18×18 cell size
			// is 10 and the inner radius 4; with the centre 10 in from the corner, the tips span
			// about 0.5 to 19.5 across and 0 to 18.1 down, a little wider than the cell.
			double size = Math.Min(bounds.Width, bounds.Height) / 1.8;
			double innerRadius = size / 2.5;
			double centerX = size + bounds.X;
			double centerY = size + bounds.Y;
			// Full star: a filled copy with a fixed grey edge goes down first, then a second copy
			// with a see-through fill is laid on top to draw the style's PrimaryColor edge.
			if (index == 2)
			{
				FreeformScaler shape = IconShapeBuilder.CreateStarShape(size, innerRadius, centerX, centerY);
				shape.Host = bounds;
				StubDrawingHost host = new StubDrawingHost();
				shape.Fill = new FillFormat(host, null, null, null);
				shape.Fill.Solid();
				shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
				shape.Line = new LineFormatImpl(host, null, null);
				shape.Line.Solid();
				shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor("#727272"));
				shape.Angle = 0.75;
				container.Elements.Add(shape);
				// The first star already sits in the container, so reusing the variable for a
				// second, separate star leaves the first one in place.
				shape = IconShapeBuilder.CreateStarShape(size, innerRadius, centerX, centerY);
				shape.Host = bounds;
				host = new StubDrawingHost();
				shape.Fill = new FillFormat(host, null, null, null);
				// Transparency 1.0 removes the fill of this top copy so only its outline is
				// painted over the filled star beneath.
				shape.Fill.Transparency = 1.0;
				shape.Line = new LineFormatImpl(host, null, null);
				shape.Line.Solid();
				shape.Angle = 0.75;
				shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
				container.Elements.Add(shape);
			}

			// Empty star: a white-filled star with a grey edge, then a transparent-filled copy
			// with the same grey edge on top; no colours from Styles are read in this branch.
			if (index == 0)
			{
				FreeformScaler emptyStar = IconShapeBuilder.CreateStarShape(size, innerRadius, centerX, centerY);
				emptyStar.Host = bounds;
				StubDrawingHost emptyHost = new StubDrawingHost();
				emptyStar.Fill = new FillFormat(emptyHost, null, null, null);
				emptyStar.Fill.Solid();
				emptyStar.Fill.Color.RGB = System.Drawing.Color.White;
				emptyStar.Line = new LineFormatImpl(emptyHost, null, null);
				emptyStar.Line.Solid();
				emptyStar.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor("#727272"));
				emptyStar.Angle = 0.75;
				container.Elements.Add(emptyStar);
				emptyStar = IconShapeBuilder.CreateStarShape(size, innerRadius, centerX, centerY);
				emptyStar.Host = bounds;
				emptyHost = new StubDrawingHost();
				emptyStar.Fill = new FillFormat(emptyHost, null, null, null);
				emptyStar.Fill.Transparency = 1.0;
				emptyStar.Line = new LineFormatImpl(emptyHost, null, null);
				emptyStar.Line.Solid();
				emptyStar.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor("#727272"));
				emptyStar.Angle = 0.75;
				container.Elements.Add(emptyStar);
			}

			// Half star: the left half is filled with SecondaryColor, the right half with white,
			// and a full grey outline is laid over both, so three elements are added in that
			// order.
			if (index == 1)
			{
				FreeformScaler leftHalf = new FreeformScaler();
				leftHalf.Host = bounds;
				ShapePath leftPath = new ShapePath();
				leftHalf.Paths.Add(leftPath);
				List<PathCommand> commands = leftPath.Commands;
				// Left half path: top tip (centreX, centreY - size), then inner 126°, outer 162°,
				// inner 198°, outer 234°, and the inner point straight below the centre at 270°,
				// closed back to the tip. Its line uses the fill colour so the half shows no
				// separate edge.
				commands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX + 0.0),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(Math.PI / 2.0) * size),
					Kind = PathCommand2.MoveTo
				});
				commands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX + Math.Cos(2.199114857512855) * innerRadius),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(2.199114857512855) * innerRadius),
					Kind = PathCommand2.LnTo
				});
				commands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX + Math.Cos(2.827433388230814) * size),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(2.827433388230814) * size),
					Kind = PathCommand2.LnTo
				});
				commands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX + Math.Cos(3.455751918948773) * innerRadius),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(3.455751918948773) * innerRadius),
					Kind = PathCommand2.LnTo
				});
				commands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX + Math.Cos(4.084070449666731) * size),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(4.084070449666731) * size),
					Kind = PathCommand2.LnTo
				});
				commands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX + 0.0),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(Math.PI * 3.0 / 2.0) * innerRadius),
					Kind = PathCommand2.LnTo
				});
				commands.Add(new PathCloseCommand
				{
					Kind = PathCommand2.Close
				});
				StubDrawingHost halfHost = new StubDrawingHost();
				leftHalf.Fill = new FillFormat(halfHost, null, null, null);
				leftHalf.Fill.Solid();
				leftHalf.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
				leftHalf.Line = new LineFormatImpl(halfHost, null, null);
				leftHalf.Line.Solid();
				leftHalf.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
				leftHalf.Angle = 0.75;
				container.Elements.Add(leftHalf);
				FreeformScaler rightHalf = new FreeformScaler();
				rightHalf.Host = bounds;
				ShapePath rightPath = new ShapePath();
				rightHalf.Paths.Add(rightPath);
				List<PathCommand> rightCommands = rightPath.Commands;
				rightCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX + 0.0),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(Math.PI / 2.0) * size),
					Kind = PathCommand2.MoveTo
				});
				// Right half mirrors the left by subtracting each cosine term instead of adding
				// it, reflecting every point across the vertical line through centreX while
				// keeping the same Y values.
				rightCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX - Math.Cos(2.199114857512855) * innerRadius),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(2.199114857512855) * innerRadius),
					Kind = PathCommand2.LnTo
				});
				rightCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX - Math.Cos(2.827433388230814) * size),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(2.827433388230814) * size),
					Kind = PathCommand2.LnTo
				});
				rightCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX - Math.Cos(3.455751918948773) * innerRadius),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(3.455751918948773) * innerRadius),
					Kind = PathCommand2.LnTo
				});
				rightCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX - Math.Cos(4.084070449666731) * size),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(4.084070449666731) * size),
					Kind = PathCommand2.LnTo
				});
				rightCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX + 0.0),
					Y = FormulaUtil.PointsToEmu(centerY - Math.Sin(Math.PI * 3.0 / 2.0) * innerRadius),
					Kind = PathCommand2.LnTo
				});
				rightCommands.Add(new PathCloseCommand
				{
					Kind = PathCommand2.Close
				});
				halfHost = new StubDrawingHost();
				rightHalf.Fill = new FillFormat(halfHost, null, null, null);
				rightHalf.Fill.Solid();
				rightHalf.Fill.Color.RGB = System.Drawing.Color.White;
				rightHalf.Line = new LineFormatImpl(halfHost, null, null);
				// The right half's line is fully transparent, so only its white fill shows before
				// the outline star is added.
				rightHalf.Line.Transparency = 1.0;
				rightHalf.Angle = 0.75;
				container.Elements.Add(rightHalf);
				// The final outline star covers the seam between the halves and gives the whole
				// icon one continuous grey edge.
				FreeformScaler outline = IconShapeBuilder.CreateStarShape(size, innerRadius, centerX, centerY);
				outline.Host = bounds;
				halfHost = new StubDrawingHost();
				outline.Fill = new FillFormat(halfHost, null, null, null);
				outline.Fill.Transparency = 1.0;
				outline.Line = new LineFormatImpl(halfHost, null, null);
				outline.Line.Solid();
				outline.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor("#727272"));
				outline.Angle = 0.75;
				container.Elements.Add(outline);
			}

			return container;
		}

		/// <summary>
		/// Draws a flag: a fixed-grey pole rectangle, then a triangular pennant filled with
		/// SecondaryColor and edged with PrimaryColor, both sized from 1.2 × the shorter side of
		/// the bounds.
		/// </summary>
		private static DrawingContainer CreateFlag(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height) * 1.2;
			double left = bounds.X;
			double top = bounds.Y;
			DrawingContainer container = new DrawingContainer();
			// Pole rectangle: x = left + 0.2·size + 0.5, width 0.06·size, height 0.8·size from top
			// + 0.5. For a 15-point cell size is 18, giving a pole at left + 4.1 that is 1.08 wide
			// and 14.4 tall.
			BackgroundFill pole = new BackgroundFill(new DoubleRect(left + size * 0.2 + 0.5, top + 0.5, size * 0.06, size * 0.8),
				Color2.FromArgb(ExcelColor.ParseHexColor("#808080")), null);
			container.Elements.Add(pole);
			FreeformScaler shape = new FreeformScaler();
			shape.Host = bounds;
			ShapePath path = new ShapePath();
			shape.Paths.Add(path);
			List<PathCommand> commands = path.Commands;
			// Pennant triangle with its straight edge at x = left + 0.4·size from top + 0.5 down
			// to top + 0.5·size, and its point at (left + 0.9·size, top + 0.25·size). With size 18
			// it runs from x + 7.2 to x + 16.2 and from y + 0.5 to y + 9.
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size * 0.4),
				Y = FormulaUtil.PointsToEmu(top + 0.5),
				Kind = PathCommand2.MoveTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size * 0.4),
				Y = FormulaUtil.PointsToEmu(top + size * 0.5),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size * 0.9),
				Y = FormulaUtil.PointsToEmu(top + size * 0.25),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size * 0.4),
				Y = FormulaUtil.PointsToEmu(top + 0.5),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathCloseCommand
			{
				Kind = PathCommand2.Close
			});
			StubDrawingHost host = new StubDrawingHost();
			shape.Fill = new FillFormat(host, null, null, null);
			shape.Fill.Solid();
			shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
			shape.Line = new LineFormatImpl(host, null, null);
			shape.Line.Solid();
			shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			shape.Angle = 0.75;
			container.Elements.Add(shape);
			return container;
		}

		/// <summary>
		/// Draws a lamp in a frame: a square frame and square background covering size × size from
		/// (left + 0.5, top + 0.5), then a circle 0.8 × size wide centred in that square, filled
		/// with TertiaryColor and outlined with PrimaryColor.
		/// </summary>
		private static DrawingContainer CreateFramedLight(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double left = bounds.X;
			double top = bounds.Y;
			DrawingContainer container = new DrawingContainer();
			// The frame is added before the background, so the filled background is painted after
			// the frame stroke over the same square.
			StrokeShape frame = new StrokeShape(new DoubleRect(left + 0.5, top + 0.5, size, size),
				Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), 0.75);
			BackgroundFill background = new BackgroundFill(new DoubleRect(left + 0.5, top + 0.5, size, size),
				Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor)), null);
			container.Elements.Add(frame);
			container.Elements.Add(background);
			// Left edge of the lamp is left + 0.5 + size/2 - 0.4·size, i.e. left + 0.5 + 0.1·size.
			// For size 20 the lamp's box starts at left + 2.5 and is 16 wide, leaving a 2-point
			// margin on each side.
			ScaledShape light = new ScaledShape(new DoubleRect(size / 2.0 + left + 0.5 - size * 0.8 / 2.0,
				size / 2.0 + top + 0.5 - size * 0.8 / 2.0, size * 0.8, size * 0.8), 0.75,
				Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].TertiaryColor)), true);
			container.Elements.Add(light);
			ScaledShape lightOutline = new ScaledShape(new DoubleRect(size / 2.0 + left + 0.5 - size * 0.8 / 2.0,
				size / 2.0 + top + 0.5 - size * 0.8 / 2.0, size * 0.8, size * 0.8), 0.75,
				Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), false);
			container.Elements.Add(lightOutline);
			return container;
		}

		/// <summary>
		/// Draws a triangle pointing toward larger Y, as wide as the shorter side and two thirds of
		/// it tall, filled with SecondaryColor and edged with PrimaryColor.
		/// </summary>
		private static DrawingContainer CreateTriangleDown(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double centerX = size / 2.0 + bounds.X;
			double centerY = size / 2.0 + bounds.Y;
			DrawingContainer container = new DrawingContainer();
			FreeformScaler shape = new FreeformScaler();
			shape.Host = bounds;
			StubDrawingHost host = new StubDrawingHost();
			shape.Fill = new FillFormat(host, null, null, null);
			shape.Fill.Solid();
			shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
			shape.Line = new LineFormatImpl(host, null, null);
			shape.Line.Solid();
			shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			shape.Angle = 0.75;
			container.Elements.Add(shape);
			ShapePath path = new ShapePath();
			shape.Paths.Add(path);
			List<PathCommand> commands = path.Commands;
			// Base runs from centreX - size/2 to centreX + size/2 at centreY - size/3 and the apex
			// sits at (centreX, centreY + size/3). For size 12 around centre (6, 6) that is a base
			// at y 2 from x 0 to 12 and an apex at (6, 10).
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY - size / 3.0),
				Kind = PathCommand2.MoveTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY - size / 3.0),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX),
				Y = FormulaUtil.PointsToEmu(centerY + size / 3.0),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY - size / 3.0),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathCloseCommand
			{
				Kind = PathCommand2.Close
			});
			return container;
		}

		/// <summary>
		/// Same triangle as CreateTriangleDown flipped vertically: the base is at centreY + size/3
		/// and the apex at centreY - size/3, so it points toward smaller Y.
		/// </summary>
		private static DrawingContainer CreateTriangleUp(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double centerX = size / 2.0 + bounds.X;
			double centerY = size / 2.0 + bounds.Y;
			DrawingContainer container = new DrawingContainer();
			FreeformScaler shape = new FreeformScaler();
			shape.Host = bounds;
			StubDrawingHost host = new StubDrawingHost();
			shape.Fill = new FillFormat(host, null, null, null);
			shape.Fill.Solid();
			shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
			shape.Line = new LineFormatImpl(host, null, null);
			shape.Line.Solid();
			shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			shape.Angle = 0.75;
			container.Elements.Add(shape);
			ShapePath path = new ShapePath();
			shape.Paths.Add(path);
			List<PathCommand> commands = path.Commands;
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY + size / 3.0),
				Kind = PathCommand2.MoveTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY + size / 3.0),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand { X = FormulaUtil.PointsToEmu(centerX), Y = FormulaUtil.PointsToEmu(centerY - size / 3.0), Kind = PathCommand2.LnTo });
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY + size / 3.0),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathCloseCommand
			{
				Kind = PathCommand2.Close
			});
			return container;
		}

		/// <summary>
		/// Draws a horizontal bar as wide as the shorter side and 2/5.4 of it tall, centred in the
		/// square, with a rotation handle taken from the style's Angle about the centre.
		/// </summary>
		private static DrawingContainer CreateDash(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double centerX = bounds.X + size / 2.0;
			double centerY = bounds.Y + size / 2.0;
			DrawingContainer container = new DrawingContainer();
			FreeformScaler shape = new FreeformScaler();
			shape.Host = bounds;
			// Handle angle converted from radians to degrees; for the triangle row the middle
			// entry's angle is 0, so the bar stays horizontal.
			Tuple<double, int, Vector2> item
				= new Tuple<double, int, Vector2>(IconShapeBuilder.Styles[styleIndex][index].Angle * 180.0 / 3.141592653589793, 0,
					new Vector2((float)centerX, (float)centerY));
			shape.Handles.Add(item);
			container.Elements.Add(shape);
			ShapePath path = new ShapePath();
			shape.Paths.Add(path);
			List<PathCommand> commands = path.Commands;
			// Corners at centreY ± size/5.4. For size 27 the bar spans 54... no: for size 27 it
			// spans from centreY - 5 to centreY + 5, ten points tall and 27 wide.
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY - size / 5.4),
				Kind = PathCommand2.MoveTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY - size / 5.4),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY + size / 5.4),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY + size / 5.4),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY - size / 5.4),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathCloseCommand
			{
				Kind = PathCommand2.Close
			});
			StubDrawingHost host = new StubDrawingHost();
			shape.Fill = new FillFormat(host, null, null, null);
			shape.Fill.Solid();
			shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
			shape.Line = new LineFormatImpl(host, null, null);
			shape.Line.Solid();
			shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			shape.Angle = 0.75;
			return container;
		}

		/// <summary>
		/// Picks the shape by position: 0 → downward triangle, 1 → dash, 2 → upward triangle. Any
		/// other position keeps the empty container created first.
		/// </summary>
		private static DrawingContainer CreateTriangle(int styleIndex, int index, DoubleRect bounds)
		{
			DrawingContainer container = new DrawingContainer();
			if (index == 1)
			{
				container = IconShapeBuilder.CreateDash(styleIndex, index, bounds);
			}
			else if (index == 0)
			{
				container = IconShapeBuilder.CreateTriangleDown(styleIndex, index, bounds);
			}
			else if (index == 2)
			{
				container = IconShapeBuilder.CreateTriangleUp(styleIndex, index, bounds);
			}

			return container;
		}

		/// <summary>
		/// Picks the sign by position: 2 → circle, 1 → triangle, and every other value → diamond,
		/// so the diamond builder is the fallback and receives out-of-row positions too.
		/// </summary>
		private static DrawingContainer CreateSign(int styleIndex, int index, DoubleRect bounds)
		{
			if (index == 2)
			{
				return IconShapeBuilder.CreateCircle(styleIndex, index, bounds);
			}

			if (index == 1)
			{
				return IconShapeBuilder.CreateSignTriangle(styleIndex, index, bounds);
			}

			return IconShapeBuilder.CreateSignDiamond(styleIndex, index, bounds);
		}

		/// <summary>
		/// Picks the unframed symbol by position: 2 → check mark, 1 → exclamation mark, anything
		/// else → cross.
		/// </summary>
		private static DrawingContainer CreateSymbol2(int styleIndex, int index, DoubleRect bounds)
		{
			if (index == 2)
			{
				return IconShapeBuilder.CreateCheckMark(styleIndex, index, bounds);
			}

			if (index == 1)
			{
				return IconShapeBuilder.CreateExclamation(styleIndex, index, bounds);
			}

			return IconShapeBuilder.CreateCross(styleIndex, index, bounds);
		}

		/// <summary>
		/// Draws a check mark as two rectangles in SecondaryColor: a short upright bar and a long
		/// flat bar sharing the bottom-left corner, forming an L. Both carry the same rotation
		/// handle about the centre so they turn together; with row 9's last entry that is -45
		/// degrees.
		/// </summary>
		private static DrawingContainer CreateCheckMark(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double centerX = bounds.X + size / 2.0;
			double centerY = bounds.Y + size / 2.0;
			DrawingContainer container = new DrawingContainer();
			// Upright bar: left edge centreX - 0.375·size, from centreY - 0.25·size down 0.5·size,
			// 0.2·size wide. Its bottom is at centreY + 0.25·size, the same as the flat bar's
			// bottom.
			BackgroundFill bar = new BackgroundFill(
				new DoubleRect(centerX - size * 0.375, centerY - size * 0.25, size * 0.2,
					size * 0.5), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor)), null);
			Tuple<double, int, Vector2> item
				= new Tuple<double, int, Vector2>(IconShapeBuilder.Styles[styleIndex][index].Angle * 180.0 / 3.141592653589793, 0,
					new Vector2((float)centerX, (float)centerY));
			bar.Handles.Add(item);
			container.Elements.Add(bar);
			// Flat bar: same left edge, from centreY + 0.05·size down 0.2·size, 0.75·size wide, so
			// it overlaps the upright bar in the L's corner.
			bar = new BackgroundFill(
				new DoubleRect(centerX - size * 0.375, centerY + size * 0.05, size * 0.75,
					size * 0.2), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor)), null);
			Tuple<double, int, Vector2> item2
				= new Tuple<double, int, Vector2>(IconShapeBuilder.Styles[styleIndex][index].Angle * 180.0 / 3.141592653589793, 0,
					new Vector2((float)centerX, (float)centerY));
			bar.Handles.Add(item2);
			container.Elements.Add(bar);
			return container;
		}

		/// <summary>
		/// Draws an exclamation mark: a tapering body from the top of the cell to 0.65 of its
		/// height, then a round dot below it painted twice (filled with SecondaryColor, then
		/// outlined with PrimaryColor).
		/// </summary>
		private static DrawingContainer CreateExclamation(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double left = bounds.X;
			double top = bounds.Y;
			DrawingContainer container = new DrawingContainer();
			FreeformScaler shape = new FreeformScaler();
			shape.Host = bounds;
			container.Elements.Add(shape);
			ShapePath path = new ShapePath();
			shape.Paths.Add(path);
			List<PathCommand> commands = path.Commands;
			// Body outline: top edge from left + size/3 to left + size/1.5 at top + 0.5, narrowing
			// to 0.375·size…0.625·size at top + 0.65·size. For size 12 the top runs from 4 to 8
			// and the bottom from 4.5 to 7.5 at y 7.8.
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size / 3.0),
				Y = FormulaUtil.PointsToEmu(top + 0.5),
				Kind = PathCommand2.MoveTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size / 1.5),
				Y = FormulaUtil.PointsToEmu(top + 0.5),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size * 0.625),
				Y = FormulaUtil.PointsToEmu(top + size * 0.65),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size * 0.375),
				Y = FormulaUtil.PointsToEmu(top + size * 0.65),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size / 3.0),
				Y = FormulaUtil.PointsToEmu(top + 0.5),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathCloseCommand
			{
				Kind = PathCommand2.Close
			});
			StubDrawingHost host = new StubDrawingHost();
			shape.Fill = new FillFormat(host, null, null, null);
			shape.Fill.Solid();
			shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
			shape.Line = new LineFormatImpl(host, null, null);
			shape.Line.Solid();
			shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			shape.Angle = 0.75;
			// Dot box is 0.3·size square at (0.35·size, 0.75·size) from the corner, so it reaches
			// 1.05·size and extends slightly below the shorter side.
			ScaledShape dot = new ScaledShape(
				new DoubleRect(left + size * 0.35, top + size * 0.75, size * 0.3,
					size * 0.3), 0.75, Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor)), true);
			container.Elements.Add(dot);
			dot = new ScaledShape(
				new DoubleRect(left + size * 0.35, top + size * 0.75, size * 0.3,
					size * 0.3), 0.75, Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), false);
			container.Elements.Add(dot);
			return container;
		}

		/// <summary>
		/// Draws a plus sign as one twelve-point polygon filled with SecondaryColor and edged with
		/// PrimaryColor, then rotates it with a handle from the style's Angle; with an angle of π/4
		/// (45 degrees) the plus becomes an X.
		/// </summary>
		private static DrawingContainer CreateCross(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double centerX = bounds.X + size / 2.0;
			double centerY = bounds.Y + size / 2.0;
			DrawingContainer container = new DrawingContainer();
			// arm is the half-length of each stroke and half its half-thickness, so strokes are
			// size long and 0.15·size thick. For size 20 that is 20 by 3 points centred on the
			// middle.
			double arm = size * 0.5;
			double half = size * 0.075;
			FreeformScaler shape = new FreeformScaler();
			shape.Host = bounds;
			container.Elements.Add(shape);
			ShapePath path = new ShapePath();
			shape.Paths.Add(path);
			List<PathCommand> commands = path.Commands;
			// Traversal goes around the plus clockwise on screen from the left arm's upper edge,
			// turning at each inner corner (centre ± half) and arm tip (centre ± arm), and ends on
			// the start point before closing.
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - arm),
				Y = FormulaUtil.PointsToEmu(centerY - half),
				Kind = PathCommand2.MoveTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - arm),
				Y = FormulaUtil.PointsToEmu(centerY + half),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - half),
				Y = FormulaUtil.PointsToEmu(centerY + half),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - half),
				Y = FormulaUtil.PointsToEmu(centerY + arm),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + half),
				Y = FormulaUtil.PointsToEmu(centerY + arm),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + half),
				Y = FormulaUtil.PointsToEmu(centerY + half),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + arm),
				Y = FormulaUtil.PointsToEmu(centerY + half),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + arm),
				Y = FormulaUtil.PointsToEmu(centerY - half),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + half),
				Y = FormulaUtil.PointsToEmu(centerY - half),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + half),
				Y = FormulaUtil.PointsToEmu(centerY - arm),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - half),
				Y = FormulaUtil.PointsToEmu(centerY - arm),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - half),
				Y = FormulaUtil.PointsToEmu(centerY - half),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - arm),
				Y = FormulaUtil.PointsToEmu(centerY - half),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathCloseCommand
			{
				Kind = PathCommand2.Close
			});
			StubDrawingHost host = new StubDrawingHost();
			shape.Fill = new FillFormat(host, null, null, null);
			shape.Fill.Solid();
			shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
			shape.Line = new LineFormatImpl(host, null, null);
			shape.Line.Solid();
			shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			shape.Angle = 0.75;
			shape.IsLocked = true;
			// Rotation is set after the path and colours; the handle holds the angle in degrees
			// and the centre point of the square.
			Tuple<double, int, Vector2> item
				= new Tuple<double, int, Vector2>(IconShapeBuilder.Styles[styleIndex][index].Angle * 180.0 / 3.141592653589793, 0,
					new Vector2((float)centerX, (float)centerY));
			shape.Handles.Add(item);
			return container;
		}

		/// <summary>
		/// Draws an equilateral triangle with side equal to the shorter side of the bounds, base
		/// along top + size, filled with SecondaryColor and edged with PrimaryColor.
		/// </summary>
		private static DrawingContainer CreateSignTriangle(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double left = bounds.X;
			double top = bounds.Y;
			DrawingContainer container = new DrawingContainer();
			FreeformScaler shape = new FreeformScaler();
			shape.Host = bounds;
			container.Elements.Add(shape);
			ShapePath path = new ShapePath();
			shape.Paths.Add(path);
			List<PathCommand> commands = path.Commands;
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left),
				Y = FormulaUtil.PointsToEmu(top + size),
				Kind = PathCommand2.MoveTo
			});
			// Apex height is size × √3 / 2. For size 16 that is about 13.86, so the apex sits at
			// (left + 8, top + 2.14) above a base from left to left + 16.
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size / 2.0),
				Y = FormulaUtil.PointsToEmu(top + size - size / 2.0 * Math.Sqrt(3.0)),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size),
				Y = FormulaUtil.PointsToEmu(top + size),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left),
				Y = FormulaUtil.PointsToEmu(top + size),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathCloseCommand
			{
				Kind = PathCommand2.Close
			});
			StubDrawingHost host = new StubDrawingHost();
			shape.Fill = new FillFormat(host, null, null, null);
			shape.Fill.Solid();
			shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
			shape.Line = new LineFormatImpl(host, null, null);
			shape.Line.Solid();
			shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			shape.Angle = 0.75;
			return container;
		}

		/// <summary>
		/// Draws a diamond whose four corners are the midpoints of the sides of the size × size
		/// square, filled with SecondaryColor and edged with PrimaryColor; it is also the fallback
		/// for positions other than 1 and 2 in CreateSign.
		/// </summary>
		private static DrawingContainer CreateSignDiamond(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double centerX = bounds.X + size / 2.0;
			double centerY = bounds.Y + size / 2.0;
			DrawingContainer container = new DrawingContainer();
			FreeformScaler shape = new FreeformScaler();
			shape.Host = bounds;
			container.Elements.Add(shape);
			ShapePath path = new ShapePath();
			shape.Paths.Add(path);
			List<PathCommand> commands = path.Commands;
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX),
				Y = FormulaUtil.PointsToEmu(centerY - size / 2.0),
				Kind = PathCommand2.MoveTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX + size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX),
				Y = FormulaUtil.PointsToEmu(centerY + size / 2.0),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX - size / 2.0),
				Y = FormulaUtil.PointsToEmu(centerY),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(centerX),
				Y = FormulaUtil.PointsToEmu(centerY - size / 2.0),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathCloseCommand
			{
				Kind = PathCommand2.Close
			});
			StubDrawingHost host = new StubDrawingHost();
			shape.Fill = new FillFormat(host, null, null, null);
			shape.Fill.Solid();
			shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
			shape.Line = new LineFormatImpl(host, null, null);
			shape.Line.Solid();
			shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			shape.Angle = 0.75;
			return container;
		}

		/// <summary>
		/// Picks the circled symbol by position: 2 → circled check mark, 1 → circled exclamation
		/// mark, anything else → circled cross.
		/// </summary>
		private static DrawingContainer CreateSymbol(int styleIndex, int index, DoubleRect bounds)
		{
			if (index == 2)
			{
				return IconShapeBuilder.CreateCircledCheckMark(styleIndex, index, bounds);
			}

			if (index == 1)
			{
				return IconShapeBuilder.CreateCircledExclamation(styleIndex, index, bounds);
			}

			return IconShapeBuilder.CreateCircledCross(styleIndex, index, bounds);
		}

		/// <summary>
		/// Draws a filled and outlined circle over the bounds, then an L of two TertiaryColor bars
		/// on top that share one rotation handle about the centre, like CreateCheckMark but with a
		/// shorter flat bar to stay inside the circle.
		/// </summary>
		private static DrawingContainer CreateCircledCheckMark(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double centerX = bounds.X + size / 2.0;
			double centerY = bounds.Y + size / 2.0;
			DrawingContainer container = new DrawingContainer();
			ScaledShape circle = new ScaledShape(bounds, 0.75, Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor)), true);
			container.Elements.Add(circle);
			circle = new ScaledShape(bounds, 0.75, Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), false);
			container.Elements.Add(circle);
			// Bars here start at centreX - 0.325·size and the flat one is 0.65·size wide, against
			// 0.375 and 0.75 in CreateCheckMark. For size 20 the L spans 13 points instead of 15.
			BackgroundFill bar = new BackgroundFill(
				new DoubleRect(centerX - size * 0.325, centerY - size * 0.25, size * 0.2,
					size * 0.5), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].TertiaryColor)), null);
			Tuple<double, int, Vector2> item
				= new Tuple<double, int, Vector2>(IconShapeBuilder.Styles[styleIndex][index].Angle * 180.0 / 3.141592653589793, 0,
					new Vector2((float)centerX, (float)centerY));
			bar.Handles.Add(item);
			container.Elements.Add(bar);
			bar = new BackgroundFill(
				new DoubleRect(centerX - size * 0.325, centerY + size * 0.05, size * 0.65,
					size * 0.2), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].TertiaryColor)), null);
			Tuple<double, int, Vector2> item2
				= new Tuple<double, int, Vector2>(IconShapeBuilder.Styles[styleIndex][index].Angle * 180.0 / 3.141592653589793, 0,
					new Vector2((float)centerX, (float)centerY));
			bar.Handles.Add(item2);
			container.Elements.Add(bar);
			return container;
		}

		/// <summary>
		/// Draws a filled and outlined circle, then a tapering TertiaryColor body and a
		/// TertiaryColor dot inside it; unlike CreateExclamation, the dot gets no separate outline
		/// and the body's angle is 0.
		/// </summary>
		private static DrawingContainer CreateCircledExclamation(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double left = bounds.X;
			double top = bounds.Y;
			DrawingContainer container = new DrawingContainer();
			ScaledShape circle = new ScaledShape(bounds, 0.75, Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor)), true);
			container.Elements.Add(circle);
			circle = new ScaledShape(bounds, 0.75, Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), false);
			container.Elements.Add(circle);
			FreeformScaler shape = new FreeformScaler();
			shape.Host = bounds;
			container.Elements.Add(shape);
			ShapePath path = new ShapePath();
			shape.Paths.Add(path);
			List<PathCommand> commands = path.Commands;
			// Body from top + 0.1·size to top + 0.6·size, upper edge from size/3 to size/1.5 and
			// lower edge from 0.375·size to 0.625·size, so it sits inside the circle rather than
			// touching the cell top.
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size / 3.0),
				Y = FormulaUtil.PointsToEmu(top + size * 0.1),
				Kind = PathCommand2.MoveTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size / 1.5),
				Y = FormulaUtil.PointsToEmu(top + size * 0.1),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size * 0.625),
				Y = FormulaUtil.PointsToEmu(top + size * 0.6),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size * 0.375),
				Y = FormulaUtil.PointsToEmu(top + size * 0.6),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathPointCommand
			{
				X = FormulaUtil.PointsToEmu(left + size / 3.0),
				Y = FormulaUtil.PointsToEmu(top + size * 0.1),
				Kind = PathCommand2.LnTo
			});
			commands.Add(new PathCloseCommand
			{
				Kind = PathCommand2.Close
			});
			StubDrawingHost host = new StubDrawingHost();
			shape.Fill = new FillFormat(host, null, null, null);
			shape.Fill.Solid();
			shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].TertiaryColor));
			shape.Line = new LineFormatImpl(host, null, null);
			shape.Angle = 0.0;
			// Dot box 0.3·size square at (0.35·size, 0.65·size), ending at 0.95·size so it stays
			// within the size square.
			circle = new ScaledShape(
				new DoubleRect(left + size * 0.35, top + size * 0.65, size * 0.3,
					size * 0.3), 0.75, Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].TertiaryColor)), true);
			container.Elements.Add(circle);
			return container;
		}

		/// <summary>
		/// Draws a filled and outlined circle, then a plus of two TertiaryColor bars that share a
		/// rotation handle about the centre; with row 8's first entry (π/4) the plus turns 45
		/// degrees into an X.
		/// </summary>
		private static DrawingContainer CreateCircledCross(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double centerX = bounds.X + size / 2.0;
			double centerY = bounds.Y + size / 2.0;
			DrawingContainer container = new DrawingContainer();
			ScaledShape circle = new ScaledShape(bounds, 0.75, Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor)), true);
			container.Elements.Add(circle);
			circle = new ScaledShape(bounds, 0.75, Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), false);
			container.Elements.Add(circle);
			// Horizontal bar 0.75·size by 0.2·size and vertical bar 0.2·size by 0.75·size, both
			// centred on (centreX, centreY). For size 20 each bar is 15 by 4 points.
			BackgroundFill bar = new BackgroundFill(
				new DoubleRect(centerX - size * 0.375, centerY - size * 0.1, size * 0.75,
					size * 0.2), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].TertiaryColor)), null);
			Tuple<double, int, Vector2> item
				= new Tuple<double, int, Vector2>(IconShapeBuilder.Styles[styleIndex][index].Angle * 180.0 / 3.141592653589793, 0,
					new Vector2((float)centerX, (float)centerY));
			bar.Handles.Add(item);
			container.Elements.Add(bar);
			bar = new BackgroundFill(
				new DoubleRect(centerX - size * 0.1, centerY - size * 0.375, size * 0.2,
					size * 0.75), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].TertiaryColor)), null);
			Tuple<double, int, Vector2> item2
				= new Tuple<double, int, Vector2>(IconShapeBuilder.Styles[styleIndex][index].Angle * 180.0 / 3.141592653589793, 0,
					new Vector2((float)centerX, (float)centerY));
			bar.Handles.Add(item2);
			container.Elements.Add(bar);
			return container;
		}

		/// <summary>
		/// Draws a circle outline in PrimaryColor and, by position, a filled wedge of a quarter
		/// (1), half (2), three quarters (3) or a full disc (4); position 0 and any other value get
		/// the outline only. Wedges are built with ArcTo commands of radius size/2.
		/// </summary>
		private static DrawingContainer CreateQuarter(int styleIndex, int index, DoubleRect bounds)
		{
			double size = Math.Min(bounds.Width, bounds.Height);
			double centerX = bounds.X + size / 2.0;
			double centerY = bounds.Y + size / 2.0;
			DrawingContainer container = new DrawingContainer();
			// The outline goes in first so the filled wedge added afterwards is painted over it.
			ScaledShape outline = new ScaledShape(bounds, 0.75, Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), false);
			container.Elements.Add(outline);
			// Full disc: starts at the right-hand point (centreX + r, centreY) and chains four
			// 90-degree arcs starting at 360, 90, 180 and 270 degrees back to the start.
			if (index == 4)
			{
				FreeformScaler shape = new FreeformScaler();
				container.Elements.Add(shape);
				ShapePath path = new ShapePath();
				shape.Paths.Add(path);
				List<PathCommand> commands = path.Commands;
				commands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX + size / 2.0),
					Y = FormulaUtil.PointsToEmu(centerY),
					Kind = PathCommand2.MoveTo
				});
				// 5400000 matches 90 degrees in the OOXML 1/60000-degree angle unit, so each arc
				// command sweeps one quarter of the circle from the given start angle.
				commands.Add(new PathArcCommand
				{
					RadiusX = FormulaUtil.PointsToEmu(size / 2.0),
					RadiusY = FormulaUtil.PointsToEmu(
						size / 2.0),
					StartAngle = FormulaUtil.DegreesToOoxml(360.0),
					SwingAngle = 5400000.0,
					Kind = PathCommand2.ArcTo
				});
				commands.Add(new PathArcCommand
				{
					RadiusX = FormulaUtil.PointsToEmu(size / 2.0),
					RadiusY = FormulaUtil.PointsToEmu(
						size / 2.0),
					StartAngle = FormulaUtil.DegreesToOoxml(90.0),
					SwingAngle = 5400000.0,
					Kind = PathCommand2.ArcTo
				});
				commands.Add(new PathArcCommand
				{
					RadiusX = FormulaUtil.PointsToEmu(size / 2.0),
					RadiusY = FormulaUtil.PointsToEmu(
						size / 2.0),
					StartAngle = FormulaUtil.DegreesToOoxml(180.0),
					SwingAngle = 5400000.0,
					Kind = PathCommand2.ArcTo
				});
				commands.Add(new PathArcCommand
				{
					RadiusX = FormulaUtil.PointsToEmu(size / 2.0),
					RadiusY = FormulaUtil.PointsToEmu(
						size / 2.0),
					StartAngle = FormulaUtil.DegreesToOoxml(270.0),
					SwingAngle = 5400000.0,
					Kind = PathCommand2.ArcTo
				});
				commands.Add(new PathCloseCommand
				{
					Kind = PathCommand2.Close
				});
				StubDrawingHost host = new StubDrawingHost();
				shape.Fill = new FillFormat(host, null, null, null);
				shape.Fill.Solid();
				shape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
				shape.Line = new LineFormatImpl(host, null, null);
				shape.Line.Solid();
				shape.Angle = 0.75;
				shape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			}
			else if (index == 1)
			{
				// Quarter wedge: starts at the top point, the 270-degree position in the OOXML
				// Y-down angle convention, sweeps 90 degrees to the right-hand point, then runs
				// lines to the centre and back to the top.
				FreeformScaler quarterShape = new FreeformScaler();
				container.Elements.Add(quarterShape);
				ShapePath quarterPath = new ShapePath();
				quarterShape.Paths.Add(quarterPath);
				List<PathCommand> quarterCommands = quarterPath.Commands;
				quarterCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX),
					Y = FormulaUtil.PointsToEmu(centerY - size / 2.0),
					Kind = PathCommand2.MoveTo
				});
				// Only the current point and the start angle fix where the arc is drawn; changing
				// StartAngle without moving the preceding MoveTo point would shift the wedge.
				quarterCommands.Add(new PathArcCommand
				{
					RadiusX = FormulaUtil.PointsToEmu(size / 2.0),
					RadiusY = FormulaUtil.PointsToEmu(
						size / 2.0),
					StartAngle = FormulaUtil.DegreesToOoxml(270.0),
					SwingAngle = 5400000.0,
					Kind = PathCommand2.ArcTo
				});
				quarterCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX),
					Y = FormulaUtil.PointsToEmu(centerY),
					Kind = PathCommand2.LnTo
				});
				quarterCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX),
					Y = FormulaUtil.PointsToEmu(centerY - size / 2.0),
					Kind = PathCommand2.LnTo
				});
				quarterCommands.Add(new PathCloseCommand
				{
					Kind = PathCommand2.Close
				});
				StubDrawingHost quarterHost = new StubDrawingHost();
				quarterShape.Fill = new FillFormat(quarterHost, null, null, null);
				quarterShape.Fill.Solid();
				quarterShape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
				quarterShape.Line = new LineFormatImpl(quarterHost, null, null);
				quarterShape.Line.Solid();
				quarterShape.Angle = 0.75;
				quarterShape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			}
			else if (index == 2)
			{
				// Half wedge: from the top point, two 90-degree arcs (starting at 270 and then
				// 360) reach the bottom point, then lines to the centre and back to the top close
				// the right-hand half.
				FreeformScaler halfShape = new FreeformScaler();
				container.Elements.Add(halfShape);
				ShapePath halfPath = new ShapePath();
				halfShape.Paths.Add(halfPath);
				List<PathCommand> halfCommands = halfPath.Commands;
				halfCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX),
					Y = FormulaUtil.PointsToEmu(centerY - size / 2.0),
					Kind = PathCommand2.MoveTo
				});
				halfCommands.Add(new PathArcCommand
				{
					RadiusX = FormulaUtil.PointsToEmu(size / 2.0),
					RadiusY = FormulaUtil.PointsToEmu(
						size / 2.0),
					StartAngle = FormulaUtil.DegreesToOoxml(270.0),
					SwingAngle = 5400000.0,
					Kind = PathCommand2.ArcTo
				});
				halfCommands.Add(new PathArcCommand
				{
					RadiusX = FormulaUtil.PointsToEmu(size / 2.0),
					RadiusY = FormulaUtil.PointsToEmu(
						size / 2.0),
					StartAngle = FormulaUtil.DegreesToOoxml(360.0),
					SwingAngle = 5400000.0,
					Kind = PathCommand2.ArcTo
				});
				halfCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX),
					Y = FormulaUtil.PointsToEmu(centerY),
					Kind = PathCommand2.LnTo
				});
				halfCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX),
					Y = FormulaUtil.PointsToEmu(centerY - size / 2.0),
					Kind = PathCommand2.LnTo
				});
				halfCommands.Add(new PathCloseCommand
				{
					Kind = PathCommand2.Close
				});
				StubDrawingHost halfHost = new StubDrawingHost();
				halfShape.Fill = new FillFormat(halfHost, null, null, null);
				halfShape.Fill.Solid();
				halfShape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
				halfShape.Line = new LineFormatImpl(halfHost, null, null);
				halfShape.Line.Solid();
				halfShape.Angle = 0.75;
				halfShape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			}
			else if (index == 3)
			{
				// Three-quarter wedge: three chained arcs starting at 270, 360 and 90 degrees run
				// from the top through the right and bottom to the left point before the lines
				// back through the centre close it.
				FreeformScaler threeQuarterShape = new FreeformScaler();
				container.Elements.Add(threeQuarterShape);
				ShapePath threeQuarterPath = new ShapePath();
				threeQuarterShape.Paths.Add(threeQuarterPath);
				List<PathCommand> threeQuarterCommands = threeQuarterPath.Commands;
				threeQuarterCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX),
					Y = FormulaUtil.PointsToEmu(centerY - size / 2.0),
					Kind = PathCommand2.MoveTo
				});
				threeQuarterCommands.Add(new PathArcCommand
				{
					RadiusX = FormulaUtil.PointsToEmu(size / 2.0),
					RadiusY = FormulaUtil.PointsToEmu(
						size / 2.0),
					StartAngle = FormulaUtil.DegreesToOoxml(270.0),
					SwingAngle = 5400000.0,
					Kind = PathCommand2.ArcTo
				});
				threeQuarterCommands.Add(new PathArcCommand
				{
					RadiusX = FormulaUtil.PointsToEmu(size / 2.0),
					RadiusY = FormulaUtil.PointsToEmu(
						size / 2.0),
					StartAngle = FormulaUtil.DegreesToOoxml(360.0),
					SwingAngle = 5400000.0,
					Kind = PathCommand2.ArcTo
				});
				threeQuarterCommands.Add(new PathArcCommand
				{
					RadiusX = FormulaUtil.PointsToEmu(size / 2.0),
					RadiusY = FormulaUtil.PointsToEmu(
						size / 2.0),
					StartAngle = FormulaUtil.DegreesToOoxml(90.0),
					SwingAngle = 5400000.0,
					Kind = PathCommand2.ArcTo
				});
				threeQuarterCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX),
					Y = FormulaUtil.PointsToEmu(centerY),
					Kind = PathCommand2.LnTo
				});
				threeQuarterCommands.Add(new PathPointCommand
				{
					X = FormulaUtil.PointsToEmu(centerX),
					Y = FormulaUtil.PointsToEmu(centerY - size / 2.0),
					Kind = PathCommand2.LnTo
				});
				threeQuarterCommands.Add(new PathCloseCommand
				{
					Kind = PathCommand2.Close
				});
				StubDrawingHost threeQuarterHost = new StubDrawingHost();
				threeQuarterShape.Fill = new FillFormat(threeQuarterHost, null, null, null);
				threeQuarterShape.Fill.Solid();
				threeQuarterShape.Fill.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].SecondaryColor));
				threeQuarterShape.Line = new LineFormatImpl(threeQuarterHost, null, null);
				threeQuarterShape.Line.Solid();
				threeQuarterShape.Angle = 0.75;
				threeQuarterShape.Line.Color.RGB = System.Drawing.Color.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor));
			}

			return container;
		}

		/// <summary>
		/// Draws four vertical bars of rising height, each filled with one colour token from
		/// SecondaryColor and framed in PrimaryColor; every bar is 1/5 of the shorter side wide and
		/// all bottoms line up at top + 5·size + 0.5.
		/// </summary>
		private static DrawingContainer CreateRating(int styleIndex, int index, DoubleRect bounds)
		{
			// size is one fifth of the shorter side. For a 15-point cell size is 3, giving bars at
			// x + 3.5, 6.5, 9.5 and 12.5, each 3 wide, with heights 6, 9, 12 and 15.
			double size = Math.Min(bounds.Width, bounds.Height) * 0.2;
			double left = bounds.X;
			double top = bounds.Y;
			// Splits on single spaces and reads tokens 0 to 3, so the SecondaryColor string must
			// hold at least four hex colours; rows 13 and 17 always do.
			string[] colors = IconShapeBuilder.Styles[styleIndex][index].SecondaryColor.Split(new char[]
			{
				' '
			});
			DrawingContainer container = new DrawingContainer();
			// Each bar is a fill followed by a frame over the same rectangle, so the frame is
			// painted on top of its own bar.
			BackgroundFill bar = new BackgroundFill(
				new DoubleRect(left + size + 0.5, top + size * 3.0 + 0.5, size,
					size * 2.0), Color2.FromArgb(ExcelColor.ParseHexColor(colors[0])), null);
			container.Elements.Add(bar);
			StrokeShape frame = new StrokeShape(
				new DoubleRect(left + size + 0.5, top + size * 3.0 + 0.5, size,
					size * 2.0), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), 0.75);
			container.Elements.Add(frame);
			bar = new BackgroundFill(
				new DoubleRect(left + size * 2.0 + 0.5, top + size * 2.0 + 0.5,
					size, size * 3.0), Color2.FromArgb(ExcelColor.ParseHexColor(colors[1])), null);
			container.Elements.Add(bar);
			frame = new StrokeShape(
				new DoubleRect(left + size * 2.0 + 0.5, top + size * 2.0 + 0.5,
					size, size * 3.0), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), 0.75);
			container.Elements.Add(frame);
			bar = new BackgroundFill(
				new DoubleRect(left + size * 3.0 + 0.5, top + size + 0.5, size,
					size * 4.0), Color2.FromArgb(ExcelColor.ParseHexColor(colors[2])), null);
			container.Elements.Add(bar);
			frame = new StrokeShape(
				new DoubleRect(left + size * 3.0 + 0.5, top + size + 0.5, size,
					size * 4.0), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), 0.75);
			container.Elements.Add(frame);
			bar = new BackgroundFill(
				new DoubleRect(left + size * 4.0 + 0.5, top + 0.5, size,
					size * 5.0), Color2.FromArgb(ExcelColor.ParseHexColor(colors[3])), null);
			container.Elements.Add(bar);
			frame = new StrokeShape(
				new DoubleRect(left + size * 4.0 + 0.5, top + 0.5, size,
					size * 5.0), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), 0.75);
			container.Elements.Add(frame);
			return container;
		}

		/// <summary>
		/// Draws a 2×2 grid of squares each half the shorter side, filled from the four
		/// space-separated SecondaryColor tokens and framed in PrimaryColor.
		/// </summary>
		private static DrawingContainer CreateBoxes(int styleIndex, int index, DoubleRect bounds)
		{
			// For a 16-point cell each square is 8 points, placed at offsets (0.5, 0.5), (8.5,
			// 0.5), (0.5, 8.5) and (8.5, 8.5) from the corner.
			double size = Math.Min(bounds.Width, bounds.Height) / 2.0;
			double left = bounds.X;
			double top = bounds.Y;
			string[] colors = IconShapeBuilder.Styles[styleIndex][index].SecondaryColor.Split(new char[]
			{
				' '
			});
			DrawingContainer container = new DrawingContainer();
			// Token order is top-left, top-right, bottom-left, bottom-right; each square's fill is
			// added before its frame.
			BackgroundFill box = new BackgroundFill(new DoubleRect(left + 0.5, top + 0.5, size, size),
				Color2.FromArgb(ExcelColor.ParseHexColor(colors[0])), null);
			container.Elements.Add(box);
			StrokeShape frame = new StrokeShape(new DoubleRect(left + 0.5, top + 0.5, size, size),
				Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), 0.75);
			container.Elements.Add(frame);
			box = new BackgroundFill(new DoubleRect(left + size + 0.5, top + 0.5, size, size),
				Color2.FromArgb(ExcelColor.ParseHexColor(colors[1])), null);
			container.Elements.Add(box);
			frame = new StrokeShape(new DoubleRect(left + size + 0.5, top + 0.5, size, size),
				Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), 0.75);
			container.Elements.Add(frame);
			box = new BackgroundFill(new DoubleRect(left + 0.5, top + size + 0.5, size, size),
				Color2.FromArgb(ExcelColor.ParseHexColor(colors[2])), null);
			container.Elements.Add(box);
			frame = new StrokeShape(new DoubleRect(left + 0.5, top + size + 0.5, size, size),
				Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), 0.75);
			container.Elements.Add(frame);
			box = new BackgroundFill(
				new DoubleRect(left + size + 0.5, top + size + 0.5, size,
					size), Color2.FromArgb(ExcelColor.ParseHexColor(colors[3])), null);
			container.Elements.Add(box);
			frame = new StrokeShape(
				new DoubleRect(left + size + 0.5, top + size + 0.5, size,
					size), Color2.FromArgb(ExcelColor.ParseHexColor(IconShapeBuilder.Styles[styleIndex][index].PrimaryColor)), 0.75);
			container.Elements.Add(frame);
			return container;
		}
	}
}
