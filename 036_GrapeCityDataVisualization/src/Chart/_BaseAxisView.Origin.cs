using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Aligns this axis's origin to the axis it crosses: the origin is a value on the other axis's
    /// scale, held within that scale's bounds.
    /// </summary>
    public abstract partial class _BaseAxisView<TDefinition, TOwnerView>
    {
        public void _adjustOrigin(IAxisOption otherOption, IAxisView otherAxisView)
        {
            double? origin = this._origin();
            if (origin == null || otherAxisView == null || !otherAxisView._scaleModel._hasScale())
            {
                this._actualOrigin = null;
                return;
            }
            double value = origin.Value;
            double? minimum = otherAxisView._scaleModel._minimum;
            double? maximum = otherAxisView._scaleModel._maximum;
            if (minimum != null && value < minimum.Value)
            {
                value = minimum.Value;
            }
            if (maximum != null && value > maximum.Value)
            {
                value = maximum.Value;
            }
            this._actualOrigin = value;
        }

        /// <summary>
        /// The scale runs backwards only when the axis option asks for it.
        /// </summary>
        protected virtual bool _getScaleReversed()
        {
            return this._definition._option.reversed == true;
        }
    }
}
