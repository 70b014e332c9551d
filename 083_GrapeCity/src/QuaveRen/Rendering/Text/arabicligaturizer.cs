using System;
using iTextSharp.text.pdf;

namespace GrapeCity.QuaveRen.Rendering.Text
{
    /// <summary>
    /// <code>ArabicLigaturizer</code> implements a subset of the Unicode Arabic processing
    /// algorithm. A presentation form <code>String</code> object is generated 
    /// from a logical form input string object.
    /// </summary>
    internal static class ArabicLigaturizer
    {
        public static string DoArabicShapping(string str)
        {
            return DoArabicShapping(str, Level.Default, null);
        }
        public static string DoArabicShapping(string str, Level level)
        {
            return DoArabicShapping(str, level, null);
        }

        /// <summary>
        /// Returns an empty string for null or empty input. Each run of characters in the Arabic
        /// block U+0600–U+06FF is shaped in place, and everything outside those runs is copied
        /// through unchanged.
        /// </summary>
        public static string DoArabicShapping(string str, Level level, iTextSharp.text.pdf.ArabicLigaturizer.Func<int, bool> isAvailable)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            char[] chars = str.ToCharArray();
            int size = chars.Length;
            int bidx = 0;
            int ridx = 0;

            while (true)
            {
                while (bidx < size)
                {
                    char ch = chars[bidx];
                    if (ch >= '\u0600' && ch <= '\u06ff')
                    {
                        break;
                    }
                    // The write index can fall behind the read index once shaping has produced
                    // fewer characters than it consumed, so copying shifts the rest of the text
                    // left.
                    if (bidx != ridx) chars[ridx] = chars[bidx];
                    bidx++;
                    ridx++;
                }

                if (bidx >= size)
                {
                    // The output may be shorter than the input because ligatures merge characters,
                    // so only the first ridx characters are returned.
                    char[] result = new char[ridx];
                    Array.Copy(chars, result, ridx);
                    return new string(result);
                }

                int begArabicRunIdx = bidx;
                bidx++;
                while (bidx < size)
                {
                    char ch = chars[bidx];
                    if (ch < '\u0600' || ch > '\u06ff')
                    {
                        break;
                    }
                    bidx++;
                }
                int arlen = bidx - begArabicRunIdx;
                // Shapes within the same array; writing at ridx, which never passes the run's
                // start, keeps unread input intact.
                int outlen = iTextSharp.text.pdf.ArabicLigaturizer.Arabic_shape(chars, begArabicRunIdx, arlen, chars, ridx, arlen, (int) level, isAvailable);
                ridx += outlen;
            }
        }

        public static string ProcessNumbers(string str)
        {
            // Unlike the shaping method, this one has no null check, so a null string throws here.
            char[] text = str.ToCharArray();
            // The final argument is the digit-conversion option flag handed to iTextSharp.
            iTextSharp.text.pdf.ArabicLigaturizer.ProcessNumbers(text, 0, text.Length, 32);
            return new string(text);
        }

        /// <summary>
        /// This flag tells the shaper what level of ligaturization to perform.
        /// </summary>
        [Flags]
        public enum Level
        {
            /// <summary>
            /// Do nothing at all, not even Lam-Alef.
            /// </summary>
            Nothing = 0,

            /// <summary>
            /// Remove tashkeel.
            /// </summary>
            NoVowel = 1,

            /// <summary>
            /// Reposition Tashkeel.
            /// </summary>
            ComposedTashkeel = 4,

            /// <summary>
            /// Perform  Lignum Shaping.
            /// </summary>
            Lignum = 8,

            /// <summary>
            /// Do default shaping (all arabic shaping possible, but no recompose tashkeel).
            /// </summary>
            Default = ComposedTashkeel | Lignum,

            /// <summary>
            /// The level the PDF text shaping asks for (132 RTextForPdf.ShapeText). No bit of the shaper
            /// handles digits (ShapeText converts them afterwards through ProcessNumbers), so no meaning
            /// beyond Default can be derived for it: it shapes as Default.
            /// </summary>
            Level4Numeral = Default
        }
    }
}
