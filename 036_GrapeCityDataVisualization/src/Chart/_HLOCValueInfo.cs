/*
 * Holds the four prices of one high/low/open/close data point, each possibly missing, and renders
 * them as tab-separated text. When string formatting is supplied, each price goes through it with
 * one shared format. Otherwise each present price is converted directly and each missing price
 * becomes an empty field.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HLOCValueInfo : _ValueInfo, IHLOCValue, IValue, IQueryInterface
    {
        private readonly double? _high;
        private readonly double? _low;
        private readonly double? _open;
        private readonly double? _close;

        private readonly IStringFormatting _stringFormatting;

        /// <summary>
        /// Returns a copy without string formatting, so the copy's _toString always takes the
        /// unformatted path.
        /// </summary>
        public IHLOCValue value => new _HLOCValueInfo(_high, _low, _open, _close, null);

        public double? high => _high;
        public double? low => _low;
        public double? open => _open;
        public double? close => _close;

        public _HLOCValueInfo(double? high, double? low, double? open, double? close, IStringFormatting stringFormatting)
        {
            _high = high;
            _low = low;
            _open = open;
            _close = close;
            _stringFormatting = stringFormatting;
        }

        public override string _toString(string format = null, string type = null)
        {
            if (_stringFormatting != null)
            {
                if (!(format != null))
                {
                    // A null format falls back to the formatter's default for the string data
                    // type, so all four prices use the same format.
                    format = _stringFormatting.defaultFormat(global::GrapeCity.DataVisualization.Options.DataType.@string, true);
                }
                // Fields are joined in the order high, low, open, close, with a tab between each
                // and none at the end.
                var text = string.Concat("", _stringFormatting.format(format, _high, type), "\t");
                text = string.Concat(new object[]
                {
                    text,
                    _stringFormatting.format(format, _low, type),
                    "\t",
                    _stringFormatting.format(format, _open, type),
                    "\t",
                    _stringFormatting.format(format, _close, type)
                });
                return text;
            }
            // For example, with low missing and the others present, the result is the high text,
            // two tabs, the open text, a tab and the close text, so there are always four fields.
            return string.Concat(
                string.Concat(
                    string.Concat(
                        string.Concat(
                            string.Concat(
                                string.Concat(
                                    string.Concat("", _high != null ? NumberExtension.toString(_high) : ""), "\t"),
                                _low != null ? NumberExtension.toString(_low) : ""), "\t"),
                        _open != null ? NumberExtension.toString(_open) : ""), "\t"),
                _close != null ? NumberExtension.toString(_close) : "");
        }
    }
}
