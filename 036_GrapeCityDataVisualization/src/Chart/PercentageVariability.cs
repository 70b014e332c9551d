/*
 * Builds error ranges whose upper and lower amounts are a fraction of each data value itself. The
 * fraction starts at 0.56 and is set through the write-only percent property, and _calculate maps
 * the input list entry by entry.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;




namespace GrapeCity.DataVisualization.Chart {
    /// <summary>
    /// 误差范围的百分比计算规则
    /// </summary>
    public class PercentageVariability : IVariabilityCalculator {
        public PercentageVariability() {
            this._percent = 0.56;
        }
        private double _percent;
        /// <summary>
        /// 百分比
        /// </summary>
        public double? percent {
            set {
                // A negative fraction throws, while a null assignment leaves the current fraction
                // unchanged.
                if (value != null && value.Value < 0) {
                    throw new AssertError(ErrorCode.ValueOutOfRange, value);
                }
                if (value != null) {
                    this._percent = value.Value;
                }
            }
        }
        /** @inheritdoc */
        public bool _replaceJoin() {
            return false;
        }
        /** @inheritdoc */
        public List<IVariability> _calculate(List<double?> values) {
            if (values != null && values.Count > 0) {
                var variabilities = new List<IVariability>();
                foreach (var value in values) {
                    // Null or NaN values map to an illegal entry, which keeps output positions
                    // aligned with the input.
                    if (value == null || Functions.isNaN(value)) {
                        variabilities.push(Variability._illegal());
                    } else {
                        // The fraction multiplies the raw value, so 200 with 0.56 gives 112 for
                        // both sides, while -200 gives -112.
                        var offsetValue = value.Value * this._percent;
                        variabilities.push(Variability._from(offsetValue, offsetValue, value.Value));
                    }
                }
                return variabilities;
            }
            return null;
        }
    }
}
