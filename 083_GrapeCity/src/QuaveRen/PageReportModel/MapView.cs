using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    ///<summary>
    ///The MapView class defines aspects of a map view such as <see cref="Zoom"/> etc.
    ///</summary>
    public abstract class MapView
    {
        public const double ZoomDefaultValue = 100;

        protected MapView()
        {
            // Zoom defaults to 100, read as a percentage, and is parsed with the invariant culture
            // so it is a float under any culture.
            Zoom = ExpressionInfo.Parse(ZoomDefaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture), ExpressionResultType.Float);
        }

        /// <summary>
        /// The zoom of the view as a percentage.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo Zoom { get; set; }

        /// <summary>
        /// Overrides must yield the base expressions so that Zoom is always evaluated.
        /// </summary>
        internal virtual IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return Zoom;
        }
    }
}
