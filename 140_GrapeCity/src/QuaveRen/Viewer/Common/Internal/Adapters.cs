namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  using System;
  using System.ComponentModel.Design;
  using System.Windows.Forms;
  using GrapeCity.QuaveRen.Win.Tools;
  using GrapeCity.Viewer.Common;

  internal sealed class TextInput : ControlAdapter<string>
  {
    private static readonly TimeSpan DefaultDelay = TimeSpan.FromMilliseconds(500);
    
    private readonly LazyAction _lazyUpdater;
    private readonly TextBox _textBox;

    public TextInput(TextBox textBox) : this(textBox, true, DefaultDelay)
    {
    }

    public TextInput(TextBox textBox, TimeSpan delay) : this(textBox, true, delay)
    {
    }

    private readonly DisposablesCollection _disposables = new DisposablesCollection();

    /// <summary>
    /// Creates new instance of text input adapter.
    /// </summary>
    /// <param name="textBox">Wrapped text box.</param>
    /// <param name="subscribeToTextChange">Set this flag to false to react only to leaving the text box instead of every text change.</param>
    /// <param name="delay">Debounce delay.</param>
    public TextInput(TextBox textBox, bool subscribeToTextChange, TimeSpan delay)
    {
      if (textBox == null)
        throw new ArgumentNullException(nameof(textBox));

      _textBox = textBox;
      _lazyUpdater = new LazyAction(delay);

      // Leave is always subscribed so a value is committed when focus moves away, even when
      // per-keystroke updates are turned off.
      _disposables.Add(() => _textBox.Leave -= OnTextChanged);
      _textBox.Leave += OnTextChanged;

      // When true, both TextChanged and Leave feed the same debouncer, so leaving right after
      // typing does not raise a second, separate update.
      if (subscribeToTextChange)
      {
        _textBox.TextChanged += OnTextChanged;
        _disposables.Add(() => _textBox.TextChanged -= OnTextChanged);
      }
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
      // Each call restarts the debounce window, so a burst of keystrokes within the delay (500 ms
      // by default) raises a single notification carrying the final text.
      _lazyUpdater.Execute(() =>
      {
        // The debounced callback may run off the UI thread, so the read of Text and the change
        // notification are marshalled back to the control's thread; Invoke blocks until that
        // finishes.
        _textBox.Invoke((Action)(() => OnContentChanged(_textBox.Text)));
      });
    }

    protected override void SetValueImpl(string value)
    {
      // Assigning only on a real difference avoids raising TextChanged, which would start another
      // debounced notification for a value that came from the model.
      if (_textBox.Text != value)
        _textBox.Text = value;
    }

    /// <summary>
    ///  Removes event handlers from the bound text box.
    /// </summary>
    public override void Dispose()
    {
      _disposables.Dispose();
    }
  }
  /// <summary>
  /// Adapts text of combo box.
  /// </summary>
  /// <remarks>Use for editable cobobx.</remarks>
  public sealed class ComboBoxTextAdapter : ControlAdapter<string>
  {
    private readonly ComboBox _cb;

    /// <summary>
    /// Public constructor.
    /// </summary>
    /// <param name="textBox">Combo box to adapt.</param>
    public ComboBoxTextAdapter(ComboBox textBox)
    {
      if (textBox == null)
        throw new ArgumentNullException(nameof(textBox));

      _cb = textBox;
      _cb.TextChanged += OnTextChanged;
      _cb.SelectedValueChanged += OnTextChanged;
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
      OnContentChanged(_cb.Text);
    }

    protected override void SetValueImpl(string value)
    {
      if (_cb.Text != value)
        _cb.Text = value;
    }

    /// <summary>
    /// Removes event handlers from the bound combo box.
    /// </summary>
    public override void Dispose()
    {
      _cb.TextChanged -= OnTextChanged;
      _cb.SelectedValueChanged -= OnTextChanged;
    }
  }

  /// <summary>
  /// Adapts an enum value to a combo box.
  /// </summary>
  /// <typeparam name="T">Enum type to adapt.</typeparam>
  public sealed class ComboBoxAdapter<T> : ControlAdapter<T> where T : Enum
  {
    private readonly ComboBox _cb;

    /// <summary>
    /// Public constructor.
    /// </summary>
    /// <param name="cb">Combo box to work with.</param>
    public ComboBoxAdapter(ComboBox cb)
    {
      if (cb == null)
        throw new ArgumentNullException(nameof(cb));

      _cb = cb;
      _cb.SelectedValueChanged += ValueChanged;
    }

    private void ValueChanged(object? a, EventArgs __)
    {
      try
      {
        // DisplayMember and ValueMember are read by reflection; when ValueMember is empty the
        // combo text itself must be an enum member name.
        var displayMember = _cb.GetType().GetProperty("DisplayMember")?.GetValue(_cb, null)?.ToString();
        var valueMember = _cb.GetType().GetProperty("ValueMember")?.GetValue(_cb, null)?.ToString();
        if (!string.IsNullOrEmpty(valueMember))
        {
          if (_cb.Items != null)
          {
            foreach (var item in _cb.Items)
            {
              // The selected item is found by matching its display text against the combo text, so
              // two items with the same display text both raise a notification.
              var itemNm = item.GetType().GetProperty(displayMember)?.GetValue(item, null)?.ToString();
              if (itemNm != null && itemNm == _cb.Text)
              {
                var itemVal = item.GetType().GetProperty(valueMember)?.GetValue(item, null)?.ToString();
                // Enum.Parse accepts the value member's string form, either a member name or its
                // numeric value.
                OnContentChanged((T)Enum.Parse(typeof(T), itemVal));
              }
            }
          }
        }
        else
          OnContentChanged((T)Enum.Parse(typeof(T), _cb.Text));
      }
      catch
      {
      }
    }

    protected override void SetValueImpl(T value)
    {
      var displayMember = _cb.GetType().GetProperty("DisplayMember")?.GetValue(_cb, null)?.ToString();
      var valueMember = _cb.GetType().GetProperty("ValueMember")?.GetValue(_cb, null)?.ToString();
      if (string.IsNullOrEmpty(valueMember))
      {
        // A null value compares as an empty string here.
        if (_cb.Text != (value != null ? value.ToString() : ""))
          _cb.Text = value.ToString();
      }
      else
      {
        if (_cb.Items != null)
        {
          foreach (var item in _cb.Items)
          {
            var itemVal = item.GetType().GetProperty(valueMember)?.GetValue(item, null)?.ToString();
            // Items are matched by the string form of their value member against value.ToString();
            // the combo text is set to the matching item's display text.
            if (itemVal == (value != null ? value.ToString() : ""))
            {
              var itemNm = item.GetType().GetProperty(displayMember)?.GetValue(item, null)?.ToString();
              _cb.Text = itemNm;
            }
          }
        }
      }
    }

    /// <summary>
    ///  Removes SelectedValueChanged event handler.
    /// </summary>
    public override void Dispose()
    {
      _cb.SelectedValueChanged -= ValueChanged;
    }
  }

  /// <summary>
  /// Adapts check box checked state to a boolean value.
  /// </summary>
  public sealed class CheckBoxAdapter : ControlAdapter<bool>
  {
    private readonly CheckBox _box;
    private readonly bool _ignoreUncheckedState;

    /// <summary>
    /// Public constructor.
    /// </summary>
    /// <param name="box">Check box to adapt.</param>
    public CheckBoxAdapter(CheckBox box) : this(box, false)
    {
    }

    /// <param name="box">Check box to adapt.</param>
    /// <param name="ignoreUncheckedState">A value indicating whether adapter should respond on all changes (default) or only checked ones.</param>
    /// <summary>
    /// Public constructor.
    /// </summary>
    public CheckBoxAdapter(CheckBox box, bool ignoreUncheckedState)
    {
      if (box == null)
        throw new ArgumentNullException(nameof(box));

      _ignoreUncheckedState = ignoreUncheckedState;
      _box = box;
      _box.CheckedChanged += OnCheckedChanged;
    }

    private void OnCheckedChanged(object sender, EventArgs e)
    {
      // With ignoreUncheckedState, only transitions to checked are reported, so clearing the box
      // never pushes false into the model.
      if (_ignoreUncheckedState && !_box.Checked)
        return;

      OnContentChanged(_box.Checked);
    }

    protected override void SetValueImpl(bool value)
    {
      // Skipping an unchanged assignment keeps CheckedChanged from echoing the model's own value
      // back as a new change.
      if (_box.Checked != value) _box.Checked = value;
    }

    /// <summary>
    ///  Removes CheckedChanged event handler.
    /// </summary>
    public override void Dispose()
    {
      _box.CheckedChanged -= OnCheckedChanged;
    }
  }

  /// <summary>
  /// Adapts radio button checked state to a boolean value.
  /// <remarks>Unchecked state triggers only by action on control itself.</remarks>
  /// </summary>
  public sealed class RadioButtonAdapter : ControlAdapter<bool>
  {
    private readonly RadioButton _button;

    /// <summary>
    /// Public constructor.
    /// </summary>
    /// <param name="button">Radio button to adapt.</param>
    public RadioButtonAdapter(RadioButton button)
    {
      if (button == null)
        throw new ArgumentNullException(nameof(button));

      _button = button;
      _button.CheckedChanged += OnCheckedChanged;
    }

    protected override void SetValueImpl(bool value)
    {
      if (_button.Checked != value) _button.Checked = value;
    }

    /// <summary>
    ///  Removes CheckedChanged event handler.
    /// </summary>
    public override void Dispose()
    {
      _button.CheckedChanged -= OnCheckedChanged;
    }

    /// <summary>
    /// Fires for both checking and unchecking; unchecking caused by another button in the group is
    /// reported through that button's own adapter as well.
    /// </summary>
    private void OnCheckedChanged(object sender, EventArgs e)
    {
      OnContentChanged(_button.Checked);
    }
  }

  /// <summary>
  /// Adapts tool strip button checked state to a value of defined generic type.
  /// </summary>
  /// <typeparam name="T">Type of adapted value.</typeparam>
  public sealed class ToolStripButtonAdapter<T> : ControlAdapter<T>
  {
    private readonly ToolStripButton _button;
    private readonly Func<ToolStripButton, T> _getValue;
    private readonly Action<T> _setValue;

    /// <summary>
    /// Public constructor.
    /// </summary>
    /// <param name="button">Tool strip button to adapt.</param>
    /// <param name="getValue">A function returning value for specific button.</param>
    /// <param name="setValue">A function triggering button to be toggled when necessary.</param>
    public ToolStripButtonAdapter(ToolStripButton button, Func<ToolStripButton, T> getValue, Action<T> setValue)
    {
      _getValue = getValue;
      _setValue = setValue;
      _button = button;
      _button.Click += OnBtnClick;
    }

    private void OnBtnClick(object sender, EventArgs e)
    {
      OnContentChanged(_getValue(_button));
    }

    protected override void SetValueImpl(T value)
    {
      _setValue(value);
    }

    /// <summary>
    ///  Removes event handlers from the bound ToolStripItem.
    /// </summary>
    public override void Dispose()
    {
      _button.Click -= OnBtnClick;
    }
  }

  /// <summary>
  /// Maps one radio button of a group to a shared value: checking the button reports _checkedValue,
  /// and setting any other value unchecks it.
  /// </summary>
  public class RadioAdapter : ControlAdapter<object>
  {
    private readonly RadioButton _rb;
    private readonly object _checkedValue;

    public RadioAdapter(RadioButton rb, object checkedValue)
    {
      if (rb == null)
        throw new ArgumentNullException(nameof(rb));

      _rb = rb;
      _checkedValue = checkedValue;
      rb.CheckedChanged += CbOnCheckedChanged;
    }

    private void CbOnCheckedChanged(object sender, EventArgs args)
    {
      // Unchecking reports nothing, because the newly checked button in the same group reports the
      // new value.
      if (_rb.Checked)
        OnContentChanged(_checkedValue);
    }

    protected override void SetValueImpl(object? value)
    {
      // Equals tolerates null on both sides, so a null value unchecks the button unless
      // _checkedValue is also null.
      var val = Equals(value, _checkedValue);
      if (_rb.Checked != val)
        _rb.Checked = val;
    }

    public override void Dispose()
    {
      _rb.CheckedChanged -= CbOnCheckedChanged;
    }
  }
  
  
  public class DateTimePickerAdapter : ControlAdapter<object>
  {
    private readonly DateTimePicker _control;
    private readonly DateTime _nullValueSubstiute;

    public DateTimePickerAdapter(DateTimePicker control, DateTime nullValue)
    {
      _control = control;
      _nullValueSubstiute = nullValue;
      _control.ValueChanged += ValueChangedHandler;
    }

    private void ValueChangedHandler(object a, object __)
    {
      // The picker's Value is always a DateTime, so the substitute date is reported as is and not
      // turned back into null.
      OnContentChanged(_control.Value);
    }

    protected override void SetValueImpl(object? value)
    {
      try
      {
        // Null or a non-DateTime value falls back to the substitute date, so the picker always
        // shows a DateTime.
        _control.Value = value == null ? _nullValueSubstiute : (DateTime) value;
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
  
  

  public class ComboBoxValueAdapter<T> : ControlAdapter<T>
  {
    private readonly ComboBox _cb;

    public ComboBoxValueAdapter(ComboBox cb)
    {
      _cb = cb;
      _cb.SelectedValueChanged += ValueChanged;
    }

    private void ValueChanged(object a, EventArgs __)
    {
      // The cast throws when SelectedItem is not a T; a null selection is not reported for a
      // non-nullable value type T.
      if (_cb.SelectedItem == null && default(T) != null)
        return;
      OnContentChanged((T) _cb.SelectedItem);
    }

    protected override void SetValueImpl(T val)
    {
      if (!Equals(val, _cb.SelectedItem))
        _cb.SelectedItem = val;
    }

    /// <summary>
    ///  Removes SelectedValueChanged event handler.
    /// </summary>
    public override void Dispose()
    {
      _cb.SelectedValueChanged -= ValueChanged;
    }
  }

  internal class ComboBoxValueIndexAdapter<T> : ControlAdapter<T>
  {
    private readonly ComboBox _cb;

    public ComboBoxValueIndexAdapter(ComboBox cb)
    {
      _cb = cb;
      _cb.SelectedValueChanged += ValueChanged;
    }

    private void ValueChanged(object a, EventArgs __)
    {
      // A null SelectedValue becomes default(T), for example 0 for an int.
      OnContentChanged((T)(_cb.SelectedValue ?? default(T)));
    }

    protected override void SetValueImpl(T val)
    {
      // The comparison is against SelectedItem while the assignment targets SelectedValue.
      if (!Equals(val, _cb.SelectedItem))
        _cb.SelectedValue = val;
    }

    /// <summary>
    ///  Removes SelectedValueChanged event handler.
    /// </summary>
    public override void Dispose()
    {
      _cb.SelectedValueChanged -= ValueChanged;
    }
  }

  public class SplitContainerAdapter: ControlAdapter<int>
  {
    private readonly SplitContainer _splitContainer;

    public SplitContainerAdapter(SplitContainer splitContainer)
    {
      _splitContainer = splitContainer;
      _splitContainer.SplitterMoved += SplitContainer_SplitterMoved;
    }

    private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
    {
      // Reported only after the splitter has moved; setting SplitterDistance from code can also
      // raise SplitterMoved, which passes the new distance back.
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

  /// <summary>
  /// Args for adapter changed event.
  /// </summary>
  /// <typeparam name="T">Type of value.</typeparam>
  public sealed class ContentChangedEventArgs<T> : EventArgs
  {
    /// <summary>
    /// New value.
    /// </summary>
    public T Value { get; private set; }

    public ContentChangedEventArgs(T value)
    {
      Value = value;
    }
  }
}
