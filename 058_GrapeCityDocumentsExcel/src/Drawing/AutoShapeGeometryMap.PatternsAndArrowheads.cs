/*
 * Converts between the spreadsheet-facing drawing enumerations (connector type, fill pattern,
 * arrowhead style, width and length) and the OOModels enumerations, and sets up gradient fills on
 * a shape. Every converter is a pure static function: it starts from a fallback value, and a
 * switch overwrites it only for the inputs it lists, so any unlisted or out-of-range enum value
 * returns the fallback instead of throwing. Patterns and arrowheads have a converter in each
 * direction, but the two directions do not always agree on fallbacks. ApplyGradientFill is the
 * only member that changes state: it writes to the FillFormat it receives and delegates stop
 * creation to helpers of the same partial class.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal partial class AutoShapeGeometryMap
	{
		/// <summary>
		/// Picks the OOModels preset for a connector from its routing kind and the number of points
		/// on its path. Straight connectors ignore pointCount. Elbow and Curve connectors use it to
		/// choose between the numbered presets.
		/// </summary>
		public static Drawing.OOModels.AutoShapeType2 GetConnectorPreset(ConnectorType connectorType, int pointCount)
		{
			// Fallback for any ConnectorType other than Straight, Elbow or Curve. Such values
			// yield a plain line preset rather than a connector preset.
			Drawing.OOModels.AutoShapeType2 result = Drawing.OOModels.AutoShapeType2.line;
			switch (connectorType)
			{
				case ConnectorType.Straight:
				{
					result = Drawing.OOModels.AutoShapeType2.straightConnector1;
					break;
				}
				case ConnectorType.Elbow:
				{
					// Point counts 2 through 5 map one to one onto bentConnector2 through
					// bentConnector5. For example, Elbow with pointCount 4 gives bentConnector4.
					if (pointCount == 2)
					{
						result = Drawing.OOModels.AutoShapeType2.bentConnector2;
					}
					else
					{
						if (pointCount == 3)
						{
							result = Drawing.OOModels.AutoShapeType2.bentConnector3;
						}
						else
						{
							if (pointCount == 4)
							{
								result = Drawing.OOModels.AutoShapeType2.bentConnector4;
							}
							else
							{
								if (pointCount == 5)
								{
									result = Drawing.OOModels.AutoShapeType2.bentConnector5;
								}
								else
								{
									// Any other count falls back to the three-point preset,
									// including 0, 1, negative values and anything above 5. For
									// example, Elbow with pointCount 7 gives bentConnector3.
									result = Drawing.OOModels.AutoShapeType2.bentConnector3;
								}
							}
						}
					}
					break;
				}
				// Curved connectors follow the same count rule as elbows, using the
				// curvedConnector presets instead.
				case ConnectorType.Curve:
				{
					if (pointCount == 2)
					{
						result = Drawing.OOModels.AutoShapeType2.curvedConnector2;
					}
					else
					{
						if (pointCount == 3)
						{
							result = Drawing.OOModels.AutoShapeType2.curvedConnector3;
						}
						else
						{
							if (pointCount == 4)
							{
								result = Drawing.OOModels.AutoShapeType2.curvedConnector4;
							}
							else
							{
								if (pointCount == 5)
								{
									result = Drawing.OOModels.AutoShapeType2.curvedConnector5;
								}
								else
								{
									// Counts outside 2 to 5 again fall back to the three-point
									// variant, curvedConnector3.
									result = Drawing.OOModels.AutoShapeType2.curvedConnector3;
								}
							}
						}
					}
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Maps an OOModels pattern fill style onto the public PatternType. Each listed style has
		/// exactly one counterpart.
		/// </summary>
		public static PatternType ToPatternType(Drawing.OOModels.PatternFillStyle style)
		{
			// Any style the switch does not list leaves this fallback in place, so unknown input
			// yields None rather than an exception.
			PatternType result = PatternType.None;
			switch (style)
			{
				case Drawing.OOModels.PatternFillStyle.pct5:
				{
					result = PatternType.Percent5;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct10:
				{
					result = PatternType.Percent10;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct20:
				{
					result = PatternType.Percent20;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct25:
				{
					result = PatternType.Percent25;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct30:
				{
					result = PatternType.Percent30;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct40:
				{
					result = PatternType.Percent40;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct50:
				{
					result = PatternType.Percent50;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct60:
				{
					result = PatternType.Percent60;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct70:
				{
					result = PatternType.Percent70;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct75:
				{
					result = PatternType.Percent75;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct80:
				{
					result = PatternType.Percent80;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.pct90:
				{
					result = PatternType.Percent90;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dkHorz:
				{
					result = PatternType.DarkHorizontal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dkVert:
				{
					result = PatternType.DarkVertical;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dkDnDiag:
				{
					result = PatternType.DarkDownwardDiagonal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dkUpDiag:
				{
					result = PatternType.DarkUpwardDiagonal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.smCheck:
				{
					result = PatternType.SmallCheckerBoard;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.trellis:
				{
					result = PatternType.Trellis;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.ltHorz:
				{
					result = PatternType.LightHorizontal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.ltVert:
				{
					result = PatternType.LightVertical;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.ltDnDiag:
				{
					result = PatternType.LightDownwardDiagonal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.ltUpDiag:
				{
					result = PatternType.LightUpwardDiagonal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.smGrid:
				{
					result = PatternType.SmallGrid;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dotDmnd:
				{
					result = PatternType.DottedDiamond;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.wdDnDiag:
				{
					result = PatternType.WideDownwardDiagonal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.wdUpDiag:
				{
					result = PatternType.WideUpwardDiagonal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dashUpDiag:
				{
					result = PatternType.DashedUpwardDiagonal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dashDnDiag:
				{
					result = PatternType.DashedDownwardDiagonal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.narVert:
				{
					result = PatternType.NarrowVertical;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.narHorz:
				{
					result = PatternType.NarrowHorizontal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dashVert:
				{
					result = PatternType.DashedVertical;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dashHorz:
				{
					result = PatternType.DashedHorizontal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.lgConfetti:
				{
					result = PatternType.LargeConfetti;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.lgGrid:
				{
					result = PatternType.LargeGrid;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.horzBrick:
				{
					result = PatternType.HorizontalBrick;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.lgCheck:
				{
					result = PatternType.LargeCheckerBoard;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.smConfetti:
				{
					result = PatternType.SmallConfetti;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.zigZag:
				{
					result = PatternType.ZigZag;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.solidDmnd:
				{
					result = PatternType.SolidDiamond;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.diagBrick:
				{
					result = PatternType.DiagonalBrick;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.openDmnd:
				{
					result = PatternType.OutlinedDiamond;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.plaid:
				{
					result = PatternType.Plaid;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.sphere:
				{
					result = PatternType.Sphere;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.weave:
				{
					result = PatternType.Weave;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dotGrid:
				{
					result = PatternType.DottedGrid;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.divot:
				{
					result = PatternType.Divot;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.shingle:
				{
					result = PatternType.Shingle;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.wave:
				{
					result = PatternType.Wave;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.horz:
				{
					result = PatternType.Horizontal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.vert:
				{
					result = PatternType.Vertical;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.cross:
				{
					result = PatternType.Cross;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.dnDiag:
				{
					result = PatternType.DownwardDiagonal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.upDiag:
				{
					result = PatternType.UpwardDiagonal;
					break;
				}
				case Drawing.OOModels.PatternFillStyle.diagCross:
				{
					result = PatternType.DiagonalCross;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Maps a PatternType back to the OOModels style for writing. It mirrors ToPatternType case
		/// for case, so the two converters round-trip every pattern listed here.
		/// </summary>
		public static Drawing.OOModels.PatternFillStyle ToPatternFillKind(PatternType pattern)
		{
			// PatternType.None has no case below, so it lands on this fallback and is written as
			// pct5. Reading pct5 back gives Percent5, not None. Callers that must keep "no
			// pattern" need to handle None before calling.
			Drawing.OOModels.PatternFillStyle result = Drawing.OOModels.PatternFillStyle.pct5;
			switch (pattern)
			{
				case PatternType.Percent5:
				{
					result = Drawing.OOModels.PatternFillStyle.pct5;
					break;
				}
				case PatternType.Percent10:
				{
					result = Drawing.OOModels.PatternFillStyle.pct10;
					break;
				}
				case PatternType.Percent20:
				{
					result = Drawing.OOModels.PatternFillStyle.pct20;
					break;
				}
				case PatternType.Percent25:
				{
					result = Drawing.OOModels.PatternFillStyle.pct25;
					break;
				}
				case PatternType.Percent30:
				{
					result = Drawing.OOModels.PatternFillStyle.pct30;
					break;
				}
				case PatternType.Percent40:
				{
					result = Drawing.OOModels.PatternFillStyle.pct40;
					break;
				}
				case PatternType.Percent50:
				{
					result = Drawing.OOModels.PatternFillStyle.pct50;
					break;
				}
				case PatternType.Percent60:
				{
					result = Drawing.OOModels.PatternFillStyle.pct60;
					break;
				}
				case PatternType.Percent70:
				{
					result = Drawing.OOModels.PatternFillStyle.pct70;
					break;
				}
				case PatternType.Percent75:
				{
					result = Drawing.OOModels.PatternFillStyle.pct75;
					break;
				}
				case PatternType.Percent80:
				{
					result = Drawing.OOModels.PatternFillStyle.pct80;
					break;
				}
				case PatternType.Percent90:
				{
					result = Drawing.OOModels.PatternFillStyle.pct90;
					break;
				}
				case PatternType.DarkHorizontal:
				{
					result = Drawing.OOModels.PatternFillStyle.dkHorz;
					break;
				}
				case PatternType.DarkVertical:
				{
					result = Drawing.OOModels.PatternFillStyle.dkVert;
					break;
				}
				case PatternType.DarkDownwardDiagonal:
				{
					result = Drawing.OOModels.PatternFillStyle.dkDnDiag;
					break;
				}
				case PatternType.DarkUpwardDiagonal:
				{
					result = Drawing.OOModels.PatternFillStyle.dkUpDiag;
					break;
				}
				case PatternType.SmallCheckerBoard:
				{
					result = Drawing.OOModels.PatternFillStyle.smCheck;
					break;
				}
				case PatternType.Trellis:
				{
					result = Drawing.OOModels.PatternFillStyle.trellis;
					break;
				}
				case PatternType.LightHorizontal:
				{
					result = Drawing.OOModels.PatternFillStyle.ltHorz;
					break;
				}
				case PatternType.LightVertical:
				{
					result = Drawing.OOModels.PatternFillStyle.ltVert;
					break;
				}
				case PatternType.LightDownwardDiagonal:
				{
					result = Drawing.OOModels.PatternFillStyle.ltDnDiag;
					break;
				}
				case PatternType.LightUpwardDiagonal:
				{
					result = Drawing.OOModels.PatternFillStyle.ltUpDiag;
					break;
				}
				case PatternType.SmallGrid:
				{
					result = Drawing.OOModels.PatternFillStyle.smGrid;
					break;
				}
				case PatternType.DottedDiamond:
				{
					result = Drawing.OOModels.PatternFillStyle.dotDmnd;
					break;
				}
				case PatternType.WideDownwardDiagonal:
				{
					result = Drawing.OOModels.PatternFillStyle.wdDnDiag;
					break;
				}
				case PatternType.WideUpwardDiagonal:
				{
					result = Drawing.OOModels.PatternFillStyle.wdUpDiag;
					break;
				}
				case PatternType.DashedUpwardDiagonal:
				{
					result = Drawing.OOModels.PatternFillStyle.dashUpDiag;
					break;
				}
				case PatternType.DashedDownwardDiagonal:
				{
					result = Drawing.OOModels.PatternFillStyle.dashDnDiag;
					break;
				}
				case PatternType.NarrowVertical:
				{
					result = Drawing.OOModels.PatternFillStyle.narVert;
					break;
				}
				case PatternType.NarrowHorizontal:
				{
					result = Drawing.OOModels.PatternFillStyle.narHorz;
					break;
				}
				case PatternType.DashedVertical:
				{
					result = Drawing.OOModels.PatternFillStyle.dashVert;
					break;
				}
				case PatternType.DashedHorizontal:
				{
					result = Drawing.OOModels.PatternFillStyle.dashHorz;
					break;
				}
				case PatternType.LargeConfetti:
				{
					result = Drawing.OOModels.PatternFillStyle.lgConfetti;
					break;
				}
				case PatternType.LargeGrid:
				{
					result = Drawing.OOModels.PatternFillStyle.lgGrid;
					break;
				}
				case PatternType.HorizontalBrick:
				{
					result = Drawing.OOModels.PatternFillStyle.horzBrick;
					break;
				}
				case PatternType.LargeCheckerBoard:
				{
					result = Drawing.OOModels.PatternFillStyle.lgCheck;
					break;
				}
				case PatternType.SmallConfetti:
				{
					result = Drawing.OOModels.PatternFillStyle.smConfetti;
					break;
				}
				case PatternType.ZigZag:
				{
					result = Drawing.OOModels.PatternFillStyle.zigZag;
					break;
				}
				case PatternType.SolidDiamond:
				{
					result = Drawing.OOModels.PatternFillStyle.solidDmnd;
					break;
				}
				case PatternType.DiagonalBrick:
				{
					result = Drawing.OOModels.PatternFillStyle.diagBrick;
					break;
				}
				case PatternType.OutlinedDiamond:
				{
					result = Drawing.OOModels.PatternFillStyle.openDmnd;
					break;
				}
				case PatternType.Plaid:
				{
					result = Drawing.OOModels.PatternFillStyle.plaid;
					break;
				}
				case PatternType.Sphere:
				{
					result = Drawing.OOModels.PatternFillStyle.sphere;
					break;
				}
				case PatternType.Weave:
				{
					result = Drawing.OOModels.PatternFillStyle.weave;
					break;
				}
				case PatternType.DottedGrid:
				{
					result = Drawing.OOModels.PatternFillStyle.dotGrid;
					break;
				}
				case PatternType.Divot:
				{
					result = Drawing.OOModels.PatternFillStyle.divot;
					break;
				}
				case PatternType.Shingle:
				{
					result = Drawing.OOModels.PatternFillStyle.shingle;
					break;
				}
				case PatternType.Wave:
				{
					result = Drawing.OOModels.PatternFillStyle.wave;
					break;
				}
				case PatternType.Horizontal:
				{
					result = Drawing.OOModels.PatternFillStyle.horz;
					break;
				}
				case PatternType.Vertical:
				{
					result = Drawing.OOModels.PatternFillStyle.vert;
					break;
				}
				case PatternType.Cross:
				{
					result = Drawing.OOModels.PatternFillStyle.cross;
					break;
				}
				case PatternType.DownwardDiagonal:
				{
					result = Drawing.OOModels.PatternFillStyle.dnDiag;
					break;
				}
				case PatternType.UpwardDiagonal:
				{
					result = Drawing.OOModels.PatternFillStyle.upDiag;
					break;
				}
				case PatternType.DiagonalCross:
				{
					result = Drawing.OOModels.PatternFillStyle.diagCross;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Converts a public arrowhead style into the OOModels line-end type used when a line's
		/// ends are written.
		/// </summary>
		public static Drawing.OOModels.LineEndType ToArrowheadShape(ArrowheadStyle style)
		{
			// ArrowheadStyle.None and any unlisted style keep this fallback, which means the line
			// has no decoration at that end.
			Drawing.OOModels.LineEndType result = Drawing.OOModels.LineEndType.none;
			switch (style)
			{
				case ArrowheadStyle.Triangle:
				{
					result = Drawing.OOModels.LineEndType.triangle;
					break;
				}
				// The public name Open corresponds to the model's arrow end type. ToArrowheadStyle
				// reverses this same pairing.
				case ArrowheadStyle.Open:
				{
					result = Drawing.OOModels.LineEndType.arrow;
					break;
				}
				case ArrowheadStyle.Stealth:
				{
					result = Drawing.OOModels.LineEndType.stealth;
					break;
				}
				case ArrowheadStyle.Diamond:
				{
					result = Drawing.OOModels.LineEndType.diamond;
					break;
				}
				case ArrowheadStyle.Oval:
				{
					result = Drawing.OOModels.LineEndType.oval;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Reads a model line-end type back into the public arrowhead style. It covers the same six
		/// values as ToArrowheadShape, so those six round-trip unchanged.
		/// </summary>
		public static ArrowheadStyle ToArrowheadStyle(Drawing.OOModels.LineEndType endType)
		{
			// Any end type not listed below, including values added to the model enum later, reads
			// back as no arrowhead.
			ArrowheadStyle result = ArrowheadStyle.None;
			switch (endType)
			{
				case Drawing.OOModels.LineEndType.none:
				{
					result = ArrowheadStyle.None;
					break;
				}
				case Drawing.OOModels.LineEndType.triangle:
				{
					result = ArrowheadStyle.Triangle;
					break;
				}
				case Drawing.OOModels.LineEndType.stealth:
				{
					result = ArrowheadStyle.Stealth;
					break;
				}
				case Drawing.OOModels.LineEndType.diamond:
				{
					result = ArrowheadStyle.Diamond;
					break;
				}
				case Drawing.OOModels.LineEndType.oval:
				{
					result = ArrowheadStyle.Oval;
					break;
				}
				// arrow maps to Open, the same pairing used in ToArrowheadShape.
				case Drawing.OOModels.LineEndType.arrow:
				{
					result = ArrowheadStyle.Open;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Converts the public arrowhead width into the model's three-step line-end size. Narrow
		/// becomes sm, Medium becomes Medium2 and Wide becomes lg.
		/// </summary>
		public static Drawing.OOModels.LineEndSize ToArrowheadWidthKind(ArrowheadWidth width)
		{
			// Medium2 is both the Medium case and the fallback, so an unlisted width is written as
			// the middle size.
			Drawing.OOModels.LineEndSize result = Drawing.OOModels.LineEndSize.Medium2;
			switch (width)
			{
				case ArrowheadWidth.Narrow:
				{
					result = Drawing.OOModels.LineEndSize.sm;
					break;
				}
				case ArrowheadWidth.Medium:
				{
					result = Drawing.OOModels.LineEndSize.Medium2;
					break;
				}
				case ArrowheadWidth.Wide:
				{
					result = Drawing.OOModels.LineEndSize.lg;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Reverse of ToArrowheadWidthKind. It shares the same three pairs, so narrow, medium and
		/// wide survive a round trip.
		/// </summary>
		public static ArrowheadWidth ToArrowheadWidth(Drawing.OOModels.LineEndSize size)
		{
			// A size value outside sm, Medium2 and lg reads back as Medium. This matches the
			// fallback used when writing.
			ArrowheadWidth result = ArrowheadWidth.Medium;
			switch (size)
			{
				case Drawing.OOModels.LineEndSize.sm:
				{
					result = ArrowheadWidth.Narrow;
					break;
				}
				case Drawing.OOModels.LineEndSize.Medium2:
				{
					result = ArrowheadWidth.Medium;
					break;
				}
				case Drawing.OOModels.LineEndSize.lg:
				{
					result = ArrowheadWidth.Wide;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Converts the public arrowhead length into the model's line-end length. Short becomes sm,
		/// Medium becomes Medium2 and Long becomes lg. The fallback is the middle step, as for
		/// widths.
		/// </summary>
		public static Drawing.OOModels.LineEndLength ToArrowheadLengthKind(ArrowheadLength length)
		{
			Drawing.OOModels.LineEndLength result = Drawing.OOModels.LineEndLength.Medium2;
			switch (length)
			{
				case ArrowheadLength.Short:
				{
					result = Drawing.OOModels.LineEndLength.sm;
					break;
				}
				case ArrowheadLength.Medium:
				{
					result = Drawing.OOModels.LineEndLength.Medium2;
					break;
				}
				case ArrowheadLength.Long:
				{
					result = Drawing.OOModels.LineEndLength.lg;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Reverse of ToArrowheadLengthKind. Unlisted model lengths read back as Medium, the same
		/// middle value the writer falls back to.
		/// </summary>
		public static ArrowheadLength ToArrowheadLength(Drawing.OOModels.LineEndLength length)
		{
			ArrowheadLength result = ArrowheadLength.Medium;
			switch (length)
			{
				case Drawing.OOModels.LineEndLength.sm:
				{
					result = ArrowheadLength.Short;
					break;
				}
				case Drawing.OOModels.LineEndLength.Medium2:
				{
					result = ArrowheadLength.Medium;
					break;
				}
				case Drawing.OOModels.LineEndLength.lg:
				{
					result = ArrowheadLength.Long;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Rebuilds the gradient on fill for the given shape. It first replaces the stop
		/// collection, then fills it according to how many colours the gradient uses, and finally
		/// recomputes the angle. The shape is passed both to the new collection and to each helper
		/// so the stops are tied to that shape.
		/// </summary>
		public static void ApplyGradientFill(IShapeInfo shape, FillFormat fill, FillDetails details)
		{
			// A new collection replaces any existing stops. The helpers below therefore start from
			// this fresh collection and do not add onto stops left from an earlier fill.
			fill.GradientStops = new GradientStopCollection(shape);
			// OneColor builds tinted stops from a single colour. TwoColors builds stops between
			// two colours. PresetColors uses a preset set of stops. Each branch calls one helper
			// and nothing else.
			if (details == FillDetails.OneColor)
			{
				Drawing.AutoShapeGeometryMap.ApplyTintedStops(shape, fill);
			}
			else
			{
				if (details == FillDetails.TwoColors)
				{
					Drawing.AutoShapeGeometryMap.ApplyGradientStops(shape, fill);
				}
				else
				{
					if (details == FillDetails.PresetColors)
					{
						Drawing.AutoShapeGeometryMap.ApplyPresetStops(shape, fill);
					}
					else
					{
						// Any other FillDetails value is rejected. By this point GradientStops has
						// already been replaced, and the angle below is not updated. The fill is
						// left partly changed when this exception escapes.
						throw new System.NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Not supported color type: {0}", details));
					}
				}
			}
			// Runs only after the stops are in place, for every supported branch. The angle is
			// derived from the GradientStyle and GradientVariant held on fill when this line runs,
			// so those two properties must be set before ApplyGradientFill is called.
			fill.GradientAngle = Drawing.AutoShapeGeometryMap.GetGradientAngle(fill.GradientStyle, fill.GradientVariant);
		}
	}
}
