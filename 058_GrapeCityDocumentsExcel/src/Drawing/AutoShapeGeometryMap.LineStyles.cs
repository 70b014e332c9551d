/*
 * Translates between the public drawing enums and the internal model enums for line dash, compound
 * line style and anchoring, converts angles to and from an integer form, and tests anchored shapes
 * for fully populated property chains. Each converter is a switch that starts from a default
 * result, so an enum value with no case maps to solid, single, two-cell or move-and-size. The enum
 * pairs mirror each other, so any listed member converted one way and back comes out unchanged.
 * The predicates only walk null-checked property paths on the shape and never modify it.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class AutoShapeGeometryMap
    {
        /// <summary>
        /// Lists, per shape type, the positions of the adjustment values this table singles out; a
        /// shape type absent here has no entry, and the dictionary indexer throws
        /// KeyNotFoundException for it.
        /// </summary>
        private static readonly Dictionary<AutoShapeType, List<int>> AdjustmentIndexMap = new Dictionary<AutoShapeType, List<int>>
        {
            { AutoShapeType.Pie, new List<int> {0, 1 } },
            { AutoShapeType.Arc, new List<int> {0, 1 } },
            { AutoShapeType.BlockArc, new List<int> {0, 1 } },
            { AutoShapeType.Chord, new List<int> {0, 1 } },
            { AutoShapeType.CircularArrow, new List<int> { 1,2,3 } },
            { AutoShapeType.LeftCircularArrow, new List<int> { 1,2,3 } },
            { AutoShapeType.LeftRightCircularArrow, new List<int> { 1,2,3 } },
            { AutoShapeType.MathNotEqual, new List<int> {1} }
        };

        /// <summary>
        /// True when the shape's Geometry.Content.Series.Binding chain is fully non-null, or when
        /// ChartTypeHelper.HasSeriesData reports true for the shape; either test alone is enough.
        /// </summary>
        private static bool HasSeriesFill(AnchoredShape shape)
        {
            var result = false;

            if(shape != null && shape.Geometry != null && shape.Geometry.Content != null && shape.Geometry.Content.Series != null && shape.Geometry.Content.Series.Binding != null)
                result = true;

            // Evaluated whatever the null-chain test found; it can only raise result to true,
            // never reset it.
            if (ChartTypeHelper.HasSeriesData(shape))
                result = true;
        
            return result;
        }

        /// <summary>
        /// True only when Definition.LayoutInfo can be reached; a null shape gives false.
        /// </summary>
        private static bool HasOutlineData(AnchoredShape shape)
        {
            return shape != null && shape.Definition != null && shape.Definition.LayoutInfo != null;
        }

        /// <summary>
        /// Requires Group together with both its Margin and its ShapeData.
        /// </summary>
        private static bool HasFillData(AnchoredShape shape)
        {
            return shape != null && shape.Group != null && shape.Group.Margin != null && shape.Group.ShapeData != null;
        }

        /// <summary>
        /// Requires Connector with both Line and LayoutInfo set.
        /// </summary>
        private static bool HasEffectData(AnchoredShape shape)
        {
            return shape != null && shape.Connector != null && shape.Connector.Line != null && shape.Connector.LayoutInfo != null;
        }

        /// <summary>
        /// Requires Chart and its Effect to be present.
        /// </summary>
        private static bool HasTextData(AnchoredShape shape)
        {
            return shape != null && shape.Chart != null && shape.Chart.Effect != null;
        }

        /// <summary>
        /// The null-conditional chain yields null, and so false, as soon as any link from Grouping
        /// down to Series.Reference is missing.
        /// </summary>
        private static bool HasGlowData(AnchoredShape shape)
        {
            return shape?.Grouping?.Reference?.Geometry?.Content?.Series?.Reference != null;
        }

        /// <summary>
        /// Maps each public dash style to the internal member of the same name in lower camel case;
        /// the reverse mapping is ToLineDashStyle.
        /// </summary>
        internal static LineDashStyle2 ToInternalDashStyle(LineDashStyle style)
        {
            var result = LineDashStyle2.solid;

            switch (style)
            {
                case LineDashStyle.Solid:
                    result = LineDashStyle2.solid;
                    break;
                case LineDashStyle.SquareDot:
                    result = LineDashStyle2.squareDot;
                    break;
                case LineDashStyle.RoundDot:
                    result = LineDashStyle2.roundDot;
                    break;
                case LineDashStyle.Dash:
                    result = LineDashStyle2.dash;
                    break;
                case LineDashStyle.DashDot:
                    result = LineDashStyle2.dashDot;
                    break;
                case LineDashStyle.DashDotDot:
                    result = LineDashStyle2.dashDotDot;
                    break;
                case LineDashStyle.LongDash:
                    result = LineDashStyle2.longDash;
                    break;
                case LineDashStyle.LongDashDot:
                    result = LineDashStyle2.longDashDot;
                    break;
                case LineDashStyle.LongDashDotDot:
                    result = LineDashStyle2.longDashDotDot;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps each public compound line style to its internal counterpart; the reverse mapping is
        /// ToLineStyle.
        /// </summary>
        internal static LineCompoundStyle ToInternalLineStyle(LineStyle style)
        {
            var result = LineCompoundStyle.single;

            switch (style)
            {
                case LineStyle.Single:
                    result = LineCompoundStyle.single;
                    break;
                case LineStyle.ThinThin:
                    result = LineCompoundStyle.thinThin;
                    break;
                case LineStyle.ThinThick:
                    result = LineCompoundStyle.thinThick;
                    break;
                case LineStyle.ThickThin:
                    result = LineCompoundStyle.thickThin;
                    break;
                case LineStyle.ThickBetweenThin:
                    result = LineCompoundStyle.thickBetweenThin;
                    break;
            }

            return result;
        }

        internal static LineStyle ToLineStyle(LineCompoundStyle style)
        {
            var result = LineStyle.Single;

            switch (style)
            {
                case LineCompoundStyle.single:
                    result = LineStyle.Single;
                    break;
                case LineCompoundStyle.thinThin:
                    result = LineStyle.ThinThin;
                    break;
                case LineCompoundStyle.thinThick:
                    result = LineStyle.ThinThick;
                    break;
                case LineCompoundStyle.thickThin:
                    result = LineStyle.ThickThin;
                    break;
                case LineCompoundStyle.thickBetweenThin:
                    result = LineStyle.ThickBetweenThin;
                    break;
            }

            return result;
        }

        internal static LineDashStyle ToLineDashStyle(LineDashStyle2 style)
        {
            var result = LineDashStyle.Solid;

            switch (style)
            {
                case LineDashStyle2.solid:
                    result = LineDashStyle.Solid;
                    break;
                case LineDashStyle2.squareDot:
                    result = LineDashStyle.SquareDot;
                    break;
                case LineDashStyle2.roundDot:
                    result = LineDashStyle.RoundDot;
                    break;
                case LineDashStyle2.dash:
                    result = LineDashStyle.Dash;
                    break;
                case LineDashStyle2.dashDot:
                    result = LineDashStyle.DashDot;
                    break;
                case LineDashStyle2.dashDotDot:
                    result = LineDashStyle.DashDotDot;
                    break;
                case LineDashStyle2.longDash:
                    result = LineDashStyle.LongDash;
                    break;
                case LineDashStyle2.longDashDot:
                    result = LineDashStyle.LongDashDot;
                    break;
                case LineDashStyle2.longDashDotDot:
                    result = LineDashStyle.LongDashDotDot;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Stores an angle as 65536 minus the angle times 65500 (100 × 655), truncated toward zero
        /// by the int cast. Example: 1 becomes 65536 − 65500 = 36 and 0 becomes 65536, while 2
        /// gives 65536 − 131000 = −65464. Fractions finer than 1/65500 are lost, e.g. 0.00001 ×
        /// 65500 = 0.655 truncates to 0.
        /// </summary>
        internal static int ToInternalAngle(double angle)
        {
            return ((0x10000) - (int)(angle * 100d * 655d));
        }

        /// <summary>
        /// Inverse of ToInternalAngle: (65536 − value) / 65500. Example: 36 gives 65500 / 65500 = 1
        /// and 65536 gives 0, so angles that scale to whole numbers round-trip exactly.
        /// </summary>
        internal static double FromInternalAngle(int value)
        {
            return ((0x10000) - value) / 100d / 655d;
        }

        /// <summary>
        /// MoveAndSize maps to twoCell, Move to oneCell and FreeFloating to absolute; any other
        /// value keeps the twoCell default.
        /// </summary>
        internal static AnchorBehavior ToAnchorType(Placement placement)
        {
            var result = AnchorBehavior.twoCell;

            switch (placement)
            {
                case Placement.MoveAndSize:
                    result = AnchorBehavior.twoCell;
                    break;
                case Placement.Move:
                    result = AnchorBehavior.oneCell;
                    break;
                case Placement.FreeFloating:
                    result = AnchorBehavior.absolute;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reverse of ToAnchorType; an unmatched anchor keeps the MoveAndSize default.
        /// </summary>
        internal static Placement ToPlacement(AnchorBehavior anchor)
        {
            var result = Placement.MoveAndSize;

            switch (anchor)
            {
                case AnchorBehavior.twoCell:
                    result = Placement.MoveAndSize;
                    break;
                case AnchorBehavior.oneCell:
                    result = Placement.Move;
                    break;
                case AnchorBehavior.absolute:
                    result = Placement.FreeFloating;
                    break;
            }

            return result;
        }
    }
}
