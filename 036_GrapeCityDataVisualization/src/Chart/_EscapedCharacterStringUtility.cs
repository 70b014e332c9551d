/*
 * Splits, trims and normalizes strings in which a backslash escapes the next character, mainly to
 * break a dotted path into segments and to build template value text. _split cuts a value on one
 * separator character, temporarily swapping escaped separators for a character that does not occur
 * in the value. slicePathArray runs _split, then cuts each part at leading whitespace and passes
 * every piece through _normalize and _replaceFormatters. getTemplateValueSection strips formatter
 * runs from a token and a format and joins them onto an entry of templateItemStrings. Bad
 * arguments raise AssertError, and RuntimeError is raised when no unused marker character can be
 * found.
 */
using System.Collections.Generic;

using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _EscapedCharacterStringUtility
    {
        /// <summary>
        /// getTemplateValueSection reads entry 0 when withName is true and entry 1 otherwise. The
        /// field is readonly, but the list's items can still be changed.
        /// </summary>
        public static readonly List<string> templateItemStrings = new List<string>() { "", "" };

        /// <summary>
        /// Returns the pieces of value between unescaped separators, with escaped separators turned
        /// back into plain separator characters. Null input throws.
        /// </summary>
        public static List<string> _split(string value, string separatorStr)
        {
            if (value == null || separatorStr == null)
            {
                throw new AssertError(ErrorCode.InvalidArgument, new object[] { separatorStr });
            }
            // The separator must be a single character, and it cannot be a backslash, because the
            // backslash is the escape character here.
            if (separatorStr.Length > 1 || (separatorStr.Length == 1 && StringExtension.charAt(separatorStr, 0) == "\\"))
            {
                throw new AssertError(ErrorCode.InvalidArgument, new object[] { separatorStr });
            }
            // An empty separator (its text is hidden in the callers) separates nothing, so the value
            // stays one part.
            if (separatorStr.Length == 1 && StringExtension.indexOf(value, separatorStr) >= 0)
            {
                // Matches a trailing run with an odd number of backslashes. The match length is
                // odd only when that run starts at the beginning of the value, and then no parts
                // are returned.
                RegExpArray m = StringExtension.match(value, new RegExp("(^|[^\\\\])(\\\\\\\\)*\\\\$", ""));
                if (m != null && ArrayExtension.get(m, 0).Length % 2 == 1)
                {
                    return new List<string>();
                }
                // This is a character not present in value. It temporarily holds escaped
                // separators so that the split below leaves them alone.
                string separator = revertFmtMarkdown(value);
                RegExp separatorRegexp = new RegExp(separator, "g");
                // The pattern is anchored at the start: pairs of backslashes, then a backslash and
                // the separator. When the captured run has odd length, its last character is
                // dropped and the marker appended; otherwise the match is kept. The result is then
                // split on the separator.
                List<string> str_list = ArrayExtension.map(StringExtension.split(StringExtension.replace(value, new RegExp("^(\\\\\\\\)*\\\\" + _escapeForRegExp(separatorStr), "g"), (string all, string it) =>
                {
                    int len = it.Length;
                    if (len % 2 != 0)
                    {
                        return StringExtension.substr(it, 0, len - 1) + separator;
                    }
                    return all;
                }), separatorStr), a =>
                {
                    // Turns each marker back into the literal separator inside every piece.
                    return StringExtension.replace(a, separatorRegexp, separatorStr);
                });
                return str_list;
            }
            else
            {
                // A value without the separator comes back as one piece, e.g. "abc" with "." gives
                // ["abc"].
                return new List<string>() { value };
            }
        }

        public static string _normalize(string value)
        {
            if (value == "")
            {
                return value;
            }
            // Turns every whitespace character other than a plain space into a space, e.g. "a\tb"
            // becomes "a b".
            return StringExtension.replace(value, new RegExp("[^\\S\\u0020]", "g"), "\u0020");
        }

        public static string _trim(string value)
        {
            if (value == "")
            {
                return value;
            }
            // Only leading whitespace is removed; trailing whitespace stays.
            value = StringExtension.replace(value, new RegExp("(^\\s+)", ""), "");
            // The loop runs while the value ends in an odd run of backslashes.
            while (new RegExp("((^|[^\\\\])(\\\\\\\\)*)(\\\\)$", "").exec(value) != null)
            {
                // A trailing run of three, five or more backslashes is kept.
                if (new RegExp("(^|[^\\\\])(\\\\\\\\)+\\\\$", "").test(value))
                {
                    break;
                }
                // A single unpaired trailing backslash is dropped, e.g. "a\" becomes "a". This
                // leaves an even run, which ends the loop.
                value = StringExtension.slice(value, 0, -1);
            }
            return value;
        }

        private static string _escapeForRegExp(string a)
        {
            return StringExtension.replace(a, new RegExp("(.*?)", "g"), "$1");
        }

        private static RegExp _generateFormatRegExp(List<string> a)
        {
            // Joins the characters and escapes regex metacharacters among them. The letters passed
            // by getTemplateValueSection contain none, so they pass through unchanged.
            string separatorStr = StringExtension.replace(ArrayExtension.join(a, ""), new RegExp("[.*+?^=!:${}()|\\[\\]\\/\\\x1a]", "g"), "\\$&");
            // The pattern matches a slash and an opening brace, then any run of the given
            // characters, then a closing brace and a slash.
            return new RegExp("/{(?:" + separatorStr + ")*}/", "g");
        }

        private static string revertFmtMarkdown(string a)
        {
            // Tries code 0 first, then 0x0B up to 0x3F, skipping 0x01 to 0x0A. It returns the
            // first character that a lacks.
            int charCode = 0;
            do
            {
                string ch = String.fromCharCode(new int[] { charCode });
                if (StringExtension.indexOf(a, ch) == -1)
                {
                    return ch;
                }
                charCode = (charCode == 0 ? 0x0B : charCode + 1);
            }
            while (charCode < 0x40);
            throw new RuntimeError(ErrorCode.InvalidArgument, new object[] { a });
        }

        private static string findAndSwitchMarkdown(string a)
        {
            // Checks the pairs 0x0B/0x0C, 0x0D/0x0E and so on up to 0x3F/0x40. It returns the
            // first pair where neither character occurs in a, as a two-character string.
            for (var i = 0x0B; i < 0x40; i += 2)
            {
                string current = String.fromCharCode(new int[] { i });
                string next = String.fromCharCode(new int[] { i + 1 });
                if (StringExtension.indexOf(a, current) != -1)
                {
                    continue;
                }
                if (StringExtension.indexOf(a, next) != -1)
                {
                    continue;
                }
                return current + next;
            }
            throw new RuntimeError(ErrorCode.InvalidArgument, new object[] { a });
        }

        private static string _replaceFormatters(string sourceString, string fromFormat, string toFormat, bool chartReferredTask)
        {
            // Both format strings must be non-null and equally long, since characters are paired
            // by index.
            if (fromFormat == null || toFormat == null || fromFormat.Length != toFormat.Length)
            {
                throw new AssertError(ErrorCode.ArgumentMismatch, new object[] { fromFormat, toFormat });
            }
            int length = toFormat.Length;
            // Plain mode: every occurrence of toFormat[i] is replaced by fromFormat[i], one index
            // after another.
            if (!chartReferredTask)
            {
                for (int i = 0; i < length; i++)
                {
                    sourceString = StringExtension.replace(sourceString, new RegExp(StringExtension.charAt(toFormat, i), "g"), StringExtension.charAt(fromFormat, i));
                }
                return sourceString;
            }
            // Letter mode: each ASCII letter or '|' is looked up in fromFormat. The character at
            // that index in toFormat replaces it, and the match is kept when the lookup yields
            // null or empty.
            return StringExtension.replace(sourceString, new RegExp("[A-Z|a-z]", "g"), (string all, string item) =>
            {
                int index = StringExtension.indexOf(fromFormat, item);
                string res = StringExtension.charAt(toFormat, index);
                if (res == null || res == "")
                {
                    return all;
                }
                return res;
            });
        }

        private static string _findChineseTemplateFormatter(string a, List<string> b)
        {
            // Deletes every run that the pattern from _generateFormatRegExp matches.
            return StringExtension.replace(a, _generateFormatRegExp(b), "");
        }

        public static string getTemplateValueSection(string token, string format, bool withName)
        {
            List<string> formatters = StringExtension.split("YHNSDTM", "");
            string templateToken = _findChineseTemplateFormatter(token, formatters);
            if (format == null || format == "")
            {
                format = "";
            }
            else
            {
                // A non-empty format is stripped the same way and prefixed with a comma. A null or
                // empty format adds nothing.
                format = "," + _findChineseTemplateFormatter(format, formatters);
            }
            string templateValue = StringExtension.replace(ArrayExtension.get(templateItemStrings, ((withName ? 1 : 0) == 0) ? 1 : 0), new RegExp("", "g"), templateToken);
            return templateValue + format + "";
        }

        public static List<string> slicePathArray(string path)
        {
            List<string> str_list = _split(path, ".");
            List<string> res = new List<string>();
            if (str_list.Count > 0)
            {
                string string_redacted;
                int count = str_list.Count;
                // The marker pair is chosen so that it does not occur anywhere in path. If every
                // pair is taken, RuntimeError is thrown.
                string splitMarkdown = findAndSwitchMarkdown(path);
                string fmtMarkdown = "{}";
                for (int i = 0; i < count; i++)
                {
                    string_redacted = ArrayExtension.get(str_list, i);
                    string_redacted = _replaceFormatters(string_redacted, fmtMarkdown, splitMarkdown, false);
                    // Each segment is cut at its leading whitespace, and empty pieces are dropped.
                    List<string> inner_str_list = StringExtension.split(string_redacted, new RegExp("(^\\s+)", ""));
                    inner_str_list = ArrayExtension.filter(inner_str_list, a =>
                    {
                        return a != null && a != "";
                    });
                    if (inner_str_list.Count > 0)
                    {
                        res = ArrayExtension.concat(res, inner_str_list);
                    }
                    else
                    {
                        // A segment that yields no non-empty pieces is kept whole.
                        ArrayExtension.push(res, string_redacted);
                    }
                }
                // Runs only after all segments are collected. If _split returned no parts, the
                // result is an empty list.
                res = ArrayExtension.map(res, a =>
                {
                    return _replaceFormatters(_normalize(a), fmtMarkdown, splitMarkdown, true);
                });
            }
            return res;
        }
    }

}
