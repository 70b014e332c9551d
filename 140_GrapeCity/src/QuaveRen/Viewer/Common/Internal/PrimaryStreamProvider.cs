/*
 * Routes a single primary output into a stream supplied by the caller. Secondary streams are
 * refused: creating one returns null and listing them returns an empty array. GetPrimaryStream
 * stays null until CreatePrimaryStream runs, and each call replaces the stored info. Opening that
 * info gives a wrapper that forwards every operation to the supplied stream. Its Close only
 * flushes, so the supplied stream stays open after the consumer closes the wrapper.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    sealed class PrimaryStreamProvider : StreamProvider
    {
        private readonly Stream _stream;
        private StreamInfo _primaryStream;

        public PrimaryStreamProvider(Stream stream)
        {
            _stream = stream;
        }

        public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
        {
            // Stores the new info so GetPrimaryStream can return it later.
            return _primaryStream = new PrimaryStreamInfo(GetStreamUri(suggestedFileExtension), mimeType, this);
        }

        public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
        {
            return null;
        }

        public override StreamInfo GetPrimaryStream()
        {
            return _primaryStream;
        }

        public override StreamInfo[] GetSecondaryStreams()
        {
            return new StreamInfo[0];
        }

        private Uri GetStreamUri(string extension)
        {
            // Builds a relative name from the provider's hash code and the extension. For example,
            // hash 1234 and "pdf" give "1234_.pdf", with the dot added when missing.
            string uri = GetHashCode().ToString() + "_";
            if (!extension.StartsWith("."))
                extension = "." + extension;

            return new Uri(uri + extension, UriKind.Relative);
        }

        private sealed class PrimaryStreamInfo : StreamInfo
        {
            public PrimaryStreamInfo(Uri uri, string mimeType, PrimaryStreamProvider owner) : base(uri, mimeType)
            {
                Owner = owner;
            }

            private PrimaryStreamProvider Owner { get; set; }

            public override Stream OpenStream()
            {
                // Each call gives a new wrapper over the same underlying stream, so all of them
                // share its position.
                return new ForwardingStream(Owner._stream);
            }

            internal class ForwardingStream : Stream
            {
                private readonly Stream _stream;

                public ForwardingStream(Stream stream)
                {
                    _stream = stream;
                }

                public override void Close()
                {
                    // Flushes instead of closing, so disposing the wrapper leaves the supplied
                    // stream open for its owner.
                    _stream.Flush();
                    return;
                }

                public override void Flush()
                {
                    _stream.Flush();
                }

                public override long Seek(long offset, SeekOrigin origin)
                {
                    return _stream.Seek(offset, origin);
                }

                public override void SetLength(long value)
                {
                    _stream.SetLength(value);
                }

                public override int Read(byte[] buffer, int offset, int count)
                {
                    return _stream.Read(buffer, offset, count);
                }

                public override void Write(byte[] buffer, int offset, int count)
                {
                    _stream.Write(buffer, offset, count);
                }

                public override bool CanRead => _stream.CanRead;
                public override bool CanSeek => _stream.CanSeek;
                public override bool CanWrite => _stream.CanWrite;

                public override long Length => _stream.Length;

                /// <summary>
                /// Position reads and writes pass straight through, so moving it here moves the
                /// supplied stream.
                /// </summary>
                public override long Position
                {
                    get => _stream.Position;
                    set => _stream.Position = value;
                }
            }
        }
    }
}
