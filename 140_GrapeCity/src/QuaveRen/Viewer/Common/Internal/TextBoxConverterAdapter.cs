/*
 * Binds a value of type T to a TextBox through two caller-supplied converters. Text read when
 * focus leaves the box, and optionally on each change, is parsed and reported. A value set from
 * outside is formatted and written only when the text differs. Handlers are tracked in a
 * collection and removed on Dispose.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public sealed class TextBoxConverterAdapter<T> : ControlAdapter<T>
	{
		readonly TextBox _textbox;
		readonly Func<T, string> _converterToString;
		/// <summary>
		/// Returns the parsed value with a flag. When the flag is true, the text counts as handled
		/// and no change is reported.
		/// </summary>
		readonly Func<string, (T, bool)> _converterFromString;
		readonly DisposablesCollection _disposables = new DisposablesCollection();

		public TextBoxConverterAdapter(TextBox textbox, Func<T, string> converterToString, Func<string, (T, bool)> converterFromString, bool subscribeToTextChange)
		{
			_textbox = textbox ?? throw new ArgumentNullException(nameof(textbox));

			_converterToString = converterToString ?? throw new ArgumentNullException(nameof(converterToString));
			_converterFromString = converterFromString ?? throw new ArgumentNullException(nameof(converterFromString));

			_disposables.Add(() => _textbox.Leave -= OnTextChanged);
			_textbox.Leave += OnTextChanged;

			if (subscribeToTextChange)
			{
				_textbox.TextChanged += OnTextChanged;
				_disposables.Add(() => _textbox.TextChanged -= OnTextChanged);
			}
		}

		void OnTextChanged(object sender, EventArgs e)
		{
			(T result, bool handled) = _converterFromString(_textbox.Text);
			// For example, if the converter returns (default, true) for text it cannot parse, the
			// event ends here and nothing is reported.
			if (handled)
				return;
			OnContentChanged(result);
		}

		public override void Dispose() => _disposables.Dispose();

		protected override void SetValueImpl(T value)
		{
			// The comparison is on the formatted string, so a value that formats to the current
			// text causes no write.
			string text = _converterToString(value);
			if (text != _textbox.Text)
				_textbox.Text = text;
		}
	}
}
