using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a map element of the page report.
    /// </summary>
    public sealed class MapElementView : MapView
    {
        /// <summary>
        /// The list is created once and exposed without a setter, so callers fill it in place and
        /// it is never null.
        /// </summary>
        private readonly IList<MapBindingFieldPair> _mapBindingFieldPairs = new Collection<MapBindingFieldPair>();

        public MapElementView()
        {
        }

        /// <summary>
        /// The name of the layer from a map to use in a map element.
        /// </summary>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo LayerName { get; set; }

        /// <summary>
        /// The binding field details.
        /// </summary>
        public IList<MapBindingFieldPair> MapBindingFieldPairs
        {
            get { return _mapBindingFieldPairs; }
        }

        /// <summary>
        /// Yields the base expressions first, then those of each binding pair in list order, then
        /// LayerName; LayerName is yielded even when null.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            foreach (var expression in base.GetExpressions())
            {
                yield return expression;
            }
            foreach (var expression in MapBindingFieldPairs.SelectMany(mapBindingField => mapBindingField.GetExpressions()))
            {
                yield return expression;
            }
            yield return LayerName;
        }
    }
}
