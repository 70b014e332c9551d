using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a rule for assigning colors.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class MapCustomColorRule : MapColorRule
    {
        /// <summary>
        /// The list is created once and never replaced, so callers add and remove colors through
        /// MapCustomColors.
        /// </summary>
        private readonly IList<ExpressionInfo> _customColors = new System.Collections.ObjectModel.Collection<ExpressionInfo>();

        /// <summary>
        /// Gets the custom colors.
        /// </summary>
        public IList<ExpressionInfo> MapCustomColors { get { return _customColors; } }
    }
}
