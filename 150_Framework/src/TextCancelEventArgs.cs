/// <summary>
/// Cancelable event data carrying a text value and a committed flag; null text becomes empty, and
/// the parameterless constructor gives empty text marked as committed.
/// </summary>
internal class TextCancelEventArgs : System.ComponentModel.CancelEventArgs {
	private readonly string _text;

	private readonly bool _isCommitted;

	public TextCancelEventArgs() {
		_text = string.Empty;
        _isCommitted = true;
    }

	public TextCancelEventArgs(string text, bool isCommitted) {
		_text = text == null ? string.Empty : text;
        _isCommitted = isCommitted;
    }

public string Text {
		get {
			return this._text;
		}
	}

	public bool IsCommitted {
		get {
			return this._isCommitted;
		}
	}
}
