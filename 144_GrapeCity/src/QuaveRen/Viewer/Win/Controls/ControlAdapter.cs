/*
 * Keeps WinForms controls and plain values in step in both directions. Each adapter subscribes to
 * one change event of its control in the constructor and forwards the control's current value
 * through OnContentChanged. The SetValueImpl override pushes a value back into the control, and
 * most adapters skip the write when the control already holds that value. Dispose removes the same
 * handler, so a disposed adapter stops reporting. ContentChangedEventArgs carries one new value.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    /// <summary>
    /// Wrapper for RadioButton
    /// </summary>
    internal class RadioAdapter : ControlAdapter<object>
    {
        private readonly RadioButton _rb;
        /// <summary>
        /// The value this radio button stands for; it is reported when the button becomes checked
        /// and compared against in SetValueImpl.
        /// </summary>
        private readonly object _checkedValue;

        public RadioAdapter(RadioButton rb, object checkedValue)
        {
            if (rb == null)
            {
                throw new ArgumentNullException("rb");
            }

            _rb = rb;
            _checkedValue = checkedValue;
            rb.CheckedChanged += CbOnCheckedChanged;
        }

        /// <summary>
        /// Reports only when the button turns on, so when a group switches from one button to
        /// another only the newly checked button's value is reported.
        /// </summary>
        void CbOnCheckedChanged(object sender, EventArgs args)
        {
            if (_rb.Checked)
            {
                OnContentChanged(_checkedValue);
            }
        }

        protected override void SetValueImpl(object value)
        {
            // Static object.Equals: any value other than _checkedValue unchecks the button, and
            // null matches only a null _checkedValue.
            var check = Equals(value, _checkedValue);
            if (_rb.Checked != check)
            {
                _rb.Checked = check;
            }
        }

        public override void Dispose()
        {
            _rb.CheckedChanged -= CbOnCheckedChanged;
        }
    }

    internal class DateTimePickerAdapter : ControlAdapter<object>
    {
        private readonly DateTimePicker _control;
        /// <summary>
        /// Shown whenever the incoming value is null or is not a DateTime.
        /// </summary>
        private readonly DateTime _nullValueSubstiute;

        public DateTimePickerAdapter(DateTimePicker control, DateTime nullValue)
        {
            _control = control;
            _nullValueSubstiute = nullValue;
            _control.ValueChanged += ValueChangedHandler;
        }

        /// <summary>
        /// Reports the picker's DateTime boxed as object, matching the adapter's object type.
        /// </summary>
        private void ValueChangedHandler(object sender, object _)
        {
            OnContentChanged(_control.Value);
        }

        protected override void SetValueImpl(object value)
        {
            try
            {
                // A value of another type, such as a string, fails the unboxing cast and falls to
                // the catch below; only that exception is caught, so any other exception from the
                // setter propagates.
                _control.Value = value == null ? _nullValueSubstiute : (DateTime)value;
            }
            catch (InvalidCastException)
            {
                _control.Value = _nullValueSubstiute;
            }
        }

        public override void Dispose()
        {
            _control.ValueChanged -= ValueChangedHandler;
        }
    }

    /// <summary>
    /// Implements IControlAdapter for ComboBox
    /// </summary>
    /// <typeparam name="T">Type of ComboBox value. Corresponds to its Items property</typeparam>
    internal class ComboBoxValueAdapter<T> : ControlAdapter<T>
    {
        private readonly ComboBox _cb;

        /// <summary>
        /// Creates new instance of this class and subscribes control value changed event
        /// </summary>
        /// <param name="cb"></param>
        public ComboBoxValueAdapter(ComboBox cb)
        {
            _cb = cb;
            _cb.SelectedValueChanged += ValueChanged;
        }

        /// <summary>
        /// The cast fails for items of another type; a null selection gives the default of T.
        /// </summary>
        private void ValueChanged(object sender, EventArgs __)
        {
            OnContentChanged((T)(_cb.SelectedItem ?? default(T)));
        }

        protected override void SetValueImpl(T val)
        {
            if (!Equals(val, _cb.SelectedItem))
            {
                _cb.SelectedItem = val;
            }
        }

        public override void Dispose()
        {
            _cb.SelectedValueChanged -= ValueChanged;
        }
    }

    internal class NudValueAdapter : ControlAdapter<decimal>
    {
        private readonly NumericUpDown _cb;

        public NudValueAdapter(NumericUpDown cb)
        {
            _cb = cb;
            _cb.ValueChanged += ValueChanged;
        }

        private void ValueChanged(object sender, EventArgs __)
        {
            OnContentChanged(_cb.Value);
        }

        /// <summary>
        /// Writes outside the control's Minimum..Maximum make the NumericUpDown setter throw
        /// ArgumentOutOfRangeException, which is swallowed: with Maximum 100, a value of 150 leaves
        /// the control unchanged.
        /// </summary>
        protected override void SetValueImpl(decimal val)
        {
            try
            {
                // Writing only on a real change avoids raising ValueChanged for an equal value.
                if (val != _cb.Value)
                {
                    _cb.Value = val;
                }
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

    /// <summary>
    /// Implements adapter to integer-valued SplitContainer property
    /// </summary>
    internal class SplitContainerAdapter : ControlAdapter<int>
    {
        private readonly SplitContainer _splitContainer;

        /// <summary>
        /// Creates new instance of this class, sets handle for <see cref="SplitContainer.SplitterMoved"/> event and binds it to the appropriate property
        /// </summary>
        /// <param name="splitContainer"></param>
        public SplitContainerAdapter(SplitContainer splitContainer)
        {
            _splitContainer = splitContainer;
            _splitContainer.SplitterMoved += SplitContainer_SplitterMoved;
        }

        private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            OnContentChanged(_splitContainer.SplitterDistance);
        }

        protected override void SetValueImpl(int value)
        {
            _splitContainer.SplitterDistance = value;
        }

        public override void Dispose()
        {
            _splitContainer.SplitterMoved -= SplitContainer_SplitterMoved;
        }
    }

    internal sealed class DateTimeTabControlAdapter : ControlAdapter<bool>
    {
        /// <summary>
        /// Maps the bool value to tab pages: false selects page 0 (a specific date), true selects
        /// page 1 (a relative date).
        /// </summary>
        internal const int SpecificDatePageIndex = 0;
        internal const int RelativeDatePageIndex = 1;

        private readonly TabControl _tabControl;

        public DateTimeTabControlAdapter(TabControl tabControl)
        {
            if (tabControl == null)
            {
                throw new ArgumentNullException("tabControl");
            }

            _tabControl = tabControl;
            _tabControl.SelectedIndexChanged += TabControlOnSelectedIndexChanged;
        }

        private void TabControlOnSelectedIndexChanged(object sender, EventArgs args)
        {
            // Any other index, including -1 when nothing is selected, reports false.
            bool useRelativeDate = _tabControl.SelectedIndex == RelativeDatePageIndex;
            OnContentChanged(useRelativeDate);
        }

        protected override void SetValueImpl(bool value)
        {
            int pageIndex = value ? RelativeDatePageIndex : SpecificDatePageIndex;
            // Equals on two boxed ints compares their values, so an already selected page is left
            // alone.
            if (Equals(_tabControl.SelectedIndex, pageIndex))
            {
                return;
            }
            _tabControl.SelectedIndex = pageIndex;
        }

        public override void Dispose()
        {
            _tabControl.SelectedIndexChanged -= TabControlOnSelectedIndexChanged;
        }
    }

    /// <summary>
    /// Contains information about content changing
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal sealed class ContentChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Carries the value of a control after a change.
        /// </summary>
        public ContentChangedEventArgs(T value)
        {
            Value = value;
        }

        /// <summary>
        /// Content new value
        /// </summary>
        public T Value { get; private set; }
    }
}
