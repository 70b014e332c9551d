using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a base dockable sub item for <see cref="MapLayer"/>.
    /// </summary>
    public abstract class MapDockableSubItem : MapSubItem
    {
        /// <summary>
        /// Specifies default values for MapDockableSubItem positions.
        /// </summary>
        public enum MapPosition
        {
            /// <summary>
            /// Indicates the Top Center position.
            /// </summary>
            TopCenter,

            /// <summary>
            /// Indicates the Top Left position.
            /// </summary>
            TopLeft,

            /// <summary>
            /// Indicates the Top Right position.
            /// </summary>
            TopRight,

            /// <summary>
            /// Indicates the Left Top position.
            /// </summary>
            LeftTop,

            /// <summary>
            /// Indicates the Left Center position.
            /// </summary>
            LeftCenter,

            /// <summary>
            /// Indicates the Left Bottom position.
            /// </summary>
            LeftBottom,

            /// <summary>
            /// Indicates the Right Top position.
            /// </summary>
            RightTop,

            /// <summary>
            /// Indicates the Right Center position.
            /// </summary>
            RightCenter,

            /// <summary>
            /// Indicates the Right Bottom position.
            /// </summary>
            RightBottom,

            /// <summary>
            /// Indicates the Bottom Right position.
            /// </summary>
            BottomRight,

            /// <summary>
            /// Indicates the Bottom Center position.
            /// </summary>
            BottomCenter,
            /// <summary>
            /// Indicates the Bottom Left position.
            /// </summary>
            BottomLeft
        }

        /// <summary>
        /// Contains values that specify defaults for MapDockableSubItem
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Specifies the <see cref="Position" /> default value.
            /// </summary>
            public const MapPosition Position = MapPosition.TopCenter;

            /// <summary>
            /// Specifies the <see cref="DockOutsideViewport" /> default value.
            /// </summary>
            public const bool DockOutsideViewport = false;

            /// <summary>
            /// Specifies the <see cref="Hidden" /> default value.
            /// </summary>
            public const bool Hidden = false;

            /// <summary>
            /// Specifies the <see cref="Tooltip" /> default value.
            /// </summary>
            public const string Tooltip = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapDockableSubItem"/> class.
        /// </summary>
        protected MapDockableSubItem()
        {
            // Enum and bool defaults are turned into their string names, for example "TopCenter"
            // and "False", so the stored text matches what the DefaultValue attributes describe.
            Position = ExpressionInfo.FromString(Defaults.Position.ToString());
            Hidden = ExpressionInfo.FromString(Defaults.Hidden.ToString());
            DockOutsideViewport = ExpressionInfo.FromString(Defaults.DockOutsideViewport.ToString());
            // ToolTip starts as an empty string expression, which matches the Tooltip default, so
            // it is never null after construction.
            ToolTip = ExpressionInfo.FromString(string.Empty);
        }

        /// <summary>
        /// Gets or sets the action information to specify one or more actions to take as a response to user input. 
        /// </summary>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the map's position that specifies where to put the inset map.
        /// </summary>
        [DefaultValue(Defaults.Position)]
        [ExpressionBaseType(typeof(MapPosition))]
        public ExpressionInfo Position { get; set; }

        /// <summary>
        /// Gets or sets the DockOutsideViewport that specifies whether to dock the sub item outside the viewport.
        /// </summary>
        [DefaultValue(Defaults.DockOutsideViewport)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo DockOutsideViewport { get; set; }

        /// <summary>
        /// Gets or sets the Hidden that specifies whether to hide the map.
        /// </summary>
        [DefaultValue(Defaults.Hidden)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo Hidden { get; set; }

        /// <summary>
        /// Gets or sets the tool tip to display on this MapDockableSubItem.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), Defaults.Tooltip)]
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo ToolTip { get; set; }

        /// <summary>
        /// ActionInfo has no default, so its expressions are added only when an action has been
        /// assigned.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            IEnumerable<ExpressionInfo> baseExpressions = base.GetExpressions();

            if (ActionInfo != null)
            {
                baseExpressions = baseExpressions.Concat(ActionInfo.GetExpressions());
            }

            // The four dockable properties are appended after the base and action expressions.
            // Derived classes then append their own expressions after these, giving a fixed order
            // from base to derived.
            return baseExpressions.Concat(new ExpressionInfo[] { ToolTip, Hidden, DockOutsideViewport, Position });
        }
    }
}
