namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.Collections.Generic;
    using System.Globalization;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.QuaveRen.Rdl;

    /// <summary>
    /// Provides the map base elements.
    /// </summary>
    public abstract class MapView
    {
        /// <summary>
        /// Specifies the default value of the <see cref="Zoom"/> property.
        /// </summary>
        public const double ZoomDefaultValue = 100.0;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapView"/> class.
        /// </summary>
        protected MapView()
        {
            // Formatting 100.0 with the invariant culture gives "100", which is parsed as a float
            // expression and cannot become culture-dependent text.
            Zoom = ExpressionInfo.Parse(ZoomDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
        }

        /// <summary>
        /// Gets or sets the percent zoom of the view. Valid values are positive floats. The default value is 100.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo Zoom { get; set; }

        /// <summary>
        /// GetExpressions method is used to collect expressions.
        /// </summary>
        /// <returns>Expressions collection.</returns>
        internal virtual IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Subclasses override this and are expected to include the base Zoom along with their
            // own expressions.
            yield return Zoom;
        }
    }
}
