using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{

    /// <summary>
    /// Defines the MapCustomColorRule class.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class MapCustomColorRule : MapColorRule
    {
        /// <summary>
        /// The collection is created once and exposed only through a getter, so callers change its
        /// contents but can never replace or null it.
        /// </summary>
        private readonly IList<ExpressionInfo> _customColors = new System.Collections.ObjectModel.Collection<ExpressionInfo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MapCustomColorRule"/> class.
        /// </summary>
        public MapCustomColorRule()
        {
        }

        /// <summary>
        /// Gets a list of colors used for the custom colors rule.
        /// </summary>
        public IList<ExpressionInfo> MapCustomColors
        {
            get { return _customColors; }
        }
    }
}
