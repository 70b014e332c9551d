/*
 * Scale of an axis that holds a domain of nullable bounds, a range, an origin, a reversed flag and
 * units, and exposes its ticks, extremes, nice extremes, start and end. Major and minor units each
 * have a requested value and an actual value with separate accessors, and major and minor ticks
 * can both be read and set.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisScale
    {
        ValueScaleType type { get; }
        List<double> ticks();
        double max();
        double min();

        double niceMax();
        double niceMin();

        double start();
        double end();

        /// null means default value, should handle this case.
        double? value(double? value);

        double? _getTickNumber();
        void _setTickNumber(double? value);

        /// <summary>
        /// Domain entries are nullable doubles, so either bound may be unset.
        /// </summary>
        List<double?> _getDomain();
        void _setDomain(List<double?> value);

        List<double> _getRange();
        void _setRange(List<double> value);
        void _internalSetRange(List<double> value);

        double _getOrigin();
        void _setOrigin(double value);

        bool _getReversed();
        void _setReversed(bool value);

        double _getMajorUnit();
        /// <summary>
        /// The setter takes a nullable value, while _getMajorUnit returns a plain double.
        /// </summary>
        void _setMajorUnit(double? value);

        double _getMinorUnit();
        void _setMinorUnit(double value);

        double _getActualMajorUnit();
        void _setActualMajorUnit(double value);

        double _getActualMinorUnit();
        void _setActualMinorUnit(double value);

        List<ITickValueModel> _majorTickValueModels();

        List<double> _getMajorTicks();
        void _setMajorTicks(List<double> value);

        List<double> _getMinorTicks();
        void _setMinorTicks(List<double> value);

        double _getActualValue(double value);

        IDataDomain _valueRange();

        void _refresh();
    }
}
