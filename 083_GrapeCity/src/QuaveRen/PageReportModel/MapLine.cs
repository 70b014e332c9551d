using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the definition of the line.
    /// </summary>
	public sealed class MapLine : MapSpatialElement
    {
        /// <summary>
        /// Gets or sets an expression which determines whether this line has a custom layer template.
        /// </summary>
        /// <value><a href="ExpressionInfo">ExpressionInfo</a> which determines whether this line has a custom layer template.</value>
        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(typeof(ExpressionInfo), DefaultUseCustomLineTemplate)]
        public ExpressionInfo UseCustomLineTemplate { get; set; }

        /// <summary>
        /// Text form of the default, used both for the DefaultValue attribute and for the
        /// constructor's assignment, so the two stay equal.
        /// </summary>
        public const string DefaultUseCustomLineTemplate = "False";

        /// <summary>
        /// Gets or sets the layer template for this line.
        /// </summary>
        /// <value>The template for this line.</value>
        public MapLineTemplate MapLineTemplate { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="MapLine"/> class.
        /// </summary>
        public MapLine()
        {
			// Assigns the string directly; this depends on a conversion from string to
			// ExpressionInfo that is not defined in these files.
			UseCustomLineTemplate = DefaultUseCustomLineTemplate;
		}

        /// <summary>
        /// UseCustomLineTemplate always comes first; the template's expressions follow only when a
        /// template is set, whatever the flag's value.
        /// </summary>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            IEnumerable<ExpressionInfo> result = new[] { UseCustomLineTemplate };
            if (this.MapLineTemplate != null)
                result = result.Concat(this.MapLineTemplate.GetExpressions());
            return result;
		}
	}
}
