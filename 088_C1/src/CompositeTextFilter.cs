/*
 * Splits a character-filter format at its one unescaped caret into an include part and an exclude
 * part, and builds an EscapeTextFilter for each part. Matching checks the exclude filter first and
 * then the include filter. If there is no include filter, any character that is not excluded is
 * accepted. ConvertFormatted merges the variation flags of every nested VariationFilter into one
 * temporary filter and delegates to it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using C1.Framework;
using C1.Win.Input.GrapeCity;
using C1.Win.Input.GrapeCity.Text.Filters;

internal class CompositeTextFilter : CharacterFilter
{
	private EscapeTextFilter includeFilter;

	private EscapeTextFilter excludeFilter;

	private string formatText = string.Empty;

	public CompositeTextFilter()
	{
		includeFilter = new EscapeTextFilter();
	}

	private EscapeTextFilter IncludeFilter
	{
		get
		{
			return includeFilter;
		}
		set
		{
			includeFilter = value;
		}
	}

	private EscapeTextFilter ExcludeFilter
	{
		get
		{
			return excludeFilter;
		}
		set
		{
			excludeFilter = value;
		}
	}

	private bool HasIncludeFilter => IncludeFilter != null;

	private bool HasExcludeFilter => ExcludeFilter != null;

	public string Format
	{
		get
		{
			return formatText;
		}
		set
		{
			if (this.Format != value)
			{
				EscapeTextFilter previousInclude = this.IncludeFilter;
				EscapeTextFilter previousExclude = this.ExcludeFilter;
				try
				{
					// Both sub-filters are cleared first so that no filter from the old format
					// survives, because SetFormat sets only the ones the new format needs. If
					// parsing throws, the catch restores the previous pair and formatText keeps
					// its old value.
					this.IncludeFilter = null;
					this.ExcludeFilter = null;
					this.SetFormat(value);
				}
				catch
				{
					this.IncludeFilter = previousInclude;
					this.ExcludeFilter = previousExclude;
					throw;
				}
				formatText = value;
			}
		}
	}

	public override bool MatchesAt(string text, int index, out int length)
	{
		length = 1;
		switch (text[index])
		{
		case '\t':
		case '\n':
		case '\r':
			return Include;
		default:
			// An exclude match rejects the character even when the include filter would accept it.
			if (this.HasExcludeFilter && this.ExcludeFilter.MatchesAt(text, index, out length))
			{
				return false;
			}
			if (this.HasIncludeFilter)
			{
				return this.IncludeFilter.MatchesAt(text, index, out length);
			}
			// This is reached only when there is no include filter, so any character the exclude
			// filter did not match is accepted.
			if (!this.HasExcludeFilter || !this.HasIncludeFilter)
			{
				return true;
			}
			return false;
		}
	}

	public override string ConvertFormatted(string text, int index, ref int length, out bool handled)
	{
		// Merging the flags of the filters from this object and both sub-filters means emoji or
		// variation conversion applies if any part of the composite enabled it.
		string format = VariationFilter.BuildFormat(this.GetFilters<VariationFilter>().ToArray());
		VariationFilter filter = new VariationFilter
		{
			Format = format
		};
		return filter.ConvertFormatted(text, index, ref length, out handled);
	}

	public override List<T> GetFilters<T>()
	{
		List<T> list = base.GetFilters<T>();
		if (this.IncludeFilter != null)
		{
			list.AddRange(this.IncludeFilter.GetFilters<T>());
		}
		if (this.ExcludeFilter != null)
		{
			list.AddRange(this.ExcludeFilter.GetFilters<T>());
		}
		return list;
	}

	protected virtual void SetFormat(string format)
	{
		// A null or empty format gives only an include filter, and a lone caret gives only an
		// exclude filter.
		if (string.IsNullOrEmpty(format))
		{
			this.IncludeFilter = this.CreateFilter(format);
			return;
		}
		if (format == "^")
		{
			this.ExcludeFilter = this.CreateFilter(format);
			return;
		}
		string before = string.Empty;
		string after = string.Empty;
		// For "ab^cd" the result is before "ab" and after "^cd", which gives both filters. For
		// "^cd" before is empty, so only the exclude filter exists.
		SplitFormat(format, ref before, ref after);
		if (!string.IsNullOrEmpty(after))
		{
			this.ExcludeFilter = this.CreateFilter(after);
			if (!string.IsNullOrEmpty(before))
			{
				this.IncludeFilter = this.CreateFilter(before);
			}
		}
		else
		{
			this.IncludeFilter = this.CreateFilter(before);
		}
	}

	private static void SplitFormat(string format, ref string before, ref string after)
	{
		if (string.IsNullOrEmpty(format))
		{
			return;
		}
		int caretCount = 0;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
		for (int i = 0; i < format.Length; i++)
		{
			char current = format[i];
			// A backslash and the character after it are copied together to the current side, so
			// an escaped caret does not split the format. A trailing backslash throws.
			if (current == '\\')
			{
				if (i == format.Length - 1)
				{
					throw new ArgumentException(SR<C1.Win.Input.GrapeCity.Resources.Strings>.GetString(CultureInfo.CurrentUICulture, "Exception.TextFilter.Format.Invalid"));
				}
				if (caretCount == 0)
				{
					stringBuilder.Append(current);
					stringBuilder.Append(format[i + 1]);
				}
				else
				{
					stringBuilder2.Append(current);
					stringBuilder2.Append(format[i + 1]);
				}
				i++;
			}
			else if (current == '^')
			{
				caretCount++;
				if (caretCount > 1)
				{
					throw new ArgumentException(SR<C1.Win.Input.GrapeCity.Resources.Strings>.GetString(CultureInfo.CurrentUICulture, "Exception.TextFilter.Format.DuplicatedChar", new object[] { '^' }));
				}
			}
			else if (caretCount == 0)
			{
				stringBuilder.Append(current);
			}
			else
			{
				stringBuilder2.Append(current);
			}
		}
		if (caretCount == 1)
		{
			// The caret is not copied during the scan, so it is put back in front of the exclude
			// part: "a^b" yields before "a" and after "^b".
			stringBuilder2.Insert(0, '^');
		}
		before = stringBuilder.ToString();
		after = stringBuilder2.ToString();
	}

	protected virtual EscapeTextFilter CreateFilter(string format)
	{
		return new EscapeTextFilter
		{
			Format = format
		};
	}
}
