/*
 * Lets an exporter that asks for named output streams write into a single stream supplied by the
 * caller. Only the primary stream is supported: CreateSecondaryStream returns null and
 * GetSecondaryStreams is empty. The primary StreamInfo opens a wrapper whose Close only flushes.
 * That way the exporter can dispose what it opened while the caller keeps ownership of the stream
 * and closes it itself.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    internal sealed class SingleStreamStreamProvider : StreamProvider
    {
        /// <summary>
        /// Owned by the caller; this class never closes or disposes it.
        /// </summary>
        private readonly Stream _stream;
        /// <summary>
        /// Null until CreatePrimaryStream runs; each later call replaces it with new info over the
        /// same stream.
        /// </summary>
        private StreamInfo _primaryStream;

        public SingleStreamStreamProvider(Stream stream)
        {
            _stream = stream;
        }

        public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
        {
            return _primaryStream = new SingleStreamInfo(GetStreamUri(suggestedFileExtension), mimeType, this);
        }

        public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
        {
            // no secondary streams required
            return null;
        }

        public override StreamInfo GetPrimaryStream()
        {
            return _primaryStream;
        }

        public override StreamInfo[] GetSecondaryStreams()
        {
            return Array.Empty<StreamInfo>();
        }

        /// <summary>
        /// Builds a relative URI from the provider's hash code and the extension, adding a leading
        /// dot when missing. For example, hash code 42 and "pdf" give "42_.pdf".
        /// </summary>
        private Uri GetStreamUri(string extension)
        {
            string name = GetHashCode() + "_";
            
            if (!extension.StartsWith("."))
            {
                extension = $".{extension}";
            }

            return new Uri(name + extension, UriKind.Relative);
        }

        private sealed class SingleStreamInfo : StreamInfo
        {
            public SingleStreamInfo(Uri uri, string mimeType, SingleStreamStreamProvider owner) : base(uri, mimeType)
            {
                Owner = owner;
            }

            private SingleStreamStreamProvider Owner { get; }

            /// <summary>
            /// Each call returns a fresh wrapper over the same stream, so all wrappers share one
            /// position.
            /// </summary>
            public override Stream OpenStream()
            {
                // CreateSecondaryStream() returning null, we have just one stream, no need to return interface here.
                return new NotClosingStream(Owner._stream);
            }

            /// <summary>
            /// Forwards reads, writes, seeks and length calls to the wrapped stream. Stream.Dispose
            /// calls Close, so disposing the wrapper flushes the inner stream without closing it.
            /// </summary>
            private sealed class NotClosingStream : Stream
            {
                private readonly Stream _stream;

                public NotClosingStream(Stream stream)
                {
                    _stream = stream;
                }

                public override void Close()
                {
                    _stream.Flush();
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

                public override long Position
                {
                    get => _stream.Position;
                    set => _stream.Position = value;
                }
            }
        }
    }
}
