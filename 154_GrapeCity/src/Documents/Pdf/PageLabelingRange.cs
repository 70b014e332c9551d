using System.Globalization;
using System.Text;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// A page label range (PDF 12.4.2, a /PageLabel dictionary): from the page it is keyed by in
    /// the document's page labels, pages are labelled prefix + number, the number counting from
    /// StartPageNumber in the numbering style (/S D, R, r, A or a; none: prefix only).
    /// </summary>
    public class PageLabelingRange : PdfDictWrapper
    {
        private static readonly PdfName s_Prefix = PdfName.Std.P;

        internal PageLabelingRange(IPdfDict dict)
            : base(dict)
        {
        }

        public PageLabelingRange()
            : base(new PdfDict())
        {
        }

        public PageLabelingRange(string prefix, NumberingStyle style, int startPageNumber)
            : this()
        {
            Prefix = prefix;
            NumberingStyle = style;
            StartPageNumber = startPageNumber;
        }

        internal static PageLabelingRange Create(EldeRaDocument doc, IPdfDict dict) => new PageLabelingRange(dict);

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data) => new PageLabelingRange((IPdfDict)null);

        /// <summary>The collection the range is in (the document's page labels), or null.</summary>
        internal PageLabelingRangeCollection Parent { get; set; }

        public string Prefix
        {
            get => m_PdfObject.GetString(s_Prefix, null);
            set => m_PdfObject.SetString(s_Prefix, value, null);
        }

        /// <summary>The number of the range's first page (1 when unset).</summary>
        public int StartPageNumber
        {
            get => m_PdfObject.GetInt(PdfName.Std.St, 1);
            set => m_PdfObject.SetInt(PdfName.Std.St, value, 1);
        }

        public NumberingStyle NumberingStyle
        {
            get
            {
                if (!m_PdfObject.TryGetName(PdfName.Std.S, out string s))
                    return NumberingStyle.Unset;
                switch (s)
                {
                    case "D": return NumberingStyle.DecimalArabic;
                    case "R": return NumberingStyle.UppercaseRoman;
                    case "r": return NumberingStyle.LowercaseRoman;
                    case "A": return NumberingStyle.UppercaseLetters;
                    case "a": return NumberingStyle.LowercaseLetters;
                    default: return NumberingStyle.Unknown;
                }
            }
            set
            {
                string s;
                switch (value)
                {
                    case NumberingStyle.DecimalArabic: s = "D"; break;
                    case NumberingStyle.UppercaseRoman: s = "R"; break;
                    case NumberingStyle.LowercaseRoman: s = "r"; break;
                    case NumberingStyle.UppercaseLetters: s = "A"; break;
                    case NumberingStyle.LowercaseLetters: s = "a"; break;
                    default: s = null; break;
                }
                m_PdfObject.SetName(PdfName.Std.S, s, null);
            }
        }

        /// <summary>
        /// The label of the page (a 0-based index at or after the range's first page, which is its
        /// key in the parent collection; 0 when it has none).
        /// </summary>
        public string GetPageLabel(int pageIndex)
        {
            int first = 0;
            if (Parent != null)
            {
                foreach (var entry in Parent.Entries)
                {
                    if (ReferenceEquals(entry.Value, this))
                    {
                        first = entry.Key;
                        break;
                    }
                }
            }
            int number = StartPageNumber + pageIndex - first;
            var sb = new StringBuilder(Prefix ?? string.Empty);
            switch (NumberingStyle)
            {
                case NumberingStyle.DecimalArabic:
                    sb.Append(number.ToString(CultureInfo.InvariantCulture));
                    break;
                case NumberingStyle.UppercaseRoman:
                    sb.Append(ToRoman(number));
                    break;
                case NumberingStyle.LowercaseRoman:
                    sb.Append(ToRoman(number).ToLowerInvariant());
                    break;
                case NumberingStyle.UppercaseLetters:
                    sb.Append(ToLetters(number));
                    break;
                case NumberingStyle.LowercaseLetters:
                    sb.Append(ToLetters(number).ToLowerInvariant());
                    break;
            }
            return sb.ToString();
        }

        private static string ToRoman(int n)
        {
            if (n <= 0)
                return n.ToString(CultureInfo.InvariantCulture);
            int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            string[] digits = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
            var sb = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                while (n >= values[i])
                {
                    sb.Append(digits[i]);
                    n -= values[i];
                }
            }
            return sb.ToString();
        }

        /// <summary>A to Z, then AA to ZZ, AAA...: the letter repeated (PDF 12.4.2).</summary>
        private static string ToLetters(int n)
        {
            if (n <= 0)
                return n.ToString(CultureInfo.InvariantCulture);
            char c = (char)('A' + (n - 1) % 26);
            return new string(c, (n - 1) / 26 + 1);
        }
    }
}
