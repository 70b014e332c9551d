/*
 * Holds the measured sizes of an axis view: the overall size given to the base result, plus
 * separate sizes for its lines, label group, a single label and title. Each part size is fixed at
 * construction.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// For internal use
    /// </summary>
    public class _AxisViewMetricsResult : _RectangleViewMetricsResult, IAxisViewMetricsResult
    {
        private ISize _lines;
        private ISize _labels;
        private ISize _label;
        private ISize _title;

        /// <summary>
        /// Constructor
        /// </summary>
        public _AxisViewMetricsResult(ISize size, ISize linesSize = null, ISize labelsSize = null, ISize labelSize = null, ISize titleSize = null)
            : base(size)
        {
            // A missing part becomes a 0 by 0 size, so readers never get null. Example: passing
            // only size and linesSize leaves the labels, label and title sizes each at 0 by 0.
            _linesSize = linesSize != null ? linesSize : new _Size((double)0, (double)0);
            _lablesSize = labelsSize != null ? labelsSize : new _Size((double)0, (double)0);
            _labelSize = labelSize != null ? labelSize : new _Size((double)0, (double)0);
            _titleSize = titleSize != null ? titleSize : new _Size((double)0, (double)0);
        }

        public ISize _linesSize { get => _lines; private set => _lines = value; }

        public ISize _lablesSize { get => _labels; private set => _labels = value; }

        public ISize _labelSize { get => _label; private set => _label = value; }

        public ISize _titleSize { get => _title; private set => _title = value; }
    }
}
