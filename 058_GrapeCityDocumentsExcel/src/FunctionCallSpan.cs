/*
 * Describes a substring of a larger text by start and length, and reads a call-like piece out of
 * it: the name before the first '(' and the arguments between that '(' and the last ')' inside the
 * span. Replace swaps the span plus two characters on each side for new text.
 */
namespace GrapeCity.Documents.Excel
{
    internal class FunctionCallSpan
    {
        private readonly string text;

        private readonly int start;

        private readonly int length;

        public string Text
        {
            get
            {
                return this.text;
            }
        }

        public int Start
        {
            get
            {
                return this.start;
            }
        }

        public int Length
        {
            get
            {
                return this.length;
            }
        }

        public FunctionCallSpan(string text, int start, int length)
        {
            this.text = text;
            this.start = start;
            this.length = length;
        }

        /// <summary>
        /// Example: text "SUM(A1)", Start 0, Length 7 finds '(' at 3 and returns "SUM"; with no '('
        /// in the span the whole span is returned.
        /// </summary>
        public string GetFunctionName()
        {
            string text = this.Text;
            int openIndex = text.IndexOf('(', this.Start, this.Length);
            int nameLength = 0;
            if (openIndex >= 0)
            {
                nameLength = openIndex - this.Start;
            }
            else
            {
                nameLength = this.Length;
            }
            return text.Substring(this.Start, nameLength);
        }

        public string GetArguments()
        {
            string text = this.Text;
            int openIndex = text.IndexOf('(', this.Start, this.Length);
            if (openIndex >= 0)
            {
                // The search for ')' runs over the span only, so a later call's ')' is not taken.
                int closeIndex = text.LastIndexOf(')', this.Start + this.Length - 1, this.Length);
                // For "SUM(A1)" the last ')' is at 6, so the result is the 2 characters from index
                // 4, "A1"; a ')' before the '(' yields an empty string.
                if (closeIndex > openIndex)
                {
                    return text.Substring(openIndex + 1, closeIndex - openIndex - 1);
                }
            }
            return string.Empty;
        }

        public string Replace(string replacement)
        {
            // Start must be at least 2 and two characters must follow the span, or Substring
            // throws ArgumentOutOfRangeException. Example: a text of length 10 with Start 3,
            // Length 4 keeps the first character and everything from index 9.
            int start = this.Start - 2;
            int length = this.Length + 4;
            string text = this.Text;
            if ((start != 0 ? true : length != text.Length))
            {
                return string.Concat(text.Substring(0, start), replacement, text.Substring(start + length));
            }
            return replacement;
        }
    }
}
