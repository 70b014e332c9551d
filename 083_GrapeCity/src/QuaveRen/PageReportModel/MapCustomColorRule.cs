/*
 * Holds a map color rule whose colors are a caller-filled list of color expressions, starting
 * empty for each instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [ToolboxItem(false)]
    public sealed class MapCustomColorRule : MapColorRule
    {
        private readonly IList<ExpressionInfo> _customColors = new Collection<ExpressionInfo>();

        public MapCustomColorRule()
        {
        }

        /// <summary>
        /// The list is fixed for the instance's lifetime, so callers edit it in place.
        /// </summary>
        public IList<ExpressionInfo> MapCustomColors => _customColors;
    }
}
