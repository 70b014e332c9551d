using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{

    /// <summary>
    /// Base definition of color rule for Map visualization
    /// Use <see cref="MapEqualValuesRule"/> for data-bound color interval colors
    /// or use <see cref="MapCustomColorRule"/> for Value-less color collection.
    /// </summary>
    public abstract class MapColorRule : MapAppearanceRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapColorRule"/> class.
        /// </summary>
        protected MapColorRule()
        {
            // The default is parsed as a Boolean expression rather than stored as plain text, so
            // it matches the bool base type declared on the property and the DefaultValue(true)
            // attribute.
            ShowInColorScale = ExpressionInfo.Parse(true.ToString(), ExpressionResultType.Boolean);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show color intervals in color scale.
        /// </summary>
        [DefaultValue(true)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo ShowInColorScale { get; set; }

        /// <inheritdoc />
        public override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The base expressions come first and ShowInColorScale is appended last, so callers
            // that walk every expression of a rule also reach this flag.
            return base.GetExpressions().Concat(new ExpressionInfo[] { ShowInColorScale });
        }
    }
}
