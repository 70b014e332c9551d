using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Services.ComponentModel;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.PageReportModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the template of the line.
    /// </summary>
	public sealed class MapLineTemplate : MapSpatialElementTemplate
    {
		/// <summary>
		/// Creates a new <see cref="MapLineTemplate"/> instance.
		/// </summary>
		public MapLineTemplate()
        {
            // Width and LabelPlacement are assigned strings from Defaults, in the same way MapLine
            // assigns its flag. LabelPlacement becomes the enum member name, "Above".
            Width = Defaults.Width;
            LabelPlacement = Defaults.LabelPlacement.ToString();
		}

        /// <summary>
        /// Gets or sets an expression which resolves to the width of the line.
        /// </summary>
        /// <value>The line's width.</value>
        [DefaultValue(Defaults.Width), ExpressionBaseType(typeof(Length))]
        public ExpressionInfo Width { get; set; }

        /// <summary>
        /// Gets or sets the placement of the label for the line.
        /// </summary>
        /// <value>The placement of the label for the line.</value>
        [ExpressionBaseType(typeof(LineLabelPlacement)), DefaultValue(Defaults.LabelPlacement)]
        public ExpressionInfo LabelPlacement { get; set; }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // The copy is a member-wise copy, so base-class settings such as Style and offsets are
            // carried over. The Style is cloned so that editing the copy leaves the source unchanged;
            // Width and LabelPlacement are the same ExpressionInfo instances, not copies.
            var result = (MapLineTemplate)MemberwiseClone();
            if (Style != null)
                result.Style = (Style)((System.ICloneable)Style).Clone();
            result.Width = Width;
            result.LabelPlacement = LabelPlacement;
            return result;
		}

        /// <summary>
        /// Defines the placement of a line label
        /// </summary>
        public enum LineLabelPlacement
        {
            /// <summary>
            /// Above the line.
            /// </summary>
            Above,

            /// <summary>
            /// At the center of the line.
            /// </summary>
            Center,

            /// <summary>
            /// Below the line.
            /// </summary>
            Below
        }

        /// <summary>
        /// The line-specific Width and LabelPlacement come last, after all base template
        /// expressions.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            return base.GetExpressions().Concat(new[] { Width,  LabelPlacement });
		}

		/// <summary>
		/// Contains the default values of Map Line Template
		/// </summary>
		public static class Defaults
        {
            /// <summary>
            /// The default value of the Width.
            /// </summary>
            public const string Width = "3.75pt";

            /// <summary>
            /// The default value of the Label Placement.
            /// </summary>
            public const LineLabelPlacement LabelPlacement = PageReportModel.MapLineTemplate.LineLabelPlacement.Above;
        }

    }
}
