/*
 * Reads delimited text from a TextReader. The first line is a header that gives each column a name
 * and a type alias, and every later line is one row, split by a regex and converted to those
 * column types. The constructor parses the header and fixes HasRows by peeking for more input.
 * Read parses one line per call into values, which GetValue then serves; column metadata is held
 * in columns and the name-to-index map in ordinals. The type alias table and both regexes are
 * static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using GrapeCity.BI.Data.DataProviders.DataProviders;
using System.Runtime.CompilerServices;
using System.Data;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	internal class TextDataReader : TextDbDataReader
	{
		private static readonly IDictionary<string, Type> typeAliases;

		private static readonly Regex fieldSeparator;

		private static readonly Regex headerColumnPattern;

		private readonly bool hasRows;

		private object[] columns;
		private System.IO.TextReader reader;
		private object[] values;
		private IDictionary<string, int> ordinals = new Dictionary<string, int>();

		public TextDataReader(TextReader reader)
		{
			this.reader = reader;
			ReadHeader();
			// An empty input skips the header and also makes HasRows false here.
			hasRows = reader.Peek() > -1;
		}

		private void ReadHeader()
		{
			// Empty input leaves columns unset; any non-empty first line must pass ParseHeader or
			// the constructor throws.
			if (reader.Peek() == -1)
				return;

			if (!ParseHeader(reader.ReadLine()))
			{
				throw new InvalidOperationException(ResourceStrings.ajjr(4240));
			}
		}

		static TextDataReader()
		{
			// Lookup ignores case, so alias casing in the header does not matter; three aliases
			// map to int and three to DateTime.
			typeAliases = new Dictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase);
			fieldSeparator = new Regex(ResourceStrings.ajjr(4127), RegexOptions.Compiled | RegexOptions.CultureInvariant);
			headerColumnPattern = new Regex(ResourceStrings.ajjr(4158), RegexOptions.Compiled | RegexOptions.CultureInvariant);

			typeAliases.Add(ResourceStrings.ajjr(5107), typeof(string));
			typeAliases.Add(ResourceStrings.ajjr(5112), typeof(byte));
			typeAliases.Add(ResourceStrings.ajjr(5119), typeof(bool));
			typeAliases.Add(ResourceStrings.ajjr(4999), typeof(DateTime));
			typeAliases.Add(ResourceStrings.ajjr(5006), typeof(decimal));
			typeAliases.Add(ResourceStrings.ajjr(5014), typeof(double));
			typeAliases.Add(ResourceStrings.ajjr(5023), typeof(short));
			typeAliases.Add(ResourceStrings.ajjr(5029), typeof(int));
			typeAliases.Add(ResourceStrings.ajjr(5035), typeof(int));
			typeAliases.Add(ResourceStrings.ajjr(5039), typeof(int));
			typeAliases.Add(ResourceStrings.ajjr(5047), typeof(long));
			typeAliases.Add(ResourceStrings.ajjr(5053), typeof(sbyte));
			typeAliases.Add(ResourceStrings.ajjr(4931), typeof(float));
			typeAliases.Add(ResourceStrings.ajjr(4936), typeof(DateTime));
			typeAliases.Add(ResourceStrings.ajjr(4943), typeof(DateTime));
			typeAliases.Add(ResourceStrings.ajjr(4946), typeof(ushort));
			typeAliases.Add(ResourceStrings.ajjr(4955), typeof(uint));
			typeAliases.Add(ResourceStrings.ajjr(4960), typeof(ulong));
		}

		private Type ResolveType(string alias)
		{
			Type type;
			// An unknown alias is traced as an error and falls back to string instead of failing
			// the header.
			if (!(typeAliases.TryGetValue(alias, out type)))
			{
				Trace.TraceError(ResourceStrings.ajjr(4969), alias);

				return typeof(string);
			}

			return type;
		}

		private bool ParseHeader(string line)
		{
			int index;
			// The header must contain a fixed marker substring; without it the line is rejected
			// and the constructor throws.
			int missing = (line.IndexOf(ResourceStrings.ajjr(4914)) == -1) ? 1 : 0;

			if (missing != 0)
			{
				return false;
			}

			// Each regex match becomes one column in match order, so the match position is the
			// column ordinal.
			MatchCollection matches = headerColumnPattern.Matches(line);
			columns = new object[matches.Count];

			index = 0;

			foreach (Match match in matches)
			{
				string name = match.Groups[ResourceStrings.ajjr(4916)].Value;

				Type type = ResolveType(match.Groups[ResourceStrings.ajjr(4926)].Value);

				columns.SetValue(new ColumnDescriptor(name, type), index);

				// A repeated column name overwrites the earlier entry, so GetOrdinal returns the
				// last column with that name.
				ordinals[name] = index;

				index += 1;
			}

			return true;
		}

		private bool ParseRow(string line)
		{
			int index = 0;

			string[] fields = fieldSeparator.Split(line);

			object[] row = new object[fields.Length];

			// values is replaced before the count check, so after a mismatch the previous row is
			// gone and the new array holds only nulls.
			values = row;

			// For example, a three-column header and a line that splits into four fields throws,
			// with the whole line in the message.
			if (fields.Length != columns.Length)
			{
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ajjr(4808), line));
			}

			for (int i = 0; i < fields.Length; i++)
			{
				string field = fields[i];

				// Strips one pair of surrounding double quotes: for "abc" the next quote after
				// position 0 is at 4, the last index, so it becomes abc; "a"b" keeps its quotes
				// because the second quote is found before the end.
				if (field.Length > 1 && field.IndexOf('"', 0) == 0 && field.IndexOf('"', 1) == (field.Length - 1))
				{
					field = field.Substring(1, field.Length - 2);
				}

				values.SetValue(ConvertValue(GetFieldType(index), field), index);

				index += 1;
			}

			return true;
		}

		private static object ConvertValue(Type type, string text)
		{
			Type targetType = type;
			CultureInfo culture = CultureInfo.InvariantCulture;

			try
			{
				// Fixed tokens are checked before any type conversion, so they give an empty
				// string or DBNull whatever the column type.
				if (text.Length == 2 && text == ResourceStrings.ajjr(4788))
				{
					return string.Empty;
				}

				if (text.Length == 1 && text == ResourceStrings.ajjr(4793))
				{
					return string.Empty;
				}

				// An empty field is DBNull for every column type, including string.
				if (text.Length == 0 && text == string.Empty)
				{
					return DBNull.Value;
				}

				if (text.Length == 6 && text == ResourceStrings.ajjr(4795))
				{
					return DBNull.Value;
				}

				// Only string values are trimmed; the numeric and date branches pass the raw text
				// to Convert.
				if (targetType == typeof(string))
				{
					return text.Trim();
				}

				if (targetType == typeof(int))
				{
					// Every conversion uses the invariant culture; for example "1.5" in an int
					// column throws FormatException, which the catch below wraps.
					return Convert.ToInt32(text, culture);
				}

				if (targetType == typeof(bool))
				{
					return Convert.ToBoolean(text, culture);
				}

				if (targetType == typeof(DateTime))
				{
					return Convert.ToDateTime(text, culture);
				}

				if (targetType == typeof(decimal))
				{
					return Convert.ToDecimal(text, culture);
				}

				if (targetType == typeof(double))
				{
					return Convert.ToDouble(text, culture);
				}

				if (targetType == typeof(short))
				{
					return Convert.ToInt16(text, culture);
				}

				if (targetType == typeof(long))
				{
					return Convert.ToInt64(text, culture);
				}

				if (targetType == typeof(float))
				{
					return Convert.ToSingle(text, culture);
				}

				if (targetType == typeof(byte))
				{
					return Convert.ToByte(text, culture);
				}

				if (targetType == typeof(sbyte))
				{
					return Convert.ToSByte(text, culture);
				}

				if (targetType == typeof(ushort))
				{
					return Convert.ToUInt16(text, culture);
				}

				if (targetType == typeof(uint))
				{
					return Convert.ToUInt32(text, culture);
				}

				if (targetType == typeof(ulong))
				{
					return Convert.ToUInt64(text, culture);
				}
			}

			catch (Exception ex)
			{
				// Any conversion failure, such as "abc" in an int column or 300 in a byte column,
				// is rethrown as InvalidOperationException carrying the text, the column type and
				// the original exception.
				throw new InvalidOperationException(string.Format(ResourceStrings.ajjr(4672), text, type), ex);
			}

			// Every type in the alias table has a branch above, so this is reached only for a
			// column type outside that table.
			return DBNull.Value;
		}

		public override bool Read()
		{
			// Each call consumes one line; a malformed line throws from ParseRow instead of
			// returning false, and a blank line counts as a row with one empty field.
			if (reader.Peek() > -1)
			{
				ParseRow(reader.ReadLine());
				return true;
			}

			return false;
		}

		/// <summary>
		/// Close does nothing; the TextReader is closed only through Dispose.
		/// </summary>
		public override void Close()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (reader != null)
				{
					reader.Close();
				}
			}

			// These are cleared on every Dispose call, so members that read them throw afterwards.
			ordinals = null;
			columns = null;
			values = null;
		}

		public override int FieldCount { get { return columns.Length; } }
		public override bool HasRows { get { return hasRows; } }
		/// <summary>
		/// An index past the end gives a null type or an empty name instead of throwing, but a
		/// negative index reaches columns.GetValue and throws.
		/// </summary>
		public override Type GetFieldType(int i) { if (i <= columns.Length - 1) { ColumnDescriptor column = (ColumnDescriptor)columns.GetValue(i); return column.Type; } return null; }
		public override string GetName(int i) { if (i <= columns.Length - 1) { ColumnDescriptor column = (ColumnDescriptor)columns.GetValue(i); return column.Name; } return string.Empty; }

		public override int GetOrdinal(string name)
		{
			int ordinal;
			if (!ordinals.TryGetValue(name, out ordinal))
			{
				throw new IndexOutOfRangeException(ResourceStrings.ajjr(4732));
			}

			return ordinal;
		}

		public override object GetValue(int i)
		{
			if (i > columns.Length - 1)
			{
				return null;
			}
			// Returns the converted value from the row that Read parsed last.
			return values.GetValue(i);
		}
	}
}
