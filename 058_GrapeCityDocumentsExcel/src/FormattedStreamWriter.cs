/*
 * A StreamWriter whose FormatProvider is the one supplied to the constructor. Formatted writes of
 * numbers and dates therefore use that provider instead of the current thread's culture.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.IO;
    using System.Text;

    class FormattedStreamWriter : StreamWriter
    {
        readonly IFormatProvider _formatProvider;
        public FormattedStreamWriter(IFormatProvider formatProvider, Stream stream, Encoding encoding, int writeBufferSize, bool leaveOpen) : base(stream, encoding, writeBufferSize, leaveOpen)
        {
            _formatProvider = formatProvider;
        }

        public override IFormatProvider FormatProvider => _formatProvider;
    }
}
