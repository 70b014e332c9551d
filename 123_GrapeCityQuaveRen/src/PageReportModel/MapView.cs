using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// The definition of the MapView element.
    /// </summary>
    public abstract class MapView
    {
        /// <summary>
        /// The default value of the Zoom.
        /// </summary>
        public const double ZoomDefaultValue = 100.0D;

        /// <summary>
        /// Creates a new instance of the <see cref="MapView"/> class.
        /// </summary>
        protected MapView()
        {
            // Formatting with the invariant culture keeps the parsed text culture-neutral, so
            // 100.0 becomes "100" rather than a localized form.
            Zoom = ExpressionInfo.Parse(ZoomDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
        }

        /// <summary>
        /// The Zoom property represents a constant or expression that specifies the visual
        /// level of detail to display or the level of magnification to represent the space.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo Zoom { get; set; }

        /// <summary>
        /// Derived views override this to add their own expressions; the sequence is built lazily
        /// on enumeration.
        /// </summary>
        internal virtual IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Yielded as stored, including null if Zoom was set to null.
            yield return Zoom;
        }
    }
}
