/*
 * Wraps individual WinForms controls so that each one exposes a single typed value. Callers push
 * values in with SetValue and receive user edits through the ContentChanged event. Each concrete
 * adapter subscribes to control events in its constructor, forwards the control's current value to
 * OnContentChanged, and removes those subscriptions in Dispose. SetValue holds a latch around the
 * subclass write, so control events raised synchronously by that write are not reported back as
 * content changes. Most SetValueImpl overrides compare with the current control state before
 * assigning, which avoids redundant control updates.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    /// <summary>
    /// Base for the adapters: subclasses supply the control write in SetValueImpl, call
    /// OnContentChanged from their control event handlers, and detach those handlers in Dispose.
    /// </summary>
    internal abstract class ControlAdapter<T> : IDisposable
    {
        /// <summary>
        /// True only while SetValueImpl runs, so change events the control raises in response to a
        /// programmatic write are suppressed.
        /// </summary>
        private bool _setValueLatch;

        public event EventHandler<ContentChangedEventArgs<T>> ContentChanged;

        /// <summary>
        /// The finally block clears the latch even if SetValueImpl throws, so a failed write does
        /// not silence later user edits.
        /// </summary>
        public void SetValue(T value)
        {
            try
            {
                _setValueLatch = true;
                SetValueImpl(value);
            }
            finally
            {
                _setValueLatch = false;
            }
        }

        /// <summary>
        /// Raises ContentChanged unless the latch is set. Example: SetValue("a") on a
        /// TextBoxAdapter assigns Text, TextChanged fires synchronously, and OnTextChanged reaches
        /// this method with the latch true, so nothing is raised.
        /// </summary>
        protected virtual void OnContentChanged(T value)
        {
            if (_setValueLatch)
                return;
            ContentChanged?.Invoke(this, new ContentChangedEventArgs<T>(value));
        }

        /// <summary>
        /// Writes the value into the control; it always runs with the latch set.
        /// </summary>
        protected abstract void SetValueImpl(T value);
        public abstract void Dispose();
    }

    /// <summary>
    /// Описывает поведение TextBox-а, который хранит в себе строку
    /// </summary>
    internal sealed class TextBoxAdapter : ControlAdapter<string>
    {
        private readonly TextBox _textBox;

        /// <summary>
        /// Reports on every text change as well as when focus leaves the box.
        /// </summary>
        public TextBoxAdapter(TextBox textBox) : this(textBox, true)
        {
        }


        /// <summary>
        /// Holds one unsubscribe action per handler attached, so Dispose detaches exactly what the
        /// constructor attached.
        /// </summary>
        private readonly DisposablesCollection _disposables = new DisposablesCollection();
        /// <summary>
        /// Создаёт экземпляр адаптера
        /// </summary>
        /// <param name="textBox">TextBox с которым будет работать этот экземпляр адаптера</param>
        /// <param name="subscribeToTextChange">Будет ли адаптер обрабатывать изменения в свойстве <see cref="TextBox.Text"/></param>
        public TextBoxAdapter(TextBox textBox, bool subscribeToTextChange)
        {
            if (textBox == null)
            {
                throw new ArgumentNullException(nameof(textBox));
            }

            _textBox = textBox;
            // The Leave subscription is always made, so the current text is reported when focus
            // leaves even if per-keystroke reporting is off.
            _disposables.Add(
              () => _textBox.Leave -= OnTextChanged);
            _textBox.Leave += OnTextChanged;

            // When true, every TextChanged is reported too, and Leave then reports the same text
            // once more.
            if (subscribeToTextChange)
            {
                _textBox.TextChanged += OnTextChanged;
                _disposables.Add(() => _textBox.TextChanged -= OnTextChanged);
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            OnContentChanged(_textBox.Text);
        }

        protected override void SetValueImpl(string value)
        {
            if (_textBox.Text != value)
            {
                _textBox.Text = value;
            }
        }

        public override void Dispose()
        {
            _disposables.Dispose();
        }
    }

    /// <summary>
    /// Адаптер для текстового значения ComboBox
    /// </summary>
    internal sealed class ComboBoxTextAdapter : ControlAdapter<string>
    {
        private readonly ComboBox _cb;

        /// <summary>
        /// Null is rejected here, so the other members can use _cb without checks.
        /// </summary>
        public ComboBoxTextAdapter(ComboBox textBox)
        {
            if (textBox == null)
            {
                throw new ArgumentNullException(nameof(textBox));
            }

            _cb = textBox;
            _cb.TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            OnContentChanged(_cb.Text);
        }

        /// <summary>
        /// Skips the assignment when the text is already equal, so no TextChanged is raised for an
        /// unchanged value.
        /// </summary>
        protected override void SetValueImpl(string value)
        {
            if (_cb.Text != value)
            {
                _cb.Text = value;
            }
        }

        public override void Dispose()
        {
            _cb.TextChanged -= OnTextChanged;
        }
    }

    /// <summary>
    /// Represents the selection as a nullable index, where null means nothing is selected.
    /// </summary>
    internal sealed class ListBoxAdapter : ControlAdapter<int?>
    {
        private readonly ListBox _listBox;

        public ListBoxAdapter(ListBox listBox)
        {
            if (listBox == null)
            {
                throw new ArgumentNullException(nameof(listBox));
            }
            _listBox = listBox;
            _listBox.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var index = _listBox.SelectedIndex;
            // SelectedIndex -1 means no selection and is reported as null.
            OnContentChanged(index == -1 ? (int?) null : index);
        }

        protected override void SetValueImpl(int? value)
        {
            // Null maps back to -1, which clears the selection. Example: SetValue(null) while
            // index 2 is selected gives -1, which differs from 2, so the selection is cleared.
            var index = value ?? -1;
            if (index == _listBox.SelectedIndex)
            {
                return;
            }

            _listBox.SelectedIndex = index;
        }

        public override void Dispose()
        {
            _listBox.SelectedIndexChanged -= OnSelectedIndexChanged;
        }
    }

    /// <summary>
    /// Описывает поведение CheckBox-а, который хранит в себе Checked
    /// </summary>
    internal sealed class CheckBoxAdapter : ControlAdapter<bool>
    {
        private readonly CheckBox _box;
        /// <summary>
        /// When true, only transitions to checked are reported.
        /// </summary>
        private readonly bool _ignoreUncheckedState;

        public CheckBoxAdapter(CheckBox box) : this(box, false)
        {
        }

        public CheckBoxAdapter(CheckBox box, bool ignoreUncheckedState)
        {
            if (box == null)
            {
                throw new ArgumentNullException(nameof(box));
            }

            _ignoreUncheckedState = ignoreUncheckedState;
            _box = box;
            _box.CheckedChanged += OnCheckedChanged;
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            // Unchecking produces no ContentChanged in this mode, although SetValueImpl can still
            // write false.
            if (_ignoreUncheckedState && !_box.Checked)
                return;
            OnContentChanged(_box.Checked);
        }

        protected override void SetValueImpl(bool value)
        {
            if (_box.Checked != value)
            {
                _box.Checked = value;
            }
        }

        public override void Dispose()
        {
            _box.CheckedChanged -= OnCheckedChanged;
        }
    }

    /// <summary>
    /// Описывает поведение RadioButton-а, который хранит в себе Checked
    /// </summary>
    internal sealed class RadioButtonAdapter : ControlAdapter<bool>
    {
        private readonly RadioButton _button;

        /// <summary>
        /// Reports both states, so this adapter also reports false when the button becomes
        /// unchecked.
        /// </summary>
        public RadioButtonAdapter(RadioButton button)
        {
            if (button == null)
            {
                throw new ArgumentNullException(nameof(button));
            }

            _button = button;
            _button.CheckedChanged += OnCheckedChanged;
        }

        protected override void SetValueImpl(bool value)
        {
            if (_button.Checked != value)
            {
                _button.Checked = value;
            }
        }

        public override void Dispose()
        {
            _button.CheckedChanged -= OnCheckedChanged;
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            OnContentChanged(_button.Checked);
        }
    }

    internal sealed class ToolStripButtonAdapter<T> : ControlAdapter<T>
    {
        private readonly ToolStripButton _button;
        private readonly Func<ToolStripButton, T> _getValue;
        private readonly Action<T> _setValue;

        /// <summary>
        /// Reading and writing are delegated entirely to the two callbacks.
        /// </summary>
        public ToolStripButtonAdapter(ToolStripButton button, Func<ToolStripButton, T> getValue, Action<T> setValue)
        {
            _getValue = getValue;
            _setValue = setValue;

            _button = button;
            _button.Click += OnBtnClick;
        }

        private void OnBtnClick(object sender, EventArgs e)
        {
            // The value is read through the callback at click time rather than being stored.
            OnContentChanged(_getValue(_button));
        }

        protected override void SetValueImpl(T value)
        {
            // There is no comparison here, so the callback alone decides whether anything changes.
            _setValue(value);
        }

        public override void Dispose()
        {
            _button.Click -= OnBtnClick;
        }
    }

    /// <summary>
    /// One adapter per radio button: the button stands for one value, which is reported when the
    /// button becomes checked and matched when a value is written.
    /// </summary>
    internal class RadioAdapter : ControlAdapter<object>
    {
        private readonly RadioButton _rb;
        /// <summary>
        /// The value this button represents; it may be null.
        /// </summary>
        private readonly object _checkedValue;

        public RadioAdapter(RadioButton rb, object checkedValue)
        {
            if (rb == null)
            {
                throw new ArgumentNullException(nameof(rb));
            }

            _rb = rb;
            _checkedValue = checkedValue;
            rb.CheckedChanged += CbOnCheckedChanged;
        }

        private void CbOnCheckedChanged(object sender, EventArgs args)
        {
            // Only the checked state is reported, so in a group only the adapter of the newly
            // checked button reports its value.
            if (_rb.Checked)
                OnContentChanged(_checkedValue);
        }

        protected override void SetValueImpl(object value)
        {
            // The static object.Equals accepts null on either side. Any value other than
            // _checkedValue unchecks this button. Example: with _checkedValue 1, SetValue(2) gives
            // false and clears Checked.
            bool st = Equals(value, _checkedValue);
            if (_rb.Checked != st)
            {
                _rb.Checked = st;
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
        /// Shown in the picker when the written value is null or not a DateTime.
        /// </summary>
        private readonly DateTime _nullValueSubstiute;

        public DateTimePickerAdapter(DateTimePicker control, DateTime nullValue)
        {
            _control = control;
            _nullValueSubstiute = nullValue;
            _control.ValueChanged += ValueChangedHandler;
        }

        private void ValueChangedHandler(object sender, object __)
        {
            // Reports the picker's Value boxed as object, even though it is typed as DateTime.
            OnContentChanged(_control.Value);
        }

        protected override void SetValueImpl(object value)
        {
            try
            {
                // Null selects the substitute. A value that is not a DateTime fails the cast and
                // is caught below. Only cast failures are caught; any other exception from the
                // assignment leaves SetValue after the latch is reset.
                _control.Value = value == null ? _nullValueSubstiute : (DateTime) value; 
            }
            catch (InvalidCastException )
            {
                _control.Value = _nullValueSubstiute;
            }
        }

        public override void Dispose()
        {
            _control.ValueChanged -= ValueChangedHandler;
        }
    }

    internal class ComboBoxValueAdapter<T> : ControlAdapter<T>
    {
        private readonly ComboBox _cb;

        public ComboBoxValueAdapter(ComboBox cb)
        {
            _cb = cb;
            _cb.SelectedValueChanged += ValueChanged;
        }

        private void ValueChanged(object sender, EventArgs __)
        {
            // A null SelectedItem becomes default(T) before the cast, so a value-type T reports
            // its default, for example 0 for int.
            OnContentChanged((T)(_cb.SelectedItem ?? default(T)));
        }

        protected override void SetValueImpl(T val)
        {
            // Compares with and writes to SelectedItem itself, so val must be one of the items for
            // the selection to change.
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

    internal class ComboBoxObjectValueAdapter<T> : ControlAdapter<T>
    {
        private readonly ComboBox _cb;

        public ComboBoxObjectValueAdapter(ComboBox cb)
        {
            _cb = cb;
            _cb.SelectedValueChanged += ValueChanged;
        }
        private void ValueChanged(object sender, EventArgs __)
        {
            // Reports SelectedValue, the member chosen by the combo box's ValueMember, rather than
            // the item; null becomes default(T).
            OnContentChanged((T)(_cb.SelectedValue ?? default(T)));
        }

        protected override void SetValueImpl(T val)
        {
            if (!Equals(val, _cb.SelectedItem))
            {
                // Writes through SelectedValue, so the combo box selects the item whose value
                // matches val.
                _cb.SelectedValue = val;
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

        protected override void SetValueImpl(decimal val)
        {
            // The NumericUpDown Value setter throws ArgumentOutOfRangeException outside
            // Minimum..Maximum; the exception is swallowed, so the control keeps its old value.
            // Example: with Maximum 100, SetValue(150) changes nothing.
            try
            {
                if (val != _cb.Value)
                {
                    _cb.Value = val;
                }
            }
            catch (ArgumentOutOfRangeException )
            {
            }
        }

        public override void Dispose()
        {
            _cb.ValueChanged -= ValueChanged;
        }
    }


    internal class SplitContainerAdapter : ControlAdapter<int>
    {
        private readonly SplitContainer _splitContainer;

        public SplitContainerAdapter(SplitContainer splitContainer)
        {
            _splitContainer = splitContainer;
            // SplitterMoved fires after a move is complete, so intermediate drag positions are not
            // reported.
            _splitContainer.SplitterMoved += SplitContainer_SplitterMoved;
        }

        private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            OnContentChanged(_splitContainer.SplitterDistance);
        }

        protected override void SetValueImpl(int value)
        {
            // Assigned without comparison; the value is in pixels, like SplitterDistance.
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
        /// Tab page indices: the specific-date page maps to false and the relative-date page maps
        /// to true.
        /// </summary>
        internal const int SpecificDatePageIndex = 0;
        internal const int RelativeDatePageIndex = 1;

        private readonly TabControl _tabControl;

        public DateTimeTabControlAdapter(TabControl tabControl)
        {
            if (tabControl == null)
            {
                throw new ArgumentNullException(nameof(tabControl));
            }

            _tabControl = tabControl;
            _tabControl.SelectedIndexChanged += TabControlOnSelectedIndexChanged;
        }

        private void TabControlOnSelectedIndexChanged(object sender, EventArgs args)
        {
            // Any index other than the relative page, including -1, is reported as false.
            var isIndexRelative = _tabControl.SelectedIndex == RelativeDatePageIndex;
            OnContentChanged(isIndexRelative);
        }

        protected override void SetValueImpl(bool value)
        {
            // true selects page 1 and false selects page 0; Equals on the two boxed ints behaves
            // like ==.
            var index = value ? RelativeDatePageIndex : SpecificDatePageIndex;
            if (Equals(_tabControl.SelectedIndex, index))
            {
                return;
            }
            _tabControl.SelectedIndex = index;
        }

        public override void Dispose()
        {
            _tabControl.SelectedIndexChanged -= TabControlOnSelectedIndexChanged;
        }
    }

    /// <summary>
    /// Carries the new value to ContentChanged subscribers; the private setter keeps it read-only
    /// for handlers.
    /// </summary>
    internal sealed class ContentChangedEventArgs<T> : EventArgs
    {
        public ContentChangedEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
