/*
 * Converts SharpCells style values into their Open XML spreadsheet and drawing counterparts for
 * alignment, colours, underlines, fill patterns, borders and shape lines. Every method is a plain
 * lookup except ColorToOpenXml, which writes into the object it is given. Undefined or unlisted
 * input values fall back to a neutral result: general or top alignment, no underline, no pattern,
 * no border, solid dashes, flat caps and single compound lines.
 */
using System;
using System.Drawing;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.SharpCells;
using ColorType = DocumentFormat.OpenXml.Spreadsheet.ColorType;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization
{
	// Inside the namespace, so it wins over the engine's own GrapeCity.QuaveRen.BorderLineStyle.
	using BorderLineStyle = GrapeCity.SharpCells.BorderLineStyle;

	internal static class StyleTransformer
	{
		/// <summary>
		/// Each named HAlign maps one to one, except CenterAcrossSelection, which Open XML calls
		/// CenterContinuous. Undefined and unknown values give General, the same result as
		/// HAlign.General.
		/// </summary>
		public static HorizontalAlignmentValues HAlignToOpenXml(HAlign align)
		{
			switch (align)
			{
				case HAlign.General:
					return HorizontalAlignmentValues.General;
				case HAlign.Left:
					return HorizontalAlignmentValues.Left;
				case HAlign.Center:
					return HorizontalAlignmentValues.Center;
				case HAlign.Right:
					return HorizontalAlignmentValues.Right;
				case HAlign.Fill:
					return HorizontalAlignmentValues.Fill;
				case HAlign.Justify:
					return HorizontalAlignmentValues.Justify;
				case HAlign.CenterAcrossSelection:
					return HorizontalAlignmentValues.CenterContinuous;
                case HAlign.Distributed:
					return HorizontalAlignmentValues.Distributed;
				case HAlign.Undefined:
				default:
					return HorizontalAlignmentValues.General;
			}
		}

		/// <summary>
		/// VAlign has no General member, so Undefined and unknown values fall back to Top.
		/// </summary>
		public static VerticalAlignmentValues VAlignToOpenXml(VAlign align)
		{
			switch (align)
			{
				case VAlign.Top:
					return VerticalAlignmentValues.Top;
				case VAlign.Center:
					return VerticalAlignmentValues.Center;
				case VAlign.Bottom:
					return VerticalAlignmentValues.Bottom;
				case VAlign.Justify:
					return VerticalAlignmentValues.Justify;
				case VAlign.Distributed:
					return VerticalAlignmentValues.Distributed;
				case VAlign.Undefined:
				default:
					return VerticalAlignmentValues.Top;
			}
		}

		/// <summary>
		/// Sets Rgb on the ColorType passed in and returns that same instance, so a caller that
		/// reuses one object sees it changed. ToArgb formatted with X8 puts alpha first: Color.Red
		/// becomes FFFF0000, and Transparent has alpha 00.
		/// </summary>
		public static ColorType ColorToOpenXml(ColorType baseColor, System.Drawing.Color color)
		{
			baseColor.Rgb = new HexBinaryValue(color.ToArgb().ToString("X8"));
			return baseColor;
		}

		/// <summary>
		/// The accounting underlines keep their own Open XML values. Undefined and unknown styles
		/// produce no underline.
		/// </summary>
		public static UnderlineValues UnderlineStyleToOpenXml(UnderlineStyle style)
		{
			switch (style)
			{
				case UnderlineStyle.None:
					return UnderlineValues.None;
				case UnderlineStyle.Single:
					return UnderlineValues.Single;
				case UnderlineStyle.Double:
					return UnderlineValues.Double;
				case UnderlineStyle.SingleAccounting:
					return UnderlineValues.SingleAccounting;
				case UnderlineStyle.DoubleAccounting:
					return UnderlineValues.DoubleAccounting;
				case UnderlineStyle.Undefined:
				default:
					return UnderlineValues.None;
			}
		}

		public static PatternValues PatternToOpenXml(Pattern pattern)
		{
			switch (pattern)
			{
				case Pattern.None:
					return PatternValues.None;
				// Automatic gives a solid fill, not an empty one.
				case Pattern.Automatic:
					return PatternValues.Solid;
				// The gray levels map by name: Gray25 to LightGray, Gray50 to MediumGray and
				// Gray75 to DarkGray. Further down, Gray16 becomes Gray125 and Gray8 becomes
				// Gray0625.
				case Pattern.Gray50:
					return PatternValues.MediumGray;
				case Pattern.Gray75:
					return PatternValues.DarkGray;
				case Pattern.Gray25:
					return PatternValues.LightGray;
				// The plain directional patterns map to the dark Open XML variants, while the
				// Light-prefixed members further down map to the light ones.
				case Pattern.Horizontal:
					return PatternValues.DarkHorizontal;
				case Pattern.Vertical:
					return PatternValues.DarkVertical;
				case Pattern.Down:
					return PatternValues.DarkDown;
				case Pattern.Up:
					return PatternValues.DarkUp;
				// Checker maps to darkGrid, Semigray75 to darkTrellis and Grid to lightGrid.
				case Pattern.Checker:
					return PatternValues.DarkGrid;
				case Pattern.Semigray75:
					return PatternValues.DarkTrellis;
				case Pattern.LightHorizontal:
					return PatternValues.LightHorizontal;
				case Pattern.LightVertical:
					return PatternValues.LightVertical;
				case Pattern.LightDown:
					return PatternValues.LightDown;
				case Pattern.LightUp:
					return PatternValues.LightUp;
				case Pattern.Grid:
					return PatternValues.LightGrid;
				case Pattern.CrissCross:
					return PatternValues.LightTrellis;
				case Pattern.Gray16:
					return PatternValues.Gray125;
				case Pattern.Gray8:
					return PatternValues.Gray0625;
				case Pattern.Undefined:
				default:
					return PatternValues.None;
			}
		}

		/// <summary>
		/// Named styles map by name, except SlantedMediumDashDot, which becomes SlantDashDot. Count
		/// is handled explicitly and gives Thin, while Undefined and unknown values give no border.
		/// </summary>
		public static BorderStyleValues BorderLineStyleToOpenXml(BorderLineStyle style)
		{
			switch (style)
			{
				case BorderLineStyle.None:
					return BorderStyleValues.None;
				case BorderLineStyle.Thin:
					return BorderStyleValues.Thin;
				case BorderLineStyle.Medium:
					return BorderStyleValues.Medium;
				case BorderLineStyle.Dashed:
					return BorderStyleValues.Dashed;
				case BorderLineStyle.Dotted:
					return BorderStyleValues.Dotted;
				case BorderLineStyle.Thick:
					return BorderStyleValues.Thick;
				case BorderLineStyle.Double:
					return BorderStyleValues.Double;
				case BorderLineStyle.Hair:
					return BorderStyleValues.Hair;
				case BorderLineStyle.MediumDashed:
					return BorderStyleValues.MediumDashed;
				case BorderLineStyle.DashDot:
					return BorderStyleValues.DashDot;
				case BorderLineStyle.MediumDashDot:
					return BorderStyleValues.MediumDashDot;
				case BorderLineStyle.DashDotDot:
					return BorderStyleValues.DashDotDot;
				case BorderLineStyle.MediumDashDotDot:
					return BorderStyleValues.MediumDashDotDot;
				case BorderLineStyle.SlantedMediumDashDot:
					return BorderStyleValues.SlantDashDot;
				case BorderLineStyle.Count:
					return BorderStyleValues.Thin;
				case BorderLineStyle.Undefined:
				default:
					return BorderStyleValues.None;
			}
		}

		/// <summary>
		/// Members with the Sys suffix map to the System presets, and the GEL members map to the
		/// plain presets with Long becoming Large; LongDashDotGEL, for example, gives LargeDashDot.
		/// Any unlisted value draws a solid line.
		/// </summary>
		public static PresetLineDashValues LineDashingToOpenXml(GrapeCity.SharpCells.Implementation.ShapeLineDashing dashing)
		{
			switch (dashing)
			{
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.Solid:
					return PresetLineDashValues.Solid;
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.DashSys:
					return PresetLineDashValues.SystemDash;
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.DotSys:
					return PresetLineDashValues.SystemDot;
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.DashDotSys:
					return PresetLineDashValues.SystemDashDot;
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.DashDotDotSys:
					return PresetLineDashValues.SystemDashDotDot;
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.DotGEL:
					return PresetLineDashValues.Dot;
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.DashGEL:
					return PresetLineDashValues.Dash;
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.LongDashGEL:
					return PresetLineDashValues.LargeDash;
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.DashDotGEL:
					return PresetLineDashValues.DashDot;
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.LongDashDotGEL:
					return PresetLineDashValues.LargeDashDot;
				case GrapeCity.SharpCells.Implementation.ShapeLineDashing.LongDashDotDotGEL:
					return PresetLineDashValues.LargeDashDotDot;
				default:
					return PresetLineDashValues.Solid;
			}
		}

		/// <summary>
		/// Flat is both the result for an explicit Flat and the fallback for any other cap.
		/// </summary>
		public static LineCapValues LineCapToOpenXml(GrapeCity.SharpCells.Implementation.ShapeLineCap cap)
		{
			switch (cap)
			{
				case GrapeCity.SharpCells.Implementation.ShapeLineCap.Round:
					return LineCapValues.Round;
				case GrapeCity.SharpCells.Implementation.ShapeLineCap.Square:
					return LineCapValues.Square;
				case GrapeCity.SharpCells.Implementation.ShapeLineCap.Flat:
					return LineCapValues.Flat;
				default:
					return LineCapValues.Flat;
			}
		}

		public static CompoundLineValues CompoundToOpenXml(GrapeCity.SharpCells.Implementation.Compound compound)
		{
			// Only Double is recognised. Every other compound type is written as a single line.
			if (compound == GrapeCity.SharpCells.Implementation.Compound.Double)
				return CompoundLineValues.Double;

			return CompoundLineValues.Single;
		}
	}
}
