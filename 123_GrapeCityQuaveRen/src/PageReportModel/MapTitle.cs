using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specifies a title of a map.
    /// </summary>
    public sealed class MapTitle : MapDockableSubItem
    {
        /// <summary>
        /// Specifies default property values of a <see cref="MapTitle"/> object.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Specifies the default value of the <see cref="Angle"/> property.
            /// </summary>
            public const double Angle = 0.0d;
            /// <summary>
            /// Specifies the default value of the <see cref="Text"/> property.
            /// </summary>
            public const string Text = "";
            /// <summary>
            /// Specifies the default value of the <see cref="TextShadowOffset"/> property.
            /// </summary>
            public const string TextShadowOffset = "0pt";
            /// <summary>
            /// Specifies the default value of the shadow offset.
            /// </summary>
            public const string ShadowOffsetDefaultValue = "0pt";
            /// <summary>
            /// Specifies the default value of the background color.
            /// </summary>
            public const string BackgroundColor = "";
            /// <summary>
            /// Specifies the default value of the background gradient end color.
            /// </summary>
            public const string BackgroundGradientEndColor = "";
            /// <summary>
            /// Specifies the default value of the border style.
            /// </summary>
            public const BorderDrawingStyle BorderStyle = BorderDrawingStyle.None;
            /// <summary>
            /// Specifies the default value of the font weight.
            /// </summary>
            public static readonly string FontWeight = Enum.GetName(typeof(FontWeight), PageReportModel.FontWeight.Bold);
            /// <summary>
            /// Specifies the default value of the background gradient type.
            /// </summary>
            public static readonly string BackgroundGradientType = Enum.GetName(
                typeof(BackgroundGradientType),
                PageReportModel.BackgroundGradientType.None
            );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapTitle"/> class.
        /// </summary>
        public MapTitle()
        {
            // The default is formatted with the invariant culture so the parsed text is "0" and
            // never carries a culture-specific decimal separator.
            Angle = ExpressionInfo.Parse(
                Defaults.Angle.ToString(CultureInfo.InvariantCulture),
                ExpressionResultType.Float
            );
            // The string is assigned directly, which only works if ExpressionInfo converts
            // implicitly from string.
            TextShadowOffset = Defaults.TextShadowOffset;

            // These style values are set to "Inherit" rather than to the Defaults constants, so
            // the title takes them from its container unless they are set explicitly.
            Style.BackgroundColor = "Inherit";
            Style.BackgroundGradientEndColor = "Inherit";
            Style.BackgroundGradientType = "Inherit";
            // Bold is the one style value set outright; Defaults.FontWeight holds the enum name,
            // so the style receives "Bold" as text.
            Style.FontWeight = Defaults.FontWeight;

            // BorderStyle.Default is set to "Inherit" even though Defaults.BorderStyle is None.
            Style.BorderStyle.Default = "Inherit";
            Style.ShadowOffset = "Inherit";
        }

        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets an expression that contains the text in the title.
        /// </summary>
        [ExpressionBaseType(typeof(string))]
        [DefaultValue(typeof(ExpressionInfo), Defaults.Text)]
        public ExpressionInfo Text { get; set; }

        /// <summary>
        /// Gets or sets an expression that specifies the angle at which to draw the text.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(Defaults.Angle)]
        public ExpressionInfo Angle { get; set; }

        /// <summary>
        /// Gets or sets the distance of the drop shadow from the map title.
        /// </summary>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(typeof(ExpressionInfo), Defaults.TextShadowOffset)]
        public ExpressionInfo TextShadowOffset { get; set; }

        /// <summary>
        /// Text, Angle and TextShadowOffset follow the base expressions, so evaluation sees them
        /// after those of the dockable sub item.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions() =>
            base.GetExpressions().Concat(new[]
            {
                Text,
                Angle,
                TextShadowOffset,
            });
    }
}
