/*
 * Binds a string to a TextBox. The text is reported when focus leaves the box and, by default, on
 * every text change. A value set from outside is written only when it differs from the current
 * text.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public sealed class TextBoxAdapter : ControlAdapter<string>
	{
		readonly TextBox _textBox;

		public TextBoxAdapter(TextBox textBox)
			: this(textBox, true)
		{
		}

		readonly DisposablesCollection _disposables = new DisposablesCollection();

		public TextBoxAdapter(TextBox textBox, bool subscribeToTextChange)
		{
			_textBox = textBox ?? throw new ArgumentNullException(nameof(textBox));

			// Each subscription records its matching unsubscription, so Dispose detaches exactly
			// the handlers that were added.
			_disposables.Add(() => _textBox.Leave -= OnTextChanged);
			_textBox.Leave += OnTextChanged;

			if (subscribeToTextChange)
			{
				_textBox.TextChanged += OnTextChanged;
				_disposables.Add(() => _textBox.TextChanged -= OnTextChanged);
			}
		}

		void OnTextChanged(object sender, EventArgs e) => OnContentChanged(_textBox.Text);

		protected override void SetValueImpl(string value)
		{
			// Skipping an equal value avoids a needless write to the control and any change event
			// it would raise.
			if (_textBox.Text != value)
				_textBox.Text = value;
		}

		public override void Dispose() => _disposables.Dispose();
	}
}
