using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Writes a package part's XML as UTF-8 bytes. The text it is given is markup, written as is:
    /// the callers escape what they take from cell and option values themselves.
    /// </summary>
    internal sealed class XmlByteWriter : IDisposable
    {
        private readonly Stream stream;
        private readonly bool leaveOpen;
        private readonly byte[] buffer = new byte[8192];
        private int used;

        public XmlByteWriter(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
        }

        public void WriteBytes(byte[] bytes) => this.WriteSpan(bytes);

        public void WriteSpan(ReadOnlySpan<byte> bytes)
        {
            if (bytes.Length > this.buffer.Length - this.used)
            {
                this.Flush();
                if (bytes.Length > this.buffer.Length)
                {
                    this.stream.Write(bytes.ToArray(), 0, bytes.Length);
                    return;
                }
            }
            bytes.CopyTo(new Span<byte>(this.buffer, this.used, bytes.Length));
            this.used += bytes.Length;
        }

        public void WriteString(string text)
        {
            if (!string.IsNullOrEmpty(text))
                this.WriteSpan(Encoding.UTF8.GetBytes(text));
        }

        public void WriteValue(int value) => this.WriteString(value.ToString(CultureInfo.InvariantCulture));

        public void WriteValue(long value) => this.WriteString(value.ToString(CultureInfo.InvariantCulture));

        public void WriteValue(double value) => this.WriteString(value.ToString("R", CultureInfo.InvariantCulture));

        public void WriteValue(bool value) => this.WriteString(value ? "1" : "0");

        public void Flush()
        {
            if (this.used > 0)
            {
                this.stream.Write(this.buffer, 0, this.used);
                this.used = 0;
            }
        }

        public void Dispose()
        {
            this.Flush();
            if (!this.leaveOpen)
                this.stream.Dispose();
        }
    }
}
