/*
 * Builds error ranges whose upper and lower amounts are one fixed offset, the same for every data
 * value. The offset starts at 50 and can be replaced through the write-only offset property before
 * _calculate runs.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;




namespace GrapeCity.DataVisualization.Chart {
    /// <summary>
    /// 误差范围的固定值计算规则
    /// </summary>
    public class FixedVariability : IVariabilityCalculator {
        public FixedVariability() {
            this._offset = 50.0;
        }
        private double _offset;
        /// <summary>
        /// 固定偏移值
        /// </summary>
        public double? offset {
            set {
                // A negative offset is rejected, while a null assignment is ignored and keeps the
                // current offset.
                if (value != null && value.Value < 0) {
                    throw new OptionError(ErrorCode.ValueOutOfRange, value);
                }
                if (value != null) {
                    this._offset = value.Value;
                }
            }
        }
        /** @inheritdoc */
        public bool _replaceJoin() {
            return false;
        }
        /** @inheritdoc */
        public List<IVariability> _calculate(List<double?> values) {
            // Null or empty input yields null, not an empty list.
            if (values != null && values.Count > 0) {
                var variabilities = new List<IVariability>();
                foreach (var value in values) {
                    // Null and NaN values still get an illegal entry, so the result stays aligned
                    // index for index with the input.
                    if (value == null || Functions.isNaN(value)) {
                        variabilities.push(Variability._illegal());
                    } else {
                        variabilities.push(Variability._from(this._offset, this._offset, value.Value));
                    }
                }
                return variabilities;
            }
            return null;
        }
    }
}
