/*
 * View of one axis that is also its model, an identity view and a tick value model builder. It
 * links to its definition and coordinate system view, keeps a settable scale model, and takes
 * dimensions and an overlay domain. It owns the title, grid line, label, category value and tick
 * label views. Measuring within a suggested size yields axis metrics, and layout places the axis
 * in a rectangle.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisView : IView, IIdentityView, IAxisModel, ITickValueModelBuilder
    {
        IAxisDefinition _getDefinition();
        ICoordinateSystemView _getCoordinateSystemView();
        IAxisViewMetricsResult _measure(IRender render, ISize suggestedSize);

        IAxisScaleModel _scaleModel { get; set; }

        /// <summary>
        /// Both the auto angle and the auto overflow are nullable, so either may be null.
        /// </summary>
        double? _autoAngle { get; set; }

        TextOverflow? _autoOverflow { get; set; }

        IRectangle _rectangle();

        void _adjustOrigin(IAxisOption otherOption, IAxisView otherAxisView);

        void _applyDimension(IDimension dimension);
        void _resetAxisDataModel();
        List<IDimension> _getDimensions();

        DataValueType _getTokenValue(string token, double tick);

        void _applyOverlayDomain(IDataDomain overlayDomain);
        IDataDomain _getOverlayDomain();

        ValueScaleType _getScaleType();

        IAxisScale _createAxisScale();

        bool _getExpand();
        void _setExpand(bool value);

        IAxisTitleView _titleView();
        List<IGridLineView> _majorGridLineViews();
        List<IGridLineView> _minorGridLineViews();
        List<IAxisLabelView> _labelViews();
        List<ICategoryValueView> _categoryValueViews();

        void _layout(IRender render, IRectangle rectangle, IRenderContext context);

        /// <summary>
        /// The flag sets whether the title shape is included among the layout shapes.
        /// </summary>
        List<_RectangleShape> _getLayoutShapes(bool containTitle);

        List<_RectangleShape> _getLayoutLabelShapes();

        string _title();

        /// <summary>
        /// Direction is a nullable bool with separate get and set methods.
        /// </summary>
        bool? _getIsForwardDirection();
        void _setIsForwardDirection(bool? value);

        bool _isMirror();

        double? _getAcutalOrigin();

        IRectangle _getLabelViewRectangle(IAxisLabelView labelView);

        AxisPosition _position();
        AxisPosition? _labels();

        double? _getCorrectAngle();

        List<IAxisTickLabelView> _majorTickLabelViews();


        string _getLabelFormat(DataValueType value, List<DataValueType> keys);
    }
}
