using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapPoint : MapSpatialElement
	{
		public MapPoint()
		{
            // Set from the constant so the DefaultValue attribute and a fresh instance agree,
            // leaving the property marked as unchanged.
            UseCustomPointTemplate = DefaultUseCustomPointTemplate;
		}

        /// <summary>
        /// Gets or sets a Boolean expression that specifies whether to use custom map point template.
        /// </summary>
        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(typeof(ExpressionInfo), DefaultUseCustomPointTemplate)]
        public ExpressionInfo UseCustomPointTemplate { get; set; }

        /// <summary>
        /// Gets the map point template.
        /// </summary>
        /// <value>The map point template.</value>
        public MapMarkerTemplate MapPointTemplate { get; set; }

        /// <summary>
        /// The default value of the <see cref="UseCustomPointTemplate"/> property.
        /// </summary>
        public const string DefaultUseCustomPointTemplate = "False";

        #region static
        /// <summary>
        /// Always yields UseCustomPointTemplate, even when it is null. The template's expressions
        /// are added only when a template is set, and they are gathered whatever the flag evaluates
        /// to.
        /// </summary>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            IEnumerable<ExpressionInfo> expressions = new[] { UseCustomPointTemplate };
            if (MapPointTemplate != null)
                return expressions.Concat(MapPointTemplate.GetExpressions());
            return expressions;
        }
        #endregion
	}
}
