/*
 * Small holder types for overlay views: _XyLocation keeps a pair of optional coordinates,
 * _DataLabelContent pairs label lines with their point, and _OverlayLegendItemsBuilder supplies
 * legend item models.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _XyLocation : IXyLocation
    {
        public _XyLocation(double? x, double? y)
        {
            // Either coordinate may be null, and neither can change after construction.
            _x = x;
            _y = y;
        }

        private readonly double? _x;
        private readonly double? _y;
        public double? _getX()
        {
            return _x;
        }

        public double? _getY()
        {
            return _y;
        }
    }

    public class _DataLabelContent : IDataLabelContent
    {
        private readonly List<string> _lines;
        private readonly IPointView _pointView;
        public _DataLabelContent(List<string> lines, IPointView point)
        {
            _lines = lines;
            _pointView = point;
        }

        public IPointView _point()
        {
            return _pointView;
        }

        /// <summary>
        /// Lines are joined with no separator, so ["Sales", " 42"] gives "Sales 42"; a null list
        /// gives null rather than an empty string.
        /// </summary>
        public string text => _lines != null ? ArrayExtension.join(_lines, "") : null;
    }

    public class _OverlayLegendItemsBuilder : IOverlayLegendItemsBuilder
    {
        public List<_ItemizedLegendItemDataModel> _buildLegendItemDataModels(_OverlayItemizedLegendDataModel legend, IOverlayView overlayView)
        {
            // Both arguments are ignored and every call returns a new empty list.
            return new List<_ItemizedLegendItemDataModel>();
        }
    }
}
