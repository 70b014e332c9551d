using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The number formats' character buffer. It fills from the end toward the start: every write
    /// puts its characters in front of what is already there, so a value is written fraction
    /// first, then the separator, the integer digits and the prefix, and x() / ToArray() return
    /// the text in reading order. ch_ counts the characters written, so offsets taken from it run
    /// from the end of the text (DigitWriter.BuildRuns turns them around).
    /// </summary>
    internal sealed class DigitWriter2
    {
        private char[] buffer = new char[64];
        private int count;
        private string decimalSeparator;
        private string groupSeparator;
        private int groupedDigits;

        public DigitWriter2(string decimalSeparator, string groupSeparator)
        {
            this.a(decimalSeparator, groupSeparator);
        }

        /// <summary>The number of characters written.</summary>
        public int ch_ => this.count;

        /// <summary>Takes other separators (a cached writer reused for another culture).</summary>
        public void a(string decimalSeparator, string groupSeparator)
        {
            this.decimalSeparator = decimalSeparator ?? ".";
            this.groupSeparator = groupSeparator ?? ",";
        }

        public void Clear()
        {
            this.count = 0;
            this.groupedDigits = 0;
        }

        public void u() => this.Clear();

        public char[] ToArray()
        {
            char[] result = new char[this.count];
            Array.Copy(this.buffer, this.buffer.Length - this.count, result, 0, this.count);
            return result;
        }

        public char[] x() => this.ToArray();

        /// <summary>Appends the text to a builder in reading order.</summary>
        public void y(StringBuilder builder) => builder.Append(this.buffer, this.buffer.Length - this.count, this.count);

        /// <summary>A read-only view of the text for measuring.</summary>
        public Buffer z() => new Buffer(this);

        public void Write(char ch)
        {
            this.EnsureRoom(1);
            this.buffer[this.buffer.Length - ++this.count] = ch;
        }

        public void Write(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            this.EnsureRoom(text.Length);
            this.count += text.Length;
            text.CopyTo(0, this.buffer, this.buffer.Length - this.count, text.Length);
        }

        public void h(char ch) => this.Write(ch);

        public void h(string text) => this.Write(text);

        /// <summary>
        /// Writes an integer digit of a grouped format (DigitWriter's beforeDot = the format's
        /// thousand separator): the digits come least significant first, so a group separator goes
        /// in front of every third one written.
        /// </summary>
        public void f(char ch)
        {
            if (this.groupedDigits > 0 && this.groupedDigits % 3 == 0)
                this.Write(this.groupSeparator);
            this.groupedDigits++;
            this.Write(ch);
        }

        public void t(string text) => this.Write(text);

        public void WriteText(string text) => this.Write(text);

        public void Append(string text) => this.Write(text);

        /// <summary>The globalization tag token has no characters in the numeric output.</summary>
        public void i()
        {
        }

        public void WriteDecimalSeparator() => this.Write(this.decimalSeparator);

        public void e() => this.WriteDecimalSeparator();

        /// <summary>
        /// Writes the fraction digits, zero-padded to at least <paramref name="digits"/> (as
        /// WriteInteger pads): the sections round to their decimals first, General writes them all.
        /// </summary>
        public void WriteFraction(DecimalNumber.DigitSlice fraction, int digits)
        {
            int length = fraction.PaddedLength;
            for (int index = Math.Max(length, digits) - 1; index >= 0; --index)
                this.Write((char)('0' + (index < length ? fraction[index] : 0)));
        }

        public void b(DecimalNumber.DigitSlice fraction, int digits) => this.WriteFraction(fraction, digits);

        /// <summary>Writes the integer digits, zero-padded to at least <paramref name="minDigits"/>.</summary>
        public void WriteInteger(DecimalNumber.DigitSlice integer, int minDigits) => this.WriteIntegerDigits(integer, minDigits, false);

        public void c(DecimalNumber.DigitSlice integer, int minDigits) => this.WriteInteger(integer, minDigits);

        /// <summary>Writes the integer digits with a group separator between each three.</summary>
        public void WriteGroupedInteger(DecimalNumber.DigitSlice integer, int minDigits) => this.WriteIntegerDigits(integer, minDigits, true);

        public void d(DecimalNumber.DigitSlice integer, int minDigits) => this.WriteGroupedInteger(integer, minDigits);

        private void WriteIntegerDigits(DecimalNumber.DigitSlice integer, int minDigits, bool grouped)
        {
            int length = integer.PaddedLength;
            int total = Math.Max(length, minDigits);
            for (int written = 0; written < total; ++written)
            {
                if (grouped && written > 0 && written % 3 == 0)
                    this.Write(this.groupSeparator);
                int index = length - 1 - written;
                this.Write((char)('0' + (index >= 0 ? integer[index] : 0)));
            }
        }

        /// <summary>Writes a whole number (the integer part of a fraction format).</summary>
        public void g(double whole) => this.Write(Math.Truncate(Math.Abs(whole)).ToString("F0", CultureInfo.InvariantCulture));

        /// <summary>Writes the value's digits, zero-padded to at least <paramref name="minDigits"/>.</summary>
        public void q(long value, int minDigits) => this.WriteNumber(value, minDigits, int.MaxValue, null);

        public void r(long value, int minDigits) => this.q(value, minDigits);

        /// <summary>Writes the value without padding.</summary>
        public void n(long value) => this.q(value, 1);

        public void p(long value) => this.q(value, 1);

        public void w(int value) => this.q(value, 1);

        /// <summary>Writes the value's digits, none for zero, and returns how many were written.</summary>
        public int v(int value)
        {
            int before = this.count;
            if (value != 0)
                this.q(value, 1);
            return this.count - before;
        }

        /// <summary>Writes exactly <paramref name="width"/> digits: the value's last ones, zero-padded.</summary>
        public void l(int value, int width) => this.WriteNumber(value, width, width, null);

        public void m(int value, int width, char[] digitShapes) => this.WriteNumber(value, width, width, digitShapes);

        /// <summary>Writes the value with the given digit shapes, without padding.</summary>
        public void o(int value, char[] digitShapes) => this.WriteNumber(value, 1, int.MaxValue, digitShapes);

        /// <summary>Writes milliseconds as <paramref name="digits"/> fraction-of-second digits.</summary>
        public void j(int milliseconds, int digits) => this.k(milliseconds, digits, null);

        public void k(int milliseconds, int digits, char[] digitShapes)
        {
            if (digits <= 0)
                return;
            int shown = Math.Min(digits, 3);
            int value = milliseconds;
            for (int drop = 3 - shown; drop > 0; --drop)
                value /= 10;
            for (int extra = digits - shown; extra > 0; --extra)
                this.Write(DigitWriter.GetDigitChar(0, digitShapes));
            this.WriteNumber(value, shown, shown, digitShapes);
        }

        private void WriteNumber(long value, int minDigits, int maxDigits, char[] digitShapes)
        {
            bool negative = value < 0;
            ulong rest = negative ? (ulong)(-(value + 1)) + 1 : (ulong)value;
            int written = 0;
            while (written < maxDigits && (rest != 0 || written < minDigits))
            {
                this.Write(DigitWriter.GetDigitChar((int)(rest % 10), digitShapes));
                rest /= 10;
                ++written;
            }
            if (negative)
                this.Write('-');
        }

        private void EnsureRoom(int more)
        {
            if (this.count + more <= this.buffer.Length)
                return;
            char[] larger = new char[Math.Max(this.buffer.Length * 2, this.count + more)];
            Array.Copy(this.buffer, this.buffer.Length - this.count, larger, larger.Length - this.count, this.count);
            this.buffer = larger;
        }

        /// <summary>The writer's text seen as an ICharBuffer, in reading order.</summary>
        internal struct Buffer : ICharBuffer, IDisposable
        {
            private readonly DigitWriter2 owner;

            public Buffer(DigitWriter2 owner) => this.owner = owner;

            public int Length => this.owner.count;

            public char this[int index] => this.owner.buffer[this.owner.buffer.Length - this.owner.count + index];

            public void CopyTo(char[] destination) => Array.Copy(this.owner.buffer, this.owner.buffer.Length - this.owner.count, destination, 0, this.owner.count);

            public void Dispose()
            {
            }
        }
    }
}
