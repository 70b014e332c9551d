/*
 * Splits a JSON field path into segments in one pass over a CharEnumerator. SplitPath reads the
 * first name, then repeatedly asks GetExpectedValueType what kind of segment starts at the current
 * '.' or '['. It reads that segment with ReadCurrentValueAndStopCharacter, using the delimiters,
 * quoting and terminator chosen by GetExpectedValueType. Plain and quoted names are returned as
 * they are, while other bracket contents come back trimmed and wrapped as "[n]". Malformed paths
 * end in a JsonDataProviderException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.BI.Data.DataProviders.Json;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    /// <summary>
    /// Utility class for working with fields representation.
    /// </summary>
    internal static class PathParser
    {
        /// <summary>
        /// Traced: "$.a[ 0 ]" with allowCastingStartDollarToField gives ["a", "[0]"]; without the
        /// flag, "$" is kept as the first segment. An empty path gives an empty array.
        /// </summary>
        public static string[] SplitPath(string fieldPath, bool allowCastingStartDollarToField = false)
        {
            List<string> result = new List<string>();
            var charEnumerator = fieldPath.GetEnumerator();
            if (!charEnumerator.MoveNext())
            {
                return new string[0];
            }

            string tmp;
            var isFinished = charEnumerator.ReadCurrentValueAndStopCharacter(out tmp, new[] { '.', '[' });
            // The comparison trims first, so " $ " is also dropped when the flag is set.
            if (!allowCastingStartDollarToField || tmp.Trim() != "$")
                result.Add(tmp);
            while (!isFinished)
            {
                var returnVal = charEnumerator.GetExpectedValueType();
                isFinished = charEnumerator.ReadCurrentValueAndStopCharacter(out tmp, returnVal.Delimiters, returnVal.Quoted, returnVal.Terminator);
                switch (returnVal.Kind)
                {
                    case ExpectedValueType.Field:                       
                        result.Add(tmp);
                        break;
                    case ExpectedValueType.Indexer:
                        result.Add(string.Format("[{0}]", tmp.Trim()));
                        break;
                }
            }

            return result.ToArray();
        }

        private enum ExpectedValueType
        {
            Field,
            Indexer
        }


        /// <summary>
        /// Appends characters from the current one until it meets an expected delimiter. A
        /// backslash makes the next character literal, even a delimiter, and a backslash as the
        /// last character throws. On an unquoted delimiter the enumerator is left on it for
        /// GetExpectedValueType. Returns true when the input is used up, including when no
        /// delimiter is met.
        /// </summary>
        private static bool ReadCurrentValueAndStopCharacter(this CharEnumerator characterEnumerator, out string current, char[] expected, bool isIndexerSingleQuoted = false, string indexerTerminatorQuote = null)
        {
            var finished = false;
            var field = string.Empty;
            do
            {
                if (characterEnumerator.Current == '\\')
                {
                    if (!characterEnumerator.MoveNext())
                    {
                        throw JsonDataProviderException.PrematureEndOfJson;
                    }
                }
                else if (expected.Contains(characterEnumerator.Current))
                {
                    if (isIndexerSingleQuoted)
                    {
                        // Steps past the closing quote or ']'; reaching the end here finishes the
                        // whole path.
                        finished = !characterEnumerator.MoveNext();
                    }

                    if (!string.IsNullOrEmpty(indexerTerminatorQuote))
                    {
                        characterEnumerator.SkipSpaces();
                        // ExpectString leaves the enumerator just after the terminator and reports
                        // whether the input ended there. For example, ["x"] ends the path, while
                        // ["x"].y continues at '.'.
                        finished = characterEnumerator.ExpectString(indexerTerminatorQuote);
                    }
                    current = field;
                    return finished;
                }
                
                field += characterEnumerator.Current;
            } while (characterEnumerator.MoveNext());

            current = field;
            return true;
        }

        /// <summary>
        /// Expects the enumerator on the '.' or '[' that ended the previous segment. A '.' directly
        /// followed by '[' is handled as the bracket alone, so "a.[0]" splits like "a[0]". Inside
        /// brackets, a double or single quote opens a name that must close with the same quote and
        /// then ']'. Anything else is read up to ']' as an indexer.
        /// </summary>
        private static SegmentInfo GetExpectedValueType(this CharEnumerator characterEnumerator)
        {
            if (characterEnumerator.Current == '.')
            {
                if (!characterEnumerator.MoveNext())
                {
                    throw JsonDataProviderException.PrematureEndOfJson;
                }

                if (characterEnumerator.Current != '[')
                {
                    return new SegmentInfo()
                    {
                        Kind = ExpectedValueType.Field,
                        Delimiters = new [] { '.', '[' }
                    };
                }
            }
            
            if (characterEnumerator.Current == '[')
            {
                if (!characterEnumerator.MoveNext())
                {
                    throw JsonDataProviderException.PrematureEndOfJson;
                }

                characterEnumerator.SkipSpaces();
                if (characterEnumerator.Current == '"')
                {
                    if (!characterEnumerator.MoveNext())
                    {
                        throw JsonDataProviderException.PrematureEndOfJson;
                    }
                    return new SegmentInfo()
                    {
                        Kind = ExpectedValueType.Field,
                        Delimiters = new[] { '"' },
                        Quoted = true,
                        Terminator = "]"
                    };
                }
                
                if (characterEnumerator.Current == '\'')
                {
                    if (!characterEnumerator.MoveNext())
                    {
                        throw JsonDataProviderException.PrematureEndOfJson;
                    }
                    return new SegmentInfo()
                    {
                        Kind = ExpectedValueType.Field,
                        Delimiters = new[] { '\'' },
                        Quoted = true,
                        Terminator = "]"
                    };
                }
                
                return new SegmentInfo()
                {
                    Kind = ExpectedValueType.Indexer,
                    Delimiters = new[] { ']' },
                    Quoted = true
                };
            }

            // Reached when a segment is followed by anything other than '.' or '[', as in "[0]x".
            throw JsonDataProviderException.UnexpectedSymbolInPath(characterEnumerator.Current);
        }

        private static void SkipSpaces(this CharEnumerator characterEnumerator)
        {
            while (Char.IsWhiteSpace(characterEnumerator.Current))
            {
                if (!characterEnumerator.MoveNext())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Matches value character by character, moving past each one. Returns true if the input
        /// ends exactly after the last character and false if more follows. Throws on a mismatch,
        /// or if the input ends partway through.
        /// </summary>
        private static bool ExpectString(this CharEnumerator characterEnumerator, string value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                if (characterEnumerator.Current != value[i])
                {
                    throw JsonDataProviderException.UnexpectedSymbolPair(value[i], characterEnumerator.Current);
                }
                if (!characterEnumerator.MoveNext())
                {
                    if (i == value.Length - 1)
                    {
                        return true;
                    }
                    throw JsonDataProviderException.PrematureEndOfJson;
                }
            }

            return false;
        }

        private struct SegmentInfo
        {
            public ExpectedValueType Kind;
            public char[] Delimiters;
            public bool Quoted;
            public string Terminator;
        }
    }
}
