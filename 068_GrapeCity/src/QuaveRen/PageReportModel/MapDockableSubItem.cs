/*
 * Base for map sub-items docked to the map: it adds a docking position, hidden and
 * outside-viewport flags, a tooltip and an optional action. The constructor sets these to
 * TopCenter, False, False and an empty tooltip before any derived constructor runs, so derived
 * classes can overwrite them. GetExpressions extends the base sub-item's list, and derived types
 * append their own expressions after these.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public abstract class MapDockableSubItem : MapSubItem
    {
        /// <summary>
        /// Twelve docking spots, three per edge; Position stores the chosen name as text.
        /// </summary>
        public enum MapPosition
        {
            TopCenter,

            TopLeft,

            TopRight,

            LeftTop,

            LeftCenter,

            LeftBottom,

            RightTop,

            RightCenter,

            RightBottom,

            BottomRight,

            BottomCenter,

            BottomLeft
        }

        public static class Defaults
        {
            public const bool DockOutsideViewport = false;

            public const bool Hidden = false;

            public const string Tooltip = "";

            public const MapPosition Position = MapPosition.TopCenter;
        }

        /// <summary>
        /// false.ToString() yields "False". These literals repeat the Defaults values rather than
        /// reading them, so the two must be changed together.
        /// </summary>
        protected MapDockableSubItem()
        {
            Position = ExpressionInfo.FromString(MapPosition.TopCenter.ToString());
            Hidden = ExpressionInfo.FromString(false.ToString());
            DockOutsideViewport = ExpressionInfo.FromString(false.ToString());
            ToolTip = ExpressionInfo.FromString("");
        }

        public ActionInfo ActionInfo { get; set; }

        [ExpressionBaseType(typeof(MapPosition))]
        [DefaultValue(MapPosition.TopCenter)]
        public ExpressionInfo Position { get; set; }

        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(false)]
        public ExpressionInfo DockOutsideViewport { get; set; }

        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(false)]
        public ExpressionInfo Hidden { get; set; }

        [ExpressionBaseType(typeof(string))]
        [DefaultValue(typeof(ExpressionInfo), "")]
        public ExpressionInfo ToolTip { get; set; }

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            var expressions = base.GetExpressions();

            // ActionInfo is optional; when it is null, its expressions are left out of the
            // sequence.
            if (ActionInfo != null)
                expressions = expressions.Concat(ActionInfo.GetExpressions());

            return expressions.Concat(new[]
                {
                    ToolTip,
                    Hidden,
                    DockOutsideViewport,
                    Position
                });
        }

    }
}
