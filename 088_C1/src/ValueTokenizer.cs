/*
 * Packs string values into one text separated by carriage returns and reads them back one at a
 * time. Brushes append tokens in WriteState and step through them with MoveNext and Current in
 * ReadState.
 */
using System;
using System.Text;

internal class ValueTokenizer
{
	#region fields (private)

	private StringBuilder mTextBuilder;

	private string mValue;

	private bool mHasAppended;

	private int currentPos = -1;

	#endregion

	#region constructors

	public ValueTokenizer()
		: this(String.Empty)
	{
	}

	public ValueTokenizer(String str)
	{
		mTextBuilder = new StringBuilder(str);
	}

	#endregion

	#region object model
	public string GetText()
	{
		return mTextBuilder.ToString();
	}

	/// <summary>
	/// A separator goes before every value except the first one written into empty text.
	/// mHasAppended makes an empty first value still count: null then "a" gives "\ra", which reads
	/// back as "" and "a".
	/// </summary>
	public void AppendValue(string value)
	{
		if (mTextBuilder.Length > 0 || mHasAppended)
			mTextBuilder.Append("\r");
		mHasAppended = true;
		if (value != null)
			mTextBuilder.Append(value);
	}

	/// <summary>
	/// currentPos starts at -1, and each call steps over one separator and then scans to the next
	/// separator or the end. E.g. "a\rb" yields "a", then "b", then false. Empty text yields one
	/// empty token.
	/// </summary>
	public bool MoveNext()
	{
		if (currentPos >= mTextBuilder.Length)
		{
			mValue = null;
			return false;
		}
		currentPos++;
		int lastPos = currentPos;
		while (currentPos < mTextBuilder.Length && mTextBuilder[currentPos] != '\r')
		{
			currentPos++;
		}
		mValue = currentPos == lastPos ? string.Empty : mTextBuilder.ToString(lastPos, currentPos - lastPos);
		return true;
	}

	public string Current
	{
		get { return mValue; }
	}
	#endregion
}
