namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.Globalization;
    using System.Linq;
    using System.Collections.Generic;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.QuaveRen.Rdl;
    using System.ComponentModel;
    /// <summary>
    /// Represents a map title.
    /// </summary>
    public sealed class MapTitle : MapDockableSubItem
    {
        /// <summary>
        /// Provides default values for <see cref="MapTitle"/>.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Indicates the default value of the <see cref="Angle"/> property.
            /// </summary>
            public const double Angle = 0;

            /// <summary>
            /// Indicates the default value of the <see cref="Text"/> property.
            /// </summary>
            public const string Text = "";

            /// <summary>
            /// Indicates the default value of the <see cref="TextShadowOffset"/> property.
            /// </summary>
            public const string TextShadowOffset = "0pt";

            /// <summary>
            /// Indicates the default value of the <see cref="GrapeCity.QuaveRen.PageReportModel.StyleExtendedPropertySchema.ShadowOffset"/> property.
            /// </summary>
            public const string ShadowOffsetDefaultValue = "0pt";

            /// <summary>
            /// Indicates the default value of the <see cref="GrapeCity.QuaveRen.PageReportModel.StyleExtendedPropertySchema.BackgroundColor"/> property.
            /// </summary>
            public const string BackgroundColor = "";

            /// <summary>
            /// Indicates the default value of the <see cref="GrapeCity.QuaveRen.PageReportModel.StyleExtendedPropertySchema.BackgroundGradientEndColor"/> property.
            /// </summary>
            public const string BackgroundGradientEndColor = "";

            /// <summary>
            /// Indicates the default value of the <see cref="GrapeCity.QuaveRen.PageReportModel.StylePropertySchema.FontWeight"/> property.
            /// </summary>
            public readonly static string FontWeight = PageReportModel.FontWeight.Bold.ToString();

            /// <summary>
            /// Indicates the default value of the <see cref="GrapeCity.QuaveRen.PageReportModel.StyleExtendedPropertySchema.BackgroundGradientType"/> property.
            /// </summary>
            public readonly static string BackgroundGradientType = PageReportModel.BackgroundGradientType.None.ToString();

            /// <summary>
            /// Indicates the default value of the <see cref="GrapeCity.QuaveRen.PageReportModel.StylePropertySchema.BorderStyle"/> property.
            /// </summary>
            public const BorderDrawingStyle BorderStyle = BorderDrawingStyle.None;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MapTitle"/> class.
        /// </summary>
        public MapTitle()
        {
            // The default is formatted with the invariant culture so the parsed float literal does
            // not depend on the current culture's decimal separator; Float is passed so the
            // expression is typed as a number rather than as text.
            Angle = ExpressionInfo.Parse(Defaults.Angle.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            // Unlike Angle, this length default is assigned as a plain string conversion, so "0pt"
            // is kept as entered and is not parsed as a number.
            TextShadowOffset = (ExpressionInfo)Defaults.TextShadowOffset;
            // The background, gradient and shadow style values start as "Inherit" rather than the
            // empty-string constants in Defaults, so a new title takes these values from its
            // container until they are set.
            Style.BackgroundColor = (ExpressionInfo)"Inherit";
            Style.BackgroundGradientEndColor = (ExpressionInfo)"Inherit";
            Style.BackgroundGradientType = (ExpressionInfo)"Inherit";
            // FontWeight is the one style value that starts with an explicit value, Bold, taken
            // from the enum name rather than from "Inherit".
            Style.FontWeight = (ExpressionInfo)Defaults.FontWeight;
            // Only the default border side is set here, so any side left unset follows it.
            Style.BorderStyle.Default = (ExpressionInfo)"Inherit";
            Style.ShadowOffset = (ExpressionInfo)"Inherit";
        }

        /// <summary>
        /// Gets or sets the identifier for the element. The identifier uniquely identifies an
        /// element within a <see cref="Report"/>.
        /// </summary>
        /// <remarks>
        /// <p>The <see cref="Name"/> setting must be unique within
        /// the report.</p>
        /// </remarks>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the text displayed in the map title. The default value is an empty string.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), "")]
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Text { get; set; }

        /// <summary>
        /// Gets or sets the angle of the map title's text. The default value is 0.
        /// </summary>
        [DefaultValue(0d)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo Angle { get; set; }

        /// <summary>
        /// Gets or sets the shadow offset for the map title's text. The default value is "0pt".
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), "0pt")]
        [ExpressionBaseType(typeof(Length))]
        public ExpressionInfo TextShadowOffset { get; set; }

        /// <summary>
        /// Text is included even though the constructor never assigns it, so a new title yields
        /// null for Text; consumers of this sequence must allow null entries.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The base expressions come first and this title's own three follow, so checking
            // reports the inherited properties before Text, Angle and TextShadowOffset.
            return base.GetExpressions()
                .Concat(new ExpressionInfo[] { Text, Angle, TextShadowOffset });
        }
    }
}
