using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Pdf.Spec
{
    /// <summary>
    /// A PDF date (PDF 7.9.4): the string D:YYYYMMDDHHmmSSOHH'mm'. Keeps the string as read and
    /// converts to and from <see cref="System.DateTime"/>. Written from its callers.
    /// </summary>
    public readonly struct PdfDateTime : IEquatable<PdfDateTime>
    {
        private readonly string text;

        public PdfDateTime(IPdfString value)
        {
            var s = value?.String;
            text = s == null ? null : Encoding.ASCII.GetString(s.Bytes);
        }

        public PdfDateTime(DateTime value)
        {
            text = Format(value);
        }

        public PdfDateTime(DateTimeOffset value)
        {
            text = Format(value.DateTime, value.Offset);
        }

        /// <summary>The date as a PDF string.</summary>
        public PdfString Value => new PdfString(text ?? string.Empty);

        /// <summary>The date, or null when the string is not a valid date.</summary>
        public DateTime? DateTime => TryParse(text, out DateTimeOffset d) ? d.LocalDateTime : (DateTime?)null;

        public DateTimeOffset? DateTimeOffset => TryParse(text, out DateTimeOffset d) ? d : (DateTimeOffset?)null;

        public override string ToString() => text ?? string.Empty;

        /// <summary>The date in the given DateTime format; the PDF string itself when it is not a valid date.</summary>
        public string ToString(string format) => DateTime?.ToString(format) ?? ToString();

        public static explicit operator PdfDateTime(DateTime value) => new PdfDateTime(value);

        public static explicit operator PdfDateTime(DateTimeOffset value) => new PdfDateTime(value);

        public static explicit operator DateTime(PdfDateTime value) => value.DateTime ?? default;

        public bool Equals(PdfDateTime other) => string.Equals(text, other.text, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is PdfDateTime d && Equals(d);

        public override int GetHashCode() => text == null ? 0 : text.GetHashCode();

        public static bool operator ==(PdfDateTime a, PdfDateTime b) => a.Equals(b);

        public static bool operator !=(PdfDateTime a, PdfDateTime b) => !a.Equals(b);

        private static string Format(DateTime value) =>
            Format(value, value.Kind == DateTimeKind.Utc ? TimeSpan.Zero : TimeZoneInfo.Local.GetUtcOffset(value));

        private static string Format(DateTime value, TimeSpan offset)
        {
            var sb = new StringBuilder("D:");
            sb.Append(value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
            if (offset == TimeSpan.Zero)
            {
                sb.Append('Z');
            }
            else
            {
                sb.Append(offset < TimeSpan.Zero ? '-' : '+');
                var a = offset.Duration();
                sb.Append(a.Hours.ToString("00", CultureInfo.InvariantCulture)).Append('\'');
                sb.Append(a.Minutes.ToString("00", CultureInfo.InvariantCulture)).Append('\'');
            }
            return sb.ToString();
        }

        /// <summary>Reads D:YYYY[MM[DD[HH[mm[SS[O[HH'[mm']]]]]]]] (the D: prefix optional).</summary>
        private static bool TryParse(string s, out DateTimeOffset result)
        {
            result = default;
            if (string.IsNullOrEmpty(s))
                return false;
            int i = s.StartsWith("D:", StringComparison.Ordinal) ? 2 : 0;
            int Read(int count, int def)
            {
                if (i + count > s.Length || !int.TryParse(s.Substring(i, count), NumberStyles.None, CultureInfo.InvariantCulture, out int v))
                    return def;
                i += count;
                return v;
            }
            int year = Read(4, -1);
            if (year < 0)
                return false;
            int month = Read(2, 1), day = Read(2, 1), hour = Read(2, 0), minute = Read(2, 0), second = Read(2, 0);
            var offset = TimeSpan.Zero;
            if (i < s.Length && (s[i] == '+' || s[i] == '-'))
            {
                int sign = s[i] == '-' ? -1 : 1;
                i++;
                int oh = Read(2, 0);
                if (i < s.Length && s[i] == '\'') i++;
                int om = Read(2, 0);
                offset = new TimeSpan(sign * oh, sign * om, 0);
            }
            try
            {
                result = new DateTimeOffset(year, Math.Max(1, month), Math.Max(1, day), hour, minute, second, offset);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
