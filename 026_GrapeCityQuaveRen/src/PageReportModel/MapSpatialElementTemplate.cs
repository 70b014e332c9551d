using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the definition of how to draw one or more spatial data elements associated with Map.
    /// </summary>
    public abstract class MapSpatialElementTemplate : ICloneable
    {
        /// <summary>
        /// Clones the data element template.
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// Gets or sets the style of the spatial element data.
        /// </summary>
        /// <value>
        /// Refer to Style
        /// </value>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the information that specifies an alternate action to perform when this element is clicked in a rendered report.
        /// </summary>
        public ActionInfo ActionInfo { get; set; }
        

        /// <summary>
        /// Gets or sets a Boolean expression or value that determines thevisibility of the data element.
        /// </summary>
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo Hidden { get; set; }

        /// <summary>
        /// Gets or sets an expression or value that specifies the X offset location of the data element in points.
        /// </summary>
        [DefaultValue(Defaults.OffsetX)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo OffsetX { get; set; }

        /// <summary>
        /// Gets or sets an expression or value that specifies the Y offset location of the data element in points.
        /// </summary>
        [DefaultValue(Defaults.OffsetY)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo OffsetY { get; set; }

        /// <summary>
        /// Gets or sets a text expression that specifies the label for the data element.
        /// </summary>
        /// <value>
        /// The label for the data element.
        /// </value>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Label { get; set; }

        /// <summary>
        /// Gets or sets a text expression that specifies a tool tip for the data element.
        /// </summary>
        /// <value>
        /// The tooltip text for data element.
        /// </value>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the name of the data element as defined in the spatial dataset.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets a value that controls if the data element is included in the report output.
        /// </summary>
        [DefaultValue(Defaults.DataElementOutput)]
        public DataElementOutput DataElementOutput { get; set; }

        /// <summary>
        /// Gets or sets an expression that specifies the label for the data element.
        /// </summary>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo DataElementLabel { get; set; }

        /// <summary>
        /// Gets all expressions in the <see cref="MapSpatialElementTemplate"/>.
        /// </summary>
        /// <returns>A collection of <see cref="ExpressionInfo"/>.</returns>
        internal virtual IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Style and ActionInfo are settable and may be null, so both are checked before their
            // nested expressions are walked. The order here is the order in which the designer
            // receives the expressions.
            if (Style != null)
                foreach (var expr in ((IExpressionSource)Style).GetExpressions())
                    yield return expr;
            // An action contributes its own expressions, such as hyperlink or drill-through
            // targets, and is skipped entirely when none is assigned.
            if (ActionInfo != null)
                foreach (var operation in ActionInfo.GetExpressions())
                    yield return operation;
            // These six properties are yielded without a null check, so callers of this sequence
            // must accept null entries for any expression left unset. The constructor only fills
            // OffsetX and OffsetY, so Hidden, Label, ToolTip and DataElementLabel start out null.
            yield return Hidden;
            yield return OffsetX;
            yield return OffsetY;
            yield return Label;
            yield return ToolTip;
            yield return DataElementLabel;
        }

        /// <summary>
        /// Protected because only concrete templates are built. Each new template starts with
        /// output enabled, zero offsets and a styled background and border, which matches the
        /// Defaults class below.
        /// </summary>
        protected MapSpatialElementTemplate()
        {
            // This mirrors Defaults.DataElementOutput so the DefaultValue attribute and the
            // starting state agree and the designer treats the property as unchanged.
            DataElementOutput = DataElementOutput.Output;
            // The double is formatted with the invariant culture before parsing, so the text is
            // "0" and never a culture-specific form. A comma-decimal culture would otherwise turn
            // a value such as 0.5 into "0,5", which the expression parser may not read as a float.
            OffsetX = ExpressionInfo.Parse(Defaults.OffsetX.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            OffsetY = ExpressionInfo.Parse(Defaults.OffsetY.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            // The style object is created here rather than left null, so the null check in
            // GetExpressions only matters after a caller assigns null. Its colours and font size
            // come from Defaults.
            Style = new Style
            {
                BackgroundColor = Defaults.BackgroundColor,
                BackgroundGradientEndColor = Defaults.BackgroundGradientEndColor,
                FontSize = Defaults.FontSize
            };
            // Border style and colour are not set in the initializer. They are assigned through
            // the Default slot of the border properties, with the enum turned into its name, which
            // is "Solid" for the default.
            Style.BorderStyle.Default = Defaults.BorderStyle.ToString();
            Style.BorderColor.Default = Defaults.BorderColor;
        }

        /// <summary>
        /// Defines the default value of the DesignTime properties.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Gets the value of the <see cref="OffsetX"/> property.
            /// </summary>
            /// <value>
            /// The value "0".
            /// </value>
            public const double OffsetX = 0;

            /// <summary>
            /// Gets the value of the <see cref="OffsetY"/> property.
            /// </summary>
            /// <value>
            /// The value "0".
            /// </value>
            public const double OffsetY = 0;

            /// <summary>
            /// Gets the value of the <see cref="DataElementOutput"/> property.
            /// </summary>
            /// <value>
            /// The value <see cref="PageReportModel.DataElementOutput.Output"/>.
            /// </value>
            public const DataElementOutput DataElementOutput = PageReportModel.DataElementOutput.Output;

            /// <summary>
            /// Gets the value of the <see cref="Style.BackgroundColor">style's BackgroundColor property</see>.
            /// </summary>
            /// <value>
            /// The value "White".
            /// </value>
            public static readonly string BackgroundColor = "White";

            /// <summary>
            /// Gets the value of the <see cref="Style.BackgroundGradientEndColor">style's BackgroundGradientEndColor property</see>.
            /// </summary>
            /// <value>
            /// The value "LightGray".
            /// </value>
            public static readonly string BackgroundGradientEndColor = "LightGray";

            /// <summary>
            /// Gets the value of the <see cref="Style.BorderColor">style's BorderColor property</see>.
            /// </summary>
            /// <value>
            /// The value "Gray".
            /// </value>
            public static readonly string BorderColor = "Gray";

            /// <summary>
            /// Gets the value of the <see cref="Style.BorderStyle">style's BorderStyle property</see>.
            /// </summary>
            /// <value>
            /// The value <see cref="BorderDrawingStyle.Solid"/>.
            /// </value>
            public static readonly BorderDrawingStyle BorderStyle = BorderDrawingStyle.Solid;

            /// <summary>
            /// Gets the value of the <see cref="Style.FontSize">style's FontSize property</see>.
            /// </summary>
            /// <value>
            /// The value "8pt".
            /// </value>
            public static readonly string FontSize = "8pt";
        }
    }
}
