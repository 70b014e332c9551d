/*
 * Splits a json path string into its segments by walking it one character at a time through a
 * single shared CharEnumerator. ParsePath reads a leading segment, then loops. In each pass
 * ReadSegmentStart looks at the character the enumerator is on ('.' or '[') and decides how the
 * next segment ends, and ReadUntil collects characters up to that end. The boolean each ReadUntil
 * call returns tells ParsePath whether the input is used up. Dotted and quoted-bracket segments
 * are kept as text, while unquoted bracket contents are trimmed and passed through a format
 * string. Malformed input raises plain Exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    /// <summary>
    /// Splits json paths into their segments.
    /// </summary>
    internal static class JsonPathParser
    {
        private const string UnexpectedEndMessage = "Unexpected end of json path.";

        /// <summary>
        /// Gets the segments of a json path.
        /// </summary>
        /// <returns>The sub strings.</returns>
        /// <param name="str">String.</param>
        /// <param name="splitOnTrue">Whether a first segment equal to the root token is left out.</param>
        public static string[] ParsePath(string str, bool splitOnTrue = false)
        {
            var ret = new List<string>();
            var charQueue = str.GetEnumerator();
            // The enumerator starts before the first character, so this MoveNext both positions it
            // and detects an empty path, which yields an empty array.
            if (charQueue.MoveNext() == false)
            {
                return new string[0];
            }

            // The leading segment ends at the first unescaped '.' or '[', so a path that begins
            // with '[' has an empty first segment. The enumerator is left on the delimiter so
            // ReadSegmentStart can inspect it.
            var flag = ReadUntil(charQueue, out var tmpStr, new[] {'.', '['});
            // The segment is trimmed only for this comparison; the untrimmed text is what gets
            // added.
            if (!splitOnTrue || tmpStr.Trim() != ResourceStrings.rid(36257))
            {
                ret.Add(tmpStr);
            }

            // Example: "a.b[2]" gives "a", then "b" (stopping at '['), then the index "2". The
            // consumed ']' is the last character, so flag becomes true and the loop ends with
            // three segments, the last one formatted through rid(36259).
            while (!flag)
            {
                var expected = ReadSegmentStart(charQueue);
                flag = ReadUntil(charQueue, out tmpStr, expected.Delimiters, expected.ConsumeDelimiter, expected.Terminator);
                switch (expected.ValueType)
                {
                    case ExpectedValueType.Property:
                    {
                        ret.Add(tmpStr);
                        break;
                    }
                    case ExpectedValueType.Index:
                        // Index text is trimmed, so "[ 2 ]" gives the same segment as "[2]";
                        // property text keeps its spaces.
                        ret.Add(string.Format(ResourceStrings.rid(36259), tmpStr.Trim()));
                        break;
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Appends characters to str until one of limits is met, returning true when the input is
        /// used up and false when more characters follow. A backslash is dropped and the character
        /// after it is taken literally, even if it is a delimiter; a trailing backslash throws.
        /// </summary>
        private static bool ReadUntil(this CharEnumerator charQueue, out string str, char[] limits, bool
            mustBeFollowed = false, string escapedBy = null)
        {
            var currentString = string.Empty;
            while (true)
            {
                if (charQueue.Current == '\\')
                {
                    if (charQueue.MoveNext() == false)
                    {
                        throw new Exception(ResourceStrings.rid(36185));
                    }
                }
                else if (limits.Contains(charQueue.Current))
                {
                    var iterationsCorrect = false;
                    // When the delimiter is consumed, a true result here means the delimiter was
                    // the final character.
                    if (mustBeFollowed == true)
                    {
                        iterationsCorrect = !charQueue.MoveNext();
                    }

                    // For quoted segments the terminator text must follow after optional
                    // whitespace, and ExpectString decides whether the input ends with it.
                    if (!string.IsNullOrEmpty(escapedBy))
                    {
                        charQueue.SkipWhitespace();
                        iterationsCorrect = charQueue.ExpectString(escapedBy);
                    }

                    str = currentString;
                    return iterationsCorrect;
                }

                currentString += charQueue.Current;
                // Running off the end without meeting a delimiter ends the path, so the collected
                // segment is returned with true.
                if (charQueue.MoveNext() == false)
                {
                    break;
                }
            }

            str = currentString;
            return true;
        }

        private enum ExpectedValueType
        {
            Property,
            Index,
        }

        /// <summary>
        /// Chooses how the next segment is read from the delimiter the enumerator sits on, and
        /// moves past that delimiter. A '.' starts a plain property. A '[' followed by optional
        /// whitespace and a double or single quote starts a quoted property ending at the matching
        /// quote and then the rid(36195) text. Any other bracket content is an index ending at ']'.
        /// Any other character, such as one left after a ']' that is neither '.' nor '[', throws.
        /// </summary>
        private static PathSegment ReadSegmentStart(this CharEnumerator charQueue)
        {
            switch (charQueue.Current)
            {
                case '.':
                {
                    if (charQueue.MoveNext() == false)
                    {
                        throw new Exception(ResourceStrings.rid(36164));
                    }

                    return new PathSegment
                    {
                        ValueType = ExpectedValueType.Property,
                        Delimiters = new[] {'.', '['}
                    };
                }
                case '[':
                {
                    if (charQueue.MoveNext() == false)
                    {
                        throw new Exception(ResourceStrings.rid(36164));
                    }

                    charQueue.SkipWhitespace();
                    switch (charQueue.Current)
                    {
                        case '\"':
                        {
                            if (charQueue.MoveNext() == false)
                            {
                                throw new Exception(ResourceStrings.rid(36164));
                            }

                            return new PathSegment
                            {
                                ValueType = ExpectedValueType.Property,
                                Delimiters = new[] {'\"'},
                                ConsumeDelimiter = true,
                                Terminator = ResourceStrings.rid(36195),
                            };
                        }
                        case '\'':
                        {
                            if (charQueue.MoveNext() == false)
                            {
                                throw new Exception(ResourceStrings.rid(36164));
                            }

                            return new PathSegment
                            {
                                ValueType = ExpectedValueType.Property,
                                Delimiters = new[] {'\''},
                                ConsumeDelimiter = true,
                                Terminator = ResourceStrings.rid(36195),
                            };
                        }
                        default:
                            return new PathSegment
                            {
                                ValueType = ExpectedValueType.Index,
                                Delimiters = new[] {']'}, ConsumeDelimiter = true
                            };
                    }
                }
                default:
                    throw new Exception(ResourceStrings.rid(36197) + charQueue.Current);
            }
        }

        /// <summary>
        /// Stops on the first non-whitespace character, or stays on the last character if only
        /// whitespace remains.
        /// </summary>
        private static void SkipWhitespace(this CharEnumerator charQueue)
        {
            while (char.IsWhiteSpace(charQueue.Current))
            {
                if (charQueue.MoveNext() == false)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Matches str character by character from the current position, throwing on the first
        /// difference or if the input ends before str is complete. Returns true when str ends
        /// exactly at the end of the input, and false when characters follow, leaving the
        /// enumerator on the first of them.
        /// </summary>
        private static bool ExpectString(this CharEnumerator charQueue, string str)
        {
            for (var i = 0; i < str.Length; i++)
            {
                if (charQueue.Current != str[i])
                {
                    throw new Exception(string.Format(ResourceStrings.rid(36100), str[i], charQueue.Current));
                }

                if (charQueue.MoveNext() == false)
                {
                    if (i != str.Length - 1)
                    {
                        throw new Exception(ResourceStrings.rid(36035));
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reading rules for one segment: Delimiters end it, ConsumeDelimiter moves past the
        /// delimiter, and Terminator is text that must come after it.
        /// </summary>
        private struct PathSegment
        {
            public ExpectedValueType ValueType;
            public char[] Delimiters;
            public bool ConsumeDelimiter;
            public string Terminator;
        }
    }
}
