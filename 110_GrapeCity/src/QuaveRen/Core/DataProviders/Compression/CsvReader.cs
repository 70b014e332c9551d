/*
 * Parses text records as fixed-width columns when ColumnIndexes are set, and as delimited fields
 * otherwise. Reads go through a PeekableReader, so multi-character separators can be matched by
 * reading ahead and rewinding on a mismatch. In delimited mode a NullValues match ends a field, a
 * Delimiters match ends the record, and a field that starts with Prefix is read as quoted.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Compression;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal class CsvReader : IDisposable
{
	private readonly PeekableReader reader;

	private readonly CsvOptions options;

	private readonly Regex columnRegex;

	private readonly int lineCapacity = 256;

	public CsvReader(Stream stream, CsvOptions source, System.Text.Encoding encoding)
		: this((TextReader)new StreamReader(stream, encoding), source)
	{
	}

	public CsvReader(TextReader textReader, CsvOptions source)
	{
		options = new CsvOptions
		{
			NullValues = source.NullValues ?? CsvOptions.Default.NullValues,
			Delimiters = source.Delimiters ?? CsvOptions.Default.Delimiters,
			Prefix = source.Prefix ?? CsvOptions.Default.Prefix,
			ColumnIndexes = source.ColumnIndexes,
			SkipLines = source.SkipLines,
			EscapeChar = source.EscapeChar,
			IgnoreCase = source.IgnoreCase,
			TrimValues = source.TrimValues
		};
		// History capacity is the length of the longest null-value or delimiter string, so
		// TryConsume can rewind a failed match of any of them.
		reader = new PeekableReader(textReader, options.NullValues.Concat(options.Delimiters).Max((string value) => value.Length));
		if (!options.HasNoColumnIndexes)
		{
			// In fixed-width mode the pattern has one fragment per column width, and the line
			// buffer is sized to all widths plus the longest delimiter.
			string pattern = string.Join("", options.ColumnIndexes.Take(options.ColumnIndexes.Length).Select((int width) => ResourceStrings.GetString(18808) + width + ResourceStrings.GetString(18752)));
			columnRegex = new Regex(ResourceStrings.GetString(18743) + pattern, RegexOptions.Compiled);
			lineCapacity = options.ColumnIndexes.Sum() + options.Delimiters.Max((string value) => value.Length);
		}
	}

	public bool EndOfStream => reader.Peek() < 0;

	public void SkipRecords()
	{
		for (int i = 0; i < options.SkipLines; i++)
		{
			ReadRawLine();
		}
	}

	/// <summary>
	/// Reads until the buffered text ends with any Delimiters entry, which is removed. At end of
	/// stream it returns whatever was read, possibly an empty string.
	/// </summary>
	public string ReadRawLine()
	{
		List<char> chars = new List<char>(lineCapacity);
		int ch = reader.Read();
		while (ch >= 0)
		{
			chars.Add((char)ch);
			if (RemoveTrailingDelimiter(chars, options.Delimiters))
			{
				break;
			}
			ch = reader.Read();
		}
		return new string(chars.ToArray());
	}

	/// <summary>
	/// Trims before unquoting, so whitespace outside the Prefix marks does not stop them being
	/// stripped.
	/// </summary>
	public string[] ReadRecordTrimmed()
	{
		if (EndOfStream)
		{
			return new string[0];
		}
		if (!options.HasNoColumnIndexes)
		{
			return ReadFixedWidthRecord();
		}
		return ReadDelimitedRecord(TrimAndUnquote);
	}

	public string[] ReadRecord()
	{
		if (EndOfStream)
		{
			return new string[0];
		}
		if (!options.HasNoColumnIndexes)
		{
			return ReadFixedWidthRecord();
		}
		return ReadDelimitedRecord(Unquote);
	}

	/// <summary>
	/// Strips one Prefix from each end only when the value is wrapped in it. With a one-character
	/// Prefix q, the value "q a q" gives " a " with its inner spaces kept, while an unwrapped value
	/// is trimmed instead.
	/// </summary>
	private string Unquote(string value)
	{
		if (value.Length < 2 * options.Prefix.Length || !value.StartsWith(options.Prefix) || !value.EndsWith(options.Prefix))
		{
			return value.Trim();
		}
		return value.Substring(options.Prefix.Length, value.Length - 2 * options.Prefix.Length);
	}

	private string TrimAndUnquote(string value)
	{
		return Unquote(value.Trim());
	}

	private string[] ReadDelimitedRecord(Func<string, string> convert)
	{
		List<string> values = new List<string>(16);
		List<char> field = new List<char>(64);
		bool endOfRecord = false;
		while (!endOfRecord)
		{
			endOfRecord = ReadField(field);
			values.Add(convert(new string(field.ToArray())));
			field.Clear();
		}
		return values.ToArray();
	}

	private string[] ReadFixedWidthRecord()
	{
		string[] parts = columnRegex.Split(ReadRawLine());
		// The first and last pieces of the split are dropped and the ones between are trimmed, so
		// five pieces give three values.
		return parts.Skip(1).Take(parts.Length - 2).Select((string value) => value.Trim())
			.ToArray();
	}

	/// <summary>
	/// Returns true when a Delimiters entry or the end of stream ends the record, and false when a
	/// NullValues entry ends only this field. The matched separator is removed from the field.
	/// </summary>
	private bool ReadField(List<char> field)
	{
		int ch = reader.Read();
		string[] quotes = new string[1] { options.Prefix };
		bool quoted = false;
		while (ch >= 0)
		{
			field.Add((char)ch);
			if (!quoted)
			{
				if (options.TrimValues)
				{
					// With TrimValues, repeats of a matched delimiter are consumed from the
					// stream, so a run of the same delimiter ends the record only once.
					string match = options.Delimiters.FirstOrDefault((string candidate) => EndsWith(field, candidate));
					if (!string.IsNullOrEmpty(match))
					{
						while (TryConsume(match))
						{
						}
					}
				}
				if (RemoveTrailingDelimiter(field, options.Delimiters))
				{
					ch = -1;
					break;
				}
				if (options.IgnoreCase)
				{
					// IgnoreCase collapses runs of the same null-value separator in the same way,
					// so no empty fields appear between them.
					string match = options.NullValues.FirstOrDefault((string candidate) => EndsWith(field, candidate));
					if (!string.IsNullOrEmpty(match))
					{
						while (TryConsume(match))
						{
						}
					}
				}
				if (RemoveTrailingDelimiter(field, options.NullValues))
				{
					break;
				}
				// Quoting starts only when the field's first characters are exactly the Prefix.
				// The Prefix stays in the field for Unquote to strip.
				quoted = field.Count == options.Prefix.Length && quotes.FirstOrDefault((string candidate) => EndsWith(field, candidate)) != null;
			}
			else if (ch == options.EscapeChar)
			{
				// Drops the escape character and appends the next character literally, even when
				// that character is the Prefix.
				field.RemoveRange(field.Count - 1, 1);
				ch = reader.Read();
				if (ch == -1)
				{
					break;
				}
				field.Add((char)ch);
			}
			else if (quotes.FirstOrDefault((string candidate) => EndsWith(field, candidate)) != null && !TryConsume(options.Prefix))
			{
				quoted = false;
			}
			ch = reader.Read();
		}
		return ch < 0;
	}

	private static bool RemoveTrailingDelimiter(List<char> chars, string[] delimiters)
	{
		for (int j = 0; j < delimiters.Length; j++)
		{
			string delimiter = delimiters[j];
			if (!EndsWith(chars, delimiter))
			{
				continue;
			}
			chars.RemoveRange(chars.Count - delimiter.Length, delimiter.Length);
			return true;
		}
		return false;
	}

	private static bool EndsWith(List<char> chars, string suffix)
	{
		if (chars.Count < suffix.Length)
		{
			return false;
		}
		int j = chars.Count - 1;
		for (int k = suffix.Length - 1; k >= 0; k--)
		{
			if (chars[j] != suffix[k])
			{
				return false;
			}
			j--;
		}
		return true;
	}

	/// <summary>
	/// On the first mismatch, rewinds every character read, including the mismatched one, so the
	/// read position is left unchanged.
	/// </summary>
	private bool TryConsume(string sequence)
	{
		int consumed = 0;
		for (int j = 0; j < sequence.Length; j++)
		{
			char expected = sequence[j];
			int ch = reader.Read();
			consumed++;
			if ((ushort)ch != expected)
			{
				reader.Rewind(consumed);
				return false;
			}
		}
		return true;
	}

	internal void CloseReader()
	{
		reader.Close();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			reader.Dispose();
		}
	}
}
