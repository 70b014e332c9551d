using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

#nullable enable

/// <summary>
/// Html pull parser class.
/// </summary>
internal class HtmlTokenizer
{
	private readonly string _html;
	private string _tag;
	private string _text;
	private Hashtable _attr;
	private int _pos;

	/// <summary>
	/// Splits a tag into its name and the rest, for example "a href=x" into "a" and "href=x".
	/// </summary>
	static Regex _rxSplit = new Regex(@"(\S+)\s+(.*)$", RegexOptions.Compiled | RegexOptions.Singleline);
	/// <summary>
	/// Any run of HTML whitespace is collapsed to one space in GetText.
	/// </summary>
	static Regex _rxWs = new Regex(@"[ \f\n\r\t\v]+", RegexOptions.Compiled | RegexOptions.Singleline);
	static Regex[] s_attr;

	static HtmlTokenizer()
	{
		string[] pat = new string[] {
			@"(\S+)\s*=\s*([^'"" ]+)",	// token, whitespace, '=', whitespace, unquoted sequence
			@"(\S+)\s*=\s*'([^']*)'",	// token, whitespace, '=', whitespace, single-quoted string
			@"(\S+)\s*=\s*\""([^""]*)\""" // token, whitespace, '=', whitespace, double-quoted string
			};
		s_attr = new Regex[pat.Length];
		for (int i = 0; i < pat.Length; i++)
			s_attr[i] = new Regex(pat[i], RegexOptions.Compiled);
	}

	public HtmlTokenizer(string html)
	{
		_html = html;
		_pos = 0;
		// Attribute names are looked up without regard to case.
		_attr = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		Split(string.Empty);
	}

	/// <summary>
	/// Reads the next element from the html stream.
	/// </summary>
	/// <returns>True if an element could be read, false on the end of the stream.</returns>
	public bool Read()
	{
		_text = string.Empty;
		Split(string.Empty);

		// check for end of html text
		if (_pos >= _html.Length)
		{
			// Setting the position to int.MaxValue marks the end, which IsEnd tests.
			_pos = int.MaxValue;
			return false;
		}

		int pos2;

		// check for a start tag
		if (_html[_pos] == '<')
		{
			// get rest of tag data
			bool comment = (_pos + 3 < _html.Length && _html.Substring(_pos + 1, 3) == "!--");
			// Comments end at "-->", with the position on its closing '>'; other tags end at the
			// first '>' outside quotes, so a '>' in a quoted value does not end the tag.
			pos2 = comment ? _html.IndexOf("-->", _pos + 1) + 2 : IndexOf(_html, '>', _pos + 1);
			// When no end is found the '<' is read as plain text below.
			if (pos2 > _pos)
			{
				string tag = _html.Substring(_pos + 1, pos2 - _pos - 1);
				// Comment text sits between "!--" and "--", and the tag name becomes "!--".
				if (comment && tag.Length >= "<!---->".Length - 2)
				{
					string comm = tag.Substring(3, tag.Length - 5);
					DecodeText(comm);
					tag = "!--";
				}
				Split(tag);

				// go for it!
				_pos = pos2 + 1;
				return true;
			}
		}

		// no tag found, return a plain-text chunk
		pos2 = _html.IndexOf('<', _pos + 1);
		if (pos2 < 0)
			pos2 = _html.Length;
		DecodeText(_html.Substring(_pos, pos2 - _pos));
		_pos = pos2;

		// keep going if we decode an empty string
		return _text.Length > 0 || Read();
	}

	/// <summary>
	/// Gets the current tag.
	/// </summary>
	/// <remarks>
	/// If the tag starts with a slash (/), then it is an end tag.
	/// If the tag is an empty string (string.Empty), then the current element is a text element.
	/// </remarks>
	public string TagName
	{
		get { return _tag; }
	}

	/// <summary>
	/// Gets a dictionary with the current element's attributes.
	/// </summary>
	public Hashtable Attributes
	{
		get { return _attr; }
	}

	/// <summary>
	/// Gets the raw text that just got parsed (useful for <code>&lt;pre&gt;</code> elements).
	/// </summary>
	public string Text
	{
		get { return _text; }
	}

	/// <summary>
	/// Gets the current parsing position into the raw html text.
	/// </summary>
	public int Position
	{
		get { return _pos; }
	}

	/// <summary>
	/// Determines if we are at the end of the html text.
	/// </summary>
	/// <returns>True if we reached the end of the html text.</returns>
	public bool IsEnd()
	{
		return _pos == int.MaxValue;
	}

	/// <summary>
	/// Skips past the end tag of the current element.
	/// </summary>
	/// <returns>True if the end tag was found.</returns>
	public bool SkipElement()
	{
		return SkipPast(null);
	}

	/// <summary>
	/// Moves the parsing position past the given text, compared without regard to case.
	/// </summary>
	/// <param name="closingTag">Text to skip past, or null for the end tag of the current element.</param>
	/// <returns>True if the text was found.</returns>
	public bool SkipPast(string? closingTag)
	{
		if (closingTag == null)
			closingTag = string.Format("</{0}>", _tag);
		int length = closingTag.Length;
		for (int i = _pos; i < _html.Length; i++)
		{
			if (string.Compare(closingTag, 0, _html, i, length, true) == 0)
			{
				_pos = i + length;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Skips the white space at the current parsing position.
	/// </summary>
	/// <returns>True if any white space other than non-breaking spaces was skipped.</returns>
	public bool SkipWhitespace()
	{
		bool skipped = false;
		while (_pos < _html.Length)
		{
			char ch = _html[_pos];
			if (!char.IsWhiteSpace(ch))
				break;
			// Non-breaking spaces are skipped but do not count as skipped white space.
			skipped |= ch != '\u00A0' && ch != '\u202F';
			_pos++;
		}
		return skipped;
	}

	/// <summary>
	/// Gets the current text, with all white space compressed (as the way HTML usually
	/// renders it) and HTML entities decoded.
	/// </summary>
	/// <returns></returns>
	public string GetText(bool preserveWhitespace)
	{
		string value = string.Empty;

		if (_text.Length > 0)
		{
			value = _text;
			if (!preserveWhitespace)
			{
				value = _rxWs.Replace(value, " ");
			}
			else
			{
				// convert tabs to spaces.
				value = ConvertTabs(value, 8);
			}
			value = LabelTextFormatter.a(value);
		}

		return value;
	}

	private string ConvertTabs(string value, int tabsize)
	{
		if (value.IndexOf('\t') > -1)
		{
			value = LabelTextFormatter.a(value);
			StringBuilder b = new StringBuilder();
			int col = 0;
			foreach (char c in value)
			{
				if (c == '\t')
				{
					b.Append(' ');
					col++;
					// Tabs fill to the next multiple of tabsize, so with 8 a tab at column 3 adds
					// 5 spaces; a line break resets the column.
					for (; (col % tabsize) != 0; col++)
						b.Append(' ');
				}
				else if (c == '\n' || c == '\r')
				{
					b.Append(c);
					col = 0;
				}
				else
				{
					b.Append(c);
					col++;
				}
			}
			value = b.ToString();
		}
		return value;
	}

	/// <summary>
	/// Sets the current text.
	/// </summary>
	/// <param name="txt">Text to be stored.</param>
	private void DecodeText(string txt)
	{
		_text = txt;
	}

	/// <summary>
	/// Splits the parameters from the tag and sets the _tag member.
	/// </summary>
	/// <param name="tag">Tag to be split.</param>
	private void Split(string tag)
	{
		// remove old tag stuff
		_tag = string.Empty;
		_attr.Clear();

		// get parameter section
		if (tag.Length > 0)
		{
			Match m = _rxSplit.Match(tag);
			// A tag with no attributes keeps its whole text minus a trailing '/', so "br/" becomes
			// "br".
			_tag = m.Success ? m.Groups[1].Value.ToLower() : tag.ToLower().TrimEnd('/');
			if (m.Success && m.Groups.Count > 2)
			{
				string att = m.Groups[2].Value.Trim();
				SplitAttributes2(att);
			}
		}
	}

	private static int IndexOf(string html, char ch, int pos)
	{
		bool inQuoteSingle = false, inQuoteDouble = false;
		for (int i = pos; i < html.Length; i++)
		{
			if (html[i] == ch)
			{
				if (!inQuoteSingle && !inQuoteDouble)
					return i;
			}
			else if (html[i] == '\'')
			{
				inQuoteSingle = !inQuoteSingle;
			}
			else if (html[i] == '"')
			{
				inQuoteDouble = !inQuoteDouble;
			}
		}
		return -1;
	}
	private static int IndexOf(string html, char ch)
	{
		return IndexOf(html, ch, 0);
	}

	private void SplitAttributes2(string att)
	{
		var whitespace = new char[] { ' ', '\t', '\n', '\r' };
		var whitespaceEq = new char[] { ' ', '\t', '\n', '\r', '=' };

		int pos = 0;

		while (pos < att.Length)
		{
			// skip leading whitespace
			while (pos < att.Length - 1 && char.IsWhiteSpace(att, pos))
				pos++;

			// find end of param name (or EOF)
			int pos2 = att.IndexOfAny(whitespaceEq, pos);
			if (pos2 < 0)
				pos2 = att.Length;
			string name = att.Substring(pos, pos2 - pos);
			// A trailing '/' from a self-closing tag is removed from names and values.
			name = name.TrimEnd('/');

			// skip trailing whitespace
			pos = pos2;
			while (pos < att.Length - 1 && char.IsWhiteSpace(att, pos))
				pos++;

			// no whitespace expected between name and equal sign.
			string? val = null;
			// An attribute with no '=' is stored with a null value, so only its presence can be
			// tested.
			if (pos < att.Length && att[pos] == '=')
			{
				// move to start of param value (if any)
				pos++;

				// skip leading whitespace
				while (pos < att.Length - 1 && char.IsWhiteSpace(att, pos))
					pos++;

				// find end of param value and get the value (if a value is found)
				if (pos < att.Length)
				{
					char ch = att[pos];
					if (ch == '\'' || ch == '\"')
					{
						// A quoted value with no closing quote runs to the end of the text.
						pos2 = att.IndexOf(ch, pos + 1);
						if (pos2 < 0)
							pos2 = att.Length;
						val = att.Substring(pos + 1, pos2 - pos - 1);
					}
					else
					{
						pos2 = att.IndexOfAny(whitespace, pos + 1);
						if (pos2 < 0)
							pos2 = att.Length;
						val = att.Substring(pos, pos2 - pos);
					}
					val = val.TrimEnd('/');
					// The position moves past the closing quote or the white space after the
					// value.
					pos = pos2 + 1;
				}
			}

			// store param value in hash
			_attr[name] = val;
		}
	}
}
