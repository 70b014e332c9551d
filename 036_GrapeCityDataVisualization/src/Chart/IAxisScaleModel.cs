/*
 * Model that wraps an axis scale, which is settable through _scale. It adds an optional maximum,
 * minimum and units, range and domain padding, a reversed flag, a tick number, ticks and major
 * tick models. _hasScale reports whether a scale is present, and _adjustScaleDomain takes an axis
 * option and a list of other origins, each of which may be null.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisScaleModel
    {
        IAxisScale _scale { get; set; }

        double? _maximum { get; }
        double? _minimum { get; }

        double? _majorUnit { get; }
        double? _minorUnit { get; }

        double? _value(double? value);

        double? _getActualValue(double value);

        double? _getBaseValue();

        List<double> _getRange();
        void _setRange(List<double> value);
        void _internalSetRange(List<double> value);

        List<double> _getRangePadding();
        void _setRangePadding(List<double> value);

        List<double> _getDomainPadding();
        void _setDomainPadding(List<double> value);

        bool _getReversed();
        void _setReversed(bool value);

        double? _getTickNumber();
        void _setTickNumber(double? value);

        List<double> _ticks();
        void _adjustScaleDomain(IAxisOption option, List<double?> otherOrigins);

        bool _hasScale();

        List<ITickValueModel> _majorTickValueModels();
    }
}
