using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents subreport or rectangle grouping in <b>MapSubItem</b>.
    /// </summary>
    public abstract class MapSubItem
    {
        /// <summary>
        /// Protected because only concrete sub-items are built. Every sub-item starts with a styled
        /// background and border and a z-index of "0". The margins, MapLocation and MapSize are
        /// left unset.
        /// </summary>
        protected MapSubItem()
        {
            // The gradient type is passed as the enum name string from Defaults, and ShadowOffset
            // as "1pt". These values must stay in step with the remarks on the Style property,
            // which list the same defaults.
            Style = new Style
            {
                BackgroundColor = Defaults.BackgroundColor,
                BackgroundGradientEndColor = Defaults.BackgroundGradientEndColor,
                BackgroundGradientType = Defaults.BackgroundGradientType,
                ShadowOffset = Defaults.ShadowOffset
            };
            // Defaults.BorderStyle is already a string here, unlike in MapSpatialElementTemplate,
            // so no ToString call is needed when assigning the Default slot.
            Style.BorderStyle.Default = Defaults.BorderStyle;
            Style.BorderColor.Default = Defaults.BorderColor;
            // ZIndex is parsed from the constant "0" as an integer expression, so it matches its
            // DefaultValue attribute from the start. The left, right, top and bottom margins stay
            // null until they are set.
            ZIndex = ExpressionInfo.Parse(Defaults.ZIndex, ExpressionResultType.Integer);
        }

        /// <summary>
        /// Gets or sets the style information for the <b>MapSubItem</b>.
        /// </summary>
        /// <remarks>
        /// The default value for <see cref="Style.BorderColor"/> property is "Gray".<br/>
        /// The default value for <see cref="Style.BorderStyle"/> property is <see cref="BorderDrawingStyle.Solid"/>.<br/>
        /// The default value for <see cref="Style.BackgroundGradientEndColor"/> property is "Gainsboro".<br/>
        /// The default value for <see cref="Style.BackgroundGradientType"/> property is <see cref="BackgroundGradientType.LeftRight"/>.<br/>
        /// The default value for <see cref="Style.BackgroundColor"/> property is "White".<br/>
        /// The default value for <see cref="Style.ShadowOffset"/> property is "1pt".<br/>
        /// </remarks>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets location settings of subreport or rectangle grouping.
        /// </summary>
        public MapLocation MapLocation { get; set; }

        /// <summary>
        /// Gets or sets size settings of subreport or rectangle grouping.
        /// </summary>
        public MapSize MapSize { get; set; }

        /// <summary>
        /// Gets or sets the left margin of the <b>MapSubItem</b>.
        /// </summary>
        /// <remarks>
        /// The default value is "0in".
        /// </remarks>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(Defaults.Margin)]
        public ExpressionInfo LeftMargin { get; set; }

        /// <summary>
        /// Gets or sets the right margin of the <b>MapSubItem</b>.
        /// </summary>
        /// <remarks>
        /// The default value is "0in".
        /// </remarks>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(Defaults.Margin)]
        public ExpressionInfo RightMargin { get; set; }

        /// <summary>
        /// Gets or sets the top margin of the <b>MapSubItem</b>.
        /// </summary>
        /// <remarks>
        /// The default value is "0in".
        /// </remarks>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(Defaults.Margin)]
        public ExpressionInfo TopMargin { get; set; }

        /// <summary>
        /// Gets or sets the bottom margin of the <b>MapSubItem</b>.
        /// </summary>
        /// <remarks>
        /// The default value is "0in".
        /// </remarks>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(Defaults.Margin)]
        public ExpressionInfo BottomMargin { get; set; }

        /// <summary>
        /// Gets or sets the z-ordering of the <B>MapSubItem</B> with overlapping locations.
        /// </summary>
        /// <value>
        /// An expression or a value that evaluates to an integer or null.
        /// </value>
        [ExpressionBaseType(typeof(int))]
        [DefaultValue(Defaults.ZIndex)]
        public ExpressionInfo ZIndex { get; set; }

        /// <summary>
        /// Gets all expressions in the <see cref="MapSubItem"/>.
        /// </summary>
        /// <returns>A collection of <see cref="ExpressionInfo"/>.</returns>
        internal virtual IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The scalar expressions are yielded without null checks, so the margins arrive as
            // null entries unless they have been assigned. BottomMargin appears more than once in
            // this sequence, and callers receive it each time.
            yield return ZIndex;
            yield return BottomMargin;
            yield return TopMargin;
            yield return RightMargin;
            yield return LeftMargin;
            yield return BottomMargin;
            yield return BottomMargin;
            // MapSize and MapLocation are not created by the constructor, so they contribute
            // expressions only after a caller assigns them.
            if (MapSize != null)
                foreach (var expr in MapSize.GetExpressions())
                    yield return expr;
            if (MapLocation != null)
                foreach (var expr in MapLocation.GetExpressions())
                    yield return expr;
            // Style expressions come last here, whereas MapSpatialElementTemplate yields them
            // first. Consumers should not rely on a shared ordering between the two kinds of item.
            if (Style != null)
                foreach (var expr in ((IExpressionSource)Style).GetExpressions())
                    yield return expr;
        }

        /// <summary>
        /// Defines the default value of the DesignTime properties.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Gets the value of the <see cref="ZIndex"/> property.
            /// </summary>
            /// <value>
            /// The value "0".
            /// </value>
            public const string ZIndex = "0";

            /// <summary>
            /// The value of <see cref="TopMargin"/> property.
            /// </summary>
            /// <value>
            /// The value: "0in".
            /// </value>
            public const string Margin = "0in";

            /// <summary>
            /// Gets the value of the <see cref="Style.ShadowOffset">style's ShadowOffset property</see>.
            /// </summary>
            /// <value>
            /// The value "1pt".
            /// </value>
            public const string ShadowOffset = "1pt";

            /// <summary>
            /// The value of <see cref="Style.BackgroundColor">style's BackgroundColor property</see>.
            /// </summary>
            /// <value>
            /// The value: "White".
            /// </value>
            public static readonly string BackgroundColor = "White";

            /// <summary>
            /// The value of <see cref="Style.BackgroundGradientEndColor">style's BackgroundGradientEndColor property</see>.
            /// </summary>
            /// <value>
            /// The value: "Gainsboro".
            /// </value>
            public static readonly string BackgroundGradientEndColor = "Gainsboro";

            /// <summary>
            /// The value of <see cref="Style.BackgroundGradientType">style's BackgroundGradientType property</see>.
            /// </summary>
            /// <value>
            /// The value: <see cref="BackgroundGradientType.LeftRight"/>.
            /// </value>
            public static readonly string BackgroundGradientType = PageReportModel.BackgroundGradientType.LeftRight.ToString();

            /// <summary>
            /// The value of <see cref="Style.BorderColor">style's BorderColor property</see>.
            /// </summary>
            /// <value>
            /// The value: "Gray".
            /// </value>
            public static readonly string BorderColor = "Gray";

            /// <summary>
            /// The value of <see cref="Style.BorderStyle">style's BorderStyle property</see>.
            /// </summary>
            /// <value>
            /// The value: <see cref="BorderDrawingStyle.Solid"/>.
            /// </value>
            public static readonly string BorderStyle = BorderDrawingStyle.Solid.ToString();
        }
    }
}
