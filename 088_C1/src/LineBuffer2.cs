/*
 * Text buffer of lines separated by '\r': AppendLine writes lines, and ReadNextLine followed by
 * Value reads them back.
 */
using System.Text;

internal class LineBuffer2
{
	private int _valueStart = -1;
	private StringBuilder sb;
	private string _value;
	private bool _hasLines;

	public LineBuffer2()
	{
		sb = new StringBuilder();
	}

	public LineBuffer2(string str)
	{
		sb = new StringBuilder(str);
	}

	public string ToText()
	{
		return sb.ToString();
	}

	public void AppendLine(string value)
	{
		if (_hasLines || sb.Length > 0)
		{
			sb.Append("\r");
		}
		if (value != null)
		{
			sb.Append(value);
		}
		_hasLines = true;
	}

	/// <summary>
	/// A cursor starting at -1 steps past each separator. Example: "a\r\rb" reads "a", "", "b",
	/// then false; empty text reads one empty line.
	/// </summary>
	public bool ReadNextLine()
	{
		if (_valueStart >= sb.Length)
		{
			_value = null;
			return false;
		}
		_valueStart++;
		int start = _valueStart;
		while ((_valueStart < sb.Length) && (sb[_valueStart] != '\r'))
		{
			_valueStart++;
		}
		if (start == _valueStart)
		{
			_value = string.Empty;
			return true;
		}
		_value = sb.ToString(start, _valueStart - start);
		return true;
	}

	public string Value
	{
		get
		{
			return _value;
		}
	}
}
