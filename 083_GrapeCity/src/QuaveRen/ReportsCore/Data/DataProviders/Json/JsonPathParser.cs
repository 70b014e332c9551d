/*
 * Splits a JSON path string into an array of segments by walking a single CharEnumerator that all
 * the helper extension methods share and advance in turn. ParseJsonPath reads the leading segment,
 * then repeatedly asks MoveToNextValue what kind of segment follows and how it ends, and hands
 * that to ReadValue to collect the characters. Field names are added as they are, and bracketed
 * unquoted values are added wrapped in brackets. For example, "$.store['book'][0].title" with
 * skipRootSymbol set yields "store", "book", "[0]", "title".
 */
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.Json
{
    /// <summary>
    /// Class for parsing Json Path, and conversion it into format which DDR understands
    /// </summary>
    internal static class JsonPathParser
    {
        /// <summary>
        /// Json path parser
        /// 
        /// For root symbol can be used two symbols:
        /// '$', '.'
        /// 
        /// For quoted names in brackets can be used symbols:
        /// '"', '\''
        /// Unquoted values in brackets are returned as indexers.
        /// </summary>
        /// <param name="jsonPath">Json path</param>
        /// <param name="skipRootSymbol">If path like '$.jsonprop' and should be parse '.jsonprop', then need set this param as true</param>
        /// <returns></returns>
        public static string[] ParseJsonPath(string jsonPath, bool skipRootSymbol = false)
        {
            var parsedPath = new List<string>();
            string value;
            var enumerator = jsonPath.GetEnumerator();
            if (!enumerator.MoveNext())
                return new string[0];
            // The leading segment runs up to the first unescaped '.' or '['. The result is true
            // when the enumerator has already reached the end of the path.
            var result = enumerator.ReadValue(out value, new[] { '.', '[' });
            // The root segment is dropped only when skipping is requested and it is "$" after
            // trimming, so "." or a plain name is still kept.
            if (!skipRootSymbol || value.Trim() != "$")
                parsedPath.Add(value);
            while(!result)
            {
                var valueInfo = enumerator.MoveToNextValue();
                // Each call to MoveToNextValue leaves the enumerator on the first character of the
                // next segment, which ReadValue then consumes.
                result = enumerator.ReadValue(out value, valueInfo.StopSymbols, valueInfo.SkipStopSymbol, valueInfo.Tail);

                switch(valueInfo.ValueType)
                {
                    case ExpectedValueType.Field:
                        parsedPath.Add(value);
                        break;
                    case ExpectedValueType.Indexer:
                        // Indexer text is trimmed and re-wrapped, so "[ 0 ]" becomes "[0]". Field
                        // names keep their spaces.
                        parsedPath.Add($"[{value.Trim()}]");
                        break;
                }
            }
  
            return parsedPath.ToArray();
        }

        /// <summary>
        /// Appends characters until one of the stop symbols is reached and returns true only when
        /// the input ends. If the stop symbol is not eaten, the enumerator stays on it so
        /// MoveToNextValue can inspect it.
        /// </summary>
        private static bool ReadValue(this CharEnumerator enumerator, out string value, char[] stopSymbols, bool eatStopSymbol = false, string expectedTail = null)
        {
            var result = false;
            value = string.Empty;

            do
            {
                // A backslash is dropped and the character after it is appended literally, even if
                // it is a stop symbol.
                if (enumerator.Current == '\\')
                {
                    if (!enumerator.MoveNext())
                        throw new Exception(UnexpectedEndMessage);
                }
                else if(stopSymbols.Contains(enumerator.Current))
                {
                    if(eatStopSymbol)
                        result = !enumerator.MoveNext();

                    // For quoted names, any spaces and then the closing ']' must follow the quote.
                    // Skip decides whether the path ends there.
                    if(!string.IsNullOrEmpty(expectedTail))
                    {
                        enumerator.EatSpaces();
                        result = enumerator.Skip(expectedTail);
                    }
                    
                    return result;
                }
 
                value += enumerator.Current;
            } while (enumerator.MoveNext());

            return true;
        }

        /// <summary>
        /// Decides from the current '.' or '[' which segment kind comes next. A '.' directly
        /// followed by '[' falls through to the bracket handling, so ".[0]" behaves like "[0]".
        /// </summary>
        private static ExpectedValueInfo MoveToNextValue(this CharEnumerator enumerator)
        {
            if (enumerator.Current == '.')
            {
                if (!enumerator.MoveNext())
                    throw new Exception(UnexpectedEndMessage);
                if (enumerator.Current != '[')
                {
                    return new ExpectedValueInfo
                    {
                        ValueType = ExpectedValueType.Field,
                        StopSymbols = new[] { '.', '[' },
                    };
                }
            }
            if (enumerator.Current == '[')
            {
                if (!enumerator.MoveNext())
                    throw new Exception(UnexpectedEndMessage);

                enumerator.EatSpaces();

                if (enumerator.Current == '"')
                {
                    if (!enumerator.MoveNext())
                        throw new Exception(UnexpectedEndMessage);

                    return new ExpectedValueInfo
                    {
                        ValueType = ExpectedValueType.Field,
                        StopSymbols = new[] { '"' },
                        SkipStopSymbol = true,
                        Tail = "]",
                    };
                }

                if (enumerator.Current == '\'')
                {
                    if (!enumerator.MoveNext())
                        throw new Exception(UnexpectedEndMessage);

                    return new ExpectedValueInfo
                    {
                        ValueType = ExpectedValueType.Field,
                        StopSymbols = new[] { '\'' },
                        SkipStopSymbol = true,
                        Tail = "]",
                    };
                }

                // An unquoted bracket value reads up to ']', and the ']' is consumed.
                return new ExpectedValueInfo
                {
                    ValueType = ExpectedValueType.Indexer,
                    StopSymbols = new[] { ']' },
                    SkipStopSymbol = true,
                };
            }

            // Any other character where a separator is expected is rejected, and the offending
            // character is included in the message.
            throw new Exception(DdrResources.GetString("UnexpectedSymbolJsonPath") + $" - {enumerator.Current}");
        }

        private static readonly string UnexpectedEndMessage = DdrResources.GetString("UnexpectedJsonPath");

        /// <summary>
        /// Describes how ReadValue must read the next segment: its kind, which characters end it,
        /// whether the ending character is consumed, and which text must follow it.
        /// </summary>
        private struct ExpectedValueInfo
        {
            public ExpectedValueType ValueType;
            public char[] StopSymbols;
            public bool SkipStopSymbol;
            public string Tail;
        }

        private enum ExpectedValueType
        {
            Field,
            Indexer
        }

        private static void EatSpaces(this CharEnumerator enumerator)
        {
            // Advances past whitespace. At the end of input it stops, leaving Current on the last
            // whitespace character.
            while (char.IsWhiteSpace(enumerator.Current))
            {
                if (!enumerator.MoveNext())
                    return;
            }
        }

        /// <summary>
        /// Requires the exact characters of the text in order. It returns true if the input ends
        /// right after them and false if more characters follow.
        /// </summary>
        private static bool Skip(this CharEnumerator enumerator, string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (enumerator.Current != str[i])
                    throw new Exception($"Unexpected symbol in json path. Expected '{str[i]}' instead '{enumerator.Current}'");

                if (!enumerator.MoveNext())
                {
                    if (i == str.Length - 1)
                        return true;
                    // The input ended before the whole expected text was matched.
                    throw new Exception(UnexpectedEndMessage);
                }
            }

            return false;
        }
    }
}
