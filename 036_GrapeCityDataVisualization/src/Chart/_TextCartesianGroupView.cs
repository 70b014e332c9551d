/*
 * Group view for text plots. Each series data model becomes a text series view owned by this
 * group. Attaching the coordinate system binds the group's horizontal axis to a category axis on a
 * text categories coordinate system and applies the group's x dimension to it. When the layout's
 * coordinate system for this plot is null or of another kind, attaching does nothing.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextCartesianGroupView : _BaseCartesianGroupView<ICartesianPlotView, ITextCartesianSeriesView>, ITextCartesianGroupView
    {
        public _TextCartesianGroupView(ICartesianPlotView ownerView, ICartesianGroupDataModel dataModel)
            : base(ownerView, dataModel)
        {
        }

        protected override ITextCartesianSeriesView _createCartesianSeriesView(ICartesianSeriesDataModel data, int index)
        {
            return new _TextCartesianSeriesView(this, data);
        }

        public override void _attachCoordinateSystem(List<Options.IAxisOption> axisOptions)
        {
            // Looks up the layout's coordinate system view for the owner plot's coordinate system
            // definition.
            var coordinateSystem = _ownerView._getLayoutView()._coordinateSystemView(_ownerView._getDefinition().coordinateSystemDefinition);
            if (coordinateSystem != null && coordinateSystem is ITextCategoriesCoordinateSystemView)
            {
                var textCoordinateSystem = coordinateSystem as ITextCategoriesCoordinateSystemView;

                // The first axis option of category type is used; if none exists the call throws,
                // so a text coordinate system needs a category axis option.
                var categoriesAxisOption = axisOptions.find(axisOption => axisOption.type == Options.AxisType.Category);
                if (categoriesAxisOption == null)
                    throw new RuntimeError(ErrorCode.LackOfCoordinateCategoriesAxisOption);

                // The attached axis view may be null, in which case no dimension is applied.
                ___horizontalAxisView = textCoordinateSystem._attachAxisView(categoriesAxisOption, this._getCartesianPlotView()._getDefinition());
                if (___horizontalAxisView != null)
                    ___horizontalAxisView._applyDimension(_dataModel._x());
            }
        }
    }
}
