using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianPointView : IPointView, IRectangleView, IBoundingRectangle, ITemplateProxy, ITokenProxy, IIdentifierProxy, ITextFormatProxy
    {
        _DataScaleFilteredType? _dataScaleFilteredType { get; set; }
        ICartesianSeriesView _getCartesianSeriesView();
        void _setXDimensionValue(IDimensionValue dimensionValue);
        INumberStackValue _getDisplayValue();
        string _getWaterfallPointType();
        double _getXPos();
        GrapeCity.DataVisualization.Options.DataValueType _getXValue();
        double? _getXValueIndex();
        int _index();
        bool _isPositive();
        bool _reversed();
        bool _isRangePointView();
        List<IOverlayItemView> _overlayItemViews();
        void _setDisplayValue(double? value);
        void _setPreviousDisplayValue(double? value);
        double? _value();
        bool valueIsOutOfAxesRange { get; set; }
        IRectangle _getOutlineRectangle();
        List<double?> _getYValues(bool isDisplayed);
        void _renderBackground(IRender render, IRenderContext context);
        void _resetLayout();
        void _setFilter(bool filtered);
        DataPointState _getDataPointState();
    }
}
