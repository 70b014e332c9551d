/*
 * Adapts .NET Regex to a JavaScript RegExp-like API. The flags string sets the i and m regex
 * options and the g flag. With g, test and exec continue from lastIndex, which each call advances
 * on a match and resets to 0 when there is no match. Searching resumes on the substring after
 * lastIndex, and exec turns the match into a RegExpArray.
 */
namespace GrapeCity.DataVisualization.TypeScript
{
    using System;
    using System.Text.RegularExpressions;

    public class RegExp: Regex
    {
        /// <summary>
        /// The i and m flags are mapped onto RegexOptions in the base call. Every character is
        /// validated after that, so any flag other than g, i or m throws ArgumentException; "gi",
        /// for example, gives IgnoreCase with global set. flags must not be null because Contains
        /// is called on it.
        /// </summary>
        public RegExp(string pattern, string flags = "") :
          base(pattern, (flags.Contains("i") ? RegexOptions.IgnoreCase : RegexOptions.None) | (flags.Contains("m") ? RegexOptions.Multiline : RegexOptions.None))
        {
            this.flags = flags;
            this.lastIndex = 0;
            for (var i = 0; i < flags.Length; i++)
            {
                var c = flags[i];
                switch (c)
                {
                    case 'g':
                        this.@global = true;
                        break;
                    case 'i':
                        this.ignoreCase = true;
                        break;
                    case 'm':
                        this.multiline = true;
                        break;
                    default:
                        throw new ArgumentException(string.Format(@"unsupported regexp flag {0}", c));
                }
            }
        }

        public string flags
        {
            get; private set;
        }

        public bool ignoreCase
        {
            get; private set;
        }

        public bool multiline
        {
            get; private set;
        }

        public bool global
        {
            get; private set;
        }

        public string source
        {
            get
            {
                // pattern is the protected Regex field that holds the pattern text.
                return pattern;
            }
        }

        public int lastIndex
        {
            get; private set;
        }

        public bool test(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            var lastIndex = this.lastIndex;
            // The match runs on the tail after lastIndex, so result.Index is relative to that
            // tail.
            var offsetSource = lastIndex > 0 ? input.Substring(lastIndex) : input;
            var result = Match(offsetSource);

            if (this.global)
            {
                // For example, pattern \d on input "a1b2" sets lastIndex to 2 on the first match
                // and to 4 on the next. Then the empty tail fails to match, which resets lastIndex
                // to 0. Without g, lastIndex stays 0.
                this.lastIndex = result.Success ? lastIndex + result.Index + result.Length : 0;
            }

            return result.Success;
        }

        public RegExpArray exec(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            var lastIndex = this.lastIndex;
            var offsetSource = lastIndex > 0 ? input.Substring(lastIndex) : input;
            var result = Match(offsetSource);

            if (this.global)
            {
                this.lastIndex = result.Success ? lastIndex + result.Index + result.Length : 0;
            }

            if (result.Success)
            {
                var r = new RegExpArray();
                // Groups come in order, with group 0 as the whole match; a group that did not take
                // part is stored as null.
                foreach (System.Text.RegularExpressions.Group g in result.Groups)
                {
                    if (g.Success)
                    {
                        r.Add(g.Value);
                    }
                    else
                    {
                        r.Add(null);
                    }
                }

                r.input = input;
                // Adding lastIndex back makes the index relative to the full input.
                r.index = this.global ? lastIndex + result.Index : result.Index;

                return r;
            }

            return null;
        }
    }
}
