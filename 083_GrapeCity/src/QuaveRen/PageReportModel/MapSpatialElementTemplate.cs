using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Services.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents appearance properties which are shared among line, polygon and point layer templates.
    /// </summary>
	public abstract class MapSpatialElementTemplate : ICloneable
    {
        /// <summary>
        /// Gets or sets field describing style settings of the spatial element.
        /// </summary>
        /// <value>The <a href="Style">Style</a> field describing style settings.</value>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets information about action link related to the spatial element.
        /// </summary>
        /// <value>Instance of <see cref="ActionInfo"/> or null.</value>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the Hidden property of the spatial element.
        /// </summary>
        /// <value>An <a href="ExpressionInfo">ExpressionInfo</a> whose value determines whether the spatial element is displayed.</value>
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo Hidden { get; set; }

        /// <summary>
        /// Gets or sets the offset of the X coordinate.
        /// </summary>
        /// <value>An expression which determines the shift along the X axis.</value>
        [ExpressionBaseType(typeof(double)), DefaultValue(Defaults.OffsetX)]
        public ExpressionInfo OffsetX { get; set; }

        /// <summary>
        /// Gets or sets the offset of the Y coordinate.
        /// </summary>
        /// <value>An expression which determines the shift along the Y axis.</value>
        [ExpressionBaseType(typeof(double)), DefaultValue(Defaults.OffsetY)]
        public ExpressionInfo OffsetY { get; set; }

        /// <summary>
        /// Gets or sets the text displayed near the spatial element.
        /// </summary>
        /// <value>An expression which evaluates to the label.</value>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Label { get; set; }

        /// <summary>
        /// Gets or sets the text displayed by the tooltip when the cursor hovers over the spatial element.
        /// </summary>
        /// <value>An expression which evaluates to the label for the tooltip.</value>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the name of the <a href="DataRegion">DataRegion</a>.
        /// </summary>
        /// <value>A value which identifies <a href="DataRegion">DataRegion</a> connected to the dataset.</value>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets whether the data region containing the current map spatial element is rendered.
        /// </summary>
        /// <value>A <a href="DataElementOutput">DataElementOutput</a> value defining whether to render the data region.</value>
        [DefaultValue(DataElementOutput.Output)]
        public DataElementOutput DataElementOutput { get; set; }

        /// <summary>
        /// Gets or sets the label name for accessing group row/column data in glossary.
        /// </summary>
        /// <value>The label used to access group row/column data and to associate related rectangles in <see cref="Document"/>.</value>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo DataElementLabel { get; set; }

        /// <summary>
        /// Order: Style expressions, then ActionInfo expressions, then Hidden, OffsetX, OffsetY,
        /// Label, ToolTip and DataElementLabel. Style and ActionInfo are skipped when null, but the
        /// six property expressions are yielded even if null. Derived classes append their own
        /// expressions after these.
        /// </summary>
        internal virtual IEnumerable<ExpressionInfo> GetExpressions()
        {
            if (Style != null)
            {
                // Style is read through the IExpressionContainer interface, which it implements
                // explicitly.
                foreach (var expression in ((IExpressionContainer)Style).GetExpressions())
                    yield return expression;
            }
            if (ActionInfo != null)
            {
                foreach (var expression in ActionInfo.GetExpressions())
                    yield return expression;
            }
            yield return Hidden;
            yield return OffsetX;
            yield return OffsetY;
            yield return Label;
            yield return ToolTip;
            yield return DataElementLabel;
		}

		/// <summary>
		/// Contains the default values of Map Spatial Element Template
		/// </summary>
        public static class Defaults
        {
            /// <summary>
            /// The default value of the Data Element Output.
            /// </summary>
            public const DataElementOutput DataElementOutput = PageReportModel.DataElementOutput.Output;

            /// <summary>
            /// The default value of the Offset X.
            /// </summary>
            public const double OffsetX = 0;

            /// <summary>
            /// The default value of the Offset Y.
            /// </summary>
            public const double OffsetY = 0;

            /// <summary>
            /// The default value of the Background Color.
            /// </summary>
            public static readonly string BackgroundColor = KnownColor.White.ToString();

            /// <summary>
            /// The default value of the Background Gradient End Color.
            /// </summary>
            public static readonly string BackgroundGradientEndColor = KnownColor.LightGray.ToString();

            /// <summary>
            /// The default value of the Border Color.
            /// </summary>
            public static readonly string BorderColor = KnownColor.Gray.ToString();

            /// <summary>
            /// The default value of the Border Style.
            /// </summary>
            public static readonly BorderDrawingStyle BorderStyle = BorderDrawingStyle.Solid;

            /// <summary>
            /// The default value of the Font Size.
            /// </summary>
            public static readonly string FontSize = "8pt";
		}

		/// <summary>
		/// Creates a new <see cref="MapSpatialElementTemplate"/> instance.
		/// </summary>
		protected MapSpatialElementTemplate()
        {
            // Matches the DefaultValue attribute on DataElementOutput; Defaults.DataElementOutput
            // holds the same value.
            DataElementOutput = DataElementOutput.Output;
            // Default offsets are 0, parsed from invariant-culture text as Float expressions so
            // they match the DefaultValue attributes.
            OffsetX = ExpressionInfo.Parse(Defaults.OffsetX.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            OffsetY = ExpressionInfo.Parse(Defaults.OffsetY.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			// Every template starts with a non-null Style that has the shared background, gradient
			// end color and font size, so GetExpressions normally includes style expressions.
			Style = new Style {
                BackgroundColor = Defaults.BackgroundColor,
                BackgroundGradientEndColor = Defaults.BackgroundGradientEndColor,
                FontSize = Defaults.FontSize
            };
			// Border style and color are set as Default values on the Style's border properties
			// after construction, not in the object initializer. Defaults.BorderStyle is turned
			// into text, for example "Solid".
			this.Style.BorderStyle.Default = Defaults.BorderStyle.ToString();
            this.Style.BorderColor.Default = Defaults.BorderColor;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public abstract object Clone();
	}
}
