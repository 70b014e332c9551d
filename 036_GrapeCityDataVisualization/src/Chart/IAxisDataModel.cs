/*
 * Data model behind an axis. It can be reset, it takes dimensions and an overlay domain, and it
 * reports its scale type and data domain. It also maps ticks, tokens and values to DataValueType
 * results, label keys and label formats.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisDataModel
    {
        void _reset();
        ValueScaleType _getValueScaleType();
        void _applyDimension(IDimension dimension);
        /// <summary>
        /// Dimensions come back as an array, while _applyDimension takes them one at a time.
        /// </summary>
        IDimension[] _getDimensions();
        IDataDomain _getDomain();
        void _applyOverlayDomain(IDataDomain overlayDomain);
        IDataDomain _getOverlayDomain();
        DataValueType _getTokenValue(string token, double tick);
        DataValueType _getDimensionValue(double value);
        List<DataValueType> _getLabelKeys(double tick);
        string _getLabelFormat(List<DataValueType> keys);
    }
}
