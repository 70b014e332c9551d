using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents the find options.
  /// </summary>
  public class FindOptions
  {
    DocumentBase _document;
    FindFormatting _formattingOptions;
    bool _searchBackwards;
    bool _ignoreCase;
    bool _useCultureInvariant;
    bool _regularExpressions;
    bool _containsFormatting;

    /// <summary>
    /// Creates a new instance of the <see cref="FindOptions"/> class.
    /// </summary>
    public FindOptions(DocumentBase document)
    {
      // The document is kept so that a FindFormatting created later can resolve style names
      // against it.
      _document = document;
      RegularExpressions = false;
    }

    /// <summary>
    /// Gets or sets a <see cref="bool"/> value that determines whether to search backwards. The default value is false.
    /// </summary>
    public bool SearchBackwards
    {
      get { return _searchBackwards; }
      set { _searchBackwards = value; }
    }

    /// <summary>
    /// Gets or sets a <see cref="bool"/> value that determines whether to ignore case. The default value is false.
    /// </summary>
    public bool IgnoreCase
    {
      get { return _ignoreCase; }
      set 
      { 
        _ignoreCase = value;
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="bool"/> value that determines whether to use culture information during the search operation.
    /// True indicates to use culture information during the search operation; otherwise, false. The default value is false.
    /// </summary>
    public bool UseCultureInvariant
    {
      get { return _useCultureInvariant; }
      set 
      { 
        _useCultureInvariant = value; 
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="bool"/> value that determines whether to use regular expressions in the find operation. The default value is false.
    /// </summary>
    /// <remarks>
    /// Regular expressions are sequences of symbols and characters expressing a string or 
    /// pattern to be searched for within a longer piece of text.
    /// If the <see cref="RegularExpressions"/> property is set to true, in addition to the characters in findPattern 
    /// and replacePattern, the following characters also have special meanings.
    /// <para>
    /// <c>^</c> - Matches the starting position of a source text (try searching ^ab to find ab at the beginning of a paragraph).
    /// </para>
    /// <para>
    /// <c>$</c> - Matches the ending position of a source text (try searching \)$ to find the subsequences that are followed by a ")" and end a paragraph.
    /// </para>
    /// <para>
    /// <c>( )</c> - Groups characters in a source string (try searching (00)(...)(00)$ to find 7 characters that end a paragraph).
    /// </para>
    /// <para>
    /// <c>.</c> - Matches any character.
    /// </para>
    /// <para>
    /// <c>\</c> - Indicates the character following it has a special meaning (try searching \^ to find the caret (^) character).
    /// </para>
    /// <para>
    /// <c>{n,m}</c> or <c>{n,} or {n}</c> - Used to indicate a match at least n, and no more than m times among other things (try to search for ab{1,}).
    /// </para>
    /// <para>
    /// <c>*</c> - Indicates to match the preceding character 0 or more times.
    /// </para>
    /// <para>
    /// <c>+</c> - Indicates to match the preceding character at least once.
    /// </para>
    /// <para>
    /// <c>?</c> - Indicates to match the preceding character zero or 1 times (try searching \bu?g\b to find bg or bug).
    /// </para>
    /// <para>
    /// <c>(&lt;char1&gt;|&lt;char2&gt;)</c> - Indicates match either &lt;char1&gt; or &lt;char2&gt;.
    /// </para>
    /// <para>
    /// <c>[ ]</c> - Matches any character within the square brackets.
    /// </para>
    /// <para>
    /// <c>\A</c> - Indicates start of input. It does not include \n. This token can’t be skipped.
    /// </para>
    /// <para>
    /// <c>\b</c> - Matches a word boundary.
    /// </para>
    /// <para>
    /// <c>\B</c> - Matches a non-Word boundary.
    /// </para>
    /// <para>
    /// <c>\d</c> - Matches a decimal digit.
    /// </para>
    /// <para>
    /// <c>\D</c> - Matches a character that is not a decimal digit.
    /// </para>
    /// <para>
    /// <c>\f</c> - Matches a Form Feed.
    /// </para>
    /// <para>
    /// <c>\n</c> - Matches a New line space.
    /// </para>
    /// <para>
    /// <c>\p{name}</c> - Matches any character defined by Unicode general category name.
    /// </para>
    /// <para>
    /// <c>\P{name}</c> - Matches any character not defined by Unicode general category name.
    /// </para>
    /// <para>
    /// <c>\r</c> - Matches a carriage return.
    /// </para>
    /// <para>
    /// <c>\s</c> - Matches any space.
    /// </para>
    /// <para>
    /// <c>\S</c> - Matches any non-Space.
    /// </para>
    /// <para>
    /// <c>\t</c> - Matches a Tab space.
    /// </para>
    /// <para>
    /// <c>\v</c> - Matches a Vertical Tab.
    /// </para>
    /// <para>
    /// <c>\w</c> - Matches a word character. Word character defined by Unicode
    /// </para>
    /// <para>
    /// <c>\W</c> - Matches a non-word character.
    /// </para>
    /// <para>
    /// <c>\z</c> - Match the end of the source string. This does not include the newline character <c>«\n»</c>.
    /// </para>
    /// </remarks>
    public bool RegularExpressions
    {
      get { return _regularExpressions; }
      set { _regularExpressions = value; }
    }

    /// <summary>
    /// Gets a <see cref="FindFormatting"/> object that specifies the formatting options
    /// for the find and replace operations.
    /// </summary>
    public FindFormatting FormattingOptions
    {
      get 
      {
        if (_formattingOptions == null)
          _formattingOptions = new FindFormatting(_document);

        return _formattingOptions;
      }
      private set { _formattingOptions = value; }
    }

    /// <summary>
    /// Internal flag, independent of FormattingOptions.HasValue; the code shown here never sets it.
    /// </summary>
    internal bool ContainsFormatting
    {
      get { return _containsFormatting; }
      set { _containsFormatting = value; }
    }

    /// <summary>
    /// Returns a <see cref="RegexOptions"/> object considering the values in this <see cref="FindOptions"/> object.
    /// </summary>
    internal RegexOptions BuildRegexOptions()
    {
      var options = System.Text.RegularExpressions.RegexOptions.None;
      if (SearchBackwards)
      {
        // RightToLeft makes the regex scan from the end of the input, so matches are produced in
        // reverse order.
        options |= System.Text.RegularExpressions.RegexOptions.RightToLeft;
      }
      if (IgnoreCase)
      {
        options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
      }
      if (UseCultureInvariant)
      {
        // CultureInvariant affects case comparison only; it makes sense mainly together with
        // IgnoreCase.
        options |= System.Text.RegularExpressions.RegexOptions.CultureInvariant;
      }
      return options;
    }
  }

  /// <summary>
  /// Allows you to find and replace text using regular expressions.
  /// </summary>
  public static class RangeBaseFindReplaceExtensions
  {
    /// <summary>
    /// Replaces the text found with the specified text within the specified <paramref name="searchRange"/>.
    /// </summary>
    /// <param name="searchRange">The range within which to search and replace.</param>
    /// <param name="findPattern">The regular expression that specifies the text to find.</param>
    /// <param name="replaceText">The regular expression the replacement pattern.
    /// Value <see langword="null"/> is treated like empty string.</param>
    /// <param name="options">Specifies the <see cref="FindReplaceOptions"/> to use when looking for <paramref name="findPattern"/>.
    /// Value <see langword="null"/> represents the default <see cref="FindReplaceOptions"/>.</param>
    public static int Replace(this RangeBase searchRange, string findPattern, string replaceText, FindReplaceOptions options = null)
    {
      return FindReplaceImpl.ReplaceAll(searchRange, findPattern, replaceText, options);
    }

    /// <summary>
    /// Returns a collection of <see cref="FindResult"/> objects that represents all <see cref="Range"/> objects in the specified <paramref name="searchRange"/> 
    /// in which <paramref name="findPattern"/> is found. 
    /// </summary>
    /// <param name="searchRange">The <see cref="Range"/> within which to find <paramref name="findPattern"/>.</param>
    /// <param name="findPattern">The regular expression to find. Empty string, <see langword="null"/> and empty <see cref="Range"/> are never considered to be found.</param>
    /// <param name="options">Specifies the <see cref="FindOptions"/> to use when looking for <paramref name="findPattern"/>. 
    /// Value <see langword="null"/> represents the default <see cref="FindOptions"/>.</param>
    /// <returns>
    /// A collection of <see cref="FindResult"/> objects to all <see cref="Range"/> objects in <paramref name="searchRange"/> 
    /// in which <paramref name="findPattern"/> is found. 
    /// </returns>
    public static IEnumerable<FindResult> Find(this RangeBase searchRange, string findPattern, FindOptions options = null)
    { 
      return FindReplaceImpl.Find(searchRange, findPattern, options);
    }

  }
}
