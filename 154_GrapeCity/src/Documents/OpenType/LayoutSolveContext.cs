/*
 * Groups mutable state in one object. It holds collections of constraints, rects, anchor points
 * and contours, slots for four position constraints and one angle constraint, and numeric fields
 * for edges, sizes, margins, padding, flags and counters. It has no logic beyond two lazy list
 * getters and validates nothing. Callers read and write the fields directly.
 */
namespace GrapeCity.Documents.OpenType
{

    internal class LayoutSolveContext
    {
        /// <summary>
        /// Created eagerly, so constraints can be appended without a null check.
        /// </summary>
        internal System.Collections.Generic.List<GrapeCity.Documents.Layout.Constraint> Constraints = new System.Collections.Generic.List<GrapeCity.Documents.Layout.Constraint>();
        /// <summary>
        /// Nothing here creates this set, so it stays null until a caller assigns it.
        /// </summary>
        internal System.Collections.Generic.HashSet<GrapeCity.Documents.Layout.LayoutRect> LayoutRects;
        /// <summary>
        /// May be null; use GetOrCreateAnchorPoints when a list is needed.
        /// </summary>
        internal System.Collections.Generic.List<GrapeCity.Documents.Layout.AnchorPoint> AnchorPoints;
        internal System.Collections.Generic.List<GrapeCity.Documents.Layout.Contour> Contours;
        /// <summary>
        /// Single slots: each holds at most one constraint, and assigning one replaces the previous
        /// constraint.
        /// </summary>
        internal GrapeCity.Documents.Layout.PositionConstraint LeftConstraint;
        internal GrapeCity.Documents.Layout.PositionConstraint RightConstraint;
        internal GrapeCity.Documents.Layout.PositionConstraint TopConstraint;
        internal GrapeCity.Documents.Layout.PositionConstraint BottomConstraint;
        internal GrapeCity.Documents.Layout.AngleConstraint AngleConstraint;
        internal float LeftEdge;
        internal float TopEdge;
        internal float RightEdge;
        internal float BottomEdge;
        internal float CenterX;
        internal float CenterY;
        internal float Width;
        internal float Height;
        internal float MinWidth;
        internal float MaxWidth;
        internal float MinHeight;
        internal float MaxHeight;
        internal float PreferredWidth;
        internal float PreferredHeight;
        internal float MarginLeft;
        internal float MarginTop;
        internal float MarginRight;
        internal float MarginBottom;
        internal float PaddingLeft;
        internal float PaddingTop;
        internal float PaddingRight;
        internal GrapeCity.Documents.Layout.ParamFlags ParamFlags;
        internal int HorizontalOrder;
        internal int VerticalOrder;
        internal int PassCount;
        internal int VisitIndex;
        internal int PendingCount;
        internal int SortKey;
        internal int LayoutPass;
        internal int IterationCount;
        internal int StepCount;
        internal int SolvedCount;
        internal int RectIndex;
        internal int ConstraintIndex;
        /// <summary>
        /// The first call allocates and caches the list, and later calls return that same instance,
        /// so items added through it persist in the context.
        /// </summary>
        internal System.Collections.Generic.List<GrapeCity.Documents.Layout.AnchorPoint> GetOrCreateAnchorPoints()
        {
            System.Collections.Generic.List<GrapeCity.Documents.Layout.AnchorPoint> list = this.AnchorPoints;
            if (list == null)
            {
                list = new System.Collections.Generic.List<GrapeCity.Documents.Layout.AnchorPoint>();
                this.AnchorPoints = list;
            }
            return list;
        }

        /// <summary>
        /// Uses the same lazy pattern for Contours.
        /// </summary>
        internal System.Collections.Generic.List<GrapeCity.Documents.Layout.Contour> GetOrCreateContours()
        {
            System.Collections.Generic.List<GrapeCity.Documents.Layout.Contour> list = this.Contours;
            if (list == null)
            {
                list = new System.Collections.Generic.List<GrapeCity.Documents.Layout.Contour>();
                this.Contours = list;
            }
            return list;
        }
    }
}
