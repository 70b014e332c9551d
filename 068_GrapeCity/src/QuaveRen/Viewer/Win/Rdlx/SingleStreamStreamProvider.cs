/*
 * Gives a renderer a StreamProvider that writes into one stream supplied by the caller.
 * CreatePrimaryStream records a SingleStreamInfo. Its OpenStream wraps the shared stream in
 * NotClosingStream, so closing what the renderer opened only flushes it and the caller can still
 * use the stream. No secondary streams are ever recorded. The provider never closes or disposes
 * the stream it was given, so the caller keeps ownership of it.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using System.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    /// <summary>
    /// Provides a single stream instance.
    /// </summary>
    internal sealed class SingleStreamStreamProvider : StreamProvider
    {
        /// <summary>
        /// The caller's stream. Every OpenStream call wraps this same instance, so all opened
        /// wrappers share one position and one content.
        /// </summary>
        private readonly Stream _stream;
        /// <summary>
        /// Null until CreatePrimaryStream runs. Each later call replaces it, so GetPrimaryStream
        /// returns the most recent one.
        /// </summary>
        private StreamInfo _primaryStream;

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleStreamStreamProvider"/> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public SingleStreamStreamProvider(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Creates the primary stream.
        /// </summary>
        /// <param name="mimeType">The MIME type.</param>
        /// <param name="suggestedFileExtension">The suggested file extension.</param>
        /// <returns>Primary stream.</returns>
        public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
        {
            // The info is stored before it is returned so that GetPrimaryStream can hand it back
            // later.
            return _primaryStream = new SingleStreamInfo(GetStreamUri(suggestedFileExtension), mimeType, this);
        }

        /// <summary>
        /// Creates the secondary stream.
        /// </summary>
        /// <param name="relativeName">Name of the relative.</param>
        /// <param name="mimeType">The MIME type.</param>
        /// <param name="suggestedFileExtension">The suggested file extension.</param>
        /// <returns>Secondary stream.</returns>
        public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
        {
            return null;
        }

        /// <summary>
        /// Gets the primary stream.
        /// </summary>
        /// <returns>Primary stream.</returns>
        public override StreamInfo GetPrimaryStream()
        {
            return _primaryStream;
        }

        /// <summary>
        /// Gets the secondary streams.
        /// </summary>
        /// <returns>Secondary streams.</returns>
        public override StreamInfo[] GetSecondaryStreams()
        {
            // Always empty, since CreateSecondaryStream records nothing.
            return new StreamInfo[0];
        }

        private Uri GetStreamUri(string extension)
        {
            // The prefix is this provider's hash code. A hash of 42 with extension "pdf" gives the
            // relative URI "42_.pdf". A null extension throws at StartsWith.
            string uriString = GetHashCode() + "_";
            // A dot is added only when it is missing, so "pdf" and ".pdf" both end in ".pdf".
            if (!extension.StartsWith("."))
                extension = "." + extension;
            return new Uri(uriString + extension, UriKind.Relative);
        }

        private sealed class SingleStreamInfo : StreamInfo
        {
            public SingleStreamInfo(Uri uri, string mimeType, SingleStreamStreamProvider owner) : base(uri, mimeType)
            {
                Owner = owner;
            }

            private SingleStreamStreamProvider Owner { get; set; }

            public override Stream OpenStream()
            {
                // Each call makes a new wrapper, but every wrapper sits over the same stream.
                return new NotClosingStream(Owner._stream);
            }

            //Doesn't close the underlying stream on close.
            private class NotClosingStream:Stream
            {
                private readonly Stream _stream;

                public NotClosingStream(Stream stream)
                {
                    _stream = stream;
                }

                /// <summary>
                /// Stream.Dispose calls Close, so a using block around the wrapper also just
                /// flushes and leaves the caller's stream open.
                /// </summary>
                public override void Close()
                {
                    _stream.Flush();
                }

                public override void Flush()
                {
                    _stream.Flush();
                }

                /// <summary>
                /// Seek and Position pass straight through, so moving the wrapper moves the
                /// underlying stream for every other holder too.
                /// </summary>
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

                /// <summary>
                /// CanRead, CanSeek and CanWrite report the wrapped stream's own capabilities, so
                /// callers see what the caller's stream allows.
                /// </summary>
                public override bool CanRead
                {
                    get { return _stream.CanRead; }
                }

                public override bool CanSeek
                {
                    get { return _stream.CanSeek; }
                }

                public override bool CanWrite
                {
                    get { return _stream.CanWrite; }
                }

                public override long Length
                {
                    get { return _stream.Length; }
                }

                public override long Position
                {
                    get
                    {
                        return _stream.Position;
                    }
                    set
                    {
                        _stream.Position = value;
                    }
                }
            }
        }
    }
}
