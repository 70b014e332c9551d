using System.Text;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Text steps of PROPER and SUBSTITUTE (with an instance number), written from their callers in
    /// FunctionHelpers.cs.
    /// </summary>
    internal static class CalcHelpers
    {
        /// <summary>
        /// Raises each letter that starts the text or follows a character that is not a letter;
        /// the caller lowers the text first.
        /// </summary>
        public static string Capitalize(string text)
        {
            var result = new StringBuilder(text.Length);
            bool afterLetter = false;
            foreach (char c in text)
            {
                result.Append(afterLetter ? c : char.ToUpperInvariant(c));
                afterLetter = char.IsLetter(c);
            }
            return result.ToString();
        }

        /// <summary>
        /// Replaces the instance-th occurrence (counted from 1, without overlaps) of oldText in text
        /// by newText. An instance below 1 gives #VALUE!; an empty oldText or a missing occurrence
        /// leaves the text as it is.
        /// </summary>
        public static string ReplaceOccurrence(ref CalcError error, string text, string oldText, string newText, double instance)
        {
            int number = (int)instance;
            if (number < 1)
            {
                if (error == CalcError.None)
                    error = CalcError.Value;
                return string.Empty;
            }
            if (string.IsNullOrEmpty(oldText))
                return text;
            int index = -oldText.Length;
            for (int found = 0; found < number; ++found)
            {
                index = text.IndexOf(oldText, index + oldText.Length, System.StringComparison.Ordinal);
                if (index < 0)
                    return text;
            }
            return text.Substring(0, index) + newText + text.Substring(index + oldText.Length);
        }
    }
}
