using System;
using System.IO;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// The header of a WAVE or AIFF file: sample format and where the sample data lies.
    /// </summary>
    internal class AudioFormatInfo
    {
        public AudioEncoding encoding;
        public short channels;
        public int sampleRate;
        public int averageBytesPerSecond;
        public short blockAlign;
        public short bitsPerSample;
        /// <summary>The offset of the first sample byte in the file.</summary>
        public long dataStart;
        /// <summary>The number of sample bytes.</summary>
        public long dataSize;

        public AudioEncoding Encoding => encoding;
        public int Channels => channels;
        public int SampleRate => sampleRate;
        public int BitsPerSample => bitsPerSample;
    }

    /// <summary>
    /// A read-only stream over the sample data of a WAVE or AIFF file (from dataStart, dataSize
    /// bytes long), read in whole samples; subclasses turn the samples into PDF's big-endian order.
    /// </summary>
    internal abstract class PcmStreamBase : Stream
    {
        protected static int Tag(string s) => s[0] | (s[1] << 8) | (s[2] << 16) | (s[3] << 24);

        protected static readonly int RIFF_CHUNK = Tag("RIFF");
        protected static readonly int RF64_CHUNK = Tag("RF64");
        protected static readonly int WAV_CHUNK = Tag("WAVE");
        protected static readonly int DS64_CHUNK = Tag("ds64");
        protected static readonly int FMT_CHUNK = Tag("fmt ");
        protected static readonly int DATA_CHUNK = Tag("data");
        protected static readonly int FORM_CHUNK = Tag("FORM");
        protected static readonly int ID_AIFF = Tag("AIFF");
        protected static readonly int ID_AIFC = Tag("AIFC");
        protected static readonly int COMM_CHUNK = Tag("COMM");
        protected static readonly int SSND_CHUNK = Tag("SSND");

        protected readonly Stream readStream;
        protected readonly AudioFormatInfo format;
        /// <summary>The size of one sample in bytes (at least 1).</summary>
        protected readonly int blockSizeInByte;
        private readonly bool ownInputStream;

        protected PcmStreamBase(Stream input, AudioFormatInfo format, bool ownInputStream)
        {
            readStream = input ?? throw new ArgumentNullException(nameof(input));
            this.format = format ?? throw new ArgumentNullException(nameof(format));
            this.ownInputStream = ownInputStream;
            blockSizeInByte = Math.Max(1, format.bitsPerSample / 8);
            readStream.Position = format.dataStart;
        }

        public override bool CanRead => true;
        public override bool CanSeek => readStream.CanSeek;
        public override bool CanWrite => false;

        public override long Length => Math.Min(format.dataSize, Math.Max(0, readStream.Length - format.dataStart));

        public override long Position
        {
            get => readStream.Position - format.dataStart;
            set => readStream.Position = format.dataStart + value;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Current: Position += offset; break;
                case SeekOrigin.End: Position = Length + offset; break;
                default: Position = offset; break;
            }
            return Position;
        }

        public override void Flush()
        {
        }

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing && ownInputStream)
                readStream.Dispose();
            base.Dispose(disposing);
        }
    }
}
