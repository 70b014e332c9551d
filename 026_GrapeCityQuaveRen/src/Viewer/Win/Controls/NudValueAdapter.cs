/*
 * Binds a NumericUpDown to a decimal, reporting each ValueChanged and writing back only changed
 * values.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    internal class NudValueAdapter : ControlAdapter<decimal>
    {
        private readonly NumericUpDown _cb;

        public NudValueAdapter(NumericUpDown cb)
        {
            _cb = cb;
            _cb.ValueChanged += ValueChanged;
        }

        private void ValueChanged(object b, object _) => OnContentChanged(_cb.Value);

        protected override void SetValueImpl(decimal val)
        {
            try
            {
                // A value outside Minimum..Maximum throws and is ignored, so the control keeps its
                // previous value.
                if (val != _cb.Value)
                    _cb.Value = val;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        public override void Dispose()
        {
            _cb.ValueChanged -= ValueChanged;
        }
    }
}
