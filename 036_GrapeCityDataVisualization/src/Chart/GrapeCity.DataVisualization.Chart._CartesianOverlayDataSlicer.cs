/*
 * Turns the point views of a Cartesian group into _CartesianOverlayDataSlice objects. At detail
 * level 0 it slices each series separately and tags each slice with its series. At other levels it
 * pools the filtered points of all series into one list and slices that list once, with no series.
 * _sliceValues decides how many slices one point set yields. It yields two range slices when
 * multiple values are requested and the y definition is a range encoding, and otherwise one slice
 * keyed by the definition's identifier.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _CartesianOverlayDataSlicer {
        public System.Collections.Generic.List<_CartesianOverlayDataSlice> _slice(ICartesianGroupView groupView, GrapeCity.DataVisualization.Options.DetailLevel detailLevel, bool multiValues) {
            // The y value definition is read once and shared by every _sliceValues call below.
            IValueEncodingDefinition valueDefinition = groupView._getCartesianGroupDataModel()._yValueDefinition();
            System.Collections.Generic.List<_CartesianOverlayDataSlice> slices = new System.Collections.Generic.List<_CartesianOverlayDataSlice>();
            // Compares the enum's numeric value; every level other than 0 takes the pooled path.
            if ((int)detailLevel == 0) {
                groupView._traverseCartesianSeriesView<ITraverseContext>(new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((seriesView, context) => {
                    // Each series gets its own slices built from its filtered points, appended in
                    // traversal order.
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_CartesianOverlayDataSlice>(slices, GrapeCity.DataVisualization.TypeScript.ArrayExtension.toArray<_CartesianOverlayDataSlice>(this._sliceValues(seriesView._filterPointViews(), seriesView, valueDefinition, multiValues)));
                }), null);
            } else {
                System.Collections.Generic.List<ICartesianPointView> pointViews = new System.Collections.Generic.List<ICartesianPointView>();
                groupView._traverseCartesianSeriesView<ITraverseContext>(new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((seriesView, context) => {
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<ICartesianPointView>(pointViews, GrapeCity.DataVisualization.TypeScript.ArrayExtension.toArray<ICartesianPointView>(seriesView._filterPointViews()));
                }), null);
                // Passing a null series gives these pooled slices a null detail key.
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_CartesianOverlayDataSlice>(slices, GrapeCity.DataVisualization.TypeScript.ArrayExtension.toArray<_CartesianOverlayDataSlice>(this._sliceValues(pointViews, null, valueDefinition, multiValues)));
            }
            return slices;
        }
        /// <summary>
        /// Protected and virtual, so a subclass can change how a point set is divided.
        /// </summary>
        protected virtual System.Collections.Generic.List<_CartesianOverlayDataSlice> _sliceValues(System.Collections.Generic.List<ICartesianPointView> pointViews, ICartesianSeriesView seriesView, IValueEncodingDefinition valueDefinition, bool multiValues) {
            System.Collections.Generic.List<_CartesianOverlayDataSlice> slices = new System.Collections.Generic.List<_CartesianOverlayDataSlice>();
            // The two range slices share the same point list and series. They differ in their
            // fixed field-name strings and in the isLower flag, and both receive the same isRange
            // argument.
            if (multiValues && (object)valueDefinition is IRangeValueEncodingDefinition) {
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_CartesianOverlayDataSlice>(slices, new _CartesianOverlayDataSlice(pointViews, cz.j("", 59453), seriesView, cy.a(0) != 0, cy.a(1) != 0));
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_CartesianOverlayDataSlice>(slices, new _CartesianOverlayDataSlice(pointViews, cz.j("", 63076), seriesView, cy.a(1) != 0, cy.a(1) != 0));
            } else {
                // The single slice reads the field named by the definition's identifier, and both
                // of its flags receive the same expression.
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_CartesianOverlayDataSlice>(slices, new _CartesianOverlayDataSlice(pointViews, valueDefinition._getIdentifier(), seriesView, cy.a(0) != 0, cy.a(0) != 0));
            }
            return slices;
        }
        public _CartesianOverlayDataSlicer() {
        }
    }
}
