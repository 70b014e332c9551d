/*
 * Adapters bind WinForms controls to a typed value in both directions: SetValue writes to the
 * control, and changes made by the user raise ContentChanged with the new value. The base class
 * sets a latch during SetValue so that changes made by the program do not raise ContentChanged.
 * Most adapters assign a value only when it differs from the current one, and Dispose detaches the
 * handlers each adapter attached.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal abstract class ControlAdapter<T> : IDisposable
	{
		/// <summary>
		/// The latch is true only while SetValueImpl runs, and try/finally clears it even if the
		/// control throws.
		/// </summary>
		private bool _setValueLatch;

		public event EventHandler<ContentChangedEventArgs<T>> ContentChanged;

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

		protected abstract void SetValueImpl(T value);

		protected virtual void OnContentChanged(T value)
		{
			// Events raised synchronously by the control during SetValue are dropped, so
			// ContentChanged reports only changes made outside SetValue.
			if (_setValueLatch)
				return;
			var evt = ContentChanged;
			if (evt != null)
				evt(this, new ContentChangedEventArgs<T>(value));
		}

		public abstract void Dispose();
	}

	internal sealed class TextBoxAdapter : ControlAdapter<string>
	{
		private readonly TextBox _textBox;

		public TextBoxAdapter(TextBox textBox)
			: this(textBox, true)
		{
		}

		private readonly DisposablesCollection _disposables = new DisposablesCollection();
		public TextBoxAdapter(TextBox textBox, bool subscribeToTextChange)
		{
			if (textBox == null) throw new ArgumentNullException("textBox");
			_textBox = textBox;
			// The text is reported when the box loses focus, and also on every TextChanged unless
			// subscribeToTextChange is false.
			_disposables.Add(() => _textBox.Leave -= OnTextChanged);
			_textBox.Leave += OnTextChanged;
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
			// Because the text is assigned only when it differs, the control is left untouched
			// when it already shows the value.
			if (_textBox.Text != value) _textBox.Text = value;
		}

		public override void Dispose()
		{
			_disposables.Dispose();
		}
	}

	internal sealed class ComboBoxTextAdapter : ControlAdapter<string>
	{
		private readonly ComboBox _cb;

		public ComboBoxTextAdapter(ComboBox textBox)
		{
			if (textBox == null) throw new ArgumentNullException("textBox");
			_cb = textBox;
			_cb.TextChanged += OnTextChanged;
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			OnContentChanged(_cb.Text);
		}

		protected override void SetValueImpl(string value)
		{
			if (_cb.Text != value) _cb.Text = value;
		}

		public override void Dispose()
		{
			_cb.TextChanged -= OnTextChanged;
		}
	}

	internal sealed class ListBoxAdapter : ControlAdapter<int?>
	{
		private readonly ListBox _listBox;

		public ListBoxAdapter(ListBox listBox)
		{
			if (listBox == null) throw new ArgumentNullException("listBox");
			_listBox = listBox;
			_listBox.SelectedIndexChanged += OnSelectedIndexChanged;
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			var index = _listBox.SelectedIndex;
			// A SelectedIndex of -1 means no selection and is reported as null; SetValueImpl maps
			// null back to -1, so SetValue(null) clears the selection.
			OnContentChanged(index == -1 ? (int?)null : index);
		}

		protected override void SetValueImpl(int? value)
		{
			var index = value ?? -1;
			if (index != _listBox.SelectedIndex) _listBox.SelectedIndex = index;
		}

		public override void Dispose()
		{
			_listBox.SelectedIndexChanged -= OnSelectedIndexChanged;
		}
	}

	internal sealed class CheckBoxAdapter : ControlAdapter<bool>
	{
		private readonly CheckBox _box;
		private readonly bool _ignoreUncheckedState;

		public CheckBoxAdapter(CheckBox box)
			: this(box, false)
		{
		}

		public CheckBoxAdapter(CheckBox box, bool ignoreUncheckedState)
		{
			if (box == null) throw new ArgumentNullException("box");
			_ignoreUncheckedState = ignoreUncheckedState;
			_box = box;
			_box.CheckedChanged += OnCheckedChanged;
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			// With ignoreUncheckedState, only changes to checked are reported; for example,
			// unchecking a checked box raises nothing.
			if (_ignoreUncheckedState && !_box.Checked)
				return;
			OnContentChanged(_box.Checked);
		}

		protected override void SetValueImpl(bool value)
		{
			if (_box.Checked != value) _box.Checked = value;
		}

		public override void Dispose()
		{
			_box.CheckedChanged -= OnCheckedChanged;
		}
	}

	internal sealed class RadioButtonAdapter : ControlAdapter<bool>
	{
		private readonly RadioButton _button;

		public RadioButtonAdapter(RadioButton button)
		{
			if (button == null) throw new ArgumentNullException("button");
			_button = button;
			_button.CheckedChanged += OnCheckedChanged;
		}

		protected override void SetValueImpl(bool value)
		{
			if (_button.Checked != value) _button.Checked = value;
		}

		public override void Dispose()
		{
			_button.CheckedChanged -= OnCheckedChanged;
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			// In a radio group, both the button being unchecked and the one being checked raise
			// CheckedChanged. Adapters on both buttons therefore report a false from one and a
			// true from the other.
			OnContentChanged(_button.Checked);
		}
	}

	internal sealed class ToolStripButtonAdapter<T> : ControlAdapter<T>
	{
		private readonly ToolStripButton _button;
		private readonly Func<ToolStripButton, T> _getValue;
		private readonly Action<T> _setValue;

		/// <summary>
		/// Each click reports the value that getValue reads from the button, and SetValue passes
		/// the value to setValue, which decides how the button shows it.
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
			OnContentChanged(_getValue(_button));
		}

		protected override void SetValueImpl(T value)
		{
			_setValue(value);
		}

		public override void Dispose()
		{
			_button.Click -= OnBtnClick;
		}
	}

}
