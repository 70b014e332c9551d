/*
 * Lines are kept in one string separated by carriage returns; AppendLine adds them and ReadLine
 * steps through them from the start, leaving each in CurrentLine.
 */
using System.Text;

internal class LineBuffer
{
	private StringBuilder text;

	private string currentLine = null;

	private int position = -1;

	/// <summary>
	/// Set by the first AppendLine so that an empty first line still gets a separator before the
	/// next one.
	/// </summary>
	private bool lineAppended = false;

	public LineBuffer()
	{
		text = new StringBuilder();
	}

	public LineBuffer(string value)
	{
		text = new StringBuilder(value);
	}

	public string GetText()
	{
		return text.ToString();
	}

	public void AppendLine(string line)
	{
		// The separator goes before every line but the first; e.g. AppendLine(null) then
		// AppendLine("a") gives \ra, two lines.
		if (text.Length > 0 || lineAppended)
		{
			text.Append('\r');
		}
		lineAppended = true;
		if (line != null)
		{
			text.Append(line);
		}
	}

	public bool ReadLine()
	{
		// position starts at -1 and rests on the last separator read, so each call steps past it
		// to the next line's start. E.g. for a\rb: a, then b, then false. Text ending in a
		// separator, or empty text, yields a final empty line.
		if (position >= text.Length)
		{
			currentLine = null;
			return false;
		}
		position++;
		int start = position;
		while (position < text.Length && text[position] != '\r')
		{
			position++;
		}
		if (start == position)
		{
			currentLine = string.Empty;
			return true;
		}
		currentLine = text.ToString(start, position - start);
		return true;
	}

	public string CurrentLine => currentLine;
}
