/*
 * Describes a map view that shows a named layer and holds binding field pairs. GetExpressions
 * streams the inherited expressions, then each pair's expressions in list order, then LayerName.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapElementView : MapView
    {
        /// <summary>
        /// Created per instance and exposed get-only, so pairs are added to the list in place.
        /// </summary>
        private readonly IList<MapBindingFieldPair> _mapBindingFieldPairs = new Collection<MapBindingFieldPair>();

        /// <summary>
        /// LayerName stays null here, so GetExpressions yields null for it until it is set.
        /// </summary>
        public MapElementView()
        {
        }

        /// <summary>
        /// The name of the map layer in the Map VectorData repository to use for display.
        /// </summary>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo LayerName { get; set; }

        /// <summary>
        /// The array containing <see cref="MapBindingFieldPair"/>.
        /// </summary>
        public IList<MapBindingFieldPair> MapBindingFieldPairs => _mapBindingFieldPairs;

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            foreach (var expression in base.GetExpressions())
            {
                yield return expression;
            }

            // The list is walked lazily, so changing it while the result is being enumerated makes
            // the underlying collection throw.
            foreach (var bindingFieldPair in MapBindingFieldPairs)
            {
                foreach (var expression in bindingFieldPair.GetExpressions())
                {
                    yield return expression;
                }
            }

            yield return LayerName;
        }
    }
}
